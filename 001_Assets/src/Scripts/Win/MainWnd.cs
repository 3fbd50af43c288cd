/*
 * Runs the main screen panel. Showing it sets the title, background and music, then either diverts
 * into a tutorial step or pending popup, or builds a level- and region-dependent column of menu
 * buttons and animates it in. Button presses return through OnPressBtn, which opens a sub-window
 * directly or runs MainScreen's menu animation with an open callback. SetMainHeroPic loads the
 * main hero's face asynchronously and SetMainHeroPicEx positions it; both share m_PHero with
 * OpenDialogBox. Static flags hold once-per-run state such as the greeting voice and which popups
 * are pending.
 */
using System;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.NetworkTasks;

public class MainWnd : MonoBehaviour
{
    public UISprite m_HeroPic;
    public UISprite m_HeroRank;
    public UIButton m_DialogBtn;
    public UIGrid m_MenuGrid;
    public UIButton m_MailBtn;
    public UIButton m_AtlasBtn;
    public UnityEngine.GameObject m_MailCounterObj;
    public UILabel m_MailCounterLabel;
    /// <summary>
    /// Filled once by Init in display order. OnPressBtn and ObjShow pass these buttons' transforms
    /// to MainScreen.ShowMenu.
    /// </summary>
    public System.Collections.Generic.List<MainWndListObj> m_MenuBtns = new System.Collections.Generic.List<MainWndListObj>();
    /// <summary>
    /// Guards the one-time button build, so the button set reflects the player's level and country
    /// only as they were at the first Init.
    /// </summary>
    private bool m_bInit;
    /// <summary>
    /// Current visibility, flipped by the parameterless ObjShow.
    /// </summary>
    private bool m_bShow;
    /// <summary>
    /// Static, so the greeting voice plays once per run across all instances.
    /// </summary>
    private static bool m_bGreetingVoice;
    /// <summary>
    /// Pending popup flags that IsShowNewHand reads and clears.
    /// </summary>
    public static bool m_bShowDailyGiftWnd;
    public static bool m_bShowWeeklyGiftWnd;
    /// <summary>
    /// Starts true, so the announcement is shown at the first chance and then cleared.
    /// </summary>
    public static bool m_bOpenAnnounceWnd=true;
    public GameObject m_StoreBtn;
    /// <summary>
    /// Main hero wrapper shared by SetMainHeroPic, its load callback and OpenDialogBox.
    /// </summary>
    private ProtoHero m_PHero;
    private void Start()
    {
        m_MailCounterObj.SetActive(false);
        UIEventListener.Get(m_DialogBtn.gameObject).onClick += OpenDialogBox;
        UIEventListener.Get(m_MailBtn.gameObject).onClick = MainScreen.self.OpenMailWnd;//MailBtn in mainwnd
        if (m_AtlasBtn != null) UIEventListener.Get(m_AtlasBtn.gameObject).onClick = MainScreen.self.OpenVientianeBookWnd;//AtlasBtn in mainwnd
    }
    public UILabel m_HeroNameLabel;
    void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
            m_MenuGrid.gameObject.SetActive(true);
            MainWndListObj.TYPE[] shows =new MainWndListObj.TYPE[0];
            // The countries CH, CHT, CHL, JP and JPT get VIENTIANEBOOK as the first button, and
            // all others get MAINHERO; the remaining entries match in both branches.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                // Level bands: below 3 gives five buttons, 3 or 4 adds WORKSHOP, and 5 or more
                // also adds ADVENTURE. For example, level 4 outside the listed countries gives
                // MAINHERO, ITEM, QUEST, WORKSHOP, SETTING, EVENT.
                if (GData.PlayerParams.m_SelfData.nLevel < 3)
                {
                    shows = new MainWndListObj.TYPE[]
                        {
                            MainWndListObj.TYPE.VIENTIANEBOOK,
                            MainWndListObj.TYPE.ITEM,
                            MainWndListObj.TYPE.QUEST,
                            MainWndListObj.TYPE.SETTING,
                            MainWndListObj.TYPE.EVENT
                        };
                }
                else if (GData.PlayerParams.m_SelfData.nLevel < 5)
                {
                    shows = new MainWndListObj.TYPE[]
                        {
                            MainWndListObj.TYPE.VIENTIANEBOOK,
                            MainWndListObj.TYPE.ITEM,
                            MainWndListObj.TYPE.QUEST,
                            MainWndListObj.TYPE.WORKSHOP,
                            MainWndListObj.TYPE.SETTING,
                            MainWndListObj.TYPE.EVENT
                        };
                }
                else
                {
                    shows = new MainWndListObj.TYPE[]
                        {
                            MainWndListObj.TYPE.VIENTIANEBOOK,
                            MainWndListObj.TYPE.ITEM,
                            MainWndListObj.TYPE.QUEST,
                            MainWndListObj.TYPE.WORKSHOP,
                            MainWndListObj.TYPE.ADVENTURE,
                            MainWndListObj.TYPE.SETTING,
                            MainWndListObj.TYPE.EVENT
                        };
                }
            }
            else
            {
                if (GData.PlayerParams.m_SelfData.nLevel < 3)
                {
                    shows = new MainWndListObj.TYPE[]
                            {
                                MainWndListObj.TYPE.MAINHERO,
                                MainWndListObj.TYPE.ITEM,
                                MainWndListObj.TYPE.QUEST,
                                MainWndListObj.TYPE.SETTING,
                                MainWndListObj.TYPE.EVENT
                            };
                }
                else if (GData.PlayerParams.m_SelfData.nLevel < 5)
                {
                    shows = new MainWndListObj.TYPE[]
                            {
                                MainWndListObj.TYPE.MAINHERO,
                                MainWndListObj.TYPE.ITEM,
                                MainWndListObj.TYPE.QUEST,
                                MainWndListObj.TYPE.WORKSHOP,
                                MainWndListObj.TYPE.SETTING,
                                MainWndListObj.TYPE.EVENT
                            };
                }
                else
                {
                    shows = new MainWndListObj.TYPE[]
                            {
                                MainWndListObj.TYPE.MAINHERO,
                                MainWndListObj.TYPE.ITEM,
                                MainWndListObj.TYPE.QUEST,
                                MainWndListObj.TYPE.WORKSHOP,
                                MainWndListObj.TYPE.ADVENTURE,
                                MainWndListObj.TYPE.SETTING,
                                MainWndListObj.TYPE.EVENT
                            };
                }
            }
            for(int i=0;i<shows.Length;i++)
            {
                // Each button is a new instance of the BtnPrototype resource, parented under the
                // grid. Zero-padded names such as 00, 01 … 10 keep name order the same as array
                // order.
                MainWndListObj obj = GData.dataLoadManager.LoadObject("BtnPrototype", "RESGUI/MainWnd/").GetComponent<MainWndListObj>();
                obj.transform.parent = m_MenuGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.m_MainWnd = this;
                obj.name = string.Format("{0:00}",i );
                obj.gameObject.SetActive(true);
                obj.Init(shows[i]);
                m_MenuBtns.Add(obj);
            }
            m_MenuGrid.SetStartValue(true);
        }
        // Runs on every Init, not only the first, so the grid is laid out again at each show.
        m_MenuGrid.Reposition();
        if (GData.PlayerParams.m_HeroDatas.Count != 0)
        {
            SetMainHeroPic();
        }
        // Badge counts are recomputed on every show: finished adventures, then unspent tech points
        // (total minus used, e.g. 12 − 9 gives 3). For items the badge is -1 when the bag is full,
        // -2 when an item can be used, and 0 otherwise; full is checked first.
        CountObj.ShowCountObj(CountObj.CountType.MAINWND_ADVENTURE, GData.PlayerParams.GetAdvantureFinishCount());
        CountObj.ShowCountObj(CountObj.CountType.MAINWND_WORKSHOP, (int)(GData.PlayerParams.GetTechPoint() - GData.PlayerParams.GetUsedTechPoint()));
        CountObj.ShowCountObj(CountObj.CountType.MAINWND_ITEM, GData.PlayerParams.IsItemFull() ? -1 : (GData.PlayerParams.CanUseItem() ? -2 : 0));
    }
    public void SetMainHeroPic()
    {
        // Takes the first hero whose IsMainHero is true. If there is none, the picture and m_PHero
        // stay unchanged.
        var hero = GData.PlayerParams.m_HeroDatas.Values.ToList().Find(r => r.IsMainHero());
        if (hero == null)
        {
            return;
        }
        m_PHero = new ProtoHero(hero);
        // The load needs both XML and group data, because the callback positions the face from the
        // group's centre.
        if (m_PHero.XmlData != null && null != m_PHero.GroupData)
        {
            m_HeroPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + m_PHero.XmlData.uPicid + "/", new WWWResLoader.LoadResBack(SetMainHeroPicEx), null, true, false);
        }

    }
    /// <summary>
    /// Load callback. It re-checks its references because it runs later, when the asynchronous load
    /// completes.
    /// </summary>
    void SetMainHeroPicEx(object obj)
    {
        if (m_HeroPic != null && m_PHero != null && m_PHero.XmlData != null)
        {
            // For the listed countries, the name label is filled with each space turned into a
            // line break and the face uses base Y -582 instead of -482. Both bases are then
            // shifted by the group centre: for example, centre (20, 30) gives (130, -552).
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                m_HeroNameLabel.text = m_PHero.XmlData.pName.Replace(" ", "\n");
                m_HeroPic.pivot = UIWidget.Pivot.TopLeft;
                m_HeroPic.transform.localPosition = new Vector3(110, -582, 0) + new Vector3(m_PHero.GroupData.nCenterX, m_PHero.GroupData.nCenterY, 0);
                HeroDetailWnd.SetFaceEffect(m_PHero.XmlData, m_HeroPic.transform.parent, new Vector3(110, -82, 0), false);
            }
            else
            {
                m_HeroPic.pivot = UIWidget.Pivot.TopLeft;
                m_HeroPic.transform.localPosition = new Vector3(110, -482, 0) + new Vector3(m_PHero.GroupData.nCenterX, m_PHero.GroupData.nCenterY, 0);
                HeroDetailWnd.SetFaceEffect(m_PHero.XmlData, m_HeroPic.transform.parent, new Vector3(110, -82, 0), false);
            }
        }
    }

    /// <summary>
    /// 打开对话
    /// </summary>
    public void OpenDialogBox(GameObject go)
    {
        // Needs m_PHero to have been set by SetMainHeroPic; the talk window is opened for that
        // hero's ID.
        MainScreen.self.OpenTalkWnd(m_PHero.XmlData.id);
    }
    #region 打开弹出菜单
    /// <summary>
    /// The object[] parameter matches the callback ShowMenu takes and is not read. The back-key
    /// entry places the quest list under MAIN_WND.
    /// </summary>
    public void OpenQuestWnd(object[] objs)
    {
        MainScreen.self.OpenQuestListWnd();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.QUEST_LIST_WND);
    }
    public void OpenEventWnd(object[] objs)
    {
        MainScreen.self.OpenEventWnd();
    }
    public void OpenDailyGiftWnd(object[] objs)
    {
        MainScreen.self.OpenDailyGiftWnd();
    }
    public void OpenAnnounceWnd(object[] objs)
    {
        MainScreen.self.OpenAnnounceWnd(null);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
    }
    /// <summary>
    /// QUEST, EVENT, DAILY_GIFT and ANNOUNCE pass every menu button to ShowMenu with an X offset of
    /// -300 and the matching opener as callback. The other handled types open their window at once,
    /// passing this panel's object. Types without a case do nothing.
    /// </summary>
    public void OnPressBtn(MainWndListObj.TYPE type)
    {
        switch (type)
        {
            case MainWndListObj.TYPE.QUEST:
                MainScreen.self.ShowMenu(base.gameObject, Array.ConvertAll(m_MenuBtns.ToArray(), p => p.transform),
                    Enumerable.Repeat(new Vector3(-300f, 0f, 0f), m_MenuBtns.Count).ToArray(), false, false, OpenQuestWnd, null);
                break;
            case MainWndListObj.TYPE.EVENT:
                MainScreen.self.ShowMenu(base.gameObject, Array.ConvertAll(m_MenuBtns.ToArray(), p => p.transform),
                    Enumerable.Repeat(new Vector3(-300f, 0f, 0f), m_MenuBtns.Count).ToArray(), false, false, OpenEventWnd, null);
                break;
            case MainWndListObj.TYPE.DAILY_GIFT:
                MainScreen.self.ShowMenu(base.gameObject, Array.ConvertAll(m_MenuBtns.ToArray(), p => p.transform),
                    Enumerable.Repeat(new Vector3(-300f, 0f, 0f), m_MenuBtns.Count).ToArray(), false, false, OpenDailyGiftWnd, null);
                break;
            case MainWndListObj.TYPE.MAINHERO:
                BtnMenuWnd.GetGuildData(base.gameObject);
                break;
            case MainWndListObj.TYPE.ITEM:
                MainScreen.self.OpenItemMenuWnd(base.gameObject);
                break;
            case MainWndListObj.TYPE.WORKSHOP:
                MainScreen.self.OpenWorkShopWnd(base.gameObject);
                break;
            case MainWndListObj.TYPE.ADVENTURE:
                MainScreen.self.OpenAdvantureWnd(base.gameObject);
                break;
            case MainWndListObj.TYPE.SETTING:
                MainScreen.self.OpenSettingList(base.gameObject);
                break;
            case MainWndListObj.TYPE.ANNOUNCE:
                MainScreen.self.ShowMenu(base.gameObject, Array.ConvertAll(m_MenuBtns.ToArray(), p => p.transform),
                 Enumerable.Repeat(new Vector3(-300f, 0f, 0f), m_MenuBtns.Count).ToArray(), false, false, OpenAnnounceWnd, null);
                break;
            case MainWndListObj.TYPE.VIENTIANEBOOK:
                MainScreen.self.OpenVientianeBookWnd(base.gameObject);
                break;
        }
    }
    #endregion
    /// <summary>
    /// Toggles by calling ObjShow with the opposite of m_bShow.
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow)
        {
            // Title, background and music are set before the tutorial check, so they apply even
            // when IsShowNewHand diverts elsewhere. m_bShow is already true by then.
            MainScreen.self.ChangeTitleAndBg(501, "mainscreen_title", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
            if (IsShowNewHand()) return;
            if (!base.gameObject.activeSelf)
                base.gameObject.SetActive(true);
            // The first show builds the buttons; later shows refresh layout, hero picture and
            // badges.
            Init();
            if (!m_bGreetingVoice)
            {
                m_bGreetingVoice = true;
                ProtoHero hero = new ProtoHero(GData.PlayerParams.GetMainHero());
                if (hero.XmlData != null)
                {
                    GData.soundManager.PlayVoice("Tg02", hero.XmlData.uPicid.ToString(),true);
                }
            }
            // After the level-up check, the buttons go to ShowMenu with an X offset of 150 and no
            // callback. C2M_GetCountByBtnMenuWnd is posted on every completed show.
            MainScreen.self.CheckLvUpNewHand();
            MainScreen.self.ShowMenu(base.gameObject, Array.ConvertAll(m_MenuBtns.ToArray(), p => p.transform),
              Enumerable.Repeat(new Vector3(150f, 0f, 0f), m_MenuBtns.Count).ToArray(), true, false, null, null);
            NetworkTask.PostPacket(new C2M_GetCountByBtnMenuWnd());
        }
        else
        {
            if (base.gameObject.activeSelf)
                base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true when it has redirected instead of letting the panel show. Tutorial flags are
    /// tested in a fixed order and only the first unmet one acts: empty name, party edit, hero use,
    /// first line, bag, PvP (skipped for CHL), shop, then the 7-day popup from level 5. Only after
    /// all of these are pending weekly gift, daily gift and announcement popups considered.
    /// </summary>
    public bool IsShowNewHand()
    {
        if (GData.PlayerParams.m_SelfData.pName == string.Empty)
        {
            MainScreen.self.CloseWnd();
            NewHandWnd.ShowNewHand(1, new NewHandWnd.EndDo(MainScreen.self.OpenCreateRoleWnd));
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_PARTY_EDIT))
        {
            MainScreen.self.CloseWnd();
            NewHandWnd.ShowNewHand(2, new NewHandWnd.EndDo(MainScreen.self.OpenTeamEditWnd));
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_WITH_USE_HERO))
        {
            // Saves party 0 with its first slot set to 0 and the other five slots copied from the
            // stored party, then reopens team editing.
            C2M_SaveParty hotkey = new C2M_SaveParty();
            DB_PARTY party = GData.PlayerParams.GetPartyByNum(0);
            hotkey.HeroUniqIDs = new long[] { 0, party.lMain2, party.lMain3, party.lMain4, party.lSub1, party.lSub2 };
            hotkey.cPartyNum = 0;

            NetworkTask.PostPacket(hotkey);

            MainScreen.self.CloseWnd();
            MainScreen.self.OpenTeamEditWnd();
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_SET_FIRSTLINE_0))
        {
            // Sets the map page to 2 before opening the map window.
            MapWnd.m_NowPage = 2;
            MainScreen.self.OpenMapWndInner();
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_BAG_STRONG_OVER))
        {
            // These steps call Init first, so the buttons exist while the tutorial runs.
            Init();
            NewHandWnd.ShowNewHand(6, new NewHandWnd.EndDo(MainScreen.self.OpenMainWnd));
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_PVP) && GData.GetCountry() != GameMainObject.Country.CHL)
        {
            Init();
            NewHandWnd.ShowNewHand(36, new NewHandWnd.EndDo(MainScreen.self.OpenMainWnd));
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_SHOP))
        {
            Init();
            NewHandWnd.ShowNewHand(37, null);
            return true;
        }
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_7_DAY_POP) && GData.PlayerParams.m_SelfData.nLevel >= 5)
        {
            Init();
            NewHandWnd.ShowNewHand(38, new NewHandWnd.EndDo(MainScreen.self.OpenMainWnd));
            return true;
        }
        // Popups wait while a tutorial window exists. Weekly beats daily, and daily beats
        // announcement. Only the highest pending popup is opened, but lower pending flags are
        // cleared too and chained in back keys: with all three pending, the pairs are MAIN_WND to
        // ANNOUNCE_WND, ANNOUNCE_WND to DAILY_GIFT_WND, and DAILY_GIFT_WND to WEEKLY_GIFT_WND.
        if (m_bShowWeeklyGiftWnd && NewHandWnd.m_Self == null)
        {
            m_bShowWeeklyGiftWnd = false;
            MainScreen.self.CloseWnd();
            MainScreen.self.OpenWeeklyGiftWnd();

            if (m_bShowDailyGiftWnd && NewHandWnd.m_Self == null)
            {
                m_bShowDailyGiftWnd = false;

                if (m_bOpenAnnounceWnd && NewHandWnd.m_Self == null)
                {
                    m_bOpenAnnounceWnd = false;
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ANNOUNCE_WND, BackKeys.BackBtnType.DAILY_GIFT_WND);
                }
                else
                {
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.DAILY_GIFT_WND);
                }
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.DAILY_GIFT_WND, BackKeys.BackBtnType.WEEKLY_GIFT_WND);
            }
            else if (m_bOpenAnnounceWnd && NewHandWnd.m_Self == null)
            {
                m_bOpenAnnounceWnd = false;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ANNOUNCE_WND, BackKeys.BackBtnType.WEEKLY_GIFT_WND);
            }
            else
            {
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.WEEKLY_GIFT_WND);
            }

            MainScreen.self.m_MainMenu[0].isChecked = true;

            return true;
        }
        else if (m_bShowDailyGiftWnd && NewHandWnd.m_Self == null)
        {
            m_bShowDailyGiftWnd = false;
            MainScreen.self.CloseWnd();
            MainScreen.self.OpenDailyGiftWnd();

            if (m_bOpenAnnounceWnd && NewHandWnd.m_Self == null)
            {
                m_bOpenAnnounceWnd = false;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ANNOUNCE_WND, BackKeys.BackBtnType.DAILY_GIFT_WND);
            }
            else
            {
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.DAILY_GIFT_WND);
            }

            MainScreen.self.m_MainMenu[0].isChecked = true;

            return true;
        }
        else if (m_bOpenAnnounceWnd && NewHandWnd.m_Self == null)
        {
            m_bOpenAnnounceWnd = false;
            MainScreen.self.OpenAnnounceWnd(true);
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Does nothing when the shop street window already exists, so the back-key entry is added only
    /// when this call opens it.
    /// </summary>
    public void OpenStoreWnd()
    {
        if (null == MainScreen.self.m_ShopStreetWnd)
            MainScreen.self.OpenShopStreetWnd(null);
        else
            return;
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.SHOP_STREET_WND);
    }
    public void OpenSignWnd()
    {
        MainScreen.self.OpenCharmShopWnd();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.CHARM_SHOP_WND);
    }
    void OnDestroy()
    {
        // Sets the global GData.g_NeedUnload flag when this window is destroyed.
        GData.g_NeedUnload = true;
    }
}
