/*
 * Drives one hero slot in the battle window. It shows the slot's portrait, attribute frame, level,
 * name, HP and SP bars, front or rear label and skill-type icon, and passes drops and taps on to
 * BattleWnd. Init wires the NGUI events once. SetData assigns a hero and HeroDead clears it, while
 * Update polls CheckCast and SetFront every frame so the cast state and skill labels follow the
 * hero's current skill. A press starts a coroutine that either opens a hero info tip after a 0.3
 * second hold or casts the skill on a release without a drag. AddSPEffect plays a floating "+N" SP
 * label, and UpdateBuffStatus draws debug buff labels when the debug flag is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleUnitUI : MonoBehaviour
{
    /// <summary>
    /// HP fraction at or below which the bar uses the red fill sprite; 30/120 = 0.25 is not above
    /// it, so it turns red, while 31/120 ≈ 0.258 stays yellow.
    /// </summary>
    public const float RED_HP_AMOUNT = 0.25f;

    public UISprite m_HeroObjCase;
    public UISprite m_HeroObjFace;
    public UILabel m_HPText;
    public UILabel m_NameText;
    public UIFilledSprite m_HPBarFill;
    public UIFilledSprite m_SPBarFill;
    public UISprite m_SPBarFillL;
    public UILabel m_SPText;
    public UILabel m_SPTextAdd;
    public GameObject m_CastObj;
    public GameObject m_CanCastObj;
    public GameObject m_CastHint;
    public GameObject m_HeroObjFaceL;
    public UILabel m_Front;
    public UILabel m_Level;
    public UILabel m_SkillName;
    public UISprite m_SkillType;
    public UILabel m_SkillTypeS;
    /// <summary>
    /// Four summary labels created lazily by UpdateBuffStatus: index 0 ATK, 1 DEF, 2 HP, 3 SP
    /// bonus.
    /// </summary>
    private UILabel[] m_BuffS; //屬性的debug

    /// <summary>
    /// Set by the first Init so later calls return early instead of subscribing the event handlers
    /// twice and adding a second TweenPosition.
    /// </summary>
    public bool bInit = false;
    public BattleWnd m_BattleWnd;
    /// <summary>
    /// Overwritten from the hero in SetData; SetFront reads it to pick the front or rear label and
    /// skill, and UNKNOW leaves both blank.
    /// </summary>
    public TELRELIN.GameData.CTeamPos m_ActPos;
    public TELRELIN.GameData.CTeamPos m_TeamPos;
    public GameObject self;
    public TELRELIN.Battle.CHero aHero;
    /// <summary>
    /// Added disabled by Init; nothing in this class enables it.
    /// </summary>
    public TweenPosition m_TweenPos;

    /// <summary>
    /// 被換到前線時是否直接發動技能
    /// </summary>
    public bool bCast = false;

    public UISprite m_HPSprite;
    public UISprite m_SPSprite;

    /// <summary>
    /// Static and shared by every unit, so at most one hero tip from these units is kept; a new
    /// long press destroys the previous one first.
    /// </summary>
    public static FriendDataTip m_FriendDataTip;
    /// <summary>
    /// Set by a drag so that releasing the press afterwards does not cast.
    /// </summary>
    private bool m_bDragState = false;
    /// <summary>
    /// True while the finger or button is held; the press coroutine polls it to measure the hold.
    /// </summary>
    private bool m_bPressState = false;
    /// <summary>
    /// Per-buff debug labels, destroyed and rebuilt on every UpdateBuffStatus call.
    /// </summary>
    private List<UILabel> m_BuffList = new List<UILabel>();

    void Update()
    {
        // Polled each frame because the hero's skill cast flag and position change in battle code
        // without notifying this unit.
        CheckCast();
        SetFront();
    }

    public void Init(BattleWnd t_BattleWnd, TELRELIN.GameData.CTeamPos t_TeamPos, TELRELIN.GameData.CTeamPos t_ActPos)
    {
        if(bInit)
            return;
            
        bInit = true;
        m_BattleWnd = t_BattleWnd;
        m_TeamPos = t_TeamPos;
        m_ActPos = t_ActPos;

        self = this.gameObject;

        m_TweenPos = self.AddComponent<TweenPosition>();
        m_TweenPos.enabled = false;

        // No hero is set yet, so this takes the not-full-SP branch and switches off every cast
        // effect and the hint.
        SetCast(false);

        // Handlers are added with +=, which is why the bInit guard matters: each extra Init would
        // fire them again.
        UIEventListener.Get(self).onDrop += this.DropUnitUI;
        UIEventListener.Get(self).onPress += this.OnPressEvt;
        UIEventListener.Get(self).onDrag += this.OnDragEvt;

        m_SPBarFillL.gameObject.SetActive(false);
        m_SPTextAdd.gameObject.SetActive(false);
        SetChildParticleEmmiter(m_HeroObjFaceL, false);

        m_SPBarFill.fillAmount = 0.0f;

        // Chinese locales take the HP/SP word sprites from a separate atlas; every other country
        // uses the ui04 atlas.
        if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_HPSprite.SetIconEx("BattleHP_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
            m_SPSprite.SetIconEx("BattleSP_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
        }
        else
        {
            m_HPSprite.SetIconEx("BattleHP", "ui04", "ResDATA/ATLAS/", true);
            m_SPSprite.SetIconEx("BattleSP", "ui04", "ResDATA/ATLAS/", true);
        }
    }

    public void DropUnitUI(GameObject go, GameObject dragged)
    {
	    if(m_BattleWnd != null)
	    {
		    m_BattleWnd.DropUnitUI(go, dragged);
	    }
    }

    void OnDragEvt(GameObject go, Vector2 v2)
    {
        // Ending the press state makes the press coroutine's loop exit, and the drag flag then
        // stops it from casting.
        m_bPressState = false;
        m_bDragState = true;
    }

    void OnPressEvt(GameObject go, bool state)
    {
        m_bPressState = state;
        if(state)
        {
            m_bDragState = false;
            // Restarts the hold timer. This also stops a running AddSPEffect, which leaves the
            // "+N" label at whatever alpha it had reached.
            this.StopAllCoroutines();
            StartCoroutine("OnPressEvtCo");
        }
    }

    /// <summary>
    /// Decides between long press and tap. It polls every frame while held: if a drag starts it
    /// exits silently, and at 0.3 s it opens the info tip and exits without casting. If the press
    /// ends sooner, the loop ends and the skill is cast unless a drag happened.
    /// </summary>
    IEnumerator OnPressEvtCo()
    {
        float fStartTime = Time.realtimeSinceStartup;
        // While the tutorial window exists the hold loop is skipped, and because OnPressEvt just
        // cleared the drag flag, the skill is cast immediately on press.
        if(NewHandWnd.m_Self == null)
        {
            while (m_bPressState)
            {
                if( UICamera.currentTouch != null && UICamera.currentTouch.dragStarted)
                    yield break;

                // Real time is used, so the 0.3 s threshold is unaffected by Time.timeScale.
                if (Time.realtimeSinceStartup - fStartTime >= 0.3f)
                {
                    // DestroyImmediate removes the previous tip at once, so the old and new tips
                    // never coexist for a frame.
                    if (m_FriendDataTip != null)
                        GameObject.DestroyImmediate(m_FriendDataTip.gameObject);

                    if (aHero != null)
                    {
                        m_FriendDataTip = FriendDataTip.Create(MainScreen.self.transform, new Vector3(0, 0, -1400));
                        m_FriendDataTip.NoShowBtn();
                        m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.HERO;
                        m_FriendDataTip.SetData(aHero);
                    }
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        // Reached on a release before 0.3 s or in tutorial mode; a drag reported through OnDragEvt
        // blocks the cast.
        if(!m_bDragState)
        {
            CastSkill(null);
        }
        yield break;
    }

    public void CastSkill(GameObject go)
    {
	if(m_BattleWnd!=null && aHero!=null)
	{

		// Casts when the cast flag is already on or the SP bar is exactly full; SetSP writes
		// nSP/nSPMax, which is exactly 1.0 when the two are equal.
		if (bCast || m_SPBarFill.fillAmount == 1.0f)
			m_BattleWnd.CastSkill(aHero.m_cTeam, aHero.TeamPos );
	}    
    }

    public void SetData(TELRELIN.Battle.CHero t_aHero)
    {
        // A null hero is stored, but the display is left as it was; HeroDead is the path that
        // clears the visuals.
        aHero = t_aHero;

        if(aHero != null)
        {
            m_ActPos = aHero.m_ActPos;

            // Hidden before the portrait for the hero's picture id is loaded from the MERC_BALL
            // resources.
            m_HeroObjFace.gameObject.SetActive(false);
            m_HeroObjFace.LoadAndSetIconEx(aHero.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);

            SetHP();
            // Level label is a localized string-table prefix followed by the number.
            m_Level.text = TELRELIN.GameData._STRINGDATA_.GetString(177) + aHero.nLevel;
            m_NameText.text = aHero.XmlData.pName;

            m_HeroObjCase.gameObject.SetActive(false);
            // The frame sprite name is derived from the hero's attribute by
            // TransData.AttribBallName.
            m_HeroObjCase.LoadAndSetIconEx(TELRELIN.GameData.TransData.AttribBallName(aHero.XmlData.cAttrib), 
                "ui_common01", "ResDATA/ATLAS/", true, true);

            SetSP();

            // Refreshed immediately so the front or rear label and skill icon do not wait for the
            // next Update.
            SetFront();
        }
    }

    public void HeroDead()
    {
        // With the hero gone, SetHP/SetSP show empty bars and "0/0", the next CheckCast turns cast
        // off, and SetFront blanks the skill name. m_ActPos is kept, so the front or rear label
        // still shows.
        aHero = null;

        m_HeroObjFace.gameObject.SetActive(false);
        m_HeroObjCase.gameObject.SetActive(false);

        m_Level.text = string.Empty;
        m_NameText.text = string.Empty;

        SetHP();
        SetSP();
    }

    /// <summary>
    /// Fills the HP bar with nHP/nHPMax and shows "nHP/nHPMax", or 0 and "0/0" without a hero. The
    /// sprite colour is re-chosen only when the fill changes, and the label is written only when
    /// its text differs, avoiding needless NGUI updates.
    /// </summary>
    public void SetHP()
    {
        float t_fHP = 0;
        string t_sText = "0/0";

        if (aHero != null)
        {
            t_fHP = (float)aHero.nHP / (float)aHero.nHPMax;
            t_sText = aHero.nHP.ToString() + "/" + aHero.nHPMax.ToString();
        }

        if (m_HPBarFill.fillAmount != t_fHP)
        {
            if (t_fHP > RED_HP_AMOUNT)
            {
                if (m_HPBarFill.spriteName != "BattleHPFillY")
                    m_HPBarFill.SetIconEx("BattleHPFillY", "ui04",  "ResDATA/ATLAS/", true);
            }
            else
            {
                if (m_HPBarFill.spriteName != "BattleHPFillR")
                    m_HPBarFill.SetIconEx("BattleHPFillR", "ui04",  "ResDATA/ATLAS/", true);
            }

            m_HPBarFill.fillAmount = t_fHP;
        }

        if (m_HPText.text != t_sText)
            m_HPText.text = t_sText;
    }

    /// <summary>
    /// Same pattern as SetHP for SP. Only an exactly full bar (e.g. 100/100) turns on the highlight
    /// sprite, the can-cast particles and the face glow; any other value (e.g. 99/100 = 0.99) turns
    /// those and the cast particles off.
    /// </summary>
    public void SetSP()
    {
        float t_fSP = 0;
        string t_sText = "0/0";

        if (aHero != null)
        {
            t_fSP = (float)aHero.nSP / (float)aHero.nSPMax;
            t_sText = aHero.nSP.ToString() + "/" + aHero.nSPMax.ToString();
        }

        if (m_SPBarFill.fillAmount != t_fSP)
        {
            if (t_fSP == 1.0f)
            {
                m_SPBarFillL.gameObject.SetActive(true);
		        SetChildParticleEmmiter(m_CanCastObj, true);
                SetChildParticleEmmiter(m_HeroObjFaceL, true);
            }
            else
            {
                m_SPBarFillL.gameObject.SetActive(false);
		        SetChildParticleEmmiter(m_CastObj, false);
		        SetChildParticleEmmiter(m_CanCastObj, false);
                SetChildParticleEmmiter(m_HeroObjFaceL, false);
            }

            m_SPBarFill.fillAmount = t_fSP;
        }
        if (m_SPText.text != t_sText)
            m_SPText.text = t_sText;
    }

    /// <summary>
    /// Mirrors the cast flag of the front skill (AFSkill) when the hero is on the front line,
    /// otherwise the rear skill (ARSkill). SetCast is only called on a mismatch, and it may still
    /// force false when SP is not full.
    /// </summary>
    public void CheckCast()
    {
        if (aHero == null)
        {
            if (bCast)
                SetCast(false);
            return;
        }

        if (aHero.bFront)
        {
            if (aHero.AFSkill != null && aHero.AFSkill.bCast != bCast)
                SetCast(aHero.AFSkill.bCast);
        }
        else
        {
            if (aHero.ARSkill != null && aHero.ARSkill.bCast != bCast)
                SetCast(aHero.ARSkill.bCast);
        }
    }

    /// <summary>
    /// Cast effects require full SP. When the flag is on, the cast particles and hint show; when it
    /// is off with full SP, the can-cast particles and face glow show instead. With no hero or SP
    /// below max, all of them are off and bCast is forced false.
    /// </summary>
    public void SetCast(bool t_bCast)
    {
        if (aHero != null && aHero.nSP == aHero.nSPMax)
        {
            bCast = t_bCast;
            SetChildParticleEmmiter(m_CastObj, bCast);
            SetChildParticleEmmiter(m_CanCastObj, !bCast);
            SetChildParticleEmmiter(m_HeroObjFaceL, !bCast);
            m_CastHint.SetActive(bCast);
        }
        else
        {
            bCast = false;
            SetChildParticleEmmiter(m_CastObj, false);
            SetChildParticleEmmiter(m_CanCastObj, false);
            SetChildParticleEmmiter(m_HeroObjFaceL, false);
            m_CastHint.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the front or rear label and skill from m_ActPos, whereas CheckCast uses
    /// aHero.bFront. Target and action type stay 0 when the chosen skill or its data is missing,
    /// and the name is then empty.
    /// </summary>
    public void SetFront()
    {
        string t_sFront = string.Empty;
        string t_sName = string.Empty;
        TELRELIN.GameData._SKILLDATA_.Target t_cTarget = 0;
        TELRELIN.GameData._SKILLDATA_.ActType t_cActType = 0;

        if (m_ActPos != TELRELIN.GameData.CTeamPos.UNKNOW)
        {
            // Strings 182 and 183 are the front and rear labels from the string table.
            if (TELRELIN.GameData.TransData.IsFront(m_ActPos))
            {
                t_sFront = TELRELIN.GameData._STRINGDATA_.GetString(182);
                if (aHero != null && aHero.AFSkill != null && aHero.AFSkill.SkillData != null)
                {
                    t_sName = aHero.AFSkill.SkillData.pName;
                    t_cTarget = (TELRELIN.GameData._SKILLDATA_.Target)aHero.AFSkill.SkillData.cTarget;
                    t_cActType = (TELRELIN.GameData._SKILLDATA_.ActType)aHero.AFSkill.SkillData.cActType;
                }
            }
            else
            {
                t_sFront = TELRELIN.GameData._STRINGDATA_.GetString(183);
                if (aHero != null && aHero.ARSkill != null && aHero.ARSkill.SkillData != null)
                {
                    t_sName = aHero.ARSkill.SkillData.pName;
                    t_cTarget = (TELRELIN.GameData._SKILLDATA_.Target)aHero.ARSkill.SkillData.cTarget;
                    t_cActType = (TELRELIN.GameData._SKILLDATA_.ActType)aHero.ARSkill.SkillData.cActType;
                }
            }
        }
        if (m_Front.text != t_sFront)
            m_Front.text = t_sFront;

        // The skill-type icon is re-evaluated only when the displayed name text changes, not every
        // frame.
        if (m_SkillName.text != t_sName)
        {
            m_SkillName.text = t_sName;

            // With no hero or HP at 0 the icon is hidden, while the name set just above stays as
            // computed.
            if (aHero == null || aHero.nHP <= 0)
            {
                m_SkillType.gameObject.SetActive(false);
                return;
            }


            m_SkillType.gameObject.SetActive(true);
            // The icon comes from the action type crossed with the target. Attack and heal map
            // only their own side's targets, buff maps both sides, and any unmapped target hides
            // the icon.
            switch (t_cActType)
            {
                case TELRELIN.GameData._SKILLDATA_.ActType.ATK:
                    switch (t_cTarget)
                    {
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY:
                            m_SkillType.SetIconEx("one_atk", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_ALL:
                            m_SkillType.SetIconEx("all_atk", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_JN:
                            m_SkillType.SetIconEx("sweep_atk", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_PIERCE:
                            m_SkillType.SetIconEx("through_atk", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        default:
                            m_SkillType.gameObject.SetActive(false);
                            break;
                    }
                    break;
                case TELRELIN.GameData._SKILLDATA_.ActType.HEAL:
                    switch (t_cTarget)
                    {
                        case TELRELIN.GameData._SKILLDATA_.Target.SELF:
                            m_SkillType.SetIconEx("my_heal", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY:
                            m_SkillType.SetIconEx("one_heal", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_ALL:
                            m_SkillType.SetIconEx("all_heal", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_JN:
                            m_SkillType.SetIconEx("sweep_heal", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_PIERCE:
                            m_SkillType.SetIconEx("through_heal", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        default:
                            m_SkillType.gameObject.SetActive(false);
                            break;
                    }
                    break;
                case TELRELIN.GameData._SKILLDATA_.ActType.BUFF:
                    switch (t_cTarget)
                    {
                        case TELRELIN.GameData._SKILLDATA_.Target.SELF:
                            m_SkillType.SetIconEx("my_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY:
                            m_SkillType.SetIconEx("one_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_ALL:
                            m_SkillType.SetIconEx("all_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_JN:
                            m_SkillType.SetIconEx("sweep_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ALLY_PIERCE:
                            m_SkillType.SetIconEx("through_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY:
                            m_SkillType.SetIconEx("enemy_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_ALL:
                            m_SkillType.SetIconEx("all_enemy_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_JN:
                            m_SkillType.SetIconEx("sweep_enemy_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        case TELRELIN.GameData._SKILLDATA_.Target.ENEMY_PIERCE:
                            m_SkillType.SetIconEx("through_enemy_buff", "ui_common01", "ResDATA/ATLAS/", true);
                            break;
                        default:
                            m_SkillType.gameObject.SetActive(false);
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only direct children are checked; legacy ParticleEmitter components on deeper descendants
    /// are left unchanged.
    /// </summary>
    public static void SetChildParticleEmmiter(GameObject obj, bool bAct)
    {
        
	    foreach(Transform t in obj.transform)
	    {
		    if(t.particleEmitter != null)
			    t.particleEmitter.emit = bAct;
	    }
    }

    public void AddSPEffect(int point)
    {
        m_SPTextAdd.text = "+" + point;

	    // Restarts the label animation if one is running. It also ends a pending press coroutine,
	    // so a press in progress will neither open the tip nor cast.
	    StopAllCoroutines();

        StartCoroutine(AddSPEffect());
    }

    /// <summary>
    /// Restarts the TweenPosition that m_SPTextAdd must carry. The label fades in over three frames
    /// (0, 0.4, 0.7, 1.0), holds for one second, fades out over four frames and is then hidden.
    /// </summary>
    IEnumerator AddSPEffect()
    {
        TweenPosition TP_Obj = m_SPTextAdd.GetComponent<TweenPosition>();
        TP_Obj.Reset();
        TP_Obj.Play(true);

        m_SPTextAdd.alpha = 0.0f;
        m_SPTextAdd.gameObject.SetActive(true);
        yield return null;
        m_SPTextAdd.alpha = 0.4f;
        yield return null;
        m_SPTextAdd.alpha = 0.7f;
        yield return null;
        m_SPTextAdd.alpha = 1.0f;

        yield return new WaitForSeconds(1f);

        m_SPTextAdd.alpha = 0.8f;
        yield return null;
        m_SPTextAdd.alpha = 0.6f;
        yield return null;
        m_SPTextAdd.alpha = 0.4f;
        yield return null;
        m_SPTextAdd.alpha = 0.2f;
        yield return null;
        m_SPTextAdd.alpha = 0.0f;
        m_SPTextAdd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing unless the debug object exists and its BattleUnitAttrib flag is set.
    /// </summary>
    public void UpdateBuffStatus() //屬性的debug
    {
        if ( GData.g_Debug != null && GData.g_Debug.BattleUnitAttrib )
        {
            // Old per-buff labels are destroyed first, so repeated calls do not stack duplicates.
            foreach( var it in m_BuffList)
                DestroyImmediate(it.gameObject);

            m_BuffList.Clear();

            // The four summary labels are created once, in a horizontal grid 32 units apart at
            // (-160, 45) relative to this unit, coloured red, green, yellow and cyan.
            if (m_BuffS==null || m_BuffS.Length==0)
            {
                m_BuffS = new UILabel[4];

                UIGrid buff_grid = GData.dataLoadManager.LoadObject("DebugGrid", "ResGUI/DebugWnd/").GetComponent<UIGrid>();
                buff_grid.transform.parent = transform;
                buff_grid.transform.localPosition = new Vector3(-160f, 45f, -30f); //屬性的debug
                buff_grid.arrangement = UIGrid.Arrangement.Horizontal;
                buff_grid.cellWidth = 32;

                m_BuffS[0] = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>(); //atk
                m_BuffS[0].transform.parent = buff_grid.transform;  
                m_BuffS[0].transform.localPosition = Vector3.zero;
                m_BuffS[0].transform.localScale = new Vector3(24f, 24f, 1f);
                m_BuffS[0].color = Color.red;

                m_BuffS[1] = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>(); //def
                m_BuffS[1].transform.parent = buff_grid.transform;  
                m_BuffS[1].transform.localPosition = Vector3.zero;
                m_BuffS[1].transform.localScale = new Vector3(24f, 24f, 1f);
                m_BuffS[1].color = Color.green;

                m_BuffS[2] = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>(); //hp
                m_BuffS[2].transform.parent = buff_grid.transform;  
                m_BuffS[2].transform.localPosition = Vector3.zero;
                m_BuffS[2].transform.localScale = new Vector3(24f, 24f, 1f);
                m_BuffS[2].color = Color.yellow;

                m_BuffS[3] = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>(); //sp
                m_BuffS[3].transform.parent = buff_grid.transform;  
                m_BuffS[3].transform.localPosition = Vector3.zero;
                m_BuffS[3].transform.localScale = new Vector3(24f, 24f, 1f);
                m_BuffS[3].color = Color.cyan;

                buff_grid.Reposition();
                NGUITools.SetActive(buff_grid.gameObject, true);
            }


            // For a missing or dead hero the summary texts are blanked and no per-buff labels are
            // created.
            if (aHero == null || aHero.nHP <= 0)
            {
                m_BuffS[0].text = "";
                m_BuffS[1].text = "";
                m_BuffS[2].text = "";
                m_BuffS[3].text = "";
                return;
            }

            else
            {
                // Per-buff labels stack downward from y = 21 in steps of 24 (21, -3, -27, …).
                // Active buffs come first in yellow, then passive buffs in cyan, each showing its
                // key.
                float height = 21f;

                foreach( var it in aHero.m_Buffs.Keys)
                {
                    UILabel u = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>();
                    u.transform.parent = this.transform;  
                    u.transform.localPosition = new Vector3(-160f, height, -30f); //buff itemname
                    u.transform.localScale = new Vector3(24f, 24f, 1f);
                    u.color = new Color( 1f, 1f, 0f );
                    u.text = it.ToString();
                    u.gameObject.SetActive(true);
                    m_BuffList.Add(u);

                    height -= 24;
                }

                foreach( var it in aHero.m_PassBuffs.Keys)
                {
                    UILabel u = GData.dataLoadManager.LoadObject("DebugLabel", "ResGUI/DebugWnd/").GetComponent<UILabel>();
                    u.transform.parent = this.transform;  
                    u.transform.localPosition = new Vector3(-160f, height, -30f); //passbuff itemname
                    u.transform.localScale = new Vector3(24f, 24f, 1f);
                    u.color = new Color( 0f, 1f, 1f );
                    u.text = it.ToString(); 
                    u.gameObject.SetActive(true);
                    m_BuffList.Add(u);

                    height -= 24;
                }

                // A zero bonus shows as blank, so only non-zero ATK, DEF, HP or SP modifiers
                // appear.
                if (aHero.m_BuffAttr.nATKAdd == 0 ) m_BuffS[0].text = "";
                else m_BuffS[0].text = aHero.m_BuffAttr.nATKAdd.ToString();
                if (aHero.m_BuffAttr.nDEFAdd == 0 ) m_BuffS[1].text = "";
                else m_BuffS[1].text = aHero.m_BuffAttr.nDEFAdd.ToString();
                if (aHero.m_BuffAttr.nHPAdd == 0 ) m_BuffS[2].text = "";
                else m_BuffS[2].text = aHero.m_BuffAttr.nHPAdd.ToString();
                if (aHero.m_BuffAttr.nSPAdd == 0 ) m_BuffS[3].text = "";
                else m_BuffS[3].text = aHero.m_BuffAttr.nSPAdd.ToString();
            }
        }
    }
}
