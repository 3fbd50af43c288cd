/*
 * Builds a hero's battle stats from table data and equipment, and models the skills and buffs
 * attached to it. A ProtoHero is filled from a database record, explicit values, or the hero row's
 * default gear. Init then derives HP, attack, defense and crit from level growth, reinforcement
 * points and equipment, and creates the skill slots. A CBuff looks up its buff row and has its
 * CBuffAttr compute bonuses from the hero's current stats.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN.GameData
{
	/// <summary>
	/// Bonuses accumulate, because CalcAttr adds onto the current values, so Reset is needed before
	/// recomputing from scratch.
	/// </summary>
	public class CBuffAttr
    {
		public int nHPAdd;
		public int nATKAdd;
		public int nDEFAdd;
		public int nSPAdd;
		public float fTREASUREAdd;

        public CBuffAttr()
        {
			Reset();
		}

		/// <summary>
		/// A null hero or buff row changes nothing, and buff types other than 1, 2, 3, 8 and 9 add
		/// nothing. Stat buffs scale the hero's stat and add a flat amount: attack 200 with scale
		/// 0.1 and add 5 gives 25.
		/// </summary>
		public void CalcAttr(ProtoHero ActHero, _BUFFDATA_ BuffData)
        {
			if (ActHero == null) {
				return;
			}
			if (BuffData == null) {
				return;
			}
			switch (BuffData.cBuffType) {
			case 1: //攻擊力加成
				nATKAdd += Utility.ToInt(ActHero.nATK * BuffData.fBuffScale + BuffData.fBuffAdd);
				break;
			case 2: //防禦力加成
				nDEFAdd += Utility.ToInt(ActHero.nDEF * BuffData.fBuffScale + BuffData.fBuffAdd);
				break;
			case 3: //生命加成
				nHPAdd += Utility.ToInt(ActHero.nHPMax * BuffData.fBuffScale + BuffData.fBuffAdd);
				break;
			case 8: //行動條加成
				// This bonus scales a fixed base of 10 instead of a hero stat.
				nSPAdd += Utility.ToInt(10 * BuffData.fBuffScale + BuffData.fBuffAdd);
				break;
			case 9: //燦金機率加成
				fTREASUREAdd += (BuffData.fBuffScale + BuffData.fBuffAdd);
				break;
			}
		}

		public void Reset()
        {
			nHPAdd		= 0;
			nATKAdd		= 0;
			nDEFAdd		= 0;
			nSPAdd		= 0;
			fTREASUREAdd= 0;
		}

		/// <summary>
		/// Builds a new object and leaves both inputs unchanged; neither input may be null.
		/// </summary>
		public static CBuffAttr AddBuffAttr(CBuffAttr aBuffAttr, CBuffAttr bBuffAttr)
        {
			return new CBuffAttr {
				nHPAdd = aBuffAttr.nHPAdd + bBuffAttr.nHPAdd,
				nATKAdd = aBuffAttr.nATKAdd + bBuffAttr.nATKAdd,
				nDEFAdd = aBuffAttr.nDEFAdd + bBuffAttr.nDEFAdd,
				nSPAdd = aBuffAttr.nSPAdd + bBuffAttr.nSPAdd,
				fTREASUREAdd = aBuffAttr.fTREASUREAdd + bBuffAttr.fTREASUREAdd,
			};
		}
	}

	public class CBuff
    {
		public uint uXid;
		public _BUFFDATA_ BuffData;
		public CBuffAttr BuffAttr = new CBuffAttr();

		public int nDurTime;

		/// <summary>
		/// The bonus is computed once, from the hero's stats at construction, and is not updated
		/// later; an unknown id leaves the duration at 0 and the bonus empty.
		/// </summary>
		public CBuff(uint t_uXid, ProtoHero ActHero)
        {
			uXid = t_uXid;
			BuffData = _GAMEDATA_<_BUFFDATA_>.GetData(uXid);
			if(BuffData != null) {
				nDurTime = BuffData.nBuffDur;
				BuffAttr.CalcAttr(ActHero, BuffData);
			}
		}
	}

	public class CSkill
    {
		public enum SkillType : byte
		{
			CASTSTOP = (byte)_SKILLDATA_.Type.ACTIVE,	// cast with a cut-in
		}

		public uint uXid;
		public _SKILLDATA_ SkillData;
		public _SKILLPICDATA_ SkillPicData;
		public bool bCast;

        public CSkill(uint t_uXid)
        {
			uXid = t_uXid;

            Init();
		}

        /// <summary>
        /// Can be called again to reload the rows; when the skill row is missing, the picture row
        /// keeps its previous value.
        /// </summary>
        public void Init()
        {
            SkillData = _GAMEDATA_<_SKILLDATA_>.GetData(uXid);
            if (SkillData != null)
            {
                SkillPicData = _GAMEDATA_<_SKILLPICDATA_>.GetData(SkillData.uEffect);
            }
        }
	}

	public class ProtoHero
    {
		public UInt32 uXID;
		public int nLevel;
		public CTeamPos TeamPos;

		public int nHPMax;
		public int nATK;
		public int nDEF;
		public float fCRIT;
		public UInt32 uWeapon;
		public UInt32 uWReinHP;
		public UInt32 uWReinATK;
		public UInt32 uWReinDEF;
		public UInt32 uWReinCRIT;
		public UInt32 uArmor;
		public UInt32 uAReinHP;
		public UInt32 uAReinATK;
		public UInt32 uAReinDEF;
		public UInt32 uAReinCRIT;

		public _HERODATA_ XmlData;
		public _HEROGROUPDATA_ GroupData;
		public _EQUIPDATA_ WeaponData;
		public _EQUIPDATA_ ArmorData;

		public CSkill NSkill; //武器技能
		public CSkill AFSkill; //攻擊時技能
		public CSkill ARSkill; //攻擊後技能
		public CSkill PFSkill; //被打時技能
		public CSkill PRSkill; //被打後技能

		public ProtoHero()
        {
		}

		public ProtoHero(DB_HERO_DATA aDBHero)
        {
			uXID = aDBHero.uXID;
			XmlData = _GAMEDATA_<_HERODATA_>.GetData(uXID);

			nLevel = aDBHero.nLevel;
			uWeapon = aDBHero.uWeapon;
			uWReinHP = aDBHero.uWReinHP;
			uWReinATK = aDBHero.uWReinATK;
			uWReinDEF = aDBHero.uWReinDEF;
			uWReinCRIT = aDBHero.uWReinCRIT;
			uArmor = aDBHero.uArmor;
			uAReinHP = aDBHero.uAReinHP;
			uAReinATK = aDBHero.uAReinATK;
			uAReinDEF = aDBHero.uAReinDEF;
			uAReinCRIT = aDBHero.uAReinCRIT;
			// Only bit 0 of the flag is read: when it is set the hero goes to Main_1, and when it
			// is clear the hero goes to None.
			if ((aDBHero.uFlag & 0x1) != 0) {
				TeamPos = CTeamPos.Main_1;
			} else {
				TeamPos = CTeamPos.None;
			}
			
			Init();
		}

		public ProtoHero(UInt32 uInputXmlID, int nInputLevel, UInt32 uInputWeapon, UInt32 uInputWReinHP, UInt32 uInputWReinATK, UInt32 uInputWReinDEF, UInt32 uInputWReinCRIT, UInt32 uInputArmor, UInt32 uInputAReinHP, UInt32 uInputAReinATK, UInt32 uInputAReinDEF, UInt32 uInputAReinCRIT, CTeamPos aTeamPos)
        {
			uXID = uInputXmlID;
			XmlData = _GAMEDATA_<_HERODATA_>.GetData( uXID );

			nLevel = nInputLevel;
			uWeapon = uInputWeapon;
			uWReinHP = uInputWReinHP;
			uWReinATK = uInputWReinATK;
			uWReinDEF = uInputWReinDEF;
			uWReinCRIT = uInputWReinCRIT;
			uArmor = uInputArmor;
			uAReinHP = uInputAReinHP;
			uAReinATK = uInputAReinATK;
			uAReinDEF = uInputAReinDEF;
			uAReinCRIT = uInputAReinCRIT;
			TeamPos = aTeamPos;

			Init();
		}

		public ProtoHero(UInt32 uInputXmlID, int nInputLevel, CTeamPos aTeamPos)
        {
			uXID = uInputXmlID;
			XmlData = _GAMEDATA_<_HERODATA_>.GetData( uXID );

			nLevel = nInputLevel;

			// Zeroes all reinforcement and takes the default weapon and armor from the hero row,
			// so it must follow the XmlData lookup.
			Create();

			TeamPos = aTeamPos;

			Init();
		}

		public void Create()
        {
			uWeapon = 0;
			uWReinHP = 0;
			uWReinATK = 0;
			uWReinDEF = 0;
			uWReinCRIT = 0;

			uArmor = 0;
			uAReinHP = 0;
			uAReinATK = 0;
			uAReinDEF = 0;
			uAReinCRIT = 0;

			if (XmlData != null) {
				uWeapon = XmlData.uWeapon;
				uArmor = XmlData.uArmor;
			}
		}

		public void Init()
        {
			// Without a hero row, or at level 0 or below, the stats stay at zero and every skill
			// slot stays null.
			if(XmlData != null && nLevel > 0) {
				GroupData = _GAMEDATA_<_HEROGROUPDATA_>.GetData( XmlData.uPicid );
				WeaponData = _GAMEDATA_<_EQUIPDATA_>.GetData( uWeapon );
				// A missing equipment row is replaced by a newly built _EQUIPDATA_, so the
				// formulas below can read it without null checks.
				if(WeaponData == null) {
					WeaponData = new _EQUIPDATA_();
				}
				ArmorData = _GAMEDATA_<_EQUIPDATA_>.GetData( uArmor );
				if(ArmorData == null) {
					ArmorData = new _EQUIPDATA_();
				}

				// Growth adds one rate step per level past 1, so level 1 gives the base values; HP
				// is held at 1 or more before equipment applies.
				nHPMax = Utility.ToInt(XmlData.nHP + (nLevel-1) * XmlData.fHPRate);
				if(nHPMax < 1) {
					nHPMax = 1;
				}
				nATK = Utility.ToInt(XmlData.nATK + (nLevel-1) * XmlData.fATKRate);
				nDEF = Utility.ToInt(XmlData.nDEF + (nLevel-1) * XmlData.fDEFRate);
				fCRIT = XmlData.fCRIT;

				float HPrate = uWReinHP + uAReinHP;
				float ATKrate = uWReinATK + uAReinATK;
				float DEFrate = uWReinDEF + uAReinDEF;
				float SPrate = uWReinCRIT + uAReinCRIT;
				// Each reinforcement point adds 1% to the multiplier plus 50 HP (5 for attack and
				// defense): base HP 1000 with 10 points and no equipment bonus gives 1000 * 1.1 +
				// 500 = 1600.
				nHPMax = Utility.ToInt(nHPMax * (1+ (HPrate * 0.01f) + (WeaponData.fHPRate) + (ArmorData.fHPRate)) + (HPrate * 50) + (WeaponData.nHP) + (ArmorData.nHP));
				nATK = Utility.ToInt(nATK * (1+ (ATKrate * 0.01f) + (WeaponData.fATKRate) + (ArmorData.fATKRate)) + (ATKrate * 5) + (WeaponData.nATK) + (ArmorData.nATK));
				nDEF = Utility.ToInt(nDEF * (1+ (DEFrate * 0.01f) + (WeaponData.fDEFRate) + (ArmorData.fDEFRate)) + (DEFrate * 5) + (WeaponData.nDEF) + (ArmorData.nDEF));
				// Crit points scale the crit value by 1% each and also add 0.01 each.
				fCRIT = fCRIT * (1+ (SPrate * 0.01f)) + (SPrate * 0.01f) + (WeaponData.fCRIT) + (ArmorData.fCRIT);

				// Skill
				if(WeaponData != null) {
					// The weapon skill comes from the equipment row; the other four skills come
					// from the hero row.
					NSkill = new CSkill( WeaponData.uNSkill );
				}
				AFSkill = new CSkill( XmlData.uAFSkill );
				ARSkill = new CSkill( XmlData.uARSkill );
				PFSkill = new CSkill( XmlData.uPFSkill );
				PRSkill = new CSkill( XmlData.uPRSkill );
			}
		}
	}
}
