/*
 * Carries fifteen float bonus values, packed as 60 bytes of little-endian single-precision floats
 * after the base members and an optional 4-byte protocol ID. DefaultPack and DefaultUnpack build
 * and read the binary form, and DefaultToString and DefaultParse carry the same fields as
 * comma-separated text. Unlike the integer messages, the text form uses round-trip decimal
 * formatting with the invariant culture, which is what System.Globalization is imported for.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 科技加成
	/// </summary>
	public class TechBonus : ProtocolBase
	{
		public float fHeroHpScale;		// 全英雄HP上升
		public float fHeroAtkScale;		// 全英雄ATK上升
		public float fHeroDefScale;		// 全英雄DEF上升
		public float fApMaxAdd;		// AP上限提升
		public float fXPRewardScale;		// 經驗值獎勵提升
		public float fMeltingPotMaxAdd;		// 熔鍊槽上限提升
		public float fAdventureSlotAdd;		// 遠征機上限增加
		public float fFriendLimitAdd;		// 朋友上限增加
		public float fMeltingPotChangeExpAdd;		// 熔鍊經驗倍數增加
		public float fMainStoryBattleDropItemProbAdd;		// 主線戰報掉道具機率上升
		public float fHeroSlotAdd;		// 英雄格數上限增加
		public float fPackSlotAdd;		// 道具格數上限增加
		public float fCostLimitAdd;		// 上陣英雄cost上限增加
		public float fMoneyTreeShakeMoney;		// 公会摇钱树
		public float fGuildMemberLimit;		// 公会人数上限增加

		public TechBonus()
			:base()
		{
			// Fixes the protocol number that DefaultPack writes when packID is true.
			ID = ProtocolID.TechBonus;
		}

		public override void DefaultPack(bool packID)
		{
			// A new packer is made each time, so Data holds exactly this call's output.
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
			// Every field is a 4-byte float, so field k (counting from 0) starts 4·k bytes after
			// the base members; fGuildMemberLimit, the fifteenth, starts at 56.
			base.PackMembers(ref packer);
			packer.Pack_float(fHeroHpScale);
			packer.Pack_float(fHeroAtkScale);
			packer.Pack_float(fHeroDefScale);
			packer.Pack_float(fApMaxAdd);
			packer.Pack_float(fXPRewardScale);
			packer.Pack_float(fMeltingPotMaxAdd);
			packer.Pack_float(fAdventureSlotAdd);
			packer.Pack_float(fFriendLimitAdd);
			packer.Pack_float(fMeltingPotChangeExpAdd);
			packer.Pack_float(fMainStoryBattleDropItemProbAdd);
			packer.Pack_float(fHeroSlotAdd);
			packer.Pack_float(fPackSlotAdd);
			packer.Pack_float(fCostLimitAdd);
			packer.Pack_float(fMoneyTreeShakeMoney);
			packer.Pack_float(fGuildMemberLimit);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			// Records the read position after the last float, so callers can detect trailing bytes
			// or continue past them.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Order must match PackMembers exactly; all fields share one width, so a swap here
			// would exchange values with no error.
			fHeroHpScale=Unpacker.Get_float();
			fHeroAtkScale=Unpacker.Get_float();
			fHeroDefScale=Unpacker.Get_float();
			fApMaxAdd=Unpacker.Get_float();
			fXPRewardScale=Unpacker.Get_float();
			fMeltingPotMaxAdd=Unpacker.Get_float();
			fAdventureSlotAdd=Unpacker.Get_float();
			fFriendLimitAdd=Unpacker.Get_float();
			fMeltingPotChangeExpAdd=Unpacker.Get_float();
			fMainStoryBattleDropItemProbAdd=Unpacker.Get_float();
			fHeroSlotAdd=Unpacker.Get_float();
			fPackSlotAdd=Unpacker.Get_float();
			fCostLimitAdd=Unpacker.Get_float();
			fMoneyTreeShakeMoney=Unpacker.Get_float();
			fGuildMemberLimit=Unpacker.Get_float();
		}
		
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			
			if(s != string.Empty)
			{
				// Braces around the base text, even when it is empty, mark the section that
				// DefaultParse skips by searching for "},".
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			// "R" yields text that parses back to the same float, and InvariantCulture keeps '.'
			// as the decimal mark. A value like 1.5 therefore never becomes "1,5" and splits into
			// two comma-separated fields.
			s += fHeroHpScale.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fHeroAtkScale.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fHeroDefScale.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fApMaxAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fXPRewardScale.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fMeltingPotMaxAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fAdventureSlotAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fFriendLimitAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fMeltingPotChangeExpAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fMainStoryBattleDropItemProbAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fHeroSlotAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fPackSlotAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fCostLimitAdd.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fMoneyTreeShakeMoney.ToString("R", CultureInfo.InvariantCulture) + ",";
			s += fGuildMemberLimit.ToString("R", CultureInfo.InvariantCulture) + ",";
			return s;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds and keeps every bonus at its current value.
			if(p == string.Empty)
			{
				return true;
			}
			
			// Without a leading '{' the base section is taken as absent, and parsing begins at
			// fHeroHpScale.
			if(p[0] == '{')
			{
				p = p.Substring(1);
				
				if(!base.DefaultParse(ref p))
				{
					return false;
				}
				
				// If no "}," follows, p is left where the base parser stopped.
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			// Floats are read in write order; the first one that fails stops parsing and leaves
			// the later bonuses unchanged.
			if(!ParseFloat(ref p, ref fHeroHpScale))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fHeroAtkScale))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fHeroDefScale))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fApMaxAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fXPRewardScale))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fMeltingPotMaxAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fAdventureSlotAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fFriendLimitAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fMeltingPotChangeExpAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fMainStoryBattleDropItemProbAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fHeroSlotAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fPackSlotAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fCostLimitAdd))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fMoneyTreeShakeMoney))
			{
			    return false;
			}
			if(!ParseFloat(ref p, ref fGuildMemberLimit))
			{
			    return false;
			}
			return true;
		}
	}
}
