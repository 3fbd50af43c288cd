/*
 * Shows one guild row in the guild list with an apply button, and passes press and drag events to
 * the owning GuildListWnd. UpdateData fills the labels and stores the guild and window. It must
 * run before the apply button is used, because ConfirmApply reads both stored values.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

public class GuildListObj : MonoBehaviour {
	
	public UILabel m_LabelName;
	public UILabel m_LabelLevel;
	public UILabel m_LabelLeaderName;
	public UILabel m_LabelMemberNum;
	public UILabel m_LabelState;

	public UIDragPanelContents m_DragContent;
	public UIButton m_ApplyBtn;

	public GuildListWnd m_GuildListWnd;

	private GuildInfo m_GuildInfo;

	// Use this for initialization
	void Start () {
		UIEventListener.Get(gameObject).onPress += PressContent;
		UIEventListener.Get(m_ApplyBtn.gameObject).onClick += OnClickApply;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateData(GuildInfo ptl, GuildListWnd wnd)
	{
		// A null guild hides the row and leaves the previously stored guild and window unchanged.
		if (ptl == null)
		{
			gameObject.SetActive(false);
			return;
		}

		m_LabelName.text = ptl.pName;
		m_LabelLevel.text = _STRINGDATA_.GetString(177) + ptl.cLevel;
		m_LabelLeaderName.text = ptl.pLeaderName;
		m_LabelMemberNum.text = ptl.nNum + "/" + ptl.nMaxNum;

		// For a row flagged bMember or bGuild, the apply button is disabled and hidden, and a
		// state text appears only for bMember.
		if (ptl.bMember || ptl.bGuild)
		{
			m_ApplyBtn.collider.enabled = false;
			m_ApplyBtn.tweenTarget.gameObject.SetActive(false);
			m_LabelState.text = ptl.bMember ? _STRINGDATA_.GetString(5412) : string.Empty;
		}
		else
		{
			m_ApplyBtn.collider.enabled = true;
			m_ApplyBtn.tweenTarget.gameObject.SetActive(true);
			if (ptl.bAsker)
			{
				m_ApplyBtn.tweenTarget.GetComponent<UISprite>().spriteName = "BtnBlue";
				m_LabelState.text = _STRINGDATA_.GetString(5410);
			}
			else
			{
				m_ApplyBtn.tweenTarget.GetComponent<UISprite>().spriteName = "BtnPurple";
				m_LabelState.text = _STRINGDATA_.GetString(5409);
			}
		}

		m_GuildInfo = ptl;
		m_GuildListWnd = wnd;
	}

	void OnDrag(Vector2 delta)
	{
		if (m_GuildListWnd != null)
		{
			m_GuildListWnd.DragGrid(delta);
		}

		// A horizontal drag disables the drag contents so the scroll panel does not move as well;
		// a new press turns them back on.
		if (m_GuildListWnd.m_Direction == Vector3.right)
		{
			if (m_DragContent.enabled)
				m_DragContent.enabled = false;
		}
		else
		{
			if (!m_DragContent.enabled)
				m_DragContent.enabled = true;
		}

	}

	void PressContent(GameObject go, bool state)
	{
		if (state)
		{
			m_DragContent.enabled = true;
		}

		if (m_GuildListWnd != null)
		{
			m_GuildListWnd.PressGrid(state);
		}
	}

	void OnClickApply(GameObject go)
	{
		// Checks the player's own guild info, not this row's, and picks prompt 5414 or 5413 from
		// the player's bAsker.
		if(GData.PlayerParams.m_GuildInfo.bMember)
			return;

		AlertYesNo ay = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500),
										_STRINGDATA_.GetString(GData.PlayerParams.m_GuildInfo.bAsker == true ? (uint)5414 : (uint)5413), 
										ConfirmApply, null, string.Empty, string.Empty);
	}

	void ConfirmApply()
	{
		C2M_GuildAsk ptl = new C2M_GuildAsk();
		ptl.lGid = m_GuildInfo.lGid;
		// The request carries the window's current page along with the guild ID.
		ptl.nPage = m_GuildListWnd.GetPage();
		NetworkTask.PostPacket(ptl);
	}
}
