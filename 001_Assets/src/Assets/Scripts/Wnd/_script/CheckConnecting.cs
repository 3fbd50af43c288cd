/*
 * Probes internet reachability through a throwaway GameObject placed under the main panel: Create
 * builds it, stores the target, callback and payload, then runs CheckConn at once. On success the
 * callback gets the stored payload and the object destroys itself. On failure a no-network alert
 * is shown with CheckConn as its retry action, so the check repeats until it passes.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class CheckConnecting : MonoBehaviour
{
    public enum TestTarget : int
    {
        GOOGLE = 0,
        BAIDU,
        FY_LOCAL_NETWORK
    }

    public WWWResLoader.LoadResBack m_SuccessCallBack;
    public object m_obj;
    public TestTarget m_TestTarget;

    /// <summary>
    /// CheckConn runs before this returns, so when the probe succeeds the returned component is
    /// already queued for destruction (Unity defers Destroy to the end of the frame).
    /// </summary>
    public static CheckConnecting Create(TestTarget target, WWWResLoader.LoadResBack SuccessCallBack, object obj = null)
    {
        GameObject go = new GameObject();
        go.name = "CheckConnecting";
        go.transform.parent = GData.m_MainPanel.transform;
        go.transform.localPosition = Vector3.zero;
        CheckConnecting cc = go.AddComponent<CheckConnecting>();
        cc.SetData(target, SuccessCallBack, obj);
        cc.CheckConn();

        return cc;
    }

    public void SetData(TestTarget target, WWWResLoader.LoadResBack SuccessCallBack, object obj)
    {
        m_SuccessCallBack = SuccessCallBack;
        m_obj = obj;
        m_TestTarget = target;
    }

    public void CheckConn()
    {
        if (IsInternetConnection(m_TestTarget))
        {
            Debug.Log("CheckConn true");
            if (m_SuccessCallBack != null)
            {
                m_SuccessCallBack(m_obj);
                Debug.Log("CheckConn true 2, is not null");
            }
            Destroy(gameObject);
            return;
        }

        // Every target, and any value outside the enum, falls through to the same alert, whose
        // retry calls CheckConn again.
        switch(m_TestTarget)
        {
            case TestTarget.GOOGLE:
            case TestTarget.BAIDU:
            case TestTarget.FY_LOCAL_NETWORK:            
            default:
                AlertWnd.CreateNoNetworkVer(transform, new Vector3(0f, 0f, -1590f), CheckConn);
                break;
        }
        
    }

    public static bool IsInternetConnection(TestTarget target)
    {
        // Only BAIDU gets its own URL; GOOGLE and FY_LOCAL_NETWORK both use the Google address.
        WWW www = new WWW(target == TestTarget.BAIDU ? "http://www.baidu.com/" : "http://www.google.com");

        while (www.isDone)
        { /* Do nothing */ }

        // Success means the request reports no error text, null or empty.
        return string.IsNullOrEmpty(www.error);
    }
}
