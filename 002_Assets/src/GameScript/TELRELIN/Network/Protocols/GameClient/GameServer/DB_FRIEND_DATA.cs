/*
 * Holds one friend record as a protocol message. PackMembers and UnpackMembers write and read the
 * fields after the base members in one fixed order, and DefaultToString and DefaultParse reuse
 * that order for comma-separated hex text. Two helpers derive numbers from nFeel by integer
 * division.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_FRIEND_DATA: ProtocolBase
	{
		public DB_FRIEND_DATA()
			:base()
		{
			ID = ProtocolID.DB_FRIEND_DATA;
		}
		/// <summary>
		/// The two constant groups share the values 1 and 2, so a value alone does not tell which
		/// group it came from.
		/// </summary>
		public const uint AID_UNACCEPT = 1;
		public const uint FAID_UNACCEPT = 2;
		public const uint FRIEND = 3;
		public const uint DIARY_RESET_DELETE = 4;
		public const uint RANDOM = 5;
		public const uint PUSH = 1;
		public const uint BEPUSH = 2;
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if(packID)
			{
				packer.PackU32((uint)ID);
			}
			
			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// This order is the wire layout. UnpackMembers must read the same types in the same order,
		/// or every later field is misread.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(id);
			packer.Pack_int64(lAid);
			packer.Pack_int64(lFAid);
			packer.Pack_int32(nFeel);
			packer.Pack_uint32(uFlag);
			packer.Pack_uint32(uStatus);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			id=Unpacker.Get_int64();
			lAid=Unpacker.Get_int64();
			lFAid=Unpacker.Get_int64();
			nFeel=Unpacker.Get_int32();
			uFlag=Unpacker.Get_uint32();
			uStatus=Unpacker.Get_uint32();
		}
		
		/// <summary>
		/// Hex formatting of a negative value prints its two's-complement bits. For example, nFeel
		/// = -1 gives "ffffffff," and id = 255 gives "ff,".
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			
			if(s != string.Empty)
			{
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			s += id.ToString("x") + ",";
			s += lAid.ToString("x") + ",";
			s += lFAid.ToString("x") + ",";
			s += nFeel.ToString("x") + ",";
			s += uFlag.ToString("x") + ",";
			s += uStatus.ToString("x") + ",";
			return s;
		}
		
		/// <summary>
		/// Empty input succeeds and leaves the fields untouched. A leading '{' block goes to the
		/// base parser and is then skipped through the first "},". If a helper fails, the method
		/// returns false, and the fields before it are already overwritten.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(p == string.Empty)
			{
				return true;
			}
			
			if(p[0] == '{')
			{
				p = p.Substring(1);
				
				if(!base.DefaultParse(ref p))
				{
					return false;
				}
				
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			if(!ParseLong(ref p, ref id))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lAid))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lFAid))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nFeel))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uFlag))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uStatus))
			{
			    return false;
			}
			return true;
		}
		public long id;
		public long lAid;
		public long lFAid;
		public int nFeel;
		public uint uFlag;
		public uint uStatus;
		
		/// <summary>
		/// Static, so it uses its argument rather than the field. Division truncates toward zero:
		/// 45 gives 10 + 2 = 12, 19 gives 10, and -25 gives 10 + (-1) = 9.
		/// </summary>
		public static int GetLinkNum(int nFeel)
		{
			return 10 + nFeel/20;
		}
	
		/// <summary>
		/// Uses the instance's nFeel field: nFeel 45 with nStartValue 3 gives 3 + 4 = 7.
		/// </summary>
		public int nGetFriendTicketLink(int nStartValue)
		{
			return nStartValue + nFeel / 10;
		}
	}
}
