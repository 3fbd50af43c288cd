/*
 * Name-entry panel for role creation. On first show it picks the logo and background art for the
 * country, caps input at 8 characters and wires the two buttons. On every show it clears the text
 * field. The decide button checks the text with CanUseName and passes an accepted name to the
 * m_ReturnName delegate. An empty or rejected name only sends note 5259 and leaves the panel open.
 * Cancel hands control back to m_CreateRoleWnd.ReSelect, or destroys the panel when no owner
 * window is set.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using Oblefen.Tasks;

public class InputNameWnd : MonoBehaviour
{
	public UIInput m_Input;
	public GameObject m_DecideBtn;
	public GameObject m_CancelBtn;

	/// <summary>
	/// Receives the accepted name; while it is null, an accepted name is passed to nobody.
	/// </summary>
	public ReturnName m_ReturnName;
	public CreateRoleWnd m_CreateRoleWnd;
	public UISprite m_Logo;
	public UISprite m_InputBG;

	/// <summary>
	/// Set only after a listed country has finished setup, so the art and button listeners are
	/// applied once.
	/// </summary>
	private bool m_bInit = false;
	private bool m_bShow = false;

	void Init()
	{
		if(!m_bInit)
		{
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.FY:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:

                    // m_Logo may be left unassigned; m_InputBG is used without a check and must be
                    // set for these countries.
                    if (m_Logo != null)
                        m_Logo.LoadAndSetIconEx("game_logo", "CreateRoleUI", "ResDATA/ATLAS/CreateRoleUse/", true, true);
                    m_InputBG.LoadAndSetIconEx("sign_out_bg", "CreateRoleUI", "ResDATA/ATLAS/CreateRoleUse/", true, true);
                    m_Input.maxChars = 8;
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:

                    if (m_Logo != null)
                        m_Logo.LoadAndSetIconEx("logo_ch", "uiWordForCH", "ResDATA/ATLAS/", true, true);
                    m_InputBG.LoadAndSetIconEx("playerlogin_ch", "uiWordForCH", "ResDATA/ATLAS/", true, true);
                    m_Input.maxChars = 8;
                    break;
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:

                    if (m_Logo != null)
                        m_Logo.gameObject.SetActive(false);
                    m_InputBG.LoadAndSetIconEx("playerlogin_jp", "uiWordForJP", "ResDATA/ATLAS/", true, true);
                    m_Input.maxChars = 8;
                    break;

                // Other countries return before the buttons are wired, and m_bInit stays false, so
                // Init runs again on every show.
                default:
                    return;
            }

			UIEventListener.Get(m_DecideBtn).onClick = DecideName;
			UIEventListener.Get (m_CancelBtn).onClick = CancelInputName;
		
			m_bInit = true;
		}
	}

	public void ObjShow()
	{
		// Toggles based on the last state passed to ObjShow(bool).
		if(m_bShow)
			ObjShow(false);
		else
			ObjShow(true);
	}

	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;

		if(bShow)	
		{
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);

			// Init runs before UpdateDate, so the first show also applies art and listeners; the
			// text is cleared on every show.
			Init();
			UpdateDate();
		}
		else
		{
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
		}
	}

	void UpdateDate()
	{
        m_Input.text = string.Empty;
	}

	public void DecideName(GameObject Obj)
	{
        // Empty text and a rejected name both send the same note, 5259.
        if (m_Input.text != string.Empty)
        {
            if(CanUseName(m_Input.text))
            {
                if (m_ReturnName != null)
                {
                    m_ReturnName(m_Input.text);
                }
            }
            else
            {
                MainTask.m_MainTask.SendNote(5259u, null);
            }
			
        }
        else
        {
            MainTask.m_MainTask.SendNote(5259u, null);
        }

	}

    /// <summary>
    /// Returns false at the first failing check, in this order: special characters, filtered words,
    /// reserved words, length over 16 as IsStringLengthOver measures it, equal to string 9, then
    /// SQL filter words. Only a name that passes all six is usable.
    /// </summary>
    private bool CanUseName(string pName)
    {
        // 특문 체크
        if (_GAMEDATA_.IsSpecialWord(pName))
        {
            return false;
        }
        // 필터 단어 체크
        if (_GAMEDATA_.IsFilterWord(pName))
        {
            return false;
        }
        // 예약어 체크
        if (_GAMEDATA_.IsReservedWord(pName))
        {
            return false;
        }
        // 글자 수 제한 체크
        if (_GAMEDATA_.IsStringLengthOver(pName, 16))
        {
            return false;
        }

        // 닉네임 기본값 체크
        if (pName == _STRINGDATA_.GetString(9))
        {
            return false;
        }

        // SQL 쿼리용 필터 단어 체크
        if (Utility.IsSQLFilterWord(pName))
        {
            return false;
        }

        return true;
    }

	void CancelInputName(GameObject go) 
	{
		if(m_CreateRoleWnd != null)
		{
			m_CreateRoleWnd.ReSelect(null);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Shows alert text 55 centred under the main panel at z -1500.
	/// </summary>
	void InputNameTooLong()
	{
		AlertWnd.Create(
			GData.m_MainPanel.transform,
			new Vector3(0.0f, 0.0f, -1500f),
			_STRINGDATA_.GetString(55),
			null, false
			);
	}

	/// <summary>
	/// Signature of the callback that hands the validated name to the owner window.
	/// </summary>
	public delegate void ReturnName(string pName);
}
