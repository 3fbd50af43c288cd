/*
 * Shows the server's guild list one page at a time, and lets the player create a guild or filter
 * the list by name. Each page change posts C2M_GetGuildList with the current filter. The reply
 * arrives later at one of the two UpdateGuildList overloads, which fill the rows and then store
 * the page, page count and filter that the server sent back. A horizontal drag moves the grid
 * directly. On release, a drag of 120 units or more slides the grid away and requests the adjacent
 * page; a shorter one springs back. While either animation runs, m_bPlayAnim stops drags from
 * moving the grid, and m_Direction holds the drag axis chosen at the start of each press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols;
using TELRELIN.GameData;

public class GuildListWnd : MonoBehaviour {

	public UIButton m_CreateGuildBtn;
	public UIButton m_RefreshBtn;
	public UILabel m_LabelGuildNum;
	public UIInput m_InputStr;
	public GameObject m_InputBtn;
	public GameObject m_NextBtn;
	public GameObject m_PreviousBtn;
	
	public UIDraggablePanel m_DragPanel;
	public UIGrid m_DragPanelGrid;
	
	public List<GuildListObj> m_DragMenuBtns = new List<GuildListObj>();
	
	/// <summary>
	/// Axis of the current drag, where zero means not decided yet; PressGrid resets it on
	/// press-down and DragGrid sets it from the first delta.
	/// </summary>
	public Vector3 m_Direction = Vector3.zero;
	/// <summary>
	/// Set while ScrollPageCo or BackToPointCo runs, so DragGrid skips movement; each coroutine
	/// clears it when it finishes.
	/// </summary>
	public bool m_bPlayAnim = false;
	
	/// <summary>
	/// Zero-based page reported by the last reply; the label shows it plus one.
	/// </summary>
	private int m_nPage = 0;
	/// <summary>
	/// Page count from the last reply; ChangePage(bool) uses it as the modulus for wrap-around
	/// paging, and DragGrid ignores drags while it is 1 or less.
	/// </summary>
	private int m_nMaxPage = 0;
	
	/// <summary>
	/// Filter sent with every list request; Init and RefreshList clear it, SetInputStr takes it
	/// from the input box, and each reply overwrites it.
	/// </summary>
	private string m_pFilterStr = string.Empty;
	private bool m_bInit = false;
	
	void Start()
	{
		UIEventListener.Get(m_CreateGuildBtn.gameObject).onClick += OnClickCreateBtn;
		UIEventListener.Get(m_RefreshBtn.gameObject).onClick += RefreshList;
		UIEventListener.Get(m_InputBtn.gameObject).onClick += SetInputStr;
	}
	
	/// <summary>
	/// Runs on every show through ObjShow; the grid start value is set only the first time, then
	/// the filter is cleared and page 0 is requested.
	/// </summary>
	void Init()
	{
		if(!m_bInit)
		{
			m_DragPanelGrid.SetStartValue(true);
			m_bInit = true;
		}
				
		m_pFilterStr = string.Empty;		
		m_InputStr.text = string.Empty;
				
		ChangePage(0);
	}
	
	/// <summary>
	/// The first delta after a press fixes the axis by comparing |x| and |y|, so (5,2) locks to
	/// right and later vertical deltas in that drag are ignored; only a right lock moves the grid,
	/// and only on x.
	/// </summary>
	public void DragGrid(Vector2 delta){
		if(m_nMaxPage <= 1)
			return;
		
		if(m_Direction == Vector3.zero)
		{
			if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				m_Direction = Vector3.right;
			else
				m_Direction = Vector3.up;
		}
		
		if(m_bPlayAnim)
			return;
	
		if(m_Direction == Vector3.right)
		{
			
			m_DragPanelGrid.transform.localPosition += new Vector3(delta.x,0,0);
		}
	}
	
	/// <summary>
	/// Releasing after a horizontal drag pages when the grid is 120 or more from zero, e.g. x = 130
	/// gives the next page and x = -150 the previous one; smaller offsets spring back to x = 0, and
	/// releases after a vertical drag do nothing.
	/// </summary>
	public void PressGrid(bool bState)
	{
		if(bState == true)
		{
			m_Direction = Vector3.zero;
		}
		else
		{
			Vector3 movePosition = m_DragPanelGrid.transform.localPosition;
			if(m_Direction == Vector3.right)
			{
				m_bPlayAnim = true;
				if(Mathf.Abs(movePosition.x) >= 120)
				{
					StartCoroutine(ScrollPageCo(movePosition.x >= 0 ? true : false));
				}else
				{
					StartCoroutine("BackToPointCo");
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the page sound, slides the grid a further 1400 units in the drag direction over 0.5 s,
	/// then requests the adjacent page; the M2C_GetGuildList handler later resets the grid to the
	/// origin.
	/// </summary>
	IEnumerator ScrollPageCo( bool bNext )
	{
		GData.soundManager.PlaySound("click_page");
		Vector3 startPos = m_DragPanelGrid.transform.localPosition;
		Vector3 endPos = startPos + new Vector3(bNext?1400:-1400, 0, 0);
		
		float fStartTime = Time.time;
		float fPlayTime = 0.5f;
		while(fStartTime + fPlayTime >= Time.time)
		{
			float t = (Time.time - fStartTime) / fPlayTime;
			m_DragPanelGrid.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
			
			yield return new WaitForEndOfFrame();
		}
			
		// Cleared before the request so drags work again while the reply is pending.
		m_bPlayAnim = false;
		ChangePage(bNext);		
	}
	
	/// <summary>
	/// Eases the grid back to x = 0 over 0.3 s and keeps y and z.
	/// </summary>
	IEnumerator BackToPointCo()
	{
		Vector3 startPos = m_DragPanelGrid.transform.localPosition;
		Vector3 endPos = new Vector3(0, startPos.y, startPos.z);
		
		float fStartTime = Time.time;
		float fPlayTime = 0.3f;
		while(fStartTime + fPlayTime > Time.time)
		{
			float t = (Time.time - fStartTime) / fPlayTime;
			m_DragPanelGrid.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
			
			yield return new WaitForEndOfFrame();
		}
			
		m_bPlayAnim = false;
	}
	
	
	/// <summary>
	/// Players below level 10 get a note with "10" filled into the message; everyone else gets an
	/// input window whose confirm callback is CreateConfirem.
	/// </summary>
	void OnClickCreateBtn(GameObject obj){
		if(GData.PlayerParams.m_SelfData.nLevel < 10)
		{
			MainScreen.SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5705u).pString, "10"));
			return;
		}
		InputWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1510),_GAMEDATA_<uint, _STRINGDATA_>.GetData(5480u).pString,  _GAMEDATA_<uint, _STRINGDATA_>.GetData(5481u).pString, 
			_GAMEDATA_<uint, _STRINGDATA_>.GetData(5482u).pString, CreateConfirem, null, 8);
	}
	
	/// <summary>
	/// Checks the SQL filter first, then the game's filter and reserved words, each with its own
	/// alert, and posts the create request only if the name passes both.
	/// </summary>
	void CreateConfirem( string pGuildName )
	{
		if(Utility.IsSQLFilterWord(pGuildName))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52u).pString);
			return;
		}
	
		if(_GAMEDATA_.IsFilterWord(pGuildName) || _GAMEDATA_.IsReservedWord(pGuildName))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605u).pString);
			return;
		}
		
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_CreateGuild
		{
			pName = pGuildName
		});
	}
	
	/// <summary>
	/// If this window is on top of the back-key stack, it is popped before the social window
	/// switches to the guild view.
	/// </summary>
	public void CreateSuccess()
	{
		if(MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.GUILD_LIST_WND)
		{
			MainScreen.self.m_BackKeys.RemoveOneWnd();
		}
		MainScreen.self.m_SocialWnd.EnterGuildWnd(null);
		AlertWnd _wnd = AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5478u));
	}
	
	/// <summary>
	/// Drops any filter and asks again for the current page.
	/// </summary>
	void RefreshList(GameObject obj){
		m_pFilterStr = string.Empty;
		
		ChangePage(m_nPage);
	}
	
	/// <summary>
	/// A new search always starts at page 0.
	/// </summary>
	void SetInputStr(GameObject go)
	{
		m_pFilterStr = m_InputStr.text;
		
		ChangePage(0);
	}
	
	/// <summary>
	/// Wraps around the ends: with 5 pages, next from page 4 gives (4+1+5)%5 = 0, and previous from
	/// page 0 gives (0-1+5)%5 = 4. Adding m_nMaxPage keeps the dividend from going negative.
	/// </summary>
	void ChangePage( bool bNext )
	{
		if(bNext)
		{
			ChangePage((m_nPage+1+m_nMaxPage)%m_nMaxPage);			
		}else{
			ChangePage((m_nPage-1+m_nMaxPage)%m_nMaxPage);			
		}
	}
	
	/// <summary>
	/// Only sends the request; m_nPage changes when the reply reaches UpdateGuildList.
	/// </summary>
	void ChangePage( int nPage )
	{
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_GetGuildList
		{
			nPage = nPage,
			pFilterStr = m_pFilterStr,
		});
	}
	
	/// <summary>
	/// Reuses the existing rows in place and hides any beyond the number of entries received;
	/// unlike the other overload, it does not reset the grid position.
	/// </summary>
	public void UpdateGuildList(M2C_GuildAsk ptl)
	{
		if(ptl == null)
			return;
		
		for(int i = 0 ; i < m_DragMenuBtns.Count ; i++)
		{
			if(i >= ptl.UpdateGuildList.guildInfo.Length)
			{
				m_DragMenuBtns[i].gameObject.SetActive(false);
				continue;
			}
			m_DragMenuBtns[i].gameObject.SetActive(true);
			m_DragMenuBtns[i].UpdateData(ptl.UpdateGuildList.guildInfo[i], this);			
		}
		
		m_pFilterStr = ptl.UpdateGuildList.pFilterStr;
		m_InputStr.text = ptl.UpdateGuildList.pFilterStr;
		m_nPage = ptl.UpdateGuildList.nPage;
		m_nMaxPage = ptl.UpdateGuildList.nMaxPages;
		
		// The arrows are hidden only when there is exactly one page.
		if(m_nMaxPage == 1)
		{
			m_NextBtn.SetActive(false);
			m_PreviousBtn.SetActive(false);			
		}else{
			m_NextBtn.SetActive(true);
			m_PreviousBtn.SetActive(true);						
		}
		// For example, page 0 of 3 reads "1/3".
		m_LabelGuildNum.text = (m_nPage+1) + "/" + m_nMaxPage;
		
		m_DragPanelGrid.Reposition();
	}
	
	/// <summary>
	/// Destroys all rows and builds exactly 20 new ones. Rows past the entry count get no data and
	/// are not activated here.
	/// </summary>
	public void UpdateGuildList(M2C_GetGuildList ptl)
	{
		if(ptl == null)
			return;
		
		if(m_DragMenuBtns != null)
		{
			foreach(GuildListObj go in m_DragMenuBtns)
			{
				if(go != null)
				{
					// DestroyImmediate removes the old rows at once, so the Reposition call below
					// lays out only the new children.
					DestroyImmediate(go.gameObject);
				}
			}
			m_DragMenuBtns.Clear();				
		}
		
		// Undoes the slide offset left by ScrollPageCo.
		m_DragPanelGrid.transform.localPosition = new Vector3(0, 0, 0);		
		for(int i = 0 ; i < 20 ; i++)
		{
			GameObject objpref = GData.dataLoadManager.LoadObject("GuildListObj", "ResGUI/GuildWnd/");
			GuildListObj Listview = objpref.GetComponent<GuildListObj>();
			Listview.transform.parent = m_DragPanelGrid.transform;
			Listview.transform.localPosition = new Vector3(0, 0, -1);
			// Links each row to the panel so that dragging a row scrolls the list.
			Listview.m_DragContent.draggablePanel = m_DragPanel;
			if(i < ptl.guildInfo.Length)
			{
				NGUITools.SetActive(Listview.gameObject, true);
				Listview.UpdateData(ptl.guildInfo[i], this);
			
			}
			m_DragMenuBtns.Add(Listview);
		}
		m_DragPanelGrid.Reposition();
		
		m_pFilterStr = ptl.pFilterStr;
		m_InputStr.text = ptl.pFilterStr;
		m_nPage = ptl.nPage;
		m_nMaxPage = ptl.nMaxPages;
		
		if(m_nMaxPage == 1)
		{
			m_NextBtn.SetActive(false);
			m_PreviousBtn.SetActive(false);			
		}else{
			m_NextBtn.SetActive(true);
			m_PreviousBtn.SetActive(true);						
		}
		m_LabelGuildNum.text = (m_nPage+1) + "/" + m_nMaxPage;
	}
	
	public int GetPage(){
		return m_nPage;		
	}
	
/// <summary>
/// Showing sets the title and background and calls Init, so every show asks for page 0; hiding only
/// deactivates the object.
/// </summary>
public void ObjShow(bool bShow){
        
        if(bShow){
            if(!gameObject.activeSelf)
                gameObject.SetActive(true);
            MainScreen.self.ChangeTitleAndBg(5479u, "mainscreen_title_red", "mainscreen_bg_green", "ui01");
            Init();
        }
        else{
            if(gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

	
}
