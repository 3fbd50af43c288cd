/*
 * Menu button that can show extra state: a status badge (new or clear) with per-locale sprites, a
 * countdown to an end time in server ticks, and a counter badge whose number comes from player
 * data for a chosen category. OpenCounterObj(type) remembers the category, so the parameterless
 * overload can later refresh the same badge. Update keeps the timer labels current every frame.
 */
using UnityEngine;
using Oblefen.Tasks;
using Oblefen;
using TELRELIN.GameData;
using TELRELIN.GameLogic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;

public class MenuBtn01 : MonoBehaviour
{
    public enum StatusType : byte { NONE = 0, NEW = 1, CLEAR = 2 }
    /// <summary>
    /// Picks the sprite-name pair for Chinese, Japanese or other locales, then applies the one
    /// matching type from the ui05 atlas.
    /// </summary>
    public void OpenStatusObj(StatusType type)
    {
        string clear;
        string news;
        if (GData.GetCountry() == GameMainObject.Country.CH
                || GData.GetCountry() == GameMainObject.Country.CHT
                || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            clear = "MapClear_CN";
            news = "MapNew_CN";
        }
        else if (GData.GetCountry() == GameMainObject.Country.JP
                    || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            clear = "MapClear_JP";
            news = "MapNew_JP";
        }
        else
        {
            clear = "MapClear";
            news = "MapNew";
        }
        if (type == StatusType.NONE)
        {
            // NONE clears the atlas, but the status object is still activated below, so it is
            // shown with no image.
            m_StatusSprite.atlas = null;
        }
        else if (type == StatusType.NEW)
        {
            m_StatusSprite.LoadAndSetIconEx(news, "ui05", "ResDATA/ATLAS/", true, true);
        }
        else if (type == StatusType.CLEAR)
        {
            m_StatusSprite.LoadAndSetIconEx(clear, "ui05", "ResDATA/ATLAS/", true, true);
        }
        m_StatusObj.gameObject.SetActive(true);
    }
    public UIImageButton m_Btn;
    public UILabel m_Text;
    /// <summary>
    /// Value this button passes along when it is pressed.
    /// </summary>
    public uint m_ParaUInt;	// 按下去帶的參數 

    public UIDragPanelContents m_DragContent;

    // 狀態
    public GameObject m_StatusObj;
    public UISprite m_StatusSprite;

    public GameObject m_CounterObj;
    public UISprite m_CounterSprite;
    public UILabel m_CounterLabel;

    public UILabel m_ActiveInfo;
    public UILabel m_Timer;
    /// <summary>
    /// End time in ticks (100 ns units, as TimeSpan uses) compared with server time; zero turns the
    /// countdown off in Update.
    /// </summary>
    public long m_EDTime;

    public UISprite m_BackGround;

    public GameObject m_RecommendBtn;
    public UILabel m_RecommendText;

    void Update()
    {
        if (m_EDTime != 0)
        {
            if (m_EDTime > GData.PlayerParams.GetServerTimeTicks())
            {
                // Remaining time is the end time minus the current server ticks, used only while
                // it is positive.
                System.TimeSpan span = new System.TimeSpan(m_EDTime - GData.PlayerParams.GetServerTimeTicks());
                // Hours come from TotalHours so spans longer than a day keep counting: 26 h 5 min
                // 3 s shows as "26:05:03".
                m_Timer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
            }
            else
            {
                // After the end time both labels are cleared; m_EDTime is left as is, so this
                // repeats every frame.
                m_ActiveInfo.text = string.Empty;
                m_Timer.text = string.Empty;
            }            
        }
    }

    public void OpenCounterObj()
    {
        // Refreshes the badge for the category given last, or NONE if none was given yet.
        OpenCounterObj(m_CounterType);
    }

    /// <summary>
    /// Categories for the counter badge.
    /// </summary>
    public enum CounterType : byte
    {
        NONE = 0,
        QUEST_DAY_ACTIVITY = 1,
        QUEST_MAIN = 2,
        QUEST_SUB = 3,
        QUEST_ACHIEVEMENT = 4,
        QUEST_EVENTBOOK = 5,
        QUEST_BKEVENT = 6,
        QUEST_INVITE_REWARD = 7,
        FRIEND_APPLY = 8,
        GUILD_APPLY = 9,
        // 呼叫端的別名
        NONE_COUNTER = NONE,
        QUEST_COUNTER = QUEST_DAY_ACTIVITY,
        MAIN_QUEST_COUNTER = QUEST_MAIN,
        SUB_QUEST_COUNTER = QUEST_SUB,
        BKEVENT_COUNTER = QUEST_BKEVENT,
        FRIEND = FRIEND_APPLY,
        MYGUILD = GUILD_APPLY,
        GUILD_MEMBER = GUILD_APPLY,
    }

    public CounterType m_CounterType;

