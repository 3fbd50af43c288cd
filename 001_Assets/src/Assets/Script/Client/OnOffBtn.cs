/*
 * Keeps one on/off option in PlayerPrefs and shows it as a button with two clickable areas. Start
 * calls Init once: Init reads the stored value, where a missing key counts as on, hooks up both
 * areas and picks a region-specific sprite. Change applies a new state at once to the setting
 * chosen by m_Key and flags it. The value is written to PlayerPrefs only when the object is
 * disabled. After that write, the job icons of an active battle window are refreshed from the
 * stored job setting.
 */
using UnityEngine;
using TELRELIN.GameData;

public class OnOffBtn : MonoBehaviour
{
    /// <summary>
    /// OFF is 0 and ON is 1. The float cast in OnDisable stores exactly these numbers, and ToString
    /// gives the sprite-name stems "OFF" and "ON".
    /// </summary>
    public enum ON_OR_OFF
    {
        OFF = 0,
        ON,
    }

    /// <summary>
    /// Each member's ToString is used as its PlayerPrefs key, so renaming a member orphans its
    /// stored value. IsOnOrOff reads the same keys.
    /// </summary>
    public enum SET_WHAT
    {
        BGMValue = 0,
        SEValue,
        VoiceValue,
        JOB_VALUE,
        BATTLE_EFFECT_VALUE,
        NOTIFY_VALUE,
        Resoulution_VALUE,
        China_Voice,
    }

    public UISprite m_Btn;
    /// <summary>
    /// Init overwrites this from PlayerPrefs, so the inspector value only lasts until Start.
    /// </summary>
    public ON_OR_OFF m_NowType = ON_OR_OFF.OFF;
    public SET_WHAT m_Key;
 

    //just a control two btn up and down
    public GameObject m_OnArea;
    public GameObject m_OffArea;

