/*
 * Runs a seeded turn-based battle between team 1 (left: wave-table enemies or defenders) and team
 * 2 (right: the player side, which moves first). A Start*Battle method clears state, seeds the
 * random streams, adds heroes and calls Init. Each input then arrives as a TeamCmd through
 * TeamAction, which runs the matching Cmd* method, logs accepted commands in m_TeamCmd and calls
 * CheckState to settle wins, losses, the round cap and turn changes. Attacks flow through
 * ActHeroSkill, a target-shape Skill* method and SkillAct into SkillDmg, SkillRecovery and
 * SkillBuff. The virtual methods at the end are presentation hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Util;

namespace TELRELIN.Battle
{
    /// <summary>
    /// Keeps all battle state on one instance. Every random roll made in this class draws from
    /// aRandom, except wave item drops, which use m_ItemRandom. Replaying the same seed with the
    /// same command sequence therefore repeats these rolls in the same order. Most methods index
    /// m_Teams[1] and m_Teams[2] directly and rely on the constructor having created them.
    /// Subclasses override the virtual hooks near the end to present events without changing the
    /// rules computed here.
    /// </summary>
    public class BattleCalc
    {
        public const uint MAX_ATTRIB_SP = 20;				// 最大屬性轉SP點數
        /// <summary>
        /// Multiplies damage and healing on a crit; for example, 40 becomes 60. SkillAct also adds
        /// this same value, as seconds, to the hit delay of every ACTIVE skill.
        /// </summary>
        public const float DMG_CRIT_RATE = 1.5f;	// 爆擊增加傷害倍數
        public const float MAX_BLOCK_PROB = 0.75f;	// 最大格檔機率
        public const float DMG_BLOCK_RATE = 0.5f;	// 格檔減少傷害倍數

        /// <summary>
        /// Seconds that SkillAct adds to a skill's hit delay when its art data moves the caster
        /// (cMove &gt; 0).
        /// </summary>
        public const float MOVE_ATK_DUR = 0.5f;		// 位移攻擊時間
        /// <summary>
        /// Switch duration passed to SwitchHeroPos when CheckSubHero moves a living substitute onto
        /// a dead hero's position.
        /// </summary>
        public const float SWITCH_HERO_SUB_DUR = 1f;	// 調度後台時間
        /// <summary>
        /// Switch duration passed to SwitchHeroPos for each hero moved by a manual
        /// CmdHeroSwitchPos.
        /// </summary>
        public const float SWITCH_HERO_FRONT_DUR = 0.5f;	// 調度前線時間

		/// <summary>
		/// Round cap checked by CheckMaxTurn. m_nRound grows by one each time the acting team
		/// changes, and Init resets it to 1 each wave, so this counts single-side turns per wave.
		/// Reaching it ends the wave as a left-side win.
		/// </summary>
		public const int MAX_PER_WAVE_ROUND = 1000;	// 每波最大回合數

		public const float SKILL_CUT_IN = 0.5f;	// 發動技能演出 進場時間
		public const float SKILL_CUT_DELAY = 0.5f;	// 發動技能演出 等候時間
		public const float SKILL_CUT_OUT = 0.5f;	// 發動技能演出 離場時間

		/// <summary>
		/// Upper limit of the defence factor in SkillDmg. That factor is (1 - sqrt(sqrt(d)*d +
		/// d)/d) * 0.75, and the bracket tends toward 1 as d grows, so defence cuts damage by at
		/// most 75 percent. For example, nDEF 10 against a level 10 target gives d = 40 and a
		/// factor of about 0.43.
		/// </summary>
		public const float MAX_DEF_RATE = 0.75f;	//最大降低傷害比率

        /// <summary>
        /// Kind tag passed to ShowValText. ATK, HP, SP and SP_ADD are aliases that share the values
        /// of the entries they name, so a switch cannot tell them apart, and ToString on such a
        /// value may print either name.
        /// </summary>
        public enum ValTextType : byte
        {
            /// <summary>
            /// Skill damage from SkillDmg. The number shown is the amount after the crit, bomb and
            /// minimum-1 rules.
            /// </summary>
            DMG,
            BUFF_DMG,           // buff傷害
            HP_RECOVER,         // 回復HP
            SP_RECOVER,         // 回復SP
            RESIST,             // 抗性
            ATK = BUFF_DMG, HP = HP_RECOVER, SP = SP_RECOVER, SP_ADD = SP_RECOVER
        };

        /// <summary>
        /// Creates empty left and right CTeam entries under keys 1 and 2. The m_Teams field
        /// initializer runs before this body, so the list already exists here; the ContainsKey
        /// guards only avoid a duplicate-key exception from Add.
        /// </summary>
        public BattleCalc()
        {
            // 初始化隊伍存在
            if (this.m_Teams.ContainsKey(TeamIndex(true)) == false)
                this.m_Teams.Add(TeamIndex(true), new CTeam(true));

            if (this.m_Teams.ContainsKey(TeamIndex(false)) == false)
                this.m_Teams.Add(TeamIndex(false), new CTeam(false));
        }
        
        /// <summary>隊伍ID</summary>
        public static byte TeamIndex(bool bLeft)
        {
            // Left maps to 1 and right to 2. Because m_Teams is a SortedList keyed by these bytes,
            // iterating its Values visits the left team before the right one.
            if (bLeft)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

		/// <summary>目標方隊伍</summary>
		public byte cTargetTeam
		{
			// Returns the side opposite cActTeam. Any value other than 1 maps to 1, so before Init
			// sets cActTeam (byte default 0) the target is the left team.
			get
			{
				if (cActTeam == TeamIndex(true))
				{
					return TeamIndex(false);
				}
				else
				{
					return TeamIndex(true);
				}
			}
		}

        /// <summary>
        /// Cleared by WaveEnd and set by Init and CmdReBirth. While it is false, TeamAction refuses
        /// every command except REBIRTH.
        /// </summary>
        public bool bActive;
        /// <summary>有英雄正在發動技能</summary>
        public bool bHeroActing
        {
            // True while any hero in either team has bActing set. This class only reads that flag.
            // CheckState does nothing while it is true, which holds back win, loss and turn checks
            // until the actions finish.
            get
            {
                foreach (CTeam aTeam in this.m_Teams.Values)
                {
                    if (aTeam == null) continue;
                    foreach (CHero aHero in aTeam.m_Heros.Values)
                    {
                        if (aHero == null) continue;
                        if (aHero.bActing)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>有英雄正在轉移位置</summary>
        public bool bHeroSwitching
        {
            // True while any hero has bSwitching set. TeamAction refuses HERO_ATK while it holds,
            // and SearchToAct and the attack commands also skip such heroes individually.
            get
            {
                foreach (CTeam aTeam in this.m_Teams.Values)
                {
                    if (aTeam == null) continue;
                    foreach (CHero aHero in aTeam.m_Heros.Values)
                    {
                        if (aHero == null) continue;
                        if (aHero.bSwitching)
                            return true;
                    }
                }
                return false;
            }
        }

		/// <summary>有英雄正在演出技能</summary>
		public bool bHeroCutIning
		{
			// True while any hero has bSkillCutIn set; TeamAction refuses HERO_ATK during that
			// time. Like the two flags above, this class only reads it.
			get
			{
				foreach (CTeam aTeam in this.m_Teams.Values)
				{
					if (aTeam == null) continue;
					foreach (CHero aHero in aTeam.m_Heros.Values)
					{
						if (aHero == null) continue;
						if (aHero.bSkillCutIn)
							return true;
					}
				}
				return false;
			}
		}

        /// <summary>
        /// Set by Init, by CmdReBirth, and by CheckTurn whenever the right team becomes the acting
        /// side. The first accepted HERO_ATK after that clears it. This class only writes it.
        /// </summary>
        public bool m_bTurnStart;

        /// <summary>
        /// Ordered log of accepted commands plus the CHECK_STATE and REBIRTH markers added by
        /// CheckState and TeamAction. Its Count is also the key into m_ReBirth, so adding or
        /// skipping any entry shifts the point at which a rebirth is allowed.
        /// </summary>
        public List<TeamCmd> m_TeamCmd = new List<TeamCmd>();
        
        /// <summary>
        /// Map table key for map effects (MapBuff), the nosp rule on SP gains, and the base of wave
        /// IDs in map battles.
        /// </summary>
        public uint m_uMapID;
        /// <summary>
        /// Current wave key. Map battles number waves as m_uMapID * 100 + n; map 7, for example,
        /// gives 701, 702 and so on. The wave whose ID + 1 has no table row is treated as the final
        /// wave.
        /// </summary>
        public uint m_uWaveID;
        /// <summary>
        /// Seed for both random streams. GetRewardItems reseeds m_ItemRandom from it to replay the
        /// drop rolls.
        /// </summary>
        public int m_nSeed;
        /// <summary>
        /// Battle stream used for target picks, buff chances, crit rolls and bubble drops. Each
        /// draw shifts every later roll, so changing the order or number of calls that use it
        /// changes the outcome of a replay.
        /// </summary>
        public Random aRandom;
        /// <summary>
        /// Separate stream for wave item drops, so drop rolls do not shift combat rolls. In this
        /// class only StartNewMapBattle and GetRewardItems seed it; the PvE and PvP starts leave it
        /// unchanged.
        /// </summary>
        public Random m_ItemRandom;
        
        /// <summary>
        /// Item IDs won at wave ends, in wave order. Clear does not empty it.
        /// </summary>
        public List<uint> m_WaveItem = new List<uint>();			// 通關戰利品
        /// <summary>
        /// Wave IDs whose drop has already been rolled. WaveEnd uses it to roll each wave's item at
        /// most once.
        /// </summary>
        public List<uint> m_WaveCheck = new List<uint>();			// 檢查過的波數
        /// <summary>
        /// Rebirth permissions keyed by the m_TeamCmd.Count at which a REBIRTH command arrives.
        /// Only a true entry at the current count lets CmdReBirth run.
        /// </summary>
        public Dictionary<int, bool> m_ReBirth = new Dictionary<int, bool>();		// 復活標籤
        /// <summary>
        /// Bubbles dropped so far, keyed by id. SkillDmg assigns ids as Count + 1, so they run 1,
        /// 2, 3 and so on. Touched bubbles stay in the list with bAct set, which keeps the count
        /// and all later ids stable.
        /// </summary>
        public SortedList<int, CBubble> m_Bubbles = new SortedList<int, CBubble>();		// 目前氣泡列表, client無法知道剩餘氣泡

        /// <summary>
        /// Flat bonus added to each wave's drop chance: chance = fItemProb * m_fItemDropBonusRate +
        /// m_fItemDropProAdd. For example, 0.2 * 1.5 + 0.05 gives 0.35.
        /// </summary>
        public float m_fItemDropProAdd;				// 掉落率隨戰鬥數加成
        /// <summary>
        /// Multiplier on the table drop probability in the same formula; StartNewMapBattle defaults
        /// it to 1.
        /// </summary>
        public float m_fItemDropBonusRate;			// 掉落獎勵倍率

        /// <summary>
        /// Counts single-side turns. It is 1 at Init and rises by one on each CheckTurn switch and
        /// on each rebirth. The right team acts on round 1, so without rebirths it acts on odd
        /// rounds, and MapBuff's odd-round test lines up with that.
        /// </summary>
        public int m_nRound = 1;					// 回合(第幾次操作)
        /// <summary>
        /// Round count at the last rebirth (1 before any). Berserk timing counts rounds from here.
        /// </summary>
        public int m_nReBirthRound = 1;				// 復活開始的回合數
        /// <summary>
        /// Side whose heroes may attack now. Init and CmdReBirth set it to the right team, and
        /// CheckTurn flips it.
        /// </summary>
        public byte cActTeam;						// 現在行動隊伍
        /// <summary>
        /// Both teams keyed by TeamIndex. The constructor creates the entries, and Clear empties
        /// their contents without removing them.
        /// </summary>
        public SortedList<byte, CTeam> m_Teams = new SortedList<byte, CTeam>();

        /// <summary>
        /// When true, the base hook methods append lines to m_Log.
        /// </summary>
        public bool m_BattleDebugLog;
        public string m_Log = string.Empty;

        /// <summary>初始化戰場</summary>
        public void Init()
        {
            // Starts a wave with the right team acting on round 1. Passive buffs are recomputed
            // for both teams first, so positions and berserk state are current. Then the right
            // team's Init, map effects and the buff tick run, just as CheckTurn runs them at every
            // turn start. On round 1 each MapBuff test m_nRound % (2k) == 1 holds, so every
            // enabled map effect lands at the start of the wave.
            this.bActive = true;
            this.m_nRound = 1;
            this.m_nReBirthRound = 1;
            this.cActTeam = TeamIndex(false);
            this.TeamPassiveSkillBuff(TeamIndex(false));
            this.TeamPassiveSkillBuff(TeamIndex(true));

            if (this.m_Teams.ContainsKey(cActTeam))
            {
                CTeam aTeam = this.m_Teams[cActTeam];
                if (aTeam != null)
                {
                    aTeam.Init();
                }
                this.MapBuff();
                this.CheckBuff();
            }
            this.m_bTurnStart = true;
        }

        /// <summary>清除隊伍</summary>
        public void TeamClear(byte t_cTeam)
        {
            // Indexes m_Teams directly, so the key must exist; the constructor creates 1 and 2.
            // The hook runs after the team's data is cleared.
            this.m_Teams[t_cTeam].Clear();
            this.BattleTeamClear(t_cTeam);
        }

        /// <summary>清除所有資料</summary>
        public void Clear()
        {
            // Resets only the command log and both teams. m_WaveItem, m_WaveCheck, m_ReBirth,
            // m_Bubbles and the random streams keep their contents.
            this.m_TeamCmd.Clear();
            this.TeamClear(TeamIndex(true));
            this.TeamClear(TeamIndex(false));
        }

        /// <summary>增加英雄</summary>
        public bool AddHero(CHero aHero)
        {
            // Rejects a null hero, one missing XmlData or GroupData, one with TeamPos None, an
            // unknown team, or a TeamPos already taken, returning false with no side effects. On
            // success the hero is stored under its TeamPos, and its current m_ActPos is mapped to
            // that TeamPos. m_Heros identifies a hero by its fixed slot, while m_HeroActPos
            // records which hero stands at each battle position.
            if (aHero == null)
                return false;
            if (aHero.XmlData == null)
                return false;
            if (aHero.GroupData == null)
                return false;
            if (aHero.TeamPos == CTeamPos.None)
                return false;
            if (this.m_Teams.ContainsKey(aHero.m_cTeam) == false)
                return false;
            if (this.m_Teams[aHero.m_cTeam].m_Heros.ContainsKey(aHero.TeamPos))
                return false;
            this.m_Teams[aHero.m_cTeam].m_Heros.Add(aHero.TeamPos, aHero);
            // This uses indexer assignment, so adding a hero at an act position already in use
            // overwrites that mapping instead of failing.
            this.m_Teams[aHero.m_cTeam].m_HeroActPos[aHero.m_ActPos] = aHero.TeamPos;
            this.BattleAddUnit(aHero);

            return true;
        }

        /// <summary>設定隊伍自動釋放技能</summary>
        public void SetTeamAutoCast(byte t_cTeam, bool bAutoCast)
        {
            // Unknown team keys are ignored. The flag makes CmdHeroAtk try the hero's active skill
            // on every attack, not only when the skill has been armed.
            if (this.m_Teams.ContainsKey(t_cTeam))
            {
                CTeam aTeam = this.m_Teams[t_cTeam];
                if (aTeam != null)
                {
                    aTeam.bAutoCast = bAutoCast;
                }
            }
        }

        /// <summary>提供GC使用</summary>
        public TELRELIN.Network.Protocols.GameClient.GameServer.CHeroData[] GetCHeroDatas(bool bLeft)
        {
            // Snapshots the right (false) or left (true) team as network hero data, in m_Heros
            // order. CmdReBirth uses this snapshot to rebuild the right team. An unknown team
            // gives an empty array.
            List<TELRELIN.Network.Protocols.GameClient.GameServer.CHeroData> aList = new List<Network.Protocols.GameClient.GameServer.CHeroData>();
            byte cTeam = TeamIndex(bLeft);
            if (this.m_Teams.ContainsKey(cTeam))
            {
                foreach (CHero aHero in this.m_Teams[cTeam].m_Heros.Values)
                {
                    if (aHero != null)
                    {
                        aList.Add(aHero.GetCHeroData);
                    }
                }
            }
            return aList.ToArray();
        }

        /// <summary>提供GC使用</summary>
        public TELRELIN.Network.Protocols.GameClient.GameServer.TeamCmdVerify[] GetVeriftTeamCmds()
        {
            // Flattens the command log into network records, one per non-null entry, in log order.
            // Enum fields are cast to byte.
            List<TELRELIN.Network.Protocols.GameClient.GameServer.TeamCmdVerify> aList = new List<Network.Protocols.GameClient.GameServer.TeamCmdVerify>();
            foreach (TeamCmd aTeamCmd in m_TeamCmd)
            {
                if (aTeamCmd != null)
                {
                    TELRELIN.Network.Protocols.GameClient.GameServer.TeamCmdVerify aTeamCmdVerify = new Network.Protocols.GameClient.GameServer.TeamCmdVerify();
                    aTeamCmdVerify.cBCmd = (byte)aTeamCmd.BCmd;
                    aTeamCmdVerify.cActTeam = aTeamCmd.cActTeam;
                    aTeamCmdVerify.cActTeamPos = (byte)aTeamCmd.ActTeamPos;
                    aTeamCmdVerify.cTargetTeam = aTeamCmd.cTargetTeam;
                    aTeamCmdVerify.cTargetTeamPos = (byte)aTeamCmd.TargetTeamPos;
                    aTeamCmdVerify.bubbleIndex = aTeamCmd.bubbleIndex;
                    aList.Add(aTeamCmdVerify);
                }
            }
            return aList.ToArray();
        }

        /// <summary>提供DC驗證戰利品資料</summary>
        public uint[] GetVerifyWaveItems()
        {
            return m_WaveItem.ToArray();
        }

        /// <summary>處理所有被動技能buff加諸</summary>
        public void TeamPassiveSkillBuff(byte t_cTeam)
        {
            // Recomputes a team's passive skill buffs and reports only what changed. It records
            // each hero's old passive buff IDs by TeamPos and clears them.
            // CTeam.HeroPassiveSkillBuff then rebuilds them with the current berserk flag and map,
            // and the new IDs are recorded. Finally BuffEffect (bPassive true) hides IDs that
            // disappeared and shows IDs that appeared. A hero whose rebuilt set equals its old one
            // produces no BuffEffect calls.
            if (this.m_Teams.ContainsKey(t_cTeam))
            {
                CTeam aTeam = this.m_Teams[t_cTeam];
                if (aTeam != null)
                {
                    Dictionary<CTeamPos, uint[]> aDic = new Dictionary<CTeamPos, uint[]>();
                    foreach (CHero aHero in aTeam.m_Heros.Values)
                    {
                        if (aHero != null)
                        {
                            if (aDic.ContainsKey(aHero.TeamPos))
                            {
                                aDic[aHero.TeamPos] = aHero.m_PassBuffs.Keys.ToArray();
                            }
                            else
                            {
                                aDic.Add(aHero.TeamPos, aHero.m_PassBuffs.Keys.ToArray());
                            }
                            aHero.m_PassBuffs.Clear();
                        }
                    }

                    // Berserk applies only to the left team, only on the final wave (no row for
                    // m_uWaveID + 1), only when the wave sets nBerserkRound, and only after more
                    // than nBerserkRound * 2 rounds since the last rebirth. For example,
                    // nBerserkRound 3 with m_nReBirthRound 1 needs 6 < m_nRound, so berserk turns
                    // on from round 7. Each round step is one side's turn.
                    bool bBerserk = false;
                    // 如果是最終波且血量小於50% 觸發狂暴被動技能
                    if (t_cTeam == TeamIndex(true))
                    {
                        _WAVEDATA_ aCheckWaveDataNext = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID + 1);
                        if (aCheckWaveDataNext == null)
                        {
                            _WAVEDATA_ aCheckWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID);
                            if (aCheckWaveData != null)
                            {
                                if (aCheckWaveData.nBerserkRound > 0)
                                {
                                    if (aCheckWaveData.nBerserkRound * 2 < m_nRound - m_nReBirthRound + 1)
                                    {
                                        bBerserk = true;
                                    }
                                }
                            }
                        }
                    }

                    // The rebuild runs for every hero entry, including heroes on sub positions,
                    // with the same berserk flag.
                    foreach (CHero aHero in aTeam.m_Heros.Values)
                    {
                        aTeam.HeroPassiveSkillBuff(aHero, bBerserk, m_uMapID);
                    }

                    Dictionary<CTeamPos, uint[]> aDic2 = new Dictionary<CTeamPos, uint[]>();
                    foreach (CHero aHero in aTeam.m_Heros.Values)
                    {
                        if (aHero != null)
                        {
                            if (aDic2.ContainsKey(aHero.TeamPos))
                            {
                                aDic2[aHero.TeamPos] = aHero.m_PassBuffs.Keys.ToArray();
                            }
                            else
                            {
                                aDic2.Add(aHero.TeamPos, aHero.m_PassBuffs.Keys.ToArray());
                            }
                        }
                    }

                    // The diff is driven by the old snapshot's positions, so a hero is reported
                    // only if it was in the team before the rebuild.
                    foreach (CTeamPos aTeamPos in aDic.Keys)
                    {
                        uint[] ui1s = aDic[aTeamPos];
                        uint[] ui2s = new uint[0];
                        if (aDic2.ContainsKey(aTeamPos))
                        {
                            ui2s = aDic2[aTeamPos];
                        }
                        if (aTeam.m_Heros.ContainsKey(aTeamPos))
                        {
                            CHero aHero = aTeam.m_Heros[aTeamPos];
                            if (aHero != null)
                            {
                                foreach (uint uiBuffID in ui1s)
                                {
                                    if (ui2s.Contains(uiBuffID) == false)
                                    {
                                        // An old passive buff is no longer granted, so it is
                                        // hidden (bShow false).
                                        this.BuffEffect(aHero, uiBuffID, false, true, 0);
                                    }
                                }

                                foreach (uint uiBuffID in ui2s)
                                {
                                    if (ui1s.Contains(uiBuffID) == false)
                                    {
                                        // A newly granted passive buff is shown.
                                        this.BuffEffect(aHero, uiBuffID, true, true, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>開始新的地圖戰鬥</summary>
        public bool StartNewMapBattle(int t_nSeed, uint uMapID, CHero[] RightHeros, float fItemDropProAdd, float fItemDropBonusRate = 1)
        {
            // Starts a map run against table-driven waves. The drop settings are stored before any
            // check, so they persist even when the method returns false. It fails if either team
            // entry is missing, if RightHeros adds no hero to team 2, or if the map has no first
            // wave; in the last case state is cleared again.
            this.m_fItemDropProAdd = fItemDropProAdd;
            this.m_fItemDropBonusRate = fItemDropBonusRate;
            byte cTeamLeft = TeamIndex(true);
            byte cTeamRight = TeamIndex(false);
            if (this.m_Teams.ContainsKey(cTeamLeft) == false)
                return false;
            if( this.m_Teams[cTeamLeft] == null )
                return false;
            if (this.m_Teams.ContainsKey(cTeamRight) == false)
                return false;
            if (this.m_Teams[cTeamRight] == null)
                return false;

            // Clear runs before the new heroes are added, so heroes from an earlier battle never
            // mix into this one.
            this.Clear();
            this.m_uMapID = uMapID;
            this.m_nSeed = t_nSeed;
            // Both streams start from the same seed but are consumed separately, so combat draws
            // and drop draws do not shift each other.
            this.aRandom = new Random(m_nSeed);
            this.m_ItemRandom = new Random(m_nSeed);

            // Only heroes already tagged with the right team are added. Others are skipped
            // silently, and AddHero's own checks can reject more.
            foreach (CHero aHero in RightHeros)
            {
                if (aHero != null)
                {
                    if (aHero.m_cTeam == cTeamRight)
                    {
                        this.AddHero(aHero);
                    }
                }
            }
            if (this.m_Teams[cTeamRight].m_Heros.Count <= 0)
                return false;

            // Sets the wave ID one below the first wave, so CheckNextWave advances it to m_uMapID
            // * 100 + 1 (map 12 starts at wave 1201, for example) and builds the left team from
            // that row.
            this.m_uWaveID = this.m_uMapID * 100;
            if (this.CheckNextWave())
            {
                // Init must follow CheckNextWave, because it computes passive buffs over the
                // freshly built left team.
                this.Init();
                this.BattleNextWave();
                return true;
            }
            else
            {
                this.Clear();
                return false;
            }
        }

		/// <summary>開始新的 PvE 戰鬥</summary>
		/// <returns>0: 正常開始 1: 守備隊沒有英雄 2: 玩家沒有英雄 3: 隊伍未初始化</returns>
		public byte StartNewPvEBattle(int nSeed, CHero[] t_PlayerHero, CHero[] t_DefenderHero)
		{
			// Same setup shape as a map start, but the map and wave keys are fixed and the caller
			// supplies the left team instead of a wave table. The return codes are checked in the
			// order 3, 2, 1, so a battle where both sides are empty reports 2. m_ItemRandom is not
			// reseeded here.
			byte cTeamLeft = TeamIndex(true);
			byte cTeamRight = TeamIndex(false);
            if (this.m_Teams.ContainsKey(cTeamLeft) == false)
                return 3;
            if (this.m_Teams[cTeamLeft] == null)
                return 3;
            if (this.m_Teams.ContainsKey(cTeamRight) == false)
                return 3;
            if (this.m_Teams[cTeamRight] == null)
                return 3;

			this.Clear();
			// Fixed map key used by the map-table lookups for map effects and nosp. With m_uWaveID
			// at 1, m_uWaveID % 10 == 1 holds, so CheckBuff skips HP ticks on rounds 1 and 2.
			this.m_uMapID = 200113;
			this.m_uWaveID = 1;
			this.m_nSeed = nSeed;
			this.aRandom = new Random(m_nSeed);
			
			// Player heroes must carry the right team index and defenders the left. A hero tagged
			// with the other index is skipped.
			foreach (CHero aHero in t_PlayerHero)
			{
				if (aHero != null)
				{
                    if (aHero.m_cTeam == cTeamRight)
					{
						this.AddHero(aHero);
					}
				}
			}
			foreach (CHero aHero in t_DefenderHero)
			{
				if (aHero != null)
				{
                    if (aHero.m_cTeam == cTeamLeft)
					{
						this.AddHero(aHero);
					}
				}
			}
            if (this.m_Teams[cTeamRight].m_Heros.Count <= 0)
            {
                return 2;
            }
            if (this.m_Teams[cTeamLeft].m_Heros.Count <= 0)
            {
                return 1;
            }

			// Init runs TeamPassiveSkillBuff for both teams again. Since that method emits only
			// differences, the second pass adds BuffEffect calls only if a rebuilt set differs
			// from the first.
			this.TeamPassiveSkillBuff(cTeamRight);
			this.TeamPassiveSkillBuff(cTeamLeft);

			// Defenders cast their active skill whenever their SP is full; the player's team keeps
			// its current auto-cast setting.
			this.SetTeamAutoCast(cTeamLeft, true);
			this.Init();

			return 0;
		}

		/// <summary>開始新的 PvP 戰鬥，此函數不檢查兩玩家 ID 相同，請自己處理</summary>
		/// <returns>0: 正常開始 1: 守備隊沒有英雄 2: 玩家沒有英雄 3: 隊伍未初始化</returns>
		public byte StartNewPvPBattle(int nSeed, CHero[] t_PlayerHero, CHero[] t_DefenderHero)
		{
			// Identical to StartNewPvEBattle except that both teams get auto-cast, so every hero's
			// active skill fires as soon as its SP is full.
			byte cTeamLeft = TeamIndex(true);
			byte cTeamRight = TeamIndex(false);
            if (this.m_Teams.ContainsKey(cTeamLeft) == false)
                return 3;
            if (this.m_Teams[cTeamLeft] == null)
                return 3;
            if (this.m_Teams.ContainsKey(cTeamRight) == false)
                return 3;
            if (this.m_Teams[cTeamRight] == null)
                return 3;

			this.Clear();
			this.m_uMapID = 200113;
			this.m_uWaveID = 1;
			this.m_nSeed = nSeed;
			this.aRandom = new Random(m_nSeed);
			
			foreach (CHero aHero in t_PlayerHero)
			{
				if (aHero != null)
				{
                    if (aHero.m_cTeam == cTeamRight)
					{
						this.AddHero(aHero);
					}
				}
			}
			foreach (CHero aHero in t_DefenderHero)
			{
				if (aHero != null)
				{
                    if (aHero.m_cTeam == cTeamLeft)
					{
						this.AddHero(aHero);
					}
				}
			}
            if (this.m_Teams[cTeamRight].m_Heros.Count <= 0)
            {
                return 2;
            }
            if (this.m_Teams[cTeamLeft].m_Heros.Count <= 0)
            {
                return 1;
            }

			this.TeamPassiveSkillBuff(cTeamRight);
			this.TeamPassiveSkillBuff(cTeamLeft);

			this.SetTeamAutoCast(cTeamRight, true);
			this.SetTeamAutoCast(cTeamLeft, true);
			this.Init();

			return 0;
		}

        /// <summary>每波結束</summary>
        /// <param name="bLeftWin">左邊WIN</param>
        public void WaveEnd(bool bLeftWin)
        {
            // Ends the current wave. bActive goes false first, so TeamAction rejects further
            // non-rebirth commands. The BattlePlay(false) hook runs before the outcome is decided.
            this.bActive = false;
            this.BattlePlay(false);

            // A left win means the player side lost, so no more waves follow. A later REBIRTH can
            // still restart the right team if m_ReBirth allows it at the current log length.
            if (bLeftWin)
            {
                this.BattleLose();	// 不可繼續
            }
            else
            {
                //檢查是否重複波數
                if (this.m_WaveCheck.Contains(this.m_uWaveID) == false)
                {
                    //增加波數
                    this.m_WaveCheck.Add(this.m_uWaveID);
                    //給予獎勵物品
                    _WAVEDATA_ aWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID);
                    if (aWaveData != null)
                    {
                        // Drop roll for a cleared wave. The item is added when fItemProb *
                        // m_fItemDropBonusRate + m_fItemDropProAdd is at least a draw between 0
                        // and 1 from m_ItemRandom. For example, 0.2 * 1 + 0.1 = 0.3 wins when the
                        // draw is 0.3 or less. Rows with no probability or no item make no draw.
                        if (aWaveData.fItemProb > 0 && aWaveData.uItemID > 0)
                        {
                            float f = aWaveData.fItemProb * this.m_fItemDropBonusRate + this.m_fItemDropProAdd;
                            float r = Utility.GetRandomFloat(this.m_ItemRandom, 0, 1);
                            if (f >= r)
                            {
                                this.m_WaveItem.Add(aWaveData.uItemID);
                            }
                        }
                    }
                }
                // CheckNextWave both tests for the next wave and loads it, replacing the left
                // team. Init then resets the round and gives the right team the first turn again.
                if (this.CheckNextWave())
                {
                    //繼續回合
                    this.Init();
                    this.BattleNextWave();
                }
                else
                {
                    this.BattleWin();
                }
            }
        }

        /// <summary>得到這個地圖的實際戰利品列表</summary>
        public List<uint> GetRewardItems()
        {
            // Recomputes the whole map's drop list without playing it. It reseeds m_ItemRandom and
            // walks wave IDs upward from m_uMapID * 100 + 1 until the first missing row, using
            // WaveEnd's filter and formula in the same order. A one-pass full clear with the same
            // drop settings therefore yields the same list. Because it replaces m_ItemRandom,
            // later WaveEnd calls draw from the restarted stream.
            this.m_ItemRandom = new Random(m_nSeed);

            List<uint> aList = new List<uint>();
            uint uWaveID = this.m_uMapID * 100;
            uWaveID++;
            _WAVEDATA_ aWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(uWaveID);
            while (aWaveData != null)
            {
                if (aWaveData.fItemProb > 0 && aWaveData.uItemID > 0)
                {
                    float f = aWaveData.fItemProb * this.m_fItemDropBonusRate + this.m_fItemDropProAdd;
                    float r = Utility.GetRandomFloat(this.m_ItemRandom, 0, 1);
                    if (f >= r)
                    {
                        aList.Add(aWaveData.uItemID);
                    }
                }
                uWaveID++;
                aWaveData =_GAMEDATA_<uint, _WAVEDATA_>.GetData(uWaveID);
            }

            return aList;
        }

        /// <summary>檢查是否有下一波</summary>
        public bool CheckNextWave()
        {
            // Besides testing, it loads the wave. When a row exists for m_uWaveID + 1, it clears
            // the left team, advances m_uWaveID and builds up to six left heroes from that row,
            // all at the row's nHeroLv, with auto-cast on. It returns false, leaving everything
            // unchanged, when the left entry is missing or there is no next row.
            byte cTeamLeft = TeamIndex(true);
            if (this.m_Teams.ContainsKey(cTeamLeft) == false)
                return false;
            if (this.m_Teams[cTeamLeft] == null)
                return false;

            uint uNextWaveID = this.m_uWaveID + 1;
            _WAVEDATA_ aWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(uNextWaveID);
            if (aWaveData == null)
                return false;

            this.TeamClear(cTeamLeft);
            this.m_uWaveID = uNextWaveID;
            // A hero ID of 0 leaves that slot empty. Each hero is created with the TeamPos named
            // by its field in the row.
            if (aWaveData.uMainHero1 > 0)
            {
                CHero aHero = new CHero(aWaveData.uMainHero1, aWaveData.nHeroLv, CTeamPos.Main_1, null, cTeamLeft);
                this.AddHero(aHero);
            }
            if (aWaveData.uMainHero2 > 0)
            {
                CHero aHero = new CHero(aWaveData.uMainHero2, aWaveData.nHeroLv, CTeamPos.Main_2, null, cTeamLeft);
                this.AddHero(aHero);
            }
            if (aWaveData.uMainHero3 > 0)
            {
                CHero aHero = new CHero(aWaveData.uMainHero3, aWaveData.nHeroLv, CTeamPos.Main_3, null, cTeamLeft);
                this.AddHero(aHero);
            }
            if (aWaveData.uMainHero4 > 0)
            {
                CHero aHero = new CHero(aWaveData.uMainHero4, aWaveData.nHeroLv, CTeamPos.Main_4, null, cTeamLeft);
                this.AddHero(aHero);
            }
            if (aWaveData.uSubHero1 > 0)
            {
                CHero aHero = new CHero(aWaveData.uSubHero1, aWaveData.nHeroLv, CTeamPos.Sub_1, null, cTeamLeft);
                this.AddHero(aHero);
            }
            if (aWaveData.uSubHero2 > 0)
            {
                CHero aHero = new CHero(aWaveData.uSubHero2, aWaveData.nHeroLv, CTeamPos.Sub_2, null, cTeamLeft);
                this.AddHero(aHero);
            }

            this.SetTeamAutoCast(cTeamLeft, true);
            return true;
        }

        /// <summary>是否獲勝</summary>
        public bool CheckWin()
        {
			// Reports whether the acting side has won. It scans the target team for any hero on a
			// main position (m_ActPos not None, Sub_1 or Sub_2) with HP above 0. Living heroes on
			// sub positions do not count, and an empty team counts as beaten.
			bool bFound = false;
			foreach (CHero aHero in this.m_Teams[this.cTargetTeam].m_Heros.Values)
			{
				if (aHero == null) continue;
				if (aHero.m_ActPos == CTeamPos.None)
					continue;
				
				if (aHero.m_ActPos == CTeamPos.Sub_1)
					continue;
				
				if (aHero.m_ActPos == CTeamPos.Sub_2)
					continue;

				if (aHero.nHP > 0)
				{
					bFound = true;
				}
			}
			if (bFound)
			{
				return false;
			}

            return true;
        }

        /// <summary>是否落敗</summary>
        public bool CheckLose()
        {
			// Mirror of CheckWin for the acting team itself: true when it has no living hero on a
			// main position.
			bool bFound = false;
			foreach (CHero aHero in this.m_Teams[this.cActTeam].m_Heros.Values)
			{
				if (aHero == null) continue;
				if (aHero.m_ActPos == CTeamPos.None)
					continue;
				
				if (aHero.m_ActPos == CTeamPos.Sub_1)
					continue;
				
				if (aHero.m_ActPos == CTeamPos.Sub_2)
					continue;
				
				if (aHero.nHP > 0)
				{
					bFound = true;
				}
			}
			if (bFound)
			{
				return false;
			}

            return true;
        }

        /// <summary>是否已超過最大回合數</summary>
        public bool CheckMaxTurn()
        {
			// True once m_nRound reaches MAX_PER_WAVE_ROUND, that is, on round 1000 or later.
			if (this.m_nRound < MAX_PER_WAVE_ROUND)
            {
                return false;
            }

            return true;
        }

        /// <summary>換方操作</summary>
        public bool CheckTurn()
        {
            // Passes the turn once the acting team's bActCnt reports false. The other team becomes
            // active and its Init runs, the round count rises, then map effects and the buff tick
            // run for the new side. m_bTurnStart is raised only when the right team gains the
            // turn. While bActCnt is still true, it returns false and changes nothing.
            if (this.m_Teams[this.cActTeam].bActCnt == false)
            {
                this.cActTeam = this.cTargetTeam;
                this.m_Teams[this.cActTeam].Init();
                this.m_nRound++;

				// 狂暴被動技需要在回合開始時先更新 _WAVEDATA_->nBerserkRound * 2 + 1 == m_nRound - m_nReBirthRound + 1
				_WAVEDATA_ aCheckWaveDataNext = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID + 1);
				if (aCheckWaveDataNext == null)
				{
					_WAVEDATA_ aCheckWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID);
					if (aCheckWaveData != null)
					{
						if (aCheckWaveData.nBerserkRound > 0)
						{
							// Exact equality makes the refresh happen once, on the first round
							// where TeamPassiveSkillBuff's test nBerserkRound * 2 < rounds since
							// rebirth becomes true. For example, with nBerserkRound 3 and
							// m_nReBirthRound 10, the refresh happens at round 16, where 16 - 10 +
							// 1 = 7 and 6 < 7 first holds.
							if ((aCheckWaveData.nBerserkRound) * 2 + 1 == m_nRound - m_nReBirthRound + 1)
							{
								// Only the left team is refreshed, because berserk is computed
								// only for that side.
								this.TeamPassiveSkillBuff(TeamIndex(true));
							}
						}
					}
				}


                // MapBuff runs before CheckBuff, so any buff it adds to m_Buffs is already present
                // when CheckBuff counts durations down.
                this.MapBuff();
                this.CheckBuff();
                if (this.cActTeam == TeamIndex(false))
                {
                    this.m_bTurnStart = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>檢查地圖buff</summary>
        public void MapBuff()
        {
            // Applies the map's periodic debuffs to the right team only, on its turns where
            // m_nRound % (k * 2) == 1 for a setting k. With k = 1 that is every right turn (rounds
            // 1, 3, 5); with k = 2 it is every second one (rounds 1, 5, 9). A missing map row
            // applies nothing.
            _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(this.m_uMapID);
            if (aMapData == null)
                return;

            // Each affected hero gets the buff through SkillBuff with probability 1 and itself as
            // caster. That still costs one aRandom draw per hero, and SkillBuff's resistance check
            // applies as usual.
            if (aMapData.poison > 0)
            {
                if (this.cActTeam == TeamIndex(false))
                {
                    if ((m_nRound % (aMapData.poison * 2)) == 1)
                    {
                        foreach (CHero aHero in this.m_Teams[this.cActTeam].m_Heros.Values)
                        {
                            if (aHero == null) continue;
                            // This slot filter tests TeamPos, the hero's fixed slot, rather than
                            // the current m_ActPos.
                            if (aHero.TeamPos == CTeamPos.None)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_1)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_2)
                                continue;

                            this.SkillBuff(_BUFFDATA_.MapPoison, 1, aHero, aHero, 0);
                        }
                    }
                }
            }
            if (aMapData.silent > 0)
            {
                if (this.cActTeam == TeamIndex(false))
                {
                    if ((m_nRound % (aMapData.silent * 2)) == 1)
                    {
                        foreach (CHero aHero in this.m_Teams[this.cActTeam].m_Heros.Values)
                        {
                            if (aHero == null) continue;
                            if (aHero.TeamPos == CTeamPos.None)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_1)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_2)
                                continue;

                            this.SkillBuff(_BUFFDATA_.MapSilent, 1, aHero, aHero, 0);
                        }
                    }
                }
            }
            if (aMapData.sleep > 0)
            {
                if (this.cActTeam == TeamIndex(false))
                {
                    if ((m_nRound % (aMapData.sleep * 2)) == 1)
                    {
                        foreach (CHero aHero in this.m_Teams[this.cActTeam].m_Heros.Values)
                        {
                            if (aHero == null) continue;
                            if (aHero.TeamPos == CTeamPos.None)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_1)
                                continue;

                            if (aHero.TeamPos == CTeamPos.Sub_2)
                                continue;

                            this.SkillBuff(_BUFFDATA_.MapSleep, 1, aHero, aHero, 0);
                        }
                    }
                }
            }
        }

        /// <summary>檢查buff</summary>
        public void CheckBuff()
        {
            // Per-turn tick for the acting team, run at turn start and after a rebirth. For each
            // living hero it applies the buff HP delta (clamped to 0..nHPMax, with substitution on
            // death) and the SP delta unless the map forbids SP. It then counts down timed buffs,
            // drops expired ones and recomputes m_BuffAttr. The deltas use attributes from before
            // this pass, so a buff expiring now still ticks once this turn.
            foreach (CHero aHero in this.m_Teams[this.cActTeam].m_Heros.Values)
            {
                if (aHero == null) continue;
                if (aHero.nHP <= 0)
                    continue;

                // No HP tick on rounds 1 and 2 of a wave whose ID ends in 1, such as 1201 or PvE
                // wave 1; those are each side's first turn. SP ticks and duration countdowns still
                // happen.
                if (this.m_nRound <= 2 && this.m_uWaveID % 10 == 1)
                {
                    // 戰鬥開始前的 2 個回合，不回氣
                }
                else
                {
                    // 如果英雄有受到影響HP的buff增減值的buff(如: 氣泡)
                    if (aHero.m_BuffAttr.nHPAdd != 0)
                    {
                        aHero.nHP += aHero.m_BuffAttr.nHPAdd;
                        if (aHero.nHP < 0) aHero.nHP = 0;
                        if (aHero.nHP > aHero.nHPMax)
                            aHero.nHP = aHero.nHPMax;

                        // Magnitude for display; the sign is carried by choosing BUFF_DMG or
                        // HP_RECOVER instead. For example, nHPAdd -30 shows 30 as BUFF_DMG.
                        bool bNegative = aHero.m_BuffAttr.nHPAdd < 0;
                        int nHPAdd = bNegative ? -aHero.m_BuffAttr.nHPAdd : aHero.m_BuffAttr.nHPAdd;

                        // 如果英雄被影響buff死亡
                        if (aHero.nHP == 0)
                        {
                            // A hero killed by the tick is swapped for a ready substitute if there
                            // is one, with no extra delay.
                            this.CheckSubHero(aHero, 0);
                        }

                        this.ShowValText(0, 0, bNegative ? ValTextType.BUFF_DMG : ValTextType.HP_RECOVER, nHPAdd, aHero, false);
                    }
                }
                // 如果英雄有受到影響SP的buff增減值的buff(如: 地圖)
                _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(this.m_uMapID);
                if (aMapData == null || aMapData.nosp == 0)
                {
                    // SP is added even when the hero is already at nSPMax, and the value shown is
                    // the raw delta, not the amount actually gained after the cap.
                    if (aHero.m_BuffAttr.nSPAdd != 0)
                    {
                        aHero.nSP += aHero.m_BuffAttr.nSPAdd;
                        if (aHero.nSP > aHero.nSPMax)
                            aHero.nSP = aHero.nSPMax;

                        this.ShowValText(0, 0, ValTextType.SP_RECOVER, aHero.m_BuffAttr.nSPAdd, aHero, false);
                    }
                }

                // Keys are copied first so entries can be removed during the loop.
                UInt32[] uiBuffIDs = aHero.m_Buffs.Keys.ToArray();
                foreach (UInt32 uiBuffID in uiBuffIDs)
                {
                    CBuff aBuff = aHero.m_Buffs[uiBuffID];
                    // A null entry is dropped silently, with no BuffEffect call.
                    if (aBuff == null)
                    {
                        aHero.m_Buffs.Remove(uiBuffID);
                    }
                    else
                    {
                        // Only buffs with a positive table duration count down; any other buff
                        // stays until another path removes it.
                        if (aBuff.BuffData.nBuffDur > 0)
                        {
                            aBuff.nDurTime--;
                            if (aBuff.nDurTime <= 0)
                            {
                                aHero.m_Buffs.Remove(uiBuffID);
                                this.BuffEffect(aHero, uiBuffID, false, false, 0);
                            }
                        }
                    }
                }

                // Attributes are recomputed after the removals, so expired buffs stop affecting
                // stats from this point on.
                aHero.CalcBuffAttr();
            }
        }

        /// <summary>先以頭目優先搜尋一個英雄</summary>
        public CTeamPos SearchToAct(byte t_cTargetTeam)
        {
            // Finds the first hero of a team able to act now. It checks act positions in the order
            // Main_1, Main_3, Main_2, Main_4 and returns the hero's TeamPos, not its position. A
            // hero qualifies only if alive, not acting, switching, dizzy, stoned or asleep, with
            // nActCnt above 0, and standing on a main position. It returns None if the team is
            // unknown or nobody qualifies.
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                CTeamPos aActPos = CTeamPos.Main_1;
                for (int i = 0; i < 4; i++)
                {
                    switch (i)
                    {
                        case 0:
                            aActPos = CTeamPos.Main_1;
                            break;
                        case 1:
                            aActPos = CTeamPos.Main_3;
                            break;
                        case 2:
                            aActPos = CTeamPos.Main_2;
                            break;
                        case 3:
                            aActPos = CTeamPos.Main_4;
                            break;
                    }
                    // Positions with no mapping, or mapped to a TeamPos with no hero, are skipped.
                    if (this.m_Teams[t_cTargetTeam].m_HeroActPos.ContainsKey(aActPos) == false)
                        continue;
                    if (this.m_Teams[t_cTargetTeam].m_Heros.ContainsKey(this.m_Teams[t_cTargetTeam].m_HeroActPos[aActPos]) == false)
                        continue;
                    CHero aHero = this.m_Teams[t_cTargetTeam].m_Heros[this.m_Teams[t_cTargetTeam].m_HeroActPos[aActPos]];
                    if (aHero == null)
                        continue;
                    if (aHero.nHP <= 0)
                        continue;
                    if (aHero.bActing)
                        continue;
                    if (aHero.bSwitching)
                        continue;
                    if (aHero.bDizzy)
                        continue;
                    if (aHero.bStone)
                        continue;
                    if (aHero.bSleep)
                        continue;
                    if (aHero.nActCnt <= 0)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.None)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.Sub_1)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.Sub_2)
                        continue;
                    return aHero.TeamPos;
                }
            }
            return CTeamPos.None;
        }

        /// <summary>CanBeTarget to down</summary>
        public bool CanBeTarget(CHero TargetHero, bool bAlive, bool bFrontRule, bool bStoneRule)
        {
            // Target filter shared by every search. bAlive true accepts only heroes with HP above
            // 0, and false accepts only dead ones. bStoneRule excludes stoned heroes. Heroes on
            // sub positions or with no position are never valid. With bFrontRule, a hero without
            // bFront is valid only if no teammate with bFront passes the same test, so valid front
            // heroes shield the rest.
            if (TargetHero == null) return false;
            if (TargetHero.nHP <= 0)
            {
                if (bAlive)
                {
                    return false;
                }
            }
            else
            {
                if (!bAlive)
                {
                    return false;
                }
            }
            if (bStoneRule && TargetHero.bStone)
                return false;
            if (TargetHero.m_ActPos == CTeamPos.None)
                return false;
            if (TargetHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (TargetHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            // The recursive call runs only for teammates with bFront set, whose own front-rule
            // branch is skipped, so the recursion goes at most one level deep.
            if (bFrontRule && TargetHero.bFront == false && this.m_Teams.ContainsKey(TargetHero.m_cTeam))
            {
                CTeam aTeam = this.m_Teams[TargetHero.m_cTeam];
                if (aTeam != null)
                {
                    foreach (CHero aMyHero in aTeam.m_Heros.Values)
                    {
                        if (aMyHero == TargetHero)
                            continue;
                        if (aMyHero.bFront)
                        {
                            if (CanBeTarget(aMyHero, bAlive, bFrontRule, bStoneRule) == true)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>搜尋一個目標</summary>
        public CHero SearchTarget(byte t_cTargetTeam, bool bAlive, bool bFrontRule, bool bStoneRule)
        {
            // Collects every valid target in m_Heros order and picks one with
            // Utility.GetRandomInt(aRandom, 0, Count - 1). The draw is taken only when at least
            // one candidate exists; otherwise it returns null.
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                {
                    if (CanBeTarget(aHero, bAlive, bFrontRule, bStoneRule))
                    {
                        aList.Add(aHero);
                    }
                }
                if (aList.Count > 0)
                {
                    int nIndex = Utility.GetRandomInt(this.aRandom, 0, aList.Count - 1);
                    return aList[nIndex];
                }
            }
            return null;
        }

        /// <summary>搜尋多個目標</summary>
        public CHero[] SearchTargetS(byte t_cTargetTeam, bool bAlive, bool bFrontRule, bool bStoneRule)
        {
            // Same filter as SearchTarget, but returns every valid target in m_Heros enumeration
            // order, with no random draw.
            List<CHero> aList = new List<CHero>();
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                {
                    if (CanBeTarget(aHero, bAlive, bFrontRule, bStoneRule))
                    {
                        aList.Add(aHero);
                    }
                }
            }
            return aList.ToArray();
        }

        /// <summary>根據列排與上下，排出先後，由小至大</summary>
        private int SortActPosByRow(CTeamPos t_pos, bool bUpRowFirst)
        {
            // Turns a main position into a rank from 1 (hit first) to 4. With bUpRowFirst, Main_1
            // to Main_4 rank 1 to 4; otherwise Main_3, Main_4, Main_1, Main_2 rank 1 to 4. Other
            // positions return the int value of CTeamPos.None. SearchTargetBySkill passes only
            // heroes that passed CanBeTarget, so it never reaches that branch.
            switch (t_pos)
            {
                case CTeamPos.Main_1:
                    if (bUpRowFirst == true)
                        return 1;
                    else
                        return 3;
                case CTeamPos.Main_2:
                    if (bUpRowFirst == true)
                        return 2;
                    else
                        return 4;
                case CTeamPos.Main_3:
                    if (bUpRowFirst == true)
                        return 3;
                    else
                        return 1;
                case CTeamPos.Main_4:
                    if (bUpRowFirst == true)
                        return 4;
                    else
                        return 2;
                default:
                    return (int)CTeamPos.None;
            }
        }

        /// <summary>根據序列找實際站位</summary>
        private CTeamPos GetPosBySortIndex(int index, bool bUpRowFirst)
        {
            // Inverse of SortActPosByRow for the same bUpRowFirst. For example, with false, Main_4
            // ranks 2, and rank 2 maps back to Main_4. Ranks outside 1..4 give None.
            if (bUpRowFirst == true)
            {
                switch (index)
                {
                    case 1:
                        return CTeamPos.Main_1;
                    case 2:
                        return CTeamPos.Main_2;
                    case 3:
                        return CTeamPos.Main_3;
                    case 4:
                        return CTeamPos.Main_4;
                    default:
                        return CTeamPos.None;
                }
            }
            else
            {
                switch (index)
                {
                    case 1:
                        return CTeamPos.Main_3;
                    case 2:
                        return CTeamPos.Main_4;
                    case 3:
                        return CTeamPos.Main_1;
                    case 4:
                        return CTeamPos.Main_2;
                    default:
                        return CTeamPos.None;
                }
            }
        }

        /// <summary>根據技能狀況找目標</summary>
        public CHero[] SearchTargetBySkill(byte t_cTargetTeam, CSkill ActSkill, bool bUpRowFirst)
        {
            // Chooses enemy targets for the skill's target shape by fixed position order, with no
            // random draws. Any shape other than ENEMY_ALL, ENEMY_ONE, ENEMY_THROUGH and
            // ENEMY_SWEEP, or an unknown team, gives an empty array.
            SortedList<int, CHero> aSortList = new SortedList<int, CHero>();
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                switch ((_SKILLDATA_.Target)ActSkill.SkillData.cTarget)
                {
                    case _SKILLDATA_.Target.ENEMY_ALL:
                        {
                            // ENEMY_ALL takes every living hero on a main position, stoned ones
                            // included, in m_Heros order. The keys Count + 1 keep insertion order
                            // in the SortedList.
                            foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                            {
                                if (CanBeTarget(aHero, true, false, false))
                                {
                                    aSortList.Add(aSortList.Count + 1, aHero);
                                }
                            }
                            return aSortList.Values.ToArray();
                        }
                    case _SKILLDATA_.Target.ENEMY_ONE:
                    case _SKILLDATA_.Target.ENEMY_THROUGH:
                        {
                            // A rank of 5 is one past the worst and marks that nothing was found.
                            // This first pass uses bStoneRule true, which leaves out stoned
                            // heroes, and keeps the lowest rank. For example, with bUpRowFirst
                            // true and valid heroes at Main_2 and Main_3, ranks 2 and 3 give
                            // Main_2; with false the ranks are 4 and 1, giving Main_3.
                            int nMinRow = 5;	// 最前排
                            // 有石頭的人優先
                            foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                            {
                                if (CanBeTarget(aHero, true, false, true))
                                {
                                    int k = SortActPosByRow(aHero.m_ActPos, bUpRowFirst);
                                    if (k < nMinRow)
                                    {
                                        nMinRow = k;
                                    }
                                }
                            }
                            // 如果沒有石頭的人
                            if (nMinRow == 5)
                            {
                                // Fallback when every valid hero is stoned: the same rank search
                                // runs again with stoned heroes allowed.
                                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                                {
                                    if (CanBeTarget(aHero, true, false, false))
                                    {
                                        int k = SortActPosByRow(aHero.m_ActPos, bUpRowFirst);
                                        if (k < nMinRow)
                                        {
                                            nMinRow = k;
                                        }
                                    }
                                }
                            }

                            // A rank still at 5 means no living hero stands on a main position.
                            if (nMinRow == 5)
                            {
                                return new CHero[0];
                            }

                            CTeamPos eActPos = GetPosBySortIndex(nMinRow, bUpRowFirst);
                            // 單體目標的技能
                            if (ActSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.ENEMY_ONE)
                            {
                                // ENEMY_ONE returns only the hero at the best-ranked position, as
                                // found by the team's GetHeroByActPos.
                                return new CHero[] { this.m_Teams[t_cTargetTeam].GetHeroByActPos(eActPos) };
                            }
                            else
                            {
                                // 縱向目標技能
                                // 排出優先順序 CTeamPos1 & CTeamPos2 | CTeamPos2 & CTeamPos1
                                switch (eActPos)
                                {
                                    // ENEMY_THROUGH hits the pair containing the chosen position:
                                    // Main_1 with Main_2, or Main_3 with Main_4, listed lower
                                    // position first. These heroes come from GetHeroByActPos
                                    // without CanBeTarget, so a dead or stoned partner can be
                                    // included. SkillDmg, SkillRecovery and SkillBuff then do
                                    // nothing to a target whose HP is 0.
                                    case CTeamPos.Main_1:
                                    case CTeamPos.Main_2:
                                        CHero aHero1 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_1);
                                        CHero aHero2 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_2);
                                        if (aHero1 == null)
                                        {
                                            if (aHero2 == null)
                                            {
                                                return new CHero[0];
                                            }
                                            else
                                            {
                                                return new CHero[] { aHero2 };
                                            }
                                        }
                                        else
                                        {
                                            if (aHero2 == null)
                                            {
                                                return new CHero[] { aHero1 };
                                            }
                                            else
                                            {
                                                return new CHero[] { aHero1, aHero2 };
                                            }
                                        }
                                    case CTeamPos.Main_3:
                                    case CTeamPos.Main_4:
                                        aHero1 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_3);
                                        aHero2 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_4);
                                        if (aHero1 == null)
                                        {
                                            if (aHero2 == null)
                                            {
                                                return new CHero[0];
                                            }
                                            else
                                            {
                                                return new CHero[] { aHero2 };
                                            }
                                        }
                                        else
                                        {
                                            if (aHero2 == null)
                                            {
                                                return new CHero[] { aHero1 };
                                            }
                                            else
                                            {
                                                return new CHero[] { aHero1, aHero2 };
                                            }
                                        }
                                    default:
                                        return new CHero[0];
                                }
                            }
                        }
                    case _SKILLDATA_.Target.ENEMY_SWEEP:
                        {
                            // 之前有石頭的人優先
                            CTeamPos eFrontActPos = CTeamPos.None;
                            // ENEMY_SWEEP's first pass takes the first hero with bFront, in
                            // m_Heros order, that is alive, on a main position and not stoned.
                            foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                            {
                                if (CanBeTarget(aHero, true, false, true))
                                {
                                    if (aHero.bFront)
                                    {
                                        eFrontActPos = aHero.m_ActPos;
                                        break;
                                    }
                                }
                            }
                            // 如果沒有石頭的人，找第一位死亡以前的前線人
                            if (eFrontActPos == CTeamPos.None)
                            {
                                // Fallback with stoned heroes allowed. The first valid hero
                                // becomes the anchor, and the first valid hero with bFront
                                // replaces it if there is one.
                                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                                {
                                    if (CanBeTarget(aHero, true, false, false))
                                    {
                                        if (eFrontActPos == CTeamPos.None)
                                        {
                                            eFrontActPos = aHero.m_ActPos;
                                        }
                                        if (aHero.bFront)
                                        {
                                            eFrontActPos = aHero.m_ActPos;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (eFrontActPos == CTeamPos.None)
                            {
                                return new CHero[0];
                            }

                            // 排出優先順序 CTeamPos1 & CTeamPos3 | CTeamPos2 & CTeamPos4
                            switch (eFrontActPos)
                            {
                                // Sweep pairs are Main_1 with Main_3 and Main_2 with Main_4,
                                // matching IsSweep. As in the through case, the heroes come from
                                // GetHeroByActPos without filtering.
                                case CTeamPos.Main_1:
                                case CTeamPos.Main_3:
                                    CHero aHero1 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_1);
                                    CHero aHero2 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_3);
                                    if (aHero1 == null)
                                    {
                                        if (aHero2 == null)
                                        {
                                            return new CHero[0];
                                        }
                                        else
                                        {
                                            return new CHero[] { aHero2 };
                                        }
                                    }
                                    else
                                    {
                                        if (aHero2 == null)
                                        {
                                            return new CHero[] { aHero1 };
                                        }
                                        else
                                        {
                                            return new CHero[] { aHero1, aHero2 };
                                        }
                                    }
                                case CTeamPos.Main_2:
                                case CTeamPos.Main_4:
                                    aHero1 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_2);
                                    aHero2 = this.m_Teams[t_cTargetTeam].GetHeroByActPos(CTeamPos.Main_4);
                                    if (aHero1 == null)
                                    {
                                        if (aHero2 == null)
                                        {
                                            return new CHero[0];
                                        }
                                        else
                                        {
                                            return new CHero[] { aHero2 };
                                        }
                                    }
                                    else
                                    {
                                        if (aHero2 == null)
                                        {
                                            return new CHero[] { aHero1 };
                                        }
                                        else
                                        {
                                            return new CHero[] { aHero1, aHero2 };
                                        }
                                    }
                                default:
                                    return new CHero[0];
                            }
                        }
                }
            }
            return new CHero[0];
        }

        /// <summary>SweepTarget</summary>
        public static bool IsSweep(CTeamPos aActPos, CTeamPos bActPos)
        {
            // Pairs positions for sweep skills: a position matches itself and its partner, with
            // Main_1 paired to Main_3 and Main_2 to Main_4. SearchSweepTargetS uses it for ally
            // sweeps and for recovery sweeps on enemies.
            if (aActPos == bActPos)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_1 && bActPos == CTeamPos.Main_3)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_3 && bActPos == CTeamPos.Main_1)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_2 && bActPos == CTeamPos.Main_4)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_4 && bActPos == CTeamPos.Main_2)
            {
                return true;
            }
            return false;
        }

        /// <summary>搜尋Sweep目標</summary>
        public CHero[] SearchSweepTargetS(CTeamPos t_ActPos, byte t_cTargetTeam, bool bAlive, bool bStoneRule)
        {
            // Returns every valid target in the anchor's sweep pair, without the front rule. For
            // example, an anchor at Main_3 returns the living heroes at Main_1 and Main_3, in
            // m_Heros order.
            List<CHero> aList = new List<CHero>();
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                {
                    if (!IsSweep(t_ActPos, aHero.m_ActPos))
                        continue;
                    if (CanBeTarget(aHero, bAlive, false, bStoneRule))
                    {
                        aList.Add(aHero);
                    }
                }
            }
            return aList.ToArray();
        }

        /// <summary>IsThrough as Sweep</summary>
        public static bool IsThrough(CTeamPos aActPos, CTeamPos bActPos)
        {
            // Like IsSweep, but pairs Main_1 with Main_2 and Main_3 with Main_4;
            // SearchTargetBySkill uses the same pairs for ENEMY_THROUGH.
            if (aActPos == bActPos)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_1 && bActPos == CTeamPos.Main_2)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_2 && bActPos == CTeamPos.Main_1)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_3 && bActPos == CTeamPos.Main_4)
            {
                return true;
            }
            if (aActPos == CTeamPos.Main_4 && bActPos == CTeamPos.Main_3)
            {
                return true;
            }
            return false;
        }

        /// <summary>ThroughTarget as SweepTarget</summary>
        public CHero[] SearchThroughTargetS(CTeamPos t_ActPos, byte t_cTargetTeam, bool bAlive, bool bStoneRule)
        {
            // Returns every valid target in the anchor's through pair, without the front rule. For
            // example, an anchor at Main_4 gives the valid heroes at Main_3 and Main_4.
            List<CHero> aList = new List<CHero>();
            if (this.m_Teams.ContainsKey(t_cTargetTeam))
            {
                foreach (CHero aHero in this.m_Teams[t_cTargetTeam].m_Heros.Values)
                {
                    if (!IsThrough(t_ActPos, aHero.m_ActPos))
                        continue;
                    if (CanBeTarget(aHero, bAlive, false, bStoneRule))
                    {
                        aList.Add(aHero);
                    }
                }
            }
            return aList.ToArray();
        }

		/// <summary>檢查狀態</summary>
		public bool CheckState()
		{
			// Settles what follows an action, in fixed priority. It does nothing while any hero is
			// acting. Otherwise it checks, in order, whether the acting side won, whether it lost,
			// whether the round cap is reached, and whether the turn passes. Each outcome first
			// appends a CHECK_STATE marker to m_TeamCmd and then runs its effect. At most one
			// outcome fires per call, and the method returns true if one did.
			if (this.bHeroActing)
			{
				return false;
			}
			
            if (this.CheckWin())
            {
                this.m_TeamCmd.Add(new TeamCmd(BattleCmd.CHECK_STATE));
                // A win by the acting side becomes WaveEnd's left-win flag only when the acting
                // side is the left team. A right-side win goes on to the next wave row if one
                // exists, or else to BattleWin.
                this.WaveEnd(this.cActTeam == TeamIndex(true));    // left(true) win
                return true;
            }

            if (this.CheckLose())
            {
                this.m_TeamCmd.Add(new TeamCmd(BattleCmd.CHECK_STATE));
                // The acting side has no living main-position hero, so the other side wins; true
                // here means the right side was acting and lost.
                this.WaveEnd(this.cActTeam == TeamIndex(false));   // right(false) win
                return true;
            }

            if (this.CheckMaxTurn())
            {
                this.m_TeamCmd.Add(new TeamCmd(BattleCmd.CHECK_STATE));
                // Hitting the round cap counts as a left win, so the player side loses the wave.
                this.WaveEnd(true);	// 流水帳
                return true;
            }

            if (this.CheckTurn())
            {
                this.m_TeamCmd.Add(new TeamCmd(BattleCmd.CHECK_STATE));
                // The hook receives whether the side that now acts is the left one.
                this.BattleChangeTurn(this.cActTeam == TeamIndex(true));
                return true;
            }

			return false;
		}

        /// <summary>隊伍行動</summary>
        public bool TeamAction(TeamCmd aTeamCmd)
        {
            // Entry point for every command. REBIRTH is handled first, even while bActive is
            // false. Skill toggles, switches and bubble touches come next: they skip the
            // switching, cut-in and CheckState gates, and no turn-ownership check applies. Only
            // HERO_ATK passes every gate. An accepted command is logged to m_TeamCmd before
            // CheckState runs, and a refused command is never logged.
            if (aTeamCmd == null)
                return false;
            // 要最高優先級, 因為不允許走後面的流程
            if (aTeamCmd.BCmd == BattleCmd.REBIRTH)
            {
                if (this.CmdReBirth())
                {
                    this.m_TeamCmd.Add(new TeamCmd(BattleCmd.REBIRTH));
                    // 移除開場的人才會是B隊的人.
                    this.m_nReBirthRound = this.m_nRound;
                    this.BattleReBirth();

					// 狂暴被動技重置，只有最終波有狂暴被動技能
					if (this.m_Teams.ContainsKey(TeamIndex(true)))
					{
						// Removes the berserk passive from every left hero and hides both of its
						// buffs, matching the reset timer.
						CTeam aTeam = this.m_Teams[TeamIndex(true)];
						if (aTeam != null)
						{
							foreach (CHero aHero in aTeam.m_Heros.Values)
							{
								// A new CSkill for the berserk ID is built per hero to hand to
								// RemovePassiveSkillBuff and to read its buff IDs.
								CSkill aSkill = new CSkill(_SKILLDATA_.BerserkID);
								aTeam.RemovePassiveSkillBuff(aSkill, aHero);
								
								if (aSkill.SkillData.uBuff1 > 0)
                                    this.BuffEffect(aHero, aSkill.SkillData.uBuff1, false, true, 0);
								if (aSkill.SkillData.uBuff2 > 0)
                                    this.BuffEffect(aHero, aSkill.SkillData.uBuff2, false, true, 0);
							}
						}
					}
					
                    return true;
                }
                return false;
            }

            if (this.bActive == false)
                return false;

            CHero ActHero = null;
            CTeam ActTeam = null;
            // These three commands look up their actor without requiring it to exist; TOUCH_BUBBLE
            // ignores the actor entirely.
            if (aTeamCmd.BCmd == BattleCmd.HERO_SKILL_CAST || aTeamCmd.BCmd == BattleCmd.HERO_SWITCH_POS || aTeamCmd.BCmd == BattleCmd.TOUCH_BUBBLE)
            {
                if (this.m_Teams.ContainsKey(aTeamCmd.cActTeam))
                {
                    ActTeam = this.m_Teams[aTeamCmd.cActTeam];
                    if (ActTeam != null)
                    {
                        if (ActTeam.m_Heros.ContainsKey(aTeamCmd.ActTeamPos))
                        {
                            ActHero = ActTeam.m_Heros[aTeamCmd.ActTeamPos];
                        }
                    }
                }

                bool bSuccess = false;
                switch (aTeamCmd.BCmd)
                {
                    case BattleCmd.HERO_SKILL_CAST:
                        bSuccess = this.CmdHeroSkillCast(ActHero);
                        break;
                    case BattleCmd.HERO_SWITCH_POS:
                        bSuccess = this.CmdHeroSwitchPos(ActHero, aTeamCmd.cTargetTeam, aTeamCmd.TargetTeamPos);
                        break;
                    case BattleCmd.TOUCH_BUBBLE:
                        bSuccess = this.CmdTouchBubble(aTeamCmd.bubbleIndex);
                        break;
                }
                // Only a successful command is logged. CheckState may then pass the turn or end
                // the wave.
                if (bSuccess)
                {
                    this.m_TeamCmd.Add(aTeamCmd);
                    this.CheckState();
                    return true;
                }

                return false;
            }

            // While any hero is mid-switch, attacks are refused.
            if (this.bHeroSwitching && aTeamCmd.BCmd != BattleCmd.HERO_SWITCH_POS)
            {
                // 有英雄正在轉移位置且非轉移位置事件
                return false;
            }

            if (this.bHeroCutIning)
            {
                // 有英雄演出技能
                return false;
            }

            // Settles pending state before attacking. If that ended the wave or passed the turn,
            // this command is refused, unlogged, and has to be sent again.
            if (this.CheckState())
            {
                //戰鬥被中止了
                return false;
            }

            // Actor lookup for HERO_ATK. ActHero stays null for an unknown team or slot, and
            // CmdHeroAtk rejects null.
            if (this.m_Teams.ContainsKey(aTeamCmd.cActTeam))
            {
                ActTeam = this.m_Teams[aTeamCmd.cActTeam];
                if (ActTeam != null)
                {
                    if (ActTeam.m_Heros.ContainsKey(aTeamCmd.ActTeamPos))
                    {
                        ActHero = ActTeam.m_Heros[aTeamCmd.ActTeamPos];
                    }
                }
            }

			
			// ActHero 在判斷式範圍外仍然二次使用要注意有 null 的可能性
            switch (aTeamCmd.BCmd)
            {
                case BattleCmd.HERO_ATK:
                    // On success the command is logged after the attack resolves, and then
                    // CheckState runs.
                    if (this.CmdHeroAtk(ActHero))
                    {
                        if (this.m_bTurnStart && aTeamCmd.BCmd == BattleCmd.HERO_ATK)
                        {
                            this.m_bTurnStart = false;
                        }
                        this.m_TeamCmd.Add(aTeamCmd);
                        this.CheckState();
                        return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>英雄攻擊行動</summary>
        public bool CmdHeroAtk(CHero ActHero)
        {
            // Attack command. It rejects an actor not on the acting team, busy, disabled, out of
            // actions, off the main positions, or dead. If the hero's current-side active skill is
            // armed, or its team auto-casts, it tries that skill through CmdHeroASkill, which
            // needs full SP and no silence; success disarms the skill. Otherwise, including after
            // a failed skill attempt, the hero makes a normal attack.
            if (ActHero == null)
                return false;
            if (ActHero.m_cTeam != this.cActTeam)
                return false;
            if (ActHero.bActing)
                return false;
            if (ActHero.bSwitching)
                return false;
            if (ActHero.bDizzy)
                return false;
            if (ActHero.bStone)
                return false;
            if (ActHero.bSleep)
                return false;
            if (ActHero.nActCnt <= 0)
                return false;
            if (ActHero.m_ActPos == CTeamPos.None)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (ActHero.nHP <= 0)
                return false;

			bool bAutoCastSkill = false;
			
			// 是否被設定自動執行技能 或 直接是攻擊技能
			CSkill aActSkill = null;
			// Front heroes use AFSkill, and all others use ARSkill.
			if (ActHero.bFront)
			{
				aActSkill = ActHero.AFSkill;
			}
			else
			{
				aActSkill = ActHero.ARSkill;
			}
			if (aActSkill != null)
			{
				bool bAutoCastTeam = false;
				// 是否設定隊伍自動
				if (this.m_Teams.ContainsKey(ActHero.m_cTeam))
				{
					CTeam aTeam = this.m_Teams[ActHero.m_cTeam];
					if (aTeam != null)
					{
						bAutoCastTeam = aTeam.bAutoCast;
					}
				}
				
				if (aActSkill.bCast || bAutoCastTeam)
				{
					bAutoCastSkill = CmdHeroASkill(ActHero);
				}
			}
	
			// 自動技能先執行,不成功再進行普攻
			if (bAutoCastSkill)
			{
				aActSkill.bCast = false;
				return true;
			}
			
            // A failed skill attempt leaves SP and nActCnt untouched, so the normal attack can
            // still use the action.
            return CmdHeroNormal(ActHero);
        }

        /// <summary>英雄施放技能順序</summary>
        public bool CmdHeroSkillCast(CHero ActHero)
        {
            // Toggles the armed flag of the hero's current-side active skill without acting.
            // Arming needs an ACTIVE skill and full SP, which CostSkillSp checks without spending;
            // disarming always succeeds. No turn, action-count or status check applies, so it
            // works for either side whenever bActive is set.
            if (ActHero == null)
                return false;
            if (ActHero.m_ActPos == CTeamPos.None)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (ActHero.nHP <= 0)
                return false;
			
			CSkill aActSkill = null;
			if (ActHero.bFront)
			{
				aActSkill = ActHero.AFSkill;
            }
            else
            {
                aActSkill = ActHero.ARSkill;
            }
			
			if (aActSkill == null)
				return false;
			if (aActSkill.SkillData == null)
				return false;
            // 自動技能不允許發動
            if (aActSkill.SkillData.cType != (byte)_SKILLDATA_.Type.ACTIVE)
                return false;

			if (aActSkill.bCast == false)
			{
                // SP檢查與扣除模式交給CostSkillSp()來做判斷.
                if (CostSkillSp(ActHero, aActSkill, false) == true)
                {
                    // SP is not spent here; CmdHeroAtk spends it when the armed skill actually
                    // fires. For example, a hero at 5/5 SP arms now and drops to 0 on its next
                    // successful attack.
                    aActSkill.bCast = true;
                    return true;
                }
                return false; // 打開不執行的技能
            }
            else
            {
                aActSkill.bCast = false;
                return true;
            }
        }

        /// <summary>英雄位置交換順序</summary>
        public bool CmdHeroSwitchPos(CHero ActHero, byte cTargetTeam, CTeamPos TargetActPos)
        {
            // Moves a hero to another main position of its own team, swapping with whoever stands
            // there. It neither checks nor spends nActCnt, and the team need not be acting. Both
            // heroes' armed flags are cleared before the move. Afterwards each hero's saved armed
            // state goes back on the skill that matches its bFront after the move, and the team's
            // passive buffs are recomputed.
            if (ActHero == null)
                return false;
            if (ActHero.m_cTeam != cTargetTeam)
                return false;
            
            if (TargetActPos == CTeamPos.None)
                return false;
            if (TargetActPos == CTeamPos.Sub_1)
                return false;
            if (TargetActPos == CTeamPos.Sub_2)
                return false;
			
			if (ActHero.m_ActPos == TargetActPos )
				return false;

            CTeam aTeam = null;

            CHero TargetHero = null;
            CTeamPos TargetTeamPos = CTeamPos.None;
            if (this.m_Teams.ContainsKey(cTargetTeam))
            {
                aTeam = this.m_Teams[cTargetTeam];
            }
            if (aTeam == null)
                return false;
            // m_HeroActPos maps a position to the TeamPos standing there. A None entry, which
            // CheckSubHero writes for a vacated position, makes the move fail.
            TargetTeamPos = aTeam.m_HeroActPos[TargetActPos];
            if (TargetTeamPos == CTeamPos.None)
                return false;
            if (aTeam.m_Heros.ContainsKey(TargetTeamPos))
            {
                TargetHero = aTeam.m_Heros[TargetTeamPos];
            }

            if (ActHero == null)
                return false;
            if (ActHero.bActing)
                return false;
            if (ActHero.bDizzy)
                return false;
            if (ActHero.bStone)
                return false;
            if (ActHero.bSleep)
                return false;
            if (ActHero.m_ActPos == CTeamPos.None)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (ActHero.nHP <= 0)
                return false;

            // 在交換時，將技能開關清空，避免切換主副前後兩開關都開啟.(目前不會有這狀況，因為副目前沒有技能，除非有戰法可以替換)
            bool bActHeroSkill = false;
            if (ActHero.bFront)
            {
                bActHeroSkill = ActHero.AFSkill.bCast;
            }
            else
            {
                bActHeroSkill = ActHero.ARSkill.bCast;
            }
            if (ActHero.AFSkill != null) ActHero.AFSkill.bCast = false;
            if (ActHero.ARSkill != null) ActHero.ARSkill.bCast = false;

            // Swap case: both map entries and both m_ActPos values are exchanged, and each hero
            // gets a SwitchHeroPos call. For example, a hero with TeamPos Main_1 at Main_1 moving
            // to Main_3, held by TeamPos Main_3, leaves map[Main_3] = Main_1 and map[Main_1] =
            // Main_3.
            if (TargetHero != null)
            {
                // Swap
                if (TargetHero.bActing)
                    return false;
                if (TargetHero.bDizzy)
                    return false;
                if (TargetHero.bStone)
                    return false;
                if (TargetHero.bSleep)
                    return false;

                bool bTargetHeroSkill = false;
                if (TargetHero.bFront)
                {
                    bTargetHeroSkill = TargetHero.AFSkill.bCast;
                }
                else
                {
                    bTargetHeroSkill = TargetHero.ARSkill.bCast;
                }
                if (TargetHero.AFSkill != null) TargetHero.AFSkill.bCast = false;
                if (TargetHero.ARSkill != null) TargetHero.ARSkill.bCast = false;

                aTeam.m_HeroActPos[TargetActPos] = ActHero.TeamPos;
                aTeam.m_HeroActPos[ActHero.m_ActPos] = TargetTeamPos;
                TargetHero.m_ActPos = ActHero.m_ActPos;
                this.SwitchHeroPos(TargetHero, SWITCH_HERO_FRONT_DUR, 0);
                ActHero.m_ActPos = TargetActPos;
                this.SwitchHeroPos(ActHero, SWITCH_HERO_FRONT_DUR, 0);

                // 交換回來
                if (bTargetHeroSkill)
                {
                    if (TargetHero.bFront)
                        TargetHero.AFSkill.bCast = bTargetHeroSkill;
                    else
                        TargetHero.ARSkill.bCast = bTargetHeroSkill;
                }

            }
            else
            {
                // Reached only when the target position maps to a TeamPos with no hero entry. The
                // actor moves there, and its old position takes that mapping.
                aTeam.m_HeroActPos[TargetActPos] = ActHero.TeamPos;
                aTeam.m_HeroActPos[ActHero.m_ActPos] = TargetTeamPos;
                ActHero.m_ActPos = TargetActPos;
                this.SwitchHeroPos(ActHero, SWITCH_HERO_FRONT_DUR, 0);
            }
            if (bActHeroSkill)
            {
                if (ActHero.bFront)
                    ActHero.AFSkill.bCast = bActHeroSkill;
                else
                    ActHero.ARSkill.bCast = bActHeroSkill;
            }

            this.TeamPassiveSkillBuff(ActHero.m_cTeam);
            return true;
        }

        /// <summary>
        /// Rebuilds the right team and gives it the turn. It runs only when m_ReBirth holds true at
        /// the current m_TeamCmd.Count. The team is snapshotted, cleared and re-added from the
        /// snapshot, and its passives are recomputed. It then becomes the acting side after its
        /// Init and a buff tick, and the round count rises. MapBuff is not run here. TeamAction
        /// then logs REBIRTH, which changes Count, so the same entry cannot match again right away.
        /// </summary>
        public bool CmdReBirth()
        {
            byte cTeam = TeamIndex(false);
            if (this.m_Teams.ContainsKey(cTeam) == false)
                return false;

            if (this.m_ReBirth.ContainsKey(this.m_TeamCmd.Count) &&
                this.m_ReBirth[this.m_TeamCmd.Count] == true)
            {
                TELRELIN.Network.Protocols.GameClient.GameServer.CHeroData[] NewDatas = this.GetCHeroDatas(false);
                this.TeamClear(cTeam);

                foreach (TELRELIN.Network.Protocols.GameClient.GameServer.CHeroData aData in NewDatas)
                {
                    // Each hero is recreated from its snapshot through the CHero(data, team)
                    // constructor.
                    this.AddHero(new CHero(aData, cTeam));
                }

                this.TeamPassiveSkillBuff(cTeam);
                this.bActive = true;
                this.cActTeam = cTeam;

                if (this.m_Teams.ContainsKey(cTeam))
                {
                    CTeam aTeam = this.m_Teams[cTeam];
                    if (aTeam != null)
                    {
                        aTeam.Init();
                        this.CheckBuff();
                        this.m_nRound++;
                        this.m_bTurnStart = true;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Consumes one dropped bubble for the right team. Unknown ids and already-touched bubbles
        /// are refused. Colour bubbles add SP to the right team's main-position heroes with the
        /// matching attribute. Heal and bomb bubbles cast a table skill from a caster built here.
        /// No turn or actor check applies, and a bubble type not listed returns false without being
        /// marked.
        /// </summary>
        public bool CmdTouchBubble(int bubbleID)
        {
            byte cTeam = TeamIndex(false);
            if (this.m_Teams.ContainsKey(cTeam) == false)
                return false;

            if (m_Bubbles.ContainsKey(bubbleID))
            {
                CBubble bubble = m_Bubbles[bubbleID];
                if (bubble.bAct == true)
                    return false;

                // The caster belongs to the right team and is not added to m_Heros. It has full
                // SP, so CostSkillSp passes for an ACTIVE skill, plus ATK 1, level 1 and fCRIT
                // 1.0. The bubble skills then replace the damage or heal amount with one based on
                // the target's nHPMax. The crit roll still draws from aRandom, but only its
                // display flag survives.
                CHero fakeHero = new CHero(0, 1, CTeamPos.None, new Network.Protocols.GameClient.GameServer.TechBonus(), TeamIndex(false));
                fakeHero.nSP = fakeHero.nSPMax;
                fakeHero.nATK = 1;
                fakeHero.m_BuffAttr = new CBuffAttr();
                fakeHero.nLevel = 1;
                fakeHero.fCRIT = 1.0f;
                fakeHero.XmlData = new _HERODATA_();

                _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(this.m_uMapID);

                switch (bubble.type)
                {
                    // Colour bubbles give 1 SP (2 for the kinds ending in 2) to heroes whose
                    // XmlData.cAttrib matches. UpdateSPByBubble fires only when the gain stays
                    // within the cap: 3/5 + 1 = 4 fires it, but 4/5 + 2 = 6 clamps to 5 with no
                    // call. On a no-SP map the bubble is consumed with no gain.
                    case CBubble.BubbleType.RED:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 1)  //1: 紅屬性/攻擊力
                                    {
                                        hero.nSP += 1;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 1);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    case CBubble.BubbleType.GREEN:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 2)  // 2:藍屬性/防禦力
                                    {
                                        hero.nSP += 1;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 1);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    case CBubble.BubbleType.BLUE:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 3)  // 3:綠屬性/生命值(HP
                                    {
                                        hero.nSP += 1;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 1);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    // bAct is set before the cast, so the bubble stays used whatever ActHeroSkill
                    // returns. TeamAction logs the touch only when it returns true.
                    case CBubble.BubbleType.HEAL:
                        // 觸發回復治療技能
                        bubble.bAct = true;
                        return this.ActHeroSkill(fakeHero, new CSkill(_SKILLDATA_.BubbleHeal));
                    case CBubble.BubbleType.BOMB:
                        // 觸發攻擊技能
                        bubble.bAct = true;
                        return this.ActHeroSkill(fakeHero, new CSkill(_SKILLDATA_.BubbleBomb));
                    case CBubble.BubbleType.RED2:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 1)  //1: 紅屬性/攻擊力
                                    {
                                        hero.nSP += 2;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 2);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    case CBubble.BubbleType.GREEN2:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 2)  // 2:藍屬性/防禦力
                                    {
                                        hero.nSP += 2;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 2);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    case CBubble.BubbleType.BLUE2:
                        // 添加SP
                        if (aMapData == null || aMapData.nosp == 0)
                        {
                            foreach (CHero hero in m_Teams[cTeam].m_Heros.Values)
                            {
                                if (hero != null)
                                {
                                    if (hero.m_ActPos == CTeamPos.None || hero.m_ActPos == CTeamPos.Sub_1 || hero.m_ActPos == CTeamPos.Sub_2)
                                        continue;
                                    if (hero.XmlData.cAttrib == 3)  // 3:綠屬性/生命值(HP
                                    {
                                        hero.nSP += 2;
                                        if (hero.nSP > hero.nSPMax)
                                        {
                                            hero.nSP = hero.nSPMax;
                                        }
                                        else
                                        {
                                            this.UpdateSPByBubble(hero.TeamPos, hero.m_ActPos, 2);
                                        }
                                    }
                                }
                            }
                        }
                        bubble.bAct = true;
                        return true;
                    case CBubble.BubbleType.HEAL2:
                        // 觸發回復治療技能
                        bubble.bAct = true;
                        return this.ActHeroSkill(fakeHero, new CSkill(_SKILLDATA_.BubbleHeal2));
                    case CBubble.BubbleType.BOMB2:
                        // 觸發攻擊技能
                        bubble.bAct = true;
                        return this.ActHeroSkill(fakeHero, new CSkill(_SKILLDATA_.BubbleBomb2));
                } // end switch bubble type
            } // end check index exist
            return false;
        }

        /// <summary>英雄一般攻擊</summary>
        public bool CmdHeroNormal(CHero ActHero)
        {
            // Normal attack. It applies the same gates as CmdHeroAtk, then runs the hero's NSkill,
            // which must be of NORMAL type, through ActHeroSkill. A successful hit makes
            // CostSkillSp add 1 SP to the attacker unless the map forbids it.
            if (ActHero == null)
                return false;
            if (ActHero.m_cTeam != this.cActTeam)
                return false;
            if (ActHero.bActing)
                return false;
            if (ActHero.bSwitching)
                return false;
            if (ActHero.bDizzy)
                return false;
            if (ActHero.bStone)
                return false;
            if (ActHero.bSleep)
                return false;
            if (ActHero.nActCnt <= 0)
                return false;
            if (ActHero.m_ActPos == CTeamPos.None)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (ActHero.nHP <= 0)
                return false;

            CSkill ActSkill = ActHero.NSkill;
            if (ActSkill == null)
                return false;
            if (ActSkill.SkillData == null)
                return false;
            if (ActSkill.SkillData.cType != (byte)_SKILLDATA_.Type.NORMAL)
                return false;

            return this.ActHeroSkill(ActHero, ActSkill);
        }

        /// <summary>英雄電腦自動攻擊</summary>
        public bool CmdHeroASkill(CHero ActHero)
        {
            // Active-skill attempt. It applies CmdHeroAtk's gates plus silence, then uses the
            // current-side skill (AFSkill when bFront, else ARSkill), which must be ACTIVE.
            if (ActHero == null)
                return false;
            if (ActHero.m_cTeam != this.cActTeam)
                return false;
            if (ActHero.bActing)
                return false;
            if (ActHero.bSwitching)
                return false;
            if (ActHero.bDizzy)
                return false;
            if (ActHero.bStone)
                return false;
            if (ActHero.bSleep)
                return false;
            if (ActHero.bSilent)
                return false;
            if (ActHero.nActCnt <= 0)
                return false;
            if (ActHero.m_ActPos == CTeamPos.None)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (ActHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (ActHero.nHP <= 0)
                return false;

            CSkill ActSkill = null;
            if (ActHero.bFront)
            {
                ActSkill = ActHero.AFSkill;
            }
            else
            {
                ActSkill = ActHero.ARSkill;
            }
            if (ActSkill == null)
                return false;
            if (ActSkill.SkillData == null)
                return false;
            if (ActSkill.SkillData.cType != (byte)_SKILLDATA_.Type.ACTIVE)
                return false;

            return this.ActHeroSkill(ActHero, ActSkill);
        }

        /// <summary>英雄發動技能</summary>
        public bool ActHeroSkill(CHero ActHero, CSkill ActSkill)
        {
            // Runs a NORMAL or ACTIVE skill. CostSkillSp is only checked here (bCost false):
            // active skills need full SP, and normal ones always pass. The target shape picks the
            // Skill* method, which spends SP and one nActCnt only if at least one target was
            // affected. Unknown shapes return false.
            if (ActSkill == null)
                return false;
            if (ActSkill.SkillData.cType != (byte)_SKILLDATA_.Type.NORMAL && ActSkill.SkillData.cType != (byte)_SKILLDATA_.Type.ACTIVE)
                return false;

            bool bResult = false;

            // SP檢查與扣除模式交給CostSkillSp()來做判斷.
            if (CostSkillSp(ActHero, ActSkill, false) == true)
            {
                switch (ActSkill.SkillData.cTarget)
                {
                    case (byte)_SKILLDATA_.Target.MYSELF:
                        bResult = SkillMySelf(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.MY_ONE:
                        bResult = SkillMyOne(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.ENEMY_ONE:
                        bResult = SkillEnemyOne(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.MY_ALL:
                        bResult = SkillMyAll(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.ENEMY_ALL:
                        bResult = SkillEnemyAll(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.MY_SWEEP:
                        bResult = SkillMySweep(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.ENEMY_SWEEP:
                        bResult = SkillEnemySweep(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.MY_THROUGH:
                        bResult = SkillMyThrough(ActHero, ActSkill);
                        break;
                    case (byte)_SKILLDATA_.Target.ENEMY_THROUGH:
                        bResult = SkillEnemyThrough(ActHero, ActSkill);
                        break;
                }
            }
            return bResult;
        }

        public bool CostSkillSp(CHero ActHero, CSkill ActSkill, bool bCost)
        {
            // With bCost false it only answers whether the skill may be used; with true it also
            // applies the change. A NORMAL skill is always allowed, and spending adds 1 SP, capped
            // at nSPMax, unless the map sets nosp; 3/5 becomes 4/5, for example. An ACTIVE skill
            // is allowed only at nSP >= nSPMax, and spending resets SP to 0 and calls UpdateSP.
            // Any other type is refused.
            if (ActSkill.SkillData.cType == (byte)_SKILLDATA_.Type.NORMAL)
            {
                // 檢查地圖SP加成禁止
                _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(this.m_uMapID);
                if (aMapData == null || aMapData.nosp == 0)
                {
                    if (bCost)
                    {
                        ActHero.nSP += 1;
                        if (ActHero.nSP > ActHero.nSPMax)
                            ActHero.nSP = ActHero.nSPMax;
                    }
                }
                return true;	// 普攻無Sp消耗
            }
            if (ActSkill.SkillData.cType == (byte)_SKILLDATA_.Type.ACTIVE)
            {
                if (ActHero.nSP >= ActHero.nSPMax)
                {
                    if (bCost)
                    {
                        ActHero.nSP = 0;
                        // Client SP UI更新
                        UpdateSP(ActHero.TeamPos, ActHero.m_ActPos);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>自身技</summary>
        public bool SkillMySelf(CHero ActHero, CSkill ActSkill)
        {
            // Self-target skill: SkillAct runs on the caster. On success, SP is spent, one action
            // is used, and BattleSkillAct is told.
            CHero TargetHero = ActHero;
            if (TargetHero == null)
                return false;

            if (this.SkillAct(ActSkill, ActHero, TargetHero) == true)
            {
                this.CostSkillSp(ActHero, ActSkill, true);  //  使用技能消耗SP
                ActHero.nActCnt--; // 使用技能消耗次數

                // client應用
                this.BattleSkillAct(ActSkill, ActHero, new CHero[] { TargetHero });
                return true;
            }
            return false;
        }

        /// <summary>己方單體技</summary>
        public bool SkillMyOne(CHero ActHero, CSkill ActSkill)
        {
            CHero TargetHero = null;

            // Recovery picks the own living main-position hero with the lowest fHpRate, stoned
            // heroes included. List.Sort is not stable, so among equal rates the choice follows
            // the sort rather than m_Heros order. Other types pick a random own hero under the
            // front and stone rules, costing one aRandom draw.
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {

                List<CHero> list = SearchTargetS(this.cActTeam, true, false, false).ToList();

                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
                    );
                    TargetHero = list[0];
                }
            }
            else {
                TargetHero = this.SearchTarget(this.cActTeam, true, true, true);
    
             }
            
            if (TargetHero == null)
                return false;

            if (this.SkillAct(ActSkill, ActHero, TargetHero) == true)
            {
                this.CostSkillSp(ActHero, ActSkill, true);  //  使用技能消耗SP
                ActHero.nActCnt--; // 使用技能消耗次數

                // client應用
                this.BattleSkillAct(ActSkill, ActHero, new CHero[] { TargetHero });
                return true;
            }
            return false;
        }

        /// <summary>敵方單體技</summary>
        public bool SkillEnemyOne(CHero ActHero, CSkill ActSkill)
        {
            // Enemy single target. Recovery goes to the enemy with the lowest fHpRate. Other types
            // take SearchTargetBySkill's pick by position rank, using the caster's bUp, and only
            // its first result is used.
            CHero TargetHero = null;
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {

                List<CHero> list = SearchTargetS(this.cTargetTeam, true, false, false).ToList();

                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
               );
                    TargetHero = list[0];
                }
            }
            else
            {
                CHero[] Targets = this.SearchTargetBySkill(this.cTargetTeam, ActSkill, ActHero.bUp);
                if (Targets.Length > 0)
                {
                    TargetHero = Targets[0];
                }
            }
            if (TargetHero == null)
                return false;

            if (this.SkillAct(ActSkill, ActHero, TargetHero) == true)
            {
                this.CostSkillSp(ActHero, ActSkill, true);
                ActHero.nActCnt--;

                // client應用
                this.BattleSkillAct(ActSkill, ActHero, new CHero[] { TargetHero });
                return true;
            }
            return false;
        }

        /// <summary>己方群體技</summary>
        public bool SkillMyAll(CHero ActHero, CSkill ActSkill)
        {
            // Takes every own living main-position hero, skipping stoned ones unless the skill is
            // a recovery. SkillAct runs per target, and the cost and the action are taken once if
            // any target succeeded.
            CHero[] Targets = new CHero[0];
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                Targets = SearchTargetS(ActHero.m_cTeam, true, false, false);
            }
            else
            {
                Targets = SearchTargetS(ActHero.m_cTeam, true, false, true);
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }

        /// <summary>敵方群體技</summary>
        public bool SkillEnemyAll(CHero ActHero, CSkill ActSkill)
        {
            CHero[] Targets = new CHero[0];
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                // The target side is the opposite of the caster's own team, not of cActTeam: a
                // right-team caster hits team 1, and a left-team caster hits team 2. Both branches
                // run the same search, so stoned enemies are included either way.
                Targets = SearchTargetS(TeamIndex(ActHero.m_cTeam == TeamIndex(false)), true, false, false);
            }
            else
            {
                Targets = SearchTargetS(TeamIndex(ActHero.m_cTeam == TeamIndex(false)), true, false, false);
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }


        /// <summary>己方橫軸技</summary>
        public bool SkillMySweep(CHero ActHero, CSkill ActSkill)
        {
            // Own sweep. An anchor is chosen first: the lowest fHpRate for recovery, otherwise a
            // random hero under the front and stone rules. Every valid hero in the anchor's sweep
            // pair is then affected.
            CHero[] Targets = new CHero[0];

            CHero TargetHero = null;
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                List<CHero> list = SearchTargetS(this.cActTeam, true, false, false).ToList();
                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
                    );
                    TargetHero = list[0];
                }
                if (TargetHero != null)
                {
                    Targets = this.SearchSweepTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, false);
                }
            }
            else
            {
                TargetHero = this.SearchTarget(this.cActTeam, true, true, true);
                if (TargetHero != null)
                {
                    Targets = this.SearchSweepTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, true);
                }
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }

        /// <summary>敵方橫軸技</summary>
        public bool SkillEnemySweep(CHero ActHero, CSkill ActSkill)
        {
            // Enemy sweep. Recovery anchors on the enemy with the lowest fHpRate. Other types take
            // SearchTargetBySkill's pair for the ENEMY_SWEEP shape.
            CHero[] Targets = new CHero[0];

            CHero TargetHero = null;
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                List<CHero> list = SearchTargetS(this.cTargetTeam, true, false, false).ToList();
                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
                    );
                    TargetHero = list[0];
                }
                if (TargetHero != null)
                {
                    Targets = this.SearchSweepTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, false);
                }
            }
            else
            {
                Targets = this.SearchTargetBySkill(this.cTargetTeam, ActSkill, ActHero.bUp);
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }

        /// <summary>己方穿刺技</summary>
        public bool SkillMyThrough(CHero ActHero, CSkill ActSkill)
        {
            // Own through-skill. The anchor rules match SkillMySweep, and the targets are the
            // anchor's through pair.
            CHero[] Targets = new CHero[0];

            CHero TargetHero = null;
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                List<CHero> list = SearchTargetS(this.cActTeam, true, false, false).ToList();
                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
                    );
                    TargetHero = list[0];
                }
                if (TargetHero != null)
                {
                    Targets = this.SearchThroughTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, false);
                }
            }
            else
            {
                TargetHero = this.SearchTarget(this.cActTeam, true, true, true);
                if (TargetHero != null)
                {
                    Targets = this.SearchThroughTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, true);
                }
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }

        /// <summary>敵方穿刺技</summary>
        public bool SkillEnemyThrough(CHero ActHero, CSkill ActSkill)
        {
            // Enemy through-skill. Recovery anchors on the enemy with the lowest fHpRate; other
            // types use SearchTargetBySkill's ENEMY_THROUGH pair.
            CHero[] Targets = new CHero[0];

            CHero TargetHero = null;
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                List<CHero> list = SearchTargetS(this.cTargetTeam, true, false, false).ToList();
                if (list.Count > 0)
                {
                    list.Sort(delegate(CHero x, CHero y)
                    {
                        return x.fHpRate.CompareTo(y.fHpRate);
                    }
                    );
                    TargetHero = list[0];
                }
                if (TargetHero != null)
                {
                    Targets = this.SearchThroughTargetS(TargetHero.m_ActPos, TargetHero.m_cTeam, true, false);
                }
            }
            else
            {
                Targets = this.SearchTargetBySkill(this.cTargetTeam, ActSkill, ActHero.bUp);
            }
            if (Targets.Length > 0)
            {
                List<CHero> aList = new List<CHero>();
                foreach (CHero aTarget in Targets)
                {
                    if (aTarget == null) continue;
                    if (this.SkillAct(ActSkill, ActHero, aTarget) == true)
                    {
                        aList.Add(aTarget);
                    }
                }
                if (aList.Count > 0)
                {
                    this.CostSkillSp(ActHero, ActSkill, true);
                    ActHero.nActCnt--;

                    // client應用
                    this.BattleSkillAct(ActSkill, ActHero, aList.ToArray());
                    return true;
                }
            }
            return false;
        }

        /// <summary>施法動作</summary>
        public bool SkillAct(CSkill ActSkill, CHero ActHero, CHero TargetHero)
        {
            // Applies one skill to one target and works out when its effect shows. fDelay is the
            // larger of the two hit delays, plus MOVE_ATK_DUR if the art moves the caster and
            // DMG_CRIT_RATE if the skill is ACTIVE. fHitSec is the larger hit time. For example,
            // delays of 0.3 and 0.6 on a moving active skill give 0.6 + 0.5 + 1.5 = 2.6. Without
            // art data both stay 0.
            float fDelay = 0;
            float fHitSec = 0;
            bool bMove = false;
            bool bCrit = false;

            if (ActSkill.SkillPicData != null)
            {
                bMove = (ActSkill.SkillPicData.cMove > 0);
                bCrit = (ActSkill.SkillData.cType == (byte)_SKILLDATA_.Type.ACTIVE);
                if (ActSkill.SkillPicData.fHitDelay1 > fDelay) fDelay = ActSkill.SkillPicData.fHitDelay1;
                if (ActSkill.SkillPicData.fHitDelay2 > fDelay) fDelay = ActSkill.SkillPicData.fHitDelay2;
                if (ActSkill.SkillPicData.fHitSec1 > fHitSec) fHitSec = ActSkill.SkillPicData.fHitSec1;
                if (ActSkill.SkillPicData.fHitSec2 > fHitSec) fHitSec = ActSkill.SkillPicData.fHitSec2;
                if (bMove)
                {
                    fDelay += TELRELIN.Battle.BattleCalc.MOVE_ATK_DUR;
                }
                if (bCrit)
                {
                    fDelay += BattleCalc.DMG_CRIT_RATE;
                }
            }

            // BUFF skills always report success, even if both buff rolls fail. DMG and RECOVERY
            // skills apply their buffs only after the main effect lands, and they fail when the
            // target is already dead.
            if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.BUFF)
            {
                this.SkillBuff(ActSkill.SkillData.uBuff1, ActSkill.SkillData.fBProb1, ActHero, TargetHero, fDelay);
                this.SkillBuff(ActSkill.SkillData.uBuff2, ActSkill.SkillData.fBProb2, ActHero, TargetHero, fDelay);
                return true;
            }
            else if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.DMG)
            {
                if (this.SkillDmg(ActSkill, ActHero, TargetHero, fDelay, fHitSec))
                {
                    this.SkillBuff(ActSkill.SkillData.uBuff1, ActSkill.SkillData.fBProb1, ActHero, TargetHero, fDelay);
                    this.SkillBuff(ActSkill.SkillData.uBuff2, ActSkill.SkillData.fBProb2, ActHero, TargetHero, fDelay);
                    return true;
                }
            }
            else if (ActSkill.SkillData.cActType == (byte)_SKILLDATA_.ActType.RECOVERY)
            {
                if (this.SkillRecovery(ActSkill, ActHero, TargetHero, fDelay, fHitSec))
                {
                    this.SkillBuff(ActSkill.SkillData.uBuff1, ActSkill.SkillData.fBProb1, ActHero, TargetHero, fDelay);
                    this.SkillBuff(ActSkill.SkillData.uBuff2, ActSkill.SkillData.fBProb2, ActHero, TargetHero, fDelay);
                    return true;
                }
            }
            return false;
        }

        /// <summary>施放Buff</summary>
        public bool SkillBuff(uint uBuffID, float fBuffProb, CHero ActHero, CHero TargetHero, float fDelay)
        {
            // Tries to put one buff on a target. ID 0 or a dead target fails before any draw;
            // otherwise one aRandom draw is compared with fBuffProb. On success an existing buff
            // is refreshed to its full table duration. A new buff either clears debuffs
            // (ANTI_DEBUFF) or, unless resisted, is added. It returns false if the new buff has no
            // table data, and true otherwise, whether or not the roll succeeded.
            if (uBuffID == 0)
                return false;

            if (TargetHero.nHP <= 0)
                return false;

            bool bSuccess = (Utility.GetRandomFloat(this.aRandom, 0, 1) <= fBuffProb);

            // 檢查Buff存在性
            CBuff ActBuff = null;
            if (TargetHero.m_Buffs.ContainsKey(uBuffID))
            {
                ActBuff = TargetHero.m_Buffs[uBuffID];
                // A null entry is removed and hidden, then treated as absent, so a fresh buff is
                // created below.
                if (ActBuff == null)
                {
                    TargetHero.m_Buffs.Remove(uBuffID);
                    this.BuffEffect(TargetHero, uBuffID, false, false, 0);
                }
            }

            // 己存在
            if (ActBuff != null)
            {
                // buff 常時
                if (bSuccess)
                {
                    // A refresh skips the resistance check, which applies only to new buffs.
                    ActBuff.nDurTime = ActBuff.BuffData.nBuffDur;
                }
                return true;
            }
            ActBuff = new CBuff(uBuffID, ActHero);

            if (ActBuff.BuffData != null)
            {
                // ANTI_DEBUFF is never stored itself. On success it removes whatever AntiDeBuff
                // returns and hides each returned ID above 0.
                if (ActBuff.BuffData.cBuffType == (byte)_BUFFDATA_.BuffType.ANTI_DEBUFF)
                {
                    if (bSuccess)
                    {
                        // 執行除負面狀態
                        uint[] toCancelBuffXIDs = TargetHero.AntiDeBuff();
                        TargetHero.CalcBuffAttr();
                        foreach (uint uiXID in toCancelBuffXIDs)
                        {
                            if (uiXID > 0)
                            {
                                this.BuffEffect(TargetHero, uiXID, false, false, fDelay);
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    if (bSuccess)
                    {
                        // Only DIZZY, STONE, SILENT and SLEEP have a matching resistance type. A
                        // resisted buff shows a RESIST text with the value 0.
                        bool bHaveResist=false;
                        switch (ActBuff.BuffData.cBuffType)
                        {
                            case (byte)_BUFFDATA_.BuffType.DIZZY:
                                bHaveResist = TargetHero.HaveBuffType(_BUFFDATA_.BuffType.RESIST_DIZZY);
                                break;
                            case (byte)_BUFFDATA_.BuffType.STONE:
                                bHaveResist = TargetHero.HaveBuffType(_BUFFDATA_.BuffType.RESIST_STONE);
                                break;
                            case (byte)_BUFFDATA_.BuffType.SILENT:
                                bHaveResist = TargetHero.HaveBuffType(_BUFFDATA_.BuffType.RESIST_SILENT);
                                break;
                            case (byte)_BUFFDATA_.BuffType.SLEEP:
                                bHaveResist = TargetHero.HaveBuffType(_BUFFDATA_.BuffType.RESIST_SLEEP);
                                break;
                            default:
                                break;
                        }

                        if (bHaveResist)
                        {
                            this.ShowValText(0, 0, ValTextType.RESIST, 0, TargetHero, false);
                        }
                        else
                        {
                            // If AddBuff refuses the buff, nothing is shown.
                            if (TargetHero.AddBuff(ActBuff))
                            {
                                TargetHero.CalcBuffAttr();
                                this.BuffEffect(TargetHero, ActBuff.uXid, true, false, fDelay);
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>計算施放者對受攻對象的傷害</summary>
        // 計算施放者對受攻對象的傷害
        public bool SkillDmg(CSkill ActSkill, CHero ActHero, CHero TargetHero, float fDelay, float fHitSec)
        {
            // Damages the target and returns false only if it is already dead. Damage = (ATK *
            // fAtkScale + fAtkAdd) * attribute scale * (1 - defence factor) * sqrt(caster level),
            // where ATK and DEF include buff bonuses. For example, ATK 100, scale 1.2, add 10,
            // attribute scale 1, defence factor 0.43 and level 4 give 130 * 0.57 * 2, about 148,
            // or about 222 on a crit.
            if (TargetHero.nHP <= 0)
                return false;

            bool bCrit = false;

            int nATK = ActHero.nATK + ActHero.m_BuffAttr.nATKAdd;
            if (nATK < 0) nATK = 0;
            // Flooring DEF at 1 keeps d above 0 for non-negative target levels.
            int nDEF = TargetHero.nDEF + TargetHero.m_BuffAttr.nDEFAdd;
            if (nDEF <= 0) nDEF = 1;

			double d = ((double)nDEF * (double)nDEF + (double)nDEF * (double)TargetHero.nLevel) / 5;
			float fDEFRate = (float)(1 - System.Math.Sqrt(System.Math.Sqrt(d) * d + d) / d) * BattleCalc.MAX_DEF_RATE;
            float a1 = TransData.AttrDmgScale(ActHero.XmlData.cAttrib, TargetHero.XmlData.cAttrib);

            int nDmg = Utility.ToInt(((float)nATK * ActSkill.SkillData.fAtkScale + ActSkill.SkillData.fAtkAdd) * a1 * (1 - fDEFRate) * System.Math.Sqrt(ActHero.nLevel));
          
            float fCrit = ActHero.fCRIT;
            // The crit roll always takes one aRandom draw, even for bubble bombs, whose amount is
            // overwritten below.
            if (fCrit >= Utility.GetRandomFloat(this.aRandom, 0, 1))
            {
                bCrit = true;
                nDmg = Utility.ToInt((float)nDmg * DMG_CRIT_RATE);
            }

            // 爆炸、爆炸強等效果忽略防禦
            if (ActSkill.SkillData.id == _SKILLDATA_.BubbleBomb || ActSkill.SkillData.id == _SKILLDATA_.BubbleBomb2)
            {
                // Bubble bombs ignore ATK, defence, level and crit: damage is the target's nHPMax
                // * fAtkScale + fAtkAdd.
                nDmg = Utility.ToInt(TargetHero.nHPMax * ActSkill.SkillData.fAtkScale + ActSkill.SkillData.fAtkAdd);
            }
            

            // Damage is at least 1, and a stoned target or one with bResistDamage takes exactly 1.
            if (nDmg < 1 || TargetHero.bStone || TargetHero.bResistDamage)
            {
                nDmg = 1;
            }
            

            // 基本傷害與爆擊
            TargetHero.nHP -= nDmg;
            if (TargetHero.nHP < 0)
                TargetHero.nHP = 0;
            

            // 檢查地圖SP加成禁止
            _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(this.m_uMapID);
            if (aMapData == null || aMapData.nosp == 0)
            {
                // Being hit gives the target 1 SP unless the map forbids SP.
                TargetHero.nSP += 1;
                if (TargetHero.nSP > TargetHero.nSPMax)
                    TargetHero.nSP = TargetHero.nSPMax;
            }
            if (TargetHero.bSleep)
            {
                // Damage wakes a sleeping target. The buffs AntiSleep returns are hidden after
                // attributes are recomputed.
                uint[] toCancelBuffXIDs = TargetHero.AntiSleep();
                TargetHero.CalcBuffAttr();
                foreach (uint uiXID in toCancelBuffXIDs)
                {
                    if (uiXID > 0)
                    {
                        this.BuffEffect(TargetHero, uiXID, false, false, fDelay);
                    }
                }
            }
            if (TargetHero.nHP == 0)
            {
                // On death, a substitute is swapped in, timed with the hit delay, and the dead
                // hero's team has its passives recomputed.
                this.CheckSubHero(TargetHero, fDelay);
                this.TeamPassiveSkillBuff(TargetHero.m_cTeam);
            }

            // client應用
            this.ShowValText(fDelay, fHitSec, ValTextType.DMG, nDmg, TargetHero, bCrit);

            // 炸彈特效沒有選項出現
            if (ActSkill.SkillData.id != _SKILLDATA_.BubbleBomb && ActSkill.SkillData.id != _SKILLDATA_.BubbleBomb2)
            {
                // 擊毀多少敵人機率產生一顆氣泡，可配置該顆氣泡出現哪種顏色
                // 如果英雄是敵人且此關卡允許產生氣泡
                _WAVEDATA_ aWaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(this.m_uWaveID);
                // Bubbles drop only from hits on left-team heroes, and only when the wave row
                // exists and its DropBubble roll on aRandom succeeds. DropBubbleType is also given
                // aRandom.
                if (TargetHero.m_cTeam == TeamIndex(true) && aWaveData != null && aWaveData.DropBubble(aRandom) == true)
                {
                    // Keeps the next id, Count + 1, within int range.
                    if (m_Bubbles.Count + 1 < Int32.MaxValue)
                    {
                        // anyway drop the bubble
                        CBubble.BubbleType type = aWaveData.DropBubbleType(aRandom);
                        if (type != CBubble.BubbleType.NONE)
                        {
                            CBubble bubble = new CBubble(m_Bubbles.Count + 1, this.m_nRound, type);
                            m_Bubbles.Add(bubble.id, bubble);

                            // client 應用
                            this.BubbleEffect(fDelay, fHitSec, bubble, TargetHero);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>判斷死亡的英雄是否有替手</summary>
        public bool CheckSubHero(CHero DeadHero, float fDelay)
        {
            // Replaces a dead main-position hero with a living substitute, trying Sub_1 before
            // Sub_2; a substitute already moved off its own sub position is skipped. The
            // substitute takes the dead hero's position, the dead hero moves to None, and the
            // vacated sub position maps to None. For example, a dead hero at Main_2 with Sub_1
            // ready leaves map[Main_2] = Sub_1 and map[Sub_1] = None. The death hook then reports
            // whether a replacement was found.
            if (DeadHero == null)
                return false;
            if (DeadHero.m_ActPos == CTeamPos.None)
                return false;
            if (DeadHero.m_ActPos == CTeamPos.Sub_1)
                return false;
            if (DeadHero.m_ActPos == CTeamPos.Sub_2)
                return false;
            if (DeadHero.nHP > 0)
                return false;

            bool bFoundSub = false;

            // 找優先
            if (!bFoundSub && this.m_Teams[DeadHero.m_cTeam].m_Heros.ContainsKey(CTeamPos.Sub_1))
            {
                CHero aSubHero = this.m_Teams[DeadHero.m_cTeam].m_Heros[CTeamPos.Sub_1];
                if (aSubHero != null)
                {
                    if (aSubHero.nHP > 0)
                    {
                        if (aSubHero.m_ActPos == CTeamPos.Sub_1)
                        {
                            // 交換
                            this.UnitUIChangeHero(aSubHero.m_cTeam, DeadHero.TeamPos, aSubHero);
                            // The map is updated before the m_ActPos values change, because both
                            // keys are read from the current positions.
                            this.m_Teams[DeadHero.m_cTeam].m_HeroActPos[DeadHero.m_ActPos] = aSubHero.TeamPos;
                            this.m_Teams[DeadHero.m_cTeam].m_HeroActPos[aSubHero.m_ActPos] = CTeamPos.None;
                            aSubHero.m_ActPos = DeadHero.m_ActPos;
                            DeadHero.m_ActPos = CTeamPos.None;
                            bFoundSub = true;
                            // UI & Swith UI
                            this.SwitchHeroPos(aSubHero, BattleCalc.SWITCH_HERO_SUB_DUR, fDelay);
                        }
                    }
                }
            }

            if (!bFoundSub && this.m_Teams[DeadHero.m_cTeam].m_Heros.ContainsKey(CTeamPos.Sub_2))
            {
                CHero aSubHero = this.m_Teams[DeadHero.m_cTeam].m_Heros[CTeamPos.Sub_2];
                if (aSubHero != null)
                {
                    if (aSubHero.nHP > 0)
                    {
                        if (aSubHero.m_ActPos == CTeamPos.Sub_2)
                        {
                            // 交換
                            this.UnitUIChangeHero(aSubHero.m_cTeam, DeadHero.TeamPos, aSubHero);
                            this.m_Teams[DeadHero.m_cTeam].m_HeroActPos[DeadHero.m_ActPos] = aSubHero.TeamPos;
                            this.m_Teams[DeadHero.m_cTeam].m_HeroActPos[aSubHero.m_ActPos] = CTeamPos.None;
                            aSubHero.m_ActPos = DeadHero.m_ActPos;
                            DeadHero.m_ActPos = CTeamPos.None;
                            bFoundSub = true;
                            // UI & Swith UI
                            this.SwitchHeroPos(aSubHero, BattleCalc.SWITCH_HERO_SUB_DUR, fDelay);
                        }
                    }
                }
            }

            // 死亡
            this.BattleUnitUISetDead(DeadHero.m_cTeam, DeadHero.TeamPos, bFoundSub, fDelay);
            return bFoundSub;
        }

        /// <summary>計算施放者 回復TargetHero HP</summary>
        public bool SkillRecovery(CSkill ActSkill, CHero ActHero, CHero TargetHero, float fDelay, float fHitSec)
        {
            // Heals the target and returns false only if it is already dead. The amount is ATK *
            // fAtkScale + fAtkAdd, with no level, attribute or defence factor. A crit, costing one
            // aRandom draw, multiplies it by 1.5; bubble heals use the target's nHPMax instead;
            // the minimum is 1. For example, ATK 80, scale 0.5 and add 20 heal 60, or 90 on a
            // crit. The shown value is the computed amount, even when the nHPMax cap absorbs part
            // of it.
            if (TargetHero.nHP <= 0)
                return false;

            bool bCrit = false;

            int nATK = ActHero.nATK + ActHero.m_BuffAttr.nATKAdd;
            if (nATK < 0) nATK = 0;

            int nHeal = Utility.ToInt((float)nATK * ActSkill.SkillData.fAtkScale + ActSkill.SkillData.fAtkAdd);
            float fCrit = ActHero.fCRIT;
            if (fCrit >= Utility.GetRandomFloat(this.aRandom, 0, 1))
            {
                bCrit = true;
                nHeal = Utility.ToInt((float)nHeal * DMG_CRIT_RATE);
            }

            // 治療氣泡依最大HP計算
            if (ActSkill.SkillData.id == _SKILLDATA_.BubbleHeal || ActSkill.SkillData.id == _SKILLDATA_.BubbleHeal2)
            {
                nHeal = Utility.ToInt(TargetHero.nHPMax * ActSkill.SkillData.fAtkScale + ActSkill.SkillData.fAtkAdd);
            }

            if (nHeal < 1)
            {
                nHeal = 1;
            }

            TargetHero.nHP += nHeal;
            if (TargetHero.nHP > TargetHero.nHPMax)
                TargetHero.nHP = TargetHero.nHPMax;

            // client應用
            this.ShowValText(fDelay, fHitSec, ValTextType.HP_RECOVER, nHeal, TargetHero, bCrit);
            return true;
        }

		// virtual battle event from here
		// 伺服器與用戶端實作

        /// <summary>提供用戶端，清除英雄介面</summary>
        public virtual void BattleTeamClear(byte t_cTeam)
        {

        }

        /// <summary>提供用戶端，增加英雄結束</summary>
        public virtual void BattleAddUnit(CHero aHero)
        {

        }

        /// <summary>提供用戶端，施放技能</summary>
        public virtual void BattleSkillAct(CSkill ActSkill, CHero ActHero, CHero[] TargetHeros)
        {

        }

        /// <summary>提供用戶端，切換英雄位置</summary>
        public virtual void SwitchHeroPos(CHero ActHero, float fSwitch, float fDelay)
        {

        }

        /// <summary>提供用戶端，移位</summary>
        public virtual void UnitUIMove(byte t_cTeam, CTeamPos o_TeamPos, CTeamPos t_ActPos, float fSwitch, float fDelay, CHero SetHero)
        {

        }

        /// <summary>提供用戶端，英雄死亡</summary>
        public virtual void BattleUnitUISetDead(byte t_cTeam, CTeamPos o_TeamPos, bool bFound, float fDelay)
        {

        }

        /// <summary>提供用戶端，改變英雄</summary>
        public virtual void UnitUIChangeHero(byte t_cTeam, CTeamPos o_TeamPos, CHero SetHero)
        {

        }

        /// <summary>提供用戶端，顯示飄血文字</summary>
        public virtual void ShowValText(float fDelay, float fHitSec, ValTextType cType, int nVal, CHero aHero, bool bCrit)
        {
            // Debug trace of each value text, using aHero.GetCHeroData for the hero's ID.
            if (this.m_BattleDebugLog)
            {
                this.m_Log += "ShowValText\t"
                    + "Type:" + cType.ToString() + " "
                    + "nVal:" + nVal + " "
                    + "aHero.uXid:" + (aHero.GetCHeroData.uXid) + " "
                    + "TeamPos:" + aHero.TeamPos.ToString() + " "
                    + "m_ActPos:" + aHero.m_ActPos.ToString() + " "
                    + "bCrit:" + bCrit + "\n";
            }
        }

        /// <summary>提供用戶端，彈出特效</summary>
        public virtual void BuffEffect(CHero ActHero, uint uBuffID, bool bShow, bool bPassive, float fDelay)
        {
            /* 要在用戶端紀錄的特效例如:
             * 1. 毒霧，要開關.DMG
             * 2. SP吉光片羽，開關.SP
             * 3. 附帶石化，開關.無法發動技能
             * etc...
             */
            if (this.m_BattleDebugLog)
            {
                // Logs only the buff ID and the passive flag, not the hero or bShow.
                this.m_Log += "BuffEffect\t"
                    + "uBuffID:" + uBuffID + " "
                    + "bPassive:" + bPassive + "\n";
            }
        }

        /// <summary>提供用戶端，播放巡弋音樂</summary>
        public virtual void BattlePlay(bool bStart)
        {

        }

        /// <summary>提供用戶端，我方戡天</summary>
        public virtual void BattleWin()
        {
            if (this.m_BattleDebugLog)
            {
                // The outcome header is put in front of the accumulated log, so it reads first.
                this.m_Log = "Win:\n" + this.m_Log;
            }
        }

        /// <summary>提供用戶端，我方落敗</summary>
        public virtual void BattleLose()
        {
            if (this.m_BattleDebugLog)
            {
                // Same prepend as BattleWin, with a loss header.
                this.m_Log = "Lose:\n" + this.m_Log;
            }
        }

        /// <summary>提供用戶端，換波</summary>
        public virtual void BattleNextWave()
        {
            // Marks each wave start in the debug log; StartNewMapBattle and WaveEnd call it after
            // Init.
            if (this.m_BattleDebugLog)
            {
                this.m_Log += "BattleNextWave\n";
            }
        }

        /// <summary>提供用戶端，顯示轉方</summary>
        public virtual void BattleChangeTurn(bool bLeft)
        {
            if (this.m_BattleDebugLog)
            {
                this.m_Log += "BattleChangeTurn:" + (bLeft) + "\n";
            }
        }

        /// <summary>提供用戶端，再起一戰</summary>
        public virtual void BattleReBirth()
        {
            if (this.m_BattleDebugLog)
            {
                this.m_Log += "BattleReBirth\n";
            }
        }

        /// <summary>提供用戶端，SP改變</summary>
        public virtual void UpdateSP(CTeamPos aTeamPos, CTeamPos aActPos)
        {

        }

        /// <summary>提供用戶端，SP改變因為氣泡</summary>
        public virtual void UpdateSPByBubble(CTeamPos aTeamPos, CTeamPos aActPos, int point)
        {

        }

		// 提供用戶端，產生氣泡
		public virtual void BubbleEffect(float fDelay, float fHitSec, CBubble bubble, CHero hero) 
		{
            if (this.m_BattleDebugLog)
            {
                this.m_Log += "BubbleEffect\t"
                    + "bubble:" + bubble.type.ToString() + " "
                    + "id" + bubble.id + " "
                    + "create:" + bubble.create + "\n";
            }
        }
        

        /// <summary>
        /// Debug dump through DBG.Trace. It lists the right team's living heroes in m_HeroActPos
        /// order (main positions only), then every living left hero in m_Heros order, each as
        /// TeamPos and HP.
        /// </summary>
        public void PrintHeros()
        {
            // from A to B
            string s = string.Empty;
            s += "\nR:";
            // r's row 
            foreach(var p in this.m_Teams[BattleCalc.TeamIndex(false)].m_HeroActPos)
            {
                if (p.Key == TELRELIN.GameData.CTeamPos.None ||p.Key == TELRELIN.GameData.CTeamPos.Sub_1 ||p.Key == TELRELIN.GameData.CTeamPos.Sub_2)
                    continue;

                if (this.m_Teams[BattleCalc.TeamIndex(false)].m_Heros.ContainsKey(p.Value) == false)
                    continue;

                CHero h = this.m_Teams[BattleCalc.TeamIndex(false)].m_Heros[p.Value];

                if (h != null)
                {
                    if(h.nHP > 0)
                        s += h.TeamPos + " " + h.nHP + "\t";
                }
            }
            
             s += "\nL:";
            foreach(var h in this.m_Teams[BattleCalc.TeamIndex(true)].m_Heros.Values)
            {
                if (h.nHP > 0)
                    s += h.TeamPos + " " + h.nHP + "\t";
            }

            DBG.Trace(s, true);



        }

        /// <summary>
        /// Debug trace of one command, prefixed R or L by its acting team. Bubble touches print the
        /// bubble type, or an index error if the id is unknown. CHECK_STATE and REBIRTH print only
        /// their name, and switches print both positions. Every other command prints the actor's
        /// position followed by a PrintHeros dump.
        /// </summary>
        public void PrintCmd(TeamCmd aTeamCmd)
        {
            // from A to B
            string s = string.Empty;

            if(aTeamCmd.cActTeam == BattleCalc.TeamIndex(false))
            {
                s = "R";
            }
            else
            {
                s = "L";
            }

            switch (aTeamCmd.BCmd)
            {

                case BattleCmd.TOUCH_BUBBLE:
                    {
                        if (this.m_Bubbles.ContainsKey(aTeamCmd.bubbleIndex))
                        {
                            DBG.Trace(aTeamCmd.BCmd.ToString() + "\t" + aTeamCmd.bubbleIndex + "\t" + m_Bubbles[aTeamCmd.bubbleIndex].type.ToString(), true);

                        }
                        else
                        {
                            DBG.Trace(aTeamCmd.BCmd.ToString() + "\t" + aTeamCmd.bubbleIndex + "\tIndex Error!!!!!!!!!!", true);

                        }
                       
                    }
                    break;
                case BattleCmd.CHECK_STATE:
                case BattleCmd.REBIRTH:
                     DBG.Trace(aTeamCmd.BCmd.ToString(), true);
                     break;

                case BattleCmd.HERO_SWITCH_POS:
                    DBG.Trace(aTeamCmd.BCmd.ToString() + "\t" + s + "\t" + aTeamCmd.ActTeamPos + "\t" + aTeamCmd.TargetTeamPos, true);
                    break;
                default:
                    {
                        DBG.Trace(aTeamCmd.BCmd.ToString() + "\t" + s + "\t" + aTeamCmd.ActTeamPos, true);
                        this.PrintHeros();
                     }
                    break;
            }
            
        }
    }
}
