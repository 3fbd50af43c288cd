/*
 * Describes one quest record, read from named columns when built: its open flag, type, texts,
 * prerequisites, three completion condition slots and its rewards. Enums and id constants used to
 * classify quests sit alongside it. Load passes the rows to the base loader and then rebuilds
 * QuestTypeList, a static index from type byte to the ids of open quests. That index is current
 * only after Load has run.
 */
namespace TELRELIN
{
	namespace GameData
	{
		using UnityEngine;
		using System;
		using System.Collections;
		using System.Collections.Generic;
		using TELRELIN.Network.Protocols.GameClient.GameServer;
		using System.Linq;

        /// <summary>
        /// QuestData
        /// </summary>
        public class _QUESTDATA_ : _GAMEDATA_<_QUESTDATA_>
        {
            /// <summary>
            /// QuestType and Type share the values 1, 2, 3 and 9 under different names. ADVENTURE
            /// (13) and MASTER (14) exist only in Type, and the values 4 to 8 and 10 to 12 only in
            /// QuestType. Both are byte-backed, so either casts to and from cType.
            /// </summary>
            public enum QuestType : byte
            {
                MAIN          = 1,
                SUB           = 2,
                CHALLENGE     = 3,
                DIARY_REGULAR = 4,
                DIARY_RANDOM  = 5,
                EVENT         = 6,
                INVITE_REWARD = 7,
                ACTIVITY      = 8,
                ACHIEVEMENT   = 9,
                DAILY_AP = 10, //每日體力任務
                VIP_CHARGE_MONTH = 11,	//VIP儲值月任务
                VIP_CHARGE_DAILY = 12,	//VIP儲值每日任务
            }

            // QuestType as the client names it
            public enum Type : byte
            {
                MAIN = 1, MINOR = 2, TRIAL = 3, ACHIEVE = 9, ADVENTURE = 13, MASTER = 14,
            }

            // DB_QUEST_DATA.cStep
            public enum StepType : byte
            {
                COMPLETE = 1,	// 達成, 未領獎
            }

            //VIP月任务开始
            public const uint VIP_CHARGE_QUEST_START = 100021;
            //VIP月任务数
            public const uint VIP_CHARGE_QUEST_NUM = 5;
            //VIP月任务充值1000元任务
            public const uint VIP_CHARGE_TARGET = 1000;
            //每日体力任务开始
            public const uint DAILY_AP_QUEST_START = 100001;
            //每日体力任务数
            public const uint DAILY_AP_QUEST_NUM = 10;
            //活动任务开始
            public const uint ACTIVITY_QUEST_START = 80011;
            //活动任务数
            public const int ACTIVITY_QUEST_NUM = 4;
            //每日一题数量
            public const int MAX_DIARY_RANDOM_QUEST = 5;

            /// <summary>
            /// Byte-backed, so it casts to and from the byte condition-type fields cFinType1 to
            /// cFinType3.
            /// </summary>
            public enum FinType : byte
            {
                MAP_PROGRESS                           = 1,
                MAP_PASS                               = 2,
                ITEM_COLLECT                           = 3,
                HERO_GP                                = 4,
                TECH_RESEARCH                          = 5,
                COST_MONEY                             = 6,
                COST_LINK                              = 7,
                COST_POINT                             = 8,
                DRAW_CARD_TIMES                        = 9,
                BATTLE_WIN_TIMES                       = 10,
                FRIEND_NUM                             = 11,
                MELTING_POT_TIMES                      = 12,
                ADVENTURE_TIMES                        = 13,
                RANK_UP_TIMES                          = 14,
                RANK_UP_SUCCESS_TIMES                  = 15,
                INVITE_TIMES                           = 16,
                INVITEE_TIMES                          = 17,
                PUSH_FRIEND_TIMES                      = 18,
                MAP_TIMES                              = 19,
                MAP_EVENT_TIMES                        = 20,
                HERO_LVUP_TIMES                        = 21,
                MONEY_TREE_TIMES                       = 22,
                RECOVER_AP_TIMES                       = 23,
                DRAW_CARD_POINT_TIMES                  = 24,
                ACTIVITY_POINT                         = 25,
                ACHIEVEMENT_POINT                      = 26,
                ACH_POINT_CHANGE_TIME                  = 27,
                TOTAL_MULTING_POT_EXP                  = 28,
                GULID_GEM_SPEND                        = 29,
                MONEY_TREE_GET_MONEY                   = 30,
                ADVENTRUE_GET_MATERIAL                 = 31,
                HERO_GET_FIFTEEN                       = 32,
                SUMMOM_RANK_FOUR_TIME                  = 33,
                THREE_RANK5_WITH_BATTLE                = 34,
                HAVE_HERO_MENBERS                      = 35,
                RANGE_TIME                             = 36,
                MONTH_VIP                              = 37,
            };

