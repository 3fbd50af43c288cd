/*
 * Represents one row in the mail list. Init ties the row to its MailWnd and list index, hooks it
 * into the window's drag panel and picks the "new" badge sprite by country. SetData fills the row
 * from a mail title record. A click is forwarded to MailWnd.ClickMail with the row's index, and
 * then a request for the mail body is posted to the server. The check box only toggles its own
 * tick picture, and SetState switches the frame sprite between its pressed and normal looks.
 */
using UnityEngine;
using System;
using TELRELIN.GameData;

public class MailObj : MonoBehaviour
{
    public UISprite m_BG;
    public GameObject m_NewMail;          // messageokicon
    public GameObject m_Check;
    public GameObject m_CheckPic;
    public UILabel m_DateTime;
    public UILabel m_DateRemain;
    public UILabel m_MailTitle;
    public UILabel m_MailType;
    public UILabel m_SenderName;
    public UIDragPanelContents m_DragConent;
    public MailWnd m_MailWnd;
    public int m_nIndex;
    public UISprite m_NewGetSprite;
    private Vector3 vNormal;
    private Vector3 vHover;
    private Vector3 vPress;
    private bool m_bDrag;
    /// <summary>
    /// Id of the mail shown in this row. It stays 0 until SetData gets a record, and clicks are
    /// ignored while it is not positive.
    /// </summary>
    public long lMailID;



	void Start () 
	{
        UIEventListener.Get(m_Check).onClick      += new UIEventListener.VoidDelegate(ClickCheck);
        UIEventListener.Get(gameObject).onClick   += new UIEventListener.VoidDelegate(ClickMail);

	}

    void Update()
    {
    }

    public void Init(int nIndex, MailWnd t_MailWnd)
    {
        m_nIndex                        = nIndex;
        m_MailWnd                       = t_MailWnd;
        // Dragging a row scrolls the window's mail list.
        m_DragConent.draggablePanel     = m_MailWnd.m_MailList;
        vNormal                         = transform.localPosition;
        vHover                          = new Vector3(10, 0, 0);
        vPress                          = new Vector3(10, 0, 0);
        // Countries not listed keep whatever badge sprite the prefab assigns.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_NewGetSprite.SetIconEx("mail_new", "ui05", "ResDATA/ATLAS/");
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_NewGetSprite.SetIconEx("MapNew_CN", "ui05", "ResDATA/ATLAS/");
                break;
            case GameMainObject.Country.FY:
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_NewGetSprite.SetIconEx("mail_new", "ui05", "ResDATA/ATLAS/");
                break;
            default:
                break;
        }
    }

    void OnDrag(Vector2 delta)
    {
        m_bDrag = true;
    }

    void ClickCheck(GameObject obj)
    {
        // Only flips the tick picture; the row's selection lives in m_CheckPic's active state.
        m_CheckPic.SetActive(!m_CheckPic.activeSelf);
    }
    
    //按下是对信封进行翻页效果的响应
    void OnPressMail(GameObject go, bool state)
    {

    }

    //点击动画播放完成后进行逻辑响应
    void ClickMail(GameObject obj)
    {
        //执行点击信封后的逻辑
        if (m_MailWnd != null && m_MailWnd.m_bPlayAnim == false)
        {
            // Clicks are ignored while the window plays its animation or before a mail id has been
            // set.
            if (lMailID > 0)
            {
                // The window is told first, and then the new-mail marker is cleared and the body
                // request is posted.
                m_MailWnd.ClickMail(m_nIndex);

                m_NewMail.SetActive(false);
                //加载邮件体
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_LoadMailData { lID = lMailID });
            }
        }

    }

    public void SetState(bool bPress)
    {
        if (bPress)
        {
            m_BG.SetIconEx("mailframe_on", "ui06", "ResDATA/ATLAS/");
        }
        else
        {
            m_BG.SetIconEx("mailframe", "ui06", "ResDATA/ATLAS/");
        }
    }

    public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE aMail)
    {
        // Every refresh clears the tick, so a reused row never keeps an earlier selection.
        m_CheckPic.SetActive(false);

        if (aMail != null)
        {
            lMailID = aMail.lID;

            m_NewMail.SetActive(!aMail.bIsRead);

            if (aMail.lCTime > 0)
            {
                // lCTime is read as DateTime ticks; a value of 0 or less leaves both date labels
                // empty.
                DateTime aCtimeDateTime = new DateTime(aMail.lCTime);
                m_DateTime.text = aCtimeDateTime.ToString("MM/dd HH:mm");

                // The remaining time assumes a 30-day lifetime from creation, and the days are
                // truncated: 29.7 days left shows 29. Once that time has passed, the text is
                // blank.
                DateTime dtRemain = aCtimeDateTime.AddDays(30);
                if (dtRemain.Ticks > System.DateTime.Now.Ticks)
                {
                    m_DateRemain.text = string.Format(_STRINGDATA_.GetString((uint)StringTable.MAIL_TIME_DESC), ((int)(dtRemain - System.DateTime.Now).TotalDays).ToString());
                }
                else
                {
                    m_DateRemain.text = string.Empty;
                }
            }
            else
            {
                m_DateTime.text = string.Empty;
                m_DateRemain.text = string.Empty;
            }

            m_MailTitle.text = aMail.pTitle;

            // Only friend and blogger mails show a type and a sender; other types clear both
            // labels.
            if (aMail.cType == (byte)_MAILDATA_.MAIL_TYPE.MAILTYPE_FRIEND)
            {
                m_MailType.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_FROM_FRIEND);
                m_SenderName.text = aMail.pSName;
            }
            else if (aMail.cType == (byte)_MAILDATA_.MAIL_TYPE.MAILTYPE_BLOGGER)
            {
                m_MailType.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_FROM_BLOGGER);
                m_SenderName.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_FROM_BLOGGER_NAME);
            }
            else
            {
                m_MailType.text = string.Empty;
                m_SenderName.text = string.Empty;
            }
        }
    }
}
