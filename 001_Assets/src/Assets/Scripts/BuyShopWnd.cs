/*
 * Shows the shop's product list and portrait cards. When shown, ObjShow runs the products through
 * MainScreen.ScreeningProducts, keeps that list, and rebuilds one ShopObj per product under the
 * grid, keyed by product ID. Start shows or hides the buy-point and announce buttons by country. A
 * server draw result plays a DrawCardAnim, and the back keys are hidden until its close callback
 * runs. TopThreeObj fills one portrait with its labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class TopThreeObj : MonoBehaviour
{
	public UISprite m_PicSprite;
	public UILabel m_NameLabel;
	public UILabel m_LevelLabel;
	public UILabel m_ConditionLabel; // 獲得数ラベル
	public UILabel m_ConditionValueLabel;	// 獲得数

	private _HEROGROUPDATA_ m_GroupData;

	public void SetData(uint uHeroID, string sName, string sLevel, string sCondition, string sConditionValue)
	{
		// Clearing the labels first means an early return below leaves the card blank rather than
		// showing the previous hero's text.
		Reset();
		_HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroID);
		// If the hero ID is unknown, this default instance is kept, so the portrait is drawn from
		// its default field values.
		_HEROGROUPDATA_ data = new _HEROGROUPDATA_();
		if (heroData != null)
		{
			data = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(heroData.uPicid);
			// A hero whose picture group is missing is logged by ID, and the method stops with
			// m_GroupData unchanged.
			if (data == null)
			{
				Debug.Log(uHeroID);
				return;
			}
		}

		m_GroupData = data;

		// The sprite is lowered by the group's offset plus 68; nOffsetY 20 gives y = -88, with z =
		// -3.
		this.m_PicSprite.transform.localPosition = new Vector3(0, -m_GroupData.nOffsetY - 68, -3f);
		// The icon name is the picture ID followed by "w-00", so 105 becomes "105w-00". It is
		// loaded from ResDATA/MERC_PIC/ plus pPicPath.
		this.m_PicSprite.LoadAndSetIconEx(m_GroupData.uSDPicID + "w-00", m_GroupData.pPicPath, "ResDATA/MERC_PIC/" + m_GroupData.pPicPath + "/", false, true);
		this.m_NameLabel.text = sName;
		this.m_LevelLabel.text = sLevel;
		this.m_ConditionLabel.text = sCondition;
		this.m_ConditionValueLabel.text = sConditionValue;
	}

	void Reset()
	{
		m_NameLabel.text = string.Empty;
		m_LevelLabel.text = string.Empty;
		m_ConditionLabel.text = string.Empty;
		m_ConditionValueLabel.text = string.Empty;
	}

	// 立ち絵リストを生成するため
	DB_HERO_DATA CreateFakeHero(uint uHeroID)
	{
		_HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroID);
		if (heroData == null)
			return null;
		DB_HERO_DATA dBHeroData = new DB_HERO_DATA();
		dBHeroData.lUniqID = TELRELIN.Utility.lUnique;
		dBHeroData.nLevel = 1;
		dBHeroData.lAccID = 0;
		dBHeroData.lExp = 0;
		dBHeroData.uFlag = 0;
		dBHeroData.uXID = uHeroID;
		dBHeroData.lDeleteTime = 0;
		dBHeroData.uGP = 0;
		dBHeroData.uWeapon = heroData.uWeapon;
		dBHeroData.uWReinHP = 0;
		dBHeroData.uWReinATK = 0;
		dBHeroData.uWReinDEF = 0;
		dBHeroData.uWReinCRIT = 0;
		dBHeroData.uArmor = heroData.uArmor;
		dBHeroData.uAReinHP = 0;
		dBHeroData.uAReinATK = 0;
		dBHeroData.uAReinDEF = 0;
		dBHeroData.uAReinCRIT = 0;
		return dBHeroData;
	}
}

public class BuyShopWnd : GeneralWnd<BuyShopWnd>
{
	public UIGrid mGrid;
	public UIDraggablePanel m_DragPanel;

	bool m_bInit = false;
	bool m_bShow = false;

	public DrawCardAnim m_DrawCardAnim;
	public SelectNumWnd m_SelectNumWnd;

	public GameObject m_BuyPointBtn;
	public GameObject m_AnnounceBtn;

	Dictionary<uint, ShopObj> m_ShopObjList = new Dictionary<uint, ShopObj>();
	List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_SHOP_ITEM_DATA> aPointProductData = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_SHOP_ITEM_DATA>();

	void Start()
	{
		UIEventListener.Get(m_BuyPointBtn).onClick = GoBuyPointWnd;
		// The buy-point button appears only in the CH, CHT and CHL regions, and only when the
		// currency system switch is on.
		if (GData.GetCountry() == GameMainObject.Country.CH ||
			GData.GetCountry() == GameMainObject.Country.CHT ||
			GData.GetCountry() == GameMainObject.Country.CHL)
		{
			if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYSTEM_FLAG_CURRENCY))
			{
				m_BuyPointBtn.SetActive(true);
				// The scroll clip area is set to 720x700, centred 30 units down.
				m_DragPanel.panel.clipRange = new Vector4(0, -30, 720, 700);
			}
			else
			{
				m_BuyPointBtn.SetActive(false);
			}
		}
		else
		{
			m_BuyPointBtn.SetActive(false);
		}

		UIEventListener.Get(m_AnnounceBtn.gameObject).onClick += GotoAnnounceWnd;
		m_AnnounceBtn.SetActive(GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT);
	}

	public void ObjShow(bool bShow, DB_SHOP_ITEM_DATA[] aProductDatas = null)
	{
		m_bShow = bShow;
		if (bShow)
		{
			// With no new array, the list stored from the last call is filtered again.
			aPointProductData = aProductDatas != null ? MainScreen.self.ScreeningProducts(aProductDatas.ToList()) : MainScreen.self.ScreeningProducts(aPointProductData);

			if (!this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(true);
			}
			MainScreen.self.ChangeTitleAndBg(1203, "mainscreen_title", "mainscreen_bg", "ui01");
			GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
			CreateShopObj();
		}
		else
		{
			if (this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(false);
			}
		}
	}

	void CreateShopObj()
	{
		foreach (ShopObj obj in m_ShopObjList.Values)
		{
			// Old entries are destroyed immediately, so the grid repositions only the new entries.
			DestroyImmediate(obj.gameObject);
		}
		m_ShopObjList.Clear();

		foreach (DB_SHOP_ITEM_DATA dbShopItem in aPointProductData)
			m_ShopObjList.Add(dbShopItem.uShopProductID, ShopObj.Create(mGrid.transform, dbShopItem, m_SelectNumWnd.SetData, 1, 0));

		m_DragPanel.ResetPosition();
		mGrid.repositionNow = true;
	}

	/// <summary>
	/// BuyPointWnd生成、表示
	/// </summary>
	/// <param name="obj"></param>
	private void GoBuyPointWnd(GameObject obj)
	{
		// Does nothing while the new-player window is open.
		if (MainScreen.self.m_NewHandWnd != null) return;

		// 獲得可能アイテム一覧が表示中の場合、それを消す
		if (MainScreen.self.m_RecoverApWnd != null)
		{
			DestroyImmediate(MainScreen.self.m_RecoverApWnd.gameObject);
		}

		// 購入可能ウィンドウの生成・表示
		MainScreen.self.CreateAndOpenBuyPointWnd();
		// Registers the window pair so the back key returns from the buy-point window to this
		// shop.
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BUY_SHOP_WND, BackKeys.BackBtnType.BUY_POINT_WND);
	}

	public void M2C_DrawCard(DB_HERO_DATA[] heroDBData)
	{
		if (m_DrawCardAnim != null)
		{
			Destroy(m_DrawCardAnim.gameObject);
		}

		// Back keys stay hidden until CloseDrawCardAnim runs as the animation's close callback.
		MainScreen.self.m_BackKeys.gameObject.SetActive(false);
		m_DrawCardAnim = DrawCardAnim.Create(this.transform, new Vector3(0, 0, -450), heroDBData, CloseDrawCardAnim);
	}

	public void CloseDrawCardAnim()
	{
		MainScreen.self.m_BackKeys.gameObject.SetActive(true);
		Oblefen.Tasks.MainTask.m_MainTask.RefreshAllBuyItemWnd();
	}

	public void GotoAnnounceWnd(GameObject Obj)
	{
		MainScreen.self.OpenAnnounceWnd(null);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BUY_SHOP_WND, BackKeys.BackBtnType.ANNOUNCE_WND);
	}
}
