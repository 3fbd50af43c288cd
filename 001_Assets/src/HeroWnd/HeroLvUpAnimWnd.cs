/*
 * Plays the full-screen level-up effect. Start hooks a tap-to-skip handler and attaches two effect
 * objects under the window. ShowSuccessAnim saves the server result, hides the main screen, plays
 * the hero's "h-" frames with timed sounds, and then chains into ShowSuccessAnim2. That second
 * phase loads a region-dependent effect, plays the "w-" frames looping and then the "c-" frames
 * once. About 2.5 s later it restores the main screen, refreshes HeroLevelUpWnd with the saved
 * result, and destroys itself. SkipAnim jumps straight to the second phase, but only while the
 * first effect still exists and the second has not been loaded.
 */
using UnityEngine;
using System.Collections;

public class HeroLvUpAnimWnd: GeneralWnd<HeroLvUpAnimWnd>
{
	public UISpriteAnimation m_animate;//播放动画prefab
	
	/// <summary>
	/// SkipAnim uses this first-phase effect as its "still skippable" marker.
	/// </summary>
	GameObject m_particle01;
	/// <summary>
	/// Assigned in the second phase; once it is non-null, further taps do nothing.
	/// </summary>
	GameObject m_particle02;

    /// <summary>
    /// Kept so that the second phase can apply the result even when it is started by SkipAnim.
    /// </summary>
    private TELRELIN.Network.Protocols.GameClient.GameServer.M2C_UpdataLevelUp m_recvparam;
	
	public TELRELIN.GameData._HEROGROUPDATA_ m_HeroGroupData;
	
	public bool m_ForTeachAnimFlag = true; 
	
	void Start()
	{
		UIEventListener.Get(gameObject).onClick += SkipAnim;	
		
		// Each effect is parented to this window and reset to zero position, zero rotation and
		// unit scale, so it plays centred on the window.
		m_particle01 = GData.dataLoadManager.LoadObjectEx("7a", "ResDATA/SKILL/PIC/", false);
		if(m_particle01 != null)
		{
			m_particle01.transform.parent = transform;
			m_particle01.transform.localPosition = Vector3.zero;
			m_particle01.transform.eulerAngles = Vector3.zero;
			m_particle01.transform.localScale = UnityEngine.Vector3.one;
	        ParticleScaler.AddParticleScaler(m_particle01);
			Animator anim = m_particle01.GetComponent<Animator>();
			if(anim != null)
			{
				anim.enabled = true;
			}
		}
		m_particle01.gameObject.SetActive(true);

		
		GameObject obj = GData.dataLoadManager.LoadObjectEx("7b", "ResDATA/SKILL/PIC/", false);
		if(obj != null)
		{
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.eulerAngles = Vector3.zero;
			obj.transform.localScale = UnityEngine.Vector3.one;
	        ParticleScaler.AddParticleScaler(obj);
			Animator anim = obj.GetComponent<Animator>();
			if(anim != null)
			{
				anim.enabled = true;
			}
		}
		obj.gameObject.SetActive(true);
	}
	
	public IEnumerator ShowSuccessAnim(TELRELIN.Network.Protocols.GameClient.GameServer.M2C_UpdataLevelUp recvparam)
	{
		m_recvparam = recvparam;
		
		// Waits one frame before hiding the main screen.
		yield return null;
		
		MainScreen.self.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.1f);
		
		//等级准备
		m_animate.loop = false;
		m_animate.framesPerSecond = 8;
		// If the group data is null, the prefix set by the creator stays in place.
		if(m_HeroGroupData != null)
		{
			m_animate.namePrefix = m_HeroGroupData.uSDPicID + "h-";
		}
		//播放动画
		m_animate.Reset();
		
		GData.soundManager.PlaySound("facilitie_open", "ResDATA/SOUND", false);
		// Sounds are staggered by fixed waits, so the first phase lasts about 2 s in total.
		yield return new WaitForSeconds(0.1f);
		
		GData.soundManager.PlaySound("facility_upgrade", "ResDATA/SOUND", false);
		yield return new WaitForSeconds(0.4f);
		
