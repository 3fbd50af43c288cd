/*
 * Runs a window that swaps a hero's weapon or armor for an item from the inventory. Init shows the
 * hero and the worn piece with its status lights and clears the replacement side. The change
 * button opens an item picker limited by FilterItem; AfertSelectItem validates the pick before
 * UpdateChangeEquipData fills the replacement side and its cost. The money button asks for
 * confirmation, and ClickYes posts the hero, the chosen item and the cost, all acting on whatever
 * hero and slot Init last set.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

// Change equip wnd.
public class EquipChangeWnd: GeneralWnd<EquipChangeWnd>
{
	/// <summary>
	/// ClearChangeEquip compares its argument with ALL: ALL wipes both the worn and the replacement
	/// side, while CHANGE wipes only the replacement side.
	/// </summary>
	public enum ClearType : byte
	{
		ALL = 0,
		CHANGE = 1,
	}

	/// <summary>
	/// Each value is passed to _STRINGDATA_.GetString as the id of the alert text shown when a pick
	/// fails the matching check in AfertSelectItem.
	/// </summary>
	public enum SelectErrorType : uint
	{
	    ERROR_EQUIP_DATA = 1248u,
	    ERROR_HERO_DATA = 1249u,
		DIFFERENT_ATTRIB = 1250u,
		DIFFERENT_EQUIP_TYPE = 1251u,
		EQUIP_LOW_RANK = 1252u,
		SAME_EQUIP = 1253u,
	}

	// UI Var.
	public UILabel m_ChangeEquipSpend;
	public UILabel m_HeroName;
	public UILabel m_ChangeEquipTip;
	public UISprite m_HeroRank;
	public UISprite m_HeroStand;

	public UISprite m_HeroEquipPic;
	public UISprite m_HeroEquipType;
	public UILabel m_HeroEquipName;
	public UILabel m_HeroEquipRank;

	/// <summary>
	/// Indexed 0 to 3 for ATK, DEF, HP and CRIT lights; each area has a grid at the same index in
	/// the grid array.
	/// </summary>
	public Transform[ ]m_HeroEquipStatusArea;
	public UIGrid[ ]m_HeroEquipStatusAreaGrid;

	public UISprite m_ChangeEquipPic;
	public UISprite m_ChangeEquipType;
	public UILabel m_ChangeEquipName;
	public UILabel m_ChangeEquipRank;
	public GameObject m_ChangeEquipStar;
	public Transform[ ]m_ChangeEquipStatusArea;
	public UIGrid[ ]m_ChangeEquipStatusAreaGrid;

	// Button.
	public UIImageButton m_MoneyBtn;
	public GameObject m_ChangeEquipBtn;

	// Arrow.
	public UISprite[ ] m_Arrows;
	/// <summary>
	/// Period in seconds of the arrow fade in Update.
	/// </summary>
	private float m_fCycleTime = 2.0f;

	// Block
	public GameObject m_Block;

	// DBData.
	public DB_HERO_DATA m_HeroDBData = new DB_HERO_DATA();
	/// <summary>
	/// Inventory record of the chosen item, sent by ClickYes; it is replaced only after a pick
	/// passes every check.
	/// </summary>
	public DB_ITEM_DATA m_ChangeEquipItemData = new DB_ITEM_DATA();

	// Hero & HeroDetail equip data.
	public _EQUIPDATA_ m_HeroEquipData = new _EQUIPDATA_();
	/// <summary>
	/// Equipment data of the current pick; Init sets it to null, and OnClickMoneyBtn does nothing
	/// while it is null.
	/// </summary>
	public _EQUIPDATA_ m_ChangeEquipData = new _EQUIPDATA_();

	/// <summary>
	/// In Init, 1 selects the hero's weapon fields and 2 its armor fields; it is also matched
	/// against the equipment's cType when filtering and validating.
	/// </summary>
	private byte cEquipType;
	private AlertYesNo m_AlertYesNoWnd;
	private int m_nMoneyPrice;
	private bool m_bShow;
	private	float m_fLastStartTime = 0;

	// Unity Func.   
	void Start()
	{
		UIEventListener.Get(m_ChangeEquipBtn.gameObject).onClick += SelectItem;
		UIEventListener.Get(m_MoneyBtn.gameObject).onClick += OnClickMoneyBtn;		
	}

	// Unity Func.   
	void Update()
	{
		// Restarts the cycle once a full period has passed, so the elapsed time stays below
		// m_fCycleTime.
		if (m_fLastStartTime + m_fCycleTime <= Time.time)  
			m_fLastStartTime = Time.time;
		float transitionRate = 1;
		float middleRate = Mathf.Sin(0.5f + ((Time.time - m_fLastStartTime) / m_fCycleTime * 2.0f * Mathf.PI));
		float endRate = Mathf.Sin(0.0f + ((Time.time - m_fLastStartTime) / m_fCycleTime * 2.0f * Mathf.PI));
		// Worked example: 0.5 s into a 2 s cycle the phase is π/2, so endRate is 1 and middleRate
		// is sin(0.5+π/2) ≈ 0.88. At 1.5 s endRate is -1 and is raised to 0.7, so both arrows
		// pulse between 0.7 and full alpha, with the middle one 0.5 radians ahead.
		if (middleRate < 0.7f)
			middleRate = 0.7f;
		if (endRate < 0.7f)
			endRate = 0.7f;
		m_Arrows[ 0 ].alpha = endRate;
		m_Arrows[ 1 ].alpha = middleRate;
	}
	
	public void Init(DB_HERO_DATA heroDBData, byte equipType)
	{
	    if (null == heroDBData)
	    {
	        gameObject.SetActive(false);
	        return;
	    }

	    if (!gameObject.activeSelf)
	        gameObject.SetActive(true);
        
	    m_HeroDBData = heroDBData;
		cEquipType = equipType;
		ProtoHero prorotype = new ProtoHero(heroDBData);

		m_HeroName.text = prorotype.XmlData.pName;
        m_HeroRank.spriteName = _HERODATA_.GetPicName(prorotype.XmlData.cRank, GData.GetCountry().ToString());
		WWWResLoader.LoadResBack loaddb = new WWWResLoader.LoadResBack(SetEquipChangeHeroStandIcon);
        // SetEquipChangeHeroStandIcon is given prorotype through this callback to place the loaded
        // portrait.
        m_HeroStand.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + prorotype.XmlData.uPicid +"/", loaddb, prorotype, false, false);

		// Any equipType other than 1 or 2 keeps the previous m_HeroEquipData.
		if (equipType == 1)
		{
			m_HeroEquipData = _EQUIPDATA_.GetData(heroDBData.uWeapon);
		}
		else if (equipType == 2)
		{
			m_HeroEquipData = _EQUIPDATA_.GetData(heroDBData.uArmor);
		}
		// Set to null before ClearChangeEquip, so the cost it computes is 0 and the money button
		// does nothing until a new pick.
		m_ChangeEquipData = null;

        // The hero's reinforcement values for the slot: weapon fields when equipType is 1, armor
        // fields for any other value.
        uint atkMax = (equipType == 1) ? heroDBData.uWReinATK : heroDBData.uAReinATK;
        uint defMax = (equipType == 1) ? heroDBData.uWReinDEF : heroDBData.uAReinDEF;
        uint hpMax = (equipType == 1) ? heroDBData.uWReinHP : heroDBData.uAReinHP;
        uint critMax = (equipType == 1) ? heroDBData.uWReinCRIT : heroDBData.uAReinCRIT;

		// ALL removes earlier lights from both sides before the worn side's lights are rebuilt
		// below, so repeated Init calls do not stack them.
		ClearChangeEquip(0);
		m_HeroEquipName.text = m_HeroEquipData.pName;
		m_HeroEquipRank.text = m_HeroEquipData.cRank.ToString();
		m_HeroEquipPic.LoadAndSetIconEx(m_HeroEquipData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		// Attributes 1 to 3 choose the red, green or blue job icon; other values leave the worn
		// side's type icon as it was, since ClearChangeEquip never resets it.
		switch (m_HeroEquipData.cAttrib)
		{
		    	case 1:
			    	m_HeroEquipType.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
				    break;
		    	case 2:
			    	m_HeroEquipType.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
				    break;
		    	case 3:
			    	m_HeroEquipType.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
				    break;
		}

		for (int i = 0; i < m_HeroEquipStatusArea.Length; i++)
		{
			switch (i)
			{
			case 0:
				// Creates one light per capacity point, each given the hero's reinforcement value
				// and its own index; a cap of 0 leaves the area empty.
				for (uint j = 0; j  < m_HeroEquipData.uATKCap; j ++)
					StatusLight.Create(m_HeroEquipStatusArea[i], atkMax, j);
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 1:
				for (uint j = 0; j  < m_HeroEquipData.uDEFCap; j ++)
                    StatusLight.Create(m_HeroEquipStatusArea[i], defMax, j);
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 2:
				for (uint j = 0; j  < m_HeroEquipData.uHPCap; j ++)
                    StatusLight.Create(m_HeroEquipStatusArea[i], hpMax, j);
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 3:
				for (uint j = 0; j  < m_HeroEquipData.uCRITCap; j ++)
                    StatusLight.Create(m_HeroEquipStatusArea[i], critMax, j);
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			}
		}

		m_Block.SetActive(false);

		// Shows guide 23 while the player's equip-UI flag is not yet set.
		if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.EQUIP_UI_OPENED))
		{
			NewHandWnd.ShowNewHand(23);
		}
	}

	private void ClearChangeEquip(byte clearType)
	{
		// Computed from whatever selection is in place before the call; UpdateChangeEquipData
		// overwrites it afterwards with the new pick's cost.
		m_nMoneyPrice = (m_ChangeEquipData == null) ? 0
			: _EQUIPDATA_.GetChangeCostMoney(m_ChangeEquipData);
		m_ChangeEquipSpend.text = _STRINGDATA_.GetString(101) + m_nMoneyPrice;
		m_ChangeEquipPic.atlas = null;
		m_ChangeEquipType.atlas = null;
		m_ChangeEquipName.text = string.Empty;
		m_ChangeEquipRank.text = string.Empty;
		m_ChangeEquipStar.SetActive(false);
		m_ChangeEquipTip.text = _STRINGDATA_.GetString(1277);
		for (int i = 0; i < m_ChangeEquipStatusArea.Length; i++)
		{
			switch (i)
			{
			case 0:
				// Destroy takes effect only at the end of the frame, so childCount stays fixed
				// through this loop. DetachChildren then empties the grid at once, so lights
				// created right after are its only children.
				for (int j = 0; j < m_ChangeEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
					UnityEngine.Object.Destroy(m_ChangeEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
				m_ChangeEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
				break;
			case 1:
				for (int j = 0; j < m_ChangeEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
					UnityEngine.Object.Destroy(m_ChangeEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
				m_ChangeEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
				break;
			case 2:
				for (int j = 0; j < m_ChangeEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
					UnityEngine.Object.Destroy(m_ChangeEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
				m_ChangeEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
				break;
			case 3:
				for (int j = 0; j < m_ChangeEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
					UnityEngine.Object.Destroy(m_ChangeEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
				m_ChangeEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
				break;
			}						
		}

		// Only ALL also wipes the worn side, and even then its type icon is left untouched.
		if (clearType == (byte)ClearType.ALL)
		{
			m_HeroEquipName.text = string.Empty;
			m_HeroEquipRank.text = string.Empty;
			m_HeroEquipPic.atlas = null;
			for (int i = 0; i < m_HeroEquipStatusAreaGrid.Length; i++)
			{
				switch (i)
				{
				case 0:
					for (int j = 0; j < m_HeroEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
						UnityEngine.Object.Destroy(m_HeroEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
					m_HeroEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
					break;
				case 1:
					for (int j = 0; j < m_HeroEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
						UnityEngine.Object.Destroy(m_HeroEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
					m_HeroEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
					break;
				case 2:
					for (int j = 0; j < m_HeroEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
						UnityEngine.Object.Destroy(m_HeroEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
					m_HeroEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
					break;
				case 3:
					for (int j = 0; j < m_HeroEquipStatusAreaGrid[i].gameObject.transform.childCount; j ++)
						UnityEngine.Object.Destroy(m_HeroEquipStatusAreaGrid[i].gameObject.transform.GetChild(j).gameObject);
					m_HeroEquipStatusAreaGrid[i].gameObject.transform.DetachChildren();
					break;
				}
			}
		}


	}

	private void SetEquipChangeHeroStandIcon(object obj)
	{
		// Any callback object that is not a ProtoHero is ignored.
		ProtoHero protype = obj as ProtoHero;
		if (protype != null)
		{
		    m_HeroStand.pivot = UIWidget.Pivot.TopLeft;
			// Pins the portrait's top-left corner 525 units down, shifted by the hero group's
			// centre offsets; for example, offsets (40, 100) place it at (40, -425).
			m_HeroStand.transform.localPosition = new Vector3(0f, -525f ,0f)
			        +new Vector3(protype.GroupData.nCenterX, protype.GroupData.nCenterY, 0);
		    HeroDetailWnd.SetFaceEffect(_HERODATA_.GetData(protype.uXID), m_HeroStand.transform.parent, new Vector3(0f, -125f, 0f), true);
		}
	}

	private void OnClickMoneyBtn(GameObject obj)
	{
		// Nothing happens until a valid pick has set m_ChangeEquipData.
		if (m_HeroDBData == null || m_ChangeEquipData == null)
			return;
		
		// Destroy pre wnd.
		if (m_AlertYesNoWnd != null)  
		{
			// Only one confirmation exists at a time: the earlier one is destroyed before the new
			// one is created.
			UnityEngine.Object.Destroy(m_AlertYesNoWnd.gameObject);
		}

		// The message is filled with the cost, string 101, the worn piece's name and the picked
		// piece's name, and ClickYes runs on confirmation.
		m_AlertYesNoWnd = AlertYesNo.Create(transform, new Vector3(0, 0, -50), string.Format(_STRINGDATA_.GetString(1254),
		                                                                                     m_nMoneyPrice,
		                                                                                     _STRINGDATA_.GetString(101),
		                                                                                     m_HeroEquipData.pName,
		                                                                                     m_ChangeEquipData.pName),
		                                    ClickYes, null, string.Empty, string.Empty, false, true, false);
    }

	private void ClickYes()
	{
		// Sends the inventory record of the pick rather than its equipment data, along with the
		// cost and slot shown in the window.
		NetworkTask.PostPacket(new C2M_EquipItem()	{
			aHeroDBData = m_HeroDBData, aChangeEquipItemData = m_ChangeEquipItemData,
			nCostMoney = m_nMoneyPrice, cEquipType = cEquipType});
	}

	private void SelectItem(GameObject obj)
	{
		ItemSelectWnd.Create(transform, new Vector3(0, 0, -200),
			ItemSelectWnd.SelectType.RADIO, ItemMenu.SelectType.SelectEquip, AfertSelectItem, FilterItem);                               
	}

	private void AfertSelectItem(DB_ITEM_DATA[] itemObjs)
	{
		// Checks run in order, and the first failure shows its alert and returns, leaving the
		// previous pick and cost intact. An empty result counts as bad equipment data.
		DB_ITEM_DATA changeItemData = itemObjs.Length > 0 ? itemObjs[0] : null;
		if (changeItemData == null)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.ERROR_EQUIP_DATA));
			return;
		}
		_ITEMDATA_ xmlData_Item = _ITEMDATA_.GetData(changeItemData.uXID);
		if (xmlData_Item == null || xmlData_Item.cType != (byte)ItemType.EQUIP || xmlData_Item.nSPVal <= 0)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.ERROR_EQUIP_DATA));
			return;			
		}
		// The item's nSPVal is used as the equipment id.
		_EQUIPDATA_ xmlData_Equip = _EQUIPDATA_.GetData((uint)xmlData_Item.nSPVal);
		if (xmlData_Equip == null)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.ERROR_EQUIP_DATA));					
			return;	
		}
		_HERODATA_ xmlData_Hero = _HERODATA_.GetData(m_HeroDBData.uXID);
		if (xmlData_Hero == null || xmlData_Hero.cAttrib == (byte)ClassAttrib.UNKNOW)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.ERROR_HERO_DATA));					
			return;			
		}
		if (xmlData_Hero.cAttrib != xmlData_Equip.cAttrib)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.DIFFERENT_ATTRIB));					
			return;						
		}
		if (cEquipType != xmlData_Equip.cType)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
			                _STRINGDATA_.GetString((uint)SelectErrorType.DIFFERENT_EQUIP_TYPE));					
			return;																		
		}
		// Rank and same-equipment checks apply only when the country is none of CH, CHT and CHL;
		// for those three, a lower-ranked or identical piece is accepted.
		if((GData.GetCountry() != GameMainObject.Country.CH) && (GData.GetCountry() != GameMainObject.Country.CHT) && (GData.GetCountry() != GameMainObject.Country.CHL))
		{
			if (xmlData_Equip.cRank < this.m_HeroEquipData.cRank)
			{
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
								_STRINGDATA_.GetString((uint)SelectErrorType.EQUIP_LOW_RANK));					
				return;
			}
			if (xmlData_Equip.id == m_HeroEquipData.id)
			{
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
								_STRINGDATA_.GetString((uint)SelectErrorType.SAME_EQUIP));					
				return;
			}
		}
		UpdateChangeEquipData(xmlData_Equip);
		m_ChangeEquipItemData = itemObjs[0];				
	}		

	/// <summary>
	/// Decides which items the picker lists: only equipment whose attribute matches the hero's and
	/// whose cType equals cEquipType. Items without item or equipment data are hidden.
	/// </summary>
	private bool FilterItem(DB_ITEM_DATA itemObj)
	{
		_ITEMDATA_ itemData = _ITEMDATA_.GetData(itemObj.uXID);
		if (itemData == null)
			return false;
		_EQUIPDATA_ equipData = _EQUIPDATA_.GetData((uint)itemData.nSPVal);
		if (equipData == null)
			return false;
		_HERODATA_ heroData = _HERODATA_.GetData(m_HeroDBData.uXID);
		if (equipData.cAttrib == heroData.cAttrib && equipData.cType == cEquipType)
			return true;
		else
			return false;
	}
	
	private void UpdateChangeEquipData(_EQUIPDATA_ equipData)
	{
		// CHANGE keeps the worn side's display and lights, removing only the previous pick's.
		ClearChangeEquip((byte)ClearType.CHANGE);
		m_ChangeEquipData = equipData;
		m_nMoneyPrice = (equipData != null) ? _EQUIPDATA_.GetChangeCostMoney(equipData) : 0;
		m_ChangeEquipSpend.text = _STRINGDATA_.GetString(101) + m_nMoneyPrice;
		m_ChangeEquipName.text = equipData.pName;
		m_ChangeEquipRank.text = equipData.cRank.ToString();
		m_ChangeEquipStar.SetActive(true);

		m_ChangeEquipTip.text = _STRINGDATA_.GetString(1278);
		m_ChangeEquipPic.LoadAndSetIconEx(equipData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		switch (equipData.cAttrib)
		{
		case 1:
			m_ChangeEquipType.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
			break;
		case 2:
			m_ChangeEquipType.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
			break;
		case 3:
			m_ChangeEquipType.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
			break;
		}
		for (int i = 0; i < m_ChangeEquipStatusArea.Length; i++)
		{
			switch (i)
			{
			case 0:
				for (uint j = 0; j < equipData.uATKCap; j++)
					StatusLight.Create(m_ChangeEquipStatusArea[i], 0, j);
				break;
			case 1:
				for (uint j = 0; j < equipData.uDEFCap; j++)
					StatusLight.Create(m_ChangeEquipStatusArea[i], 0, j);
				break;
			case 2:
				for (uint j = 0; j < equipData.uHPCap; j++)
					StatusLight.Create(m_ChangeEquipStatusArea[i], 0, j);
				break;
			case 3:
				for (uint j = 0; j < equipData.uCRITCap; j++)
					StatusLight.Create(m_ChangeEquipStatusArea[i], 0, j);
				break;
			}
			m_ChangeEquipStatusAreaGrid[i].Reposition();
		}
	}    
	
	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		// Showing also sets the main screen title and background; hiding changes only this
		// object's active state.
		if (bShow)
		{
			if (!this.gameObject.activeSelf)
				this.gameObject.SetActive(true);
            MainScreen.self.ChangeTitleAndBg(1240, "mainscreen_title_blue", "mainscreen_bg", "ui01");
		}
		else
		{
			if (this.gameObject.activeSelf)
				this.gameObject.SetActive(false);
		}
	}
}
