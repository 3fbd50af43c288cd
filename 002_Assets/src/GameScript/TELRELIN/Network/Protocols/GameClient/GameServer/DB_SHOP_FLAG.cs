/*
 * Holds a 64-bit value, an array of item IDs, two further 64-bit values and an unsigned 32-bit
 * value as one message. Five single-bit constants and their union are declared for flag tests. A
 * second constructor fills every field except lCloseTime. The binary and hex-text forms share one
 * field order, with uItemIDs packed as an array.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class DB_SHOP_FLAG: ProtocolBase
	{
		public DB_SHOP_FLAG()
			:base()
		{
			ID = ProtocolID.DB_SHOP_FLAG;
		}
		/// <summary>
		/// Each constant is a single bit, so they combine with |, and SAVE_ALL_ITEM_GET_BUY is
		/// 1+2+4+8+16 = 0x1f. Tested against a long such as lGetFlag, a constant widens to long,
		/// e.g. (lGetFlag &amp; SAVE_ITEM_3_GET_BUY) != 0.
		/// </summary>
		public const uint SAVE_ITEM_1_GET_BUY = 0x00000001;
		public const uint SAVE_ITEM_2_GET_BUY = 0x00000002;
		public const uint SAVE_ITEM_3_GET_BUY = 0x00000004;
		public const uint SAVE_ITEM_4_GET_BUY = 0x00000008;
		public const uint SAVE_ITEM_5_GET_BUY = 0x00000010;
		public const uint SAVE_ALL_ITEM_GET_BUY = 0x0000001f;
		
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
		/// Implicitly calls the parameterless base constructor and sets ID itself. The array
		/// reference is stored, not copied, so later changes to the caller's array appear here;
		/// lCloseTime stays 0.
		/// </summary>
		public DB_SHOP_FLAG(long t_lAccID, uint[] t_ItemIDs, long t_GetFlag, uint t_BlessingPoint)
		{
			lAccID = t_lAccID;
			uItemIDs = t_ItemIDs;
			lGetFlag = t_GetFlag;
			uBlessingPoint = t_BlessingPoint;
			ID = ProtocolID.DB_SHOP_FLAG;
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lAccID);
			packer.PackArray(uItemIDs);
			packer.Pack_int64(lGetFlag);
			packer.Pack_int64(lCloseTime);
			packer.Pack_uint32(uBlessingPoint);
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
		
		/// <summary>
		/// uItemIDs is replaced by the array that GetArray_uint32 returns, so its length is not
		/// tied to the five-element default.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAccID=Unpacker.Get_int64();
			uItemIDs=Unpacker.GetArray_uint32();
			lGetFlag=Unpacker.Get_int64();
			lCloseTime=Unpacker.Get_int64();
			uBlessingPoint=Unpacker.Get_uint32();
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
			s += lAccID.ToString("x") + ",";
			s += ArrayToString(uItemIDs) + ",";
			s += lGetFlag.ToString("x") + ",";
			s += lCloseTime.ToString("x") + ",";
			s += uBlessingPoint.ToString("x") + ",";
			return s;
		}
		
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
			// As an out parameter, uItemIDs is assigned even when this call returns false.
			if(!ParseArray(ref p, out uItemIDs))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lGetFlag))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lCloseTime))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uBlessingPoint))
			{
			    return false;
			}
			return true;
		}
		public long lAccID;
		public long lGetFlag;
		public long lCloseTime;
		public uint uBlessingPoint;
		/// <summary>
		/// Defaults to five zero IDs until a constructor or a reader replaces the array.
		/// </summary>
		public uint[] uItemIDs=new uint[5];
	}
}
