/*
 * Shows a hero picker as a pop-up that wraps a HeroSelectWnd and passes the chosen heroes to a
 * caller's delegate. Create keeps one instance in the static self, replacing any earlier one, and
 * Init builds the inner list with GetHeroListData as its callback. With a limit of one, the first
 * selection the list reports is forwarded and the pop-up closes. With a larger limit, selections
 * are only stored until the confirm button forwards them. Every close path goes through BackKeys
 * rather than destroying the object here.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

public class AlertHeroSelectWnd : MonoBehaviour {

    private enum SendType {
		CLICK_AND_DESTROY,		// 按下單一英雄時回傳並關閉畫面
		CONFIRM_AND_DESTROY,	// 點擊確定按鈕回傳並關閉畫面
	}

	public static AlertHeroSelectWnd self;

	// Skin
	public UIButton		m_ConfirmBtn;		// 確定按鈕
	public UIButton		m_CancelBtn;		// 取消按鈕
	public GameObject	m_Background;		// 背景

	// Other
	int m_nSelectLimit;						// 選取限制
	SendType m_SendType = SendType.CLICK_AND_DESTROY;						// 回傳方式

	public HeroSelectWnd m_HeroSelectWnd;	// 英雄列表畫面

	HeroSelectWnd.ClickDelegate m_ClickD;
	List<DB_HERO_DATA> m_HeroList = new List<DB_HERO_DATA>();

	void Start () {
		UIEventListener.Get(m_ConfirmBtn.gameObject).onClick 	+= ClickConfirm;
		UIEventListener.Get(m_CancelBtn.gameObject).onClick 	+= ClickCancel;

		// 關閉背景事件
		UIEventListener.Get(m_Background).onClick += DestroyWnd;
	}


	public static AlertHeroSelectWnd Create(Transform parentTrans, Vector3 localPos, HeroSelectWnd.WndSize wndSize, int nSelectLimit, HeroSelectWnd.HeroNumType heroNumType, HeroSelectWnd.ClickDelegate clickD, HeroSelectWnd.FilterType filterType){
		if(AlertHeroSelectWnd.self != null){
			GameObject.DestroyImmediate(AlertHeroSelectWnd.self.gameObject);
		}

		// A limit of zero or less becomes 1, so Init picks the click-and-close mode.
		if(nSelectLimit <= 0)
		{
			nSelectLimit = 1;
		}

		AlertHeroSelectWnd wnd = GData.dataLoadManager.LoadObject("AlertHeroSelectWnd", "ResGUI/CommonWnd/").GetComponent<AlertHeroSelectWnd>();
		NGUITools.SetActive(wnd.gameObject, true);
		self = wnd;
		wnd.transform.parent = parentTrans;
		wnd.transform.localPosition = localPos;

		// 回傳委派
		wnd.m_ClickD = clickD;

		wnd.Init(wndSize, nSelectLimit, heroNumType, clickD, filterType);

		return wnd;
	}

	// 初始化
	void Init(HeroSelectWnd.WndSize wndSize, int nSelectLimit, HeroSelectWnd.HeroNumType heroNumType, HeroSelectWnd.ClickDelegate clickD, HeroSelectWnd.FilterType filterType){
		if(m_HeroSelectWnd != null){
			Destroy(m_HeroSelectWnd.gameObject);
		}

		// The inner list reports selections to GetHeroListData, not to the caller's delegate; if
		// it cannot be created, the pop-up closes and Init stops.
		m_HeroSelectWnd = HeroSelectWnd.Create(this.transform, new Vector3(0,0,-1), wndSize, nSelectLimit, heroNumType, GetHeroListData, filterType);
		if(m_HeroSelectWnd == null){
			DestroyWnd(null);
			return;
		}
		m_ClickD = clickD;

		m_nSelectLimit = nSelectLimit;
		m_HeroList = m_HeroSelectWnd.GetSelectedHeroData();

		// 寬廣模式
		if(m_nSelectLimit == 1)
		{
			m_SendType = SendType.CLICK_AND_DESTROY;
			m_ConfirmBtn.gameObject.SetActive(false);
			m_CancelBtn.gameObject.SetActive(false);
		}
		// 壓空模式
		else
		{
			if(wndSize == HeroSelectWnd.WndSize.ROWS_4){
				m_ConfirmBtn.gameObject.SetActive(false);
				m_CancelBtn.gameObject.SetActive(false);
			}
			else if(wndSize == HeroSelectWnd.WndSize.ROWS_2){
				m_ConfirmBtn.transform.localPosition = new Vector3(0, -300, m_ConfirmBtn.transform.localPosition.z);
				m_CancelBtn.transform.localPosition = new Vector3(100, -300, m_CancelBtn.transform.localPosition.z);
			}
			m_SendType = SendType.CONFIRM_AND_DESTROY;
			m_ConfirmBtn.gameObject.SetActive(true);
			m_CancelBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Null from the list is ignored. In confirm mode the list is only stored for ClickConfirm; in
	/// click mode it is forwarded at once and the pop-up closes.
	/// </summary>
	void GetHeroListData(List<DB_HERO_DATA> list){
		if(list == null)
		{
			return;
		}

		m_HeroList = list;

		// 直接關閉時的回傳及關閉
		if(m_SendType == SendType.CLICK_AND_DESTROY)
		{
			if(m_ClickD != null){
				m_ClickD(m_HeroList);
			}

			// 關閉畫面
			DestroyWnd(null);
		}
	}

    void ClickConfirm(GameObject go){
        if (m_ClickD != null) {
            m_ClickD(m_HeroList);
        }

		// 關閉畫面
		DestroyWnd(null);
    }

	void ClickCancel(GameObject go){
		// Empties both the stored list and the inner list's selection, so a later confirm forwards
		// no heroes.
		m_HeroList.Clear();
		m_HeroSelectWnd.DeselectAll();
	}

	/// <summary>
	/// Closing is handed to BackKeys.PlayBack. The background click also lands here, so that path
	/// closes without calling the delegate.
	/// </summary>
	void DestroyWnd(GameObject go){
		BackKeys.self.PlayBack(null);
	}
}
