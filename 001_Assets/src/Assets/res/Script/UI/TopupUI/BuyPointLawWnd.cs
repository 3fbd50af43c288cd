using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyPointLawWnd : GeneralWnd<BuyPointLawWnd>
{
    public GameObject m_CancelBtn;

    public UIPanel m_Panel;

    public GameObject m_Front;
    private TweenPosition m_FrontTP;
    public UISprite m_BackBlack;
    private TweenAlpha m_BackBlackTA;
    public TextWrapper m_CachedWrapper;
    public string m_Url;

    /// <summary>
    /// Every line wrapper made by Gettext, in creation order. The list is scanned on each
    /// visibility pass.
    /// </summary>
    private List<TextWrapper> m_Wrappers = new List<TextWrapper>();

    void Start()
    {
        UIEventListener.Get(m_CancelBtn).onClick += OnClickConfirmBtn;
    }

    protected void LateUpdate()
    {
        if (m_Panel.CheckVisibility)
        {
            UpdateWrappers();
        }
    }

    protected void UpdateWrappers()
    {
        // clipRange holds the centre and size of the clip area. The band runs from the bottom edge
        // to one 32-unit line past the top; for example, y 0 with height 400 gives -200 to 232.
        float ymin = m_Panel.clipRange.y - m_Panel.clipRange.w * 0.5f;
        float ymax = m_Panel.clipRange.y + m_Panel.clipRange.w * 0.5f + 32f;
        foreach (TextWrapper wrapper in m_Wrappers)
        {
            wrapper.enabled = (wrapper.m_LocalPosition.y >= ymin && wrapper.m_LocalPosition.y <= ymax);
            if (wrapper.enabled)
            {
                wrapper.m_Text.text = wrapper.m_Line;
                wrapper.transform.localPosition = wrapper.m_LocalPosition;
            }
        }
    }

    public void Init()
    {
        StartCoroutine("Gettext");
    }
    private void OnClickConfirmBtn(GameObject go)
    {
        PlayAnim(false);
    }

    public void PlayAnim(bool bForward)
    {
        // Tween components are added on first use and reused on later calls.
        if (m_FrontTP == null)
        {
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        }
        if (m_BackBlackTA == null)
        {
            m_BackBlackTA = m_BackBlack.gameObject.AddComponent<TweenAlpha>();
        }

        if (bForward)
        {

            // Opening: the front slides from x 720 to 0 in 0.3 s, and the backdrop fades to half
            // alpha in 0.2 s.
            m_FrontTP.from = new Vector3(720, 0, 0);
            m_FrontTP.to = new Vector3(0, 0, 0f);
            m_FrontTP.duration = 0.3f;
            m_FrontTP.eventReceiver = null;

            m_BackBlackTA.from = 0f;
            m_BackBlackTA.to = 0.5f;
            m_BackBlackTA.duration = 0.2f;
        }
        else
        {
            m_FrontTP.from = new Vector3(0, 0, 0f);
            m_FrontTP.to = new Vector3(720, 0, 0);
            m_FrontTP.duration = 0.3f;

            m_BackBlackTA.from = 0.5f;
            m_BackBlackTA.to = 0f;
            m_BackBlackTA.duration = 0.2f;
            // Closing: the window is destroyed 0.2 s from now, while the front's slide is set to
            // 0.3 s.
            StartCoroutine("WaitForCloseWnd");
        }
        m_FrontTP.Reset();
        m_FrontTP.Play(true);
        
    }
    IEnumerator WaitForCloseWnd()
    {
        yield return new WaitForSeconds(0.2f);
        CloseWnd();
        yield break;
    }

    private void CloseWnd()
    {
        DestroyWnd();
    }

    IEnumerator Gettext()
    {
        WWW www = new WWW(m_Url);
        yield return www;
        m_CachedWrapper.gameObject.SetActive(false);
        // Wraps the text to the label width in font units by dividing by the label scale, then
        // splits it into one string per line.
        string[] lines = m_CachedWrapper.m_Text.font.WrapText(www.text,
                        m_CachedWrapper.m_Text.lineWidth / m_CachedWrapper.m_Text.cachedTransform.localScale.x,
                        0, true, UIFont.SymbolStyle.None, m_CachedWrapper.m_Text.m_Gap).Split('\n');
        for (int i = 0; i < 26; ++i)
        {
            TextWrapper wrapper = null;
            for (int j = 0; ; ++j)
            {
                int index = j * 26 + i;
                if (index >= lines.Length)
                {
                    break;
                }
                else if (index == lines.Length - 1)
                {
                    wrapper = null;
                }
                if (wrapper == null)
                {
                    wrapper = Instantiate(m_CachedWrapper) as TextWrapper;
                    wrapper.gameObject.SetActive(true);
                    wrapper.transform.parent = m_CachedWrapper.transform.parent;
                }
                else
                {
                    wrapper = wrapper.Clone();
                }
                wrapper.m_Line = lines[index];
                wrapper.m_LocalPosition = m_CachedWrapper.transform.localPosition + new Vector3(0f, index * -32f, 0f); ;
                m_Wrappers.Add(wrapper);
                if (index == 0)
                {
                    wrapper = null;
                }
            }
        }
        m_CachedWrapper.m_Text.text = www.text;
        // One pass runs right away to fill and place the lines inside the current clip band.
        UpdateWrappers();
    }
}
