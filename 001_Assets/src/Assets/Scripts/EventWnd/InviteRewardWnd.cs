/*
 * Shows the player's invite id, accepts another player's invite code, and lists one-time invite
 * quests. ObjShow(true) sets the title and music, runs Init to fill the invite id derived from the
 * login id, and then UpdateList rebuilds the quest rows. An entered code comes back from InputWnd
 * into AfterEnterInviteCode, which posts it only if it passes the SQL-word filter and parses as a
 * long. The share button, visible only for TW and TWT, asks for confirmation and reports the
 * outcome with a C2M_FBShare packet whose cFBType distinguishes no error, an error, or a declined
 * prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class InviteRewardWnd: GeneralWnd<InviteRewardWnd>
{
    public UILabel                                      m_MyInviteID;
    public UIGrid                                       m_Grid;
    private bool                                        m_bInit = false;
    //코드버튼
    public UIButton                                     m_PutInviteCodeBtn;
    //공유버튼
    public UIButton                                     m_FBShareBtn;
    //프롭트윈
    private TweenPosition                               m_ItemTipTween;

    public GameObject                                   m_InputWnd;
    //임무목록
    public Dictionary<uint, InviteObj>                  m_InviteObjList = new Dictionary<uint, InviteObj>();

    void Start()
    {
        // Assigning with = replaces any earlier click handler instead of adding another one.
        UIEventListener.Get(m_PutInviteCodeBtn.gameObject).onClick = FinishAllQuest;
        //공유되다.
        UIEventListener.Get(m_FBShareBtn.gameObject).onClick = clickShareBtn;

        if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            m_FBShareBtn.gameObject.SetActive(true);
        }
        else
        {
            m_FBShareBtn.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        if (!m_bInit)
        {
            // The id comes from login_id through SVR_DEFINE.LoginID2InviteID; m_bInit limits this
            // to the first show.
            m_MyInviteID.text = SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id).ToString();

            m_bInit = true;
        }
    }

    private void FinishAllQuest(GameObject Obj)
    {
        // Keeps the created input window's GameObject. The entered code comes back through
        // AfterEnterInviteCode.
        m_InputWnd = InputWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5131), _STRINGDATA_.GetString(5132), _STRINGDATA_.GetString(5133), AfterEnterInviteCode, null).gameObject;
    }

    private void AfterEnterInviteCode(string pStr)
    {
        long tmpCode = 0;

        if (Utility.IsSQLFilterWord(pStr) == true)
        {
            AlertWnd.Create(
                                GData.m_MainPanel.transform,
                                new Vector3(0, 0, -1550),
                                _GAMEDATA_<uint, _STRINGDATA_>.GetData(52).pString,
                                null
                            );
            return;
        }

        // Text that is not a number, or is out of range for a long, such as "12a", fails TryParse
        // and is dropped without a message; "1234" is sent as 1234.
        if (!long.TryParse(pStr, out tmpCode))
        {
            return;
        }

        //보내다.
        C2M_EnterInviteRewardCode tmpPacket = new C2M_EnterInviteRewardCode
        {
            lCode = tmpCode
        };
        NetworkTask.PostPacket(tmpPacket);
    }

    public void UpdateList()
    {
        // Each call starts from an empty row set, so every quest shown gets a fresh InviteObj from
        // Create.
        ClearList();

        foreach (DB_QUEST_DATA tmpQuestList in GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r => r.cStep == (byte)QuestState.EVENT_ACHIEVED_AND_GIFT))
        {
            if (m_InviteObjList.ContainsKey(tmpQuestList.uQuestID))
            {
                DestroyImmediate(m_InviteObjList[tmpQuestList.uQuestID].gameObject);
                m_InviteObjList.Remove(tmpQuestList.uQuestID);
            }
        }

        foreach (DB_QUEST_DATA tmpQuestList in GData.PlayerParams.m_QuestData.Values)
        {
            // Only quest ids listed under ONCETARGET in the quest type table get a row, and quests
            // already at EVENT_ACHIEVED_AND_GIFT are skipped.
            if (!_QUESTDATA_.QuestTypeList[(byte)QuestType.ONCETARGET].Contains(tmpQuestList.uQuestID)) continue;

            if (tmpQuestList.cStep == (byte)QuestState.EVENT_ACHIEVED_AND_GIFT) continue;

            if (m_InviteObjList.ContainsKey(tmpQuestList.uQuestID))
            {
                m_InviteObjList[tmpQuestList.uQuestID].m_QuestDBData = tmpQuestList;
                m_InviteObjList[tmpQuestList.uQuestID].ChangeName();
            }
            else
            {
                m_InviteObjList.Add(tmpQuestList.uQuestID, InviteObj.Create(m_Grid.transform, new Vector3(0, 0, -5), tmpQuestList));
            }

            // A row stays in the dictionary but is hidden when its quest definition is null or its
            // cType is not ONCETARGET.
            m_InviteObjList[tmpQuestList.uQuestID].gameObject.SetActive(bShowQuestObj(m_InviteObjList[tmpQuestList.uQuestID].m_QuestData));
        }

        // After the rows change, the grid is laid out again and the UIDraggablePanel on the grid's
        // parent is scrolled back to its start.
        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    private void ClearList()
    {
        foreach (InviteObj tmpQuestList in m_InviteObjList.Values)
        {
            DestroyImmediate(tmpQuestList.gameObject);
        }

        m_InviteObjList.Clear();
    }

    /// <summary>
    /// Returns true only for a non-null definition whose cType is ONCETARGET; null gives false.
    /// </summary>
    public bool bShowQuestObj(_QUESTDATA_ QuestData)
    {
        if (QuestData != null)
            return QuestData.cType == (byte)QuestType.ONCETARGET;

        return false;
    }

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            MainScreen.self.ChangeTitleAndBg
                (
                    5131,
                    "mainscreen_title",
                    "mainscreen_bg",
                    "ui01"
                );

            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            Init();

            UpdateList();
        }
        else
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

    private void clickShareBtn(GameObject Obj)
    {
        //FB친구공유버튼누르다
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(217), clickShareBtnYes, clickShareBtnNo);
    }

    /// <summary>
    /// A null result sends nothing. Otherwise the packet always carries the invite id and
    /// SHARE_TRIGGER_INVITE_CD, and only cFBType differs: FB_SHARE_CANCEL when Error is set,
    /// FB_SHARE_SECCUSS when it is not.
    /// </summary>
    private void FBShareCallBack(FBResult result)
    {
        if (result == null)
        {
            return;
        }

        if (result.Error != null)
        {
            C2M_FBShare msg = new C2M_FBShare();
            msg.cShareType = (byte)TELRELIN.FBDefine.FBCustomAction.SHARE_TRIGGER_INVITE_CD;
            msg.lValue = SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id);
            msg.cFBType = (byte)TELRELIN.FBDefine.FBType.FB_SHARE_CANCEL;

            NetworkTask.PostPacket(msg);
        }
        else
        {
            C2M_FBShare msg = new C2M_FBShare();
            msg.cShareType = (byte)TELRELIN.FBDefine.FBCustomAction.SHARE_TRIGGER_INVITE_CD;
            msg.lValue = SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id);
            msg.cFBType = (byte)TELRELIN.FBDefine.FBType.FB_SHARE_SECCUSS;

            NetworkTask.PostPacket(msg);
        }
    }

    private void clickShareBtnYes()
    {
        uint stringcode = 212;

        string str = _STRINGDATA_.GetString(stringcode);

        // String 212 is used as a format string with the invite id shown in m_MyInviteID as its
        // first argument, so that label must already be filled by Init.
        string tmpString = string.Format(str, m_MyInviteID.text);


        // ShareToFB runs as a coroutine on this window. Unity stops it if the window is
        // deactivated before FBShareCallBack is reached.
        StartCoroutine(GameMainObject.ShareToFB(_STRINGDATA_.GetString(211), tmpString, FBShareCallBack));
    }

    /// <summary>
    /// Declining the prompt still tells the server, with cFBType FB_SHARE_KONG and the same invite
    /// id.
    /// </summary>
    private void clickShareBtnNo()
    {

        C2M_FBShare msg = new C2M_FBShare();
        msg.cShareType = (byte)TELRELIN.FBDefine.FBCustomAction.SHARE_TRIGGER_INVITE_CD;
        msg.lValue = SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id);
        msg.cFBType = (byte)TELRELIN.FBDefine.FBType.FB_SHARE_KONG;

        NetworkTask.PostPacket(msg);
    }
}
