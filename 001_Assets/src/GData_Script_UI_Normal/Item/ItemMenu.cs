/*
 * Lists the player's inventory as a grid of item icons filtered by a selectable category and opens
 * a detail window for the icon clicked. Showing the menu runs Init, which picks the starting
 * category, sets the localized title and builds the grid from GData.PlayerParams.m_ItemDatas.
 * Tapping the tip label cycles the category and rebuilds the grid, while UpdateItemObjList patches
 * the existing grid in place after inventory changes. m_ItemObjList maps each record's unique id
 * to its icon and is shared by these paths. Draw-card results play as an animation over the menu,
 * with the back-key bar hidden until it closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Utils;
using TELRELIN.GameData;
using TELRELIN.GameConstDef;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Facebook.MiniJSON;

public class ItemMenu : MonoBehaviour {

	public UIGrid m_Grid;
	public UILabel m_TotalNum;

	/// <summary>
	/// Set only after a successful first build, so later shows do not rebuild.
	/// </summary>
	private bool m_bInit = false;
	private bool m_bShow = false;

	public ItemObj m_Target;
	/// <summary>
	/// Keyed by the item record's unique id, which is also how UpdateItemObjList matches icons to
	/// records.
	/// </summary>
	public SortedList<long, ItemObj> m_ItemObjList = new SortedList<long, ItemObj>();

	public DrawCardAnim m_DrawCardAnim;

	public UILabel m_LabelTip;
	public UISprite m_ItemMenuTitle;

	// 显示选择
	public enum SelectType : byte
	{
		/// <summary>
		/// Values start at 1 so that 0 can mean no saved choice; MAX marks the end of the cycle.
		/// </summary>
		SelectTreasure	= 1,
		SelectEquip		= 2,
		SelectReinforce	= 3,
		SelectRankUp	= 4,
		SelectItem		= 5,
		SelectFragment	= 6,
		SelectAll		= 7,
		MAX
	}

	/// <summary>
	/// Holds a SelectType value as a byte; Init sets it and ClickLabelTip advances it.
	/// </summary>
	public byte m_cSelectType = 0;


	void Start()
	{
		UIEventListener.Get(m_LabelTip.gameObject).onClick = ClickLabelTip;
	}

	/// <summary>
	/// Picks the starting category. During the item-tab tutorial, TW, TWT, JP and JPT start on
	/// treasures and CH, CHT and CHL start on everything. Otherwise the saved PlayerPrefs value is
	/// used, and a saved 0 falls back to the same country defaults.
	/// </summary>
	private void Init() {
		if (m_bInit == false) {

			if( NewHandWnd.m_Self != null && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_ITEM_TAB)
			    && (GData.GetCountry()==GameMainObject.Country.TW || GData.GetCountry()==GameMainObject.Country.TWT
                    || GData.GetCountry()==GameMainObject.Country.JP || GData.GetCountry()==GameMainObject.Country.JPT) ) {
                m_cSelectType = (byte)SelectType.SelectTreasure;
			} else if( NewHandWnd.m_Self!=null && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_ITEM_TAB)
			    && (GData.GetCountry()==GameMainObject.Country.CH || GData.GetCountry()==GameMainObject.Country.CHT || GData.GetCountry()==GameMainObject.Country.CHL) ) {
			    m_cSelectType = (byte)SelectType.SelectAll;
			} else {
			    m_cSelectType = (byte)PlayerPrefs.GetInt("ESTSItemSelect");
			    if(m_cSelectType==0) {
			        if(GData.GetCountry()==GameMainObject.Country.CH || GData.GetCountry()==GameMainObject.Country.CHT || GData.GetCountry()==GameMainObject.Country.CHL) {
			            m_cSelectType = (byte)SelectType.SelectAll;
			        } else {
			            m_cSelectType = (byte)SelectType.SelectTreasure;
			        }
			    }
			}

			
			// A country with no title sprite returns here, leaving m_bInit false and the grid
			// unbuilt, so the next show tries again.
			switch(GData.GetCountry()){
			case GameMainObject.Country.FY:
			case GameMainObject.Country.TW:
			case GameMainObject.Country.TWT:
				m_ItemMenuTitle.SetIconEx("item_menu_word","ui05", "ResDATA/ATLAS/", true);
				break;
				
			case GameMainObject.Country.CH:
			case GameMainObject.Country.CHT:
			case GameMainObject.Country.CHL:
				m_ItemMenuTitle.SetIconEx("itemlist_ch","uiWordForCH", "ResDATA/ATLAS/", true);
				break;
			case GameMainObject.Country.JP:
			case GameMainObject.Country.JPT:
				m_ItemMenuTitle.SetIconEx("item_menu_word_jp","uiWordForJP", "ResDATA/ATLAS/", true);
			    break;
			default: return;
			}
			CreateItemObjs();
			m_bInit = true;
		}
	}
	
	/// <summary>
	/// Toggles based on the last requested state, not on whether the object is active.
	/// </summary>
	public void ObjShow() {
		if( m_bShow == true ) {
			ObjShow(false);
		} else {
			ObjShow(true);
		}
	}
	
	/// <summary>
	/// Showing also changes the main screen title and background, starts the menu music and makes
	/// sure the grid exists.
	/// </summary>
	public void ObjShow( bool bShow ) {
		m_bShow = bShow;
		if( bShow == true ) {

			if( gameObject.activeSelf == false )
				gameObject.SetActive(true);

			MainScreen.self.ChangeTitleAndBg(1107, "mainscreen_title_purple", "mainscreen_bg", "ui01");

			GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");
			
			Init();
		} else {
			if( gameObject.activeSelf == true )
				gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the whole grid for the current category; old icons are destroyed first and m_Target
	/// is reset.
	/// </summary>
	private void CreateItemObjs() {
		SetTip(m_LabelTip, (ItemMenu.SelectType)m_cSelectType);

		ClearItemObjList();
		// 在本帧删除所有item，创建新item前，需将Grid Inactive
		NGUITools.SetActive( m_Grid.gameObject, false );
		m_Grid.sorted = true;

		// Records without a definition are skipped. Each switch case either continues to the next
		// record or breaks out to create the icon.
		foreach( DB_ITEM_DATA ItemData in GData.PlayerParams.m_ItemDatas.Values ) {
			_ITEMDATA_ ItemDefineData = _GAMEDATA_<uint, _ITEMDATA_>.GetData( ItemData.uXID );
			if( ItemDefineData == null )
				continue;

			switch( (ItemMenu.SelectType)m_cSelectType )
			{
				case ItemMenu.SelectType.SelectTreasure:
					{
						if (ItemDefineData.cType == (byte)ITEM_TYPE.CHEST ||
							ItemDefineData.cType == (byte)ITEM_TYPE.SUMMON_ITEM ||
							ItemDefineData.cType == (byte)ITEM_TYPE.RANDOM_CHEST ||
							ItemDefineData.cType == (byte)ITEM_TYPE.FIXED_CHEST ||
							ItemDefineData.cType == (byte)ITEM_TYPE.RANKUP_CHEST)
						{
							
						}
						else
						{
							continue;
						}
					}
					break;
				// Normal item types count here only when they do not stack, since stacking items
				// appear under SelectFragment.
				case ItemMenu.SelectType.SelectItem:
					{
						if ((ItemDefineData.cType == (byte)ITEM_TYPE.ITEM || //道具\
							ItemDefineData.cType == (byte)ITEM_TYPE.BUY_ITEM || //强化礼包\
							ItemDefineData.cType == (byte)ITEM_TYPE.ITME_PRODUCT || //道具\
							ItemDefineData.cType == (byte)ITEM_TYPE.ENERGY_ITEM || //回复行动力道具\
							ItemDefineData.cType == (byte)ITEM_TYPE.CHANGE_NICK_NAME) &&
							ItemDefineData.uStackNum <= 1)
						{
							break;
						}
						else
						{
							continue;
						}
					}
				case ItemMenu.SelectType.SelectEquip:
					{
						if (ItemDefineData.cType == (byte)ITEM_TYPE.EQUIP)
						{
						}
						else
						{
							continue;
						}
					}
					break;
				case ItemMenu.SelectType.SelectReinforce:
					{
						if (ItemDefineData.cType == (byte)ITEM_TYPE.HERO || //伙伴\
							ItemDefineData.cType == (byte)ITEM_TYPE.EXP_ITME || //经验道具\
							ItemDefineData.cType == (byte)ITEM_TYPE.POINT_ITEM) //重组点道具\
						{
						}
						else
						{
							continue;
						}
					}
					break;
				case ItemMenu.SelectType.SelectRankUp:
					{
						if (ItemDefineData.cType == (byte)ITEM_TYPE.RANK_UP) //进阶道具\
						{
						}
						else
						{
							continue;
						}
					}
					break;
				case ItemMenu.SelectType.SelectFragment:
					{
						if (ItemDefineData.uStackNum > 1)
						{
						}
						else
						{
							continue;
						}
					}
					break;
				// SelectAll and any unlisted value reach here, so every item with a definition is
				// shown.
				default:
					{
						
					}
					break;
			}
			

			ItemObj Item = ItemObj.Create(m_Grid.transform, new Vector3(0, 0, -5), ItemData, ClickItem);
			// During tutorial group 38, a touch box is placed over the rank-up present item to
			// guide the player's tap.
			if( NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 38 
			    && ItemData.uXID == _NEWHAND_.RankUpPresentItemID) {
				NewHandWnd.AddTouchBox(Item.transform, new Vector3(-75, 75, -100), new Vector3(150,150,1));
			}
			m_ItemObjList.Add( ItemData.lUniqID, Item );
		}
		
		// The counter counts the whole inventory, not only the filtered icons, so 12 items with a
		// limit of 50 show 12/50 under any category.
		m_TotalNum.text = GData.PlayerParams.m_ItemDatas.Count.ToString() + '/' + GData.PlayerParams.GetItemLimit().ToString();
		
		// 反初始化grid，让所有item在本帧放到正确的位置
		m_Grid.repositionNow = true;
		
		StartCoroutine(WaitForReposition());
	}

	/// <summary>
	/// Waits until the end of the frame, after the reposition request, before showing the grid
	/// again.
	/// </summary>
	IEnumerator WaitForReposition() {
		yield return new WaitForEndOfFrame();
		NGUITools.SetActive( m_Grid.gameObject, true );
	}

	//	点击道具的物体时
	private void ClickItem( ItemObj Obj ) {

		// While the item-tab tutorial is unfinished, only the rank-up present item reacts to a
		// click.
		if( NewHandWnd.m_Self != null && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_ITEM_TAB)
		    && Obj.m_ItemDBData.uXID != _NEWHAND_.RankUpPresentItemID)
			return;

		// Equipment opens EquipDataWnd and every other type opens ItemDataWnd. Each window is
		// created once and reused, and the back-key entry is pushed before the data is set.
		if (Obj.m_ItemData.cType != (byte)TELRELIN.GameConstDef.ITEM_TYPE.EQUIP) {
			if ( null == ItemDataWnd.m_Self) {
				ItemDataWnd.Create(this.transform, new Vector3(0, 0, -150));
			}

			m_Target = Obj;
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ITEM_MENU, BackKeys.BackBtnType.ITEM_DATA_WND);
			ItemDataWnd.m_Self.SetData(m_Target.m_ItemDBData);
		}
		else {
			if ( null == EquipDataWnd.m_Self) {
				EquipDataWnd.Create(this.transform, new Vector3(0, 0, -150));
			}

			m_Target = Obj;
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.ITEM_MENU, BackKeys.BackBtnType.EQUIP_DATA_WND);
			EquipDataWnd.m_Self.SetData(m_Target.m_ItemDBData);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the icons stay under the grid until then.
	/// </summary>
	private void ClearItemObjList() {
		foreach ( ItemObj Item in m_ItemObjList.Values ) {
			GameObject.Destroy( Item.gameObject );
		}

		m_Target = null;
		m_ItemObjList.Clear();
	}

	/// <summary>
	/// Syncs the grid with the inventory without a full rebuild. Icons whose id is gone are
	/// destroyed at once so the reposition below ignores them, existing icons are refreshed from
	/// their record, and new records are added if they pass the category filter.
	/// </summary>
	public void UpdateItemObjList() {
		List<Int64> Differences = new List<Int64>();
		List<Int64> Olds = m_ItemObjList.Keys.ToList<Int64>();
		List<Int64> Froms = GData.PlayerParams.m_ItemDatas.Keys.ToList<Int64>();
		// Except yields ids present in the grid but absent from the inventory; a grid of {1, 2, 3}
		// against an inventory of {2, 3, 4} gives {1}.
		Differences = Olds.Except(Froms).ToList<Int64>();
		foreach ( Int64 Dif in Differences ) {
			DestroyImmediate( m_ItemObjList[Dif].gameObject );
			m_ItemObjList.Remove(Dif);
		}

		foreach ( KeyValuePair<Int64, DB_ITEM_DATA> ItemData in GData.PlayerParams.m_ItemDatas ) {
			if( m_ItemObjList.ContainsKey(ItemData.Key) ) {
				m_ItemObjList[ItemData.Key].UpdateData( ItemData.Value );
			}
			else {
				_ITEMDATA_ ItemDefineData = _GAMEDATA_<uint, _ITEMDATA_>.GetData( ItemData.Value.uXID );
				if( ItemDefineData == null )
					continue;

				switch( (ItemMenu.SelectType)m_cSelectType )
				{
					case ItemMenu.SelectType.SelectTreasure:
						{
							if (ItemDefineData.cType == (byte)ITEM_TYPE.CHEST ||
								ItemDefineData.cType == (byte)ITEM_TYPE.SUMMON_ITEM ||
								ItemDefineData.cType == (byte)ITEM_TYPE.RANDOM_CHEST ||
								ItemDefineData.cType == (byte)ITEM_TYPE.FIXED_CHEST ||
								ItemDefineData.cType == (byte)ITEM_TYPE.RANKUP_CHEST)
							{
								
							}
							else
							{
								continue;
							}
						}
						break;
					case ItemMenu.SelectType.SelectItem:
						{
							if (ItemDefineData.cType == (byte)ITEM_TYPE.ITEM || //道具\
								ItemDefineData.cType == (byte)ITEM_TYPE.BUY_ITEM || //强化礼包\
								ItemDefineData.cType == (byte)ITEM_TYPE.ITME_PRODUCT || //道具\
								ItemDefineData.cType == (byte)ITEM_TYPE.CHANGE_NICK_NAME || //改名卡\
								ItemDefineData.cType == (byte)ITEM_TYPE.ENERGY_ITEM) //回复行动力道具\
							{
								break;
							}
							else
							{
								continue;
							}
						}
					case ItemMenu.SelectType.SelectEquip:
						{
							if (ItemDefineData.cType == (byte)ITEM_TYPE.EQUIP)
							{
							}
							else
							{
								continue;
							}
						}
						break;
					case ItemMenu.SelectType.SelectReinforce:
						{
							if (ItemDefineData.cType == (byte)ITEM_TYPE.HERO || //伙伴\
								ItemDefineData.cType == (byte)ITEM_TYPE.EXP_ITME || //经验道具\
								ItemDefineData.cType == (byte)ITEM_TYPE.POINT_ITEM) //重组点道具\
							{
							}
							else
							{
								continue;
							}
						}
						break;
					case ItemMenu.SelectType.SelectRankUp:
						{
							if (ItemDefineData.cType == (byte)ITEM_TYPE.RANK_UP) //进阶道具\
							{
							}
							else
							{
								continue;
							}
						}
						break;
					case ItemMenu.SelectType.SelectFragment:
						{
							if (ItemDefineData.uStackNum > 1)
							{
							}
							else
							{
								continue;
							}
						}
						break;
					default:
						{
							
						}
						break;
				}

				// Unlike CreateItemObjs, no tutorial touch box is added here, and the grid stays
				// active while it repositions.
				ItemObj Item = ItemObj.Create(m_Grid.transform, new Vector3(0, 0, -5), ItemData.Value, ClickItem);
				m_ItemObjList.Add( ItemData.Value.lUniqID, Item );
			}
		}

		m_TotalNum.text = GData.PlayerParams.m_ItemDatas.Count.ToString() + '/' + GData.PlayerParams.GetItemLimit().ToString();
		m_Grid.repositionNow = true;
	}

	/// <summary>
	/// Replaces any earlier animation, pushes a back-key entry and hides the back-key bar; the
	/// animation's callback, CloseDrawCardAnim, shows the bar again.
	/// </summary>
	public void M2C_DrawCard( DB_HERO_DATA[] heroDBData ) {
		if( m_DrawCardAnim != null )
			GameObject.Destroy( m_DrawCardAnim.gameObject );

		BackKeys.self.AddWnd(BackKeys.BackBtnType.ITEM_MENU, BackKeys.BackBtnType.DRAW_CARD_ANIM);
		MainScreen.self.m_BackKeys.gameObject.SetActive(false);
		m_DrawCardAnim = DrawCardAnim.Create(transform, new Vector3(0,0,-450), heroDBData, CloseDrawCardAnim);
	}

	public void CloseDrawCardAnim() {
		MainScreen.self.m_BackKeys.gameObject.SetActive(true);
		//  抽奖后，刷新限时道具包
		Oblefen.Tasks.MainTask.m_MainTask.RefreshAllBuyItemWnd();
	}

	/// <summary>
	/// Advances to the next category and rebuilds. Stepping past SelectAll (7) reaches MAX (8) and
	/// wraps to SelectTreasure (1). The choice is not written to PlayerPrefs here.
	/// </summary>
	private void ClickLabelTip( GameObject go )
	{
		m_cSelectType++;
		if(m_cSelectType==(byte)SelectType.MAX)
		{
			m_cSelectType = (byte)SelectType.SelectTreasure;
		}

		CreateItemObjs();
	}

	/// <summary>
	/// Maps a category to a string table entry for the label; SelectAll and any unlisted value use
	/// the default entry.
	/// </summary>
	public static void SetTip(UILabel label, SelectType selectType)
	{
		uint nTipNum = 0;
		switch(selectType)
		{
			case SelectType.SelectItem:
				{
					nTipNum = 4926;
					break;
				}
			case SelectType.SelectTreasure:
				{
					nTipNum = 4927;
					break;
				}
			case SelectType.SelectReinforce:
				{
					nTipNum = 4928;
					break;
				}
			case SelectType.SelectEquip:
				{
					nTipNum = 4929;
					break;
				}
			case SelectType.SelectRankUp:
				{
					nTipNum = 1109;
					break;
				}
			case SelectType.SelectFragment:
				{
					nTipNum = 4931;
					break;
				}
			default:
				{
					nTipNum = 4925;
					break;
				}
		}


		label.text = _STRINGDATA_.GetString(nTipNum);
	}

}
