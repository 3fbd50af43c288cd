/*
 * Shows a modal yes/no prompt loaded from a prefab. Create loads and activates it, and Init fills
 * in the text, titles and callbacks; Start then hooks up the OK and Cancel buttons and plays the
 * opening sound. SetBgWH stretches the background to fit the label and moves two anchor objects to
 * its edges. Each button handler runs its callback and then removes the window through Destroy,
 * unless SetAutoDestroy(false) was called.
 */
using UnityEngine;
using TELRELIN;

public class AlertYesNo : GeneralWnd<AlertYesNo>
{
    public UILabel m_Text;
    public UILabel m_OKTitle;
    public UILabel m_CancelTitle;
    public UISprite m_CommentBg;
    public UISprite m_CancelBG;
	public GameObject m_MoveUpObj;
	public GameObject m_MoveDownObj;

	public GameObject m_OK;
	public GameObject m_Cancel;
	
	public GameObject m_Point;
	public UILabel m_PointText;
	
	public GameObject m_Money;
	public UILabel m_MoneyText;
	
	public delegate void OnCallBack();
	public OnCallBack OnOkBack;
	public OnCallBack OnCancelBack;
	
	public GameObject m_ReturnBtn;
	/// <summary>
	/// Set by Init; when true, the return button closes the window without running the cancel
	/// callback.
	/// </summary>
	bool m_bReturn = false;
	
	/// <summary>
	/// The game object captured in Init and removed by Destroy; it stays null if Init never ran.
	/// </summary>
	GameObject self;
	
	bool m_bAutoDestroy = true;

    /// <summary>  
    /// 初始化。  
    /// </summary>  
    void Start()
    {
        GData.soundManager.PlaySound("tip_confirm", "ResDATA/SOUND");
		UIEventListener.Get(m_OK).onClick += OnOK;
		// Start runs after Create has already called Init, so the callbacks are in place before
		// either button can fire.
		UIEventListener.Get(m_Cancel).onClick += OnCancel;
    }
	
	/// <summary>  
    /// 创建AlertYesNo。  
    /// </summary>  
	public static AlertYesNo Create(Transform parentTrans, Vector3 localPos, string pText, OnCallBack tOnOKBack, OnCallBack tOnCancelBack = null,
		string pOKTitle = "", string pCancelTitle = "", bool bPoint = false, bool bMoney = false, bool bReturn = false)
	{
        AlertYesNo comp = GData.dataLoadManager.LoadObject("AlertYesNo", "ResGUI/CommonWnd/").GetComponent<AlertYesNo>();
		comp.transform.parent = parentTrans;
		comp.transform.localPosition = localPos;
		NGUITools.SetActive(comp.gameObject, true);
		comp.Init(pText, tOnOKBack, tOnCancelBack, pOKTitle, pCancelTitle, bPoint, bMoney, bReturn);
		return comp;
	}

    /// <summary>  
    /// 初始化AlertYesNo。  
    /// </summary>  
	public void Init(string pText, OnCallBack tOnOKBack, OnCallBack tOnCancelBack,
		string pOKTitle = "", string pCancelTitle = "", bool bPoint = false, bool bMoney = false, bool bReturn = false)
	{
		self = this.gameObject;
		m_Text.text = pText;
		SetBgWH();
		
		OnOkBack = tOnOKBack;
		OnCancelBack = tOnCancelBack;
		
		// This only moves the money widget; the next two lines hide both the point and money
		// widgets whatever the flags say.
		if(!bPoint && bMoney)
		{
			m_Money.transform.localPosition = new Vector3(150f, 120f, -1);
		}
		m_Point.SetActive(false);
		m_Money.SetActive(false);
		
		// The return button is wired to OnReturn only when a cancel callback exists and bReturn is
		// set.
		if(tOnCancelBack != null && bReturn)
		{
			UIEventListener.Get(m_ReturnBtn).onClick += OnReturn;
		}
		
		m_OKTitle.text = (pOKTitle == string.Empty ? TELRELIN.GameData._STRINGDATA_.GetString(46u) : pOKTitle);
        string cancel = TELRELIN.GameData._STRINGDATA_.GetString(47u);
        m_CancelTitle.text = (pCancelTitle == string.Empty ? cancel : pCancelTitle);

        // A custom cancel title other than string-table entry 47 switches the cancel button to a
        // different sprite.
        if (pCancelTitle != string.Empty && pCancelTitle != cancel)
        {
            m_CancelBG.SetIconEx("BtnPurpleSmall", "ui_common01", "ResDATA/ATLAS/");
        }
		
		m_ReturnBtn.SetActive(true);
		m_bReturn = bReturn;
	}

    /// <summary>  
    /// 改变背景宽高。  
    /// </summary>  
	public void SetBgWH()
	{
		Transform bgT = m_CommentBg.transform;
		Transform textT = m_Text.transform;
		Vector3 localPos = textT.localPosition;
		Vector3 localScale = textT.localScale;
		Vector3 textSize = m_Text.relativeSize;
		// When the label's relative height is 2 or less, the prefab's background size and anchor
		// positions are kept.
		if(textSize.y <= 2)
			return;
		
		textSize.x = bgT.localScale.x;

        // Example: a relative height of 4 and a label y-scale of 24 give height (4 - 2) * 24 = 48.
        // The background becomes 96 plus the top and bottom borders tall, and the anchors move to
        // y = 24 and y = -24.
        float height = (textSize.y - 2f) * localScale.y; 
        
		textSize.y *= localScale.y;

		textSize.y += (m_CommentBg.border.y + m_CommentBg.border.w);
		textSize.z = 1;

		bgT.localScale = textSize;

		m_MoveUpObj.transform.localPosition = new Vector3(0f, height / 2, 0f);
		m_MoveDownObj.transform.localPosition = new Vector3(0f, -height / 2, 0f);
	}

    /// <summary>  
    /// 改变自递销毁状态。  
    /// </summary>  
	public void SetAutoDestroy(bool bAuto)
	{
		// With false, the button handlers only run their callbacks, and the caller must call
		// Destroy itself.
		m_bAutoDestroy = bAuto;
	}

    /// <summary>  
    /// OK事件处理。  
    /// </summary>  
	void OnOK(GameObject obj)
	{
		GData.soundManager.PlaySound("click_next", "ResDATA/SOUND");
		if(OnOkBack != null)
		{
			OnOkBack();
		}
		if(m_bAutoDestroy)
		{
			Destroy();
		}
	}

    /// <summary>  
    /// Cancel事件处理。  
    /// </summary>  
	void OnCancel(GameObject obj)
	{
		// The confirm sound plays when a cancel callback exists and the title differs from the
		// default entry 47; otherwise the cancel sound plays.
		if (null != OnCancelBack && m_CancelTitle.text != TELRELIN.GameData._STRINGDATA_.GetString(47u)) GData.soundManager.PlaySound("click_next", "ResDATA/SOUND");
		else GData.soundManager.PlaySound("click_cancel", "ResDATA/SOUND");
		if(OnCancelBack != null)
		{
			OnCancelBack();
		}		
		if(m_bAutoDestroy)
		{
			Destroy();
		}
	}
	
	void OnReturn(GameObject obj)
	{
		if(!m_bReturn && OnCancelBack != null)
		{
			OnCancelBack();
		}
			
		GData.soundManager.PlaySound("click_cancel", "ResDATA/SOUND");

		if(m_bAutoDestroy)
		{
			Destroy();
		}
	}
	
    /// <summary>  
    /// 销毁。  
    /// </summary>  
	public void Destroy()
	{
		if(self != null)
		{
			Destroy(self);
		}
		Destroy(this);
	}
}
