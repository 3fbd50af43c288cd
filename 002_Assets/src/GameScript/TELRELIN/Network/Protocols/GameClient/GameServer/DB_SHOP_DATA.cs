/*
 * Holds one shop record as a protocol message: a 64-bit value, an unsigned and a signed 32-bit
 * value, then two 64-bit values. DefaultPack and DefaultUnpack wrap PackMembers and UnpackMembers
 * for bytes, and DefaultToString and DefaultParse give the matching hex text, all in one field
 * order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_SHOP_DATA: ProtocolBase
	{
		public DB_SHOP_DATA()
			:base()
		{
			ID = ProtocolID.DB_SHOP_DATA;
		}
		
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
		/// Base members are written first. A field added here without the same read in
		/// UnpackMembers misaligns every later read.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lAccID);
			packer.Pack_uint32(uShopID);
			packer.Pack_int32(nNum);
			packer.Pack_int64(lStartTime);
			packer.Pack_int64(lFinishTime);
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
			lAccID=Unpacker.Get_int64();
			uShopID=Unpacker.Get_uint32();
			nNum=Unpacker.Get_int32();
			lStartTime=Unpacker.Get_int64();
			lFinishTime=Unpacker.Get_int64();
		}
		
		/// <summary>
		/// Both branches start the text with a brace block, even "{}," for an empty base string,
		/// and DefaultParse strips that block. A negative nNum such as -2 prints "fffffffe,".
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
			s += lAccID.ToString("x") + ",";
			s += uShopID.ToString("x") + ",";
			s += nNum.ToString("x") + ",";
			s += lStartTime.ToString("x") + ",";
			s += lFinishTime.ToString("x") + ",";
			return s;
		}
		
		/// <summary>
		/// Fields are read in the order DefaultToString wrote them. Each helper takes p by ref, so
		/// it continues where the previous one stopped.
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
			
			if(!ParseLong(ref p, ref lAccID))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uShopID))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nNum))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lStartTime))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lFinishTime))
			{
			    return false;
			}
			return true;
		}
		public long lAccID;
		public uint uShopID;
		public int nNum;
		public long lStartTime;
		public long lFinishTime;
	}
}
