/*
 * Shows a level-up popup. Create loads the prefab under the main panel, stores it in m_Self, fills
 * the labels from the old and current level, then starts the hero animation and a sound. Play
 * switches the hero sprite animation after a delay and turns on an alpha pulse, which Update runs
 * across m_AlphaAniSprites. The return button either closes the popup or, for some countries and
 * levels, first asks a yes/no question. Each answer posts a C2M_FBShare packet, runs m_CloseDo and
 * destroys the popup.
 */
using Facebook;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LvUpTip : MonoBehaviour
{
	/// <summary>
	/// Callback run just before the popup is destroyed, on every close path.
	/// </summary>
	public delegate void CloseDo();

	public static LvUpTip m_Self;

	public UILabel m_CostOldValue;

	public UILabel m_CostNowValue;

	public UILabel m_TPOldValue;

	public UILabel m_TPNowValue;

	public UILabel m_Comment;

	public UILabel m_OldLv;

	public UILabel m_NowLv;

	public LvUpTip.CloseDo m_CloseDo;

	public UISprite m_ReturnBtnPic;

	public GameObject m_ReturnBtn;

	public UISpriteAnimation m_animate;

	private bool m_bStartAlphaAnim;

	private float m_fLastStartTime;

	/// <summary>
	/// Seconds for one pass of the alpha pulse over all sprites.
	/// </summary>
	private float m_fCycleTime = 1.5f;

	public List<UISprite> m_AlphaAniSprites = new List<UISprite>();

	/// <summary>
	/// Previous level, compared with the current level by SetData and Return. Nothing in this class
	/// writes it, so it must be set before Create.
	/// </summary>
	public static int n_OldLevel = 1;

	private void Start()
	{
		GameObject gameObject;
		// Picks one of two effect prefabs by country group. It is attached at this object's origin
		// with zero rotation and unit scale, and its Animator is enabled.
		if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
		{
			gameObject = GData.dataLoadManager.LoadObjectEx("9b", "ResDATA/SKILL/PIC/", false);
		}
		else
		{
			gameObject = GData.dataLoadManager.LoadObjectEx("8b", "ResDATA/SKILL/PIC/", false);
		}
		if (null != gameObject)
		{
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.eulerAngles = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			ParticleScaler.AddParticleScaler(gameObject);
			Animator component = gameObject.GetComponent<Animator>();
			if (null != component)
			{
				component.enabled = true;
			}
		}
		GameMainObject.Country country = GData.GetCountry();
		// The country selects the return button sprite; countries not listed keep the prefab's
		// sprite.
		switch (country)
		{
		case GameMainObject.Country.FY:
		case GameMainObject.Country.TW:
		case GameMainObject.Country.TWT:
		case GameMainObject.Country.CH:
		case GameMainObject.Country.CHT:
		case GameMainObject.Country.CHL:
			this.m_ReturnBtnPic.SetIconEx("m_BackPic", "ui_common01", "ResDATA/ATLAS/", true);
			break;
		case GameMainObject.Country.JP:
		case GameMainObject.Country.JPT:
			this.m_ReturnBtnPic.SetIconEx("m_BackPic_JP", "ui_common01", "ResDATA/ATLAS/", true);
			break;
		}
		gameObject.gameObject.SetActive(true);
	}

	private void Update()
	{
		if (this.m_bStartAlphaAnim)
		{
			// Restarts the cycle once m_fCycleTime has passed since the last start.
			if (this.m_fLastStartTime + this.m_fCycleTime <= Time.time)
			{
				this.m_fLastStartTime = Time.time;
			}
			// Each sprite owns an equal time slot. Only the sprite whose slot holds the current
			// time brightens, along a half sine from 0.2 up to 1.0 and back, while the rest stay
			// at 0.2. With 3 sprites each slot is 0.5 s; at 0.75 s into the cycle, slot 1 is at
			// phase 0.5, so alpha = 0.2 + sin(π·0.5)·0.8 = 1.0.
			float num2 = this.m_fCycleTime / (float)this.m_AlphaAniSprites.Count;
			int num3 = (int)((Time.time - this.m_fLastStartTime) / num2);
			int i = 0;
			while (i < this.m_AlphaAniSprites.Count)
			{
				if (i != num3)
				{
					this.m_AlphaAniSprites[i].alpha = 0.2f;
				}
				else
				{
					float num4 = (Time.time - this.m_fLastStartTime) % num2 / num2;
					this.m_AlphaAniSprites[i].alpha = 0.2f + Mathf.Sin(3.14159274f * num4) * 0.8f;
				}
				i++;
			}
		}
	}

	public void PlayAnim()
	{
		base.StartCoroutine(this.Play());
	}

	/// <summary>
	/// After 1.6 s, switches the loop to the hero's other frame prefix and restarts it. 0.1 s later
	/// it starts the alpha pulse in Update.
	/// </summary>
	private IEnumerator Play()
	{
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(0.6f);
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA mainHero = GData.PlayerParams.GetMainHero();
		ProtoHero protoHero = new ProtoHero(mainHero);
		this.m_animate.namePrefix = protoHero.GroupData.uSDPicID + "c-00";
		this.m_animate.Reset();
		yield return new WaitForSeconds(0.1f);
		this.m_bStartAlphaAnim = true;
	}

	public static LvUpTip Create(LvUpTip.CloseDo CloseDo = null)
	{
		// Parents the popup under the main panel at z -1500 and records it as the static m_Self.
		GameObject gameObject = GData.dataLoadManager.LoadObject("LvUpTip", "ResGUI/MainScreen/");
		LvUpTip component = gameObject.GetComponent<LvUpTip>();
		gameObject.transform.parent = GData.m_MainPanel.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, -1500f);
		LvUpTip.m_Self = component;
		component.m_CloseDo = CloseDo;
		UIEventListener.Get(component.m_ReturnBtn).onClick = new UIEventListener.VoidDelegate(component.Return);
		component.SetData();
		// The object is activated before PlayAnim because Unity cannot start a coroutine on an
		// inactive object. SetData runs first so the labels are filled before display.
		NGUITools.SetActive(component.gameObject, true);
		component.PlayAnim();
		GData.soundManager.PlaySound("facilitie_levelup", "ResDATA/SOUND", false);
		// For two country values and the listed channels, passes the login ID, name, level and
		// points to the native level-up hook.
		if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT)
		{
			GameMainObject.Channels channels = GData.GetChannels();
			switch (channels)
			{
			case GameMainObject.Channels.UC:
			case GameMainObject.Channels.BAIDU:
			case GameMainObject.Channels.CH360:
			case GameMainObject.Channels.MI:
			case GameMainObject.Channels.SINA:
			case GameMainObject.Channels.CH178:
			case GameMainObject.Channels.CH766:
			case GameMainObject.Channels.PTBUS:
			case GameMainObject.Channels.LJ:
			case GameMainObject.Channels.WDJ:
				TELRELIN.Native.UCLevelUp(TitleTask.m_lLoginID.ToString(), GData.PlayerParams.m_SelfData.pName, GData.PlayerParams.m_SelfData.nLevel.ToString(), GData.PlayerParams.GetPoints().ToString());
				break;
			}
		}
		return component;
	}

	private void SetData()
	{
		// Shows old against current level, with the party cost and tech point values read from the
		// level tables for each. The comment text uses string 6000 + level, so level 12 reads
		// string 6012.
		this.m_OldLv.text = _STRINGDATA_.GetString(172u) + LvUpTip.n_OldLevel;
		this.m_NowLv.text = _STRINGDATA_.GetString(172u) + GData.PlayerParams.m_SelfData.nLevel;
		this.m_CostOldValue.text = _EXPDATA_.g_PartyCostPoint.GetExp(LvUpTip.n_OldLevel).ToString();
		this.m_CostNowValue.text = _EXPDATA_.g_PartyCostPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel).ToString();
		this.m_TPOldValue.text = _EXPDATA_.g_TechPoint.GetExp(LvUpTip.n_OldLevel).ToString();
		this.m_TPNowValue.text = _EXPDATA_.g_TechPoint.GetExp(GData.PlayerParams.m_SelfData.nLevel).ToString();
		this.m_Comment.text = _STRINGDATA_.GetString((uint)(6000 + GData.PlayerParams.m_SelfData.nLevel)) + "\n" + _STRINGDATA_.GetString(5706u);
		TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA mainHero = GData.PlayerParams.GetMainHero();
		ProtoHero protoHero = new ProtoHero(mainHero);
		this.m_animate.gameObject.SetActive(true);
		// Loads the hero's first frame and sets up an 8 fps looping animation, moved down by the
		// hero's Y offset.
		this.m_animate.targetSprite.LoadAndSetIconEx(protoHero.GroupData.uSDPicID + "w-00", protoHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + protoHero.GroupData.pPicPath + "/", true, true);
		this.m_animate.namePrefix = protoHero.GroupData.uSDPicID + "w-";
		this.m_animate.framesPerSecond = 8;
		this.m_animate.transform.localPosition = new Vector3(0f, (float)(-(float)protoHero.GroupData.nOffsetY), 0f);
		this.m_animate.loop = true;
	}

	private void Return(GameObject Obj)
	{
		// A level divisible by 5 in TW/TWT asks the share question first. For example, going from
		// old level 9 to new level 15 hits this branch, so the later check for passing level 11 is
		// skipped. Both prompt paths leave the popup open; their answer handlers close it.
		if (GData.PlayerParams.m_SelfData.nLevel % 5 == 0 && (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT))
		{
			base.StartCoroutine(this.clickShareBtn());
		}
		else if (LvUpTip.n_OldLevel < 11 && GData.PlayerParams.m_SelfData.nLevel >= 11 && _STRINGDATA_.GetString(170u) != null && (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT) && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SNSWITCH_REMINDER))
		{
			base.StartCoroutine(this.clickFiveStarBtn());
		}
		else
		{
			if (this.m_CloseDo != null)
			{
				this.m_CloseDo();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private IEnumerator clickShareBtn()
	{
		AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _STRINGDATA_.GetString(214u), new AlertYesNo.OnCallBack(this.clickShareBtnYes), new AlertYesNo.OnCallBack(this.clickShareBtnNo), string.Empty, string.Empty, false, false, false);
		yield break;
	}

	private static void FBShareCallBack(FBResult result)
	{
		// A null result posts nothing. Otherwise an error and a success post the share report with
		// different cFBType values.
		if (result == null)
		{
			return;
		}
		if (result.Error != null)
		{
			NetworkTask.PostPacket(new C2M_FBShare
			{
				cShareType = 2,
				lValue = GData.PlayerParams.m_SelfData.nLevel,
				cFBType = 3
			}, null, null);
		}
		else
		{
			NetworkTask.PostPacket(new C2M_FBShare
			{
				cShareType = 2,
				lValue = GData.PlayerParams.m_SelfData.nLevel,
				cFBType = 1
			}, null, null);
		}
	}

	private void clickShareBtnYes()
	{
		// Builds the share title and a description formatted with the current level, starts the
		// share, then closes the popup.
		string title = _STRINGDATA_.GetString(205u);
		string description = string.Format(_STRINGDATA_.GetString(206u), GData.PlayerParams.m_SelfData.nLevel);
		base.StartCoroutine(GameMainObject.ShareToFB(title, description, new FacebookDelegate(LvUpTip.FBShareCallBack)));
		if (this.m_CloseDo != null)
		{
			this.m_CloseDo();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void clickShareBtnNo()
	{
		// Declining posts the share report with cFBType 2, then closes the popup.
		NetworkTask.PostPacket(new C2M_FBShare
		{
			cShareType = 2,
			lValue = GData.PlayerParams.m_SelfData.nLevel,
			cFBType = 2
		}, null, null);
		if (this.m_CloseDo != null)
		{
			this.m_CloseDo();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator clickFiveStarBtn()
	{
		AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _STRINGDATA_.GetString(220u), new AlertYesNo.OnCallBack(this.clickFiveStarBtnYes), new AlertYesNo.OnCallBack(this.clickFiveStarNo), string.Empty, string.Empty, false, false, false);
		yield break;
	}

	private void clickFiveStarBtnYes()
	{
		// Opens the URL held in string 170, which Return already checked is not null. It then
		// reports the answer and closes the popup.
		Application.OpenURL(_STRINGDATA_.GetString(170u));
		Debug.Log("clickFiveStarBtnYes STEP1");
		NetworkTask.PostPacket(new C2M_FBShare
		{
			cShareType = 6,
			lValue = GData.PlayerParams.m_SelfData.nLevel,
			cFBType = 4
		}, null, null);
		if (this.m_CloseDo != null)
		{
			this.m_CloseDo();
		}
		UnityEngine.Object.DestroyObject(base.gameObject);
	}

	private void clickFiveStarNo()
	{
		// Declining posts the report with cFBType 2, as the share prompt's No does, then closes
		// the popup.
		NetworkTask.PostPacket(new C2M_FBShare
		{
			cShareType = 6,
			lValue = GData.PlayerParams.m_SelfData.nLevel,
			cFBType = 2
		}, null, null);
		if (this.m_CloseDo != null)
		{
			this.m_CloseDo();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
