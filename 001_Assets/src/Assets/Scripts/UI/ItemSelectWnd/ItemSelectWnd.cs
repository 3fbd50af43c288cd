/*
 * Lets the player pick owned items from a grid, either one item at a time (RADIO) or up to ten
 * (CHECK). Create builds the window through GeneralWnd and stores the mode, the optional filter
 * and the end callback. It then fills the grid, sets a country-specific title image, and raises an
 * alert if nothing was listed. CreateItemList rebuilds the grid from the player's items that have
 * data records, pass the category test and pass the filter, and re-marks items that are already
 * chosen. SelectItem either returns one item at once or toggles it in m_ReturnItemObjs, and
 * Confirm returns the whole list. Start registers the window on the back-key stack.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.GameConstDef;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ItemSelectWnd : GeneralWnd<ItemSelectWnd>
{
    /// <summary>
    /// Caps CHECK-mode selections, and the counter label shows the count against it, as in "3/10".
    /// </summary>
    private	const int	MAX_SELECT_NUM = 10;

    public UIGrid		m_Grid;
    public GameObject	m_BtnItemType;
    public GameObject 	m_BtnConfirm;
	public GameObject	m_BottomObj;
    public UILabel		m_ItemTypeLabel;
    public UILabel		m_SelectNum;
	public UISprite		m_ItemSelectTitle;		// 타이틀이 j국가는 코드로 이용함.

    private SelectType	m_SelectType;
    public  FilterCallBack m_FilterCallBack;
    public  EndCallBack	m_EndCallBack;
    private byte		m_ItemType;
    
    /// <summary>
    /// Holds the chosen records across list rebuilds, so switching category keeps the selection and
    /// re-marks the matching items.
    /// </summary>
    private List<DB_ITEM_DATA>	m_ReturnItemObjs = new List<DB_ITEM_DATA>();

    public enum SelectType : byte 
    {
        RADIO,
        CHECK,
    }

    public enum CantFindItemType : uint
    {
        /// <summary>
        /// These values are string-table ids that Create passes to GetString for the empty-list
        /// message of each category.
        /// </summary>
        ALL			= 1263,
        ITEM		= 1264,
        TREASURE	= 1265,
        REINFORCE	= 1266,
        EQUIP		= 1267,
    }

    void Start()
    {
        MainScreen.self.m_BackKeys.AddWnd( BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_SELECT );
        UIEventListener.Get( m_BtnConfirm ).onClick += this.OnConfirmBtn;
        UIEventListener.Get( m_BtnItemType ).onClick += this.OnClickItemType;        
    }

    void CreateItemList( ItemMenu.SelectType itemType )
    {
        // Destroy only takes effect at the end of the frame, so DetachChildren is needed to drop
        // the old items from the grid right away. Without it, Reposition and Create's childCount
        // check would still count them.
        foreach( Transform _child in m_Grid.transform ) {
            Destroy( _child.gameObject );		
        }
        m_Grid.transform.DetachChildren();

        foreach( DB_ITEM_DATA dbItemData in GData.PlayerParams.m_ItemDatas.Values )
        {
            _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData( dbItemData.uXID );
            if( null == itemData )
                continue;			

            // In each case, break leaves the switch and keeps the item, while continue skips it.
            // For example, a non-equip type under SelectEquip is skipped, and categories with no
            // case keep every item.
            switch( itemType )
            {
            case ItemMenu.SelectType.SelectItem :
				if( (byte)ITEM_TYPE.ITEM_NONE == itemData.cType || (byte)ITEM_TYPE.ITEM_MAIN == itemData.cType
					|| (byte)ITEM_TYPE.ITEM_MERCENARY_MOVE == itemData.cType	|| (byte)ITEM_TYPE.ITEM_SELL == itemData.cType || (byte)ITEM_TYPE.JEWEl == itemData.cType )
				{
                    break;
                }
                continue;

            case ItemMenu.SelectType.SelectTreasure:
                if ((byte)ITEM_TYPE.ITEM_ENCHANT == itemData.cType || (byte)ITEM_TYPE.HPOTION == itemData.cType || (byte)ITEM_TYPE.ITEM_EXP == itemData.cType || (byte)ITEM_TYPE.SPOTION == itemData.cType || (byte)ITEM_TYPE.ITEM_ENERGY == itemData.cType)
				{
                    break;
                }
                continue;

            case ItemMenu.SelectType.SelectEquip:
                if( (byte)ITEM_TYPE.ITEM_EQUIP == itemData.cType )
				{
                    break;
                }
                continue;

            case ItemMenu.SelectType.SelectReinforce:
                if( (byte)ITEM_TYPE.ITEM_CROWNOFLOTUS == itemData.cType || (byte)ITEM_TYPE.ITEM_COMBINATION == itemData.cType || (byte)ITEM_TYPE.ITEM_SCROLL == itemData.cType )
				{
                    break;
                }
                continue;
            }

            // The filter runs only on items that passed the category test, and a false result
            // drops the item.
            if( null != m_FilterCallBack && false == m_FilterCallBack( dbItemData ) ) {
				continue;
			}				
			
			ItemObj itemObj = ItemObj.Create( m_Grid.transform, new Vector3( 0, 0, -5 ),dbItemData , new ItemObj.ClickItem(SelectItem) );
			// Each item gets a drag component when it lacks one, so dragging on an item can move
			// the panel.
			if (itemObj.gameObject.GetComponent<UIDragPanelContents>() == null)
			{
				itemObj.gameObject.AddComponent<UIDragPanelContents>();
			}
            if( m_ReturnItemObjs.Contains( itemObj.m_ItemDBData ) ) {
                itemObj.Select();
            }

			
        }
        m_Grid.Reposition();
        ItemMenu.SetTip ( m_ItemTypeLabel,itemType );
    }

    void SelectItem( ItemObj itemObj )
    {
        // In RADIO mode a click returns a one-item array and closes the window, without touching
        // m_ReturnItemObjs.
        if( SelectType.RADIO == m_SelectType )
        {
            if( null != m_EndCallBack )
                m_EndCallBack( new DB_ITEM_DATA[]{ itemObj.m_ItemDBData } );
            
            BackKeys.self.PlayBack();
            return;
        }

        // Clicking again deselects an item. With ten items already chosen, an eleventh click is
        // ignored and the counter stays "10/10".
        if( m_ReturnItemObjs.Contains( itemObj.m_ItemDBData ) )
        {
            itemObj.CancelSelect();
            m_ReturnItemObjs.Remove( itemObj.m_ItemDBData );
            m_SelectNum.text = m_ReturnItemObjs.Count.ToString() +  "/" +  MAX_SELECT_NUM;
        }
        else
        {
            if( MAX_SELECT_NUM <= m_ReturnItemObjs.Count ) {
                return;
            }
            itemObj.Select();
            m_ReturnItemObjs.Add( itemObj.m_ItemDBData );
            m_SelectNum.text = m_ReturnItemObjs.Count.ToString() +  "/" +  MAX_SELECT_NUM;
        }
    }

    void OnConfirmBtn( GameObject go )
    {
		GData.soundManager.PlaySound( "click_next", "ResDATA/SOUND", false );
        if( null != m_EndCallBack )
            m_EndCallBack( m_ReturnItemObjs.ToArray() );
        BackKeys.self.PlayBack();
    }

    void OnWarningBtn()
    {
        BackKeys.self.PlayBack();
    }

    /// <summary>
    /// Nothing happens while m_ItemType equals SelectEquip's value. Otherwise the value goes up by
    /// one, wraps to 0 when it reaches that value, and the list is rebuilt for the new category.
    /// </summary>
    void OnClickItemType(GameObject go)
    {
        // 보물, 장비, 기원 만 있음.
        if (m_ItemType == (byte)ItemMenu.SelectType.SelectEquip)
            return;

		GData.soundManager.PlaySound( "click_search", "ResDATA/SOUND", false );
        m_ItemType++;

        if (m_ItemType == (byte)ItemMenu.SelectType.SelectEquip)
            m_ItemType = 0;

        CreateItemList((ItemMenu.SelectType)m_ItemType);
    }	

    public delegate bool FilterCallBack( DB_ITEM_DATA dbItemData );
    public delegate void EndCallBack( DB_ITEM_DATA[] dbItemDatas );

    public static void Create( Transform t_transform, Vector3 pos, SelectType selectType, ItemMenu.SelectType itemType, EndCallBack endCallBack, FilterCallBack filterCallBack = null )
    {
        Create( "ItemSelectWnd", "ResGUI/CommonWnd/", false );
        m_Self.transform.parent = t_transform;
        m_Self.transform.localPosition = pos;            
        NGUITools.SetActive( m_Self.gameObject, true );
        m_Self.m_SelectType = selectType;
		// Value 0 is RADIO, where a pick closes the window at once, so the bottom object is
		// hidden.
		if( 0 == (byte)m_Self.m_SelectType ) {
			m_Self.m_BottomObj.SetActive( false );
		}
        if( ItemMenu.SelectType.SelectAll != itemType )		m_Self.m_ItemType = 8;
        // A null filter leaves any earlier filter in place.
        if( null != filterCallBack )							m_Self.m_FilterCallBack = filterCallBack;
        m_Self.CreateItemList( itemType );
        m_Self.m_EndCallBack = endCallBack;
        m_Self.m_SelectNum.text = "0/" + MAX_SELECT_NUM;
		// Countries not listed keep the prefab's title sprite.
		switch ( (byte)GData.GetCountry() ) 
		{
		case (byte)GameMainObject.Country.FY:
		case (byte)GameMainObject.Country.TW:
		case (byte)GameMainObject.Country.TWT:
			m_Self.m_ItemSelectTitle.LoadAndSetIconEx( "item_menu_word","ui05","ResDATA/ATLAS/", true, true );
			break;
		case (byte)GameMainObject.Country.CH:
		case (byte)GameMainObject.Country.CHT:
		case (byte)GameMainObject.Country.CHL:
			m_Self.m_ItemSelectTitle.LoadAndSetIconEx( "itemlist_ch","uiWordForCH","ResDATA/ATLAS/", true, true );
			break;
		case (byte)GameMainObject.Country.JP:
		case (byte)GameMainObject.Country.JPT:
			m_Self.m_ItemSelectTitle.LoadAndSetIconEx( "item_menu_word_jp","uiWordForJP","ResDATA/ATLAS/", true, true );
			break;
		default:
			break;
		}

		// An alert appears only when filtering left the grid empty and the category has a matching
		// message, and its button closes the window through the back-key stack.
		if (m_Self.m_Grid.gameObject.transform.childCount <= 0) 
		{
			switch( itemType )
			{
			case ItemMenu.SelectType.SelectItem :
				AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0,0,-1500), _STRINGDATA_.GetString((uint)CantFindItemType.ITEM), m_Self.OnWarningBtn, false );
				break;
			case ItemMenu.SelectType.SelectTreasure :
				AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0,0,-1500), _STRINGDATA_.GetString((uint)CantFindItemType.TREASURE), m_Self.OnWarningBtn, false );
				break;
			case ItemMenu.SelectType.SelectEquip :
				AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0,0,-1500), _STRINGDATA_.GetString((uint)CantFindItemType.EQUIP), m_Self.OnWarningBtn, false );
				break;
			case ItemMenu.SelectType.SelectReinforce :
				AlertWnd.Create( GData.m_MainPanel.transform, new Vector3(0,0,-1500), _STRINGDATA_.GetString((uint)CantFindItemType.REINFORCE), m_Self.OnWarningBtn, false );
				break;
			}
		}
    }
}
