/*
 * Shared static state for the game: references to the main object and its managers, UI handles,
 * login strings, timing values and flags, all reachable from anywhere without passing objects
 * around. The Task region only forwards calls to the single TaskScheduler held in taskScheduler,
 * so those calls need it assigned first. GetCountry and GetChannels read from gameMainObject.
 * CreateListObject builds a three-level List, UIDraggablePanel, UIGrid hierarchy and returns the
 * grid. SetListCellSize and DestroyList depend on that exact parent chain.
 */
using System.Collections.Generic;
using System;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;
using TELRELIN.DataStructure;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

//ÂºÃÂ·ÂÂ°Â° ÃÃÃÂ¿Ã¸Â´ÂµÃ¾ÂµÂ ÂµÃ´Â¨Ã¾Ã¸Ã§Ã§ÃÂÃ²Ã
//ÃÃÂ½Ãº!Â¡Ã¯Ã©ÂÃô!Â½Ãº!ÃÃÃ° ÃÃ³Â´Ã!ÃÃÃÃÃÂÃÂþÃ Â³Â¯Ã
//ÂµÂµÃÃ!Â°Ã¶Â°Ã!Â²Ã®Â¶Ã³ÃÃÂ°ÃÂÃÂ¸Ã¶ÃÃ³Â¿Ã¶Â¼Â³!Â±Ã­!Â¿Vector array List Hashtable!ÂµÂ¥ÃÃÂ»¢Ã
//ÂµÂµÃÃ!ÃÃ³Â´Ã!ÃÃÃÃÂÃÃº ÃÃÃÂÂµÃÃÂ¸Ã ÂµÂ Ã¶!Â·Ã´Ã©ÃÂ½ÃÂ¼Ã­!Â¸Â¸Â¼Âº ÂºÂµÃ·Ã®ÃÂ³Ã¯Ã

public static class GData
{
	#region	Variables.

	/// <summary>
	/// None of the task wrappers check this for null, so calling any of them before it is assigned
	/// throws NullReferenceException.
	/// </summary>
	public static TaskScheduler				taskScheduler;				// ÃÃÂ½Ãº!ÃÃÃÂ¾ÃÌ¢Â¤Ã¸ÂµÂ¨Ã
	
	/// <summary>
	/// GetCountry and GetChannels dereference this, so it must be set before either is called.
	/// </summary>
	public static GameMainObject			gameMainObject;
	public static DataLoadManager			dataLoadManager;
	public static SoundManager				soundManager;
	public static WWWResLoader				wwwResLoader;
	
	public static DebugWnd g_Debug;
	
	public static UIPanel m_MainPanel = null;
	public static Camera m_MainGUICamera = null;
	public static TouchEffect m_TouchEffect = null;
	
	public static float red = 0.365f;
	public static float green = 0.004f;
	public static float blue = 0.173f;
	public static string					debugMsg = string.Empty;
	public static string					webAccount = string.Empty;
	public static string					webSetID = string.Empty;
	public static string					webTime = string.Empty;
	public static string					webTicket = string.Empty;
	public static string					gameIP = string.Empty;							//ÌÊ·¶Â·ÂÜ¬Â÷ «ÌÂ÷ã¡÷¤þÌ¢¾ÏÝ Ã¯Â°¡¼¯
	public static float						gameMainDeltaTime = 0.0f;						//updateÃ³Â¸Â® Â½ÃÂ°Â£
	public static float						gameMainTotalTime = 0.0f;						//main Â°Â¢À± ÃÃ·Ã´Â½ÃÂ°Â£
	public static float						gameMainUpdateTime = 0.0f;						//main Update Ã³Â¸Â® Â½ÃÂ°Â£
	public static float						gameMainOverAllTime = 0.0f;						//main Â¿Â¡Â¼Â­ Update©Ï¸Â±± ±æ°©êñ
	public static float						gameMainStartTime = 0.0f;						//Ã¶·Âà·Â¾ Å±ª ½êñ
	
	/// <summary>
	/// Starts as an empty token object rather than null, so readers get a usable instance before
	/// any token has been parsed.
	/// </summary>
	public static DB_NotifyToken			g_NotifyToken = new DB_NotifyToken();
	public static GameObject				g_ConfirmWnd = null;
	public static GameObject				g_Tooltip = null;
	public static bool						g_ShopTooltip = false;

	public static bool						g_bPromotionCamera = false;
	
	public static bool						g_NeedUnload = false;				// ¦â¦Âªó¦×¦ë±Åì ýéä¿¦ê¿ 
	
	#endregion Variables.


	#region Properties.

	/// <summary>
	/// Auto-property with no default, so it stays null until something assigns it.
	/// </summary>
	public static Database Database {
		get;
		set;
	}

	public static PlayerParams PlayerParams {
		get;
		set;
	}
	

	/// <summary>
	/// Always returns false and has no setter.
	/// </summary>
	public static bool IsSelfDebugMode {
		get {
			return false;
		}
	}

	#endregion Properties.
	

	#region Task.

	public static uint AddTask(Task task)
	{
		return taskScheduler.AddTask(task);
	}
	
	public static void ReleaseTask(TaskType taskType)
	{
		taskScheduler.ReleaseTask(taskType);
	}
	
	public static void ReleaseTask(Task task)
	{
		taskScheduler.ReleaseTask(task);
	}
	
