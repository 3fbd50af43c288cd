/*
 * Three-hero carousel for choosing the starting hero. Init builds heroes 1003, 1001 and 1002 into
 * slots 0–2; slot 0 is the front, full-size, animated hero, and ChangeTitle fills the detail
 * labels from it. The arrow buttons, or a horizontal drag of at least 100 units, rotate
 * m_AllMainHero and tween every hero to its new slot. m_EnableBtn.enabled acts as a busy flag that
 * blocks new input until a tween ends. SelectMain fades the rest of the UI out and reports the
 * front hero through m_SelectMainHero, and ReEnter reverses that fade.
 */
using TELRELIN;
using TELRELIN.GameData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectMainHeroWnd : MonoBehaviour 
{
	public GameObject m_DrawCardAllContents;
	public GameObject m_DragArea;
	public GameObject m_SelectBtn;
	/// <summary>
	/// Its enabled flag doubles as the input lock: cleared when a move or snap-back starts, and set
	/// again when it ends.
	/// </summary>
	public BoxCollider m_EnableBtn;

	public delegate void SelectMainHero(TELRELIN.GameData.ProtoHero PHero);
	/// <summary>
	/// Called with the front hero's ProtoHero when the select fade-out finishes.
	/// </summary>
	public SelectMainHero m_SelectMainHero;

	public UISprite m_Black;
	public UISprite m_SpriteBrush;
	public UISprite m_SpriteSelectEffect;
	public UISprite m_SelectMainHeroTitle;

	public TweenPosition m_SpriteBrush_TP;

	public UILabel m_HeroComment;
	public TweenAlpha m_HeroComment_TA;
	public UILabel m_HeroName;
	public UILabel m_HeroCost;
	public UILabel m_HeroGroup;
	public UILabel m_Hp;
	public UILabel m_Atk;
	public UILabel m_Def;
	public UISprite m_HeroRank;
	public UISprite m_HeroPic;

	public GameObject m_PreHeroBtn;
	public GameObject m_NextHeroBtn;

//================================================
// 캐릭터 교체 데이터.
public List<MainHero> m_AllMainHero = new List<MainHero>();

/// <summary>
/// Filled by SelectMain for FadeOutAnim; the front hero's sprites, m_Black and the select effect
/// are left out.
/// </summary>
private List<UISprite> m_FadeOutSprites = new List<UISprite>();
private List<UILabel> m_FadeOutLabels = new List<UILabel>();

/// <summary>
/// Every child collider, inactive ones included, gathered in Start so that selecting can block all
/// touch input and re-entry can restore it.
/// </summary>
private List<BoxCollider> m_allBC = new List<BoxCollider>();

private bool m_bInit = false;
private bool m_bShow = false;

/// <summary>
/// Slot layouts indexed by carousel position: slot 0 is front and centre at full size and white;
/// slots 1 and 2 sit right and left at 0.6 scale and grey.
/// </summary>
private Vector3[] m_StonePos = new Vector3[]{ 
	new Vector3(0.0f, 50.0f, -10f), 
	new Vector3(260.0f, 280f, 0f), 
	new Vector3(-260.0f, 280f, 0f) };

private Vector3[] m_StoneScale = new Vector3[]{ 
	new Vector3(1.0f, 1.0f, 1.0f), 
	new Vector3(0.6f, 0.6f, 1.0f), 
	new Vector3(0.6f, 0.6f, 1.0f), };

private Color[] m_StoneColor = new Color[]{ 
	Color.white, 
	new Color(0.5f, 0.5f, 0.5F, 1.0f), 
	new Color(0.5f, 0.5f, 0.5F, 1.0f), };

/// <summary>
/// Container position at press time; the release position is compared against it to measure the
/// drag.
/// </summary>
private Vector3 m_PressedObjPos;

//================================================
	void Start () 
	{
        // FadeOutAnim waits this long for the brush tween before fading back in.
        m_SpriteBrush_TP.duration = 0.4f;


		// 전체 보상 보이는 부분에 렌더링 레이어를 넣어서 캐스팅한 터치 인터페이스들 블럭 처리.
		BoxCollider[] Arr = GetComponentsInChildren<BoxCollider>(true);
		if(Arr!=null)
			m_allBC = Arr.ToList<BoxCollider>();

        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:

                m_SelectMainHeroTitle.LoadAndSetIconEx("create_role_title", "CreateRoleUI", "ResDATA/ATLAS/CreateRoleUse/", true, true);
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
            
                m_SelectMainHeroTitle.LoadAndSetIconEx("selecthero_ch", "uiWordForCH", "ResDATA/ATLAS/", true, true);
                break; 
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
            
                m_SelectMainHeroTitle.LoadAndSetIconEx("selecthero_JP", "uiWordForJP", "ResDATA/ATLAS/", true, true);
                break;

            // Other countries return here, so the previous and next buttons get no click handlers.
            default:
                return;
        }

        UIEventListener.Get(m_PreHeroBtn).onClick += ChangeLeft;
        UIEventListener.Get(m_NextHeroBtn).onClick += ChangeRight;
	}

	void Init()
	{
		if(!m_bInit)
		{
			// Hero IDs in slot order; index i also selects prefab Hero(i+1).
			uint[] Arr = new uint[3]{1003,1001,1002};

			UIEventListener.Get(m_DragArea).onDrag = DragContent;
			UIEventListener.Get(m_DragArea).onPress = PressContent;
			UIEventListener.Get(m_SelectBtn).onClick = SelectMain;

			for(int i=0; i<3; i++)
			{
				// Assigns by index, so m_AllMainHero must already hold at least three entries.
				m_AllMainHero[i] = MainHero.Create(m_DrawCardAllContents.transform, i+1);
				m_AllMainHero[i].SetData(Arr[i]);
				m_AllMainHero[i].Init();
				m_AllMainHero[i].transform.localPosition = m_StonePos[i];
				m_AllMainHero[i].transform.localScale = m_StoneScale[i];
				m_AllMainHero[i].ChangePicColor(m_StoneColor[i]);

				// Only the front hero animates.
				if(i == 0)
				{
					m_AllMainHero[i].StartAnimate();
				}
				else
				{
					m_AllMainHero[i].StopAnimate();
				}
			}

			ChangeTitle(m_AllMainHero[0].m_PHero);
			
			m_SpriteSelectEffect.gameObject.SetActive(false);

			m_bInit = true;
		}
	}

	public void ObjShow()
	{
		if(m_bShow)
			ObjShow(false);
		else
			ObjShow(true);
	}

	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;

		if(bShow)	
		{
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);

			Init();
			UpdateDate();
		}
		else
		{
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
		}
	}

	void UpdateDate()
	{
		
	}

	void DragContent(GameObject go, Vector2 delta)
	{
		OnDrag(delta);
	}

	void OnDrag(Vector2 delta)
	{
		// Only the x delta is applied, so the heroes' container slides horizontally.
		m_DrawCardAllContents.transform.localPosition = m_DrawCardAllContents.transform.localPosition + new Vector3(delta.x, 0, 0);
	}

	void PressContent(GameObject go, bool state)
	{
		if (state)
		{
			m_PressedObjPos = m_DrawCardAllContents.transform.localPosition;
		}
		else
		{
			// Locks input before either animation; both of them re-enable m_EnableBtn when they
			// finish.
			m_EnableBtn.enabled = false;

			Vector3 difference = m_DrawCardAllContents.transform.localPosition - m_PressedObjPos;

			// Example: releasing 120 units left of the press point gives difference.x = -120,
			// which passes the threshold and rotates left; a drag of 80 units snaps back instead.
			if (Mathf.Abs(difference.x) >= 100.0f)
			{
				StartCoroutine(ChangeLeftOrRight(difference.x < 0.0f));
			}
			else
			{
				StartCoroutine("BackToPoint");
			}
		}
	}

	/// <summary>
	/// Slides the container linearly back to the local origin over 0.5 s of scaled time, then
	/// places it exactly at the origin and unlocks input.
	/// </summary>
	IEnumerator BackToPoint()
	{
		Vector3 startPos = m_DrawCardAllContents.transform.localPosition;
		Vector3 movement = Vector3.zero - startPos;

		float fStartTime = Time.time;
		float fPlayTime = 0.5f;

		while(fStartTime + fPlayTime > Time.time)
		{
			float t = (Time.time - fStartTime) / fPlayTime;
			m_DrawCardAllContents.transform.localPosition = startPos + movement * t;
			yield return new WaitForEndOfFrame();
		}

		m_DrawCardAllContents.transform.localPosition = startPos + movement;
		m_EnableBtn.enabled = true;
		yield break;
	}

    void ChangeLeft(GameObject go)
	{
		// Ignored while a move is running.
		if(!m_EnableBtn.enabled)
			return;

		m_EnableBtn.enabled = false;
		StartCoroutine(ChangeLeftOrRight(true));
	}

    void ChangeRight(GameObject go)
	{
		if(!m_EnableBtn.enabled)
			return;

		m_EnableBtn.enabled = false;
		StartCoroutine(ChangeLeftOrRight(false));
	}

	IEnumerator ChangeLeftOrRight(bool bLeft)
	{
		PlayCommentTA(false);

		GData.soundManager.PlaySound("click_change", "ResDATA/SOUND", false);
		
		Vector3 startPos = m_DrawCardAllContents.transform.localPosition;
		Vector3 movement = Vector3.zero - startPos;

		// Left sends the front hero to the back: [A,B,C] becomes [B,C,A], so B, the hero on the
		// right, comes to the front and A goes to slot 2 on the left. Right does the reverse:
		// [A,B,C] becomes [C,A,B].
		if(bLeft)
		{
			m_AllMainHero.Add(m_AllMainHero[0]);
			m_AllMainHero.RemoveAt(0);
		}
		else
		{
			m_AllMainHero.Insert(0, m_AllMainHero[m_AllMainHero.Count - 1]);
			m_AllMainHero.RemoveAt(m_AllMainHero.Count - 1);
		}

		// Start values are read after the rotation, so index i holds the current spot of the hero
		// now assigned to slot i; the loop below moves it toward slot i.
		Vector3[] MainHeroStartPos = new Vector3[]{m_AllMainHero[0].transform.localPosition, m_AllMainHero[1].transform.localPosition, m_AllMainHero[2].transform.localPosition};
		Vector3[] MainHeroStartScale = new Vector3[]{m_AllMainHero[0].transform.localScale, m_AllMainHero[1].transform.localScale, m_AllMainHero[2].transform.localScale};
		Color[] MainHeroStartColor = new Color[]{m_AllMainHero[0].m_HeroPic.color, m_AllMainHero[1].m_HeroPic.color, m_AllMainHero[2].m_HeroPic.color};

		float fStartTime = Time.time;
		float fPlayTime = 0.5f;

		while(fStartTime + fPlayTime > Time.time)
		{
			// t runs from 0 toward 1 over 0.5 s. At t = 0.5, a hero moving from slot 1 (260,280)
			// to slot 0 (0,50) sits at (130,165).
			float t = (Time.time - fStartTime) / fPlayTime;
			m_DrawCardAllContents.transform.localPosition = startPos + movement * t;

			for(int i=0; i<3; i++)
			{
				m_AllMainHero[i].transform.localPosition = MainHeroStartPos[i] + (m_StonePos[i] - MainHeroStartPos[i]) * t;
				m_AllMainHero[i].transform.localScale = MainHeroStartScale[i] + (m_StoneScale[i] - MainHeroStartScale[i]) * t;
				m_AllMainHero[i].ChangePicColor(MainHeroStartColor[i] + (m_StoneColor[i] - MainHeroStartColor[i]) * t);
			}

			yield return new WaitForEndOfFrame();
		}

		// Final values are set exactly, because the last loop pass stops short of t = 1.
		m_DrawCardAllContents.transform.localPosition = startPos + movement;

		for(int i=0; i<3; i++)
		{
			m_AllMainHero[i].transform.localPosition = m_StonePos[i];
			m_AllMainHero[i].transform.localScale = m_StoneScale[i];
			m_AllMainHero[i].ChangePicColor(m_StoneColor[i]);

			if(i == 0)
			{
				m_AllMainHero[i].StartAnimate();
			}
			else
			{
				m_AllMainHero[i].StopAnimate();
			}
		}

		// Labels refresh only after the tween; the comment was faded out when the move began.
		ChangeTitle(m_AllMainHero[0].m_PHero);
		m_EnableBtn.enabled = true;
		
		yield break;
	}

	void ChangeTitle(TELRELIN.GameData.ProtoHero PHero)
	{
		m_HeroName.text = PHero.XmlData.pName;
		m_HeroCost.text = PHero.XmlData.uCost.ToString();

		// Groups 1–5 map to strings 1173–1177, and 0 clears the label; any other value leaves the
		// previous text.
		switch(PHero.GroupData.cGroup)
		{
		case 1:
			m_HeroGroup.text = _STRINGDATA_.GetString(1173);
			break;
		case 2:
			m_HeroGroup.text = _STRINGDATA_.GetString(1174);
			break;
		case 3:
			m_HeroGroup.text = _STRINGDATA_.GetString(1175);
			break;
		case 4:
			m_HeroGroup.text = _STRINGDATA_.GetString(1176);
			break;
		case 5:
			m_HeroGroup.text = _STRINGDATA_.GetString(1177);
			break;
		case 0:
			m_HeroGroup.text = string.Empty;
			break;
		}

		// SetHeroIcon is passed as the callback, with PHero as its argument object.
		m_HeroPic.LoadAndSetIconEx(PHero.GroupData.uSDPicID + "w-00", PHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + PHero.GroupData.pPicPath + "/", SetHeroIcon, PHero, false, true);
		m_HeroRank.LoadAndSetIconEx(_HERODATA_.GetPicName(PHero.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true, true);

		m_Hp.text = PHero.nHPMax.ToString();
		m_Atk.text = PHero.nATK.ToString();
		m_Def.text = PHero.nDEF.ToString();
	
		PlayCommentTA(true);
		// Four leading spaces indent the first line of the comment.
		m_HeroComment.text = "    " + PHero.XmlData.pComment;
	}

	/// <summary>
	/// Both directions last 0.5 s; Reset is called before Play so the tween starts over from its
	/// from value.
	/// </summary>
	void PlayCommentTA(bool bForward)
	{
		if(bForward)
		{
            m_HeroComment_TA.duration = 0.5f;
			m_HeroComment_TA.from = 0.0f;
			m_HeroComment_TA.to = 1.0f;
		}
		else
		{
            m_HeroComment_TA.duration = 0.5f;
			m_HeroComment_TA.from = 1.0f;
			m_HeroComment_TA.to = 0.0f;
		}

		m_HeroComment_TA.Reset();
		m_HeroComment_TA.Play(true);
	}

	void SetHeroIcon(System.Object obj)
	{
		// Any argument that is not a ProtoHero is ignored.
		TELRELIN.GameData.ProtoHero CProtoHero = obj as TELRELIN.GameData.ProtoHero;

		if(CProtoHero != null)
		{
			m_HeroPic.SetIconEx(CProtoHero.GroupData.uSDPicID + "w-00", CProtoHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + CProtoHero.GroupData.pPicPath + "/", true);

			// Multiplies the current scale by 0.8 and offsets y by nOffsetY at the same factor:
			// nOffsetY 50 gives y = -345 - 40 = -385.
			m_HeroPic.transform.localScale = new Vector3(m_HeroPic.transform.localScale.x * 0.8f, m_HeroPic.transform.localScale.y * 0.8f, m_HeroPic.transform.localScale.z);
			m_HeroPic.transform.localPosition = new Vector3(-230.5f, -345f + -(float)CProtoHero.GroupData.nOffsetY*0.8f, -5f);
		}
	}

	/// <summary>
	/// Ignored while a carousel move is running.
	/// </summary>
	void SelectMain(GameObject Obj)
	{
		if(!m_EnableBtn.enabled)
			return;

		m_AllMainHero[0].StopAnimate();

		m_FadeOutSprites.Clear();
		m_FadeOutLabels.Clear();

		// Without the includeInactive argument, only active sprites and labels are collected.
		UISprite[] Sprites = GetComponentsInChildren<UISprite>();
		UILabel[] Labels = GetComponentsInChildren<UILabel>();
		
		if(Sprites != null)
		{
			m_FadeOutSprites = Sprites.ToList<UISprite>();

			// Inactive children are included here, so every sprite of the front hero is kept out
			// of the fade.
			UISprite[] MainHeroSprites = m_AllMainHero[0].GetComponentsInChildren<UISprite>(true);

			// 그룹음성 넣을 부분.
			GData.soundManager.PlayVoice("Tg01", m_AllMainHero[0].m_PHero.XmlData.uPicid.ToString(), true);

			if(MainHeroSprites!=null)
			{
				foreach(UISprite MSObj in MainHeroSprites)
				{
					m_FadeOutSprites.Remove(MSObj);
				}
			}

			// m_Black is driven separately at half alpha, and the select effect by its own
			// coroutine.
			m_FadeOutSprites.Remove(m_Black);
			m_FadeOutSprites.Remove(m_SpriteSelectEffect);
		}

		if(Labels!=null)
		{
			m_FadeOutLabels = Labels.ToList<UILabel>();
		}

		// Only ReEnterAfterAnim turns these colliders back on.
		foreach(BoxCollider BCObj in m_allBC)
		{
			BCObj.enabled = false;
		}

		// Both coroutines run together: the UI fades out over 1 s while the select effect flashes
		// for about 0.5 s.
		StartCoroutine(FadeOutAnim(false));
		StartCoroutine("FadeOutSelectEffect");
	}

	/// <summary>
	/// Plays the brush tween, fades the UI back in, then restarts the front hero's animation and
	/// restores the colliders.
	/// </summary>
	public void ReEnter()
	{
		StartCoroutine(FadeOutAnim(true));
	}

	void ReEnterAfterAnim()
	{
		m_AllMainHero[0].StartAnimate();

		foreach(BoxCollider BCObj in m_allBC)
		{
			BCObj.enabled = true;
		}
	}

	/// <summary>
	/// True fades in (alpha 0 to 1) and false fades out. Real time is used, so the fade runs even
	/// when Time.timeScale is 0.
	/// </summary>
	IEnumerator FadeOutAnim(bool bPlayForward)
	{
		if(bPlayForward)
		{
			// The brush leaves the fade list and is shown at full alpha, so only its own tween
			// affects it.
			m_FadeOutSprites.Remove(m_SpriteBrush);
			m_SpriteBrush.alpha = 1f;
			m_SpriteBrush_TP.Reset();
			m_SpriteBrush_TP.Play(true);
			yield return new WaitForSeconds(m_SpriteBrush_TP.duration);
		}

		float fStartTime = Time.realtimeSinceStartup;
		float fPlayTime = 1.0f;

		while(fStartTime + fPlayTime >= Time.realtimeSinceStartup)
		{
			float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime;
			float fAlpha = bPlayForward ? t : (1f - t);

			foreach(UISprite spritObj in m_FadeOutSprites)
			{
				spritObj.alpha = fAlpha;
				// m_Black tracks half the alpha, for example 0.25 at t = 0.5 while fading out; it
				// is assigned inside the sprite loop.
				m_Black.alpha = fAlpha * 0.5f;
			}

			foreach(UILabel labelObj in m_FadeOutLabels)
			{
				labelObj.alpha = fAlpha;
			}

			yield return new WaitForEndOfFrame();
		}

		// Exact end values, since t can overshoot or stop short of 1 on the last pass.
		float fFinalAlpha  = bPlayForward ? 1f : 0f;

		foreach(UISprite spritObj in m_FadeOutSprites)
		{
			spritObj.alpha = fFinalAlpha;
			m_Black.alpha = fFinalAlpha * 0.5f;
		}

		foreach(UILabel labelObj in m_FadeOutLabels)
		{
			labelObj.alpha = fFinalAlpha;
		}

		if(bPlayForward)
		{
			ReEnterAfterAnim();
		}
		else
		{
			// Only the fade-out reports the choice; slot 0 is unchanged because input stayed
			// locked.
			if(m_SelectMainHero != null)
				m_SelectMainHero(m_AllMainHero[0].m_PHero);
		}

		yield break;
	}

	/// <summary>
	/// Flash: alpha 0 to 1 over 0.2 s, back to 0 over 0.3 s, then hidden, all in real time.
	/// </summary>
	IEnumerator FadeOutSelectEffect()
	{
		m_SpriteSelectEffect.gameObject.SetActive(true);

		float fStartTime = Time.realtimeSinceStartup;
		float fPlayTime = 0.2f;

		while(fStartTime + fPlayTime >= Time.realtimeSinceStartup)
		{
			float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime;
			m_SpriteSelectEffect.alpha = t;

			yield return new WaitForEndOfFrame();
		}

		fStartTime = Time.realtimeSinceStartup;
		fPlayTime = 0.3f;

		while(fStartTime + fPlayTime >= Time.realtimeSinceStartup)
		{
			float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime;
			m_SpriteSelectEffect.alpha = 1f - t;

			yield return new WaitForEndOfFrame();
		}

		m_SpriteSelectEffect.gameObject.SetActive(false);
		yield break;
	}
}
