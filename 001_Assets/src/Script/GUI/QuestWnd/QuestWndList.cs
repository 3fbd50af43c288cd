/*
 * Builds and drives a scrolling menu of quest-category buttons, and opens the matching quest or
 * event-book window when one is clicked. ObjShow activates the object, sets the title and music,
 * then calls Init, which creates the buttons once and on later calls only refreshes their
 * counters. Init creates five buttons for JP/JPT and six elsewhere. A click handler checks a
 * NewHandWnd gate and calls OpenCWnd, which sets the title and back-key entry and passes
 * MainScreen.ShowMenu the chosen subset packed in an object array, with OpenWndCallBack as the
 * callback. The callback hides the other child window and creates or reuses QuestWnd or
 * EventBookWnd, each loaded once and kept for reuse.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;

public class QuestWndList : MonoBehaviour
{
    /// <summary>
    /// Values travel through the ShowMenu callback as the object array's first element;
    /// OpenWndCallBack maps them onto QuestWnd.WndType or the event book.
    /// </summary>
    public enum SubsetType : byte
    {
        QUEST_DAY_AND_ACTIVITY = 0,
        QUEST_MAIN             = 1,
        QUEST_SUB              = 2,
        ACHIEVEMENT            = 3,
        EVENTBOOK              = 4,
        BKEVENT                = 5,
    }

    public QuestWnd m_QuestWnd;
    public EventBookWnd m_EventBookWnd;
    public UIGrid m_DragPanelGrid;
    public UIDraggablePanel m_DragPanel;
    public GameObject m_ArrowObj;

    private bool m_bInit    = false;
    private bool m_bShow    = false;

    /// <summary>
    /// Label string IDs, one per button in creation order. For JP/JPT, Init replaces this with a
    /// five-entry array without 5115, so the IDs and the delegate list keep the same length and
    /// stay index-aligned.
    /// </summary>
    private uint[] nStringIDs = { 5111, 5112, 5113, 5114, 5115, 5118 };

    /// <summary>
    /// Buttons in on-screen order. The click handlers index into this list, so its order has to
    /// match nStringIDs.
    /// </summary>
    public List<MenuBtn01> m_DragMenuBtns = new List<MenuBtn01>();

    /// <summary>
    /// On the first call, loads one MenuBtn01 prefab per string ID under the grid and wires its
    /// click handler. Later calls skip creation and call OpenCounterObj() on each button that still
    /// exists.
    /// </summary>
    private void Init()
    {
        if (!m_bInit)
        {
            UIEventListener.VoidDelegate[] aDelegateList;
            if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                nStringIDs   = new uint[] { 5111, 5112, 5113, 5114, 5118 };
                aDelegateList = new UIEventListener.VoidDelegate[] {OpenDailyQuestAndActivityList, OpenMainQuestList, OpenSubQuestList, OpenAchievementWnd, OpenBackEventList};
            }
            else
            {
                aDelegateList = new UIEventListener.VoidDelegate[] { OpenDailyQuestAndActivityList, OpenMainQuestList, OpenSubQuestList, OpenAchievementWnd, OpenEventBookWnd, OpenBackEventList };
            }

            for (int i = 0; i < nStringIDs.Length; i++)
            {
                MenuBtn01 aObj = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<MenuBtn01>();
                aObj.gameObject.SetActive(true);
                aObj.transform.parent = m_DragPanelGrid.transform;
                aObj.transform.localPosition = Vector3.zero;
                aObj.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(nStringIDs[i]).pString;
                UIEventListener.Get(aObj.gameObject).onClick += aDelegateList[i];
                m_DragMenuBtns.Add(aObj);

                // Counter type follows position. Indices 0-2 get the quest, main and sub counters,
                // and index 3 gets none in both layouts. For JP/JPT, index 4 is the back-event
                // button and gets BKEVENT_COUNTER; elsewhere index 4 (event book) gets none and
                // index 5 gets BKEVENT_COUNTER.
                if (i == 0)
                {
                    aObj.OpenCounterObj(MenuBtn01.CounterType.QUEST_COUNTER);
                }
                else if (i == 1)
                {
                    aObj.OpenCounterObj(MenuBtn01.CounterType.MAIN_QUEST_COUNTER);
                }
                else if (i == 2)
                {
                    aObj.OpenCounterObj(MenuBtn01.CounterType.SUB_QUEST_COUNTER);
                }
                else
                {
                    if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                    {
                        if (i == 4)
                        {
                            aObj.OpenCounterObj(MenuBtn01.CounterType.BKEVENT_COUNTER);
                            // Without this continue, the JP/JPT back-event button would fall
                            // through to the index 5 check, land in the NONE_COUNTER branch and
                            // overwrite its counter.
                            continue;
                        }
                    }
                    if (i == 5)
                    {
                        aObj.OpenCounterObj(MenuBtn01.CounterType.BKEVENT_COUNTER);
                    }
                    else
                    {
                        aObj.OpenCounterObj(MenuBtn01.CounterType.NONE_COUNTER);
                    }
                }
            }
            m_DragPanelGrid.SetStartValue(true);
            // Set only after every button exists, so the creation path runs once per component.
            m_bInit = true;
        }
        else
        {
            foreach (MenuBtn01 mb in m_DragMenuBtns)
            {
                if (mb != null)
                {
                    mb.OpenCounterObj();
                }
            }
        }
        // Runs on every call, so the grid lays out newly added buttons as well as existing ones.
        m_DragPanelGrid.Reposition();

        // The scroll arrow is hidden only when four or fewer buttons exist; with five or six it
        // keeps whatever state the prefab gave it.
        if (m_DragMenuBtns.Count <= 4)
        {
            m_ArrowObj.SetActive(false);
        }
    }

    /// <summary>
    /// Hides or destroys whichever child windows currently exist. With bDestroy false, the fields
    /// stay assigned and the Create methods reactivate the same instances.
    /// </summary>
    private void CloseWnd(bool bDestroy)
    {
        if (m_QuestWnd != null)
        {
            if (bDestroy)
            {
                DestroyImmediate(m_QuestWnd.gameObject);
            }
            else
            {
                m_QuestWnd.gameObject.SetActive(false);
            }
        }
        if (m_EventBookWnd != null)
        {
            if (bDestroy)
            {
                DestroyImmediate(m_EventBookWnd.gameObject);
            }
            else
            {
                m_EventBookWnd.gameObject.SetActive(false);
            }
        }
    }

    public void OpenDailyQuestAndActivityList(GameObject go)
    {
        // While NewHandWnd exists and its current group entry is 40, a click is ignored unless
        // this button's counter label shows text. Each handler below repeats this check with its
        // own button index.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[0].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.QUEST_DAY_AND_ACTIVITY);
    }

    public void OpenMainQuestList(GameObject go)
    {
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[1].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.QUEST_MAIN);
    }

    public void OpenSubQuestList(GameObject go)
    {
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[2].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.QUEST_SUB);
    }

    public void OpenAchievementWnd(GameObject go)
    {
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[3].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.ACHIEVEMENT);
    }

    public void OpenEventBookWnd(GameObject go)
    {
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[4].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.EVENTBOOK);
    }

    public void OpenBackEventList(GameObject go)
    {
        // Checks the last button rather than a fixed index, because the back-event button sits at
        // index 4 for JP/JPT and at index 5 elsewhere.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 40 && m_DragMenuBtns[m_DragMenuBtns.Count - 1].m_CounterLabel.text == string.Empty)
        {
            return;
        }

        OpenCWnd(SubsetType.BKEVENT);
    }

    /// <summary>
    /// Each case stores the subset in pObjs and pushes a back-key entry from the list window to the
    /// target window. The target is EVENTBOOKWND only for the event book and QUEST_WND otherwise.
    /// It also sets the title from the same string ID the button shows. Unknown values return
    /// before ShowMenu is called.
    /// </summary>
    public void OpenCWnd(SubsetType Type)
    {
        object[] pObjs = new object[1];
        switch (Type)
        {
            case SubsetType.QUEST_DAY_AND_ACTIVITY:
                pObjs[0] = SubsetType.QUEST_DAY_AND_ACTIVITY;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.QUEST_WND);
                MainScreen.self.ChangeTitleAndBg(5111, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            case SubsetType.QUEST_MAIN:
                pObjs[0] = SubsetType.QUEST_MAIN;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.QUEST_WND);
                MainScreen.self.ChangeTitleAndBg(5112, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            case SubsetType.QUEST_SUB:
                pObjs[0] = SubsetType.QUEST_SUB;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.QUEST_WND);
                MainScreen.self.ChangeTitleAndBg(5113, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            case SubsetType.ACHIEVEMENT:
                pObjs[0] = SubsetType.ACHIEVEMENT;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.QUEST_WND);
                MainScreen.self.ChangeTitleAndBg(5114, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            case SubsetType.EVENTBOOK:
                pObjs[0] = SubsetType.EVENTBOOK;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.EVENTBOOKWND);
                MainScreen.self.ChangeTitleAndBg(5115, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            case SubsetType.BKEVENT:
                pObjs[0] = SubsetType.BKEVENT;
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.QUEST_LIST_WND, BackKeys.BackBtnType.QUEST_WND);
                MainScreen.self.ChangeTitleAndBg(5118, "mainscreen_title_purple", "mainscreen_bg", "ui01");
                break;
            default:
                return;
        }

        // Passes one (-700, 0, 0) offset per button, the opposite of the +700 used in ObjShow.
        // Passes OpenWndCallBack together with pObjs, from whose first element OpenWndCallBack
        // reads the subset.
        MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700f, 0, 0), m_DragMenuBtns.Count).ToArray(), false, false, OpenWndCallBack, pObjs);
    }

    /// <summary>
    /// Unpacks the subset from the callback array. A null or empty array does nothing, and the
    /// first element must be a boxed SubsetType or the cast throws.
    /// </summary>
    public void OpenWndCallBack(object[] callObjs)
    {
        if (callObjs == null || callObjs.Length == 0)
        {
            return;
        }

        OpenWndCallBack((SubsetType)callObjs[0]);
    }

    /// <summary>
    /// Quest subsets call CloseWnd only when an event book window exists, and the event book case
    /// only when a quest window exists. CloseWnd(false) deactivates both windows before the target
    /// one is created or shown again.
    /// </summary>
    public void OpenWndCallBack(SubsetType type)
    {
        switch (type)
        {
            case SubsetType.QUEST_DAY_AND_ACTIVITY:
                if (m_EventBookWnd != null)
                {
                    CloseWnd(false);
                }
                CreateQuestWnd(QuestWnd.WndType.QUEST_DAY_ACTIVITY);
                break;
            case SubsetType.QUEST_MAIN:
                if (m_EventBookWnd != null)
                {
                    CloseWnd(false);
                }
                CreateQuestWnd(QuestWnd.WndType.MAIN);
                break;
            case SubsetType.QUEST_SUB:
                if (m_EventBookWnd != null)
                {
                    CloseWnd(false);
                }
                CreateQuestWnd(QuestWnd.WndType.SUB);
                break;
            case SubsetType.ACHIEVEMENT:
                if (m_EventBookWnd != null)
                {
                    CloseWnd(false);
                }
                CreateQuestWnd(QuestWnd.WndType.ACHIEVEMENT);
                break;
            case SubsetType.EVENTBOOK:
                if (m_QuestWnd != null)
                {
                    CloseWnd(false);
                }
                CreateEventBookWnd();
                break;
            case SubsetType.BKEVENT:
                if (m_EventBookWnd != null)
                {
                    CloseWnd(false);
                }
                CreateQuestWnd(QuestWnd.WndType.BK_EVENT);
                break;
        }
    }

    /// <summary>
    /// Loads the QuestWnd prefab on first use and parents it here at z = -10. On every call it sets
    /// the window type before activating and showing it, so one instance serves all quest subsets.
    /// </summary>
    public void CreateQuestWnd(QuestWnd.WndType Type)
    {
        if (m_QuestWnd == null)
        {
            m_QuestWnd = GData.dataLoadManager.LoadObject("QuestWnd", "ResGUI/QuestWnd/").GetComponent<QuestWnd>();
            m_QuestWnd.transform.parent        = this.transform;
            m_QuestWnd.transform.localPosition = new Vector3(0, 0, -10);
        }

        m_QuestWnd.SetWndType(Type);
        m_QuestWnd.gameObject.SetActive(true);
        m_QuestWnd.ObjShow(true);
    }

    /// <summary>
    /// On first use, loads, parents, activates and shows the event book window. On later calls it
    /// only calls ObjShow(true) on the existing instance.
    /// </summary>
    public void CreateEventBookWnd()
    {
        if (m_EventBookWnd == null)
        {
            m_EventBookWnd = GData.dataLoadManager.LoadObject("EventBookWnd", "ResGUI/EventBookWnd/").GetComponent<EventBookWnd>();
            m_EventBookWnd.transform.parent        = this.transform;
            m_EventBookWnd.transform.localPosition = new Vector3(0, 0, -10);
            NGUITools.SetActive(m_EventBookWnd.gameObject, true);
            m_EventBookWnd.ObjShow(true);
        }
        else
        {
            m_EventBookWnd.ObjShow(true);
        }
    }

    /// <summary>
    /// Showing activates this object, sets title 5101 and the background music, and runs Init
    /// before ShowMenu so the button list passed there is filled. It then sends the buttons with a
    /// (700, 0, 0) offset and no callback. Hiding only deactivates the object.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (this.gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }

            MainScreen.self.ChangeTitleAndBg(5101, "mainscreen_title_purple", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            Init();

            MainScreen.self.ShowMenu(this.gameObject, m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(700f, 0, 0), m_DragMenuBtns.Count).ToArray(), true, false, null, null);
            
        }
        else
        {
            if (this.gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
