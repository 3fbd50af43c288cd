/*
 * Plays the banner that announces whose turn begins in a battle, then hands control back to the
 * battle window. StartAnimate shows the object and runs one of two mirrored coroutines. In each,
 * four pieces slide in from one side with staggered NGUI position tweens while a background sprite
 * fills. Everything is then snapped to its final place and held, and the whole main object slides
 * out the other way. At the end the coroutine hides the object and calls BattlePlay(true) when the
 * battle window's two flags allow it. Init must run first so the battle window is known and no
 * tween plays before a turn configures it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;

public class TurnAnimate : MonoBehaviour {
	/// <summary>
	/// Base time unit in seconds. Each tween lasts this long, and the piece delays, the fill and
	/// the pauses are all fractions or multiples of it.
	/// </summary>
	public const float ANIMATE_DUR = 0.25f;
	public const float ANIMATE_WAIT = 0.25f;
	public BattleWnd m_BattleWnd;
    public GameObject m_MainObj;
    public TweenPosition m_MainTweenPos;
    public UIFilledSprite m_BGFill;
    public GameObject m_WhoObj;
    public TweenPosition m_WhoTweenPos;
    public GameObject m_MyObj;
    public GameObject m_EnemyObj;
    public GameObject m_SideObj;
    public TweenPosition m_SideTweenPos;
    public GameObject m_TurnAObj;
    public TweenPosition m_TurnATweenPos;
    public GameObject m_TurnBObj;
    public TweenPosition m_TurnBTweenPos;

	/// <summary>
	/// Local resting positions of the main object and the four pieces. The turn coroutines tween
	/// each piece to these and then snap it there.
	/// </summary>
	public static Vector3 vSelf = new Vector3(0,0,0);
	public static Vector3 vWho = new Vector3(0,300,0);
	public static Vector3 vSide = new Vector3(0,120,0);
	public static Vector3 vTurnA = new Vector3(0,-60,0);
	public static Vector3 vTurnB = new Vector3(-10,-220,0);

	/// <summary>
	/// Horizontal distance of 720 units. Pieces start this far from their resting spot, and the
	/// main object travels this far when it leaves.
	/// </summary>
	public static Vector3 vOffset = new Vector3(720,0,0);

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Disables every tween so none of them moves its object until a turn coroutine configures and
	/// re-enables it.
	/// </summary>
	public void Init(BattleWnd t_BattleWnd)
	{
		m_BattleWnd = t_BattleWnd;
		m_MainTweenPos.enabled = false;
		m_WhoTweenPos.enabled = false;
		m_SideTweenPos.enabled = false;
		m_TurnATweenPos.enabled = false;
		m_TurnBTweenPos.enabled = false;
	}
	/// <summary>
	/// bLeft true hides m_MyObj and runs EnemyTurn; false hides m_EnemyObj and runs MyTurn. The
	/// battle window's bStarted is cleared before either starts.
	/// </summary>
	public void StartAnimate(bool bLeft)
	{
		if(m_BattleWnd != null)
		{
			m_BattleWnd.bStarted = false;
		}
        if (bLeft)
        {
            NGUITools.SetActive(gameObject, true);
            m_MyObj.SetActive(false);
            StartCoroutine(EnemyTurn());
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
            m_EnemyObj.SetActive(false);
            StartCoroutine(MyTurn());
        }
	}
	/// <summary>
	/// Timeline at 0.25 s units: pieces enter from x -720 between 0 and 0.4375 s, the fill runs 0
	/// to 0.25 s, a pause runs to about 0.4375 s, then there is a 0.25 s hold, a 0.25 s exit to the
	/// right, and the handoff.
	/// </summary>
	public IEnumerator MyTurn()
	{
		m_MainTweenPos.enabled = false;
		m_MainObj.transform.localPosition = vSelf;
		m_WhoObj.transform.localPosition = vWho - vOffset;

		// With ignoreTimeScale false, the tweens follow Time.timeScale, as do the Time.time fill
		// loop and WaitForSeconds. The steps therefore stay in step if the game is slowed.
		m_WhoTweenPos.ignoreTimeScale = false;
		m_WhoTweenPos.delay = 0;
		m_WhoTweenPos.duration = ANIMATE_DUR;
		m_WhoTweenPos.from = vWho - vOffset;
		m_WhoTweenPos.to = vWho;
		m_WhoTweenPos.method = UITweener.Method.EaseInOut;
		m_WhoTweenPos.style = UITweener.Style.Once;
		m_WhoTweenPos.enabled = true;
		// Reset rewinds the reused tween so that Play(true) runs it forward from its from position
		// again.
		m_WhoTweenPos.Reset();
		m_WhoTweenPos.Play(true);

		m_SideObj.transform.localPosition = vSide - vOffset;

		m_SideTweenPos.ignoreTimeScale = false;
		// Delays of 0, 1/4, 1/2 and 3/4 of ANIMATE_DUR (0, 0.0625, 0.125 and 0.1875 s) make the
		// pieces arrive one after another. The last piece finishes at 0.1875 + 0.25 = 0.4375 s.
		m_SideTweenPos.delay = ANIMATE_DUR/4;
		m_SideTweenPos.duration = ANIMATE_DUR;
		m_SideTweenPos.from = vSide - vOffset;
		m_SideTweenPos.to = vSide;
		m_SideTweenPos.method = UITweener.Method.EaseInOut;
		m_SideTweenPos.style = UITweener.Style.Once;
		m_SideTweenPos.enabled = true;
		m_SideTweenPos.Reset();
		m_SideTweenPos.Play(true);

		m_TurnAObj.transform.localPosition = vTurnA - vOffset;

		m_TurnATweenPos.ignoreTimeScale = false;
		m_TurnATweenPos.delay = ANIMATE_DUR/2;
		m_TurnATweenPos.duration = ANIMATE_DUR;
		m_TurnATweenPos.from = vTurnA - vOffset;
		m_TurnATweenPos.to = vTurnA;
		m_TurnATweenPos.method = UITweener.Method.EaseInOut;
		m_TurnATweenPos.style = UITweener.Style.Once;
		m_TurnATweenPos.enabled = true;
		m_TurnATweenPos.Reset();
		m_TurnATweenPos.Play(true);

		m_TurnBObj.transform.localPosition = vTurnB - vOffset;
		
		m_TurnBTweenPos.ignoreTimeScale = false;
		m_TurnBTweenPos.delay = ANIMATE_DUR*0.75f;
		m_TurnBTweenPos.duration = ANIMATE_DUR;
		m_TurnBTweenPos.from = vTurnB - vOffset;
		m_TurnBTweenPos.to = vTurnB;
		m_TurnBTweenPos.method = UITweener.Method.EaseInOut;
		m_TurnBTweenPos.style = UITweener.Style.Once;
		m_TurnBTweenPos.enabled = true;
		m_TurnBTweenPos.Reset();
		m_TurnBTweenPos.Play(true);

		m_BGFill.fillAmount = 0;
		float fST = Time.time;
		// Fill grows linearly with elapsed scaled time, sampled once per fixed update. For
		// example, 0.1 s in gives 0.4. The loop stops before reaching 1, so the value is set to
		// exactly 1 afterwards.
		while(fST + ANIMATE_DUR > Time.time)
		{
			float fAmount =( Time.time - fST)/ANIMATE_DUR;
			if(fAmount > 1.0f)
				fAmount = 1.0f;
			m_BGFill.fillAmount = fAmount;
			yield return new WaitForFixedUpdate();
		}
		m_BGFill.fillAmount = 1;
		// 0.25 s of fill plus 0.1875 s here reaches about 0.4375 s, the moment the last piece
		// finishes, so no tween is cut short when they are switched off.
		yield return new WaitForSeconds(ANIMATE_DUR*0.75f);

		// Each tween is disabled and its piece set exactly on target, so every banner ends in the
		// same layout before the hold.
		m_WhoTweenPos.enabled = false;
		m_WhoObj.transform.localPosition = vWho;
		
		m_SideTweenPos.enabled = false;
		m_SideObj.transform.localPosition = vSide;

		m_TurnATweenPos.enabled = false;
		m_TurnAObj.transform.localPosition = vTurnA;

		m_TurnBTweenPos.enabled = false;
		m_TurnBObj.transform.localPosition = vTurnB;

		yield return new WaitForSeconds(ANIMATE_DUR);

		m_MainObj.transform.localPosition = vSelf;

		m_MainTweenPos.ignoreTimeScale = false;
		m_MainTweenPos.delay = 0;
		m_MainTweenPos.duration = ANIMATE_DUR;
		m_MainTweenPos.from = vSelf;
		// The whole banner slides 720 units to the right, the side opposite to where the pieces
		// entered.
		m_MainTweenPos.to = vSelf + vOffset;
		m_MainTweenPos.method = UITweener.Method.EaseInOut;
		m_MainTweenPos.style = UITweener.Style.Once;
		m_MainTweenPos.enabled = true;
		m_MainTweenPos.Reset();
		m_MainTweenPos.Play(true); 

		yield return new WaitForSeconds(ANIMATE_DUR);

		NGUITools.SetActive(gameObject, false);
		// The object is hidden first. BattlePlay(true) runs only when the battle window exists and
		// both bCanCtrlStart and bCtrlStart are set.
		if((m_BattleWnd != null) && m_BattleWnd.bCanCtrlStart && m_BattleWnd.bCtrlStart)
		{
			m_BattleWnd.BattlePlay(true);
		}
		yield break;
	}
	/// <summary>
	/// Mirror of MyTurn: pieces enter from x +720, and the main object leaves toward x -720. All
	/// timings are the same.
	/// </summary>
	public IEnumerator EnemyTurn()
	{
		m_MainTweenPos.enabled = false;
		m_MainObj.transform.localPosition = vSelf;
		m_WhoObj.transform.localPosition = vWho + vOffset;
		
		m_WhoTweenPos.ignoreTimeScale = false;
		m_WhoTweenPos.delay = 0;
		m_WhoTweenPos.duration = ANIMATE_DUR;
		m_WhoTweenPos.from = vWho + vOffset;
		m_WhoTweenPos.to = vWho;
		m_WhoTweenPos.method = UITweener.Method.EaseInOut;
		m_WhoTweenPos.style = UITweener.Style.Once;
		m_WhoTweenPos.enabled = true;
		m_WhoTweenPos.Reset();
		m_WhoTweenPos.Play(true);
		
		m_SideObj.transform.localPosition = vSide + vOffset;
		
		m_SideTweenPos.ignoreTimeScale = false;
		m_SideTweenPos.delay = ANIMATE_DUR/4;
		m_SideTweenPos.duration = ANIMATE_DUR;
		m_SideTweenPos.from = vSide + vOffset;
		m_SideTweenPos.to = vSide;
		m_SideTweenPos.method = UITweener.Method.EaseInOut;
		m_SideTweenPos.style = UITweener.Style.Once;
		m_SideTweenPos.enabled = true;
		m_SideTweenPos.Reset();
		m_SideTweenPos.Play(true); 
		
		m_TurnAObj.transform.localPosition = vTurnA + vOffset;
		
		m_TurnATweenPos.ignoreTimeScale = false;
		m_TurnATweenPos.delay = ANIMATE_DUR/2;
		m_TurnATweenPos.duration = ANIMATE_DUR;
		m_TurnATweenPos.from = vTurnA + vOffset;
		m_TurnATweenPos.to = vTurnA;
		m_TurnATweenPos.method = UITweener.Method.EaseInOut;
		m_TurnATweenPos.style = UITweener.Style.Once;
		m_TurnATweenPos.enabled = true;
		m_TurnATweenPos.Reset();
		m_TurnATweenPos.Play(true);
		
		m_TurnBObj.transform.localPosition = vTurnB + vOffset;
		
		m_TurnBTweenPos.ignoreTimeScale = false;
		m_TurnBTweenPos.delay = ANIMATE_DUR*0.75f;
		m_TurnBTweenPos.duration = ANIMATE_DUR;
		m_TurnBTweenPos.from = vTurnB + vOffset;
		m_TurnBTweenPos.to = vTurnB;
		m_TurnBTweenPos.method = UITweener.Method.EaseInOut;
		m_TurnBTweenPos.style = UITweener.Style.Once;
		m_TurnBTweenPos.enabled = true;
		m_TurnBTweenPos.Reset();
		m_TurnBTweenPos.Play(true);

		m_BGFill.fillAmount = 0;
		float fST = Time.time;
		while(fST + ANIMATE_DUR > Time.time)
		{
			float fAmount =( Time.time - fST)/ANIMATE_DUR;
			if(fAmount > 1.0f)
				fAmount = 1.0f;
			m_BGFill.fillAmount = fAmount;
			yield return new WaitForFixedUpdate();
		}
		
		m_BGFill.fillAmount = 1;
		yield return new WaitForSeconds(ANIMATE_DUR*0.75f);
		
		m_WhoTweenPos.enabled = false;
		m_WhoObj.transform.localPosition = vWho;
		
		m_SideTweenPos.enabled = false;
		m_SideObj.transform.localPosition = vSide;
		
		m_TurnATweenPos.enabled = false;
		m_TurnAObj.transform.localPosition = vTurnA;
		
		m_TurnBTweenPos.enabled = false;
		m_TurnBObj.transform.localPosition = vTurnB;
		
		yield return new WaitForSeconds(ANIMATE_DUR);
		
		m_MainObj.transform.localPosition = vSelf;
		
		m_MainTweenPos.ignoreTimeScale = false;
		m_MainTweenPos.delay = 0;
		m_MainTweenPos.duration = ANIMATE_DUR;
		m_MainTweenPos.from = vSelf;
		// Exit goes to the left, the side opposite to where the pieces entered.
		m_MainTweenPos.to = vSelf - vOffset;
		m_MainTweenPos.method = UITweener.Method.EaseInOut;
		m_MainTweenPos.style = UITweener.Style.Once;
		m_MainTweenPos.enabled = true;
		m_MainTweenPos.Reset();
		m_MainTweenPos.Play(true); 
		
		yield return new WaitForSeconds(ANIMATE_DUR);
		
		NGUITools.SetActive(gameObject, false);
		if((m_BattleWnd != null) && m_BattleWnd.bCanCtrlStart && m_BattleWnd.bCtrlStart)
		{
			m_BattleWnd.BattlePlay(true);
		}
		yield break;
	}
}
