/*
 * Shows and hides a rules panel with a sliding front and two backdrop fades. PlayAnim(true) slides
 * the front in from the right. The confirm button calls PlayAnim(false), which reverses the tweens
 * and deactivates the object through WaitForCloseWnd.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildMoneyTreeRuleObj : GeneralWnd<GuildMoneyTreeRuleObj>
{
    public GameObject m_ConfirmBtn;
    public GameObject m_Front;
    public TweenPosition m_FrontTP;
    public UISprite m_BackBlack;
    public TweenAlpha m_BackBlackTA;
    public UISprite m_BackBlack2;
    public TweenAlpha m_BackBlackTA2;

    public UILabel m_Title;
    public UILabel m_MuliTitle;
    public UILabel m_Content;

    void Start()
    {
        UIEventListener.Get(m_ConfirmBtn).onClick += OnClickConfirmBtn;
    }

    void OnClickConfirmBtn(GameObject go)
    {
        PlayAnim(false);
    }
    
    public void PlayAnim(bool bForward)
    {
        // Any tween not assigned in the inspector is added on first use, so all three references
        // are non-null after these checks.
        if (m_FrontTP == null)
        {
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        }
        if (m_BackBlackTA == null)
        {
            m_BackBlackTA = m_BackBlack.gameObject.AddComponent<TweenAlpha>();
        }
        if (m_BackBlackTA2 == null)
        {
            m_BackBlackTA2 = m_BackBlack2.gameObject.AddComponent<TweenAlpha>();
        }

        if (bForward)
        {
            // Forward slides the front from x 720 to 0 in 0.3 s while the backdrops fade from 0 to
            // 0.5 and from 0.5 to 1 in 0.2 s. The else branch swaps each from and to value.
            m_FrontTP.from = new Vector3(720, 0.0f, 0.0f);
            m_FrontTP.to = new Vector3(0, 0.0f, 0.0f);
            m_FrontTP.duration = 0.3f;
            m_FrontTP.eventReceiver = null;

            m_BackBlackTA.from = 0.0f;
            m_BackBlackTA.to = 0.5f;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 0.5f;
            m_BackBlackTA2.to = 1.0f;
            m_BackBlackTA2.duration = 0.2f;
        }
        else
        {
            m_FrontTP.from = new Vector3(0, 0.0f, 0.0f);
            m_FrontTP.to = new Vector3(720, 0.0f, 0.0f);
            m_FrontTP.duration = 0.3f;

            m_BackBlackTA.from = 0.5f;
            m_BackBlackTA.to = 0.0f;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 1.0f;
            m_BackBlackTA2.to = 0.5f;
            m_BackBlackTA2.duration = 0.2f;

            // The coroutine is started by its name string, so that string must match
            // WaitForCloseWnd.
            StartCoroutine("WaitForCloseWnd");
        }

        // Calling Reset before Play(true) makes each tween restart from its from value.
        m_FrontTP.Reset();
        m_BackBlackTA.Reset();
        m_BackBlackTA2.Reset();
        m_FrontTP.Play(true);
        m_BackBlackTA.Play(true);
        m_BackBlackTA2.Play(true);
    }

    IEnumerator WaitForCloseWnd()
    {
        // The 0.2 s wait equals the fade duration. The object is then deactivated, not destroyed.
        yield return new WaitForSeconds(0.2f);
        CloseWnd();
    }

    void CloseWnd()
    {
        gameObject.SetActive(false);
    }
}
