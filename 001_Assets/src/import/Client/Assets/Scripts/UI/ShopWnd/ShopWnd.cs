/*
 * Runs the shop menu screen. The first time it is shown, it builds a scrollable column of buttons
 * and wires each one to a handler; every later show only re-lays them out. Most handlers register
 * a back-key pair with MainScreen. They then pass every button transform to MainScreen.ShowMenu
 * with an x offset of -700 and a callback that opens a child window. Child windows are created on
 * first use, parented under this object and cached in the public fields. Two handlers instead ask
 * a yes/no question whose yes answer posts a purchase packet for a fixed shop entry.
 */
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;

public class ShopWnd : MonoBehaviour
{
    /// <summary>
    /// Filled by CreateBuyShopWnd the first time OpenCWnd03 runs; OpenBuyShopWnd expects it to be
    /// set by then.
    /// </summary>
    public BuyShopWnd m_BuyShopWnd;
    public CharmShopWnd m_CharmShopWnd;
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    /// <summary>
    /// Filled once by Init, in the same order as its callback array. Every ShowMenu call builds
    /// both its transform array and its offset array from this list, so the two arrays always have
    /// equal length.
    /// </summary>
    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();
    public RecoverApWnd m_RecoverApWnd;
    public BuyPointWnd m_BuyPointWnd;

    /// <summary>
    /// Set in Start; until then CloseChildWnd returns at once, so a show that comes before Start
    /// destroys no child windows.
    /// </summary>
    bool m_bStart = false;
    bool m_bInit = false;
    /// <summary>
    /// Last visibility requested through ObjShow(bool); the parameterless ObjShow flips it.
    /// </summary>
    bool m_bShow = false;

    private void Start()
    {
        m_bStart = true;
    }

    /// <summary>
    /// Uses DestroyImmediate, so the old windows are gone before CreateAndOpenBuyPointWnd loads a
    /// new one. A destroyed Unity object compares equal to null, so a repeat call skips it.
    /// </summary>
    public void CloseChildWnd()
    {
        if (!m_bStart)
        {
            return;
        }
        if (MainScreen.self.m_DrawCardWnd != null)
        {
            DestroyImmediate(MainScreen.self.m_DrawCardWnd.gameObject);
        }
        if (m_BuyPointWnd != null)
        {
            DestroyImmediate(m_BuyPointWnd.gameObject);
        }
    }

    void Init()
    {
        if (m_bInit == false)
        {
            // String-table ids and click handlers are paired by index; both arrays must stay the
            // same length, or callBack[i] goes out of range.
            uint[] strData = new uint[] { 1201, 1202, 1203, 1218, 1227, 1228 };
            UIEventListener.VoidDelegate[] callBack = new UIEventListener.VoidDelegate[] { OpenDrawCardWnd, OpenBuyPointWnd, OpenCWnd03, OpenCWnd04, OpenCWnd05, OpenCWnd06 };

            // When this system switch is on, a seventh button (string 1261) is added, wired to the
            // charm shop handler OpenCWnd07.
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.FreeAPChange))
            {
                strData = new uint[] { 1201, 1202, 1203, 1218, 1227, 1228, 1261 };
                callBack = new UIEventListener.VoidDelegate[] { OpenDrawCardWnd, OpenBuyPointWnd, OpenCWnd03, OpenCWnd04, OpenCWnd05, OpenCWnd06, OpenCWnd07 };
            }

            for (int i = 0; i < strData.Length; ++i)
            {
                // Each button comes from the MenuBtn01 prefab and sits under the grid. Its label
                // is read from the string table, and it is bound to the draggable panel so that
                // dragging the button scrolls the panel.
                UIImageButton iObj = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<UIImageButton>();
                iObj.gameObject.SetActive(true);
                iObj.transform.parent = m_DragPanelGrid.transform;
                iObj.transform.localPosition = Vector3.zero;
                iObj.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(strData[i]).pString;
                iObj.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
                UIEventListener.Get(iObj.gameObject).onClick += callBack[i];
                m_DragMenuBtns.Add(iObj);
            }

