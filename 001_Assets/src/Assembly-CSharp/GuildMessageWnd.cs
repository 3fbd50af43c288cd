/*
 * Runs the guild chat window: it posts send and history packets, and its two public callbacks turn
 * message arrays into talker rows in a draggable list. ObjShow(true) resets state through Init and
 * requests the first page with ID 0. Later requests come from the drag panel calling GetOldMsg
 * with the oldest ID seen so far. Each batch goes through CreateNewMsg, which builds the rows and
 * keeps m_TalkerObj ordered by msg_id, and then through SortMessageObjs, which rebuilds every date
 * header and repositions every row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildMessageWnd : GeneralWnd<GuildMessageWnd>
{
    public UIInput            m_InputStr         = null;
    public GameObject         m_InputBtn         = null;
    public UIButton           m_BackBtn          = null;
    public UISprite           m_BackPic          = null;
    public UIDraggablePanel   m_DragPanel        = null;
    public GameObject         m_DragList         = null;

    public List<Transform>    m_DragMenuBtns     = new List<Transform>();
    public GuildMessageDateObj m_ProtoDateObj    = null;

    private List<GuildMsgObj> m_MsgObj           = new List<GuildMsgObj>();
    private List<GuildMessageTalkerObj> m_TalkerObj = new List<GuildMessageTalkerObj>();
    private List<GuildMessageDateObj> m_MsgDateObj = new List<GuildMessageDateObj>();

    private float             m_fLastHeight      = 0;
    /// <summary>
    /// Holds the lowest msg_id received so far. Init sets it to Int64.MaxValue so that the first
    /// message always lowers it.
    /// </summary>
    private Int64             m_TheOldestMsgID   = 0;
    /// <summary>
    /// This is set only by AfterGetOldMsg. While it is false, dragging to the list's end requests
    /// nothing.
    /// </summary>
    private bool              m_bMoreMsg         = false;

    void Start()
    {
        UIEventListener.Get(m_InputBtn.gameObject).onClick += SetInputStr;
        UIEventListener.Get(m_BackBtn.gameObject).onClick += CloseAndBack;

        // The drag event is given as a method name string, so it must stay in step with
        // GetOldMsg's name.
        m_DragPanel.mDragEventTarget = gameObject;
        m_DragPanel.mCallingDragEventRange = new Vector2(0, 1);
        m_DragPanel.mDragEvent = "GetOldMsg";
        m_DragPanel.m_bCallingFromNegativeY = false;
        m_DragPanel.m_bCallingFromPositiveY = true;

        // Only the listed countries change the background sprite; any other country keeps its
        // current one.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
            {
                m_BackPic.SetIconEx("m_BackPic", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            }
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
            {
                m_BackPic.SetIconEx("m_BackPic_JP", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            }
        }
    }

    void Init()
    {
        m_TheOldestMsgID = Int64.MaxValue;

        m_ProtoDateObj.gameObject.SetActive(false);

        // Header rows are also kept in m_DragMenuBtns, so this one loop destroys every talker row
        // and date row.
        foreach (Transform menutrans in m_DragMenuBtns)
        {
            if (menutrans != null)
            {
                Destroy(menutrans.gameObject);
            }
        }
        m_DragMenuBtns.Clear();

        m_MsgObj.Clear();
        m_TalkerObj.Clear();
        m_MsgDateObj.Clear();
    }

    void SetInputStr(GameObject go)
    {
        // Text is checked against the SQL filter first, then against the filter and reserved word
        // lists. A hit shows an alert with a string from game data and leaves the text in the box
        // so it can be edited.
        if (string.IsNullOrEmpty(m_InputStr.text)) { return; }
        if (Utility.IsSQLFilterWord(m_InputStr.text))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52u).pString);
            return;
        }
        if (_GAMEDATA_.IsFilterWord(m_InputStr.text) || _GAMEDATA_.IsReservedWord(m_InputStr.text))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605u).pString);
            return;
        }

        // The input is not cleared here; ResetAfterSendMsg clears it when its caller passes in the
        // new messages.
        C2M_SendGuildMsg msg = new C2M_SendGuildMsg();
        msg.pMsg = m_InputStr.text;
        NetworkTask.PostPacket(msg);

        GData.soundManager.PlaySound("click_next", "ResDATA/SOUND", false);
    }

    void GetOldMsg(Vector2 v2)
    {
        if (m_bMoreMsg)
        {
            C2M_GetOldGuildMsg msg = new C2M_GetOldGuildMsg();
            // The MaxValue sentinel means nothing has loaded yet, so it is sent as 0, the same ID
            // that ObjShow uses for the first page.
            msg.lOldestMsgID = m_TheOldestMsgID == Int64.MaxValue ? 0 : m_TheOldestMsgID; 
            NetworkTask.PostPacket(msg);
        }
    }

    void CloseAndBack(GameObject go)
    {
        if (GeneralWnd<GuildWnd>.m_Self != null)
        {
            GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
        }
        DestroyImmediate(gameObject);
    }

    public void ResetAfterSendMsg(GuildMsgObj[] guildMsgObjs)
    {
        if (guildMsgObjs == null) { return; }

        m_InputStr.defaultText = string.Empty;
        m_InputStr.text = string.Empty;

        CreateNewMsg(guildMsgObjs);
        SortMessageObjs();
    }

    public void AfterGetOldMsg(GuildMsgObj[] guildMsgObjs, bool bMoreMsg)
    {
        if (guildMsgObjs == null) { return; }

        m_bMoreMsg = bMoreMsg;

        CreateNewMsg(guildMsgObjs);
        SortMessageObjs();
    }

    void CreateNewMsg(GuildMsgObj[] guildMsgObjs)
    {
        if (guildMsgObjs == null) { return; }

        foreach (GuildMsgObj guildmsg in guildMsgObjs)
        {
            // The player's own messages load the R prefab and all others load the L prefab. Each
            // row is named by its msg_id.
            GuildMessageTalkerObj talkerObj = GData.dataLoadManager.LoadObject(guildmsg.lAid == GData.PlayerParams.m_SelfData.login_id ? "GuildMessageTalkerObjR" : "GuildMessageTalkerObjL", "ResGUI/GuildWnd/").GetComponent<GuildMessageTalkerObj>();
            NGUITools.SetActive(talkerObj.gameObject, true);
            talkerObj.transform.parent = m_DragList.transform;
            talkerObj.UpdateData(guildmsg);
            talkerObj.m_DragPanelContent.draggablePanel = m_DragPanel;
            talkerObj.name = guildmsg.msg_id.ToString();

            m_DragMenuBtns.Add(talkerObj.transform);
            m_MsgObj.Add(guildmsg);
            m_TalkerObj.Add(talkerObj);

            if (m_TheOldestMsgID > guildmsg.msg_id) { m_TheOldestMsgID = guildmsg.msg_id; }
        }

        // Only m_TalkerObj is sorted, by msg_id ascending. m_MsgObj and m_DragMenuBtns stay in
        // arrival order, and layout reads only m_TalkerObj.
        m_TalkerObj.Sort((x, y) => x.GetMsgObj().msg_id.CompareTo(y.GetMsgObj().msg_id));
    }

    void SortMessageObjs()
    {
        // Layout starts at y -520, and each row adds its collider height to the running y before
        // it is placed. For example, heights 90 then 148 put the newest row at -430 and the next
        // older row at -282, so older messages sit higher.
        m_fLastHeight = -520f;
        // Year 1 marks that no message has been seen yet.
        DateTime theLastDate = new DateTime(1, 1, 1, 0, 0, 0);
        // Old headers are removed from m_DragMenuBtns and destroyed, so each call builds the
        // headers again from scratch; talker rows are kept and only moved.
        m_DragMenuBtns.RemoveAll(r => r.GetComponent<GuildMessageDateObj>() != null);

        foreach (GuildMessageDateObj dateObj in m_MsgDateObj)
        {
            if (dateObj != null)
            {
                Destroy(dateObj.gameObject);
            }
        }
        m_MsgDateObj.Clear();

        // Walks from the highest msg_id to the lowest. When the day of month differs from the
        // previous, newer message, a header for that newer group is placed above it before the
        // current row.
        for (int i = m_TalkerObj.Count - 1; i >= 0; --i)
        {
            GuildMessageTalkerObj talkerObj = m_TalkerObj[i];
            if (talkerObj == null) { continue; }

            DateTime newDate = new DateTime(talkerObj.GetMsgObj().lTime);
            if (theLastDate.Year == 1)
            {
                theLastDate = newDate;
            }
            else if (theLastDate.Day != newDate.Day)
            {
                GuildMessageDateObj dateobj = ((GameObject)Instantiate(m_ProtoDateObj.gameObject)).GetComponent<GuildMessageDateObj>();
                dateobj.gameObject.SetActive(true);
                dateobj.transform.parent = m_DragList.transform;
                // The second argument is false for headers between groups and true only for the
                // topmost header.
                dateobj.UpdateData(theLastDate, false, m_bMoreMsg);

                m_fLastHeight += dateobj.m_MsgBC.size.y;
                dateobj.transform.localPosition = new Vector3(0, m_fLastHeight, -10);

                m_DragMenuBtns.Add(dateobj.transform);
                m_MsgDateObj.Add(dateobj);

                theLastDate = newDate;
            }

            m_fLastHeight += talkerObj.m_MsgBC.size.y;
            // The player's own rows sit at x 300 and all others at -300, to match the R and L
            // prefabs.
            talkerObj.transform.localPosition = new Vector3(talkerObj.IsPlayerSelf() ? 300 : -300, m_fLastHeight, -10);
        }

        // A header for the oldest group is always added at the top. With no rows, it still
        // appears, carrying the 0001-01-01 date.
        GuildMessageDateObj dateobj2 = ((GameObject)Instantiate(m_ProtoDateObj.gameObject)).GetComponent<GuildMessageDateObj>();
        dateobj2.gameObject.SetActive(true);
        dateobj2.transform.parent = m_DragList.transform;
        dateobj2.UpdateData(theLastDate, true, m_bMoreMsg);

        m_fLastHeight += dateobj2.m_MsgBC.size.y;
        dateobj2.transform.localPosition = new Vector3(0, m_fLastHeight, -10);
        m_DragMenuBtns.Add(dateobj2.transform);
        m_MsgDateObj.Add(dateobj2);
    }

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Init clears all rows before the first page is requested, so a reopened window starts
            // from an empty list.
            Init();

            C2M_GetOldGuildMsg msgToSend = new C2M_GetOldGuildMsg();
            msgToSend.lOldestMsgID = 0;
            NetworkTask.PostPacket(msgToSend);
        }
        else
        {
            // Hiding keeps the rows and the state; only ObjShow(true) resets them.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
