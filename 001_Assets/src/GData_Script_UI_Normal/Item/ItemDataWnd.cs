/*
 * Shows one inventory item's details in a sliding panel, lets the player pick a quantity to sell,
 * and can also use one unit; both requests go to the server. A caller creates the window, then
 * calls a public SetData overload, which fills the labels, sets the button states and plays the
 * tween in. The slider, the plus and minus buttons and m_nSellNum share one count, which
 * IsSellItem confirms and SellItem sends. After the server answers, SellOrUseItemUpdateData
 * reloads the owned record, or closes the window when the record is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.GameConstDef;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Newtonsoft.Json;

public class ItemDataWnd : GeneralWnd<ItemDataWnd> {

	public UISlider m_Slider;
	public TweenPosition m_Tween;
	public UILabel m_SellNumLabel, m_ItemName, m_Comment;
	public UILabel m_PriceSingle, m_PriceTotle;
	public UISprite m_Icon;
	public GameObject m_SellBtn;
	public UILabel m_SellBtnLabel;
	public UISprite m_SellBtnSprite;
	public GameObject m_UseBtn;
	public UILabel m_UseBtnLabel;
	public UISprite m_UseBtnSprite;

	public GameObject m_PlusBtn;
	public GameObject m_MinusBtn;
	public GameObject m_BackgroundClick;

	/// <summary>
	/// Quantity chosen for selling, kept between 0 and m_ItemDBData.uNum by the slider and the plus
	/// and minus handlers.
	/// </summary>
	private int m_nSellNum;

	/// <summary>
	/// Owned record, null when the window shows a sample item; every sell or use path checks it
	/// first.
	/// </summary>
	public DB_ITEM_DATA m_ItemDBData = null;
	public _ITEMDATA_ m_ItemData = null;

	void Start() {
		UIEventListener.Get(m_SellBtn).onClick = IsSellItem;
		UIEventListener.Get(m_UseBtn).onClick = UseItem;

		UIEventListener.Get(m_PlusBtn).onClick = PlusNum;
		UIEventListener.Get(m_MinusBtn).onClick = MinusNum;
		UIEventListener.Get(m_BackgroundClick).onClick = CloseWnd;
	}

	public static ItemDataWnd Create( Transform Parent, Vector3 Pos ) {
		ItemDataWnd w = Create("ItemDataWnd", "ResGUI/ItemWnd/", false);
		w.transform.parent = Parent;
		w.transform.localPosition = Pos;

		NGUITools.SetActive(w.gameObject, true);
		return w;
	}

	/// <summary>
	/// numberOfSteps of uNum + 1 gives one step per possible count including zero, so 4 owned gives
	/// steps at 0, 0.25, 0.5, 0.75 and 1; the slider starts full, so the count defaults to the
	/// whole stack.
	/// </summary>
	public void SetData( DB_ITEM_DATA ItemDBData ) {
		m_Slider.sliderValue = 1;
		m_Slider.numberOfSteps = (int)ItemDBData.uNum + 1;
		m_ItemDBData = ItemDBData;
		m_ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_ItemDBData.uXID);

		m_Icon.LoadAndSetIconEx(m_ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		m_ItemName.text = m_ItemData.pName;
		m_Comment.text = m_ItemData.pComment;

		m_PriceSingle.text = m_ItemData.nMoneyPrice.ToString();
		m_nSellNum = (int)m_ItemDBData.uNum;
		m_SellNumLabel.text = m_nSellNum.ToString();
		m_PriceTotle.text = ( m_ItemData.nMoneyPrice * m_nSellNum ).ToString();

		SetUseBtnType();
		SetSellBtnType();

		m_Tween.Play(true);
	}

	//	设置示例道具的数据
	public void SetData( _ITEMDATA_ itemData ) {
		// With no owned record here, both buttons end up disabled and the slider, plus and minus
		// handlers return early, so this view is display only; an owned count of 0 gives 0 slider
		// steps.
		m_Slider.sliderValue = 1;
		int nNum = (int)GData.PlayerParams.GetItemNum(itemData.id);
		m_Slider.numberOfSteps = (nNum > 0) ? nNum + 1 : 0;
		m_ItemDBData = null;
		m_ItemData = itemData;

		m_Icon.LoadAndSetIconEx(m_ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		m_ItemName.text = m_ItemData.pName;
		m_Comment.text = m_ItemData.pComment;

		m_PriceSingle.text = m_ItemData.nMoneyPrice.ToString();
		m_nSellNum = nNum;
		m_SellNumLabel.text = m_nSellNum.ToString();
		m_PriceTotle.text = ( m_ItemData.nMoneyPrice * m_nSellNum ).ToString();

		SetUseBtnType();
		SetSellBtnType();

		m_Tween.Play(true);
	}

	/// <summary>
	/// Resets the slider and count to the full stack after the record changed, leaving name, icon
	/// and buttons as they were.
	/// </summary>
	private void SetData() {
		m_Slider.sliderValue = 1;
		m_Slider.numberOfSteps = (int)m_ItemDBData.uNum + 1;
		m_nSellNum = (int)m_ItemDBData.uNum;
		m_SellNumLabel.text = m_nSellNum.ToString();
		m_PriceTotle.text = ( m_ItemData.nMoneyPrice * m_nSellNum ).ToString();
	}

	/// <summary>
	/// Use is enabled only for an owned record whose definition allows use; otherwise the collider
	/// is turned off so clicks never reach UseItem.
	/// </summary>
	void SetUseBtnType() {
		if( m_ItemDBData != null && true == m_ItemData.bCanUse ) {
			m_UseBtn.GetComponent<BoxCollider>().enabled = true;
			m_UseBtnSprite.spriteName = "confirm_btn";
		}
		else {
			m_UseBtn.GetComponent<BoxCollider>().enabled = false;
			m_UseBtnSprite.spriteName = "cancel_btn";
		}

	}

	void SetSellBtnType()
	{
		if (m_ItemDBData!=null && m_ItemDBData.uNum>0)
		{
			m_SellBtn.GetComponent<BoxCollider>().enabled = true;
			m_SellBtnSprite.spriteName = "confirm_btn";

		}
		else
		{
			m_SellBtn.GetComponent<BoxCollider>().enabled = false;
			m_SellBtnSprite.spriteName = "cancel_btn";
		}

	}
	/// <summary>
	/// Step is the slider value from 0 to 1, and the count is rounded from it: with 5 owned, a
	/// value of 0.6 gives RoundToInt(3.0) = 3, and the total is 3 times the unit price.
	/// </summary>
	public void OnSliderChange( object Step ) {
		if( m_ItemData == null )
			return;

		if( m_ItemDBData == null )
			return;

		float Temp = (float)Step;
		m_nSellNum = Mathf.RoundToInt(m_ItemDBData.uNum * Temp);
		m_SellNumLabel.text = m_nSellNum.ToString();
		m_PriceTotle.text = ( m_ItemData.nMoneyPrice * m_nSellNum ).ToString();
	}

	public void CloseWnd( GameObject obj ) {
		MainScreen.self.m_BackKeys.PlayBack(null);
	}

	/// <summary>
	/// Plays the tween in reverse and, when it finishes, sends the DestroyWnd message to this
	/// object.
	/// </summary>
	public void CloseWnd() {
		m_Tween.Play(false);
		m_Tween.eventReceiver = gameObject;
		m_Tween.callWhenFinished = "DestroyWnd";
	}

	/// <summary>
	/// Runs per-type checks before using one unit; a failing check shows an alert or a yes/no
	/// prompt and returns, and SendUseItem is called directly only when every check passes.
	/// </summary>
	public void UseItem(GameObject Obj) {
		if (null == m_ItemDBData || m_ItemDBData.uNum < 1)
			return;

		if (false == m_ItemData.bCanUse)
			return;

		// Chests need free inventory space, except the item with id 300016, which skips this
		// check.
		if (m_ItemData.cType == (byte)ITEM_TYPE.CHEST) {
			if (m_ItemData.id != 300016 && true == GData.PlayerParams.IsItemFull()) {
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(4917).pString, null);
				return;
			}

			GData.soundManager.PlaySound("click_treasurebox01", "ResDATA/SOUND");
		}

		if (m_ItemData.cType == (byte)ITEM_TYPE.SUMMON_ITEM) {
			if (true == GData.PlayerParams.IsHeroFull()) {
				AlertYesNo.Create(	GData.m_MainPanel.transform,
									new Vector3(0, 0, -1500),
									_STRINGDATA_.GetString(4918),
									null,
									OpenMeltingPotWnd,
									_STRINGDATA_.GetString(46),
									_STRINGDATA_.GetString(1268));

				return;
			}

			GData.soundManager.PlaySound("unit_sommon", "ResDATA/SOUND");
		}

		if (m_ItemData.cType == (byte)ITEM_TYPE.ENERGY_ITEM) {
			// 能量超过上限时，弹窗提示
			int nApLimit = GData.PlayerParams.GetApLimit();
			int nAp = GData.PlayerParams.GetAP(GData.PlayerParams.GetServerTimeTicks(), nApLimit);
			if (nAp >= nApLimit) {
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1222), null);
				return;
			}

			// Energy that would pass the limit asks for confirmation first: with a limit of 100, a
			// current value of 90 and an item value of 20, 110 exceeds 100, so the yes button
			// calls SendUseItem.
			if (nAp + m_ItemData.nSPVal > nApLimit) {
				AlertYesNo.Create(	GData.m_MainPanel.transform,
									new Vector3(0, 0, -1500),
									string.Format(_STRINGDATA_.GetString(4920)),
									SendUseItem,
									null,
									_STRINGDATA_.GetString(46),
									_STRINGDATA_.GetString(47));
				return;
			}
		}

		// nSPVal points to a special item whose nItem list names the items required. Zero entries
		// are skipped and repeats are counted, so [5, 5, 0, 7] needs two of item 5 and one of item
		// 7.
		if ( m_ItemData.cType == (byte)ITEM_TYPE.BUY_ITEM )
		{
			_SPECIALITEMDATA_ pSpecialItem = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData((uint)m_ItemData.nSPVal);
			if( null == pSpecialItem )
				return;

			if( pSpecialItem.nSPVal <= 0)
				return;

			_ITEMDATA_ pTempItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)pSpecialItem.nSPVal);
			if( null == pTempItem )
				return;

			Dictionary<uint, uint> Items = new Dictionary<uint, uint>();
			foreach (int itemID in pSpecialItem.nItem) {
				if (itemID == 0)
					continue;

				if (!Items.ContainsKey((uint)itemID)) {
					Items.Add((uint)itemID, 0);
				}
				Items[(uint)itemID] += 1;
			}

			if (Items.Count == 0)
				return;

			foreach (KeyValuePair<uint, uint> ItemCount in Items)
			{
				if( GData.PlayerParams.GetItemNum(ItemCount.Key) < ItemCount.Value )
				{
					AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(4921));
					return ;
				}
			}
		}

		// The product entry must exist, and for the values 202 and 212 its limit must not already
		// be reached, each compared with its own add-limit counter.
		if( m_ItemData.cType == (byte)ITEM_TYPE.ITME_PRODUCT)
		{
			DB_SHOP_ITEM_DATA SpecialProduct = GData.PlayerParams.GetSpecialProduct((uint)m_ItemData.nSPVal);
			if(null == SpecialProduct || 0 >= SpecialProduct.uShopItemID)
				return;

			if( (202L == m_ItemData.nSPVal && GData.PlayerParams.GetItemAddHeroLimit() >= SpecialProduct.uShopProductLimit)
				|| (212L == m_ItemData.nSPVal && GData.PlayerParams.GetItemAddItemLimit() >= SpecialProduct.uShopProductLimit ) )
			{
				AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(3006));
				return ;
			}
		}

		SendUseItem();
	}

	/// <summary>
	/// Always requests one unit, whatever the slider shows.
	/// </summary>
	public void SendUseItem()
	{
		NetworkTask.PostPacket(new C2M_UseItem( ){ lUniqID = m_ItemDBData.lUniqID, uUseNum = 1 });
	}
	/// <summary>
	/// Checks the count against the stack size, then opens a confirmation showing count, name and
	/// total price; the yes button calls SellItem.
	/// </summary>
	public void IsSellItem( GameObject Obj ) {
		if (m_nSellNum < 1)
			return;

		if (null == m_ItemDBData)
			return;

		if (m_nSellNum > m_ItemDBData.uNum)
			return;

		AlertYesNo.Create(	GData.m_MainPanel.transform,
							new Vector3( 0, 0, -1500 ),
							string.Format( _GAMEDATA_<uint, _STRINGDATA_>.GetData( 4912 ).pString, m_nSellNum, m_ItemData.pName, m_nSellNum * m_ItemData.nMoneyPrice ),
							SellItem, null,
							_GAMEDATA_<uint, _STRINGDATA_>.GetData( 46 ).pString,
							_GAMEDATA_<uint, _STRINGDATA_>.GetData( 47 ).pString );
	}

	void SellItem() {
		NetworkTask.PostPacket( new C2M_SellItem( ){ lItemUniqueID = m_ItemDBData.lUniqID, uSellNum = (uint)m_nSellNum } );
	}

	/// <summary>
	/// The record is looked up again by unique id because the held reference may be stale; a
	/// missing id means the stack is used up, so the back-key stack closes the window.
	/// </summary>
	public void SellOrUseItemUpdateData()
	{
		if( GData.PlayerParams.m_ItemDatas.ContainsKey(m_ItemDBData.lUniqID) )
		{
			m_ItemDBData = GData.PlayerParams.m_ItemDatas[m_ItemDBData.lUniqID];
			SetData();
		}
		else
		{
			MainScreen.self.m_BackKeys.PlayBack(null);
		}
	}

	/// <summary>
	/// Raises the count by one and moves the slider to count / uNum, so 2 of 4 gives 0.5; the
	/// labels are not set here.
	/// </summary>
	public void PlusNum( GameObject Obj ) { 
		if (m_ItemData == null)
			return;

		if (null == m_ItemDBData)
			return;

		if (m_nSellNum>=m_ItemDBData.uNum)
			return;

		m_nSellNum += 1;
		m_Slider.sliderValue = ((float)m_nSellNum) / (float)m_ItemDBData.uNum;
	}

	public void MinusNum( GameObject Obj ) {
		if (m_ItemData == null)
			return;

		if (null == m_ItemDBData)
			return;

		if (m_nSellNum<=0)
			return;

		m_nSellNum -= 1;
		m_Slider.sliderValue = ((float)m_nSellNum) / (float)m_ItemDBData.uNum;
	}

	/// <summary>
	/// Hides this window, records the menu-to-melting-pot step for the back key, destroys the item
	/// menu at once and opens the melting pot; a window created by ItemMenu.ClickItem is a child of
	/// the menu and is destroyed with it.
	/// </summary>
	private void OpenMeltingPotWnd() {
		gameObject.SetActive(false);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ITEM_MENU, BackKeys.BackBtnType.HERO_MELTING_POT_WND);
		DestroyImmediate( MainScreen.self.m_ItemMenu.gameObject );
		MainScreen.self.OpenMeltingPotWnd(false, false);
	}
}
