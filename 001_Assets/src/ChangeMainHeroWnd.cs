/*
 * Shows the player's profile panel: main hero portrait, name, level, experience progress, friend,
 * hero and item counts, achievements and guild, plus controls to change the main hero, edit the
 * profile message and rename. ObjShow makes the panel visible, loads the message once through
 * Init, then fills the rest through UpdateDate and SetData. Picking a new main hero or submitting
 * a new name or message only posts a packet to the server; the panel shows the result only when
 * UpdateDate or UpdateMessage runs again. Renaming depends on the country: a points check and
 * confirmation first, a direct name prompt, or nothing.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeMainHeroWnd : MonoBehaviour
{
	public UISprite m_HeroFace;

	public UISprite m_ExpBar;

	public UILabel m_PlayerName;

	public UILabel m_Exp_Precent;

	public UILabel m_Lv;

	public UILabel m_NextNeedLv;

	public UILabel m_FriendNum;

	public UILabel m_HeroNum;

	public UILabel m_ItemNum;

	public UILabel m_AchievementNum;

	public UILabel m_GuildName;

	public GameObject m_OpenSelectHeroWndBtn;

	public AlertHeroSelectWnd m_SelectHeroWnd;

	public UIInput m_Input;

	public GameObject m_WriteMessageBtn;

	public GameObject m_Rename;

	public GameObject m_InputNameWnd;

	/// <summary>
	/// Set by Init after the first UpdateMessage, so later shows keep whatever text is in the
	/// input.
	/// </summary>
	private bool m_bInit;

	/// <summary>
	/// Visibility flag that the parameterless ObjShow flips.
	/// </summary>
	private bool m_bShow;

	/// <summary>
	/// Wires the hero-select and rename buttons, and shows the rename button only for the countries
	/// OnRename handles. The Chinese regions hide it, and any other country keeps the prefab's
	/// setting.
	/// </summary>
	private void Start()
	{
		UIEventListener.Get(m_OpenSelectHeroWndBtn).onClick = OpenSelectHeroWnd;
		UIEventListener.Get(m_Rename).onClick = delegate { OnRename(); };
		switch (GData.GetCountry())
		{
		case GameMainObject.Country.FY:
		case GameMainObject.Country.TW:
		case GameMainObject.Country.TWT:
		case GameMainObject.Country.JP:
		case GameMainObject.Country.JPT:
			m_Rename.SetActive(true);
			break;
		case GameMainObject.Country.CH:
		case GameMainObject.Country.CHT:
		case GameMainObject.Country.CHL:
			m_Rename.SetActive(false);
			break;
		default:
			break;
		}
	}

	private void Update()
	{
	}

	private void Init()
	{
		if (!m_bInit)
		{
			UpdateMessage();
			m_bInit = true;
		}
	}

	public void UpdateMessage()
	{
		m_Input.label.text = GData.PlayerParams.m_SelfData.pMessage;
	}

	/// <summary>
	/// Toggle: calls ObjShow(bool) with the opposite of the current flag.
	/// </summary>
	public void ObjShow()
	{
		if (m_bShow)
		{
			ObjShow(bShow: false);
		}
		else
		{
			ObjShow(bShow: true);
		}
	}

	/// <summary>
	/// Showing sets the title, background and music, loads the message on the first show only, then
	/// refreshes every stat. Hiding only deactivates the object.
	/// </summary>
	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		if (bShow)
		{
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(value: true);
			}
			MainScreen.self.ChangeTitleAndBg(506u, "mainscreen_title", "mainscreen_bg", "ui01");
			GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
			Init();
			UpdateDate();
		}
		else if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Refreshing the stats also destroys any open hero picker and resets the title to the panel's
	/// own.
	/// </summary>
	public void UpdateDate()
	{
		SetData(GData.PlayerParams.GetMainHero());
		CloseSelectHeroWnd();
	}

	public void SetData(DB_HERO_DATA HeroDBData)
	{
		// The portrait uses the hero in m_HeroDatas whose IsMainHero() is true, not the argument.
		DB_HERO_DATA dB_HERO_DATA = GData.PlayerParams.m_HeroDatas.Values.ToList().Find((DB_HERO_DATA r) => r.IsMainHero());
		ProtoHero data = new ProtoHero(dB_HERO_DATA);
		if (data.XmlData != null && data.GroupData != null)
		{
			m_HeroFace.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + data.XmlData.uPicid + "/", SetIconCallBack, data, false, false);
		}
		m_PlayerName.text = GData.PlayerParams.m_SelfData.pName;
		m_Lv.text = GData.PlayerParams.m_SelfData.nLevel.ToString();
		// The friend cap is the base limit plus the tech bonus, for example 20 friends with limits
		// 30 and 5 gives "20/35".
		m_FriendNum.text = GData.PlayerParams.GetFriendNum() + "/" + (GData.PlayerParams.GetFriendLimit() + GData.PlayerParams.GetTechFriendLimitAdd());
		m_HeroNum.text = GData.PlayerParams.GetHeroHoldOn() + "/" + GData.PlayerParams.GetHeroLimit();
		m_ItemNum.text = GData.PlayerParams.GetItemHoldOn() + "/" + GData.PlayerParams.GetItemLimit();
		m_AchievementNum.text = GData.PlayerParams.m_SelfData.nAchievement.ToString();
		if (GData.PlayerParams.m_GuildInfo != null)
		{
			m_GuildName.text = GData.PlayerParams.m_GuildInfo.pName;
		}
		else
		{
			m_GuildName.text = string.Empty;
		}
		// Cumulative experience thresholds for the current and the next level.
		long exp = _EXPDATA_.g_PlayerExp.GetExp(GData.PlayerParams.m_SelfData.nLevel);
		long exp2 = _EXPDATA_.g_PlayerExp.GetExp(GData.PlayerParams.m_SelfData.nLevel + 1);
		// If both thresholds are equal, the bar is shown full, the remaining amount as 0, and the
		// method returns before dividing by zero.
		if (exp2 - exp == 0)
		{
			m_NextNeedLv.text = string.Format(_STRINGDATA_.GetString(1152u), "[FFFFFF]         0[-]");
			m_Exp_Precent.text = "100%";
			m_ExpBar.FillWidth = m_ExpBar.transform.localScale.x;
			return;
		}
		// Fraction of the current level already earned: with thresholds 100 and 200 and lExp 150
		// this gives 0.5, so "50%", 50 remaining padded left to ten characters, and a bar half the
		// sprite's x scale.
		float num = ((float)GData.PlayerParams.m_SelfData.lExp - (float)exp) / ((float)exp2 - (float)exp);
		m_Exp_Precent.text = (int)(num * 100f) + "%";
		m_NextNeedLv.text = string.Format(_STRINGDATA_.GetString(1152u), "[FFFFFF]" + (exp2 - GData.PlayerParams.m_SelfData.lExp).ToString().PadLeft(10, ' ') + "[-]");
		m_ExpBar.FillWidth = m_ExpBar.transform.localScale.x * num;
	}

	/// <summary>
	/// Runs after the face icon loads; it puts the pivot at top left and offsets the fixed position
	/// by the hero group's centre, then adds the face effect.
	/// </summary>
	private void SetIconCallBack(object obj)
	{
		ProtoHero protoHero = obj as ProtoHero;
		if (protoHero != null)
		{
			m_HeroFace.pivot = UIWidget.Pivot.TopLeft;
			m_HeroFace.transform.localPosition = new Vector3(178f, -563f, 30f) + new Vector3(protoHero.GroupData.nCenterX, protoHero.GroupData.nCenterY, 0f);
			HeroDetailWnd.SetFaceEffect(protoHero.XmlData, m_HeroFace.transform.parent, new Vector3(178f, -163f, 30f), bReset: true);
		}
	}

	/// <summary>
	/// Any earlier picker is destroyed before a new one is made, so only one exists. A back-key
	/// entry is registered for the picker.
	/// </summary>
	private void OpenSelectHeroWnd(GameObject Obj)
	{
		MainScreen.self.ChangeTitleAndBg(1160u, "mainscreen_title", "mainscreen_bg", "ui01");
		if (m_SelectHeroWnd != null)
		{
			UnityEngine.Object.DestroyImmediate(m_SelectHeroWnd.gameObject);
		}
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);
		m_SelectHeroWnd = AlertHeroSelectWnd.Create(base.transform, new Vector3(0f, 0f, -200f), HeroSelectWnd.WndSize.ROWS_4, 1, HeroSelectWnd.HeroNumType.TYPE_D, ChangeMainHero, HeroSelectWnd.FilterType.CHANGE_MAIN);
	}

	/// <summary>
	/// Only the first selected hero is sent; an empty selection sends nothing.
	/// </summary>
	private void ChangeMainHero(List<DB_HERO_DATA> HeroDatas)
	{
		if (HeroDatas.Count > 0)
		{
			NetworkTask.PostPacket(new C2M_ChangeMainHero
			{
				lUniqID = HeroDatas[0].lUniqID
			});
		}
	}

	public void CloseSelectHeroWnd()
	{
		if (m_SelectHeroWnd != null)
		{
			UnityEngine.Object.DestroyImmediate(m_SelectHeroWnd.gameObject);
		}
		MainScreen.self.ChangeTitleAndBg(506u, "mainscreen_title", "mainscreen_bg", "ui01");
	}

	/// <summary>
	/// The text goes through the SQL word check, then the filter and reserved word checks; only
	/// text that passes all three is sent.
	/// </summary>
	private void OnSubmit()
	{
		if (Utility.IsSQLFilterWord(m_Input.text))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52u).pString, null, false);
		}
		else if (_GAMEDATA_.IsFilterWord(m_Input.text) || _GAMEDATA_.IsReservedWord(m_Input.text))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605u).pString, null, false);
		}
		else
		{
			NetworkTask.PostPacket(new C2M_ChangeMessage
			{
				pMessage = m_Input.text
			});
		}
	}

	private void OnRename()
	{
		// Drops any earlier name prompt so only one stays open.
		if (m_InputNameWnd != null)
		{
			UnityEngine.Object.Destroy(m_InputNameWnd.gameObject);
		}
		switch (GData.GetCountry())
		{
		case GameMainObject.Country.FY:
		case GameMainObject.Country.TW:
		case GameMainObject.Country.TWT:
		{
			// The rename price comes from special product 9202; with fewer points than that, only
			// an alert is shown.
			int num = (int)GData.PlayerParams.GetSpecialProduct(9202u).uShopProductPrice;
			if (GData.PlayerParams.GetPoints() < num)
			{
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(1216u), null, false);
			}
			else
			{
				// Saying yes opens the name prompt through ConfirmToChangeName.
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), string.Format(_STRINGDATA_.GetString(1185u), num), ConfirmToChangeName, null, string.Empty, string.Empty, false, false, false);
			}
			break;
		}
		case GameMainObject.Country.JP:
		case GameMainObject.Country.JPT:
			m_InputNameWnd = InputWnd.Create(MainScreen.self.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(8010u), _STRINGDATA_.GetString(8010u), _STRINGDATA_.GetString(9u), AfterRename, null, 8).gameObject;
			break;
		case GameMainObject.Country.CH:
		case GameMainObject.Country.CHT:
		case GameMainObject.Country.CHL:
			break;
		}
	}

	private void ConfirmToChangeName()
	{
		m_InputNameWnd = InputWnd.Create(MainScreen.self.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(8010u), _STRINGDATA_.GetString(8010u), _STRINGDATA_.GetString(9u), AfterRename, null, 8).gameObject;
	}

	/// <summary>
	/// Checks in order: SQL words, more than 8 characters (the same 8 passed to InputWnd.Create),
	/// then empty, filtered or reserved names; each failure shows an alert and sends nothing.
	/// </summary>
	private void AfterRename(string pStr)
	{
		if (Utility.IsSQLFilterWord(pStr))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52u).pString, null, false);
		}
		else if (pStr.Length > 8)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(55u), null, false);
		}
		else if (pStr == string.Empty || _GAMEDATA_.IsFilterWord(pStr) || _GAMEDATA_.IsReservedWord(pStr))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605u).pString, null, false);
		}
		else
		{
			NetworkTask.PostPacket(new C2M_Rename
			{
				new_name = pStr
			});
		}
	}
}
