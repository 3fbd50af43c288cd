/*
 * Builds the friend window: a scrolling list of friend entries filtered by the current window
 * mode, plus buttons that post friend-related packets to the server. ObjShow switches visibility.
 * When showing, it runs Init once and then UpdateDate, which closes the data tip, rebuilds the
 * list through UpdateFriendList and hides the input box. The mode set by SetWndType decides which
 * statuses bShowFriendObj lets into the list, so it must be set before the list is rebuilt. While
 * the panel's CheckVisibility is set, LateUpdate runs UpdateWidges, which enables only entries
 * near the visible clip area and fills in their data as they scroll into view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class FriendWnd : MonoBehaviour {
	public enum WndType
	{
		FRIEND_MENU,
		CONFIRM_FRIEND,
		FIND_FRIEND,
	}
	
	public GameObject m_FriendListArea;

	public UILabel m_MyInviteID;

	private bool m_bInit = false;

	private bool m_bShow = false;
	public WndType m_WndType;

	//Btn
	public GameObject m_FindFriendBtn;
	public GameObject m_FindFriendbyNameBtn;
	public GameObject m_GetLinkBtn;
	public GameObject m_PushAllFriendBtn;
	public GameObject m_AcceptAllFriendBtn; 
	public GameObject m_RejectAllFriendBtn;
	public GameObject m_CloseInputWndBtn;
	public GameObject m_OpenInputWndBtn;
	//Btn

	//input wnd
	public GameObject m_InputWnd;
	public UIInput m_Input;
	public UILabel m_InputStatus;
	//input wnd

	public UILabel m_FriendNum;

	public FriendDataTip m_FriendDataTip;

	public Dictionary<long, FriendObj> m_FriendObjList = new Dictionary<long, FriendObj>();

	//Scroll
	public UIDraggablePanel m_Reset;
	//Scroll

	// Use this for initialization
	void Start () {
		UIEventListener.Get(m_GetLinkBtn).onClick = IsGetLinkBox;
		UIEventListener.Get(m_PushAllFriendBtn).onClick = PushAllFriend;
		UIEventListener.Get(m_FindFriendBtn).onClick = FindFriend;
		UIEventListener.Get(m_AcceptAllFriendBtn).onClick = AcceptAllFriend;
		UIEventListener.Get(m_RejectAllFriendBtn).onClick = RejectAllFriend;
		UIEventListener.Get(m_CloseInputWndBtn).onClick = CloseInputWnd;
		UIEventListener.Get(m_OpenInputWndBtn).onClick = OpenInputWnd;
		UIEventListener.Get(m_FindFriendbyNameBtn).onClick = FindFriendByName;

		// In JP and JPT the name search button is hidden and the ID search button is moved to a
		// new position.
		if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
		{
			m_FindFriendbyNameBtn.SetActive(false);
			m_FindFriendBtn.transform.localPosition = new Vector3(0.0f, 50.0f, -8);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	//UpdateDisable

	void UpdateWidges()
	{
		// The clip range holds the centre in x/y and the width/height in z/w, so the horizontal
		// bounds are centre ± half width; for example, clipRange (0,0,600,400) gives x in
		// [-300,300].
		float min_x = m_Reset.panel.clipRange.x - m_Reset.panel.clipRange.z / 2.0f;
		float max_x = m_Reset.panel.clipRange.x + m_Reset.panel.clipRange.z / 2.0f;

		// The vertical bounds are shifted by the list area's local y to match entry coordinates
		// and widened by 75 on each side. For example, clip y 0, height 400 and list y -45 give
		// min_y = -200+45-75 = -230 and max_y = 200+45+75 = 320.
		float min_y = m_Reset.panel.clipRange.y - m_Reset.panel.clipRange.w / 2.0f - m_FriendListArea.transform.localPosition.y - 75.0f;
		float max_y = m_Reset.panel.clipRange.y + m_Reset.panel.clipRange.w / 2.0f - m_FriendListArea.transform.localPosition.y + 75.0f;

		foreach (FriendObj obj in m_FriendObjList.Values)
		{
			var save = obj.enabled;
			obj.enabled = obj.m_Center.x >= min_x && obj.m_Center.x <= max_x && obj.m_Center.y >= min_y && obj.m_Center.y <= max_y;
			// Data is applied only when an entry goes from disabled to enabled. Entries are
			// created disabled, so each one is filled the first time it comes near view and again
			// each time it re-enters.
			if (save == false && obj.enabled == true)
			{
				obj.SetData();
				obj.m_HeroBall.UpdateDataForFriend(obj.m_FriendData.friendDbHeroData);
			}

			if (obj.enabled)
			{
				// Only enabled entries are placed back at their stored centre.
				obj.transform.localPosition = obj.m_Center;
			}
		}

		m_Reset.panel.Refresh();
	}

	void LateUpdate()
	{
		if (m_Reset.panel.CheckVisibility)
			UpdateWidges();	

	}
	//UpdateDisable

	void Init()
	{
		// The guard makes the data tip and the invite ID label be created only once per window
		// instance.
		if (!m_bInit)
		{
			m_FriendDataTip = FriendDataTip.Create(transform, new Vector3(0.0f, 0.0f, -700.0f));
			m_MyInviteID.text = _STRINGDATA_.GetData(5232).pString + SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id);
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
		// Init must run before UpdateDate, because UpdateDate calls into the m_FriendDataTip that
		// Init creates.
		if (bShow)
		{		
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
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

	void ReturnBtn(GameObject Obj)
	{
	}

	void UpdateDate()
	{
		m_FriendDataTip.CloseFriendDataTip(null);
		UpdateFriendList();
		m_InputWnd.SetActive(false);
	}

	/// <summary>
	/// Every mode sets the same button states except m_GetLinkBtn, which is shown only in
	/// FRIEND_MENU. The modes differ in title string ID. The list is not rebuilt here.
	/// </summary>
	public void SetWndType(WndType WndType)
	{
		m_WndType = WndType;
		if (m_WndType == WndType.FRIEND_MENU)
		{
			m_PushAllFriendBtn.SetActive(false);
			m_OpenInputWndBtn.SetActive(true);
			m_GetLinkBtn.SetActive(true);
			m_AcceptAllFriendBtn.SetActive(false);
			m_RejectAllFriendBtn.SetActive(false);
			MainScreen.self.ChangeTitleAndBg(5230, "mainscreen_title_purple", "mainscreen_bg", "ui01");
		}
		else if (m_WndType == WndType.FIND_FRIEND)
		{
			m_PushAllFriendBtn.SetActive(false);
			m_OpenInputWndBtn.SetActive(true);
			m_GetLinkBtn.SetActive(false);
			m_AcceptAllFriendBtn.SetActive(false);
			m_RejectAllFriendBtn.SetActive(false);
			MainScreen.self.ChangeTitleAndBg(5231, "mainscreen_title_purple", "mainscreen_bg", "ui01");
		}
		else if (m_WndType == WndType.CONFIRM_FRIEND)
		{
			m_PushAllFriendBtn.SetActive(false);
			m_OpenInputWndBtn.SetActive(true);
			m_GetLinkBtn.SetActive(false);
			m_AcceptAllFriendBtn.SetActive(false);
			m_RejectAllFriendBtn.SetActive(false);
			MainScreen.self.ChangeTitleAndBg(5256, "mainscreen_title_purple", "mainscreen_bg", "ui01");
		}
	}

	void CloseInputWnd(GameObject Obj)
	{
		m_InputWnd.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the list from scratch: it resets the scroll, destroys the old entries, collects the
	/// matching friend data, creates new disabled entries, then refreshes visibility and the
	/// counter labels.
	/// </summary>
	public void UpdateFriendList()
	{
		//resetpositionscroll
		m_Reset.panel.clipRange = new Vector4(0, 0, m_Reset.panel.clipRange.z, m_Reset.panel.clipRange.w);
		m_Reset.gameObject.transform.localPosition = new Vector3(0, -45.0f, -100);
		// Removing the SpringPanel stops a running spring scroll from pulling the panel away from
		// the reset position.
		SpringPanel sp = m_Reset.gameObject.GetComponent<SpringPanel>();
		if (sp != null)
		{
			Destroy(sp);
		}//resetpositionscroll

		if ((m_FriendObjList.Count()) != 0)
		{
			foreach (FriendObj obj in m_FriendObjList.Values)
			{
				DestroyObject(obj.gameObject);
			}
		}
		m_FriendObjList.Clear();
		int iConfirmFriendCount = 0;

		List<CLIENT_FRIEND_DATA> temp_friend_list = new List<CLIENT_FRIEND_DATA>();
		List<long> templonglist = new List<long>();

		// In FIND_FRIEND the entries come from m_RandomFriendDatas instead of the friend list.
		if (m_WndType == WndType.FIND_FRIEND)
		{
			foreach (KeyValuePair<long, CLIENT_FRIEND_DATA> cf in GData.PlayerParams.m_RandomFriendDatas)
			{
				if (bShowFriendObj(cf.Value.dbFriendData.uStatus))
				{
					temp_friend_list.Add(cf.Value);
					templonglist.Add(cf.Key);
				}

				if (cf.Value.dbFriendData.uStatus == 1u && m_WndType == WndType.CONFIRM_FRIEND)
				{
					++iConfirmFriendCount;
				}
			}
		}
		else
		{
			// Other modes read m_FriendDatas in two passes: first the entries with bit 0 of uFlag
			// clear, then those with it set. Flagged entries therefore always follow unflagged
			// ones, and each key can match only one pass.
			foreach (KeyValuePair<long, CLIENT_FRIEND_DATA> cf in GData.PlayerParams.m_FriendDatas)
			{
				if ((cf.Value.dbFriendData.uFlag & 1u) == 0)
				{
					if (bShowFriendObj(cf.Value.dbFriendData.uStatus))
					{
						temp_friend_list.Add(cf.Value);
						templonglist.Add(cf.Key);
						// Status-1 entries are counted only in CONFIRM_FRIEND; the count drives
						// the badge updated below.
						if (cf.Value.dbFriendData.uStatus == 1u && m_WndType == WndType.CONFIRM_FRIEND)
						{
							++iConfirmFriendCount;
						}
					}
				}
			}
			foreach (KeyValuePair<long, CLIENT_FRIEND_DATA> cf in GData.PlayerParams.m_FriendDatas)
			{
				if ((cf.Value.dbFriendData.uFlag & 1u) != 0)
				{
					if (bShowFriendObj(cf.Value.dbFriendData.uStatus))
					{
						temp_friend_list.Add(cf.Value);
						templonglist.Add(cf.Key);
						if (cf.Value.dbFriendData.uStatus == 1u && m_WndType == WndType.CONFIRM_FRIEND)
						{
							++iConfirmFriendCount;
						}
					}
				}
			}
		}

		// Index = count*6 + column. Column 0 takes 0,6,12…, column 1 takes 1,7,…, and so on. The y
		// position is -150*index whatever the column, so all entries form one vertical list 150
		// apart, and the column only decides which earlier entry each clone copies. With 8
		// entries, entry 7 is cloned from entry 1 and sits at y = -1050.
		for (int column = 0; column < 6; ++column)
		{
			FriendObj pre = null;
			int count = 0;
			while (true)
			{
				int index = count * 6 + column;
				if (index >= temp_friend_list.Count)
					break;

				var pos = new Vector3(0.0f, (float)(0 - 150 * (index)), -5);


				if (pre == null)
				{
					var friend_obj = FriendObj.Create(m_FriendListArea.transform, pos, temp_friend_list[index], new FriendObj.ShowFriendDataTip(m_FriendDataTip.SetData));
					// Dictionary.Add throws on a duplicate key; the keys come from a single source
					// dictionary and the two passes are disjoint, so none repeat.
					m_FriendObjList.Add(templonglist[index], friend_obj);
					pre = friend_obj;
				}
				else
				{
					var friend_obj = FriendObj.Clone(pre, pos, temp_friend_list[index], new FriendObj.ShowFriendDataTip(m_FriendDataTip.SetData));
					m_FriendObjList.Add(templonglist[index], friend_obj);
					pre = friend_obj;
				}

				// Entries start disabled so that UpdateWidges below enables only those in range
				// and calls SetData on them.
				pre.enabled = false;
				++count;
			}
		}

		UpdateWidges();

		// Shows the friend count over the base limit plus the tech bonus.
		m_FriendNum.text = GData.PlayerParams.GetFriendNum() + " / " + (GData.PlayerParams.GetFriendLimit() + GData.PlayerParams.GetTechFriendLimitAdd()).ToString();
		// In CONFIRM_FRIEND the social window's friend button badge shows the pending count and is
		// hidden when the count is zero.
		if (m_WndType == WndType.CONFIRM_FRIEND)
		{
			if (MainScreen.self.m_SocialWnd != null)
			{
				if (MainScreen.self.m_SocialWnd.m_FriendBtn != null)
				{
					if (iConfirmFriendCount > 0)
					{
						MainScreen.self.m_SocialWnd.m_FriendBtn.m_CounterObj.SetActive(true);
						MainScreen.self.m_SocialWnd.m_FriendBtn.m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
						MainScreen.self.m_SocialWnd.m_FriendBtn.m_CounterLabel.text = iConfirmFriendCount.ToString();
					}
					else
					{
						MainScreen.self.m_SocialWnd.m_FriendBtn.m_CounterObj.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Status 4 is never shown. Otherwise FRIEND_MENU shows status 3, CONFIRM_FRIEND shows 1 or 2,
	/// and FIND_FRIEND shows 5.
	/// </summary>
	public bool bShowFriendObj(uint uStatus)
	{
		if (uStatus == 4u)
			return false;

		switch (m_WndType)
		{
			case WndType.FRIEND_MENU:
				return uStatus == 3u;
			case WndType.CONFIRM_FRIEND:
				return uStatus == 1u || uStatus == 2u;
			case WndType.FIND_FRIEND:
				return uStatus == 5u;
		}

		return false;
	}

	public void SetTitleBtn()
	{
		switch (m_WndType)
		{
			case WndType.FRIEND_MENU:
				break;
			case WndType.CONFIRM_FRIEND:
				break;
			case WndType.FIND_FRIEND:
				break;
		}
	}

	void IsGetLinkBox(GameObject Obj)
	{
		// With no link boxes an alert is shown. Otherwise a yes/no dialog shows the count out of
		// 500, and "yes" posts C2M_GetLinkBox.
		if (GData.PlayerParams.m_SelfData.nLinkBox == 0)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), _STRINGDATA_.GetData(5248).pString);
		}
		else
		{
			AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f),
				string.Format(_STRINGDATA_.GetData(5236).pString, GData.PlayerParams.m_SelfData.nLinkBox + "/" + 500),
				GetLinkBox, null, _STRINGDATA_.GetData(5237).pString, _STRINGDATA_.GetData(5238).pString);
		}
	}
	void GetLinkBox()
	{
		C2M_GetLinkBox ptl = new C2M_GetLinkBox();
		NetworkTask.PostPacket(ptl);
	}

	void PushAllFriend(GameObject Obj)
	{
		List<long> templonglist = new List<long>();

		// The list is used only for its count, to check locally for any status-3 entry with flag
		// bit 0 clear; the packet sent carries no IDs.
		foreach (KeyValuePair<long, CLIENT_FRIEND_DATA> cf in GData.PlayerParams.m_FriendDatas)
		{
			if (cf.Value.dbFriendData.uStatus == 3u
				&& (cf.Value.dbFriendData.uFlag & 1u) == 0)
			{
				templonglist.Add(cf.Key);
			}
		}

		if (templonglist.Count == 0)
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), _STRINGDATA_.GetData(5247).pString);
		else
		{
			C2M_PushAllFriend ptl = new C2M_PushAllFriend();
			NetworkTask.PostPacket(ptl);
		}
	}

	void FindFriend(GameObject Obj)
	{
		long llLoginiId;
		// Input that does not parse as a long, including empty input, shows an alert. A number is
		// sent as lInviteID, and status 5242 is shown afterwards.
		if (long.TryParse(m_Input.text, out llLoginiId))
		{
			C2M_AddNewFriend ptl = new C2M_AddNewFriend();			
			ptl.lInviteID = llLoginiId;
			NetworkTask.PostPacket(ptl);
			SetInputStatus(5242u);
		}
		else
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), _STRINGDATA_.GetData(5240).pString);
		}
	}

	void AcceptAllFriend(GameObject Obj)
	{
		// Compares the count of status-3 entries with a fixed base of 20 plus the tech bonus. For
		// example, with a bonus of 5, 25 such entries show the alert and no packet is posted.
		if (GData.PlayerParams.m_FriendDatas.Values.Where(r => r.dbFriendData.uStatus == 3u).Count() >= 20 + GData.PlayerParams.GetTechFriendLimitAdd())
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), _STRINGDATA_.GetData(5218).pString);
		}
		else
		{
			C2M_AgreeAllFriend ptl = new C2M_AgreeAllFriend();			
			NetworkTask.PostPacket(ptl);
		}
	}

	void RejectAllFriend(GameObject Obj)
	{
		C2M_NoAgreeAllFriend ptl = new C2M_NoAgreeAllFriend();		
		NetworkTask.PostPacket(ptl);
	}

	void FindFriendByName(GameObject Obj)
	{
		// In JP and JPT name search returns at once; its button is also hidden there in Start.
		if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
			return;
		// The filter-word check runs before the empty check, and the text is sent exactly as
		// typed.
		if (Utility.IsSQLFilterWord(m_Input.text))
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1550.0f), _STRINGDATA_.GetData(52).pString);
			return;
		}

		if (m_Input.text == string.Empty)
		{
			AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1550.0f), _STRINGDATA_.GetData(5261).pString);
			return;
		}

		C2M_FindFriend ptl = new C2M_FindFriend();
		ptl.sInput = m_Input.text;
		NetworkTask.PostPacket(ptl);
	}

	void OpenInputWnd(GameObject Obj)
	{
		m_InputWnd.SetActive(true);
		SetInputStatus(5244u);
	}
	/// <summary>
	/// Writes the message into the input window when it is active in the hierarchy; otherwise sends
	/// it as a note through MainScreen.
	/// </summary>
	public void SetInputStatus(uint uStringID)
	{
		if (m_InputWnd.activeInHierarchy)
		{
			m_InputStatus.text = _STRINGDATA_.GetData(uStringID).pString;			
		}
		else
		{
			MainScreen.SendNote(uStringID);
		}
	}

}