    public void OpenCounterObj(CounterType type)
    {
        // The badge starts shown but blank each time; each case below fills it, hides it or leaves
        // it blank.
        m_CounterObj.SetActive(true);
        m_CounterSprite.atlas = null;
        m_CounterLabel.text = string.Empty;        
        m_CounterType = type;
        switch (type)
        {
            // QUEST_ACHIEVEMENT and QUEST_EVENTBOOK have no case, so for them the badge stays
            // active with no icon and no text.
            case CounterType.NONE:
                m_CounterObj.SetActive(false);
                break;
            case CounterType.QUEST_DAY_ACTIVITY:
                // Counts quests in the doing step whose definition is of daily, seven or fever
                // type; quests missing from the quest table are not counted.
                int cCountA = GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r => 
                {
                    if (r.cStep == (byte)_QUEST_STEP_.QS_DOING)
                    {
                        _QUESTDATA_ q = _QUESTDATA_.GetData(r.uQuestID);
                        if (q != null)
                        {
                            if (q.cType == (byte)_QUEST_TYPE_.QT_DAILY
                                || q.cType == (byte)_QUEST_TYPE_.QT_SEVEN
                                || q.cType == (byte)_QUEST_TYPE_.QT_FEVER)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }).Count;

                // A zero count leaves the badge visible but empty, unlike the friend and guild
                // cases.
                if (cCountA > 0)
                {
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountA.ToString();

                    // 新手
                    if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40)
                    {
                        NewHandWnd.AddTouchBox(transform, new Vector3(-315f, 75f, -1f), new Vector3(630f, 140f, 1f));
                    }                    
                }
                break;
            case CounterType.QUEST_MAIN:
                // Same count as above, limited to main-type quests.
                int cCountM = GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r =>
                {
                    if (r.cStep == (byte)_QUEST_STEP_.QS_DOING)
                    {
                        _QUESTDATA_ q = _QUESTDATA_.GetData(r.uQuestID);
                        if (q != null && q.cType == (byte)_QUEST_TYPE_.QT_MAIN)
                        {                            
                            return true;
                        }
                    }

                    return false;
                }).Count;

                if (cCountM > 0)
                {
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountM.ToString();

                    // 新手
                    if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40)
                    {
                        NewHandWnd.AddTouchBox(transform, new Vector3(-315f, 75f, -1f), new Vector3(630f, 140f, 1f));
                    }
                }
                break;
            case CounterType.QUEST_SUB:
                // Same count again, limited to sub-type quests.
                int cCountS = GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r =>
                {
                    if (r.cStep == (byte)_QUEST_STEP_.QS_DOING)
                    {
                        _QUESTDATA_ q = _QUESTDATA_.GetData(r.uQuestID);
                        if (q != null && q.cType == (byte)_QUEST_TYPE_.QT_SUB)
                        {
                            return true;
                        }
                    }

                    return false;
                }).Count;
                if (cCountS > 0)
                {
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountS.ToString();

                    // 新手
                    if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40)
                    {
                        NewHandWnd.AddTouchBox(transform, new Vector3(-315f, 75f, -1f), new Vector3(630f, 140f, 1f));
                    }
                }
                break;
            case CounterType.QUEST_BKEVENT:
                // This count comes from player params rather than from scanning quest data here.
                int cCountB = GData.PlayerParams.GetCompleteBKEventCount();
                if (cCountB > 0)
                {
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountB.ToString();
                }
                break;
            case CounterType.QUEST_INVITE_REWARD:
                // Membership is checked against the invite-type id list instead of loading each
                // quest's definition.
                int cCountIR = GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r =>
                {
                    if (_QUESTDATA_.QuestTypeList[(byte)_QUEST_TYPE_.QT_INVITE].Contains(r.uQuestID) 
                        && r.cStep == (byte)_QUEST_STEP_.QS_DOING)
                    {
                        return true;                        
                    }

                    return false;

                }).Count;
                if (cCountIR > 0)
                {
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountIR.ToString();
                }
                break;
            case CounterType.FRIEND_APPLY:
                int cCountF = 0;
                // Counts friend entries still in the request status.
                foreach (CLIENT_FRIEND_DATA i in GData.PlayerParams.m_FriendDatas.Values)
                {
                    if (i.dbFriendData.uStatus == (byte)EM_FRIENDSTATUS.FS_FR_REQUEST)
                        cCountF++;
                }
                // When the count is zero the badge is hidden, unlike the quest cases above.
                if (cCountF > 0)
                {
                    m_CounterObj.SetActive(true);
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = cCountF.ToString();
                }
                else
                {
                    m_CounterObj.SetActive(false);
                }
                break;
            case CounterType.GUILD_APPLY:
                // The pending guild application count is read from the main screen instance, which
                // must exist when this runs.
                if (MainScreen.self.m_GuildApplyNum > 0)
                {
                    m_CounterObj.SetActive(true);
                    m_CounterSprite.LoadAndSetIconEx("btn_unread", "ui01", "ResDATA/ATLAS/", true, true);
                    m_CounterLabel.text = MainScreen.self.m_GuildApplyNum.ToString();
                }
                else
                {
                    m_CounterObj.SetActive(false);
                }
                break;            
        }

    }
}
