/*
 * Shows one hero's detail window: name, stats, experience bar, portrait with rank-based particle
 * effects, skill and group-skill texts stacked top to bottom, and a grid of voice-line buttons.
 * The static Create overloads get the window held in m_Self from the base class and store the hero
 * record through UpdateHero, which runs UpdateData for labels and icons. Create then calls
 * SetVoiceData for the voice buttons and skill layout; both methods read m_HeroDBData, so the
 * record must be stored first. Start hides the main screen one frame later, and DestroyWnd shows
 * it again and, when m_bDestroyOnClick is set, destroys the window a frame after that. Portrait
 * particle objects live in static fields shared by every instance, so SetFaceEffect creates them
 * at most once until they are destroyed.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Uses the static Create and m_Self of GeneralWnd&lt;HeroDetailWnd&gt;; the public UI fields are
/// not assigned anywhere in this class and must already be set on the loaded object before Start
/// and UpdateData touch them.
/// </summary>
public class HeroDetailWnd : GeneralWnd<HeroDetailWnd>
{
    //*英雄資訊
    public UILabel          m_HeroName;
    public UILabel          m_Level;
    public UILabel          m_HP;
    public UILabel          m_ATK;
    public UILabel          m_DEF;
    public UILabel          m_ExpNum;
    public UILabel          m_Cost;
    public UILabel          m_CV;
    public UILabel          m_Group;
    public UISprite         m_ExpBar;
    public UISprite         m_HeroRank;
    public UISprite         m_HeroJob;
    public UISprite         m_HeroLargeFace;
    public UISprite         m_HeroRankStar;

    //*英雄技能

    public UILabel[]        m_SkillName;        // 0:主動  1:反擊  2:被動1  3:被動2
    public UILabel[]        m_SkillDescription; // 0:主動  1:反擊  2:被動1  3:被動2
    public UILabel          m_MasterSkill;

    /// <summary>
    /// Hidden when the hero's group has no combined skills; otherwise moved below the last skill
    /// description and used as parent for any cloned label pairs.
    /// </summary>
    public GameObject       m_HGSkillBlock;
    public UILabel          m_HGSkillName;           // 合技名稱 ( 合技名稱 - 第三角色名稱 )
    public UILabel          m_HGSkillDescription;    // 合技描述

    public GameObject       m_HeroDescriptionBlock;
    public UILabel          m_HeroDescription;

    //*語音
    public GameObject[]     m_ScrollPanel;
    /// <summary>
    /// Parent of every HeroVoiceObj; Reposition lays the buttons out after SetVoiceData rebuilds
    /// them.
    /// </summary>
    public UIGrid           m_VoiceGrid;
    

    /// <summary>
    /// Voice buttons keyed by their index in pVoiceNameArray (0 to 16); SetVoiceData destroys and
    /// clears every entry before adding, so Add never meets an existing key.
    /// </summary>
    public Dictionary<uint, HeroVoiceObj> m_HeroVoiceObjList = new Dictionary<uint,HeroVoiceObj>();

    /// <summary>
    /// UpdateData shows the dialog and lock buttons only for heroes owned by the logged-in account.
    /// </summary>
    public UIButton m_DialogBtn;

    public UIButton m_LockBtn;
    public UIButton m_OptionBtn;
    public UISprite m_LockIcon;
    public UISprite m_OptionIcon;
	/// <summary>
	/// Its m_bOpen state gates ChangePage, and its m_bChange flag is kept equal to m_bChangePage.
	/// </summary>
	public HeroDetailScrollWnd m_ScrollWnd;

    /// <summary>
    /// Targets of PlayAnim01's slide-in tweens; each tween ends at the object's local position at
    /// the moment of the call.
    /// </summary>
    public GameObject m_AnimObj_HeroPic;
    public GameObject m_AnimObj_HeroStatus;
    /// <summary>
    /// Record on display. Only UpdateHero sets it and the other methods read it, so passing null to
    /// UpdateHero keeps the previous hero.
    /// </summary>
    private DB_HERO_DATA    m_HeroDBData= null;
    /// <summary>
    /// When false, closing the window only makes the main screen active again and leaves this
    /// object alive.
    /// </summary>
    public bool m_bDestroyOnClick;

    /// <summary>
    /// Loaded on the first PlayAnim01 call if still unset, then kept as a child of this window.
    /// </summary>
    public ParticleEmitter m_BgParticle;

    /// <summary>
    /// Portrait effects shared by all instances through static fields. Unity's overloaded null
    /// check reports destroyed objects as null, so once they are destroyed, either with their
    /// parent or by SetFaceEffect with bReset, the next call loads them again.
    /// </summary>
    private static GameObject g_particle01 = null;
    private static GameObject g_particle02 = null;
    private static GameObject g_particle03 = null;
    private static GameObject g_particle04 = null;
    private static GameObject g_particle05 = null;
    private static GameObject g_particle06 = null;

    /// <summary>
    /// Create sets this before UpdateHero; when true, UpdateData hides the level, stat, experience,
    /// cost and rank widgets.
    /// </summary>
    public bool m_bShowFake;
    /// <summary>
    /// True while m_ScrollPanel[1] is shown; UpdateData sets it back to false.
    /// </summary>
    public bool m_bChangePage;


    //*Start
    void Start()
    {
        // A click anywhere on the window's own object closes it through DestroyWnd.
        UIEventListener.Get(gameObject).onClick += DestroyWnd;
        UIEventListener.Get(m_DialogBtn.gameObject).onClick += OpenDialogBox;

        UIEventListener.Get(m_LockBtn.gameObject).onClick += LockHero;
        UIEventListener.Get(m_OptionBtn.gameObject).onClick += ChangePage;

        // Passing false makes the coroutine wait one frame and then deactivate MainScreen.
        StartCoroutine(WaitActiveMainScreen(false));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the window only when NewHandWnd.m_Self is null.
            if (NewHandWnd.m_Self == null)
            {
                DestroyWnd(null);
            }
        }
    }

    /// <summary>
    /// Voice names in button order, filled only by SetVoiceData when voice buttons are built;
    /// PlayVoice reads it, and PlayVoice is reached only through those buttons.
    /// </summary>
    private string[] pVoiceNameArray;
    /// <summary>
    /// With true, the main screen becomes active at once and, one frame later, this window is
    /// destroyed if m_bDestroyOnClick is set. With false, the main screen is only hidden, after one
    /// frame. The yield splits each call into work before and after the next frame.
    /// </summary>
    IEnumerator WaitActiveMainScreen(bool bActive)
    {
        if (bActive)
        {
            MainScreen.self.gameObject.SetActive(bActive);
        }

        yield return null;

        if (!bActive)
        {
            MainScreen.self.gameObject.SetActive(bActive);
        }
        else
        {
            if (m_bDestroyOnClick)
            {
                // The destroy happens a frame after the main screen reappears, not in the same
                // call as the click.
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Shortcut that always destroys the window when it is closed.
    /// </summary>
    public static HeroDetailWnd Create(Transform parentTrans, Vector3 localPos, long lHeroUniqID)
    {
        return Create(parentTrans, localPos, lHeroUniqID, true);
    }
    
    /// <summary>
    /// Looks the hero up by unique id in the player's hero table; when the id is missing,
    /// TryGetValue leaves heroData null, and the overload below receives null.
    /// </summary>
    public static HeroDetailWnd Create(Transform parentTrans, Vector3 localPos, long lHeroUniqID, bool bDestroyOnClick)
    {
        DB_HERO_DATA heroData;
        GData.PlayerParams.m_HeroDatas.TryGetValue(lHeroUniqID, out heroData);

        return Create(parentTrans, localPos, heroData, bDestroyOnClick);
    }

    /// <summary>
    /// Creates the window through the base class or reuses it, fills it, places it under
    /// parentTrans at localPos and, when bVoice is set, plays the hero's greeting voice.
    /// </summary>
    public static HeroDetailWnd Create(Transform parentTrans, Vector3 localPos, DB_HERO_DATA  heroDBData, bool bDestroyOnClick, bool bVoice = true, bool bShowFake = false)
    {
        Create("HeroDetailWnd", "ResGUI/HeroWnd/", false);
        NGUITools.SetActive(m_Self.gameObject, true);
        // Must be set before UpdateHero, because UpdateData reads it to decide which stat widgets
        // to hide.
        m_Self.m_bShowFake = bShowFake;

        m_Self.UpdateHero(heroDBData);       
        // Runs after UpdateHero because it builds the buttons and skill texts from m_HeroDBData.
        m_Self.SetVoiceData();
        // The local position is assigned after the parent because setting transform.parent keeps
        // the world position, not the local one.
        m_Self.transform.parent = parentTrans;
        m_Self.transform.localPosition = localPos;
        m_Self.m_bDestroyOnClick = bDestroyOnClick;

        ProtoHero proto_hero = new ProtoHero(heroDBData);

        // Any voice already playing is stopped first so the greeting does not overlap it. The
        // greeting is looked up by the name Tg01 and the hero's picture id.
        if (bVoice && proto_hero != null && proto_hero.XmlData != null)
        {
            if (GData.soundManager.VoicePlayer.SoundSource != null)
            {
                GData.soundManager.VoicePlayer.SoundSource.Stop();
            }
            GData.soundManager.PlayVoice("Tg01", proto_hero.XmlData.uPicid.ToString(), true);
        }

        return m_Self;
    }

    /// <summary>
    /// Unknown ids reach the overload below as null and leave the window unchanged.
    /// </summary>
    public void UpdateHero(long lHeroUID)
    {
        DB_HERO_DATA heroDBData;
        GData.PlayerParams.m_HeroDatas.TryGetValue(lHeroUID, out heroDBData);
        UpdateHero( heroDBData);
    }

    /// <summary>
    /// Ignores null so the hero shown before stays on screen; otherwise stores the record and
    /// refreshes labels and icons. This does not rebuild voice buttons or skill texts; SetVoiceData
    /// does that.
    /// </summary>
    public void UpdateHero(DB_HERO_DATA heroDBData)
    {
        if (heroDBData == null)
        {
            return; 
        }

        m_HeroDBData    = heroDBData;

        UpdateData(null);
    }

    /// <summary>
    /// Rebuilds the voice buttons, fills the four skill slots and stacks them, adds group-skill
    /// entries, places the hero description under the lowest entry and restores the saved scroll
    /// state. If the hero's table or group data is missing, it returns before any of this and
    /// leaves the old content in place.
    /// </summary>
    void SetVoiceData()
    {
        ProtoHero proto_hero = new ProtoHero(m_HeroDBData);
        if (proto_hero.XmlData == null || proto_hero.GroupData == null)
        {
            return;
        }

        // Voice buttons are built only when the group value is neither 0 nor 4 and the hero-voice
        // system switch is on; otherwise the option button that leads to the alternate page is
        // hidden.
        if ((proto_hero.GroupData.cGroup != 4 && proto_hero.GroupData.cGroup != 0) && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.HERO_VOICE))
        {
            // Seventeen names whose positions are the voice indices 0 to 16; vDelegateArray below
            // must keep the same length and order so that button i calls PlayVoice(i).
            pVoiceNameArray = new[]{proto_hero.GroupData.pVList,   proto_hero.GroupData.pVLogin,   proto_hero.GroupData.pVBPre,       proto_hero.GroupData.pVAdv,
                                              proto_hero.GroupData.pVTalk1,   proto_hero.GroupData.pVTalk2,   proto_hero.GroupData.pVTalk3,      proto_hero.GroupData.pVSkill, 
                                              proto_hero.GroupData.pVDead,    proto_hero.GroupData.pVBOpen,   proto_hero.GroupData.pVStrike,      proto_hero.GroupData.pVBWin2,
                                              proto_hero.GroupData.pVBWin3,   proto_hero.GroupData.pVBWin1,   proto_hero.GroupData.pVBFail,       proto_hero.GroupData.pVIdle, proto_hero.GroupData.pVLvup};

            UIEventListener.VoidDelegate[] vDelegateArray = new UIEventListener.VoidDelegate[] { PlayVoice00, PlayVoice01, PlayVoice02, PlayVoice03, PlayVoice04, PlayVoice05, PlayVoice06, PlayVoice07, PlayVoice08, PlayVoice09, PlayVoice10, PlayVoice11, PlayVoice12, PlayVoice13, PlayVoice14, PlayVoice15, PlayVoice16 };

            // DestroyImmediate is used instead of Destroy so the old buttons are gone before
            // Reposition runs; a deferred Destroy would leave them under the grid until the end of
            // the frame.
            foreach (var voice_obj in m_HeroVoiceObjList.Values.ToList())
            {
                DestroyImmediate(voice_obj.gameObject);
            }
            m_HeroVoiceObjList.Clear();

            for (int i = 0; i < pVoiceNameArray.Length; ++i)
            {
                HeroVoiceObj voice_obj;

                // Each case sets the unlock data passed to HeroVoiceObj.Create. Indices 0 to 6
                // have no condition, 7 and 8 get a hero-level condition with 10, 9 and 10 with 20,
                // 11 and 12 with 30. Indices 13 and 14 get 40 in JP or JPT and 30 elsewhere; 15
                // and 16 are handled by region below.
                switch (i)
                {
                    case 0:  // 上陣語音
                    case 1:
                    case 2:  // 開戰語音
                    case 3:
                    case 4:  // 一般對話語1
                    case 5:  // 一般對話語2
                    case 6:  // 一般對話語3
                        voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 0, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.NULL, null);
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    case 7:  // 主技語音
                    case 8:
                        voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 10, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    case 9:
                    case 10:
                        voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 20, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    case 11: // 勝利語音1
                    case 12: // 勝利語音2
                        voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 30, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    case 13:
                    case 14:
                        // Only the numeric argument depends on the region here: 40 for JP or JPT,
                        // 30 everywhere else.
                        if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                        {
                            voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 40, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        }
                        else
                        {
                            voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 30, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        }
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    case 15:
                    case 16: // 升級語音
                        // In JP and JPT these two get a hero-level condition with 50. Elsewhere
                        // they use the VIP_LEVEL condition with 0 and no hero record.
                        if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                        {
                            voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 50, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.HERO_LEVEL, m_HeroDBData);
                        }
                        else
                        {
                            voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 0, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.VIP_LEVEL, null);
                        }
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                    default:
                        voice_obj = HeroVoiceObj.Create(m_VoiceGrid.transform, new Vector3(0.0f, 0.0f, -5.0f), pVoiceNameArray[i], 0, proto_hero.XmlData.uPicid, i, HeroVoiceObj.CONDITION_TYPE.NULL, null);
                        UIEventListener.Get(voice_obj.gameObject).onClick += vDelegateArray[i];
                        m_HeroVoiceObjList.Add((uint)i, voice_obj);
                        break;
                }
            }
            // Lays out the newly added buttons once, after the loop has added all of them.
            m_VoiceGrid.Reposition();
        }
        else
        {
            m_OptionBtn.gameObject.SetActive(false);
        }

        // Four slots in label order taken from uAFSkill, uARSkill, uPFSkill and uPRSkill, matching
        // the active, counter and two passive entries noted on m_SkillName.
        CSkill[] pSkill = new CSkill[4];
        pSkill[0] = new CSkill(proto_hero.XmlData.uAFSkill);
        pSkill[1] = new CSkill(proto_hero.XmlData.uARSkill);
        pSkill[2] = new CSkill(proto_hero.XmlData.uPFSkill);
        pSkill[3] = new CSkill(proto_hero.XmlData.uPRSkill);

        for (int i = 0; i < pSkill.Length; ++i)
        {
            // A slot without skill data still shows its heading, formatted with a fixed string
            // entry in place of a skill name, and an empty description.
            if (pSkill[i].SkillData == null)
            {
                m_SkillName[i].text = string.Format(_STRINGDATA_.GetString((uint)(_STRINGDATA_.SIDX_HERO_DETAIL_ACTIVE_SKILL + i)), _STRINGDATA_.GetString(4576u));
                m_SkillDescription[i].text = string.Empty;
            }
            else
            {
                m_SkillName[i].text = string.Format(_STRINGDATA_.GetString((uint)(_STRINGDATA_.SIDX_HERO_DETAIL_ACTIVE_SKILL + i)), pSkill[i].SkillData.pName);
                // The tip text is built from the skill, the hero's current attack value and the
                // country code.
                m_SkillDescription[i].text = TransData.GetSkillTip(pSkill[i], proto_hero.nATK, GData.GetCountry().ToString()) + "\n";
            }
        }

        // yPos[i] holds the drawn height of description i, its relative size times its scale. Each
        // later heading goes to the bottom of the previous description, and its description 36
        // units below the heading. Example: description 0 at y=-100 with height 60 puts heading 1
        // at -160 and description 1 at -196.
        float[] yPos = new float[4];
        for (int i = 0; i < 4; ++i)
        {
            if (i != 0)
            {
                Vector3 v3 = new Vector3(m_SkillName[i - 1].transform.localPosition.x, 0.0f, m_SkillName[i - 1].transform.localPosition.z);
                v3.y = (m_SkillDescription[i - 1].transform.localPosition.y - yPos[i - 1]);
                m_SkillName[i].transform.localPosition = v3;
    
                m_SkillDescription[i].transform.localPosition = new Vector3(m_SkillDescription[i].transform.localPosition.x, v3.y - 36.0f, m_SkillDescription[i].transform.localPosition.z);
            }
            // Measured after the text is set above, so the height fits the new content; slot 0
            // keeps its authored position.
            yPos[i] = m_SkillDescription[i].relativeSize.y * m_SkillDescription[i].transform.localScale.y;
        }

        uint[] XIDArray, SkillIDArray;
        // Bottom edge of the fourth description, used as the anchor for the hero description when
        // there are no group skills.
        float LowestHeight = m_SkillDescription[3].transform.localPosition.y - yPos[3];
        // GetHGSkills fills two parallel arrays: XIDArray[i] is a group id whose hero supplies the
        // partner name, and SkillIDArray[i] is the combined skill id.
        if (proto_hero.GroupData.GetHGSkills(out  XIDArray, out  SkillIDArray))
        {
            m_HGSkillBlock.SetActive(true);
            // The block starts 36 units below the bottom of the last skill description, at z -1.
            m_HGSkillBlock.transform.localPosition = new Vector3(0, m_SkillDescription[3].transform.localPosition.y - yPos[3] - 36.0f, -1.0f);

            // The first entry reuses the block's own labels; later entries get cloned labels.
            _HEROGROUPDATA_ heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(XIDArray[0]);
            if (heroGroupData != null)
            {
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(heroGroupData.uHeroXID);

                CSkill pSkillData = new CSkill(SkillIDArray[0]);
                if (pSkillData != null && heroData != null)
                {
                    m_HGSkillName.text = string.Format(_STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_HG_SKILL_WITH_OTHERS), pSkillData.SkillData.pName, heroData.pName);
                    m_HGSkillDescription.text = TransData.GetSkillTip(pSkillData, proto_hero.nATK, GData.GetCountry().ToString()) + "\n";
                    // From here LowestHeight is measured in the block's local space and tracks the
                    // bottom of the latest description.
                    LowestHeight = m_HGSkillDescription.transform.localPosition.y - m_HGSkillDescription.relativeSize.y * (m_HGSkillDescription.transform.localScale.y) ;

                    // Entries after the first are stacked under the previous one; the loop stops
                    // at the first entry whose group data is missing and skips the rest.
                    for (int i = 1; i < XIDArray.Length; ++i)
                    {
                        heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(XIDArray[i]);
                    
                        if (heroGroupData != null)
                        {
                            heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(heroGroupData.uHeroXID);
                            pSkillData = new CSkill(SkillIDArray[i]);
                            if (pSkillData != null && heroData != null)
                            {
                                Vector3 v3 = new Vector3(m_HGSkillName.transform.localPosition.x, LowestHeight, m_HGSkillName.transform.localPosition.z);
                                // Clones are put under the block first and only then positioned in
                                // local space, because assigning transform.parent keeps the world
                                // position.
                                UILabel hgSkillName = ((GameObject)GameObject.Instantiate(m_HGSkillName.gameObject)).GetComponent<UILabel>();
                                UILabel hgSkillDescription = ((GameObject)GameObject.Instantiate(m_HGSkillDescription.gameObject)).GetComponent<UILabel>();

                                hgSkillName.transform.parent = m_HGSkillBlock.transform;
                                hgSkillDescription.transform.parent = m_HGSkillBlock.transform;

                                hgSkillName.text = string.Format(_STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_HG_SKILL_WITH_OTHERS), pSkillData.SkillData.pName, heroData.pName);
                                hgSkillDescription.text = TransData.GetSkillTip(pSkillData, proto_hero.nATK, GData.GetCountry().ToString()) + "\n";

                                hgSkillName.transform.localPosition = v3;
                                // Cloned descriptions sit 22 units under their heading, closer
                                // than the 36 used for the main skills. Example: LowestHeight -80
                                // puts the heading at -80 and its description at -102.
                                hgSkillDescription.transform.localPosition = new Vector3(m_HGSkillDescription.transform.localPosition.x, v3.y - 22.0f, m_HGSkillDescription.transform.localPosition.z);
                                LowestHeight = hgSkillDescription.transform.localPosition.y - hgSkillDescription.relativeSize.y * (hgSkillDescription.transform.localScale.y);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Adds the block's own y so the block-local bottom becomes a position in the same
            // space as m_HeroDescriptionBlock.
            LowestHeight += m_HGSkillBlock.transform.localPosition.y;
        }
        else
        {
            m_HGSkillBlock.SetActive(false);
        }

        m_HeroDescription.text = proto_hero.XmlData.pComment;
        // The hero description block goes 36 units below the lowest entry.
        m_HeroDescriptionBlock.transform.localPosition = new Vector3(0, LowestHeight - 36.0f, -1.0f);

        // A stored value of 0, or no stored key, means the scroll starts closed; any other value
        // means open.
        bool bOpenScroll = PlayerPrefs.GetInt(SVR_DEFINE.PPKEYS_HERO_DETAIL_SCROLL, 0) == 0 ? false : true;
        m_ScrollWnd.SetOpenScroll(bOpenScroll);
    }

    /// <summary>
    /// Fills the name, stats, cost, CV, group, experience bar, portrait, walk sprite, rank, star
    /// and attribute icons, and the owner-only buttons from m_HeroDBData. If table or group data is
    /// missing, it clears the texts, empties the bar and clears three sprite atlases instead.
    /// </summary>
    void UpdateData(GameObject go)
    {
        ProtoHero proto_hero = new ProtoHero(m_HeroDBData);
        if (proto_hero.XmlData == null || proto_hero.GroupData == null)
        {
            m_HeroName.text     = string.Empty;
            m_Level.text        = string.Empty;
            m_HP.text           = string.Empty;
            m_ATK.text          = string.Empty;
            m_DEF.text          = string.Empty;
            m_Cost.text         = string.Empty;
            m_CV.text           = string.Empty;
            m_Group.text        = string.Empty;
            m_ExpBar.fillAmount = 0.0f;

            m_HeroRank.atlas    = null;
            m_HeroJob.atlas     = null;
            m_HeroRankStar.atlas= null;

            m_ExpNum.text       = string.Empty;

            return;
        }

        // The level cap comes from the hero's rank and the player's own level.
        int nMaxLevel = proto_hero.XmlData.GetLvMax(proto_hero.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel);
        // The next level is clamped to the cap. Example: level 9 with cap 10 gives 10, and level
        // 10 with cap 10 also gives 10.
        ProtoHero protoNextUp = new ProtoHero(m_HeroDBData.uXID, m_HeroDBData.nLevel + 1 < nMaxLevel ? m_HeroDBData.nLevel + 1 : nMaxLevel, 0);
        ProtoHero protoMax = new ProtoHero(m_HeroDBData.uXID, nMaxLevel, 0);

        // lNextExp is the exp still needed for the next level, and lTotalExp is the width of the
        // current level's span. Example: cumulative thresholds of 1000 at the current level and
        // 1500 at the next, with 1200 exp, give 300 and 500.
        long lNextExp = _EXPDATA_.g_HeroExp.GetExp(protoNextUp.nLevel) - m_HeroDBData.lExp;
        long lTotalExp = _EXPDATA_.g_HeroExp.GetExp(protoNextUp.nLevel) - _EXPDATA_.g_HeroExp.GetExp(proto_hero.nLevel);
        long lExpMaxLv = _EXPDATA_.g_HeroExp.GetExp(protoMax.nLevel) - m_HeroDBData.lExp;


        m_HeroName.text = proto_hero.XmlData.pName;
        m_Level.text    = proto_hero.nLevel.ToString();
        m_HP.text       = proto_hero.nHPMax.ToString();
        m_ATK.text      = proto_hero.nATK.ToString();
        m_DEF.text      = proto_hero.nDEF.ToString();
        // The cost line is the cost string entry, a colon and the table cost.
        m_Cost.text     = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_ALBUM_HERO_COST)  + ":" +  proto_hero.XmlData.uCost.ToString();
        // CV shows only when the group has a non-empty CV name; the CHL region then clears it in
        // every case.
        if (proto_hero.GroupData.pCV != null && proto_hero.GroupData.pCV != string.Empty)
        {
            m_CV.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_ALBUM_HERO_CV) + proto_hero.GroupData.pCV;
        }
        else
        {
            m_CV.text   = string.Empty;
        }

        if( GData.GetCountry() == GameMainObject.Country.CHL )
        {
            m_CV.text = string.Empty;
        };
            
        // Groups 1 to 5 map to named strings and 0 to blank; any other value keeps the earlier
        // text.
        switch (proto_hero.GroupData.cGroup)
        {
            case 1:
                m_Group.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_GROUP_BOTH);
                break;

            case 2:
                m_Group.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_GROUP_CHL);
                break;

            case 3:
                m_Group.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_GROUP_ZONIA);
                break;

            case 4:
                m_Group.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_GROUP_NOERTH);
                break;

            case 5:
                m_Group.text = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_HERO_DETAIL_GROUP_BANDIT);
                break;

            case 0:
                m_Group.text = string.Empty;
                break;
        }

        // The bar shows the share of the span already earned: 1 - 300/500 = 0.4 with the numbers
        // above. When the hero sits at the cap, both levels are equal, lTotalExp is 0 and the bar
        // is drawn full instead of dividing by zero.
        m_ExpBar.fillAmount = lTotalExp > 0 ? 1.0f - (float)lNextExp / lTotalExp : 1.0f;
        // Shows exp earned inside the current level over the span, for example 200/500.
        m_ExpNum.text = (m_HeroDBData.lExp - _EXPDATA_.g_HeroExp.GetExp(proto_hero.nLevel)).ToString() + "/" + lTotalExp.ToString();

        // The same callback delegate goes to both icon loads; SetIconCallBack acts only when its
        // argument is a ProtoHero.
        WWWResLoader.LoadResBack lrBack = new WWWResLoader.LoadResBack(SetIconCallBack);
        m_HeroLargeFace.LoadAndSetIconEx( "large", "face", "ResDATA/MERC/" + proto_hero.XmlData.uPicid + "/", lrBack, proto_hero, false, false);

        // The walk sprite, loaded from the group's picture path, and the group data go to the
        // scroll window's walking figure.
        m_ScrollWnd.m_HeroWalk.m_HeroSprite.LoadAndSetIconEx(proto_hero.GroupData.uSDPicID + "w-00", proto_hero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + proto_hero.GroupData.pPicPath + "/", lrBack, proto_hero, false, true);
        m_ScrollWnd.m_HeroWalk.m_HeroGroupData = proto_hero.GroupData;

        // Rank badge and stars are chosen by rank; the star sprite name ends in the rank number,
        // so rank 5 gives stars_big_s5.
        m_HeroRank.SetIconEx(_HERODATA_.GetPicName(proto_hero.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true);
        m_HeroRankStar.SetIconEx("stars_big_s" + proto_hero.XmlData.cRank, "uiHeroBall", "ResDATA/ATLAS/", true);


        // Attributes other than red, green and blue leave the job icon as it was.
        switch (proto_hero.XmlData.cAttrib)
        {
            case (byte)Attrib.RED:
                m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case (byte)Attrib.GREEN:
                m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case (byte)Attrib.BLUE:
                m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
                break;
        }


        // Only the owner, whose account id equals the logged-in id, gets the lock and dialog
        // buttons; for anyone else the option button is hidden as well.
        if ( m_HeroDBData.lAccID == GData.PlayerParams.m_SelfData.login_id)
        {

            // The icon shows the current lock state. LockHero does not redraw it, so it changes
            // only when UpdateData runs again.
            m_LockIcon.SetIconEx(m_HeroDBData.IsLock() ? "hero_lock_btn" : "hero_unlock_btn", "ui02", "ResDATA/ATLAS/", true);
            m_LockBtn.gameObject.SetActive( true );
            m_DialogBtn.gameObject.SetActive( true );
        }
        else
        {
            m_LockBtn.gameObject.SetActive( false );
            m_DialogBtn.gameObject.SetActive( false );
            m_OptionBtn.gameObject.SetActive( false );
        }

        // Hides numeric stats, experience, cost and rank widgets when m_bShowFake is set.
        if (m_bShowFake)
        {
            m_Level.gameObject.SetActive(false);
            m_HP.gameObject.SetActive(false);
            m_ATK.gameObject.SetActive(false);
            m_DEF.gameObject.SetActive(false);
            m_ExpNum.gameObject.SetActive(false);
            m_Cost.gameObject.SetActive(false);
            m_HeroRank.gameObject.SetActive(false);
            m_HeroRankStar.gameObject.SetActive(false);
        }

        // Puts the page toggle back to its default so the next ChangePage press switches to
        // m_ScrollPanel[1].
        m_OptionIcon.SetIconEx("HeroDetail_Voicebtn", "ui04", "ResDATA/ATLAS/", true);
        m_bChangePage = false;
        m_ScrollWnd.m_bChange = false;
    }

    /// <summary>
    /// Runs as the icon-load callback: anchors the portrait at its top-left, offsets it by the
    /// group's centre values, then adds portrait effects 400 units up under the portrait's parent
    /// without resetting existing ones.
    /// </summary>
    void SetIconCallBack(System.Object obj)
    {
        ProtoHero pProtoHero = obj as ProtoHero;
        if (pProtoHero != null)
        {
            m_HeroLargeFace.pivot = UIWidget.Pivot.TopLeft;
            m_HeroLargeFace.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f) + new Vector3((float)pProtoHero.GroupData.nCenterX, (float)pProtoHero.GroupData.nCenterY, 0.0f);
            SetFaceEffect(pProtoHero.XmlData, m_HeroLargeFace.transform.parent, new Vector3(0.0f, 400.0f, -1.0f), false);
        }
    }

    /// <summary>
    /// Loads particle effects that depend on rank and attaches them under parent at pos. With
    /// bReset false it returns at once while any effect object still exists, so repeated calls do
    /// not stack effects. With bReset true it first destroys all six effects.
    /// </summary>
    public static void SetFaceEffect(_HERODATA_ heroData, Transform parent, Vector3 pos, bool bReset)
    {
        // Group data is looked up by the hero's picture id here.
        _HEROGROUPDATA_ heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(heroData.uPicid);
        if (bReset)
        {
            if (g_particle01 != null)
            {
                DestroyImmediate(g_particle01);
            }
            if (g_particle02 != null)
            {
                DestroyImmediate(g_particle02);
            }
            if (g_particle03 != null)
            {
                DestroyImmediate(g_particle03);
            }
            if (g_particle04 != null)
            {
                DestroyImmediate(g_particle04);
            }
            if (g_particle05 != null)
            {
                DestroyImmediate(g_particle05);
            }
            if (g_particle06 != null)
            {
                DestroyImmediate(g_particle06);
            }
        }
        else
        {
            if (g_particle01 != null)
            {
                return;
            }
            if (g_particle02 != null)
            {
                return;
            }
            if (g_particle03 != null)
            {
                return;
            }
            if (g_particle04 != null)
            {
                return;
            }
            if (g_particle05 != null)
            {
                return;
            }
            if (g_particle06 != null)
            {
                return;
            }
        }
            // cRank selects which of the six slots get an object: 3 fills slot 3; 4 fills 1 and 3;
            // 5 fills 1, 2, 3; 6 fills 1, 3, 4; 7 fills 1, 2, 4; 8 fills 1, 3, 5; 9 fills 1, 3, 4,
            // 5; 10 fills 1, 3, 4, 5, 6. Ranks 1 and 2 add nothing, and slots not set keep
            // whatever they held.
            switch (heroData.cRank)
            {
                case 1:         // 點星1
                    break;
                case 2:         // 點星2
                    break;
                case 3:         // 點星3
                    {
                        // The name is built from the rank, giving 13r3 here and 13r4 for rank 4;
                        // ranks 5, 6, 8, 9 and 10 all load 13r5.
                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r" + heroData.cRank.ToString(), "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 4:         // 點星4
                    {
                        // Blue, red and green groups pick 11a, 11b and 11c. Any other group picks
                        // by hero id modulo 3: remainder 1 gives 11a, 2 gives 11b, 0 gives 11c.
                        // Example: id 7 leaves 1 and picks 11a.
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r" + heroData.cRank, "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 5:         // 點星5
                    {
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        // Slot 2 follows the hero's attribute; any other attribute leaves it
                        // unset.
                        switch ((Attrib)heroData.cAttrib)
                        {
                            case Attrib.RED:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12r", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case Attrib.GREEN:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12g", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case Attrib.BLUE:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                        }

                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r" + heroData.cRank, "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 6:         // 定型化
                    {
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r5", "ResDATA/SKILL/PIC/", false);
                        g_particle04 = GData.dataLoadManager.LoadObjectEx("6021", "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 7:         // 定型化
                    {
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        switch ((Attrib)heroData.cAttrib)
                        {
                            case Attrib.RED:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12r", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case Attrib.GREEN:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12g", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case Attrib.BLUE:
                                {
                                    g_particle02 = GData.dataLoadManager.LoadObjectEx("12b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                        }

                        g_particle04 = GData.dataLoadManager.LoadObjectEx("6019", "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 8:         // 定型化
                    {


                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r5", "ResDATA/SKILL/PIC/", false);
                        g_particle05 = GData.dataLoadManager.LoadObjectEx("6020", "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 9:         // 定型化
                    {
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r5", "ResDATA/SKILL/PIC/", false);
                        g_particle04 = GData.dataLoadManager.LoadObjectEx("6017", "ResDATA/SKILL/PIC/", false);
                        g_particle05 = GData.dataLoadManager.LoadObjectEx("6018", "ResDATA/SKILL/PIC/", false);
                    }
                    break;
                case 10:        // 定型化
                    {
                        switch (heroGroupData.cGroup)
                        {
                            case (byte)GROUP_TYPE.GT_BLUE:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_RED:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            case (byte)GROUP_TYPE.GT_GREEN:
                                {
                                    g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                }
                                break;
                            default:
                                {
                                    switch (((_GAMEDATA_<_HERODATA_>)heroData).id % 3)
                                    {
                                        case 1:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11a", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        case 2:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11b", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                        default:
                                            {
                                                g_particle01 = GData.dataLoadManager.LoadObjectEx("11c", "ResDATA/SKILL/PIC/", false);
                                            }
                                            break;
                                    }
                                }
                                break;
                        }

                        g_particle03 = GData.dataLoadManager.LoadObjectEx("13r5", "ResDATA/SKILL/PIC/", false);
                        g_particle04 = GData.dataLoadManager.LoadObjectEx("6017", "ResDATA/SKILL/PIC/", false);
                        g_particle05 = GData.dataLoadManager.LoadObjectEx("6018", "ResDATA/SKILL/PIC/", false);
                        g_particle06 = GData.dataLoadManager.LoadObjectEx("6020", "ResDATA/SKILL/PIC/", false);
                    }
                    break;
            }

            // Each loaded effect is parented, placed at pos, given zero rotation and unit scale,
            // given a ParticleScaler and switched on. Slot 4 is offset by -10 on z, and slots 5
            // and 6 by +20.
            if (g_particle01 != null)
            {
                g_particle01.transform.parent = parent;
                g_particle01.transform.localPosition = pos;
                g_particle01.transform.eulerAngles = Vector3.zero;
                g_particle01.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle01);
                g_particle01.SetActive(true);
            }

            if (g_particle02 != null)
            {
                g_particle02.transform.parent = parent;
                g_particle02.transform.localPosition = pos + new Vector3(0.0f, 0.0f, 0.0f);
                g_particle02.transform.eulerAngles = Vector3.zero;
                g_particle02.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle02);
                g_particle02.SetActive(true);
            }

            if (g_particle03 != null)
            {
                g_particle03.transform.parent = parent;
                g_particle03.transform.localPosition = pos + new Vector3(0.0f, 0.0f, 0.0f);
                g_particle03.transform.eulerAngles = Vector3.zero;
                g_particle03.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle03);
                g_particle03.SetActive(true);
            }

            if (g_particle04 != null)
            {
                g_particle04.transform.parent = parent;
                g_particle04.transform.localPosition = pos + new Vector3(0.0f, 0.0f, -10.0f);
                g_particle04.transform.eulerAngles = Vector3.zero;
                g_particle04.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle04);
                g_particle04.SetActive(true);
            }

            if (g_particle05 != null)
            {
                g_particle05.transform.parent = parent;
                g_particle05.transform.localPosition = pos + new Vector3(0.0f, 0.0f, 20.0f);
                g_particle05.transform.eulerAngles = Vector3.zero;
                g_particle05.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle05);
                g_particle05.SetActive(true);
            }

            if (g_particle06 != null)
            {
                g_particle06.transform.parent = parent;
                g_particle06.transform.localPosition = pos + new Vector3(0.0f, 0.0f, 20.0f);
                g_particle06.transform.eulerAngles = Vector3.zero;
                g_particle06.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(g_particle06);
                g_particle06.SetActive(true);
            }
    }

    /// <summary>
    /// Slides the portrait in from 1000 units above over 0.3 s and the status panel in from 700
    /// units to the left over 0.2 s. When the status tween ends, NGUI calls PlayAnime02 by name on
    /// this object, so that method's name must match the string. The background particle and scroll
    /// stay hidden until then.
    /// </summary>
    public void PlayAnim01()
    {
        // The current local position is taken as the end point before the tween moves the object
        // to its start.
        TweenPosition pos = m_AnimObj_HeroPic.AddComponent<TweenPosition>();
        pos.from = pos.transform.localPosition + new Vector3(0.0f, 1000.0f, 0.0f);
        pos.to = pos.transform.localPosition;
        pos.duration = 0.3f;

        pos = m_AnimObj_HeroStatus.AddComponent<TweenPosition>();
        pos.from = pos.transform.localPosition + new Vector3(-700.0f, 0.0f, 0.0f);
        pos.to = pos.transform.localPosition;
        pos.duration = 0.2f;
       pos.callWhenFinished = "PlayAnime02";
       pos.eventReceiver = gameObject;

        // Loaded from ResData/SKILL/PIC only if it is not set yet, then kept as a child of this
        // window for later calls.
        if (m_BgParticle == null)
        {
            m_BgParticle = ( GData.dataLoadManager.LoadEx("ResData/SKILL/PIC", "1000e", false)).GetComponent<ParticleEmitter>();
            ParticleScaler.AddParticleScaler(m_BgParticle.gameObject);
            m_BgParticle.transform.parent = transform;
            m_BgParticle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // Both are hidden here and brought back by PlayAnime02 once the slide-in ends.
        m_BgParticle.gameObject.SetActive(false);
        m_ScrollWnd.SetOpenScroll(false);
    }

    /// <summary>
    /// Second stage of the opening animation: shows the background particle and opens the scroll
    /// panel.
    /// </summary>
    void PlayAnime02(object go)
    {
        m_BgParticle.gameObject.SetActive(true);
        m_ScrollWnd.OpenScroll(true);
    }

    //*Destroy window function
    public void DestroyWnd(GameObject go)
    {
        // Does nothing while the main screen is already active. The coroutine activates it at
        // once, so further clicks or Escape presses after the first start no more coroutines.
        if (!MainScreen.self.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitActiveMainScreen(true));
        }
    }
    //*Destroy window function

    //*Dilog box function
    public void OpenDialogBox(GameObject go)
    {
        // Opens the talk window for this hero's table id, then places it under this window so it
        // is destroyed along with it.
        MainScreen.self.OpenTalkWnd(m_HeroDBData.uXID);

        MainScreen.self.m_TalkWnd.transform.parent = transform;
    }

    //*Lock btn
    void LockHero(GameObject go)
    {
        // Asks for the opposite of the current lock state: with bit 0x10 of uFlag set it sends
        // bLock false, otherwise true. Example: uFlag 0x12 sends an unlock request. Nothing on
        // screen changes in this method.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_LockHero { lUniqID = m_HeroDBData.lUniqID, bLock = (m_HeroDBData.uFlag & 16u) != 0 ? false : true });
    }
    //*Lock btn

    //*Opetion button
    void ChangePage(GameObject go)
    {
        // Page switching is ignored while the scroll panel is closed.
        if (!m_ScrollWnd.m_bOpen)
        {
            return;
        }

        // Switches between page 0 and page 1, changes the option icon to name the other page, and
        // copies the flag into m_ScrollWnd.m_bChange so both stay in step with the reset in
        // UpdateData.
        if (!m_bChangePage)
        {
            m_OptionIcon.SetIconEx("HeroDetail_Skillbtn", "ui04", "ResDATA/ATLAS/", true);
            m_ScrollPanel[0].gameObject.SetActive(false);
            m_ScrollPanel[1].gameObject.SetActive(true);
            m_bChangePage = true;
            m_ScrollWnd.m_bChange = true;
        }
        else
        {
            m_OptionIcon.SetIconEx("HeroDetail_Voicebtn", "ui04", "ResDATA/ATLAS/", true);
            m_ScrollPanel[0].gameObject.SetActive(true);
            m_ScrollPanel[1].gameObject.SetActive(false);
            m_bChangePage = false;
            m_ScrollWnd.m_bChange = false;
        }
    }

    /// <summary>
    /// Wrappers with NGUI's VoidDelegate signature; SetVoiceData binds button i to wrapper i
    /// through vDelegateArray, so each number here must equal the wrapper's position in that array.
    /// </summary>
    public void PlayVoice00(GameObject go)
    {
        PlayVoice(0);
    }
    public void PlayVoice01(GameObject go)
    {
        PlayVoice(1);
    }
    public void PlayVoice02(GameObject go)
    {
        PlayVoice(2);
    }
    public void PlayVoice03(GameObject go)
    {
        PlayVoice(3);
    }
    public void PlayVoice04(GameObject go)
    {
        PlayVoice(4);
    }
    public void PlayVoice05(GameObject go)
    {
        PlayVoice(5);
    }
    public void PlayVoice06(GameObject go)
    {
        PlayVoice(6);
    }
    public void PlayVoice07(GameObject go)
    {
        PlayVoice(7);
    }
    public void PlayVoice08(GameObject go)
    {
        PlayVoice(8);
    }
    public void PlayVoice09(GameObject go)
    {
        PlayVoice(9);
    }
    public void PlayVoice10(GameObject go)
    {
        PlayVoice(10);
    }
    public void PlayVoice11(GameObject go)
    {
        PlayVoice(11);
    }
    public void PlayVoice12(GameObject go)
    {
        PlayVoice(12);
    }
    public void PlayVoice13(GameObject go)
    {
        PlayVoice(13);
    }
    public void PlayVoice14(GameObject go)
    {
        PlayVoice(14);
    }
    public void PlayVoice15(GameObject go)
    {
        PlayVoice(15);
    }
    public void PlayVoice16(GameObject go)
    {
        PlayVoice(16);
    }

    /// <summary>
    /// Stops any voice already playing so lines do not overlap, then plays the name stored at
    /// nIndex for this hero's picture id. Valid indices are 0 to 16, the length of pVoiceNameArray.
    /// </summary>
    public void PlayVoice(int nIndex)
    {
        ProtoHero proto_hero = new ProtoHero(m_HeroDBData);

        if (GData.soundManager.VoicePlayer.SoundSource != null)
        {
            GData.soundManager.VoicePlayer.SoundSource.Stop();
        }
        GData.soundManager.PlayVoice(pVoiceNameArray[nIndex], proto_hero.XmlData.uPicid.ToString(), true);
    }
}
