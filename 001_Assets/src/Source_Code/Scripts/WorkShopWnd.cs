/*
 * Builds and manages the scrollable list of adventure-type workshop techs, one WorkshopObj per
 * tech group, together with the tech point label, a category filter and the tech reset flow.
 * ObjShow(true) activates the window and calls Init, which creates the list on the first call.
 * ResetData rebuilds the list from scratch, and UpdateData refreshes the existing entries and the
 * open detail menu in place. Entries are ordered by their GameObject names, which GetObjName
 * derives from the prerequisite chain, and the filter handlers hide entries by renaming them. A
 * reset runs from OnClickResetBtn through a confirm dialog, then the blocking checks and warnings
 * in OnClickResetBtn2, and ends in SendReset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.NetworkTasks;

public class WorkShopWnd : MonoBehaviour {

    public UILabel m_LabelFilter;
    public UILabel m_LabelTechPoints;
    public GameObject m_ResetTectPointsBtn;
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;

    /// <summary>
    /// Index of the current filter into m_SortDelegate and m_SortDelegateTipID. Clicks cycle it
    /// through 0, 1 and 2.
    /// </summary>
    byte m_cSortNum = 0;
    public List<WorkshopObj> m_DragMenuBtns = new List<WorkshopObj>();

    /// <summary>
    /// Empty until CreateWorkShopObj fills it with the three filter handlers. ClickLabelFilter
    /// indexes into it, so the filter relies on the list having been built first.
    /// </summary>
    UIEventListener.VoidDelegate[] m_SortDelegate = new UIEventListener.VoidDelegate[] {};
    public WorkShopMenu m_WorkShopMenu;
    /// <summary>
    /// Label string IDs for each filter, in the same order as the handlers in m_SortDelegate.
    /// </summary>
    uint[] m_SortDelegateTipID = new uint[3] { 5318, 5319 , 5320 };
    /// <summary>
    /// Set once CreateWorkShopObj has run from Init. ResetData rebuilds the list without changing
    /// this flag.
    /// </summary>
    bool m_bInit = false;

    bool m_bShow = false;
    void Start()
    {
        UIEventListener.Get(m_ResetTectPointsBtn).onClick = OnClickResetBtn;
        UIEventListener.Get(m_LabelFilter.gameObject).onClick = ClickLabelFilter;
    }
    void Init()
    {

        if (m_bInit == false)
        {
            CreateWorkShopObj();
            
            m_bInit = true;
        }

        m_WorkShopMenu.gameObject.SetActive(false);

        // Shows remaining/total points, e.g. a total of 10 with 4 used gives 6/10. If used exceeds
        // the total, 0 is shown as the remaining part instead of the difference.
        if (GData.PlayerParams.GetTechPoint() >= GData.PlayerParams.GetUsedTechPoint())
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), (GData.PlayerParams.GetTechPoint() - GData.PlayerParams.GetUsedTechPoint()) + "/" + GData.PlayerParams.GetTechPoint());
        }
        else
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), 0 + "/" + GData.PlayerParams.GetTechPoint());
        }
    }
    void OnClickResetBtn(GameObject go)
    {
        // The reset requires special shop product 9004. Without it, the button does nothing.
        DB_SHOP_ITEM_DATA shopitem = GData.PlayerParams.GetSpecialProduct(9004);


        if (shopitem == null) 
            return;

        string itemName = _GAMEDATA_<uint, _ITEMDATA_>.GetData(1013).pName;
        // Finds the player's stack whose uXID is 1013. Its count is shown in both dialogs, and the
        // count is 0 when the player has no such stack.
        DB_ITEM_DATA itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find((r) =>
        {
            return r.uXID == 1013;
        });

        uint nResetCost = 0;
        if (itemData == null)
        {
            nResetCost = 0;
        }
        else
        {
            nResetCost = itemData.uNum;
        }

       
            // When the player holds at least one of the item, the dialog offers the item.
            // Otherwise it shows the price of product 9004. In both cases, a yes continues to
            // OnClickResetBtn2.
            if (itemData != null && itemData.uNum > 0)
            {
                AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500)
                    , string.Format(_STRINGDATA_.GetString(2003), _STRINGDATA_.GetString(2005), TELRELIN.GameData._GAMEDATA_<uint, _ITEMDATA_>.GetData(1013).pName, string.Empty)
                    + "\n" + string.Format(_STRINGDATA_.GetString(5499), itemName, nResetCost.ToString()) + "\n" + _STRINGDATA_.GetString(4930),
                    OnClickResetBtn2);
            }
            else
            {
                AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500)
                    , string.Format(_STRINGDATA_.GetString(2001), shopitem.uShopProductPrice, _STRINGDATA_.GetString(102), _STRINGDATA_.GetString(2005))
                    + "\n" + string.Format(_STRINGDATA_.GetString(5499), itemName, nResetCost.ToString()) + "\n" + _STRINGDATA_.GetString(4930),
                   OnClickResetBtn2, null, string.Empty, string.Empty, true);
            }

    }
    void OnClickResetBtn2()
    {
        // Any adventure record in slots 1 to limit - 1 blocks the reset with an alert. Slot 0 is
        // not checked.
        for (byte i = 1; i < GData.PlayerParams.GetAdvantureLimit(); ++i)
        {
            DB_ADVANTURE_DATA data = null;
            GData.PlayerParams.m_AdvantureDatas.TryGetValue(i, out data);
            if (data != null)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                    _GAMEDATA_<uint, _STRINGDATA_>.GetData(5328).pString, null);
               
                return;
            }
        }

        // Outside the CH, CHT and CHL regions, having more than 20 friends also blocks the reset.
        if (GData.PlayerParams.GetFriendNum() > 20 && GData.GetCountry() != GameMainObject.Country.CH && GData.GetCountry() != GameMainObject.Country.CHT && GData.GetCountry() != GameMainObject.Country.CHL)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5329).pString, 20), null);
            
            return;
        }

        bool bCheck = false;
        bool bCheck2 = false;
        bool bCheck3 = false;
        int nCheckValue = 0;
        // Regional AP thresholds. Going over a threshold only adds a warning line and does not
        // block the reset.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            nCheckValue = 60;
        }
        else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            nCheckValue = 20;
        }
        else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            nCheckValue = 60;
        }
        else
        {
            nCheckValue = 20;
        }

        // AP is computed for the current server time and AP limit.
        if (GData.PlayerParams.GetAP(GData.PlayerParams.GetServerTimeTicks(), GData.PlayerParams.GetApLimit()) > nCheckValue)
        {
            bCheck = true;
        }

        int nCurrentMeltExp = 0;
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            nCurrentMeltExp = 100000;
        }
        else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            nCurrentMeltExp = 20000;
        }

        else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            nCurrentMeltExp = 100000;
        }
        else
        {
            nCurrentMeltExp = 20000;
        }

        // Melting-pot experience above the regional value sets the second warning. The values
        // match those WorkShopMenu uses as the base for cType 6.
        if (GData.PlayerParams.m_SelfData.nMeltingPotExp > nCurrentMeltExp)
        {
            bCheck2 = true;
        }
        // Parties whose cost exceeds the cap for the player's level are passed to UpdateParty
        // here, before the player confirms, and are named in the warning.
        DB_PARTY[] partys = GData.PlayerParams.m_Party.ToArray();
        List<DB_PARTY> partysNeedWipe = new List<DB_PARTY>();
        for (int i = 0; i < partys.Length; ++i)
        {
            if (GData.PlayerParams.CalcPartyCost(partys[i]) >
                (int)_EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel))
            {
                GData.PlayerParams.UpdateParty(partys[i]);

                partysNeedWipe.Add(partys[i]);
                bCheck3 = true;
            }
        }

        if (bCheck || bCheck2 || bCheck3)
        {
            string str = string.Empty;

            if (bCheck)
            {
                str += _STRINGDATA_.GetString(5324) + "\n";
            }
            if (bCheck2)
            {
                str += _STRINGDATA_.GetString(5325) + "\n";
            }
            if (bCheck3)
            {
                string strParties = string.Empty;
                foreach (DB_PARTY party in partysNeedWipe)
                {
                    // Party names come from string IDs offset by cNum, e.g. cNum 2 gives 4603.
                    // Each name is followed by a comma and a space.
                    strParties += _STRINGDATA_.GetString(4601u + party.cNum) + ", ";
                }
                str += string.Format(_STRINGDATA_.GetString(5326), strParties);
            }

            str += _STRINGDATA_.GetString(5327);
            // If any warning applies, the reset waits for a yes in this dialog. If none applies,
            // the reset is sent at once.
            AlertYesNo alert = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), str, SendReset);

        }
        else
        {
            SendReset();
        }
    }
    void SendReset()
    {
        // The packet has no fields set, and this method changes no local state.
        C2M_TechReset ps = new C2M_TechReset();
        NetworkTask.PostPacket(ps);

    }

    void ClickLabelFilter(GameObject go)
    {
        // Moves to the next filter. The byte cast turns 256 into 0, and ClickLabelFilter(byte)
        // wraps index 3 back to 0.
        ClickLabelFilter((byte)(m_cSortNum + 1));
    }

    void ClickLabelFilter(byte cSortNum)
    {
        if (m_cSortNum >= 255)
        {
            return;
        }
        m_cSortNum = cSortNum;
        
        // With three handlers, any index of 3 or more falls back to 0, so clicks cycle through
        // all, system and battle.
        if (m_cSortNum >= m_SortDelegate.Length)
        {
            m_cSortNum = 0;
        }

        m_LabelFilter.text = _STRINGDATA_.GetString(m_SortDelegateTipID[m_cSortNum]);
        // The handler is called with a null GameObject, and none of the three handlers reads that
        // argument.
        m_SortDelegate[m_cSortNum](null);

    }

    void CreateWorkShopObj()
    {
        // The loaded template is parented here only to be cloned, and it is destroyed after the
        // loop.
        GameObject obj =  GData.dataLoadManager.LoadObject("WorkshopObj", "ResGUI/WorkShopWnd/");

        WorkshopObj workshopObj = obj.GetComponent<WorkshopObj>();
        workshopObj.transform.parent = transform;

        // Each key of MaxTechLv is treated as a tech group and gets at most one entry.
        foreach (uint id in _WORKSHOPDATA_.MaxTechLv.Keys.ToArray())
        {
            
            bool bCheck = false;
     
            uint nMaxTechID = GData.PlayerParams.GetMaxLevelTechID(id); 

            _WORKSHOPDATA_ data = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(nMaxTechID);

            // No record for the highest learned ID means the group is unlearned. In that case its
            // first level, id*100+1, is shown, and bCheck tells WorkshopObj.UpdateData that the
            // tech is unlearned.
            if (data == null)
            {

                bCheck = true;
                data = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(id*100+1);
            }
            // Only T_ADVANTURE techs get an entry, and other shop types are skipped.
            if (data.ShopType != _WORKSHOPDATA_.SHOP_TYPE.T_ADVANTURE)
            {
                continue;
            }

            
            WorkshopObj temp = ((GameObject)Instantiate(workshopObj.gameObject)).GetComponent<WorkshopObj>();
            temp.transform.parent = m_DragPanelGrid.transform;
            temp.transform.localPosition = Vector3.zero;

            // Links the entry's drag contents to this window's panel so that dragging an entry
            // scrolls the list.
            temp.m_DragPanelContents.draggablePanel = m_DragPanel;

            temp.m_WorkShopWnd = this;

            temp.name = GetObjName(data.id);

            NGUITools.SetActive(temp.gameObject, true);
            temp.UpdateData(data, bCheck);
            m_DragMenuBtns.Add(temp);

        }

        Destroy(workshopObj.gameObject);

        // Sorting by name puts m_DragMenuBtns in the order that GetObjName produces.
        m_DragMenuBtns.Sort(((x,y)=>{
        return x.name.CompareTo(y.name);
        }));
        m_SortDelegate = new UIEventListener.VoidDelegate[]{SortByAll, SortBySystem, SortByBattle};

        // Applies the first filter, which activates every entry and lays out the grid.
        ClickLabelFilter(0);
        
    }
    void SortByAll(GameObject go)
    {
        foreach (WorkshopObj obj2 in m_DragMenuBtns)
        {
            obj2.gameObject.SetActive(true);
            // Restores the chain-derived name, because the other filters overwrite the names of
            // hidden entries.
            obj2.name = GetObjName(obj2.GetWorkShopDataID());
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();
    }
    void SortBySystem(GameObject go)
    {
        foreach (WorkshopObj obj2 in m_DragMenuBtns)
        {
            // GetSortNum 1 keeps an entry visible in this filter. SortByBattle does the same for
            // 2.
            if (obj2.GetSortNum() == 1)
            {
                obj2.gameObject.SetActive(true);
                obj2.name = GetObjName(obj2.GetWorkShopDataID());
            }
            else
            {
                obj2.gameObject.SetActive(false);
                // Hidden entries are renamed to uint.MaxValue, "4294967295", which compares after
                // the zero-padded names that GetObjName returns.
                obj2.name = uint.MaxValue.ToString();
            }
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();
    }
    void SortByBattle(GameObject go){
     foreach (WorkshopObj obj2 in m_DragMenuBtns)
        {
            if (obj2.GetSortNum() == 2)
            {
                obj2.gameObject.SetActive(true);
                obj2.name = GetObjName(obj2.GetWorkShopDataID());
            }
            else
            {
                obj2.gameObject.SetActive(false);
                obj2.name = uint.MaxValue.ToString();
            }
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();    
    }

    public void OpenWorkShopMenu(_WORKSHOPDATA_ workShopData, bool bUnlearn)
    {

        // The panel is placed at z -50, filled with the chosen record, and then slid in by +700 on
        // x. Its cancel handler slides it back by -700.
        m_WorkShopMenu.transform.localPosition = new Vector3(0, 0, -50);
        m_WorkShopMenu.gameObject.SetActive(true);
        m_WorkShopMenu.UpdateData(workShopData, bUnlearn);

        MainScreen.self.ShowMenu(gameObject,
        new Transform[] { m_WorkShopMenu.transform },
        Enumerable.Repeat(new Vector3(700, 0, 0), 1).ToArray(),
        true, false);
    }

    public void UpdateData()
    {
        foreach (WorkshopObj workshopObj in m_DragMenuBtns)
        {
            if (workshopObj != null)
            { 
                workshopObj.UpdateData();
            }
        }
        // The detail menu is refreshed only while it is visible, and it reuses the tech it last
        // showed.
        if (m_WorkShopMenu.gameObject.activeInHierarchy)
        {
            m_WorkShopMenu.UpdateData();
        }

        if (GData.PlayerParams.GetTechPoint() >= GData.PlayerParams.GetUsedTechPoint())
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), (GData.PlayerParams.GetTechPoint() - GData.PlayerParams.GetUsedTechPoint()) + "/" + GData.PlayerParams.GetTechPoint());
        }
        else
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), 0 + "/" + GData.PlayerParams.GetTechPoint());
        }
    }

    public void ResetData()
    {
        foreach (WorkshopObj workshopObj in m_DragMenuBtns)
        {
            if (workshopObj != null)
            {
                // DestroyImmediate removes the old entries at once, whereas Destroy would wait
                // until the end of the frame. This way the grid layout that CreateWorkShopObj
                // triggers sees only the new entries.
                DestroyImmediate(workshopObj.gameObject);
            }
        }
        m_DragMenuBtns.Clear();
        CreateWorkShopObj();

        m_WorkShopMenu.gameObject.SetActive(false);

        if (GData.PlayerParams.GetTechPoint() >= GData.PlayerParams.GetUsedTechPoint())
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), (GData.PlayerParams.GetTechPoint() - GData.PlayerParams.GetUsedTechPoint()) + "/" + GData.PlayerParams.GetTechPoint());
        }
        else
        {
            m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5317), 0 + "/" + GData.PlayerParams.GetTechPoint());
        }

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

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(1104, "mainscreen_title_tan", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");

            // Shows tutorial 17 until the NHF_17_garden flag is set.
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_17_garden))
            {
                NewHandWnd.ShowNewHand(17);
            }
            Init();
            // Init runs before ShowMenu so that the first open already has entries to slide in.
            StartCoroutine(LateSound());
             MainScreen.self.ShowMenu(gameObject,
            m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(700, 0, 0),
               m_DragMenuBtns.Count).ToArray(),
            true, false);
        }
        else
        {
            // Hiding only deactivates the window, with no slide-out.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                return;

            }
        }
    }

    IEnumerator LateSound()
    {
        // Waits for five end-of-frame points before playing the click sound.
        for (int i = 0; i < 5; ++i)
        {
            yield return new WaitForEndOfFrame();
        }
        GData.soundManager.PlaySound("click_normal", "ResDATA/SOUND");
    }

    string GetObjName(uint id)
    {
        long nSortNum = 0;
        int nCount = 0;
        // Names are derived from the group's first level, e.g. 1203 becomes 1201.
        id = id / 100 * 100+1;
        _WORKSHOPDATA_ data = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(id);

        if (data == null)  //说明没有学习过
        {
            // Returns the same cap value that the loop below uses as its limit.
            return 1073741823.ToString();
        }

        // Each step up the uPreWork chain adds 10000 plus the prerequisite ID. For example, if
        // 1301 needs 1205 and 1205 needs nothing, the sum is 10000 + 1205 = 11205, formatted as
        // "000011205".
        while (data.uPreWork != 0)
        {
            nSortNum += 10000 + data.uPreWork;
            id = data.uPreWork;
            // The loop stops after 102 steps, or once the sum passes 1073741823, which bounds a
            // very long or cyclic chain.
            if (nCount++ > 100 || nSortNum > 1073741823L)
                break;

            data = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(data.uPreWork);
            if (data == null)
                break;
        }
        // With no prerequisite, the first-level ID itself is used. The format 00000000# pads it to
        // nine digits, e.g. 1201 gives "000001201".
        if (nCount == 0)
        {
            return id.ToString("00000000#");
        }
       
        return nSortNum.ToString("00000000#");
    }

}
