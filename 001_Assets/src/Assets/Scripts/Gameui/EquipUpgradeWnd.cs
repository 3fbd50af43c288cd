/*
 * Shows one hero's weapon or armor upgrade screen: hero and equipment labels, one row of status
 * lights per stat (ATK, DEF, HP, CRIT), and a lid of two sliding halves that opens to reveal a
 * material slot area. Init or UpdateData fills the screen. Clicking a lid half runs
 * OnClickTheEightCo to open it. The slot area opens ItemSelectWnd, and AfertSelectItem filters the
 * picks and passes them to SetSelectItem, which refreshes price, slot icons and success odds. The
 * money button asks for confirmation, ClickYes posts C2M_SmithEquip, and AfterM2C_SmithEquip plays
 * the closing animation, which also empties the selection. m_bPlayingAnim and m_bPotOpen gate
 * clicks throughout.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.GameConstDef;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;

public class EquipUpgradeWnd : GeneralWnd<EquipUpgradeWnd>
{
	private const Int32 MAX_SELECT_NUM = 10;

	public UILabel m_UpgradeEquipSpend;//所需金钱

	public UILabel m_HeroName;
	public UILabel m_HeroLv;
	public UISprite m_HeroRank;
	public UISprite m_SuccessOddsPic;

	public UISprite m_HeroEquipPic;
	public UISprite m_HeroEquipType;
	public UILabel m_HeroEquipName;
	public UILabel m_HeroEquipRank;
	public Transform[] m_HeroEquipStatusArea;
	public UIGrid[] m_HeroEquipStatusAreaGrid;
	public UILabel m_SuccessOdds;

	public UILabel m_ItemNum;
	public GameObject[] m_Section;
	public UIPanel m_SectionPanel;
	public UISprite m_TheEightL;
	public UISprite m_TheEightR;
	public GameObject[] m_SteamObjs;
	public UISprite[] m_ItemPic;
	public UISprite[] m_ItemBG;
	public UIImageButton m_MoneyBtn;

	private int m_nMoneyPrice;
	Int32 nGetSuccessOdd;
	AlertYesNo m_AlertYesNoWnd;

	DB_HERO_DATA m_HeroDBData;
	_EQUIPDATA_ m_EquipData;
	Byte cEquipType;
	/// <summary>
	/// Materials currently chosen; the shared source for the price, the slot icons, the odds and
	/// the request sent by ClickYes.
	/// </summary>
	List<DB_ITEM_DATA> m_SelectItem;

	/// <summary>
	/// Set while the lid coroutine runs so that further lid clicks are ignored until it finishes.
	/// </summary>
	Boolean m_bPlayingAnim;
	Boolean m_bPotOpen;
	Boolean m_bShow;

	/// <summary>
	/// Lid half positions in local space: open moves each half 259 units out from centre, closed
	/// puts them 54 units past centre toward the opposite side.
	/// </summary>
	Vector3 m_TheEightLLocPos_Open = new Vector3(-259, 186, 0);
	Vector3 m_TheEightLLocPos_Close = new Vector3(54, 186, 0);
	Vector3 m_TheEightRLocPos_Open = new Vector3(259, 186, 0);
	Vector3 m_TheEightRLocPos_Close = new Vector3(-54, 186, 0);

	/// <summary>
	/// Tween components added at runtime to the steam objects; RemoveTweener destroys them so
	/// repeated openings do not pile up components.
	/// </summary>
	List<UITweener> m_GC_Tweener = new List<UITweener>();

	/// <summary>
	/// Clip rectangle of the slot panel when fully open (x, y centre, then width 720 and height
	/// 408); the opening animation grows the width toward 720 from almost zero.
	/// </summary>
	Vector4 m_clipRange = new Vector4(0f, -23f, 720, 408f);

	public EquipUpgradeWnd()
	{
	}
	
	void Start()
	{
		UIEventListener.Get(m_TheEightL.gameObject).onClick += OnClickTheEight;
		UIEventListener.Get(m_TheEightR.gameObject).onClick += OnClickTheEight;
		UIEventListener.Get(m_Section[1].gameObject).onClick += SelectItem;
	}

	void OnDisable()
	{
		RemoveTweener();
	}

	void RemoveTweener()
	{
		foreach (UITweener v in m_GC_Tweener)
		{
			if (v != null)
			{
				// Unity's overloaded null check also skips tweens that have already been destroyed
				// elsewhere.
				Destroy(v);
			}
		}
	}

	/// <summary>
	/// A null hero hides the window and returns before any state is touched.
	/// </summary>
	public void Init( DB_HERO_DATA heroDBData, Byte equipType)
	{
		if (heroDBData == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		// Countries not listed keep whatever sprite m_SuccessOddsPic already shows.
		switch (GData.GetCountry())
		{
			case GameMainObject.Country.FY:
			case GameMainObject.Country.TW:
			case GameMainObject.Country.TWT:
			case GameMainObject.Country.CH:
			case GameMainObject.Country.CHT:
			case GameMainObject.Country.CHL:
				{
					m_SuccessOddsPic.SetIconEx("Equip_SuccessOdds", "ui04", "ResDATA/ATLAS/", true);
				}
				break;
			case GameMainObject.Country.JP:
			case GameMainObject.Country.JPT:
				{
					m_SuccessOddsPic.SetIconEx("Equip_SuccessOdds_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
				}
				break;
		}

		if (!this.gameObject.activeSelf)
		{	
			this.gameObject.SetActive(true);
		}

		// Data Clear
		ClearData();
		
		m_HeroDBData = heroDBData;
		cEquipType = equipType;

		//---
		// Data Set
		//---

		if (equipType == 1 /* Equip.TYPE.WEAPON*/)
		{			
			m_EquipData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(heroDBData.uWeapon);
		}
		else if (equipType == 2 /* Equip.TYPE.ARMOR*/)
		{		
			m_EquipData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(heroDBData.uArmor);
		}

		ProtoHero protoData = new ProtoHero(heroDBData);

		m_HeroLv.text = _STRINGDATA_.GetString(177) + protoData.nLevel;
		m_HeroName.text = protoData.XmlData.pName;
		m_HeroRank.spriteName =	_HERODATA_.GetPicName(protoData.XmlData.cRank, GData.GetCountry().ToString());
		
		// The reinforcement values come from the weapon fields only for type 1; every other type
		// reads the armor fields.
		UInt32 nATK = equipType == 1 ? heroDBData.uWReinATK : heroDBData.uAReinATK;
		UInt32 nDEF = equipType == 1 ? heroDBData.uWReinDEF : heroDBData.uAReinDEF;
		UInt32 nHP = equipType == 1 ? heroDBData.uWReinHP : heroDBData.uAReinHP;
		UInt32 nCRIT = equipType == 1 ? heroDBData.uWReinCRIT : heroDBData.uAReinCRIT;

		m_HeroEquipName.text = m_EquipData.pName;
		m_HeroEquipRank.text = m_EquipData.cRank.ToString();
		m_HeroEquipPic.LoadAndSetIconEx(m_EquipData.pIcon, "item_icon", "ResDATA/ICON/", true, false);

		// 攻击力, 防御力, HP, CRIT

		#region 職業框選

		switch (m_EquipData.cAttrib)
		{
			case (Byte)_EQUIPDATA_.ATTRIB.R:
			{
				m_HeroEquipType.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
			}
			break;
			case (Byte)_EQUIPDATA_.ATTRIB.G:
			{
				m_HeroEquipType.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
			}
			break;
			case (Byte)_EQUIPDATA_.ATTRIB.B:
			{
				m_HeroEquipType.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
			}
			break;
		}

		#region 攻击力

		// Index 0 to 3 of m_HeroEquipStatusArea map to ATK, DEF, HP and CRIT. Each row gets one
		// StatusLight per cap slot, so uATKCap 5 creates lights for slots 0 to 4, each given the
		// current ATK reinforcement value.
		for (Int32 i = 0; i < m_HeroEquipStatusArea.Length; i++)
		{
			switch (i)
			{
				case 0:
				{
					for (UInt32 j = 0; j < m_EquipData.uATKCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nATK, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 1:
				{
					for (UInt32 j = 0; j < m_EquipData.uDEFCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nDEF, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 2:
				{
					for (UInt32 j = 0; j < m_EquipData.uHPCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nHP, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 3:
				{
					for (UInt32 j = 0; j < m_EquipData.uCRITCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nCRIT, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;
			}
		}
		#endregion
		
		#endregion

		// An empty list resets the slot icons, the count and the odds before the price is
		// computed, and SwitchPot(false) then snaps the lid shut and hides the slot area.
		SetSelectItem(new List<DB_ITEM_DATA>());
		SwitchPot(false);
		SetPrice();
		m_bPlayingAnim = false;
	

		m_ItemNum.text = "0/" + MAX_SELECT_NUM;
		m_SuccessOdds.text = "0%";

		foreach (GameObject v in m_SteamObjs)
		{
			v.SetActive(false);
		}

		return;
	}

	/// <summary>
	/// Same refresh as Init, except that it leaves the odds sprite, the job icon and the lid state
	/// as they are.
	/// </summary>
	public void UpdateData(DB_HERO_DATA heroDBData, Byte equipType)
	{
		if (heroDBData == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		if (!this.gameObject.activeSelf)
		{	
			this.gameObject.SetActive(true);
		}

		// Data Clear
		ClearData();
		
		m_HeroDBData = heroDBData;
		cEquipType = equipType;

		//---
		// Data Set
		//---

		if (equipType == 1 /* Equip.TYPE.WEAPON*/)
		{	
			m_EquipData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(heroDBData.uWeapon);
		}
		else if (equipType == 2 /* Equip.TYPE.ARMOR*/)
		{	
			m_EquipData = _GAMEDATA_<UInt32, _EQUIPDATA_>.GetData(heroDBData.uArmor);
		}

		ProtoHero protoData = new ProtoHero(heroDBData);

		m_HeroLv.text = _STRINGDATA_.GetString(177) + protoData.nLevel;
		m_HeroName.text = protoData.XmlData.pName;
		m_HeroRank.spriteName =	_HERODATA_.GetPicName(protoData.XmlData.cRank, GData.GetCountry().ToString());

		UInt32 nATK = equipType == 1 ? heroDBData.uWReinATK : heroDBData.uAReinATK;
		UInt32 nDEF = equipType == 1 ? heroDBData.uWReinDEF : heroDBData.uAReinDEF;
		UInt32 nHP = equipType == 1 ? heroDBData.uWReinHP : heroDBData.uAReinHP;
		UInt32 nCRIT = equipType == 1 ? heroDBData.uWReinCRIT : heroDBData.uAReinCRIT;

		m_HeroEquipName.text = m_EquipData.pName;
		m_HeroEquipRank.text = m_EquipData.cRank.ToString();
		m_HeroEquipPic.LoadAndSetIconEx(m_EquipData.pIcon, "item_icon", "ResDATA/ICON/", true, false);

		#region 変化

		for (Int32 i = 0; i < m_HeroEquipStatusArea.Length; i++)
		{
			switch (i)
			{
				case 0:
				{
					for (UInt32 j = 0; j < m_EquipData.uATKCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nATK, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 1:
				{
					for (UInt32 j = 0; j < m_EquipData.uDEFCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nDEF, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 2:
				{
					for (UInt32 j = 0; j < m_EquipData.uHPCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nHP, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;

				case 3:
				{
					for (UInt32 j = 0; j < m_EquipData.uCRITCap; ++j)
					{
						StatusLight.Create(m_HeroEquipStatusArea[i], nCRIT, j);
					}

					m_HeroEquipStatusAreaGrid[i].Reposition();
				}
				break;
			}
		}
		#endregion

		SetSelectItem(new List<DB_ITEM_DATA>());
		SetPrice();
		m_bPlayingAnim = false;
	

		m_ItemNum.text = "0/" + MAX_SELECT_NUM;
		m_SuccessOdds.text = "0%";

		foreach (GameObject v in m_SteamObjs)
		{
			v.SetActive(false);
		}

		return;
	}

	/// <summary>
	/// Clears labels and icons and removes every status light so that Init or UpdateData can
	/// rebuild the rows from scratch.
	/// </summary>
	public void ClearData()
	{
		m_HeroLv.text = "LV.";
		m_HeroName.text = string.Empty;
		m_HeroRank.atlas = null;
		
		m_HeroEquipName.text = string.Empty;
		m_HeroEquipRank.text = string.Empty;
		m_HeroEquipPic.atlas = null;

		for (Int32 i = 0; i < m_HeroEquipStatusArea.Length; i++)
		{
			switch (i)
			{
				case 0:
				{
					for (Int32 j = 0; j < m_HeroEquipStatusArea[i].gameObject.transform.childCount; j++)
					{	
						// Destroy only takes effect at the end of the frame, so childCount stays
						// stable during this loop.
						Destroy(m_HeroEquipStatusArea[i].gameObject.transform.GetChild(j).gameObject);						
					}

					// Unparenting right away keeps the lights that are being destroyed out of the
					// grid when the new lights are created and Reposition runs in the same frame.
					m_HeroEquipStatusArea[i].gameObject.transform.DetachChildren();
				}
				break;

				case 1:
				{
					for (Int32 j = 0; j < m_HeroEquipStatusArea[i].gameObject.transform.childCount; j++)
					{	
						Destroy(m_HeroEquipStatusArea[i].gameObject.transform.GetChild(j).gameObject);						
					}

					m_HeroEquipStatusArea[i].gameObject.transform.DetachChildren();
				}
				break;

				case 2:
				{
					for (Int32 j = 0; j < m_HeroEquipStatusArea[i].gameObject.transform.childCount; j++)
					{	
						Destroy(m_HeroEquipStatusArea[i].gameObject.transform.GetChild(j).gameObject);						
					}

					m_HeroEquipStatusArea[i].gameObject.transform.DetachChildren();
				}
				break;

				case 3:
				{
					for (Int32 j = 0; j < m_HeroEquipStatusArea[i].gameObject.transform.childCount; j++)
					{	
						Destroy(m_HeroEquipStatusArea[i].gameObject.transform.GetChild(j).gameObject);						
					}

					m_HeroEquipStatusArea[i].gameObject.transform.DetachChildren();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Sets the lid pose instantly with no animation; the coroutine calls this at the end to fix
	/// the final state.
	/// </summary>
	void SwitchPot(Boolean bOpen)
	{
		m_bPotOpen = bOpen;

		if (m_bPotOpen)
		{	
			m_TheEightL.transform.localPosition = m_TheEightLLocPos_Open;
			m_TheEightR.transform.localPosition = m_TheEightRLocPos_Open;
			m_SectionPanel.clipRange = m_clipRange;

			if (!m_Section[1].gameObject.activeSelf)
			{
				m_Section[1].gameObject.SetActive(true);
			}
		}
		else
		{
			m_TheEightL.transform.localPosition = m_TheEightLLocPos_Close;
			m_TheEightR.transform.localPosition = m_TheEightRLocPos_Close;

			if ( m_Section[1].gameObject.activeSelf)
			{
				m_Section[1].gameObject.SetActive(false);
			}
		}
	}	

	void SetPrice()
	{
		// The price is 0 while there is no list; otherwise the item data table computes it from
		// the selected items.
		m_nMoneyPrice = m_SelectItem == null ? 0 : _ITEMDATA_.GetUpgradeCostMoney(m_SelectItem.ToArray());
		m_UpgradeEquipSpend.text = _STRINGDATA_.GetString(101) + m_nMoneyPrice;
	}

	/// <summary>
	/// Only opens the lid, and only from the closed, idle state; closing happens through
	/// AfterM2C_SmithEquip.
	/// </summary>
	void OnClickTheEight( GameObject go )
	{
		if (m_bPlayingAnim)
		{
			return;
		}

		if (m_bPotOpen)
		{
			return;
		}

		m_bPlayingAnim = true;
		StartCoroutine(OnClickTheEightCo(true));
	}	

	/// <summary>
	/// A null list only zeroes the odds text and leaves the price, count and slots as they were.
	/// </summary>
	public void SetSelectItem( List<DB_ITEM_DATA> list)
	{
		m_SelectItem = list;

		if (list == null)
		{
			m_SuccessOdds.text = "0%";
			return;
		}

		SetPrice();

		m_ItemNum.text = m_SelectItem.Count + "/" + MAX_SELECT_NUM;

		// Slots below the selection count show item icons and the rest show the unselected frame;
		// with 3 items and 10 slots, slots 0 to 2 get icons and 3 to 9 get Equip_Unselect.
		for (Int32 i = 0; i < m_ItemPic.Length; i++)
		{
			if ( i < m_SelectItem.Count)
			{
				_ITEMDATA_ item	= _GAMEDATA_<UInt32, _ITEMDATA_>.GetData(m_SelectItem[i].uXID);

				m_ItemBG[i].LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);				
				m_ItemPic[i].LoadAndSetIconEx(item.pIcon, "item_icon", "ResDATA/ICON/", true, false);				
			}
			else
			{
				m_ItemPic[i].atlas = null;

				m_ItemBG[i].LoadAndSetIconEx("Equip_Unselect", "ui04", "ResDATA/ATLAS/", true, true);
			}
		}

		// The odds are truncated to an integer percentage and kept in nGetSuccessOdd.
		Int32 nSuccessOdd = (Int32)_ITEMDATA_.GetGetUpgradeOdds(m_SelectItem.ToArray(), m_HeroDBData, cEquipType);
		nGetSuccessOdd = nSuccessOdd;
		m_SuccessOdds.text = nSuccessOdd + "%";
	}

	/// <summary>
	/// bOpen true plays steam puffs and slides the lid open while the clip widens; false slides it
	/// closed and empties the selection. In both cases the coroutine finishes by fixing the pose
	/// through SwitchPot, clearing m_bPlayingAnim and removing the added tweens.
	/// </summary>
	IEnumerator OnClickTheEightCo( Boolean bOpen)
	{
		GData.soundManager.PlaySound("facilitie_open", "ResDATA/SOUND");

		foreach (GameObject obj in m_SteamObjs)
		{
			obj.SetActive(false);
		}

		if (bOpen)
		{
			// The loop below touches indices 0 to 3, so m_SteamObjs must hold at least four
			// objects.
			m_SteamObjs[0].SetActive(true);
			m_SteamObjs[1].SetActive(true);
			
			for (int i = 0; i < 4; ++i)
			{
				m_SteamObjs[i].SetActive(true);

				TweenPosition TP_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenPosition>();
				TweenAlpha TA_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenAlpha>();
				TweenScale TS_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenScale>();

				TP_Obj.duration = 1.0f;
				TA_Obj.from = 1.0f;
				TA_Obj.to = 0.0f;
				TA_Obj.duration = 1.0f;

				TS_Obj.from = new Vector3( 0.5f, 0.5f, 1.0f);
				TS_Obj.duration = 1.5f;

				if (i == 0)
				{
					TP_Obj.from = new Vector3( -200, 140, 0);
					TP_Obj.to = new Vector3( -500, 440, 0);
					TS_Obj.to = new Vector3( 4, 6, 4);
				}
				else if (i == 1)
				{
					TP_Obj.from = new Vector3( 200, 140, 0);
					TP_Obj.to = new Vector3( 500, 440, 0);
					TS_Obj.to = new Vector3( 4, 6, 4);
				}
				else if (i == 2)
				{
					TP_Obj.from = new Vector3( -180, 140, -1);
					TP_Obj.to = new Vector3( -480, 440, -1);
					TS_Obj.to = new Vector3( 4, 4, 4);
				}
				else if (i == 3)
				{
					TP_Obj.from = new Vector3( 180, 140, -1);
					TP_Obj.to = new Vector3( 480, 440, -1);
					TS_Obj.to = new Vector3( 4, 4, 4);
				}

				m_SteamObjs[i].transform.localPosition = TP_Obj.from;						
				m_GC_Tweener.Add(TP_Obj);
				m_GC_Tweener.Add(TA_Obj);
				m_GC_Tweener.Add(TS_Obj);

				// The puffs start in pairs: left and right together, then a 0.1 s pause after each
				// pair.
				if (i % 2 == 1)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}

			yield return new WaitForSeconds(0.2f);
			m_Section[1].gameObject.SetActive(true);

			float fStartTime = Time.time;
			float fPlayTime = 0.2f;

			// Over 0.2 s each half moves to 7 units beyond its open position. At t 0.5 the left
			// half is near (-159.5, 186, 0), halfway between 54 and -266.
			while (fStartTime + fPlayTime > Time.time)
			{
				float t = (Time.time - fStartTime) / fPlayTime;
				m_TheEightL.transform.localPosition = Vector3.Lerp( m_TheEightLLocPos_Close, m_TheEightLLocPos_Open + new Vector3(-7,0,0), t);
				m_TheEightR.transform.localPosition = Vector3.Lerp( m_TheEightRLocPos_Close, m_TheEightRLocPos_Open + new Vector3(7,0,0), t);
				// The z value 0.000001 gives the panel an almost zero width to start from, so the
				// slots appear to open from the middle.
				m_SectionPanel.clipRange = Vector4.Lerp( new Vector4(m_clipRange.x, m_clipRange.y,0.000001f , m_clipRange.w), m_clipRange, t);

				yield return null;
			}

			m_SectionPanel.clipRange = m_clipRange;

			fStartTime = Time.time;
			fPlayTime = 0.1f;

			// The 0.1 s settle pass moves both halves back from the overshoot to their exact open
			// positions.
			while (fStartTime + fPlayTime > Time.time)
			{
				float t = (Time.time - fStartTime) / fPlayTime;
				m_TheEightL.transform.localPosition = Vector3.Lerp( m_TheEightLLocPos_Open + new Vector3(-7,0,0), m_TheEightLLocPos_Open, t);
				m_TheEightR.transform.localPosition = Vector3.Lerp( m_TheEightRLocPos_Open + new Vector3(7,0,0), m_TheEightRLocPos_Open, t);				

				yield return null;
			}

			m_TheEightL.transform.localPosition = m_TheEightLLocPos_Open;
			m_TheEightR.transform.localPosition = m_TheEightRLocPos_Open;
			yield return new WaitForSeconds(0.4f);			
		}   
		else
		{
			float fStartTime = Time.time;
			float fPlayTime = 0.2f;

			while (fStartTime + fPlayTime > Time.time)
			{
				float t = (Time.time - fStartTime) / fPlayTime;
				m_TheEightL.transform.localPosition = Vector3.Lerp( m_TheEightLLocPos_Open + new Vector3(-7,0,0), m_TheEightLLocPos_Close, t);
				m_TheEightR.transform.localPosition = Vector3.Lerp( m_TheEightRLocPos_Open + new Vector3(7,0,0), m_TheEightRLocPos_Close, t);				
				m_SectionPanel.clipRange = Vector4.Lerp( new Vector4(m_clipRange.x, m_clipRange.y, 0.000001f, m_clipRange.w), m_clipRange, t);

				yield return null;
			}

			SetSelectItem(new List<DB_ITEM_DATA>());
			m_SuccessOdds.text = "0%";
		}

		SwitchPot(bOpen);
		m_bPlayingAnim = false;

		RemoveTweener();
	}

	void OnClickMoneyBtn(System.Object obj)
	{
		// Nothing to pay for without materials.
		if (m_SelectItem == null || m_SelectItem.Count == 0)
		{
			return;
		}

		// Destroys any earlier dialog first, so only one confirmation is on screen.
		if (m_AlertYesNoWnd != null)
		{
			Destroy(m_AlertYesNoWnd.gameObject);
		}		
	
		m_AlertYesNoWnd = AlertYesNo.Create(this.transform, new Vector3(0,-186.5f,-50), string.Format(_STRINGDATA_.GetString(1270), m_nMoneyPrice, _STRINGDATA_.GetString(101)), new AlertYesNo.OnCallBack(ClickYes), null);
	}

	/// <summary>
	/// Sends the unique IDs of the selected items together with the price already shown in the
	/// dialog; the result comes back through AfterM2C_SmithEquip.
	/// </summary>
	void ClickYes()
	{
		List<Int64> items = new List<Int64>();

		foreach ( DB_ITEM_DATA item in m_SelectItem)
		{
			items.Add(item.lUniqID);
		}

		NetworkTask.PostPacket(new C2M_SmithEquip()
		{ 
			lHeroUID = m_HeroDBData.lUniqID, 
			lUpgradeItemUIDs = items.ToArray(),
			nCostMoney = m_nMoneyPrice,
			cEquipType = this.cEquipType
		});

		GData.soundManager.PlaySound("facilitie_close", "ResDATA/SOUND");
	}

	void SelectItem(System.Object obj)
	{		
		ItemSelectWnd.Create(base.transform, new Vector3(0,0,-200), ItemSelectWnd.SelectType.CHECK, ItemMenu.SelectType.SelectReinforce, AfertSelectItem, FilterItem);
	}

	void AfertSelectItem(DB_ITEM_DATA[] itemObjs)
	{
		// Rebuilds m_SelectItem in place from what the selection window returned.
		m_SelectItem.Clear();
		List<DB_ITEM_DATA> items = itemObjs.ToList();

		foreach (DB_ITEM_DATA item in items)
		{
			if (item == null)
			{
				continue;
			}

			_ITEMDATA_ DB_ITEM_DATA = _GAMEDATA_<UInt32, _ITEMDATA_>.GetData(item.uXID);
			// Keeps only items that have data, are of type WEAPON, ARMOR or HELP, and have nSPVal
			// above 0. For example, an ARMOR item with nSPVal 0 is dropped.
			if( DB_ITEM_DATA == null ||
				(DB_ITEM_DATA.cType != ITEM_TYPE.WEAPON &&
				DB_ITEM_DATA.cType != ITEM_TYPE.ARMOR &&
				DB_ITEM_DATA.cType != ITEM_TYPE.HELP) || 
				DB_ITEM_DATA.nSPVal <=  0)
			{
				continue;
			}

			m_SelectItem.Add(item);
		}

		SetSelectItem(m_SelectItem);

		// With no valid items the click listener is removed from the money button, so it does
		// nothing until materials are chosen again.
		if (m_SelectItem.Count == 0)
		{
			DestroyImmediate(m_MoneyBtn.gameObject.GetComponent<UIEventListener>());
		}
		else
		{
			UIEventListener.Get(m_MoneyBtn.gameObject).onClick += OnClickMoneyBtn;
		}
	}

	Boolean FilterItem(DB_ITEM_DATA itemObj)
	{		
		return true;
	}

	/// <summary>
	/// Called after the server answers the upgrade. The lid snaps shut first through SwitchPot,
	/// then the closing animation plays and empties the selection.
	/// </summary>
	public void AfterM2C_SmithEquip(Int32 nAddExp)
	{
		SwitchPot(false);
		m_bPlayingAnim = true;
		StartCoroutine(OnClickTheEightCo(false));
	}

	public void ObjShow(Boolean bShow)
	{
		m_bShow = bShow;

		if (bShow)
		{
			if( !this.gameObject.activeSelf)
			{
				this.gameObject.SetActive( true);
			}

			// Sets the main screen title and background for this screen each time it is shown.
			MainScreen.self.ChangeTitleAndBg( 1102, "mainscreen_title_blue", "mainscreen_bg", "ui01");
		}
		else
		{
			if (this.gameObject.activeSelf)
			{
				this.gameObject.SetActive( false);
			}
		}
	}
}
