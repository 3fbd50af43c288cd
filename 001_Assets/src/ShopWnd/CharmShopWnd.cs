/*
 * Runs the charm shop screen, which has two modes: a carousel of heroes bought with charms and a
 * grid of other charm items. The root collider's enabled flag records the mode, true for heroes,
 * and Init or InitItemShop switch it and show the matching page objects. ObjShow filters the
 * product list first. UpdateList and CreateShopObj then build pages from that list by
 * cShopProductType: 2 for hero pages, any other value for grid items. Next, previous or a drag
 * slides the pages with a coroutine. Buying asks for confirmation and posts a buy packet, and
 * M2C_DrawCard plays the draw animation for the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using Oblefen.Tasks;

public class CharmShopWnd : GeneralWnd<CharmShopWnd> {

	/// <summary>
	/// Horizontal gap between hero pages when they are built, and the distance each slide moves.
	/// </summary>
	const int m_nMovePos = 720;	//畫面移動量

	public UILabel m_LimitTime;
	public UILabel m_CharmNumber;
	public UILabel m_CharaName;
	public UILabel m_CharmTargetNumber;
	public UILabel m_CharmTargetNumber_Btn;
	public UILabel m_CharaStatusHP;
	public UILabel m_CharaStatusATK;
	public UILabel m_CharaStatusDEF;
	public UISprite m_HeroRank;
	public UISprite m_HeroStar;
	public UISprite m_HeroFace;
	//頁面showhide
	public GameObject[] m_CharmCharaObject;
    public GameObject[] m_CharmItemObject;
	//btn
	public GameObject m_GetCharaBtn;
	public GameObject m_MoveToItemBtn;
	public GameObject m_MoveToCharaBtn;
	public GameObject m_NextCharaBtn;
	public GameObject m_PreviousCharaBtn;

	public GameObject m_CharmObjGrid;

	public UIGrid mGrid;
	public UIDraggablePanel m_DragPanel; 

	public DrawCardAnim m_DrawCardAnim;

	public SelectNumWnd m_SelectNumWnd;

	List<CharmChara> m_CharmCharaObjList = new List<CharmChara>();
	List<UIPanel> m_CharaPanelList = new List<UIPanel>();

	List<Vector3> m_ObjStartPos = new List<Vector3>();
	Dictionary<uint, ShopObj> m_ShopObjList = new Dictionary<uint, ShopObj>();
	List<DB_SHOP_ITEM_DATA> aCharmProductData = new List<DB_SHOP_ITEM_DATA>();
	List<DB_SHOP_ITEM_DATA> aCharmCharaData = new List<DB_SHOP_ITEM_DATA>();

	/// <summary>
	/// Index of the current hero page; m_nextindex is the page leaving during a slide, and
	/// m_nindexLimit counts the hero pages.
	/// </summary>
	int m_nindex;
	int m_nextindex;	
	int m_nindexLimit;

    bool m_bShow = false;

	/// <summary>
	/// True while a slide coroutine runs; paging is ignored until it ends.
	/// </summary>
	bool m_bIsMoving = false;

	/// <summary>
	/// Slide duration in seconds.
	/// </summary>
	float m_fMoveSpeed = 0.3f;

	void Start() {
        UIEventListener.Get(m_MoveToCharaBtn.gameObject).onClick += MoveToCharaBlock;
        UIEventListener.Get(m_MoveToItemBtn.gameObject).onClick += MoveToItemBlock;
        UIEventListener.Get(m_GetCharaBtn.gameObject).onClick += IsBuyCharmShopChara;
        UIEventListener.Get(m_NextCharaBtn.gameObject).onClick += NextPage;
        UIEventListener.Get(m_PreviousCharaBtn.gameObject).onClick += FrontPage;
        // For JP and JPT the time label gets a fixed 21 by 26 scale.
        if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            this.m_LimitTime.gameObject.transform.localScale = new Vector3(21, 26, 1f);
        }
        this.Init();
    }

	public void ObjShow(bool bShow, DB_SHOP_ITEM_DATA[] aProductDatas = null)
    {
        m_bShow = bShow;
        if (bShow)
        {
			// 防止斷線重連，等網路正常後再取得要顯示的物品跟記憶體
			aCharmProductData = aProductDatas != null ? MainScreen.self.ScreeningProducts(aProductDatas.ToList()) : MainScreen.self.ScreeningProducts(aCharmProductData);
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(1261, "mainscreen_title", "mainscreen_bg", "ui01");
		}
		else {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }			
		}        
	}

	void Init() {
		// The collider flag marks hero mode; the four page objects below are toggled from it.
		m_Self.gameObject.collider.enabled = true;
		UpdateList();
		m_CharmNumber.text = GData.PlayerParams.m_SelfData.nCharms.ToString();

		NGUITools.SetActive(m_CharmCharaObject[0], m_Self.gameObject.collider.enabled);
		NGUITools.SetActive(m_CharmCharaObject[1], m_Self.gameObject.collider.enabled);

		NGUITools.SetActive(m_CharmItemObject[0], !m_Self.gameObject.collider.enabled);
		NGUITools.SetActive(m_CharmItemObject[1], !m_Self.gameObject.collider.enabled);

		// 物件總數<=1時關閉左右選取按鈕
		m_PreviousCharaBtn.SetActive(m_CharmCharaObjList.Count > 1);
		m_NextCharaBtn.SetActive(m_CharmCharaObjList.Count > 1);
	}

	void InitItemShop() {
		m_Self.gameObject.collider.enabled = false;
		m_CharmNumber.text = GData.PlayerParams.m_SelfData.nCharms.ToString();

		NGUITools.SetActive(m_CharmCharaObject[0], m_Self.gameObject.collider.enabled);
		NGUITools.SetActive(m_CharmCharaObject[1], m_Self.gameObject.collider.enabled);

		NGUITools.SetActive(m_CharmItemObject[0], !m_Self.gameObject.collider.enabled);
		NGUITools.SetActive(m_CharmItemObject[1], !m_Self.gameObject.collider.enabled);
		CreateShopObj();
	}

	void CreateShopObj() {
		// Clears before filling, since the dictionary Add throws on a product ID that is already
		// present, including two products sharing uShopProductID.
		ClearItemList();
		foreach (DB_SHOP_ITEM_DATA data in aCharmProductData)
		{
            if (data.cShopProductType != 2)
            {
                m_ShopObjList.Add(data.uShopProductID, ShopObj.Create(mGrid.transform, data, new ShopObj.OpenSelectNumWnd(m_SelectNumWnd.SetData), 2,  0));
            }
		}

		// Resets the scroll and asks the grid to lay out the new items.
		m_DragPanel.ResetPosition();
		mGrid.repositionNow = true;
	}

	/// <summary>
	/// Builds one CharmChara page per product of type 2, placed 720 apart along x: the first at 0,
	/// the second at 720, the third at 1440. Each page records the same start position (0, 0,
	/// -110), used as its resting spot in slides. aCharmCharaData keeps each product at the same
	/// index as its page. The first page is then shown; with no hero products, nothing is shown.
	/// </summary>
	public void UpdateList() {
		ClearList();
		m_nindexLimit = 0;

		int nCount = 0;
		foreach (DB_SHOP_ITEM_DATA data in aCharmProductData)
		{
			if (data.cShopProductType == 2)
            {
                m_ObjStartPos.Add(new Vector3(0.0f, 0.0f, -110));
                CharmChara obj = CharmChara.Create(m_CharmObjGrid.transform, new Vector3(nCount, 0.0f, -3f), data);
            	m_CharmCharaObjList.Add(obj);
				m_CharaPanelList.Add(obj.gameObject.GetComponent<UIPanel>());
				nCount += m_nMovePos;
				m_nindexLimit += 1;
				aCharmCharaData.Add(data);
            }
		}

		m_nindex = 0;
		if (m_CharmCharaObjList.Count > 0) {
			m_CharmCharaObjList[m_nindex].SetData(aCharmCharaData[m_nindex]);
			SetData(aCharmCharaData[m_nindex]);
		}
	}

	public void SetData(DB_SHOP_ITEM_DATA ShopData) {
        // The special item's first nItem entry is taken as the hero ID whose stats and pictures
        // are shown.
        _SPECIALITEMDATA_ sData = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData((uint)ShopData.uShopItemID);
        _HERODATA_ hData = _GAMEDATA_<uint, _HERODATA_>.GetData((uint)sData.nItem[0]);

		ProtoHero hero = new ProtoHero(hData.id, 1, CTeamPos.POS_NONE);
        m_CharaName.text = hData.pName;
        m_CharmTargetNumber.text = ShopData.uShopProductPrice.ToString();
        m_CharmTargetNumber_Btn.text = string.Format(_STRINGDATA_.GetString(3603u), ShopData.uShopProductPrice.ToString());
		m_CharaStatusHP.text = hData.nHP.ToString();
		m_CharaStatusATK.text = hData.nATK.ToString();
		m_CharaStatusDEF.text = hData.nDEF.ToString();
		// The removal time is read as DateTime ticks.
		m_LimitTime.text =  new DateTime(ShopData.lShopProductRemovedTime).ToString("yyyy/MM/dd HH:mm:ss");
		
		m_HeroRank.SetIconEx(_HERODATA_.GetPicName(hData.cRank,GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true);
		m_HeroStar.SetIconEx("stars_big_s" + hData.cRank, "uiHeroBall", "ResDATA/ATLAS/", true);
		WWWResLoader.LoadResBack clb = new WWWResLoader.LoadResBack(SetRankUpHeroIcon);
		// The face loads through a callback; SetRankUpHeroIcon receives the hero and shifts the
		// face down by its nOffsetY.
		m_HeroFace.LoadAndSetIconEx(hero.GroupData.uSDPicID + "w-00", hero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + hero.GroupData.pPicPath + "/", clb, hero, false, true);
	}

	void ClearList() {
		foreach (ShopObj obj in m_ShopObjList.Values) {
            GameObject.DestroyImmediate(obj.gameObject);
        }
        m_CharmCharaObjList.Clear();
		m_CharaPanelList.Clear();
		m_ObjStartPos.Clear();
		aCharmCharaData.Clear();
	}

	void ClearItemList() {
		foreach (CharmChara obj in m_CharmCharaObjList) {
			GameObject.DestroyImmediate(obj.gameObject);
		}
        m_ShopObjList.Clear();
	}

	void SetRankUpHeroIcon(object obj) {
        ProtoHero hero = obj as ProtoHero;
        if (hero != null)
        {
            m_HeroFace.transform.localPosition = new Vector3(0, -hero.GroupData.nOffsetY, 0);
        }
	}

	/// <summary>
	/// A horizontal drag of more than 10 units turns the page: leftward (negative x) goes to the
	/// next page, rightward to the previous one. It needs at least two pages and no slide running.
	/// </summary>
	void OnDrag(Vector2 Delta) {
		if (m_CharmCharaObjList.Count > 1 ) {
			if (Delta.x < -10f && !m_bIsMoving) {
				NextPage(null);
			}
			if (Delta.x > 10f && !m_bIsMoving) {
				FrontPage(null);
			}
		}
	}

	/// <summary>
	/// Moves forward with wrap-around. With three pages at index 2, m_nindex becomes 0 and
	/// m_nextindex becomes 2, the page that slides out. The incoming page is activated and filled
	/// before the coroutine starts.
	/// </summary>
	void NextPage(object obj) {
		if (!m_bIsMoving) {
			m_nindex += 1;
			m_nextindex  = m_nindex - 1;
			if ( m_nindex >= m_nindexLimit ) {
				m_nindex = 0;
				m_nextindex = m_nindexLimit - 1;
			}
			m_bIsMoving = true;
			m_CharmCharaObjList[m_nindex].gameObject.SetActive(true);
			m_CharmCharaObjList[m_nindex].SetData(aCharmCharaData[m_nindex]);
			StartCoroutine (DetailNextPageEffect(m_CharaPanelList[m_nindex].gameObject, m_CharaPanelList[m_nextindex].gameObject, m_ObjStartPos[m_nindex], 
			              m_ObjStartPos[m_nextindex], m_CharaPanelList[m_nindex], m_CharaPanelList[m_nextindex], aCharmCharaData[m_nindex]));
		}
	}

	/// <summary>
	/// Moves back with wrap-around: at index 0 with three pages, m_nindex becomes 2 and m_nextindex
	/// becomes 0. The outgoing page is passed first to DetailFrontPageEffect, the reverse of the
	/// order in NextPage.
	/// </summary>
	void FrontPage(object obj) {
		if (!m_bIsMoving) {
			m_nindex -= 1;
			m_nextindex  = m_nindex + 1;
			if ( m_nindex < 0  ) {
				m_nindex = m_nindexLimit - 1;
				m_nextindex = 0;
			}
			m_bIsMoving = true;
			m_CharmCharaObjList[m_nindex].gameObject.SetActive(true);
			m_CharmCharaObjList[m_nindex].SetData(aCharmCharaData[m_nindex]);
			StartCoroutine (DetailFrontPageEffect(m_CharaPanelList[m_nextindex].gameObject, m_CharaPanelList[m_nindex].gameObject, m_ObjStartPos[m_nextindex], 
			              m_ObjStartPos[m_nindex], m_CharaPanelList[m_nextindex], m_CharaPanelList[m_nindex], aCharmCharaData[m_nindex]));
		}
	}

	/// <summary>
	/// Does nothing while the new-hand window exists. Otherwise it replaces any recover-AP window
	/// with the buy-point window and records the pair in the back-key stack.
	/// </summary>
	void GoBuyPointWnd(GameObject obj) {
		if (MainScreen.self.m_NewHandWnd != null) {
			return;
		}
		if (MainScreen.self.m_RecoverApWnd != null) {
			//動畫回購買體力視窗刪除
			GameObject.DestroyImmediate(MainScreen.self.m_RecoverApWnd.gameObject);
		}
		MainScreen.self.CreateAndOpenBuyPointWnd();
		//加入返回陣列
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BUY_SHOP_WND,BackKeys.BackBtnType.BUY_POINT_WND);
	}

	public void MoveToCharaBlock(GameObject go) {
		// If heroes are already showing, there is nothing to do; otherwise Init rebuilds the pages
		// from the stored product list.
		if(m_CharmCharaObject[0].activeSelf)
		{
			return;
		}

		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		Init();
	}

	public void MoveToItemBlock(GameObject go) {
		// Same guard for the item grid, which InitItemShop rebuilds.
		if(m_CharmItemObject[0].activeSelf)
		{
			return;
		}

		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		InitItemShop();
	}

	//判斷點數夠不夠 
	void IsBuyCharmShopChara(GameObject Obj) {
		// A price above the player's charms shows note 3601 and stops before any dialog.
		if( (long)aCharmCharaData[m_nindex].uShopProductPrice > GData.PlayerParams.m_SelfData.nCharms ) {
			MainScreen.SendNote(3601u);
            return;
        }
        _SPECIALITEMDATA_ sData = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData((uint)aCharmCharaData[m_nindex].uShopItemID);
        _HERODATA_ hData = _GAMEDATA_<uint, _HERODATA_>.GetData((uint)sData.nItem[0]);
        string nRank = _HERODATA_.GetRankString(hData.cRank);
		// For JP and JPT, the price follows string 3602 and the quantity part is left out.
		// Elsewhere the price comes first, followed by a count of 1 with string 4905. Both list
		// the rank and hero name on a new line.
		string showNote = GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT 
			? string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4923u).pString, (aCharmCharaData[m_nindex].uShopProductPrice + _STRINGDATA_.GetString(3602u)), (1 + _STRINGDATA_.GetString(4905u) + "\n" + nRank + "-" + hData.pName)) 
			: string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4923u).pString, (_STRINGDATA_.GetString(3602u) + aCharmCharaData[m_nindex].uShopProductPrice), ("\n" + nRank + "-" + hData.pName));
        // Yes runs BuyShopItem; no passes null.
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), showNote, BuyShopItem, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46u).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47u).pString);
	}

	void BuyShopItem() {
		// Buys one of the product on the page that m_nindex points to, sending currency code 2
		// as-is.
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_BuyShopItem() { cCurrency = 2, uCount = 1, uShopID = aCharmCharaData[m_nindex].uShopProductID });
	}

	/// <summary>
	/// Replaces any running draw animation and hides the back keys until CloseDrawCardAnim restores
	/// them and refreshes the buy windows.
	/// </summary>
	public void M2C_DrawCard(DB_HERO_DATA[] heroDBData) {
        if (m_DrawCardAnim != null) {
            Destroy(m_DrawCardAnim.gameObject);
        }
		MainScreen.self.m_BackKeys.gameObject.SetActive(false);
		m_DrawCardAnim = DrawCardAnim.Create(this.transform, new Vector3(0f,0f,-450), heroDBData, CloseDrawCardAnim);
	}

	public void CloseDrawCardAnim(){
		MainScreen.self.m_BackKeys.gameObject.SetActive(true);
		MainTask.m_MainTask.RefreshAllBuyItemWnd ();
	}

	/// <summary>
	/// Slides the incoming page in from 720 right of its start while the outgoing page moves 720
	/// left of its start, cross-fading over m_fMoveSpeed seconds. Afterwards both pages snap to
	/// their final spots and the outgoing page is hidden. The labels then show data, and
	/// m_bIsMoving is cleared.
	/// </summary>
	IEnumerator DetailNextPageEffect(GameObject Obj, GameObject FrontObj, Vector3 StartPos, Vector3 FrontStartPos, UIPanel Panel, UIPanel FrontPanel, DB_SHOP_ITEM_DATA data) {
        Vector3 MovDis = new Vector3(m_nMovePos, 0, 0);
		float fStartTime = Time.time;
		while(Time.time - fStartTime < m_fMoveSpeed) {
			float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
			Obj.transform.position = StartPos + MovDis * (1- fFactor);
			FrontObj.transform.position = FrontStartPos - MovDis * fFactor;
            Panel.SetAlphaRecursive(1 * (fFactor));
				FrontPanel.SetAlphaRecursive(1 * (1- fFactor));
			yield return new WaitForEndOfFrame();
		}
		Obj.transform.position = StartPos;
		FrontObj.transform.position = FrontStartPos - MovDis;
        Panel.SetAlphaRecursive(1);
        FrontPanel.SetAlphaRecursive(0);
		FrontObj.SetActive(false);
		SetData(data);
		m_bIsMoving = false;
        yield break;
    }

	/// <summary>
	/// Mirror of DetailNextPageEffect: here Obj is the outgoing page moving 720 right, and FrontObj
	/// is the incoming page arriving from 720 left. fFactor runs from 0 to 1 over m_fMoveSpeed;
	/// after 0.15 seconds it is 0.5, which puts both pages halfway along and at half alpha.
	/// </summary>
	IEnumerator DetailFrontPageEffect(GameObject Obj, GameObject FrontObj, Vector3 StartPos, Vector3 FrontStartPos, UIPanel Panel, UIPanel FrontPanel, DB_SHOP_ITEM_DATA data) {
        Vector3 MovDis = new Vector3(m_nMovePos, 0, 0);
		float fStartTime = Time.time;
		while(Time.time - fStartTime < m_fMoveSpeed) {
			float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;
			Obj.transform.position = StartPos + MovDis * fFactor;
			FrontObj.transform.position = FrontStartPos - MovDis * (1 - fFactor);
            Panel.SetAlphaRecursive(1 * (1 - fFactor));
				FrontPanel.SetAlphaRecursive(1 * (fFactor));
			yield return new WaitForEndOfFrame();
		}
		Obj.transform.position = StartPos + MovDis;
		FrontObj.transform.position = FrontStartPos;
        Panel.SetAlphaRecursive(0);
        FrontPanel.SetAlphaRecursive(1);
		Obj.SetActive(false);
		SetData(data);
		m_bIsMoving = false;
        yield break;
    }
}
