/*
 * Carries an account's level, experience, currency and related counters. The member layout is a
 * fixed 48 bytes of eight int32 and two int64 values, after the base members and, optionally, a
 * 4-byte protocol ID. DefaultPack and DefaultUnpack build and read that layout, and
 * DefaultToString and DefaultParse carry the same fields as comma-separated hex text. Packing,
 * unpacking, text output and parsing all use one field order, and must keep it.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 账号资源数据
	/// </summary>
	public class M2C_AccResData : ProtocolBase
	{
		public int nLevel;		// 等级
		public long lExp;		// 经验值
		public int nMoney;		// 金钱
		public int nAchievement;		// 成就点
		public int nLink;
		public int nLinkBox;
		public int nMeltingPotExp;		// 熔炼经验
		public long lLastAPTime;		// 上次回复AP时间
		public int nShoppingPoint;		// 购物点
		public int nCharm;		// 魅力

		public M2C_AccResData()
			:base()
		{
			ID = ProtocolID.M2C_AccResData;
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
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// The int32 and int64 fields are interleaved, so widths matter: lExp starts 4 bytes
			// after the base members and nMoney 12 bytes after.
			base.PackMembers(ref packer);
			packer.Pack_int32(nLevel);
			packer.Pack_int64(lExp);
			packer.Pack_int32(nMoney);
			packer.Pack_int32(nAchievement);
			packer.Pack_int32(nLink);
			packer.Pack_int32(nLinkBox);
			packer.Pack_int32(nMeltingPotExp);
			packer.Pack_int64(lLastAPTime);
			packer.Pack_int32(nShoppingPoint);
			packer.Pack_int32(nCharm);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			// Stores where the unpacker stopped, so the caller can find any bytes that follow this
			// message.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nLevel=Unpacker.Get_int32();
			lExp=Unpacker.Get_int64();
			nMoney=Unpacker.Get_int32();
			nAchievement=Unpacker.Get_int32();
			nLink=Unpacker.Get_int32();
			nLinkBox=Unpacker.Get_int32();
			nMeltingPotExp=Unpacker.Get_int32();
			lLastAPTime=Unpacker.Get_int64();
			nShoppingPoint=Unpacker.Get_int32();
			nCharm=Unpacker.Get_int32();
		}
		
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			
			// An empty base still produces "{},", so the text always opens with a brace section
			// for DefaultParse to skip.
			if(s != string.Empty)
			{
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			s += nLevel.ToString("x") + ",";
			s += lExp.ToString("x") + ",";
			s += nMoney.ToString("x") + ",";
			s += nAchievement.ToString("x") + ",";
			s += nLink.ToString("x") + ",";
			s += nLinkBox.ToString("x") + ",";
			s += nMeltingPotExp.ToString("x") + ",";
			s += lLastAPTime.ToString("x") + ",";
			s += nShoppingPoint.ToString("x") + ",";
			s += nCharm.ToString("x") + ",";
			return s;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Returns true without touching any field when there is nothing to parse.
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
			
			// Parsing stops at the first field that fails, so a short string leaves the remaining
			// fields as they were.
			if(!ParseInt(ref p, ref nLevel))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lExp))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nMoney))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nAchievement))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nLink))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nLinkBox))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nMeltingPotExp))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lLastAPTime))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nShoppingPoint))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nCharm))
			{
			    return false;
			}
			return true;
		}
	}
}
