/*
 * Shop-street hub screen: a set of buttons leading to the individual shops. Start wires each
 * button and shows or hides it according to system switch flags, country, player level and the
 * random shop's close time. Each Open…Wnd method registers a back-key pair from SHOP_STREET_WND to
 * its target, loads the target prefab under MainScreen and shows it with the given product array.
 * It then hides this hub through the static m_Self. ObjShow toggles the hub and resets the main
 * title when showing.
 */
using System;
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

using GameData = TELRELIN.GameData;

/// <summary>
/// Derives from GeneralWnd, whose static m_Self is what the open methods use to hide the hub.
/// </summary>
public class ShopStreetWnd : GeneralWnd<ShopStreetWnd>
{

    public GameObject m_DrawCardBtn;
    public GameObject m_BuyShopBtn;
    public GameObject m_CharmShopBtn;
    public GameObject m_PVPShopBtn;
    public GameObject m_PVEShopBtn;
    public GameObject m_BuyPointBtn;
    public GameObject m_RandomShopBtn;

    //购买物品
    public BuyShopWnd m_BuyShopWnd;

    //魅力商城
    public CharmShopWnd m_CharmShopWnd;

    //PVP商城
    public PvPShopWnd m_PvPShopWnd;

    //PVE商城
    public PvEShopWnd m_PvEShopWnd;

    /// <summary>
    /// Kept between openings so that OpenRandomShopWnd can destroy the previous instance before
    /// loading a new one.
    /// </summary>
    public RandomShopWnd m_RandomShopWnd;