	public static void ReleaseTask(uint taskId)
	{
		taskScheduler.ReleaseTask(taskId);
	}
	
	public static void ReleaseAllTask()
	{
		taskScheduler.ReleaseAllTask();
	}
	
	/// <summary>
	/// SendMessage discards any result, while the PostMessage overloads return the scheduler's
	/// object result to the caller.
	/// </summary>
	public static void SendMessage(TaskType targetTaskType, int messageID, object param)
	{
		taskScheduler.SendMessage(targetTaskType, messageID, param);
	}
	
	public static void SendMessage(uint targetTaskId, int messageID, object param)
	{
		taskScheduler.SendMessage(targetTaskId, messageID, param);
	}
	
	public static object PostMessage(TaskType targetTaskType, int messageID, object param)
	{
		return taskScheduler.PostMessage(targetTaskType, messageID, param);
	}
	
	public static object PostMessage(uint targetTaskId, int messageID, object param)
	{
		return taskScheduler.PostMessage(targetTaskId, messageID, param);
	}
	
	public static object PostMessage(Message msg)
	{
		return taskScheduler.PostMessage(msg);
	}
	
	public static bool TryGetTask(TaskType taskType)
	{
		return taskScheduler.TryGetTask(taskType);
	}
	
	public static Task GetTask(TaskType taskType)
	{
		return taskScheduler.GetTask(taskType);
	}
	
	/// <summary>
	/// Always targets TaskType.FieldTask and drops the object the scheduler returns.
	/// </summary>
	public static void PostMessageForFieldTask(int messageID, object param)
	{
		taskScheduler.PostMessage(TaskType.FieldTask, messageID, param);
	}
	
	public static void SendMessageForFieldTask(int messageID, object param)
	{
		taskScheduler.PostMessage(TaskType.FieldTask, messageID, param);
	}
	#endregion Task.
	

	#region Function.
	
	public static GameMainObject.Country GetCountry()
	{
		return gameMainObject.m_Country;
	}
	
	/// <summary>
	/// Channels only apply to CH, CHT and CHL; for every other country this returns Channels.NULL
	/// whatever m_Channels holds.
	/// </summary>
	public static GameMainObject.Channels GetChannels()
	{
		if (GetCountry() == GameMainObject.Country.CH || GetCountry() == GameMainObject.Country.CHT || GetCountry() == GameMainObject.Country.CHL)
		{
			return gameMainObject.m_Channels;
		}
		return GameMainObject.Channels.NULL;
	}
	
	/// <summary>
	/// For Horizontal, drag scale (0,1,0) limits dragging to the y axis and soft clipping to the y
	/// edges (softness 0,10); any other arrangement uses the x axis instead.
	/// </summary>
	public static GameObject CreateListObject(GameObject parentObj, Vector3 objVector, Vector4 clipRange, UIGrid.Arrangement arrangement, int nMaxPerLine)
	{
		Vector2 softness;
		Vector3 dragScale;
		if (arrangement == UIGrid.Arrangement.Horizontal)
		{
			softness = new Vector2(0, 10);
			dragScale = new Vector3(0, 1, 0);
		}
		else
		{
			softness = new Vector2(10, 0);
			dragScale = new Vector3(1, 0, 0);
		}
		
		GameObject listObj = new GameObject();
		listObj.name = "List";
		// A null parentObj throws here, after the new GameObject has already been created.
		listObj.transform.parent = parentObj.transform;
		listObj.transform.localPosition = objVector;
		
		GameObject panelObj = new GameObject();
		panelObj.name = "UIDraggablePanel";
		panelObj.transform.parent = listObj.transform;
		panelObj.transform.localPosition = Vector3.zero;
		
		UIPanel panel = panelObj.AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipRange = clipRange;
		panel.clipSoftness = softness;
		
		UIDraggablePanel draggablePanel = panelObj.AddComponent<UIDraggablePanel>();
		draggablePanel.scale = dragScale;
		
		GameObject gridObj = new GameObject();
		gridObj.name = "UIGrid";
		gridObj.transform.parent = panelObj.transform;
		
		UIGrid grid = gridObj.AddComponent<UIGrid>();
		grid.arrangement = arrangement;
		grid.maxPerLine = nMaxPerLine;
		
		// Returns the grid, not the List root, so callers need the two parent hops in
		// SetListCellSize and DestroyList to reach the panel and the root.
		return gridObj;
	}
	
	/// <summary>
	/// Expects a grid made by CreateListObject, because the grid's parent must carry a UIPanel or
	/// panel is null below. Example: cellSize (100,80) with clipRange.w 400 puts the grid at (-100,
	/// 200, -1).
	/// </summary>
	public static void SetListCellSize(UIGrid grid, Vector2 cellSize)
	{
		grid.cellWidth = cellSize.x;
		grid.cellHeight = cellSize.y;
		
		UIPanel panel = grid.transform.parent.GetComponent<UIPanel>();
		grid.transform.localPosition = new Vector3(-cellSize.x, panel.clipRange.w / 2, -1);
	}
	
	public static void DestroyList(UIGrid grid)
	{
		// The grandparent is the List root, so destroying it also removes the panel and grid
		// beneath it.
		UnityEngine.Object.Destroy(grid.transform.parent.parent.gameObject);
	}
	#endregion Function.
}
