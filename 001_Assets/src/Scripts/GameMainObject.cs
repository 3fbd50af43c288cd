using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Debug;
using TELRELIN.Debug.Loggers;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Oblefen;
using Oblefen.Tasks;
using UnityEngine;
using Facebook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameMainObject : MonoBehaviour
{
	// Â°Â¢ÃÂ¾Â È­ÃÃ¶Ã!ÂµÂ
	enum StartState
	{
		CheckInternet,
		Initialize,
		StartPatch,
		Opening,
		Openend,
		PreLoad,
		PreLoading,
		FirstSetup,
		WayToGo,
		ErrorOccured,
		Logo,
		Warning
	}
	
	public class LoadXMLParam
	{
		public bool bSuccess;
	}
	
	// ÂµÂ¹Â¸Â°
	public enum Country
	{
		FY,
		TW,
		TWT,
		CH,
		CHT,
		CHL,
		JP,
		JPT,
	}
	
	public enum Channels
	{
		NULL,
		BILIBILI,
		SHAREJOY,
		UC,
		BAIDU,
		CH360,
		MI,
		SINA,
		CH178,
		CH766,
		PTBUS,
		LJ,	// !ÂµÂ¥Ã¶ Â½ÂÃÃÃÃÃ
		WDJ,
		ZALRIVAN,
		CYTAZO,
	}

	// hero attribute (_HERODATA_.cAttrib)
	public enum _RACE_
	{
		_R_PHYSICS_ = 1,
		_G_PHYSICS_ = 2,
		_B_PHYSICS_ = 3,
	}

	// C2M_FBShare.cShareType (2 is the level-up share LvUpTip sends)
	public enum ShareType : byte
	{
		GET_NEW_HERO = 1,
		REVIEW = 6,
	}

	// C2M_FBShare.cFBType
	public enum ShareResult : byte
	{
		SHARE_SUCCESS = 1,
		CANCEL_SHARE = 2,
		SHARE_FAILED = 3,
		SHARE_NO_RET_VAL = 4,
	}
	
	StartState m_StartState;
	public Country		m_Country;
	public Channels		m_Channels;
	public UIPanel		m_MainPanel;
	public Camera		m_MainGUICamera;
	public TouchEffect	m_TouchEffect;
	public bool			g_bPromotionCamera;
	public static bool  m_DoQuitGame = false;
	
	int m_FullScreenWidth;
	int m_FullScreenHeight;
	
	CheckConnecting m_CheckConnecting;
	
	GameObject m_Logo;
	
	void Awake()
	{
		Logger.Instance.Initialize(new LogTargetUnity());
		Utility.Initialize();
		
		// ÃÃÃÂ¿Ã øÃÂÃÂÃ¹
		Application.runInBackground = true;
		
		GData.gameMainObject = this;
		GData.m_MainPanel = m_MainPanel;
		GData.m_MainGUICamera = m_MainGUICamera;
		GData.m_TouchEffect = m_TouchEffect;
		GData.dataLoadManager = GetComponent<DataLoadManager>();
		GData.soundManager = GetComponent<SoundManager>();
		GData.wwwResLoader = GetComponent<WWWResLoader>();
		GData.g_bPromotionCamera = g_bPromotionCamera;
		
		Input.multiTouchEnabled = false;
		
		StartCoroutine(Native.GetNotifyToken(this, "OnNotifyToken"));
		
		m_FullScreenWidth = Screen.width;
		m_FullScreenHeight = Screen.height;
		if (PlayerPrefs.GetInt("Resoulution_VALUE", 0) != 0)
		{
			SetResolution(false);
		}
		
		switch(GData.GetCountry())
		{
		case Country.TW:
		case Country.TWT:
			m_StartState = StartState.Logo;
			break;
		
		case Country.CH:
		case Country.CHT:
		case Country.CHL:
		case Country.JP:
		case Country.JPT:
			m_StartState = StartState.Warning;
			break;
		
		case Country.FY:
		default:
			break;
		}
	}
	
	void OnNotifyToken(string token)
	{
		GData.g_NotifyToken = new DB_NotifyToken();
        GData.g_NotifyToken.Parse(token);
	}
	
	public void SetResolution(bool high)
	{
		if (high)
		{
			Screen.SetResolution(m_FullScreenWidth, m_FullScreenHeight, false);
			PlayerPrefs.SetInt("Resoulution_VALUE", 0);
		}
		else
		{
			Screen.SetResolution(m_FullScreenWidth * 3 / 4, m_FullScreenHeight * 3 / 4, false);
			PlayerPrefs.SetInt("Resoulution_VALUE", 1);
		}
	}
	
	static string m_pImagePath = string.Empty;
	
	public void OpenUrl (string url)
	{
		Application.OpenURL(url);
	}
	
	void LoadedXML(object obj)
	{
		LoadXMLParam param = obj as LoadXMLParam;
		if (param == null || param.bSuccess == false)
		{
			AlertWnd.CreateNoNetworkVer(m_MainPanel.transform, new Vector3(0, 0, -1570), ReInitialize);
		    
			return;
		}
		
		AudioListener listener = m_MainGUICamera.gameObject.GetComponent<AudioListener>();
		if (listener == null)
		{
			listener = m_MainGUICamera.gameObject.AddComponent<AudioListener>();
		}
		
        GData.soundManager.InitializeSound();
		
		string sTitleBGM = _STRINGDATA_.GetString(21);
		if (sTitleBGM == string.Empty)
		{
			sTitleBGM = "01_title_take01";
		}
		GData.soundManager.PlayBgm(sTitleBGM, "ResDATA/BGM", false);
		
		m_StartState = StartState.PreLoad;
	}
	
	void ReInitialize()
	{
		m_StartState = StartState.Initialize;
	}
	
	void AfterCheckInternet(object obj)
	{
		m_StartState = StartState.Initialize;
	}
	
	void AfterPreLoad(object obj)
	{
		m_StartState = StartState.Opening;
		GData.wwwResLoader.LoadingPatch();
	}

	void Start()
	{
		switch(GData.GetCountry())
		{
		case Country.TW:
		case Country.TWT:
			Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
			break;

		case Country.CH:
		case Country.CHT:
		case Country.CHL:
		case Country.JP:
		case Country.JPT:
			break;

		case Country.FY:
		default:
			break;
		}
	}
	
	public void GetCurrentUserComplete(string data)
	{
		string[] sParam = data.Split('&');
		GData.webAccount  = sParam[0];
		GData.webSetID = sParam[1];
		GData.webTime = sParam[2];
		GData.webTicket = sParam[3];
		
		m_StartState = StartState.Openend;
	}
	
	public void ExitGame()
	{
		MainTask MT = (MainTask)GData.GetTask(TaskType.MainTask);
		if (MT != null)
		{
			if (GData.GetChannels() == Channels.LJ)
			{
				AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(185), ApplicationQuit, false);
				return;
			}
			
			if (m_DoQuitGame)
			{
				Application.Quit();
			}
			else
			{
				Application.LoadLevel(0);
			}
		}
	}
	
	void ApplicationQuit()
	{
		if (m_DoQuitGame)
		{
			Application.Quit();
		}
		else
		{
			Application.LoadLevel(0);
		}
	}
	
	void Update()
	{
		switch (m_StartState)
		{
		case StartState.Warning:
			if (m_Logo == null)
			{
				m_Logo = GData.dataLoadManager.LoadObject("Warning", "ResGUI/TitleWnd/");
				m_Logo.gameObject.SetActive(true);
				m_Logo.transform.parent = m_MainPanel.transform;
				
				TweenAlpha TA_Obj = m_Logo.gameObject.AddComponent<TweenAlpha>();
				TA_Obj.duration = 0.5f;
				TA_Obj.from = 0;
				TA_Obj.to = 1.0f;
				TA_Obj.onFinished = (UITweener theTweener2) =>
				{
					TA_Obj.delay = 1.0f;
					TA_Obj.duration = 0.5f;
					TA_Obj.from = 1.0f;
					TA_Obj.to = 0;
					TA_Obj.onFinished = (UITweener theTweener3) =>
					{
						m_StartState = StartState.CheckInternet;
					    DestroyObject(m_Logo.gameObject);
					};
					TA_Obj.Reset();
					TA_Obj.Play(true);
					return;
				};
			}
			return;
		
		case StartState.Logo:
			if (m_Logo == null)
			{
				m_Logo = GData.dataLoadManager.LoadObject("Logo", "ResGUI/TitleWnd/");
				m_Logo.gameObject.SetActive(true);
				m_Logo.transform.parent = m_MainPanel.transform;
				
				TweenAlpha TA_Obj = m_Logo.gameObject.AddComponent<TweenAlpha>();
				TA_Obj.duration = 0.2f;
				TA_Obj.from = 0;
				TA_Obj.to = 1.0f;
				TA_Obj.onFinished = (UITweener theTweener2) =>
				{
					TA_Obj.delay = 1.0f;
					TA_Obj.duration = 0.2f;
					TA_Obj.from = 1.0f;
					TA_Obj.to = 0;
					TA_Obj.onFinished = (UITweener theTweener3) =>
					{
						m_StartState = StartState.CheckInternet;
					    DestroyObject(m_Logo.gameObject);
					};
					TA_Obj.Reset();
					TA_Obj.Play(true);
					return;
				};
			}
			return;
		
		case StartState.CheckInternet:
			if (m_CheckConnecting == null)
			{
				NetworkTask.ShowConnectingObject(5.0f);
				m_CheckConnecting = CheckConnecting.Create(CheckConnecting.TestTarget.BAIDU, AfterCheckInternet);
			}
			return;
		
		case StartState.Initialize:
			m_StartState = StartState.StartPatch;
            // Xml Â·ÂÃ«
			WWWResLoader.LoadResBack loadedXML = new WWWResLoader.LoadResBack(LoadedXML);
			LoadXMLParam loadParam = new LoadXMLParam();
            GData.wwwResLoader.LoadXmlAsset(false, loadedXML, loadParam);
			return;
		
		case StartState.StartPatch:
			return;
		
		case StartState.PreLoad:
			m_StartState = StartState.PreLoading;
			GData.wwwResLoader.PreLoad(AfterPreLoad);
			return;
		
		case StartState.PreLoading:
			return;
		
		case StartState.Opening:
			SetLoginType();
			return;
			
		case StartState.Openend:
			AwakeAfterMounted();
			return;
			
		case StartState.FirstSetup:
			if (_CONNECTION_.GetMaxCount() > 0)
			{
				FirstSetup();
			}
			return;
			
		case StartState.WayToGo:
			break;
			
		case StartState.ErrorOccured:
			break;
		}

		if (GData.taskScheduler != null)
			GData.taskScheduler.Update();
	}
	
	void LateUpdate()
	{
		if (m_StartState != StartState.WayToGo)
		{
			return;
		}

		float curTime = Time.fixedTime;
		GData.gameMainDeltaTime = curTime - GData.gameMainTotalTime;
		GData.gameMainTotalTime = curTime;
		GData.gameMainUpdateTime = GData.gameMainTotalTime;

		if (GData.taskScheduler != null)
			GData.taskScheduler.LateUpdate();
	}
	
	void FixedUpdate()
	{
		if (m_StartState != StartState.WayToGo)
		{
			return;
		}

		if (GData.taskScheduler != null)
			GData.taskScheduler.FixedUpdate();
	}
	
	void SetLoginType()
	{
		m_StartState = StartState.Openend;
	}
	
	void AwakeAfterMounted()
	{
		GData.taskScheduler = new TaskScheduler(this);
		GData.taskScheduler.Awake();
		
		GData.PlayerParams = new PlayerParams();
		GData.PlayerParams.Initialize();
		
		m_StartState = StartState.FirstSetup;
	}
	
	void FirstSetup()
	{
		switch(GData.GetCountry())
		{
		case Country.TW:
		case Country.TWT:
			// Facebook Init
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
			else
			{
				FB.Init(delegate ()
					{
						FB.ActivateApp();
					},
					TELRELIN.GameData._STRINGDATA_.GetString(158),
					(bool shown) =>
					{
		                Time.timeScale = shown ? 1 : 0;
					});
			}
			break;
		
		case Country.CH:
		case Country.CHT:
		case Country.CHL:
		case Country.JP:
		case Country.JPT:
			break;
		
		case Country.FY:
		default:
			break;
		}
		
		GData.taskScheduler.Start();
		
		GData.gameMainTotalTime = Time.fixedTime;
		GData.gameMainOverAllTime = GData.gameMainTotalTime - GData.gameMainUpdateTime;
		
		if (GData.g_bPromotionCamera)
		{
			m_MainGUICamera.orthographicSize = 320;
			m_MainGUICamera.transform.position = new Vector3(0, 77, 0);
		}
		
		GData.AddTask(new NetworkTask(50));
		GData.AddTask(new TitleTask(50));
		
		GameObject m_FrontBG;
		m_FrontBG = GData.dataLoadManager.LoadObject("FrontBG", "ResGUI/MainScreen/");
		if(GData.m_MainPanel != null && m_FrontBG != null)
		{
			m_FrontBG.transform.parent = GData.m_MainPanel.transform;
			m_FrontBG.transform.localPosition = new Vector3(0, 0, -1599f);
			NGUITools.SetActive(m_FrontBG,true);
		}

		m_StartState = StartState.WayToGo;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void SetCollisionIgnore()
	{
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("GUI"),				LayerMask.NameToLayer("Character"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("GUI"),				LayerMask.NameToLayer("FieldGUI"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Character"),		LayerMask.NameToLayer("Character"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Character"),		LayerMask.NameToLayer("FieldGUI"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("FadeGUI"),			LayerMask.NameToLayer("Character"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("FadeGUI"),			LayerMask.NameToLayer("FieldGUI"));
	}
	
	public static IEnumerator TakeScreenShot()
    {
		Debug.Log("TakeScreenShot " + Application.persistentDataPath + "/Snapshots/");
		if (Directory.Exists(Application.persistentDataPath + "/Snapshots/") == false)
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Snapshots/");
		}
		
        yield return new WaitForEndOfFrame();

        Texture2D imageOverview = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        imageOverview.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        imageOverview.Apply();

		byte[] bytes = imageOverview.EncodeToPNG();
        string filename = string.Format("screen_{0}x{1}_{2}.png", Screen.width, Screen.height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        string path =  Application.persistentDataPath + "/Snapshots/" + filename;

        File.WriteAllBytes(path, bytes);

		m_pImagePath = path;
        yield break;
    }
	
	public static IEnumerator ShareToFB(string pSubTitle, string pMessage, FacebookDelegate fbDelegate)
	{
		bool wait = true;
		if (FB.IsInitialized == false)
		{
			FB.Init(delegate ()
				{
					wait = false;
				},
				TELRELIN.GameData._STRINGDATA_.GetString(158),
				(bool shown) =>
				{
	                Time.timeScale = shown ? 1 : 0;
				});
			while (wait)
			{
				yield return null;
			}
			if (FB.IsInitialized == false)
				yield break;
		}
		
		wait = true;
		if (FB.IsLoggedIn == false)
		{
			FB.Login("publish_actions", delegate (FBResult result)
			{
				wait = false;
			});
			while (wait)
			{
				yield return null;
			}
			if (FB.IsLoggedIn == false)
				yield break;
		}
		
		FB.Feed
		(
			toId			: string.Empty,
			link			: _STRINGDATA_.GetString(201),
			linkName		: _STRINGDATA_.GetString(200),
			linkCaption		: pSubTitle,
			linkDescription	: pMessage,
			picture			: _STRINGDATA_.GetString(202),
			mediaSource		: string.Empty,
			actionName		: string.Empty,
			actionLink		: string.Empty,
			reference		: string.Empty,
			properties		: null,
			callback		: fbDelegate
		);
	}
	
	protected IEnumerator OnMemoryWarning () 
	{
		Debug.Log("OnMemoryWarning");
		
		if (m_Unloading || !GData.g_NeedUnload)
			yield break;
		
		m_Unloading = true;
		
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		m_Unloading = false;
		GData.g_NeedUnload = false;
		
		yield break;
	}
	
	bool m_Unloading = false;
	
	// ÃÃ³Â´Ã!Â»Â©ÂµÂ ÂÃÃ¬Â¯Ã·ÃÃÃÂ°Ã
    public void onQueryInventoryFinished(string p)
    {
		string[] pIabs = p.Split(new[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		if (pIabs.Length < 2)	// 2Â°Ã¶ÃÃ¬
			return;

		for (int i=0; i<pIabs.Length; i+=2)
		{
		    BuyPointWnd.InAppBilling iab = new BuyPointWnd.InAppBilling();
		    iab.pJson = pIabs[i];
		    iab.pSignature = pIabs[i+1];

            JObject jsonInApp = JObject.Parse(pIabs[i]);
            JToken jTok = null;
            if (jsonInApp.TryGetValue("productId", out jTok))
            {
                iab.pProduct = jTok.ToString();
            }
            if (jsonInApp.TryGetValue("purchaseToken", out jTok))
            {
                iab.pToken = jTok.ToString();
            }
		    
		    BuyPointWnd.m_Iabs.Add(iab);
        }
        
		GData.gameMainObject.StartCoroutine(NetworkTask.ConnectingPostPacket(BuyPointWnd.GetSendInAppBilling()));
		
		if (MainScreen.self.m_BuyPointWnd != null)
		{
			NetworkTask.DestroyConnectingObject();
		}
    }
	
#if UNITY_IPHONE
	//IOSÃ°Â­Â³Âª ÃÃ³Â´Ã ÂµÃÃ¢Â½ÃÃÃÃÂ°Ã
	
    public static void IOS_BLSDKInit(string merchantID, string appID, string serverID, string appKey)
    {
		Native.BLGameSdkInit(typeof(GameMainObject).Name, merchantID, appID, serverID, appKey);
    }
    
	public static void IOS_BLSDKLogin()
	{
		Native.BLGameSdkLogin("IOS_BLSDKLoginCallback");
    }

	public void IOS_BLSDKLoginCallback(string result)
	{
		if (TitleTask.m_TitleWnd != null)
		{
			TitleTask.m_TitleWnd.BLGameSdkLoginIOS(result);
		}
	}
	
	public static void IOS_BLSDKNotifyZone(string server_id, string server_name, string role_id, string role_name)
    {
		Native.BLGameSdkNotifyZone(server_id, server_name, role_id, role_name);
    }
    
	public static void IOS_BLSDKPayPoint(string iabSku, string sTradeNo, string sAccessToken)
	{
		_IAB_ IAB = _IAB_.GetData(iabSku);
		if (IAB == null)
			return;

		Native.BLGameSdkPayPoint(
			"IOS_BLSDKPayPointCallback", IAB.pSku, sTradeNo, IAB.nPrice, _STRINGDATA_.GetString(102),
			IAB.nPoint, IAB.pName, TitleTask.m_uSid.ToString(), sAccessToken);
	}
    
	public void IOS_BLSDKPayPointCallback(string result)
	{
		if (MainScreen.self.m_BuyPointWnd != null)
		{
			MainScreen.self.m_BuyPointWnd.UCBillingCallback(result);
		}
	}
#endif
}
