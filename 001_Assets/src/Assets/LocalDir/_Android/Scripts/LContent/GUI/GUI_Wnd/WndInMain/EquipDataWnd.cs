/*
 * Shows a detail popup for one equipment item: it fills the name, price, icons and per-stat
 * indicator rows from game data tables, enables or disables the use and sell buttons, and sends a
 * sell request after a yes/no confirmation. Create builds and places the window, then one SetData
 * overload must run before any button is pressed, because IsSellItem and SellItem read the fields
 * it sets. The inventory-entry overload keeps m_ItemDBData, which allows selling; the
 * definition-only overload clears it, which disables both buttons. SellOrUseItemUpdateData
 * re-reads the entry after a sale or use, and CloseWnd() plays the tween backward before
 * DestroyWnd is called.
 */
using UnityEngine;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// 主UI下打开的背包详细界面
/// </summary>
public class EquipDataWnd : GeneralWnd<EquipDataWnd>
{
	//动画类
	public TweenPosition m_Tween = null;

	//对应物品配置表
	public DB_ITEM_DATA m_ItemDBData = null;
	/// <summary>
	/// Item definition row, found either through the inventory entry's uXID or passed in directly;
	/// its nSPVal, cast to uint, is the key for m_EquipData.
	/// </summary>
	public _ITEMDATA_ m_ItemData = null;
	//装备详细属性
	public _EQUIPDATA_ m_EquipData = null;

	//物品名称显示
	public UILabel m_ItemName = null;
	//单件出售价格
	public UILabel m_PriceSingle = null;
	//装备类型
	public UILabel m_EquipType = null;
	//物品icon
	public UISprite m_Icon = null;
	//英雄装备类型
	public UISprite m_HeroEquipType = null;
	//属性加成容器
	public Transform[] m_HeroEquipStatusArea = null;
	//属性加成容器
	public UIGrid[] m_HeroEquipStatusAreaGrid = null;
	//出售按钮
	public GameObject m_SellBtn = null;
	//出售按钮下的文字显示
	public UILabel m_SellBtnLabel = null;
	//出售按钮精灵控制
	public UISprite m_SellBtnSprite = null;
	//使用按钮
	public GameObject m_UseBtn = null;
	//使用按钮下的文字显示
	public UILabel m_UseBtnLabel = null;
	//使用按钮精灵控制
	public UISprite m_UseBtnSprite = null;
	//背景按钮
	public GameObject m_BackgroundClick = null;
	
	//出售数量
	int m_nSellNum = 1;
	
    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start()
	{
		// The sell button goes through IsSellItem, which validates and asks for confirmation
		// before anything is sent; tapping the background goes to the back-key handler.
		UIEventListener.Get( m_SellBtn ).onClick = IsSellItem;
		UIEventListener.Get( m_BackgroundClick ).onClick = CloseWnd;
	}
	
