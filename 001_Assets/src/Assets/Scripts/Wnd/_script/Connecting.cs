/*
 * Loading overlay. Start records the real-time start, shows the input block as configured and sets
 * a text for the country. Update reveals m_ShowObj after half a second, pulses the text alpha and
 * tracks progress in m_Value. Once m_nMaxTime has passed, it starts the coroutine named in
 * m_Coroutine a single time. D_Disconnected is one such timeout action: it hands off to an
 * internet check and then removes the overlay.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;

public class Connecting : MonoBehaviour
{
    public UILabel m_Text;
    public UISprite m_Pic;
    public GameObject m_Block;
	public float m_Value;
	public float m_nMaxTime;
	public string m_Coroutine;
	private float m_Start;
    public GameObject m_ShowObj;
    public bool m_ShowBlock = true;
    private float m_WaitShow = 0.5f;

	void Start()
	{
		m_Start = Time.realtimeSinceStartup;
        NGUITools.SetActive(m_Block, m_ShowBlock);
        NGUITools.SetActive(m_ShowObj, false);
		// Countries not listed keep whatever text the label already had.
		switch(GData.GetCountry())
		{
		case GameMainObject.Country.TW:
		case GameMainObject.Country.TWT:
			m_Text.text = "資料讀取中\n請稍後…";
			break;
        case GameMainObject.Country.FY:
        case GameMainObject.Country.CH:
        case GameMainObject.Country.CHT:
        case GameMainObject.Country.CHL:
        case GameMainObject.Country.JP:
        case GameMainObject.Country.JPT:
			m_Text.text = "Connecting...";
			break; 	
		}
	}
  
	void Update() 
	{
		if (Time.realtimeSinceStartup - m_Start > m_WaitShow)
		{
            NGUITools.SetActive(m_ShowObj, true);
		}

		// Clearing the name after starting makes the timeout fire once; on that frame m_Value is
		// not recomputed.
		if (m_Coroutine != string.Empty && 
		    Time.realtimeSinceStartup - m_Start > m_nMaxTime)
		{
			StartCoroutine(m_Coroutine);
			m_Coroutine = string.Empty;
		}
		else if (m_nMaxTime > 0.0f) 
		{
			// Fraction of the timeout used, e.g. 3 s elapsed with m_nMaxTime 6 gives 0.5; the
			// clamp below caps it at 1.
			m_Value = (Time.realtimeSinceStartup - m_Start) / m_nMaxTime;
		}
		
		m_Value = Mathf.Clamp01(m_Value);
        // |sin(1.2πt)| repeats every 1/1.2 ≈ 0.83 s, fading in to full alpha at t ≈ 0.42 s and
        // back out to zero.
        m_Text.alpha = Mathf.Abs(Mathf.Sin((Time.realtimeSinceStartup - m_Start) * 1.2f * Mathf.PI));
	}

	public IEnumerator D_Disconnected()
	{
		yield return new WaitForSeconds(0.2f);
        // The probe targets Baidu; AfterCheckInternet runs only once it succeeds, possibly after
        // several alert retries.
        CheckConnecting.Create(CheckConnecting.TestTarget.BAIDU, AfterCheckInternet, null);
		Destroy(gameObject);
	}
	
	public IEnumerator D_Loop()
	{
		// Resets the clock, so the reveal delay, progress value and pulse all start over.
		m_Start = Time.realtimeSinceStartup;
		yield break;
	}

    private void AfterCheckInternet(object obj)
    {        
        TitleTask.DisConnectAct();  
    }
}
