/*
 * Drives a collapsible scroll panel in a hero detail window. A button toggles the panel open or
 * closed, and the change is animated over half a second. The animation narrows or widens the main
 * panel's clip width and slides the button between two fixed positions, then snaps everything to
 * the final state. SetOpenScroll applies a state instantly: it swaps the arrow objects, picks one
 * of two content panels by m_Bchange, and sets the window collider. The chosen state is stored in
 * player prefs on disable, but only after at least one state change.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroDetailScrollWnd : GeneralWnd<HeroDetailScrollWnd>
{
    public UIPanel m_MainScroll;

    public UIPanel m_ScrollPanel;
    public UIPanel m_ScrollPanel2;
    public GameObject m_ScrollBtn;
    public HeroDetailHeroWalk m_HeroWalk;
    public GameObject[] m_Arrow;
    /// <summary>
    /// Button position when open (left) and when closed (right); both animations interpolate
    /// between these two.
    /// </summary>
    private Vector3 ScrollStickL = new Vector3(-324f, -376f, -100f);
    private Vector3 ScrollStickR = new Vector3(324f, -376f, -100f);
    /// <summary>
    /// Full clip of the main panel as centre x, centre y, width, height.
    /// </summary>
    private Vector4 Main_ClipRange = new Vector4(0f, 0f, 638f, 417f);
    /// <summary>
    /// Set while a coroutine runs so repeated clicks are ignored; cleared only by SetOpenScroll at
    /// the end of the animation.
    /// </summary>
    private bool m_bPlayAnim = false;

    public bool m_bOpen = false;
    /// <summary>
    /// Stays false until a state is set, so OnDisable never saves a default.
    /// </summary>
    private bool m_bSave;

    public bool m_bChange;

    void Start()
    {
        UIEventListener.Get(m_ScrollBtn).onClick = OpenScroll;
    }

    void OnDisable()
    {
        if (m_bSave)
            PlayerPrefs.SetInt(SVR_DEFINE.PPKEYS_HERO_DETAIL_SCROLL, m_bOpen ? 1 : 0);
    }

    public void SetOpenScroll(bool bOpen)
    {
        SetOpenScroll(bOpen, true);
    }

    public void SetOpenScroll( bool bOpen , bool bHeroWalk )
    {
        if (bOpen)
        {
            // Arrows 0 and 1 show when open, arrow 2 when closed, so m_Arrow needs at least three
            // entries.
            m_Arrow[0].SetActive(true);
            m_Arrow[1].SetActive(true);
            m_Arrow[2].SetActive(false);

            m_MainScroll.gameObject.SetActive(true);
            m_MainScroll.clipRange = Main_ClipRange;
            m_ScrollBtn.transform.localPosition = ScrollStickL;

            if (!m_bChange)
            {
                m_ScrollPanel.gameObject.SetActive(true);
                m_ScrollPanel2.gameObject.SetActive(false);
            }
            else
            {
                m_ScrollPanel.gameObject.SetActive(false);
                m_ScrollPanel2.gameObject.SetActive(true);
            }

            m_bOpen = true;

            m_Self.gameObject.collider.enabled = true;

            m_bPlayAnim = false;

            // The coroutines pass false here because OpenScroll has already told the hero walk
            // before animating.
            if (bHeroWalk)
                m_HeroWalk.SetBackType();
        }
        else
        {
            m_Arrow[0].SetActive(false);
            m_Arrow[1].SetActive(false);
            m_Arrow[2].SetActive(true);

            m_MainScroll.gameObject.SetActive(false);
            m_ScrollBtn.transform.localPosition = ScrollStickR;
            m_ScrollPanel.gameObject.SetActive(false);
            m_ScrollPanel2.gameObject.SetActive(false);

            m_bOpen = false;

            m_Self.gameObject.collider.enabled = false;

            m_bPlayAnim = false;

            if (bHeroWalk)
                m_HeroWalk.SetOpen();
        }
        m_bSave = true;
    }

    public void OpenScroll(GameObject go)
    {
        OpenScroll(!m_bOpen);
    }

    public void OpenScroll( bool bOpen )
    {
        if (m_bPlayAnim)
            return;

        m_bPlayAnim = true;

        GData.soundManager.PlaySound("click_change", "ResDATA/SOUND", false);
        
        for (int i = 0; i < m_Arrow.Length; i++ )
            m_Arrow[i].gameObject.SetActive( false);
        if (bOpen)
        {
            m_HeroWalk.SetBackType();
            // The collider takes the opposite of its final state during the animation;
            // SetOpenScroll flips it when the animation ends.
            m_Self.gameObject.collider.enabled = false;

            StartCoroutine("OpenScrollCo");
        }
        else
        {
            m_HeroWalk.SetOpen();
            m_Self.gameObject.collider.enabled = true;

            StartCoroutine("CloseScrollCo");
        }

        m_bSave = true;
    }

    IEnumerator OpenScrollCo()
    {
        m_MainScroll.gameObject.SetActive(true);

        float fStartTime = Time.time;
        float fPlayTime = 0.5f;

        while (fStartTime + fPlayTime > Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;

            Vector4 tempClip = Vector4.Lerp(new Vector4(Main_ClipRange.x, Main_ClipRange.y, 0.1f, Main_ClipRange.w), Main_ClipRange, t);
            // Keeps the clip's right edge fixed at x=319 while the width grows, e.g. at t=0.5
            // width≈319 and centre≈159.5.
            m_MainScroll.clipRange = new Vector4((Main_ClipRange.z - tempClip.z) / 2f, tempClip.y, tempClip.z, tempClip.w);
            m_ScrollBtn.transform.localPosition = Vector3.Lerp(ScrollStickR, ScrollStickL, t);

            yield return new WaitForEndOfFrame();
        }

        // The loop stops before t reaches 1, so this snaps to the exact open layout.
        SetOpenScroll(true, false);
    }

    IEnumerator CloseScrollCo()
    {
        // Resets to full clip with content hidden and waits one frame before shrinking.
        m_MainScroll.gameObject.SetActive(true);
        m_ScrollPanel.gameObject.SetActive(false);
        m_ScrollPanel2.gameObject.SetActive(false);

        m_MainScroll.clipRange = Main_ClipRange;

        yield return new WaitForEndOfFrame();

        float fStartTime = Time.time;
        float fPlayTime = 0.5f;

        while (fStartTime + fPlayTime > Time.time)
        {
            // t runs from 1 down to 0, replaying the opening interpolation in reverse.
            float t = 1f - ((Time.time - fStartTime) / fPlayTime);

            Vector4 tempClip = Vector4.Lerp(new Vector4(Main_ClipRange.x, Main_ClipRange.y, 0.1f, Main_ClipRange.w), Main_ClipRange, t);
            m_MainScroll.clipRange = new Vector4( (Main_ClipRange.z - tempClip.z) / 2f ,tempClip.y, tempClip.z, tempClip.w);
            m_ScrollBtn.transform.localPosition = Vector3.Lerp(ScrollStickR, ScrollStickL, t);
            
            yield return new WaitForEndOfFrame();
        }

        SetOpenScroll(false, false);
    }
}
