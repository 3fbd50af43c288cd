/*
 * Pages through VIP level descriptions in a slide-in panel. Init picks the highest level for the
 * country and starts on the player's own VIP level, so it must run before UpdatePage. UpdatePage
 * fills the previous and next hints, the title and the description for the current page. The Prev
 * and Next handlers step the page with wrap-around, then call UpdatePage. Closing plays the tweens
 * in reverse and destroys the window shortly afterwards.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VIPHelpWnd : GeneralWnd<VIPHelpWnd>
{
    public GameObject m_Front;
    TweenPosition m_FrontTP;
    public UISprite m_BackBlack;
    TweenAlpha m_BackBlackTA;
    public UISprite m_BackBlack2;
    TweenAlpha m_BackBlackTA2;

    public GameObject m_ConfirmBtn;

    public GameObject m_PrevBtn;
    public GameObject m_NextBtn;
    public UILabel m_PrevHint;
    public UILabel m_NextHint;
    public UILabel m_NextVIPHint;
    public UILabel m_VIPTitle;
    public UILabel m_VIPContent;

    /// <summary>
    /// Current page, equal to a VIP level; UpdatePage maps it to description string 3017 + page -
    /// 1.
    /// </summary>
    int m_VIPPage = 1;
    /// <summary>
    /// Highest page for the country; stays 0 when Init returns early for an unlisted country.
    /// </summary>
    int m_VIPLvMax = 0;

    // Use this for initialization
    void Start()
    {
        // A click on the window itself or on the confirm button closes it.
        UIEventListener.Get(gameObject).onClick += OnClickConfirmBtn;
        UIEventListener.Get(m_ConfirmBtn).onClick += OnClickConfirmBtn;
        UIEventListener.Get(m_PrevBtn).onClick += OnClickPrevBtn;
        UIEventListener.Get(m_NextBtn).onClick += OnClickNextBtn;
    }

    void OnClickConfirmBtn(GameObject go)
    {
        PlayAnim(false);
    }
    /// <summary>
    /// Tweens are added on first use and reused after that. Opening slides the front from x -720 to
    /// 0 in 0.3 s and fades the dims from 0 to 0.5 and from 0.5 to 1 in 0.2 s. Closing runs the
    /// mirror image, sliding toward x 720.
    /// </summary>
    public void PlayAnim(bool bForward)
    {
        if (null == m_FrontTP)
        {
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        }

        if (null == m_BackBlackTA)
        {
            m_BackBlackTA = m_BackBlack.gameObject.AddComponent<TweenAlpha>();
        }

        if (null == m_BackBlackTA2)
        {
            m_BackBlackTA2 = m_BackBlack2.gameObject.AddComponent<TweenAlpha>();
        }

        if (bForward)
        {
            m_FrontTP.from = new Vector3(-720, 0, 0);
            m_FrontTP.to = new Vector3(0, 0, 0);
            m_FrontTP.duration = 0.3f;
            m_FrontTP.eventReceiver = null;

            m_BackBlackTA.from = 0;
            m_BackBlackTA.to = 0.5f;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 0.5f;
            m_BackBlackTA2.to = 1;
            m_BackBlackTA2.duration = 0.2f;
        }
        else
        {
            m_FrontTP.from = new Vector3(0, 0, 0);
            m_FrontTP.to = new Vector3(720, 0, 0);
            m_FrontTP.duration = 0.3f;

            m_BackBlackTA.from = 0.5f;
            m_BackBlackTA.to = 0;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 1;
            m_BackBlackTA2.to = 0.5f;
            m_BackBlackTA2.duration = 0.2f;

            // The coroutine destroys the window 0.2 s after the close begins.
            StartCoroutine("WaitForCloseWnd");
        }

        // Resetting before Play restarts each tween from its newly set start value.
        m_FrontTP.Reset();
        m_BackBlackTA.Reset();
        m_BackBlackTA2.Reset();

        m_FrontTP.Play(true);
        m_BackBlackTA.Play(true);
        m_BackBlackTA2.Play(true);
    }

    IEnumerator WaitForCloseWnd()
    {
        yield return new WaitForSeconds(0.2f);
        CloseWnd();
        yield break;
    }

    void CloseWnd()
    {
        DestroyWnd();
    }

    public void Init()
    {
        // Highest level is 7 for FY and TW, 6 for JP and 13 for CH; any other country returns
        // here, leaving the page and the hint untouched.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_VIPLvMax = 7;
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_VIPLvMax = 6;
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_VIPLvMax = 13;
                break;
            default:
                return;
        }

        m_VIPPage = GData.PlayerParams.GetVIPLevel();
        // With the SSF_NOSTORE switch, TW treats max - 1 as its last page, so its pages run 1 to
        // 6, while CH and JP run up to the full maximum. TW without the switch, and FY, get no
        // next-VIP hint.
        if (GData.GetCountry() == GameMainObject.Country.TW
            || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
            {
                // On the last page the hint uses string 3015 with the current level; otherwise it
                // uses 3014 with the points still needed and the next level.
                if (m_VIPPage == m_VIPLvMax - 1)
                {
                    m_NextVIPHint.text = string.Format(_STRINGDATA_.GetString(3015), GData.PlayerParams.GetVIPLevel());
                }
                else
                {
                    m_NextVIPHint.text = string.Format(_STRINGDATA_.GetString(3014), GData.PlayerParams.GetNeedNextVIPLevelPoint(), GData.PlayerParams.GetVIPLevel() + 1);
                }
            }
        }
        else if (GData.GetCountry() == GameMainObject.Country.CH
            || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL
            || GData.GetCountry() == GameMainObject.Country.JP
            || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            if (m_VIPPage == m_VIPLvMax)
            {
                m_NextVIPHint.text = string.Format(_STRINGDATA_.GetString(3015), GData.PlayerParams.GetVIPLevel());
            }
            else
            {
                m_NextVIPHint.text = string.Format(_STRINGDATA_.GetString(3014), GData.PlayerParams.GetNeedNextVIPLevelPoint(), GData.PlayerParams.GetVIPLevel() + 1);
            }
        }
    }

    public void UpdatePage()
    {
        // The previous hint wraps: page 1 points to the last page (max - 1 for TW with the switch,
        // max for CH and JP), and any other page points to page - 1.
        if (m_VIPPage == 1)
        {
            if (GData.GetCountry() == GameMainObject.Country.TW
            || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
                {
                    m_PrevHint.text = string.Format(_STRINGDATA_.GetString(3013), m_VIPLvMax - 1);
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.CH
            || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL
            || GData.GetCountry() == GameMainObject.Country.JP
            || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                m_PrevHint.text = string.Format(_STRINGDATA_.GetString(3013), m_VIPLvMax);
            }
        }
        else
        {
            m_PrevHint.text = string.Format(_STRINGDATA_.GetString(3013), m_VIPPage - 1);
        }

        // The next hint wraps from the last page back to 1, using the same per-country last page.
        if (GData.GetCountry() == GameMainObject.Country.TW
        || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
            {
                if (m_VIPPage == m_VIPLvMax - 1)
                {
                    m_NextHint.text = string.Format(_STRINGDATA_.GetString(3013), 1);
                }
                else
                {
                    m_NextHint.text = string.Format(_STRINGDATA_.GetString(3013), m_VIPPage + 1);
                }
            }
        }
        else if (GData.GetCountry() == GameMainObject.Country.CH
        || GData.GetCountry() == GameMainObject.Country.CHT
        || GData.GetCountry() == GameMainObject.Country.CHL
        || GData.GetCountry() == GameMainObject.Country.JP
        || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            if (m_VIPPage == m_VIPLvMax)
            {
                m_NextHint.text = string.Format(_STRINGDATA_.GetString(3013), 1);
            }
            else
            {
                m_NextHint.text = string.Format(_STRINGDATA_.GetString(3013), m_VIPPage + 1);
            }
        }

        m_VIPTitle.text = string.Format(_STRINGDATA_.GetString(3016), m_VIPPage);
        // Description ids run one per level: page 1 reads 3017 and page 13 reads 3029.
        m_VIPContent.text = _STRINGDATA_.GetString((uint)(3017 + m_VIPPage - 1));
    }

    /// <summary>
    /// Steps back, wrapping below 1 to the country's last page; FY, and TW without the switch, have
    /// no wrap, so the page keeps falling.
    /// </summary>
    void OnClickPrevBtn(GameObject go)
    {
        --m_VIPPage;
        if (GData.GetCountry() == GameMainObject.Country.TW
        || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
            {
                if (m_VIPPage < 1)
                {
                    m_VIPPage = m_VIPLvMax - 1;
                }
            }
        }
        else if (GData.GetCountry() == GameMainObject.Country.CH
        || GData.GetCountry() == GameMainObject.Country.CHT
        || GData.GetCountry() == GameMainObject.Country.CHL
        || GData.GetCountry() == GameMainObject.Country.JP
        || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            if (m_VIPPage < 1)
            {
                m_VIPPage = m_VIPLvMax;
            }
        }
        UpdatePage();
    }

    /// <summary>
    /// Steps forward, wrapping past the last page to 1, so JP goes from 6 to 1; countries without a
    /// branch are not wrapped.
    /// </summary>
    void OnClickNextBtn(GameObject go)
    {
        ++m_VIPPage;
        if (GData.GetCountry() == GameMainObject.Country.TW
            || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_NOSTORE))
            {
                if (m_VIPPage > m_VIPLvMax - 1)
                {
                    m_VIPPage = 1;
                }
            }
        }
        else if (GData.GetCountry() == GameMainObject.Country.CH
        || GData.GetCountry() == GameMainObject.Country.CHT
        || GData.GetCountry() == GameMainObject.Country.CHL
        || GData.GetCountry() == GameMainObject.Country.JP
        || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            if (m_VIPPage > m_VIPLvMax)
            {
                m_VIPPage = 1;
            }
        }
        UpdatePage();
    }
}