		GData.soundManager.PlaySound("battle_charge03", "ResDATA/SOUND", false);
		yield return new WaitForSeconds(0.2f);
		
		GData.soundManager.PlaySound("click_door", "ResDATA/SOUND", false);
		yield return new WaitForSeconds(0.7f);
		
		GData.soundManager.PlaySound("facilitie_open", "ResDATA/SOUND", false);
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(ShowSuccessAnim2());
	}
	
	private void SkipAnim(GameObject obj)
	{
		if(m_particle01 != null
			&& m_particle02 == null)
		{
			MainScreen.self.gameObject.SetActive(false);
		
			// Stops the first phase's waits so that its own call to ShowSuccessAnim2 never runs;
			// the second phase therefore starts only once.
			StopAllCoroutines();
			
			GameObject.DestroyImmediate(m_particle01.gameObject);
			
			StartCoroutine(ShowSuccessAnim2());
		}
	}
	
	public IEnumerator ShowSuccessAnim2()
	{
		// The second-phase effect asset depends on the client's country setting.
		if(GData.GetCountry() == GameMainObject.Country.CH
			|| GData.GetCountry() == GameMainObject.Country.CHT
			|| GData.GetCountry() == GameMainObject.Country.CHL)
		{
			m_particle02 = GData.dataLoadManager.LoadObjectEx("9a", "ResDATA/SKILL/PIC/", false);
		}
		else
		{
			m_particle02 = GData.dataLoadManager.LoadObjectEx("8a", "ResDATA/SKILL/PIC/", false);
		}
		if(m_particle02 != null)
		{
			m_particle02.transform.parent = transform;
			m_particle02.transform.localPosition = Vector3.zero;
			m_particle02.transform.eulerAngles = Vector3.zero;
			m_particle02.transform.localScale = UnityEngine.Vector3.one;
	        ParticleScaler.AddParticleScaler(m_particle02);
			Animator anim = m_particle02.GetComponent<Animator>();
			if(anim != null)
			{
				anim.enabled = true;
			}
		}
		m_particle02.gameObject.SetActive(true);
		
		//等级开始变
		m_animate.loop = true;
		m_animate.framesPerSecond = 8;
		if(m_HeroGroupData != null)
		{
			m_animate.namePrefix = m_HeroGroupData.uSDPicID + "w-";
		}
		//播放动画
		m_animate.Reset();
		
		GData.soundManager.PlaySound("battle_buff02", "ResDATA/SOUND", false);
		
		yield return new WaitForSeconds(0.5f);
		
		// Switches to the "c-" frames played once; the 2.5 s wait gives them time to finish before
		// cleanup.
		m_animate.loop = false;
		m_animate.framesPerSecond = 8;
		if(m_HeroGroupData != null)
		{
			m_animate.namePrefix = m_HeroGroupData.uSDPicID + "c-";
		}
		//播放动画
		m_animate.Reset();
		
		yield return new WaitForSeconds(2.5f);
		
		MainScreen.self.gameObject.SetActive(true);
		//刷新显示
		GeneralWnd<HeroLevelUpWnd>.m_Self.UpdateWnd(m_recvparam.HeroData, (TELRELIN.Network.Protocols.GameClient.GameServer.C2M_LevelUpHero.HeroLeveUpType)m_recvparam.cResultType);
		// Cleared only after the level-up window has been refreshed.
		m_ForTeachAnimFlag = false;
		if(MainScreen.self.m_HeroWnd != null)
		{
			MainScreen.self.m_HeroWnd.m_SelectHero = m_recvparam.HeroData;
		}
		
		if(NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
			&& !GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_GUIDE_HERO_LEVEL_UP_FINISHED)
			&& NewHandWnd.m_Self.m_Group[1].uGroup == 39)
		{
		}
		else if (!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_NEW_GUIDE_FINISH))
		{
			NewHandWnd.ShowNewHand(24, null);
		}
		// Destroys this window immediately, which also ends this coroutine.
		GameObject.DestroyImmediate(gameObject);
	}
}
