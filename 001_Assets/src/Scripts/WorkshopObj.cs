/*
 * Drives one workshop cell in a list. The parameterless UpdateData looks up the player's highest
 * tech for this entry and redraws via UpdateData(data, unlearn), which sets the sprites, labels
 * and lock state. A click passes the current data and unlearned flag to m_WorkShopWnd. Until data
 * is assigned, clicks do nothing and the getters return 0.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class WorkshopObj : MonoBehaviour
{
	public WorkShopWnd			m_WorkShopWnd;
	public UISprite				m_book;
	public UILabel				m_NAME;
	public UILabel				m_Level;
	public UIDragPanelContents	m_DragPanelContents;
	public GameObject			m_LockObj;
	public UISprite				m_BaseSprite;
	
	bool bUnlearn = false;
	_WORKSHOPDATA_ m_WorkShopData;
	
	void Start()
	{
		UIEventListener.Get(gameObject).onClick += OnClickEvt;
    }
	
	void OnClickEvt(GameObject go)
	{
		if (m_WorkShopWnd != null && m_WorkShopData != null)
		{
		    m_WorkShopWnd.OpenWorkShopMenu(m_WorkShopData, bUnlearn);
		}
	}
	
	public byte GetSortNum()
	{
		return (m_WorkShopData != null) ? m_WorkShopData.cSort : (byte)0;
    }
	
	public uint GetWorkShopDataID()
	{
		return (m_WorkShopData != null) ? m_WorkShopData.id : 0;
	}
	
	public void UpdateData()
	{
		if (m_WorkShopData == null)
		{
			return;
		}
		
		// A result of 0 means the player has no level for this tech; only the lock state is
		// refreshed and the method returns.
		uint nTechID = GData.PlayerParams.GetMaxLevelTechID(m_WorkShopData.uTech);
		if (nTechID == 0)
		{
			// Â¿ÂÃÂ¹ÃÃ¶ÂºÃ
			UpdateLockObj();
		}
		
		// Ã¯Âµ!ÃÂ³ÂªÃÃ±Â³:Ã² Â¿ÃÃÂÃÃÃÃ³ÂªÃÂÂº ÃÂ³Âµ! ÂµÂ¥Ã¬ÃÃ°ÂªÂµÃÂ³: !ÂµÃ¯ÂµÃ²Ã
		if (nTechID == 0 || ((m_WorkShopData.id == nTechID) && bUnlearn == false))
		{
			// Also stops when this cell already shows the highest learned entry as learned, so
			// nothing is redrawn.
			return;
		}
		
		_WORKSHOPDATA_ WORKSHOP_DATA = _WORKSHOPDATA_.GetData(nTechID);
		if (WORKSHOP_DATA != null)
		{
			UpdateData(WORKSHOP_DATA, false);
		}
		else
		{
			// Ã²Ã® Ã±Ã³Ã¥Â»Ã²Ã®Ã¯Â¯Ã­Ã!Ã
			WORKSHOP_DATA = _WORKSHOPDATA_.GetData((nTechID / 100) * 100 + 1);
			// Fallback when the id has no data row: for example, 30207 gives 302*100+1 = 30201,
			// which is shown as unlearned. If that row is also missing, UpdateData ignores the
			// null.
			UpdateData(WORKSHOP_DATA, true);
		}
	}
	
	public void UpdateData(_WORKSHOPDATA_ workShopData, bool bUnlearn)
	{
		if (workShopData == null)
		{
			return;
		}
		
		m_WorkShopData = workShopData;
		this.bUnlearn = bUnlearn;
		
		// ÂµÂ¥ÃÂÃ°Â¦Ã
		m_book.spriteName = "work_" + m_WorkShopData.pPic + "_on";
		m_NAME.text = workShopData.pName;
		
		// Learned entries show their level in normal colour; unlearned ones show "0" with a grey
		// book.
		if (bUnlearn == false)
		{
			// ÂºÂ¨Ã¶Ã¸ÂÃÂ¹ÃÃ¶Â¸Â«ÂËÃÃÃÃÂ¸Ã¯ÂPÃÂÃ°Â¦Ã ÂÃ³!ÃÃ
			m_Level.text = workShopData.uLv + "";
			m_book.ChangeParentColor();
		}
	    else
		{
			// Â±Â¸Â¹ÃÃ¶Â¸Â«ÂËÃÃÂ¸Ã¯ÂP 0ÂÃ°Â¦Ã ÂÃ³! Â¸Ã®Ã¸Ã°Â±Ã­Â¿ÂÃÂÃ
			m_Level.text = "0";
			m_book.ChangeGray();
		}
		
		UpdateLockObj();
	}
	
	void UpdateLockObj()
	{
		// Â¿ÂÃÂ È±ÃÃ¸Â¯Ã­Ã±ÂÃÂ¹ÃÃ¶ÂºÃ
		if (bUnlearn == false)
		{
			NGUITools.SetActive(m_LockObj, false);
			m_BaseSprite.ChangeParentColor();
		}
		else
		{
			// The lock appears only for an unlearned entry the player cannot learn yet.
			if (GData.PlayerParams.CanLearnWorkShop(m_WorkShopData.id) == false)
			{
				NGUITools.SetActive(m_LockObj, true);
				m_BaseSprite.ChangeGray();
			}
			else
			{
				NGUITools.SetActive(m_LockObj, false);
				m_BaseSprite.ChangeParentColor();
			}
		}
	}
}
