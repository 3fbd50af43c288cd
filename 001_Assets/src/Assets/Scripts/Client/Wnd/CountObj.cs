/*
 * Manages numeric badges attached to main-screen buttons. ShowCountObj is the entry point and
 * keeps at most one badge per CountType value in the static g_CountObjList. It creates a badge
 * from the prefab through Create on the first nonzero count, updates it in place on later nonzero
 * counts, and destroys it when the count drops to zero. UpdateCount renders the count, with -1 and
 * -2 switching to fixed string-table texts.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CountObj : MonoBehaviour
{
    public enum CountType : byte
    {
        MAINWND_ADVENTURE = 0,
        MAINWND_QUEST,
        MAINWND_WORKSHOP,
        MAINWND_ITEM,
        MAINWND_ACTIVITY,
        MENU_HERO,
        MENU_MAIN,
        MENU_SOCIAL,
        // the same counters under the names some callers use
        HERO = MENU_HERO,
        HeroUpCount = MENU_HERO,
        GuildFull = MENU_HERO,
        ITEM = MENU_MAIN,
        Update = MENU_MAIN,
        PET_NUM = MENU_MAIN,
        MAINFUNCTION = MENU_MAIN,
    }


    /// <summary>
    /// Keyed by CountType; entries whose badge object was destroyed elsewhere are purged at the
    /// start of ShowCountObj.
    /// </summary>
    public static SortedList<CountType, CountObj> g_CountObjList = new SortedList<CountType, CountObj>();
    public UILabel m_CounterLabel;
    public GameObject m_Background;

    public void UpdateCount(int count)
    {
        // Zero, and negatives other than -1 and -2, leave the label as it is.
        if (count > 0)
        {
            this.m_CounterLabel.text = count.ToString();
            return;
        }
        if (count == -1)
        {
            this.m_CounterLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(175);
            this.m_CounterLabel.color = Color.red;
            this.m_CounterLabel.effectColor = Color.black;
            // The background is removed at once, so these two states show only the colored text.
            GameObject.DestroyImmediate(this.m_Background.gameObject);
            return;
        }
        if (count == -2)
        {
            this.m_CounterLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(174);
            this.m_CounterLabel.color = Color.yellow;
            this.m_CounterLabel.effectColor = Color.black;
            GameObject.DestroyImmediate(this.m_Background.gameObject);
        }
    }

    //  Static methods
    public static CountObj Create(int count, Transform parent, Vector3 pos)
    {
        GameObject gameObject = GData.dataLoadManager.LoadObject("CountObj", "ResGUI/CommonWnd/");
        // With a null parent the object is not reparented, and pos is applied to whatever parent
        // it already has.
        if (parent != null)
        {
            gameObject.transform.parent = parent;
        }
        gameObject.transform.localPosition = pos;
        CountObj component = gameObject.GetComponent<CountObj>();
        // The count is set before activation, so the badge already shows it on the first frame it
        // appears.
        component.UpdateCount(count);
        NGUITools.SetActive(gameObject, true);
        return component;
    }

    public static void ShowCountObj(CountType type, int count)
    {
        // Unity reports destroyed components as null, so a badge that was removed along with its
        // button is dropped here and rebuilt further down.
        if (g_CountObjList.ContainsKey(type) && (g_CountObjList[type] == null))
        {
            g_CountObjList.Remove(type);
        }
        if (count == 0)
        {
            if (g_CountObjList.ContainsKey(type))
            {
                if (g_CountObjList[type] != null)
                {
                    GameObject.DestroyImmediate(g_CountObjList[type].gameObject);
                }
                g_CountObjList.Remove(type);
            }
        }
        else if (g_CountObjList.ContainsKey(type))
        {
            g_CountObjList[type].UpdateCount(count);
        }
        else
        {
            // Only nonzero counts with no live badge reach this point. Example: MAINWND_QUEST with
            // count 3 finds the QUEST button among the main window's menu buttons and puts a badge
            // on it at (209, 35, -2). If the main window or the button is missing, nothing is
            // stored and the next call tries again.
            switch (type)
            {
                case CountType.MAINWND_ADVENTURE:
                    if (MainScreen.self.m_MainWnd != null)
                    {
                        foreach (MainWndListObj obj2 in MainScreen.self.m_MainWnd.m_MenuBtns)
                        {
                            if (obj2.m_Type == MainWndListObj.TYPE.ADVENTURE)
                            {
                                g_CountObjList.Add(type, Create(count, obj2.transform, new Vector3(209f, 35f, -2f)));
                                break;
                            }
                        }
                    }
                    return;

                case CountType.MAINWND_QUEST:
                    if (MainScreen.self.m_MainWnd != null)
                    {
                        foreach (MainWndListObj obj2 in MainScreen.self.m_MainWnd.m_MenuBtns)
                        {
                            if (obj2.m_Type == MainWndListObj.TYPE.QUEST)
                            {
                                g_CountObjList.Add(type, Create(count, obj2.transform, new Vector3(209f, 35f, -2f)));
                                break;
                            }
                        }
                    }
                    return;

                case CountType.MAINWND_WORKSHOP:
                    if (MainScreen.self.m_MainWnd != null)
                    {
                        foreach (MainWndListObj obj2 in MainScreen.self.m_MainWnd.m_MenuBtns)
                        {
                            if (obj2.m_Type == MainWndListObj.TYPE.WORKSHOP)
                            {
                                g_CountObjList.Add(type, Create(count, obj2.transform, new Vector3(209f, 35f, -2f)));
                                break;
                            }
                        }
                    }
                    return;

                case CountType.MAINWND_ITEM:
                    if (MainScreen.self.m_MainWnd != null)
                    {
                        foreach (MainWndListObj obj2 in MainScreen.self.m_MainWnd.m_MenuBtns)
                        {
                            if (obj2.m_Type == MainWndListObj.TYPE.ITEM)
                            {
                                g_CountObjList.Add(type, Create(count, obj2.transform, new Vector3(209f, 35f, -2f)));
                                break;
                            }
                        }
                    }
                    return;

                case CountType.MAINWND_ACTIVITY:
                    if (MainScreen.self.m_MainWnd != null)
                    {
                        foreach (MainWndListObj obj2 in MainScreen.self.m_MainWnd.m_MenuBtns)
                        {
                            // The activity counter attaches to the button of type EVENT.
                            if (obj2.m_Type == MainWndListObj.TYPE.EVENT)
                            {
                                g_CountObjList.Add(type, Create(count, obj2.transform, new Vector3(209f, 35f, -2f)));
                                break;
                            }
                        }
                    }
                    return;

                case CountType.MENU_HERO:
                    // Menu badges go on fixed slots of MainScreen.self.m_MainMenu: index 2 for
                    // MENU_HERO, 0 for MENU_MAIN and 4 for MENU_SOCIAL. The social badge sits at z
                    // -15 rather than -10.
                    g_CountObjList.Add(type, Create(count, MainScreen.self.m_MainMenu[2].transform, new Vector3(40f, 40f, -10f)));
                    return;


                case CountType.MENU_MAIN:
                    g_CountObjList.Add(type, Create(count, MainScreen.self.m_MainMenu[0].transform, new Vector3(40f, 40f, -10f)));
                    return;


                case CountType.MENU_SOCIAL:
                    g_CountObjList.Add(type, Create(count, MainScreen.self.m_MainMenu[4].transform, new Vector3(40f, 40f, -15f)));
                    return;
            }
        }
    }
}