            /// <summary>
            /// A record whose cOpen is 0 is left out of QuestTypeList by Load, though it remains in
            /// GetDataList.
            /// </summary>
            public byte   cOpen               = GetByte("open");                  // 開關
            public byte   cType               = GetByte("type");                  // 類型
            public string pName               = GetString("name");                // 名稱
            public string pComment            = GetString("comment");             // 說明
            public uint   uEDTalk             = GetUInt("edtalk");                // 結局對白
            public uint   uPreQuest           = GetUInt("prequest");              // 前置任務
            public uint   uPreMap             = GetUInt("premap");                // 前置地圖
            public uint   uPreHero1           = GetUInt("prehero1");              // 前置指揮官G1
            public uint   uPreHero2           = GetUInt("prehero2");              // 前置指揮官G2
            public byte   cAllFin             = GetByte("allfin");                // 全部達成
            /// <summary>
            /// The three condition slots are separate columns; a slot's type, target and count
            /// share the same suffix number.
            /// </summary>
            public byte   cFinType1           = GetByte("fintype1");              // 達成條件1類型
            public uint   uFinTar1            = GetUInt("fintar1");               // 達成條件1目標
            public uint   uFinCnt1            = GetUInt("fincnt1");               // 達成條件1數量
            public byte   cFinType2           = GetByte("fintype2");              // 達成條件2類型
            public uint   uFinTar2            = GetUInt("fintar2");               // 達成條件2目標
            public uint   uFinCnt2            = GetUInt("fincnt2");               // 達成條件2數量
            public byte   cFinType3           = GetByte("fintype3");              // 達成條件3類型
            public uint   uFinTar3            = GetUInt("fintar3");               // 達成條件3目標
            public uint   uFinCnt3            = GetUInt("fincnt3");               // 達成條件3數量
            public uint   uAchievement        = GetUInt("achievement");           // 達成値獎勵
            public uint   uExp                = GetUInt("exp");                   // 經驗獎勵
            public uint   uAp                 = GetUInt("ap");                    // 體力獎勵
            public uint   uPoint              = GetUInt("point");                 // 造艦獎勵
            public uint   uMoney              = GetUInt("money");                 // 資源獎勵
            public uint   uLink              = GetUInt("link");                 // 繫遊獎勵
            public uint[] uItems              = GetUIntToArray("item",3);         // 道具獎勵

            /// <summary>
            /// Maps a type byte to the ids of open quests of that type, in the order GetDataList
            /// returns them, with no id listed twice. A type with no open quest has no key, so
            /// indexing needs ContainsKey or TryGetValue first to avoid a KeyNotFoundException.
            /// </summary>
            public static Dictionary<byte, List<uint>> QuestTypeList = new Dictionary<byte, List<uint>>();	// 任務類型/ID


            public static void Load( List<Hashtable> Data_list )
			{
                // A null list returns before Clear, leaving the previous index intact.
                if (null == Data_list)
                    return;

				QuestTypeList.Clear();
				
				// The key delegate takes the id column and reports false for id 0.
				Load(Data_list, delegate(out uint key)
				{
					return (key = GetUInt("id")) != 0;
				});

				// Example: open quests 10 (type 1), 11 (type 2) and 12 (type 1) give {1: [10, 12],
				// 2: [11]}.
				foreach(_QUESTDATA_ Data in GetDataList())
				{
					// cOpen is a byte, so this skips only the value 0.
					if(Data.cOpen <= 0)
						continue;
					
					if(QuestTypeList.ContainsKey(Data.cType))
					{
						// A key that exists with a null list gets a fresh list, so the Add below
						// does not throw a NullReferenceException.
						if(null == QuestTypeList[Data.cType])
							QuestTypeList[Data.cType] = new List<uint>();
					}
					else
					{
						QuestTypeList.Add(Data.cType, new List<uint>());
					}
					
					// Contains keeps ids unique within a type; it is a linear scan, so each add
					// costs time in proportion to the list's length.
					if(!QuestTypeList[Data.cType].Contains(Data.id))
					{
						QuestTypeList[Data.cType].Add(Data.id);
					}
				}
			}
		}
	}
}
