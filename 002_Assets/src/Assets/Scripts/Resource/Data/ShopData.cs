/*
 * Holds one row of shop item data and sorts the items into five static lists by on-sale flag,
 * currency and, for one list, effect. Each instance fills its fields from keyed Get calls, and
 * then the constructor adds it to at most one list if the current local time falls inside its
 * start/end window. RefreshTimeShop clears and rebuilds the same five lists from every entry in
 * m_datas using the same rules, so the lists pick up windows that have opened or closed since
 * construction. Ids with a daily limit type are collected in g_DiaryReset, but only at
 * construction.
 */
using System;
using System.Collections.Generic;
namespace TELRELIN.GameData
{
    public class _SHOPDATA_ : _GAMEDATA_<_SHOPDATA_>
    {
        /// <summary>
        /// Picks which list an item can enter. BLESSINGPOINT is matched by neither the constructor
        /// nor RefreshTimeShop, so such items land in no list.
        /// </summary>
        public enum Currency : byte
        {
            POINTS = 1,
            CHARMS = 2,
            PVPPOINTS = 3,
            RANDOMSHOP = 4,//隨機商店
            BLESSINGPOINT = 5,
        }

        public enum TimeType : byte
        {
            TIMES = 0,
            /// <summary>
            /// DAYS and SECONDS take the implicit values 1 and 2.
            /// </summary>
            DAYS,
            SECONDS,
        }

        public enum EffectType : byte
        {
            RECOVER_AP = 1,//增加1點行動力(各effect_add)
            GIVE_ITEM = 2,//給予道具(效果道具)
            HERO_SLOT_ADD = 3,//擴充角色欄位
            ITEM_SLOT_ADD = 4,//擴充道具欄位
            HERO_BOX = 5,
            ITEM_BOX = 6,//道具箱
        }

        /// <summary>
        /// Only the two DIARY values are read in this class: they put the item's id into
        /// g_DiaryReset in the constructor.
        /// </summary>
        public enum LimitType : byte
        {
            ID_DIARY = 1,//IDX
            ID_FOREVER = 2,
            EFFECT_DIARY = 3,//EFFECT
            EFFECT_FOREVER = 4,
        }

        public enum PageType : byte
        {
            NEW = 1,
            LUCKY_BUG = 2,
            OTHER = 3
        }

        /// <summary>
        /// Field initializers run in declaration order before the constructor body, so the
        /// constructor can already read these values. The casts to enums do no checking, so a byte
        /// outside the listed members gives a value that matches no case below.
        /// </summary>
        public byte cCostType = GetByte("cost_type");
        public string pName = GetString("name");
        public PageType Page = (PageType)GetByte("page");
        public string pIcon = GetString("icon");
        public int nNumLimit = GetInt("num_limit");
        public LimitType TypeLimit = (LimitType)GetByte("type_limit");
        public EffectType Effect = (EffectType)GetByte("effect");
        public int nEffectAdd = GetInt("effect_add");
        /// <summary>
        /// Start and end moments as text. An empty string means there is no bound on that side (see
        /// lSTTime and lEDTime).
        /// </summary>
        public string pSTTime = GetString("sttime");
        public string pEDTime = GetString("edtime");
        public Currency CurType = (Currency)GetByte("currency");
        public uint uPrice = GetUInt("price");
        public TimeType Time = (TimeType)GetByte("time_type");
        public int nActiveTime = GetInt("active_time");
        /// <summary>
        /// A value of 1 routes an item to the regular currency lists and 2 routes it only to
        /// g_CharmCharaList. Any other value keeps it out of every list.
        /// </summary>
        public byte cOnSale = GetByte("onsale");
        public string pComment = GetString("comment");

