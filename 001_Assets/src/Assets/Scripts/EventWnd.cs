/*
 * Shows a swipeable carousel of event pages. EventWnd builds an ordered position-to-page table
 * from server switch flags and the player's country. Three title objects (left, center, right)
 * show the neighbours of the selected position, and at most one child page window stays open under
 * them. Dragging slides and scales the titles, swaps their pictures each full slot, and switches
 * the child page at half a slot; releasing commits that page and snaps the titles back.
 * FirstChargeBonusWnd lists three rewards from a fixed special-item record and shows one of three
 * claim states. InviteObj fills one quest row through the widgets held by InviteObjBase and sends
 * a finish request for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EventWnd : GeneralWnd<EventWnd>
{
    /// <summary>
    /// ResetTitlePic casts an EVENT_TYPE straight to this enum to get the sprite name. Each member
    /// must therefore keep the same value as the page it names, e.g. DAILY_AP_WND = 6 gives
    /// Event_APTake.
    /// </summary>
    public enum EVENT_TITLE_PIC_VALUE
    {
        Event_ActPoint = 0,
        Event_InviteFriend,
        Event_GetVItem,
        Event_WeekSignUp,
        Event_GrowCash,
        Event_FirstCash,
        Event_APTake,
        Event_VIPCharge,
        Event_ShoppingCharge
    }

    /// <summary>
    /// These values are the keys used by the switches in ChangeChildWnd and GetTitleFromIndex, and
    /// through the cast they also pick the sprite names. NUM is never added to the carousel table.
    /// </summary>
    public enum EVENT_TYPE
    {
        ACTIVITY_WND = 0,
        INVITE_REWARD_WND,
        TAKE_VITEM_WND,
        WEEKLY_GIFT_WND,
        ACC_CHARGE_WND,
        FIRST_CHARGE_BONES_WND,
        DAILY_AP_WND,
        VIP_CHARGE_WND,
        SHOPPING_CHARGE_WND,
        NUM
    }

    /// <summary>
    /// Distance between neighbouring title slots, matching the ±360 x of m_EventTitlePos. One full
    /// interval of accumulated drag moves the carousel by one position.
    /// </summary>
    private const float TITLE_INTEVAL = 360;

    public GameObject m_DrawCardArea;           //持有各抽卡区域的放置区
    public UIPanel m_DrawCardPanel;             //整个抽卡区域的UIpanel
    public GameObject m_DrawCardAllContents;    //整个抽卡区域区域的放置区
    public UISprite[] m_EventTitlePics;         //事件运营的标题图
    public GameObject[] m_EventTitleObjs;       //事件标题人物
    public UILabel[] m_EventTitles;             //事件标题
    public UICheckbox[] m_CheckBoxs;            //页数y
    public UIGrid m_CheckBoxArea;               //页数区域
    public GameObject m_ChildWnd;               //当前打开的窗口

    private bool m_bInit = false;               //是否初始化过
    /// <summary>
    /// m_nSelect is the committed position and changes only in Init, on release, or in
    /// NewHandWeeklyGift. The two fields below track drag progress relative to it.
    /// </summary>
    private int m_nSelect;                      //当前选择物体
    private int m_nSelectInMoving;              //当前移动中的选择物体
    private int m_nChildWndSelect;              //当前选择的子窗口
    private float m_fTotalMoveX = 0.0f;         //拖动的X移动总和
    private GameObject m_PressedObj = null;     //当前按下的ObJ

    /// <summary>
    /// The center slot differs in z (-5) from the side slots, and OnDrag interpolates that z as
    /// titles move between slots.
    /// </summary>
    private Vector3[] m_EventTitlePos = new Vector3[3] //活动标题物体的3个位置 一左 一中 一右
    {
        new Vector3(-360.0f, 0.0f, 0.0f),
        new Vector3(0.0f, 0.0f, -5.0f),
        new Vector3(360.0f, 0.0f, 0.0f),
    };

    /// <summary>
    /// Indexed like m_EventTitlePos: the side slots are at 0.6 and the center at full size. OnDrag
    /// lerps between these values.
    /// </summary>
    private Vector3[] m_StoneScale = new Vector3[3] //物体的大小闭关
    {
        new Vector3(0.6f, 0.6f ,1.0f),            //缩小
        new Vector3(1.0f, 1.0f, 1.0f),            //正常
        new Vector3(0.6f, 0.6f ,1.0f),            //缩小
    };

    /// <summary>
    /// Keys are contiguous positions 0..Count-1. Only pages whose condition passes get a position,
    /// so the same EVENT_TYPE can sit at different positions for different players.
    /// </summary>
    private Dictionary<int, EVENT_TYPE> m_dic = new Dictionary<int, EVENT_TYPE>(); //存放事件种类与序列关系的表, 在 Init 中填充 

    //--------------------------------------------------------------------------------------------

    void Start()
    {
        // Both handlers sit on the whole content area. Pressing resets the drag and releasing
        // commits it, while each drag event moves the carousel.
        UIEventListener.Get(m_DrawCardAllContents).onDrag += DragContent;
        UIEventListener.Get(m_DrawCardAllContents).onPress += PressContent;

        // ObjShow(true) also calls Init, but the table is filled only on the first call.
        Init();
    }

    //--------------------------------------------------------------------------------------------

    private void Init()
    {
        //---^_^---初始化只调用一次---^_^---//
        if (!m_bInit)
        {
            // NGUI clipRange is center x, center y, width, height. The 720-wide window centered at
            // x 0 therefore spans -360 to 360, the centers of the side title slots.
            m_DrawCardAllContents.transform.localPosition = Vector3.zero;
            m_DrawCardPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -50, 720, 230);

            #region 追加EVENT 活动列表

            // The flag is set before filling, so every later call skips straight to resetting the
            // selection.
            m_bInit = true;
            // i is the next free position: each page that passes its check takes i and advances
            // it, keeping keys contiguous. Example: with invite-friend off and vitem on,
            // ACTIVITY_WND is 0, TAKE_VITEM_WND 1 and WEEKLY_GIFT_WND 2.
            int i = 0;

            // The activity and weekly gift pages are added unconditionally. The table therefore
            // always holds at least two entries, and NewHandWeeklyGift always finds its page.
            m_dic.Add(i, EVENT_TYPE.ACTIVITY_WND);
            ++i;

            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._16_INVITE_FRIEND))
            {
                m_dic.Add(i, EVENT_TYPE.INVITE_REWARD_WND);
                ++i;
            }

            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._1_GET_VITEM))
            {
                m_dic.Add(i, EVENT_TYPE.TAKE_VITEM_WND);
                ++i;
            }

            m_dic.Add(i, EVENT_TYPE.WEEKLY_GIFT_WND);
            ++i;

            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._6_CHARGE_TYPE))
            {
                m_dic.Add(i, EVENT_TYPE.ACC_CHARGE_WND);
                ++i;
            }

            // This page depends on the country instead of a switch flag: it is added for every
            // country except JP and JPT.
            if (GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT)
            {
                m_dic.Add(i, EVENT_TYPE.FIRST_CHARGE_BONES_WND);
                ++i;
            }

            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._13_CAMPAIGN_AP_TAKE))
            {
                m_dic.Add(i, EVENT_TYPE.DAILY_AP_WND);
                ++i;
            }
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._7_VIPCHARGE))
            {
                m_dic.Add(i, EVENT_TYPE.VIP_CHARGE_WND);
                ++i;
            }
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG._17_SHOPPING_CASH))
            {
                m_dic.Add(i, EVENT_TYPE.SHOPPING_CHARGE_WND);
                ++i;
            }
            #endregion
        }

        // Every Init call, including each ObjShow(true), returns the carousel to position 0 and
        // reopens that page.
        m_nSelect = 0;
        ResetTitlePic(m_nSelect);
        ChangeChildWnd(m_nSelect);

        //读取标题图标
        for (int i = 0, j = m_nSelect; i < m_EventTitleObjs.Length; ++i, ++j)
        {
            // Puts title object j into slot i, wrapping j so the sequence starting at m_nSelect
            // cycles through the objects; with m_nSelect 0 this is object i in slot i. Slot data
            // comes from the three-entry arrays, so this requires at most three title objects.
            j = (j + m_EventTitleObjs.Length) % m_EventTitleObjs.Length;
            m_EventTitleObjs[j].transform.localPosition = m_EventTitlePos[i];
            m_EventTitleObjs[j].transform.localScale = m_StoneScale[i];
            // ResetTitlePic has just changed the sprite names, so each picture is resized to its
            // new sprite's native size.
            m_EventTitlePics[j].MakePixelPerfect();
        }

        for(int i = 0; i < m_CheckBoxs.Length; ++i)
        {
            // One page indicator per carousel position; check boxes beyond the page count are
            // hidden.
            if (i < m_dic.Count)
            {
                m_CheckBoxs[i].gameObject.SetActive(true);
            }
            else
            {
                m_CheckBoxs[i].gameObject.SetActive(false);
            }
        }

        // Shifts the indicator row left by half of 30 units per gap between pages. For 4 pages, x
        // = -30*3/2 = -45; the product is always even, so the integer division is exact.
        // Reposition then lays out the boxes that are now active.
        m_CheckBoxArea.gameObject.transform.localPosition = new Vector3(-30 * (m_dic.Count - 1)/2, m_CheckBoxArea.gameObject.transform.localPosition.y , m_CheckBoxArea.gameObject.transform.localPosition.z);
        m_CheckBoxArea.Reposition();
    }

    //--------------------------------------------------------------------------------------------

    private void CloseAllChildWnds()
    {
        // Every child page type is destroyed before a new one is created, so at most one child
        // window exists under EventWnd.
        ActivityWnd.DestroyWnd();
        FirstChargeBonusWnd.DestroyWnd();
        TakeVItemWnd.DestroyWnd();
        WeeklyGiftWnd.DestroyWnd();
        InviteRewardWnd.DestroyWnd();
        AccChargeWnd.DestroyWnd();
        DailyAPWnd.DestroyWnd();
        VIPChargeWnd.DestroyWnd();
        ShoppingChargeWnd.DestroyWnd();
    }

    /// <summary>
    /// Closes all pages, creates the prefab for m_dic[nSelect_t] under this window at z -10, shows
    /// it, and ticks that position's check box. The dictionary indexer throws if nSelect_t is not a
    /// filled position. BackToPoint calls this on every release, so the page is rebuilt even when
    /// the position is unchanged.
    /// </summary>
    private void ChangeChildWnd(int nSelect_t)
    {
        CloseAllChildWnds();

        switch ((int)m_dic[nSelect_t])
        {
            case (int)EVENT_TYPE.ACTIVITY_WND:
                {
                    ActivityWnd.Create("ActivityWnd", "ResGUI/EventWnd/");
                    ActivityWnd.m_Self.transform.parent = this.transform;
                    ActivityWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    ActivityWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.INVITE_REWARD_WND:
                {
                    InviteRewardWnd.Create("InviteRewardWnd", "ResGUI/EventWnd/");
                    InviteRewardWnd.m_Self.transform.parent = this.transform;
                    InviteRewardWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    InviteRewardWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.WEEKLY_GIFT_WND:
                {
                    WeeklyGiftWnd.Create("WeeklyGiftWnd", "ResGUI/EventWnd/");
                    WeeklyGiftWnd.m_Self.transform.parent = this.transform;
                    // The weekly gift page is the only child placed 140 units lower.
                    WeeklyGiftWnd.m_Self.transform.localPosition = new Vector3(0, -140, -10);
                    WeeklyGiftWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.TAKE_VITEM_WND:
                {
                    TakeVItemWnd.Create("TakeVItemWnd", "ResGUI/EventWnd/");
                    TakeVItemWnd.m_Self.transform.parent = this.transform;
                    TakeVItemWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    TakeVItemWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.ACC_CHARGE_WND:
                {
                    AccChargeWnd.Create("AccChargeWnd", "ResGUI/EventWnd/");
                    AccChargeWnd.m_Self.transform.parent = this.transform;
                    AccChargeWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    AccChargeWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.FIRST_CHARGE_BONES_WND:
                {
                    FirstChargeBonusWnd.Create("FirstChargeBonusWnd", "ResGUI/EventWnd/");
                    FirstChargeBonusWnd.m_Self.transform.parent = this.transform;
                    FirstChargeBonusWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    FirstChargeBonusWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.DAILY_AP_WND:
                {
                    DailyAPWnd.Create("DailyApWnd", "ResGUI/EventWnd/");
                    DailyAPWnd.m_Self.transform.parent = this.transform;
                    DailyAPWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    DailyAPWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.VIP_CHARGE_WND:
                {
                    VIPChargeWnd.Create("VIPChargeWnd", "ResGUI/EventWnd/");
                    VIPChargeWnd.m_Self.transform.parent = this.transform;
                    VIPChargeWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    VIPChargeWnd.m_Self.ObjShow(true);
                }
                break;
            case (int)EVENT_TYPE.SHOPPING_CHARGE_WND:
                {
                    ShoppingChargeWnd.Create("ShoppingChargeWnd", "ResGUI/EventWnd/");
                    ShoppingChargeWnd.m_Self.transform.parent = this.transform;
                    ShoppingChargeWnd.m_Self.transform.localPosition = new Vector3(0, 0, -10);
                    ShoppingChargeWnd.m_Self.ObjShow(true);
                }
                break;
            // An unmatched value leaves all pages closed and skips the check box update.
            default:
                return;
        }

        m_CheckBoxs[nSelect_t].isChecked = true;
    }

    //--------------------------------------------------------------------------------------------

    void DragContent(GameObject go, Vector2 delta)
    {
        OnDrag(delta);
    }

    //--------------------------------------------------------------------------------------------

    private void OnDrag(Vector2 delta)
    {
        // While the tutorial window exists and the weekly gift page is open, the carousel does not
        // move. Each drag event reselects the weekly gift page instead.
        if (NewHandWnd.m_Self != null)
        {
            if (m_dic[m_nChildWndSelect] == EVENT_TYPE.WEEKLY_GIFT_WND)
            {
                //每周签到就不修改了
                NewHandWeeklyGift();
                return;
            }
        }

        // Accumulated x since the press, scaled by 1.5 so the titles travel faster than the
        // finger. A positive value means a drag to the right.
        m_fTotalMoveX += delta.x * 1.5f;                        //算出拖动总量

        // Fraction of the current slot crossed, from 0 to 1 in either direction; C# % keeps the
        // sign of the dividend, hence the Abs. Example: total 540 gives 540 % 360 = 180, and
        // 180/360 = 0.5.
        float fPointer = Mathf.Abs(m_fTotalMoveX % TITLE_INTEVAL / TITLE_INTEVAL);      //获得每份的几分之一

        int nSelInMove_t;
        int nChildWndSelect_t;
        // Number of slots crossed, wrapped below the page count and carrying the drag's sign.
        // Example with 5 pages and total -600: 600/360 = 1.67, %5 = 1.67, signed -1.67.
        float fSelectCount = Mathf.Abs(m_fTotalMoveX) / TITLE_INTEVAL % m_dic.Count * (m_fTotalMoveX >= 0 ? 1.0f : -1.0f); //总量几份
        // Truncating picks the page whose pictures are laid out, which changes each full slot.
        // Rounding picks the page to open, which changes at half a slot. Continuing the example
        // with m_nSelect 0: (0+1+5)%5 = 1 and (0+2+5)%5 = 2; a right drag subtracts instead.
        // Adding Count keeps the operand non-negative.
        nSelInMove_t = (m_nSelect - (int)fSelectCount + m_dic.Count) % m_dic.Count;
        nChildWndSelect_t = (m_nSelect - Mathf.RoundToInt(fSelectCount) + m_dic.Count) % m_dic.Count;

        // Each object keeps its slot i. Its x shifts by the signed remainder, while y, z and scale
        // blend toward the slot it is heading for (i+1 when moving right, i-1 when moving left,
        // wrapping). Example: total 180 puts the center object at x 180, z -2.5 and scale 0.8.
        for (int i = 0; i < m_EventTitleObjs.Length; ++i)       //每张图位置修改
        {
            if (m_fTotalMoveX >= 0)
            {
                int nIndex_t = (i + 1 + m_EventTitleObjs.Length) % m_EventTitleObjs.Length;
                m_EventTitleObjs[i].transform.localPosition = m_EventTitlePos[i] + new Vector3(m_fTotalMoveX % TITLE_INTEVAL, (m_EventTitlePos[nIndex_t].y - m_EventTitlePos[i].y) * fPointer, (m_EventTitlePos[nIndex_t].z - m_EventTitlePos[i].z) * fPointer);
                m_EventTitleObjs[i].transform.localScale = Vector3.Lerp(m_StoneScale[i], m_StoneScale[nIndex_t], fPointer);
            }
            else
            {
                int nIndex_t = (i - 1 + m_EventTitleObjs.Length) % m_EventTitleObjs.Length;
                m_EventTitleObjs[i].transform.localPosition = m_EventTitlePos[i] + new Vector3(m_fTotalMoveX % TITLE_INTEVAL, (m_EventTitlePos[nIndex_t].y - m_EventTitlePos[i].y) * fPointer, (m_EventTitlePos[nIndex_t].z - m_EventTitlePos[i].z) * fPointer);
                m_EventTitleObjs[i].transform.localScale = Vector3.Lerp(m_StoneScale[i], m_StoneScale[nIndex_t], fPointer);
            }
        }

        // ChangeChildWnd rebuilds the page, so it runs only when the rounded target changes, not
        // on every drag event.
        if (m_nChildWndSelect != nChildWndSelect_t)             //如果选择到的子窗口不是当前的窗口
        {
            m_nChildWndSelect = nChildWndSelect_t;             //当前窗口换成选择到的窗口
            ChangeChildWnd(m_nChildWndSelect);                  //切换窗口
        }

        // After a full slot the x remainder wraps back near zero. Swapping the pictures here makes
        // the titles appear to keep moving instead of jumping back.
        if (m_nSelectInMoving != nSelInMove_t)                  //如果拖动中到达的新的Index
        {
            m_nSelectInMoving = nSelInMove_t;                  //当前调整位置的中心修改
            ResetTitlePic(m_nSelectInMoving);                   //图片之类会进行修改
        }
    }

    //--------------------------------------------------------------------------------------------

    void PressContent(GameObject go, bool state)
    {
        if (state)
        {
            // Press start: clears the drag total and aligns both drag positions with the committed
            // page, so OnDrag measures from it.
            m_fTotalMoveX = 0.0f;
            m_nSelectInMoving = m_nSelect;
            m_nChildWndSelect = m_nSelect;
            m_PressedObj = go;
        }
        else
        {
            // On release, the rounded page chosen during the drag becomes the committed selection;
            // a press without a drag keeps m_nSelect. BackToPoint is started by its name string,
            // so renaming the method breaks this call.
            m_nSelect = m_nChildWndSelect;
            StartCoroutine("BackToPoint");
        }
    }

    //--------------------------------------------------------------------------------------------

    private void ResetTitlePic(int nCenter)
    {
        int nLeft_t, nRight_t;
        // Pictures 0, 1 and 2 show the pages left of, at and right of nCenter, wrapping at both
        // ends. With 4 pages and nCenter 0, left is 3 and right is 1; with 2 pages, left and right
        // are the same page.
        nLeft_t = (nCenter - 1 + m_dic.Count) % m_dic.Count;
        nRight_t = (nCenter + 1 + m_dic.Count) % m_dic.Count;

        EVENT_TITLE_PIC_VALUE enTitlePicName_t;

        //左右是当前进行移动的图
        enTitlePicName_t = (EVENT_TITLE_PIC_VALUE)m_dic[nLeft_t];
        m_EventTitlePics[0].spriteName = enTitlePicName_t.ToString();
        m_EventTitles[0].text = GetTitleFromIndex((int)m_dic[nLeft_t]);

        enTitlePicName_t = (EVENT_TITLE_PIC_VALUE)m_dic[nCenter];
        m_EventTitlePics[1].spriteName = enTitlePicName_t.ToString();
        m_EventTitles[1].text = GetTitleFromIndex((int)m_dic[nCenter]);

        enTitlePicName_t = (EVENT_TITLE_PIC_VALUE)m_dic[nRight_t];
        m_EventTitlePics[2].spriteName = enTitlePicName_t.ToString();
        m_EventTitles[2].text = GetTitleFromIndex((int)m_dic[nRight_t]);
    }

    //--------------------------------------------------------------------------------------------

    private string GetTitleFromIndex(int index)
    {
        // Maps a page type value to its title text from the string table; any other value yields
        // an empty string.
        switch (index)
        {
            case (int)EVENT_TYPE.ACTIVITY_WND:
                {
                    return  _STRINGDATA_.GetString(7644);
                }
                break;
            case (int)EVENT_TYPE.INVITE_REWARD_WND:
                {
                    return _STRINGDATA_.GetString(5131);
                }
                break;
            case (int)EVENT_TYPE.WEEKLY_GIFT_WND:
                {
                    return _STRINGDATA_.GetString(7609);
                }
                break;
            case (int)EVENT_TYPE.TAKE_VITEM_WND:
                {
                    return _STRINGDATA_.GetString(7209);
                }
                break;
            case (int)EVENT_TYPE.ACC_CHARGE_WND:
                {
                    return _STRINGDATA_.GetString(7624);
                }
                break;
            case (int)EVENT_TYPE.FIRST_CHARGE_BONES_WND:
                {
                    return _STRINGDATA_.GetString(7706);
                }
                break;
            case (int)EVENT_TYPE.DAILY_AP_WND:
                {
                    return _STRINGDATA_.GetString(7901);
                }
                break;
            case (int)EVENT_TYPE.VIP_CHARGE_WND:
                {
                    return _STRINGDATA_.GetString(7921);
                }
                break;
            case (int)EVENT_TYPE.SHOPPING_CHARGE_WND:
                {
                    return _STRINGDATA_.GetString(7627);
                }
                break;
            default:
                return string.Empty;
        }
    }

    //--------------------------------------------------------------------------------------------

    private IEnumerator BackToPoint()
    {
        // Snaps each title object back to its own slot position and scale, then reopens and
        // redraws the committed page. There is no yield before the end, so the whole body runs
        // inside the StartCoroutine call.
        for (int i = 0; i < m_EventTitleObjs.Length; ++i)
        {
            m_EventTitleObjs[i].transform.localPosition = m_EventTitlePos[i];
            m_EventTitleObjs[i].transform.localScale = m_StoneScale[i];
        }

        ChangeChildWnd(m_nSelect);
        ResetTitlePic(m_nSelect);

        yield break;
    }

    //--------------------------------------------------------------------------------------------

    public void CloseAlertWndForSendNote()
    {
        CloseAlertWnd(string.Empty);
    }

    //--------------------------------------------------------------------------------------------

    public void CloseAlertWnd(GameObject obj)
    {
        CloseAlertWnd(string.Empty);
    }

    //--------------------------------------------------------------------------------------------

    private void CloseAlertWnd(string pStr)
    {
    }

    //--------------------------------------------------------------------------------------------

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            // Showing switches the main screen title, background and music, activates this object
            // if needed, and reruns Init, which resets the carousel to position 0.
            MainScreen.self.ChangeTitleAndBg(501, "mainscreen_title", "mainscreen_bg", "ui01");

            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            Init();
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    //--------------------------------------------------------------------------------------------

    public void NewHandWeeklyGift()
    {
        // Selects the weekly gift page's position, which Init always fills, then opens and redraws
        // it. OnDrag calls this to hold the tutorial on that page.
        foreach (KeyValuePair<int, EVENT_TYPE> pair in m_dic)
        {
            if (pair.Value == EVENT_TYPE.WEEKLY_GIFT_WND)
            {
                m_nSelect = pair.Key;
            }
        }
        ChangeChildWnd(m_nSelect);
        ResetTitlePic(m_nSelect);
    }
}

//=========================================================================================

public class FirstChargeBonusWnd : GeneralWnd<FirstChargeBonusWnd>
{
    /// <summary>
    /// The three reward arrays are indexed in parallel with the first three nItem entries of the
    /// special-item record.
    /// </summary>
    public UIButton m_AcceptBtn;
    public UILabel m_LabelContent;
    public UISprite[] m_RewardItemIcons;
    public UILabel[] m_RewardItemNum;
    public GameObject m_FinishIcon;

    /// <summary>
    /// Set once the reward icons are loaded; later Init calls only refresh the claim state.
    /// </summary>
    private bool m_bInit;

    //------------------------------------------------------------------------------------------

    void Start()
    {
        UIEventListener.Get(m_AcceptBtn.gameObject).onClick += AcceptBonus;

        // Each reward icon opens an item tip for its slot index 0, 1 or 2.
        UIEventListener.Get(m_RewardItemIcons[0].gameObject).onClick += ClickItem1;
        UIEventListener.Get(m_RewardItemIcons[1].gameObject).onClick += ClickItem2;
        UIEventListener.Get(m_RewardItemIcons[2].gameObject).onClick += ClickItem3;
    }

    //------------------------------------------------------------------------------------------

    private void Init()
    {
        if (!m_bInit)
        {
            // Slots 0–2 take the first three item ids of one fixed special-item record, and a slot
            // whose id has no item data is hidden. The label in m_RewardItemNum receives the
            // item's name, not a count.
            _SPECIALITEMDATA_ specialData =
                _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000005);

            for (uint i = 0; i != 3; ++i)
            {
                _ITEMDATA_ itemData =
                    _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)specialData.nItem[i]);
                if (itemData != null)
                {
                    m_RewardItemIcons[i].LoadAndSetIconEx(itemData.pIcon, "item_icon", "ResDATA/ICON/");

                    m_RewardItemNum[i].text = itemData.pName;
                }
                else
                {
                    m_RewardItemIcons[i].gameObject.SetActive(false);
                    m_RewardItemNum[i].gameObject.SetActive(false);
                }
            }

            m_bInit = true;
        }

        // Runs on every show, so the claim state reflects the latest player data.
        ResetBonus();
    }

    //------------------------------------------------------------------------------------------

    private void AcceptBonus(GameObject go)
    {
        // Only sends the claim request. This page's display changes only through ResetBonus, so
        // ResetBonus must run again to show the new state.
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_GetFirstChargeBonus req = new C2M_GetFirstChargeBonus();
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(req);
    }

    //------------------------------------------------------------------------------------------

    public void ResetBonus()
    {
        // Picks one of three states. A zero nTotalPoints hides both the button and the mark.
        // Otherwise, a clear first-charge gift flag bit shows the accept button, and a set bit
        // shows the finished mark.
        if (GData.PlayerParams.m_SelfData.nTotalPoints == 0)
        {
            m_LabelContent.text = _STRINGDATA_.GetString(7705);
            m_AcceptBtn.gameObject.SetActive(false);
            m_FinishIcon.gameObject.SetActive(false);
        }
        else if ((GData.PlayerParams.m_SelfData.lFlag & ((long)DB_GAME_DATA.FLAGS._63_FIRST_CHARGE_GIFT)) == 0)
        {
            m_LabelContent.text = _STRINGDATA_.GetString(7704);
            m_AcceptBtn.gameObject.SetActive(true);
            m_FinishIcon.gameObject.SetActive(false);
        }
        else
        {
            m_LabelContent.text = _STRINGDATA_.GetString(7703);
            m_AcceptBtn.gameObject.SetActive(false);
            m_FinishIcon.gameObject.SetActive(true);
        }
    }

    //------------------------------------------------------------------------------------------

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            // Same title, background and music switch as EventWnd but with this page's own title
            // id; Init then refreshes the page.
            MainScreen.self.ChangeTitleAndBg(7706, "mainscreen_title", "mainscreen_bg", "ui01");

            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            Init();
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// These three handlers only forward their fixed slot index to ClickItem.
    /// </summary>
    private void ClickItem1(GameObject obj)
    {
        ClickItem(0);
    }

    private void ClickItem2(GameObject obj)
    {
        ClickItem(1);
    }

    private void ClickItem3(GameObject obj)
    {
        ClickItem(2);
    }

    /// <summary>
    /// Looks up the same record and the slot's item, returning quietly if either is missing. It
    /// then creates or reactivates the single item tip window: cType 2 uses the equipment layout
    /// and any other value the plain item layout. Both branches register ITEM_TIP_WND with the main
    /// screen's back-key list.
    /// </summary>
    private void ClickItem(int i)
    {
        _SPECIALITEMDATA_ pItem = null;
        pItem = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000005);

        if (pItem == null)
        {
            return;
        }

        _ITEMDATA_ pData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)pItem.nItem[i]);
        if (pData == null)
        {
            return;
        }

        if (ItemTipWnd.m_Self == null)
        {
            ItemTipWnd.Create(this.transform, new Vector3(0, -this.transform.localPosition.y, -150));
            if (pData.cType != 2)
            {
                ItemTipWnd.m_Self.SetItemData(pData);
            }
            else
            {
                ItemTipWnd.m_Self.SetEquipData(pData);
            }
        }
        else
        {
            NGUITools.SetActive(ItemTipWnd.m_Self.gameObject, true);
            if (pData.cType != 2)
            {
                ItemTipWnd.m_Self.SetItemData(pData);
            }
            else
            {
                ItemTipWnd.m_Self.SetEquipData(pData);
            }
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }
}

//============================================================================================

public class InviteObj : MonoBehaviour
{
    //邀请好友类
    public InviteObjBase m_Base;
    /// <summary>
    /// Player-side progress for this row (step and finish count); m_QuestData is the static
    /// definition looked up by the same quest id.
    /// </summary>
    public DB_QUEST_DATA m_QuestDBData;
    public _QUESTDATA_ m_QuestData;
    /// <summary>
    /// Item data per reward slot; it stays null for currency slots and empty slots.
    /// </summary>
    public _ITEMDATA_[] m_Items = new _ITEMDATA_[3];

    //------------------------------------------------------------------------------------------

    void Start()
    {
        // Assigning instead of using += replaces any click handler already on the button.
        UIEventListener.Get(m_Base.m_GetRewardBtn).onClick = GetReward;
    }

    //------------------------------------------------------------------------------------------

    void GetReward(GameObject Obj)
    {
        // Asks the server to finish this row's single quest. The row's look changes only when
        // SetData and ChangeName run again.
        C2M_FinishQuest req = new C2M_FinishQuest();   //完成任务
        req.uQuestIDs = new uint[1];
        req.uQuestIDs[0] = m_QuestDBData.uQuestID;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(req);
    }

    //------------------------------------------------------------------------------------------

    public static InviteObj Create(Transform Parent, Vector3 Pos, DB_QUEST_DATA QuestDBData)
    {
        // Loads the row prefab, attaches this component, places it under Parent and fills it.
        // SetData must run before ChangeName, because ChangeName reads m_Base and m_QuestDBData,
        // which SetData assigns.
        InviteObj temp = GData.dataLoadManager.LoadObject("InviteObjBase", "ResGUI/EventWnd/").AddComponent<InviteObj>();
        temp.transform.parent = Parent;
        temp.transform.localPosition = Pos;
        NGUITools.SetActive(temp.gameObject, true);

        temp.SetData(QuestDBData);
        temp.ChangeName();

        return temp;
    }

    //------------------------------------------------------------------------------------------

    public void ChangeName()
    {
        // Step 1 shows the end mark and enables the button's collider; steps 0 and 2 hide the mark
        // and disable the collider so the button cannot be clicked. Any other step changes
        // nothing. With the 00/01/02 prefixes, ordering by name lists claimable rows first, then
        // accepted, then finished.
        switch (m_QuestDBData.cStep)
        {
            case 0:
                {
                    m_Base.m_EndMark.SetActive(false);
                    m_Base.m_GetRewardBtn.collider.enabled = false;
                    name = "01-ACCEPT" + m_QuestDBData.uQuestID;
                }
                break;
            case 1:
                {
                    m_Base.m_EndMark.SetActive(true);
                    m_Base.m_GetRewardBtn.collider.enabled = true;
                    name = "00-CanComplete" + m_QuestDBData.uQuestID;
                }
                break;
            case 2:
                {
                    m_Base.m_EndMark.SetActive(false);
                    m_Base.m_GetRewardBtn.collider.enabled = false;
                    name = "02-Finish" + m_QuestDBData.uQuestID;
                }
                break;
        }
    }

    //------------------------------------------------------------------------------------------

    public void SetData(DB_QUEST_DATA QuestDBData)
    {
        // Needs an InviteObjBase on the same object and quest data for the id, since every widget
        // and value below comes from them.
        m_Base = GetComponent<InviteObjBase>();
        m_QuestDBData = QuestDBData;
        m_QuestData = _GAMEDATA_<uint, _QUESTDATA_>.GetData(m_QuestDBData.uQuestID);

        int i = 0;

        m_Base.m_Title.text = m_QuestData.pName;
        m_Base.m_Tip.text = m_QuestData.pComment;
        // Shows progress as the player's count over the required count, in red while short of the
        // requirement.
        m_Base.m_Counter.text = m_QuestDBData.uFinCnt1 + "/" + m_QuestData.uFinCnt1;

        if (m_QuestDBData.uFinCnt1 < m_QuestData.uFinCnt1)
        {
            m_Base.m_Counter.color = Color.red;
        }
        else
        {
            m_Base.m_Counter.color = Color.white;
        }

        // Slots fill in a fixed order: exp, point, achievement, money, link, then items, with i
        // counting used slots. Each nonzero currency takes the next slot and has no item data.
        // Only the exp icon is resized, to 55.
        if (m_QuestData.uExp != 0)
        {
            m_Base.m_RewardItems[i].SetActive(true);
            m_Base.m_RewardItemPics[i].LoadAndSetIconEx("EXPIcon", "ui_common01", "ResDATA/ATLAS/");
            m_Base.m_RewardItemPics[i].transform.localScale = new Vector3(55, 55, m_Base.m_RewardItemPics[i].transform.localScale.z);
            m_Base.m_RewardItemNums[i].text = "X" + m_QuestData.uExp;
            m_Items[i] = null;
            ++i;
        }

        if (m_QuestData.uPoint != 0)
        {
            m_Base.m_RewardItems[i].SetActive(true);
            m_Base.m_RewardItemPics[i].LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/");
            m_Base.m_RewardItemNums[i].text = "X" + m_QuestData.uPoint;
            m_Items[i] = null;
            ++i;
        }

        if (m_QuestData.uAchievement != 0)
        {
            m_Base.m_RewardItems[i].SetActive(true);
            m_Base.m_RewardItemPics[i].LoadAndSetIconEx("AchievementIcon", "ui_common01", "ResDATA/ATLAS/");
            m_Base.m_RewardItemNums[i].text = "X" + m_QuestData.uAchievement;
            m_Items[i] = null;
            ++i;
        }

        if (m_QuestData.uMoney != 0)
        {
            m_Base.m_RewardItems[i].SetActive(true);
            m_Base.m_RewardItemPics[i].LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/");
            m_Base.m_RewardItemNums[i].text = "X" + m_QuestData.uMoney;
            m_Items[i] = null;
            ++i;
        }

        if (m_QuestData.uLink != 0)
        {
            m_Base.m_RewardItems[i].SetActive(true);
            m_Base.m_RewardItemPics[i].LoadAndSetIconEx("LinkIcon", "ui_common01", "ResDATA/ATLAS/");
            m_Base.m_RewardItemNums[i].text = "X" + m_QuestData.uLink;
            m_Items[i] = null;
            ++i;
        }

        // Slots left over, up to three, take uItems from index 0 in order, each shown as X1; an id
        // without item data hides its slot. Example: with exp and money nonzero, slots 0 and 1
        // show those, and slot 2 shows uItems[0].
        int j = 0;
        while (i < 3)
        {
            _ITEMDATA_ temp = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_QuestData.uItems[j]);

            if (temp != null)
            {
                m_Base.m_RewardItems[i].SetActive(true);
                m_Base.m_RewardItemPics[i].LoadAndSetIconEx(temp.pIcon, "item_icon", "ResDATA/ICON/");
                // Item icons are set to z -3, while currency icons keep the prefab's z.
                m_Base.m_RewardItemPics[i].transform.localPosition = new Vector3(m_Base.m_RewardItemPics[i].transform.localPosition.x, m_Base.m_RewardItemPics[i].transform.localPosition.y, -3);
                m_Base.m_RewardItemNums[i].text = "X1";
                m_Items[i] = temp;
            }
            else
            {
                m_Base.m_RewardItems[i].SetActive(false);
                m_Items[i] = null;
            }

            ++i;
            ++j;
        }
    }
}

//============================================================================================

public class InviteObjBase : MonoBehaviour
{
    /// <summary>
    /// Widget references set up in the row prefab; the three reward arrays are indexed together by
    /// slot.
    /// </summary>
    public UILabel m_Title;
    public UILabel m_Tip;
    public UILabel m_Counter;
    public GameObject m_EndMark;
    public GameObject m_GetRewardBtn;
    public GameObject[] m_RewardItems = new GameObject[3];
    public UISprite[] m_RewardItemPics = new UISprite[3];
    public UILabel[] m_RewardItemNums = new UILabel[3];
}

//============================================================================================
