/*
 * Plays a skill cut-in during battle: a hero picture, the skill name on a background and two
 * particle effects. Init attaches the effects once. SetData then loads the picture and name and
 * restores full opacity, and HeroTween, SkillTween and AlphaTween drive the slide-in and the
 * fade-out. The picture loads in two stages: a face image is tried first, and if it was not
 * applied SetHeroPic requests the MERC_PIC picture, which SetHeroPic_NoFace places.
 */
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Battle;
using TELRELIN.GameData;

public class SkillCutIn : MonoBehaviour {
    public const string PARTICLE_EFFECT_A = "1000a";
    public const string PARTICLE_EFFECT_B = "1000b";
    public TweenPosition m_HeroTweenPos;
    public TweenAlpha m_HeroTweenAlpha;
    public TweenAlpha m_SkillBgTweenAlpha;
    public TweenAlpha m_SkillNameTweenAlpha;
    public UISprite m_HeroPic;
    public TweenPosition m_SkillTweenPos;
    public GameObject m_Effect;
    public UILabel m_SkillName;
    public GameObject m_SkillBG;

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Init()
    {
        // Each effect prefab is placed under m_Effect with its local transform reset. An effect
        // that fails to load is skipped.
        GameObject tmpObj = GData.dataLoadManager.LoadObjectEx(PARTICLE_EFFECT_A,"ResDATA/SKILL/PIC/",false);
        if (tmpObj != null)
        {
            tmpObj.transform.parent = m_Effect.transform;
            tmpObj.transform.localPosition = Vector3.zero;
            tmpObj.transform.eulerAngles = Vector3.zero;
            tmpObj.transform.localScale = Vector3.one;
        }
        tmpObj = GData.dataLoadManager.LoadObjectEx(PARTICLE_EFFECT_B, "ResDATA/SKILL/PIC/", false);
        if (tmpObj != null)
        {
            tmpObj.transform.parent = m_Effect.transform;
            tmpObj.transform.localPosition = Vector3.zero;
            tmpObj.transform.eulerAngles = Vector3.zero;
            tmpObj.transform.localScale = Vector3.one;
        }

        // The scaler is added after both effects are parented, so it covers whatever was loaded.
        ParticleScaler.AddParticleScaler(m_Effect);
        NGUITools.SetActive(m_Effect,true);
    }

    public void SetData(CHero aHero)
    {
        // With no hero or no group data nothing changes, and the previous cut-in contents stay.
        if (aHero == null)
        {
            return;
        }
        if (aHero.GroupData == null)
        {
            return;
        }

        // A zero x scale is the marker SetHeroPic checks. If it is still zero when the load
        // callback runs, the face image is treated as not applied and the fallback picture is
        // requested.
        m_HeroPic.transform.localScale = new Vector3(0,0,1);
        m_HeroPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + aHero.GroupData.id + "/", new WWWResLoader.LoadResBack(SetHeroPic),aHero, false, false);

        string skillname = string.Empty;
        // Front heroes show the name of AFSkill and others that of ARSkill. A missing skill or
        // missing skill data leaves the name empty.
        if(aHero.bFront)
        {
            if (aHero.AFSkill != null && aHero.AFSkill.SkillData != null)
            {
                skillname = aHero.AFSkill.SkillData.pName;
            }
        }
        else
        {
            if (aHero.ARSkill != null && aHero.ARSkill.SkillData != null)
            {
                skillname = aHero.ARSkill.SkillData.pName;
            }
        }

        m_SkillName.text = skillname;

        // The background is mirrored horizontally for heroes of the team returned by
        // TeamIndex(true).
        if (aHero.m_cTeam == BattleCalc.TeamIndex(true))
        {
            m_SkillBG.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            m_SkillBG.transform.localScale = new Vector3(1, 1, 1);
        }

