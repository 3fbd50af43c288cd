/*
 * Builds and runs the point-purchase window. On each show, Init sets up the country-specific
 * helper buttons and one BuyPointBtn per point product from game data; this setup runs only once.
 * On JP and TW it then asks the native layer for the store inventory. A buy click goes to
 * server-side BS game billing for CH regions, and to native in-app billing elsewhere. On the
 * in-app path, records already held in the shared static m_Iabs are resent to the server instead
 * of starting a new purchase. Each button's purchase state follows whether m_Iabs holds a record
 * for its SKU.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Oblefen.Tasks;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class BuyPointWnd : GeneralWnd<BuyPointWnd>
{
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    public GameObject m_MyCard;
    public GameObject m_VIPHelpBtn;
    public GameObject m_NoahBtn;
    public GameObject m_PointCheckBtn;
    public GameObject m_BuyPointLawBtn;

    /// <summary>
    /// Store purchase record: pJson and pSignature are what gets sent to the server, and pProduct
    /// is the SKU every lookup compares against.
    /// </summary>
    public class InAppBilling
    {
        public string pJson;
        public string pSignature;
        public string pProduct;
        public string pToken;
    }
    /// <summary>
    /// Static, so the records outlive any window instance and the static GetSendInAppBilling can
    /// read them; the whole list is always sent together.
    /// </summary>
    public static List<InAppBilling> m_Iabs = new List<InAppBilling>();
    public List<BuyPointBtn> m_DragMenuBtns = new List<BuyPointBtn>();
    /// <summary>
    /// Guards the one-time block in Init, so handlers are added and buttons are created only on the
    /// first show.
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// Product picked by the last OnBuyPoint on the in-app path; GoAskToBuy reads it, so OnBuyPoint
    /// must have run first.
    /// </summary>
    _IAB_ tIabData = null;
    /// <summary>
    /// Runs on every show: the guarded block runs once, while the inventory request at the end
    /// repeats each time.
    /// </summary>
    void Init()
    {
        if (!m_bInit)
        {
            // CH regions, and TW with the SSF_NOSTORE switch, get only the VIP help button. JP
            // shows VIP help, law and point check, and wires the Noah handler while keeping that
            // button hidden. Any other country hides VIP help and law and leaves the other two as
            // the prefab has them.
            if (GData.GetCountry() == GameMainObject.Country.CH
                || GData.GetCountry() == GameMainObject.Country.CHT
                || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                UIEventListener.Get(m_VIPHelpBtn).onClick += OpenVIPHelpWnd;
                m_VIPHelpBtn.gameObject.SetActive(true);
                m_BuyPointLawBtn.gameObject.SetActive(false);
                m_NoahBtn.gameObject.SetActive(false);
                m_PointCheckBtn.gameObject.SetActive(false);
            }
            else if ((GData.GetCountry() == GameMainObject.Country.TW
                  || GData.GetCountry() == GameMainObject.Country.TWT)
                  && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
            {
                UIEventListener.Get(m_VIPHelpBtn).onClick += OpenVIPHelpWnd;
                m_VIPHelpBtn.gameObject.SetActive(true);
                m_NoahBtn.gameObject.SetActive(false);
                m_PointCheckBtn.gameObject.SetActive(false);
                m_BuyPointLawBtn.gameObject.SetActive(false);
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP
                     || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                UIEventListener.Get(m_VIPHelpBtn).onClick += OpenVIPHelpWnd;
                UIEventListener.Get(m_BuyPointLawBtn).onClick += OpenBuyPointLawWnd;
                UIEventListener.Get(m_PointCheckBtn).onClick += OpenPointCheckWnd;
                UIEventListener.Get(m_NoahBtn).onClick += OpenPheckNoahWnd;
                m_BuyPointLawBtn.gameObject.SetActive(true);
                m_VIPHelpBtn.gameObject.SetActive(true);
                m_PointCheckBtn.gameObject.SetActive(true);
                m_NoahBtn.gameObject.SetActive(false);
            }
            else
            {
                m_VIPHelpBtn.gameObject.SetActive(false);
                m_BuyPointLawBtn.gameObject.SetActive(false);
            }

            // JP has its own button prefab; the loaded object only serves as a template for the
            // clones and is destroyed after the loop.
            GameObject tIabPrefab = null;
            if (GData.GetCountry() == GameMainObject.Country.JP
                    || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                tIabPrefab = GData.dataLoadManager.LoadObject("BuyPointBtn_JP", "ResGUI/BuyPointWnd/");
            }
            else
            {
                tIabPrefab = GData.dataLoadManager.LoadObject("BuyPointBtn", "ResGUI/BuyPointWnd/");
            }
            // Walks the IAB table by index until GetByIndex returns null, so the loop has no bound
            // of its own; only T_POINT entries get a button.
            for (int i = 0; ; ++i)
            {
                var tIab = _GAMEDATA_<string, _IAB_>.GetByIndex(i);
                if (tIab == null) break;
                if (tIab.type != _IAB_.Type.T_POINT) continue;
                var tBtn = ((GameObject)GameObject.Instantiate(tIabPrefab.gameObject)).GetComponent<BuyPointBtn>();
                tBtn.gameObject.SetActive(true);
                tBtn.UpdateData(tIab);
                tBtn.transform.parent = m_DragPanelGrid.transform;
                tBtn.transform.localPosition = Vector3.zero;
                tBtn.m_DragPanelContent.draggablePanel = m_DragPanel;
                tBtn.m_BuyPointWnd = this;
                // Subtracts the price from -1 and wraps the result to uint: a price of 120 gives
                // 4294967175 and 500 gives 4294966795. A higher price gives a smaller number with
                // the same digit count, so sorting by name runs from the dearest product to the
                // cheapest.
                tBtn.name = ((uint)(-1 - tIab.nPrice)).ToString();
                m_DragMenuBtns.Add(tBtn);
            }
            // Lays out the grid once, after all buttons have been parented.
            m_DragPanelGrid.Reposition();
            GameObject.DestroyImmediate(tIabPrefab.gameObject);
            m_bInit = true;
        }

        if (GData.GetCountry() == GameMainObject.Country.JP
                || GData.GetCountry() == GameMainObject.Country.JPT
                || GData.GetCountry() == GameMainObject.Country.TW
                || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            // The answer comes back through the native layer, which calls onQueryInventoryFinished
            // on the GameMainObject object.
            TELRELIN.Native.RequestProduct("GameMainObject", "onQueryInventoryFinished");
        }
    }

    /// <summary>
    /// Ignores null data and any click that CanClickBtn(5) rejects, then picks the billing path by
    /// country.
    /// </summary>
    public void OnBuyPoint(_IAB_ iabData)
    {
        if (iabData == null)
        {
            return;
        }

        if (!GData.PlayerParams.CanClickBtn(5))
        {
            return;
        }

        if (GData.GetCountry() == GameMainObject.Country.CH
            || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            BSGameBilling(iabData.pSku);
        }
        else
        {
            // If m_Iabs has a record for this SKU, the native buy prompt is skipped and every
            // stored record is posted to the server; without one, the native layer is asked to
            // buy.
            InAppBilling tInApp = m_Iabs.Find((x) => { return x.pProduct == iabData.pSku; });
            tIabData = iabData;
            if (tInApp == null)
            {
                TELRELIN.Native.AskToBuy(iabData.pSku, "GameMainObject", "onQueryInventoryFinished");
            }
            else
            {
                GData.gameMainObject.StartCoroutine(NetworkTask.ConnectingPostPacket(GetSendInAppBilling(), OnTimeout, null));
            }
            // Written on every non-CH click, before any purchase result is known.
            PlayerPrefs.SetString("CheckToUpdatePoint", "true");
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Repeats the non-CH branch of OnBuyPoint for the product kept in tIabData.
    /// </summary>
    public void GoAskToBuy()
    {
        InAppBilling tInApp = m_Iabs.Find((x) => { return x.pProduct == tIabData.pSku; });
        if (tInApp == null)
        {
            TELRELIN.Native.AskToBuy(tIabData.pSku, "GameMainObject", "onQueryInventoryFinished");
        }
        else
        {
            GData.gameMainObject.StartCoroutine(NetworkTask.ConnectingPostPacket(GetSendInAppBilling(), OnTimeout, null));
        }
        PlayerPrefs.SetString("CheckToUpdatePoint", "true");
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Packs every stored record into index-aligned arrays, so entry i of pJson and entry i of
    /// pSignature belong to the same purchase; an empty list gives empty arrays.
    /// </summary>
    public static C2M_InAppBilling GetSendInAppBilling()
    {
        var tPacket = new C2M_InAppBilling();
        tPacket.login_id = TitleTask.m_lLoginID;
        tPacket.pJson = new string[m_Iabs.Count];
        tPacket.pSignature = new string[m_Iabs.Count];
        for (int i = 0; i < m_Iabs.Count; ++i)
        {
            tPacket.pJson[i] = m_Iabs[i].pJson;
            tPacket.pSignature[i] = m_Iabs[i].pSignature;
        }
        return tPacket;
    }
    public void BSGameBilling(string iabSku)
    {
        NetworkTask.PostPacket(new C2M_BSGameBilling()
        {
            iabSku = iabSku
        });
    }
    /// <summary>
    /// Looks up the product by SKU and starts the channel's payment SDK with its price, points and
    /// name plus the given trade number. BILIBILI and SHAREJOY need the account string to parse as
    /// an Int32, since Convert.ToInt32 throws otherwise.
    /// </summary>
    public void TalkToBSGameSDK(string iabSku, string out_trade_no)
    {
        _IAB_ iab = _GAMEDATA_<string, _IAB_>.GetData(iabSku);
        if (iab != null)
        {
            switch (GData.GetChannels())
            {
                case GameMainObject.Channels.BILIBILI:
                case GameMainObject.Channels.SHAREJOY:
                    BSGameSdk.pay(Convert.ToInt32(TitleTask.m_pAccount), GData.PlayerParams.m_BSGameName, GData.PlayerParams.m_SelfData.pName, GData.PlayerParams.m_ServerId, iab.nPrice, iab.nPoint, out_trade_no, iab.pName, iab.pSku, TitleTask.m_uSid.ToString());
                    break;
                case GameMainObject.Channels.UC:
                case GameMainObject.Channels.BAIDU:
                case GameMainObject.Channels.CH360:
                case GameMainObject.Channels.MI:
                case GameMainObject.Channels.SINA:
                case GameMainObject.Channels.CH178:
                case GameMainObject.Channels.CH766:
                case GameMainObject.Channels.PTBUS:
                case GameMainObject.Channels.LJ:
                case GameMainObject.Channels.WDJ:
                    // The reply goes to UCBillingCallback on this object; the last argument joins
                    // sid, SKU and channel name with commas.
                    TELRELIN.Native.UCBilling(name, "UCBillingCallback", iab.nPrice.ToString(), _STRINGDATA_.GetString(184), iab.nPoint.ToString(), out_trade_no, iab.pName, TitleTask.m_uSid + "," + iab.pSku + "," + GData.GetChannels().ToString());
                    break;
            }
            // The 300-second connecting overlay is shown for any known SKU, including channels the
            // switch does not list.
            NetworkTask.ShowConnectingObject(300.0f);
        }
        else
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1284));
        }
    }
    /// <summary>
    /// The literal "failed" removes the overlay and shows string 1284 if that string is non-empty;
    /// any other value takes the success branch.
    /// </summary>
    public void UCBillingCallback(string tradeNo)
    {
        if (tradeNo == "failed")
        {
            NetworkTask.DestroyConnectingObject();
            if (_STRINGDATA_.GetString(1284) != string.Empty)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1284));
            }
        }
        else
        {
            // The check-connect packet and its alert are both sent only when string 1285 is
            // non-empty.
            if (_STRINGDATA_.GetString(1285) != string.Empty)
            {
                C2M_BSGameCheckConnect tUpdatePacket = new C2M_BSGameCheckConnect();
                tUpdatePacket.login_id = TitleTask.m_lLoginID;
                GData.gameMainObject.StartCoroutine(NetworkTask.ConnectingPostPacket(tUpdatePacket, OnTimeout, null));
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1285));
            }
        }
    }

    /// <summary>
    /// Completion callback for ConnectingPostPacket; button states are refreshed only when bState
    /// is false.
    /// </summary>
    void OnTimeout(bool bState, object param)
    {
        if (false == bState)
        {
            UpdatePurchaseState();
        }
    }

    /// <summary>
    /// Each button gets true when m_Iabs holds no record for its SKU, and false when it does; null
    /// entries are skipped.
    /// </summary>
    public void UpdatePurchaseState()
    {
        foreach(var tItem in m_DragMenuBtns)
        {
            var tBtn = tItem;
            if (tBtn == null) continue;
            InAppBilling tInApp = m_Iabs.Find((x) => { return x.pProduct == tBtn.m_IabData.pSku; });
            tBtn.UpdateBtnPurchaseState(null == tInApp);
        }
    }

    /// <summary>
    /// Showing activates the object first, then runs Init every time, so the inventory request
    /// repeats on each show; bChangeTitle set to false skips the title and background change.
    /// </summary>
    public void ObjShow(bool bShow, bool bChangeTitle = true)
    {
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            Init();
            if (bChangeTitle)
            {
                MainScreen.self.ChangeTitleAndBg(7104, "mainscreen_title_tan");
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Init must come before UpdatePage, because it sets the page and the maximum level that
    /// UpdatePage reads.
    /// </summary>
    void OpenVIPHelpWnd(GameObject go)
    {
        GeneralWnd<VIPHelpWnd>.Create("VIPHelpWnd", "ResGUI/BuyPointWnd/", false);
        var tWnd = GeneralWnd<VIPHelpWnd>.m_Self;
        tWnd.transform.parent = GData.m_MainPanel.transform;
        tWnd.transform.localPosition = new Vector3(0, 0, -1500);
        tWnd.gameObject.SetActive(true);
        tWnd.Init();
        tWnd.UpdatePage();
        tWnd.PlayAnim(true);
    }
    
    /// <summary>
    /// Reuses the generic rule window, parented to this window rather than the main panel, and
    /// fills string 1289 with the player's points and free points.
    /// </summary>
    void OpenPointCheckWnd(GameObject go)
    {
        GeneralWnd<GuildMoneyTreeRuleObj>.Create("RuleObj", "ResGUI/CommonWnd/", false);
        var tWnd = GeneralWnd<GuildMoneyTreeRuleObj>.m_Self;
        tWnd.transform.parent = transform;
        tWnd.transform.localPosition = new Vector3(0, 0, -100);
        tWnd.gameObject.SetActive(true);
        tWnd.m_Title.text = _STRINGDATA_.GetString(1288);
        tWnd.m_Content.text = string.Format(_STRINGDATA_.GetString(1289), GData.PlayerParams.m_SelfData.nPoints, GData.PlayerParams.m_SelfData.nFreePoints);
        tWnd.PlayAnim(true);
    }

    void OpenBuyPointLawWnd(GameObject go)
    {
        GeneralWnd<BuyPointLawWnd>.Create("BuyPointLawWnd", "ResGUI/BuyPointWnd/", false);
        var tWnd = GeneralWnd<BuyPointLawWnd>.m_Self;
        tWnd.transform.parent = GData.m_MainPanel.transform;
        tWnd.transform.localPosition = new Vector3(0, 0, -1500);
        tWnd.gameObject.SetActive(true);
        // m_Url is set before Init runs.
        tWnd.m_Url = WWWResLoader.WWW_FRONTSTART_URL + "buypointlaws.txt";
        tWnd.Init();
        tWnd.PlayAnim(true);
    }

    void OpenPheckNoahWnd(GameObject go)
    {
        // Confirming the yes/no dialog calls OpenBannerWall.
        AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(2015), null, OpenBannerWall, _STRINGDATA_.GetString(2017), _STRINGDATA_.GetString(2016), false, false, false);
    }

    public void OpenBannerWall()
    {
    }
}
