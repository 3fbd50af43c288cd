/*
 * Previews and confirms a hero level-up. Init turns the hero's stored record into a "before"
 * ProtoHero and builds an "after" ProtoHero, either one level up or as many levels as the
 * available experience and the rank cap allow. It fills the left and right stat labels, highlights
 * any gains, and sets up the embedded alert, whose confirm action ClickYes posts a C2M_LevelUpHero
 * packet. ShowSuccessAnim takes a level-up result. If the level rose past the level Init last
 * recorded, it hands the result to a HeroLvUpAnimWnd, which later calls UpdateWnd. Otherwise it
 * refreshes this window directly through the static m_Self. The mode buttons and UpdateValue all
 * re-enter Init, and Update pulses the arrow and attribute sprites every frame.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroLevelUpWnd : GeneralWnd<HeroLevelUpWnd>
{
	public UILabel m_Level_L;
	public UILabel m_HP_L;
	public UILabel m_ATK_L;	
	public UILabel m_DEF_L;
	
	public UILabel m_Level_R;
	public UILabel m_HP_R;
	public UILabel m_ATK_R;	
	public UILabel m_DEF_R;
	
	public UILabel m_MaxLevelTip;
	public UILabel m_MaxLevelExpTip;
	
	public UISprite[] m_Arrows;
	public UISprite[] m_AttribSpriteL;
	public UISprite[] m_AttribSpriteR;
	
	public UISpriteAnimation m_animate;
	public TweenScale m_MeltingPotBtn;
	
	public GameObject	m_LevelUpTypeBtn;
	public GameObject 	m_MaxLevelUpTypeBtn;
	public UISprite m_LevelUpTypeIcon;
	public UISprite m_MaxLevelUpTypeIcon;
	
	public DB_HERO_DATA m_HeroDBData;
	private ProtoHero m_HeroBefore;
	private ProtoHero m_HeroAfter;
	
	/// <summary>
	/// Static, so the selected mode is shared by every instance and survives the window being
	/// destroyed and recreated; ClickYes sends whatever value it holds.
	/// </summary>
	public static  C2M_LevelUpHero.HeroLeveUpType m_Type=  C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_LEVEL_UP;
	
	private  Color Color_Normal = new Color(255.0f/255.0f, 232.0f/255.0f, 130.0f/255.0f);
	private  Color Color_Up = new Color(249.0f/255.0f, 1.0f, 0.0f/255.0f);
	
	/// <summary>
	/// Level recorded by the last Init; ShowSuccessAnim compares the returned level against it to
	/// decide whether to play the full animation.
	/// </summary>
	int templevel;
	public AlertWnd m_AlertWnd;
	
	public bool m_FlagForTeach;
	/// <summary>
	/// Set to false once ShowSuccessAnim spawns the animation window.
	/// </summary>
	public bool m_FlagForTeachPlayAnim = true;
	
	//变化的三角形控制
	float m_fCycleTime = 2.0f;
	/// <summary>
	/// Start time of the current pulse cycle; Update moves it forward every m_fCycleTime seconds.
	/// </summary>
	float m_fLastStartTime = 0.0f;
	
	void Start()
	{
		UIEventListener.Get(m_LevelUpTypeBtn).onClick += SetTypeLevelUp;
		UIEventListener.Get(m_MaxLevelUpTypeBtn).onClick += SetTypeMaxLevelUp;
		UIEventListener.Get(m_MeltingPotBtn.gameObject).onClick += OpenMeltingPotWnd;
	}
	
	void OnDestroy()
	{
		m_HeroDBData = null;
	}
	
	void Update()
	{
		// Restarts the cycle once it has run its full length, so the elapsed time below always
		// stays within 0 to 2 seconds.
		if(m_fLastStartTime + m_fCycleTime <= Time.time)
		{
			m_fLastStartTime = Time.time;
		}
		
		// The phase runs from 0 to 2π across one cycle, and each sprite group uses a different
		// offset so they pulse out of step. For example, 0.5 s into a 2 s cycle gives phase π/2,
		// so aAlphaT2 = sin(π/2) = 1.
		float aAlphaT1 = Mathf.Sin(0.5f + (Time.time - m_fLastStartTime) / m_fCycleTime * 2*3.1415926f);
		float aAlphaT2 = Mathf.Sin(0.0f + (Time.time - m_fLastStartTime) / m_fCycleTime * 2*3.1415926f);
		float aAlphaTT1 = Mathf.Sin(1.0f + (Time.time - m_fLastStartTime) / m_fCycleTime * 2*3.1415926f);
		float aAlphaTT2 = Mathf.Sin(-0.5f + (Time.time - m_fLastStartTime) / m_fCycleTime * 2*3.1415926f);
		
		// Clamps the alpha from below so the sprites dim but never vanish: arrows stay at 0.5 or
		// above and attribute sprites at 0.8 or above.
		if(aAlphaT1 < 0.5f)
		{
			aAlphaT1 = 0.5f;
		}
		
		if(aAlphaT2 < 0.5f)
		{
			aAlphaT2 = 0.5f;
		}
		
		if(aAlphaTT1 < 0.8f)
		{
			aAlphaTT1 = 0.8f;
		}
		
		if(aAlphaTT2 < 0.8f)
		{
			aAlphaTT2 = 0.8f;
		}
		
		// Expects m_Arrows to hold at least two sprites.
		m_Arrows[0].alpha = aAlphaT1;
		m_Arrows[1].alpha = aAlphaT2;
		
		foreach(UISprite aSprite in m_AttribSpriteL)
		{
			aSprite.alpha = aAlphaTT1;
		}
		
		foreach(UISprite aSprite in m_AttribSpriteR)
		{
			aSprite.alpha = aAlphaTT2;
		}
	}
	
	public void Init(DB_HERO_DATA heroDBData, C2M_LevelUpHero.HeroLeveUpType type)
	{
		// A null record returns before anything is changed, so the previous display stays as it
		// was.
		if(heroDBData == null)
		{
			return;
		}
		
		int aNewHandExp = 0;
        // This reads m_Group[1], so when the guide window exists its group list must have at least
        // two entries. During this guide step, the experience shown is a fixed 5550 only when
        // m_uPlayIndex is between 15 and 20, and 0 otherwise; outside the guide it is the real
        // melting-pot experience.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
			&& !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_GUIDE_HERO_LEVEL_UP_FINISHED)
			&& NewHandWnd.m_Self.m_Group[1].uGroup == 39)
		{
			if(NewHandWnd.m_Self.m_uPlayIndex >= 15 && NewHandWnd.m_Self.m_uPlayIndex <= 20)
			{
				aNewHandExp = 5550;
			}
		}
		else
		{
			aNewHandExp = GData.PlayerParams.m_SelfData.nMeltingPotExp;
		}
	
		templevel = heroDBData.nLevel;
		// m_Type and the saved record are updated before the type is checked, so an unsupported
		// type still overwrites them even though the labels keep their old values.
		m_Type = type;
		m_HeroDBData = heroDBData;
		m_HeroBefore = new ProtoHero(heroDBData);
		// Cleared so that no "after" hero from an earlier call outlives this one.
		m_HeroAfter = null;
		
		long aExp = 0L;
		if(type == C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_LEVEL_UP)
		{			
			m_FlagForTeach = false;
			
			// Cap from the hero's rank and the player level. The target is min(level + 1, cap): at
			// level 9 with cap 10 it is 10, and at level 10 with cap 10 it stays 10, so before and
			// after are equal.
			int aMaxLevel = m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel);
			//升一级
			m_HeroAfter = new ProtoHero(heroDBData.uXID, (heroDBData.nLevel+1 < aMaxLevel)? heroDBData.nLevel+1 : aMaxLevel, m_HeroBefore.uWeapon , m_HeroBefore.uWReinHP , m_HeroBefore.uWReinATK , m_HeroBefore.uWReinDEF , m_HeroBefore.uWReinCRIT , 
				m_HeroBefore.uArmor , m_HeroBefore.uAReinHP , m_HeroBefore.uAReinATK , m_HeroBefore.uAReinDEF , m_HeroBefore.uAReinCRIT , CTeamPos.POS_NOUSED);
				
				//计算需要的经验
			aExp = _EXPDATA_.g_HeroExp.GetExp(m_HeroAfter.nLevel) - heroDBData.lExp;
			
			// The bright icon marks the selected mode and the gray one the other mode.
			m_LevelUpTypeIcon.color = UnityEngine.Color.white;
			m_MaxLevelUpTypeIcon.color = UnityEngine.Color.gray;
			
			// The sprite's parent is kept at positive x scale in this mode and negative x scale in
			// max mode, which mirrors the hero sprite horizontally.
			m_animate.transform.parent.localScale = new Vector3(Mathf.Abs(m_animate.transform.parent.localScale.x), m_animate.transform.parent.localScale.y, m_animate.transform.parent.localScale.z);
		}
		else if(type == C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_MAX_LEVEL_UP)
		{
			m_FlagForTeach = true;
			
			// Finds the highest level reachable by spending all current experience plus the pool,
			// then clamps it to the rank cap.
			int aMaxLevel = _EXPDATA_.g_HeroExp.FindLevel(heroDBData.lExp+aNewHandExp);
			//把所有经验都化成为等级
			if (aMaxLevel > m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank,GData.PlayerParams.m_SelfData.nLevel))
			{
				aMaxLevel = m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank,GData.PlayerParams.m_SelfData.nLevel);
			}
			
			// If the pool cannot lift the hero even one level and the cap is not yet reached, the
			// preview falls back to the next level. For example, level 5 with cap 30 and too
			// little experience shows 5 → 6.
			if(aMaxLevel == m_HeroBefore.nLevel
				&& aMaxLevel != m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel))
			{
                int aLeftMaxLevel = m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank,GData.PlayerParams.m_SelfData.nLevel);
                m_HeroAfter = new ProtoHero(heroDBData.uXID, (heroDBData.nLevel+1 < aLeftMaxLevel)? heroDBData.nLevel+1 : aLeftMaxLevel, m_HeroBefore.uWeapon , m_HeroBefore.uWReinHP , m_HeroBefore.uWReinATK , m_HeroBefore.uWReinDEF , m_HeroBefore.uWReinCRIT , 
                    m_HeroBefore.uArmor , m_HeroBefore.uAReinHP , m_HeroBefore.uAReinATK , m_HeroBefore.uAReinDEF , m_HeroBefore.uAReinCRIT , CTeamPos.POS_NOUSED);
			}
			else
			{
				m_HeroAfter = new ProtoHero(heroDBData.uXID, aMaxLevel, m_HeroBefore.uWeapon , m_HeroBefore.uWReinHP , m_HeroBefore.uWReinATK , m_HeroBefore.uWReinDEF , m_HeroBefore.uWReinCRIT , 
					m_HeroBefore.uArmor , m_HeroBefore.uAReinHP , m_HeroBefore.uAReinATK , m_HeroBefore.uAReinDEF , m_HeroBefore.uAReinCRIT , CTeamPos.POS_NOUSED);
			}
			
			//计算需要的经验
			aExp = _EXPDATA_.g_HeroExp.GetExp(m_HeroAfter.nLevel) - heroDBData.lExp;
			
			m_LevelUpTypeIcon.color = UnityEngine.Color.gray;
			m_MaxLevelUpTypeIcon.color = UnityEngine.Color.white;
			
			m_animate.transform.parent.localScale = new Vector3(-Mathf.Abs(m_animate.transform.parent.localScale.x), m_animate.transform.parent.localScale.y, m_animate.transform.parent.localScale.z);
		}
		else
		{
			// Any other mode leaves the labels, buttons and alert untouched.
			return;
		}
		
		m_Level_L.text = m_HeroBefore.nLevel.ToString();
		m_HP_L.text = m_HeroBefore.nHPMax.ToString();
		m_ATK_L.text = m_HeroBefore.nATK.ToString();
		m_DEF_L.text = m_HeroBefore.nDEF.ToString();
		
		m_Level_R.text = m_HeroAfter.nLevel.ToString();
		m_HP_R.text = m_HeroAfter.nHPMax.ToString();
		m_ATK_R.text = m_HeroAfter.nATK.ToString();
		m_DEF_R.text = m_HeroAfter.nDEF.ToString();
		
		// The level uses its own orange tone; HP, ATK and DEF use Color_Up only when the value
		// strictly increases.
		m_Level_R.color =  m_HeroAfter.nLevel > m_HeroBefore.nLevel ? new Color(243.0f/255.0f, 151.0f/255.0f, 40.0f/255.0f) : Color_Normal;
		m_HP_R.color = m_HeroAfter.nHPMax > m_HeroBefore.nHPMax ? Color_Up : Color_Normal;
		m_ATK_R.color = m_HeroAfter.nATK > m_HeroBefore.nATK ? Color_Up : Color_Normal;
		m_DEF_R.color = m_HeroAfter.nDEF > m_HeroBefore.nDEF ? Color_Up : Color_Normal;
		
		m_MaxLevelTip.text = string.Format(_STRINGDATA_.GetString(1143), m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank,GData.PlayerParams.m_SelfData.nLevel));
		
		//融合池中剩余的经验
        m_MaxLevelExpTip.text = aNewHandExp.ToString();

		// The melting-pot button tween runs only when the pool does not cover the needed
		// experience, or when the preview shows no level change. This checks the real pool value,
		// not the guide override.
		if(GData.PlayerParams.m_SelfData.nMeltingPotExp <= aExp || m_HeroBefore.nLevel == m_HeroAfter.nLevel)
		{
			m_MeltingPotBtn.enabled = true;
		}
		else
		{
			m_MeltingPotBtn.enabled = false;
		}
		
		m_animate.gameObject.SetActive(true);
		// Loads the "w-00" frame and sets the same prefix so the animation loops the hero's "w-"
		// frames. The sprite is then shifted down by the group's Y offset.
		m_animate.targetSprite.LoadAndSetIconEx(m_HeroBefore.GroupData.uSDPicID + "w-00", m_HeroBefore.GroupData.pPicPath, "ResDATA/MERC_PIC/"+m_HeroBefore.GroupData.pPicPath+"/", true, true);
		m_animate.namePrefix = m_HeroBefore.GroupData.uSDPicID + "w-";
		m_animate.framesPerSecond = 8;
		
		m_animate.transform.localPosition = new UnityEngine.Vector3(0f, -(float)m_HeroBefore.GroupData.nOffsetY, 0f);
		
		m_animate.loop = true;
		
		// Three alert cases. At or above the cap, the alert is informational with no callback. If
		// the pool cannot cover the cost, it shows the shortfall; for example, 800 needed with 300
		// pooled shows 500. Otherwise it asks for confirmation with ClickYes and the OK button
		// visible.
		if(m_HeroBefore.nLevel >= m_HeroBefore.XmlData.GetLvMax(m_HeroBefore.XmlData.cRank,GData.PlayerParams.m_SelfData.nLevel))
		{
			m_AlertWnd.Init(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1131).pString, null, false, true);
		}
		else if(aNewHandExp <= aExp)
		{
			m_AlertWnd.Init(string.Format(_STRINGDATA_.GetString(1178), ((int)aExp-aNewHandExp)), null, false, true);
		}
		else
		{
            m_AlertWnd.Init(string.Format(_STRINGDATA_.GetString(2006), _STRINGDATA_.GetString(2004), aExp, _STRINGDATA_.GetString(5006)), ClickYes, false, true);
			m_AlertWnd.m_OK.SetActive(true);
		}
        
        // The alert is part of this window, so it is kept rather than destroyed after use. The
        // shared AlertWnd reference is also cleared so that later lookups through it do not return
        // this alert.
        m_AlertWnd.SetAutoDestroy(false);
        GeneralWnd<AlertWnd>.m_Self = null;
	}
	
	void ClickYes()
	{
		// Guards against sending a request without a valid mode or a loaded hero.
		if(m_Type == C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_INVALID)
		{
			return;
		}
		
		if(m_HeroDBData == null)
		{
			return;
		}
		
		//新手处理 特殊处理
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
			&& !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_GUIDE_HERO_LEVEL_UP_FINISHED)
			&& NewHandWnd.m_Self.m_Group[1].uGroup == 39)
		{
			// At guide steps 20 and 21, no packet is sent; a locally built result is played
			// instead.
			if(NewHandWnd.m_Self.m_uPlayIndex == 20 || NewHandWnd.m_Self.m_uPlayIndex == 21)
			{
				PlayNewHandTeachAnim();
				return;
			}
		}
		
		C2M_LevelUpHero aSend = new C2M_LevelUpHero();
		aSend.lUniqID = m_HeroDBData.lUniqID;
		// The mode enum travels as a single byte.
		aSend.type = (byte)(int)m_Type;
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(aSend);
	}
	
	void PlayNewHandTeachAnim()
	{
		M2C_UpdataLevelUp recvparam = new M2C_UpdataLevelUp();
		recvparam.HeroData = TransData.CreateHero(GData.PlayerParams.m_SelfData.login_id, 204013);
		recvparam.HeroData.nLevel = 2;
		recvparam.cResultType = (byte)(C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_LEVEL_UP);
		
		ShowSuccessAnim(recvparam);
	}
	
	void ClickNo()
	{
		DestroyWnd();
	}
	
	void DestroyWnd()
	{
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// 播放提升动画
	/// </summary>
	public void ShowSuccessAnim(M2C_UpdataLevelUp recvparam)
	{
		//播放动画
		//新加一个Wnd
		//只在为了展示效果的时候播放
		if(templevel < recvparam.HeroData.nLevel)
		{
			m_FlagForTeachPlayAnim = false;
			
			GeneralWnd<HeroLvUpAnimWnd>.Create("HeroLvUpAnimWnd", "ResGUI/HeroWnd", false);
			HeroLvUpAnimWnd anim = GeneralWnd<HeroLvUpAnimWnd>.m_Self;
			// Pushed to z = -600 so the animation window sits in front of this window.
			anim.transform.localPosition = new Vector3(0.0f,0.0f,-600.0f);
			anim.m_animate.targetSprite.LoadAndSetIconEx(m_HeroBefore.GroupData.uSDPicID + "w-00", m_HeroBefore.GroupData.pPicPath, "ResDATA/MERC_PIC/" + m_HeroBefore.GroupData.pPicPath + "/", true, true);
			anim.m_animate.namePrefix = m_HeroBefore.GroupData.uSDPicID + "w-";
			anim.m_HeroGroupData = m_HeroBefore.GroupData;
			anim.m_animate.framesPerSecond = 8;
			anim.m_animate.loop = true;
			NGUITools.SetActive(anim.gameObject, true);
			
			// The coroutine runs on the animation window, so it ends together with that window
			// rather than with this one.
			anim.StartCoroutine(anim.ShowSuccessAnim(recvparam));
		}
		else
		{
			GData.soundManager.PlaySound("facilitie_expup", "ResDATA/SOUND", false);
			//刷新显示
			GeneralWnd<HeroLevelUpWnd>.m_Self.UpdateWnd(recvparam.HeroData, (C2M_LevelUpHero.HeroLeveUpType)recvparam.cResultType);
			
			if(MainScreen.self.m_HeroWnd != null)
			{
				MainScreen.self.m_HeroWnd.m_SelectHero = recvparam.HeroData;
			}
			
			// No guide prompt during the level-up guide step; otherwise, while the new-player
			// guide is unfinished, it shows guide step 24.
			if(NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
				&& !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_GUIDE_HERO_LEVEL_UP_FINISHED)
				&& NewHandWnd.m_Self.m_Group[1].uGroup == 39)
			{
			}
			else if(!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_NEW_GUIDE_FINISH))
			{
				NewHandWnd.ShowNewHand(24, null);
			}
		}
	}
	
	/// <summary>
	/// Re-initialises the window with the updated hero record and the mode from the reply.
	/// </summary>
	public void UpdateWnd(DB_HERO_DATA heroDBData, C2M_LevelUpHero.HeroLeveUpType type)
	{
		Init(heroDBData, type);
	}
	
	private void OpenMeltingPotWnd(GameObject obj)
	{
		// This window is hidden rather than destroyed, and the back-key chain records it so it can
		// be returned to from the melting pot.
		gameObject.SetActive(false);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_LEVEL_UP_WND, BackKeys.BackBtnType.HERO_MELTING_POT_WND);
		MainScreen.self.OpenMeltingPotWnd(false, true);
	}
	
	private void SetTypeLevelUp(GameObject obj)
	{
		Init(m_HeroDBData, C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_LEVEL_UP);
	}
	
	private void SetTypeMaxLevelUp(GameObject obj)
	{
		Init(m_HeroDBData, C2M_LevelUpHero.HeroLeveUpType.HeroLeveUpType_MAX_LEVEL_UP);
	}
	
	public void UpdateValue()
	{
		// Rebuilds the preview from the stored record and mode, for example after the pool value
		// has changed.
		Init(m_HeroDBData, m_Type);
	}
}
