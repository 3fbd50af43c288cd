/*
 * Shows one product in the shop grid and starts its purchase. Create loads the prefab, parents it
 * and calls SetData. SetData fills the name, description, icon and the label of the one active
 * currency. For currency 4 it also hides the buy image for slots whose bit is set in the player's
 * shop flags. Start, which Unity runs after Create activates the object, wires the buy button to
 * IsBuyShopItem and picks country-specific button sprites. IsBuyShopItem checks the player's
 * balance, then either opens a yes/no confirmation whose accept callback posts one of three
 * purchase packets, or hands the product to the OpenSelectNumWnd callback.
 */
using UnityEngine;
using GameData = TELRELIN.GameData;
using TELRELIN;

using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

/// <summary>
/// 商城窗口中各个销售物品图标
/// </summary>

public class ShopObj : MonoBehaviour
{ 
    public UILabel m_ItemName; //名字
    public UILabel m_ItemComment;//说明信息
    public UILabel m_Price; //金币
    public UILabel m_Charm; //魅力值
    public UILabel m_PvPPoint;//PvP点数
    public UILabel m_PvEPoint;//PvE点数
    public GameObject m_BuyBtn; //购买图标
    public GameObject m_New;//图标
    /// <summary>
    /// Indexed by currency in SetData: 0 for currencies 1 and 4, 1 for 2, 2 for 3 and 3 for 6. The
    /// prefab therefore needs at least four entries.
    /// </summary>
    public GameObject[] m_Currency; //货币类型图标
    public UISprite m_Icon; //商品图标
    public UISprite m_CurrencyPic; //货币图标
    public UIImageButton m_BuyPic;//购买图片
    /// <summary>
    /// Slot position passed to Create. SetData maps it to a bit of m_DBShopFlag.lGetFlag, and
    /// IsBuyShopItem forwards it to the quantity window.
    /// </summary>
    public uint m_Index;//index索引

    /// <summary>
    /// Signature of the quantity-selection callback. IsBuyShopItem calls it for item products (type
    /// 1) and for every currency-4 product, passing the stored record, currency and slot index.
    /// </summary>
    public delegate void OpenSelectNumWnd(DB_SHOP_ITEM_DATA ShopData, byte CurrencyType,uint uIndex);
    /// <summary>
    /// Currency code (1/4, 2, 3 or 6) that selects both the price label and the purchase path.
    /// Create sets it after SetData, which works from its own parameter instead.
    /// </summary>
    private byte m_CurrencyType;
    private DB_SHOP_ITEM_DATA m_ShopData;
    /// <summary>
    /// Invoked without a null check, so Create needs a non-null delegate whenever the quantity path
    /// can be reached.
    /// </summary>
    public OpenSelectNumWnd m_OpenSelectNumWnd;

