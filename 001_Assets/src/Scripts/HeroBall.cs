/*
 * Shows one hero as a round UI button with a face icon, level, rank sprites, attribute mask and
 * rank-dependent effect objects, filled from a DB_HERO_DATA record and its _HERODATA_ table entry.
 * Two of the static Create methods load the prefab, place it and call UpdateData. UpdateData fills
 * the visuals and then sets m_State, whose setter decides whether the ball looks usable or dimmed
 * and what the state label says. Touch input flows through OnPressEvt into a coroutine. Holding
 * for 0.3 s opens HeroDetailWnd, while a shorter press without dragging calls m_ClickEvt, but only
 * for the states the setter treats as usable.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroBall : MonoBehaviour 
{
    public UIImageButton m_HeroBallBtn;
    public UISprite m_Rank;
	public UISprite m_Rank2;
    public UISprite m_Face;
	public GameObject m_RankEffect1;
	public GameObject m_RankEffect2;
	public GameObject m_RankEffect3;
	protected _HERODATA_ m_heroData = null;
	/// <summary>
	/// Looks up the table entry by m_HeroDBData.uXID on the first read and caches it; the update
	/// methods assign it directly instead.
	/// </summary>
	public _HERODATA_ m_HeroData {
		get {
			if(m_heroData != null)
				return m_heroData;
			return m_heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_HeroDBData.uXID);
		}
		set {
			m_heroData = value;
		}
	}
    public UISprite m_Mask;
    public UILabel m_HeroLv;
    public UILabel m_StateLabel;
	public UILabel m_HeroStatus;
    public DB_HERO_DATA m_HeroDBData = null;

    /// <summary>
    /// Called with the button's GameObject on a short press; Start fills it with OpenHeroDetailWnd
    /// only when nothing was assigned and the draw-card window exists.
    /// </summary>
    public UIEventListener.VoidDelegate m_ClickEvt = null;

    public bool m_bSelect = false;
    /// <summary>
    /// Set by any drag and cleared on each new press; a recorded drag cancels the pending click.
    /// </summary>
    private bool m_bDragState = false;
    /// <summary>
    /// True while the finger is down; dragging clears it, which ends the hold loop in the press
    /// coroutine.
    /// </summary>
    private bool m_bPressState = false;

	/// <summary>
	/// Rank effect objects picked by fixed index in SetFaceEffect; rank 10 uses index 14, so every
	/// rank works only with at least 15 entries.
	/// </summary>
	public GameObject[] m_EffectObj;
    private void Start()
    {
        UIEventListener.Get(m_HeroBallBtn.gameObject).onPress += OnPressEvt;
        UIEventListener.Get(m_HeroBallBtn.gameObject).onDrag += OnDragEvt;
        // Start runs later than Create and the code right after it, so a handler assigned just
        // after creation is kept rather than replaced.
        if (MainScreen.self.m_DrawCardWnd != null && m_ClickEvt == null)
        {
            m_ClickEvt = OpenHeroDetailWnd;
        }
    }
    private void OnDragEvt(GameObject go, Vector2 v2)
    {
        m_bPressState = false;
        m_bDragState = true;
    }

	private void OnDisable()
	{
		// Ends a pending press coroutine so a hidden ball cannot later fire a click or open the
		// detail window.
		StopAllCoroutines();
	}

    private void OnPressEvt(GameObject go, bool state)
    {
        m_bPressState = state;
        if (state == true)
        {
            m_bDragState = false;
            // Keeps a single press coroutine; a previous press that never finished is cancelled
            // here.
            StopAllCoroutines();
            StartCoroutine("OnPressEvtCo");
        }
    }

    /// <summary>
    /// Decides between long press and click. Pressed at t = 10.0 and released at 10.2, the loop
    /// ends with m_bPressState false and falls through to the click; still held at 10.3, it opens
    /// the detail window and exits without a click. While NewHandWnd exists the loop is skipped, so
    /// the click check runs on the press itself.
    /// </summary>
    private IEnumerator OnPressEvtCo()
    {
        float fStartTime = Time.time;
        if (NewHandWnd.m_Self == null)
        {
            while(m_bPressState)
            {
                // A drag that NGUI has already started ends the coroutine with no click and no
                // detail window.
                if (UICamera.currentTouch != null && UICamera.currentTouch.dragStarted == true)
                    yield break;

                if (Time.time - fStartTime >= 0.3f)
                {
                    if (GeneralWnd<HeroDetailWnd>.m_Self != null)
                    {
                        GeneralWnd<HeroDetailWnd>.DestroyWnd();
                    }
                    if(m_HeroDBData != null)
                    {
                        // For the player's own hero, the current copy held by PlayerParams
                        // replaces the stored record before the window shows it.
                        if (m_HeroDBData.lAccID == GData.PlayerParams.m_SelfData.login_id)
                        {
                            DB_HERO_DATA find = GData.PlayerParams.GetHeroDataBylUniqID(m_HeroDBData.lUniqID);
                            if (find != null)
                                m_HeroDBData = find;
                        }
                        HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), m_HeroDBData, true, true, false);
                        
                        // Shows the button's normal sprite again in place of whatever the press
                        // set.
                        this.m_HeroBallBtn.GetComponent<UIImageButton>().target.spriteName = this.m_HeroBallBtn.GetComponent<UIImageButton>().normalSprite;
                        this.m_HeroBallBtn.GetComponent<UIImageButton>().target.MakePixelPerfect();
                    }
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        
        // Uses the same usable-state set as the m_State setter, so dimmed balls ignore short
        // presses.
        if (m_bDragState == false && m_ClickEvt != null)
        {
            if (this.m_State == HeroSelectWnd.FilterResult.NONE || this.m_State == HeroSelectWnd.FilterResult.NONE
                || this.m_State == HeroSelectWnd.FilterResult.IN_TEAM_FOR_EDIT_TEAM || this.m_State == HeroSelectWnd.FilterResult.SELECTED_FOR_EDIT_TEAM
                || this.m_State == HeroSelectWnd.FilterResult.IN_TEAM_FOR_PVPTEAM || this.m_State == HeroSelectWnd.FilterResult.SELECTED_FOR_PVPTEAM)
            {
                m_ClickEvt(this.m_HeroBallBtn.gameObject);
            }
        }
    }

	public void NewHandUseClickPos1HeroBall()
	{
        // Fires the click handler without any press, but only when the ball is in state NONE and
        // no drag was recorded.
        if (m_bDragState == false && m_ClickEvt != null)
        {
            if (this.m_State == HeroSelectWnd.FilterResult.NONE || this.m_State == HeroSelectWnd.FilterResult.NONE)
            {
                m_ClickEvt(this.m_HeroBallBtn.gameObject);
            }
        }
	}

    /// <summary>
    /// Loads the plain prefab whatever bRankEffect says, activates it and fills data before
    /// parenting; if the id is not in PlayerParams.m_HeroDatas the ball comes back with no data
    /// filled.
    /// </summary>
    public static HeroBall Create(Transform parentTrans, Vector3 localPos, long lHeroUniqID, bool bRankEffect, HeroSelectWnd.FilterResult state)
    {
        HeroBall heroBall = GData.dataLoadManager.LoadObject("HeroBall", "ResGUI/HeroWnd/").GetComponent<HeroBall>();

        NGUITools.SetActive(heroBall.gameObject, true);
        heroBall.UpdateData(lHeroUniqID, bRankEffect, state);
        heroBall.transform.parent = parentTrans;
        heroBall.transform.localPosition = localPos;
        return heroBall;
    }
	/// <summary>
	/// Picks the HeroBall_Effect prefab when bRankEffect is set; unlike the id overload, it parents
	/// first and does not call SetActive.
	/// </summary>
	public static HeroBall Create(Transform parentTrans, Vector3 localPos, DB_HERO_DATA heroDBData, bool bRankEffect, HeroSelectWnd.FilterResult state)
    {
		HeroBall heroBall = bRankEffect ? GData.dataLoadManager.LoadObject("HeroBall_Effect", "ResGUI/HeroWnd/").GetComponent<HeroBall>() : GData.dataLoadManager.LoadObject("HeroBall", "ResGUI/HeroWnd/").GetComponent<HeroBall>();
        heroBall.transform.parent = parentTrans;
        heroBall.transform.localPosition = localPos;
        heroBall.UpdateData(heroDBData, bRankEffect, state);
        return heroBall;
    }

    /// <summary>
    /// Stores the record and sets m_State, whose setter updates alpha and the label, but fills no
    /// icon, level or rank sprites.
    /// </summary>
    public static HeroBall CreateByFriendObj(Transform parentTrans, Vector3 localPos, DB_HERO_DATA heroDBData, HeroSelectWnd.FilterResult state)
    {
        HeroBall heroBall = GData.dataLoadManager.LoadObject("HeroBall", "ResGUI/HeroWnd/").GetComponent<HeroBall>();
        heroBall.transform.parent = parentTrans;
        heroBall.transform.localPosition = localPos;
        heroBall.m_HeroDBData = heroDBData;
        heroBall.m_State = state;
        return heroBall;
    }

    /// <summary>
    /// Fills the same visuals as UpdateData but through SetIconEx. It keeps the current m_State and
    /// applies the adventure and party labels with no filter-type conditions.
    /// </summary>
    public void UpdateDataForFriend(DB_HERO_DATA heroDBData)
    {
		m_HeroDBData = heroDBData;
		
		ProtoHero unit = new ProtoHero(m_HeroDBData);
		if(unit == null)
			return;
		m_HeroData = unit.XmlData;
		m_Face.SetIconEx(unit.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false);
		m_HeroLv.text = string.Format(_STRINGDATA_.GetString(179), unit.nLevel);
		
		m_Rank.spriteName = _HERODATA_.GetPicName(unit.XmlData.cRank, GData.GetCountry().ToString());
		m_Rank2.spriteName = "stars_s" + unit.XmlData.cRank;
		m_Rank2.MakePixelPerfect();
		m_Mask.spriteName = TransData.AttribBallName(unit.XmlData.cAttrib);
		SetFaceEffect();
		
		if (m_state == HeroSelectWnd.FilterResult.NONE)
        {
            if (m_HeroDBData.IsAdvanture())
            {
                m_StateLabel.gameObject.SetActive(true);
                m_StateLabel.text = _STRINGDATA_.GetString(1147);
            }
            // The party scan runs only when no label is showing yet, so an adventure label takes
            // precedence over the in-party one.
            if (m_StateLabel.text == string.Empty || !m_StateLabel.gameObject.activeInHierarchy)
            {
                // A hero counts as in a party if it sits in any of the four main or two sub slots;
                // the first match ends the scan.
                foreach (var dic in GData.PlayerParams.m_Party.ToArray())
                {
                    if (dic.lMain1 == m_HeroDBData.lUniqID
                        || dic.lMain2 == m_HeroDBData.lUniqID
                        || dic.lMain3 == m_HeroDBData.lUniqID
                        || dic.lMain4 == m_HeroDBData.lUniqID
                        || dic.lSub1 == m_HeroDBData.lUniqID
                        || dic.lSub2 == m_HeroDBData.lUniqID)
                    {
                        m_StateLabel.gameObject.SetActive(true);
                        m_StateLabel.text = _STRINGDATA_.GetString(1148);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes from the current PlayerParams record by unique id; the call goes through the
    /// defaults, so it also resets m_State to NONE.
    /// </summary>
    public void ReUpdateData()
    {
        if (m_HeroDBData == null)
            return;
        UpdateData(m_HeroDBData.lUniqID);
    }

    public void UpdateData(long lHeroUID)
    {
        UpdateData(lHeroUID, false, HeroSelectWnd.FilterResult.NONE);
    }

	public void UpdateData(long lHeroUID, HeroSelectWnd.FilterResult state)
    {
        UpdateData(lHeroUID, false, state);
    }

    public void UpdateData(long lHeroUID, bool bRankEffect, HeroSelectWnd.FilterResult state)
    {
        DB_HERO_DATA heroDBData = null;
        // An unknown id leaves the ball unchanged.
        if (!GData.PlayerParams.m_HeroDatas.TryGetValue(lHeroUID, out heroDBData))
            return;

        UpdateData(heroDBData, bRankEffect, state);
    }
	public void UpdateData(DB_HERO_DATA heroDBData, bool bRankEffect, HeroSelectWnd.FilterResult state, HeroSelectWnd.FilterType type = HeroSelectWnd.FilterType.NONE)
    {
        if (heroDBData == null)
            return;
		m_HeroDBData = heroDBData;
		
		ProtoHero hero = new ProtoHero(m_HeroDBData);
        if (hero == null)
            return;
        // Must be assigned before SetFaceEffect, which reads the backing field.
        m_HeroData = hero.XmlData;
		
        m_Face.LoadAndSetIconEx(hero.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false, false);

        m_HeroLv.text = string.Format(_STRINGDATA_.GetString(179), hero.nLevel);

        m_Rank.spriteName = _HERODATA_.GetPicName(hero.XmlData.cRank, GData.GetCountry().ToString());
        m_Rank2.spriteName = "stars_s" + hero.XmlData.cRank;
        m_Rank2.MakePixelPerfect();
        m_Mask.spriteName = TransData.AttribBallName(hero.XmlData.cAttrib);
        SetFaceEffect();

        // Set after the sprites so the setter's alpha and label changes apply on top of them; for
        // NONE the setter hides the label, which the checks below rely on.
        m_State = state;

        if (m_state == HeroSelectWnd.FilterResult.NONE)
        {
            // The adventure label appears only for filter types other than ADVANTURE, NONE and
            // SELL; with the default type NONE neither this nor the party check runs, so a NONE
            // ball ends with no label.
            if (type != HeroSelectWnd.FilterType.ADVANTURE && type != HeroSelectWnd.FilterType.NONE && type != HeroSelectWnd.FilterType.SELL)
            {
                if (heroDBData.IsAdvanture())
                {
                    m_StateLabel.gameObject.SetActive(true);
                    m_StateLabel.text = _STRINGDATA_.GetString(1147);
                }
            }
            if (m_StateLabel.text == string.Empty || !m_StateLabel.gameObject.activeInHierarchy)
            {
                // Party membership is not shown for the edit-team lists, the sell list or the
                // default type.
                if (type != HeroSelectWnd.FilterType.EDIT_TEAM && type != HeroSelectWnd.FilterType.NONE && type != HeroSelectWnd.FilterType.SELL && type != HeroSelectWnd.FilterType.PVP_EDIT_TEAM)
                {
                    foreach (var dic in GData.PlayerParams.m_Party.ToArray())
                    {
                        if (dic.lMain1 == heroDBData.lUniqID
                            || dic.lMain2 == heroDBData.lUniqID
                            || dic.lMain3 == heroDBData.lUniqID
                            || dic.lMain4 == heroDBData.lUniqID
                            || dic.lSub1 == heroDBData.lUniqID
                            || dic.lSub2 == heroDBData.lUniqID)
                        {
                            m_StateLabel.gameObject.SetActive(true);
                            m_StateLabel.text = _STRINGDATA_.GetString(1148);
                            break;
                        }
                    }
                }
            }
        }
    }

    protected HeroSelectWnd.FilterResult m_state = HeroSelectWnd.FilterResult.NONE;

    /// <summary>
    /// States fall into two groups. NONE and the edit-team and PvP-team variants look usable at
    /// full alpha; every other state is dimmed to 0.5 with a visible label. OnPressEvtCo uses the
    /// same first group to allow clicks.
    /// </summary>
    public HeroSelectWnd.FilterResult m_State
    {
        get { return this.m_state; }
        set
        {
            this.m_state = value;
            if (this.m_state == HeroSelectWnd.FilterResult.NONE || this.m_state == HeroSelectWnd.FilterResult.NONE
                || this.m_state == HeroSelectWnd.FilterResult.IN_TEAM_FOR_EDIT_TEAM || this.m_state == HeroSelectWnd.FilterResult.SELECTED_FOR_EDIT_TEAM
                || this.m_state == HeroSelectWnd.FilterResult.IN_TEAM_FOR_PVPTEAM || this.m_state == HeroSelectWnd.FilterResult.SELECTED_FOR_PVPTEAM)
            {
                m_StateLabel.gameObject.SetActive(false);
                this.m_HeroBallBtn.pressedSprite = "ball_base_p";
                this.m_HeroBallBtn.target.alpha = 1;
                m_Face.alpha = 1;
                m_Rank.alpha = 1;
				m_Rank2.alpha = 1;
                m_HeroLv.alpha = 1;
                // Selected entries switch to the selected sprite set and show a red label; in-team
                // entries show the in-team text without changing selection.
                if (m_state == HeroSelectWnd.FilterResult.SELECTED_FOR_EDIT_TEAM)
                {
                    this.ChangeSelectType(true);
                    m_StateLabel.gameObject.SetActive(true);
                    m_StateLabel.text = _STRINGDATA_.GetString(1172);
                    m_StateLabel.color = Color.red;
                }
                else if (m_state == HeroSelectWnd.FilterResult.IN_TEAM_FOR_EDIT_TEAM)
                {
                    m_StateLabel.gameObject.SetActive(true);
                    m_StateLabel.text = _STRINGDATA_.GetString(1148);
                }

                if (m_state == HeroSelectWnd.FilterResult.SELECTED_FOR_PVPTEAM)
                {
                    this.ChangeSelectType(true);
                    m_StateLabel.gameObject.SetActive(true);
                    m_StateLabel.text = _STRINGDATA_.GetString(1172);
                    m_StateLabel.color = Color.red;
                }
                else if (m_state == HeroSelectWnd.FilterResult.IN_TEAM_FOR_PVPTEAM)
                {
                    m_StateLabel.gameObject.SetActive(true);
                    m_StateLabel.text = _STRINGDATA_.GetString(1148);
                }
                else if (m_state == HeroSelectWnd.FilterResult.NONE)
                {
                    // NONE also switches the ball to its selected sprite set.
                    this.ChangeSelectType(true);
                }
            }
            else
            {
                m_StateLabel.gameObject.SetActive(true);
                this.m_HeroBallBtn.pressedSprite = "ball_base";
                this.m_HeroBallBtn.target.alpha = 0.5f;
                m_Face.alpha = 0.5f;
                m_Rank.alpha = 0.5f;
				m_Rank2.alpha = 0.5f;
                m_HeroLv.alpha = 0.5f;
                if (m_state == HeroSelectWnd.FilterResult.ADVANTURE)
                {
                    m_StateLabel.text = _STRINGDATA_.GetString(1147);
                }
                else if (m_state == HeroSelectWnd.FilterResult.IN_TEAM)
                {
                    m_StateLabel.text = _STRINGDATA_.GetString(1148);
                }
                else if (m_state == HeroSelectWnd.FilterResult.BINDING)
                {
                    m_StateLabel.text = _STRINGDATA_.GetString(1149);
                }
                else if (m_state == HeroSelectWnd.FilterResult.COST_NOT_ENOUGH)
                {
                    m_StateLabel.text = _STRINGDATA_.GetString(1150);
                }
                else if (m_state == HeroSelectWnd.FilterResult.ADVANTURE_STANDYBY)
                {
                    m_StateLabel.text = _STRINGDATA_.GetString(1151);
                }
				else
                {
                    // Any other dimmed state keeps the label active but empty.
                    m_StateLabel.text = string.Empty;
                }
            }
        }
    }

    public bool ChangeSelectType()
    {
        return ChangeSelectType(!m_bSelect);
    }

    public bool ChangeSelectType(bool bSelect)
    {
        // Assignment, not comparison: m_bSelect takes bSelect and the branch follows the new
        // value.
        if(m_bSelect = bSelect)
        {
            m_HeroBallBtn.normalSprite = "ball_base_p";
            m_HeroBallBtn.hoverSprite = "ball_base_p";
            m_HeroBallBtn.target.spriteName = "ball_base_p";
        }
        else
        {
            m_HeroBallBtn.normalSprite = "ball_base";
            m_HeroBallBtn.hoverSprite = "ball_base";
            m_HeroBallBtn.target.spriteName = "ball_base";
        }
        // Resizes the target to match whichever sprite was just set.
        m_HeroBallBtn.target.MakePixelPerfect();
        return bSelect;
    }

	/// <summary>
	/// Turns every effect off, then turns on the ones for the hero's rank. Ranks 3 to 5 use
	/// different objects for TW and TWT, and ranks outside 3 to 10 show none; rank 9, for example,
	/// lights indices 0, 3 and 13.
	/// </summary>
	public void SetFaceEffect()
	{
		foreach(GameObject Obj in m_EffectObj)
		{
			Obj.SetActive(false);
		}
		// Reads the field rather than the m_HeroData property, so m_HeroData must already be
		// assigned, as both update methods do.
		_HERODATA_ hero = this.m_heroData;
		
		Transform ParentTransform = this.transform;
		Vector3 EffectScale = Vector3.zero;
		switch (hero.cRank)
		{
			case 1:
			case 2:
			
				break;
			case 3:
				if(GData.GetCountry() != GameMainObject.Country.TW && GData.GetCountry() != GameMainObject.Country.TWT)
					m_EffectObj[7].SetActive(true);
				else
				{
					m_EffectObj[6].SetActive(true);
					m_EffectObj[7].SetActive(true);
				}
				break;
			case 4:
				if(GData.GetCountry() != GameMainObject.Country.TW && GData.GetCountry() != GameMainObject.Country.TWT)
					m_EffectObj[8].SetActive(true);
				else
				{
					m_EffectObj[0].SetActive(true);
					m_EffectObj[8].SetActive(true);
				}
				break;
			case 5:
				if(GData.GetCountry() != GameMainObject.Country.TW && GData.GetCountry() != GameMainObject.Country.TWT)
				{
					m_EffectObj[6].SetActive(true);
					m_EffectObj[9].SetActive(true);
				}
				else
				{
					m_EffectObj[3].SetActive(true);
					m_EffectObj[9].SetActive(true);
				}
				break;
			case 6:
				m_EffectObj[1].SetActive(true);
				m_EffectObj[10].SetActive(true);
				break;

			case 7:
				m_EffectObj[2].SetActive(true);
				m_EffectObj[11].SetActive(true);
				break;

			case 8:
				m_EffectObj[4].SetActive(true);
				m_EffectObj[12].SetActive(true);
				break;

			case 9:
				m_EffectObj[0].SetActive(true);
				m_EffectObj[3].SetActive(true);
				m_EffectObj[13].SetActive(true);
				break;

			case 10:
				m_EffectObj[2].SetActive(true);
				m_EffectObj[5].SetActive(true);
				m_EffectObj[14].SetActive(true);
				break;
		}
	}

    /// <summary>
    /// Default click handler; keeps a single detail window by destroying any open one before
    /// creating the new one at z = -1350 under MainScreen's parent.
    /// </summary>
    public void OpenHeroDetailWnd(GameObject go)
    {
        if (GeneralWnd<HeroDetailWnd>.m_Self != null)
        {
            GeneralWnd<HeroDetailWnd>.DestroyWnd();
        }
        if (m_HeroDBData != null)
        {
            if (m_HeroDBData.lAccID == GData.PlayerParams.m_SelfData.login_id)
            {
                DB_HERO_DATA find = GData.PlayerParams.GetHeroDataBylUniqID(m_HeroDBData.lUniqID);
                if (find != null)
                    m_HeroDBData = find;
            }
            HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), m_HeroDBData, true, true, false);

            this.m_HeroBallBtn.GetComponent<UIImageButton>().target.spriteName = this.m_HeroBallBtn.GetComponent<UIImageButton>().normalSprite;
            this.m_HeroBallBtn.GetComponent<UIImageButton>().target.MakePixelPerfect();
        }
    }
}
