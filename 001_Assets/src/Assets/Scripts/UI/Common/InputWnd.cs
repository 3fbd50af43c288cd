/*
 * Shows a modal text-input dialog built from a loaded prefab. A static factory loads one of three
 * prefabs, parents and positions it, activates it, and then calls Init to fill the labels, seed
 * the fields and store the callbacks. Start hooks the OK, Cancel and backdrop clicks. OK collects
 * the text of whichever input fields exist and passes a single string to OnOkBack when there are
 * at most one, or an array to OnOkBack_MultiVers when there are two. OK and Cancel both destroy
 * the window straight after.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;

public class InputWnd : MonoBehaviour {
    public UILabel	m_Title;
    public UILabel	m_Text;
    public UIInput	m_Input;
    /// <summary>
    /// A null second field puts the window in single-field mode, and OnOK uses that to choose which
    /// callback fires.
    /// </summary>
    public UIInput	m_Input2; // 2번째 입력필드
    public GameObject	m_OK;
    public GameObject	m_Cancel;
    public OnCallBack	OnOkBack;
    public OnCallBack	OnCancelBack;
    public OnCallBack_MultiVers OnOkBack_MultiVers;	// 사용자 입력을 (가변수) 형태로 반환
    
    public GameObject 	m_Black;

    public delegate void OnCallBack( string pString );
    public delegate void OnCallBack_MultiVers( string[] pString );	// 사용자 입력을 (가변수) 형태로 반환

    void Start () {
		GData.soundManager.PlaySound( "tip_confirm", "ResDATA/SOUND", false );
        UIEventListener.Get(m_OK).onClick += OnOK;
        UIEventListener.Get(m_Cancel).onClick += OnCancel;

		// Clicking the backdrop closes the window without any callback.
		UIEventListener.Get( m_Black ).onClick += Destroy;
    }

	public static InputWnd Create( Transform parentTrans, Vector3 localPos, string pTitle, string pText, string pInput, OnCallBack tOnOKBack, OnCallBack tOnCancelBack = null, int nMaxChar = -1 ) {
		InputWnd tempWnd = GData.dataLoadManager.LoadObject("InputWnd", "ResGUI/CommonWnd/").GetComponent<InputWnd>();
		// With this reference cleared, OnOK collects at most one value and always routes it to
		// OnOkBack.
		tempWnd.m_Input2 = null; // the one-line prefab has no second field
		tempWnd.transform.parent = parentTrans;
		tempWnd.transform.localPosition = localPos;
		NGUITools.SetActive( tempWnd.gameObject, true );
		tempWnd.Init( pTitle, pText, pInput, null, tOnOKBack, null, tOnCancelBack, nMaxChar );
		return tempWnd;
	}

	// 2개의 입력 필드 지원
	public static InputWnd Create_2lines( Transform parentTrans, Vector3 localPos, string pTitle, string pText, string pInput1, string pInput2, OnCallBack_MultiVers tOnOKBack, OnCallBack tOnCancelBack, int nMaxChar = -1 ) {
		InputWnd tempWnd = GData.dataLoadManager.LoadObject("InputWnd_2lines", "ResGUI/CommonWnd/").GetComponent<InputWnd>();
		tempWnd.transform.parent = parentTrans;
		tempWnd.transform.localPosition = localPos;
		NGUITools.SetActive( tempWnd.gameObject, true );
		// The single-string OK callback is null here, because with two fields OnOK only calls the
		// array form.
		tempWnd.Init( pTitle, pText, pInput1, pInput2, null, tOnOKBack, tOnCancelBack, nMaxChar );
		return tempWnd;
	}

	// 2개의 입력 필드 지원
	public static InputWnd Create_AgeCheck( Transform parentTrans, Vector3 localPos, OnCallBack_MultiVers tOnOKBack, OnCallBack tOnCancelBack, int nMaxChar = -1 ) {
		InputWnd tempWnd = GData.dataLoadManager.LoadObject("AgeCheckWnd", "ResGUI/CommonWnd/").GetComponent<InputWnd>();
		tempWnd.transform.parent = parentTrans;
		tempWnd.transform.localPosition = localPos;
		NGUITools.SetActive( tempWnd.gameObject, true );
		tempWnd.Init( string.Empty, string.Empty, string.Empty, string.Empty, null, tOnOKBack, tOnCancelBack, nMaxChar );
		return tempWnd;
	}

    /// <summary>
    /// A null initial text leaves that field's prefab text untouched. Each call replaces all three
    /// callbacks.
    /// </summary>
    public void Init( string pTitle, string pText, string pInput1, string pInput2, OnCallBack tOnOKBack, OnCallBack_MultiVers tOnOkBack_MultiVers, OnCallBack tOnCancelBack, int nMaxChar = -1 ) {
        m_Title.text = pTitle;
        m_Text.text = pText;
        if( m_Input != null && pInput1 != null ) {
            m_Input.defaultText	= pInput1;
			m_Input.text		= pInput1;
        }
		if( m_Input2 != null && pInput2 != null ) {
			m_Input2.defaultText	= pInput2;
			m_Input2.text			= pInput2;
		}
        OnOkBack 		= tOnOKBack;
        OnCancelBack 	= tOnCancelBack;
		OnOkBack_MultiVers = tOnOkBack_MultiVers;
		// Only the first field gets the limit, and a negative value is stored as 0; for example -1
		// becomes 0 and 12 stays 12.
		m_Input.maxChars = nMaxChar >= 0 ? nMaxChar : 0;
    }

    void OnOK( GameObject obj ) {
		List<string> tmpList = new List<string>();
		// 가변수 확인
		if( m_Input != null ) {
			tmpList.Add( m_Input.text );
		}
		if( m_Input2 != null ) {
			tmpList.Add( m_Input2.text );
		}
		GData.soundManager.PlaySound( "click_next", "ResDATA/SOUND", false );
		// 가변수 파싱
		if( tmpList.Count <= 1 ) {
			if( OnOkBack != null ) {
				OnOkBack( tmpList.Count == 1 ? tmpList[0] : string.Empty );
			}
		}
		else if( OnOkBack_MultiVers != null ) {
			OnOkBack_MultiVers( tmpList.ToArray() );
		}

		// The window closes even when no callback is set.
		Destroy(null);
    }

    void OnCancel( GameObject obj ) {
		GData.soundManager.PlaySound( "click_cancel", "ResDATA/SOUND", false );
		if( OnCancelBack != null ) {
            // Cancel reports the first field's current text, not the text it was seeded with.
            OnCancelBack( m_Input.text );
        }
        Destroy(null);
    }

    public void Destroy(GameObject obj) {
        // DestroyImmediate removes the window inside the click handler, so nothing on it runs
        // afterward.
        GameObject.DestroyImmediate(gameObject);
    }

    void InputNameTooLong() {

    }

}
