/*
 * Lists one AccChargeObj row per gift held in the static list and shows a header with the player's
 * nAccPoints. Init builds the rows once, and RefreshUI destroys and rebuilds them. ObjShow toggles
 * visibility and builds the rows on first show.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
public class AccChargeWnd : GeneralWnd<AccChargeWnd> 
{
	public UILabel m_Content;
	public UIGrid m_Grid;
	
	private bool m_bInit = false;
	private bool m_bShow = false;
	
	List<GameObject> m_AccChargeObjs = new List<GameObject>();
	/// <summary>
	/// The list is static, so LoadAccChargeGift can fill it before any window exists. Rows are
	/// built in ascending id order.
	/// </summary>
	static SortedList<int, AccChargeGift> m_AccChargeGifts = new SortedList<int, AccChargeGift>();
	public void RefreshUI()
	{
		foreach (GameObject accChargeObj in m_AccChargeObjs)
		{
			// DestroyImmediate removes old rows at once, before Init adds new ones under the same
			// grid and repositions it.
			DestroyImmediate(accChargeObj);
		}
		m_AccChargeObjs.Clear();
		m_bInit = false;
		Init();
	}
	
	private void Init()
	{
		if (!m_bInit)
		{
			m_bInit = true;
			AccChargeObj accChargeObj;
			foreach (AccChargeGift AccChargeGift in m_AccChargeGifts.Values)
			{
				accChargeObj = GData.dataLoadManager.LoadObject("AccChargeObj", "ResGUI/EventWnd/").GetComponent<AccChargeObj>();
				accChargeObj.transform.parent = m_Grid.transform;
				accChargeObj.transform.localPosition = new Vector3(0, 0, -1);
				// The format "00#" pads to at least three digits: id 7 becomes "007" and id 42
				// becomes "042".
				accChargeObj.name = AccChargeGift.id.ToString("00#");
				NGUITools.SetActive(accChargeObj.gameObject, true);
				accChargeObj.SetData(AccChargeGift);
				m_AccChargeObjs.Add(accChargeObj.gameObject);
			}
			m_Grid.Reposition();
			// With no gifts the header shows string 7625 instead of the points line.
			if (m_AccChargeObjs.Count > 0)
			{
				m_Content.text = string.Format(_STRINGDATA_.GetString(7623u), GData.PlayerParams.m_SelfData.nAccPoints);
			}
			else
			{
				m_Content.text = _STRINGDATA_.GetString(7625u);
			}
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
		if (m_bShow)
		{
			MainScreen.self.ChangeTitleAndBg(7624u, "mainscreen_title", "mainscreen_bg", "ui01");
			if (!this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(true);
			}
			Init();
		}
		else
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	public static void LoadAccChargeGift(AccChargeGift[] accChargeGift)
	{
		// The list is cleared first, so each call replaces the whole set. SortedList.Add throws if
		// an id repeats.
		m_AccChargeGifts.Clear();
		for (int i = 0; i < accChargeGift.Length; i++)
		{
			m_AccChargeGifts.Add(accChargeGift[i].id, accChargeGift[i]);
		}
	}
}
