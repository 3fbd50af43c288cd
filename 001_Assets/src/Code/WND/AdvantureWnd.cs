/*
 * Runs the adventure screen. On first show it builds one slot per allowed adventure from the
 * player's data and one selectable map entry per adventure group. Clicks on a slot's map or hero
 * area record that slot in m_Target, so the map list or hero selector that opens next applies its
 * choice to that slot. "All go" gathers every ready, unstarted slot, totals its costs and asks for
 * confirmation before posting the start packet held in AllGoUse. "All get" posts one finish packet
 * for every adventure whose finish time has passed. GetMapGroup also builds the "name-cost" text
 * that AdvantureMapObj splits on '-'.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class AdvantureWnd : MonoBehaviour
{
	public UIGrid m_AdvantureObjGrid, m_MapObjGrid;
	public UILabel m_AdvantureNum;
	public UIDraggablePanel m_AdvantureObjDraggablePanel, m_MapObjDraggablePanel;
	public GameObject m_SelectMapObjWnd ,m_CloseMapObjWnd,m_AllGoBtn,m_AllGetBtn;
    public GameObject m_RoleBtn;
    public AdvantureObj m_Target;
    public AlertHeroSelectWnd m_SelectHeroWnd;
	/// <summary>
	/// Slots keyed by slot index, filled once by CreateAdvantureObj; Dictionary.Add throws on a
	/// repeated key, so building a second time would fail.
	/// </summary>
	public Dictionary<byte, AdvantureObj> AdvantureList = new Dictionary<byte, AdvantureObj> ();
	/// <summary>
	/// Keeps Init from building slots and map entries more than once; it is set only after
	/// everything is built.
	/// </summary>
	private bool m_bInit = false;
	private bool m_bShow = false;
    
    /// <summary>
    /// Start packet built by IsAllGo and held until the player confirms; AllGo sends it and clears
    /// it, so a second confirmation sends nothing.
    /// </summary>
    private C2M_StartAdvanture AllGoUse;

	// Use this for initialization
	void Start () {
		UIEventListener.Get (m_CloseMapObjWnd).onClick = this.CloseMapObjWnd;
		UIEventListener.Get (m_AllGoBtn).onClick = IsAllGo;
		UIEventListener.Get (m_AllGetBtn).onClick = AllGet;
        UIEventListener.Get (m_RoleBtn).onClick = ShowRole;
	}

	void Init(){
		if(!m_bInit)
		{
			CreateAdvantureObj();
			CreateMapObj();
			// Hero pictures stay hidden until slowReposition has laid out the grid at the end of
			// the frame.
			AdvantureObj[] temp1 = m_AdvantureObjGrid.gameObject.GetComponentsInChildren<AdvantureObj>();
			for(int i= 0; i< temp1.Length; i++)
			{
				temp1[i].m_HeroPic.gameObject.SetActive(false);
			}
			// With three or fewer slots the slot panel is not draggable.
			if(temp1.Length<=3)
			{
				m_AdvantureObjDraggablePanel.dragEffect = UIDraggablePanel.DragEffect.None;
			}
			// The grid reposition waits for the end of the frame, so the panel reset on the
			// following line runs before it.
			StartCoroutine(slowReposition(temp1));
            
			m_AdvantureObjDraggablePanel.ResetPosition();
			m_MapObjGrid.Reposition();
			m_MapObjDraggablePanel.ResetPosition();
			m_bInit=true;
		}
	}

    public IEnumerator slowReposition(AdvantureObj[] obj){
		yield return new WaitForEndOfFrame();
        m_AdvantureObjGrid.Reposition();
		for(int i = 0; i<obj.Length;i++){
			obj[i].m_HeroPic.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Flips the shown state by calling the overload with the opposite of m_bShow.
	/// </summary>
	public void ObjShow()
	{
		if(m_bShow)
			ObjShow(false);
		else
			ObjShow(true);
	}

	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		if(bShow)
		{
			if(!this.gameObject.activeSelf) 
				this.gameObject.SetActive(true);
			MainScreen.self.ChangeTitleAndBg (4201u, "mainscreen_title_purple", "mainscreen_bg", "ui01");
			GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);

			// The guide popup appears only while the player's ADVANTURE new-hand flag is still
			// unset.
			if ((GData.PlayerParams.CheckNewHandFlag (PlayerDBData.NEW_HAND_FLAG.ADVANTURE))==false)
				NewHandWnd.ShowNewHand(16,null);

			m_SelectMapObjWnd.SetActive(false);
			// Init builds the lists only on the first show; the counter below is refreshed on
			// every show.
			Init ();
			UpdateDate ();
		}else{			
			if(this.gameObject.activeSelf) 
				this.gameObject.SetActive (false);
		}
	}

	void UpdateDate(){
		UpdateAdvantureNum ();
	}

    void ShowRole(GameObject Obj)
    {
        GeneralWnd<GuildMoneyTreeRuleObj>.Create("RuleObj", "ResGUI/CommonWnd/", false);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.transform.parent = transform;
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.gameObject.SetActive(true);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.m_Title.text = _STRINGDATA_.GetString(4301u);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.m_Content.text = _STRINGDATA_.GetString(4330u);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.PlayAnim(true);
    }

	/// <summary>
	/// Returns true if any slot already holds a hero with this unique ID, checking each slot in
	/// turn.
	/// </summary>
	public bool bSelectHero(long lUniqID)
	{
		foreach(var value in AdvantureList.Values)
		{
			if(value.m_HeroDBData != null && value.m_HeroDBData.lUniqID == lUniqID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Skips slots that cannot act or that already have a running adventure. LABA_PLAYER costs add
	/// nCostNum directly; DIAMOND costs add the shop price of the special product numbered by
	/// nCostNum. For example, one slot costing 5 LABA_PLAYER and one whose product price is 30 give
	/// totals of 5 and 30.
	/// </summary>
	void IsAllGo(GameObject Obj){
        AllGoUse = new C2M_StartAdvanture();
		List<byte> m_Indexs = new List<byte>();
		List<long> m_HeroIDs = new List<long>();
        List<int> m_GroupIDs = new List<int>();
        int nLabaPlayerCost = 0;
        int nLabaSpeedCost = 0;
		foreach(var value in AdvantureList.Values)
		{
			if(value.CanAction() == false)
				continue;
			if(value.m_AdvantureDBData != null)
				continue;
			m_Indexs.Add(value.m_cIndex);
			m_HeroIDs.Add(value.m_HeroDBData.lUniqID);
            m_GroupIDs.Add(value.m_nGroupID);
            if (value.m_AdvantureData.cCostType == _ADVANTRUE_.CostType.LABA_PLAYER)
                nLabaPlayerCost += value.m_AdvantureData.nCostNum;
            else if (value.m_AdvantureData.cCostType == _ADVANTRUE_.CostType.DIAMOND)
                nLabaSpeedCost += (int)GData.PlayerParams.GetSpecialProduct((uint)value.m_AdvantureData.nCostNum).uShopProductPrice;
		}

        // Returns without a prompt when both totals are zero, which includes the case where no
        // slot qualifies.
        if (nLabaPlayerCost == 0 && nLabaSpeedCost == 0)
            return;
		AllGoUse.cIndexs = m_Indexs.ToArray();
		AllGoUse.lHeroUniqIDs = m_HeroIDs.ToArray();
        AllGoUse.nGroupIDs = m_GroupIDs.ToArray();

        string _describe = string.Empty;

        // Builds the cost text from the totals, e.g. 5 and 30 give "5" + string 101 + " 30" +
        // string 102 + " ".
        if (nLabaPlayerCost > 0)
        {
            _describe += nLabaPlayerCost + _GAMEDATA_<uint, _STRINGDATA_>.GetData(101u).pString + " ";
        }
        if (nLabaSpeedCost > 0)
        {
            _describe += nLabaSpeedCost + _GAMEDATA_<uint, _STRINGDATA_>.GetData(102u).pString + " ";
        }
		
        // AllGo runs only if the player answers yes; AllGoUse stays set until then.
        AlertYesNo.Create (GData.m_MainPanel.transform, new Vector3 (0, 0, -1500), string.Format (_GAMEDATA_<uint, _STRINGDATA_>.GetData (4325u).pString, _describe), AllGo,null,
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(46u).pString,
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(47u).pString,
            true, false, false);
    }

    void AllGo()
    {
        if (AllGoUse != null)
        {
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(AllGoUse);
            AllGoUse = null;
        }
    }
    
    /// <summary>
    /// An adventure is finished once its lFinishTime is not later than DateTime.Now.Ticks. Nothing
    /// happens if none is finished.
    /// </summary>
    void AllGet(GameObject Obj){
		List<byte> Indexs = new List<byte>();
		foreach(var value in GData.PlayerParams.m_AdvantureDatas)
		{
			if(value.Value.lFinishTime > System.DateTime.Now.Ticks)
				continue;
			Indexs.Add(value.Key);
		}

		if(Indexs.Count < 1)
			return;

        // A full inventory shows an alert and sends no packet.
        if (GData.PlayerParams.IsItemFull())
        {
            AlertWnd.Create(GData.m_MainPanel.transform,
                   new Vector3(0, 0, -1500),
                   _GAMEDATA_<uint, _STRINGDATA_>.GetData(4917u).pString,
                   null, false);
        }
        else
        {
            C2M_FinishAdvanture Packet = new C2M_FinishAdvanture();
            Packet.cIndexs = Indexs.ToArray();
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(Packet);
        }
	}

	void CloseMapObjWnd(GameObject Obj){
		m_SelectMapObjWnd.SetActive (false);
	}

	public void UpdateAdvantureNum()
	{
		// Shows the running adventure count against the limit, e.g. "2/5".
		m_AdvantureNum.text = GData.PlayerParams.m_AdvantureDatas.Count + "/" + GData.PlayerParams.GetAdvantureLimit ();
	}

	/// <summary>
	/// Makes slot indexes 0 to limit-1. A slot with no stored adventure gets a null
	/// m_AdvantureDBData.
	/// </summary>
	void CreateAdvantureObj(){
		for(byte i = 0 ; i<GData.PlayerParams.GetAdvantureLimit() ; i ++)
		{
			DB_ADVANTURE_DATA tempout = null;
			GData.PlayerParams.m_AdvantureDatas.TryGetValue(i, out tempout);
			AdvantureObj temp = GData.dataLoadManager.LoadObject("AdvantureObj", "ResGUI/AdvantureWnd/").GetComponent<AdvantureObj>();
			temp.transform.parent = m_AdvantureObjGrid.transform;
			temp.transform.localPosition = Vector3.zero;
			NGUITools.SetActive (temp.gameObject, true);
			temp.m_AdvantureDBData = tempout;
			temp.m_cIndex = i;
			// Indexes below 10 get a leading zero (3 becomes "03", 12 stays "12"), so the name
			// order matches the index order.
			temp.gameObject.name = i<10? "0"+i.ToString() : i.ToString();
			temp.SetData();
			// The click listeners call the slot's own methods, and the slot holds these delegates
			// back to this window's handlers.
			temp.m_ClickMap = this.OpenSelectAdvantureMapWnd;
			temp.m_ClickHero = this.OpenSelectHeroWnd;
			UIEventListener.Get(temp.m_Map.gameObject).onClick = temp.OpenSelectAdvantureMapWnd;
			UIEventListener.Get(temp.m_ClickOpenSelectHeroWnd).onClick = temp.OpenSelectHeroWnd;
			AdvantureList.Add(i, temp);
		}


	}

	/// <summary>
	/// Obj must carry an AdvantureObj, which becomes the target. An older selector is destroyed
	/// before a new one is made, and the choice goes to m_Target.SetHero.
	/// </summary>
	void OpenSelectHeroWnd(GameObject Obj)
	{
        m_Target = Obj.GetComponent<AdvantureObj>();
        if (m_SelectHeroWnd != null) 
            DestroyImmediate(m_SelectHeroWnd.gameObject);

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);

        m_SelectHeroWnd = AlertHeroSelectWnd.Create(
            this.transform, new Vector3(0, 0, -50),
            HeroSelectWnd.WndSize.ROWS_4,1,
            HeroSelectWnd.HeroNumType.TYPE_D,
            m_Target.SetHero,
            HeroSelectWnd.FilterType.ADVANTURE);
	}

	void OpenSelectAdvantureMapWnd(GameObject Obj){
		m_Target = Obj.GetComponent<AdvantureObj>();
		m_SelectMapObjWnd.SetActive(true);
	}

	/// <summary>
	/// A map click is ignored when no slot has been targeted; otherwise the map goes to the slot
	/// and the list closes.
	/// </summary>
	void ClickMapObj(GameObject Obj)
	{
		if(m_Target != null)
		{
			m_Target.SetMap(Obj.GetComponent<SelectMapObj>());
			m_SelectMapObjWnd.SetActive(false);
		}
	}

	void CreateMapObj ()
	{
		foreach( var value in GetMapGroup() )
		{
            new AdvantureMapObj(m_MapObjGrid.gameObject, value.Key, value.Value, ClickMapObj);
		}
	}

	/// <summary>
	/// Each group is labelled from its first entry as name(hoursH)-(cost unit). For example, pName
	/// "Forest", nCostTime 4 and a LABA_PLAYER cost of 10 give "Forest(4H)-(10" + string 101 + ")".
	/// The SortedList orders the entries by group key.
	/// </summary>
	public static SortedList<int, string> GetMapGroup ()
	{
        SortedList<int, string> _list = new SortedList<int, string>();
        string _mapName = string.Empty;
        string _cost = string.Empty;
        string _LABA_PLAYER = _GAMEDATA_<uint, _STRINGDATA_>.GetData(101u).pString; 
        string _DIAMOND = _GAMEDATA_<uint, _STRINGDATA_>.GetData(102u).pString;
        string _cosetValue = string.Empty;

        foreach (var value in _ADVANTRUE_.AdvantureGroupList)
        {
            var temp = value.Value[0];
            _cost = temp.cCostType == _ADVANTRUE_.CostType.LABA_PLAYER ? _LABA_PLAYER : _DIAMOND;
            _cosetValue = temp.cCostType == _ADVANTRUE_.CostType.LABA_PLAYER ? temp.nCostNum.ToString() : GData.PlayerParams.GetSpecialProduct((uint)temp.nCostNum).uShopProductPrice.ToString();
            _mapName = temp.pName + "(" + temp.nCostTime + "H)-(" + _cosetValue + _cost + ")";
            _list.Add(value.Key, _mapName);
        }

        return _list;
    }
}

/// <summary>
/// Holds the labels, selection box and group ID for one entry in the map list.
/// </summary>
public class SelectMapObj:MonoBehaviour
{
	public UILabel m_MapName,m_Cost;
	public int nGroupID;
	public GameObject m_SelectBox;
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}

/// <summary>
/// Builds one map list entry under Parent and sends its clicks to ClickDo.
/// </summary>
public class AdvantureMapObj
{
	public SelectMapObj m_MapObj;
    public AdvantureMapObj(GameObject Parent, int nGroupID, string pComment, UIEventListener.VoidDelegate ClickDo)
	{
		m_MapObj = GData.dataLoadManager.LoadObject("SelectMapObj", "ResGUI/AdvantureWnd/").GetComponent<SelectMapObj>();
		m_MapObj.transform.parent = Parent.transform;
		m_MapObj.transform.localPosition = Vector3.zero;
		NGUITools.SetActive (m_MapObj.gameObject, true);
		m_MapObj.nGroupID = nGroupID;
        // pComment must contain a '-'. The first piece becomes the name and the second the cost;
        // any later pieces are dropped.
        string[] _nameAndCost = pComment.Split(new char[]{'-'});
        m_MapObj.m_MapName.text = _nameAndCost[0];
        m_MapObj.m_Cost.text = _nameAndCost[1];
        UIEventListener.Get(m_MapObj.gameObject).onClick = ClickDo;
	}
}