    //可见属性
    bool m_bShow = false;
	// Use this for initialization
	void Start () 
    {
        // Uses += so handlers already on the buttons are kept. The five shop buttons call
        // MainScreen's data requests rather than opening windows here.
        UIEventListener.Get(m_DrawCardBtn).onClick += OpenDrawCardWnd;

        UIEventListener.Get(m_BuyPointBtn).onClick += OpenBuyPointWnd;

        UIEventListener.Get(m_BuyShopBtn).onClick += MainScreen.self.GetPointShopData;

        UIEventListener.Get(m_CharmShopBtn).onClick += MainScreen.self.GetCharmSShopData;

        UIEventListener.Get(m_PVPShopBtn).onClick += MainScreen.self.GetPVPShopData;

        UIEventListener.Get(m_PVEShopBtn).onClick += MainScreen.self.GetPVEShopData;

        UIEventListener.Get(m_RandomShopBtn).onClick += MainScreen.self.GetRandomShopData;

        //是否开放点数购买商店
        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.EF_SWITCH_BUY_POINT_SHOP))
        {
            m_BuyPointBtn.SetActive(true);
        }
        else
        {
            m_BuyPointBtn.SetActive(false);
        }

        //是否开放魅力物品兑换
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || (GData.GetCountry() != GameMainObject.Country.CH && GData.GetCountry() != GameMainObject.Country.CHT && GData.GetCountry() != GameMainObject.Country.CHL && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.KJ_SWITCH_CHARM_SHOP)))
        {
            m_CharmShopBtn.SetActive(true);
        }
        else
        {
            m_CharmShopBtn.SetActive(false);
        }

        //是否开放PVP
        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.KJ_SWITCH_PVPSHOP) && GData.PlayerParams.m_SelfData.nLevel >= 10)
        {
            m_PVPShopBtn.SetActive(true);
        }
        else
        {
            m_PVPShopBtn.SetActive(false);
        }

        // PvE needs its switch and level 30 or more; a level-20 player can see PvP but not PvE.
        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.EF_SWITCH_PVE) && GData.PlayerParams.m_SelfData.nLevel >= 30)
        {
            m_PVEShopBtn.SetActive(true);
        }
        else
        {
            m_PVEShopBtn.SetActive(false);
        }
        //开放随机商店
        if (GData.PlayerParams.m_DBShopFlag.lCloseTime <  GData.PlayerParams.GetServerTimeTicks())
        {
            m_RandomShopBtn.gameObject.SetActive(false);
        }
        else
        {
            m_RandomShopBtn.gameObject.SetActive(true);
        }

	}

    /// <summary>
    /// Showing sets title string 1287 and the mainscreen backgrounds. The activeSelf checks skip
    /// SetActive when the state already matches, and hiding leaves the title as it is.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            MainScreen.self.ChangeTitleAndBg(1287, "mainscreen_title", "mainscreen_bg", "ui01");
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void OpenDrawCardWnd(GameObject go)
    {
        // Pairs this hub with the draw-card window in the back-key stack before switching.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.DRAW_CARD_WND);

        MainScreen.self.OpenDrawCardWnd(true);

        m_Self.ObjShow(false);
    }

    public void OpenBuyShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.BUY_SHOP_WND);
        m_BuyShopWnd = GData.dataLoadManager.LoadObject("BuyShopWnd", "ResGUI/ShopWnd/").GetComponent<BuyShopWnd>();
        m_BuyShopWnd.transform.parent = MainScreen.self.transform;
        m_BuyShopWnd.transform.position = MainScreen.self.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_BuyShopWnd.gameObject, true);
        m_BuyShopWnd.ObjShow(true, aProductDatas);
        // Guarded because m_Self can be null; in that case the target window still opens and the
        // hub simply stays visible.
        if (m_Self != null)
        {
            m_Self.ObjShow(false);
        }
    }
    public void OpenCharmShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.CHARM_SHOP_WND);
        m_CharmShopWnd = GData.dataLoadManager.LoadObject("CharmShopWnd", "ResGUI/CharmShopWnd/").GetComponent<CharmShopWnd>();
        m_CharmShopWnd.transform.parent = MainScreen.self.transform;
        m_CharmShopWnd.transform.position = MainScreen.self.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_CharmShopWnd.gameObject, true);
        m_CharmShopWnd.ObjShow(true, aProductDatas);
        if (m_Self != null)
        {
            m_Self.ObjShow(false);
        }
    }

    public void OpenPVPShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.PVP_WND_SHOP);
        m_PvPShopWnd = GData.dataLoadManager.LoadObject("PvPShopWnd", "ResGUI/MapWnd/").GetComponent<PvPShopWnd>();
        m_PvPShopWnd.transform.parent = MainScreen.self.transform;
        m_PvPShopWnd.transform.position = MainScreen.self.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_PvPShopWnd.gameObject, true);
        m_PvPShopWnd.ObjShow(true, aProductDatas);
        if (m_Self != null)
        {
            m_Self.ObjShow(false);
        }
    }

    public void OpenPVEShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.PVE_SHOP_WND);
        m_PvEShopWnd = GData.dataLoadManager.LoadObject("PvEShopWnd", "ResGUI/MapWnd/").GetComponent<PvEShopWnd>();
        m_PvEShopWnd.transform.parent = MainScreen.self.transform;
        m_PvEShopWnd.transform.position = MainScreen.self.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_PvEShopWnd.gameObject, true);
        m_PvEShopWnd.ObjShow(true, aProductDatas);
        if (m_Self != null)
        {
            m_Self.ObjShow(false);
        }
    }

    public void OpenRandomShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        // Exact match with 0x1F means all five slot bits 0x01–0x10, the ones ShopObj checks for
        // slots 0–4, are set and no others. The player then gets an alert with string 3705 instead
        // of the shop.
        if(GData.PlayerParams.m_DBShopFlag.lGetFlag == 0x1F)
        {
            string comment = string.Format(GameData._STRINGDATA_.GetString(3705), GameData._STRINGDATA_.GetString(3701));
            GeneralWnd<AlertWnd>.m_Self = null;
            AlertWnd Wnd = AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, MainScreen.self.OpenMainWnd, false);
        }
        else
            if (GData.PlayerParams.m_DBShopFlag.lCloseTime < GData.PlayerParams.GetServerTimeTicks())
            {
                string comment = string.Format(GameData._STRINGDATA_.GetString(3702), GameData._STRINGDATA_.GetString(3701));
                GeneralWnd<AlertWnd>.m_Self = null;
                AlertWnd Wnd = AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, MainScreen.self.OpenMainWnd, false);
            }
            else
            {
                // The back key is registered only when no previous instance is held, so reopening
                // adds no second entry. Unity's overloaded == also treats an already destroyed
                // window as null, so that case registers again.
                if(m_RandomShopWnd == null)
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.RANDOMSHOP_WND);
                if (m_RandomShopWnd != null)
                {
                   // DestroyImmediate removes the old window at once, so it never coexists with
                   // the new instance, even for the rest of the frame.
                   MonoBehaviour.DestroyImmediate(m_RandomShopWnd.gameObject);
                }
                m_RandomShopWnd = GData.dataLoadManager.LoadObject("RandomShopWnd", "ResGUI/RandomShopWnd/").GetComponent<RandomShopWnd>();
                m_RandomShopWnd.transform.parent = MainScreen.self.transform;
                m_RandomShopWnd.transform.position = MainScreen.self.transform.position + new Vector3(0, 0, -100);
                NGUITools.SetActive(m_RandomShopWnd.gameObject, true);
                m_RandomShopWnd.ObjShow(true, aProductDatas);
                if (m_Self != null)
                {
                    m_Self.ObjShow(false);
                }
            }
    }
    public void OpenBuyPointWnd(GameObject go)
    {
        // Unlike the shop openers, this creates the window first and adds the back-key pair
        // afterwards.
        MainScreen.self.CreateAndOpenBuyPointWnd();


        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_STREET_WND, BackKeys.BackBtnType.BUY_POINT_WND);

        if (m_Self != null)
        {
            m_Self.ObjShow(false);
        }
    }
}
