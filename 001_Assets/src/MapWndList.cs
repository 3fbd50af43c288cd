/*
 * Drives a menu of three buttons that open child windows for a map area, a special map area and
 * team editing. ObjShow activates the object, sets the title and music, builds the buttons once
 * through Init and slides them in with ShowMenu. A click goes through OpenCWnd, which checks hero
 * and item capacity, slides the buttons out and hands the chosen SubsetType to OpenWndCallBack as
 * the callback argument. OpenWndCallBack destroys the child windows held in the fields through
 * CloseWnd and then builds the new one. ObjShow_ShortCut opens a map area directly and skips the
 * menu step.
 */
using Oblefen.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using TELRELIN.NetworkTasks;


public class MapWndList : MonoBehaviour
{
    /// <summary>
    /// Child window kinds; the button order does not follow these values, since OpenCWnd maps
    /// button 0 to MAP_AREA, 1 to SPMAP_AREA and 2 to EDIT_TEAM.
    /// </summary>
    public enum SubsetType : byte
    {
        MAP_AREA = 0,
        EDIT_TEAM,
        SPMAP_AREA,
    };

    public EditTeamWnd m_EditTeamWnd = null;
    public MapAreaWnd m_MapAreaWnd = null;
	public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
	public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();
    
    private bool m_bInit = false;
    private bool m_bShow = false;
    
    void Init()
    {
        if (!m_bInit)
        {
            // strIDs and onEvents are parallel arrays: button i shows string strIDs[i] and calls
            // onEvents[i], so both must keep the same length and order.
            uint[] strIDs = { 4701, 4702, 4703 };
            UIEventListener.VoidDelegate[] onEvents = { OpenCWnd01, OpenCWnd02, OpenCWnd03 };
            for(int i = 0; i < strIDs.Length; i++)
            {
                UIImageButton theBtn = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<UIImageButton>();
                theBtn.gameObject.SetActive(true);
                theBtn.transform.parent = m_DragPanelGrid.transform;
                theBtn.transform.localPosition = Vector3.zero;
                theBtn.GetComponentInChildren<MenuBtn01>().m_Text.text = (_GAMEDATA_<uint, _STRINGDATA_>.GetData(strIDs[i])).pString;

                theBtn.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
				// Handlers are added with +=, but this block runs only once per component because
				// of m_bInit, so they do not pile up.
				UIEventListener.Get (theBtn.gameObject).onClick += onEvents[i];
                m_DragMenuBtns.Add(theBtn);
            }

            m_DragPanelGrid.SetStartValue(true);
			m_bInit = true;
        }

        m_DragPanelGrid.Reposition();
    }

    /// <summary>
    /// The fields are not reset here, but Unity's == treats a destroyed object as null, so a second
    /// call skips them; DestroyImmediate removes them before the caller builds the next window.
    /// </summary>
    void CloseWnd()
    {
        if (m_EditTeamWnd != null)
            DestroyImmediate(m_EditTeamWnd.gameObject);

        if (m_MapAreaWnd != null)
            DestroyImmediate(m_MapAreaWnd.gameObject);
    }

    public void OpenCWnd01(GameObject go)
    {
        OpenCWnd(0);
    }
    
    public void OpenCWnd02(GameObject go)
    {
        OpenCWnd(1);
    }

    public void OpenCWnd03(GameObject go)
    {
        OpenCWnd(2);
    }

    /// <summary>
    /// Buttons 0 and 1 are refused with a notice when the hero list or item bag is full, and heroes
    /// are checked first; button 2 skips these checks and any other index does nothing. For i = 1
    /// the type becomes SPMAP_AREA, is boxed into objs and goes to ShowMenu together with
    /// OpenWndCallBack.
    /// </summary>
    public void OpenCWnd(int i)
    {
        if (i <= 1)
        {
            if (GData.PlayerParams.IsHeroFull())
            {
                MainTask.m_MainTask.SendNote(4918u, null);
                return;
            }
            if (GData.PlayerParams.IsItemFull())
            {
                MainTask.m_MainTask.SendNote(4917u, null);
                return;
            }
        }

        MapWndList.SubsetType type = MapWndList.SubsetType.MAP_AREA;
        switch (i)
        {
            case 0: type = MapWndList.SubsetType.MAP_AREA; break;
            case 1: type = MapWndList.SubsetType.SPMAP_AREA; break;
            case 2: type = MapWndList.SubsetType.EDIT_TEAM; break;
            default: return;
        }

        object[] objs = new object[1];
        objs[0] = type;

        MainScreen.self.ShowMenu(this.gameObject,
                            m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
                            false, false,
                            OpenWndCallBack,
                            objs);
    }


