/*
 * Shows an item tooltip in one of two layouts, an equipment view or a plain-item view. Create
 * builds the window through GeneralWnd, parents, positions and activates it, and the caller then
 * calls SetEquipData or SetItemData. Each of those activates its own object group, destroys the
 * other group, fills the icon and name, and plays the tween, so one window serves one layout.
 * Equip mode looks up the equipment record by the item's nSPVal, sets the title and the attribute
 * icon, and spawns stat lights in four rows. Clicking the background closes the window through the
 * back-key stack.
 */
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.GameConstDef;
public class ItemTipWnd : GeneralWnd<ItemTipWnd>
{
	public TweenPosition			m_Tween;
	public _ITEMDATA_				m_ItemData;
	public _EQUIPDATA_				m_EquipData;
	public UnityEngine.GameObject[]	m_ItemDataObject;
	public UnityEngine.GameObject[]	m_EquipDataObject;
	
	public UILabel				m_ItemName;
	public UISprite				m_Icon;
	
	public UILabel				m_EquipTitle;
	public UILabel				m_Comment;
	public UnityEngine.Transform[]	m_HeroEquipStatusArea;
	public UIGrid[]					m_HeroEquipStatusAreaGrid;
	
	public UISprite				m_HeroEquipType;
	
	public UnityEngine.GameObject		m_BackgroundClick;
	
	
	void Start()
	{
		// Plain assignment replaces any handler already on the background rather than adding to
		// it.
		UIEventListener.Get( m_BackgroundClick ).onClick = CloseWnd;
	}
	
	public static ItemTipWnd Create( Transform Parent, Vector3 Pos )
	{
		ItemTipWnd tempWnd = Create( "ItemTipWnd", "ResGUI/CommonWnd/", false	);
		tempWnd.transform.parent = Parent;
		tempWnd.transform.localPosition = Pos;
		NGUITools.SetActive(tempWnd.gameObject, true );
		
		return tempWnd;
	}
	
	
	
	/// <summary>
	/// Expects the item's nSPVal to key an existing equipment record, since its fields are read
	/// directly.
	/// </summary>
	public void SetEquipData( _ITEMDATA_	ItemData )
	{
		for( int i = 0; i < m_EquipDataObject.Length ; i++ )
		{
			m_EquipDataObject[i].SetActive( true );
		}
		
		for( int i = 0; i< m_ItemDataObject.Length ; i++ )
		{
			GameObject.DestroyImmediate( GeneralWnd<ItemTipWnd>.m_Self.m_ItemDataObject[i].gameObject );
		}
		
		m_ItemData  = ItemData;
		m_EquipData = _GAMEDATA_<uint,  _EQUIPDATA_>.GetData( (uint)m_ItemData.nSPVal );
		
		m_Icon.LoadAndSetIconEx( m_ItemData.pIcon , "item_icon" , "ResDATA/ICON/" , true , false );
		// Types other than weapon and armor leave the prefab's title text as it is.
		switch( m_EquipData.cType )
		{
		case (byte)ITEM_TYPE.ITEM_WEAPON	:
			m_EquipTitle.text = _STRINGDATA_.GetString( 1241u );
			break;
		case (byte)ITEM_TYPE.ITEM_ARMOR		:
			m_EquipTitle.text = _STRINGDATA_.GetString( 1274u );
			break;
		}
		
		// Attributes other than R, G and B leave the prefab's sprite unchanged.
		switch( m_EquipData.cAttrib )
		{
		case (byte)ATTRIB_TYPE.ATTRIB_R	:
			m_HeroEquipType.SetIconEx("jobicon_R" , "ui_common01" , "ResDATA/ATLAS/" , true );
			break;
		case (byte)ATTRIB_TYPE.ATTRIB_G :
			m_HeroEquipType.SetIconEx("jobicon_G" , "ui_common01" , "ResDATA/ATLAS/" , true );
			break;
		case (byte)ATTRIB_TYPE.ATTRIB_B :
			m_HeroEquipType.SetIconEx("jobicon_B" , "ui_common01" , "ResDATA/ATLAS/" , true );
			break;
		}
		m_ItemName.text = m_ItemData.pName;
		
		// The row index picks the stat: 0 attack, 1 defense, 2 HP, 3 crit. For example, a uDEFCap
		// of 3 creates three lights in row 1 with indexes 0, 1 and 2, and rows past index 3 get no
		// lights.
		for( int i = 0 ; i < m_HeroEquipStatusArea.Length ; i++ )
		{
			switch( i )
			{
			case 0 :
				for( uint j = 0 ; j < (uint)m_EquipData.uATKCap ; j ++ )
				{
					StatusLight.Create( m_HeroEquipStatusArea[i] , 0 , j );
				}
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 1 :
				for( uint j = 0 ; j < (uint)m_EquipData.uDEFCap ; j ++ )
				{
					StatusLight.Create( m_HeroEquipStatusArea[i] , 0 , j );
				}
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 2 :
				for( uint j = 0 ; j < (uint)m_EquipData.uHPCap ; j ++ )
				{
					StatusLight.Create( m_HeroEquipStatusArea[i] , 0 , j );
				}
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			case 3 :
				for( uint j = 0 ; j < (uint)m_EquipData.uCRITCap ; j ++ )
				{
					StatusLight.Create( m_HeroEquipStatusArea[i] , 0 , j );
				}
				m_HeroEquipStatusAreaGrid[i].Reposition();
				break;
			}
			m_HeroEquipStatusAreaGrid[i].Reposition();
		}
		
		
		m_Tween.Play( true );
	}
	
	// 재료템 등 일반 아이템 세팅.
	public void SetItemData( _ITEMDATA_	itemData )
	{
		for( int i = 0; i < m_ItemDataObject.Length; i++ )
		{
			m_ItemDataObject[i].SetActive( true );
		}
		
		for( int i = 0 ; i < m_EquipDataObject.Length ; i++ )
		{
			GameObject.DestroyImmediate( GeneralWnd<ItemTipWnd>.m_Self.m_EquipDataObject[i].gameObject );
		}
		
		m_ItemData  = itemData;
		m_Icon.LoadAndSetIconEx( m_ItemData.pIcon , "item_icon" , "ResDATA/ICON/" , true , false );
		
		m_ItemName.text = m_ItemData.pName;
		m_Comment.text = m_ItemData.pComment;
		m_Tween.Play( true );
	}
	
	public void CloseWnd( GameObject obj ){
		
		// Closing goes through the back-key stack, so whatever that stack does for this window
		// decides how it is removed.
		MainScreen.self.m_BackKeys.PlayBack();
	}
}
