/*
 * Shows an opened mail. UpdateMail fills sender, title, time and body from a full mail record and
 * sets up the action button by mail type. Friend mails get a reply button. Blogger mails with any
 * reward get a claim button and a rebuilt row of GiftObj entries. Pressing the button either posts
 * a claim request for m_MailID or, when nothing can be claimed, resets the writer, copies the
 * sender into MailWnd.m_Receiver and swaps to the write view. Delete is passed straight to
 * MailWnd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class MailRead : MailShow
{
    public UILabel m_Sender;
    public UILabel m_Title;
    public UILabel m_SendTime;
    public UILabel m_Content;
    public UILabel m_RespondLable;
    public GameObject m_Delete;
    public GameObject m_Respond;
    public GameObject m_GiftList;
    public UIGrid m_Grid;
    /// <summary>
    /// True only for a blogger mail whose rewards are not yet claimed; it decides whether the
    /// button claims or replies.
    /// </summary>
    public bool m_CanGetGift;
    public long m_MailID;
    public List<GiftObj> m_GiftObjList = new List<GiftObj>();
    public MailWnd m_MailWnd;

	void Start () 
	{
        UIEventListener.Get(m_Delete).onClick += new UIEventListener.VoidDelegate(ClickDelete);
        UIEventListener.Get(m_Respond).onClick += new UIEventListener.VoidDelegate(ClickRespond);
	}

	void Update () 
	{
		
	}

    void ClickDelete(GameObject obj)
    {
        if (m_MailWnd != null)
        {
            m_MailWnd.ClickReadMailDelete();
        }
    }

    void ClickRespond(GameObject obj)
    {
        //发送
        if (m_CanGetGift)
        {
            NetworkTask.PostPacket(new C2M_GetMailGift { lID = m_MailID });
        }
        else
        {
            if (m_MailWnd != null)
            {
                if (m_MailWnd.m_MailWrite != null)
                {
                    m_MailWnd.m_MailWrite.ResetAll();
                }
                // Replies go to whatever the sender label currently shows.
                m_MailWnd.m_Receiver = m_Sender.text;
                m_MailWnd.HideReadAndShowWrite();
            }
        }
    }

    public void UpdateMail(DB_MAIL aMail)
    {
        if (aMail == null)
        {
            return;
        }

        if (aMail.cType == (byte)_MAILDATA_.MAIL_TYPE.MAILTYPE_FRIEND)
        {
            m_RespondLable.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_REPLY);
            m_GiftList.SetActive(false);
            m_Respond.SetActive(true);
            m_CanGetGift = false;
            m_Sender.text = aMail.pSName;
        }
        else if (aMail.cType == (byte)_MAILDATA_.MAIL_TYPE.MAILTYPE_BLOGGER)
        {
            m_Sender.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_FROM_BLOGGER_NAME);
            // Any non-zero reward field counts, so a mail carrying only money still builds a gift
            // row.
            if (aMail.iHeroID != 0 || aMail.iItemID != 0 || aMail.iMoney != 0 || aMail.iFreepoints != 0 || aMail.iPvPPoint != 0 || aMail.iPvEPoint != 0)
            {
                // 删除棋子UIItem对象
                if (m_GiftObjList.Count() != 0)
                {
                    // Entries of the previously shown mail are destroyed before rebuilding, so
                    // rewards never pile up across mails.
                    foreach (GiftObj tGiftItem in m_GiftObjList)
                    {
                        GameObject.DestroyObject(tGiftItem.gameObject);
                    }
                }

                m_GiftObjList.Clear();

                // An already claimed mail still lists its rewards, drawn with the stamp, but hides
                // the button.
                m_CanGetGift = !aMail.bIsGet;

                SetGiftList(aMail);

                m_Respond.SetActive(m_CanGetGift);
                m_GiftList.SetActive(true);
                m_RespondLable.text = _STRINGDATA_.GetString((uint)StringTable.BUTTON_RECEIVE);
                m_MailID = aMail.lID;
            }
            else
            {
                m_Respond.SetActive(false);
                m_GiftList.SetActive(false);
            }
        }
        else
        {
            // Other types set the reply label but leave m_Respond and m_CanGetGift as the previous
            // mail left them.
            m_RespondLable.text = _STRINGDATA_.GetString((uint)StringTable.MAIL_REPLY);
            m_GiftList.SetActive(false);
            m_Sender.text = string.Empty;
        }

        m_Title.text = aMail.pTitle;

        if (aMail.lCTime > 0)
        {
            // lCTime is read as DateTime ticks; a value of 0 or less shows no time.
            m_SendTime.text = new System.DateTime(aMail.lCTime).ToString("MM/dd HH:mm");
        }
        else
        {
            m_SendTime.text = string.Empty;
        }
        m_Content.text  = aMail.pContent;
    }

    /// <summary>
    /// Creates one GiftObj per non-zero field in a fixed order: money, free points, item, hero, PvP
    /// points and expedition points.
    /// </summary>
    void SetGiftList(DB_MAIL aMail)
    {
        if (aMail.iMoney != 0)
        {
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, true, 0, aMail.iMoney, aMail.bIsGet, (int)GiftObj.SPECIAL_PIC_TYPE.ZENY);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }
        if (aMail.iFreepoints != 0)
        {
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, true, 0, aMail.iFreepoints, aMail.bIsGet, (int)GiftObj.SPECIAL_PIC_TYPE.DCOINT);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }

        if (aMail.iItemID != 0)
        {
            // Items and heroes are created with amount 0, so their count label stays empty.
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, true, (uint)aMail.iItemID, 0, aMail.bIsGet);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }
       
        if (aMail.iHeroID != 0)
        {
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, false, (uint)aMail.iHeroID, 0, aMail.bIsGet);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }

        if (aMail.iPvPPoint != 0)
        {
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, true, 0, aMail.iPvPPoint, aMail.bIsGet, (int)GiftObj.SPECIAL_PIC_TYPE.PVP_POINT);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }

        if (aMail.iPvEPoint != 0)
        {
            GiftObj t_GiftItem = GiftObj.Create(m_Grid.transform, Vector3.zero, true, 0, aMail.iPvEPoint, aMail.bIsGet, (int)GiftObj.SPECIAL_PIC_TYPE.EXPEDITION_POINT);
            if (t_GiftItem != null)
            {
                m_GiftObjList.Add(t_GiftItem);
            }
        }

        // Asks the grid to lay out the new children on its next update.
        m_Grid.repositionNow = true;
    }

}
