/*
 * Shows a window with three fixed items, each with its own icon, owned count and buy button, and
 * buys one of them from the shop once the player confirms. Create instantiates the prefab and
 * calls Init, which pairs each index of m_ApItemXID with a shop record, an icon, a button handler
 * and a count label. A buy click stores the index and opens a yes/no alert. The yes callback posts
 * a purchase packet, and the packet's reply refreshes the counts. A separate button, shown only
 * while the friend push count is above zero, leaves for the friend window.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using UnityEngine;

public class RecoverApWnd : MonoBehaviour
{
	private void Start()
	{
		UIEventListener.Get(this.m_FriendBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OpenFriendWnd);
	}

	public static RecoverApWnd Create(Transform Parent, Vector3 Pos)
	{
		RecoverApWnd component = GData.dataLoadManager.LoadObject("RecoverApWnd", "ResGUI/ShopWnd/").GetComponent<RecoverApWnd>();
		component.transform.parent = Parent;
		component.transform.localPosition = Pos;
		NGUITools.SetActive(component.gameObject, true);
		// Each Create call overwrites m_Self, so it refers to the most recently created window.
		RecoverApWnd.m_Self = component;
		component.Init();
		return component;
	}

	private void UpdateApItemNum(bool bState, object param)
	{
		// This is the network reply callback, and the counts are read again only when bState is
		// true.
		if (bState)
		{
			this.UpdateApItemNum();
		}
	}

	private void UpdateApItemNum()
	{
		this.m_Ap10Num.text = "X" + GData.PlayerParams.GetItemNum((uint)this.m_ApItemXID[0]);
		this.m_Ap50Num.text = "X" + GData.PlayerParams.GetItemNum((uint)this.m_ApItemXID[1]);
		this.m_Ap999Num.text = "X" + GData.PlayerParams.GetItemNum((uint)this.m_ApItemXID[2]);
	}

	public void Init()
	{
		this.m_ClickDo = new UIEventListener.VoidDelegate[]
		{
			new UIEventListener.VoidDelegate(this.Recover10AP),
			new UIEventListener.VoidDelegate(this.Recover50AP),
			new UIEventListener.VoidDelegate(this.Recover999AP)
		};
		this.m_ShopDatas = new DB_SHOP_ITEM_DATA[3];
		// Index i links m_ApItemXID[i], m_ShopDatas[i], m_ApIcons[i], m_BuyBtns[i] and
		// m_ClickDo[i], so the icon and button arrays need at least three entries.
		for (int i = 0; i < 3; i++)
		{
			DB_SHOP_ITEM_DATA specialProduct = GData.PlayerParams.GetSpecialProduct((uint)this.m_ApItemXID[i]);
			_ITEMDATA_ itemData = _GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData((uint)this.m_ApItemXID[i]);
			this.m_ShopDatas[i] = specialProduct;
			this.m_ApIcons[i].LoadAndSetIconEx(itemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
			UIEventListener.Get(this.m_BuyBtns[i]).onClick = this.m_ClickDo[i];
		}
		this.UpdateApItemNum();
		if (GData.PlayerParams.GetFriendCanPushCount() > 0U)
		{
			this.m_FriendBtn.SetActive(true);
			return;
		}
		this.m_FriendBtn.SetActive(false);
	}

	public void Recover10AP(GameObject Obj)
	{
		this.m_nIndex = 0;
		this.IsBuyShopItem();
	}

	public void Recover50AP(GameObject Obj)
	{
		this.m_nIndex = 1;
		this.IsBuyShopItem();
	}

	public void Recover999AP(GameObject Obj)
	{
		this.m_nIndex = 2;
		this.IsBuyShopItem();
	}

	private void IsBuyShopItem()
	{
		if (this.m_nIndex > 2 || this.m_nIndex < 0)
		{
			return;
		}
		string str = string.Empty;
		// If the player owns at least one of the item, the message names only the product.
		// Otherwise the price text is used, ordered by country: a price of 50 gives
		// GetString(102)+"50" for JP/JPT and "50"+GetString(102) elsewhere.
		if (GData.PlayerParams.GetItemNum(this.m_ApItemXID[this.m_nIndex]) > 0U)
		{
			str = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1225U).pString, this.m_ShopDatas[this.m_nIndex].pShopProductName);
		}
		else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
		{
			str = string.Format(_STRINGDATA_.GetString(4923U), _STRINGDATA_.GetString(102U) + this.m_ShopDatas[this.m_nIndex].uShopProductPrice, this.m_ShopDatas[this.m_nIndex].pShopProductName + "1" + _STRINGDATA_.GetString(4905U));
		}
		else
		{
			str = string.Format(_STRINGDATA_.GetString(4923U), this.m_ShopDatas[this.m_nIndex].uShopProductPrice + _STRINGDATA_.GetString(102U), "1" + _STRINGDATA_.GetString(4905U) + this.m_ShopDatas[this.m_nIndex].pShopProductName);
		}
		AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), str, new AlertYesNo.OnCallBack(this.BuyShopItem), null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46U).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47U).pString, true, false, false);
	}

	private void BuyShopItem()
	{
		if (this.m_nIndex > 2 || this.m_nIndex < 0)
		{
			return;
		}
		// This buys exactly one unit, and the item ID doubles as the shop ID. The reply runs
		// UpdateApItemNum(bool, object) to refresh the counts.
		NetworkTask.PostPacket(new C2M_BuyShopItem
		{
			cCurrency = 7,
			uCount = 1U,
			uShopID = this.m_ApItemXID[this.m_nIndex]
		}, new NetworkTask.PostPacketCallBack(this.UpdateApItemNum), null);
	}

	private void OpenFriendWnd(GameObject go)
	{
		this.m_Tween.Play(false);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.RECOVER_AP_WND, BackKeys.BackBtnType.FRIEND_WND);
		MainScreen.self.OpenFindFriendWnd(FriendWnd.WndType.FRIEND_MENU);
	}

	public static RecoverApWnd m_Self;

	public TweenPosition m_Tween;

	public UISprite[] m_ApIcons;

	public GameObject[] m_BuyBtns;

	/// <summary>
	/// These IDs serve as item IDs for counts and icons and as shop IDs for purchases. Their order
	/// decides which button buys which item.
	/// </summary>
	public uint[] m_ApItemXID = new uint[]
	{
		101U,
		102U,
		103U
	};

	public DB_SHOP_ITEM_DATA[] m_ShopDatas;

	public UIEventListener.VoidDelegate[] m_ClickDo;

	public UILabel m_Ap10Num;

	public UILabel m_Ap50Num;

	public UILabel m_Ap999Num;

	public GameObject m_BackClick;

	public GameObject m_FriendBtn;

	/// <summary>
	/// The click handlers set this to 0, 1 or 2, and the alert callback reads it later, so it must
	/// stay unchanged between the two.
	/// </summary>
	private int m_nIndex;
}