    /// <summary>
    /// Wnds the create.
    /// </summary>
    /// <param name='Parent'>
    /// Parent.
    /// </param>
    /// <param name='Pos'>
    /// Position.
    /// </param>
	public static EquipDataWnd Create( Transform Parent, Vector3 Pos )
    {
        // The base class loads the named prefab from the ResGUI/EquipWnd/ folder; the window is
        // then parented and placed at the given local position.
        EquipDataWnd wnd = GeneralWnd<EquipDataWnd>.Create( "EquipDataWnd", "ResGUI/EquipWnd/", false );
        wnd.transform.parent = Parent;
        wnd.transform.localPosition = Pos;
		
		NGUITools.SetActive( wnd.gameObject, true );
        return wnd;
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name='ItemDBData'>
    /// Item db data.
    /// </param>
    public void SetData( DB_ITEM_DATA ItemDBData )
    {
        m_ItemDBData = ItemDBData;
        // The inventory entry's uXID keys the item definition, and that definition's nSPVal keys
        // the equipment row.
        m_ItemData = _GAMEDATA_<uint,_ITEMDATA_>.GetData( m_ItemDBData.uXID );
        m_EquipData = _GAMEDATA_<uint,_EQUIPDATA_>.GetData( (uint)m_ItemData.nSPVal );
        
        m_Icon.LoadAndSetIconEx( m_ItemData.pIcon, "item_icon", "ResDATA/ICON/", true );

        // Only weapon and ET_RET types set the type label; any other value leaves its previous
        // text.
        switch( m_EquipData.cType )
        {
        case EQUIP_TYPE.ET_WEAPON:
            m_EquipType.text = _STRINGDATA_.GetString( 1241 );
            break;
        case EQUIP_TYPE.ET_RET:
            m_EquipType.text = _STRINGDATA_.GetString( 1274 );
            break;
        }
		
        // The job type picks a coloured job icon from the ui_common01 atlas; other values leave
        // the icon as it was.
        switch( m_EquipData.cAttrib  )
        {
        case JOB_TYPE.JT_WARRIOR:
            m_HeroEquipType.SetIconEx( "jobicon_R", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        case JOB_TYPE.JT_MAGE:
            m_HeroEquipType.SetIconEx( "jobicon_G", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        case JOB_TYPE.JT_ROUGE:
            m_HeroEquipType.SetIconEx( "jobicon_B", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        }
		
        m_ItemName.text = m_ItemData.pName;
		
        // Each status area index stands for one stat: 0 attack, 1 defence, 2 HP, 3 crit. Each area
        // gets one StatusLight per point of that cap, then its grid is laid out; with uATKCap 3,
        // area 0 gets lights 0, 1 and 2. The grid array must be at least as long as the area
        // array.
        for( int i = 0; i < m_HeroEquipStatusArea.Length; i++ )
        {
            switch( i )
            {
            case 0:
                for( uint j = 0; j < m_EquipData.uATKCap; j++ )
                {
                    StatusLight.Create(m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 1:
                for( uint j = 0; j < m_EquipData.uDEFCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 2:
                for( uint j = 0; j < m_EquipData.uHPCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 3:
                for( uint j = 0; j < m_EquipData.uCRITCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            }
            // Runs for every area, so areas past index 3 are still laid out even though they get
            // no lights.
            m_HeroEquipStatusAreaGrid[i].Reposition();
        }
		
        // The label shows the price of a single item; IsSellItem multiplies it by the sell count
        // for the total.
        m_PriceSingle.text = "" + m_ItemData.nMoneyPrice;

        // By default the sale offers the whole stack, so a stack of 5 proposes selling all 5.
        m_nSellNum = ( int )m_ItemDBData.uNum;
        // Both button setters read m_ItemDBData and m_ItemData, so they must run after those
        // fields are assigned.
        SetUseBtnType();
        SetSellBtnType();
        
        // Plays the tween forward to show the window; CloseWnd() plays the same tween backward.
        m_Tween.Play(true);
    }
	
	/// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name='itemData'>
    /// Item data.
    /// </param>
    public void SetData( _ITEMDATA_ itemData )
    {
        // Owned count of this item id; it becomes the sell count even though selling stays blocked
        // in this overload.
        int nItemNum = ( int )GData.PlayerParams.GetItemNum(itemData.id);
        
        // With no inventory entry, SetUseBtnType and SetSellBtnType disable both buttons, and
        // IsSellItem returns early.
        m_ItemDBData = null;
        m_ItemData = itemData;
        m_EquipData = _GAMEDATA_<uint,_EQUIPDATA_>.GetData( (uint)m_ItemData.nSPVal );

        switch( m_EquipData.cType )
        {
        case EQUIP_TYPE.ET_WEAPON:
            m_EquipType.text = _STRINGDATA_.GetString( 1241 );
            break;
        case EQUIP_TYPE.ET_RET:
            m_EquipType.text = _STRINGDATA_.GetString( 1274 );
            break;
        }

        switch( m_EquipData.cAttrib  )
        {
        case JOB_TYPE.JT_WARRIOR:
            m_HeroEquipType.SetIconEx( "jobicon_R", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        case JOB_TYPE.JT_MAGE:
            m_HeroEquipType.SetIconEx( "jobicon_G", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        case JOB_TYPE.JT_ROUGE:
            m_HeroEquipType.SetIconEx( "jobicon_B", "ui_common01", "ResDATA/ATLAS/", true );
            break;
        }
        
        m_Icon.LoadAndSetIconEx( m_ItemData.pIcon, "item_icon", "ResDATA/ICON/", true );
        
        m_ItemName.text = m_ItemData.pName;
        
        // Same per-stat fill as the other overload, without the extra layout pass for areas past
        // index 3.
        for( int i = 0; i < m_HeroEquipStatusArea.Length; i++ )
        {
            switch( i )
            {
            case 0:
                for( uint j = 0; j < m_EquipData.uATKCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 1:
                for( uint j = 0; j < m_EquipData.uDEFCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 2:
                for( uint j = 0; j < m_EquipData.uHPCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            case 3:
                for( uint j = 0; j < m_EquipData.uCRITCap; j++ )
                {
                    StatusLight.Create( m_HeroEquipStatusArea[i], 0, j );
                }
                m_HeroEquipStatusAreaGrid[i].Reposition();
                break;
            }
        }
		
        m_PriceSingle.text = "" + m_ItemData.nMoneyPrice;
        
        m_nSellNum = nItemNum;
        SetUseBtnType();
        SetSellBtnType();
        
        m_Tween.Play(true);
    }
	
	/// <summary>
    /// Sets the data.
    /// </summary>
    void SetData()
    {
        // Only refreshes the sell count from the current entry; the labels, icons and lights are
        // not redrawn.
        m_nSellNum = ( int )m_ItemDBData.uNum;
    }
	
	/// <summary>
	/// Sells the use item update data.
	/// </summary>
	public void SellOrUseItemUpdateData()
	{
        // Needs m_ItemDBData set, so it only works after the inventory-entry overload. If the
        // entry still exists, the fresh copy replaces the stored one and the sell count resets to
        // the new stack size. If the unique id is gone, for example after selling the last items,
        // the back-key handler is invoked, as with a background tap.
        if( GData.PlayerParams.m_ItemDatas.ContainsKey( m_ItemDBData.lUniqID ) )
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
	/// Sets the type of the use button.
	/// </summary>
	void SetUseBtnType()
	{
		// Disabling the BoxCollider stops NGUI from delivering clicks, and the sprite swap shows
		// the state. Use is only allowed when the window came from an inventory entry and the
		// definition has bCanUse set.
		if( m_ItemDBData != null && m_ItemData.bCanUse )
        {
			m_UseBtn.GetComponent<BoxCollider>().enabled = true;
            m_UseBtnSprite.spriteName = "confirm_btn";
        }
        else
        {
			m_UseBtn.GetComponent<BoxCollider>().enabled = false;
            m_UseBtnSprite.spriteName = "cancel_btn";
        }
	}
	
	/// <summary>
	/// Sets the type of the sell button.
	/// </summary>
	void SetSellBtnType()
	{
		// Sell is only allowed for an inventory entry that still holds at least one item.
		if( m_ItemDBData != null && m_ItemDBData.uNum > 0 )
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
	/// Closes the wnd.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
    public void CloseWnd( GameObject obj )
    {
        // The background tap hands closing to MainScreen's back-key handler instead of starting
        // the close tween directly.
        MainScreen.self.m_BackKeys.PlayBack(null);
    }
	
    /// <summary>
    /// Closes the wnd.
    /// </summary>
    public void CloseWnd()
    {
        // Reverses the opening tween; the receiver and callback name make DestroyWnd run on this
        // object once the tween finishes.
        m_Tween.Play(false);
        m_Tween.eventReceiver = gameObject;
        m_Tween.callWhenFinished = "DestroyWnd";
    }

    /// <summary>
    /// Ises the sell item.
    /// </summary>
    /// <param name="Obj">Object.</param>
    public void IsSellItem( GameObject Obj )
    {
        // The sell count must be at least 1, an entry must exist, and the count must not exceed
        // the stack. A count of 5 against a stack of 5 passes; if the stack has dropped to 3,
        // nothing happens.
        if( m_nSellNum < 1 || m_ItemDBData == null || m_ItemDBData.uNum < m_nSellNum )
        {
            return;
        }

        // The confirmation sits under the main panel at z -1500. Its message fills string 4912
        // with the count, the item name and the total price; for example, 5 items at 20 each gives
        // 100. Strings 46 and 47 are the button captions, and confirming calls SellItem, which
        // posts the sell packet with the entry's unique id and count.
        AlertYesNo.Create( GData.m_MainPanel.transform, 
                          new Vector3( 0, 0, -1500 ),
                          string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4912).pString, m_nSellNum, m_ItemData.pName, 
                m_nSellNum * m_ItemData.nMoneyPrice), SellItem, null,
                          _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString,
                          _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString,
                          false, false, false );
    }
	
	/// <summary>
	/// Sells the item.
	/// </summary>
	void SellItem ()
	{
		//出售物品
		NetworkTask.PostPacket( new C2M_SellItem()
		                       {
			lItemUniqueID = m_ItemDBData.lUniqID,
			uSellNum = ( uint )m_nSellNum,
		});
	}
}
