/*
 * Holds one item record as a protocol message: after the base members come two 64-bit values, two
 * unsigned 32-bit values and a final 64-bit value. The binary form and the hex-text form follow
 * the same field order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_ITEM_DATA: ProtocolBase
	{
		/// <summary>
		/// Declared in this class but not among the fields that PackMembers writes.
		/// </summary>
		public enum ITEMTYPE : byte	// _ITEMDATA_.cType
		{
			EQUIPITEM = 2,	// _ITEMDATA_.Type.EQUIP
		}

		public DB_ITEM_DATA()
			:base()
		{
			ID = ProtocolID.DB_ITEM_DATA;
		}
		
		/// <summary>
		/// Writes the ID as a 32-bit prefix only when packID is true, then the members, and stores
		/// the bytes in Data. The reader must pass the same choice as unpackID, or every field is
		/// read out of place.
		/// </summary>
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
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lUniqID);
			packer.Pack_int64(lAccID);
			packer.Pack_uint32(uNum);
			packer.Pack_uint32(uXID);
			packer.Pack_int64(lDeleteTime);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			// Keeps the unpacker's final position, the point where this message's bytes stopped
			// being read.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqID=Unpacker.Get_int64();
			lAccID=Unpacker.Get_int64();
			uNum=Unpacker.Get_uint32();
			uXID=Unpacker.Get_uint32();
			lDeleteTime=Unpacker.Get_int64();
		}
		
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
			s += lUniqID.ToString("x") + ",";
			s += lAccID.ToString("x") + ",";
			s += uNum.ToString("x") + ",";
			s += uXID.ToString("x") + ",";
			s += lDeleteTime.ToString("x") + ",";
			return s;
		}
		
		/// <summary>
		/// If "}," does not follow the base block, p stays where the base parser left it, and the
		/// field helpers start from there.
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
			
			if(!ParseLong(ref p, ref lUniqID))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lAccID))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uNum))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uXID))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lDeleteTime))
			{
			    return false;
			}
			return true;
		}
		public long lUniqID;
		public long lAccID;
		public uint uNum;
		public uint uXID;
		public long lDeleteTime;
	}
}
