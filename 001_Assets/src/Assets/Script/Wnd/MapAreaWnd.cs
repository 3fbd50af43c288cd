/*
 * Lists the map areas a player can enter as buttons in a draggable grid and opens a MapWnd for the
 * one that is clicked. ObjShow sets the title, runs Init, which builds the buttons only on its
 * first full call, and hands the buttons to MainScreen.ShowMenu. A click passes them to ShowMenu
 * again, and its callback OpenWndCallBack replaces any existing MapWnd with a new one for that
 * area. ObjShow_ShortCut skips the list and opens a MapWnd straight from a map ID, since dividing
 * a map ID by 100 gives its area ID. New-hand flags decide which areas are listed and which
 * tutorial steps appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using NewHandUnit = TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG;

public class MapAreaWnd : MonoBehaviour
{
    /* 地图区域的子系列。SP_MAP是启示神殿。 */
    public enum SubsetType : byte
    {
        NONE, PENGLAI, JIDONG, TIANZHU, SP_MAP,
    }

    /* 地图开放类型。 */
    public enum OpenType : byte
    {
        CLEAR, NEW_AND_OPENED, NEW_BUT_NEVER_OPEN,
    }

    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    public UISprite m_Black;
    public GameObject m_NewMapTipObj;
    public UISprite m_NewMapTipBg;
    public MapWnd m_MapWnd;

    public List<MenuBtn01> m_DragMenuBtns = new List<MenuBtn01>();
    public uint[] m_SPMapID = new uint[0];
    private bool m_bNewArea;
    private bool m_bPlayAnim;
    private bool m_bInit;
    private bool m_bShow;

    /// <summary>
    /// 和帐号相关的地图的开放情况。
    /// { 地图ID - OpenType }
    /// </summary>
    private SortedList<uint, OpenType> m_ClearRecord = new SortedList<uint, OpenType>();
    public SubsetType m_MapSubType;

    /// <summary>
    /// Stops any coroutine started here, such as the one ShowNewArea starts, when the window is
    /// disabled.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    #region Init
    /// <summary>
    /// A true bShortCut only resets the tip objects and the grid sorting, and skips the tutorial
    /// hints and the button list; ObjShow_ShortCut relies on this because it opens a MapWnd at
    /// once.
    /// </summary>
    void Init(bool bShortCut)
    {
        m_bNewArea = false;
        m_NewMapTipObj.SetActive(false);
        m_Black.gameObject.SetActive(false);
        m_DragPanelGrid.sorted = true;
        if (bShortCut)
            return;

        // When TIP_MAP is still unset the player is in the first map tutorial, and that decides
        // below whether only area 1001 is listed.
        bool bIsFirstNewHand = !GData.PlayerParams.CheckNewHandFlag(NewHandUnit.TIP_MAP);
        if (!GData.PlayerParams.CheckNewHandFlag(NewHandUnit.FIRST_OPEN_MAPAREA))
        {
            if (!bIsFirstNewHand)
                NewHandWnd.ShowNewHand(9);
        }

        // Buttons are built once per instance. Later calls only re-sort and reposition them, so
        // areas unlocked afterwards are not added by this loop.
        if (!m_bInit)
        {
            // 加载地图数据。
            List<_AREADATA_> data = new List<_AREADATA_>();

            // The SP_MAP subset lists only the IDs in m_SPMapID; the other subsets take the
            // MAP-type areas.
            if (m_MapSubType == SubsetType.SP_MAP)
            {
                for (int i = 0; i < m_SPMapID.Length; i++)
                {
                    data.Add(_AREADATA_.GetData(m_SPMapID[i]));
                }
            }
            else
            {
                data = _AREADATA_.GetAreaData(_AREADATA_.Type.MAP, true);
            }

            foreach (_AREADATA_ p in data)
            {
                // During the first tutorial only area 1001 is listed, and outside it area 1001 is
                // always left out.
                if (bIsFirstNewHand)
                {
                    if (p.id != 1001) continue;
                }
                else
                {
                    if (p.id == 1001) continue;
                }

                // An area with a prerequisite map (uPreMap > 0) is listed only if the player's
                // rate on that map is non-zero.
                byte rate = GData.PlayerParams.GetMapRate(p.uPreMap);

                if (p.uPreMap > 0 && rate == 0)
                {
                    // 去掉没有达成前置条件的地图。
                    continue;
                }

                MenuBtn01 btn = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<MenuBtn01>();
                btn.gameObject.SetActive(true);
                btn.transform.parent = m_DragPanelGrid.transform;
                btn.transform.localPosition = Vector3.zero;
                btn.m_Text.text = p.pName;
                btn.m_DragContent.draggablePanel = m_DragPanel;
                btn.m_ParaUInt = p.id;
                // Names hold 100000 minus the ID, so ascending name order puts higher IDs first:
                // area 1003 gets "98997" and sorts ahead of area 1001 with "98999".
                btn.name = (100000 - p.id).ToString();

                UIEventListener.Get(btn.gameObject).onClick += OpenCWnd;

                #region 副本活动提示
                // Scans the server's activity records for this area. The first record whose start
                // is 0 or already past and whose end is 0 or not yet reached sets the hint text
                // and ends the scan.
                if (p.type == _AREADATA_.Type.INS_NORMAL || p.type == _AREADATA_.Type.INS_ELITE)
                {
                    foreach (ServerSet recordData in MainScreen.self.m_ServerSet)
                    {
                        if (recordData.uArea == p.id)
                        {
                            if (recordData.lST == 0 || recordData.lST < GData.PlayerParams.GetServerTimeTicks())
                            {
                                if (recordData.lED == 0 || recordData.lED >= GData.PlayerParams.GetServerTimeTicks())
                                {
                                    switch (recordData.uType)
                                    {
                                        case (int)ServerSet.ACTIVITY_TYPE.AT_ATTACHPOINTS:
                                            btn.m_ActiveInfo.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4709).pString;
                                            break;
                                        case (int)ServerSet.ACTIVITY_TYPE.AT_EXP:
                                            btn.m_ActiveInfo.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4707).pString;
                                            break;
                                        case (int)ServerSet.ACTIVITY_TYPE.AT_GOLD:
                                            btn.m_ActiveInfo.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4708).pString;
                                            break;
                                        case (int)ServerSet.ACTIVITY_TYPE.AT_ITEM:
                                            btn.m_ActiveInfo.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4706).pString;
                                            break;
                                        default:
                                            btn.m_ActiveInfo.text = string.Empty;
                                            break;
                                    }

                                    // A non-zero end time is handed to the button, and an
                                    // open-ended activity gets no timer text.
                                    if (recordData.lED != 0)
                                    {
                                        btn.m_EDTime = recordData.lED;
                                    }
                                    else
                                    {
                                        btn.m_Timer.text = string.Empty;
                                    }
                                    break;
                                }
                            }
                        }
                        // Runs for every record that did not end the scan, so the hint stays empty
                        // unless an active record for this area is found.
                        btn.m_ActiveInfo.text = string.Empty;
                    }
                }
                #endregion

                m_DragMenuBtns.Add(btn);
            }

            m_DragPanelGrid.SetStartValue(true);
            m_bInit = true;
        }

        // Sorting by the numeric value of the names gives descending area ID, the same order as
        // the grid's name sort, so ShowMenu receives the buttons in the order they are shown.
        m_DragMenuBtns.Sort((x, y) => { return int.Parse(x.name).CompareTo(int.Parse(y.name)); });
        m_DragPanelGrid.Reposition();
    }

    public void NewHandClickUse()
    {
        // Needs at least one button; in the first tutorial that button is area 1001, if it was
        // listed.
        OpenCWnd(m_DragMenuBtns[0].gameObject);
    }
    #endregion

    #region  Open
    /// <summary>
    /// Ignores clicks on objects that have no MenuBtn01 or that carry an unknown area ID. Otherwise
    /// it passes every button to ShowMenu with one (-700,0,0) vector each, the mirror of the +700
    /// used by ObjShow, and gives OpenWndCallBack the area ID.
    /// </summary>
    public void OpenCWnd(GameObject go)
    {
        if (m_bPlayAnim) return;

        MenuBtn01 btn = go.GetComponent<MenuBtn01>();
        if (btn == null || _AREADATA_.GetData(btn.m_ParaUInt) == null) return;

        MainScreen.self.ShowMenu(
            gameObject,
            m_DragMenuBtns.ConvertAll<Transform>(delegate(MenuBtn01 p) { return p.transform; }).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false,
            false,
            OpenWndCallBack,
            new object[] { btn.m_ParaUInt });
    }

    public void OpenWndCallBack(object[] callObjs)
    {
        if (callObjs == null || callObjs.Length == 0)
            return;
        // callObjs[0] must be a boxed uint, as OpenCWnd supplies; any other type throws on this
        // cast.
        uint areaID = (uint)callObjs[0]; //点击传入的ID是大地图ID
        // For area 1002 this gives map 100201.
        uint uMapID = areaID * 100 + 1;   //此基本地图ID指向大地图下的第一个地图ID
        OpenWndCallBack(areaID, uMapID);
    }

    // areaID，基本地图点击传入的ID是大地图ID；uMapID 此基本地图ID指向大地图下的第一个地图ID
    public void OpenWndCallBack(uint uAreaID, uint uMapID)
    {
        // The previous MapWnd is destroyed immediately, so only one exists under this window.
        CloseWnd();
        m_MapWnd = GData.dataLoadManager.LoadObject("MapWnd", "ResGUI/MapWnd/").GetComponent<MapWnd>();
        m_MapWnd.transform.parent = transform;
        m_MapWnd.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetActive(m_MapWnd.gameObject, true);

        MapWnd.m_uAreaID = uAreaID;
        m_MapWnd.ObjShow(true);

        // During the first map tutorial, NewHandCallBackDo is called only if a new-hand window is
        // open.
        if (!GData.PlayerParams.CheckNewHandFlag(NewHandUnit.TIP_MAP))
        {
            if (MainScreen.self.m_NewHandWnd != null)
                MainScreen.self.NewHandCallBackDo();
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_AREA_WND, BackKeys.BackBtnType.MAP_WND);
    }

    void CloseWnd()
    {
        if (m_MapWnd != null)
            DestroyImmediate(m_MapWnd.gameObject);
    }
    #endregion

    #region ShowNewArea
    /* 添加新解锁的地图的按钮 */
    void ShowNewArea(object[] objs)
    {
        // Unity cannot start a coroutine on an inactive object, so the request is dropped while
        // the window is hidden.
        if (gameObject.activeInHierarchy)
            StartCoroutine("ShowNewAreaCo");
    }
    #endregion

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow)
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }

            uint currTitle = 0;
            switch (m_MapSubType)
            {
                case SubsetType.NONE:
                case SubsetType.PENGLAI:
                case SubsetType.JIDONG:
                case SubsetType.TIANZHU:
                    currTitle = 4701;
                    break;
                case SubsetType.SP_MAP:
                    currTitle = 4702;
                    break;
                default:
                    currTitle = 4701;
                    break;
            }
            MainScreen.self.ChangeTitleAndBg(currTitle, "mainscreen_title_red", "mainscreen_bg", "ui01");

            // A full Init runs on every show, so the tutorial hints are checked again each time.
            Init(false);

            // The callback IsShowNewHand shows new-hand step 4 during the first map tutorial.
            MainScreen.self.ShowMenu(
                gameObject,
                m_DragMenuBtns.ConvertAll<Transform>(delegate(MenuBtn01 p) { return p.transform; }).ToArray(),
                Enumerable.Repeat(new Vector3(700, 0, 0), m_DragMenuBtns.Count).ToArray(),
                true,
                false,
                IsShowNewHand,
                null);
        }
        else
        {
            if (gameObject.activeSelf == true)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void IsShowNewHand(object[] objs)
    {
        if (!GData.PlayerParams.CheckNewHandFlag(NewHandUnit.TIP_MAP))
        {
            NewHandWnd.ShowNewHand(4);
        }
    }

    /* 点击菜单点“冒险”之后，进入地图界面，不会走此入口
     * 在地图中点击某个据点，或点挑战之后，会直接进入此入口
     */
    public void ObjShow_ShortCut(bool bShow, SubsetType openType, uint uMapID)
    {
        // The window is activated even when bShow is false; only a true bShow opens a map.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        if (bShow)
        {
            MainScreen.self.ChangeTitleAndBg(4701, "mainscreen_title_red", "mainscreen_bg", "ui01");
            Init(true);
            // Dividing the map ID by 100 gives its area: map 100201 belongs to area 1002.
            OpenWndCallBack(uMapID / 100, uMapID);
        }
    }
}
