/*
 * Scrolls queued server marquee messages across a label one at a time, then fades out and hides
 * itself once the queue is empty. The queue and current-message state are static, so AddMarquee
 * can feed them from anywhere, even while the window is inactive. Each message goes through a
 * timed sequence in Update: it slides in over 1 s, pauses for 2 s, then scrolls off by its own
 * width. After that it is removed and the next head of the queue starts.
 */
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using System.Collections.Generic;

public class MarqueeWnd : GeneralWnd<MarqueeWnd>{

    // 메인
    public UILabel m_LabelMarquee;
    public UISprite m_MarqueeBG;



    /// <summary>
    /// These fields are static, so they are shared by all instances and survive the window being
    /// hidden. m_bChangeMarquee tells Update to start the current head of the queue.
    /// </summary>
    static List<DB_MARQUEE_DATA> m_MarqueeData = new List<DB_MARQUEE_DATA>();
    static DB_MARQUEE_DATA m_nowMarquee = null;
    static bool m_bChangeMarquee;

    float m_fStartTime;
    float m_fPlayTime;

    float m_fStartPauseTime;
    float m_fPauseTime;

    float m_fStartTimeRevert;
    float m_fPlayTimeRevert;

    float m_fPlayLength1;
    float m_fPlayLength2;

    void Start()
    {
    }
	
	// Update is called once per frame
	void Update () {

        // The presence of a TweenAlpha component doubles as the flag that a fade-out is already
        // running, which stops a new tween from being added every frame.
        if (m_MarqueeData.Count == 0)   // 배열이 0인 경우.
        {
            if (m_MarqueeBG.gameObject.GetComponent<TweenAlpha>() != null)     // TweenAlpha가 있으면 동작안함.
                return;

            TweenAlpha TA = m_MarqueeBG.gameObject.AddComponent<TweenAlpha>();
            TA.from = 1.0f;
            TA.to = 0.0f;
            TA.delay = 0.0f;
            TA.duration = 0.5f;
            TA.eventReceiver = this.gameObject;
            TA.callWhenFinished = "CloseWnd";
            TA.Play(true);
            return;
        }

        if ( m_bChangeMarquee == true)      // 배열안에 값이 있으면서 바뀐사항이 있는 경우.
        {
            // A new message cancels any running fade-out and restores full alpha.
            TweenAlpha TA = m_MarqueeBG.gameObject.GetComponent<TweenAlpha>();      // 실행중인 TweenAlpha 가 있으면 지운다.
            if(TA != null)
            {
                m_MarqueeBG.alpha = 1.0f;
                Object.DestroyImmediate(TA);
            }

            m_nowMarquee = m_MarqueeData[0];
            m_LabelMarquee.text = m_nowMarquee.pContent;

            // As an example, with relativeSize.x 20 and scale 20, PlayLength2 is 400 and the
            // revert time is 400/20*0.1 = 2 s. The label slides from x 360 to -360 over 1 s, waits
            // until 3 s, then moves 450 units to -810 by 5 s.
            m_fPlayLength1 = 720.0f;            // 흐름 설정 거리
            m_fPlayLength2 = m_LabelMarquee.relativeSize.x * m_LabelMarquee.transform.localScale.x;
            m_fStartTime = Time.time;
            m_fPlayTime = 1.0f;
            m_fStartPauseTime = m_fStartTime + m_fPlayTime;
            m_fPauseTime = 2.0f;
            m_fStartTimeRevert = m_fStartPauseTime + m_fPauseTime;
            m_fPlayTimeRevert = (((m_fPlayLength2) / m_LabelMarquee.transform.localScale.x) * 0.1f);                    // 되돌아 가는 속도.

            m_bChangeMarquee = false;
        }

        if (m_fStartTime + m_fPlayTime > Time.time)
        {
            float fPassTime = (Time.time - m_fStartTime) / m_fPlayTime;
            float fMovePos = m_fPlayLength1 * fPassTime;

            // Phase one moves the label linearly from x 360 to -360 over m_fPlayTime.
            m_LabelMarquee.transform.localPosition = new Vector3(360.0f - fMovePos, m_LabelMarquee.transform.localPosition.y, m_LabelMarquee.transform.localPosition.z);
        }
        else
        {
            // During the pause, the label stays at -360.
            if (m_fStartPauseTime + m_fPauseTime > Time.time)
                return;

            if (m_fStartTimeRevert + m_fPlayTimeRevert > Time.time)
            {
                float fPassTime = (Time.time - m_fStartTimeRevert) / m_fPlayTimeRevert;
                float fMovePos = ((m_fPlayLength2) + 50.0f) * fPassTime;

                m_LabelMarquee.transform.localPosition = new Vector3(-360.0f - fMovePos, m_LabelMarquee.transform.localPosition.y, m_LabelMarquee.transform.localPosition.z);
            }
            else
            {
                // The message is removed by reference. The raised flag makes the next frame start
                // the new head, or fade out if the queue is now empty.
                m_MarqueeData.Remove(m_nowMarquee);
                m_nowMarquee = null;
                m_bChangeMarquee = true;
            }
        }
	}

    public void OpenWnd()
    {
        // The window is shown only when messages are queued.
        this.gameObject.SetActive(m_MarqueeData.Count > 0 ? true : false);
    }

    /// <summary>
    /// The fade-out tween calls this by name. Removing the tween and resetting alpha ensures the
    /// next open starts visible and without the fade-in-progress marker.
    /// </summary>
    void CloseWnd()
    {
        TweenAlpha TA = m_MarqueeBG.gameObject.GetComponent<TweenAlpha>();
        if (TA != null)
            Destroy(TA);
        m_MarqueeBG.alpha = 1.0f;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Null or empty input is ignored. The queue is sorted by ascending cType, then by older
    /// lCreateTime.
    /// </summary>
    static public void AddMarquee(DB_MARQUEE_DATA[] newData)
    {
        if (newData == null || newData.Length == 0)
            return;

        m_MarqueeData.AddRange(newData.ToList());
        m_MarqueeData.Sort(delegate(DB_MARQUEE_DATA x, DB_MARQUEE_DATA y)
        {
            if (x.cType != y.cType)
                return x.cType.CompareTo(y.cType);
            return x.lCreateTime.CompareTo(y.lCreateTime);
        });

        // The current message is interrupted only when the new head differs from it and has cType
        // 1. The interrupted message stays in the queue and later replays from the start. For
        // example, if a cType 2 message is showing and a cType 1 message arrives, the cType 1
        // message is shown at once.
        if(m_nowMarquee != null )
        {
            if (m_MarqueeData[0] != m_nowMarquee)
            {
                if (m_MarqueeData[0].cType == 1)
                    m_bChangeMarquee = true;
            }
        }
        else if( m_nowMarquee == null)
        {
            m_bChangeMarquee = true;
        }

        // An inactive window is reopened so Update runs again.
        if (m_Self != null && m_Self.gameObject.activeSelf == false)
            m_Self.OpenWnd();
    }



}