    /// <summary>
    /// Unpacks the single SubsetType boxed by OpenCWnd and ignores a null or empty array; unboxing
    /// to byte works because byte is the enum's underlying type.
    /// </summary>
    public void OpenWndCallBack(object[] callObjs)
    {
        if (callObjs == null || callObjs.Length == 0)
        { return; }
        OpenWndCallBack((MapWndList.SubsetType)(byte)callObjs[0]);
    }

    public void OpenWndCallBack(MapWndList.SubsetType type)
    {
        CloseWnd();
        switch( type )
        {
            case MapWndList.SubsetType.MAP_AREA:
            {
			    m_MapAreaWnd = GData.dataLoadManager.LoadObject("MapAreaWnd", "ResGUI/MapWnd/").GetComponent<MapAreaWnd>();
			    m_MapAreaWnd.transform.parent = transform;
			    m_MapAreaWnd.transform.localPosition = new Vector3(0, 0, -100);
                NGUITools.SetActive(m_MapAreaWnd.gameObject, true);
			    m_MapAreaWnd.ObjShow(true);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
            }
            break;
            case MapWndList.SubsetType.SPMAP_AREA:
            {
                //引导初始任务
                if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.SP_MAP_GUIDE))
                {
                    NewHandWnd.ShowNewHand(10);
                }

                // This branch builds no window and only posts C2M_LoadSPArea; LoadSPMap is the
                // method here that builds a MapAreaWnd in SP_MAP mode from a list of area IDs.
                C2M_LoadSPArea theSend = new C2M_LoadSPArea();
                NetworkTask.PostPacket(theSend);
            }
            break;
            case MapWndList.SubsetType.EDIT_TEAM:
            {
			    m_EditTeamWnd = EditTeamWnd.Create(transform, new Vector3(0, 0, -100));
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.TEAM_EDIT_WND);

                //引导选择卡牌
                if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.SWITCH_HERO_GUIDE))
                {
                    // While the card-switch guide is pending, it runs with OpenMapAreaWnd as its
                    // callback, which goes through OpenCWnd(0) and so still applies the capacity
                    // checks; the team window guide is shown only once the first guide's flag is
                    // set.
                    NewHandWnd.ShowNewHand(3, OpenMapAreaWnd);
                }
                else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.TEAM_WND_GUIDE))
                { NewHandWnd.ShowNewHand((uint)8); }
            }
            break;
        }
    }

    public void LoadSPMap(UInt32[] AreaID)
    {
        m_MapAreaWnd = GData.dataLoadManager.LoadObject("MapAreaWnd", "ResGUI/MapWnd/").GetComponent<MapAreaWnd>();
        m_MapAreaWnd.m_SPMapID = AreaID;
        m_MapAreaWnd.m_MapSubType = MapAreaWnd.SubsetType.SP_MAP;
        m_MapAreaWnd.transform.parent = transform;
        m_MapAreaWnd.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetActive(m_MapAreaWnd.gameObject, true);
        m_MapAreaWnd.ObjShow(true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
    }

    public void OpenMapAreaWnd()
    {
        OpenCWnd01(null);
    }

    /// <summary>
    /// Showing always calls Init, which builds the buttons only on the first call, and then moves
    /// every button to x = 700 through ShowMenu with no callback. Hiding only deactivates the
    /// object.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        
        m_bShow = bShow;
        if (m_bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // *                  战斗相关
            MainScreen.self.ChangeTitleAndBg(507u, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);

            Init();
            MainScreen.self.ShowMenu(this.gameObject,
                                m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                                Enumerable.Repeat(new Vector3(700, 0, 0), m_DragMenuBtns.Count).ToArray(),
                                true, false, null, null);
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Activates the object even when bShow is false, but only bShow true does more. It skips Init
    /// and ShowMenu and places any existing buttons at x = -700 directly. Only MAP_AREA is handled:
    /// other openType values change the title and music but open nothing.
    /// </summary>
    public void ObjShow_ShortCut(bool bShow, MapWndList.SubsetType openType, uint uMapID)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (bShow)
        {
            // * 蓬莱仙岛
            MainScreen.self.ChangeTitleAndBg(503u, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);
            if (m_DragMenuBtns != null)
            {
                foreach (var item in m_DragMenuBtns)
                {
                    item.transform.localPosition = new Vector3(-700, 0, 0);
                }
            }

            switch (openType)
            {
                case SubsetType.MAP_AREA:
                    {
                        m_MapAreaWnd = GData.dataLoadManager.LoadObject("MapAreaWnd", "ResGUI/MapWnd/").GetComponent<MapAreaWnd>();
                        m_MapAreaWnd.transform.parent = transform;
                        m_MapAreaWnd.transform.localPosition = new Vector3(0, 0, -100);
                        NGUITools.SetActive(m_MapAreaWnd.gameObject, true);
                        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
                        m_MapAreaWnd.ObjShow_ShortCut(true, MapAreaWnd.SubsetType.PENGLAI, uMapID);
                    }
                    break;
            }

        }
    }
}
