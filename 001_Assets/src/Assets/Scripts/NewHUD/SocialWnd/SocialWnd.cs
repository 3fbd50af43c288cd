/*
 * Builds and drives the social hub menu. On first show, Init creates a draggable column of menu
 * buttons, one per string ID, each wired to a handler; countries outside the CH/CHT/CHL and JP/JPT
 * groups get an extra link button. Most buttons pass the button transforms to MainScreen.ShowMenu
 * with a 700-unit x offset and a callback, and that callback opens the friend window in one of
 * three modes or loads the guild list. The guild button only posts C2M_EnterGuild. Each child
 * window registers a back-key entry under SOCIAL_WND, and CloseWnd clears child windows before
 * another opens.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SocialWnd : MonoBehaviour {
    /// <summary>
    /// Chooses the FriendWnd mode; the value travels boxed in an object[] through ShowMenu to
    /// OpenWndCallBack.
    /// </summary>
    public enum SubsetType : byte
    {
        FRIEND_MENU,
        FIND_FRIEND,
        CONFIRM_FRIEND
    }
    /// <summary>
    /// Created by OpenGuildList2 and destroyed by CloseWnd.
    /// </summary>
    public GuildListWnd m_GuildListWnd;

    /// <summary>
    /// Filled once by Init; every ShowMenu call moves all of these transforms together.
    /// </summary>
    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    /// <summary>
    /// m_FriendBtn and m_MyGuildBtn point at the buttons given a counter in Init, picked by string
    /// ID rather than position.
    /// </summary>
    public MenuBtn01 m_FriendBtn;
    public MenuBtn01 m_MyGuildBtn;
    public UISprite m_SpriteArrow;

    /// <summary>
    /// Guards button creation so repeated ObjShow calls do not add duplicate buttons.
    /// </summary>
    bool m_bInit = false;

    /// <summary>
    /// The first call builds the buttons; every call repositions the grid and closes child windows,
    /// hiding the friend window rather than destroying it.
    /// </summary>
    void Init()
    {
        if (m_bInit == false)
        {
            //添加菜单
            uint[] uitemp;
            UIEventListener.VoidDelegate[] voidtemp;
            // The CH and JP branches build the same five entries; every other country adds a sixth
            // entry that opens an external page.
            if (GData.GetCountry() == GameMainObject.Country.CH ||
                GData.GetCountry() == GameMainObject.Country.CHT ||
                GData.GetCountry() == GameMainObject.Country.CHL)
            {
                uitemp = new uint[]{ 5230, 5231,  5256, 5257, 5258};
                voidtemp = new UIEventListener.VoidDelegate[]{
                                      new UIEventListener.VoidDelegate(OpenFriendMenu),//好友
                                      new UIEventListener.VoidDelegate(OpenFindFriendWnd),//寻找好友
                                      new UIEventListener.VoidDelegate(OpenConfirmFriend),//确认好友
                                      new UIEventListener.VoidDelegate(EnterGuildWnd), //军团
                                      new UIEventListener.VoidDelegate(OpenGuildList) //军团列表
                              };
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP ||
               GData.GetCountry() == GameMainObject.Country.JPT)
            {
                uitemp = new uint[]{ 5230, 5231,  5256, 5257, 5258};
                voidtemp = new UIEventListener.VoidDelegate[]{
                                      new UIEventListener.VoidDelegate(OpenFriendMenu),//好友
                                      new UIEventListener.VoidDelegate(OpenFindFriendWnd),//寻找好友
                                      new UIEventListener.VoidDelegate(OpenConfirmFriend),//确认好友
                                      new UIEventListener.VoidDelegate(EnterGuildWnd), //军团
                                      new UIEventListener.VoidDelegate(OpenGuildList) //军团列表
                              };
            }
            else
            {
                uitemp = new uint[]{ 5230, 5231,  5256, 5257, 5258, 5539};
                voidtemp = new UIEventListener.VoidDelegate[]{
                                      new UIEventListener.VoidDelegate(OpenFriendMenu),//好友
                                      new UIEventListener.VoidDelegate(OpenFindFriendWnd),//寻找好友
                                      new UIEventListener.VoidDelegate(OpenConfirmFriend),//确认好友
                                      new UIEventListener.VoidDelegate(EnterGuildWnd), //军团
                                      new UIEventListener.VoidDelegate(OpenGuildList),//军团列表
                                      new UIEventListener.VoidDelegate(OpenFBFansGroup)
                              };
            }
            // uitemp and voidtemp are parallel, so entry i supplies both the label and the click
            // handler of button i.
            for (int i = 0; i < uitemp.Length; i++)
            {
                // Each iteration loads a new copy of the button prefab.
                UIImageButton ib = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/")
                    .GetComponent<UIImageButton>();
                ib.gameObject.SetActive(true);
                ib.transform.parent = m_DragPanelGrid.transform;
                ib.transform.localPosition = Vector3.zero;
                ib.GetComponentInChildren<MenuBtn01>().m_Text.text = _STRINGDATA_.GetData(uitemp[i]).pString;

                //判断创建某些对象
                if (uitemp[i] == 5256)
                {
                    // Matching on the ID keeps the counters on the right buttons if the order of
                    // the arrays changes.
                    MenuBtn01 mb = ib.GetComponent<MenuBtn01>();
                    mb.OpenCounterObj(MenuBtn01.CounterType.FRIEND);
                    m_FriendBtn = mb;

                }
                else if (uitemp[i] == 5257)
                {
                    MenuBtn01 mb = ib.GetComponent<MenuBtn01>();
                    mb.OpenCounterObj(MenuBtn01.CounterType.MYGUILD);
                    m_MyGuildBtn = mb;

                }

                // Linking the drag panel lets a drag that starts on a button scroll the list.
                ib.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
                UIEventListener.Get(ib.gameObject).onClick += voidtemp[i];

                m_DragMenuBtns.Add(ib);
            }

            m_DragPanelGrid.SetStartValue(true);
            m_bInit = true;
        }
        m_DragPanelGrid.Reposition();
        // Shows the arrow and keeps any FriendWnd alive but hidden.
        CloseWnd(true, false);
    }

    //仅关闭子wnd
    void CloseWnd(bool bArrowShow, bool bDestroy = true)
    {
        // Removes every child window. DestroyImmediate makes sure a child loaded right after this
        // call never overlaps the old one; when bDestroy is false, FriendWnd is only hidden.
        GeneralWnd<GuildWnd>.DestroyWnd();
        if (MainScreen.self.m_FriendWnd != null)
        {
            if (bDestroy)
            {
                DestroyImmediate(MainScreen.self.m_FriendWnd.gameObject);
            }
            else
            {
                MainScreen.self.m_FriendWnd.ObjShow(false);
            }
        }
        if (m_GuildListWnd != null)
        {
            DestroyImmediate(m_GuildListWnd.gameObject);
        }
        m_SpriteArrow.gameObject.SetActive(bArrowShow);
    }

    void OpenFriendMenu(GameObject obj)
    {
        OpenCWnd(SubsetType.FRIEND_MENU);
    }

    void OpenFindFriendWnd(GameObject obj)
    {
        // Passing true forces a server request when no cached random friends exist.
        UpdateRandomFriendData(true);
    }

    void OpenConfirmFriend(GameObject obj)
    {
        OpenCWnd(SubsetType.CONFIRM_FRIEND);
    }


    void OpenFBFansGroup(GameObject obj)
    {
        // The URL comes from the string table under ID 33.
        Application.OpenURL(TELRELIN.GameData._STRINGDATA_.GetString(33));
    }


    /// <summary>
    /// Only posts the request; no window is opened here.
    /// </summary>
    public void EnterGuildWnd(GameObject obj)
    {
        C2M_EnterGuild c2men = new C2M_EnterGuild();
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2men);
    }

    public void OpenGuildWnd()
    {
        // The CallBack delegate binds to the object[] overload of OpenGuildWnd below, which hands
        // off to MainScreen after ShowMenu.
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
           Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
           false, false, new MainScreen.CallBack(OpenGuildWnd));
    }

    public void OpenGuildWnd(object[] objs)
    {
        MainScreen.self.OpenGuildWnd();
    }

    void OpenGuildList(GameObject obj)
    {
        // Slides the buttons by -700 in x and defers creation of the guild list to OpenGuildList2.
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0),
            m_DragMenuBtns.Count).ToArray(),
            false, false, new MainScreen.CallBack(OpenGuildList2));
    }

    void OpenGuildList2(object[] objs)
    {

        // Shows new-hand screen 18 when the GUILD flag is not yet set.
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.GUILD))
        {
            NewHandWnd.ShowNewHand(18);
        }
        // Called with the default bDestroy, so FriendWnd is destroyed here and the arrow hidden.
        CloseWnd(false);
        m_GuildListWnd = GData.dataLoadManager.LoadObject("GuildListWnd",
            "ResGUI/GuildWnd/").GetComponent<GuildListWnd>();
        m_GuildListWnd.transform.parent = transform;
        m_GuildListWnd.transform.localPosition = new Vector3(0, 0, -50);
        NGUITools.SetActive(m_GuildListWnd.gameObject, true);
        m_GuildListWnd.ObjShow(true);


        // Registers the guild list under SOCIAL_WND for the back key.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SOCIAL_WND, BackKeys.BackBtnType.GUILD_LIST_WND);
    }

    /// <summary>
    /// Showing activates the object, sets the title and background, runs Init and slides the
    /// buttons by +700, the opposite of the -700 used when opening a child. Hiding only deactivates
    /// the object.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(5262, "mainscreen_title_red", "mainscreen_bg", "ui01");
            Init();
            MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                Enumerable.Repeat(new Vector3(700, 0, 0),
                m_DragMenuBtns.Count).ToArray(),
                true, false);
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
    /// Requests new data when the next-update time is earlier than server time, or when bZeroCheck
    /// is set and the cache is empty; in that case it returns without opening anything. Otherwise
    /// it opens FIND_FRIEND from the cache. For example, with the time not yet reached, 3 cached
    /// entries and bZeroCheck true, the window opens directly.
    /// </summary>
    public void UpdateRandomFriendData(bool bZeroCheck)
    {
        if (GData.PlayerParams.lNextUpdateRandomFriendTime < GData.PlayerParams.GetServerTimeTicks()
            || (bZeroCheck && GData.PlayerParams.m_RandomFriendDatas.Count == 0))
        {
            C2M_GetRandomFriend getrandfrnd = new C2M_GetRandomFriend();
            // Marks the request as coming from this window.
            getrandfrnd.GetAndSetOpenWhat = C2M_GetRandomFriend.OPEN_WHAT.OW_FOR_SOCIAL_WND;
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(getrandfrnd);
            return;
        }
        OpenCWnd(SubsetType.FIND_FRIEND);

    }

    //展开子wnd
    public void OpenCWnd(SubsetType Type)
    {
        // Carries the chosen type through ShowMenu to OpenWndCallBack.
        object[] objTemp = new object[1];
        switch (Type)
        {
            case SubsetType.FRIEND_MENU:
                objTemp[0] = SubsetType.FRIEND_MENU;
                // All three modes push the same FRIEND_WND back-key entry.
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SOCIAL_WND, BackKeys.BackBtnType.FRIEND_WND);
                break;
            case SubsetType.FIND_FRIEND:
                objTemp[0] = SubsetType.FIND_FRIEND;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SOCIAL_WND, BackKeys.BackBtnType.FRIEND_WND);
                break;
            case SubsetType.CONFIRM_FRIEND:
                objTemp[0] = SubsetType.CONFIRM_FRIEND;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SOCIAL_WND, BackKeys.BackBtnType.FRIEND_WND);
                break;
            default:
                // Any other value returns before a back-key entry or menu move happens.
                return;
        }

        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, new MainScreen.CallBack(OpenWndCallBack), objTemp);
    }

    public void OpenWndCallBack(object[] callObjs)
    {
        // Without a payload there is no mode to open, so it returns.
        if (callObjs == null || callObjs.Length == 0)
        {
            return;
        }
        // Element 0 must be a boxed SubsetType; the cast unboxes it.
        OpenWndCallBack((SubsetType)callObjs[0]);
    }

    public void OpenWndCallBack(SubsetType type)
    {
        // Each SubsetType maps to the FriendWnd.WndType of the same name.
        switch (type)
        {
            case SubsetType.FRIEND_MENU:
                OpenFindFriendWnd(FriendWnd.WndType.FRIEND_MENU);
                break;
            case SubsetType.FIND_FRIEND:
                OpenFindFriendWnd(FriendWnd.WndType.FIND_FRIEND);
                break;
            case SubsetType.CONFIRM_FRIEND:
                OpenFindFriendWnd(FriendWnd.WndType.CONFIRM_FRIEND);
                break;
        }
    }

    public void OpenFindFriendWnd(FriendWnd.WndType Type)
    {
        // This overload takes a FriendWnd mode, unlike the GameObject click handler of the same
        // name, and hands it to MainScreen.
        MainScreen.self.OpenFindFriendWnd(Type);
    }

    void OnDestroy()
    {
        // Sets the global g_NeedUnload flag whenever this window is destroyed.
        GData.g_NeedUnload = true;
    }


}