            m_DragPanelGrid.SetStartValue(true);
            m_bInit = true;
        }

        // Runs on every show, not only the first, so the grid layout is redone; leftover child
        // windows are then cleared.
        m_DragPanelGrid.Reposition();
        CloseChildWnd();
    }

    public void OpenDrawCardWnd(GameObject go)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.DRAW_CARD_WND);
        // The callback is the private OpenDrawCardWnd(object[]) overload, which opens MainScreen's
        // draw-card window and then destroys this shop.
        MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenDrawCardWnd, null);
    }

    public void OpenBuyPointWnd(GameObject go)
    {
        // Without the TakeAP switch, only an alert with string 1219 is shown and no back-key entry
        // is added.
        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.TakeAP))
        {
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.BUY_POINT_WND);
            MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
                false, false, CreateAndOpenBuyPointWnd, null);
        }
        else
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1219), null, false);
            return;
        }
    }

    public void OpenCWnd03(GameObject go)
    {
        if (m_BuyShopWnd == null)
        {
            CreateBuyShopWnd();
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.BUY_SHOP_WND);
        MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenBuyShopWnd, null);
    }

    /// <summary>
    /// The recover-AP window is opened by MainScreen under this window's parent, not under this
    /// window. Its tween is played right away and the reference is cached, so later clicks only
    /// replay the tween through the ShowMenu callback.
    /// </summary>
    public void OpenCWnd04(GameObject go)
    {
        if (m_RecoverApWnd == null)
        {
            MainScreen.self.OpenRecoverApWnd(this.transform.parent.gameObject, new Vector3(0, 0, -1500));
            MainScreen.self.m_RecoverApWnd.m_Tween.Play(true);
            m_RecoverApWnd = MainScreen.self.m_RecoverApWnd;
        }
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.RECOVER_AP_WND);
        MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenRecoverApWnd, null);
    }

    public void OpenCWnd05(GameObject go)
    {
        // Shop entry 201 supplies the price, name and purchase cap. The message joins string 4923
        // (filled with price plus suffix 102, and the name), the current hero limit, and
        // "bought/nNumLimit". Strings 46 and 47 label the two buttons, and yes calls BuyHeroLimit.
        var data = _GAMEDATA_<uint, _SHOPDATA_>.GetData(201);
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4923).pString, data.uPrice.ToString() + _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString, data.pName) + "\n"
        + _GAMEDATA_<uint, _STRINGDATA_>.GetData(1229).pString + GData.PlayerParams.GetHeroLimit() + "\n"
        + _GAMEDATA_<uint, _STRINGDATA_>.GetData(1230).pString + GData.PlayerParams.GetShopItemAddHeroLimit() + "/" + data.nNumLimit, BuyHeroLimit,
        null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString, true, false, false);
    }

    public void OpenCWnd06(GameObject go)
    {
        // Same dialog as OpenCWnd05, built from shop entry 211 and the item limit; yes calls
        // BuyItemLimit.
        var data = _GAMEDATA_<uint, _SHOPDATA_>.GetData(211);
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4923).pString, data.uPrice.ToString() + _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString, data.pName) + "\n"
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(1229).pString + GData.PlayerParams.GetItemLimit() + "\n"
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(1230).pString + GData.PlayerParams.GetShopItemAddItemLimit() + "/" + data.nNumLimit, BuyItemLimit,
                null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString, true, false, false);
    }

    public void OpenCWnd07(GameObject go)
    {
        if (m_CharmShopWnd == null)
        {
            CreateCharmShopWnd();
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.CHARM_SHOP_WND);
        MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenCharmShopWnd, null);
    }

    private void BuyHeroLimit()
    {
        // The shop id must match the entry shown in OpenCWnd05; one unit is bought with currency
        // code 1.
        NetworkTask.PostPacket(new C2M_BuyShopItem() { cCurrency = 1, uCount = 1, uShopID = 201 });
    }

    private void BuyItemLimit()
    {
        // Pairs with entry 211 read in OpenCWnd06.
        NetworkTask.PostPacket(new C2M_BuyShopItem() { cCurrency = 1, uCount = 1, uShopID = 211 });
    }

    private void OpenBuyShopWnd(object[] NoUse)
    {
        m_BuyShopWnd.ObjShow(true);
    }

    private void OpenCharmShopWnd(object[] NoUse)
    {
        m_CharmShopWnd.ObjShow(true);
    }

    private void OpenRecoverApWnd(object[] NoUse)
    {
        m_RecoverApWnd.m_Tween.Play(true);
    }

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


    /// <summary>
    /// Init must come before the ShowMenu call: before the first Init the button list is empty, so
    /// there would be nothing to pass. The show path uses +700 offsets, opposite to the -700 used
    /// when leaving for a child window.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(504, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
            Init();
            MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                Enumerable.Repeat(new Vector3(700, 0, 0), m_DragMenuBtns.Count).ToArray(),
                true, false, null, null);
            // While the HomeWnd new-hand flag is unset, the drag panel is disabled, so the button
            // list cannot scroll.
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.HomeWnd))
            {
                m_DragPanel.enabled = false;
            }
        }
        else
        {
            // Hiding only deactivates this object; child windows are left as they are.
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    private void OpenDrawCardWnd(object[] objs)
    {
        MainScreen.self.OpenDrawCardWnd(true);
        // Destroying this object triggers OnDestroy, which raises GData.g_NeedUnload.
        DestroyImmediate(this.gameObject);
    }

    //创建买道具界面
    public void CreateBuyShopWnd()
    {
        m_BuyShopWnd = GData.dataLoadManager.LoadObject("BuyShopWnd", "ResGUI/ShopWnd/").GetComponent<BuyShopWnd>();
        m_BuyShopWnd.transform.parent = this.transform;
        // Placed 100 world units nearer on z than this window. It is hidden right after creation
        // until OpenBuyShopWnd shows it.
        m_BuyShopWnd.transform.position = this.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_BuyShopWnd.gameObject, true);
        m_BuyShopWnd.ObjShow(false);
    }

    public void CreateCharmShopWnd()
    {
        m_CharmShopWnd = GData.dataLoadManager.LoadObject("CharmShopWnd", "ResGUI/CharmShopWnd/").GetComponent<CharmShopWnd>();
        m_CharmShopWnd.transform.parent = this.transform;
        m_CharmShopWnd.transform.position = this.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_CharmShopWnd.gameObject, true);
        m_CharmShopWnd.ObjShow(false);
    }

    public void CreateAndOpenBuyPointWnd(object[] objs)
    {
        // Clears any earlier point window before the field is overwritten, so only one copy
        // exists.
        CloseChildWnd();
        m_BuyPointWnd = GData.dataLoadManager.LoadObject("BuyPointWnd", "ResGUI/BuyPointWnd/").GetComponent<BuyPointWnd>();
        m_BuyPointWnd.transform.parent = this.transform;
        // Unlike the shop windows, the offset here is local: z -10 relative to this window.
        m_BuyPointWnd.transform.localPosition = new Vector3(0, 0, -10);
        NGUITools.SetActive(m_BuyPointWnd.gameObject, true);
        m_BuyPointWnd.ObjShow(true, true);
    }

    void OnDestroy()
    {
        // Flag read elsewhere; raised whenever the shop is destroyed, including through the
        // draw-card path.
        GData.g_NeedUnload = true;
    }
}
