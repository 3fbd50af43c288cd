/*
 * Holds one side's heroes keyed by standing position, plus a table that maps an act position to
 * the standing position whose hero fills it; Clear resets that table to identity. Init gives every
 * hero one action for the round, and bActCnt tells whether any main-slot hero can still act.
 * HeroPassiveSkillBuff gathers the passive skills that concern one hero (front or rear skill,
 * berserk, group pairings, area recommendation) and hands each to AddPassiveSkillBuff. That method
 * spreads the skill's two buffs over the team by target shape and recomputes each receiver's
 * attributes, and RemovePassiveSkillBuff undoes a skill the same way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

namespace TELRELIN.Battle
{
    /// <summary>
    /// m_Heros is a SortedList, so every loop in this class visits heroes in CTeamPos order.
    /// </summary>
    public class CTeam
    {
        #region Variables

        /// <summary>
        /// 是否在畫面左邊(玩家隊伍)。
        /// </summary>
        public bool bLeft;
        public bool bAutoCast;

        /// <summary>
        /// 正在戰場上活著的角色資料。
        /// <param name="key">戰場上位置</param>
        /// <param name="value">角色資料物件</param>
        /// </summary>
        public SortedList<CTeamPos, CHero> m_Heros = new SortedList<CTeamPos, CHero>();

        /// <summary>
        /// 現場的ACT位置
        /// <param name="key">站位</param>
        /// <param name="value">現場顯示的位置</param>
        /// </summary>
        public Dictionary<CTeamPos, CTeamPos> m_HeroActPos = new Dictionary<CTeamPos, CTeamPos>();

        #endregion Variables

        /// <summary>
        /// Clear is called here so the act-position table is filled before any lookup.
        /// </summary>
        public CTeam(bool t_bLeft)
        {
            bLeft = t_bLeft;

            Clear();
        }

        /// <summary>
        /// True as soon as one hero is alive, has actions left, is not dizzy, stone or asleep, and
        /// stands in a main act slot; None and both sub slots never count, and an empty team
        /// returns false.
        /// </summary>
        public bool bActCnt
        {
            get
            {
                foreach (var aHero in m_Heros.Values)
                {
                    if (aHero == null)
                        continue;
                    if (aHero.nHP <= 0)
                        continue;
                    if (aHero.nActCnt <= 0)
                        continue;
                    if (aHero.bDizzy)
                        continue;
                    if (aHero.bStone)
                        continue;
                    if (aHero.bSleep)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.None)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.Sub_1)
                        continue;
                    if (aHero.m_ActPos == CTeamPos.Sub_2)
                        continue;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Every hero gets exactly one action, including dead heroes and those in sub slots;
        /// bActCnt is what filters them out.
        /// </summary>
        public void Init()
        {
            foreach (var aHero in m_Heros.Values)
            {
                if (aHero == null)
                    continue;

                aHero.nActCnt = 1;
            }
        }

        /// <summary>
        /// Empties the roster and rebuilds the act table as an identity map with one entry per
        /// CTeamPos value except the value 0.
        /// </summary>
        public void Clear()
        {
            m_Heros.Clear();

            m_HeroActPos.Clear();
            foreach (var teamPos in Enum.GetValues(typeof(CTeamPos)))
            {
                // teamPos is boxed, so this cast unboxes it as a byte; because the value 0 gets no
                // entry, GetHeroByActPos returns null for it after Clear.
                if ((byte)teamPos == 0)
                    continue;

                m_HeroActPos.Add((CTeamPos)teamPos, (CTeamPos)teamPos);
            }
        }

        /// <summary>
        /// 目前隊伍中最高的寶提升量
        /// </summary>
        public float fTeamMaxTREASUREAdd
        {
            get
            {
                // Starts at 0, so a team whose heroes all have zero or negative bonuses reports 0,
                // and dead heroes still count; heroes at 0.1, 0.25 and 0 give 0.25. It reads the
                // cached m_BuffAttr, so it reflects each hero's last CalcBuffAttr.
                float TreasureAdd = 0;
                foreach (var aCHero in m_Heros.Values)
                {
                    if (aCHero == null) continue;

                    if (aCHero.m_BuffAttr.fTREASUREAdd > TreasureAdd)
                    {
                        TreasureAdd = aCHero.m_BuffAttr.fTREASUREAdd;
                    }
                }

                return TreasureAdd;
            }
        }

        /// <summary>
        /// Only PASSIVE skills are applied; uBuff1 and uBuff2 are each turned into a CBuff and
        /// spread by cTarget. MY_ALL reaches every hero in m_Heros, dead or in a sub slot; MYSELF
        /// and MY_ONE reach only ActHero; MY_THROUGH reaches heroes whose bUp matches ActHero's,
        /// MY_SWEEP those whose bFront matches, and any other target applies nothing.
        /// </summary>
        private void AddPassiveSkillBuff(CSkill aSkill, CHero ActHero)
        {
            if (aSkill == null) return;
            if (aSkill.SkillData == null) return;
            if (aSkill.SkillData.cType != (byte)_SKILLDATA_.Type.PASSIVE) return;

            var aBuff = default(CBuff);
            // A CBuff is built even for an empty buff id, and a null BuffData means there is
            // nothing to apply. The single instance is added to every receiver's table, so they
            // all hold the same object.
            aBuff = new CBuff(aSkill.SkillData.uBuff1, ActHero);
            if (aBuff.BuffData != null)
            {
                //全隊
                if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ALL)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        // Attributes are recomputed only when the passive is new; a hero already
                        // holding this xid keeps the earlier buff.
                        if (aCHero.AddPassiveBuff(aBuff))
                        {
                            aCHero.CalcBuffAttr();
                        }
                    }
                }
                //發動角色本身
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MYSELF ||
                    aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ONE)
                {
                    if (ActHero.AddPassiveBuff(aBuff))
                    {
                        ActHero.CalcBuffAttr();
                    }
                }
                //發動角色列對列(後)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_THROUGH)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        // The two branches amount to matching bUp values, so ActHero matches
                        // itself if it is in m_Heros: an upper hero buffs every upper teammate,
                        // and a lower hero every lower one.
                        if (ActHero.bUp && aCHero.bUp)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bUp && !aCHero.bUp)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.AddPassiveBuff(aBuff))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
                //發動角色行對行(前)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_SWEEP)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        // Same pattern with bFront: front heroes share with the front, back heroes
                        // with the back.
                        if (ActHero.bFront && aCHero.bFront)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bFront && !aCHero.bFront)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.AddPassiveBuff(aBuff))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
            }

            // The second buff id goes through the same target rules whether or not the first one
            // existed.
            aBuff = new CBuff(aSkill.SkillData.uBuff2, ActHero);
            if (aBuff.BuffData != null)
            {
                //全隊
                if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ALL)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        if (aCHero.AddPassiveBuff(aBuff))
                        {
                            aCHero.CalcBuffAttr();
                        }
                    }
                }
                //發動角色本身
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MYSELF ||
                    aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ONE)
                {
                    if (ActHero.AddPassiveBuff(aBuff))
                    {
                        ActHero.CalcBuffAttr();
                    }
                }
                //發動角色列對列(後)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_THROUGH)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bUp && aCHero.bUp)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bUp && !aCHero.bUp)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.AddPassiveBuff(aBuff))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
                //發動角色行對行(前)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_SWEEP)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bFront && aCHero.bFront)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bFront && !aCHero.bFront)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.AddPassiveBuff(aBuff))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddPassiveSkillBuff: it rebuilds each of the skill's two buffs only to get the
        /// xid and removes that xid from the same target set. Receivers are chosen by their current
        /// positions, so a hero that has since changed row or column is not matched.
        /// </summary>
        public void RemovePassiveSkillBuff(CSkill aSkill, CHero ActHero)
        {
            if (aSkill == null) return;
            if (aSkill.SkillData == null) return;
            if (aSkill.SkillData.cType != (byte)_SKILLDATA_.Type.PASSIVE) return;

            var aBuff = default(CBuff);
            aBuff = new CBuff(aSkill.SkillData.uBuff1, ActHero);
            if (aBuff.BuffData != null)
            {
                //全隊
                if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ALL)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        // Removal is by xid alone, so it also removes a passive with the same xid
                        // that was added from another source.
                        if (aCHero.RemovePassiveBuff(aBuff.uXid))
                        {
                            aCHero.CalcBuffAttr();
                        }
                    }
                }
                //發動角色本身
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MYSELF ||
                    aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ONE)
                {
                    if (ActHero.RemovePassiveBuff(aBuff.uXid))
                    {
                        ActHero.CalcBuffAttr();
                    }
                }
                //發動角色列對列(後)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_THROUGH)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bUp && aCHero.bUp)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bUp && !aCHero.bUp)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.RemovePassiveBuff(aBuff.uXid))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
                //發動角色行對行(前)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_SWEEP)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bFront && aCHero.bFront)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bFront && !aCHero.bFront)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.RemovePassiveBuff(aBuff.uXid))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
            }

            // The second buff is removed under the same target rules.
            aBuff = new CBuff(aSkill.SkillData.uBuff2, ActHero);
            if (aBuff.BuffData != null)
            {
                //全隊
                if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ALL)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        if (aCHero.RemovePassiveBuff(aBuff.uXid))
                        {
                            aCHero.CalcBuffAttr();
                        }
                    }
                }
                //發動角色本身
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MYSELF ||
                    aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_ONE)
                {
                    if (ActHero.RemovePassiveBuff(aBuff.uXid))
                    {
                        ActHero.CalcBuffAttr();
                    }
                }
                //發動角色列對列(後)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_THROUGH)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bUp && aCHero.bUp)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bUp && !aCHero.bUp)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.RemovePassiveBuff(aBuff.uXid))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
                //發動角色行對行(前)
                else if (aSkill.SkillData.cTarget == (byte)_SKILLDATA_.Target.MY_SWEEP)
                {
                    foreach (var aCHero in m_Heros.Values)
                    {
                        if (aCHero == null) continue;

                        bool bDetect = false;

                        if (ActHero.bFront && aCHero.bFront)
                        {
                            bDetect = true;
                        }
                        else if (!ActHero.bFront && !aCHero.bFront)
                        {
                            bDetect = true;
                        }

                        if (bDetect)
                        {
                            if (aCHero.RemovePassiveBuff(aBuff.uXid))
                            {
                                aCHero.CalcBuffAttr();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies every passive that concerns actHero and returns at once for a null, dead or
        /// non-main-slot hero. Repeat calls do not stack, because AddPassiveBuff rejects an xid the
        /// hero already holds.
        /// </summary>
        public void HeroPassiveSkillBuff(CHero actHero, bool bBerserk, UInt32 mapID)
        {
            if (actHero == null) return;
            if (actHero.nHP <= 0) return;
            if (actHero.m_ActPos == CTeamPos.None)
                return;
            if (actHero.m_ActPos == CTeamPos.Sub_1)
                return;
            if (actHero.m_ActPos == CTeamPos.Sub_2)
                return;

            // The front or rear passive is chosen by bFront, which follows the current act
            // position.
            if (actHero.bFront)
            {
                AddPassiveSkillBuff(actHero.PFSkill, actHero);
            }
            else
            {
                AddPassiveSkillBuff(actHero.PRSkill, actHero);
            }

            // Berserk is added only for the side returned by BattleCalc.TeamIndex(true), and only
            // when bBerserk is set.
            if (actHero.m_cTeam == BattleCalc.TeamIndex(true) && bBerserk)
            {
                AddPassiveSkillBuff(new CSkill(_SKILLDATA_.BerserkID), actHero);
            }

            // Collects group skills from pairing actHero's group with each teammate's picture id;
            // teammates in sub slots and dead teammates count, and only None slots and actHero
            // itself are skipped. Duplicates are removed, so two teammates giving the same skill
            // apply it once.
            List<UInt32> aList = new List<UInt32>();
            foreach (var aCHero in m_Heros.Values)
            {
                if (aCHero == null)
                    continue;

                if (aCHero.m_ActPos == CTeamPos.None)
                    continue;
                if (actHero == aCHero)
                    continue;

                var aHGSkill = actHero.GroupData.GetHGSkill(aCHero.XmlData.uPicid);
                // A result of 0 means this pairing gives no skill.
                if (aHGSkill == 0)
                    continue;

                if (!aList.Contains(aHGSkill))
                {
                    aList.Add(aHGSkill);
                }
            }

            foreach (var aSkillID in aList)
            {
                AddPassiveSkillBuff(new CSkill(aSkillID), actHero);
            }

            // The area recommendation applies only to the side returned by
            // BattleCalc.TeamIndex(false).
            if (actHero.m_cTeam == BattleCalc.TeamIndex(false))
            {
                // The area id is mapID divided by 100 in integer arithmetic: for example, map
                // 10203 reads area 102.
                var aAREADATA_ = _GAMEDATA_<UInt32, _AREADATA_>.GetData(mapID / 100);
                if (aAREADATA_ != null)
                {
                    // A group recommendation between 1 and OTHER takes priority: a matching group
                    // gets the buff and any other group the debuff. The event book's hero list is
                    // used only when there is no group recommendation, and with neither nothing is
                    // added.
                    if (aAREADATA_.cRecommendGroup > 0 && aAREADATA_.cRecommendGroup <= (byte)_HEROGROUPDATA_.Group.OTHER)
                    {
                        if (actHero.GroupData.cGroup == aAREADATA_.cRecommendGroup)
                        {
                            AddPassiveSkillBuff(new CSkill(_SKILLDATA_.RecommendBuff), actHero);
                        }
                        else
                        {
                            AddPassiveSkillBuff(new CSkill(_SKILLDATA_.RecommendDebuff), actHero);
                        }
                    }
                    else if (aAREADATA_.uRecommendHeros > 0)
                    {
                        var aEVENTBOOKDATA_ = _GAMEDATA_<UInt32, _EVENTBOOKDATA_>.GetData(aAREADATA_.uRecommendHeros);
                        if (aEVENTBOOKDATA_ != null)
                        {
                            // Membership is tested with the hero's group data id.
                            if (aEVENTBOOKDATA_.uIDs.Contains(actHero.GroupData.id))
                            {
                                AddPassiveSkillBuff(new CSkill(_SKILLDATA_.RecommendBuff), actHero);
                            }
                            else
                            {
                                AddPassiveSkillBuff(new CSkill(_SKILLDATA_.RecommendDebuff), actHero);
                            }
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// 根據站位取得角色
        /// </summary>
        /// <param name="actPos"></param>
        /// <returns></returns>
        public CHero GetHeroByActPos(CTeamPos actPos)
        {
            // Two-step lookup: actPos is mapped through m_HeroActPos to a standing position, which
            // is then looked up in m_Heros, and a miss at either step returns null. After Clear
            // the map is identity, so Main_2 resolves to m_Heros[Main_2].
            if (m_HeroActPos.ContainsKey(actPos) && m_Heros.ContainsKey(m_HeroActPos[actPos]))
            {
                return m_Heros[m_HeroActPos[actPos]];
            }

            return null;
        }
    }
}