        /// <summary>
        /// These lists are static and shared by all instances. The constructor appends to them, and
        /// RefreshTimeShop clears and refills them.
        /// </summary>
        public static List<_SHOPDATA_> g_ShowList = new List<_SHOPDATA_>();
        public static List<_SHOPDATA_> g_CharmList = new List<_SHOPDATA_>();
        public static List<_SHOPDATA_> g_CharmCharaList = new List<_SHOPDATA_>();
        public static List<_SHOPDATA_> g_PVPList = new List<_SHOPDATA_>();
        public static List<_SHOPDATA_> g_RandomShopList = new List<_SHOPDATA_>();

        /// <summary>
        /// This list is appended to by each constructed diary-limited item and is never cleared
        /// here.
        /// </summary>
        public static List<uint> g_DiaryReset = new List<uint>();

        /// <summary>
        /// Converts pSTTime to DateTime ticks, or to 0 when the string is empty; 0 means "no start
        /// bound" in every window check. The text is parsed again on each read. Text that
        /// DateTime.Parse cannot read, including null, throws rather than giving 0.
        /// </summary>
        public long lSTTime
        {
            get
            {
                long userDeclaredLongVariable = 0;

                if (pSTTime != string.Empty)
                {
                    userDeclaredLongVariable = DateTime.Parse(pSTTime).Ticks;
                }

                return userDeclaredLongVariable;
            }
        }
        /// <summary>
        /// Does the same conversion for the end time: an empty pEDTime gives 0, which means no end
        /// bound.
        /// </summary>
        public long lEDTime
        {
            get
            {
                long userDeclaredLongVariable = 0;

                if (pEDTime != string.Empty)
                {
                    userDeclaredLongVariable = DateTime.Parse(pEDTime).Ticks;
                }

                return userDeclaredLongVariable;
            }
        }

