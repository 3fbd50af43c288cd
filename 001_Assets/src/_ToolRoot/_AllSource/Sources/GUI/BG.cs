/*
 * Shows the title background. In Awake it picks the logo sprite and scale for the FY/TW, CH or JP
 * country groups, then slides the logo down 640 units into its placed position over 0.5 s and sets
 * m_bInit when the slide ends. Any other country returns early, so the logo stays where it was
 * placed and m_bInit stays false. Start sets two clouds looping: each fades in to 0.4 alpha,
 * drifts 603 units, fades out, then jumps back and repeats. Every step is chained through tween
 * finish callbacks named by string, so the method names must match those strings.
 */
using UnityEngine;

public class BG : MonoBehaviour
{
    public GameObject m_Logo;
    public GameObject m_LogoSize;
    public GameObject[] m_Cloud;
    public UISprite m_LogoSprite;

    /// <summary>
    /// Set only by OnLogoFinished, so it turns true when the logo slide completes.
    /// </summary>
    [HideInInspector]
    public bool m_bInit = false;

    void Awake()
    {
        if (GData.GetCountry() == GameMainObject.Country.FY ||
            GData.GetCountry() == GameMainObject.Country.TW ||
            GData.GetCountry() == GameMainObject.Country.TWT)
        {
            m_LogoSprite.SetIconEx("jp_logo", "Login", "ResDATA/TITLE/Login", true);
            m_LogoSize.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (GData.GetCountry() == GameMainObject.Country.CH ||
                GData.GetCountry() == GameMainObject.Country.CHT ||
                GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_LogoSprite.SetIconEx("logo_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
            m_LogoSize.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
        {
            m_LogoSprite.SetIconEx("logo", "uiWordForJP", "ResDATA/ATLAS/", true);
            m_LogoSize.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        }
        else
        {
            return;
        }
        //把logo回到真正位置
        LogoAnim();
    }

	// Use this for initialization
	void Start () {
        CloudAnim();
	}

    private void LogoAnim()
    {
        TweenPosition newTweenPosition = m_Logo.AddComponent<TweenPosition>();
        newTweenPosition.duration = 0.5f;
        newTweenPosition.to = newTweenPosition.transform.localPosition;
        // Starts 1280 × 0.5 = 640 units above the target and ends where the logo was placed in the
        // scene.
        newTweenPosition.from = newTweenPosition.to + (new Vector3(0f, 1280, 0f) * 0.5f);
        newTweenPosition.eventReceiver = this.gameObject;
        newTweenPosition.callWhenFinished = "OnLogoFinished";
    }

    private void OnLogoFinished()
    {
        m_bInit = true;
    }

    private void CloudAnim()
    {
        // m_Cloud needs at least two entries; index 0 drifts right and index 1 drifts left.
        TweenAlpha newTweenAlpha = m_Cloud[0].AddComponent<TweenAlpha>();
        newTweenAlpha.delay = 0.5f;
        newTweenAlpha.duration = 1.0f;
        newTweenAlpha.from = 0f;
        newTweenAlpha.to = 0.4f;
        newTweenAlpha.eventReceiver = this.gameObject;

        TweenPosition newTweenPosition = m_Cloud[0].AddComponent<TweenPosition>();
        // Cloud 0 moves +603 on x over 30 s and cloud 1 moves -603 over 36 s, so the two fall out
        // of step.
        newTweenPosition.duration = 30f;
        newTweenPosition.from = newTweenPosition.transform.localPosition;
        newTweenPosition.to = newTweenPosition.from + (new Vector3(603f, 0f, 0f));
        newTweenPosition.eventReceiver = this.gameObject;
        newTweenPosition.callWhenFinished = "OnCloudFinishedUp";

        newTweenAlpha = m_Cloud[1].AddComponent<TweenAlpha>();
        newTweenAlpha.delay = 0.5f;
        newTweenAlpha.duration = 1.0f;
        newTweenAlpha.from = 0f;
        newTweenAlpha.to = 0.4f;
        newTweenAlpha.eventReceiver = this.gameObject;

        newTweenPosition = m_Cloud[1].AddComponent<TweenPosition>();
        newTweenPosition.duration = 36f;
        newTweenPosition.from = newTweenPosition.transform.localPosition;
        newTweenPosition.to = newTweenPosition.from + (new Vector3(-603f, 0f, 0f));
        newTweenPosition.eventReceiver = this.gameObject;
        newTweenPosition.callWhenFinished = "OnCloudFinishedDown";
    }
    
    private void OnCloudFinishedUp()
    {
        OnCloudFinished(0);
    }

    private void OnCloudFinishedDown()
    {
        OnCloudFinished(1);
    }

    /// <summary>
    /// Runs when a drift ends: plays the fade backwards from 0.4 to 0, arms the fade's callback to
    /// restart, and clears the drift's callback so only the fade end triggers the next step.
    /// </summary>
    private void OnCloudFinished(int i)
    {
        TweenAlpha newTweenAlpha = m_Cloud[i].GetComponent<TweenAlpha>();
        if (newTweenAlpha != null)
        {
            if (i == 0)
            {
                newTweenAlpha.callWhenFinished = "OnCloudRestartUp";
            }
            else
            {
                newTweenAlpha.callWhenFinished = "OnCloudRestartDown";
            }
            newTweenAlpha.Play(false);
        }
        
        TweenPosition newTweenPosition = m_Cloud[i].GetComponent<TweenPosition>();
        if (newTweenPosition != null)
        {
            newTweenPosition.callWhenFinished = string.Empty;
        }
    }

    private void OnCloudRestartUp()
    {
        OnCloudRestart(0);
    }

    private void OnCloudRestartDown()
    {
        OnCloudRestart(1);
    }

    /// <summary>
    /// Runs when the fade-out ends: plays the fade forward again, re-arms the drift callback, and
    /// resets the drift so the cloud jumps back to its start before moving again.
    /// </summary>
    private void OnCloudRestart(int i)
    {
        TweenAlpha newTweenAlpha = m_Cloud[i].GetComponent<TweenAlpha>();
        if (newTweenAlpha != null)
        {
            newTweenAlpha.callWhenFinished = string.Empty;
            newTweenAlpha.Play(true);
        }

        TweenPosition newTweenPosition = m_Cloud[i].GetComponent<TweenPosition>();
        if (newTweenPosition != null)
        {
            if (i == 0)
            {
                newTweenPosition.callWhenFinished = "OnCloudFinishedUp";
            }
            else
            {
                newTweenPosition.callWhenFinished = "OnCloudFinishedDown";
            }
            newTweenPosition.Reset();
            newTweenPosition.Play(true);
        }
    }

}
