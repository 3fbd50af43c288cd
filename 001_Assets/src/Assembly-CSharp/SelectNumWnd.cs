/*
 * Lets the player choose how many units of one shop item to buy, shows the item's details, and
 * sends the purchase to the server. SetData fills the window from a DB_SHOP_ITEM_DATA record and a
 * currency code, resets the count to 1 and caps the slider's steps. The slider and the plus and
 * minus buttons keep m_nBuyNum and the slider value in step and update the total price. The buy
 * button checks the balance for the currency and shows a yes/no alert with the total. The yes
 * callback then posts one of three packets, chosen by the currency.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using UnityEngine;

public class SelectNumWnd : MonoBehaviour
{
	private void Start()
	{
		UIEventListener.Get(this.m_BuyBtn).onClick = new UIEventListener.VoidDelegate(this.IsBuyShopItem);
		UIEventListener.Get(this.m_PlusBtn).onClick = new UIEventListener.VoidDelegate(this.PlusNum);
		UIEventListener.Get(this.m_MinusBtn).onClick = new UIEventListener.VoidDelegate(this.MinusNum);
		UIEventListener.Get(this.m_Background_Clicker).onClick = new UIEventListener.VoidDelegate(this.CloseWnd);
	}

	public void SetData(DB_SHOP_ITEM_DATA ShopData, byte CurrencyType, uint uIndex = 0U)
	{
		// Registers this window on the back-key stack under the shop that matches the currency;
		// codes other than 1, 2, 3, 4 and 6 register nothing.
		this.SetBackKey(CurrencyType);
		this.m_Index = uIndex;
		this.m_Slider.sliderValue = 0f;
		// The step count equals the product limit when that limit is between 1 and 98, and a limit
		// of 0 or of 99 and above gives 99. For example, a limit of 20 allows 1 to 20 units, and a
		// limit of 150 allows 1 to 99.
		this.m_Slider.numberOfSteps = ((ShopData.uShopProductLimit >= 99U || ShopData.uShopProductLimit == 0U) ? 99 : ((int)ShopData.uShopProductLimit));
		this.m_ShopData = ShopData;
		// Product type 1 reads the icon from the item table, and every other type reads it from
		// the special item table.
		if (ShopData.cShopProductType == 1)
		{
			_ITEMDATA_ itemData = _GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(ShopData.uShopItemID);
			this.m_Icon.LoadAndSetIconEx(itemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		}
		else
		{
			_SPECIALITEMDATA_ specialItemData = _GAMEDATA_<uint, TELRELIN.GameData._SPECIALITEMDATA_>.GetData(ShopData.uShopItemID);
			this.m_Icon.LoadAndSetIconEx(specialItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		}
		this.m_ItemName.text = ShopData.pShopProductName;
		this.m_PriceSingle.text = ShopData.uShopProductPrice.ToString();
		// The count restarts at 1 for each new item, which matches the slider value of 0 set
		// above.
		this.m_nBuyNum = 1;
		this.m_SellNumLabel.text = this.m_nBuyNum.ToString();
		this.m_PriceTotle.text = (ShopData.uShopProductPrice * (uint)this.m_nBuyNum).ToString();
		this.m_CurrencyType = CurrencyType;
		if (CurrencyType == 4)
		{
			this.m_SelectNumberObj.SetActive(false);
		}
		// The equipment layout applies only to type-1 products whose item record has cType 2. The
		// item's nSPVal is the key into the equipment table.
		if (this.m_ShopData.cShopProductType == 1 && _GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(this.m_ShopData.uShopItemID).cType == 2)
		{
			for (int i = 0; i < this.m_EquipDetail.Length; i++)
			{
				this.m_EquipDetail[i].SetActive(true);
			}
			for (int j = 0; j < this.m_itemDetail.Length; j++)
			{
				this.m_itemDetail[j].SetActive(false);
			}
			_ITEMDATA_ itemData = _GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(this.m_ShopData.uShopItemID);
			_EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData((uint)itemData.nSPVal);
			byte cType = equipData.cType;
			// Equipment cType 1 and 2 each pick a title string, and any other value leaves the
			// title label as it was.
			if (cType != 1)
			{
				if (cType == 2)
				{
					this.m_EquipTitle.text = _STRINGDATA_.GetString(1274U);
				}
			}
			else
			{
				this.m_EquipTitle.text = _STRINGDATA_.GetString(1241U);
			}
			// cAttrib 1, 2 and 3 choose the R, G or B job icon, and other values keep the current
			// sprite.
			switch (equipData.cAttrib)
			{
			case 1:
				this.m_HeroEquipType.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
				break;
			case 2:
				this.m_HeroEquipType.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
				break;
			case 3:
				this.m_HeroEquipType.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
				break;
			}
			for (int k = 0; k < this.m_HeroEquipStatusArea.Length; k++)
			{
				// Areas 0 to 3 show one status light per point of uATKCap, uDEFCap, uHPCap and
				// uCRITCap, in that order. An area with a higher index is only repositioned.
				switch (k)
				{
				case 0:
					// Unity defers Destroy, so childCount stays the same during this loop and
					// every old light is visited. DetachChildren then removes them from the
					// transform at once, so Reposition lays out only the new lights.
					for (int child = 0; child < this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.childCount; child++)
					{
						UnityEngine.Object.Destroy(this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.GetChild(child).gameObject);
					}
					this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.DetachChildren();
					// A cap of 0 leaves the area empty, and a cap of 3 creates lights with indices
					// 0, 1 and 2.
					for (uint light = 0U; light < equipData.uATKCap; light += 1U)
					{
						StatusLight.Create(this.m_HeroEquipStatusArea[k], 0U, light);
					}
					this.m_HeroEquipStatusAreaGrid[k].Reposition();
					break;
				case 1:
					for (int child = 0; child < this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.childCount; child++)
					{
						UnityEngine.Object.Destroy(this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.GetChild(child).gameObject);
					}
					this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.DetachChildren();
					for (uint light = 0U; light < equipData.uDEFCap; light += 1U)
					{
						StatusLight.Create(this.m_HeroEquipStatusArea[k], 0U, light);
					}
					this.m_HeroEquipStatusAreaGrid[k].Reposition();
					break;
				case 2:
					for (int child = 0; child < this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.childCount; child++)
					{
						UnityEngine.Object.Destroy(this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.GetChild(child).gameObject);
					}
					this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.DetachChildren();
					for (uint light = 0U; light < equipData.uHPCap; light += 1U)
					{
						StatusLight.Create(this.m_HeroEquipStatusArea[k], 0U, light);
					}
					this.m_HeroEquipStatusAreaGrid[k].Reposition();
					break;
				case 3:
					for (int child = 0; child < this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.childCount; child++)
					{
						UnityEngine.Object.Destroy(this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.GetChild(child).gameObject);
					}
					this.m_HeroEquipStatusArea[k].gameObject.gameObject.transform.DetachChildren();
					for (uint light = 0U; light < equipData.uCRITCap; light += 1U)
					{
						StatusLight.Create(this.m_HeroEquipStatusArea[k], 0U, light);
					}
					this.m_HeroEquipStatusAreaGrid[k].Reposition();
					break;
				}
				this.m_HeroEquipStatusAreaGrid[k].Reposition();
			}
		}
		else
		{
			// Non-equipment products show the item panels and the product's description text
			// instead.
			for (int i = 0; i < this.m_itemDetail.Length; i++)
			{
				this.m_itemDetail[i].SetActive(true);
			}
			for (int j = 0; j < this.m_EquipDetail.Length; j++)
			{
				this.m_EquipDetail[j].SetActive(false);
			}
			this.m_Comment.text = this.m_ShopData.pShopProductContent;
		}
		// Plays the position tween forward once all contents are filled in.
		this.m_Tween.Play(true);
	}

	private void SetBackKey(byte CurrencyType)
	{
		switch (CurrencyType)
		{
		case 1:
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BUY_SHOP_WND, BackKeys.BackBtnType.SELECT_NUM_WND);
			break;
		case 2:
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.CHARM_SHOP_WND, BackKeys.BackBtnType.SELECT_NUM_WND);
			break;
		case 3:
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVP_WND_SHOP, BackKeys.BackBtnType.SELECT_NUM_WND);
			break;
		case 4:
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.RANDOMSHOP_WND, BackKeys.BackBtnType.SELECT_NUM_WND);
			break;
		case 6:
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVE_SHOP_WND, BackKeys.BackBtnType.SELECT_NUM_WND);
			break;
		}
	}

	private void IsBuyShopItem(GameObject Obj)
	{
		// Codes 1 and 4 share the points balance, 2 uses charms, 3 uses PvP points and 6 uses PvE
		// points. Any other code does nothing.
		switch (this.m_CurrencyType)
		{
		case 1:
		case 4:
			// The cost is unit price times count, computed in long before it is compared with the
			// balance. If the cost is higher, a note is shown by string ID and no alert opens.
			if (this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum > GData.PlayerParams.GetPoints())
			{
				MainScreen.SendNote(1216U);
				return;
			}
			// A count of 0 can occur only before SetData has run, and it falls through to break
			// without any alert.
			if (this.m_nBuyNum > 0)
			{
				// JP and JPT put the currency text before the amount and the product name before
				// the count, and other countries reverse both. For a price of 30 and a count of 2,
				// the amount reads GetString(102)+"60" or "60"+GetString(102).
				string pointsContent = (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT) ? string.Format(_STRINGDATA_.GetString(4923U), _STRINGDATA_.GetString(102U) + this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum, this.m_ShopData.pShopProductName + this.m_nBuyNum + _STRINGDATA_.GetString(4905U)) : string.Format(_STRINGDATA_.GetString(4923U), this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum + _STRINGDATA_.GetString(102U), this.m_nBuyNum + _STRINGDATA_.GetString(4905U) + this.m_ShopData.pShopProductName);
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), pointsContent, new AlertYesNo.OnCallBack(this.BuyShopItem), null, _STRINGDATA_.GetString(46U), _STRINGDATA_.GetString(47U), true, false, false);
				return;
			}
			break;
		case 2:
			if (this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum > (long)((ulong)GData.PlayerParams.m_SelfData.nCharms))
			{
				MainScreen.SendNote(3601U);
				return;
			}
			if (this.m_nBuyNum > 0)
			{
				string charmsContent = (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT) ? string.Format(_STRINGDATA_.GetString(4923U), _STRINGDATA_.GetString(3602U) + this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum, this.m_ShopData.pShopProductName + this.m_nBuyNum + _STRINGDATA_.GetString(4905U)) : string.Format(_STRINGDATA_.GetString(4923U), this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum + _STRINGDATA_.GetString(3602U), this.m_nBuyNum + _STRINGDATA_.GetString(4905U) + this.m_ShopData.pShopProductName);
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), charmsContent, new AlertYesNo.OnCallBack(this.BuyShopItem), null, _STRINGDATA_.GetString(46U), _STRINGDATA_.GetString(47U), true, false, false);
				return;
			}
			break;
		case 3:
			if ((long)this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum > (long)GData.PlayerParams.m_MyPvPBattleData.iPvPPoint)
			{
				MainScreen.SendNote(8229U);
				return;
			}
			if (this.m_nBuyNum > 0)
			{
				string pvpContent = (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT) ? string.Format(_STRINGDATA_.GetString(4923U), _STRINGDATA_.GetString(8228U) + this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum, this.m_ShopData.pShopProductName + this.m_nBuyNum + _STRINGDATA_.GetString(4905U)) : string.Format(_STRINGDATA_.GetString(4923U), this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum + _STRINGDATA_.GetString(8228U), this.m_nBuyNum + _STRINGDATA_.GetString(4905U) + this.m_ShopData.pShopProductName);
				// PvP confirmations go to BuyPvPShopItem rather than BuyShopItem.
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), pvpContent, new AlertYesNo.OnCallBack(this.BuyPvPShopItem), null, _STRINGDATA_.GetString(46U), _STRINGDATA_.GetString(47U), true, false, false);
				return;
			}
			break;
		case 6:
			if (this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum > (long)GData.PlayerParams.m_MyPvEBattleData.iPvEPoint)
			{
				MainScreen.SendNote(8229U);
				return;
			}
			if (this.m_nBuyNum > 0)
			{
				string pveContent = (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT) ? string.Format(_STRINGDATA_.GetString(4923U), _STRINGDATA_.GetString(8317U) + this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum, this.m_ShopData.pShopProductName + this.m_nBuyNum + _STRINGDATA_.GetString(4905U)) : string.Format(_STRINGDATA_.GetString(4923U), this.m_ShopData.uShopProductPrice * (long)this.m_nBuyNum + _STRINGDATA_.GetString(8317U), this.m_nBuyNum + _STRINGDATA_.GetString(4905U) + this.m_ShopData.pShopProductName);
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), pveContent, new AlertYesNo.OnCallBack(this.BuyPvEShopItem), null, _STRINGDATA_.GetString(46U), _STRINGDATA_.GetString(47U), true, false, false);
				return;
			}
			break;
		default:
			return;
		}
	}

	private void BuyShopItem()
	{
		// Used for currency codes 1, 2 and 4. It sends the currency code, the count, the product
		// ID and the uIndex given to SetData, with no reply callback.
		NetworkTask.PostPacket(new C2M_BuyShopItem
		{
			cCurrency = this.m_CurrencyType,
			uCount = (uint)this.m_nBuyNum,
			uShopID = this.m_ShopData.uShopProductID,
			uIndex = this.m_Index
		}, null, null);
	}

	private void BuyPvPShopItem()
	{
		// The PvP packet carries the player's current PvP battle data along with the count and the
		// article ID.
		NetworkTask.PostPacket(new C2M_BuyPvPArticle
		{
			playerPvPData = GData.PlayerParams.m_MyPvPBattleData,
			iCount = this.m_nBuyNum,
			iArticleID = (int)this.m_ShopData.uShopProductID
		}, null, null);
	}

	private void BuyPvEShopItem()
	{
		NetworkTask.PostPacket(new C2M_BuyPvEArticle
		{
			iCount = this.m_nBuyNum,
			iArticleID = (int)this.m_ShopData.uShopProductID
		}, null, null);
	}

	public void OnSliderChange(object Step)
	{
		// Slider events can arrive before SetData has set a product, and they are ignored until
		// then.
		if (this.m_ShopData == null)
		{
			return;
		}
		float step = (float)Step;
		// Maps a slider value from 0 to 1 onto a count from 1 to numberOfSteps. With 11 steps, 0.5
		// gives RoundToInt(10 * 0.5) + 1 = 6, 1 gives 11 and 0 gives 1.
		this.m_nBuyNum = Mathf.RoundToInt((float)(this.m_Slider.numberOfSteps - 1) * step) + 1;
		this.m_SellNumLabel.text = this.m_nBuyNum.ToString();
		this.m_PriceTotle.text = (this.m_ShopData.uShopProductPrice * (uint)this.m_nBuyNum).ToString();
	}

	public void CloseWnd(GameObject obj)
	{
		// Background clicks go through the back-key stack instead of playing the tween directly.
		MainScreen.self.m_BackKeys.PlayBack(null);
	}

	public void CloseWnd()
	{
		this.m_Tween.Play(false);
	}

	public void PlusNum(GameObject Obj)
	{
		if (this.m_ShopData == null)
		{
			return;
		}
		// Stops at numberOfSteps, the same ceiling the slider can reach.
		if (this.m_nBuyNum >= this.m_Slider.numberOfSteps)
		{
			return;
		}
		this.m_nBuyNum++;
		this.m_SellNumLabel.text = this.m_nBuyNum.ToString();
		// Moves the slider to match the count, the inverse of OnSliderChange. With 11 steps, a
		// count of 6 gives (6 - 1) / 10 = 0.5.
		this.m_Slider.sliderValue = (float)(this.m_nBuyNum - 1) / (float)(this.m_Slider.numberOfSteps - 1);
	}

	public void MinusNum(GameObject Obj)
	{
		if (this.m_ShopData == null)
		{
			return;
		}
		// Stops at 1, the lowest count the slider allows.
		if (this.m_nBuyNum <= 1)
		{
			return;
		}
		this.m_nBuyNum--;
		this.m_SellNumLabel.text = this.m_nBuyNum.ToString();
		this.m_Slider.sliderValue = (float)(this.m_nBuyNum - 1) / (float)(this.m_Slider.numberOfSteps - 1);
	}

	public UISlider m_Slider;

	public TweenPosition m_Tween;

	public UILabel m_SellNumLabel;

	public UILabel m_ItemName;

	public UILabel m_Comment;

	public UILabel m_PriceSingle;

	public UILabel m_PriceTotle;

	public UILabel m_EquipTitle;

	public UISprite m_Icon;

	public UISprite m_HeroEquipType;

	public DB_SHOP_ITEM_DATA m_ShopData;

	public GameObject m_BuyBtn;

	public GameObject m_PlusBtn;

	public GameObject m_MinusBtn;

	public GameObject m_Background_Clicker;

	public GameObject[] m_EquipDetail;

	public GameObject[] m_itemDetail;

	public GameObject m_SelectNumberObj;

	/// <summary>
	/// The currency code from SetData, which selects the balance check, the confirmation text and
	/// the packet that is posted.
	/// </summary>
	private byte m_CurrencyType;

	/// <summary>
	/// Passed unchanged into uIndex of the shop purchase packet.
	/// </summary>
	public uint m_Index;

	public Transform[] m_HeroEquipStatusArea;

	public UIGrid[] m_HeroEquipStatusAreaGrid;

	/// <summary>
	/// The number of units to buy, which the slider and buttons keep within 1 to numberOfSteps
	/// after SetData runs.
	/// </summary>
	private int m_nBuyNum;
}
