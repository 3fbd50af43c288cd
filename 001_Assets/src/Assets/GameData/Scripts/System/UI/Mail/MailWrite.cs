/*
 * Drives the mail compose panel. Send checks that receiver, title and content are filled and, if
 * so, opens a confirmation showing the fixed 100 cost; only the confirm button posts C2M_SendMail.
 * The receiver can be typed or picked from the friend window, and a pick also stores the friend's
 * login id, which is sent as lFAid. In the JP and JPT countries the receiver field is hidden and
 * confirm needs a picked friend. MailWnd shows and hides the panel and calls ResetAll after a
 * success result.
 */
using UnityEngine;

public class MailWrite : MailShow
{
    #region Property

    public UIInput m_Receiver;

    public UIInput m_Title;

    public UIInput m_Content;

    public GameObject m_Send;

    public GameObject m_Warning;

    public UILabel m_SendConfirm;

    public UILabel m_SendCancel;

    public UILabel m_WarningMsg1;

    public UILabel m_WarningMsg2;

    public UILabel m_SendMailCost;

    public GameObject m_ChooseFriendBtn;

    [HideInInspector]
    public MailWnd m_MailWnd;

    /// <summary>
    /// Login id of the friend picked in the friend window, or 0 when none was picked; it is sent as
    /// lFAid and reset by ResetAll.
    /// </summary>
    private long m_TarLoginID;

    #endregion

    void Start()
    {
        UIEventListener.Get(m_Send).onClick += ClickSend;
        UIEventListener.Get(m_SendConfirm.gameObject).onClick += ClickSendConfirm;
        UIEventListener.Get(m_SendCancel.gameObject).onClick += ClickSendCancel;
        UIEventListener.Get(m_ChooseFriendBtn.gameObject).onClick += ClickChooseFriend;

        // The cost shown here uses the same literal 100 as the warning text in ClickSend.
        m_SendMailCost.text = 100.ToString() + TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_DIAMOND_COST);

        if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            m_Receiver.gameObject.SetActive(false);
        }
    }

    void ClickCancel(GameObject obj)
    { 
        m_MailWnd.HideMailWrite(null);
    }

    /// <summary>
    /// Checks the fields in the order receiver, title, content and stops with a note at the first
    /// empty one; nothing is sent here, only the confirmation is opened.
    /// </summary>
    void ClickSend(GameObject obj)
    { 
        if (m_Receiver.text == string.Empty)
        {
            // 請輸入收信人欄位！
            Oblefen.Tasks.MainTask.m_MainTask.SendNote((uint)UISTRING._WND_MAIL_SEND_INPUT_RECEIVER, null);
            return;
        }

        if (m_Title.text == string.Empty)
        {
            // 請輸入標題欄位！
            Oblefen.Tasks.MainTask.m_MainTask.SendNote((uint)UISTRING._WND_MAIL_SEND_INPUT_TITLE, null);
            return;
        }
        
        if (m_Content.text == string.Empty)
        {
            // 請輸入內容欄位！
            Oblefen.Tasks.MainTask.m_MainTask.SendNote((uint)UISTRING._WND_MAIL_SEND_INPUT_CONTENT, null);
            return;
        }

        m_Warning.gameObject.SetActive(true);
        m_WarningMsg1.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_TEXT_FIRST_), m_Receiver.text);
        m_WarningMsg2.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_TEXT_SECOND_), 100);
    }

    void ClickSendConfirm(GameObject go)
    {
        // In these regions the receiver field is hidden, so confirm does nothing and the warning
        // stays open until a friend has been picked.
        if (GData.GetCountry() == GameMainObject.Country.JP ||
            GData.GetCountry() == GameMainObject.Country.JPT)
        {
            if (m_TarLoginID == 0)
                return;
        }
        
        m_Warning.gameObject.SetActive(false);

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(
            new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SendMail()
            {
                pRName = m_Receiver.text,
                pTitle = m_Title.text,
                pContent = m_Content.text,
                lFAid = m_TarLoginID
            });
    }

    void ClickSendCancel(GameObject go)
    {
        m_Warning.gameObject.SetActive(false);
    }

    // 編輯完信件就初始化一次
    public void ResetAll()
    {
        // Each input is cleared and its label set back to the placeholder string, returning the
        // form to its empty look.
        m_Receiver.text = string.Empty;
        m_Receiver.label.text = TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_RECEIVER_TEXT);

        m_Title.text = string.Empty;
        m_Title.label.text = TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_TITLE_TEXT);

        m_Content.text = string.Empty;
        m_Content.label.text = TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_CONTENT_TEXT);

        m_TarLoginID = 0;

        m_Warning.gameObject.SetActive(false);
    }

    void ClickChooseFriend(GameObject go)
    {
        // Opens the friend picker as a child of this panel at z -200, so it sits in front;
        // AfterSelectFriend receives the choice.
        GeneralWnd<FriendSelectWnd>.Create("FriendSelectWnd", "ResGUI/CommonWnd/", false);

        GeneralWnd<FriendSelectWnd>.m_Self.transform.parent = this.transform;
        GeneralWnd<FriendSelectWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -200);
        
        NGUITools.SetActive(GeneralWnd<FriendSelectWnd>.m_Self.gameObject, true);
        
        GeneralWnd<FriendSelectWnd>.m_Self.UpdateData();
        GeneralWnd<FriendSelectWnd>.m_Self.m_EndCallBack = AfterSelectFriend;
        
    }

    /// <summary>
    /// Takes both the receiver name and the login id from the chosen friend, so the two stay paired
    /// for the send.
    /// </summary>
    void AfterSelectFriend(TELRELIN.Network.Protocols.GameClient.GameServer.CLIENT_FRIEND_DATA friendData)
    { 
        m_Receiver.text = friendData.pFriendName;
        m_TarLoginID = friendData.dbFriendData.lFAid;
    }
}
