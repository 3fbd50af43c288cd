/*
 * Holds the step records of the new-player guide and indexes them by group and then by order. Each
 * instance reads its group, order, play type, speaker data, text and click area from named columns
 * when built. Load hands the rows to the base loader, then walks the loaded records and rebuilds
 * the static Group table. Group is therefore valid only after Load has run, and it reflects the
 * most recent successful call.
 */
namespace TELRELIN
{
	namespace GameData
	{
		using UnityEngine;
		using System.Collections;
		using System.Collections.Generic;
		using TELRELIN.Network.Protocols.GameClient.GameServer;

        /// <summary>
        /// NewHandData
        /// </summary>
        public class _NEWHAND_ : _GAMEDATA_<_NEWHAND_>
        {
            /// <summary>
            /// Group
            /// </summary>
            public enum GROUP
            {
                FIRST_LOGIN_IN = 1,		//第一次登入
                CREATE_ROLE_SUCCESS = 2,		//建立角色
                FIRST_TEAM_EDIT = 3,		//第一次編輯隊伍
                BATTLE = 4,		//戰鬥中
                BATTLE_REPORT = 5,		//戰報
                MAIN_SCREEN = 6,		//主畫面
                FIRST_DRAW_CARD = 7,		//第一次抽卡
                SECOND_TEAM_EDIT = 8,		//第二次編輯隊伍
                SECOND_MAP_WND = 9,		//第二次進入地圖
                FIRST_ACYIVITY = 10,		//第一次活動
                FIRST_HERO_LV_UP = 11,		//第一次升級英雄
                FIRST_HERO_RANK_UP = 12,		//第一次升階
                FIRST_EQUIP = 13,		//第一次裝備
                FIRST_SELL_HERO = 14,		//第一次賣英雄
                FIRST_EAT_HERO = 15,		//第一次吞噬
                FIRST_ADVANTURE = 16,		//第一次冒險
                FIRST_WORKSHOP = 17,		//第一次工作坊
                FIRST_GUILD_WND = 18,		//第一次公會
                FIRST_MONEY_TREE = 19,		//第一次搖搖樹
                FIRST_QUEST = 20,		//第一次任務欄
                FIRST_ACHIEVEMENT = 21,		//第一次達成値
                FIRST_EQUIP_UPGRADE = 22,
                FIRST_EQUIP_CHANGE = 23,
                FIRST_HERO_LV_UP_SUCCESS = 24,
                FIRST_EAT_HERO_SUCCESS = 25,
                FIRST_JOIN_GUILD_SUCCESS = 26,
                FIRST_START_ADVANTURE = 27,
                FIRST_FINISH_QUEST = 28,
                LV_2 = 29,
                LV_5 = 30,
                LV_10 = 31,
                LV_20 = 32,
                LV_30 = 33,
                LV_40 = 34,
                LV_50 = 35,
                TEACH_DRAW_CARD = 36,
                FIRST_INVITE_CODE = 37,
                TEACH_HERO_RANK_UP = 38,
                TEACH_BATTLE_LOSE = 39,
                QUEST_SERIES = 40,
                LEVELUP_SERIES = 41,
                RANKUP_SERIES = 42,
                MainWnd = 43,
                DrawCardWnd_2 = 44,
                HeroWnd_2 = 45,
                MeltingPot_2 = 46,
                ESTMainQuestWnd = 47,
                ESTHeroLevelUpWnd = 48,
                ESTHeroRankUpWnd = 49,
                Quest = 50,
                LevelUp = 51,
                DrawCardWnd = 52,
                HeroWnd = 53,
                RankUp = 54,
                MeltingPot = 55,
                Wait0 = 56,
                Wait1 = 57,
                Wait2 = 58,
                Wait3 = 59,
                Wait4 = 60,
                Wait5 = 61,
                _1002_Formation = 62,
                _1002_QieCuo = 63,
                DrawCardWnd_1 = 64,
                HeroWnd_1 = 65,
                /// <summary>
                /// Formation is an alias equal to FIRST_TEAM_EDIT (3), so both names compare equal
                /// and ToString on that value may return either name; no member of its own has the
                /// value 66.
                /// </summary>
                Formation = FIRST_TEAM_EDIT,
                Wait6 = 67,
                Wait7 = 68,
                Wait8 = 69,
                EquipStrength = 70,
                BuyHSP = 71,
                NameIMG = 72,
                NameIMG1 = 73,
                Wait9 = 74,
                Wait10 = 75,
                Wait11 = 76,
                WaitSceonClear = 77,
                WaitOver = 78,
                MainWnd1 = 79,
                Wait12 = 80,
                Wait13 = 81,
                Wait14 = 82,
                Wait16 = 83,
                FIRST_PLAY_5 = 84,
                FIRST_PLAY_FIVE_STAR_HERO = 85,
                FIRST_PLAY_CASTLE_WALL = 86,
                CHARACTER_MARKET = 87,
                MELTING = 88,
                QUEST = 89,
                GACHA_TEN = 90,
                HERO_RANK_UP = 91,
                EQUIP = 92,
                RECOMMEND = 93,
                HEADIMAGE = 94,
                WISEMAN = 95,
                STONE = 96,
            }

