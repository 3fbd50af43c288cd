/*
 * Drives a single NGUI window that lists daily-activity, main and sub quests, achievements or
 * events in one shared grid, and shows a slide-in tip panel with rewards for the entry the player
 * taps. ObjShow opens the window: it runs Init once, then UpdateDate rebuilds the list that
 * matches m_WndType from the player's data and game tables, and snaps the tip closed. Tapping a
 * row calls ShowQuestTip, ShowAchievementTip or ShowBKEventTip, which store that row as the
 * current target. GetReward and FinishAllQuest post claim packets to the server for that target or
 * for every claimable row. The three object dictionaries hold the live row objects; ClearOtherList
 * destroys the ones that do not match the current type, so the grid only ever holds one kind of
 * row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;

/// <summary>
/// Init must run before any SetQuestTipPlay call, because it fetches the tween that SetQuestTipPlay
/// uses; ObjShow keeps this order by calling Init before UpdateDate.
/// </summary>
public class QuestWnd : MonoBehaviour
{
    /// <summary>
    /// Chooses which list the window builds and how the buttons behave; SetWndType stores it and
    /// ObjShow(true) rebuilds the list to match.
    /// </summary>
    public enum WndType
    {
        QUEST_DAY_ACTIVITY = 0,
        MAIN = 1, // 메인 퀘스트
        SUB = 2,  // 서브 퀘스트
        ACHIEVEMENT = 3,
        BK_EVENT = 4,
    }

    public bool bQuest = true;
    /// <summary>
    /// These three arrays are parallel, one slot per reward; the tip functions read indexes 0 to 2
    /// of each, so each array needs at least three elements.
    /// </summary>
    public GameObject[] m_QuestTipReward = new GameObject[3];
    public GameObject[] m_ShowItemTipBtn = new GameObject[3];
    public UISprite[] m_QuestTipRewardPic = new UISprite[3];

    public Color m_CanGetColor;
    public Color m_CanNotGetColor;
    public UIGrid m_Grid;
    /// <summary>
    /// Row objects keyed by quest id, achievement id and event uID. Rows are reused across
    /// refreshes and updated in place instead of being created again.
    /// </summary>
    public Dictionary<uint, QuestObj> m_QuestObjList = new Dictionary<uint, QuestObj>();
    public Dictionary<uint, AchievementObj> m_AchievementObjList = new Dictionary<uint, AchievementObj>();
    public Dictionary<uint, BKEventObj> m_BKEventObjList = new Dictionary<uint, BKEventObj>();
    public UILabel m_MyInviteID;
    public UILabel m_QuestTipTitle;
    public UILabel m_QuestTipComment;
    public UILabel m_GetRewardBtnLabel;
    public UILabel m_GetAllRewardBtnLabel;
    public UILabel m_QuestTipQuestName;
    public UILabel m_AchievementPoint;
    public UILabel m_NoQuestLabel;
    public UILabel m_AllGetBtnLabel;
    public GameObject m_QuestTip;
    public GameObject m_CloseQuestTipBtn;
    public GameObject m_MyInviteIDParent;
    public UIButton m_AllGetBtn;
    public UIButton m_GetRewardBtn;
    public UISprite m_GetRewardBtnPic;
    public UISprite m_AchievementPic;
    /// <summary>
    /// The row whose tip was opened last. GetReward checks quest, then achievement, then event, and
    /// claims for the first of these that is set.
    /// </summary>
    public QuestObj m_QuestTarget;
    public AchievementObj m_AchievementTarget;
    public BKEventObj m_BKEventTarget;
    public GameObject m_AchievementPointObj;

    /// <summary>
    /// Set once in Init from m_QuestTip; it stays null until the window has been shown once.
    /// </summary>
    private TweenPosition m_QuestTipTween;
    [HideInInspector]
    public GameObject m_InputWnd;
    public WndType m_WndType;
    /// <summary>
    /// Set after the one-time part of Init, so the tween lookup and invite-id text are done only
    /// once.
    /// </summary>
    private bool m_bInit;
    /// <summary>
    /// Remembers the last state passed to ObjShow(bool), so ObjShow() can flip it.
    /// </summary>
    private bool m_bShow;

    /// <summary>
    /// Wires the close button, the single and bulk claim buttons, and every reward slot button,
    /// which share ShowItemTip; that handler finds its slot by which GameObject sent the click.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_CloseQuestTipBtn).onClick = CloseQuestTip;
        UIEventListener.Get(m_GetRewardBtn.gameObject).onClick = GetReward;
        UIEventListener.Get(m_AllGetBtn.gameObject).onClick = FinishAllQuest;

        foreach (var obj in m_ShowItemTipBtn)
        {
            UIEventListener.Get(obj).onClick = ShowItemTip;
        }
    }

    /// <summary>
    /// Sends a claim packet for the current target only; it does not change the list itself.
    /// </summary>
    void GetReward(GameObject Obj)
    {
        // The quest target is checked first, so if an achievement or event target is also set,
        // only the quest is claimed.
        if (m_QuestTarget != null)
        {
            NetworkTask.PostPacket(new C2M_FinishQuest
            {
                uQuestIDs = new uint[] { m_QuestTarget.m_QuestDBData.uQuestID }
            });
        }
        else if (m_AchievementTarget != null)
        {
            NetworkTask.PostPacket(new C2M_FinishAchievement
            {
                XID = (uint)m_AchievementTarget.m_AchievementData.id,
            });
        }
        else if (m_BKEventTarget != null && m_BKEventTarget.m_BKEventData != null)
        {
            // The event claim sends the device's unique identifier together with the event id in a
            // one-element array; FinishAllQuest uses the same packet for several ids.
            NetworkTask.PostPacket(new C2M_GetEventVitem
            {
                uBKEventID = new uint[] { m_BKEventTarget.m_BKEventData.uID },
                uDeviceID = SystemInfo.deviceUniqueIdentifier,
            });
        }
    }

    /// <summary>
    /// The first call sets up the tween and the invite-id label; the country switch runs on every
    /// call and picks the achievement title art for the listed regions, leaving it unchanged for
    /// other countries.
    /// </summary>
    void Init()
    {
        if (!m_bInit)
        {
            m_QuestTipTween = m_QuestTip.GetComponent<TweenPosition>();
            m_QuestTipTween.eventReceiver = gameObject; // the prefab sent the tween's end (SetQuestTipFalse) to this window
            // The label is built from string 5232 followed by the invite id that SVR_DEFINE
            // derives from the player's login id.
            m_MyInviteID.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5232).pString + SVR_DEFINE.LoginID2InviteID(GData.PlayerParams.m_SelfData.login_id);
            m_bInit = true;
        }

        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_AchievementPic.SetIconEx("achievement_word", "ui05", "ResDATA/ATLAS/", true);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_AchievementPic.SetIconEx("achievement_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Toggle form: it uses the m_bShow value stored by the last ObjShow(bool) call, not whether
    /// the GameObject is active.
    /// </summary>
    public void ObjShow()
    {
		if (m_bShow)
			ObjShow(false);
		else
			ObjShow(true);
    }

    


    /// <summary>
    /// Showing activates the object if needed, may start a first-time tutorial, plays the BGM, runs
    /// Init and rebuilds the list. Hiding only deactivates the object.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            // Tutorial 21 starts when the achievement flag is unset. Tutorial 20 is for the other
            // list types except events, and it is skipped for the CH, CHT and CHL countries.
            if (m_WndType == WndType.ACHIEVEMENT)
            {
                if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.ACHIEVEMENTWND))
                    NewHandWnd.ShowNewHand(21, null);
            }
            else if (m_WndType != WndType.BK_EVENT
                && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.QUESTWND)
                && (GData.GetCountry() != GameMainObject.Country.CH && GData.GetCountry() != GameMainObject.Country.CHT && GData.GetCountry() != GameMainObject.Country.CHL))
                NewHandWnd.ShowNewHand(20, null);

            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");

            Init();
            UpdateDate();
        }
        else if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the list for the current type, refreshes the point label and closes the tip over
    /// 0.01 seconds, so any tip left open from before is gone.
    /// </summary>
    void UpdateDate()
    {
        if (m_WndType == WndType.ACHIEVEMENT)
            UpdateAchievementList();
        else if (m_WndType == WndType.BK_EVENT)
            UpdateBKEventList();
        else
            UpdateQuestList();

        SetAchievementPoint();
        SetQuestTipPlay(false, 0.01f);
    }

    /// <summary>
    /// Fills the shared tip panel from an event row and shows it. Events whose cState is 2 get no
    /// claim button.
    /// </summary>
    void ShowBKEventTip(BKEventObj obj)
    {
        if (obj.m_BKEventData.cState == 2)
            m_GetRewardBtn.gameObject.SetActive(false);
        else
            m_GetRewardBtn.gameObject.SetActive(true);

        m_BKEventTarget = obj;
        m_QuestTipTitle.text = _STRINGDATA_.GetString(5118);
        m_QuestTipQuestName.text = m_BKEventTarget.m_BKEventData.pName;

        // A reward slot in the tip is shown only when the same slot on the row is active; its
        // sprite and scale are copied from the row's icon.
        for (int i = 0; i < 3; ++i)
        {
            if (m_BKEventTarget.m_Base.m_RewardItems[i].activeInHierarchy == true)
            {
                m_QuestTipReward[i].SetActive(true);

                m_BKEventTarget.m_Base.m_RewardItemPics[i].CopySprite(m_QuestTipRewardPic[i]);
                m_QuestTipRewardPic[i].transform.localScale = m_BKEventTarget.m_Base.m_RewardItemPics[i].transform.localScale;
            }
            else
                m_QuestTipReward[i].SetActive(false);
        }

        // The text is the description, then string 5120, then one line for each non-zero amount;
        // amounts that are zero are left out.
        string result = m_BKEventTarget.m_BKEventData.pDescription;
        result += "\n\n";
        result += _STRINGDATA_.GetString(5120);

        if (m_BKEventTarget.m_BKEventData.nFreePoints != 0)
        {
            result += "\n" + m_BKEventTarget.m_BKEventData.nFreePoints + " " + _STRINGDATA_.GetString(136);
        }

        if (m_BKEventTarget.m_BKEventData.nMoney != 0)
        {
            result += "\n" + m_BKEventTarget.m_BKEventData.nMoney + " " + _STRINGDATA_.GetString(101);
        }

        if (m_BKEventTarget.m_BKEventData.nLink != 0)
        {
            result += "\n" + m_BKEventTarget.m_BKEventData.nLink + " " + _STRINGDATA_.GetString(103);
        }

        if (m_BKEventTarget.m_BKEventData.nAP != 0)
        {
            result += "\n" + m_BKEventTarget.m_BKEventData.nAP + " AP";
        }

        if (m_BKEventTarget.m_BKEventData.lExp != 0)
        {
            result += "\n" + m_BKEventTarget.m_BKEventData.lExp + " " + _STRINGDATA_.GetString(124);
        }

        // A missing hero or item id gives null here, and then that line is not added.
        var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_BKEventTarget.m_BKEventData.uHeroXID);
        if (heroData != null)
        {
            // The hero name is used as the format pattern, and string 5123 fills its placeholder;
            // the rank suffix is string 136 plus cRank, so rank 2 reads string 138.
            result += "\n" + string.Format(heroData.pName + "(" + _STRINGDATA_.GetString(136u + heroData.cRank) + ")", _STRINGDATA_.GetString(5123));
        }

        var itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_BKEventTarget.m_BKEventData.uVitemID);
        if (itemData != null)
        {
            result += "\n" + string.Format(itemData.pName, _STRINGDATA_.GetString(5124));
        }

        m_QuestTipComment.text = result;

        // Registers the tip with the back-key stack, so the back button and CloseQuestTip close
        // the tip before the window.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.QUEST_WND_QUEST_TIP);

        m_QuestTip.SetActive(true);
        SetQuestTipPlay(true);
        // Scrolls the comment's draggable panel back to the top, so a long text from an earlier
        // tip does not keep its old scroll offset.
        m_QuestTipComment.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        SetGetRewardBtn();
    }

    /// <summary>
    /// Fills the tip from an achievement row. The name line shows string 5116 followed by the point
    /// cost that SetGetRewardBtn compares with the player's points.
    /// </summary>
    void ShowAchievementTip(AchievementObj AchievementObj)
    {
        m_AchievementTarget = AchievementObj;
        m_QuestTipTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5108).pString;
        m_QuestTipQuestName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5116).pString + AchievementObj.m_AchievementData.uCost;

        for (int i = 0; i < 3; ++i)
        {
            if (AchievementObj.m_Base.m_RewardItems[i].activeInHierarchy == true)
            {
                m_QuestTipReward[i].SetActive(true);

                AchievementObj.m_Base.m_RewardItemPics[i].CopySprite(m_QuestTipRewardPic[i]);
                m_QuestTipRewardPic[i].transform.localScale = AchievementObj.m_Base.m_RewardItemPics[i].transform.localScale;
            }
            else
                m_QuestTipReward[i].SetActive(false);
        }

        string result = AchievementObj.m_AchievementData.pComment;
        // PlusTxt is a header line added only before the first reward line, then cleared. For
        // money 50 and one item, the text is comment, newline, header, newline, "50" plus string
        // 101, newline, item name. With no rewards, no header appears.
        string PlusTxt = "\n" + _GAMEDATA_<uint, _STRINGDATA_>.GetData(5109).pString;

        if (AchievementObj.m_AchievementData.nGetMoney != 0)
        {
            result += PlusTxt + "\n" + AchievementObj.m_AchievementData.nGetMoney
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(101).pString;
            PlusTxt = string.Empty;
        }

        // Empty item slots are null and are skipped, so only real items are listed.
        for (int i = 0; i < m_AchievementTarget.m_Items.Length; i++)
        {
            if (m_AchievementTarget.m_Items[i] != null)
            {
                result += PlusTxt + "\n" + m_AchievementTarget.m_Items[i].pName;
                PlusTxt = string.Empty;
            }
        }
        m_QuestTipComment.text = result;

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.QUEST_WND_QUEST_TIP);

        m_QuestTip.SetActive(true);
        SetQuestTipPlay(true);
        m_QuestTipComment.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        SetGetRewardBtn();
    }

    /// <summary>
    /// While a tutorial window exists, only quests at step 1 can open a tip, so taps on other rows
    /// do nothing during the tutorial.
    /// </summary>
    void ShowQuestTip(QuestObj QuestObj)
    {
        if (NewHandWnd.m_Self != null
            && QuestObj.m_QuestDBData.cStep != 1)
            return;

        m_QuestTarget = QuestObj;
        m_QuestTipTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5106).pString;
        m_QuestTipQuestName.text = QuestObj.m_QuestData.pName;

        for (int i = 0; i < 3; ++i)
        {
            if (QuestObj.m_Base.m_RewardItems[i].activeInHierarchy == true)
            {
                m_QuestTipReward[i].SetActive(true);

                QuestObj.m_Base.m_RewardItemPics[i].CopySprite(m_QuestTipRewardPic[i]);
                m_QuestTipRewardPic[i].transform.localScale = QuestObj.m_Base.m_RewardItemPics[i].transform.localScale;
            }
            else
                m_QuestTipReward[i].SetActive(false);
        }

        string result = QuestObj.m_QuestData.pComment;
        // Same header rule as for achievements. Experience, points, achievement points, money,
        // link and then items are added in that fixed order, each only if it is non-zero.
        string PlusTxt = "\n" + _GAMEDATA_<uint, _STRINGDATA_>.GetData(5109).pString;

        if (QuestObj.m_QuestData.uExp != 0)
        {
            result += PlusTxt + "\n" + QuestObj.m_QuestData.uExp
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(124).pString;
            PlusTxt = string.Empty;
        }
        if (QuestObj.m_QuestData.uPoint != 0)
        {
            result += PlusTxt + "\n" + QuestObj.m_QuestData.uPoint
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString;
            PlusTxt = string.Empty;
        }
        if (QuestObj.m_QuestData.uAchievement != 0)
        {
            result += PlusTxt + "\n" + QuestObj.m_QuestData.uAchievement
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(104).pString;
            PlusTxt = string.Empty;
        }
        if (QuestObj.m_QuestData.uMoney != 0)
        {
            result += PlusTxt + "\n" + QuestObj.m_QuestData.uMoney
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(101).pString;
            PlusTxt = string.Empty;
        }
        if (QuestObj.m_QuestData.uLink != 0)
        {
            result += PlusTxt + "\n" + QuestObj.m_QuestData.uLink
                + _GAMEDATA_<uint, _STRINGDATA_>.GetData(103).pString;
            PlusTxt = string.Empty;
        }

        for (int i = 0; i < m_QuestTarget.m_Items.Length; i++)
        {
            if (m_QuestTarget.m_Items[i] != null)
            {
                result += PlusTxt + "\n" + m_QuestTarget.m_Items[i].pName;
                PlusTxt = string.Empty;
            }
        }

        m_QuestTipComment.text = result;

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.QUEST_WND_QUEST_TIP);

        m_QuestTip.SetActive(true);
        SetQuestTipPlay(true);
        m_QuestTipComment.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        SetGetRewardBtn();
    }

    /// <summary>
    /// Enables the single claim button and colours its label. Achievements need enough points to
    /// cover uCost, events are always claimable, and quests need the current target to be at step
    /// 1.
    /// </summary>
    void SetGetRewardBtn()
    {
        if (m_WndType == WndType.ACHIEVEMENT)
        {
            if (m_AchievementTarget != null
                    && GData.PlayerParams.m_SelfData.nAchievement >= m_AchievementTarget.m_AchievementData.uCost)
            {
                m_GetRewardBtn.isEnabled = true;
                m_GetRewardBtnLabel.color = m_CanGetColor;
            }
            else
            {
                m_GetRewardBtn.isEnabled = false;
                m_GetRewardBtnLabel.color = m_CanNotGetColor;
            }
        }
        else if (m_WndType == WndType.BK_EVENT)
        {
            m_GetRewardBtn.isEnabled = true;
            m_GetRewardBtnLabel.color = m_CanGetColor;
        }
        else if (m_QuestTarget != null && m_QuestTarget.m_QuestDBData.cStep == 1)
        {
            m_GetRewardBtn.isEnabled = true;
            m_GetRewardBtnLabel.color = m_CanGetColor;
        }
        else
        {
            m_GetRewardBtn.isEnabled = false;
            m_GetRewardBtnLabel.color = m_CanNotGetColor;
        }
    }

    /// <summary>
    /// Achievement lists hide the bulk button. Events enable it when any player event has cState 1.
    /// Quest lists enable it when a visible quest of this tab is at step 1.
    /// </summary>
    void SetGetAllRewardBtn()
    {
        if (m_WndType == WndType.ACHIEVEMENT)
        {
            m_AllGetBtn.gameObject.SetActive(false);
        }
        else if (m_WndType == WndType.BK_EVENT)
        {
            m_AllGetBtn.gameObject.SetActive(true);
            if (GData.PlayerParams.m_BKEvents.Values.ToList().Find(r=>r.cState==1) != null)
            {
                m_AllGetBtn.isEnabled = true;
                m_GetAllRewardBtnLabel.color = m_CanGetColor;
            }
            else
            {
                m_AllGetBtn.isEnabled = false;
                m_GetAllRewardBtnLabel.color = m_CanNotGetColor;
            }
        }
        else
        {
            m_AllGetBtn.gameObject.SetActive(true);
            // bShowQuestObj also sets the bulk button's active state for the tab each time it is
            // called here, in addition to the SetActive above.
            if (m_QuestObjList.Values.ToList().Count(r => r.m_QuestDBData.cStep == 1 && bShowQuestObj(r.m_QuestData)) > 0)
            {
                m_AllGetBtn.isEnabled = true;
                m_GetAllRewardBtnLabel.color = m_CanGetColor;
            }
            else
            {
                m_AllGetBtn.isEnabled = false;
                m_GetAllRewardBtnLabel.color = m_CanNotGetColor;
            }
        }

        // Every type ends here by setting the bulk label and hiding the invite-id group.
        m_AllGetBtnLabel.text = _STRINGDATA_.GetString(4324);
        m_MyInviteIDParent.SetActive(false);
    }

    /// <summary>
    /// Closes by playing the back-key stack, so the tip entry added when the tip was shown is what
    /// gets closed. Nothing happens if the tip is not active.
    /// </summary>
    public void CloseQuestTip(GameObject Obj)
    {
        if (m_QuestTip.gameObject.activeInHierarchy)
        {
            BackKeys.self.PlayBack(null);
        }
    }

    /// <summary>
    /// Works out which reward slot was clicked and opens an item tip for that slot's item on the
    /// current quest or achievement target.
    /// </summary>
    void ShowItemTip(GameObject Obj)
    {
        // num ends at the index of the matching button. It stays -1 only when m_ShowItemTipBtn is
        // empty.
        int num = -1;
        foreach (var item in m_ShowItemTipBtn)
        {
            ++num;
            if (item == Obj)
                break;
        }
        if (num == -1)
            return;

        _ITEMDATA_ itemData = null;
        QuestObjBase itemBase = null;
        if(m_WndType == WndType.QUEST_DAY_ACTIVITY || m_WndType == WndType.SUB || m_WndType == WndType.MAIN)
        {
            if (m_QuestTarget != null)
            {
                itemData = m_QuestTarget.m_Items[num];
                itemBase = m_QuestTarget.m_Base;
            }
        }
        else if (m_WndType == WndType.ACHIEVEMENT)
        {
            if (m_AchievementTarget != null)
            {
                itemData = m_AchievementTarget.m_Items[num];
                itemBase = m_AchievementTarget.m_Base;
            }
        }

        // Event tips and empty slots have no item data, so the click plays the cancel sound and
        // pops the back stack instead.
        if (itemData == null)
        {
            BackKeys.self.PlayBack(null);

            GData.soundManager.PlaySound("click_cancel", "ResDATA/SOUND");
            return;
        }

        GData.soundManager.PlaySound("click_normal", "ResDATA/SOUND");

        if (ItemDataWnd.m_Self == null)
        {
            ItemTipWnd.Create(transform, new Vector3(0, 0, -100));
            // Items with cType 2 are shown through the equipment view; all other types use the
            // plain item view.
            if (itemData.cType != 2)
            {
                ItemTipWnd.m_Self.SetItemData(itemData);
            }
            else
            {
                ItemTipWnd.m_Self.SetEquipData(itemData);
            }
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }

    /// <summary>
    /// Slides the tip in or out over fTime seconds. When sliding out, the tween calls
    /// SetQuestTipFalse when it finishes, so the panel is deactivated only after the animation
    /// ends.
    /// </summary>
    public void SetQuestTipPlay(bool bIn, float fTime = 0.25f)
    {
        m_QuestTipTween.callWhenFinished = bIn ? string.Empty : "SetQuestTipFalse";
        m_QuestTipTween.duration = fTime;
        m_QuestTipTween.Play(bIn);
    }

    /// <summary>
    /// Target of the tween's finish message named in SetQuestTipPlay; renaming it breaks that
    /// string link.
    /// </summary>
    void SetQuestTipFalse()
    {
        m_QuestTip.SetActive(false);
    }

    /// <summary>
    /// DestroyImmediate removes the row at once, so the Reposition and the child count that follow
    /// no longer see it.
    /// </summary>
    public void RemoveAchievementObj(uint uID)
    {
        if (m_AchievementObjList.ContainsKey(uID))
            DestroyImmediate(m_AchievementObjList[uID].gameObject);

        m_AchievementObjList.Remove(uID);

        m_Grid.Reposition();

        // Counts only active children, because quest tabs keep hidden rows in the grid. With zero
        // active rows, string 5117 is shown.
        int num = 0;
        for (int i = 0; i < m_Grid.transform.childCount; ++i)
        {
            if (m_Grid.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                num++;
            }
        }

        if (num > 0)
            m_NoQuestLabel.text = string.Empty;
        else
            m_NoQuestLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5117).pString;
    }

    /// <summary>
    /// Existing event rows are updated in place and new events get a new row. The empty-list text
    /// is string 5121, based on the raw child count.
    /// </summary>
    public void UpdateBKEventList()
    {
        ClearOtherList();

        foreach (var client in GData.PlayerParams.m_BKEvents.Values)
        {
            if (m_BKEventObjList.ContainsKey(client.uID))
            {
                m_BKEventObjList[client.uID].UpdateData(client);
            }
            else
                m_BKEventObjList.Add(client.uID, BKEventObj.Create(m_Grid.transform, new Vector3(0, 0, -5), client, ShowBKEventTip));
        }

        SetGetAllRewardBtn();

        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        if (m_Grid.transform.childCount > 0)
            m_NoQuestLabel.text = string.Empty;
        else
            m_NoQuestLabel.text = _STRINGDATA_.GetString(5121);
    }

    /// <summary>
    /// Achievements present in the player's achievement data lose their rows. Rows are created only
    /// for table entries not in that data and not already shown, so the list holds the achievements
    /// the player has not yet recorded.
    /// </summary>
    public void UpdateAchievementList()
    {
        ClearOtherList();
        foreach (var Data in GData.PlayerParams.m_AchievementData.Keys)
        {
            if (m_AchievementObjList.ContainsKey(Data))
            {
                DestroyImmediate(m_AchievementObjList[Data].gameObject);
                m_AchievementObjList.Remove(Data);
            }
        }

        foreach (var Data in _GAMEDATA_<uint, _ACHIEVEMENT_>.GetDataList())
        {
            if (GData.PlayerParams.m_AchievementData.ContainsKey(Data.id))
                continue;

            if (m_AchievementObjList.ContainsKey(Data.id))
                continue;

            m_AchievementObjList.Add(Data.id, AchievementObj.Create(m_Grid.transform, new Vector3(0, 0, -5), Data, ShowAchievementTip));
        }

        SetGetAllRewardBtn();

        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        int num = 0;
        for (int i = 0; i < m_Grid.transform.childCount; ++i)
        {
            if (m_Grid.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                num++;
            }
        }

        if (num > 0)
            m_NoQuestLabel.text = string.Empty;
        else
            m_NoQuestLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5117).pString;
    }

    /// <summary>
    /// Quest tabs share m_QuestObjList. ClearOtherList keeps quest rows when moving between the
    /// three quest types, and each row is instead shown or hidden through bShowQuestObj.
    /// </summary>
    public void UpdateQuestList()
    {
        ClearOtherList();

        {
            // Step-2 quests have their rows destroyed. The loop works over a copied list, so the
            // player's data is not enumerated while rows are removed.
            foreach (var Data in GData.PlayerParams.m_QuestData.Values.ToList().
                FindAll(r => r.cStep == 2))
            {
                if (!m_QuestObjList.ContainsKey(Data.uQuestID))
                    continue;

                DestroyImmediate(m_QuestObjList[Data.uQuestID].gameObject);
                m_QuestObjList.Remove(Data.uQuestID);
            }
        }

        foreach (var Data in GData.PlayerParams.m_QuestData.Values)
        {
            if (Data.cStep == 2)
                continue;

            var questData = _GAMEDATA_<uint, _QUESTDATA_>.GetData(Data.uQuestID);

            // Quests missing from the table are skipped. Quests whose cOpen is 0 are listed only
            // once they reach step 1.
            if (questData == null || (questData.cOpen == 0 && Data.cStep != 1))
                continue;

            if (m_QuestObjList.ContainsKey(Data.uQuestID))
            {
                m_QuestObjList[Data.uQuestID].m_QuestDBData = Data;
                m_QuestObjList[Data.uQuestID].ChangeName();

                // For an existing row, a tutorial touch box is added for any step-1 quest while a
                // tutorial is active. A new row gets one only while the active tutorial group is
                // 40.
                if (NewHandWnd.m_Self != null
                    && Data.cStep == 1)
                {


                    NewHandWnd.AddTouchBox(m_QuestObjList[Data.uQuestID].m_Base.transform, new Vector3(-160, 95, -16), new Vector3(320, 187, 1));
                }
            }
            else
            {
                m_QuestObjList.Add(Data.uQuestID, QuestObj.Create(m_Grid.transform,
                    new Vector3(0, 0, -5), Data, ShowQuestTip));

                if (NewHandWnd.m_Self != null
                    && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40
                    && Data.cStep == 1)
                {


                    NewHandWnd.AddTouchBox(m_QuestObjList[Data.uQuestID].m_Base.transform, new Vector3(-160, 95, -16), new Vector3(320, 187, 1));
                }
            }
            // The row stays in the dictionary but is hidden when its quest type does not belong to
            // this tab.
            m_QuestObjList[Data.uQuestID].gameObject.SetActive(bShowQuestObj(m_QuestObjList[Data.uQuestID].m_QuestData));
        }

        SetGetRewardBtn();
        SetGetAllRewardBtn();

        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

        int num = 0;
        for (int i = 0; i < m_Grid.transform.childCount; ++i)
        {
            if (m_Grid.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                num++;
            }
        }

        if (num > 0)
            m_NoQuestLabel.text = string.Empty;
        else
            m_NoQuestLabel.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5117).pString;
    }

    /// <summary>
    /// Maps tab to quest cType: daily activity shows types 4, 5 and 6, main shows 1, sub shows 2,
    /// and any other tab shows none. As a side effect it shows or hides the bulk button for the
    /// tab.
    /// </summary>
    public bool bShowQuestObj(_QUESTDATA_ QuestData)
    {
        switch (m_WndType)
        {
            case WndType.QUEST_DAY_ACTIVITY:
            {
                m_AllGetBtn.gameObject.SetActive(true);
                return (QuestData.cType == 6
                    || QuestData.cType == 5
                    || QuestData.cType == 4);
            }
            case WndType.MAIN:
            {
                m_AllGetBtn.gameObject.SetActive(false);
                return QuestData.cType == 1;
            }
            case WndType.SUB:
            {
                m_AllGetBtn.gameObject.SetActive(true);
                return QuestData.cType == 2;
            }
            default: 
            {
                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Claims every claimable row at once: active event rows with cState 1, or quests at step 1
    /// that belong to this tab and have uEDTalk equal to 0.
    /// </summary>
    void FinishAllQuest(GameObject Obj)
    {
        if(m_WndType == WndType.BK_EVENT)
        {
            List<uint> uBKEventID = new List<uint>();
            // Works over a copied array, so the dictionary is not enumerated directly while the
            // packet is built.
            foreach (var item in m_BKEventObjList.Values.ToArray())
            {
                if (item != null && item.gameObject.activeInHierarchy)
                {
                    if (item.m_BKEventData.cState == 1)
                        uBKEventID.Add(item.m_BKEventData.uID);
                }
            }

            NetworkTask.PostPacket(new C2M_GetEventVitem { uBKEventID = uBKEventID.ToArray(), uDeviceID = SystemInfo.deviceUniqueIdentifier });
        }
        else
        {
            List<uint> uQuestIDs = new List<uint>();
            foreach (var item in GData.PlayerParams.m_QuestData.Values)
            {
                var questdata = _GAMEDATA_<uint, _QUESTDATA_>.GetData(item.uQuestID);

                if (item.cStep == 1 && bShowQuestObj(questdata) && questdata.uEDTalk == 0)
                    uQuestIDs.Add(questdata.id);
            }

            // No quest packet is sent when nothing qualifies.
            if (uQuestIDs.Count == 0)
                return;

            NetworkTask.PostPacket(new C2M_FinishQuest { uQuestIDs = uQuestIDs.ToArray() });
        }
    }

    /// <summary>
    /// Input that does not parse as a long is ignored without any message; otherwise the number is
    /// sent as the invite code.
    /// </summary>
    void AfterEnterInviteCode(string pStr)
    {
        long code;
        if (!long.TryParse(pStr, out code))
            return;

        NetworkTask.PostPacket(new C2M_EnterInviteRewardCode { lCode = code });
    }

    /// <summary>
    /// Destroys the rows of every list that does not match the current type and empties those
    /// dictionaries, so switching types does not leave old rows in the shared grid.
    /// </summary>
    void ClearOtherList()
    {
        if (m_WndType != WndType.QUEST_DAY_ACTIVITY && m_WndType != WndType.MAIN && m_WndType != WndType.SUB)
        {
            foreach (var item in m_QuestObjList.Values)
            {
                DestroyImmediate(item.gameObject);
            }
            m_QuestObjList.Clear();
        }
        if (m_WndType != WndType.ACHIEVEMENT)
        {
            foreach (var item in m_AchievementObjList.Values)
            {
                DestroyImmediate(item.gameObject);
            }
            m_AchievementObjList.Clear();
        }
        if (m_WndType != WndType.BK_EVENT)
        {
            foreach (var item in m_BKEventObjList.Values)
            {
                DestroyImmediate(item.gameObject);
            }
            m_BKEventObjList.Clear();
        }
    }

    /// <summary>
    /// Only stores the type. The list and buttons change on the next ObjShow(true) or list update.
    /// </summary>
    public void SetWndType(WndType WndType)
    {
        m_WndType = WndType;
    }

    /// <summary>
    /// Shows the player's current achievement points; SetGetRewardBtn compares the same value with
    /// an achievement's cost.
    /// </summary>
    public void SetAchievementPoint()
    {
        m_AchievementPoint.text = GData.PlayerParams.m_SelfData.nAchievement.ToString();
    }
}