    /// <summary>
    /// Only Change sets this, and only when the state really changes. OnEnable clears it, so
    /// showing and hiding with no click writes nothing.
    /// </summary>
    bool bSave = false;
    void Start()
    {
        // Init runs here rather than in OnEnable, so handlers are assigned once and the state is
        // not re-read when the panel is shown again.
        Init();
    }
    void OnEnable()
    {
        bSave = false;
    }
    void OnDisable()
    {
        if (true == bSave)
        {
            // The stored value is 0 or 1. Init and IsOnOrOff treat anything other than exactly 0
            // as on.
            PlayerPrefs.SetFloat(m_Key.ToString(), (float)m_NowType);

            // For any m_Key, an active battle window gets its job icons shown or hidden from the
            // job setting. That setting reads as 1 (shown) if it was never saved.
            if (null != MainScreen.self.m_BattleWnd && MainScreen.self.m_BattleWnd.gameObject.activeInHierarchy)
            {
                if (PlayerPrefs.GetFloat(SET_WHAT.JOB_VALUE.ToString(), 1) > 0)
                {
                    foreach (GameObject collect in MainScreen.self.m_BattleWnd.m_JobIconCollect)
                    {
                        if (null != collect)
                        {
                            collect.SetActive(true);
                        }
                    }
                }
                else
                {
                    foreach (GameObject collect in MainScreen.self.m_BattleWnd.m_JobIconCollect)
                    {
                        if (null != collect)
                        {
                            collect.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    void Init()
    {
        //是否有中文语音包，有就打开中文语音开关，没有就关闭
        if (m_Key == SET_WHAT.China_Voice)
        {
            // The stored voice path decides this toggle and overrides any saved float: a non-empty
            // path forces on, an empty one forces off. Change writes that path when the key is
            // China_Voice.
            if (PlayerPrefs.GetString("ESTSVoicePath") != string.Empty)
            {
                PlayerPrefs.SetFloat("China_Voice", 1f);
            }
            else
            {
                PlayerPrefs.SetFloat("China_Voice", 0f);
            }
        }

        // A missing key reads as 1, so every option starts on. For example, a fresh install shows
        // ON for BGMValue.
        m_NowType = (PlayerPrefs.GetFloat(m_Key.ToString(), 1f) == 0f ? ON_OR_OFF.OFF : ON_OR_OFF.ON);

        // The handlers are assigned rather than added with +=, so each area has exactly one
        // handler from this class.
        UIEventListener.Get(m_OnArea).onClick = ChangeOn;
        UIEventListener.Get(m_OffArea).onClick = ChangeOff;

        // Chinese regions load e.g. "ON_cn" and Japanese regions "OFF_JP" from their word atlas.
        // Other regions use the plain "ON" or "OFF" sprite in the button's current atlas.
        if (GData.GetCountry() == GameMainObject.Country.CH ||
            GData.GetCountry() == GameMainObject.Country.CHT ||
            GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_Btn.SetIconEx(m_NowType + "_cn", "uiWordForCH", "ResDATA/ATLAS/");
        }
        else if (GData.GetCountry() == GameMainObject.Country.JP ||
            GData.GetCountry() == GameMainObject.Country.JPT)
        {
            m_Btn.SetIconEx(m_NowType + "_JP", "uiWordForJP", "ResDATA/ATLAS/");
        }
        else
        {
            m_Btn.spriteName = m_NowType.ToString();
        }
    }

    void ChangeOn(GameObject Obj)
    {
        Change(ON_OR_OFF.ON);
    }

    void ChangeOff(GameObject Obj)
    {
        Change(ON_OR_OFF.OFF);
    }

    void Change(ON_OR_OFF OnOrOff)
    {
        // Clicking the area of the current state does nothing and leaves bSave as it was.
        if (m_NowType == OnOrOff)
        {
            return;
        }

        m_NowType = OnOrOff;        

        if (GData.GetCountry() == GameMainObject.Country.CH ||
            GData.GetCountry() == GameMainObject.Country.CHT ||
            GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_Btn.SetIconEx(m_NowType + "_cn", "uiWordForCH", "ResDATA/ATLAS/");
        }
        else if(GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
        {
            m_Btn.SetIconEx(m_NowType + "_JP", "uiWordForJP", "ResDATA/ATLAS/");
        }
        else 
        {
            m_Btn.spriteName = m_NowType.ToString();
        }

        // Effects apply immediately. JOB_VALUE and NOTIFY_VALUE have no case here and act only
        // through the value saved on disable.
        switch (m_Key)
        {
            case SET_WHAT.BGMValue:
                {
                    GData.soundManager.BgmVolume             = ( m_NowType == ON_OR_OFF.ON ? 1f : 0f);
                    break;
                }
            case SET_WHAT.SEValue:
                {
                    GData.soundManager.SoundVolume           = ( m_NowType == ON_OR_OFF.ON ? 1f : 0f);
                    break;
                }
            case SET_WHAT.VoiceValue:
                {
                    GData.soundManager.VoiceVolume           = ( m_NowType == ON_OR_OFF.ON ? 1f : 0f);
                    break;
                }
            case SET_WHAT.BATTLE_EFFECT_VALUE:
                {
                    if (null != MainScreen.self.m_BattleWnd)
                    {
                        // Passing true includes inactive children, so clouds under disabled
                        // objects are switched as well.
                        BGRandomCloud[] m_BGCloudFrontCollect = MainScreen.self.m_BattleWnd.m_BGCloudFront.GetComponentsInChildren<BGRandomCloud>(true);
                        BGRandomCloud[] m_BGCloudRearCollect  = MainScreen.self.m_BattleWnd.m_BGCloudRear.GetComponentsInChildren<BGRandomCloud>(true);

                        foreach (BGRandomCloud bc in m_BGCloudFrontCollect)
                        {
                            bc.m_CloudSP.gameObject.SetActive(m_NowType == ON_OR_OFF.ON);
                        }

                        foreach (BGRandomCloud bc in m_BGCloudRearCollect)
                        {
                            bc.m_CloudSP.gameObject.SetActive(m_NowType == ON_OR_OFF.ON);
                        }
                    }
                    break;
                }
            case SET_WHAT.Resoulution_VALUE:
                {
                    // The argument is the opposite of the toggle: switching off passes true.
                    GData.gameMainObject.SetResolution(m_NowType != ON_OR_OFF.ON);
                    break;
                }
            case SET_WHAT.China_Voice:
                {
                    // "_CH" is also saved as ESTSVoicePath, which Init reads next time to restore
                    // this toggle.
                    GData.soundManager.VoicePath = m_NowType == ON_OR_OFF.ON ? "_CH" : string.Empty;
                    PlayerPrefs.SetString("ESTSVoicePath", GData.soundManager.VoicePath);
                    break;
                }
            default:
                {
                    break;
                }
        }

        // OnDisable reads this flag to persist m_NowType.
        bSave = true;
    }

    /// <summary>
    /// Uses the same default-on rule as Init, so a key that was never saved returns true.
    /// </summary>
    public static bool IsOnOrOff(SET_WHAT What)
    {
        return (PlayerPrefs.GetFloat(What.ToString(), 1f) != 0f);
    }
}