            public enum PLAY_TYPE
            {
                PIC = 1,
                WORD = 2,
                CLICK = 3,
                ONLY_FOR_BATTLE = 4,
                /// <summary>
                /// These names alias the four values above; for example, TALK, TalkPlay and WORD
                /// are all the value 2.
                /// </summary>
                PicPlay = PIC, TalkPlay = WORD, TALK = WORD, ClickBoxPlay = CLICK, BLACK_FRAME = CLICK, OnlyForBattle = ONLY_FOR_BATTLE, ONLY_BATTLE = ONLY_FOR_BATTLE
            }

            public enum SPEAKER_SIDE
            {
                LEFT = 1,
                RIGHT = 2
            }

            public uint uGroup            = GetUInt("group");                 // 群組
            public uint uOrder            = GetUInt("order");                 // 順序

            /// <summary>
            /// The byte is cast without checks, so a column value outside 1 to 4 gives an undefined
            /// PLAY_TYPE rather than an error; the same holds for SpeakerSide.
            /// </summary>
            public PLAY_TYPE PlayType     = (PLAY_TYPE)GetByte("type");       // 播放形式
            public string  pSpeakerName   = GetString("speaker");             // 說話者
            public SPEAKER_SIDE SpeakerSide = (SPEAKER_SIDE)GetByte("speaker_pos"); // spe位置
            public string pSpeakerPic     = GetString("speaker_pic");         // speak pic
            public string pComment        = GetString("comment");             // 文字
            public string pClickArea      = GetString("click_area");          // 點擊區域

            /// <summary>
            /// 新手檔案
            /// </summary>
            public _NEWHAND_()
            {
            }

            public static uint RankUpPresentItemID = 300016; // 新手贈送的升階石ID
            
            /// <summary>
            /// The outer key is uGroup and the inner key is uOrder. SortedList keeps both in
            /// ascending order, so iterating a group's list visits its steps from the lowest order
            /// up.
            /// </summary>
            public static SortedList<uint, SortedList<uint, _NEWHAND_>> Group = new SortedList<uint, SortedList<uint, _NEWHAND_>>();

			public static void Load( List<Hashtable> Data_list )
			{
                // A null list returns before Clear, so the table from the previous load stays in
                // place.
                if (null == Data_list)
                    return;

				// Clearing before the base Load keeps buckets from an earlier load from mixing
				// with the new records.
				Group.Clear();
				
				// The key delegate reads the id column and reports false when it is 0.
				Load(Data_list, delegate(out uint key)
				{
					return (key = GetUInt("id")) != 0;
				});

				// Records are bucketed by group and then by order. SortedList.Add throws an
				// ArgumentException when two records share both group and order, which stops the
				// loop and leaves Group partly built.
				foreach( _NEWHAND_ Data in GetDataList())
				{
                    if(Group.ContainsKey(Data.uGroup))
                        Group[Data.uGroup].Add(Data.uOrder, Data);
                    else
					{
                        // The first record seen for a group creates that group's inner list.
                        SortedList<uint, _NEWHAND_> List = new SortedList<uint, _NEWHAND_>();
                        List.Add(Data.uOrder, Data);
						Group.Add(Data.uGroup, List);
					}
				}
			}
		}    
	}
}
