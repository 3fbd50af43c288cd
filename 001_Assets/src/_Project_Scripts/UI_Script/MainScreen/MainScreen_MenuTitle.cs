/*
 * Drives the main screen's header buttons. Start wires five click handlers and picks the title and
 * exp/AP sprites from a Chinese-word atlas for the CH, CHT and CHL countries, or from ui01
 * otherwise. Every handler returns early while MainScreen.self.m_NewHandWnd exists. Some handlers
 * only post a request packet to the server. The others open a window on MainScreen and register it
 * with the back-key stack. The AP-recovery and point-purchase windows are kept mutually exclusive:
 * opening one first plays a back step to close the other.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;

public class MainScreen_MenuTitle : MonoBehaviour {
    public GameObject m_LeaderFaceBtn;        // 캐릭터 이미지(사용중인 카드)
    public GameObject m_BuyAPBtn;        // 행동력 버튼
    public GameObject m_BuyPointBtn;        // 포인트 버튼
    public GameObject m_ShowMoneyMessageBtn;        // 맥주 정산
    public GameObject m_GetFriendPointBtn;      // 연락상자 버튼

    public UISprite m_TitleSprite;
    public UISprite m_ExpSprite;
	// Use this for initialization
	void Start () {
        // Plain assignment replaces any onClick handler already on these buttons.
        UIEventListener.Get(m_LeaderFaceBtn).onClick = GoChangeMainHeroWnd;
        UIEventListener.Get(m_BuyAPBtn).onClick = GoBuyAPWnd;
        UIEventListener.Get(m_BuyPointBtn).onClick = GoBuyPointWnd;
        UIEventListener.Get(m_ShowMoneyMessageBtn).onClick = ShowMoneyMessage;
        UIEventListener.Get(m_GetFriendPointBtn).onClick = GetFriendPoint;
        if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || 
            GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_TitleSprite.SetIconEx("player_info_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
            m_ExpSprite.SetIconEx("exp_and_ap_icon_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
        }
        else
        {
            m_TitleSprite.SetIconEx("player_info", "ui01", "ResDATA/ATLAS/", true);
            m_ExpSprite.SetIconEx("exp_and_ap_icon", "ui01", "ResDATA/ATLAS/", true);
        }
        
	}

    void GoChangeMainHeroWnd(GameObject obj)
    {
        if (MainScreen.self.m_NewHandWnd != null)
            return;

        // The social window is destroyed immediately, before the enter-guild request is posted.
        if (MainScreen.self.m_SocialWnd != null)
            Object.DestroyImmediate(MainScreen.self.m_SocialWnd.gameObject);
        C2M_EnterGuild pPacket = new C2M_EnterGuild(); ;
        // OpenChangeMainHeroWnd is passed as the packet callback, so the hero window is opened by
        // that callback and not here.
        NetworkTask.PostPacket(pPacket, new NetworkTask.PostPacketCallBack(MainScreen.self.OpenChangeMainHeroWnd));
    }

    void GoBuyAPWnd(GameObject obj)
    {
        if (MainScreen.self.m_RecoverApWnd != null)
        {
            // The recovery window counts as on screen when its tween's x is right of -700. A click
            // is then ignored, while an instance parked further left is reopened.
            if (MainScreen.self.m_RecoverApWnd.m_Tween.transform.position.x > -700.0f)
                return;
        }

        if (MainScreen.self.m_NewHandWnd != null)
            return;

        // If the point window is open, a back step is played first so the two windows do not
        // stack.
        if (MainScreen.self.m_BuyPointWnd != null)
            BackKeys.self.PlayBack();


        MainScreen.self.OpenRecoverApWnd(transform.parent.gameObject, new Vector3(0.0f, 0.0f, -1500.0f));
        MainScreen.self.m_RecoverApWnd.m_Tween.Play(true);
        // Registering with the back-key stack lets the back button close this window.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.RECOVER_AP_WND);

    }

    void GoBuyPointWnd(GameObject obj)
    {
        if (MainScreen.self.m_BuyPointWnd != null)
            return;
        if (MainScreen.self.m_NewHandWnd != null)
            return;

        if (MainScreen.self.m_RecoverApWnd != null)
        {
            // This uses the same -700 threshold as GoBuyAPWnd: only a visible recovery window is
            // backed out before the point window opens.
            if (MainScreen.self.m_RecoverApWnd.m_Tween.transform.position.x > -700.0f)
                BackKeys.self.PlayBack();
        }

        // Point purchase needs the server's POINT_BUY switch flag. Without it, only an alert with
        // string 1219 is shown.
        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.POINT_BUY) == true)
        {   
            MainScreen.self.CreateAndOpenBuyPointWnd();
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.BUY_POINT_WND);
        }
        else
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), _STRINGDATA_.GetString(1219), null);
    }

    void ShowMoneyMessage(GameObject obj)
    {
        if (MainScreen.self.m_NewHandWnd != null)
            return;

        C2M_GetGuildCommission pPacket = new C2M_GetGuildCommission();
        NetworkTask.PostPacket(pPacket);

    }

    void GetFriendPoint(GameObject obj)
    {
        if (MainScreen.self.m_NewHandWnd != null)
            return;

        // With zero link boxes, an alert is shown and no request is sent.
        if (GData.PlayerParams.m_SelfData.nLinkBox == 0)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), 
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(5248).pString, null);
            return;
        }

        // The count is inserted into string 5236 as "n/500", for example "37/500". Choosing the
        // first button runs GetLinkBox, and the dialog's labels come from strings 5237 and 5238.
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f),
            string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5236).pString, GData.PlayerParams.m_SelfData.nLinkBox + "/" + 500),
            GetLinkBox,
            null,
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(5237).pString,
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(5238).pString
            );
    }

    void GetLinkBox()
    {
        // This is posted without a callback, unlike the enter-guild request.
        C2M_GetLinkBox pPacket = new C2M_GetLinkBox();
        NetworkTask.PostPacket(pPacket);
    }

}
