/*
 * Fills one guild chat row from a GuildMsgObj and sizes the row's frame and click box to fit the
 * message text. The chat window loads a left or right prefab, calls UpdateData once, then reads
 * GetMsgObj and IsPlayerSelf to order and place the row. The m_MsgBC.size.y value set here is the
 * height the window uses to stack rows.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildMessageTalkerObj : MonoBehaviour 
{
    public UILabel m_LabelMsg;
    public UILabel m_LabelName;
    public UILabel m_LabelTime;
    public UISprite m_HeroFace;
    public UISprite m_HeroMask;
    public UISprite m_TalkFrame;
    public BoxCollider m_MsgBC;
    public UIDragPanelContents m_DragPanelContent;

    private GuildMsgObj m_MsgObj = null;
    private bool m_bPlayerSelf;

    public bool IsPlayerSelf() { return m_bPlayerSelf; }

    public GuildMsgObj GetMsgObj() { return m_MsgObj; }

    public void UpdateData(GuildMsgObj msgObj)
    {
        if (msgObj == null) { return; }

        m_MsgObj = msgObj;
        // A row is the player's own when the sender id equals the logged-in id. This picks the
        // side of the time label here and the row's x position in the window.
        m_bPlayerSelf = msgObj.lAid == GData.PlayerParams.m_SelfData.login_id;

        m_LabelName.text = msgObj.pName;
        m_LabelMsg.text = msgObj.pContent;

        // lTime is read as DateTime ticks, and only the hour and minute are shown.
        DateTime theMsgTime = new DateTime(msgObj.lTime);
        m_LabelTime.text = theMsgTime.ToString("HH:mm");

        // The time label sits 10 units past the name's scaled width, to its left for the player's
        // own messages and to its right otherwise.
        float timeWidth = m_LabelName.transform.localScale.x * m_LabelName.relativeSize.x + 10;
        m_LabelTime.transform.localPosition = m_LabelName.transform.localPosition + new Vector3(m_bPlayerSelf ? -timeWidth : timeWidth, 0, 0);

        float width = m_LabelMsg.transform.localScale.x * m_LabelMsg.relativeSize.x;
        float height = 30 * m_LabelMsg.relativeSize.y;
        m_TalkFrame.transform.localScale = new Vector3(50 + width, 16 + height, 1);
        // The extra height grows by 30 per unit of relativeSize.y above 1, less 2. For example,
        // relativeSize.y 3 gives 58 extra, so the collider is 148 high and its center moves down
        // by 30, which extends the box below the first line.
        float extraHeight = m_LabelMsg.relativeSize.y <= 1f ? 0f : 30f * (m_LabelMsg.relativeSize.y - 1f) - 2f;
        m_MsgBC.size = new Vector3(720, 90 + extraHeight, 1);
        m_MsgBC.center = new Vector3(m_MsgBC.center.x, m_LabelMsg.relativeSize.y <= 1f ? 0 : -15f * (m_LabelMsg.relativeSize.y - 1), 0);
        m_LabelMsg.pivot = m_LabelMsg.relativeSize.y <= 1f ? UIWidget.Pivot.TopRight : UIWidget.Pivot.TopLeft;

        ProtoHero hero = new ProtoHero(m_MsgObj.mainHero);

        if (hero.XmlData != null)
        {
            m_HeroFace.LoadAndSetIconEx(hero.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false, false);
            m_HeroMask.LoadAndSetIconEx(TransData.AttribBallName(hero.XmlData.cAttrib), "ui_common01", "ResDATA/ATLAS/", true, true);
        }
    }
}
