/*
 * Builds one entry for the VientianeBookWnd list and decides what clicking it does. Create loads
 * the prefab, places it, fills its fields, wires the tip button to HeroStoryTalk and ends with
 * SetData, which reads m_PicId and m_Type and so must run after they are set. On click, m_Type
 * picks the action: 0 plays a talk, 1, 2 and 4 ask yes/no and then open the quest list, a map or
 * an activity map, and 3 only shows m_PreConditionString. Any other type ignores the click.
 */
using System.Text;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using UnityEngine;
using _QuestData_ = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._QUESTDATA_>;
using _MapData_ = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MAPDATA_>;
using _STRINGDATA_ = TELRELIN.GameData._STRINGDATA_;
using _SKILLDATA_ = TELRELIN.GameData._SKILLDATA_;
using _EQUIPDATA_ = TELRELIN.GameData._EQUIPDATA_;
using _ITEMDATA_ = TELRELIN.GameData._ITEMDATA_;

/// <summary>
/// 小标题物体
/// </summary>
public class LittleTitleObj : MonoBehaviour
{
    public UILabel m_Title;
    public UISprite m_TitleBg;
    public UISprite m_HeroFace;
    public GameObject m_ShowTipBtn;
    public uint m_TalkId;
    public uint m_PicId;
    /// <summary>
    /// Holds either a map id passed to Create or, when Create gets bType true, the quest's
    /// uFinTar1.
    /// </summary>
    public uint m_MapId;
    public uint m_Type;
    /// <summary>
    /// Shown as-is for type 3, built in Create from a string template and a quest or map name.
    /// </summary>
    public string m_PreConditionString;
    /// <summary>
    /// Replaced by each yes/no prompt a click creates.
    /// </summary>
    private AlertYesNo m_AlertYesNoWnd;

    public static LittleTitleObj Create(
        Transform parent,
        Vector3 pos,
        uint talkId,
        uint picid,
        uint mapid,
        uint type,
        string title,
        bool bType = false)
    {
        LittleTitleObj ltt = GData.dataLoadManager.LoadObject("LittleTitleObj", "ResGUI/VientianeBookWnd/")
            .GetComponent<LittleTitleObj>();
        ltt.transform.parent = parent;
        ltt.transform.localPosition = pos;
        // The name is the numeric sum, not a concatenation: mapid 1002 with type 2 gives "1004",
        // so different pairs can share a name.
        ltt.gameObject.name = (mapid + type).ToString();
        ltt.m_TalkId = talkId;
        ltt.m_PicId = picid;
        // With bType true, mapid is read as a quest id whose target and name are used; otherwise
        // it is a map id kept unchanged.
        if (bType)
        {
            ltt.m_MapId = _QuestData_.GetData(mapid).uFinTar1;
            ltt.m_PreConditionString = string.Format(_STRINGDATA_.GetString(5816), _QuestData_.GetData(mapid).pName);
        }
        else
        {
            ltt.m_MapId = mapid;
            ltt.m_PreConditionString = string.Format(_STRINGDATA_.GetString(5821), _MapData_.GetData(mapid).pName);
        }
        ltt.m_Type = type;

        ltt.m_Title.text = title;
        // Assigning onClick replaces any earlier handler on the button.
        UIEventListener.Get(ltt.m_ShowTipBtn).onClick = ltt.HeroStoryTalk;
        // Lets dragging this entry scroll the panel that holds it.
        ltt.gameObject.AddComponent<UIDragPanelContents>();
        NGUITools.SetActive(ltt.gameObject, true);
        ltt.SetData();
        return ltt;
    }

    public void HeroStoryTalk(GameObject obj)
    {
        if (m_Type == 0)
        {
            // The talk window is created once and cached on MainScreen, so later clicks reuse it.
            if (MainScreen.self.m_TalkWnd == null)
            {
                MainScreen.self.m_TalkWnd = GData.dataLoadManager.LoadObject("TalkWnd", "ResGUI/TalkWnd/").GetComponent<TalkWnd>();
                MainScreen.self.m_TalkWnd.transform.parent = MainScreen.self.transform;
                MainScreen.self.m_TalkWnd.transform.localPosition = MainScreen.self.m_TalkWndLocPos;
                NGUITools.SetActive(MainScreen.self.m_TalkWnd.gameObject, true);
            }

            MainScreen.self.m_TalkWnd.ObjShow(true);
            MainScreen.self.m_TalkWnd.MainTalkPlay(m_TalkId, true);
        }
        else if (m_Type == 1)
        {
            // Confirming runs GoQuestWnd; the cancel handler is null.
            m_AlertYesNoWnd = AlertYesNo.Create(
                            GeneralWnd<VientianeBookWnd>.m_Self.transform,
                            new Vector3(0.0f, 0.0f, -1200.0f),
                            _STRINGDATA_.GetString(5814),
                            GoQuestWnd,
                            null,
                            "",
                            "",
                            false,
                            false,
                            false);
        }
        else if (m_Type == 2)
        {
            m_AlertYesNoWnd = AlertYesNo.Create(
                            GeneralWnd<VientianeBookWnd>.m_Self.transform,
                            new Vector3(0.0f, 0.0f, -1200.0f),
                            _STRINGDATA_.GetString(5815),
                            GoMapWnd,
                            null,
                            "",
                            "",
                            false,
                            false,
                            false);

        }
        else if (m_Type == 3)
        {
            // Type 3 only informs and offers no navigation.
            AlertWnd.Create(
                            GeneralWnd<VientianeBookWnd>.m_Self.transform,
                            new Vector3(0.0f, 0.0f, -1200.0f),
                            m_PreConditionString,
                            null,
                            false);
        }
        else if (m_Type == 4)
        {
            m_AlertYesNoWnd = AlertYesNo.Create(
                            GeneralWnd<VientianeBookWnd>.m_Self.transform,
                            new Vector3(0.0f, 0.0f, -1200.0f),
                            _STRINGDATA_.GetString(5815),
                            GoActivityMapWnd,
                            null,
                            "",
                            "",
                            false,
                            false,
                            false);
        }
        else
        {
            return;
        }
    }

    public void SetData()
    {
        m_HeroFace.SetIconEx(m_PicId.ToString(), "ball_1", "ResDATA/MERC_BALL/", false);

        // Only type 0 keeps the original colors; every other type is tinted gray, and nothing here
        // sets them back.
        if (m_Type != 0)
        {
            m_HeroFace.color = Color.gray;
            m_TitleBg.color = Color.gray;
        }
    }

    void GoQuestWnd()
    {
        MainScreen.self.OpenQuestListWnd();
        // Registered after opening so the back key returns from the quest list to the main window.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.QUEST_LIST_WND);
        MainScreen.self.m_QuestWndList.OpenMainQuestList(m_ShowTipBtn);
    }

    void GoMapWnd()
    {
        MainScreen.self.OpenMapWnd_ShortCut(m_MapId);
    }

    void GoActivityMapWnd()
    {
        // When CanClickBtn(1) is false the confirm does nothing; otherwise the area load request
        // is posted before the book window is told which map id to activate.
        if (GData.PlayerParams.CanClickBtn(1))
        {
            C2M_LoadSPArea packet = new C2M_LoadSPArea();
            NetworkTask.PostPacket(packet);
            GeneralWnd<VientianeBookWnd>.m_Self.SetActiveMapID(m_MapId);
        }
    }

}
