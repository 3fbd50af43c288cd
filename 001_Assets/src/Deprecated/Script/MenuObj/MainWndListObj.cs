/*
 * Drives one entry of the main window's menu list. Init stores the entry type and sets its icon
 * and title from that type. For QUEST it also sends a C2M_UpdateQuest request, and the reply
 * handler UpdateCounter shows the quest and activity completion counts. A click forwards the type
 * to MainWnd.OnPressBtn.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MainWndListObj : MonoBehaviour {
    /// <summary>
    /// NEWS is 0 and the rest follow in declaration order, so inserting a member renumbers all the
    /// ones after it.
    /// </summary>
    public enum TYPE : int
    {
        NEWS = 0,
        EVENT,
        QUEST,
        DAILY_GIFT,
        MAINHERO,
        ITEM,
        WORKSHOP,
        ADVENTURE,
        SETTING,
        ANNOUNCE,
        VIENTIANEBOOK,
    }

    public UILabel m_Title;
    public UISprite m_Icon;
    public MainWnd m_MainWnd;
    /// <summary>
    /// Set by Init and read by OnClick and UpdateCounter, so Init must run before either of them.
    /// </summary>
    public TYPE m_Type;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// Reply handler for the QUEST request: a false bState is ignored, and only QUEST entries push
    /// both counts.
    /// </summary>
    void UpdateCounter(bool bState, object param)
    {
        if (bState)
        {
            switch (m_Type)
            {
                case TYPE.QUEST:
                    CountObj.ShowCountObj(CountObj.CountType.MAINWND_QUEST, GData.PlayerParams.GetQuestCompleteCount());
                    CountObj.ShowCountObj(CountObj.CountType.MAINWND_ACTIVITY, GData.PlayerParams.GetActivityQuestCompleteCount());
                    break;
                default:
                    break;
            }

        }
    }

    /// <summary>
    /// Each type maps to a fixed string-table ID; a type with no case leaves the previous title in
    /// place.
    /// </summary>
    void UpdateTitle()
    {
        switch (m_Type)
        {
            case TYPE.NEWS:
                m_Title.text = _STRINGDATA_.GetString(1001);
                break;
            case TYPE.EVENT:
                m_Title.text = _STRINGDATA_.GetString(1002);
                break;
            case TYPE.QUEST:
                m_Title.text = _STRINGDATA_.GetString(1003);
                break;
            case TYPE.DAILY_GIFT:
                m_Title.text = _STRINGDATA_.GetString(1004);
                break;
            case TYPE.MAINHERO:
                m_Title.text = _STRINGDATA_.GetString(4203);
                break;
            case TYPE.ITEM:
                m_Title.text = _STRINGDATA_.GetString(4903);
                break;
            case TYPE.WORKSHOP:
                m_Title.text = _STRINGDATA_.GetString(1104);
                break;
            case TYPE.ADVENTURE:
                m_Title.text = _STRINGDATA_.GetString(4201);
                break;
            case TYPE.SETTING:
                m_Title.text = _STRINGDATA_.GetString(4202);
                break;
            case TYPE.ANNOUNCE:
                m_Title.text = _STRINGDATA_.GetString(5520);
                break;
            case TYPE.VIENTIANEBOOK:
                m_Title.text = _STRINGDATA_.GetString(1012);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ANNOUNCE reuses the NEWS icon, and every icon here comes from the ui_btnmenu atlas.
    /// </summary>
    void UpdateIcon()
    {    
        switch (m_Type)
        {
            case TYPE.NEWS:
                m_Icon.SetIconEx("icon_news", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.EVENT:
                m_Icon.SetIconEx("icon_event", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.QUEST:
                m_Icon.SetIconEx("icon_quest", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.DAILY_GIFT:
                m_Icon.SetIconEx("icon_attendancebook", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.MAINHERO:
                m_Icon.SetIconEx("change_main_hero", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.ITEM:
                m_Icon.SetIconEx("itemmenu", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.WORKSHOP:
                m_Icon.SetIconEx("workshop", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.ADVENTURE:
                m_Icon.SetIconEx("advanture", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.SETTING:
                m_Icon.SetIconEx("system_setting", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.ANNOUNCE:
                m_Icon.SetIconEx("icon_news", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            case TYPE.VIENTIANEBOOK:
                m_Icon.SetIconEx("eventbook", "ui_btnmenu", "ResDATA/ATLAS/");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Receives NGUI's click message and needs m_MainWnd to be assigned.
    /// </summary>
    void OnClick()
    {
        m_MainWnd.OnPressBtn(m_Type);
    }

    /// <summary>
    /// Icon and title are set before any network request, so they show even if the request never
    /// gets a reply.
    /// </summary>
    public void Init(TYPE type)
    {
        m_Type = type;
        UpdateIcon();
        UpdateTitle();

        switch (m_Type)
        {
            case TYPE.QUEST:
                {
                    // update_type 5 and the trailing 1 are passed as given; UpdateCounter runs
                    // with the reply state.
                    NetworkTask.PostPacket(
                        new C2M_UpdateQuest() { update_type = 5 }, UpdateCounter, 1);
                }
                break;
            default:
                break;
        }
    }
}
