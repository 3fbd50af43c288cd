/*
 * Runs the mail window. It keeps a fixed pool of 100 list slots and asks the server for mail
 * titles. It sorts the returned titles newest first and shows them 100 per page. A horizontal
 * swipe slides the list and redraws it from the cached titles without a new request. Reading and
 * writing happen in two child panels that are shown and hidden through chained completion
 * callbacks, and each step is mirrored on the back-key stack. The methods that take reply packets
 * (UpdateMailList, OpenMail, SendMailResult) update the view. Open must run first, because Init
 * builds the pool and panels that the other methods index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class MailWnd : MonoBehaviour
{
    public GameObject m_LeftArea;

    public MailWrite m_MailWrite;

    public MailRead m_MailRead;

    public UIPanel m_MailListPanel;

    public UIDraggablePanel m_MailList;

    public GameObject m_AllCheckBtn;

    public GameObject m_AllDeleteBtn;

    public GameObject m_AllMailBtn;

    public GameObject m_UnReadBtn;

    public GameObject m_WriteMailBtn;

    public GameObject m_AssignArrowL;

    public GameObject m_AssignArrowR;

    public UILabel m_MailCount;

    public UILabel m_MailPage;

    /// <summary>
    /// Filter sent with each list request, where true asks for unread mail only; UpdateMailList
    /// overwrites it with the value echoed in the reply.
    /// </summary>
    public bool m_bUnReadOnly = false;

    /// <summary>
    /// Total mail count from the last reply; it drives m_nMaxPage and the count label.
    /// </summary>
    public int m_nTotalCnt = 0;

    /// <summary>
    /// One-based page number; titles from (m_nPage-1)*100 up to m_nPage*100 of m_DBMailList are
    /// shown.
    /// </summary>
    public int m_nPage = 1;

    /// <summary>
    /// Ceiling of m_nTotalCnt / 100, so it is 0 when there is no mail.
    /// </summary>
    public int m_nMaxPage = 1;

    /// <summary>
    /// Full mail open in the read panel, or null when none is; the delete handlers compare its lID
    /// against the ids being deleted.
    /// </summary>
    public TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL m_MailData = null;

    /// <summary>
    /// Set while a list load is pending; LoadMailList does nothing until UpdateMailList clears it.
    /// </summary>
    public bool m_bLoading = false;

    /// <summary>
    /// Guards Init so the slot pool, panels and click handlers are built and added only once.
    /// </summary>
    private bool m_bInit = false;

    /// <summary>
    /// True while the page slide runs; every button handler returns early during it, so slots are
    /// not changed mid-slide.
    /// </summary>
    public bool m_bPlayAnim = false;

    public bool m_bShow = false;

    public TweenPosition m_RightArea;

    /// <summary>
    /// Titles from the last reply, sorted newest first; page swipes slice this cache instead of
    /// asking the server again.
    /// </summary>
    private TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE[] m_DBMailList = null;

    /// <summary>
    /// Holds exactly 100 slots after Init, and every loop below assumes that count.
    /// </summary>
    private List<MailObj> m_MailObjList = new List<MailObj>();

    /// <summary>
    /// Receiver name to put into the write panel the next time it opens through
    /// HideReadAndShowWrite; it is cleared once used.
    /// </summary>
    public string m_Receiver = string.Empty;

    void Init()
    {
        if (!m_bInit)
        { 
            // A panel not wired in the scene is loaded from its prefab and parented here at z
            // -100. Its main content is moved to MailShow.vHide, so the show animation starts from
            // the hidden spot.
            if (m_MailRead == null)
            {
                m_MailRead = GData.dataLoadManager.LoadObject("MailRead", "ResGUI/MailWnd/").GetComponent<MailRead>();

                m_MailRead.transform.parent = transform;
                m_MailRead.transform.localPosition = new Vector3(0, 0, -100);
                m_MailRead.m_Main.transform.localPosition = MailShow.vHide;
                // Activated through NGUITools and then switched off at the root, so the panel
                // starts hidden until MailShowHide brings it up.
                NGUITools.SetActive(m_MailRead.gameObject, true);
                m_MailRead.gameObject.SetActive(false);

                m_MailRead.m_MailWnd = this;
            }

            if (m_MailWrite == null)
            {
                m_MailWrite = GData.dataLoadManager.LoadObject("MailWrite", "ResGUI/MailWnd/").GetComponent<MailWrite>();

                m_MailWrite.transform.parent = transform;
                m_MailWrite.transform.localPosition = new Vector3(0, 0, -100);
                m_MailWrite.m_Main.transform.localPosition = MailShow.vHide;
                NGUITools.SetActive(m_MailWrite.gameObject, true);
                m_MailWrite.gameObject.SetActive(false);

                m_MailWrite.m_MailWnd = this;
            }

            // Prebuilds all 100 slots of one page, each hidden until UpdateMailList fills it. Slot
            // 0 sits at y 259, slot 1 at 134 and slot 99 at -12116.
            for (int i = 0; i < 100; ++i)
            {
                MailObj mailObj = GData.dataLoadManager.LoadObject("MailObj", "ResGUI/MailWnd/").GetComponent<MailObj>();

                mailObj.transform.parent = m_MailList.transform;
                mailObj.transform.localPosition = new Vector3(-10, 259 - i * 125, -5);
                NGUITools.SetActive(mailObj.gameObject, true);
                mailObj.gameObject.SetActive(false);

                mailObj.Init(i, this);
                m_MailObjList.Add(mailObj);
            }

            m_AssignArrowL.SetActive(false);
            m_AssignArrowR.SetActive(false);
                
            // A horizontal drag of at least 50 units in either direction calls DragList on this
            // object through the panel's event hook.
            m_MailList.m_DragOption = UIDraggablePanel.DragOption.OneDirection;
            m_MailList.mDragEvent = "DragList";
            m_MailList.mDragEventTarget = this.gameObject;
            m_MailList.mCallingDragEventRange = new Vector2(50, 0);
            m_MailList.m_bCallingFromPositiveX = true;
            m_MailList.m_bCallingFromNegativeX = true;

            UIEventListener.Get(m_AllCheckBtn).onClick += ClickAllCheckBtn;
            UIEventListener.Get(m_AllDeleteBtn).onClick += ClickAllDeleteBtn;
            UIEventListener.Get(m_AllMailBtn).onClick += ClickAllMailBtn;
            UIEventListener.Get(m_UnReadBtn).onClick += ClickUnReadBtn;
            UIEventListener.Get(m_WriteMailBtn).onClick += ClickWriteMailBtn;

            m_bInit = true;
        }
    }

    #region DragList
    // UIDraggablePanel 呼叫
    public void DragList(Vector2 v2)
    { 
        // A leftward drag (negative x) past the 50-unit range set in Init goes to the next page,
        // and a rightward drag goes to the previous page; shorter drags do nothing.
        if (v2.x < 0 && Mathf.Abs(v2.x) >= m_MailList.mCallingDragEventRange.x)
        {
            // 撥向下頁
            StartCoroutine(ScrollPageCo(true));
        }
        else if (v2.x > 0 && Mathf.Abs(v2.x) >= m_MailList.mCallingDragEventRange.x)
        { 
            // 撥向上頁
            StartCoroutine(ScrollPageCo(false));
        }
    }

    /// <summary>
    /// Slides the list 1400 units sideways over half a second, then changes the page with
    /// wraparound and redraws from the cached titles.
    /// </summary>
    IEnumerator ScrollPageCo(bool bNext)
    {
        GData.soundManager.PlaySound("click_page");
        
        m_bPlayAnim = true;
        // The draggable panel is disabled and its SpringPanel removed so that neither moves the
        // list while the scripted Lerp below runs.
        m_MailList.enabled = false;
        Destroy(m_MailList.GetComponent<SpringPanel>());

        m_AssignArrowL.SetActive(false);
        m_AssignArrowR.SetActive(false);
        
        Vector3 startPos = m_MailList.transform.localPosition;
        Vector3 endPos = startPos + new Vector3(bNext ? 1400 : -1400, 0, 0);

        float fStartTime = Time.time;
        float fPlayTime = 0.5f;

        // The loop stops once half a second has passed, so t runs from 0 to at most 1.
        while(fStartTime + fPlayTime >= Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;
            
            m_MailList.transform.localPosition = Vector3.Lerp(startPos, endPos, t);

            yield return new WaitForEndOfFrame();
        }

        m_bPlayAnim = false;

        // The page wraps around. With 3 pages, next from 2 hits the equality branch and gives 3,
        // next from 3 gives 4 % 3 = 1, and previous from 1 gives 0, which becomes the last page 3.
        if (bNext) 
            m_nPage = m_nPage+1 != m_nMaxPage ? (m_nPage + 1) % m_nMaxPage : m_nMaxPage;
        else
            m_nPage = m_nPage - 1 != 0 ? (m_nPage - 1) % m_nMaxPage : m_nMaxPage;

        // 更新信件
        LoadMailList(false);
        // 設定瞬間效果
        m_MailList.dragEffect = UIDraggablePanel.DragEffect.None;
        // Momentum and spring stay off for the frame the panel is re-enabled, so the list snaps to
        // the home position ResetDragPanel set instead of animating there; the normal effect
        // returns after one frame.
        m_MailList.enabled = true;
        yield return new WaitForEndOfFrame();
        m_MailList.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
    }
    #endregion

    #region Anim
    /// <summary>
    /// Works as a toggle. If any slot holding mail is unchecked, all such slots are checked; only
    /// when every one was already checked does the second loop clear the checks. For example, with
    /// 3 mails and 2 checked, the third is checked and nothing is cleared.
    /// </summary>
    void ClickAllCheckBtn(GameObject obj)
    {
        if (m_bPlayAnim) return;

        bool bAllCheck = true;

        for (int i = 0; i < 100; ++i)
        { 
            MailObj mailObj = m_MailObjList[i];

            if (mailObj.lMailID > 0)
            {
                if (!mailObj.m_CheckPic.activeSelf)
                {
                    bAllCheck = false;
                    mailObj.m_CheckPic.SetActive(true);
                }
            }
        }

        if (bAllCheck)
        {
            for (int i = 0; i < 100; ++i)
            {
                MailObj mailObj = m_MailObjList[i];

                if (mailObj.m_CheckPic.activeSelf)
                {
                    mailObj.m_CheckPic.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Sends one delete request covering every checked slot that holds mail; the list itself is not
    /// redrawn here.
    /// </summary>
    void ClickAllDeleteBtn(GameObject obj)
    {
        if (m_bPlayAnim) return;

        List<long> lDelMailID = new List<long>();

        // 刪除 Check 打勾的信件
        for (int i = 0; i < 100; ++i)
        {
            MailObj mailObj = m_MailObjList[i];

            if (mailObj.lMailID > 0 && mailObj.m_CheckPic.activeSelf)
            {
                lDelMailID.Add(mailObj.lMailID);
            }
        }

        if (lDelMailID.Count > 0)
        {
            NetworkTask.PostPacket(
                new C2M_DeleteMail()
                {
                    lMaiIDs = lDelMailID.ToArray()
                });

            // 如果是刪除 正在讀的 信件 則關掉read
            if (m_MailData != null && lDelMailID.Contains(m_MailData.lID))
            {
                // If the open mail is among those deleted, m_MailData is cleared and the read
                // panel is closed.
                m_MailData = null;

                HideMailRead(null); // 關閉信件
            }
        }
    }

    void ClickAllMailBtn(GameObject obj)
    { 
        if (m_bPlayAnim) return;

        // Switching the filter returns to page 1 and requests the list from the server again.
        m_nPage = 1;
        m_bUnReadOnly = false;
        
        LoadMailList();
    }

    void ClickUnReadBtn(GameObject obj)
    {
        if (m_bPlayAnim) return;

        m_nPage = 1;
        m_bUnReadOnly = true;

        LoadMailList();
    }

    void ClickWriteMailBtn(GameObject obj)
    {
        if (m_bPlayAnim) return;

        HideReadAndShowWrite();
    }

    /// <summary>
    /// Chain of steps: hide read, then its callback shows write, and that callback fills in
    /// m_Receiver.
    /// </summary>
    public void HideReadAndShowWrite()
    {
        m_MailData = null; // 沒有正在看的信件

        HideMailRead(new MailShow.MailShowBack(ShowWriteAfterHideRead));
    }

    void ShowWriteAfterHideRead(bool bReadShow)
    {
        ShowMailWrite(new MailShow.MailShowBack(SetWriteReceiver));
    }

    /// <summary>
    /// Runs after the write panel finishes showing. A pending receiver name is copied in once and
    /// then cleared, so a later plain open leaves the field alone.
    /// </summary>
    void SetWriteReceiver(bool bShow)
    {
        if (bShow && m_Receiver != string.Empty)
        {
            m_MailWrite.m_Receiver.text = m_Receiver;
            m_Receiver = string.Empty;
        }
    }

    public void HideWriteAndShowRead()
    {
        HideMailWrite(new MailShow.MailShowBack(ShowReadAfterHideWrite));
    }

    void ShowReadAfterHideWrite(bool bWriteShow)
    { 
        ShowMailRead(null);
    }

    /// <summary>
    /// Each show and hide first pops a read or write entry from the top of the back-key stack, so
    /// at most one such entry is there at a time; a show then pushes its own entry.
    /// </summary>
    public void ShowMailRead(MailShow.MailShowBack t_MailShowBack)
    {
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_READ_OBJ ||
            MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }

        MainScreen.self.m_BackKeys.AddWnd(
            BackKeys.BackBtnType.NULL,
            BackKeys.BackBtnType.MAIL_WND_READ_OBJ);

        m_MailRead.MailShowHide(true, t_MailShowBack);
    }

    public void HideMailRead(MailShow.MailShowBack t_MailShowBack)
    {
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_READ_OBJ ||
            MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
        
        m_MailRead.MailShowHide(false, t_MailShowBack);
    }

    public void ShowMailWrite(MailShow.MailShowBack t_MailShowBack)
    {
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_READ_OBJ ||
            MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
        
        MainScreen.self.m_BackKeys.AddWnd(
            BackKeys.BackBtnType.NULL,
            BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ);

        // The send confirmation is hidden on each open, and the write button stays hidden while
        // the write panel is up until HideMailWrite shows it again.
        m_MailWrite.m_Warning.SetActive(false);
        m_MailWrite.MailShowHide(true, t_MailShowBack);
        m_WriteMailBtn.SetActive(false);
    }

    public void HideMailWrite(MailShow.MailShowBack t_MailShowBack)
    {
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_READ_OBJ ||
            MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
        
        m_MailWrite.MailShowHide(false, t_MailShowBack);
        m_WriteMailBtn.SetActive(true);
    }

    /// <summary>
    /// Deletes only the mail open in the read panel; when none is open it does nothing.
    /// </summary>
    public void ClickReadMailDelete()
    {
        if (m_MailData == null)
            return;

        C2M_DeleteMail protocol = new C2M_DeleteMail();

        protocol.lMaiIDs = new long[1];
        protocol.lMaiIDs[0] = m_MailData.lID;

        NetworkTask.PostPacket(protocol);

        // 沒有在看信件
        m_MailData = null;

        HideMailRead(null);
    }
    #endregion

    #region LoadMail
    /// <summary>
    /// Selects slot nIndex and deselects every other slot; an index outside 0..99 changes nothing.
    /// </summary>
    public void ClickMail(int nIndex)
    { 
        if (nIndex >= 0 && nIndex < 100)
        {
            for (int i = 0; i < 100; ++i)
            {
                MailObj mailObj = m_MailObjList[i];

                mailObj.SetState(i == nIndex);
            }
        }
    }

    /// <summary>
    /// With flag true, it requests the current page and filter from the server and waits for the
    /// reply. With flag false, it wraps the cached titles and counts in a local reply object and
    /// redraws at once.
    /// </summary>
    public void LoadMailList(bool flag = true)
    {
        if (m_bLoading) return;

        if (flag)
        {
            m_bLoading = true;

            NetworkTask.PostPacket(
                new C2M_LoadMailList()
                {
                    bUnReadOnly = m_bUnReadOnly,
                    nPage = m_nPage
                });
        }
        else
        {
            m_bLoading = true;

            M2C_LoadMailList protocol = new M2C_LoadMailList();

            protocol.DBMailList = m_DBMailList;
            protocol.nPage = m_nPage;
            protocol.bUnReadOnly = m_bUnReadOnly;
            protocol.nTotalCnt = m_nTotalCnt;

            UpdateMailList(protocol);
        }
    }

    // 更新信件列表
    public void UpdateMailList(M2C_LoadMailList protocol)
    {
        // Clearing the guard here releases both a server load and the synchronous local redraw
        // from LoadMailList(false).
        m_bLoading = false;
        
        m_nPage = protocol.nPage;
        m_nTotalCnt = protocol.nTotalCnt;
        m_bUnReadOnly = protocol.bUnReadOnly;

        // Only the button for the other filter is shown, so the pair acts as one switch.
        if (m_bUnReadOnly)
        {
            m_AllMailBtn.SetActive(true);
            m_UnReadBtn.SetActive(false);
        }
        else
        {
            m_AllMailBtn.SetActive(false);
            m_UnReadBtn.SetActive(true);
        }

        // The page count is the ceiling of total / 100. For example, 250 mails give 2, then 3
        // after the remainder check, and 0 mails give 0.
        int nMaxPage = protocol.nTotalCnt / 100;

        if ((protocol.nTotalCnt % 100) > 0)
            ++nMaxPage;

        m_nMaxPage = nMaxPage;
        UpdatePage();

        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE> lTitles = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE>();

        lTitles = protocol.DBMailList.ToList<TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE>();
        // Negating CompareTo sorts by lCTime in descending order, so the newest mail comes first.
        lTitles.Sort(delegate(TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE x, 
                              TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE y) 
                              { return -x.lCTime.CompareTo(y.lCTime); });

        m_DBMailList = lTitles.ToArray();

        TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE[] aTitles = GetPageMailTitles();

        // 設定拉動列表
        ResetDragPanel(nMaxPage > 1, aTitles.Length);

        // Slots past the page's title count get lMailID 0, which the check and delete handlers
        // treat as empty.
        for (int i = 0; i < 100; ++i)
        {
            MailObj mailObj = m_MailObjList[i];

            if (i < aTitles.Length)
            {
                mailObj.SetData(aTitles[i]);
                mailObj.SetState(false);

                mailObj.gameObject.SetActive(true);
            }
            else
            { 
                mailObj.lMailID = 0;
                mailObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Slices the cached titles for m_nPage, capped at the array length. With 250 titles, page 2
    /// covers indexes 100 to 199 and page 3 covers 200 to 249.
    /// </summary>
    TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE[] GetPageMailTitles()
    {
        List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE> lDataInfo = new List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_MAIL_TITLE>();

        int MAX = m_nPage * 100 > m_DBMailList.Length ? m_DBMailList.Length : m_nPage * 100;
        
        for (int i = (m_nPage - 1) * 100; i < MAX; ++i)
        { 
            lDataInfo.Add(m_DBMailList[i]);
        }

        return lDataInfo.ToArray();
    }

    /// <summary>
    /// Puts the list back at its home position and clip range, then sets the drag axes. Sideways
    /// dragging is allowed only with more than one page, and vertical only when more than five
    /// titles are shown.
    /// </summary>
    void ResetDragPanel(bool bDragX, int nObjCout)
    {
        m_MailList.transform.localPosition = new Vector3(0, -40, -50);

        m_MailListPanel.clipRange = new Vector4(0.0f, 25.0f, 720.0f, 650.0f);

        if (bDragX)
        {
            m_AssignArrowL.SetActive(true);
            m_AssignArrowR.SetActive(true);

            m_MailList.m_DragOption = UIDraggablePanel.DragOption.OneDirection;
            m_MailList.scale = new Vector3(1, nObjCout > 5 ? 1 : 0, 0);
        }
        else
        {
            m_AssignArrowL.SetActive(false);
            m_AssignArrowR.SetActive(false);

            m_MailList.m_DragOption = UIDraggablePanel.DragOption.None;
            m_MailList.scale = new Vector3(0, nObjCout > 5 ? 1 : 0, 0);
        }

        m_MailList.enabled = true;
    }

    void UpdatePage()
    {
        m_MailCount.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_MAIL_CNT_), m_nTotalCnt.ToString());
        // A zero page count is shown as 1, so an empty mailbox reads 1/1.
        m_MailPage.text = m_nPage + "/" + (m_nMaxPage == 0 ? 1 : m_nMaxPage);
    }
    #endregion

    #region OpenMail
    /// <summary>
    /// Stores the received mail, then hides whichever panel is up. The callback UpdateMailRead
    /// fills and shows the read panel only after that hide finishes. A reply without a mail is
    /// ignored.
    /// </summary>
    public void OpenMail(M2C_LoadMailData protocol)
    {
        if (protocol.aMail == null)
            return;

        if (m_MailRead != null)
        {
            m_MailData = protocol.aMail;

            if (m_MailWrite.m_bShow)
            {
                HideMailWrite(new MailShow.MailShowBack(UpdateMailRead));
            }
            else
            {
                HideMailRead(new MailShow.MailShowBack(UpdateMailRead));
            }
        }
    }

    public void UpdateMailRead(bool bShow)
    {
        if (m_MailRead != null && m_MailData != null)
        {
            m_MailRead.UpdateMail(m_MailData);

            ShowMailRead(null);
        }
    }

    // 等待 傳信結果
    public void SendMailResult(M2C_SendMail protocol)
    {
        // Only code 1 clears and hides the write panel. Every other code only shows an alert, and
        // 0 and unlisted codes share the send-fail text.
        switch (protocol.cResult)
        {
            case 0:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_FAIL_), null, false);
                break;
            case 1:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_SUC_), null, false);

                if (m_MailWrite != null)
                {
                    m_MailWrite.ResetAll();
                    HideMailWrite(null);
                }

                break;
            case 2:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_NONEXIST_), null, false);
                break;
            case 3:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_PLEASE_WRITE_TITLE), null, false);
                break;
            case 4:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_PLEASE_WRITE_CONTENT), null, false);
                break;
            case 5:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_MONEY_NOTENOUGH), null, false);
                break;    
            default:
                AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString((uint)UISTRING._WND_MAIL_SEND_FAIL_), null, false);
                break;
        }
    }

    // 打開/關掉
    public void ObjShow()
    {
        // Toggles based on m_bShow; the bool overload does the actual work.
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }

    // 單純開關
    public void ObjShow(bool bShow)
    { 
        if (bShow)
        {
            MainScreen.self.ChangeTitleAndBg((uint)UISTRING._WND_MAIL_TITLE, "mainscreen_title_redpurple", string.Empty, string.Empty);

            Open();
        }
        else
        {
            Close();
        }
    }

    public void Open()
    {
        // Every open starts on page 1 with all mail, builds the pool on the first call and
        // requests the list.
        m_nPage = 1;
        m_bUnReadOnly = false;

        Init();
        LoadMailList();

        StartCoroutine(LateSound());
    }
    /// <summary>
    /// Plays the open sound after five end-of-frame waits rather than on the calling frame.
    /// </summary>
    IEnumerator LateSound()
    {
        for(int i =0;i<5;i++)
            yield return new WaitForEndOfFrame();

        GData.soundManager.PlaySound("click_normal");
    }

    public void Close()
    {
        // Only deactivates this object; the child panels and back-key entries are left as they
        // are.
        this.gameObject.SetActive(false);
    }
    #endregion
}
