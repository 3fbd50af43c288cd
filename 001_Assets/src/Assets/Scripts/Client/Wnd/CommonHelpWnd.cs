/*
 * Shows a help window with a title and body text loaded from a prefab. Its return button runs the
 * optional callback and then destroys the window.
 */
using UnityEngine;
using TELRELIN;

public class CommonHelpWnd : MonoBehaviour
{
    public UILabel m_Title;
    public UILabel m_Text;
	public GameObject m_Return;
	public GameObject m_CommonHelpWnd;

	public delegate void OnCallBack();
	public OnCallBack OnReturnBack;

    // Use this for initialization
    void Start()
    {
		UIEventListener.Get(m_Return).onClick += OnReturnBtn;

    }

    // Update is called once per frame
    void Update()
    {

    }

	/// <summary>  
    /// 创建提示。  
    /// </summary>  
	public static CommonHelpWnd Create(Transform parentTrans, Vector3 localPos, string pTitle, string pText, OnCallBack tOnReturnBack)
	{
        CommonHelpWnd comp = GData.dataLoadManager.LoadObject("CommonHelpWnd", "ResGUI/CommonWnd/").GetComponent<CommonHelpWnd>();
		comp.transform.parent = parentTrans;
		comp.transform.localPosition = localPos;
		// Unlike AlertYesNo.Create, Init runs here before the object is activated.
		comp.Init(pTitle, pText, tOnReturnBack);
		NGUITools.SetActive(comp.gameObject, true);
		return comp;
	}

    /// <summary>  
    /// 初始化提示。  
    /// </summary>  
	public void Init(string pTitle, string pText, OnCallBack tOnReturnBack)
	{		
		// Stored so that Destroy can remove the whole window, not only this component.
		m_CommonHelpWnd = this.gameObject;
		m_Title.text = pTitle;
		m_Text.text = pText;
		OnReturnBack = tOnReturnBack;
	}

    /// <summary>  
    /// 返回事件处理。  
    /// </summary>  
	void OnReturnBtn(GameObject obj)
	{	
		// The callback runs before Destroy is requested, so it can still read the window's labels.
		if(OnReturnBack != null)
		{
			OnReturnBack();
		}
		
		Destroy();
	}

    /// <summary>  
    /// 销毁。  
    /// </summary>  
	public void Destroy()
	{
		if(m_CommonHelpWnd != null)
		{
			Destroy(m_CommonHelpWnd);
		}
		Destroy(this);
	}
}
