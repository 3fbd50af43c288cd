/*
 * Implements a points shop screen with a fixed set of product slots, a blessing-point reward and a
 * countdown to closing. RandomShopWnd.ObjShow screens the product list through MainScreen. Init
 * then copies the player's shop flag, loads the blessing icon and, on its first full run, creates
 * one RandomShopObj per item ID in the flag at the matching position transform. Each RandomShopObj
 * shows its product's icon and a sold-out state taken from one bit of the shop flag. Clicking buy
 * either opens the select-number window or confirms and posts a C2M_BuyShopItem packet, and the
 * blessing gift posts its own purchase once 30 points are reached.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;


/// <summary>
/// One product slot. m_Index is its position in the shop and picks which bit of the shop flag marks
/// it as bought.
/// </summary>
public class RandomShopObj : MonoBehaviour
{
    public delegate void OpenSelectNumWnd(DB_SHOP_ITEM_DATA ShopData, Byte CurrencyType, uint uIndex);

    public GameObject       m_BuyBtn;
    public GameObject       m_SaleOut;
    public UISprite         m_Icon;
    public uint             m_Index;
    private Byte            m_CurrencyType;
    private DB_SHOP_ITEM_DATA m_ShopData;
    public OpenSelectNumWnd m_OpenSelectNumWnd;

    void Start()
    {
        // Assigns rather than appends, so it replaces any click handler already on the button.
        UIEventListener.Get(m_BuyBtn).onClick = IsBuyShopItem;
    }

    public static RandomShopObj Create(Transform Parent, DB_SHOP_ITEM_DATA ShopData, OpenSelectNumWnd OpenSelectNumWnd, Byte CurrencyType , uint uIndex = 0)
    {
        RandomShopObj Obj = GData.dataLoadManager.LoadObject("RandomShopObj", "ResGUI/RandomShopWnd/").GetComponent<RandomShopObj>();
        Obj.transform.parent        = Parent;
        Obj.transform.localPosition = new Vector3(0, 0, -10);
        NGUITools.SetActive(Obj.gameObject, true);
        Obj.SetData(ShopData, CurrencyType, uIndex);
        Obj.m_OpenSelectNumWnd      = OpenSelectNumWnd;
        Obj.m_CurrencyType          = CurrencyType;
        return Obj;
    }

    private void SetData(DB_SHOP_ITEM_DATA ShopData, Byte CurrencyType, uint uIndex = 0)
    {
        m_Index        = uIndex;
        m_ShopData     = ShopData;

        // Product type 1 looks its icon up in the item table, and any other type in the
        // special-item table. An empty icon name falls back to a default icon, and a missing table
        // row returns before the sold-out state is set.
        if (ShopData.cShopProductType == 1)
        {
            _ITEMDATA_ ITEM_DATA = _GAMEDATA_<uint, _ITEMDATA_>.GetData(ShopData.uShopItemID);
            if (ITEM_DATA == null)
            {
                return;
            }
            m_Icon.LoadAndSetIconEx(string.IsNullOrEmpty(ITEM_DATA.pIcon) ? "eq51043A" : ITEM_DATA.pIcon, "item_icon", "ResDATA/ICON/", true, false);
        }
        else
        {
            _SPECIALITEMDATA_ SPECIALITEM_DATA = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(ShopData.uShopItemID);
            if (SPECIALITEM_DATA == null)
            {
                return;
            }
            m_Icon.LoadAndSetIconEx(string.IsNullOrEmpty(SPECIALITEM_DATA.pIcon) ? "eq51043A" : SPECIALITEM_DATA.pIcon, "item_icon", "ResDATA/ICON/", true, false); 
        }

        // For currency 4, slot uIndex is sold out when bit uIndex of lGetFlag is set. For example,
        // a flag of 5 has bits 0 and 2 set, so slots 0 and 2 show the sale-out mark and have their
        // buy collider disabled. Indices above 4 leave both untouched.
        if (CurrencyType == 4)
        {
            switch (uIndex)
            {
                case 0:
                    m_SaleOut.SetActive((GData.PlayerParams.m_DBShopFlag.lGetFlag & 1) != 0);
                    m_BuyBtn.gameObject.collider.enabled = (GData.PlayerParams.m_DBShopFlag.lGetFlag & 1) == 0;
                    break;
                case 1:
                    m_SaleOut.SetActive((GData.PlayerParams.m_DBShopFlag.lGetFlag & 2) != 0);
                    m_BuyBtn.gameObject.collider.enabled = (GData.PlayerParams.m_DBShopFlag.lGetFlag & 2) == 0;
                    break;
                case 2:
                    m_SaleOut.SetActive((GData.PlayerParams.m_DBShopFlag.lGetFlag & 4) != 0);
                    m_BuyBtn.gameObject.collider.enabled = (GData.PlayerParams.m_DBShopFlag.lGetFlag & 4) == 0;
                    break;
                case 3:
                    m_SaleOut.SetActive((GData.PlayerParams.m_DBShopFlag.lGetFlag & 8) != 0);
                    m_BuyBtn.gameObject.collider.enabled = (GData.PlayerParams.m_DBShopFlag.lGetFlag & 8) == 0;
                    break;
                case 4:
                    m_SaleOut.SetActive((GData.PlayerParams.m_DBShopFlag.lGetFlag & 16) != 0);
                    m_BuyBtn.gameObject.collider.enabled = (GData.PlayerParams.m_DBShopFlag.lGetFlag & 16) == 0;
                    break;                   
            }            
        }
    }

    /// <summary>
    /// Currency 4 purchases are refused with note 1216 when the price exceeds the player's points.
    /// Products that are not type 1 go to a yes/no dialog filled with the price plus a currency
    /// suffix, and a count of one with the product name. Type 1 products go to the select-number
    /// callback with this slot's data.
    /// </summary>
    private void IsBuyShopItem(GameObject Obj)
    {
        if (m_CurrencyType == 4 && m_ShopData.uShopProductPrice > GData.PlayerParams.GetPoints())
        {
            MainScreen.SendNote(1216);
            return;
        }

        if (m_ShopData.cShopProductType != 1)
        {      
            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4923).pString, m_ShopData.uShopProductPrice + _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString, "1" + _GAMEDATA_<uint, _STRINGDATA_>.GetData(4905).pString + m_ShopData.pShopProductName), BuyShopItem, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
            return;
        }
        m_OpenSelectNumWnd(m_ShopData, m_CurrencyType, m_Index);
    }

    /// <summary>
    /// Yes handler of the confirmation dialog: buys exactly one unit with currency 4, by shop
    /// product ID.
    /// </summary>
    private void BuyShopItem()
    {
        NetworkTask.PostPacket(new C2M_BuyShopItem() { cCurrency = 4, uCount = 1, uShopID = m_ShopData.uShopProductID });
    }
}

/// <summary>
/// m_ShopObjPos must hold at least as many transforms as the shop flag has item IDs, since
/// CreateShopObj indexes it by slot.
/// </summary>
public class RandomShopWnd : GeneralWnd<RandomShopWnd>
{
    private bool m_bInit    = false;
    private bool m_bShow    = false;
    private long m_lCloseTime;

    public DrawCardAnim m_DrawCardAnim;
    public Transform[] m_ShopObjPos;
    public SelectNumWnd m_SelectNumWnd;
    public GameObject m_GetGiftBtn;
    public UILabel m_BlessingPoint;
    public UILabel m_OpenTimeCounter;
    public UISprite m_BlessingPointBar;
    public UISprite m_BlessingItemPic;
    public DB_SHOP_FLAG m_DbShopFlag;
    private MapHeroObj Rabbit;
    private Dictionary<uint, RandomShopObj> m_ShopObjList = new Dictionary<uint, RandomShopObj>();
    private DB_SHOP_ITEM_DATA aBlessProduct;
    private List<DB_SHOP_ITEM_DATA> aRandomProductData = new List<DB_SHOP_ITEM_DATA>();

    void Start()
    {
        UIEventListener.Get(m_GetGiftBtn).onClick = GetBlessingGift;
    }

    void Update()
    {
        // Shows the time left until m_lCloseTime as HH:mm:ss by turning the remaining ticks into a
        // DateTime. Once server time passes the close time, it formats DateTime(0), which gives
        // 00:00:00. For example, 54,000,000,000 ticks remaining (90 minutes) shows 01:30:00.
        string time = ((GData.PlayerParams.GetServerTimeTicks()) > m_lCloseTime ? new DateTime(0) : new DateTime(m_lCloseTime - GData.PlayerParams.GetServerTimeTicks())).ToString("HH:mm:ss");

        m_OpenTimeCounter.text = string.Format(_STRINGDATA_.GetString(3709), time);
    }

    /// <summary>
    /// The flag and close time are refreshed on every call; the rest runs once. If special product
    /// 9100 is not found, it returns with m_bInit still false, so the next call tries again.
    /// </summary>
    public void Init()
    {     
        m_DbShopFlag = GData.PlayerParams.m_DBShopFlag;
        m_lCloseTime = m_DbShopFlag.lCloseTime;
        if (m_bInit == false)
        {
            aBlessProduct = GData.PlayerParams.GetSpecialProduct(9100);
            if (aBlessProduct==null)
            {
                return;
            }

            _ITEMDATA_ ITEM_DATA = _GAMEDATA_<uint, _ITEMDATA_>.GetData(aBlessProduct.uShopItemID);

            m_BlessingItemPic.LoadAndSetIconEx(ITEM_DATA.pIcon, "item_icon", "ResDATA/ICON/", true, false);

            CreateShopObj();

            // Points below 30 are wrapped in an NGUI red color tag. The bar fills points/30: for
            // example, 12 points gives 1200 / 30 = 40, then 40 / 100 = 0.4.
            if (m_DbShopFlag.uBlessingPoint >= 30)
            {
                m_BlessingPoint.text = m_DbShopFlag.uBlessingPoint.ToString() + "/" + 30u;
            }
            else
            {
                m_BlessingPoint.text = "[FF0000]" + m_DbShopFlag.uBlessingPoint.ToString() + "[-]/" + 30u;
            }
            float value = ((float)m_DbShopFlag.uBlessingPoint * 100) / 30f;

            m_BlessingPointBar.fillAmount = value / 100;

            m_bInit = true;
        }
    }

    public void ObjShow(bool bShow, DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        m_bShow = bShow;

        if (bShow)
        {
            // Screening runs before Init, so CreateShopObj searches the filtered list. A null
            // array re-screens the list kept from the previous call.
            aRandomProductData = aProductDatas == null ? MainScreen.self.ScreeningProducts(aRandomProductData) : MainScreen.self.ScreeningProducts(aProductDatas.ToList<DB_SHOP_ITEM_DATA>());

            if (this.gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }

            MainScreen.self.ChangeTitleAndBg(1203, "mainscreen_title", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            Init();
        }
        else
        {
            if (this.gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called only from Init's one-time branch. Keys are slot indexes, so running it twice would
    /// hit duplicate keys in Add. List.Find returns null when no screened product has the flag's
    /// ID.
    /// </summary>
    private void CreateShopObj()
    {
        for (int i = 0; i < m_DbShopFlag.uItemIDs.Length; i++)
        {
            DB_SHOP_ITEM_DATA ShopDatas = aRandomProductData.Find(x => x.uShopProductID == m_DbShopFlag.uItemIDs[i]);
            m_ShopObjList.Add((uint)i, RandomShopObj.Create(m_ShopObjPos[i], ShopDatas, m_SelectNumWnd.SetData, 4, (uint)i));
        }
    }

    /// <summary>
    /// Replaces any running draw animation and hides the back keys while it plays;
    /// CloseDrawCardAnim, passed as the callback, shows them again.
    /// </summary>
    public void M2C_DrawCard(DB_HERO_DATA[] heroDBData)
    {
        if (m_DrawCardAnim != null)
        {
            Destroy(m_DrawCardAnim.gameObject);
        }

        MainScreen.self.m_BackKeys.gameObject.SetActive(false);
        m_DrawCardAnim = DrawCardAnim.Create(this.transform, new Vector3(0, 0, -450), heroDBData, CloseDrawCardAnim);
    }

    public void CloseDrawCardAnim()
    {
        MainScreen.self.m_BackKeys.gameObject.SetActive(true);
        // Besides restoring the back keys, asks MainTask to refresh every buy-item window.
        MainTask.m_MainTask.RefreshAllBuyItemWnd();
    }

    /// <summary>
    /// Below 30 points, clears the AlertWnd singleton reference and shows note 3706. Otherwise it
    /// asks for confirmation, giving the 30-point cost and the name from the blessing product's
    /// item row.
    /// </summary>
    private void GetBlessingGift(GameObject Obj)
    {
        if (m_DbShopFlag.uBlessingPoint < 30)
        {
            GeneralWnd<AlertWnd>.m_Self = null;
            MainScreen.SendNote(3706);
            return;
        }

        _ITEMDATA_ ITEM_DATA = _GAMEDATA_<uint, _ITEMDATA_>.GetData(aBlessProduct.uShopItemID);
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3707).pString, 30u, ITEM_DATA.pName), BuyShopItem, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
    }

    /// <summary>
    /// Buys the blessing product with currency 7, count 1 and shop ID 9100, the same ID Init used
    /// to find aBlessProduct.
    /// </summary>
    private void BuyShopItem()
    {
        NetworkTask.PostPacket(new C2M_BuyShopItem() { cCurrency = 7, uCount = 1, uShopID = 9100 });
    }
}
