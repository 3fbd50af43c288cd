//------------------------------------------------------------------------------
//  標題畫面: 開始遊戲, 選擇伺服器, 輸入繼承碼, 選擇合服角色
//------------------------------------------------------------------------------

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;

/// <summary>
/// 標題畫面 (TitleTask.ShowTitleWnd 產生): 按鈕交給 TitleTask 登入
/// </summary>
public class TitleWnd : MonoBehaviour
{
    /// <summary>
    /// Set by whoever creates the window; every login action is handed to it.
    /// </summary>
    public TitleTask m_TitleTask;

    // 目前選擇的伺服器
    public static _CONNECTION_ m_CurrentConnection = null;

    // 頁面: 0 連線中 (不顯示按鈕), 1 輸入繼承碼, 2 選擇合服角色, 3 開始
    public GameObject m_PageContinueCode;
    public GameObject m_PageMergePlayer;
    public GameObject m_PageStart;

    // 開始頁
    public GameObject m_BtnStart;               // 點擊畫面開始
    public GameObject m_BtnContinueCode;        // 輸入繼承碼
    public GameObject m_BtnFBAcc;
    public GameObject m_BtnFBLogout;
    public GameObject m_OneTouchLabel;
    public GameObject m_OneTouchLabelCN;
    public UILabel m_SerSelect_IDPW;            // 伺服器名, 點擊換下一個伺服器

    // 繼承碼頁
    public UIInput m_ContinueCodeInput;
    public GameObject m_BtnContinueCodeOK;
    public GameObject m_BtnContinueCodeCancel;

    // 合服角色頁
    public UIGrid m_MergePlayerGrid;

    /// <summary>
    /// Maps each generated character button to the id it stands for; rebuilt on every
    /// ShowSelectMergePlayer call.
    /// </summary>
    private Dictionary<GameObject, long> m_MergePlayerIDs = new Dictionary<GameObject, long>();
    /// <summary>
    /// True from a Start click until login begins or another page is shown, so repeated clicks
    /// start only one coroutine.
    /// </summary>
    private bool m_bWaitStart = false;

    void Start()
    {
        // The static selection survives the window being recreated. Only the first time is it read
        // from the saved server index, falling back to _CONNECTION_.GetNewsetConnection when that
        // index has no table row.
        if (null == m_CurrentConnection)
        {
            m_CurrentConnection = _GAMEDATA_<uint, _CONNECTION_>.GetData((uint)PlayerPrefs.GetInt("ESTSServerIndex"));
            if (null == m_CurrentConnection)
            {
                m_CurrentConnection = _CONNECTION_.GetNewsetConnection();
            }
        }
        ShowServerName();

        UIEventListener.Get(m_BtnStart).onClick = OnStart;
        UIEventListener.Get(m_BtnContinueCode).onClick = OnContinueCode;
        UIEventListener.Get(m_SerSelect_IDPW.gameObject).onClick = OnSelectServer;
        UIEventListener.Get(m_BtnContinueCodeOK).onClick = OnContinueCodeOK;
        UIEventListener.Get(m_BtnContinueCodeCancel).onClick = OnContinueCodeCancel;
    }

    public void ShowPage(byte cPage)
    {
        // Page 0 keeps m_bWaitStart, so the connecting state does not cancel a pending start. Any
        // other page cancels it, and WaitAgreementAndStart then quits without logging in.
        if (0 != cPage)
        {
            m_bWaitStart = false;
        }
        // Page 0 matches none of these checks and so hides all three pages.
        NGUITools.SetActive(m_PageContinueCode, 1 == cPage);
        NGUITools.SetActive(m_PageMergePlayer, 2 == cPage);
        NGUITools.SetActive(m_PageStart, 3 == cPage);
    }

