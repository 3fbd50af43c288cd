using System;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using GameData = TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class FriendObj : MonoBehaviour
{
    public delegate void ShowFriendDataTip(CLIENT_FRIEND_DATA FriendData);
    public HeroBall m_HeroBall;// 显示好友的英雄头像
    public UILabel m_FriendChVipLv;// 中文vip等级加显示
    public UILabel m_FriendName;// 好友名字
    public UILabel m_LastLoginTime;// 按官方需要显示的上次登录时间
    public GameObject m_FriendShow;// 已经是好友，需要显示的相关图标
    public UILabel m_FeelNum;// 赞多少次
    public UILabel m_PlayerLevel;// 好友等级
    public GameObject m_Status_BePush;// 好友推送给玩家体力的状态图
    public GameObject m_Status_HasMessage;// 玩家有推送消息的状态图
    public GameObject m_Status_HasPush; // 玩家推送给好友体力的状态图
    public UILabel m_LeftBtnName;// 左侧按钮上的文字名
    public UILabel m_RightBtnName;// 右侧按钮上的文字名
    public GameObject m_LeftBtn;// 左侧按钮
    public GameObject m_RightBtn;// 右侧按钮
    public GameObject m_NotFriendShow;// 还不是好友的状态下，显示的未知和状态信息
    public GameObject m_WaitStatus;// 等待对方同意邀请的状态
    public GameObject m_ShowTipBtn;// 显示好友详情的按钮
    public CLIENT_FRIEND_DATA m_FriendData;// 该好友的所有数据
    public ShowFriendDataTip m_ShowFriendDataTip;// 显示好友数据的委托
    public Vector3 m_Center;
    private void ShowTip(GameObject Obj)
    {
        if ((m_ShowFriendDataTip != null)&&(m_FriendData!=null) && (m_FriendData.dbFriendData.uStatus == 3))
        {
            m_ShowFriendDataTip(m_FriendData);
        }
    }
    public static FriendObj Create(Transform Parent, Vector3 Pos, CLIENT_FRIEND_DATA FriendData,ShowFriendDataTip Func)
    {
        GameObject Main = GData.dataLoadManager.LoadObject("FriendObj", "ResGUI/FriendWnd/");
        FriendObj Ret = Main.GetComponent<FriendObj>();
        Main.transform.parent = Parent;
        Main.transform.localPosition = Pos;
        Ret.m_ShowFriendDataTip = Func;
        Ret.m_HeroBall = HeroBall.CreateByFriendObj(Ret.transform, new Vector3(-261.5f, 0.5f, -3f), FriendData.friendDbHeroData, HeroSelectWnd.FilterResult.NONE);
        Ret.m_HeroBall.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.SetActive(Ret.gameObject, true);
        Ret.m_Center = Pos;
        Ret.m_FriendData = FriendData;
        return Ret;
    }
    public static FriendObj Clone(FriendObj src, Vector3 Pos, CLIENT_FRIEND_DATA FriendData, ShowFriendDataTip Func)
    {
        FriendObj Ret = src.gameObject.AddComponent<FriendObj>();
        Ret.m_HeroBall = src.m_HeroBall;
        Ret.m_FriendName = src.m_FriendName;
        Ret.m_FriendChVipLv = src.m_FriendChVipLv;
        Ret.m_LastLoginTime = src.m_LastLoginTime;
        Ret.m_FriendShow = src.m_FriendShow;
        Ret.m_FeelNum = src.m_FeelNum;
        Ret.m_PlayerLevel = src.m_PlayerLevel;
        Ret.m_Status_BePush = src.m_Status_BePush;
        Ret.m_Status_HasMessage = src.m_Status_HasMessage;
        Ret.m_Status_HasPush = src.m_Status_HasPush;
        Ret.m_LeftBtnName = src.m_LeftBtnName;
        Ret.m_RightBtnName = src.m_RightBtnName;
        Ret.m_LeftBtn = src.m_LeftBtn;
        Ret.m_RightBtn = src.m_RightBtn;
        Ret.m_NotFriendShow = src.m_NotFriendShow;
        Ret.m_WaitStatus = src.m_WaitStatus;
        Ret.m_ShowTipBtn = src.m_ShowTipBtn;
        Ret.m_FriendData = FriendData;
        Ret.m_ShowFriendDataTip = Func;
        Ret.m_Center = Pos;
        return Ret;
    }
    public void SetData()
    {
        if (m_FriendData.dbFriendData.uStatus == 4)
        {
            gameObject.SetActive(false);
            return ;
        }
        m_FriendName.text = m_FriendData.pFriendName;
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_FriendChVipLv.text = GameData._STRINGDATA_.GetString(3500) +
                string.Format(GameData._STRINGDATA_.GetString(179),
                GData.PlayerParams.GetVIPLevel(m_FriendData.nFriendTotalPoint));
        }
        else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.PAYMENT_LIST))
            {
                m_FriendChVipLv.text = GameData._STRINGDATA_.GetString(3500) +
                    string.Format(GameData._STRINGDATA_.GetString(179),
                    GData.PlayerParams.GetVIPLevel(m_FriendData.nFriendTotalPoint));
            }
            else
            {
                m_FriendChVipLv.text = string.Empty;
            }
        }
        else
        {
            m_FriendChVipLv.text = string.Empty;
        }
        _HERODATA_ HeroData = GameData._GAMEDATA_<uint, _HERODATA_>.GetData(m_FriendData.friendDbHeroData.uXID);
        DateTime LastLoginTime = new DateTime(m_FriendData.lLastLoginTime);
        TimeSpan SubTime = new DateTime(GData.PlayerParams.GetServerTimeTicks()) - LastLoginTime;
        if ((m_FriendData.dbFriendData.uFlag & 1) == 0)
        {
            gameObject.name = SubTime.TotalDays.ToString("0000.0000#");
        }
        else
        {
            gameObject.name = (SubTime.TotalDays + 4000).ToString("0000.0000#");
        }
        

        if (Utility.ToInt(SubTime.TotalDays) > 0)
        {
            m_LastLoginTime.text = string.Format(GameData._STRINGDATA_.GetString(5269), Utility.ToInt(SubTime.TotalDays));
        }
        else if (Utility.ToInt(SubTime.TotalHours) > 0)
        {
            m_LastLoginTime.text = string.Format(GameData._STRINGDATA_.GetString(5268), Utility.ToInt(SubTime.TotalHours));
        }
        else if (Utility.ToInt(SubTime.TotalMinutes) > 0)
        {
            m_LastLoginTime.text = string.Format(GameData._STRINGDATA_.GetString(5267), Utility.ToInt(SubTime.TotalMinutes));
        }
        else if (Utility.ToInt(SubTime.TotalSeconds) > 0)
        {
            m_LastLoginTime.text = string.Format(GameData._STRINGDATA_.GetString(5266), Utility.ToInt(SubTime.TotalSeconds));
        }
        else
        {
            m_LastLoginTime.text = string.Format(GameData._STRINGDATA_.GetString(5266), 0);
        }
        if (m_FriendData.dbFriendData.uStatus == 3)
        {
            m_NotFriendShow.SetActive(false);
            m_FriendShow.SetActive(true);
            m_FeelNum.text = m_FriendData.dbFriendData.nFeel.ToString();
            m_PlayerLevel.text = GameData._STRINGDATA_.GetString(172) + m_FriendData.nFriendLevel.ToString();
            m_Status_HasPush.SetActive((m_FriendData.dbFriendData.uFlag & 1) == 0 ? false : true);
            m_Status_BePush.SetActive((m_FriendData.dbFriendData.uFlag & 2) == 0 ? false : true);
        }
        else if (m_FriendData.dbFriendData.uStatus == 1)
        {
            m_FriendShow.SetActive(false);
            m_NotFriendShow.SetActive(true);
            m_LeftBtn.SetActive(true);
            m_RightBtn.SetActive(true);
            m_WaitStatus.SetActive(false);
            UIEventListener.Get(m_LeftBtn).onClick = NoAgreeInvite;
            m_LeftBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5208).pString;
            UIEventListener.Get(m_RightBtn).onClick = AgreeInvite;
            m_RightBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5207).pString;
        }
        else if (m_FriendData.dbFriendData.uStatus == 2)
        {
            m_FriendShow.SetActive(false);
            m_NotFriendShow.SetActive(true);
            m_LeftBtn.SetActive(true);
            m_RightBtn.SetActive(false);
            m_WaitStatus.SetActive(true);
            UIEventListener.Get(m_LeftBtn).onClick = CancelInvite;
            m_LeftBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5209).pString;           
        }
        else if (m_FriendData.dbFriendData.uStatus == 5)
        {
            m_FriendShow.SetActive(false);
            m_NotFriendShow.SetActive(true);
            m_LeftBtn.SetActive(false);
            m_RightBtn.SetActive(true);
            m_WaitStatus.SetActive(false);
            m_RightBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5206).pString;
            UIEventListener.Get(m_RightBtn).onClick = AddFriend;
        }
        UIEventListener.Get(m_ShowTipBtn).onClick = ShowTip;
    }
    public void DeleteFriend(GameObject Obj)
    {
        C2M_DeleteFriend Temp = new C2M_DeleteFriend();
        Temp.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
        NetworkTask.PostPacket(Temp);
    }
    private void NoAgreeInvite(GameObject Obj)
    {
        C2M_NoAgreeFriend Temp = new C2M_NoAgreeFriend();
        Temp.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
        NetworkTask.PostPacket(Temp);
    }
    private void AgreeInvite(GameObject Obj)
    {
        if (GData.PlayerParams.m_FriendDatas.Values.Where(r => r.dbFriendData.uStatus == 3).Count() >=
                       (20 + GData.PlayerParams.GetTechFriendLimitAdd()))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5218).pString, null, false);
            return;
        }
        else
        {
            C2M_AgreeFriend Temp = new C2M_AgreeFriend();
            Temp.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
            NetworkTask.PostPacket(Temp);
        }
    }
    private void CancelInvite(GameObject Obj)
    {
        C2M_CancelInviteFriend Temp = new C2M_CancelInviteFriend();
        Temp.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
        NetworkTask.PostPacket(Temp);
    }
    private void AddFriend(GameObject Obj)
    {
        if(m_FriendData==null)
        {
            return;
        }
        if (m_FriendData.dbFriendData.uStatus == 1 || m_FriendData.dbFriendData.uStatus == 2 || m_FriendData.dbFriendData.uStatus==3)
        {
            return;
        }

        if (GData.PlayerParams.m_FriendDatas.Values.Where(r => r.dbFriendData.uStatus == 3).Count() >=
            (20 + GData.PlayerParams.GetTechFriendLimitAdd()))
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500f), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5218).pString, null, false);
            return;
        }
        else
        {
            C2M_AddNewFriend Temp = new C2M_AddNewFriend();
            Temp.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
            NetworkTask.PostPacket(Temp);
        }
    }
}
