/*
 * One row of the guild member or applicant list. UpdateData fills the labels from a MemberObj,
 * classifies the row as MEMBER or RECRUIT from cType, and renames the GameObject after the days
 * since last login. A press released with no drag in between opens the owning GuildMemberWnd's
 * social menu with this row's type and data.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;

public class GuildMemberObj : MonoBehaviour {
	public enum MEMBER_OBJ_TYPE : byte
	{
		RECRUIT = 0,
		MEMBER = 1,
	}
	
	public MEMBER_OBJ_TYPE m_Type = MEMBER_OBJ_TYPE.MEMBER;
	
	public GuildMemberWnd m_GuildMemberWnd;

	public UILabel m_GuildRankTitle;
	public UILabel m_MemberName;
	public UILabel m_ContributionNum;
	public UILabel m_MemberLevel;
	public UILabel m_MemberChVipLv;
	public UILabel m_LastLoginTime;
	public HeroBall m_HeroBall;
	
	public UIDragPanelContents m_DragContent;
	
	MemberObj m_MemberData;
	/// <summary>
	/// Any drag event sets this and press-down clears it, so scrolling the list does not open the
	/// menu.
	/// </summary>
	bool m_bDrag = false;
	
	void Start()
	{
		UIEventListener.Get(gameObject).onPress = OnMemberObjPress;
		
		UIEventListener.Get(gameObject).onDrag = OnMemberObjDrag;
	}
	
	void Update(){
	}
		
	void OnMemberObjDrag(GameObject go, Vector2 delta){
		m_bDrag = true;
	}
	
	void OnMemberObjPress( GameObject go, bool state )
	{
		if(state)
		{
			m_bDrag = false;
		}else
		{
			if(m_bDrag == false)
			{
				if(m_Type == MEMBER_OBJ_TYPE.MEMBER)
				{
					m_GuildMemberWnd.OpenSocialMenuWnd(SocialMenuWnd.WNDTYPE.MEMBER, m_MemberData);
				}else if(m_Type == MEMBER_OBJ_TYPE.RECRUIT)
				{
					m_GuildMemberWnd.OpenSocialMenuWnd(SocialMenuWnd.WNDTYPE.RECRUIT, m_MemberData);					
				}
			}
		}
	}

	public void UpdateData(MemberObj memberData)
	{
		// Null input leaves the previous contents in place.
		if (memberData == null)
			return;
		ProtoHero heroData = new ProtoHero(memberData.mainHeroDBData);
		m_MemberLevel.text = _STRINGDATA_.GetString(172) + memberData.nLevel;
		m_MemberName.text = memberData.pName;
		// The VIP line appears for the CH, CHT and CHL country settings; for TW and TWT it also
		// needs the VIP switch flag; it is blank otherwise.
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
			m_MemberChVipLv.text = _STRINGDATA_.GetString(3500) + string.Format(_STRINGDATA_.GetString(179), GData.PlayerParams.GetVIPLevel(memberData.nTotalPoint).ToString());
		else if(GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT) {
			if( GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.VIP) ) {
				m_MemberChVipLv.text = _STRINGDATA_.GetString(3500) + string.Format(_STRINGDATA_.GetString(179), GData.PlayerParams.GetVIPLevel(memberData.nTotalPoint).ToString());
			} else {
				m_MemberChVipLv.text = "";
			}
		}
		else
			m_MemberChVipLv.text = string.Empty;
		
		m_ContributionNum.text = memberData.nContribution.ToString();
		m_MemberData = memberData;
		
		// Master, submaster and plain member all make a MEMBER row; any other cType value makes a
		// RECRUIT row titled with string 5227.
		if(memberData.cType == (int)A2M_ChangeMemberLevel.MEMBER_TYPE.MEMBER_TYPE_MEMBER)
		{
			m_GuildRankTitle.text = _STRINGDATA_.GetString(7020);
			m_Type = MEMBER_OBJ_TYPE.MEMBER;
		}
		else if(memberData.cType == (int)A2M_ChangeMemberLevel.MEMBER_TYPE.MEMBER_TYPE_MASTER)
		{
			m_GuildRankTitle.text = _STRINGDATA_.GetString(7019);
			m_Type = MEMBER_OBJ_TYPE.MEMBER;
		}
		else if(memberData.cType == (int)A2M_ChangeMemberLevel.MEMBER_TYPE.MEMBER_TYPE_SUBMASTER)
		{
			m_GuildRankTitle.text = _STRINGDATA_.GetString(7040);
			m_Type = MEMBER_OBJ_TYPE.MEMBER;
		}
		else
		{
			m_GuildRankTitle.text = _STRINGDATA_.GetString(5227);
			m_Type = MEMBER_OBJ_TYPE.RECRUIT;
		}
		// Both the login time and the server time are read as DateTime ticks.
		DateTime dtLoginTime = new DateTime(memberData.lLoginTime);
		TimeSpan offSet = new DateTime(GData.PlayerParams.GetServerTimeTicks()) - dtLoginTime;
		// This replaces the name GuildMemberWnd.Init2 set. Zero padding makes name order follow
		// the number in the sorted grid, e.g. "0002.5" sorts before "0010.0".
		gameObject.name = (offSet.TotalDays).ToString("0000.0000#");
		// Picks the largest unit that ToInt reports above zero. A 3-hour gap has TotalDays 0.125
		// and falls through to hours; a zero or negative gap shows the login date itself.
		if(Utility.ToInt(offSet.TotalDays) > 0)
			m_LastLoginTime.text = string.Format( _STRINGDATA_.GetString(5269), Utility.ToInt(offSet.TotalDays) );
		else if(Utility.ToInt(offSet.TotalHours) > 0)
			m_LastLoginTime.text = string.Format( _STRINGDATA_.GetString(5268), Utility.ToInt(offSet.TotalHours) );
		else if(Utility.ToInt(offSet.TotalMinutes) > 0 )
			m_LastLoginTime.text = string.Format( _STRINGDATA_.GetString(5267), Utility.ToInt(offSet.TotalMinutes) );
		else if(Utility.ToInt(offSet.TotalSeconds) > 0 )
			m_LastLoginTime.text = string.Format( _STRINGDATA_.GetString(5266), Utility.ToInt(offSet.TotalSeconds) );
		else
			m_LastLoginTime.text = dtLoginTime.ToString("yyyy/MM/dd/HH:mm");
	}
}
