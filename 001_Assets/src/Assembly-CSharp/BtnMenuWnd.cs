/*
 * Drives a slide-up button menu. Start binds eight checkbox buttons to MainScreen actions.
 * OpenMenu marks the button of whichever MainScreen window is open, slides the grid into place and
 * asks the server for counters. UpdateCount applies a counter reply to the mail badge and the
 * guild apply count. Clicking the menu root runs CloseMenu, which plays the same TweenPosition in
 * reverse and destroys the window through DestroyWnd when it ends, so OpenMenu must run before
 * CloseMenu.
 */
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using UnityEngine;

public class BtnMenuWnd : MonoBehaviour
{
	public GameObject m_GridParent;

	public UIGrid m_Grid;

	public UICheckbox[] m_BtnArray;

	public GameObject m_MailCounterObj;

	public UILabel m_MailCounterLabel;

	public MenuBtn01 m_FriendBtn;

	public MenuBtn01 m_MyGuildBtn;

	public MenuBtn01 m_GuildMemberBtn;

	/// <summary>
	/// Guild apply count from the last counter reply; UpdateCount is the only writer here.
	/// </summary>
	public int m_GuildApplyNum;

	private void Start()
	{
		// Clicks on the menu's own root object close it. m_BtnArray needs at least eight entries,
		// in the same order SetBtnPressed checks windows.
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.CloseMenu);
		UIEventListener.Get(this.m_BtnArray[0].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenAdvantureWnd);
		UIEventListener.Get(this.m_BtnArray[1].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenMeltingPot);
		UIEventListener.Get(this.m_BtnArray[2].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenItemMenuWnd);
		UIEventListener.Get(this.m_BtnArray[3].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenWorkShopWnd);
		UIEventListener.Get(this.m_BtnArray[4].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenSettingList);
		UIEventListener.Get(this.m_BtnArray[5].gameObject).onClick = new UIEventListener.VoidDelegate(BtnMenuWnd.GetGuildData);
		UIEventListener.Get(this.m_BtnArray[6].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.UpdateSociaData);
		UIEventListener.Get(this.m_BtnArray[7].gameObject).onClick = new UIEventListener.VoidDelegate(MainScreen.self.OpenMailWnd);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Sends an enter-guild request; the window opens only from the reply callback, so nothing
	/// appears if no reply arrives.
	/// </summary>
	public static void GetGuildData(GameObject Obj)
	{
		C2M_EnterGuild ptl = new C2M_EnterGuild();
		NetworkTask.PostPacket(ptl, new NetworkTask.PostPacketCallBack(MainScreen.self.OpenChangeMainHeroWnd), null);
	}

	/// <summary>
	/// Null replies are ignored. A positive mail count shows the badge with that number; zero or
	/// less hides it and clears its text.
	/// </summary>
	public void UpdateCount(M2C_GetCountByBtnMenuWnd ptl)
	{
		if (ptl == null)
		{
			return;
		}
		if (ptl.nNewMailCount > 0)
		{
			this.m_MailCounterObj.SetActive(true);
			this.m_MailCounterLabel.text = ptl.nNewMailCount.ToString();
		}
		else
		{
			this.m_MailCounterObj.SetActive(false);
			this.m_MailCounterLabel.text = string.Empty;
		}
		this.m_GuildApplyNum = ptl.nGuildApplyCount;
	}

	public void OpenMenu()
	{
		// Grid height is |cellHeight| times the row count. With 8 buttons, maxPerLine 4 and
		// cellHeight -100, this is 100 × 2 = 200, so the tween runs from y -625 up to the resting
		// y -425 in 0.2 s.
		float num = Mathf.Abs(this.m_Grid.cellHeight) * Mathf.Ceil((float)this.m_BtnArray.Length / (float)this.m_Grid.maxPerLine);
		Vector3 vector = new Vector3(0f, -425f, 0f);
		this.SetBtnPressed();
		// Any earlier tween is destroyed so that each open restarts from the hidden position.
		TweenPosition tweenPosition = this.m_GridParent.GetComponent<TweenPosition>();
		if (null != tweenPosition)
		{
			UnityEngine.Object.Destroy(tweenPosition);
		}
		tweenPosition = this.m_GridParent.AddComponent<TweenPosition>();
		tweenPosition.from = vector + new Vector3(0f, -num, 0f);
		tweenPosition.to = vector;
		tweenPosition.duration = 0.2f;
		// The badge stays hidden until UpdateCount handles a counter reply.
		this.m_MailCounterObj.SetActive(false);
		NetworkTask.PostPacket(new C2M_GetCountByBtnMenuWnd(), null, null);
	}

	public void CloseMenu(object obj)
	{
		// With no tween (OpenMenu never ran), the click does nothing. Otherwise from and to are
		// swapped so the grid slides back down, and DestroyWnd runs when it finishes.
		TweenPosition component = this.m_GridParent.GetComponent<TweenPosition>();
		if (component == null)
		{
			return;
		}
		Vector3 from = component.from;
		component.Reset();
		component.duration = 0f;
		component.from = component.to;
		component.to = from;
		component.duration = 0.2f;
		component.eventReceiver = base.gameObject;
		component.callWhenFinished = "DestroyWnd";
		component.Play(true);
	}

	/// <summary>
	/// Clears every checkbox, then checks only the first open MainScreen window in this fixed
	/// order, so at most one button is marked.
	/// </summary>
	private void SetBtnPressed()
	{
		UICheckbox[] mBtnArray = this.m_BtnArray;
		for (int i = 0; i < mBtnArray.Length; i++)
		{
			UICheckbox uICheckbox = mBtnArray[i];
			if (null != uICheckbox)
			{
				uICheckbox.isChecked = false;
			}
		}
		if (null != MainScreen.self.m_AdvantureWnd)
		{
			this.m_BtnArray[0].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_MeltingPotWnd)
		{
			this.m_BtnArray[1].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_ItemMenu)
		{
			this.m_BtnArray[2].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_WorkShopWnd)
		{
			this.m_BtnArray[3].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_SettingList)
		{
			this.m_BtnArray[4].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_ChangeMainHeroWnd)
		{
			this.m_BtnArray[5].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_SocialWnd)
		{
			this.m_BtnArray[6].isChecked = true;
			return;
		}
		if (null != MainScreen.self.m_MailWnd)
		{
			this.m_BtnArray[7].isChecked = true;
		}
	}

	private void DestroyWnd()
	{
		// Unchecks MainScreen menu entry 4 before this window is destroyed.
		MainScreen.self.m_MainMenu[4].isChecked = false;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
