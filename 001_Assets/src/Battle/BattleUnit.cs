/*
 * Builds and drives the on-screen figure of one hero in battle: a frame-animated picture, a
 * shadow, an HP bar, a job icon and any buff effects, all created as child objects the first time
 * SetData runs. SetData binds a BattleTeam and a CHero, faces the figure by team, requests the
 * picture frames and fills the HP bar. After that, battle code switches animations, updates HP,
 * and adds or removes buff effects. Buff effects pass through an asynchronous load whose callback
 * starts a coroutine, and two dictionaries keyed by buff ID, one for passive and one for active
 * buffs, record what is shown. DeathEffect plays a randomly chosen death animation and then asks
 * the owning team to remove the unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Battle;

// BattleUnit character
public class BattleUnit : MonoBehaviour
{
    // cached objects
    public new GameObject self = null;
    /// <summary>
    /// Added and disabled by Init; this class itself does not enable it.
    /// </summary>
    public TweenPosition m_TweenPos = null;
    /// <summary>
    /// Parent of the picture and the shadow. The sign of its x scale sets which way the figure
    /// faces, and the death effects move and rescale it.
    /// </summary>
    public GameObject m_ModifyObj = null;
    /// <summary>
    /// Plays the picture sprite frame by frame; its namePrefix decides which animation's frames are
    /// shown.
    /// </summary>
    public UISpriteAnimation m_PicAni = null;
    public UISprite m_Shadow = null;
    public GameObject m_HPBarObj = null;
    /// <summary>
    /// Its fillAmount holds the HP ratio set by SetHP, from 0 (empty) to 1 (full).
    /// </summary>
    public UIFilledSprite m_HPBarFill = null;
    /// <summary>
    /// Init adds it to the battle window's m_JobIconCollect and DeathEffect removes it.
    /// </summary>
    public GameObject m_Hero_Job_Obj = null;
    public UISprite m_Hero_Job_Icon = null;
    // action data
    public CHero m_aHero = null;
    /// <summary>
    /// Init reads this flag and skips building the child objects when it is set.
    /// </summary>
    bool bInit = false;
    // dont save
    public BattleTeam m_BattleTeam = null;
    // buff effect
    public GameObject m_BuffObj = null;
    /// <summary>
    /// Active buff effects on screen, keyed by buff ID. An entry is added only once its effect
    /// object has been created, and it is removed together with that object.
    /// </summary>
    public Dictionary<uint, GameObject> m_BuffObjs = new Dictionary<uint, GameObject>();
    /// <summary>
    /// Works like m_BuffObjs but holds passive buffs, so the same ID can be shown once in each
    /// dictionary.
    /// </summary>
    public Dictionary<uint, GameObject> m_PassBuffObjs = new Dictionary<uint, GameObject>();
    // const
    // other
    public const float BROKEN_GLASS_Z = -30;
    public const float BUFF_OFFSET_Z = 0f;
    /// <summary>
    /// Folder passed to the loader for buff effect prefabs, which are named by each buff's pEffect.
    /// </summary>
    public const string SKILL_PIC = "ResDATA/SKILL/PIC/";
    public static Vector3 vPicOffset = new Vector3(0, 0, -5);
    /// <summary>
    /// HP bar scale and offsets. SetData shifts vHPBarOffset by the hero's nOffsetY.
    /// </summary>
    public static Vector3 vHPBarScale = new Vector3(0.5f, 0.5f, 1);
    public static Vector3 vHPBarFillOffset = new Vector3(20, -5, -5);
    public static Vector3 vHPBarOffset = new Vector3(-45, -15, 0);


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Creates the child hierarchy: ScaleObj holding the picture and shadow, the HP bar with its
    /// background and fill, the buff container and the job icon. It must run before any method that
    /// uses these fields. SetData calls it first, and the animation setters return early while self
    /// is still null.
    /// </summary>
    void Init()
    {
        if (this.bInit)
            return;

        // self stays null until this point. The setters and coroutines test it as their "not built
        // or already destroyed" check, because a destroyed Unity object compares equal to null.
        self = gameObject;
        m_TweenPos = self.AddComponent<TweenPosition>();
        m_TweenPos.enabled = false;

        m_ModifyObj = new GameObject("ScaleObj");
        m_ModifyObj.transform.parent = transform;
        // The y offset reuses BROKEN_GLASS_Z (-30). SetData replaces the 0.8 scale with a
        // team-dependent sign.
        m_ModifyObj.transform.localPosition = new Vector3(0, BROKEN_GLASS_Z, 0);
        m_ModifyObj.transform.localEulerAngles = Vector3.zero;
        m_ModifyObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

        GameObject picObj = new GameObject("PicObj");
        picObj.transform.parent = m_ModifyObj.transform;
        picObj.transform.localPosition = vPicOffset;
        picObj.transform.localEulerAngles = Vector3.zero;
        picObj.transform.localScale = Vector3.one;
        picObj.AddComponent<UISprite>();
        m_PicAni = picObj.AddComponent<UISpriteAnimation>();

        GameObject shadowObj = new GameObject("ShadowObj");
        shadowObj.transform.parent = m_ModifyObj.transform;
        shadowObj.transform.localPosition = Vector3.zero;
        shadowObj.transform.localEulerAngles = Vector3.zero;
        m_Shadow = shadowObj.AddComponent<UISprite>();
        m_Shadow.SetIconEx("UnitShadow", "ui04", "ResDATA/ATLAS/");
        shadowObj.transform.localScale *= 1.3f;

        m_HPBarObj = new GameObject("HPBarObj");
        m_HPBarObj.transform.parent = transform;
        m_HPBarObj.transform.localPosition = vHPBarOffset;
        m_HPBarObj.transform.localEulerAngles = Vector3.zero;
        m_HPBarObj.transform.localScale = vHPBarScale;

        GameObject barBgObj = new GameObject("HPBarBGObj");
        barBgObj.transform.parent = m_HPBarObj.transform;
        barBgObj.transform.localPosition = Vector3.zero;
        barBgObj.transform.localEulerAngles = Vector3.zero;
        barBgObj.transform.localScale = Vector3.one;
        UISprite hpBarBg = barBgObj.AddComponent<UISprite>();
        // The background and the fill both use top-left pivots so they line up from the same
        // corner, with the fill nudged by vHPBarFillOffset.
        hpBarBg.pivot = UIWidget.Pivot.TopLeft;
        hpBarBg.SetIconEx("BattleBarBg", "ui04", "ResDATA/ATLAS/");
        hpBarBg.transform.localPosition = Vector3.zero;

        GameObject barFillObj = new GameObject("HPBarFillObj");
        barFillObj.transform.parent = m_HPBarObj.transform;
        barFillObj.transform.localPosition = Vector3.zero;
        barFillObj.transform.localEulerAngles = Vector3.zero;
        barFillObj.transform.localScale = Vector3.one;
        m_HPBarFill = barFillObj.AddComponent<UIFilledSprite>();
        m_HPBarFill.pivot = UIWidget.Pivot.TopLeft;
        m_HPBarFill.SetIconEx("BattleHPFillY", "ui04", "ResDATA/ATLAS/");
        m_HPBarFill.transform.localPosition = vHPBarFillOffset;
        m_HPBarFill.fillDirection = UISprite.FillDirection.Horizontal;
        m_HPBarFill.invert = false;
        m_HPBarFill.fillAmount = 1;

        m_BuffObj = new GameObject("m_BuffObj");
        m_BuffObj.transform.parent = transform;
        m_BuffObj.transform.localPosition = Vector3.zero;
        m_BuffObj.transform.localEulerAngles = Vector3.zero;
        m_BuffObj.transform.localScale = Vector3.one;

        // 보는 직업...
        m_Hero_Job_Obj = new GameObject("Hero_Job");
        m_Hero_Job_Obj.transform.parent = transform;
        m_Hero_Job_Obj.transform.localPosition = new Vector3(-60, -123, -10);
        m_Hero_Job_Icon = m_Hero_Job_Obj.AddComponent<UISprite>();
        m_Hero_Job_Icon.pivot = UIWidget.Pivot.Center;
        // The icon is registered with the battle window's collection here; DeathEffect takes it
        // out again when the unit dies.
        MainScreen.self.m_BattleWnd.m_JobIconCollect.Add(m_Hero_Job_Obj);

        // Visibility follows the saved JOB_VALUE setting. With nothing saved, the default of 1
        // shows the icon; any value of 0 or less hides it.
        if (PlayerPrefs.GetFloat(OnOffBtn.SET_WHAT.JOB_VALUE.ToString(), 1f) > 0f)
        {
            m_Hero_Job_Obj.SetActive(true);
        }
        else
        {
            m_Hero_Job_Obj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows nHP / nHPMax in the fill and switches to the red sprite at 25% or below; the sprite
    /// and fill change only when the ratio differs. Example: 30 of 100 gives 0.3 and stays yellow,
    /// while 20 of 100 gives 0.2 and turns red. With no hero the ratio is 0, so the bar is empty
    /// and red.
    /// </summary>
    public void SetHP()
    {
        float fHPPercent = 0.0f;

        if (m_aHero != null)
        {
            fHPPercent = (float)m_aHero.nHP / (float)m_aHero.nHPMax;
        }

        if (m_HPBarFill.fillAmount != fHPPercent)
        {
            if (fHPPercent > 0.25f)
            {
                if (m_HPBarFill.spriteName != "BattleHPFillY")
                {
                    m_HPBarFill.SetIconEx("BattleHPFillY", "ui04", "ResDATA/ATLAS/");
                }
            }
            else
            {
                if (m_HPBarFill.spriteName != "BattleHPFillR")
                {
                    m_HPBarFill.SetIconEx("BattleHPFillR", "ui04", "ResDATA/ATLAS/");
                }
            }

            m_HPBarFill.fillAmount = fHPPercent;
        }
    }

    /// <summary>
    /// Binds the unit to its team and hero and builds its visuals. Call it before the other
    /// methods, because it runs Init and sets m_aHero, which the setters and DeathEffect read.
    /// </summary>
    public void SetData(BattleTeam t_BattleTeam, CHero t_Hero)
    {
        m_BattleTeam = t_BattleTeam;

        Init();

        m_aHero = t_Hero;
        // Units of the TeamIndex(true) team get a negative x scale, which mirrors the picture and
        // shadow. The other team keeps the 0.8 scale from Init.
        if (m_aHero.m_cTeam == BattleCalc.TeamIndex(true))
        {
            m_ModifyObj.transform.localScale = new Vector3(-0.8f, 0.8f, 1f);
        }
        else
        {
            m_ModifyObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        // The picture is hidden and switched to the wait animation before its first frame,
        // uSDPicID + "w-00", is requested. SetDataBack runs when the loader calls back.
        m_PicAni.targetSprite.gameObject.SetActive(false);
        SetWait();

        m_PicAni.targetSprite.LoadAndSetIconEx(m_aHero.GroupData.uSDPicID + "w-00", m_aHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + m_aHero.GroupData.pPicPath + "/",
            new WWWResLoader.LoadResBack(SetDataBack));

        if (m_Hero_Job_Obj != null)
        {
            // cAttrib values 1, 2 and 3 pick the R, G and B job icons; any other value leaves the
            // icon sprite unset.
            switch (m_aHero.XmlData.cAttrib)
            {
                case 1:
                    m_Hero_Job_Icon.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/");
                    break;
                case 2:
                    m_Hero_Job_Icon.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/");
                    break;
                case 3:
                    m_Hero_Job_Icon.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/");
                    break;
                default:
                    break;
            }
        }

        // The hero's nOffsetY moves the shadow and the HP bar vertically by the same amount. Foot
        // buff effects use this height too.
        m_Shadow.transform.localPosition = new Vector3(0, m_aHero.GroupData.nOffsetY, 0);
        m_HPBarObj.transform.localPosition = vHPBarOffset + new Vector3(0, m_aHero.GroupData.nOffsetY, 0);

        SetHP();

        // Only when the debug object exists and its BattleUnitAttrib flag is on does this load a
        // debug panel as a child showing the hero's values; BuffEffect refreshes that panel.
        if (GData.g_Debug && GData.g_Debug.BattleUnitAttrib)
        {
            DebugBattleAttrib obj = GData.dataLoadManager.LoadObject(
               "DebugBattleAttrib", "ResGUI/DebugWnd/").GetComponent<DebugBattleAttrib>();
            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(-70, 100, -10);
            obj.UpdateData(m_aHero);
        }
    }

    /// <summary>
    /// Entry point for buff visuals. Showing goes through AddBuffEffect's async load and hiding
    /// goes through the RemoveBuffEffect coroutine. Both honour fDelay, so the call returns before
    /// anything changes on screen.
    /// </summary>
    public void BuffEffect(uint uBuffID, bool bShow, bool bPassive, float fDelay)
    {
        if (bShow)
        {
            AddBuffEffect(uBuffID, bPassive, fDelay);
        }
        else
        {
            StartCoroutine(RemoveBuffEffect(uBuffID, bPassive, fDelay));
        }

        if (GData.g_Debug && GData.g_Debug.BattleUnitAttrib)
        {
            DebugBattleAttrib obj;
            obj = GetComponentInChildren<DebugBattleAttrib>();
            if (obj)
            {
                obj.UpdateData(m_aHero);
            }
        }
    }

    /// <summary>
    /// Waits fDelay seconds when it is positive, then destroys the effect for uBuffID in the
    /// passive or active dictionary and drops its entry. An ID with no entry, such as one whose
    /// load has not finished, is ignored.
    /// </summary>
    public IEnumerator RemoveBuffEffect(uint uBuffID, bool bPassive, float fDelay)
    {
        if (fDelay > 0)
            yield return new WaitForSeconds(fDelay);

        // The unit may have been destroyed during the wait, and this check ends the coroutine in
        // that case.
        if (self == null)
            yield break;

        if (bPassive)
        {
            if (m_PassBuffObjs.ContainsKey(uBuffID))
            {
                GameObject obj = m_PassBuffObjs[uBuffID];
                // The key is removed even if its object was already destroyed elsewhere, so a
                // later add can create the effect again.
                if (obj != null)
                {
                    Destroy(obj);
                }
                m_PassBuffObjs.Remove(uBuffID);
            }
        }
        else
        {
            if (m_BuffObjs.ContainsKey(uBuffID))
            {
                GameObject obj = m_BuffObjs[uBuffID];
                if (obj != null)
                {
                    Destroy(obj);
                }
                m_BuffObjs.Remove(uBuffID);
            }
        }
    }

    /// <summary>
    /// Starts loading the effect named by the buff data unless the ID already has an entry in the
    /// matching dictionary. Buffs missing from the data table, or with an empty pEffect, show
    /// nothing. Two quick calls for the same ID can both start loads, because the entry is added
    /// only after loading; AddBuffEffectRun discards the second one.
    /// </summary>
    public void AddBuffEffect(uint uBuffID, bool bPassive, float fDelay)
    {
        bool bUp = false;

        if (bPassive)
        {
            if (!m_PassBuffObjs.ContainsKey(uBuffID))
            {
                bUp = true;
            }
        }
        else
        {
            if (!m_BuffObjs.ContainsKey(uBuffID))
            {
                bUp = true;
            }
        }

        if (!bUp)
            return;

        _BUFFDATA_ pBuffData = _GAMEDATA_<uint, _BUFFDATA_>.GetData(uBuffID);
        if (pBuffData != null && pBuffData.pEffect != String.Empty)
        {
            // BuffActObj carries the ID, the foot flag (cFoot > 0), the passive flag and the delay
            // through the loader; AddBuffEffectBack receives it as its object argument.
            BuffActObj aBuffActObj = new BuffActObj(uBuffID, pBuffData.pEffect, pBuffData.cFoot > 0, bPassive, fDelay);
            DataLoadManager.AsyncLoadBackSp oBuffBack = new DataLoadManager.AsyncLoadBackSp(AddBuffEffectBack);
            GData.dataLoadManager.AsyncLoadObjectSp(aBuffActObj, aBuffActObj.pEffect, SKILL_PIC, oBuffBack, false);
        }
    }

    /// <summary>
    /// Loader callback. A null resource means nothing loaded, so the buff is not shown. Otherwise
    /// it hands off to a coroutine so that fDelay can be waited out.
    /// </summary>
    public void AddBuffEffectBack(GameObject res, object obj)
    {
        if (res == null)
            return;

        StartCoroutine(AddBuffEffectRun((BuffActObj)obj, res));
    }

    /// <summary>
    /// Places a loaded effect under the unit as aBuff &gt; aBuff-scale &gt; res and records aBuff
    /// in the matching dictionary. It destroys the loaded object instead if the unit is gone before
    /// or after the delay, or if the same ID was registered in the meantime.
    /// </summary>
    public IEnumerator AddBuffEffectRun(BuffActObj aBuffActObj, GameObject res)
    {
        GameObject add_obj = null;
        GameObject scale_obj = null;

        if (self == null)
        {
            Destroy(res);
            yield break;
        }

        if (aBuffActObj.fDelay > 0)
            yield return new WaitForSeconds(aBuffActObj.fDelay);

        if (self == null)
        {
            Destroy(res);
            yield break;
        }

        // This is checked again after the wait because another load for the same ID may have
        // finished first.
        Dictionary<uint, GameObject> buffObjs = aBuffActObj.bPassive ? m_PassBuffObjs : m_BuffObjs;
        if (buffObjs.ContainsKey(aBuffActObj.uBuffID))
        {
            Destroy(res);
            yield break;
        }

        add_obj = new GameObject("aBuff");

        if (aBuffActObj.bPassive)
        {
            m_PassBuffObjs.Add(aBuffActObj.uBuffID, add_obj);
        }
        else
        {
            m_BuffObjs.Add(aBuffActObj.uBuffID, add_obj);
        }


        scale_obj = new GameObject("aBuff-scale");
        scale_obj.transform.parent = add_obj.transform;
        scale_obj.transform.localPosition = Vector3.zero;
        scale_obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        scale_obj.transform.localScale = Vector3.one;

        // Assigning transform.parent keeps the world transform. The prefab's own local position,
        // rotation and scale are therefore captured here and restored after reparenting.
        Vector3 skvtP = res.transform.localPosition;
        Vector3 skvtR = res.transform.localRotation.eulerAngles;
        Vector3 skvtS = res.transform.localScale;

        ParticleScaler.AddParticleScaler(res);

        res.transform.parent = scale_obj.transform;
        res.transform.localPosition = skvtP;
        res.transform.localRotation = Quaternion.Euler(skvtR);
        res.transform.localScale = skvtS;

        NGUITools.SetActive(res, true);

        add_obj.transform.parent = transform;

        // Foot effects (bFoot) sit at the hero's nOffsetY, the same height as the shadow; all
        // other effects sit at the unit's origin.
        if (m_aHero != null && m_aHero.GroupData != null && aBuffActObj.bFoot)
        {
            add_obj.transform.localPosition = new Vector3(0, m_aHero.GroupData.nOffsetY, 0);
        }
        else
        {
            add_obj.transform.localPosition = Vector3.zero;
        }

        add_obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        add_obj.transform.localScale = Vector3.one;

        yield break;
    }

    /// <summary>
    /// Runs when the picture load started in SetData finishes. SetWait immediately replaces
    /// SetAtk's settings, so the unit ends in the looping wait animation with playback restarted.
    /// </summary>
    public void SetDataBack(object obj)
    {
        SetAtk();
        SetWait();
    }

    /// <summary>
    /// The five animation setters share one pattern: return if self is null, set looping and 8
    /// frames per second, choose the prefix uSDPicID plus a letter code, restart with Reset, and
    /// clear mEndCallBack. Wait and run loop; attack, hurt and cast play once.
    /// </summary>
    public void SetWait()
    {
        if (self == null)
            return;

        m_PicAni.loop = true;
        m_PicAni.framesPerSecond = 8;

        if (m_aHero != null)
        {
            m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "w-";
        }

        m_PicAni.Reset();
        m_PicAni.mEndCallBack = null;
    }
    /// <summary>
    /// One-shot variant using the "a-" prefix. When m_aHero is null, the previous prefix is kept.
    /// </summary>
    public void SetAtk()
    {
        if (self == null)
            return;

        m_PicAni.loop = false;
        m_PicAni.framesPerSecond = 8;

        if (m_aHero != null)
        {
            m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "a-";
        }

        m_PicAni.Reset();
        m_PicAni.mEndCallBack = null;
    }

    public void SetRun()
    {
        if (self == null)
            return;

        m_PicAni.loop = true;
        m_PicAni.framesPerSecond = 8;

        if (m_aHero != null)
        {
            m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "r-";
        }

        m_PicAni.Reset();
        m_PicAni.mEndCallBack = null;
    }

    public void SetHurt()
    {
        if (self == null)
            return;

        m_PicAni.loop = false;
        m_PicAni.framesPerSecond = 8;

        if (m_aHero != null)
        {
            m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "h-";
        }

        m_PicAni.Reset();
        m_PicAni.mEndCallBack = null;
    }
    public void SetCast()
    {
        if (self == null)
            return;

        m_PicAni.loop = false;
        m_PicAni.framesPerSecond = 8;

        if (m_aHero != null)
        {
            m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "c-";
        }

        m_PicAni.Reset();
        m_PicAni.mEndCallBack = null;
    }

    /// <summary>
    /// After an optional delay, plays one death animation chosen by Utility.GetRandomInt(0, 4),
    /// then removes the job icon from the battle window and the unit from its team by TeamPos. Each
    /// loop steps on WaitForFixedUpdate with fPos = elapsed / duration going from 0 to 1, and stops
    /// early if the unit is destroyed.
    /// </summary>
    public IEnumerator DeathEffect(float fDelay)
    {
        if (fDelay > 0)
            yield return new WaitForSeconds(fDelay);

        // The hurt animation and the fall sound start before any of the effects.
        SetHurt();

        GData.soundManager.PlaySound("battle_fallout01", "ResDATA/SOUND", false);

        // m_aHero is read below without a null check, so this coroutine requires SetData to have
        // run.
        if (m_PicAni == null || m_PicAni.targetSprite == null)
            yield break;

        Vector3 startAngle = m_PicAni.targetSprite.transform.localRotation.eulerAngles;
        Vector3 startLocalPos = transform.localPosition;
        Vector3 startLocalScale = m_ModifyObj.transform.localScale;
        Vector3 movePos = Vector3.zero;

        float fStartTime = Time.time;
        float fPlayTime = 0;

        System.Int32 nEffectNum = Utility.GetRandomInt(0, 4);

        switch (nEffectNum)
        {
            case 0:
                {
                    fStartTime = Time.time;
                    fPlayTime = 0.5f;
                    // Case 0 throws the figure. Over 0.5 s it spins 900 degrees, in opposite
                    // directions for the two teams, moves by a random offset, and grows
                    // m_ModifyObj's z scale by 0.6.
                    movePos = new Vector3(Utility.GetRandomFloat(-360, 360), Utility.GetRandomFloat(-200, 500), -10);

                    // move range
                    if (transform.position.x + movePos.x > 360)
                    {
                        // The x offset is clamped so that world x ends within -360..360. Example:
                        // at x 300 a roll of 200 would reach 500, so movePos.x becomes 60 and the
                        // unit stops at 360.
                        movePos.x = 360 - transform.position.x;
                    }
                    else if (transform.position.x + movePos.x < -360)
                    {
                        movePos.x = -360 - transform.position.x;
                    }
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        if (m_aHero.m_cTeam == BattleCalc.TeamIndex(true))
                        {
                            m_PicAni.targetSprite.transform.localRotation = Quaternion.Euler(startAngle + new Vector3(0f, 0f, -900) * fPos);
                            transform.localPosition = startLocalPos + movePos * fPos;
                            m_ModifyObj.transform.localScale = startLocalScale + new Vector3(0f, 0f, 0.6f) * fPos;
                        }
                        else
                        {
                            m_PicAni.targetSprite.transform.localRotation = Quaternion.Euler(startAngle + new Vector3(0f, 0f, 900) * fPos);
                            transform.localPosition = startLocalPos + movePos * fPos;
                            m_ModifyObj.transform.localScale = startLocalScale + new Vector3(0f, 0f, 0.6f) * fPos;
                        }
                        yield return new WaitForFixedUpdate();
                    }

                    if (self == null)
                        yield break;

                    // After the throw, a BrokenGlass sprite is loaded as a child at BROKEN_GLASS_Z
                    // depth. Over 0.3 s it and the picture fade to transparent while m_ModifyObj
                    // drops 100 units.
                    GameObject obj = GData.dataLoadManager.LoadObject("BrokenGlass", "ResGUI/BattleWnd/");

                    obj.transform.parent = transform;
                    obj.transform.localPosition = new Vector3(0, 0, BROKEN_GLASS_Z);
                    NGUITools.SetActive(obj, true);
                    UISprite uisp = obj.GetComponent<UISprite>();

                    // recovery
                    startLocalPos = m_ModifyObj.transform.localPosition;
                    fStartTime = Time.time;
                    fPlayTime = 0.3f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        uisp.alpha = 1f - fPos;
                        m_PicAni.targetSprite.alpha = 1f - fPos;
                        m_ModifyObj.transform.localPosition = startLocalPos + new Vector3(0, -100, 0) * fPos;
                        yield return new WaitForFixedUpdate();
                    }

                    // This is the only case that skips the final removal when the unit is
                    // destroyed partway through its effect.
                    if (self == null)
                        yield break;
                }
                break;
            case 1:
                {
                    // Case 1 pushes the figure back 50 units over 0.3 s, then 900 units over 0.2
                    // s, both measured from the starting position. The x direction is negative for
                    // the TeamIndex(true) team, and namePrefix is reassigned each step to keep the
                    // hurt frames.
                    movePos = m_aHero.m_cTeam == BattleCalc.TeamIndex(true) ? new Vector3(-50, 0, 0) : new Vector3(50, 0, 0);
                    fStartTime = Time.time;
                    fPlayTime = 0.3f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "h-";
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        transform.localPosition = startLocalPos + movePos * fPos;
                        yield return new WaitForFixedUpdate();
                    }
                    movePos = m_aHero.m_cTeam == BattleCalc.TeamIndex(true) ? new Vector3(-900, 0, 0) : new Vector3(900, 0, 0);
                    fStartTime = Time.time;
                    fPlayTime = 0.2f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "h-";
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        transform.localPosition = startLocalPos + movePos * fPos;
                        yield return new WaitForFixedUpdate();
                    }
                }
                break;
            case 2:
                {
                    // Case 2 shakes the unit sideways by up to 50 units around its start,
                    // following a sine of fPos, while the picture fades out over 0.5 s. It ends
                    // near the start because the sine of 31.415928 is close to zero.
                    movePos = m_aHero.m_cTeam == BattleCalc.TeamIndex(true) ? new Vector3(-50, 0, 0) : new Vector3(50, 0, 0);
                    fStartTime = Time.time;
                    fPlayTime = 0.5f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        transform.localPosition = startLocalPos + movePos * Mathf.Sin(31.415928f * fPos);
                        m_PicAni.targetSprite.alpha = 1 - fPos;
                        yield return new WaitForFixedUpdate();
                    }
                }
                break;
            case 3:
                {
                    // Cases 3 and 4 stop frame playback and, over 0.5 s, flatten m_ModifyObj to
                    // 10% of its height (case 3) or its width (case 4). The sign of the x scale,
                    // which holds the mirroring, is kept.
                    m_PicAni.enabled = false;
                    fStartTime = Time.time;
                    fPlayTime = 0.5f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "h-";
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        m_ModifyObj.transform.localScale = Vector3.Lerp(startLocalScale, new Vector3(startLocalScale.x, startLocalScale.y * 0.1f, 1f), fPos);
                        yield return new WaitForFixedUpdate();
                    }
                }
                break;
            case 4:
                {
                    m_PicAni.enabled = false;
                    fStartTime = Time.time;
                    fPlayTime = 0.5f;
                    while (fStartTime + fPlayTime >= Time.time && self != null)
                    {
                        m_PicAni.namePrefix = m_aHero.GroupData.uSDPicID + "h-";
                        float fPos = (Time.time - fStartTime) / fPlayTime;
                        m_ModifyObj.transform.localScale = Vector3.Lerp(startLocalScale, new Vector3(startLocalScale.x * 0.1f, startLocalScale.y, 1f), fPos);
                        yield return new WaitForFixedUpdate();
                    }
                }
                break;
        }

        // Every case except an early exit from case 0 reaches this point, so the team drops this
        // hero's TeamPos slot once the animation ends.
        MainScreen.self.m_BattleWnd.m_JobIconCollect.Remove(m_Hero_Job_Obj);

        m_BattleTeam.RemoveUnit(m_aHero.TeamPos);
    }

    /// <summary>
    /// Request state passed through DataLoadManager's async load, so that AddBuffEffectRun knows
    /// which dictionary, position and delay to use.
    /// </summary>
    public class BuffActObj
    {
        public BuffActObj(uint t_uBuffID, string t_pEffect, bool t_bFoot, bool t_bPassive, float t_fDelay)
        {
            uBuffID = t_uBuffID; pEffect = t_pEffect; bFoot = t_bFoot; bPassive = t_bPassive; fDelay = t_fDelay;
        }
        public uint uBuffID;
        public string pEffect = String.Empty;
        public bool bFoot;
        public bool bPassive;
        public float fDelay;
    }
}
