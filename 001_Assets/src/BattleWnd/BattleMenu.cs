/*
 * Runs the in-battle menu. On the first show it builds three buttons, and each show slides all
 * transforms in m_Ani in through MainScreen.ShowMenu. Each button slides them out again with a
 * callback that opens the settings window or the help panel, or asks for confirmation before
 * quitting the battle. m_Ani must already hold at least two transforms before the buttons are
 * appended, because ObjShow resets indexes 0 and 1 each time. SetTitle fills the area and wave
 * labels separately.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

public class BattleMenu : MonoBehaviour
{
	public SystemSettingWnd m_SystemSettingWnd;
	public UIDraggablePanel m_DragPanel;
	public UIGrid m_DragPanelGrid;
	public GameObject m_Help;
	public UILabel m_AreaCh;
	public UILabel m_AreaName;
	public UILabel m_WaveNum;
	public UISprite m_BattleWaveSprite;
	public List<Transform> m_Ani		= new List<Transform>();
	
	bool m_bInit = false;
	/// <summary>
	/// The requested state that the parameterless toggle reads; only ObjShow(bool) changes it.
	/// </summary>
	bool m_bShow = false;
	
	// 開啟/關閉選單UI (按一次開啟選單，再按一次關閉選單)
	public void ObjShow()
	{
		if (m_bShow)
		{
			ObjShow(false);
		}
		else
		{
			ObjShow(true);
		}
	}
	// m_bShow = true 顯示UI; m_bShow = false 關閉UI;
	public void ObjShow(bool bShow)
	{
		m_bShow = bShow;
		
		if (bShow)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
			MainScreen.self.ChangeTitleAndBg(504,"mainscreen_title_red","mainscreen_bg","ui01");
			// Init runs before the animation, so buttons created on the first show are already in
			// m_Ani and move with the rest.
			Init();
			// Requires at least two entries in m_Ani; the first two return to the origin before
			// each slide.
			m_Ani[0].localPosition = Vector3.zero;
			m_Ani[1].localPosition = Vector3.zero;
			// Every transform in m_Ani receives the same (700,0,0) vector.
			MainScreen.self.ShowMenu(gameObject, m_Ani.ToArray(), Enumerable.Repeat<Vector3>(new Vector3(700,0,0), m_Ani.Count).ToArray(), true, false, null, null);
		}
		else if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}
	void Init()
	{
		if (m_bInit == false)
		{
			// 暫放三個選單按鈕
			uint[] strID = { 5510,5515,5516 };
			// strID[i] and fun[i] are paired by index, so the two arrays must have the same
			// length.
			UIEventListener.VoidDelegate[] fun = new UIEventListener.VoidDelegate[]{OpenCWnd01, OpenCWnd02, OpenCWnd03};

			for (int i = 0; i < strID.Length; i++)
			{
				UIImageButton obj = GData.dataLoadManager.LoadObject("MenuBtn01","ResGUI/CommonWnd/").GetComponent<UIImageButton>();
				obj.gameObject.SetActive(true);
				obj.transform.parent = m_DragPanelGrid.transform;
				obj.transform.localPosition = Vector3.zero;
				// The button text comes from the string table entry for the paired ID.
				obj.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(strID[i]).pString;
				obj.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
				UIEventListener.Get(obj.gameObject).onClick += fun[i];
				
				// Buttons are appended after the existing entries, so they animate together with
				// them.
				m_Ani.Add(obj.transform);
			}
			
			m_DragPanelGrid.SetStartValue( true );
			m_bInit = true;
		}
		// For a country not listed, Init returns before the grid is repositioned.
		switch (GData.GetCountry())
		{
			case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_BattleWaveSprite.SetIconEx("BattleWave", "ui04", "ResDATA/ATLAS/", true);
                break;
			case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_BattleWaveSprite.SetIconEx("BattleWave_CN", "ui04", "ResDATA/ATLAS/", true);
                break;
			case GameMainObject.Country.FY:
			case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
               m_BattleWaveSprite.SetIconEx("BattleWave", "ui04", "ResDATA/ATLAS/", true);
				break;
			default:
				return;
		}

		// Repositions the grid on every show, after the first-time build.
		m_DragPanelGrid.Reposition();
	}
	public void OpenCWnd01(GameObject go)//設置
	{
		// Slides the menu out with a -700 x offset and opens the settings window as the callback.
		MainScreen.self.ShowMenu(gameObject, m_Ani.ToArray(), Enumerable.Repeat<Vector3>(new Vector3(-700,0,0), m_Ani.Count).ToArray(), false, false, OpenSystemSettingWnd,null);
	}
	public void OpenCWnd02(GameObject go)//說明
	{
		// Slides the menu out with a -1000 x offset and opens the help panel as the callback.
		MainScreen.self.ShowMenu(gameObject, m_Ani.ToArray(), Enumerable.Repeat<Vector3>(new Vector3(-1000,0,0), m_Ani.Count).ToArray(), false, false, OpenHelpWnd,null);
	}
	public void OpenCWnd03(GameObject go)//放棄戰鬥
	{
		// QuitBattle runs on confirmation, and nothing runs on the other choice; the two button
		// captions are string entries 46 and 47.
		AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5518), QuitBattle, null, 
		                  _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString, false, false, false);
	}
	public void OpenCWnd04(GameObject go)
	{
		// Hides the menu directly, with no slide-out animation.
		ObjShow(false);
	}
	//------------------------------------------------------------------------------
	private void OpenSystemSettingWnd(object[] NoUse)
	{
		// A back-key entry is added on every open; the settings window is created on first use at
		// z -200 and reused after that.
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BATTLE_MENU,BackKeys.BackBtnType.SYSTEM_SETTING_WND);
		if (null == m_SystemSettingWnd)
		{
			m_SystemSettingWnd = SystemSettingWnd.Create(transform, new Vector3(0, 0, -200));
		}
		m_SystemSettingWnd.ObjShow(true);
	}
	//------------------------------------------------------------------------------
	private void OpenHelpWnd(object[] NoUse)
	{
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.BATTLE_MENU,BackKeys.BackBtnType.BATTLE_HELP);
		// The help panel is loaded once, parented to the menu with its z set to -100, and only
		// reactivated after that.
		if(null == m_Help)
		{
			m_Help = GData.dataLoadManager.LoadObject("BattleHelp","ResGUI/BattleWnd/");
			m_Help.transform.parent = transform;
			m_Help.transform.localPosition = new Vector3(m_Help.transform.localPosition.x, m_Help.transform.localPosition.y, -100);
		}
		m_Help.SetActive(true);
	}
	//------------------------------------------------------------------------------
	public void SetTitle(uint uXID, string pWave)
	{
		m_WaveNum.text = pWave;
		m_AreaName.text = _GAMEDATA_<uint, _MAPDATA_>.GetData(uXID).pName;
		// The area key is the map ID divided by 100 with integer division; for example, map 1203
		// belongs to area 12.
		m_AreaCh.text = _GAMEDATA_<uint, _AREADATA_>.GetData(uXID/100).pName;
	}
	//------------------------------------------------------------------------------
	void QuitBattle()
	{
		// The server is told about the quit before the battle window closes locally.
		NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_QuitBattle());
		MainScreen.self.m_BattleWnd.CloseBattle(true, false, false);
	}
	//------------------------------------------------------------------------------
}
