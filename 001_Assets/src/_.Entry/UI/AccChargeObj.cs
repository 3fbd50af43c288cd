/*
 * Shows one AccChargeObj reward row. SetData fills the cond label, up to MAX_GIFT_NUM reward slots
 * and the claim button from an AccChargeGift. It checks that gift against GData.PlayerParams,
 * which holds the claimed-gift map and nAccPoints. Start makes the slots clickable and wires the
 * claim button. A claim posts C2M_GetAccChargeGift, and a click on an ITEM slot opens the shared
 * ItemTipWnd. SetData must run before any click, since both handlers read m_AccChargeGift.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
public class AccChargeObj : MonoBehaviour 
{
	public UILabel m_ChargeNum;
	public UILabel[] m_ItemLabel;
	/// <summary>
	/// Reward slots, matched by index with m_ItemLabel and m_ItemIcon. Start hooks clicks on
	/// indices 0 to 2, so this array needs at least three entries.
	/// </summary>
	public GameObject[] m_Item;
	public UISprite[] m_ItemIcon;
    public GameObject m_EndMark;
    public GameObject m_GetBtn;
	public AccChargeGift m_AccChargeGift;
	// Use this for initialization
	void Start () 
	{
		// Each slot gets a collider so it can receive clicks, and UIDragPanelContents so a drag
		// that starts on a slot still scrolls the panel.
		for (int i = 0; i < m_Item.Length; i++)
		{
			NGUITools.AddWidgetCollider(m_Item[i]);
			m_Item[i].AddComponent<UIDragPanelContents>();
		}
		UIEventListener.Get(m_Item[0]).onClick += ClickItem1;
		UIEventListener.Get(m_Item[1]).onClick += ClickItem2;
		UIEventListener.Get(m_Item[2]).onClick += ClickItem3;
		UIEventListener.Get(m_GetBtn).onClick += GetAccChargeGift;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void SetData(AccChargeGift accChargeGift)
	{
		m_AccChargeGift = accChargeGift;
		m_ChargeNum.text = m_AccChargeGift.cond.ToString();
		// A key for this id in m_AccChargeDatas means the gift is already claimed: the end mark
		// shows and the button's whole parent group is hidden.
		if (GData.PlayerParams.m_AccChargeDatas.ContainsKey(m_AccChargeGift.id))
		{
			m_EndMark.SetActive(true);
			m_GetBtn.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_GetBtn.transform.parent.gameObject.SetActive(true);
			m_EndMark.SetActive(false);
			// While the gift is unclaimed the button stays visible and only its sprite shows
			// whether points suffice. For example, 500 points against cond 1000 gives BtnBlack.
			if (GData.PlayerParams.m_SelfData.nAccPoints >= m_AccChargeGift.cond)
			{
				m_GetBtn.GetComponent<UISprite>().LoadAndSetIconEx("BtnPurpleSmall", "ui_common01", "ResDATA/ATLAS/", true, true);
			}
			else
			{
				m_GetBtn.GetComponent<UISprite>().LoadAndSetIconEx("BtnBlack", "ui_common01", "ResDATA/ATLAS/", true, true);
			}
		}
		// Slots are filled only when both arrays reach MAX_GIFT_NUM; otherwise every slot keeps
		// the state it already had.
		if (accChargeGift.type.Length >= AccChargeGift.MAX_GIFT_NUM && accChargeGift.num.Length >= AccChargeGift.MAX_GIFT_NUM)
		{
			for (int i = 0; i < AccChargeGift.MAX_GIFT_NUM; i++)
			{
				// A slot is shown only when its num is above zero and its type is one of the five
				// handled; every other case hides it.
				switch (accChargeGift.type[i])
				{
				// For ITEM, num is an item table ID, not a count, and the label shows the item's
				// name. A missing table row hides the slot.
				case (byte)AccChargeGift.GIFT_TYPE.ITEM:
					if (accChargeGift.num[i] > 0)
					{
						_ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)accChargeGift.num[i]);
						if (ItemData != null)
						{
							m_ItemIcon[i].LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
							m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -4);
							m_ItemLabel[i].text = ItemData.pName;
							m_Item[i].SetActive(true);
						}
						else
						{
							m_Item[i].SetActive(false);
						}
						
					}
					else
					{
						m_Item[i].SetActive(false);
					}
					break;
				// For the remaining types num is a quantity and is printed as the label.
				case (byte)AccChargeGift.GIFT_TYPE.POINT:
					if (accChargeGift.num[i] > 0)
					{
						m_ItemIcon[i].LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
						m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
						m_ItemLabel[i].text = accChargeGift.num[i].ToString();
						m_Item[i].SetActive(true);
					}
					else
					{
						m_Item[i].SetActive(false);
					}
					break;
				case (byte)AccChargeGift.GIFT_TYPE.MONEY:
					if (accChargeGift.num[i] > 0)
					{
						m_ItemIcon[i].LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
						m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
						m_ItemLabel[i].text = accChargeGift.num[i].ToString();
						m_Item[i].SetActive(true);
					}
					else
					{
						m_Item[i].SetActive(false);
					}
					break;
				case (byte)AccChargeGift.GIFT_TYPE.POINT_LINK:
					if (accChargeGift.num[i] > 0)
					{
						m_ItemIcon[i].LoadAndSetIconEx("LinkIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
						m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
						m_ItemLabel[i].text = accChargeGift.num[i].ToString();
						m_Item[i].SetActive(true);
					}
					else
					{
						m_Item[i].SetActive(false);
					}
					break;
				case (byte)AccChargeGift.GIFT_TYPE.POINT_ACHIEVEMENT:
					if (accChargeGift.num[i] > 0)
					{
						m_ItemIcon[i].LoadAndSetIconEx("AchievementIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
						m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
						m_ItemLabel[i].text = accChargeGift.num[i].ToString();
						m_Item[i].SetActive(true);
					}
					else
					{
						m_Item[i].SetActive(false);
					}
					break;
				default:
					m_Item[i].SetActive(false);
					break;
				}
				
			}
		}
	}
	
	/// <summary>
	/// Repeats the claimed and threshold checks from SetData, so tapping the black button sends
	/// nothing. The packet carries the gift id as nQuestID.
	/// </summary>
	private void GetAccChargeGift(GameObject obj)
	{
		if (!GData.PlayerParams.m_AccChargeDatas.ContainsKey(m_AccChargeGift.id))
		{
			if (GData.PlayerParams.m_SelfData.nAccPoints >= m_AccChargeGift.cond)
			{
				NetworkTask.PostPacket(new C2M_GetAccChargeGift()
				{
					nQuestID = m_AccChargeGift.id,
				});
				// Hiding the button group right after posting stops this row's button from being
				// tapped again.
				m_GetBtn.transform.parent.gameObject.SetActive(false);
			}
		}
	}
	private void ClickItem1(GameObject obj)
	{
		ClickItem(0);
	}
	
	private void ClickItem2(GameObject obj)
	{
		ClickItem(1);
	}
	
	private void ClickItem3(GameObject obj)
	{
		ClickItem(2);
	}
	
	private void ClickItem(int i)
	{
		switch (m_AccChargeGift.type[i])
		{
		case (byte)AccChargeGift.GIFT_TYPE.ITEM:
			if (m_AccChargeGift.num[i] > 0)
			{
				_ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)m_AccChargeGift.num[i]);
				if (ItemData == null)
				{
					return;
				}
				// On first use the tip window is created under AccChargeWnd, with its y set to
				// minus that window's local y. Later clicks reactivate the same window. Rows with
				// cType 2 go through SetEquipData, and all others through SetItemData.
				if (!GeneralWnd<ItemTipWnd>.m_Self)
				{
					ItemTipWnd.Create(GeneralWnd<AccChargeWnd>.m_Self.transform, new Vector3(0, -GeneralWnd<AccChargeWnd>.m_Self.transform.localPosition.y, -150));
					if (ItemData.cType != 2)
					{
						GeneralWnd<ItemTipWnd>.m_Self.SetItemData(ItemData);
					}
					else
					{
						GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(ItemData);
					}
				}
				else
				{
					NGUITools.SetActive(GeneralWnd<ItemTipWnd>.m_Self.gameObject, true);
					if (ItemData.cType != 2)
					{
						GeneralWnd<ItemTipWnd>.m_Self.SetItemData(ItemData);
					}
					else
					{
						GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(ItemData);
					}
				}
				MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
			}
			break;
		case (byte)AccChargeGift.GIFT_TYPE.POINT:
		case (byte)AccChargeGift.GIFT_TYPE.MONEY:
		case (byte)AccChargeGift.GIFT_TYPE.POINT_LINK:
		case (byte)AccChargeGift.GIFT_TYPE.POINT_ACHIEVEMENT:
		default:
			break;
		}
	}
}