        /// <summary>
        /// Runs five passes over m_datas.Values, one per list, and each pass clears its list before
        /// refilling it. Every pass uses the same window test against DateTime.Now, which is local
        /// time read at each check. List order follows the enumeration order of m_datas.
        /// </summary>
        public static void RefreshTimeShop()
        {
            g_ShowList.Clear();

            foreach (_SHOPDATA_ shop in m_datas.Values)
            {
                if (shop.cOnSale != 1) continue;
                if (shop.CurType != Currency.POINTS) continue;
                // Window test: an item is skipped if its start is later than now or its end is
                // earlier than now, and a 0 bound skips that side. For example, an empty sttime
                // with an edtime already in the past passes the start side but is dropped on the
                // end side.
                if (shop.lSTTime > 0)
                {
                    if (shop.lSTTime > DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }
                if (shop.lEDTime > 0)
                {
                    if (shop.lEDTime < DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }

                g_ShowList.Add(shop);
            }
            //-------------------------------
            g_CharmList.Clear();

            foreach (_SHOPDATA_ shop in m_datas.Values)
            {
                if (shop.cOnSale != 1) continue;
                if (shop.CurType != Currency.CHARMS) continue;
                if (shop.lSTTime > 0)
                {
                    if (shop.lSTTime > DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }
                if (shop.lEDTime > 0)
                {
                    if (shop.lEDTime < DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }

                g_CharmList.Add(shop);
            }
            //-------------------------------
            g_CharmCharaList.Clear();

            foreach (_SHOPDATA_ shop in m_datas.Values)
            {
                // This pass takes on-sale value 2 rather than 1 and also requires the HERO_BOX
                // effect. A charm HERO_BOX item with value 1 goes to g_CharmList instead.
                if (shop.cOnSale != 2) continue;
                if (shop.CurType != Currency.CHARMS) continue;
                if (shop.Effect != EffectType.HERO_BOX) continue;
                if (shop.lSTTime > 0)
                {
                    if (shop.lSTTime > DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }
                if (shop.lEDTime > 0)
                {
                    if (shop.lEDTime < DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }

                g_CharmCharaList.Add(shop);
            }
            //-------------------------------
            g_PVPList.Clear();

            foreach (_SHOPDATA_ shop in m_datas.Values)
            {
                if (shop.cOnSale != 1) continue;
                if (shop.CurType != Currency.PVPPOINTS) continue;
                if (shop.lSTTime > 0)
                {
                    if (shop.lSTTime > DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }
                if (shop.lEDTime > 0)
                {
                    if (shop.lEDTime < DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }

                g_PVPList.Add(shop);
            }
            //-------------------------------
            g_RandomShopList.Clear();

            foreach (_SHOPDATA_ shop in m_datas.Values)
            {
                if (shop.cOnSale != 1) continue;
                // The random-shop list is keyed only by the RANDOMSHOP currency value.
                if (shop.CurType != Currency.RANDOMSHOP) continue;
                if (shop.lSTTime > 0)
                {
                    if (shop.lSTTime > DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }
                if (shop.lEDTime > 0)
                {
                    if (shop.lEDTime < DateTime.Now.Ticks)
                    {
                        continue;
                    }
                }

                g_RandomShopList.Add(shop);
            }
        }

        /// <summary>
        /// Mirrors one item's worth of RefreshTimeShop, with the window judged at the moment of
        /// construction. An item whose window opens later is not added here, and only a later
        /// RefreshTimeShop call will list it.
        /// </summary>
        public _SHOPDATA_()
        {
            // The id is taken from the base class, and the check is made before any window test,
            // so even items that are off sale or outside their window are recorded.
            if (this.TypeLimit == LimitType.EFFECT_DIARY || this.TypeLimit == LimitType.ID_DIARY)
                g_DiaryReset.Add(this.id);

            switch (cOnSale)
            {
                case 1:
                    switch (this.CurType)
                    {
                        case Currency.POINTS:
                            {
                                if (this.lSTTime > 0)
                                {
                                    if (this.lSTTime > DateTime.Now.Ticks)
                                    {
                                        // A break inside the braced case block leaves the currency
                                        // switch, so the Add below is skipped and control reaches
                                        // the outer break.
                                        break;
                                    }
                                }
                                if (this.lEDTime > 0)
                                {
                                    if (this.lEDTime < DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }

                                g_ShowList.Add(this);
                            }
                            break;

                        case Currency.CHARMS:
                            {
                                if (this.lSTTime > 0)
                                {
                                    if (this.lSTTime > DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }
                                if (this.lEDTime > 0)
                                {
                                    if (this.lEDTime < DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }

                                g_CharmList.Add(this);
                            }
                            break;
                        case Currency.PVPPOINTS:
                            {
                                if (this.lSTTime > 0)
                                {
                                    if (this.lSTTime > DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }
                                if (this.lEDTime > 0)
                                {
                                    if (this.lEDTime < DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }

                                g_PVPList.Add(this);
                            }
                            break;
                        case Currency.RANDOMSHOP:
                            {
                                if (this.lSTTime > 0)
                                {
                                    if (this.lSTTime > DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }
                                if (this.lEDTime > 0)
                                {
                                    if (this.lEDTime < DateTime.Now.Ticks)
                                    {
                                        break;
                                    }
                                }

                                g_RandomShopList.Add(this);
                            }
                            break;
                    }
                    break;

                // On-sale value 2 has just one route: charm currency with the HERO_BOX effect.
                // Every other combination adds nothing.
                case 2:
                    switch (this.CurType)
                    {
                        case Currency.CHARMS:
                            switch (this.Effect)
                            {
                                case EffectType.HERO_BOX:
                                    {
                                        if (this.lSTTime > 0)
                                        {
                                            if (this.lSTTime > DateTime.Now.Ticks)
                                            {
                                                // This break leaves the effect switch, so the item
                                                // is not added.
                                                break;
                                            }
                                        }
                                        if (this.lEDTime > 0)
                                        {
                                            if (this.lEDTime < DateTime.Now.Ticks)
                                            {
                                                break;
                                            }
                                        }

                                        g_CharmCharaList.Add(this);
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }
    }
}