	// Use this for initialization
	void Start () 
    {
        // Uses = rather than +=, so any click handler already on the button is replaced. Because
        // this runs in Start, the button reacts only after Unity has started the object.
        UIEventListener.Get(m_BuyBtn).onClick = IsBuyShopItem;
        // Countries not listed keep the prefab's own sprites. FY/TW/TWT and JP/JPT share the
        // buybtn set from ui06; the CH variants use the buy_ch set from uiWordForCH.
        switch(GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                {
                    m_BuyPic.target.SetIconEx("buybtn", "ui06", "ResDATA/ATLAS/", true);
                    m_BuyPic.normalSprite = "buybtn";
                    m_BuyPic.hoverSprite = "buybtn";
                    m_BuyPic.pressedSprite = "buybtn_shine";
                }break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                {
                    m_BuyPic.target.SetIconEx("buy_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                    m_BuyPic.normalSprite = "buy_ch";
                    m_BuyPic.hoverSprite = "buy_ch";
                    m_BuyPic.pressedSprite = "Buying_ch";
                }break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                {
                    m_BuyPic.target.SetIconEx("buybtn", "ui06", "ResDATA/ATLAS/", true);
                    m_BuyPic.normalSprite = "buybtn";
                    m_BuyPic.hoverSprite = "buybtn";
                    m_BuyPic.pressedSprite = "buybtn_shine";
                }break;
        }
	}
    public static ShopObj Create(Transform Parent, DB_SHOP_ITEM_DATA ShopData, OpenSelectNumWnd OpenSelectNumWnd, byte CurrencyType,uint uIndex = 0)
    {
        // If the loaded prefab has no ShopObj component, Script is null and the next line throws.
        ShopObj Script = GData.dataLoadManager.LoadObject("ShopObj", "ResGUI/ShopWnd/").GetComponent<ShopObj>();
        Script.transform.parent = Parent;
        // Placed at the parent's origin; any arrangement among sibling items has to come from the
        // parent.
        Script.transform.localPosition = new Vector3(0, 0, 0);
        NGUITools.SetActive(Script.gameObject, true);
        Script.SetData(ShopData, CurrencyType, uIndex);
        Script.m_OpenSelectNumWnd = OpenSelectNumWnd;
        Script.m_CurrencyType = CurrencyType;

        return Script;
    }

    /// <summary>
    /// Icon choice follows cShopProductType. Type 1 is looked up in the item table, 5 and 6 use
    /// fixed icons, and anything else is looked up in the special-item table. If the item or
    /// special-item record is missing, the method returns at once, before the currency labels and
    /// buy-button state are set.
    /// </summary>
    private void SetData(DB_SHOP_ITEM_DATA ShopData, byte CurrencyType ,uint uIndex = 0)
{
        m_Index = uIndex;
        m_ShopData = ShopData;
        m_ItemName.text = m_ShopData.pShopProductName;
        m_ItemComment.text = m_ShopData.pShopProductContent;
        if(ShopData.cShopProductType == 1)
        {
            GameData._ITEMDATA_ TempItem = GameData._GAMEDATA_<uint, GameData._ITEMDATA_>.GetData(ShopData.uShopItemID);
            if (TempItem == null)
                return;

            // An empty pIcon falls back to eq51043A, so a record without an icon name still shows
            // an icon.
            m_Icon.LoadAndSetIconEx(string.IsNullOrEmpty(TempItem.pIcon) ? "eq51043A" : TempItem.pIcon, "item_icon", "ResDATA/ICON/", true, false);
        }
        else if(ShopData.cShopProductType == 5)
	    {
            m_Icon.LoadAndSetIconEx("si00007", "item_icon", "ResDATA/ICON/", true, false);
	    }
        else if(ShopData.cShopProductType == 6)
	    {
            m_Icon.LoadAndSetIconEx("si00008", "item_icon", "ResDATA/ICON/", true, false);
	    }
        else
        {
            GameData._SPECIALITEMDATA_ Item = GameData._GAMEDATA_<uint, GameData._SPECIALITEMDATA_>.GetData(ShopData.uShopItemID);
            if (Item == null)
                return;
            m_Icon.LoadAndSetIconEx(string.IsNullOrEmpty(Item.pIcon) ? "eq51043A" : Item.pIcon, "item_icon", "ResDATA/ICON/", true, false);

        }

        // Every currency group is hidden first so that only the one matching CurrencyType is left
        // visible. A code outside 1, 2, 3, 4 and 6 leaves them all hidden and shows no price.
        foreach (GameObject Obj in m_Currency)
        {
             //货币类型对应
            NGUITools.SetActive(Obj, false);
        }

        switch (CurrencyType)
        { 
            case 1:
            case 4: //当前为金币
                {
                    m_Price.text = m_ShopData.uShopProductPrice.ToString();
                    NGUITools.SetActive(m_Currency[0], true);
                    // In JP/JPT the separate currency picture is hidden for currencies 1 and 4,
                    // while the m_Currency[0] group still shows the price.
                    if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                    {
                        m_CurrencyPic.gameObject.SetActive(false);
                    }
                }break;
            case 2://魅力值  

                {
                    m_Charm.text = m_ShopData.uShopProductPrice.ToString();
                    NGUITools.SetActive(m_Currency[1], true);
                }break;
            case 3://PvP点数
                {
                    m_PvPPoint.text = m_ShopData.uShopProductPrice.ToString();
                    NGUITools.SetActive(m_Currency[2], true);
                }break;
            case 6://PvE点数
                {
                    m_PvEPoint.text = m_ShopData.uShopProductPrice.ToString();
                    NGUITools.SetActive(m_Currency[3], true);
                }break;
        }

        // Only currency 4 uses the per-slot flags. Slot n tests bit 1<<n; for example, index 3
        // tests 0x08, and when that bit is set the buy image is hidden. Indexes above 4 match no
        // case and keep the button.
        if (CurrencyType == 4)
        {
            switch(uIndex)
            {
                case 0:
                    {
                        if((GData.PlayerParams.m_DBShopFlag.lGetFlag & 0x01) > 0)
                        {
                            m_BuyPic.gameObject.SetActive(false);
                        }

                    }break;
                case 1:
                    {
                        if ((GData.PlayerParams.m_DBShopFlag.lGetFlag & 0x02) > 0)
                        {
                            m_BuyPic.gameObject.SetActive(false);
                        }

                    }break;
                case 2:
                    {
                        if ((GData.PlayerParams.m_DBShopFlag.lGetFlag & 0x04) > 0)
                        {
                            m_BuyPic.gameObject.SetActive(false);
                        }

                    }break;
                case 3:
                    {
                        if ((GData.PlayerParams.m_DBShopFlag.lGetFlag & 0x08) > 0)
                        {
                            m_BuyPic.gameObject.SetActive(false);
                        }

                    }break;
                case 4:
                    {
                        // 0x010 is 16, bit 4, matching slot 4.
                        if ((GData.PlayerParams.m_DBShopFlag.lGetFlag & 0x010) > 0)
                        {
                            m_BuyPic.gameObject.SetActive(false);
                        }

                    }break;
            }
        }

        
        
    }

    /// <summary>
    /// Click handler for the buy button. It first rejects a purchase whose price exceeds the
    /// balance of the chosen currency by showing a note and returning. An unknown currency returns
    /// without any message. Otherwise it builds the confirmation text or opens the quantity window.
    /// </summary>
    private void IsBuyShopItem(GameObject Obj)
    {
        switch (m_CurrencyType)
        {
            case 1: //购买物品时 点数不足 发出提示
            case 4:
                {
                    // Currencies 1 and 4 both draw on GetPoints. An equal balance passes: price
                    // 100 with 100 points continues.
                    if (m_ShopData.uShopProductPrice > (uint)GData.PlayerParams.GetPoints())
                    {
                        MainScreen.SendNote(1216);
                        return;
                    }

                }break;
            case 2: //购买物品时 魅力值不足 发出提示
                {
                    if (m_ShopData.uShopProductPrice > (uint)GData.PlayerParams.m_SelfData.nCharms)
                    {
                        MainScreen.SendNote(3601);
                        return;
                    }
                }break;
            case 3://购买物品时 PvP点数不足 发出提示
                {
                    if (m_ShopData.uShopProductPrice > (uint)GData.PlayerParams.m_MyPvPBattleData.iPvPPoint)
                    {
                        MainScreen.SendNote(8229);
                        return;
                    }
                }break;
            case 6://购买物品时 PVE点数不足 发出提示
                {
                    if (m_ShopData.uShopProductPrice > (uint)GData.PlayerParams.m_MyPvEBattleData.iPvEPoint)
                    {
                        MainScreen.SendNote(8229);
                        return;
                    }
                }break;
            default:
                {
                    return;
                }
        }
        
        // Each confirmation branch requires a non-item product (type != 1). Item products and
        // every currency-4 product skip the dialog and reach the quantity window at the end.
        if (m_CurrencyType == 1 && m_ShopData.cShopProductType != 1)
        {
            // Products 201 and 211 append the current hero or bag limit, then
            // GetShopItemAdd…Limit() over uShopProductLimit, giving for example "3/10".
            if (m_ShopData.uShopProductID == 201)
            {
                //添加英雄上限

                string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(102) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(102), m_ShopData.pShopProductName);
                string s = comment + "\n" + GameData._STRINGDATA_.GetString(1229) + GData.PlayerParams.GetHeroLimit() + "\n" + GameData._STRINGDATA_.GetString(1230) + GData.PlayerParams.GetShopItemAddHeroLimit() + "/" + m_ShopData.uShopProductLimit;
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), s, BuyShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
            }
            else
                if (m_ShopData.uShopProductID == 211)
                {
                    //背包上限
                    string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(102) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(102), m_ShopData.pShopProductName);
                    string s = comment + "\n" + GameData._STRINGDATA_.GetString(1229) + GData.PlayerParams.GetItemLimit() + "\n" + GameData._STRINGDATA_.GetString(1230) + GData.PlayerParams.GetShopItemAddItemLimit()+"/"+m_ShopData.uShopProductLimit;
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), s, BuyShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
                }
                else
                {
                    // Outside JP/JPT this generic message names the product as "1" + string 4905 +
                    // name; JP/JPT use the bare name.
                    string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(102) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(102), "1" + GameData._STRINGDATA_.GetString(4905) + m_ShopData.pShopProductName);
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, BuyShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
                }
        }
        else
            if (m_CurrencyType == 2 && m_ShopData.cShopProductType != 1)
            {
                string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(3602) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(3602), "1" + GameData._STRINGDATA_.GetString(4905) + m_ShopData.pShopProductName);
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, BuyShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
            }
            else
                if (m_CurrencyType == 3 && m_ShopData.cShopProductType != 1)
                {
                    string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(8228) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(8228), "1" + GameData._STRINGDATA_.GetString(4905) + m_ShopData.pShopProductName);
                    // PvP purchases confirm into BuyPvPShopItem and PvE ones into BuyPvEShopItem,
                    // while currencies 1 and 2 share BuyShopItem.
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, BuyPvPShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
                }
                else if (m_CurrencyType == 6 && m_ShopData.cShopProductType != 1)
                {
                    string comment = GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT ? string.Format(GameData._STRINGDATA_.GetString(4923), GameData._STRINGDATA_.GetString(8317) + m_ShopData.uShopProductPrice, m_ShopData.pShopProductName) : string.Format(GameData._STRINGDATA_.GetString(4923), m_ShopData.uShopProductPrice + GameData._STRINGDATA_.GetString(8317), "1" + GameData._STRINGDATA_.GetString(4905) + m_ShopData.pShopProductName);
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), comment, BuyPvEShopItem, null, GameData._STRINGDATA_.GetString(46), GameData._STRINGDATA_.GetString(47), true, false, false);
                }
                else
                {
                    // Reached for item products (type 1) and for currency 4, handing the record,
                    // currency and slot index to the caller-supplied window opener.
                    m_OpenSelectNumWnd(m_ShopData, m_CurrencyType, m_Index);
                }

    }

    /// <summary>
    /// Accept callback for currencies 1 and 2. It requests one unit of the product, tagged with the
    /// stored currency code.
    /// </summary>
    private void BuyShopItem()
    {
        NetworkTask.PostPacket(new C2M_BuyShopItem()
        {
            cCurrency = m_CurrencyType,
            uCount = 1,
            uShopID = m_ShopData.uShopProductID
        });
    }

    private void BuyPvPShopItem()
    {
        // The PvP request carries the player's current PvP battle data with the article ID,
        // whereas the PvE request carries only count and ID. Both cast the uint product ID to int.
        NetworkTask.PostPacket(new C2M_BuyPvPArticle()
        {
            playerPvPData = GData.PlayerParams.m_MyPvPBattleData,
            iCount = 1,
            iArticleID = (int)m_ShopData.uShopProductID
        });
    }

    private void BuyPvEShopItem()
    {
        NetworkTask.PostPacket(new C2M_BuyPvEArticle()
        {           
            iCount = 1,
            iArticleID = (int)m_ShopData.uShopProductID
        });
    }
}
