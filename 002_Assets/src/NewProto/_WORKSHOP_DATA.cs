/*
 * Describes one workshop tech record, read from named columns when built: name, open flag, shop
 * type, effect type and amount, costs and prerequisites. The record id encodes both the tech
 * number (uTech) and the level (uLv). Load feeds the rows to the base loader, then scans open
 * records for each tech's highest level and for the id of the level-1 guild-level tech. These
 * statics are current only after Load. GetTechBonus sums effect amounts by type into a TechBonus,
 * and IsPlayerTech separates player-side types from guild ones.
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

        /// <summary>
        /// WorkshopData
        /// </summary>
        public class _WORKSHOPDATA_ : _GAMEDATA_<_WORKSHOPDATA_>
        {
            /// <summary>
            /// type
            /// </summary>
            public enum Type : byte
            {
                HERO_HP_UP = 1,			// 全英雄HP上升
                HERO_ATK_UP = 2,			// 全英雄ATK上升
                HERO_DEF_UP = 3,			// 全英雄DEF上升
                AP_MAX_UP = 4,			// AP上限提升
                XP_REWARD_UP = 5,			// 經驗值獎勵提升
                MELTING_POT_MAX_UP = 6,			// 熔鍊槽上限提升
                ADVENTURE_SLOT_UP = 7,			// 遠征機上限增加
                FRIEND_LIMIT_UP = 8,			// 朋友上限增加
                MELTING_POT_CHANGE_EXP_UP = 9,			// 熔鍊經驗倍數增加
                MAIN_STORY_BATTLE_DROP_ITEM_PROB_UP = 10,			// 主線戰報掉道具機率上升
                HERO_SLOT_UP = 11,			// 英雄格數上限增加
                ITEM_SLOT_UP = 12,			// 道具格數上限增加
                COST_LIMIT_UP = 13,			// 上陣英雄cost上限增加
                GUILD_MONEYTREE_LV_UP = 14,
                GUILD_LEVEL_UP = 15,
                GUILD_MEMBER_NUM_UP = 16,
            }

            /// <summary>
            /// 工作坊技術公司分類
            /// </summary>
            public enum SHOP_TYPE : byte
            {
                GUILD = 1,
                PERSONAL = 2,
                /// <summary>
                /// Aliases share the two underlying values, so RESEARCH, T_ADVANTURE and
                /// SHOP_TYPE_CARD all equal PERSONAL (2).
                /// </summary>
                LEAGUE_ATTRIBUTE = GUILD, RESEARCH = PERSONAL, T_ADVANTURE = PERSONAL, SHOP_TYPE_CARD = PERSONAL,
            }

            /// <summary>
            /// type, as the client names it (values of Type)
            /// </summary>
            public enum TechType : byte
            {
                /// <summary>
                /// TechType repeats Type's values 1 to 13 under other names and adds DAILYREWARD
                /// (17), which Type does not define. GetTechBonus and IsPlayerTech compare cType
                /// against Type only.
                /// </summary>
                HPPERCT = 1, ATKPERCT = 2, DEFPERCT = 3, APMAXSLOT = 4,
                WINEXPSLOT = 5, MELTINGPOTSLOT = 6, ADVANTURESLOT = 7,
                FRIENDLIMITSLOT = 8, MELTINGPOTEXPSLOT = 9,
                DROPRATE = 10, HEROSLOT = 11, PACKSLOT = 12,
                COST = 13, DAILYREWARD = 17,
            }

            public enum Sort : byte
            {
                SYSTEM = 1,
                BATTLE = 2,
            }

            public string pName               = GetString("name");                // 名稱
            /// <summary>
            /// Any nonzero open byte counts as open; Load skips closed records.
            /// </summary>
            public bool  bOpen                = GetByte("open") > 0;              // 開關
            public string pPic                = GetString("pic");                 // 公司PIC
            /// <summary>
            /// Cast without a check, so an unexpected byte gives an undefined SHOP_TYPE value.
            /// </summary>
            public SHOP_TYPE ShopType         = (SHOP_TYPE)GetByte("shop_type");  // 所屬公司
            public byte  cType                = GetByte("type");                  // 分類
            public byte  cSort                = GetByte("sort");                  // 分類(功能/戰門)
            public float fEffect              = GetFloat("effect");               // 效果量
            public uint  uNeedTechPoint       = GetUInt("need_workshoppoint");   // 研發點Cost
            public uint  uNeedMoney           = GetUInt("need_money");           // 資源Cost
            public uint  uNeedPoint           = GetUInt("need_point");           // 造艦點Cost
            public uint  uPreWork             = GetUInt("pre_work");              // 前置建築ID
            public uint  uPreMap              = GetUInt("pre_map");               // 前置地圖ID
            public string pComment            = GetString("comment");             // 建築繁中說明

            //=================================================================
            public _WORKSHOPDATA_()
            {
            }

            /// <summary>
            /// The key is the tech number (id / 100) and the value is the highest level (id % 100)
            /// among open records.
            /// </summary>
            public static SortedList<uint, uint> MaxTechLv = new SortedList<uint, uint>(); // tech/lv
            /// <summary>
            /// Stays 0 until Load finds an open GUILD_LEVEL_UP record at level 1. It is not reset
            /// at the start of Load, so a later load without such a record keeps the earlier id.
            /// </summary>
            public static uint g_uGuildLevel1ID = 0;

            public static void Load(List<Hashtable> Data_list)
			{
                // A null list returns before Clear, keeping the previous MaxTechLv.
                if (null == Data_list)
                    return;

                MaxTechLv.Clear();

				// The key delegate reads the id column and reports false for id 0.
				Load(Data_list, delegate(out uint key)
				{
					return (key = GetUInt("id")) != 0;
				});

                foreach (_WORKSHOPDATA_ Data in GetDataList())
				{
                    if(!Data.bOpen)
                        continue;

                    // Keeps the maximum level per tech regardless of row order. Example: open ids
                    // 1201, 1203 and 1202 leave MaxTechLv[12] = 3.
                    if(MaxTechLv.ContainsKey(Data.uTech))
                    {
                        if(MaxTechLv[Data.uTech] < Data.uLv)
                            MaxTechLv[Data.uTech] = Data.uLv;
                    }
                    else
                        MaxTechLv.Add(Data.uTech, Data.uLv);

                    // When several such rows exist, the last one visited wins.
                    if(Data.cType == (byte)Type.GUILD_LEVEL_UP && Data.uLv == 1)
                        g_uGuildLevel1ID = Data.id;

                }
            }

            /// <summary>
            /// Returns true exactly for types 1 to 13 (HERO_HP_UP through COST_LIMIT_UP), and false
            /// for the guild types 14 to 16 and any other value.
            /// </summary>
            public bool IsPlayerTech()
            {
                if(cType == (byte)Type.HERO_HP_UP)
                    return true;
                if(cType == (byte)Type.HERO_ATK_UP)
                    return true;
                if(cType == (byte)Type.HERO_DEF_UP)
                    return true;
                if(cType == (byte)Type.AP_MAX_UP)
                    return true;
                if(cType == (byte)Type.XP_REWARD_UP)
                    return true;
                if(cType == (byte)Type.MELTING_POT_MAX_UP)
                    return true;
                if(cType == (byte)Type.ADVENTURE_SLOT_UP)
                    return true;
                if(cType == (byte)Type.FRIEND_LIMIT_UP)
                    return true;
                if(cType == (byte)Type.MELTING_POT_CHANGE_EXP_UP)
                    return true;
                if(cType == (byte)Type.MAIN_STORY_BATTLE_DROP_ITEM_PROB_UP)
                    return true;
                if(cType == (byte)Type.HERO_SLOT_UP)
                    return true;
                if(cType == (byte)Type.ITEM_SLOT_UP)
                    return true;
                if(cType == (byte)Type.COST_LIMIT_UP)
                    return true;

                return false;
            }

			/// <summary>
			/// Adds each listed tech's fEffect to the TechBonus field for its type. A null array
			/// returns a new TechBonus unchanged, zero ids and ids with no record are skipped, and
			/// a repeated id adds twice. Example: two HERO_HP_UP techs with 0.05 and 0.1 raise
			/// fHeroHpScale by 0.15.
			/// </summary>
			public static TechBonus GetTechBonus(uint[] uTechIDs)
			{
                TechBonus Bonus = new TechBonus();
                
                if(null == uTechIDs)
                    return Bonus;

				foreach(uint uID in uTechIDs)
                {
                    if(uID == 0)
                        continue;

					_WORKSHOPDATA_  Data = GetData( uID );
                    if(null == Data)
						continue;

                    switch(Data.cType)
                    {
                        case (byte)Type.HERO_HP_UP: Bonus.fHeroHpScale += Data.fEffect;
                            break;
                        case (byte)Type.HERO_ATK_UP: Bonus.fHeroAtkScale += Data.fEffect;
                            break;
                        case (byte)Type.HERO_DEF_UP: Bonus.fHeroDefScale += Data.fEffect;
                            break;
                        case (byte)Type.AP_MAX_UP: Bonus.fApMaxAdd += Data.fEffect;
                            break;
                        case (byte)Type.XP_REWARD_UP: Bonus.fXPRewardScale += Data.fEffect;
                            break;
                        case (byte)Type.MELTING_POT_MAX_UP: Bonus.fMeltingPotMaxAdd += Data.fEffect;
                            break;
                        case (byte)Type.ADVENTURE_SLOT_UP: Bonus.fAdventureSlotAdd += Data.fEffect;
                            break;
                        case (byte)Type.FRIEND_LIMIT_UP: Bonus.fFriendLimitAdd += Data.fEffect;
                            break;
                        case (byte)Type.MELTING_POT_CHANGE_EXP_UP: Bonus.fMeltingPotChangeExpAdd += Data.fEffect;
                            break;
                        case (byte)Type.MAIN_STORY_BATTLE_DROP_ITEM_PROB_UP: Bonus.fMainStoryBattleDropItemProbAdd += Data.fEffect;
                            break;
                        case (byte)Type.HERO_SLOT_UP: Bonus.fHeroSlotAdd += Data.fEffect;
                            break;
                        case (byte)Type.ITEM_SLOT_UP: Bonus.fPackSlotAdd += Data.fEffect;
                            break;
                        case (byte)Type.COST_LIMIT_UP: Bonus.fCostLimitAdd += Data.fEffect;
                            break;
                        case (byte)Type.GUILD_MONEYTREE_LV_UP: Bonus.fMoneyTreeShakeMoney += Data.fEffect;
                            break;
                        // GUILD_LEVEL_UP techs add nothing to the bonus, and types not listed here
                        // fall through with no effect.
                        case (byte)Type.GUILD_LEVEL_UP:
                            break;
                        case (byte)Type.GUILD_MEMBER_NUM_UP: Bonus.fGuildMemberLimit += Data.fEffect;
                            break;
                    }
				}

				return Bonus;
			}

            /// <summary>
            /// The level is the last two decimal digits of the id, so it ranges from 0 to 99; id
            /// 1203 gives level 3.
            /// </summary>
            public uint uLv   {get{return id % 100;} }   

            /// <summary>
            /// The tech number is the id with its last two digits dropped, so id 1203 gives tech 12
            /// and one tech spans ids 1200 to 1299.
            /// </summary>
            public uint uTech {get{return id / 100;} } 
		}
	}
}
