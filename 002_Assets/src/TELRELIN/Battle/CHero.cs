/*
 * Builds a battle-ready hero from one of several sources: a DB hero record with a slot index or a
 * party record, explicit stat values, a quick-battle CHeroData snapshot, or an id and level. Each
 * constructor ends by calling Init, which scales the stats by the tech bonus and fills HP and SP.
 * During battle the hero keeps its act position, remaining action count and two buff tables.
 * AddBuff, AntiDeBuff, AntiSleep and the passive add and remove calls change those tables, but
 * none of them recomputes the summed m_BuffAttr, so CalcBuffAttr must run afterwards. GetCHeroData
 * and ArrayTrans turn heroes back into CHeroData snapshots, and SetUnitSize picks a multi-cell
 * layout from the wave's occupied slots.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.Battle
{
    /// <summary>
    /// Extends ProtoHero with the battle state for one unit; the constructors copy equipment and
    /// reinforcement fields into the inherited members before Init reads them.
    /// </summary>
    public class CHero : ProtoHero
    {
        #region Constants

        // SP 最大值
        public const int MAX_SP = 10;
        /// <summary>
        /// Both SP caps are 10, so the team test in Init currently yields the same nSPMax for
        /// either side.
        /// </summary>
        public const int MAX_SP_ENEMY = 10;
        public const int BASE_ROUND_ACTCNT = 1;

        #endregion Constants

        #region Variables

        //角色個體ID
        public long lUniqID;

        //是否行動中
        public bool bActing;

        //是否換人中
        public bool bSwitching;

        //是否已選標
        public bool bTargeting;

        //是否放技能特寫
        public bool bSkillCutIn;

        //剩餘可行動次數
        public int nActCnt;

        //行動位置
        public CTeamPos m_ActPos;

        //Buffs
        public Dictionary<UInt32, CBuff> m_Buffs = new Dictionary<UInt32, CBuff>();

        //被動Buffs
        public Dictionary<UInt32, CBuff> m_PassBuffs = new Dictionary<UInt32, CBuff>();

        //Buff總和屬性
        public CBuffAttr m_BuffAttr = new CBuffAttr();

        //屬於哪一隊
        public byte m_cTeam;

        //角色目前HP
        public int nHP;

        //角色目前SP
        public int nSP;

        //角色科技值加成
        public TechBonus m_TechBonus = new TechBonus();

        //角色最大SP
        public int nSPMax = MAX_SP;

        /// <summary>
        /// 多格怪尺寸，平常應該設定為1
        /// </summary>
        public UnitSize m_UnitSize;

        /// <summary>
        /// 多格怪尺寸枚舉
        /// </summary>
        public enum UnitSize
        {
            NORMAL = 0,//一般大小，用於主角單格顯示
            SIZE_1 = 1,//怪物一般大小一格
            SIZE_2_SET1_TOP = 2,//怪物兩格大小第一側上方一格
            SIZE_2_SET1_BTM = 3,//怪物兩格大小第一側下方一格
            SIZE_2_SET2_FRONT = 4,//怪物兩格大小第二側前方一格
            SIZE_2_SET2_BACK = 5,//怪物兩格大小第二側後方一格
            L = SIZE_1, S = SIZE_2_SET1_TOP, SS = SIZE_2_SET1_BTM, M = SIZE_2_SET2_FRONT, LL = SIZE_2_SET2_BACK,//client names: L one cell, the rest two cells
        }

        #endregion Variables

        #region Initialize Data

        /// <summary>
        /// 使用伺服器資料作為角色資訊
        /// </summary>
        /// <param name="aDBHero">伺服器資料(裝備及培養強化資料)</param>
        /// <param name="partyData">PartyData，比對成員屬於站位</param>
        /// <param name="aTechBonus">科技樹加成</param>
        /// <param name="t_cTeam">隊伍編號</param>
        public CHero(DB_HERO_DATA aDBHero, TechBonus aTechBonus, int partyData, byte t_cTeam)
        {
            lUniqID = aDBHero.lUniqID;
            uXID = aDBHero.uXID;
            // XmlData is resolved from the table keyed by uXID, so uXID must be assigned before
            // this lookup.
            XmlData = _GAMEDATA_<uint, _HERODATA_>.GetData(uXID);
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
            // Only slot indexes 0 to 3 map to the four main positions; any other index leaves
            // TeamPos at whatever value it already had.
            switch (partyData)
            {
                default:
                    break;

                case 0:
                    TeamPos = CTeamPos.Main_1;
                    break;

                case 1:
                    TeamPos = CTeamPos.Main_2;
                    break;

                case 2:
                    TeamPos = CTeamPos.Main_3;
                    break;

                case 3:
                    TeamPos = CTeamPos.Main_4;
                    break;
			}

            // A null bonus keeps the TechBonus made by the field initializer, so Init still has
            // scales to read.
            if (aTechBonus != null)
            {
                m_TechBonus = aTechBonus;
            }

            m_cTeam = t_cTeam;

            // Init must run last because it reads TeamPos, m_TechBonus and m_cTeam set above.
            Init();
        }

        /// <summary>
        /// 使用伺服器資料作為角色資訊
        /// </summary>
        /// <param name="aDBHero">伺服器資料(裝備及培養強化資料)</param>
        /// <param name="aTechBonus">科技樹加成</param>
        /// <param name="partyData">隊伍列表，DB格式</param>
        /// <param name="t_cTeam">隊伍編號</param>
        public CHero(DB_HERO_DATA aDBHero, TechBonus aTechBonus, DB_PARTY partyData, byte t_cTeam)
        {
            lUniqID = aDBHero.lUniqID;
            uXID = aDBHero.uXID;
            XmlData = _GAMEDATA_<uint, _HERODATA_>.GetData(uXID);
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

            if (partyData == null)
            {
                TeamPos = CTeamPos.None;
            }
            else
            {
                // Slots are compared in the order Main1 to Main4, then Sub1 and Sub2, so if the
                // same id appeared twice the first match wins; an id found in no slot gets None.
                if (aDBHero.lUniqID == partyData.lMain1)
                {
                    TeamPos = CTeamPos.Main_1;
                }
                else if (aDBHero.lUniqID == partyData.lMain2)
                {
                    TeamPos = CTeamPos.Main_2;
                }
                else if (aDBHero.lUniqID == partyData.lMain3)
                {
                    TeamPos = CTeamPos.Main_3;
                }
                else if (aDBHero.lUniqID == partyData.lMain4)
                {
                    TeamPos = CTeamPos.Main_4;
                }
                else if (aDBHero.lUniqID == partyData.lSub1)
                {
                    TeamPos = CTeamPos.Sub_1;
                }
                else if (aDBHero.lUniqID == partyData.lSub2)
                {
                    TeamPos = CTeamPos.Sub_2;
                }
                else
                {
                    TeamPos = CTeamPos.None;
                }
            }

            if (aTechBonus != null)
            {
                m_TechBonus = aTechBonus;
            }

            m_cTeam = t_cTeam;

            Init();
        }

        /// <summary>
        /// 使用伺服器資料作為角色資訊
        /// </summary>
        /// <param name="uInputXmlID"></param>
        /// <param name="nInputLevel"></param>
        /// <param name="uInputWeapon"></param>
        /// <param name="uInputWReinHP"></param>
        /// <param name="uInputWReinATK"></param>
        /// <param name="uInputWReinDEF"></param>
        /// <param name="uInputWReinCRIT"></param>
        /// <param name="uInputArmor"></param>
        /// <param name="uInputAReinHP"></param>
        /// <param name="uInputAReinATK"></param>
        /// <param name="uInputAReinDEF"></param>
        /// <param name="uInputAReinCRIT"></param>
        /// <param name="aTeamPos"></param>
        /// <param name="aTechBonus"></param>
        /// <param name="t_cTeam"></param>
        public CHero(
            uint uInputXmlID,
            int nInputLevel,
            uint uInputWeapon,
            uint uInputWReinHP,
            uint uInputWReinATK,
            uint uInputWReinDEF,
            uint uInputWReinCRIT,
            uint uInputArmor,
            uint uInputAReinHP,
            uint uInputAReinATK,
            uint uInputAReinDEF,
            uint uInputAReinCRIT,
            CTeamPos aTeamPos,
            TechBonus aTechBonus,
            byte t_cTeam)
        {
            // No lUniqID is set here, so heroes built this way keep the field's default of 0.
            uXID = uInputXmlID;
            XmlData = _GAMEDATA_<uint, _HERODATA_>.GetData(uXID);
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
            // The caller supplies the position directly instead of it being derived from party
            // data.
            TeamPos = aTeamPos;

            if (aTechBonus != null)
            {
                m_TechBonus = aTechBonus;
            }

            m_cTeam = t_cTeam;

            Init();
        }

        /// <summary>
        /// 使用快速戰鬥資料作為角色資訊
        /// </summary>
        /// <param name="aCHeroData"></param>
        /// <param name="t_cTeam"></param>
        public CHero(CHeroData aCHeroData, byte t_cTeam)
        {
            uXID = aCHeroData.uXid;
            XmlData = _GAMEDATA_<uint, _HERODATA_>.GetData(uXID);
            nLevel = aCHeroData.nLevel;
            uWeapon = aCHeroData.uWeapon;
            uWReinHP = aCHeroData.uWReinHP;
            uWReinATK = aCHeroData.uWReinATK;
            uWReinDEF = aCHeroData.uWReinDEF;
            uWReinCRIT = aCHeroData.uWReinCRIT;
            uArmor = aCHeroData.uArmor;
            uAReinHP = aCHeroData.uAReinHP;
            uAReinATK = aCHeroData.uAReinATK;
            uAReinDEF = aCHeroData.uAReinDEF;
            uAReinCRIT = aCHeroData.uAReinCRIT;
            // cTeamPos is the byte written by GetCHeroData, so this cast restores the same
            // position.
            TeamPos = (CTeamPos)aCHeroData.cTeamPos;
            // Unlike the other constructors, the bonus is taken without a null check, so the
            // snapshot must carry one for Init to read its scales.
            m_TechBonus = aCHeroData.aTechBonus;
            m_cTeam = t_cTeam;

            Init();
        }

        /// <summary>
        /// 角色初始化
        /// </summary>
        /// <param name="uInputXmlID"></param>
        /// <param name="nInputLevel"></param>
        public CHero(uint uInputXmlID, int nInputLevel, CTeamPos aTeamPos, TechBonus aTechBonus, byte t_cTeam)
        {
            uXID = uInputXmlID;
            XmlData = _GAMEDATA_<uint, _HERODATA_>.GetData(uXID);
            nLevel = nInputLevel;
            // Create is called with only uXID, XmlData and nLevel set and before TeamPos is
            // assigned; this constructor receives no equipment or reinforcement values.
            Create();
            TeamPos = aTeamPos;

            if (aTechBonus != null)
            {
                m_TechBonus = aTechBonus;
            }

            m_cTeam = t_cTeam;

            Init();
        }

        /// <summary>
        /// Turns the inherited stats into battle values; it relies on the constructor having set
        /// TeamPos, m_TechBonus and m_cTeam first.
        /// </summary>
        public void Init()
        {
            // base.Init runs first, so the tech scaling below applies to the nHPMax, nATK and nDEF
            // present after it returns.
            base.Init();

            // The act position starts equal to the standing position; bFront, bUp and CTeam's slot
            // checks read m_ActPos, not TeamPos.
            m_ActPos = TeamPos;

			// Each stat is multiplied by one plus its scale: for example, nHPMax 1000 with
			// fHeroHpScale 0.1 becomes about 1100 once Utility.ToInt converts the float.
			nHPMax = Utility.ToInt(nHPMax * (1f + m_TechBonus.fHeroHpScale));
            nATK = Utility.ToInt(nATK * (1f + m_TechBonus.fHeroAtkScale));
            nDEF = Utility.ToInt(nDEF * (1f + m_TechBonus.fHeroDefScale));

            // The hero starts at full HP and zero SP.
            nHP = nHPMax;
            nSP = 0;
            // The side returned by BattleCalc.TeamIndex(false) gets MAX_SP and the other side gets
            // MAX_SP_ENEMY.
            nSPMax = m_cTeam == BattleCalc.TeamIndex(false) ? MAX_SP : MAX_SP_ENEMY;
		}

        #endregion Initialize Data

        #region Trans To CHeroData

        /// <summary>
        /// Packs the hero into a CHeroData that the CHeroData constructor reads back field for
        /// field; lUniqID, HP, SP and buffs are not included, and each read builds a new object.
        /// </summary>
        public CHeroData GetCHeroData
        {
            get
            {
                return new CHeroData()
                {
                    uXid = uXID,
                    nLevel = nLevel,
                    uWeapon = uWeapon,
                    uWReinHP = uWReinHP,
                    uWReinATK = uWReinATK,
                    uWReinDEF = uWReinDEF,
                    uWReinCRIT = uWReinCRIT,
                    uArmor = uArmor,
                    uAReinHP = uAReinHP,
                    uAReinATK = uAReinATK,
                    uAReinDEF = uAReinDEF,
                    uAReinCRIT = uAReinCRIT,
                    cTeamPos = (byte)TeamPos,
                    aTechBonus = m_TechBonus
                };
            }
        }

        /// <summary>
        /// Null entries are skipped, so the result can be shorter than Heros and its indexes need
        /// not line up; a null array throws when enumerated.
        /// </summary>
        public static CHeroData[] ArrayTrans(CHero[] Heros)
        {
            List<CHeroData> CHeroDatas = new List<CHeroData>();
            foreach (var aHero in Heros)
            {
                if (aHero != null)
                {
                    CHeroDatas.Add(aHero.GetCHeroData);
                }
            }

            return CHeroDatas.ToArray();
        }

        #endregion Trans To CHeroData

        #region Hero Status

        /// <summary>
        /// The front and up tests use the current act position, so they follow a hero that has been
        /// moved rather than its standing slot.
        /// </summary>
        public bool bFront
        {
            get
            {
                return TransData.IsFront(m_ActPos);
            }
        }

        public bool bUp
        {
            get
            {
                return TransData.IsUp(m_ActPos);
            }
        }

        public float fHpRate
        {
            get
            {
                // Uses plain float division: nHP 250 of nHPMax 1000 gives 0.25, and an nHPMax of
                // zero gives NaN or infinity instead of throwing.
                return (float)nHP / (float)nHPMax;
            }
        }

        #endregion Hero Status

        #region Buff Control

        /// <summary>
        /// Strips every active buff that is a debuff (cDebuff above 0), plus any null or data-less
        /// entry, and returns the removed xids; passive buffs are untouched and m_BuffAttr is not
        /// recomputed here.
        /// </summary>
        public UInt32[] AntiDeBuff()
        {
            // Keys are copied to an array first because removing from a Dictionary while
            // enumerating it throws.
            UInt32[] Xids = m_Buffs.Keys.ToArray();
            List<UInt32> KillList = new List<UInt32>();

            foreach (var Xid in Xids)
            {
                var BuffData = m_Buffs[Xid];
                if (BuffData == null)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }

                if (BuffData.BuffData == null)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }

                if (BuffData.BuffData.cDebuff > 0)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }
            }

            return KillList.ToArray();
        }

        /// <summary>
        /// Same sweep as AntiDeBuff, but it removes SLEEP buffs; it also drops null or data-less
        /// entries and leaves m_BuffAttr stale until CalcBuffAttr runs.
        /// </summary>
        public UInt32[] AntiSleep()
        {
            UInt32[] Xids = m_Buffs.Keys.ToArray();
            List<UInt32> KillList = new List<UInt32>();

            foreach (var Xid in Xids)
            {
                var BuffData = m_Buffs[Xid];
                if (BuffData == null)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }

                if (BuffData.BuffData == null)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }

                if (BuffData.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.SLEEP)
                {
                    KillList.Add(Xid);
                    m_Buffs.Remove(Xid);

                    continue;
                }
            }

            return KillList.ToArray();
        }

        /// <summary>
        /// Checks passive buffs first, then active ones; unlike the status properties it has no
        /// null checks, so it expects every stored buff and its BuffData to be non-null.
        /// </summary>
        public bool HaveBuffType(_BUFFDATA_.BuffType type)
        {
            foreach (var passBuff in m_PassBuffs.Values)
            {
                if (passBuff.BuffData.cBuffType == (byte)type)
                {
                    return true;
                }
            }

            foreach (var buff in m_Buffs.Values)
            {
                if (buff.BuffData.cBuffType == (byte)type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rejects a null buff, a buff without data, and an xid already present; an existing buff
        /// with that xid is kept, not refreshed, and the caller sees false.
        /// </summary>
        public bool AddBuff(CBuff aBuff)
        {
            if (aBuff == null)
                return false;
            if (aBuff.BuffData == null)
                return false;
            if (m_Buffs.ContainsKey(aBuff.uXid))
                return false;

            m_Buffs.Add(aBuff.uXid, aBuff);

            return true;
        }

        /// <summary>
        /// Applies the same checks to the passive table; CTeam relies on the false return to skip
        /// recomputing attributes when the passive is already held.
        /// </summary>
        public bool AddPassiveBuff(CBuff aBuff)
        {
            if (aBuff == null)
                return false;
            if (aBuff.BuffData == null)
                return false;
            if (m_PassBuffs.ContainsKey(aBuff.uXid))
                return false;

            m_PassBuffs.Add(aBuff.uXid, aBuff);

            return true;
        }

        /// <summary>
        /// Returns true only when an entry was removed, which CTeam uses to decide whether to
        /// recompute attributes.
        /// </summary>
        public bool RemovePassiveBuff(UInt32 xid)
        {
            if (m_PassBuffs.ContainsKey(xid))
            {
                m_PassBuffs.Remove(xid);

                return true;
            }

            return false;
        }

        #endregion Buff Control

        #region Set Hero Size With Wave Multiplayer Date
        /// <summary>
        /// 設定多格怪為幾個大小，依其他格子是否有怪物判斷。
        /// </summary>
        /// <param name="waveData">WaveData</param>
        public void SetUnitSize(_WAVEDATA_ waveData)
        {
            //多格怪與瘋狂時才需判斷
            if (waveData != null && waveData.nBerserkRound > 0)
            {
                // Only a non-null wave with berserk rounds gets here; occupied slots are recorded
                // as 1 to 4 for the main slots and 5 and 6 for the sub slots. Three or more
                // monsters, or any pair not handled below, leave m_UnitSize unchanged, and the
                // test uses TeamPos, not m_ActPos.
                List<int> aList = new List<int>();

                if (waveData.uMainHero1 > 0)
                {
                    aList.Add(1);
                }
                if (waveData.uMainHero2 > 0)
                {
                    aList.Add(2);
                }
                if (waveData.uMainHero3 > 0)
                {
                    aList.Add(3);
                }
                if (waveData.uMainHero4 > 0)
                {
                    aList.Add(4);
                }
                if (waveData.uSubHero1 > 0)
                {
                    aList.Add(5);
                }
                if (waveData.uSubHero2 > 0)
                {
                    aList.Add(6);
                }

                //現場僅一隻怪物
                if (aList.Count == 1)
                {
                    // A lone monster uses the single-cell layout.
                    m_UnitSize = UnitSize.SIZE_1;
                }
                //現場有兩隻怪物
                else if (aList.Count == 2)
                {
                    //自己在站位1
                    if (TeamPos == CTeamPos.Main_1)
                    {
                        //另外一隻怪在站位2
                        if (aList.Contains(2))
                        {
                            // Pairs map to layouts: slots 1 and 2 give FRONT and BACK, 1 and 3
                            // give TOP and BTM, 2 and 4 give TOP and BTM, and 3 and 4 give FRONT
                            // and BACK. For example, with monsters at 2 and 4 and this hero at
                            // Main_4, the list is {2,4}, Contains(2) holds, and the result is
                            // SIZE_2_SET1_BTM.
                            m_UnitSize = UnitSize.SIZE_2_SET2_FRONT;
                        }
                        //另外一隻怪在站位3
                        else if (aList.Contains(3))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET1_TOP;
                        }
                    }
                    //自己在站位2
                    else if (TeamPos == CTeamPos.Main_2)
                    {
                        //另外一隻怪在站位1
                        if (aList.Contains(1))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET2_BACK;
                        }
                        //另外一隻怪在站位4
                        else if (aList.Contains(4))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET1_TOP;
                        }
                    }
                    //自己在站位3
                    else if (TeamPos == CTeamPos.Main_3)
                    {
                        //另外一隻怪在站位1
                        if (aList.Contains(1))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET1_BTM;
                        }
                        //另外一隻怪在站位4
                        else if (aList.Contains(4))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET2_FRONT;
                        }
                    }
                    //自己在站位4
                    else if (TeamPos == CTeamPos.Main_4)
                    {
                        //另外一隻怪在站位2
                        if (aList.Contains(2))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET1_BTM;
                        }
                        //另外一隻怪在站位3
                        else if (aList.Contains(3))
                        {
                            m_UnitSize = UnitSize.SIZE_2_SET2_BACK;
                        }
                    }

                }
            }

        }
        #endregion
        #region Battle Status

        /// <summary>
        /// The status flags scan only active buffs and skip null entries, so a passive buff of
        /// these types does not set them; HaveBuffType, by contrast, also checks passives.
        /// </summary>
        public bool bDizzy
        {
            get
            {
                foreach (var aBuff in m_Buffs.Values)
                {
                    if (aBuff == null)
                        continue;
                    if (aBuff.BuffData == null)
                        continue;
                    if (aBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.DIZZY)
                        return true;
                }

                return false;
            }
        }

        public bool bStone
        {
            get
            {
                foreach (var aBuff in m_Buffs.Values)
                {
                    if (aBuff == null)
                        continue;
                    if (aBuff.BuffData == null)
                        continue;
                    if (aBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.STONE)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Silence is read here, but CTeam.bActCnt does not test it, so a silenced hero still
        /// counts as able to act.
        /// </summary>
        public bool bSilent
        {
            get
            {
                foreach (var aBuff in m_Buffs.Values)
                {
                    if (aBuff == null)
                        continue;
                    if (aBuff.BuffData == null)
                        continue;
                    if (aBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.SILENT)
                        return true;
                }

                return false;
            }
        }

        public bool bSleep
        {
            get
            {
                foreach (var aBuff in m_Buffs.Values)
                {
                    if (aBuff == null)
                        continue;
                    if (aBuff.BuffData == null)
                        continue;
                    if (aBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.SLEEP)
                        return true;
                }

                return false;
            }
        }

        public bool bResistDamage
        {
            get
            {
                foreach (var aBuff in m_Buffs.Values)
                {
                    if (aBuff == null)
                        continue;
                    if (aBuff.BuffData == null)
                        continue;
                    if (aBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.RESIST_DAMAGE)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Rebuilds m_BuffAttr from a reset total by adding every active buff's BuffAttr and then
        /// every passive one, skipping nulls, so repeated calls do not double-count. Call it after
        /// any change to either table.
        /// </summary>
        public void CalcBuffAttr()
        {
            m_BuffAttr.Reset();

            foreach (var buff in m_Buffs.Values)
            {
                if (buff == null)
                    continue;
                if (buff.BuffAttr != null)
                {
                    // AddBuffAttr returns the combined total, which is stored back into
                    // m_BuffAttr.
                    m_BuffAttr = CBuffAttr.AddBuffAttr(m_BuffAttr, buff.BuffAttr);
                }
            }

            foreach (var buff in m_PassBuffs.Values)
            {
                if (buff == null)
                    continue;
                if (buff.BuffAttr != null)
                {
                    m_BuffAttr = CBuffAttr.AddBuffAttr(m_BuffAttr, buff.BuffAttr);
                }
            }
        }

        #endregion Battle Status
    }
}
