/*
 * Drives the event book screen. On first show it places one selectable EventBookObj for each
 * HERO-type book, in two staggered columns. Each show returns to that selection view with the tip
 * closed. Selecting a book makes it m_Target, sets the reward button state and switches to a
 * detail view. That view lists the book's heroes or equipment, each flagged by the player's logged
 * data. The reward button posts C2M_FinishEventBook; M2CFinishEventBook refreshes the book and
 * disables the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
public class EventBookWnd : MonoBehaviour
{
	
	/// <summary>
	/// Column x positions and the row step. CreateEventBookObj moves down half a step per book, and
	/// CreateEmptyObj a full step.
	/// </summary>
	private const float m_LeftPosX = -175;
	private const float m_RightPosX = 175;
	private const float m_PreYRange = -200;

	public UIGrid m_MainDataGrid;
	public UILabel m_GetBtnName;
	public UILabel m_MainDataTitle;
	public UILabel m_ItemTip_ItemName;
	public UILabel m_ItemTip_ItemComment;
	public UISprite m_ItemTip_ItemPic;
	public Color m_CanGetColor;
	public Color m_CanNotGetColor;
	public Transform m_EventBookObjParent;
	public GameObject m_MainDataWnd;
	public GameObject m_SelectEventBookWnd;
	public GameObject m_ItemTip;
	public GameObject m_CloseItemTipBtn;
	public UIButton m_GetBtn;
	public UIButton m_MainDataBtn;
	public UISprite m_ItemPic;
	public GameObject m_ShowItemTipBtn;
	private List<GameObject> m_ObjList = new List<GameObject>();
	private EventBookObj m_Target;
	private SortedList<uint, EventBookObj> m_HeroTypeList = new SortedList<uint, EventBookObj>();
	private SortedList<uint, EventBookObj> m_EquipTypeList = new SortedList<uint, EventBookObj>();
	private SortedList<uint, EventBookObj> m_EmptyTypeList = new SortedList<uint, EventBookObj>();
	private bool m_bInit;
	private bool m_bShow;
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(m_GetBtn.gameObject).onClick = GetRewardItem;
		UIEventListener.Get(m_MainDataBtn.gameObject).onClick = SetMainDataAndOpenWnd;
		UIEventListener.Get(m_CloseItemTipBtn).onClick = this.CloseItemTip;
		UIEventListener.Get(m_ShowItemTipBtn.gameObject).onClick = this.SetItemTip;

		// The detail button starts hidden; details open through SelectSet.
		NGUITools.SetActive(m_MainDataBtn.gameObject, false);
	}

	private void Init()
	{
		// Nothing here clears m_bInit, so the book list is built only on the first show.
		if (!m_bInit)
		{
			CreateEventBookObj();
			
			m_bInit = true;
		}
	}
	
	public void ObjShow()
	{
		if (m_bShow)
		{
			ObjShow(false);
		}
		else
		{
			ObjShow(true);
		}
	}
	
	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		if (bShow)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
			MainScreen.self.ChangeTitleAndBg(4801, "mainscreen_title_purple", "mainscreen_bg", "ui01");
			GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

			Init();
			UpdateDate();
		}
		else
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	private void UpdateDate()
	{
		// Every show starts on the selection view with the tip hidden.
		ControlWnd(false);
		CloseItemTip(null);
	}
	
	public void ControlWnd(bool bMainDataWnd)
	{
		if (bMainDataWnd)
		{
			// Only opening the detail view adds a back-key entry. The quest arrow is hidden while
			// the detail view is open.
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.EVENTBOOKWND, BackKeys.BackBtnType.EVENTBOOK_MAIN_DATA);
		}
		m_MainDataWnd.SetActive(bMainDataWnd);
		m_SelectEventBookWnd.SetActive(!bMainDataWnd);
		MainScreen.self.m_QuestWndList.m_ArrowObj.SetActive(!bMainDataWnd);
	}
	
	private void SetMainDataAndOpenWnd(GameObject Obj)
	{
		// Entries from the previously selected book are destroyed so the grid holds only the
		// current book's.
		ClearGameObjList();
		SetMainData();
		ControlWnd(true);
	}
	
	private void SetMainData()
	{
		m_MainDataTitle.text = m_Target.m_EventBookData.pTitle;
		if (m_Target.m_EventBookData.cSetType == _EVENTBOOKDATA_.SET_TYPE.HERO)
		{
			foreach (uint uData in m_Target.m_EventBookData.uIDs)
			{
				EventBookHero EventBookHero;
				// The name comes from a linear scan for the first hero row whose uPicid equals
				// this ID. With no match the label keeps its default text.
				EventBookHero = EventBookHero.Create(m_MainDataGrid.transform, new Vector3(0, 0, -5), uData, GData.PlayerParams.m_LogHeroPicID.Contains(uData));
				
				IList<_HERODATA_> HeroDatas = _GAMEDATA_<uint, _HERODATA_>.GetDataList();
				foreach (_HERODATA_ HeroData in HeroDatas)
				{
					if (uData == HeroData.uPicid)
					{
						EventBookHero.m_HeroName.text = HeroData.pName;
						break;
					}
				}
				m_ObjList.Add(EventBookHero.gameObject);
			}
		}
		else if (m_Target.m_EventBookData.cSetType == _EVENTBOOKDATA_.SET_TYPE.EQUIP)
		{
			foreach (uint uData in m_Target.m_EventBookData.uIDs)
			{
				EventBookEquip EventBookEquip;
				_EQUIPDATA_ EquipData;
				EquipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(uData);
				EventBookEquip = EventBookEquip.Create(m_MainDataGrid.transform, new Vector3(0, 0, -5), EquipData, GData.PlayerParams.m_LogEquips.ContainsKey(uData), SetEquipTip);
				m_ObjList.Add(EventBookEquip.gameObject);
			}
		}
		else
		{
			// Types other than HERO and EQUIP return here, leaving the reward picture and grid
			// layout unchanged.
			return;
		}
		m_MainDataGrid.repositionNow = true;
		_ITEMDATA_ ItemData;
		ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Target.m_EventBookData.uItem);
		if (ItemData != null)
		{
			m_ItemPic.LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		}
	}
	
	private void ClearGameObjList()
	{
		foreach(GameObject Obj in m_ObjList)
		{
			Destroy(Obj);
		}
		m_ObjList.Clear();
	}
	
	private void GetRewardItem(GameObject Obj)
	{
		// Nothing is sent for a reward already taken or not yet earned. The button is updated in
		// M2CFinishEventBook, not here.
		if (m_Target.bGetReward)
		{
			return;
		}
		if (m_Target.bCanGet)
		{
			NetworkTask.PostPacket(new C2M_FinishEventBook()
			{
				uEventBookID = m_Target.m_EventBookData.id,
			});
		}
	}
	
	public void M2CFinishEventBook(uint uID)
	{
		// The book's own data is passed back to SetData so it recomputes its state. The button is
		// disabled whichever id arrived.
		if (m_HeroTypeList.ContainsKey(uID))
		{
			m_HeroTypeList[uID].SetData(m_HeroTypeList[uID].m_EventBookData);
		}
		if (m_EquipTypeList.ContainsKey(uID))
		{
			m_EquipTypeList[uID].SetData(m_EquipTypeList[uID].m_EventBookData);
		}
		m_GetBtn.isEnabled = false;
		m_GetBtnName.color = m_CanNotGetColor;
	}
	
	private void CreateEventBookObj()
	{
		int i = 0;
		foreach (_EVENTBOOKDATA_ EventBookObjData in _GAMEDATA_<uint, _EVENTBOOKDATA_>.GetDataList())
		{
			if (EventBookObjData.cSetType == _EVENTBOOKDATA_.SET_TYPE.HERO)
			{
				// Books alternate columns by their index among HERO books, and each moves down
				// half a step (y = Count * -200 / 2). The first four sit at (-175, 0), (175,
				// -100), (-175, -200) and (175, -300). SortedList.Add throws on a repeated id.
				if (i % 2 == 0)
				{
					m_HeroTypeList.Add(EventBookObjData.id, EventBookObj.Create(m_EventBookObjParent, new Vector3(m_LeftPosX, m_HeroTypeList.Count * m_PreYRange / 2, -5), EventBookObjData, SelectSet, SetItemTip));
				}
				else
				{
					m_HeroTypeList.Add(EventBookObjData.id, EventBookObj.Create(m_EventBookObjParent, new Vector3(m_RightPosX, m_HeroTypeList.Count * m_PreYRange / 2, -5), EventBookObjData, SelectSet, SetItemTip));
				}
				++i;
			}
		}
	}
	
	private void CreateEmptyObj(bool bLeft, int nNum)
	{
		// Keys run from 1 to nNum, so they must not already be in m_EmptyTypeList. Left
		// placeholders continue below the hero books; right ones follow the equipment count,
		// shifted by -100. With three heroes and no placeholders, the first left one sits at y
		// -600.
		for (uint i = 1; i <= nNum; ++i)
		{
			if (bLeft)
			{
				m_EmptyTypeList.Add(i, EventBookObj.CreateEmpty(m_EventBookObjParent, new Vector3(m_LeftPosX, (m_HeroTypeList.Count + m_EmptyTypeList.Count) * m_PreYRange, -1)));
			}
			else
			{
				m_EmptyTypeList.Add(i, EventBookObj.CreateEmpty(m_EventBookObjParent, new Vector3(m_RightPosX, (m_EquipTypeList.Count + m_EmptyTypeList.Count) * m_PreYRange + -100, -1)));
			}
		}
	}
	
	private void SelectSet(EventBookObj EventBookObj)
	{
		if (m_Target != null)
		{
			m_Target.CancelSelect();
		}
		m_Target = EventBookObj;
		// The button is enabled only for a reward that is earned and not yet taken, and the label
		// colour follows the same test.
		m_GetBtn.isEnabled = !EventBookObj.bGetReward && EventBookObj.bCanGet;
		m_GetBtnName.color = !EventBookObj.bGetReward && EventBookObj.bCanGet ? m_CanGetColor : m_CanNotGetColor;
		this.SetMainDataAndOpenWnd(EventBookObj.gameObject);
	}
	
	private void SetItemTip(GameObject obj)
	{
		if (m_Target != null && m_Target.m_EventBookData != null)
		{
			SetItemTip(_GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Target.m_EventBookData.uItem));
		}
	}
	
	private void SetItemTip(_ITEMDATA_ ItemData)
	{
		// ItemData is used without a null check, so the caller must pass an existing row.
		m_ItemTip_ItemName.text = ItemData.pName;
		m_ItemTip_ItemComment.text = ItemData.pComment;
		m_ItemTip_ItemPic.LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		m_ItemTip.SetActive(true);
	}
	
	private void SetEquipTip(_EQUIPDATA_ EquipData)
	{
		m_ItemTip_ItemName.text = EquipData.pName;
		m_ItemTip_ItemComment.text = EquipData.pComment;
		m_ItemTip_ItemPic.LoadAndSetIconEx(EquipData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
		m_ItemTip.SetActive(true);
	}
	
	private void CloseItemTip(GameObject Obj)
	{
		m_ItemTip.SetActive(false);
	}
}
