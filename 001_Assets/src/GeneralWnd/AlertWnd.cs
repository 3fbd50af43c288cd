/*
 * Shows a single-button alert whose text background stretches to fit the text. Create and
 * CreateNoNetworkVer load a prefab, place it under the given parent and call Init. Init sets the
 * text, resizes the frame through SetBgWH and styles the OK button. Pressing OK plays a sound and
 * runs OnOkBack. Unless SetAutoDestroy(false) was called, it then destroys the window's game
 * object.
 */
using UnityEngine;
using TELRELIN.GameData;

// 通用警告視窗
public class AlertWnd : GeneralWnd<AlertWnd> {
	public GameObject	m_OK;			// 確定按鈕
	public UILabel		m_Text;			// 內文
	public UISprite		m_CommentBg;    // 內文背景
					
	public GameObject	m_MoveUpObj;	// 視窗長度異動移動的物件A
	public GameObject	m_MoveDownObj;	// 視窗長度異動移動的物件B

	public OnCallBack	OnOkBack;

	private GameObject	self;
	private bool m_bAutoDestroy = true; // 關閉時是否會自動刪除
	
	void Start () {
		// 音效
		GData.soundManager.PlaySound("tip_confirm", "ResDATA/SOUND");

        UIEventListener.Get(m_OK).onClick += OnOK;
	}

	/// <summary>
	/// Holding K recomputes the background size each frame.
	/// </summary>
	void Update () {
		if(Input.GetKey(KeyCode.K)) {
			SetBgWH();
		}
	}

	public static new AlertWnd Create(Transform parentTrans, Vector3 localPos, string pText, OnCallBack tOnOKBack = null, bool bCancel = false) {
		GeneralWnd<AlertWnd>.Create("AlertWnd", "ResGUI/CommonWnd/");
		m_Self.transform.parent = parentTrans;
		m_Self.transform.localPosition = localPos;
		m_Self.Init(pText, tOnOKBack, bCancel);
		NGUITools.SetActive(m_Self.gameObject, true);
		return m_Self;
	}

	// 專門給 NoNetWorking 的生成版本
	public static AlertWnd CreateNoNetworkVer(Transform parentTrans, Vector3 localPos, OnCallBack tOnOKBack) {
		AlertWnd wnd = GData.dataLoadManager.LoadObject("AlertWndNoNetwork", "ResGUI/CommonWnd/").GetComponent<AlertWnd>();
		wnd.transform.parent = parentTrans;
		wnd.transform.localPosition = localPos;
		// Keeps the text already in the prefab's label, and gets a red OK button because bCancel
		// is false.
		wnd.Init(wnd.m_Text.text, tOnOKBack, false);
		wnd.gameObject.SetActive(true);
		return wnd;
	}

	public void Init(string pText, OnCallBack tOnOKBack, bool bCancel = false, bool bNoFrameChange = false) {
        self = this.gameObject;
		m_Text.text = pText;
		if(!bNoFrameChange) {
			SetBgWH();
		}
		OnOkBack = tOnOKBack;

		// 按紐色系改變
		UIImageButton imageButton = m_OK.GetComponent<UIImageButton>();
		// bCancel gives black sprites; otherwise the sprites are red, unless bNoFrameChange is
		// set, which keeps the prefab's sprites.
		if(imageButton != null) {
			if(bCancel) {
				imageButton.normalSprite = "BtnBlack";
				imageButton.hoverSprite = "BtnBlack";
				imageButton.pressedSprite = "BtnBlack";
			} else if(!bNoFrameChange) {
				imageButton.normalSprite = "BtnRed";
				imageButton.hoverSprite = "BtnRed";
				imageButton.pressedSprite = "BtnRed";
			} 
			imageButton.target.spriteName = imageButton.normalSprite;					// 強制換按鈕圖案
			imageButton.target.MakePixelPerfect();										// 強制依圖片自動修飾成堪排的尺寸
		}
	}

	/// <summary>
	/// Grows the background to the label's height and pushes the two move objects apart by the same
	/// extra amount. relativeSize is in units of the label's scale. With relativeSize.y 5 and
	/// scale.y 20, fOutY is (5 - 2) * 20 = 60, and the background becomes 100 plus its top and
	/// bottom border tall. The objects then sit at y +30 and -30. Text of two units or less leaves
	/// everything unchanged.
	/// </summary>
	public void SetBgWH() {
		Transform trans = m_CommentBg.transform;
		Transform transText = m_Text.transform;
		// 保持 Outline 位置 
		Vector3 vOutlineLocalPos = transText.localPosition;
		Vector3 vOutlineScale = transText.localScale;
		// 取得文字欄位大小 = 填入值 * 文字放大比例
		Vector3 vSize = (Vector3)m_Text.relativeSize;
		// 防呆，大小上限
		if(vSize.y <= 2) {
			return;
		}
		// 背景尺寸
		vSize.x = (float)(trans.localScale.x);
		// 上下多出的距離
		float fOutY = (vSize.y - 2) * (vOutlineScale.y);
		// 尺寸調整, 調整完後再加厚度判斷值
		vSize.y *= vOutlineScale.y;
		vSize.y += (m_CommentBg.border.y + m_CommentBg.border.w);
		vSize.z = 1.0f;
		trans.localScale = vSize;
        // 按鈕基準位置不變，上下推移
        if (m_MoveUpObj != null)
        {
			m_MoveUpObj.transform.localPosition = new Vector3(0.0f, fOutY / 2, 0.0f);
        }
        if (m_MoveDownObj != null)
        {
			m_MoveDownObj.transform.localPosition = new Vector3(0.0f, -fOutY / 2, 0.0f);
        }
	}

	//--------------------------------------------
	// 設定自動刪除
	// bAuto: 是否自動刪除
	//--------------------------------------------
	/// <summary>
	/// 設定是否會自動刪除
	/// </summary>
	/// <param name="bAuto"></param>
	public void SetAutoDestroy(bool bAuto){
		m_bAutoDestroy = bAuto;
	}

	// 確定按鈕
	void OnOK(GameObject obj) {
		GData.soundManager.PlaySound("click_next", "ResDATA/SOUND");
		if(OnOkBack != null) {
			OnOkBack();
		}
		if(m_bAutoDestroy){
			Destroy();
		}
	}

	// 刪除自己的
	public void Destroy() {
		// 自己的物件
		if(self != null){
			Destroy(self);
		}
		// 視窗上的
		Destroy(this);
	}

	//-----------------------------------------------------------------
	// Call Back 定義
	//-----------------------------------------------------------------
	public delegate void OnCallBack();
}