    /// <summary>
    /// 帳號伺服器要選合服後的角色: 每個角色一個按鈕
    /// </summary>
    public void ShowSelectMergePlayer(long[] cMergePlayers)
    {
        NetworkTask.DestroyConnectingObject();
        ShowPage(2);

        // Old buttons are destroyed before the new set is built, so calling this twice leaves only
        // one set.
        foreach (GameObject obj in m_MergePlayerIDs.Keys)
        {
            GameObject.Destroy(obj);
        }
        m_MergePlayerIDs.Clear();

        for (int i = 0; i < cMergePlayers.Length; i++)
        {
            // Each button is a bare UILabel showing the id number, with a BoxCollider added so
            // that it receives clicks.
            GameObject obj = new GameObject("MergePlayer" + i.ToString());
            obj.transform.parent = m_MergePlayerGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            UILabel label = obj.AddComponent<UILabel>();
            label.text = cMergePlayers[i].ToString();
            obj.AddComponent<BoxCollider>();
            UIEventListener.Get(obj).onClick = OnSelectMergePlayer;

            m_MergePlayerIDs.Add(obj, cMergePlayers[i]);
        }
        m_MergePlayerGrid.Reposition();
    }

    private void ShowServerName()
    {
        m_SerSelect_IDPW.text = (null == m_CurrentConnection) ? string.Empty : m_CurrentConnection.pName;
    }

    // 開始: 以這個伺服器存下的帳號登入 (沒有帳號時由帳號伺服器新建)
    private void OnStart(GameObject obj)
    {
        if (null == m_CurrentConnection || m_bWaitStart)
            return;

        m_bWaitStart = true;
        StartCoroutine(WaitAgreementAndStart());
    }

    // 使用條款下載完成後才能登入
    private IEnumerator WaitAgreementAndStart()
    {
        // Waits only while an agreement download exists and is unfinished; if m_Agreement is null,
        // it does not wait at all.
        while (null != WWWResLoader.m_Agreement && !WWWResLoader.m_Agreement.isDone)
        {
            yield return null;
        }

        if (!m_bWaitStart)
            yield break;

        m_bWaitStart = false;
        uint uServerID = m_CurrentConnection.id;
        // The account token is saved per server id, e.g. under the key "ESTSAccountToken3" for
        // server 3; it is empty when nothing was saved.
        string pAccount = PlayerPrefs.GetString("ESTSAccountToken" + uServerID.ToString());
        m_TitleTask.CheckArgeement(uServerID, pAccount, string.Empty, string.Empty);
    }

    private void OnSelectServer(GameObject obj)
    {
        IList<_CONNECTION_> list = _GAMEDATA_<uint, _CONNECTION_>.GetDataList();
        if (list.Count == 0)
            return;

        // Cycles forward and wraps at the end: index 2 of 3 gives 0. A selection missing from the
        // list gives -1, so the first entry is picked.
        int index = list.IndexOf(m_CurrentConnection);
        m_CurrentConnection = list[(index + 1) % list.Count];
        ShowServerName();
    }

    private void OnContinueCode(GameObject obj)
    {
        m_ContinueCodeInput.text = string.Empty;
        ShowPage(1);
    }

    private void OnContinueCodeOK(GameObject obj)
    {
        if (null == m_CurrentConnection || string.IsNullOrEmpty(m_ContinueCodeInput.text))
            return;

        // Hides every page while the code is being checked.
        ShowPage(0);
        m_TitleTask.C2A_InputContinueCode(m_ContinueCodeInput.text, m_CurrentConnection.pIP, m_CurrentConnection.wPort);
    }

    private void OnContinueCodeCancel(GameObject obj)
    {
        ShowPage(3);
    }

    private void OnSelectMergePlayer(GameObject obj)
    {
        long login_id;
        // Ignores clicks from objects that are not in the current button set.
        if (!m_MergePlayerIDs.TryGetValue(obj, out login_id))
            return;

        ShowPage(0);
        m_TitleTask.SelectMergePlayer(login_id);
    }
}
