/*
 * Builds and drives the guild main screen. Init creates one drag-panel menu button per string ID,
 * wires each button to a handler, fills in the guild name and level from the player's guild info,
 * and slides the menu in. Each menu handler either posts a server request or calls
 * MainScreen.ShowMenu to slide the buttons out. ShowMenu's completion callback then loads one
 * sub-window prefab. The fields holding the member, money tree and workshop sub-windows are shared
 * with CloseWnd, which destroys them before another is loaded, so only one of them exists at a
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

public class GuildWnd : GeneralWnd<GuildWnd>
{
	public GuildMemberWnd m_GuildMemberWnd;
	public GuildMessageWnd m_GuildMessageWnd;
	public GuildMoneyTreeWnd m_GuildMoneyTreeWnd;
    public GuildWorkShopWnd m_GuildWorkShopWnd;

    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    public UILabel m_GuildName;
    public UILabel m_GuildLevel;
    public UISprite m_SpriteArrow;
    public MenuBtn01 m_GuildMemberBtn;
    public GameObject m_Rename;
    public GameObject m_GetMoneyBtn;

    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();
    /// <summary>
    /// Guards the one-time button creation in Init. OpenWnd also reads it, to blank the labels when
    /// the window is shown before Init has run.
    /// </summary>
    private bool m_bInit = false;

    public InputWnd m_InputRenameWnd;

    /// <summary>
    /// The button building runs once, but the money and rename listeners, the labels, the rename
    /// visibility and the slide-in run on every call.
    /// </summary>
    public void Init()
    {
        if (!m_bInit)
        {
            // Each entry is a string-table ID for a button label, at the same index as its handler
            // in ClickCallback. The two arrays must keep the same length and order.
            uint[] DragMenuBtns = { 5401, 5402, 5404, 5406 };
            UIEventListener.VoidDelegate[] ClickCallback = { Open1, Open2, ClickMoneyTreeWnd, ClickGuildWorkShopWnd };
            for (int i = 0; i < DragMenuBtns.Length; i++)
            {
                UIImageButton uiButton = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<UIImageButton>();
                uiButton.gameObject.SetActive(true);
                uiButton.transform.parent = m_DragPanelGrid.transform;
                uiButton.transform.localPosition = Vector3.zero;
                uiButton.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(DragMenuBtns[i]).pString;
                uiButton.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
                // Only the button labelled by ID 5401, the one wired to Open1, gets the guild
                // member counter and is kept in m_GuildMemberBtn.
                if (DragMenuBtns[i] == 5401)
                {
                    MenuBtn01 mb = uiButton.GetComponent<MenuBtn01>();
                    mb.OpenCounterObj(MenuBtn01.CounterType.GUILD_MEMBER);
                    m_GuildMemberBtn = mb;
                }
                UIEventListener.Get(uiButton.gameObject).onClick += ClickCallback[i];
                m_DragMenuBtns.Add(uiButton);
            }

            // This runs after every button has been parented to the grid, so the start value
            // covers the full list.
            m_DragPanelGrid.SetStartValue(true);
            m_bInit = true;
        }

        UIEventListener.Get(m_GetMoneyBtn).onClick += OnGetMoney;
        UIEventListener.Get(m_Rename).onClick = delegate { OnRename(); };

        m_GuildName.text = GData.PlayerParams.m_GuildInfo.pName;
        m_GuildLevel.text = GData.PlayerParams.m_GuildInfo.cLevel.ToString();
        // The rename button shows only for the guild leader, and only when bit 0 of the guild flag
        // is also set.
        m_Rename.SetActive(GData.PlayerParams.m_GuildInfo.bLeader && (GData.PlayerParams.m_GuildInfo.flag & 1u) != 0);

        OpenWnd();
    }

    protected void OnRename()
    {
        // Any previous rename dialog is destroyed first, so at most one exists. The new dialog
        // hands the entered text to RenameComfirm.
        if (m_InputRenameWnd != null)
        {
            Object.Destroy(m_InputRenameWnd.gameObject);
        }
        m_InputRenameWnd = InputWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1510), _GAMEDATA_<uint, _STRINGDATA_>.GetData(8011).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(5481).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(5482).pString, RenameComfirm, null, 8);
    }
    protected void RenameComfirm(string new_name)
    {
        // The checks run in order. A name caught by the SQL word filter shows alert 52, then an
        // empty, filtered or reserved name shows alert 5605. Only a name that passes both reaches
        // the rename packet.
        if (TELRELIN.Utility.IsSQLFilterWord(new_name))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52).pString, null, false);
            return;
        }

        if (new_name == string.Empty || _GAMEDATA_.IsFilterWord(new_name) || _GAMEDATA_.IsReservedWord(new_name))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605).pString, null, false);
            return;
        }

        C2M_RenameGuild packet = new C2M_RenameGuild() { name = new_name };
        NetworkTask.PostPacket(packet);
    }

    protected void Update()
    {
        // The rename button pulses while it is visible.
        if (m_Rename.activeSelf)
        {
            // MakePixelPerfect resets the scale to the sprite's native size each frame. Without it
            // the multiplication below would compound frame after frame. The factor runs from 0.9
            // (sine at -1) to 1.0 (sine at 1), with a period of about 1.26 s.
            UISprite sprite = m_Rename.GetComponentInChildren<UISprite>();
            sprite.MakePixelPerfect();
            sprite.transform.localScale = sprite.transform.localScale * (0.95f + Mathf.Sin(Time.time * 5) * 0.05f);
        }
    }

    /// <summary>
    /// Refreshes only the name and level labels. The rename button's visibility is set in Init
    /// alone.
    /// </summary>
    public void UpdateData()
    {
        m_GuildName.text = GData.PlayerParams.m_GuildInfo.pName;
        m_GuildLevel.text = GData.PlayerParams.m_GuildInfo.cLevel.ToString();
    }

    /// <summary>
    /// If Init has already run, this closes any sub-window, brings back the money button and slides
    /// the menu buttons in. Before Init it only clears the two labels.
    /// </summary>
    private void OpenWnd()
    {
        if (!m_bInit)
        {
            m_GuildName.text = string.Empty;
            m_GuildLevel.text = string.Empty;
            return;
        }

        m_DragPanelGrid.Reposition();
        CloseWnd(true);
        m_GetMoneyBtn.SetActive(true);

        // Every menu button is passed with a +700 offset and the true flag. The open paths below
        // pass -700 and false for the same list.
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            true, false, null, null);
    }

    /// <summary>
    /// DestroyImmediate removes the old sub-window at once, before the caller loads a new one into
    /// the same field. The message window is not destroyed here, and the arrow is hidden whatever
    /// bArrowShow holds.
    /// </summary>
    public void CloseWnd(bool bArrowShow)
    {
        if (m_GuildMemberWnd != null)
        {
            DestroyImmediate(m_GuildMemberWnd.gameObject);
        }

        if (m_GuildMoneyTreeWnd != null)
        {
            DestroyImmediate(m_GuildMoneyTreeWnd.gameObject);
        }

        if (m_GuildWorkShopWnd != null)
        {
            DestroyImmediate(m_GuildWorkShopWnd.gameObject);
        }

        m_SpriteArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides the menu out and hands Open1_2 to ShowMenu as its completion callback. Open2,
    /// OpenMoneyTree and OpenGuildWorkShopWnd follow the same two-step pattern.
    /// </summary>
    void Open1(GameObject obj)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, Open1_2, null);
        
    }

    void Open1_2(params object[] objs)
    {
        CloseWnd(false);

        m_GuildMemberWnd = GData.dataLoadManager.LoadObject("GuildMemberWnd", "ResGUI/GuildWnd/").GetComponent<GuildMemberWnd>();
        m_GuildMemberWnd.transform.parent = transform;
        m_GuildMemberWnd.transform.localPosition = new Vector3(0, 0, -50);
        NGUITools.SetActive(m_GuildMemberWnd.gameObject, true);
        m_GuildMemberWnd.m_GuildWnd = this;
        m_GuildMemberWnd.ObjShow(true);
        m_GetMoneyBtn.SetActive(false);

        // Registers the member window with the back-key handler as a child of the guild window.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.GUILD_WND, BackKeys.BackBtnType.GUILD_MEMBER_WND);
    }

    void Open2(GameObject obj)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, Open2_2, null);
    }

    void Open2_2(params object[] objs)
    {
        CloseWnd(false);

        m_GuildMessageWnd = GData.dataLoadManager.LoadObject("GuildMessageWnd", "ResGUI/GuildWnd/").GetComponent<GuildMessageWnd>();
        // Unlike the other sub-windows, the message window is parented to the main screen and
        // placed by world position at depth -1450. It gets no back-key entry.
        m_GuildMessageWnd.transform.parent = MainScreen.self.transform;
        m_GuildMessageWnd.transform.position = new Vector3(0, 0, -1450);
        NGUITools.SetActive(m_GuildMessageWnd.gameObject, true);
        m_GuildMessageWnd.ObjShow(true);
        m_GetMoneyBtn.SetActive(false);
    }

    /// <summary>
    /// Only posts a request. The money tree window itself is opened by OpenMoneyTree.
    /// </summary>
    void ClickMoneyTreeWnd(GameObject obj)
    {
        C2M_EnablePlayMoneyTree packet = new C2M_EnablePlayMoneyTree();
        NetworkTask.PostPacket(packet);
    }

    public void OpenMoneyTree()
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenMoneyTree_2, null);
    }

    void OpenMoneyTree_2(params object[] objs)
    {
        // Shows new-hand guide 19 until the money tree completion flag has been set.
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.MONEY_TREE_COMPLETE))
        {
            NewHandWnd.ShowNewHand(19, null);
        }

        CloseWnd(false);

        m_GuildMoneyTreeWnd = GData.dataLoadManager.LoadObject("GuildMoneyTreeWnd", "ResGUI/GuildWnd/").GetComponent<GuildMoneyTreeWnd>();
        m_GuildMoneyTreeWnd.transform.parent = transform;
        m_GuildMoneyTreeWnd.transform.localPosition = new Vector3(0, 0, -50);
        NGUITools.SetActive(m_GuildMoneyTreeWnd.gameObject, true);
        m_GuildMoneyTreeWnd.ObjShow(true);
        m_GetMoneyBtn.SetActive(false);

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.GUILD_WND, BackKeys.BackBtnType.GUILD_MONEY_TREE_WND);
    }

    void ClickGuildWorkShopWnd(GameObject go)
    {
        // Only posts a request for guild tech data. The workshop window itself is opened by
        // OpenGuildWorkShopWnd.
        C2M_GetGuildTechDBData packet = new C2M_GetGuildTechDBData() { result = 1 };
        NetworkTask.PostPacket(packet);
    }

    public void OpenGuildWorkShopWnd()
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(-700, 0, 0), m_DragMenuBtns.Count).ToArray(),
            false, false, OpenGuildWorkShopWnd_2, null);
    }

    void OpenGuildWorkShopWnd_2(params object[] objs)
    {
        CloseWnd(false);

        m_GuildWorkShopWnd = GData.dataLoadManager.LoadObject("GuildWorkShopWnd", "ResGUI/GuildWnd/").GetComponent<GuildWorkShopWnd>();
        m_GuildWorkShopWnd.transform.parent = transform;
        m_GuildWorkShopWnd.transform.localPosition = new Vector3(0, 0, -50);
        NGUITools.SetActive(m_GuildWorkShopWnd.gameObject, true);
        m_GuildWorkShopWnd.ObjShow(true);
        m_GetMoneyBtn.SetActive(false);

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.GUILD_WND, BackKeys.BackBtnType.GUILD_WORKSHOP_WND);
    }

    /// <summary>
    /// Showing the window sets the main screen title and background and reruns OpenWnd, so each
    /// show closes any sub-window and slides the menu back in. Hiding only deactivates the object.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
  
            }
            MainScreen.self.ChangeTitleAndBg(5257u, "mainscreen_title_green", string.Empty, string.Empty);
            OpenWnd();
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
    /// Posts the commission request with no local check. The button is hidden while a member,
    /// message, money tree or workshop window is open.
    /// </summary>
    void OnGetMoney(GameObject obj)
    {
        C2M_GetGuildCommission packet = new C2M_GetGuildCommission();
        NetworkTask.PostPacket(packet);       
    }
}
