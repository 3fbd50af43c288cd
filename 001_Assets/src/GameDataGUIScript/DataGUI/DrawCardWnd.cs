/*
 * Runs the card-draw window, in which three draw columns (index 0 Link, 1 Point, 2 Money) sit on a
 * carousel that the player drags to bring one into the centre. Start wires the input handlers and
 * the per-region visibility. ObjShow(true) calls Init, which lays out the carousel, sets prices
 * and enables colliders for the selected column. A drag goes through PressContent into the
 * SelectDrawCardType coroutine, which animates the columns and updates m_nSelect. That shared
 * index decides the layout, which buttons take clicks, which draw type a click sends and which
 * draw-log list is shown. A draw click goes through OnDrwa to a confirmation and then SendDraw,
 * which posts C2M_DrawCard; M2C_DrawCard plays the result animation, and closing it calls
 * ObjShow(true) again, which rebuilds the layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;

public class DrawCardWnd : MonoBehaviour {

	public GameObject m_DrawCardArea;
	public DrawCardAnim m_DrawCardAnim;
	public UIPanel m_DrawCardPanel;
	public GameObject m_DrawCardAllContents;
	public GameObject m_MeltingPotBtn;
	public GameObject m_AnnounceBtn;
	public GameObject m_CounterObj;
	/// <summary>
	/// Column objects indexed 0..2 like the other per-column arrays; the layout loops assume this
	/// length equals the three entries of m_StonePos, m_StoneScale and m_pMagicCircleName.
	/// </summary>
	public GameObject[] m_DrawCardObjs;
	public UICheckbox[] m_DrawCardObjLights;
	public GameObject[] m_DrawCardStones;
	public UISprite[] m_MagicCircle;
	public UIButton[] m_DrawBtn;
	public UIButton[] m_DrawX10Btn;
	public UIButton[] m_DrawListBtn;
	public UISprite[] m_DrawCardStone;
	public UISprite m_PointDrawCardList;
	public UISprite m_DrawCardTitle;
	public UISprite m_TenPintDrawCard;
	public UISprite m_PickUp;
	public UILabel m_MoneyDrawPrice;
	public UILabel m_MoneyDraw10Price;
	public UILabel m_LinkDrawPrice;
	public UILabel m_LinkDraw10Price;
	public UILabel m_PointDrawPrice;
	public UILabel m_PointDraw10Price;
	public UILabel m_GetFreeTimeCounter;
    public UILabel m_DrawCardTimes;
	public DrawHeroMenuWnd m_DrawHeroMenuWnd;
	public GameObject m_DrawCardPointx1Sprite;
	public GameObject m_DrawCardPointx10Sprite;
	public GameObject m_PointDrawPriceTitle;
	public GameObject m_PointDraw10PriceTitle;

	/// <summary>
	/// Server-tick time at which the free point draw becomes available in the CH regions, cached in
	/// Start and refreshed by UpdateVipGetFreeTime.
	/// </summary>
	private long lGetFreeTime;
    /// <summary>
    /// CH regions only: the point-draw count read in Init and used to build the m_DrawCardTimes
    /// text.
    /// </summary>
    private int nDrawCardTimes;
	/// <summary>
	/// Carousel slots: slot 0 is the centre (slightly forward in z), slot 1 is 420 units right and
	/// slot 2 is 420 units left.
	/// </summary>
	private Vector3[] m_StonePos = new Vector3[] { new Vector3(0f,0f,-5f),new Vector3(420f,0f,0f),new Vector3(-420f,0f,0f) };
	/// <summary>
	/// Scale per slot, matching m_StonePos: the centre column is full size and the side columns are
	/// 0.6.
	/// </summary>
	private Vector3[] m_StoneScale = new Vector3[] { new Vector3(1f,1f,1f),new Vector3(0.6f,0.6f,1f),new Vector3(0.6f,0.6f,1f) };
	/// <summary>
	/// Index of the centred column (0 Link, 1 Point, 2 Money); it starts on Point.
	/// </summary>
	private int m_nSelect = 1;
	/// <summary>
	/// Draw type chosen in OnDrwa and read later by SendDraw, which may run from a dialog callback,
	/// so OnDrwa must set it first.
	/// </summary>
	private C2M_DrawCard.Colume m_cType;
	/// <summary>
	/// Visibility flag last set by ObjShow(bool), used by the parameterless ObjShow to toggle.
	/// </summary>
	private bool m_bShow;
	/// <summary>
	/// Sprite name per slot, so the centre magic circle differs from the two side ones.
	/// </summary>
	private string[] m_pMagicCircleName = new string[] { "magic_circle_p","magic_circl","magic_circl" };

    /// <summary>
    /// Object under the press and its local position when the press began; the release handler and
    /// SelectDrawCardType measure the drag against this position and animate back to it.
    /// </summary>
    private GameObject m_PressedObj;
    private Vector3 m_PressedObjPos;

    public TweenScale m_DrawCardLogWnd;
    public UIGrid m_DrawCardLogGrid;
    /// <summary>
    /// HeroBall objects currently in the log grid, destroyed and rebuilt on every ShowDrawCardLog.
    /// </summary>
    private List<GameObject> m_DrawCardLogObjs = new List<GameObject>();
    private M2C_GetDrawCardLog m_DrawCardLog;

	// Use this for initialization
	void Start () {
		foreach(UIButton Btn in m_DrawBtn)
		{
			// Every column's buttons get the same handler; ClickDraw and ClickDrawX10 use
			// m_nSelect, not the clicked object, to pick the draw type.
			UIEventListener.Get(Btn.gameObject).onClick += new UIEventListener.VoidDelegate(ClickDraw);
		}
		foreach(UIButton Btn in m_DrawX10Btn)
		{
			UIEventListener.Get(Btn.gameObject).onClick += new UIEventListener.VoidDelegate(ClickDrawX10);
		}
		foreach(UIButton Btn in m_DrawListBtn)
		{
			UIEventListener.Get(Btn.gameObject).onClick += new UIEventListener.VoidDelegate(ShowHeroMenu);
		}
		// Dragging moves the whole contents row; releasing it decides in PressContent whether to
		// switch columns or slide back.
		UIEventListener.Get(m_DrawCardAllContents).onDrag += DragContent;
        UIEventListener.Get(m_DrawCardAllContents).onPress += PressContent;
		UIEventListener.Get(m_MeltingPotBtn.gameObject).onClick += new UIEventListener.VoidDelegate(OpenMeltingPotWnd);
		UIEventListener.Get(m_AnnounceBtn.gameObject).onClick += new UIEventListener.VoidDelegate(GotoAnnounceWnd);

		// CH regions show the free-draw countdown and replace the point price labels and titles
		// with sprites.
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
		{
			lGetFreeTime = GData.PlayerParams.m_CHVIPBounsData.lFreeGetTime;
			m_CounterObj.SetActive(true);
			m_PointDrawPrice.gameObject.SetActive(false);
			m_PointDraw10Price.gameObject.SetActive(false);
			m_PointDrawPriceTitle.SetActive(false);
			m_PointDraw10PriceTitle.SetActive(false);
			m_DrawCardPointx1Sprite.SetActive(true);
			m_DrawCardPointx10Sprite.SetActive(true);
		}
		else
		{
			m_CounterObj.SetActive(false);
			m_DrawCardPointx1Sprite.SetActive(false);
			m_DrawCardPointx10Sprite.SetActive(false);
		}

		// JP regions show the announce button and hide the per-column selection lights.
		if(GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
		{
			m_AnnounceBtn.SetActive(true);
			foreach(UICheckbox obj in m_DrawCardObjLights)
			{
				obj.gameObject.SetActive(false);
			}
		}
		else
		{
			m_AnnounceBtn.SetActive(false);
			foreach(UICheckbox obj in m_DrawCardObjLights)
			{
				obj.gameObject.SetActive(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
		{
			// Once server time passes the cached free time, the counter shows zero and the point
			// price label switches to string 1279, the same text UpdateDrawCost uses in that case.
			if(GData.PlayerParams.GetServerTimeTicks() > lGetFreeTime)
			{
				m_GetFreeTimeCounter.text = "00:00:00";
				m_PointDrawPrice.text = _STRINGDATA_.GetString(1279);
			}
			else
			{
				// The remaining ticks are formatted as a time of day, so "HH" covers only 0 to 23
				// hours and a gap over a day shows just its remainder after whole days.
				m_GetFreeTimeCounter.text = new System.DateTime(lGetFreeTime - GData.PlayerParams.GetServerTimeTicks()).ToString("HH:mm:ss");
			}
		}
	}

    /// <summary>
    /// Hides the log panel and requests the draw log each time the window is enabled; the panel is
    /// shown again only after UpdateDrawCardLog stores a reply that has entries.
    /// </summary>
    void OnEnable()
    {
        m_DrawCardLogWnd.gameObject.SetActive(false);
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_GetDrawCardLog());
    }

	/// <summary>
	/// Sets region-specific art, then lays out the carousel around m_nSelect, refreshes prices and
	/// enables input for the centred column; regions other than those listed return before any of
	/// the layout.
	/// </summary>
	void Init()
	{
		switch(GData.GetCountry())
		{
		case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
			m_DrawCardStone[0].SetIconEx("link_draw_card","ui02", "ResDATA/ATLAS/",true);
			m_DrawCardStone[1].SetIconEx("point_draw_card","ui02", "ResDATA/ATLAS/",true);
			m_DrawCardStone[2].SetIconEx("money_draw_card","ui02", "ResDATA/ATLAS/",true);
			m_DrawCardTitle.SetIconEx("drawcardwnd_title","ui02", "ResDATA/ATLAS/",true);
			m_TenPintDrawCard.SetIconEx("DrawCard_Word","ui03", "ResDATA/ATLAS/",true);
			m_PointDrawCardList.SetIconEx("point_draw_list","ui02", "ResDATA/ATLAS/",true);
            m_DrawCardTimes.gameObject.SetActive(false);
			break;
		case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
			m_DrawCardStone[0].SetIconEx("linkdrawcard_ch","uiWordForCH", "ResDATA/ATLAS/",true);
			m_DrawCardStone[1].SetIconEx("pointdrawcard_ch","uiWordForCH", "ResDATA/ATLAS/",true);
			m_DrawCardStone[2].SetIconEx("moneydrawcard_ch","uiWordForCH", "ResDATA/ATLAS/",true);
			m_PointDrawCardList.SetIconEx("pointcardlist_ch","uiWordForCH", "ResDATA/ATLAS/",true);
			m_DrawCardTitle.SetIconEx("Sommon_ch","uiWordForCH", "ResDATA/ATLAS/",true);
			m_TenPintDrawCard.gameObject.SetActive(false);
            nDrawCardTimes = GData.PlayerParams.m_CHVIPBounsData.nPointDrawTimes;
            int nCurTimes = GData.PlayerParams.GetDrawCardNeedTimes(nDrawCardTimes);
            // For fewer than 4 point draws, the text shows how many draws remain until the count
            // from GetDrawCardNeedTimes, together with a rank string for that count.
            if(nDrawCardTimes < 4)
            {
                m_DrawCardTimes.text = string.Format(_STRINGDATA_.GetString(1280), new object[] { nCurTimes - nDrawCardTimes, (_STRINGDATA_.GetString((uint)GData.PlayerParams.GetDrawCardRank(nCurTimes)))});
            }
            else
            {
                // After the fourth draw the count runs in cycles of 10: n=4 gives 10 remaining,
                // n=7 gives 10-3=7, n=13 gives 1 and n=14 starts over at 10.
                nCurTimes = ((nDrawCardTimes - 4) % 10 == 0)?10:10 - ((nDrawCardTimes - 4) % 10);
                m_DrawCardTimes.text = string.Format(_STRINGDATA_.GetString(1281), new object[] { nCurTimes, _STRINGDATA_.GetString(140) });
            }
			break;
        case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
			m_DrawCardStone[0].SetIconEx("linkdrawcard_JP","uiWordForJP", "ResDATA/ATLAS/",true);
			m_DrawCardStone[1].SetIconEx("pointdrawcard_JP","uiWordForJP", "ResDATA/ATLAS/",true);
			m_DrawCardStone[2].SetIconEx("moneydrawcard_JP","uiWordForJP", "ResDATA/ATLAS/",true);
			m_DrawCardTitle.SetIconEx("Sommon_JP","uiWordForJP", "ResDATA/ATLAS/",true);
			m_TenPintDrawCard.SetIconEx("DrawCard_Word_JP","uiWordForJP", "ResDATA/ATLAS/",true);
			m_PointDrawCardList.SetIconEx("point_draw_list","ui02", "ResDATA/ATLAS/",true);
            m_DrawCardTimes.gameObject.SetActive(false);
			break;
		default:
			return;
		}

		// 初始化卡片位置 / 调整button位置
		m_DrawCardAllContents.transform.localPosition = Vector3.zero;
		// Resets the clip window of the card panel to a fixed region centred 50 units down, 720 by
		// 640.
		m_DrawCardPanel.GetComponent<UIPanel>().clipRange = new Vector4(0,-50,720,640);
		// Slot i gets column (m_nSelect+i) mod 3; with m_nSelect=1, column 1 goes to the centre,
		// column 2 to the right and column 0 to the left.
		for(int i=0,nTempX = m_nSelect;i<m_DrawCardObjs.Length;++i,++nTempX)
		{
			nTempX = (nTempX+ m_DrawCardObjs.Length)% m_DrawCardObjs.Length;
			m_DrawCardObjs[nTempX].transform.localPosition = m_StonePos[i];
			m_DrawCardObjs[nTempX].transform.localScale = m_StoneScale[i];
			m_MagicCircle[nTempX].spriteName = m_pMagicCircleName[i];
			m_MagicCircle[nTempX].MakePixelPerfect();
		}
		m_DrawCardObjLights[m_nSelect].isChecked = true;
		PlayStoneAnim(m_nSelect,true);
		
		UpdateDrawCost();
		// 针对4.2版制作紧急补丁
		// 关掉除中心外ObjButton的Collider
		BoxCollider[] ObjButtonBtnbox = m_DrawCardPanel.GetComponentsInChildren<BoxCollider>();
		// Disables every collider in the panel and then turns back on only the contents drag area
		// and the three buttons of the centred column, so side columns cannot be clicked.
		foreach(BoxCollider BC in ObjButtonBtnbox)
		{
			BC.enabled = false;
		}
		m_DrawCardAllContents.collider.enabled = true;
		m_DrawBtn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
		m_DrawX10Btn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
		m_DrawListBtn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
	}

	private void DragContent (GameObject go , Vector2 delta) 
	{
		// Adapter from the UIEventListener drag signature to OnDrag.
		OnDrag(delta);
	}

	void OnDrag (Vector2 delta)
	{
		// Only the x component of the drag moves the row; it stays level.
		m_DrawCardAllContents.transform.localPosition += new Vector3(delta.x,0,0);
	} 

	/// <summary>
	/// Creates the hero menu window only while none is referenced; later calls keep the existing
	/// one and ignore the new type.
	/// </summary>
	public void CreateDrawHeroMenuWnd(byte type)
	{
		if(m_DrawHeroMenuWnd == null)
		{
			m_DrawHeroMenuWnd = DrawHeroMenuWnd.Create(transform,new Vector3(0,0,-1000),type);
		}
	}

    /// <summary>
    /// On press, records the object and its position; on release, compares against that position.
    /// </summary>
    private void PressContent(GameObject go, bool state)
    {
        if (state)
        {
            m_PressedObj = go;
            m_PressedObjPos = go.transform.localPosition;
        }
        else
        {
            Vector3 vDiff = go.transform.localPosition - m_PressedObjPos;
            // A release at least 100 units from the press point switches columns. A drag to the
            // right (positive x) brings in the column on the left, index m_nSelect-1: from
            // m_nSelect=0 that wraps to (0-1+3)%3=2, and a leftward drag gives 1.
            if (Mathf.Abs(vDiff.x) >= 100.0f)   // 拖拽了一定距离
            {
                int nTempX = ((vDiff.x > 0 ? m_nSelect - 1 : m_nSelect + 1) + m_DrawCardObjs.Length) % m_DrawCardObjs.Length;
                StartCoroutine(SelectDrawCardType(nTempX));
            }
            else                                // 没有拖拽 或者 拖拽距离不够长
            {
                // Short drags start the BackToPoint coroutine, which slides the row back towards
                // x=0; it is started by name.
                StartCoroutine("BackToPoint");
            }
        }
    }

	/// <summary>
	/// Animates the carousel from the current selection to nTargetType over 0.5 seconds, then
	/// commits m_nSelect, re-enables input for the new centre and refreshes the log list.
	/// </summary>
	private IEnumerator SelectDrawCardType(int nTargetType)
	{
		GData.soundManager.PlaySound("click_change","ResDATA/SOUND",false);

		// 动画期间关掉所有BC，防止拖拽后的惯性拖拽
		BoxCollider[] allBC = m_DrawCardPanel.GetComponentsInChildren<BoxCollider>();
		// All colliders stay off during the animation, so a further press or drag cannot start a
		// second switch.
		foreach(BoxCollider bc in allBC)
		{
			bc.enabled = false;
		}

		// During the move every circle uses the same sprite and every stone drops to y=-50, so
		// only the stone animated by PlayStoneAnim rises.
		for(int i= 0;i<m_MagicCircle.Length;++i)
		{
			m_MagicCircle[i].spriteName = "magic_circle";
			m_MagicCircle[i].MakePixelPerfect();
			m_DrawCardStones[i].transform.localPosition = new Vector3(0.0f,-50,0);
		}
		PlayStoneAnim(m_nSelect,true);

		//移动卡片
		Vector3 pressedObjNowPos = m_PressedObj.transform.localPosition;
		float fStartTime = Time.time;
		float fPlayTime = 0.5f;
		while (Time.time - fStartTime < fPlayTime)
		{
			float t = (Time.time - fStartTime) / fPlayTime;
			// An exponent of 0.3 makes the motion start fast and slow down: halfway through time,
			// t is about 0.81.
			t = Mathf.Pow(t, 0.3f);
			for (int i = 0, nTempX = nTargetType; i < m_DrawCardObjs.Length; ++i, ++nTempX)
			{
				nTempX = (nTempX + m_DrawCardObjs.Length) % m_DrawCardObjs.Length;
				// Column nTempX moves from its old slot (i - m_nSelect + nTargetType) mod 3 to its
				// new slot i; for a move from 1 to 2, column 2 goes from slot 1 (right) to slot 0
				// (centre). Adding the length keeps the index from going negative.
				m_DrawCardObjs[nTempX].transform.localPosition = Vector3.Lerp(m_StonePos[(i - m_nSelect + nTargetType + m_DrawCardObjs.Length) % m_DrawCardObjs.Length], m_StonePos[i], t);
				m_DrawCardObjs[nTempX].transform.localScale = Vector3.Lerp(m_StoneScale[(i - m_nSelect + nTargetType + m_DrawCardObjs.Length) % m_DrawCardObjs.Length], m_StoneScale[i], t);
			}
			// The dragged row returns to where it sat when the press began, cancelling the drag
			// offset while the columns move.
			m_PressedObj.transform.localPosition = Vector3.Lerp(pressedObjNowPos, m_PressedObjPos, t);
			yield return null;
		}
		// Snaps every column to its final slot and scale, since the timed loop stops before t
		// reaches 1.
		for(int i = 0,nTempX = nTargetType;i<m_DrawCardObjs.Length;++i,++nTempX)
		{
			nTempX = (nTempX+ m_DrawCardObjs.Length)% m_DrawCardObjs.Length;
			m_DrawCardObjs[nTempX].transform.localPosition = m_StonePos[i];
			// Clears all three lights by slot index before the new centre's light is set below.
			m_DrawCardObjLights[i].isChecked = false;
			m_DrawCardObjs[nTempX].transform.localScale = m_StoneScale[i];
			m_MagicCircle[nTempX].spriteName = m_pMagicCircleName[i];
			m_MagicCircle[nTempX].MakePixelPerfect();
		}

		m_nSelect = nTargetType;
		m_DrawCardObjLights[m_nSelect].isChecked = true;
		// 针对4.2版制作紧急补丁
		// 关掉除中心外ObjButton的Collider
		m_DrawCardAllContents.collider.enabled = true;
		m_DrawBtn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
		m_DrawX10Btn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
		m_DrawListBtn[m_nSelect].GetComponent<BoxCollider>().enabled = true;
		// Plays the rising animation for the newly centred stone, after the earlier call in this
		// method for the previous one.
		PlayStoneAnim(m_nSelect,true);

        ShowDrawCardLog();
        yield break;
	}

	/// <summary>
	/// Adds a TweenPosition from (0,-50,0) to the origin over 0.2 seconds the first time a stone
	/// needs one, then resets and plays it each call.
	/// </summary>
	private void PlayStoneAnim(int nSelectStone,bool bForward)
	{
		TweenPosition t = m_DrawCardStones[nSelectStone].GetComponent<TweenPosition>();
		if(t == null)
		{
			t = m_DrawCardStones[nSelectStone].AddComponent<TweenPosition>();
			t.from = new Vector3(0.0f,-50,0);
			t.to = new Vector3(0,0,0);
			t.duration = 0.2f;
		}
		t.Reset();
		t.Play(bForward);
	}

    /// <summary>
    /// Moves the row linearly from its current x towards 0 over 0.5 seconds, keeping y and z.
    /// </summary>
    IEnumerator BackToPoint()
    {
        Vector3 startPos = m_DrawCardAllContents.transform.localPosition;
        Vector3 movement = new Vector3(-startPos.x, 0.0f, 0.0f);
        float fStartTime = Time.time;
        float fPlayTime = 0.5f;
        while (fStartTime + fPlayTime > Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;
            m_DrawCardAllContents.transform.localPosition = startPos + movement * t;
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

	/// <summary>
	/// Column 0 sends Link, 1 Point and 2 Money; any other index does nothing.
	/// </summary>
	private void ClickDraw(GameObject go)
	{
		switch(m_nSelect)
		{
		case 0:
			OnDrwa(C2M_DrawCard.Colume.Link);
			break;
		case 1:
			OnDrwa(C2M_DrawCard.Colume.Point);
			break;
		case 2:
			OnDrwa(C2M_DrawCard.Colume.Money);
			break;
		}
	}
	/// <summary>
	/// Same column mapping as ClickDraw, but with the ten-draw types.
	/// </summary>
	private void ClickDrawX10(GameObject go)
	{
		switch(m_nSelect)
		{
		case 0:
			OnDrwa(C2M_DrawCard.Colume.LinkX10);
			break;
		case 1:
			OnDrwa(C2M_DrawCard.Colume.PointX10);
			break;
		case 2:
			OnDrwa(C2M_DrawCard.Colume.MoneyX10);
			break;
		}
	}
	private void ShowHeroMenu(GameObject Obj)
	{
		// The list request is sent only after the DRAW_CARD new-hand flag is set; the list type
		// codes are 3 for Link, 1 for Point and 2 for Money.
		if(GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.DRAW_CARD))
		{
			C2M_GetDrawCardList pro = new C2M_GetDrawCardList();
			switch(m_nSelect)
			{
			case 0:
				pro.cDrawCardType = 3;
				break;
			case 1:
				pro.cDrawCardType = 1;
				break;
			case 2:
				pro.cDrawCardType = 2;
				break;
			}
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(pro);
		}
	}

	/// <summary>
	/// Gathers the price text, a currency string id, the count of the matching held item and that
	/// item's name for the chosen type, builds a confirmation message, then either asks to confirm,
	/// sends at once or shows an alert.
	/// </summary>
	private void OnDrwa(C2M_DrawCard.Colume cType)
	{
		GData.soundManager.PlaySound("unit_recruited","ResDATA/SOUND",false);

		m_cType = cType;		
		DB_ITEM_DATA itemData = null;
		bool bMoney = false;
		bool bPoint = false;
		string price = string.Empty;
		string Name = string.Empty;
		uint num = 0 ;
		uint type = 0;
		// Each case reads the held count of one item xid from the player's items; when none is
		// held the count is 0. The codes 101, 102 and 103 are string ids for the currency name.
		switch(cType)
		{
		case C2M_DrawCard.Colume.Point:
			price = m_PointDrawPrice.text;
			type = 102;
			bPoint = true;
			Name = _ITEMDATA_.GetData(1001).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1001);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		case C2M_DrawCard.Colume.PointX10:
			price = m_PointDraw10Price.text;
			type = 102;
			bPoint = true;
			Name = _ITEMDATA_.GetData(1002).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1002);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		case C2M_DrawCard.Colume.Money:
			price = m_MoneyDrawPrice.text;
			type = 101;
			bMoney = true;
			Name = _ITEMDATA_.GetData(1004).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1004);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		case C2M_DrawCard.Colume.MoneyX10:
			price = m_MoneyDraw10Price.text;
			type = 101;
			bMoney = true;
			Name = _ITEMDATA_.GetData(1007).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1007);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		case C2M_DrawCard.Colume.Link:
			price = m_LinkDrawPrice.text;
			type = 103;
			Name = _ITEMDATA_.GetData(1005).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1005);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		case C2M_DrawCard.Colume.LinkX10:
			price = m_LinkDraw10Price.text;
			type = 103;
			Name = _ITEMDATA_.GetData(1008).pName;
			itemData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r=>r.uXID == 1008);
			if(itemData == null)
			{
				num = 0;
			}
			else
			{
				num = itemData.uNum;
			}
			break;
		default:
			return;
		}

		bool bShowBottuon = true;
		string str = string.Empty;
		// In CH regions a point draw is not confirmed by price: with items held the message shows
		// the count, and without them no confirm button is offered.
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
		{
			if(cType == C2M_DrawCard.Colume.Point || cType == C2M_DrawCard.Colume.PointX10)
			{
				if(cType == C2M_DrawCard.Colume.Point)
				{
					if(num > 0)
             		{
                 		str = string.Format(_STRINGDATA_.GetString(2021),new object[] { num.ToString(), _ITEMDATA_.GetData(1001).pName});
             		}
             		else
             		{
                 		str = string.Format(_STRINGDATA_.GetString(2020),new object[] { _ITEMDATA_.GetData(1001).pName});
						bShowBottuon = false;
             		}
				}
				if(cType == C2M_DrawCard.Colume.PointX10)
				{
					if(num > 0)
             		{
                 		str = string.Format(_STRINGDATA_.GetString(2021),new object[] { num.ToString(), _ITEMDATA_.GetData(1002).pName});
             		}
             		else
             		{
                 		str = string.Format(_STRINGDATA_.GetString(2020),new object[] { _ITEMDATA_.GetData(1002).pName});
						bShowBottuon = false;
             		}
				}
			}
			else
			{
				if(num > 0)
             	{
                 	// Other cases combine the price and currency, the item name with its held
                 	// count, and string 4930, one per line.
                 	str = string.Format(_STRINGDATA_.GetString(2001),new object[] { price, _STRINGDATA_.GetString(type), _STRINGDATA_. GetString(2002) }) + '\n' + string.Format(_STRINGDATA_.GetString(5499), new object[] { Name,num.ToString() }) + '\n' + _STRINGDATA_.GetString(4930);
             	}
             	else
             	{
                 	str = string.Format(_STRINGDATA_.GetString(2001),new object[] { price, _STRINGDATA_.GetString(type), _STRINGDATA_. GetString(2002) }) + '\n' + string.Format(_STRINGDATA_.GetString(5499), new object[] { Name,num.ToString() }) + '\n' + _STRINGDATA_.GetString(4930);
             	}
			}
		}
		else
		{
			if(num > 0)
             {
                 str = string.Format(_STRINGDATA_.GetString(2001),new object[] { price, _STRINGDATA_.GetString(type), _STRINGDATA_. GetString(2002) }) + '\n' + string.Format(_STRINGDATA_.GetString(5499), new object[] { Name,num.ToString() }) + '\n' + _STRINGDATA_.GetString(4930);
             }
             else
             {
                 str = string.Format(_STRINGDATA_.GetString(2001),new object[] { price, _STRINGDATA_.GetString(type), _STRINGDATA_. GetString(2002) }) + '\n' + string.Format(_STRINGDATA_.GetString(5499), new object[] { Name,num.ToString() }) + '\n' + _STRINGDATA_.GetString(4930);
             }
		}

		// After the DRAW_CARD flag is set, a confirmable message opens a yes/no dialog whose yes
		// sends the draw. A single point draw whose free time has passed is sent without a dialog;
		// any other case just shows the message.
		if(GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.DRAW_CARD))
		{
			if(bShowBottuon)
			{
				AlertYesNo.Create(transform,new Vector3(0,0,-1000),str,SendDraw,null,string.Empty,string.Empty,bPoint,bMoney);
			}
			else
			{
				if(GData.PlayerParams.m_CHVIPBounsData.lFreeGetTime < GData.PlayerParams.GetServerTimeTicks() && cType == C2M_DrawCard.Colume.Point)
				{
					SendDraw();
				}
				else
				{
					AlertWnd.Create(GData.m_MainPanel.transform,new Vector3(0,0,-1500),str,null);
				}
			}
		}
		else
		{
			// Before the flag is set, only a single point draw goes through, sent without
			// confirmation; every other type is ignored.
			if(cType == C2M_DrawCard.Colume.Point)
			{
				SendDraw();
			}
		}
	}

	// 抽卡协议返回
	public void M2C_DrawCard(DB_HERO_DATA[] heroDBData)
	{
		if(m_DrawCardAnim != null)
		{
			Destroy(m_DrawCardAnim.gameObject);
		}
		
		// A multi-hero result registers the draw animation with the back-key stack.
		if(heroDBData.Length > 1)
		{
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.DRAW_CARD_WND,BackKeys.BackBtnType.DRAW_CARD_ANIM);
		}

        m_DrawCardLogWnd.gameObject.SetActive(false);
		// Back keys stay hidden until CloseDrawCardAnim runs as the animation's close callback.
		MainScreen.self.m_BackKeys.gameObject.SetActive(false);
		m_DrawCardAnim = DrawCardAnim.Create(transform,new Vector3(0,0,-400),heroDBData,CloseDrawCardAnim);
	}

	public void CloseDrawCardAnim()
	{
		MainScreen.self.m_BackKeys.gameObject.SetActive(true);
        // Showing the window again runs Init, which resets the layout and prices.
        ObjShow(true);
	}

	/// <summary>
	/// Fills every price label. The single point price is string 1279 before the DRAW_CARD flag is
	/// set, or in CH regions once the free time has passed; otherwise it is the price of special
	/// product 9001. The ten-point price always comes from product 9002.
	/// </summary>
	public void UpdateDrawCost()
	{
		if(!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.DRAW_CARD))
		{
			m_PointDrawPrice.text = _STRINGDATA_.GetString(1279);
		}
		else
		{
			if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
			{
				if(GData.PlayerParams.m_CHVIPBounsData.lFreeGetTime < GData.PlayerParams.GetServerTimeTicks())
				{
					m_PointDrawPrice.text = _STRINGDATA_.GetString(1279);
				}
				else
				{
					// Shows new-hand step 7 while the FACEBOOK flag is unset and no new-hand
					// window exists.
					if(!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.FACEBOOK) && NewHandWnd.m_Self == null)
						NewHandWnd.ShowNewHand(7, null);
					
					m_PointDrawPrice.text = GData.PlayerParams.GetSpecialProduct(9001).uShopProductPrice.ToString();
				}
			}
			else
			{
				if(!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.FACEBOOK) && NewHandWnd.m_Self == null)
					NewHandWnd.ShowNewHand(7, null);
				
				m_PointDrawPrice.text = GData.PlayerParams.GetSpecialProduct(9001).uShopProductPrice.ToString();
			}
		}

		m_PointDraw10Price.text = GData.PlayerParams.GetSpecialProduct(9002).uShopProductPrice.ToString();

		switch(GData.GetCountry())
		{
		case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
		case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
			// These regions price ten Link or Money draws at nine singles (500×9=4500,
			// 1000×9=9000); JP below charges ten times the single price.
			m_LinkDrawPrice.text = 500.ToString();
			m_LinkDraw10Price.text = 4500.ToString();
			m_MoneyDrawPrice.text = 1000.ToString();
			m_MoneyDraw10Price.text = 9000.ToString();
			break;
        case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
			m_LinkDrawPrice.text = 500.ToString();
			m_LinkDraw10Price.text = 5000.ToString();
			m_MoneyDrawPrice.text = 1000.ToString();
			m_MoneyDraw10Price.text = 10000.ToString();
			break;
		}
	}

	private void SendDraw()
	{
		// Ten-draw types count as 10 heroes for the capacity check and the rest count as 1.
		int nDrawHeroNum = (m_cType == C2M_DrawCard.Colume.LinkX10 || m_cType == C2M_DrawCard.Colume.MoneyX10 || m_cType == C2M_DrawCard.Colume.PointX10 || m_cType == C2M_DrawCard.Colume.WineX10) ? 10 : 1;
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
		{
			if(GData.PlayerParams.IsHeroFull_CH((uint)nDrawHeroNum))
			{
				// When the roster cannot take the draw, the player is offered the melting pot and,
				// in CH regions only, a store button; no draw request is sent.
				AlertYesNo.Create(GData.m_MainPanel.transform,new Vector3(0,0,-1500),_STRINGDATA_.GetString(4918), OpenStoreWnd,GotoMeltingPotWnd,_STRINGDATA_.GetString(46),_STRINGDATA_.GetString(1268));
				return;
			}
		}
		else
		{
			if(GData.PlayerParams.IsHeroFull((uint)nDrawHeroNum))
			{
				AlertYesNo.Create(GData.m_MainPanel.transform,new Vector3(0,0,-1500),_STRINGDATA_.GetString(4918), null,GotoMeltingPotWnd,_STRINGDATA_.GetString(46),_STRINGDATA_.GetString(1268));
				return;
			}
		}
		// Sends the stored draw type as a byte.
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_DrawCard(){cType = (byte)m_cType});
	}

	/// <summary>
	/// Toggles visibility based on the last value passed to ObjShow(bool).
	/// </summary>
	public void ObjShow()
	{
		if(m_bShow)
		{
			ObjShow(false);
		}
		else
		{
			ObjShow(true);
		}
	}

	/// <summary>
	/// Showing activates the object if needed, sets the main title and background, starts the draw
	/// music and re-runs Init; hiding only deactivates.
	/// </summary>
	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		if(bShow)
		{
			if(this.gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}
            MainScreen.self.ChangeTitleAndBg(1204, "mainscreen_title_red", "mainscreen_bg", "ui01");
			GData.soundManager.PlayBgm("05_lvup_take01","ResDATA/BGM",false);
			Init();
		}
		else
		{
			if(this.gameObject.activeSelf == true)
			{
				this.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides this window and opens a new melting pot window, recording the draw window under it in
	/// the back-key stack.
	/// </summary>
	private void OpenMeltingPotWnd(GameObject obj)
	{
		gameObject.SetActive(false);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.DRAW_CARD_WND,BackKeys.BackBtnType.HERO_MELTING_POT_WND);
		MainScreen.self.OpenMeltingPotWnd(false,false);
	}

	/// <summary>
	/// Like OpenMeltingPotWnd, but reuses an existing melting pot window when there is one.
	/// </summary>
	private void GotoMeltingPotWnd()
	{
		gameObject.SetActive(false);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.DRAW_CARD_WND,BackKeys.BackBtnType.HERO_MELTING_POT_WND);
		if(MainScreen.self.m_MeltingPotWnd == null)
		{
			MainScreen.self.OpenMeltingPotWnd(false,false);
		}
		else
		{
			MainScreen.self.m_MeltingPotWnd.ObjShow(true);
		}
	}

	/// <summary>
	/// Fetches point shop data and registers the back key only when no shop window exists;
	/// otherwise it returns at once.
	/// </summary>
	private void OpenStoreWnd()
    {
        if (MainScreen.self.m_BuyShopWnd == null)
        {
            MainScreen.self.GetPointShopData(null);
        }
        else
        {
            return;
        }
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.BUY_SHOP_WND);
    }

    // 更新抽卡记录
	public void UpdateDrawCardLog(M2C_GetDrawCardLog protocol)
	{
	    m_DrawCardLog = protocol;
	    ShowDrawCardLog();
	}
	
	/// <summary>
	/// Refreshes the cached free time that Update compares against.
	/// </summary>
	public void UpdateVipGetFreeTime()
	{
		lGetFreeTime = GData.PlayerParams.m_CHVIPBounsData.lFreeGetTime;
	}

	/// <summary>
	/// Rebuilds the log grid from the stored reply, using the list that matches m_nSelect (0 Link,
	/// 1 Point, 2 Money); it reads the reply stored by UpdateDrawCardLog.
	/// </summary>
	private void ShowDrawCardLog()
	{
	    DrawCardLog[] aLog = new DrawCardLog[0];
	    switch(m_nSelect)
	    {
	        case(0):
	            aLog = m_DrawCardLog.drawCardLogsByLink;
	            break;
	        case(1):
	            aLog = m_DrawCardLog.drawCardLogsByPoint;
	            break;
	        case(2):
	            aLog = m_DrawCardLog.drawCardLogsByMoney;
	            break;
	    }

        // 清理上一次的内容 HeroBall
	    foreach(GameObject obj in m_DrawCardLogObjs)
	    {
	        // Destroyed immediately, not deferred, so the grid no longer holds the old entries
	        // when it repositions the new ones below.
	        DestroyImmediate(obj);
	    }
	    m_DrawCardLogObjs.Clear();

	    if(aLog.Length > 0)
	    {
	        m_DrawCardLogWnd.gameObject.SetActive(true);
	        if(GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
	        {
	            m_PickUp.gameObject.SetActive(true);
	        }
	        else
	        {
	            m_PickUp.gameObject.SetActive(false);
	        }
	        foreach(DrawCardLog log in aLog)
	        {
	            // Each entry loads a HeroBall, makes it draggable inside the panel, removes the
	            // fade on its label, moves the label under the icon and attaches it to the grid.
	            HeroBall heroBall = GData.dataLoadManager.LoadObject("HeroBall", "ResGUI/HeroWnd/").GetComponent<HeroBall>();
	            heroBall.gameObject.AddComponent<UIDragPanelContents>();
	            DestroyImmediate(heroBall.m_StateLabel.GetComponent<TweenAlpha>());
	            heroBall.m_StateLabel.transform.localPosition = new Vector3(0,-90, heroBall.m_StateLabel.transform.localPosition.z);
	            heroBall.transform.parent = m_DrawCardLogGrid.transform;
	            heroBall.transform.localPosition = new Vector3(0, 0, -5);
	            heroBall.transform.localScale = Vector3.one;
                heroBall.gameObject.SetActive(true);
	            // The hero is shown from a stand-alone record holding only the logged xid and
	            // level 1.
	            DB_HERO_DATA data = new DB_HERO_DATA();
                data.uXID = log.xid;
                data.nLevel = 1;
                heroBall.UpdateData(data, false, HeroSelectWnd.FilterResult.NONE, HeroSelectWnd.FilterType.NONE);
                heroBall.m_HeroLv.text = "GET!";
                if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                {
                    // In JP regions the player name becomes the object name and both labels are
                    // cleared; elsewhere the name is shown in the state label.
                    heroBall.name = log.playerName;
                    heroBall.m_StateLabel.text = string.Empty;
                    heroBall.m_HeroLv.text = string.Empty;
                }
                else
                {
                    heroBall.m_StateLabel.text = log.playerName;
                }

	            m_DrawCardLogObjs.Add(heroBall.gameObject);
	        }
	        m_DrawCardLogGrid.Reposition();
	        // Subtracting the clip range's own y sets y to 0 and leaves x, width and height
	        // unchanged.
	        m_DrawCardLogGrid.transform.parent.GetComponent<UIPanel>().clipRange -= new Vector4(0,m_DrawCardLogGrid.transform.parent.GetComponent<UIPanel>().clipRange.y,0,0);
	        // Replays the panel's scale tween from the start each time the list is rebuilt.
	        m_DrawCardLogWnd.Reset();
	        m_DrawCardLogWnd.Play(true);
	    }
	    else
	    {
	        m_DrawCardLogWnd.gameObject.SetActive(false);
	    }
	}

	/// <summary>
	/// Opens the announce window and records the draw window under it in the back-key stack.
	/// </summary>
	public void GotoAnnounceWnd(GameObject Obj)
	{
		MainScreen.self.OpenAnnounceWnd(null);
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.DRAW_CARD_WND,BackKeys.BackBtnType.ANNOUNCE_WND);
	}
}
