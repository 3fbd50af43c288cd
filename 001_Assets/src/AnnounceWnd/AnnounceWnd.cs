/*
 * Builds the scrollable announcement list once from the player's announcements, choosing a prefab
 * by country and keeping only entries that are inside their server-time window and flagged for
 * today's weekday. Each kept entry is placed at the negative of AnnounceObj.g_TotalHeight before
 * its SetData call advances that total, so entries stack in the order they are kept. Later Init
 * calls skip the build and only reposition the table. ObjShow posts a load request on every call
 * and toggles the window's visibility.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class AnnounceWnd : MonoBehaviour
{
	public UIDraggablePanel m_DragPanel;
	public GameObject m_DragPanelGrid;
	public UITable m_Table;

	/// <summary>
	/// The kept entries, in the order they were added to the grid.
	/// </summary>
	public List<AnnounceObj> m_DragMenuBtns		= new List<AnnounceObj>();

	/// <summary>
	/// Set after the first complete build; while true, Init does not create entries again.
	/// </summary>
	private bool m_bInit = false;

	public  void Init()
	{
		// Reset on every call so that a build starts stacking at y 0.
		AnnounceObj.g_TotalHeight = 0;

		if (m_bInit == false)
		{
		    foreach (DB_Announces_DATA data in GData.PlayerParams.m_Announces.ToArray())
			{
				AnnounceObj obj = null;
				// For a country not listed, Init returns here: no entries are built, m_bInit stays
				// false and the table is not repositioned.
				switch (GData.GetCountry())
				{
					case GameMainObject.Country.FY:
					case GameMainObject.Country.TW:
                    case GameMainObject.Country.TWT:
                        // The prefab is loaded before the time and weekday checks; entries that
                        // fail the weekday check are destroyed below.
                        obj = GData.dataLoadManager.LoadObjectEx("AnnounceObj", "ResGUI/SystemSettingWnd/", true).GetComponent<AnnounceObj>();
						break;
					case GameMainObject.Country.JP:
                    case GameMainObject.Country.JPT:
                        obj = GData.dataLoadManager.LoadObjectEx("AnnounceObj_JP", "ResGUI/SystemSettingWnd/", true).GetComponent<AnnounceObj>();
						break;
					case GameMainObject.Country.CH:
                    case GameMainObject.Country.CHT:
                    case GameMainObject.Country.CHL:
                        obj = GData.dataLoadManager.LoadObjectEx("AnnounceObj_CH", "ResGUI/SystemSettingWnd/", true).GetComponent<AnnounceObj>();
						break;
					default:
						return;
				}

				// A start or end time of zero means no bound on that side; both bounds are
				// inclusive and are compared with server time ticks.
				if (data.lStartTime == 0 || data.lStartTime <= GData.PlayerParams.GetServerTimeTicks())
				{
					if (data.lEndTime == 0 || data.lEndTime >= GData.PlayerParams.GetServerTimeTicks())
					{
						// The weekday comes from the device's local clock, while the time window
						// uses server time.
						System.DayOfWeek week = System.DateTime.Now.DayOfWeek;
						// uFlag bits 1, 2, 4, 8, 16, 32 and 64 enable Monday through Sunday; for
						// example, uFlag 65 shows on Monday and Sunday, and bit 128 selects the
						// naming rule.
						switch (week)
						{
							case System.DayOfWeek.Monday:
								if ((data.uFlag & 1) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										// The format pads to at least nine digits: with bit 128
										// set, uID 42 gives "000000042"; without it, the ID is
										// multiplied by 100 to give "000004200".
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
										obj.gameObject.SetActive(true);
										// The parent is set before localPosition, so the position
										// is relative to the grid, with y at minus the heights
										// already placed.
										obj.transform.parent = m_DragPanelGrid.transform;
										obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
										// SetData runs after placement, so this entry's height is
										// added only for the entries that follow it.
										obj.SetData(data);
										// Adding drag contents to the link button lets a drag that
										// starts on the button scroll the panel.
										obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
										m_DragMenuBtns.Add(obj);
								}
								else
								{
									// The entry is not enabled for today, so the loaded instance
									// is removed at once.
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Tuesday:
								// Same steps as Monday, gated on bit 2.
								if ((data.uFlag & 2) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Wednesday:
								// Same steps, gated on bit 4.
								if ((data.uFlag & 4) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Thursday:
								// Same steps, gated on bit 8.
								if ((data.uFlag & 8) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Friday:
								// Same steps, gated on bit 16.
								if ((data.uFlag & 16) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Saturday:
								// Same steps, gated on bit 32.
								if ((data.uFlag & 32) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							case System.DayOfWeek.Sunday:
								// Same steps, gated on bit 64.
								if ((data.uFlag & 64) != 0)
								{
									if ((data.uFlag & 128) != 0)
									{
										obj.name = data.uID.ToString("00000000#");
									}
									else
									{
										obj.name = ((uint)data.uID * 100).ToString("00000000#");
									}
									obj.gameObject.SetActive(true);
									obj.transform.parent = m_DragPanelGrid.transform;
									obj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
									obj.SetData(data);
									obj.m_LinkBtn.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
									m_DragMenuBtns.Add(obj);
								}
								else
								{
									DestroyImmediate(obj.gameObject);
								}
								break;
							default:
								DestroyImmediate(obj.gameObject);
								break;
						}
					}
				}
			}
			m_bInit = true;
		}
		// Runs on every call, including calls after the build is done.
		m_Table.Reposition();
	}

	// bShow = true 顯示UI; bShow = false 關閉UI;
	public void ObjShow(bool bShow)
	{
		// The load request is posted whether the window is being shown or hidden.
		C2M_LoadAnnounces loadAnnounces = new C2M_LoadAnnounces();
		TELRELIN.NetworkTasks.NetworkTask.PostPacket(loadAnnounces);
		
		if (bShow)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
			// The title and background are set every time the window is shown.
			MainScreen.self.ChangeTitleAndBg(5520,"mainscreen_title_red","mainscreen_bg","ui01");
		}
		else if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}
}
