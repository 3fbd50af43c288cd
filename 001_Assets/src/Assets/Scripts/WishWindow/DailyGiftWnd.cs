/*
 * Daily gift board. It shows the items of special-item entry 80000002 on a grid of up to 30 seal
 * slots and marks the days already claimed. UpdateDailyGift builds the item icons once; on every
 * show it turns on the seals below the player's cDailyGiftCount. DailyGiftItem carries each icon's
 * item ID so that ClickItem can open or reuse the shared ItemTipWnd in either the item or the
 * equipment view.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;

public class DailyGiftItem : MonoBehaviour
{
	public UISprite m_ItemPic;
	public UISprite m_ItemFrame;
	public GameObject m_LastDay;
	/// <summary>
	/// Set from the gift entry when the icon is built, and read back by ClickItem.
	/// </summary>
	[HideInInspector]
	public uint m_ItemXID;
}

public class DailyGiftWnd : MonoBehaviour
{
	public UILabel m_ExplainText;
	/// <summary>
	/// Seal slots by day index; icon i is placed at seal i, so the entry may have no nonzero nItem
	/// values past this array's length.
	/// </summary>
	public GameObject[] m_GetSealList = new GameObject[30];
	public GameObject m_ItemList;
	public List<ItemObj> m_ItemObjList = new List<ItemObj>();
	public bool m_bShow = false;
	private bool bInit = false;
	public TweenPosition m_Tween;

	void UpdateDailyGift()
	{
		_SPECIALITEMDATA_ data = null;
		data = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000002);

		if( data != null )
		{
			// Icons are built only on the first call that finds data; later calls only refresh the
			// seals and the text.
			if(!bInit)
			{
				for(int nIndex = 0; nIndex < data.nItem.Length; nIndex++)
				{
					if(data.nItem[nIndex] != 0)
					{
						// 오브젝트 초기화.
						DailyGiftItem ItemObject = GData.dataLoadManager.LoadObject("ItemObj", "ResGUI/DailyGiftWnd/").GetComponent<DailyGiftItem>();
						ItemObject.transform.parent = m_ItemList.transform;
						// Each icon sits at its seal's local position, shifted by (-2, -1.5).
						ItemObject.transform.localPosition = new Vector3(m_GetSealList[nIndex].transform.localPosition.x, m_GetSealList[nIndex].transform.localPosition.y, m_GetSealList[nIndex].transform.localPosition.z)+new Vector3(-2f, -1.5f, 0f);
						UIEventListener.Get(ItemObject.gameObject).onClick += ClickItem;
						NGUITools.SetActive(ItemObject.gameObject,true);
						ItemObject.m_ItemXID = (uint)data.nItem[nIndex];

						_ITEMDATA_ dat = null;
						dat = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)data.nItem[nIndex]);
						if( dat != null )
						{
							ItemObject.m_ItemPic.LoadAndSetIconEx(dat.pIcon, "item_icon", "ResDATA/ICON/", true, false);

							// nSPVal is 1-based: a value of 30 gives the icon at index 29 the
							// final-reward frame and the last-day marker.
							if(data.nSPVal == nIndex+1)
							{
                                ItemObject.m_ItemFrame.LoadAndSetIconEx("attaendancebook_final_reward_frame", "ui0", "ResData/ATLAS/", true, false);
								ItemObject.m_LastDay.SetActive(true);
							}
							else
							{
								ItemObject.m_LastDay.SetActive(false);
							}
						}
					}
				}

				bInit = true;
			}

			for(int nIndex = 0; nIndex < m_GetSealList.Length; nIndex++)
			{
				// Example: cDailyGiftCount 3 shows seals 0–2 wherever an item exists; the && stops
				// nItem from being read once nIndex reaches the count.
				if(nIndex < GData.PlayerParams.m_SelfData.cDailyGiftCount && data.nItem[nIndex] != 0 )
				{
					m_GetSealList[nIndex].SetActive(true);
				}
				else
				{
					m_GetSealList[nIndex].SetActive(false);
				}
			}

			m_ExplainText.text = data.pComment;
		}
	}

	void OnBack()
	{
		ObjShow();
	}

	public void ObjShow()
	{
		if(m_bShow)
			ObjShow(false);
		else	
			ObjShow(true);
	}

	public void ObjShow(bool bShow)
	{
		if(bShow)
		{
			// Title and background are set before the refresh, and the tween replays each time the
			// board opens.
			MainScreen.self.ChangeTitleAndBg(1004, "mainscreen_title_tan", "mainscreen_bg", "ui01");
			gameObject.SetActive(true);
			UpdateDailyGift();
			m_bShow = true;

			m_Tween.Play(true);
		}
		else
		{
			gameObject.SetActive(false);
			m_bShow = false;
		}
	}

	void ClickItem(GameObject obj)
	{
		_ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(obj.GetComponent<DailyGiftItem>().m_ItemXID);
		
		if(data == null)
			return;
		
		if(GeneralWnd<ItemTipWnd>.m_Self == null)
		{
			ItemTipWnd.Create(transform, new Vector3(0.0f, 0.0f, -150f));

            // cType 2 gets the equipment view; every other type gets the item view.
            if (data.cType != 2)
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(data);
            }
            else
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(data);
            }
            
		}
		else
		{
			NGUITools.SetActive(GeneralWnd<ItemTipWnd>.m_Self.gameObject, true);

            if (data.cType != 2)
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(data);
            }
            else
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(data);
            }
		}

        // Registers ITEM_TIP_WND with MainScreen's back keys on every click, whether the tip was
        // just created or reused.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
	}
}
