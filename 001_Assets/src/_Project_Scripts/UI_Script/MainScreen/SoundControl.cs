/*
 * Shows and hides a volume panel with BGM, sound-effect and voice sliders. The BarChange methods
 * copy a slider's value into GData.soundManager and save it to PlayerPrefs. OpenSound does the
 * reverse, loading the manager's current volumes into the sliders, and then toggles the panel.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN;

public class SoundControl : MonoBehaviour
{
    public GameObject m_BGMBar;     // BGM  볼륨 바.
    public GameObject m_SEBar;      // SE  볼륨 바.
    public GameObject m_VoiceBar;      // Voice  볼륨 바.
    public GameObject m_Cover;      //백 커버.

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The value is saved under the key "BGMValue", so any code that restores it must use the same
    /// key. The same applies to "SEValue" and "VoiceValue" below.
    /// </summary>
    void BGMBarChange()
    {
        if (m_BGMBar != null)
        {
            GData.soundManager.BgmVolume = m_BGMBar.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("BGMValue", GData.soundManager.BgmVolume);
        }
    }

    void SEBarChange()
    {
        if (m_SEBar != null)
        {
            GData.soundManager.SoundVolume = m_SEBar.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("SEValue", GData.soundManager.SoundVolume);
        }
    }

    void VoiceBarChange()
    {
        if (m_VoiceBar != null)
        {
            GData.soundManager.VoiceVolume = m_VoiceBar.GetComponent<UISlider>().sliderValue;
            PlayerPrefs.SetFloat("VoiceValue", GData.soundManager.VoiceVolume);
        }
    }

    /// <summary>
    /// Sliders are refreshed before the toggle, even when the call ends up closing the panel.
    /// </summary>
    public void OpenSound(bool bCover = false)
    {
        if (m_BGMBar != null)
        {
            m_BGMBar.GetComponent<UISlider>().sliderValue = GData.soundManager.BgmVolume;
        }

        if (m_SEBar != null)
        {
            m_SEBar.GetComponent<UISlider>().sliderValue = GData.soundManager.SoundVolume;
        }

        if (m_VoiceBar != null)
        {
            m_VoiceBar.GetComponent<UISlider>().sliderValue = GData.soundManager.VoiceVolume;
        }

        // If the panel is already active, this call closes it and returns, so bCover has no effect
        // in that case.
        if(NGUITools.GetActive(this.gameObject))
        {
            NGUITools.SetActive(this.gameObject, false);
            return;
        }
        else
            NGUITools.SetActive(this.gameObject, true);       
        
        // The back cover is set only when the panel opens: shown if bCover is true, hidden
        // otherwise.
        if (bCover)
            m_Cover.SetActive(true);
        else
            m_Cover.SetActive(false);
    }

    void ClickXBtn()
    {
        // Hiding the panel here leaves the cover's own active state unchanged.
        NGUITools.SetActive(this.gameObject, false);
    }
}
