/*
 * Builds and drives the scrollable list of guild tech buttons and the two child windows opened
 * from it. ObjShow activates the window and calls Init. On first use, Init creates a
 * GuildWorkshopObj for each league-attribute tech; on every call it refreshes the tech point
 * label. A filter button cycles through three display delegates that show or hide the buttons and
 * rename them so they order by row id. Buttons call OpenWorkShopMenu and the menu calls
 * OpenWorkShopItemWnd. After a change, UpdateData refreshes the buttons, the open menu and the
 * point label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using TELRELIN.GameData;


public class GuildWorkShopWnd : MonoBehaviour
{
    public UILabel m_LabelFilter;
    public GameObject m_FilterBtn;
    public UILabel m_LabelTechPoints;
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;

    public List<GuildWorkshopObj> m_DragMenuBtns = new List<GuildWorkshopObj>();

    /// <summary>
    /// This index selects both the delegate in m_SortDelegate and the label id in
    /// m_SortDelegateTipID at the same position.
    /// </summary>
    byte m_cSortNum = 0;
    /// <summary>
    /// The array stays empty until CreateWorkShopObj fills it, and ClickLabelFilter indexes it, so
    /// the filter can only run after creation.
    /// </summary>
    UIEventListener.VoidDelegate[] m_SortDelegate = new UIEventListener.VoidDelegate[] { };
    uint[] m_SortDelegateTipID = new uint[] { 5318, 5319, 5320 };
    public GuildWorkShopMenu m_GuildWorkShopMenu;
    public GuildWorkShopItemWnd m_GuildWorkShopItemWnd;
    bool m_bInit = false;
    bool m_bShow = false;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_FilterBtn).onClick = ClickLabelFilter;
        //按鈕設定
    }


    void Init()
    {
        // Buttons are created only once; later calls only hide the child windows and refresh the
        // point label.
        if (!m_bInit)
        {
            CreateWorkShopObj();
            m_bInit = true;
        }

        m_GuildWorkShopMenu.gameObject.SetActive(false);
        m_GuildWorkShopItemWnd.gameObject.SetActive(false);

        _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(251);
        uint nItemAmount = GData.PlayerParams.GetItemNum(251);
        m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5499), itemData.pName, nItemAmount);
    }

    void ClickLabelFilter(GameObject go)
    {
        // Each click advances the index 0 → 1 → 2 → 0, because 3 is not less than the array length
        // and resets to 0.
        ClickLabelFilter((byte)(m_cSortNum + 1));
    }

    void ClickLabelFilter(byte cSortNum)
    {
        if (m_cSortNum >= 255)
            return;
        m_cSortNum = cSortNum;

        if (m_cSortNum >= m_SortDelegate.Length)
        {
            m_cSortNum = 0;
        }
        m_LabelFilter.text = _STRINGDATA_.GetString(m_SortDelegateTipID[m_cSortNum]);
        m_SortDelegate[m_cSortNum](null);
    }

    /// 全部顯示
    void SortByAll(GameObject go)
    {
        foreach (GuildWorkshopObj btn in m_DragMenuBtns)
        {
            btn.gameObject.SetActive(true);
            // The offset keeps names at ten digits, so string order matches id order, e.g. id 101
            // gives "2147483748".
            btn.name = (2147483647u + btn.GetWorkShopDataID()).ToString();
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();
    }

    /// 系統
    void SortBySystem(GameObject go)
    {
        foreach (GuildWorkshopObj btn in m_DragMenuBtns)
        {
            // Only buttons whose row has cSort 1 stay visible.
            if (btn.GetSortNum() == (byte)1)
            {
                btn.gameObject.SetActive(true);
                btn.name = (2147483647u + btn.GetWorkShopDataID()).ToString();
            }
            else
            {
                btn.gameObject.SetActive(false);
                // Hidden buttons get the text of uint.MaxValue, "4294967295", which orders after
                // every shown name.
                btn.name = uint.MaxValue.ToString();
            }
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();
    }

    ///戰鬥
    void SortByBattle(GameObject go)
    {
        foreach (GuildWorkshopObj btn in m_DragMenuBtns)
        {
            // Only buttons whose row has cSort 2 stay visible.
            if (btn.GetSortNum() == (byte)2)
            {
                btn.gameObject.SetActive(true);
                btn.name = (2147483647u + btn.GetWorkShopDataID()).ToString();
            }
            else
            {
                btn.gameObject.SetActive(false);
                btn.name = uint.MaxValue.ToString();
            }
        }
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.Reposition();
    }



    void CreateWorkShopObj()
    {
        // The keys of MaxTechLv are used as tech numbers: the player's highest learned row is
        // looked up by key, and otherwise row key*100+1 is used, e.g. key 12 gives 1201.
        uint[] WorkShopIDs = TELRELIN.GameData._WORKSHOPDATA_.MaxTechLv.Keys.ToArray<uint>();
        foreach (uint workShopId in WorkShopIDs)
        {
            bool bUnlearn = false;
            uint maxLearnedWorkShopId = GData.PlayerParams.GetMaxLevelTechID(workShopId);
            _WORKSHOPDATA_ gameData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(maxLearnedWorkShopId);

            if (gameData == null)
            {
                bUnlearn = true;
                gameData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(workShopId * 100 + 1);
            }

            // Techs of any other shop type get no button.
            if (gameData.ShopType != TELRELIN.GameData._WORKSHOPDATA_.SHOP_TYPE.LEAGUE_ATTRIBUTE)
                continue;

            GuildWorkshopObj objGO = GData.dataLoadManager.LoadObject("GuildWorkshopObj", "ResGUI/GuildWnd/").GetComponent<GuildWorkshopObj>();
            objGO.transform.parent = m_DragPanelGrid.transform;
            objGO.transform.localPosition = Vector3.zero;
            objGO.m_DragPanelContents.draggablePanel = m_DragPanel;
            objGO.m_GuildWorkShopWnd = this;
            // The same name format as in the filters lets the Sort below order buttons by row id.
            objGO.name = (2147483647u + gameData.id).ToString();
            NGUITools.SetActive(objGO.gameObject, true);
            objGO.UpdateData(gameData, bUnlearn);
            m_DragMenuBtns.Add(objGO);
        }

        m_DragMenuBtns.Sort((x, y) => { return x.name.CompareTo(y.name); });

        // The delegates must be assigned before ClickLabelFilter(0), which indexes this array and
        // applies the first filter.
        m_SortDelegate = new UIEventListener.VoidDelegate[] { SortByAll, SortBySystem, SortByBattle };//不同顯示方式
        ClickLabelFilter(0);
    }

    /// <summary>
    /// 開啟工坊menu 視窗
    /// </summary>
    /// <param name="workShopData"></param>
    /// <param name="bUnlearn"></param>
    public void OpenWorkShopMenu(_WORKSHOPDATA_ workShopData, bool bUnlearn)
    {
        m_GuildWorkShopMenu.gameObject.SetActive(true);
        // The menu is placed 180 units along z from the back-key root, while the item window uses
        // 230.
        m_GuildWorkShopMenu.transform.position = new Vector3(0, 0, MainScreen.self.m_BackKeys.transform.position.z + -180f);

        m_GuildWorkShopMenu.UpdateData(workShopData, bUnlearn);
        MainScreen.self.ShowMenu(this.gameObject, new Transform[] { m_GuildWorkShopMenu.transform }, Enumerable.ToArray(Enumerable.Repeat(new Vector3(700, 0, 0), 1)), true, false, null);

    }

    /// <summary>
    /// 開啟工坊物件升級視窗
    /// </summary>
    /// <param name="workShopData"></param>
    public void OpenWorkShopItemWnd(_WORKSHOPDATA_ workShopData)
    {
        m_GuildWorkShopItemWnd.transform.position = new Vector3(0, 0, MainScreen.self.m_BackKeys.transform.position.z + -230f);

        m_GuildWorkShopItemWnd.gameObject.SetActive(true);

        m_GuildWorkShopItemWnd.UpdateData(workShopData);
        m_GuildWorkShopItemWnd.PlayAnim(true);

    }

    public void UpdateData()
    {
        foreach (GuildWorkshopObj structure in m_DragMenuBtns)
        {
            if (structure != null)
            {
                structure.UpdateSelf();
            }
        }
        // The menu is refreshed only while it is visible; a hidden menu is refilled by UpdateData
        // the next time OpenWorkShopMenu runs.
        if (m_GuildWorkShopMenu.gameObject.activeInHierarchy)
        {
            m_GuildWorkShopMenu.UpdateSelf();
        }

        if (m_GuildWorkShopItemWnd.gameObject.activeInHierarchy)
        {
            
            m_GuildWorkShopItemWnd.PlayAnim(false);
        }

        _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(251);
        uint nItemAmount = GData.PlayerParams.GetItemNum(251);
        m_LabelTechPoints.text = string.Format(_STRINGDATA_.GetString(5499), itemData.pName, nItemAmount);
    }

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(5406, "mainscreen_title_green", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
            Init();
            // ShowMenu gets one +700 x offset per button, so the offset count always equals the
            // number of button transforms.
            MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(), Enumerable.ToArray(Enumerable.Repeat(new Vector3(700, 0, 0), m_DragMenuBtns.Count)), true, false);
        }
        else if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }


}