        // Stops any running fade and restores full opacity, so a cut-in that last ended with
        // AlphaTween does not start invisible.
        m_HeroTweenAlpha.enabled = false;
        m_HeroTweenAlpha.alpha = 1;
        m_SkillBgTweenAlpha.enabled = false;
        m_SkillBgTweenAlpha.alpha = 1;
        m_SkillNameTweenAlpha.enabled = false ;
        m_SkillNameTweenAlpha.alpha = 1;
    }

    void SetHeroPic(object obj)
    {
        CHero _Hero = obj as CHero;
        if (_Hero != null) 
        {
            if (m_HeroPic.transform.localScale.x != 0.0f)
            {
                m_HeroPic.pivot = UIWidget.Pivot.TopLeft;
            
                if (_Hero.m_cTeam == BattleCalc.TeamIndex(true))
                {
                    if (m_HeroPic.transform.localScale.x < 800)
                    {
                        // Mirroring negates the x of the unit size vector, so a unit size of (1,
                        // 1, 1) becomes (-1, 1, 1) on the parent.
                        Vector3 scale = BattleWnd.GetUnitSizeVector3(_Hero.m_UnitSize);
                        scale.x = scale.x * -1;
                        m_HeroPic.transform.parent.localScale = scale;
                    }
                }

                // The face is placed 300 units down and shifted by the group's center: with
                // nCenterX 40 and nCenterY 120 it sits at (40, -180, 0).
                m_HeroPic.transform.localPosition = new Vector3(0, -300, 0) + new Vector3(_Hero.GroupData.nCenterX, _Hero.GroupData.nCenterY, 0);
            }
            else
            {
                // The scale is still zero here, so the fallback picture is loaded and
                // SetHeroPic_NoFace places it when it arrives.
                m_HeroPic.LoadAndSetIconEx(_Hero.GroupData.uSDPicID + "a-00", _Hero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + _Hero.GroupData.pPicPath + "/", new WWWResLoader.LoadResBack(SetHeroPic_NoFace), _Hero, false, true);
            }
        }
    }

    void SetHeroPic_NoFace(object obj)
    {
        CHero _Hero = obj as CHero;
        if (_Hero != null)
        {
            m_HeroPic.pivot = UIWidget.Pivot.Center;
            if (_Hero.m_cTeam == BattleCalc.TeamIndex(true))
            {
                Vector3 scale = BattleWnd.GetUnitSizeVector3(_Hero.m_UnitSize);
                scale.x = scale.x * -1;
                m_HeroPic.transform.parent.localScale = scale;
            }
            // The fallback picture is centered and lowered by nOffsetY, so nOffsetY 30 puts it at
            // y -30.
            m_HeroPic.transform.localPosition = new Vector3(0, -_Hero.GroupData.nOffsetY, 0);
        }
    }

    public void HeroTween(Vector3 vFrom, Vector3 vTo)
    {
        // Moving the object to vFrom first keeps it from showing at its old position before the
        // tween's first update.
        m_HeroTweenPos.transform.localPosition = vFrom;
        // With ignoreTimeScale off, game time scaling such as a pause or speed-up also scales this
        // 0.5 s slide.
        m_HeroTweenPos.ignoreTimeScale = false;
        m_HeroTweenPos.delay = 0.0f;
        m_HeroTweenPos.duration = 0.5f;
        m_HeroTweenPos.from = vFrom;
        m_HeroTweenPos.to = vTo;
        m_HeroTweenPos.method = UITweener.Method.EaseInOut;
        m_HeroTweenPos.style = UITweener.Style.Once;
        m_HeroTweenPos.enabled = true;
        // Reset rewinds the tween, so a repeated cut-in plays again from vFrom.
        m_HeroTweenPos.Reset();
        m_HeroTweenPos.Play(true);

    }

    public void SkillTween(Vector3 vFrom, Vector3 vTo)
    {
        // Same setup as HeroTween, applied to m_SkillTweenPos with its own endpoints.
        m_SkillTweenPos.transform.localPosition = vFrom;
        m_SkillTweenPos.ignoreTimeScale = false;
        m_SkillTweenPos.delay = 0.0f;
        m_SkillTweenPos.duration = 0.5f;
        m_SkillTweenPos.from = vFrom;
        m_SkillTweenPos.to = vTo;
        m_SkillTweenPos.method = UITweener.Method.EaseInOut;
        m_SkillTweenPos.style = UITweener.Style.Once;
        m_SkillTweenPos.enabled = true;
        m_SkillTweenPos.Reset();
        m_SkillTweenPos.Play(true);
    }

    public void AlphaTween()
    {
        // Fades the hero picture, the skill background and the skill name together from opaque to
        // transparent over 0.5 s at constant speed. SetData restores their opacity before the next
        // cut-in.
        m_HeroTweenAlpha.ignoreTimeScale = false;
        m_HeroTweenAlpha.delay = 0.0f;
        m_HeroTweenAlpha.duration = 0.5f;
        m_HeroTweenAlpha.from = 1.0f;
        m_HeroTweenAlpha.to = 0.0f;
        m_HeroTweenAlpha.method = UITweener.Method.Linear;
        m_HeroTweenAlpha.style = UITweener.Style.Once;
        m_HeroTweenAlpha.enabled = true;
        m_HeroTweenAlpha.Reset();
        m_HeroTweenAlpha.Play(true);

        m_SkillBgTweenAlpha.ignoreTimeScale = false;
        m_SkillBgTweenAlpha.delay = 0.0f;
        m_SkillBgTweenAlpha.duration = 0.5f;
        m_SkillBgTweenAlpha.from = 1.0f;
        m_SkillBgTweenAlpha.to = 0.0f;
        m_SkillBgTweenAlpha.method = UITweener.Method.Linear;
        m_SkillBgTweenAlpha.style = UITweener.Style.Once;
        m_SkillBgTweenAlpha.enabled = true;
        m_SkillBgTweenAlpha.Reset();
        m_SkillBgTweenAlpha.Play(true);

        m_SkillNameTweenAlpha.ignoreTimeScale = false;
        m_SkillNameTweenAlpha.delay = 0.0f;
        m_SkillNameTweenAlpha.duration = 0.5f;
        m_SkillNameTweenAlpha.from = 1.0f;
        m_SkillNameTweenAlpha.to = 0.0f;
        m_SkillNameTweenAlpha.method = UITweener.Method.Linear;
        m_SkillNameTweenAlpha.style = UITweener.Style.Once;
        m_SkillNameTweenAlpha.enabled = true;
        m_SkillNameTweenAlpha.Reset();
        m_SkillNameTweenAlpha.Play(true);
    }

}
