/*
 * Holds one hero record and converts it between two forms. PackMembers and UnpackMembers write and
 * read a fixed little-endian byte layout, and DefaultToString and DefaultParse write and read a
 * comma-separated text form. DefaultPack and DefaultUnpack wrap the member methods and can add or
 * read a leading 4-byte protocol ID, so both sides must make the same packID/unpackID choice. The
 * flag helpers test bits of uFlag. The static CanBeAte uses the same firing mask plus a scan of
 * party slots, so it works without an instance.
 */
using System;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 武将数据
	/// </summary>
	public class DB_HERO_DATA : ProtocolBase
	{
		/// <summary>
		/// CanBeAte compares this kind of ID against the six slot fields of each DB_PARTY.
		/// </summary>
		public long lUniqID;		// 武将唯一ID
		public long lAccID;		// 所属账号ID
		public uint uXID;		// 武将表ID
		public int nLevel;		// 等级
		public long lExp;		// 经验值
		public uint uFlag;		// 标志 (0x1 主将, 0x10 锁定, 0x40 冒险中, 0x780 PvP队伍栏位 PARTY_CARDSLOT_TYPE)
		public uint uGP;
		public long lDeleteTime;		// 删除时间
		public uint uWeapon;		// 武器
		public uint uWReinHP;		// 武器强化HP
		public uint uWReinATK;		// 武器强化ATK
		public uint uWReinDEF;		// 武器强化DEF
		public uint uWReinCRIT;		// 武器强化CRIT
		public uint uArmor;		// 防具
		public uint uAReinHP;		// 防具强化HP
		public uint uAReinATK;		// 防具强化ATK
		public uint uAReinDEF;		// 防具强化DEF
		public uint uAReinCRIT;		// 防具强化CRIT
		public int iPvE_HP;		// PvE剩余HP (-1 满血, 0 死亡)
		public int iPvE_SP;		// PvE剩余SP

		public DB_HERO_DATA()
			:base()
		{
			// Fixes the protocol number that DefaultPack writes first when packID is true.
			ID = ProtocolID.DB_HERO_DATA;
		}

		public override void DefaultPack(bool packID)
		{
			// A new packer is made on each call, so Data holds only this message and no bytes from
			// an earlier pack.
			BinaryPacker packer = new BinaryPacker();
			
			if(packID)
			{
				// The ID goes before the members. A reader must pass unpackID true to
				// DefaultUnpack to consume these 4 bytes, or every later field would be read 4
				// bytes off.
				packer.PackU32((uint)ID);
			}
			
			PackMembers(ref packer);
			
			// GetBuffer returns a copy of the written bytes, so a later pack does not alter this
			// Data.
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Base members come first. The hero fields below add 96 bytes: four int64 (32),
			// thirteen uint32 (52) and three int32 (12).
			base.PackMembers(ref packer);
			// Order and widths here must match UnpackMembers field for field; inserting or
			// reordering one shifts every field after it.
			packer.Pack_int64(lUniqID);
			packer.Pack_int64(lAccID);
			packer.Pack_uint32(uXID);
			packer.Pack_int32(nLevel);
			packer.Pack_int64(lExp);
			packer.Pack_uint32(uFlag);
			packer.Pack_uint32(uGP);
			packer.Pack_int64(lDeleteTime);
			packer.Pack_uint32(uWeapon);
			packer.Pack_uint32(uWReinHP);
			packer.Pack_uint32(uWReinATK);
			packer.Pack_uint32(uWReinDEF);
			packer.Pack_uint32(uWReinCRIT);
			packer.Pack_uint32(uArmor);
			packer.Pack_uint32(uAReinHP);
			packer.Pack_uint32(uAReinATK);
			packer.Pack_uint32(uAReinDEF);
			packer.Pack_uint32(uAReinCRIT);
			packer.Pack_int32(iPvE_HP);
			packer.Pack_int32(iPvE_SP);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				// Consumes the 4-byte ID that DefaultPack writes when packID is true.
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			// Records where reading stopped, so a caller can tell how many bytes of UnpackData
			// this message used.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			// Mirrors PackMembers: base first, then the same twenty fields in the same order and
			// widths.
			base.UnpackMembers(ref Unpacker);
			lUniqID=Unpacker.Get_int64();
			lAccID=Unpacker.Get_int64();
			uXID=Unpacker.Get_uint32();
			nLevel=Unpacker.Get_int32();
			lExp=Unpacker.Get_int64();
			uFlag=Unpacker.Get_uint32();
			uGP=Unpacker.Get_uint32();
			lDeleteTime=Unpacker.Get_int64();
			uWeapon=Unpacker.Get_uint32();
			uWReinHP=Unpacker.Get_uint32();
			uWReinATK=Unpacker.Get_uint32();
			uWReinDEF=Unpacker.Get_uint32();
			uWReinCRIT=Unpacker.Get_uint32();
			uArmor=Unpacker.Get_uint32();
			uAReinHP=Unpacker.Get_uint32();
			uAReinATK=Unpacker.Get_uint32();
			uAReinDEF=Unpacker.Get_uint32();
			uAReinCRIT=Unpacker.Get_uint32();
			iPvE_HP=Unpacker.Get_int32();
			iPvE_SP=Unpacker.Get_int32();
		}
		
		public override string DefaultToString()
		{
			// The base text is wrapped in braces, or an empty pair is used when the base writes
			// nothing, so DefaultParse can always skip the base part by its closing "},".
			string s = base.DefaultToString();
			
			if(s != string.Empty)
			{
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			// Each value is lowercase hex followed by a comma, the last one included; for example
			// nLevel 26 gives "1a,".
			s += lUniqID.ToString("x") + ",";
			s += lAccID.ToString("x") + ",";
			s += uXID.ToString("x") + ",";
			s += nLevel.ToString("x") + ",";
			s += lExp.ToString("x") + ",";
			s += uFlag.ToString("x") + ",";
			s += uGP.ToString("x") + ",";
			s += lDeleteTime.ToString("x") + ",";
			s += uWeapon.ToString("x") + ",";
			s += uWReinHP.ToString("x") + ",";
			s += uWReinATK.ToString("x") + ",";
			s += uWReinDEF.ToString("x") + ",";
			s += uWReinCRIT.ToString("x") + ",";
			s += uArmor.ToString("x") + ",";
			s += uAReinHP.ToString("x") + ",";
			s += uAReinATK.ToString("x") + ",";
			s += uAReinDEF.ToString("x") + ",";
			s += uAReinCRIT.ToString("x") + ",";
			// Hex formatting of a negative int shows its two's-complement bits, so an iPvE_HP of
			// -1 is written as "ffffffff,".
			s += iPvE_HP.ToString("x") + ",";
			s += iPvE_SP.ToString("x") + ",";
			return s;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Empty input counts as success and leaves every field unchanged.
			if(p == string.Empty)
			{
				return true;
			}
			
			// A base section is expected only when the text opens with '{'; otherwise parsing
			// starts directly at lUniqID.
			if(p[0] == '{')
			{
				p = p.Substring(1);
				
				if(!base.DefaultParse(ref p))
				{
					return false;
				}
				
				// Skips past the first "},"; if there is none, p keeps whatever the base parser
				// left.
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			// Fields are read in the order DefaultToString writes them. The first failure returns
			// false at once, with earlier fields already overwritten and later ones untouched.
			if(!ParseLong(ref p, ref lUniqID))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lAccID))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uXID))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nLevel))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lExp))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uFlag))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uGP))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lDeleteTime))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWeapon))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinHP))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinATK))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinDEF))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinCRIT))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uArmor))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinHP))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinATK))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinDEF))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinCRIT))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iPvE_HP))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iPvE_SP))
			{
			    return false;
			}
			return true;
		}

		/// <summary>
		/// 是否主将
		/// </summary>
		public bool IsMainHero()
		{
			// Tests only bit 0x1 of uFlag; other set bits do not affect the result.
			return (uFlag & 0x1) != 0;
		}

		/// <summary>
		/// 是否锁定
		/// </summary>
		public bool IsLock()
		{
			return (uFlag & 0x10) != 0;
		}

		// PvP队伍第1~4栏
		private const uint PVP_TEAM_FLAG = (uint)(PARTY_CARDSLOT_TYPE.PVP1STON | PARTY_CARDSLOT_TYPE.PVP2NDON | PARTY_CARDSLOT_TYPE.PVP3RDON | PARTY_CARDSLOT_TYPE.PVP4THON);

		/// <summary>
		/// 是否冒险中
		/// </summary>
		public bool IsAdvanture()
		{
			return (uFlag & 0x40) != 0;
		}

		/// <summary>
		/// 是否在PvP队伍中
		/// </summary>
		public bool IsPvPTeam()
		{
			// True if any of the PvP slot bits combined into PVP_TEAM_FLAG is set.
			return (uFlag & PVP_TEAM_FLAG) != 0;
		}

		/// <summary>
		/// 是否可以解雇 (非主将, 未锁定, 不在冒险中, 不在PvP队伍中)
		/// </summary>
		public bool CanFire()
		{
			// Delegates to the static overload so this check and CanBeAte share one mask.
			return CanFire(uFlag);
		}

		private static bool CanFire(uint uFlag)
		{
			// Firing is allowed only when none of the main, locked, adventure or PvP bits is set;
			// for example uFlag 0x10 gives false and uFlag 0 gives true. Bits outside this mask
			// are ignored.
			return (uFlag & (0x1 | 0x10 | 0x40 | PVP_TEAM_FLAG)) == 0;
		}

		/// <summary>
		/// 是否可以被吃掉 (可以解雇且不在任何队伍中)
		/// </summary>
		public static bool CanBeAte(long lUniqID, uint uFlag, DB_PARTY[] parties)
		{
			// A hero that fails the firing check is rejected before any party is looked at.
			if (!CanFire(uFlag))
			{
				return false;
			}
			// parties must not be null, since foreach over a null array throws. With an empty
			// array no slot can block, so the result rests on the flag check alone.
			foreach (DB_PARTY party in parties)
			{
				// Checks all four main and both sub slots of every party; one match anywhere is
				// enough to refuse.
				if (party.lMain1 == lUniqID || party.lMain2 == lUniqID || party.lMain3 == lUniqID
					|| party.lMain4 == lUniqID || party.lSub1 == lUniqID || party.lSub2 == lUniqID)
				{
					return false;
				}
			}
			return true;
		}
	}
}
