/*
 * A guild window that lists either current members or pending applicants. ObjShow posts
 * C2M_GetMemberList with aMemberType 1 on every show. Replies reach Init, which records the list
 * kind and passes the entries to Init2. Init2 rebuilds one GuildMemberObj row per entry, updates
 * the count and, for applicants, the unread badges. Rows call back into OpenSocialMenuWnd, and the
 * leave button posts C2M_DropGuild after the player confirms.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GuildMemberWnd : MonoBehaviour {
	public enum WNDTYPE
	{
		MEMBER,
		RECRUIT,
	}
	public GuildWnd m_GuildWnd;
	
	public UIButton m_ChangeWndTypeBtn;
	public UIButton m_DropGuildBtn;
	
	public UILabel m_LabelChangeWndType;
	public UILabel m_LabelDropGuild;
	public UILabel m_GuildNum;
	public UILabel m_GuildNumTitle;
	
	public UIDraggablePanel m_DragPanel;
	public UIGrid m_DragPanelGrid;
	
	/// <summary>
	/// The last menu a row opened; OnDestroy destroys it along with this window, and only the
	/// latest one is kept.
	/// </summary>
	private SocialMenuWnd m_SocialMenuWnd;
	
	public WNDTYPE m_WndType;
	public UISprite m_SpriteArrow;
	MemberObj[] m_MemberObjs;
	
	public List<GuildMemberObj> m_DragMenuBtns = new List<GuildMemberObj>();
	
	void Start()
	{
		UIEventListener.Get(m_ChangeWndTypeBtn.gameObject).onClick += ChangeWndType;
		UIEventListener.Get(m_DropGuildBtn.gameObject).onClick += DropGuild;
		// A sorted grid orders rows by GameObject name, which GuildMemberObj.UpdateData sets.
		m_DragPanelGrid.sorted = true;
	}
	void OnDestroy()
	{
		if(m_SocialMenuWnd != null)
			Destroy(m_SocialMenuWnd.gameObject);
	}
	/// <summary>
	/// A null list is ignored, leaving the old rows and type.
	/// </summary>
	public void Init(MemberObj[] members,WNDTYPE type){
		if(members == null)
			return;
		
		m_MemberObjs = members;
		
		m_WndType = type;
		Init2(members);
	}

	/// <summary>
	/// An unknown type returns before any row is touched.
	/// </summary>
	void Init2(MemberObj[] members){
		
		
		if(m_WndType == WNDTYPE.MEMBER)
		{
			m_LabelChangeWndType.text = _STRINGDATA_.GetString(5436);
			
			// The member count is shown against the guild's nMaxNum.
			m_GuildNum.text = members.Length + "/" + GData.PlayerParams.m_GuildInfo.nMaxNum;
			m_GuildNumTitle.text = _STRINGDATA_.GetString(5463);
		}
		else if(m_WndType == WNDTYPE.RECRUIT)
		{
			m_LabelChangeWndType.text = _STRINGDATA_.GetString(5437);
			
			m_GuildNum.text = members.Length + "/" + 30;			//固定30人
			m_GuildNumTitle.text = _STRINGDATA_.GetString(5464);
		}
		else return;
		
		// Leaders and reserve leaders see the list-switch button; only the leader gets label 5438
		// on the leave button, and everyone else gets 5439.
		if(GData.PlayerParams.m_GuildInfo.bLeader == true)
		{
			m_ChangeWndTypeBtn.gameObject.SetActive(true);
			m_LabelDropGuild.text = _STRINGDATA_.GetString(5438);
		}else if(GData.PlayerParams.m_GuildInfo.bReserveLeader == true)
		{
			m_ChangeWndTypeBtn.gameObject.SetActive(true);
			m_LabelDropGuild.text = _STRINGDATA_.GetString(5439);
		}else
		{
			m_ChangeWndTypeBtn.gameObject.SetActive(false);
			m_LabelDropGuild.text = _STRINGDATA_.GetString(5439);
		}
		
		
				
		// Destroy takes effect at the end of the frame, and setting repositionNow at the end of
		// this method means the new layout is applied on a later grid update rather than
		// immediately.
		foreach(GuildMemberObj m in m_DragMenuBtns)
		{
			if(m != null)
			{
				Destroy(m.gameObject);
			}
		}
		m_DragMenuBtns.Clear();
		m_DragPanelGrid.SetStartValue(true);
		
		for(int i = 0 ; i < members.Length ; i++)
		{
			GameObject objpref = GData.dataLoadManager.LoadObject("GuildMemberObj", "ResGUI/GuildWnd/");
			GuildMemberObj Listview = objpref.GetComponent<GuildMemberObj>();
			Listview.m_GuildMemberWnd = this;
			// For example, cType 2 at index 3 gives long.MaxValue - 20003, but UpdateData below
			// renames the row by login age.
			Listview.gameObject.name = (long.MaxValue - (members[i].cType * 10000 + i)).ToString();
			
			Listview.transform.parent = m_DragPanelGrid.transform;
			Listview.transform.localPosition = Vector3.zero;
			NGUITools.SetActive(Listview.gameObject, true);
		
			// The hero ball gets drag contents so that dragging it scrolls the panel, and its
			// state label is hidden.
			Listview.m_HeroBall = HeroBall.Create(Listview.transform, new Vector3(-261.5f, 0.5f, -3),members[i].mainHeroDBData, false, HeroSelectWnd.FilterResult.NONE);
			Listview.m_HeroBall.gameObject.AddComponent<UIDragPanelContents>();
			Listview.m_HeroBall.gameObject.SetActive(true)	;		
			Listview.m_HeroBall.m_StateLabel.gameObject.SetActive(false);
			Listview.UpdateData(members[i]);
			
			m_DragMenuBtns.Add(Listview);
		}
		m_DragPanelGrid.repositionNow = true;
		
		// For applicants, the count becomes MainScreen's apply count. When the social window
		// exists, a nonzero count shows and fills the unread badges on both guild buttons, and
		// zero hides them.
		if(m_WndType == WNDTYPE.RECRUIT)
		{
			MainScreen.self.m_GuildApplyNum = members.Length;
			if(MainScreen.self.m_SocialWnd != null)
			{
				if(MainScreen.self.m_GuildApplyNum >0)
				{
					if(MainScreen.self.m_SocialWnd.m_MyGuildBtn != null)
					{
						MainScreen.self.m_SocialWnd.m_MyGuildBtn.m_CounterObj.SetActive(true);
						MainScreen.self.m_SocialWnd.m_MyGuildBtn.m_CounterSprite.LoadAndSetIconEx("btn_unread","ui01","ResDATA/ATLAS/");
						MainScreen.self.m_SocialWnd.m_MyGuildBtn.m_CounterLabel.text = members.Length.ToString();
					}
					if(m_GuildWnd != null && m_GuildWnd.m_GuildMemberBtn != null)
					{
						m_GuildWnd.m_GuildMemberBtn.m_CounterObj.SetActive(true);
						m_GuildWnd.m_GuildMemberBtn.m_CounterSprite.LoadAndSetIconEx("btn_unread","ui01","ResDATA/ATLAS/");
						m_GuildWnd.m_GuildMemberBtn.m_CounterLabel.text = members.Length.ToString();
					}
				}else
				{
					if(MainScreen.self.m_SocialWnd.m_MyGuildBtn != null)
					{
						MainScreen.self.m_SocialWnd.m_MyGuildBtn.m_CounterObj.SetActive(false);
					}
					if(m_GuildWnd != null && m_GuildWnd.m_GuildMemberBtn != null)
					{
						m_GuildWnd.m_GuildMemberBtn.m_CounterObj.SetActive(false);
					}
				}
			}
		}
		
		// The arrow shows for 5 or more rows; CloseWnd only toggles the arrow.
		CloseWnd(m_DragMenuBtns.Count >= 5);
	}
	
	void CloseWnd(bool bArrowShow)
	{
		m_SpriteArrow.gameObject.SetActive(bArrowShow);	
	}
	
	/// <summary>
	/// Sends aMemberType 0 from MEMBER and 1 from RECRUIT; m_WndType changes only when the reply
	/// reaches Init.
	/// </summary>
	void ChangeWndType(GameObject go){
		C2M_GetMemberList MemberList = new C2M_GetMemberList();
		if(m_WndType == WNDTYPE.MEMBER)
		{
			MemberList.aMemberType = 0;
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(MemberList);		
		}else if(m_WndType == WNDTYPE.RECRUIT)
		{
			MemberList.aMemberType = 1;
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(MemberList);		
		}
		
	}

	/// <summary>
	/// The confirm text differs for the leader (5454) and everyone else (5455); both confirm to
	/// SendDropGuild.
	/// </summary>
	void DropGuild(GameObject go){
		
		if(GData.PlayerParams.m_GuildInfo.bLeader)
		{
			AlertYesNo alert = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5454), SendDropGuild);
		}
		else
		{
			AlertYesNo alert = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5455), SendDropGuild);
		}
	}
	
	void SendDropGuild()
	{
		C2M_DropGuild DropGuild = new C2M_DropGuild();
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(DropGuild);
	}
	/// <summary>
	/// Each call creates a new menu, replaces m_SocialMenuWnd, and pushes a back-key entry only if
	/// creation succeeded.
	/// </summary>
	public void OpenSocialMenuWnd(SocialMenuWnd.WNDTYPE type, MemberObj memberObj)	//根據不同的btn,設定不同的popmenu,改成子視窗
	{
		m_SocialMenuWnd = SocialMenuWnd.Create(this.transform, new Vector3(0, 0, -500), type, memberObj);
		if(m_SocialMenuWnd != null)
		{
			m_SocialMenuWnd.PlayAnim(true);
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.SOCIAL_MENU_WND);
		}
	}
	
	public void ObjShow(bool bShow){
        
        if(bShow){
            if(!gameObject.activeSelf)
                gameObject.SetActive(true);
            MainScreen.self.ChangeTitleAndBg(5401u, "mainscreen_title_green", "mainscreen_bg", "ui01");
			C2M_GetMemberList MemberList = new C2M_GetMemberList();
			MemberList.aMemberType = 1;
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(MemberList);		
        }
        else{
            if(gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }
	
}
