/*
 * Keeps the client's copy of one player's server-side state and works out the values that depend
 * on it. Load methods clear a collection and rebuild it from a full server array. Update methods
 * insert, replace or remove one record by key. Getters derive limits, VIP level, AP and hint flags
 * from these collections, from m_SelfData and from the country that GData reports. LoadSelfData
 * must run before the time-based methods, because it sets the server-time anchor that
 * GetServerTimeTicks, UpdateAdvanture and the adventure checks rely on. Hero, shop, tech,
 * adventure and friend updates also refresh CountObj badge counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.Util;
using System.Linq;
using System.Linq.Expressions;

namespace TELRELIN.Data
{
    /// <summary>
    /// Many members read their data through GData.PlayerParams rather than through this. They give
    /// correct results only when this object is that shared instance. Examples are
    /// GetServerTimeTicks, GetItemNum, the country limit getters, the quest counters and the badge
    /// refreshes.
    /// </summary>
    public class PlayerParams
    {
        /// <summary>
        /// Starts as an empty array, not null. LoadAnnounce fills m_Announces, not this array.
        /// </summary>
        public Network.Protocols.GameClient.GameServer.DB_Announces_DATA[] pAnnounce = new DB_Announces_DATA[0];
        public bool bStageLoaded;
        public bool bTechLoaded;
        public long lLoginGiftFinishTime;
        public DB_CHVIP_BOUNS_DATA m_CHVIPBounsData;
        public DB_SHOP_FLAG m_DBShopFlag;
		/// <summary>
		/// Keyed by uShopID, so each shop ID has at most one entry. The hero limit adds 5 per nNum
		/// for IDs 201 and 202. The item limit adds 5 per nNum for IDs 211 and 212.
		/// </summary>
		public SortedList<uint, DB_SHOP_DATA> m_ShopDatas = new SortedList<uint, DB_SHOP_DATA>();
        /// <summary>
        /// Keyed by each stack's lUniqID. Several stacks may share one template uXID, which is why
        /// GetItemNum sums over matches. Enumeration follows ascending lUniqID.
        /// </summary>
        public SortedList<long, DB_ITEM_DATA> m_ItemDatas = new SortedList<long, DB_ITEM_DATA>();
        /// <summary>
        /// Keyed by lUniqID. The number of entries is the held count that GetHeroHoldOn compares
        /// against GetHeroLimit.
        /// </summary>
        public SortedList<long, DB_HERO_DATA> m_HeroDatas = new SortedList<long, DB_HERO_DATA>();
        public SortedList<uint, DB_MAP_DATA> m_MapDatas = new SortedList<uint, DB_MAP_DATA>();
        /// <summary>
        /// Keys are the researched tech IDs. Every bonus getter passes the full key set to
        /// _WORKSHOPDATA_.GetTechBonus. GetMaxLevelTechID reads a key as a base ID times 100 plus a
        /// level.
        /// </summary>
        public SortedList<uint, DB_TECH_DATA> m_TechDatas = new SortedList<uint, DB_TECH_DATA>();
        public SortedList<uint, DB_TECH_GUILD_DATA> m_GTechDatas = new SortedList<uint, DB_TECH_GUILD_DATA>();
        /// <summary>
        /// Keyed by cAdvantureIndex. After UpdateAdvanture, each lFinishTime holds an absolute
        /// server tick value that can be compared with GetServerTimeTicks.
        /// </summary>
        public SortedList<byte, DB_ADVANTURE_DATA> m_AdvantureDatas = new SortedList<byte, DB_ADVANTURE_DATA>();
        /// <summary>
        /// UpdateQuest stores only quests with lAccept above zero, so an entry can be read as
        /// accepted.
        /// </summary>
        public SortedList<uint, DB_QUEST_DATA> m_QuestData = new SortedList<uint, DB_QUEST_DATA>();
        public SortedList<uint, DB_ACHIEVEMENT_DATA> m_AchievementData = new SortedList<uint, DB_ACHIEVEMENT_DATA>();
        /// <summary>
        /// Keyed by the invite ID that SVR_DEFINE.LoginID2InviteID derives from the friend's lFAid,
        /// not by the login ID itself.
        /// </summary>
        public SortedList<long, CLIENT_FRIEND_DATA> m_FriendDatas = new SortedList<long, CLIENT_FRIEND_DATA>();
        /// <summary>
        /// UpdaFriendData removes entries from here under the same invite-ID key when that player
        /// is stored as a friend.
        /// </summary>
        public SortedList<long, CLIENT_FRIEND_DATA> m_RandomFriendDatas = new SortedList<long, CLIENT_FRIEND_DATA>();
        public SortedList<uint, BKEventClient> m_BKEvents = new SortedList<uint, BKEventClient>();
        /// <summary>
        /// After a non-null LoadParty this list holds exactly three slots, indexed by cNum 0 to 2.
        /// UpdateParty and GetPartyByNum index it directly.
        /// </summary>
        public List<DB_PARTY> m_Party = new List<DB_PARTY>();
        public SortedList<long, int> m_IndexFriend = new SortedList<long, int>();
        public SortedList<uint, DB_EVENTBOOK_DATA> m_EventBookDatas = new SortedList<uint, DB_EVENTBOOK_DATA>();
        public SortedList<uint, DB_LOG_HERO> m_LogHeros = new SortedList<uint, DB_LOG_HERO>();
        public List<uint> m_LogHeroPicID = new List<uint>();
        public SortedList<uint, DB_LOG_EQUIP> m_LogEquips = new SortedList<uint, DB_LOG_EQUIP>();
        public List<uint> m_LogOpenArea = new List<uint>();
        public List<uint> m_LogOpenMap = new List<uint>();
        public uint[] m_CheckedSpMap = new uint[0];

        /// <summary>
        /// UpdateGuildInfo copies fields into this object and never replaces the reference.
        /// </summary>
        public GuildInfo m_GuildInfo = new GuildInfo();
        /// <summary>
        /// UpdateGuildMyInfo writes fields into whatever object this holds, beginning with
        /// MemberObj.Empty, instead of assigning a new one.
        /// </summary>
        public MemberObj m_GuildMyInfo = MemberObj.Empty;
        public List<DB_Announces_DATA> m_Announces = new List<DB_Announces_DATA>();

        public System.Collections.Generic.SortedList<int, DB_ACC_CHARGE_DATA> m_AccChargeDatas = new SortedList<int, DB_ACC_CHARGE_DATA>();
        public System.Collections.Generic.SortedList<int, DB_SHOPPING_CHARGE_DATA> m_ShoppingChargeDatas = new SortedList<int, DB_SHOPPING_CHARGE_DATA>();

        public DB_ITEM_DATA[] FirstKillRewardItems = new DB_ITEM_DATA[0];
        public PVP_BATTLE_DATA[] m_PvPBattleDefenders = new PVP_BATTLE_DATA[0];

        public PVP_BATTLE_DATA m_MyPvPBattleData = new PVP_BATTLE_DATA();

        public PVE_DATA m_MyPvEBattleData = new PVE_DATA();

        public List<DB_SHOP_ITEM_DATA> m_MySpecialProductData = new List<DB_SHOP_ITEM_DATA>();

        public long lNextUpdateRandomFriendTime;

        /// <summary>
        /// LoadSelfData, SetPointsData, SetAccResData and UpdateDailyGift overwrite fields of this
        /// one object. The reference itself is never replaced.
        /// </summary>
        public M2C_SelfData m_SelfData = new M2C_SelfData();

        /// <summary>
        /// Server tick value received in LoadSelfData. GetServerTimeTicks adds the real time
        /// elapsed since m_fLastServerTimeUpdate to it.
        /// </summary>
        public long m_lServerTime;

        /// <summary>
        /// Unity realtimeSinceStartup captured together with m_lServerTime. The two form a single
        /// anchor and must always be set as a pair.
        /// </summary>
        public float m_fLastServerTimeUpdate;

        /// <summary>
        /// Bit mask of server switches tested by CheckSystemSwitchFlag. In TW/TWT, VIP benefits
        /// apply only while the VIP bit is set.
        /// </summary>
        public long m_lSystemSwitch;

        public string m_BSGameName;
        public string m_MerchantId;
        public string m_AppId;
        public string m_ServerId;
        public string m_AppKey;
        public string m_AccessToken;
        public string m_BSGameUserID;

        public enum SequenceType : byte
        {
            Rank = 0,
            Lv,
        }

        public enum QuestSequenceType : byte
        {
            Main = 0,
            Minor,
            Personal,
            Day,
            All,
            Activity
        }

        /// <summary>
        /// Earliest DateTime.Now tick value at which CanClickBtn will return true again. It starts
        /// at 0, so the first click always passes.
        /// </summary>
        private System.Int64 m_ClickBtnTick;

        public SequenceType Type;

        /// <summary>
        /// Starts as All. Nothing else in the shown code changes it.
        /// </summary>
        public QuestSequenceType QuestType = QuestSequenceType.All;

        /// <summary>
        /// Uses the lifetime nTotalPoints from m_SelfData, not nCurrentVIPPoints, which
        /// GetVIPPonint returns.
        /// </summary>
        public int GetVIPLevel()
        {
            return GetVIPLevel(m_SelfData.nTotalPoints);
        }

        /// <summary>
        /// Maps a point total to a VIP level through per-country thresholds. For CH/CHT/CHL, 2500
        /// falls in 1000–2999 and gives level 3. For TW/TWT with the VIP switch on, 50 gives level
        /// 3. For JP/JPT, 100 gives level 4. Any value below the first threshold, negatives
        /// included, gives level 1. TW/TWT with the switch off, and every other country, fall
        /// through to 0.
        /// </summary>
        public int GetVIPLevel(int nTotalPoint)
        {
            // TW/TWT levels exist only while the VIP system switch is set. Otherwise execution
            // leaves the outer if and reaches the final return 0.
            if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if(CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                     if (nTotalPoint < 1 )
                    {
                        return 1;
                    }
                    else if (nTotalPoint >= 1 && nTotalPoint < 31)
                    {
                        return 2;
                    }
                    else if (nTotalPoint >= 31 && nTotalPoint < 101)
                    {
                        return 3;
                    }
                    else if (nTotalPoint >= 101 && nTotalPoint < 451)
                    {
                        return 4;
                    }
                    else if (nTotalPoint >= 451 && nTotalPoint < 801)
                    {
                        return 5;
                    }
                    else if (nTotalPoint >= 801)
                    {
                        return 6;
                    }
                    else
                    {
                        return 0;
                    }
       
                }

            }
            else if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                // CH/CHT/CHL have thirteen levels with no switch check. Lower bounds are 300,
                // 1000, 3000, 8000, 15000, 30000, 50000, 75000, 100000, 130000, 250000 and 400000.
                if (nTotalPoint < 300)
                {
                    return 1;
                }
                else if (nTotalPoint >= 300 && nTotalPoint < 1000)
                {
                    return 2;
                }
                else if (nTotalPoint >= 1000 && nTotalPoint < 3000)
                {
                    return 3;
                }
                else if (nTotalPoint >= 3000 && nTotalPoint < 8000)
                {
                    return 4;
                }
                else if (nTotalPoint >= 8000 && nTotalPoint < 15000)
                {
                    return 5;
                }
                else if (nTotalPoint >= 15000 && nTotalPoint < 30000)
                {
                    return 6;
                }
                else if (nTotalPoint >= 30000 && nTotalPoint < 50000)
                {
                    return 7;
                }
                else if (nTotalPoint >= 50000 && nTotalPoint < 75000)
                {
                    return 8;
                }
                else if (nTotalPoint >= 75000 && nTotalPoint < 100000)
                {
                    return 9;
                }
                else if (nTotalPoint >= 100000 && nTotalPoint < 130000)
                {
                    return 10;
                }
                else if (nTotalPoint >= 130000 && nTotalPoint < 250000)
                {
                    return 11;
                }
                else if (nTotalPoint >= 250000 && nTotalPoint < 400000)
                {
                    return 12;
                }
                else if (nTotalPoint >= 400000)
                {
                    return 13;
                }
                else
                {
                    return 0;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                // JP/JPT use six levels with their own bounds of 1, 25, 84, 417 and 834, and need
                // no switch.
                if (nTotalPoint < 1)
                {
                    return 1;
                }
                else if (nTotalPoint >= 1 && nTotalPoint < 25)
                {
                    return 2;
                }
                else if (nTotalPoint >= 25 && nTotalPoint < 84)
                {
                    return 3;
                }
                else if (nTotalPoint >= 84 && nTotalPoint < 417)
                {
                    return 4;
                }
                else if (nTotalPoint >= 417 && nTotalPoint < 834)
                {
                    return 5;
                }
                else if (nTotalPoint >= 834)
                {
                    return 6;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the points still missing to reach the next threshold of the same table
        /// GetVIPLevel uses. For CH, a total of 2500 needs 3000 − 2500 = 500. For JP, 90 needs 417
        /// − 90 = 327. At the top level, or wherever GetVIPLevel gives 0, it returns 0. The table
        /// is repeated here, so a threshold change has to be made in both methods.
        /// </summary>
        public int GetNeedNextVIPLevelPoint()
        {
            if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    if (m_SelfData.nTotalPoints < 1)
                    {
                        // A negative total gives a result above 1. For example, −3 gives 1 − (−3)
                        // = 4.
                        return 1 - m_SelfData.nTotalPoints;
                    }
                    else if (m_SelfData.nTotalPoints >= 1 && m_SelfData.nTotalPoints < 31)
                    {
                        return 31 - m_SelfData.nTotalPoints;
                    }
                    else if (m_SelfData.nTotalPoints >= 31 && m_SelfData.nTotalPoints < 101)
                    {
                        return 101 - m_SelfData.nTotalPoints;
                    }
                    else if (m_SelfData.nTotalPoints >= 101 && m_SelfData.nTotalPoints < 451)
                    {
                        return 451 - m_SelfData.nTotalPoints;
                    }
                    else if (m_SelfData.nTotalPoints >= 451 && m_SelfData.nTotalPoints < 801)
                    {
                        return 801 - m_SelfData.nTotalPoints;
                    }
                    else if (m_SelfData.nTotalPoints >= 801)
                    {
                        return 0;
                    }
                    else
                    {
                        return 0;
                    }

                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                if (m_SelfData.nTotalPoints < 300)
                {
                    return 300 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 300 && m_SelfData.nTotalPoints < 1000)
                {
                    return 1000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 1000 && m_SelfData.nTotalPoints < 3000)
                {
                    return 3000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 3000 && m_SelfData.nTotalPoints < 8000)
                {
                    return 8000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 8000 && m_SelfData.nTotalPoints < 15000)
                {
                    return 15000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 15000 && m_SelfData.nTotalPoints < 30000)
                {
                    return 30000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 30000 && m_SelfData.nTotalPoints < 50000)
                {
                    return 50000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 50000 && m_SelfData.nTotalPoints < 75000)
                {
                    return 75000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 75000 && m_SelfData.nTotalPoints < 100000)
                {
                    return 100000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 100000 && m_SelfData.nTotalPoints < 130000)
                {
                    return 130000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 130000 && m_SelfData.nTotalPoints < 250000)
                {
                    return 250000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 250000 && m_SelfData.nTotalPoints < 400000)
                {
                    return 400000 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 400000)
                {
                    return 0;
                }
                else
                {
                    return 0;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                if (m_SelfData.nTotalPoints < 1)
                {
                    return 1 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 1 && m_SelfData.nTotalPoints < 25)
                {
                    return 25 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 25 && m_SelfData.nTotalPoints < 84)
                {
                    return 84 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 84 && m_SelfData.nTotalPoints < 417)
                {
                    return 417 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 417 && m_SelfData.nTotalPoints < 834)
                {
                    return 834 - m_SelfData.nTotalPoints;
                }
                else if (m_SelfData.nTotalPoints >= 834)
                {
                    return 0;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Step function over draws made so far. Fewer than 1 gives 1, 1 to 3 gives 4, and 4 or
        /// more gives 0.
        /// </summary>
        public int GetDrawCardNeedTimes(int nDrawCardTimes)
        {
            if (nDrawCardTimes < 1)
            {
                return 1;
            }
            else if (nDrawCardTimes >= 1 && nDrawCardTimes < 4)
            {
                return 4;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only arguments 1 and 4, the two non-zero results of GetDrawCardNeedTimes, map to 140.
        /// Any other value gives 0.
        /// </summary>
        public int GetDrawCardRank(int nDrawGetTime)
        {
            switch (nDrawGetTime)
            {
                case 1:
                case 4:
                    return 140;
            }
            return 0;
        }

        /// <summary>
        /// Estimates current server time as the last received server ticks plus local elapsed
        /// seconds times 10,000,000, since a .NET tick is 100 ns. For example, 2.5 s after
        /// LoadSelfData it returns m_lServerTime + 25,000,000. Before any LoadSelfData both anchors
        /// are 0, so the result is roughly the real time since startup, expressed in ticks.
        /// </summary>
        public System.Int64 GetServerTimeTicks()
        {
            return GData.PlayerParams.m_lServerTime + (long)((Time.realtimeSinceStartup - GData.PlayerParams.m_fLastServerTimeUpdate) * 10000000.0f);
        }

        /// <summary>
        /// Debounce for buttons. While the current time has not passed the stored deadline it
        /// returns false and leaves the deadline alone. Otherwise it sets a new deadline sec
        /// seconds ahead and returns true. With sec = 1, a second call within 10,000,000 ticks,
        /// which is one second, is rejected.
        /// </summary>
        public bool CanClickBtn(int sec = 1)
        {
            if (m_ClickBtnTick >= System.DateTime.Now.Ticks)
            {
                return false;
            }
            m_ClickBtnTick = System.DateTime.Now.Ticks + sec * 10000000L;
            return true;
        }

        public bool CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG Flag)
        {
            // True when any bit of the given flag is set in m_SelfData.lFlag. For a multi-bit
            // flag, a single matching bit is enough.
            return (m_SelfData.lFlag & (System.Int64)Flag) != 0;
        }

        public bool CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG Flag)
        {
            // Same bit test as CheckNewHandFlag, applied to m_lSystemSwitch instead of
            // m_SelfData.lFlag.
            return (m_lSystemSwitch & (System.Int64)Flag) != 0;
        }

        //取得英雄上限增加量，來自商店
        public int GetHeroPlusLimit()
        {
            int nPlus = 0;
            int nDiamondOrderPlus = 0;
            // Because m_ShopDatas is keyed by uShopID, Find returns the single entry with ID 201
            // or null. Each nNum adds 5. For example, nNum 2 on 201 plus 1 on 202 gives 10 + 5 =
            // 15.
            nPlus += m_ShopDatas.Values.ToList().Find(x => x.uShopID == 201) != null ? (m_ShopDatas.Values.ToList().Find(x => x.uShopID == 201).nNum * 5) : 0;
            // Each Find call here and on the line above copies the values into a new list, and the
            // lookup runs twice per ID.
            nDiamondOrderPlus += m_ShopDatas.Values.ToList().Find(x => x.uShopID == 202) != null ? (m_ShopDatas.Values.ToList().Find(x => x.uShopID == 202).nNum * 5) : 0;
            return nPlus + nDiamondOrderPlus;
        }

        //取得道具上限增加量，來自商店
        public int GetItemPlusLimit()
        {
            int nPlus = 0;
            int nDiamondOrderPlus = 0;
            // Same pattern with shop IDs 211 and 212. For example, nNum 3 on 211 alone gives 15.
            nPlus += m_ShopDatas.Values.ToList().Find(x => x.uShopID == 211) != null ? (m_ShopDatas.Values.ToList().Find(x => x.uShopID == 211).nNum * 5) : 0;
            nDiamondOrderPlus += m_ShopDatas.Values.ToList().Find(x => x.uShopID == 212) != null ? (m_ShopDatas.Values.ToList().Find(x => x.uShopID == 212).nNum * 5) : 0;
            return nPlus + nDiamondOrderPlus;
        }

        //取得道具持有量上限(ex:30+10(中國))
        public int GetItemLimit()
        {
            // The base of 30 applies in every country. The PACKSLOT tech bonus is a float, and the
            // int cast drops its fraction.
            int nLimit = 30 + (int)GetTechAdd((byte)TELRELIN.GameData._WORKSHOPDATA_.TechType.PACKSLOT);
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                // Adds the same 5 per nNum that GetItemPlusLimit reports, computed here with a
                // loop instead.
                if(sop.uShopID == 211 || sop.uShopID == 212)
                    nLimit += 5 * sop.nNum;
            }
            // Each country adds a bonus by VIP level. For example, CH with tech 10, shop 211 nNum
            // 2 and VIP 5 gives 30 + 10 + 10 + 30 = 80. TW/TWT without the VIP switch fall through
            // to the final return and get no bonus.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                switch (this.GetVIPLevel())
                {
                    case 3:
                        return nLimit + 10;
                    case 4:
                        return nLimit + 20;
                    case 5:
                        return nLimit + 30;
                    case 6:
                        return nLimit + 40;
                    case 7:
                        return nLimit + 45;
                    case 8:
                        return nLimit + 50;
                    case 9:
                        return nLimit + 55;
                    case 10:
                        return nLimit + 60;
                    case 11:
                        return nLimit + 65;
                    case 12:
                        return nLimit + 70;
                    case 13:
                        return nLimit + 80;
                    default:
                        return nLimit;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    switch (this.GetVIPLevel())
                    {
                        case 3:
                            return nLimit + 10;
                        case 4:
                            return nLimit + 20;
                        case 5:
                            return nLimit + 30;
                        case 6:
                            return nLimit + 40;
                        default:
                            return nLimit;
                    }
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                switch (this.GetVIPLevel())
                {
                    case 3:
                        return nLimit + 10;
                    case 4:
                        return nLimit + 20;
                    case 5:
                        return nLimit + 30;
                    case 6:
                        return nLimit + 40;
                    default:
                        return nLimit;
                }
            }

            return nLimit;
        }

        /// <summary>
        /// The total tech points granted at the player's current level, read from the g_TechPoint
        /// table. ShowHintForMainWndBtn subtracts GetUsedTechPoint from it.
        /// </summary>
        public uint GetTechPoint()
        {
            return (uint)TELRELIN.GameData._EXPDATA_.g_TechPoint.GetExp(m_SelfData.nLevel);
        }

        /// <summary>
        /// Sums uNeedTechPoint over researched tech IDs whose workshop entry has ShopType RESEARCH.
        /// IDs that are missing from the table, and other shop types, add nothing.
        /// </summary>
        public uint GetUsedTechPoint()
        {
            uint uTotal = 0;
            uint[] ids = m_TechDatas.Keys.ToArray();
            for (int i = 0; i < ids.Length; ++i)
            {
                _WORKSHOPDATA_ data = _WORKSHOPDATA_.GetData(ids[i]);
                if (data != null && data.ShopType == _WORKSHOPDATA_.SHOP_TYPE.RESEARCH)
                {
                    uTotal += data.uNeedTechPoint;
                }
            }
            return uTotal;
        }

        /// <summary>
        /// Returns 0 when the guild tech ID has no entry in m_GTechDatas.
        /// </summary>
        public int GetInvestedTechItem(uint uTechID)
        {
            int nCount = 0;   
            if (m_GTechDatas.ContainsKey(uTechID))
            {
                nCount = m_GTechDatas[uTechID].nInvestItemCount;
            }
            return nCount;
        }

        public uint GetItemNum(UInt32 ItemID)
        {
            // Gathers every stack whose template uXID matches and adds their uNum values. Two
            // stacks of 5 and 3 give 8. With no stacks the result is 0.
            DB_ITEM_DATA[] list = GData.PlayerParams.m_ItemDatas.Values.ToList().FindAll(r => r.uXID == ItemID).ToArray();
            uint num = 0;
            foreach (var item in list)
            {
                if (item != null)
                {
                    num += item.uNum;
                }
            }
            return num;
        }

        public DB_ITEM_DATA FindItem(uint uItemID)
        {
            // Returns the first stack with this template ID in ascending lUniqID order, or null
            // when none is held.
            return m_ItemDatas.Values.ToList().Find(r => r.uXID == uItemID);
        }

        public DB_HERO_DATA FindHero(uint uHeroID)
        {
            // As FindItem, but for heroes: the lowest lUniqID with a matching uXID wins, or null.
            return m_HeroDatas.Values.ToList().Find(r => r.uXID == uHeroID);
        }

        //取得英雄持有量上限(ex:30+10(中國))
        public int GetHeroLimit()
        {
            // The base is 48 in CH/CHT/CHL and JP/JPT and 30 everywhere else. The HEROSLOT tech
            // bonus is added after truncation to int.
            int nLimit = 0;
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                nLimit = 48 + (int)GetTechAdd((byte)TELRELIN.GameData._WORKSHOPDATA_.TechType.HEROSLOT);  //英雄上限
            }
            else
            {
                nLimit = 30 + (int)GetTechAdd((byte)TELRELIN.GameData._WORKSHOPDATA_.TechType.HEROSLOT);  //英雄上限
            }
 
            // Shop IDs 201 and 202 add 5 per nNum, matching GetHeroPlusLimit.
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                if(sop.uShopID == 201 || sop.uShopID == 202)
                    nLimit += 5 * sop.nNum;
            }
            // VIP bonuses follow by country. TW/TWT VIP 6 adds 40 here, while VIP 5 adds 20. JP is
            // the only branch that rewards VIP 2, with 5. For example, JP with tech 0, no shop
            // entries and VIP 3 gives 48 + 10 = 58.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                switch (this.GetVIPLevel())
                {
                    case 4:
                        return nLimit + 10;
                    case 5:
                        return nLimit + 20;
                    case 6:
                        return nLimit + 30;
                    case 7:
                        return nLimit + 40;
                    case 8:
                        return nLimit + 50;
                    case 9:
                        return nLimit + 60;
                    case 10:
                        return nLimit + 70;
                    case 11:
                        return nLimit + 80;
                    case 12:
                        return nLimit + 90;
                    case 13:
                        return nLimit + 120;
                    default:
                        return nLimit;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    switch (this.GetVIPLevel())
                    {
                        case 4:
                            return nLimit + 10;
                        case 5:
                            return nLimit + 20;
                        case 6:
                            return nLimit + 40;
                        default:
                            return nLimit;
                    }
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                switch (this.GetVIPLevel())
                {
                    case 2:
                        return nLimit + 5;
                    case 3:
                        return nLimit + 10;
                    case 4:
                        return nLimit + 20;
                    case 5:
                        return nLimit + 30;
                    case 6:
                        return nLimit + 40;
                    default:
                        return nLimit;
                }
            }

            return nLimit;
        }

        //取得商店可增加道具取得上限的數量
        public int GetShopItemAddHeroLimit()
        {
            // Returns the raw nNum of shop entry 201, not multiplied by 5, or 0 when there is no
            // such entry. The three methods below do the same for IDs 202, 211 and 212.
            DB_SHOP_DATA sopTmp = null;
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                if (sop.uShopID == 201)
                {
                    sopTmp = sop;
                    break;
                }
            }
            if (sopTmp == null)
                return 0;

            return sopTmp.nNum;
        }
        //取得商店可增加英雄取得上限的數量
        public int GetItemAddHeroLimit()
        {
            DB_SHOP_DATA sopTmp = null;
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                if (sop.uShopID == 202)
                {
                    sopTmp = sop;
                    break;
                }
            }
            if (sopTmp == null)
                return 0;

            return sopTmp.nNum;
        }
        //取得商店可增加道具上限的數量
        public int GetShopItemAddItemLimit()
        {
            DB_SHOP_DATA sopTmp = null;
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                if (sop.uShopID == 211)
                {
                    sopTmp = sop;
                    break;
                }
            }
            if (sopTmp == null)
                return 0;

            return sopTmp.nNum;
        }
        //取得商店可增加道具上限的數量
        public int GetItemAddItemLimit()
        {
            DB_SHOP_DATA sopTmp = null;
            foreach (DB_SHOP_DATA sop in m_ShopDatas.Values)
            {
                if (sop.uShopID == 212)
                {
                    sopTmp = sop;
                    break;
                }
            }
            if (sopTmp == null)
                return 0;

            return sopTmp.nNum;
        }

        //取得隊伍中卡牌強化消耗上限
        public int GetCostLimit()
        {
            // The cost limit is the party-cost value for the player's level, plus the tech cost
            // bonus, plus a country and VIP bonus. For example, CH VIP 9 and VIP 10 both add 21,
            // and VIP 11 to 13 all add 24.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                switch (this.GetVIPLevel())
                {
                    case 2:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 1;
                    case 3:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 3;
                    case 4:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 6;
                    case 5:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 9;
                    case 6:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 12;
                    case 7:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 15;
                    case 8:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 18;
                    case 9:
                    case 10:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 21;
                    case 11:
                    case 12:
                    case 13:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 24;
                    default:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd();
                }

            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                // In TW/TWT, VIP bonuses count only while the switch is on. Otherwise execution
                // reaches the fallback without a bonus.
                if (GData.PlayerParams.CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    switch (this.GetVIPLevel())
                    {
                        case 3:
                            return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 9;
                        case 4:
                            return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 15;
                        case 5:
                            return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 24;
                        case 6:
                            return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 36;
                        default:
                            return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd();
                    }
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                switch (this.GetVIPLevel())
                {
                    case 4:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 5;
                    case 5:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 10;
                    case 6:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd() + 15;
                    default:
                        return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd();
                }
            }

                // Shared fallback for other countries and for TW/TWT with the switch off: level
                // table plus tech bonus only.
                return (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel) + GetTechCostMaxAdd();
        }

        /// <summary>
        /// Each tech getter rebuilds TechBonus from every researched ID on each call. Callers in a
        /// loop pay this cost every time.
        /// </summary>
        public int GetTechAPMaxAdd()
        {
            UInt32[] ids = m_TechDatas.Keys.ToArray();
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(ids);
            return (int)bonus.fApMaxAdd;
        }

        /// <summary>
        /// The melting pot cap starts at 100000 in CH/CHT/CHL and JP/JPT and at 20000 otherwise,
        /// plus the tech melting-pot bonus.
        /// </summary>
        public uint GetMaxMelitingPotExp()
        {
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                return 100000 + GData.PlayerParams.GetTechMeltingPotMaxAdd();
            }
			else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
			{
				return 20000 + GData.PlayerParams.GetTechMeltingPotMaxAdd();
			}
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                return 100000 + GData.PlayerParams.GetTechMeltingPotMaxAdd();
            }

            return 20000 + GData.PlayerParams.GetTechMeltingPotMaxAdd();
        }

        public UInt32 GetTechMeltingPotMaxAdd()
        {
            UInt32[] ids = m_TechDatas.Keys.ToArray();
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(ids);
            // The float bonus is truncated by the cast. For example, 1500.9 becomes 1500.
            return (UInt32)bonus.fMeltingPotMaxAdd;
        }

        public UInt32 GetTechAdventureSlotAdd()
        {
            UInt32[] ids = m_TechDatas.Keys.ToArray();
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(ids);
            return (UInt32)bonus.fAdventureSlotAdd;
        }

        public UInt32 GetTechFriendLimitAdd()
        {
            UInt32[] ids = m_TechDatas.Keys.ToArray();
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(ids);
            return (UInt32)bonus.fFriendLimitAdd;
        }

        public int GetTechCostMaxAdd()
        {
            UInt32[] ids = m_TechDatas.Keys.ToArray();
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(ids);
            // Uses Utility.ToInt, unlike the plain casts in the neighbouring getters.
            return Utility.ToInt(bonus.fCostLimitAdd);
        }

        /// <summary>
        /// Convenience overload that evaluates against every tech the player has researched.
        /// </summary>
        public float GetTechAdd(byte cType)
        {
            return GetTechAdd(cType, m_TechDatas.Keys.ToArray());
        }

        /// <summary>
        /// Builds the combined bonus for the given tech IDs and returns the one field that matches
        /// cType. A type not listed returns 0, so adding a TechType also needs a case here.
        /// </summary>
        public float GetTechAdd(byte cType, UInt32[] uTechIDs)
        {
            TechBonus bonus = _WORKSHOPDATA_.GetTechBonus(uTechIDs);
            switch (cType)
            {
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.HPPERCT:
                    return bonus.fHeroHpScale;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.ATKPERCT:
                    return bonus.fHeroAtkScale;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.DEFPERCT:
                    return bonus.fHeroDefScale;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.APMAXSLOT:
                    return bonus.fApMaxAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.WINEXPSLOT:
                    return bonus.fXPRewardScale;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.MELTINGPOTSLOT:
                    return bonus.fMeltingPotMaxAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.ADVANTURESLOT:
                    return bonus.fAdventureSlotAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.FRIENDLIMITSLOT:
                    return bonus.fFriendLimitAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.MELTINGPOTEXPSLOT:
                    return bonus.fMeltingPotChangeExpAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.DROPRATE:
                    return bonus.fMainStoryBattleDropItemProbAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.HEROSLOT:
                    return bonus.fHeroSlotAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.PACKSLOT:
                    return bonus.fPackSlotAdd;
                case (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.COST:
                    return bonus.fCostLimitAdd;
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// Copies a full server snapshot into the existing m_SelfData field by field. It also
        /// records the server time anchor, m_lServerTime together with the current
        /// realtimeSinceStartup, so GetServerTimeTicks starts counting from this moment.
        /// </summary>
        public void LoadSelfData(M2C_SelfData data)
        {
            m_SelfData.login_id = data.login_id;
            m_SelfData.nPoints = data.nPoints;
            m_SelfData.nFreePoints = data.nFreePoints;
            m_SelfData.nPointsSpend = data.nPointsSpend;
            m_SelfData.nFreePointsSpend = data.nFreePointsSpend;
            m_SelfData.nTotalPoints = data.nTotalPoints;
            m_SelfData.nTotalFreePoints = data.nTotalFreePoints;
            m_SelfData.nMoney = data.nMoney;
            m_SelfData.nLink = data.nLink;
            m_SelfData.nAchievement = data.nAchievement;
            m_SelfData.nLevel = data.nLevel;
            m_SelfData.nLevel = data.nLevel;
            m_SelfData.lExp = data.lExp;
            m_SelfData.pName = data.pName;
            m_SelfData.cSex = data.cSex;
            m_SelfData.lFlag = data.lFlag;
            m_SelfData.pMessage = data.pMessage;
            m_SelfData.nMeltingPotExp = data.nMeltingPotExp;
            m_SelfData.cDailyGiftCount = data.cDailyGiftCount;
            m_SelfData.lDailyGiftTime = data.lDailyGiftTime;
            m_SelfData.lLastAPTime = data.lLastAPTime;
            m_SelfData.lBirthdayTicks = data.lBirthdayTicks;
            m_SelfData.nLinkBox = data.nLinkBox;
            // These two assignments must stay together. Setting only one would shift every
            // computed server time by the gap between them.
            m_lServerTime = data.lServerTimeTicks;
            m_fLastServerTimeUpdate = Time.realtimeSinceStartup;
            m_SelfData.pAccount = data.pAccount;
            m_SelfData.cWeeklyGiftCount = data.cWeeklyGiftCount;
            m_SelfData.nAccPoints = data.nAccPoints;
            m_SelfData.nShoppingPoints = data.nShoppingPoints;
            m_SelfData.nLastVIPPoints = data.nLastVIPPoints;
            m_SelfData.nCurrentVIPPoints = data.nCurrentVIPPoints;
            m_SelfData.nCharms = data.nCharms;
            m_SelfData.nReviewTimes = data.nReviewTimes;
        }

        /// <summary>
        /// Refreshes only the six point counters. Because nTotalPoints changes here, GetVIPLevel
        /// and every VIP-based limit can change after this call.
        /// </summary>
        public void SetPointsData(M2C_PointsData aPointsData)
        {
            m_SelfData.nPoints = aPointsData.nPoints;
            m_SelfData.nFreePoints = aPointsData.nFreePoints;
            m_SelfData.nPointsSpend = aPointsData.nPointsSpend;
            m_SelfData.nFreePointsSpend = aPointsData.nFreePointsSpend;
            m_SelfData.nTotalPoints = aPointsData.nTotalPoints;
            m_SelfData.nTotalFreePoints = aPointsData.nTotalFreePoints;
        }

        /// <summary>
        /// Refreshes level, currency and resource fields from a resource update. The protocol names
        /// nShoppingPoint and nCharm map onto the plural names in m_SelfData.
        /// </summary>
        public void SetAccResData(M2C_AccResData aAccResData)
        {
            m_SelfData.nLevel = aAccResData.nLevel;
            m_SelfData.nMoney = aAccResData.nMoney;
            m_SelfData.nAchievement = aAccResData.nAchievement;
            m_SelfData.nLink = aAccResData.nLink;
            m_SelfData.nLinkBox = aAccResData.nLinkBox;
            m_SelfData.nMeltingPotExp = aAccResData.nMeltingPotExp;
            m_SelfData.lLastAPTime = aAccResData.lLastAPTime;
            m_SelfData.nShoppingPoints = aAccResData.nShoppingPoint;
            m_SelfData.lExp = aAccResData.lExp;
            m_SelfData.nCharms = aAccResData.nCharm;

        }

        /// <summary>
        /// 设置账户资源数据，并返回是否升级了
        /// </summary>
        public bool SetAccResDataAndReturnIsLvUp(M2C_AccResData aAccResData)
        {
            // Records the level first, because SetAccResData overwrites it. The result is true
            // only when the new level is strictly higher. An equal or lower level gives false.
            int before = m_SelfData.nLevel;
            SetAccResData(aAccResData);
            return (m_SelfData.nLevel - before > 0);
        }

        public int GetPoints()
        {
            // Spendable points are the paid and free balances added together.
            return m_SelfData.nPoints + m_SelfData.nFreePoints;
        }

        public int GetVIPPonint()
        {
            return (int)m_SelfData.nCurrentVIPPoints;
        }

        /// <summary>
        /// Direct lookup by unique ID. It returns null instead of throwing when the hero is not
        /// held.
        /// </summary>
        public DB_HERO_DATA GetHeroDataBylUniqID(long lUniqID)
        {
            if (m_HeroDatas.ContainsKey(lUniqID))
            {
                return m_HeroDatas[lUniqID];
            }
            return null;            
        }

        public DB_ITEM_DATA GetItemDataBylUniqID(long lUniqID)
        {
            if (m_ItemDatas.ContainsKey(lUniqID))
            {
                return m_ItemDatas[lUniqID];
            }
            return null;
        }

        /// <summary>
        /// A null array leaves the current heroes untouched. Otherwise the dictionary is rebuilt
        /// and null entries are skipped. SortedList.Add throws if two entries share an lUniqID.
        /// </summary>
        public void LoadHeroData(DB_HERO_DATA[] allHeroDBData)
        {
            if (allHeroDBData == null)
            {
                return;
            }
            m_HeroDatas.Clear();
            foreach (DB_HERO_DATA heroDB in allHeroDBData)
            {
                if (heroDB != null)
                {
                    m_HeroDatas.Add(heroDB.lUniqID, heroDB);
                }
            }
            // Refreshes the hero badge to −1 when the roster is at or over its limit, and to 0
            // otherwise. Every hero load or change repeats this step.
            CountObj.ShowCountObj(CountObj.CountType.HERO, GData.PlayerParams.IsHeroFull() ? -1 : 0);
        }

        public byte GetAdvantureLimit()
        {
            // One adventure slot by default, plus the ADVANTURESLOT tech bonus. Convert.ToInt32
            // rounds that bonus to the nearest integer, with ties to even, so 1.5 gives 2 and 2.5
            // gives 2.
            return (byte)(1 + Convert.ToInt32(GetTechAdd((byte)TELRELIN.GameData._WORKSHOPDATA_.TechType.ADVANTURESLOT)));
        }

        /// <summary>
        /// Counts adventures whose absolute lFinishTime has been reached or passed, according to
        /// the estimated server clock.
        /// </summary>
        public int GetAdvantureFinishCount()
        {
            int count = 0;
            foreach (DB_ADVANTURE_DATA data in m_AdvantureDatas.Values)
            {
                long lTime = data.lFinishTime - GData.PlayerParams.GetServerTimeTicks();
                if (lTime <= 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the first hero, in lUniqID order, whose IsMainHero is true, or null if none is.
        /// </summary>
        public DB_HERO_DATA GetMainHero()
        {
            foreach (DB_HERO_DATA heroData in m_HeroDatas.Values)
            {
                if (heroData.IsMainHero())
                {
                    return heroData;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies a partial hero update. A record with lDeleteTime 0 is inserted or replaced. A
        /// record with any other lDeleteTime is removed when present. Null records are skipped.
        /// </summary>
        public void UpdateHeroData(DB_HERO_DATA[] HeroData)
        {
            for (int i = 0; i < HeroData.Length; ++i)
            {
                DB_HERO_DATA tempHeroData = HeroData[i];
                if (tempHeroData != null)
                {
                    if (tempHeroData.lDeleteTime == 0)
                    {
                        if (m_HeroDatas.ContainsKey(tempHeroData.lUniqID))
                        {
                            m_HeroDatas[tempHeroData.lUniqID] = tempHeroData;
                        }
                        else
                        {
                            m_HeroDatas.Add(tempHeroData.lUniqID, tempHeroData);
                        }
                    }
                    else
                    {
                        if (m_HeroDatas.ContainsKey(tempHeroData.lUniqID))
                        {
                            m_HeroDatas.Remove(tempHeroData.lUniqID);
                        }
                    }
                }
            }
            CountObj.ShowCountObj(CountObj.CountType.HERO, GData.PlayerParams.IsHeroFull() ? -1 : 0);
        }

        /// <summary>
        /// Removes each given unique ID. IDs not held are ignored. The hero badge is refreshed once
        /// at the end.
        /// </summary>
        public void DeleteHeroData(long[] HerolUniqIDs)
        {
            for (int i = 0; i < HerolUniqIDs.Length; ++i)
            {
                if (m_HeroDatas.ContainsKey(HerolUniqIDs[i]))
                {
                    m_HeroDatas.Remove(HerolUniqIDs[i]);
                }
            }
            CountObj.ShowCountObj(CountObj.CountType.HERO, GData.PlayerParams.IsHeroFull() ? -1 : 0);
        }

        /// <summary>
        /// A null array keeps the existing list. Otherwise the list is replaced with every element
        /// in order, including any null elements.
        /// </summary>
        public void LoadAnnounce(DB_Announces_DATA[] announces)
        {
            if (announces == null)
            {
                return;
            }
            m_Announces.Clear();
            foreach (var an in announces)
            {
                m_Announces.Add(an);
            }
        }

        /// <summary>
        /// Clears all shop records, then upserts each element through UpdateShop, so nulls are
        /// skipped.
        /// </summary>
        public void LoadShopData(DB_SHOP_DATA[] ShopDatas)
        {
            m_ShopDatas.Clear();
            for (int i = 0; i < ShopDatas.Length; ++i)
            {
                UpdateShop(ShopDatas[i]);
            }
        }

        /// <summary>
        /// Upserts one record by uShopID. Shop entries 201 and 202 raise the hero limit, so the
        /// hero badge is refreshed after every call, including once per element during
        /// LoadShopData.
        /// </summary>
        public void UpdateShop(DB_SHOP_DATA aDBShop)
        {
            if( aDBShop == null){
                return;
            }
			if (m_ShopDatas.ContainsKey(aDBShop.uShopID))
            {
                m_ShopDatas[aDBShop.uShopID] = aDBShop;
            }
            else
            {
                m_ShopDatas.Add(aDBShop.uShopID, aDBShop);
            }
            CountObj.ShowCountObj(CountObj.CountType.HERO, GData.PlayerParams.IsHeroFull() ? -1 : 0);
        }

        /// <summary>
        /// Clears the achievement records, then upserts each element by XID, skipping nulls.
        /// </summary>
        public void LoadAchievementData(DB_ACHIEVEMENT_DATA[] AchievementDatas)
        {
            m_AchievementData.Clear();
            for (int i = 0; i < AchievementDatas.Length; ++i)
            {
                UpdateAchievement(AchievementDatas[i]);
            }
        }

        public void UpdateAchievement(DB_ACHIEVEMENT_DATA aDBAchievement)
        {
            if (aDBAchievement == null)
            {
                return;
            }
            if (m_AchievementData.ContainsKey(aDBAchievement.XID))
            {
                m_AchievementData[aDBAchievement.XID] = aDBAchievement;
            }
            else
            {
                m_AchievementData.Add(aDBAchievement.XID, aDBAchievement);
            }
        }

        /// <summary>
        /// Clears the adventures and re-adds each one through UpdateAdvanture, which converts its
        /// finish time and refreshes the adventure badge.
        /// </summary>
        public void LoadAdvantureData(DB_ADVANTURE_DATA[] AdvantureDatas)
        {
            m_AdvantureDatas.Clear();
            for (int i = 0; i < AdvantureDatas.Length; ++i)
            {
                UpdateAdvanture(AdvantureDatas[i]);
            }      
        }

        /// <summary>
        /// The incoming lFinishTime is treated as remaining ticks and turned into an absolute
        /// server time by adding the current GetServerTimeTicks. The record object itself is
        /// modified, so each call on the same object adds the offset again. LoadSelfData must have
        /// set the time anchor first.
        /// </summary>
        public void UpdateAdvanture(DB_ADVANTURE_DATA aDBAdvanture)
        {
            if (aDBAdvanture == null)
            {
                return;
            }
            aDBAdvanture.lFinishTime += GData.PlayerParams.GetServerTimeTicks();
            if (m_AdvantureDatas.ContainsKey(aDBAdvanture.cAdvantureIndex))
            {
                m_AdvantureDatas[aDBAdvanture.cAdvantureIndex] = aDBAdvanture;
            }
            else
            {
                m_AdvantureDatas.Add(aDBAdvanture.cAdvantureIndex, aDBAdvanture);
            }
            // Sets the adventure badge to the number of adventures that have already finished.
            CountObj.ShowCountObj(CountObj.CountType.MAINWND_ADVENTURE, GData.PlayerParams.GetAdvantureFinishCount());
        }

        /// <summary>
        /// A null array leaves the parties unchanged. Otherwise three empty parties are created
        /// with cNum 0, 1 and 2, owned by m_SelfData.login_id, so login_id should already be
        /// loaded. Server records then overwrite the slots that match their cNum.
        /// </summary>
        public void LoadParty(DB_PARTY[] DBPartys)
        {
            if (DBPartys == null)
            {
                return;
            }
            m_Party.Clear();
            for (int i = 0; i < 3; i++)
            {
                DB_PARTY dbParty = new DB_PARTY();
                dbParty.lAID = m_SelfData.login_id;
                dbParty.cNum = (byte)i;
                m_Party.Add(dbParty);
            }
            for (int i = 0; i < DBPartys.Length; i++)
            {
                UpdateParty(DBPartys[i]);
            }
        }

        /// <summary>
        /// Replaces the slot at index cNum. A null record, or a cNum at or beyond the slot count,
        /// for example 3 when there are three slots, is ignored, so UpdateParty never grows the
        /// list.
        /// </summary>
        public void UpdateParty(DB_PARTY aDBParty)
        {
            if (aDBParty == null)
            {
                return;
            }
            if (aDBParty.cNum >= m_Party.Count)
            {
                return;
            }
            m_Party[(int)aDBParty.cNum] = aDBParty;
        }

        /// <summary>
        /// A null argument is ignored. Otherwise each field is copied into the existing
        /// m_GuildInfo.
        /// </summary>
        public void UpdateGuildInfo(GuildInfo aGuildInfo)
        {
            if (aGuildInfo == null)
            {
                return;
            }
            m_GuildInfo.lGid = aGuildInfo.lGid;
            m_GuildInfo.pName = aGuildInfo.pName;
            m_GuildInfo.lLeader = aGuildInfo.lLeader;
            m_GuildInfo.pLeaderName = aGuildInfo.pLeaderName;
            m_GuildInfo.cLevel = aGuildInfo.cLevel;
            m_GuildInfo.flag = aGuildInfo.flag;
            m_GuildInfo.nNum = aGuildInfo.nNum;
            m_GuildInfo.nMaxNum = aGuildInfo.nMaxNum;
            m_GuildInfo.bMember = aGuildInfo.bMember;
            m_GuildInfo.bAsker = aGuildInfo.bAsker;
            m_GuildInfo.bGuild = aGuildInfo.bGuild;
            m_GuildInfo.bLeader = aGuildInfo.bLeader;
            m_GuildInfo.bReserveLeader = aGuildInfo.bReserveLeader;
        }

        public void UpdateGuildMyInfo(MemberObj aMemberObj)
        {
            if (aMemberObj == null)
            {
                return;
            }
            m_GuildMyInfo.lAid = aMemberObj.lAid;
            m_GuildMyInfo.lGid = aMemberObj.lGid;
            m_GuildMyInfo.pName = aMemberObj.pName;
            m_GuildMyInfo.cType = aMemberObj.cType;
            m_GuildMyInfo.lJoinTime = aMemberObj.lJoinTime;
            m_GuildMyInfo.lLoginTime = aMemberObj.lLoginTime;
            m_GuildMyInfo.nLevel = aMemberObj.nLevel;
            m_GuildMyInfo.mainHeroDBData = aMemberObj.mainHeroDBData;
            m_GuildMyInfo.cMoneyTreeCount = aMemberObj.cMoneyTreeCount;
        }

        /// <summary>
        /// Counts background events whose cState equals 1. GetQuestCompleteCount adds this count to
        /// its own total.
        /// </summary>
        public int GetCompleteBKEventCount()
        {
            int iCo = GData.PlayerParams.m_BKEvents.Values.ToList().FindAll(r => r.cState == 1).Count;
            return iCo;
        }

        /// <summary>
        /// Returns null for slot numbers the list does not hold, for example any value of 3 or more
        /// after LoadParty.
        /// </summary>
        public DB_PARTY GetPartyByNum(byte cPartyNum)
        {
            if (cPartyNum >= m_Party.Count)
            {
                return null;
            }
            return m_Party[cPartyNum];
        }

        /// <summary>
        /// Returns the held heroes whose lUniqID matches any of the six slot IDs. The result
        /// follows lUniqID order, not slot order. An ID that names no held hero simply adds
        /// nothing.
        /// </summary>
        public DB_HERO_DATA[] GetPartyHero(DB_PARTY logParty)
        {
            if (logParty == null)
            {
                return new DB_HERO_DATA[0];
            }

            return m_HeroDatas.Values.ToList().FindAll(r => 
            {
                if (r.lUniqID == logParty.lMain1)
                {
                    return true;
                }
                if (r.lUniqID == logParty.lMain2)
                {
                    return true;
                }
                if (r.lUniqID == logParty.lMain3)
                {
                    return true;
                }
                if (r.lUniqID == logParty.lMain4)
                {
                    return true;
                }
                if (r.lUniqID == logParty.lSub1)
                {
                    return true;
                }
                if (r.lUniqID == logParty.lSub2)
                {
                    return true;
                }
                return false;
            }).ToArray();
        }

        /// <summary>
        /// Adds uCost from the hero template of each of the six slots. A slot whose hero is not
        /// held, or whose template is missing, adds 0. For example, main heroes costing 5, 7 and 3
        /// with empty subs give 15.
        /// </summary>
        public int CalcPartyCost(DB_PARTY party)
        {
            int cost = 0;
            _HERODATA_ heroParam = null;
            DB_HERO_DATA heroDB = null;
            heroDB = GetHeroDataBylUniqID(party.lMain1);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }
            heroDB = GetHeroDataBylUniqID(party.lMain2);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }
            heroDB = GetHeroDataBylUniqID(party.lMain3);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }
            heroDB = GetHeroDataBylUniqID(party.lMain4);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }
            heroDB = GetHeroDataBylUniqID(party.lSub1);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }
            heroDB = GetHeroDataBylUniqID(party.lSub2);
            if (heroDB != null)
            {
                heroParam = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDB.uXID);
                if (heroParam != null)
                {
                    cost += (int)heroParam.uCost;
                }
            }

            return cost;
        }

        /// <summary>
        /// A null array keeps the current events. Otherwise the events are rebuilt and null
        /// elements are skipped through UpdateBKEvent.
        /// </summary>
        public void LoadBKEvent(BKEventClient[] BKEvents)
        {
            if (BKEvents == null)
            {
                return;
            }
            m_BKEvents.Clear();
            for (int i = 0; i < BKEvents.Length; ++i)
            {
                UpdateBKEvent(BKEvents[i]);
            }
        }

        public void UpdateBKEvent(BKEventClient aBKEvent)
        {
            if (aBKEvent == null)
            {
                return;
            }
            if (m_BKEvents.ContainsKey(aBKEvent.uID))
            {
                m_BKEvents[aBKEvent.uID] = aBKEvent;
            }
            else
            {
                m_BKEvents.Add(aBKEvent.uID, aBKEvent);
            }

        }

        /// <summary>
        /// Clears all item stacks, then applies each element through UpdateItem, so stacks with a
        /// non-zero lDeleteTime are not kept.
        /// </summary>
        public void LoadItemData(DB_ITEM_DATA[] Items)
        {
            m_ItemDatas.Clear();
            for (int i = 0; i < Items.Length; ++i)
            {
                UpdateItem(Items[i]);
            }
        }

        /// <summary>
        /// Drops any existing stack with the same lUniqID, then adds the record back only when
        /// lDeleteTime is 0. A single update can therefore either replace a stack or delete it.
        /// </summary>
        public void UpdateItem(DB_ITEM_DATA aItem)
        {
            if (m_ItemDatas.ContainsKey(aItem.lUniqID)){
                m_ItemDatas.Remove(aItem.lUniqID);
            }

            if (aItem.lDeleteTime == 0)
            {
                m_ItemDatas.Add(aItem.lUniqID, aItem);
            }
        }

        /// <summary>
        /// Removes each listed stack. Unknown IDs are ignored. This overload does not refresh any
        /// badge.
        /// </summary>
        public void DeleteItemData(long[] ItemlUniqIDs)
        {
            for (int i = 0; i < ItemlUniqIDs.Length; ++i)
            {
                DeleteItemData(ItemlUniqIDs[i]);
            }
        }

        public void DeleteItemData(long lUniqID)
        {
            if (m_ItemDatas.ContainsKey(lUniqID))
            {
                m_ItemDatas.Remove(lUniqID);
            }
        }

        /// <summary>
        /// Rebuilds the friend table through UpdaFriendData, then sets the social badge to the
        /// number of pending STATUS_ADD entries.
        /// </summary>
        public void LoadFriendData(CLIENT_FRIEND_DATA[] FriendDatas)
        {
            m_FriendDatas.Clear();
            for (int i = 0; i < FriendDatas.Length; ++i)
            {
                UpdaFriendData(FriendDatas[i]);
            }
            CountObj.ShowCountObj(CountObj.CountType.MENU_SOCIAL, GetMenuSocialCount());
        }

        /// <summary>
        /// Keys friends by invite ID. A STATUS_DELETED record removes its entry. A STATUS_ADD_EX
        /// record is ignored. Any other status first drops the player from m_RandomFriendDatas and
        /// then inserts or replaces the entry in m_FriendDatas.
        /// </summary>
        public void UpdaFriendData(CLIENT_FRIEND_DATA aFriendData)
        {
            if (aFriendData == null)
            {
                return;
            }

            long inviteID = SVR_DEFINE.LoginID2InviteID(aFriendData.dbFriendData.lFAid);

            if (aFriendData.dbFriendData.uStatus == (UInt32)SVR_DEFINE.FriendStatus.STATUS_DELETED)
            {
                m_FriendDatas.Remove(inviteID);
                return;
            }
            else if (aFriendData.dbFriendData.uStatus == (UInt32)SVR_DEFINE.FriendStatus.STATUS_ADD_EX)
            {
                return;
            }
            m_RandomFriendDatas.Remove(inviteID);
            if (m_FriendDatas.ContainsKey(inviteID))
            {
                m_FriendDatas[inviteID] = aFriendData;
            }
            else
            {
                m_FriendDatas.Add(inviteID, aFriendData);
            }
        }

        /// <summary>
        /// Clears the event book, then inserts or replaces each non-null record by uXID. A later
        /// duplicate replaces an earlier one.
        /// </summary>
        public void LoadEventBookData(DB_EVENTBOOK_DATA[] EventBookData)
        {
            m_EventBookDatas.Clear();

            for (int i = 0; i < EventBookData.Length; ++i)
            {
                if (EventBookData[i] != null)
                {
                    if (m_EventBookDatas.ContainsKey(EventBookData[i].uXID))
                    {
                        m_EventBookDatas[EventBookData[i].uXID] = EventBookData[i];
                    }
                    else
                    {
                        m_EventBookDatas.Add(EventBookData[i].uXID, EventBookData[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Remove followed by Add acts as an upsert keyed by uXID.
        /// </summary>
        public void UpdateEvent(DB_EVENTBOOK_DATA sendData)
        {
            if (m_EventBookDatas.ContainsKey(sendData.uXID))
            {
                m_EventBookDatas.Remove(sendData.uXID);
            }

            m_EventBookDatas.Add(sendData.uXID, sendData);
        }

        public DB_EVENTBOOK_DATA GetEventBookDataByID(uint uID)
        {
            if (m_EventBookDatas.ContainsKey(uID))
            {
                return m_EventBookDatas[uID];
            }

            return null;
        }

		/// <summary>
		/// Copies only the daily gift count and its timestamp.
		/// </summary>
		public void UpdateDailyGift(M2C_GetDailyGift sendData)
        {
            m_SelfData.cDailyGiftCount = sendData.cDailyGiftCount;
            m_SelfData.lDailyGiftTime = sendData.lDailyGiftTime;
        }

        /// <summary>
        /// Clears the maps and re-adds each one through UpdateMap, which skips null records and IDs
        /// of zero or below.
        /// </summary>
        public void LoadMapData(DB_MAP_DATA[] MapDatas)
        {
            m_MapDatas.Clear();

            foreach (DB_MAP_DATA mapData in MapDatas)
            {
                UpdateMap(mapData);
            }
        }

        public void UpdateMap(DB_MAP_DATA MapData)
        {
            if (MapData == null )
            {
                return;
            }
            if (MapData.uMapID <= 0)
            {
                return;
            }
            if (m_MapDatas.ContainsKey(MapData.uMapID))
            {
                m_MapDatas[(uint)MapData.uMapID] = MapData;
            }
            else
            {
                m_MapDatas.Add(MapData.uMapID, MapData);
            }
        }


        public bool IsHeroUID(long uHeroUID)
        {
            if (m_HeroDatas.ContainsKey(uHeroUID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the researched tech table, skipping nulls. Tech changes the pack and hero slot
        /// bonuses, so both badges are refreshed afterwards.
        /// </summary>
        public void LoadTechData(DB_TECH_DATA[] TechData)
        {
            m_TechDatas.Clear();
            foreach (DB_TECH_DATA techData in TechData)
            {
                if (techData != null)
                {
                    if (m_TechDatas.ContainsKey(techData.uTechID))
                    {
                        m_TechDatas[techData.uTechID] = techData;
                    }
                    else
                    {
                        m_TechDatas.Add(techData.uTechID, techData);
                    }
                }
            }
            // The item badge is −1 when the bag is full. Otherwise it is −2 when
            // ShowHintForMainWndBtn reports something to act on, and 0 when neither applies.
            CountObj.ShowCountObj(CountObj.CountType.ITEM, GData.PlayerParams.IsItemFull() ? -1 : GData.PlayerParams.ShowHintForMainWndBtn() ? -2 : 0);
            CountObj.ShowCountObj(CountObj.CountType.HERO, GData.PlayerParams.IsHeroFull() ? -1 : 0);
        }

        /// <summary>
        /// Rebuilds the guild tech table keyed by uTechID and skips nulls. It refreshes no badges.
        /// </summary>
        public void LoadGTechData(DB_TECH_GUILD_DATA[] GTechData)
        {
            m_GTechDatas.Clear();
            foreach (DB_TECH_GUILD_DATA gtechData in GTechData)
            {
                if (gtechData != null)
                {
                    if (m_GTechDatas.ContainsKey(gtechData.uTechID))
                    {
                        m_GTechDatas[gtechData.uTechID] = gtechData;
                    }
                    else
                    {
                        m_GTechDatas.Add(gtechData.uTechID, gtechData);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a newly researched tech. ID 0 and IDs already present are ignored, so this never
        /// overwrites an existing record.
        /// </summary>
        public void AddTechResearch(DB_TECH_DATA TechData)
        {
            if (TechData.uTechID <= 0)
            {
                return;
            }
            if (IsTechResearch(TechData.uTechID))
            {
                return;
            }
            m_TechDatas.Add(TechData.uTechID, TechData);
        }

        /// <summary>
        /// Upsert: any existing record under the ID is removed, then the new one is added. ID 0 is
        /// ignored.
        /// </summary>
        public void ReplaceTech(DB_TECH_DATA TechData)
        {
            if (TechData.uTechID <= 0)
            {
                return;
            }
            if (IsTechResearch(TechData.uTechID))
            {
                m_TechDatas.Remove(TechData.uTechID);
            }
            m_TechDatas.Add(TechData.uTechID, TechData);
        }

        /// <summary>
        /// Removes a researched tech when present. ID 0 and unknown IDs change nothing.
        /// </summary>
        public void RemoveTech(UInt32 uTechID)
        {
            if (uTechID <= 0)
            {
                return;
            }
            if (IsTechResearch(uTechID))
            {
                m_TechDatas.Remove(uTechID);
            }
        }

        public DB_TECH_DATA[] GetTotalMoneyTreeTechData()
        {
            // Keeps only researched techs whose workshop entry has type DAILYREWARD. IDs missing
            // from the table are left out.
            List<DB_TECH_DATA> logData = m_TechDatas.Values.ToList().FindAll(p =>
            {
                _WORKSHOPDATA_ param = _GAMEDATA_<UInt32, _WORKSHOPDATA_>.GetData(p.uTechID);
                if (param == null)
                {
                    return false;
                }
                if (param.cType != (int)TELRELIN.GameData._WORKSHOPDATA_.TechType.DAILYREWARD)
                {
                    return false;
                }
                return true;
            });
            return logData.ToArray();
        }

        /// <summary>
        /// Finds the highest researched level of a tech family. IDs are formed as the family base
        /// times 100 plus the level. For example, base 12 with max level 5 spans keys 1201 to 1205.
        /// The method takes the last entry that Range returns, giving 1203 when 1201 and 1203 are
        /// held. It returns 0 when the base is unknown, its max level is 0, or nothing in the span
        /// is held.
        /// </summary>
        public uint GetMaxLevelTechID(uint uTech)
        {
            if (!_WORKSHOPDATA_.MaxTechLv.ContainsKey(uTech))
            {
                return 0;
            }
            uint uMaxLv = _WORKSHOPDATA_.MaxTechLv[uTech];
            if (uMaxLv == 0)
            {
                return 0;
            }
            uint uMinID = uTech * 100 + 1;
            uint uMaxID = uTech * 100 + uMaxLv;
            var range = this.m_TechDatas.Range(uMinID, uMaxID);
            if (range == null || range.Count == 0)
            {
                return 0;
            }
            return range[range.Count - 1].Key;
        }

        /// <summary>
        /// Returns the stored rate of a map, or 0 when the map is unknown. CanLearnWorkShop treats
        /// 0 as the map not being cleared.
        /// </summary>
        public byte GetMapRate(uint uMapID)
        {
            if (m_MapDatas.ContainsKey(uMapID) && m_MapDatas[uMapID] != null)
            {
                return m_MapDatas[uMapID].cRate;
            }
            return 0;
        }

        /// <summary>
        /// Same lookup as GetMapRate, but it returns −1 for an unknown map, so a caller can tell an
        /// unplayed map from a stored rate of 0.
        /// </summary>
        public int GetMapRateForClient(uint uMapID)
        {
            if (m_MapDatas.ContainsKey(uMapID) && m_MapDatas[uMapID] != null)
            {
                return m_MapDatas[uMapID].cRate;
            }
            return -1;
        }

        public bool IsTechResearch(uint uTechID)
        {
            if (m_TechDatas.ContainsKey(uTechID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shifts every hero's GP by nRecover and clamps it to 0–100. The bound checks add uint and
        /// int as long, so they cannot wrap. For example, GP 95 with +10 becomes 100, and GP 3 with
        /// −5 becomes 0.
        /// </summary>
        public void AddHeroGP(int nRecover)
        {
            foreach (DB_HERO_DATA heroData in m_HeroDatas.Values)
            {
                if (nRecover >= 0)
                {
                    if (heroData.uGP + nRecover < 100)
                    {
                        heroData.uGP += (uint)nRecover;
                    }
                    else
                    {
                        heroData.uGP = 100;
                    }
                }
                else
                {
                    if (heroData.uGP + nRecover >= 0)
                    {
                        // For a negative nRecover, the cast wraps to a large uint. In the default
                        // unchecked context, adding it lowers uGP by the absolute amount.
                        heroData.uGP += (uint)nRecover;
                    }
                    else
                    {
                        heroData.uGP = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the list and skips repeated IDs. Each Contains check scans the list, so the
        /// cost grows with the square of the count.
        /// </summary>
        public void LoadLogHeroPicID(uint[] PicIDs)
        {
            m_LogHeroPicID.Clear();
            foreach (uint uId in PicIDs)
            {
                if (!m_LogHeroPicID.Contains(uId))
                {
                    m_LogHeroPicID.Add(uId);
                }
            }
        }

        public void LoadQuestData(DB_QUEST_DATA[] QuestDatas)
        {
            m_QuestData.Clear();
            for (int i = 0; i < QuestDatas.Length; ++i)
            {
                UpdateQuest(QuestDatas[i]);
            }
        }

        /// <summary>
        /// Removes any record under the quest ID and adds it back only when lAccept is above zero.
        /// A record with lAccept 0 or below therefore deletes the quest.
        /// </summary>
        public void UpdateQuest(DB_QUEST_DATA aDBQuest)
        {
            if (aDBQuest == null)
            {
                return;
            }
            if (m_QuestData.ContainsKey(aDBQuest.uQuestID))
            {
                m_QuestData.Remove(aDBQuest.uQuestID);
            }
            if (aDBQuest.lAccept > 0)
            {
                m_QuestData.Add(aDBQuest.uQuestID, aDBQuest);
            }
        }

        /// <summary>
        /// A fixed value of 20. No tech or VIP bonus is applied here.
        /// </summary>
        public int GetFriendLimit()
        {
            return 20;
        }

        /// <summary>
        /// Counts only entries whose status is STATUS_FRIEND, leaving out pending requests.
        /// </summary>
        public int GetFriendNum()
        {
            return m_FriendDatas.Values.Count(r => r.dbFriendData.uStatus == (UInt32)SVR_DEFINE.FriendStatus.STATUS_FRIEND);
        }

        /// <summary>
        /// Rebuilds the hero log keyed by uXID. Nulls are skipped, and a later duplicate replaces
        /// an earlier one.
        /// </summary>
        public void LoadLogHero(DB_LOG_HERO[] t_LogHeros)
        {
            m_LogHeros.Clear();
            foreach (DB_LOG_HERO logData in t_LogHeros)
            {
                if (logData == null)
                {
                    continue;
                }
                if (m_LogHeros.ContainsKey(logData.uXID))
                {
                    m_LogHeros[logData.uXID] = logData;
                }
                else
                {
                    m_LogHeros.Add(logData.uXID, logData);
                }
            }
        }

        /// <summary>
        /// Same rebuild as LoadLogHero, for the equipment log.
        /// </summary>
        public void LoadLogEquip(DB_LOG_EQUIP[] t_LogEquips)
        {
            m_LogEquips.Clear();
            foreach (DB_LOG_EQUIP logData in t_LogEquips)
            {
                if (logData == null)
                {
                    continue;
                }
                if (m_LogEquips.ContainsKey(logData.uXID))
                {
                    m_LogEquips[logData.uXID] = logData;
                }
                else
                {
                    m_LogEquips.Add(logData.uXID, logData);
                }
            }
        }

        public bool IsLogEquip(uint uID)
        {
            if (m_LogEquips.ContainsKey(uID))
            {
                return true;
            }
            return false;
        }

        public bool IsLogHero(uint uID)
        {
            if (m_LogHeros.ContainsKey(uID))
            {
                return true;
            }
            return false;
        }

        public bool IsLogHeroPicID(uint uPicID)
        {
            if (m_LogHeroPicID.Contains(uPicID))
            {
                return true;
            }
            return false;
        }

        public uint GetItemHoldOn()
        {
            return (uint)m_ItemDatas.Count;
        }

        public uint GetHeroHoldOn()
        {
            return (uint)m_HeroDatas.Count;
        }

        /// <summary>
        /// The bag counts as full once the number of stacks reaches the limit. Equality already
        /// counts as full.
        /// </summary>
        public bool IsItemFull()
        {
            return GetItemLimit() <= GetItemHoldOn();
        }

        /// <summary>
        /// True when at least one held stack's template type is card item, equip, material,
        /// unlock-equip or rare. Stacks without a template are skipped.
        /// </summary>
        public bool CanUseItem()
        {
            _ITEMDATA_ itemData = null;
            foreach (DB_ITEM_DATA item in m_ItemDatas.Values)
            {
                itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(item.uXID);
                if (itemData != null)
                {
                    if (itemData.cType == (int)TELRELIN.GameData._ITEMDATA_.ItemType.CARDITEM || itemData.cType == (int)TELRELIN.GameData._ITEMDATA_.ItemType.EQUIP || itemData.cType == (int)TELRELIN.GameData._ITEMDATA_.ItemType.MATERIALITEM || itemData.cType == (int)TELRELIN.GameData._ITEMDATA_.ItemType.UNLOCKEQUIP || itemData.cType == (int)TELRELIN.GameData._ITEMDATA_.ItemType.RARE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The hero roster counts as full once the held count reaches GetHeroLimit, equality
        /// included.
        /// </summary>
        public bool IsHeroFull()
        {
            return GetHeroLimit() <= GetHeroHoldOn();
        }

        /// <summary>
        /// The AP cap is a base of 60 in CH/CHT/CHL and JP/JPT and 20 elsewhere, plus the tech AP
        /// bonus and a VIP bonus. For example, CH VIP 5 with tech 4 gives 60 + 4 + 35 = 99. TW/TWT
        /// without the VIP switch fall through to the final 20 + tech.
        /// </summary>
        public int GetApLimit()
        {
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                switch (this.GetVIPLevel())
                {
                    case 2:
                        return 60 + GetTechAPMaxAdd() + 10;
                    case 3:
                        return 60 + GetTechAPMaxAdd() + 15;
                    case 4:
                        return 60 + GetTechAPMaxAdd() + 20;
                    case 5:
                        return 60 + GetTechAPMaxAdd() + 35;
                    case 6:
                        return 60 + GetTechAPMaxAdd() + 50;
                    case 7:
                        return 60 + GetTechAPMaxAdd() + 55;
                    case 8:
                        return 60 + GetTechAPMaxAdd() + 60;
                    case 9:
                        return 60 + GetTechAPMaxAdd() + 65;
                    case 10:
                        return 60 + GetTechAPMaxAdd() + 70;
                    case 11:
                        return 60 + GetTechAPMaxAdd() + 75;
                    case 12:
                        return 60 + GetTechAPMaxAdd() + 80;
                    case 13:
                        return 60 + GetTechAPMaxAdd() + 90;
                    default:
                        return 60 + GetTechAPMaxAdd();
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    switch (this.GetVIPLevel())
                    {
                        case 2:
                            return 20 + GetTechAPMaxAdd() + 10;
                        case 3:
                            return 20 + GetTechAPMaxAdd() + 15;
                        case 4:
                            return 20 + GetTechAPMaxAdd() + 20;
                        case 5:
                            return 20 + GetTechAPMaxAdd() + 35;
                        case 6:
                            return 20 + GetTechAPMaxAdd() + 50;
                        default:
                            return 20 + GetTechAPMaxAdd();
                    }
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                switch (this.GetVIPLevel())
                {
                    case 2:
                        return 60 + GetTechAPMaxAdd() + 10;
                    case 3:
                        return 60 + GetTechAPMaxAdd() + 15;
                    case 4:
                        return 60 + GetTechAPMaxAdd() + 20;
                    case 5:
                        return 60 + GetTechAPMaxAdd() + 35;
                    case 6:
                        return 60 + GetTechAPMaxAdd() + 50;
                    default:
                        return 60 + GetTechAPMaxAdd();
                }
            }

            return 20 + GetTechAPMaxAdd();
        }

        /// <summary>
        /// 中國版需求要依照刷新的随機英雄數而定
        /// </summary>
        public bool IsHeroFull_CH(uint uAddNum)
        {
            // Uses a fixed cap of 300 in place of GetHeroLimit. For example, holding 298 and
            // adding 3 makes 301 > 300, which is true.
            return 300 < this.GetHeroHoldOn() + uAddNum;
        }

        public bool IsHeroFull(uint uAddNum)
        {
            // Strict comparison. With a limit of 50 and 48 held, adding 2 gives 50, which is not
            // full. Adding 3 gives 51, which is full.
            return this.GetHeroLimit() < this.GetHeroHoldOn() + uAddNum;
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Counts friends with status STATUS_FRIEND whose uFlag does not have the
        /// FRIEND_FLAG_CAN_NOT_PUSH bit set.
        /// </summary>
        public int GetFriendCanPushCount()
        {
            int num = 0;
            foreach (var data in m_FriendDatas)
            {
                if (data.Value.dbFriendData.uStatus == (UInt32)SVR_DEFINE.FriendStatus.STATUS_FRIEND && (data.Value.dbFriendData.uFlag & (uint)SVR_DEFINE.FriendFlag.FRIEND_FLAG_CAN_NOT_PUSH) == 0)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// A workshop entry is learnable when it exists, its prerequisite map, if any, has a
        /// non-zero rate, and its prerequisite tech, if any, is researched. A zero prerequisite
        /// field means there is no requirement.
        /// </summary>
        public bool CanLearnWorkShop(UInt32 id)
        {
            _WORKSHOPDATA_ data = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(id);
            if (data == null)
            {
                return false;
            }
            if (data.uPreMap > 0)
            {
                if (GData.PlayerParams.GetMapRate(data.uPreMap) == 0)
                {
                    return false;
                }
            }
            if (data.uPreWork > 0)
            {
                if (!GData.PlayerParams.IsTechResearch(data.uPreWork))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the accumulated charge records and upserts each element by nQuestID. Null
        /// elements are skipped.
        /// </summary>
        public void LoadAccChargeData(DB_ACC_CHARGE_DATA[] accChargeDatas)
        {
            m_AccChargeDatas.Clear();
            foreach (DB_ACC_CHARGE_DATA data in accChargeDatas)
            {
                UpdateAccChargeData(data);
            }
        }

        public void UpdateAccChargeData(DB_ACC_CHARGE_DATA accChargeData)
        {
            if (accChargeData == null )
            {
                return;
            }
            if (m_AccChargeDatas.ContainsKey(accChargeData.nQuestID))
            {
                m_AccChargeDatas.Remove(accChargeData.nQuestID);
            }
            m_AccChargeDatas.Add(accChargeData.nQuestID, accChargeData);
        }

        /// <summary>
        /// Same rebuild as LoadAccChargeData, for shopping charge records.
        /// </summary>
        public void LoadShoppingChargeData(DB_SHOPPING_CHARGE_DATA[] accShoppingChargeDatas)
        {
            m_ShoppingChargeDatas.Clear();
            foreach (DB_SHOPPING_CHARGE_DATA data in accShoppingChargeDatas)
            {
                UpdateShoppingChargeData(data);
            }
        }

        public void UpdateShoppingChargeData(DB_SHOPPING_CHARGE_DATA accShoppingChargeData)
        {
            if (accShoppingChargeData == null)
            {
                return;
            }
            if (m_ShoppingChargeDatas.ContainsKey(accShoppingChargeData.nQuestID))
            {
                m_ShoppingChargeDatas.Remove(accShoppingChargeData.nQuestID);
            }
            m_ShoppingChargeDatas.Add(accShoppingChargeData.nQuestID, accShoppingChargeData);
        }

        /// <summary>
        /// Counts completed quests whose template type is main, minor, adventure, achieve, master
        /// or trial. Quests without a template are skipped. It then adds the completed background
        /// events from GetCompleteBKEventCount.
        /// </summary>
        public int GetQuestCompleteCount()
        {
            int iCo = 0;
            foreach (var quest in GData.PlayerParams.m_QuestData.Values)
            {
                if (quest != null)
                {
                    if (quest.cStep == (byte)_QUESTDATA_.StepType.COMPLETE)
                    {
                        _QUESTDATA_ dataQuest = _GAMEDATA_<uint, _QUESTDATA_>.GetData(quest.uQuestID);
                        if (dataQuest != null)
                        {
                            if (dataQuest.cType == (byte)_QUESTDATA_.Type.MAIN || dataQuest.cType == (byte)_QUESTDATA_.Type.MINOR || dataQuest.cType == (byte)_QUESTDATA_.Type.ADVENTURE || dataQuest.cType == (byte)_QUESTDATA_.Type.ACHIEVE || dataQuest.cType == (byte)_QUESTDATA_.Type.MASTER || dataQuest.cType == (byte)_QUESTDATA_.Type.TRIAL)
                            {
                                ++iCo;
                            }
                        }
                    }
                }
            }
            iCo += GData.PlayerParams.GetCompleteBKEventCount();
            return iCo;
        }

        /// <summary>
        /// Returns true at the first thing found to act on. In order, it checks a completed quest
        /// of the six counted types, a completed questionnaire quest, a finished adventure at level
        /// 5 or above, unspent tech points at level 3 or above, and any usable item. Otherwise it
        /// returns false.
        /// </summary>
        public bool ShowHintForMainWndBtn()
        {
            foreach (var quest in GData.PlayerParams.m_QuestData.Values)
            {
                if (quest != null)
                {
                    if (quest.cStep == (byte)_QUESTDATA_.StepType.COMPLETE)
                    {
                        _QUESTDATA_ dataQuest = _GAMEDATA_<uint, _QUESTDATA_>.GetData(quest.uQuestID);
                        if (dataQuest != null)
                        {
                            if (dataQuest.cType == (byte)_QUESTDATA_.Type.MAIN || dataQuest.cType == (byte)_QUESTDATA_.Type.MINOR || dataQuest.cType == (byte)_QUESTDATA_.Type.ADVENTURE || dataQuest.cType == (byte)_QUESTDATA_.Type.ACHIEVE || dataQuest.cType == (byte)_QUESTDATA_.Type.MASTER || dataQuest.cType == (byte)_QUESTDATA_.Type.TRIAL)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            //活動問卷任務
            for (uint i = (uint)QUESTION_TYPE.QUESTION_TYPE_1; i <= (uint)QUESTION_TYPE.QUESTION_TYPE_4; i++)
            {
                // Questionnaire quests are stored under the key i + 80011, one for each
                // QUESTION_TYPE value from 1 to 4.
                if (GData.PlayerParams.m_QuestData.ContainsKey(i + 80011u))
                {
                    if (GData.PlayerParams.m_QuestData[i + 80011u].cStep == (byte)_QUESTDATA_.StepType.COMPLETE)
                    {
                        return true;
                    }
                }
            }

            if (GData.PlayerParams.m_SelfData.nLevel >= 5)
            {
				foreach (var advanture in m_AdvantureDatas.Values)
				{
					long lTime = advanture.lFinishTime - GData.PlayerParams.GetServerTimeTicks();
					if (lTime <= 0)
					{
                        return true;
					}
				}
            }
			// Unspent tech points are the level's total from GetTechPoint minus the points used by
			// researched techs.
			if (GData.PlayerParams.m_SelfData.nLevel >= 3 && GData.PlayerParams.GetTechPoint() - GData.PlayerParams.GetUsedTechPoint() > 0)
			{
                return true;
			}
			if (GData.PlayerParams.CanUseItem())
			{
                return true;
			}
            return false;
        }

        /// <summary>
        /// Counts the completed questionnaire quests only, using the same i + 80011 keys as
        /// ShowHintForMainWndBtn.
        /// </summary>
        public int GetActivityQuestCompleteCount()
        {
            int iCo = 0;

            //活動問卷任務
            for (uint i = (uint)QUESTION_TYPE.QUESTION_TYPE_1; i <= (uint)QUESTION_TYPE.QUESTION_TYPE_4; i++)
            {
                if (GData.PlayerParams.m_QuestData.ContainsKey(i + 80011u))
                {
                    if (GData.PlayerParams.m_QuestData[i + 80011u].cStep == (byte)_QUESTDATA_.StepType.COMPLETE)
                    {
						iCo++;
                    }
                }
            }

            return iCo;
        }

        /// <summary>
        /// Counts friend entries still in STATUS_ADD. LoadFriendData shows this number on the
        /// social badge.
        /// </summary>
        public int GetMenuSocialCount()
        {
            int iCo = 0;
            foreach (var logfri in GData.PlayerParams.m_FriendDatas.Values)
            {
                if (logfri.dbFriendData.uStatus == (byte)SVR_DEFINE.FriendStatus.STATUS_ADD)
                {
					iCo++;
                }
            }
            return iCo;

        }

        /// <summary>
        /// Selects an AP interval value and a formula by country. CH/CHT/CHL use 5, and VIP above 5
        /// uses GetAPForVIP. TW/TWT use 3, and VIP above 4 uses the VIP formula only while the
        /// switch is on. Every other country uses 3 with the plain formula.
        /// </summary>
        public int GetAP(long now, int max)
        {
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                int nAPTime = 5;
                if (GetVIPLevel() > 5)
                {
                    return this.m_SelfData.GetAPForVIP(now, max, nAPTime);
                }
                else
                {
                    return this.m_SelfData.GetAP(now, max, nAPTime);
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                int nAPTime = 3;
                if (GetVIPLevel() > 4 && GData.PlayerParams.CheckSystemSwitchFlag(Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_SWITCH_FLAG_VIP))
                {
                    return this.m_SelfData.GetAPForVIP(now, max, nAPTime);
                }
                else
                {
                    return this.m_SelfData.GetAP(now, max, nAPTime);
                }
            }
            else
            {
                int nAPTime = 3;
                return this.m_SelfData.GetAP(now, max, nAPTime);
            }
        }

        /// <summary>
        /// Returns the first special product whose uShopProductID matches, or null when none does.
        /// </summary>
        public DB_SHOP_ITEM_DATA GetSpecialProduct(uint uProductID)
        {
            return m_MySpecialProductData.Find(x => x.uShopProductID == uProductID);
        }
    }
}
