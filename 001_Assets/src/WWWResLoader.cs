/*
 * Downloads versioned asset bundles from a per-country patch server and keeps a static registry of
 * them, keyed by bundle name. Public LoadRes calls first make sure the version table is loaded
 * through LoadVersion. StartLoadRes and StartLoadResList then register ResObj entries and start
 * ResLoading coroutines, with at most 16 running at once. A request for a name already downloading
 * goes into WaitList instead, and Update polls that list through CheckWaitList to fire the
 * callback. The same class loads and parses the settings XML bundle across the main thread and a
 * worker thread, pre-caches patch bundles behind a progress window, and unloads bundles nothing
 * still needs. LoadResList, WaitList, WWW_URL and m_Connection are static, so every instance
 * shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;
using System.IO;

public class WWWResLoader : MonoBehaviour {
	public class ResObj{
		public string url;
		public string name;
		public int ver;
		public uint crc;
		public bool bCanBeUnload;
		public AssetBundle asset;
		public bool isdone;
		public bool isuse;

        //追蹤這個Resource Obj是否被記錄在List裡面
        public List<GameObject> LoadedObj = new List<GameObject>();
		/// <summary>
		/// A new entry starts with isdone and isuse false and asset null. Registering it in
		/// LoadResList is the caller's job.
		/// </summary>
		public ResObj(string t_url, string t_name, int t_ver, uint t_crc, bool t_bCanBeLoad){
			url = t_url;
			name = t_name;
			ver = t_ver;
            crc = t_crc;
			bCanBeUnload = t_bCanBeLoad;
		}
	}

	/// <summary>
	/// One request. url is the path that GetPackName turns into a bundle file name. name is the key
	/// into the version table and into LoadResList. Requests where either is empty are skipped by
	/// every loader and checker here.
	/// </summary>
	public class WWWRes{
		public string url = string.Empty;
		public string name = string.Empty;
		public WWWRes(string t_url, string t_name){
			url = t_url;
			name = t_name;
		}
	}
	
	/// <summary>
	/// A callback waiting on a set of names. It fires once every name in namelist is either done or
	/// gone from LoadResList. extracnt is added to both numbers shown in the loading window, so
	/// downloads that already finished stay counted.
	/// </summary>
	private class WaitDelBack{
		public LoadResBack delback;
		public object obj;
		public List<string> namelist;
        public bool bShow;
        public int extracnt;
		public WaitDelBack(List<string> t_namelist, object t_obj, LoadResBack t_delback, bool t_bShow, int t_extracnt){
			delback = t_delback;
			obj = t_obj;
			namelist = t_namelist;
            bShow = t_bShow;
            extracnt = t_extracnt;
		}
	}
	
	/// <summary>
	/// Carries the arguments of the single-item LoadRes through LoadVersion's callback, which
	/// accepts only one object.
	/// </summary>
	public class ResloadVersData{
		public WWWRes res;
		public bool showloading;
		public LoadResBack delback;
		public object obj;
		public ResloadVersData(WWWRes t_wwwres, bool t_showloading, LoadResBack t_delback, object t_obj){
			res = t_wwwres;
			showloading = t_showloading;
			delback = t_delback;
			obj = t_obj;
		}
	}
	
	/// <summary>
	/// Carries the arguments of the list form of LoadRes through LoadVersion's callback, which
	/// accepts only one object.
	/// </summary>
	public class ResListloadVersData{
		public WWWRes[] reslist = new WWWRes[0];
		public bool showloading;
		public LoadResBack delback;
		public object obj;
		public ResListloadVersData(WWWRes[] t_reslist, bool t_showloading, LoadResBack t_delback, object t_obj){
			reslist = t_reslist;
			showloading = t_showloading;
			delback = t_delback;
			obj = t_obj;
		}
	}

	/// <summary>
	/// Holds the caller's callback and argument while the settings bundle loads, so
	/// AfterLoadXmlAsset can pass them on afterwards.
	/// </summary>
	public class LoadXmlAssetData{
		public LoadResBack delback;
		public object obj;
		public LoadXmlAssetData(LoadResBack t_delback, object t_obj){
			delback = t_delback;
			obj = t_obj;
		}
	}


    public string URL = string.Empty;

    /// <summary>
    /// Both folders are chosen per country in Start. The setting folder names the XML bundle that
    /// LoadXmlAsset fetches. The version folder names the version bundle and the path read inside
    /// it. Both stay empty for countries not handled there.
    /// </summary>
    private string m_SettingFolder = string.Empty;
    private string m_VersionFolder = string.Empty;

    /// <summary>
    /// Upper limit on m_OnLoading. Each download coroutine spins at WAIT_CHECK_TIME intervals until
    /// a slot frees up.
    /// </summary>
    private const int MAX_SYNC_LOADING = 16;
    /// <summary>
    /// Seconds between wait-list checks in Update, and between slot checks in the download
    /// coroutines.
    /// </summary>
    private const float WAIT_CHECK_TIME = 0.05f;


    /// <summary>
    /// Base patch address that SetWWWURL sets. Every bundle URL is this prefix plus GetPackName
    /// plus a version query.
    /// </summary>
    public static string WWW_URL = string.Empty;				//網址
    public static string WWW_FRONTSTART_URL = string.Empty;	//網址
    /// <summary>
    /// Static, so waits registered through any instance are checked by any instance's Update.
    /// </summary>
    private static List<WaitDelBack> WaitList = new List<WaitDelBack>();	//等待delegate清單
	/// <summary>
	/// Registry keyed by bundle name. An entry with isdone false means a download is in flight.
	/// Failed downloads remove their entry, so later requests try again and waiters count the name
	/// as finished.
	/// </summary>
	private static SortedList<string, ResObj> LoadResList = new SortedList<string, ResObj>();	//WWW下載紀錄
	
	/// <summary>
	/// Callers get their own obj back. Several paths call it after a failed download or a skipped
	/// request too, so a callback checks GetAsset to learn whether the bundle actually arrived.
	/// </summary>
	public delegate void LoadResBack(object obj);
	
	public LoadingWnd m_LoadingWnd;
    public PreLoadingWnd m_PreLoadingWnd;
	
	/// <summary>
	/// Number of WWW requests currently in flight from ResLoading and ResPreLoading. It goes up
	/// just before the request starts and down once the request returns.
	/// </summary>
	private int m_OnLoading = 0;
	private float m_LastCheckTime = 0.0f;

    /// <summary>
    /// Started by SetWWWURL and read by Start and ReloadConnectionCoroutine once it completes.
    /// </summary>
    public static WWW m_Connection = null;

    public static WWW m_Agreement = null;

    /// <summary>
    /// Worker thread that parses the XML files not marked necessary. Its end is signalled through
    /// m_bLoadXmlEnd.
    /// </summary>
    public Thread m_LoadSettingThread;

	/// <summary>
	/// Runs before Start, so the connection and agreement requests are already in flight when Start
	/// waits on m_Connection.
	/// </summary>
	void Awake(){
		SetWWWURL();
	}
	
	/// <summary>
	/// Builds the hidden loading window and picks the setting and version folders for the country.
	/// It then waits for the connection request and feeds the XML it returns into the connection
	/// data.
	/// </summary>
	IEnumerator Start(){



        //產生LoadingWnd
        m_LoadingWnd = GData.dataLoadManager.LoadObject("LoadingWnd", "ResGUI/LoadingWnd").GetComponent<LoadingWnd>();
        DataLoadManager.InitTransform(GData.m_MainPanel.transform, m_LoadingWnd.transform);
        // The PreLoadingWnd built in ShowPreLoadingWnd sits at z -1450, further along the same
        // axis than this window's -1400.
        m_LoadingWnd.transform.localPosition = new Vector3(0f, 0f, -1400f);
        m_LoadingWnd.ObjShow(false);

        // Paired variants share folders. TW and TWT use the tw folders; CH, CHT and CHL use the ch
        // folders; JP and JPT use the jp folders. FY uses the folders without a suffix.
        switch(GData.GetCountry())
        {
            case GameMainObject.Country.TW:
                {
                    m_SettingFolder = "setting_tw";
                    m_VersionFolder = "version_tw";
                }
                break;

            case GameMainObject.Country.TWT:
                {
                    m_SettingFolder = "setting_tw";
                    m_VersionFolder = "version_tw";
                }
                break;

            case GameMainObject.Country.CH:
                {
                    m_SettingFolder = "setting_ch";
                    m_VersionFolder = "version_ch";
                }
                break;

            case GameMainObject.Country.CHT:
                {
                    m_SettingFolder = "setting_ch";
                    m_VersionFolder = "version_ch";
                }
                break;

            case GameMainObject.Country.CHL:
                {
                    m_SettingFolder = "setting_ch";
                    m_VersionFolder = "version_ch";
                }
                break;

            case GameMainObject.Country.JP:
                {
                    m_SettingFolder = "setting_jp";
                    m_VersionFolder = "version_jp";
                }
                break;

            case GameMainObject.Country.JPT:
                {
                    m_SettingFolder = "setting_jp";
                    m_VersionFolder = "version_jp";
                }
                break;

            case GameMainObject.Country.FY:
                {
                    m_SettingFolder = "setting";
                    m_VersionFolder = "version";
                }
                break;

            default:
                // Unknown countries end the coroutine here, so the connection XML is never parsed
                // and both folders stay empty.
                yield break;
        }

        if (m_Connection != null)
        {
            // Yielding a WWW suspends the coroutine until the request completes, so .text is
            // complete on the next line.
            yield return m_Connection;
        }

        System.Xml.XmlTextReader reader_remote = new System.Xml.XmlTextReader(new StringReader(m_Connection.text));

        TELRELIN.GameData._CONNECTION_.Load(TELRELIN.GameData._GAMEDATA_.LoadData(reader_remote));

    }
	
	/// <summary>
	/// Uses real time, so Time.timeScale does not slow the check. Example: if the last check ran at
	/// 10.00 s, the next one runs on the first frame at 10.05 s or later.
	/// </summary>
	void Update(){
		if( Time.realtimeSinceStartup >= m_LastCheckTime + WAIT_CHECK_TIME ){
			CheckWaitList();

			m_LastCheckTime = Time.realtimeSinceStartup;
		}
	}
	
	//設定網址
	void SetWWWURL(){

		// Picks the patch and front-start addresses for the country through PatchSettings, then
		// starts the connection and agreement requests. The CH branch builds its front-start
		// addresses inline and leaves WWW_FRONTSTART_URL at its earlier value.
		switch(GData.GetCountry()){
		case GameMainObject.Country.TW:
            WWW_URL = PatchSettings.PatchUrl("http://cdn-tw.example/mobilegame/ests/Android/");
			WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://203.0.113.1/connection/Android/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "connection.xml");
            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

		case GameMainObject.Country.TWT:

            WWW_URL = PatchSettings.PatchUrl("http://203.0.113.2/ests/res/Android2/");
			WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://203.0.113.1/connection/iOS/");

			// The version query carries the constant 27; the same value appears in the CH and JP
			// branches.
			m_Connection = new WWW(WWW_FRONTSTART_URL + "getconnection.php?version=" + 27u);
            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

		case GameMainObject.Country.CH:

                // Two listed channels take the main patch path with a fixed connection.xml. Every
                // other channel goes to getuoconnection.php and passes its channel name as a query
                // parameter.
                if(GData.GetChannels() == GameMainObject.Channels.ZALRIVAN || GData.GetChannels() == GameMainObject.Channels.CYTAZO)
                {
                    WWW_URL = PatchSettings.PatchUrl("http://d.patch-ch.example/ests/m/patch/android_main/");
                    m_Connection = new WWW(PatchSettings.FrontStartUrl("http://203.0.113.3/ChAndroid/") + "connection.xml");
                    m_Agreement = new WWW(PatchSettings.FrontStartUrl("http://203.0.113.3/ChAndroid/") + "agreement.txt");
                }
                else
                {
                    WWW_URL = PatchSettings.PatchUrl("http://d.patch-ch.example/ests/m/patch/android_uo/");
                    m_Connection = new WWW(PatchSettings.FrontStartUrl("http://203.0.113.3/") + "getuoconnection.php?channel=" + GData.GetChannels() + "&version="
                        + 27u);
                    m_Agreement = new WWW(PatchSettings.FrontStartUrl("http://203.0.113.3/ChAndroid/") + "agreement.txt");
                }
                
			break;

        case GameMainObject.Country.CHT:

            WWW_URL = PatchSettings.PatchUrl("http://203.0.113.4/patch/android/");
            WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://203.0.113.4/ChAndroid/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "connection.xml");
            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

        case GameMainObject.Country.CHL:

            WWW_URL = PatchSettings.PatchUrl("http://203.0.113.5/patch/android/");
            WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://203.0.113.3/CHLChAndroid/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "connection.xml");
            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

        case GameMainObject.Country.JP:

            WWW_URL = PatchSettings.PatchUrl("http://prd-cdn.jp-game.example/Android/1.0.0/");
            WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://prd-cs.jp-game.example/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "getconnection.php?channel=NULL&version="
                + 27u);

            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

        case GameMainObject.Country.JPT:

            WWW_URL = PatchSettings.PatchUrl("http://dev-origin.jp-game.example/Android/1.0.0/");
            WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://dev-cs.jp-game.example/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "getconnection.php?channel=NULL&version="
                + 27u);

            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");
            break;

        case GameMainObject.Country.FY:

			WWW_URL = PatchSettings.PatchUrl("http://203.0.113.6/ests/res/Android/");
			WWW_FRONTSTART_URL = PatchSettings.FrontStartUrl("http://127.0.0.1/ChAndroid/");

            m_Connection = new WWW(WWW_FRONTSTART_URL + "connection.xml");
            m_Agreement = new WWW(WWW_FRONTSTART_URL + "agreement.txt");

            break;

        default:
            // Returns before URL is assigned, so URL keeps whatever value it had.
            return;
		}
		URL = WWW_URL;
	}
    /// <summary>
    /// Returns 0 for names not registered. A registered entry still downloading returns the version
    /// it was requested with.
    /// </summary>
    public static int GetVer(string name)
    {
        if (LoadResList.ContainsKey(name))
        {
            ResObj ret = LoadResList[name];
            return ret.ver;
        }
        return 0;
    }

    public static ResObj GetResObj(string name)
    {
        if (LoadResList.ContainsKey(name))
        {
            return LoadResList[name];
        }
        return null;
    }

	/// <summary>
	/// Returns null both for unknown names and for entries still downloading, because asset is only
	/// set when a download succeeds.
	/// </summary>
	public static AssetBundle GetAsset(string name){
		ResObj t_resobj = GetResObj(name);
		if(t_resobj != null &&
			t_resobj.asset != null){
			return t_resobj.asset;
		}
		return null;
	}

    /// <summary>
    /// Ties a spawned object to its bundle so the bundle is not released while the object lives.
    /// Null objects and names not in the registry are ignored, and an object is stored only once.
    /// </summary>
    public static void AddAssetLoadObj(string name, GameObject obj)
    {
        if (obj == null) return;

        if (LoadResList.ContainsKey(name))
        {
            ResObj temp = LoadResList[name];
            if (!temp.LoadedObj.Contains(obj))
            { 
                temp.LoadedObj.Add(obj); 
            }
        }
    }

    //取得AssetBundle 的 檔名相同的GameObject物件
    public static GameObject GetAssetGameObj(string name, string objname)
	{
		AssetBundle _temp_bundle = GetAsset(name);
		if(_temp_bundle != null)
		{
			// Looks the object up by objname and type inside the bundle; the result is null when
			// the bundle holds no matching GameObject.
			GameObject objres = _temp_bundle.Load(objname, typeof(GameObject)) as GameObject;
			return objres;
		}
		return null;
	}
	
	public static AudioClip GetAssetAudioClip(string name, string objname){
		AssetBundle _temp_bundle = GetAsset(name);
		if(_temp_bundle != null){
			AudioClip objres = _temp_bundle.Load(objname, typeof(AudioClip)) as AudioClip;
			return objres;
		}
		return null;
	}
	
	/// <summary>
	/// The order matters: bundles are released first so the assets they held lose their references.
	/// GC.Collect then drops managed references, and Resources.UnloadUnusedAssets frees what is
	/// left.
	/// </summary>
	public static void UnloadUnusedAsset(){
        ReleaseNonWaitingAsset();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
	}
	
	//把沒用到的Asset直接unload掉
	private static void ReleaseNonWaitingAsset(){
		// Names in the keep list are never released, whatever their other state.
		List<string> keeplist = GetNoReleaseKey();
        // The keys are copied first because entries are removed inside the loop, and removing
        // while enumerating a SortedList's live key collection would throw.
        string[] keys = LoadResList.Keys.ToArray();
        foreach(string t_name in keys)
        {
			if(keeplist.Contains(t_name)){continue;}
            bool iswaiting = false;
            // Any WaitList entry still naming this bundle keeps it loaded.
            foreach (WaitDelBack delback in WaitList)
            {
                if (delback.namelist.Contains(t_name))
                {
                    iswaiting = true;
                }
            }
			
			ResObj resobj = null;
            resobj = LoadResList[t_name];

			if(resobj == null){
				LoadResList.Remove(t_name);
			}else{

                //檢查 resobj 是否仍使用著
                GameObject[] Temp_Array = resobj.LoadedObj.ToArray();
                foreach(GameObject obj in Temp_Array)
                {
                    if (obj == null)
                        resobj.LoadedObj.Remove(obj);
                }

                if (resobj.LoadedObj.Count > 0)
                    iswaiting = true;
				//這個Asset正在創建Object
	            if(!iswaiting && resobj.isdone && !resobj.isuse && resobj.bCanBeUnload){
                    Debug.Log("Release " + t_name);
					if(resobj.asset != null){
						// Unload(true) also destroys the objects already loaded from the bundle,
						// not just the bundle's own data.
						resobj.asset.Unload(true);
						resobj.asset = null;
					}
					resobj = null;
					LoadResList.Remove(t_name);
	            }
			}
        }
	}

    //取得不刪除的檔案名單
    //這邊名單須額外加需要確保不刪除的檔案
    //例如玩家的頭貼
    private static List<string> GetNoReleaseKey()
    {
        List<string> keeplist = new List<string>();

        TELRELIN.GameData._HERODATA_ main_hero = null;

        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA herodata = GData.PlayerParams.GetMainHero();
        if (herodata != null)
        {
            main_hero = TELRELIN.GameData._GAMEDATA_<UInt32, TELRELIN.GameData._HERODATA_>.GetData(herodata.uXID);
            if (main_hero != null)
            {
                keeplist.Add("ResDATA/MERC/" + main_hero.uPicid + "/face");
            }
        }

        foreach (TELRELIN.Network.Protocols.GameDB.DB_PARTY partydata in GData.PlayerParams.m_Party)
        {
            if (partydata == null)
                continue;

            //主角頭像
            foreach (TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA herp_data in GData.PlayerParams.GetPartyHero(partydata))
            {
                if (herp_data == null)
                    continue;

                main_hero = TELRELIN.GameData._GAMEDATA_<UInt32, TELRELIN.GameData._HERODATA_>.GetData(herp_data.uXID);

                if (main_hero != null)
                {
                    keeplist.Add("ResDATA/MERC/" + main_hero.uPicid + "/pic");
                }
            }
        }
        
        return keeplist;
    }
	
	/// <summary>
	/// Wraps the arguments and defers StartLoadResList until the version table is available,
	/// because every request is checked against it.
	/// </summary>
	public void LoadRes(WWWRes[] ResList, bool showloading, LoadResBack delback, object obj){
		ResListloadVersData t_reslistdata = new ResListloadVersData(ResList, showloading, delback, obj);
		LoadResBack t_delback = new LoadResBack(StartLoadingResList);
		LoadVersion(t_delback, t_reslistdata);
	}
	
	private void StartLoadingResList(object obj){
		ResListloadVersData t_reslistdata = obj as ResListloadVersData;
		StartLoadResList(t_reslistdata.reslist, t_reslistdata.showloading, t_reslistdata.delback, t_reslistdata.obj);
	}
	
	//清除同資料夾底下的所有圖檔，以免佔用記憶體
	//不在WWWResLoader成功時進行刪除，所以這隻Func可以不公開
	private void DestroyLocalRes(UnityEngine.Object[] objs)
	{
		for ( int index=0; index<objs.Length; ++index ) {
            objs[index] = null;
        }
	}
	
	/// <summary>
	/// Splits the request list into new downloads (reslist) and names already downloading
	/// (namelist); names already done are dropped. Example: A is new, B is in flight and C is done.
	/// That gives reslist [A] and namelist [B], and the window shows 0/2. When A finishes, its
	/// coroutine counts 1 done, sees B still loading and calls WaitForComplete([B], extracnt 1).
	/// CheckWaitList then shows 1/2 until B ends, and 2/2 after.
	/// </summary>
	public void StartLoadResList(WWWRes[] ResList, bool showloading, LoadResBack delback, object obj){
		if(ResList.Length > 0){
			List<ResObj> reslist = new List<ResObj>();
			List<string> namelist = new List<string>();
			for(int i=0; i<ResList.Length; i++){
				WWWRes t_res = ResList[i];
				if(t_res == null){continue;}
				if(t_res.url == string.Empty || t_res.name == string.Empty){continue;}
				TELRELIN.GameData._VERSION_ version = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetData(t_res.name);
				
				// Names missing from the version table, or with version 0, are skipped silently.
				if(version == null || version.nVers == 0){continue;}

                uint iCRC = 0;

                iCRC  = version.uAndroidCRC;

				// The version, CRC and unload flag come from the version table, not from the
				// request.
				ResObj res_obj = new ResObj(t_res.url, t_res.name, version.nVers, iCRC, version.bCanBeUnload);

				// A name repeated in the same list finds the entry its first occurrence just
				// added, still not done, so it lands in namelist and is waited on rather than
				// downloaded twice.
				if(LoadResList.ContainsKey(res_obj.name)){
					if(LoadResList[res_obj.name].isdone){
						continue;
					}else{
						namelist.Add(res_obj.name);
					}
				}else{
					LoadResList.Add(res_obj.name, res_obj);
					reslist.Add(res_obj);
				}
			}
			
			//檢查等待下載完成的項目
			if(reslist.Count == 0){
				//代表所有需等待彼此的項目都已在下列表(LoadResList)
				if(namelist.Count == 0){
					//自己的項目都已下載完成 不需等待別人 離開
					if(delback != null){ delback(obj); }
					return;
				}else{
					//進入等待下載完成的列表
					WaitForComplete(namelist, delback, obj, showloading, 0);
				}
			}else{
				if(showloading){ShowLoadingWnd(true);}
	            // The total counts both new downloads and waited-on names, to match the sums in
	            // ResLoading.
	            if(showloading){SetLoadingWnd(0, reslist.Count + namelist.Count);}
	            //下載需下載的項目
				for (int i = 0; i < reslist.Count; i++){
	                // Every coroutine shares the same two lists. The coroutine whose completion
	                // finishes the set fires the callback, or hands the still-loading waited names
	                // to WaitForComplete.
	                StartCoroutine(ResLoading(reslist[i], delback, obj, reslist, namelist, showloading));
	            }
			}
        }else{
			if(delback != null){ delback(obj); }
			return;
		}
	}
	
	/// <summary>
	/// Single-item form: wraps the arguments and defers StartLoadRes until the version table is
	/// loaded.
	/// </summary>
	public void LoadRes(WWWRes t_res, bool showloading, LoadResBack delback, object obj){
		ResloadVersData t_resdata = new ResloadVersData(t_res, showloading, delback, obj);
		LoadResBack t_delback = new LoadResBack(StartLoadingRes);
		LoadVersion(t_delback, t_resdata);
	}
	
	private void StartLoadingRes(object obj){
		ResloadVersData t_resdata = obj as ResloadVersData;
		StartLoadRes(t_resdata.res, t_resdata.showloading, t_resdata.delback, t_resdata.obj);
	}
	
	//LoadRes
    private void StartLoadRes(WWWRes t_res, bool showloading, LoadResBack delback, object obj)
    {
		if(t_res != null){
			if(t_res.url == string.Empty || t_res.name == string.Empty){
				if(delback != null){ delback(obj); }
				return;
			}
			
			TELRELIN.GameData._VERSION_ version = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetData(t_res.name);
			
			if(version == null || version.nVers == 0){
				if(delback != null){ delback(obj); }
				return;
			}

            uint iCRC = 0;
            iCRC = version.uAndroidCRC;

            ResObj reslist = new ResObj(t_res.url, t_res.name, version.nVers, iCRC, version.bCanBeUnload);
			
			if(LoadResList.ContainsKey(reslist.name)){
				if(LoadResList[reslist.name].isdone){
					if(delback != null){ delback(obj); }
					return;
				}else{
					//這個檔案已經在下載了，所以這邊要進入等待下載完成的名單
					WaitForComplete(reslist.name, delback, obj, showloading, 0);
					return;
				}
			}else{
				// Registering before the coroutine starts is what lets a second request for the
				// same name see it as in flight.
				LoadResList.Add(t_res.name, reslist);
			}


            if (showloading) { ShowLoadingWnd(true); }
            if (showloading) { SetLoadingWnd(0, 1); }
            StartCoroutine(ResLoading(reslist, delback, obj, showloading));
        }else{
			if(delback != null){ delback(obj); }
			return;
		}
    }
	
	//將需要等待的項目放在等待下載清單
	public void WaitForComplete(string name, LoadResBack delback, object obj, bool bShow, int extracnt){
		List<string> namelist = new List<string>();
		namelist.Add(name);
		WaitDelBack waitdelback = new WaitDelBack(namelist, obj, delback, bShow, extracnt);
		WaitList.Add(waitdelback);
	}
	
	//將需要等待的項目放在等待下載清單
	public void WaitForComplete(List<string> namelist, LoadResBack delback, object obj, bool bShow, int extracnt){
		WaitDelBack waitdelback = new WaitDelBack(namelist, obj, delback, bShow, extracnt);
		WaitList.Add(waitdelback);
	}
	
	//檢查下載等待名單
	private void CheckWaitList(){
		if(WaitList.Count > 0){
			int diskcount;
			List<WaitDelBack> t_removelist = new List<WaitDelBack>();
            foreach (WaitDelBack t_delbackselect in WaitList.ToArray())
            {
				diskcount = 0;
				foreach (string s in t_delbackselect.namelist.ToArray())
                {
                    if (LoadResList.ContainsKey(s) && !(LoadResList[s].isdone))
                    {continue;}
                    else{diskcount++;}
                }
                if (t_delbackselect.bShow)
                {
                    SetLoadingWnd(t_delbackselect.extracnt + diskcount, t_delbackselect.extracnt + t_delbackselect.namelist.Count);
                    ShowLoadingWnd(true);
                }
                if (diskcount == t_delbackselect.namelist.Count)
                {
                    if (t_delbackselect.bShow)
                        ShowLoadingWnd(false);
					t_removelist.Add(t_delbackselect);
                    if (t_delbackselect.delback != null)
                        t_delbackselect.delback(t_delbackselect.obj);
                }
            }
			if(t_removelist.Count > 0){
				foreach(WaitDelBack t_s in t_removelist.ToArray()){
					WaitList.Remove(t_s);
				}
				t_removelist.Clear();
			}
		}
	}

	//LoadVersion
    public void LoadVersion(LoadResBack delback, object obj)
    {
        if (TELRELIN.GameData._GAMEDATA_.g_AssetVersion != null)
        {
            if (delback != null) { delback(obj); }
            return;
        }
        StartCoroutine(LoadingVersion(delback, obj));
    }
	
	//LoadRemoteVersion
	private IEnumerator LoadingVersion(LoadResBack delback, object obj){
        long seconds = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;

        string pURL = WWW_URL + GetPackName(m_VersionFolder) + "?v=" + seconds.ToString();
        WWW t_www = new WWW(pURL);
        yield return t_www;
        if (t_www.error != null)
        {
            if (delback != null)
                delback(obj);
            yield break;
        }
        // A second check after the wait: another LoadingVersion coroutine may have stored the
        // bundle meanwhile, and the first one stored is kept.
        if (TELRELIN.GameData._GAMEDATA_.g_AssetVersion != null)
        {
            if (delback != null)
                delback(obj);
            yield break;
        }

        TELRELIN.GameData._GAMEDATA_.g_AssetVersion = t_www.assetBundle;
        // g_Version holds the MD5 of the raw bytes of the downloaded version bundle.
        TELRELIN.GameData._VERSION_.g_Version = TELRELIN.Utils.Digest.Md5(t_www.bytes);
        TELRELIN.GameData._VERSION_.Load(TELRELIN.GameData._GAMEDATA_.LoadData(TELRELIN.GameData._GAMEDATA_.LoadVersion(m_VersionFolder + "/version")));
        if (delback != null)
            delback(obj);
        yield break;
    }
	
	//檢查所有的專案是否已下載資料
	public static bool CheckRes(ArrayList ResList){
		bool ret = true;
		if(ResList.Count > 0 && ResList[0] != null){
			for(int i=0; i<ResList.Count; i++){
				if(ResList[i] == null){continue;}
				WWWRes t_res = ResList[i] as WWWRes;
	            if(t_res.url == string.Empty || t_res.name == string.Empty){continue;}
				if(LoadResList.ContainsKey(t_res.name) && 
					!(LoadResList[t_res.name].isdone)){
	            	ret = false;
	            }
			}
		}
		return ret;
    }
	
	//檢查指定項目是否下載完
	//warning!! 沒有處裡初始未下載的項目 
	public static bool CheckRes(WWWRes t_res){
		if(t_res != null){
			if(t_res.url == string.Empty || t_res.name == string.Empty){return true;}
			if(LoadResList.ContainsKey(t_res.name) && 
				!(LoadResList[t_res.name].isdone)){
				return false;
			}
		}
		return true;
	}
	
	//設定CommonLoadingWnd的顯示狀態
	public void ShowLoadingWnd(bool isShow){
		if(m_LoadingWnd != null){
			m_LoadingWnd.ObjShow(isShow);
		}
	}
	
	//設定CommonLoadingWnd的數字狀態
	public void SetLoadingWnd(int comploading, int totalloading){
		if(m_LoadingWnd != null){
			m_LoadingWnd.m_label.text = comploading.ToString() + "/" + totalloading.ToString();
		}
	}

    //設定PreLoadingWnd的顯示狀態
    public void ShowPreLoadingWnd(bool isShow)
    {
        if (isShow)
        {
            if (m_PreLoadingWnd == null)
            {
                m_PreLoadingWnd = GData.dataLoadManager.LoadObject("PreLoadingWnd", "ResGUI/LoadingWnd/").GetComponent<PreLoadingWnd>();
                DataLoadManager.InitTransform(GData.m_MainPanel.transform, m_PreLoadingWnd.transform);
                m_PreLoadingWnd.transform.localPosition = new Vector3(0f, 0f, -1450f);
            }
            m_PreLoadingWnd.ClearProgress();
            m_PreLoadingWnd.gameObject.SetActive(true);
        }
        else
        {
            if (m_PreLoadingWnd != null)
            {
                GameObject.Destroy(m_PreLoadingWnd.gameObject);
            }
        }
    }

    public void SetPreLoadingWndType(PreLoadingWnd.WND_TYPE type)
    {
        if (m_PreLoadingWnd != null)
        {
            m_PreLoadingWnd.SetTYPE(type);
        }
    }

    //設定PreLoadingWndd的狀態
    public void SetPreLoadingWndNum(int comploading, int totalloading)
    {
        if (m_PreLoadingWnd != null)
        {
            m_PreLoadingWnd.SetNumLabel(comploading, totalloading);
        }
    }

    public void SetPreloadingWndTotalPatchSize(long lTotalSize)
    {
        if(m_PreLoadingWnd != null)
        {
            m_PreLoadingWnd.m_TotalSize = lTotalSize;
        }
    }

    public void SetPreLoadingWndProgross(string pUrl, float fProgress, long lSize)
    {
        if (m_PreLoadingWnd != null)
        {
            m_PreLoadingWnd.SetProgress(pUrl, fProgress, lSize);
        }
    }

	//個別下載
    private IEnumerator ResLoading(ResObj t_resobj, LoadResBack delback, object obj, bool bShow)
    {
		//判定是否要等待開始下載
		while ( m_OnLoading >= MAX_SYNC_LOADING ) {
			yield return new WaitForSeconds( WAIT_CHECK_TIME );
		}
		m_OnLoading++;

        // Example: url "ResDATA/BGM/a" with ver 3 becomes WWW_URL +
        // "ests.TW.ResDATA.BGM.a.unity3d?v=3".
        string pURL = WWW_URL + GetPackName(t_resobj.url) + "?v=" + t_resobj.ver.ToString();
        WWW t_www = WWW.LoadFromCacheOrDownload(pURL, t_resobj.ver, t_resobj.crc);
        yield return t_www;
		
		m_OnLoading--;

        if (t_www.error != null)
        {
            Debug.Log("WWW download had an error : " + t_www.error + " url : " + pURL);

                LoadResList.Remove(t_resobj.name);

                if (bShow)
                    ShowLoadingWnd(false);
                if (delback != null)
                    delback(obj);

            yield break;
        }

        // The entry is found again by name; it is the t_resobj registered by StartLoadRes.
        LoadResList[t_resobj.name].asset = t_www.assetBundle;
        LoadResList[t_resobj.name].isdone = true;

        if (bShow)
            ShowLoadingWnd(false);
        if (delback != null)
            delback(obj);
    }
    /// <summary>
    /// List form of ResLoading. After each download, successful or not, it recounts both shared
    /// lists to update the window and decide whether to fire the callback.
    /// </summary>
    private IEnumerator ResLoading(ResObj t_resobj, LoadResBack delback, object obj, List<ResObj> reslist, List<string> namelist, bool bShow)
    {
		//判定是否要等待開始下載
		while ( m_OnLoading >= MAX_SYNC_LOADING ) {
			yield return new WaitForSeconds( WAIT_CHECK_TIME );
		}
		m_OnLoading++;
        
		string pURL = WWW_URL + GetPackName(t_resobj.url) + "?v=" + t_resobj.ver.ToString();
		WWW t_www = WWW.LoadFromCacheOrDownload(pURL, t_resobj.ver, t_resobj.crc);
        yield return t_www;
		
		m_OnLoading--;

        if (t_www.error != null)
        {
            Debug.Log("WWW download had an error : " + t_www.error + " url : " + pURL);

            LoadResList.Remove(t_resobj.name);

            int compcnt = 0;
            int waitcompcnt = 0;
            foreach (ResObj lres in reslist)
            {
                if (LoadResList.ContainsKey(lres.name) &&
                    !(LoadResList[lres.name].isdone))
                {
                    continue;
                }
                else { compcnt++; }
            }
            foreach (string s in namelist)
            {
                if (LoadResList.ContainsKey(s) &&
                            !(LoadResList[s].isdone))
                {
                    continue;
                }
                else { waitcompcnt++; }
            }
            if (bShow)
            {
                SetLoadingWnd(compcnt + waitcompcnt, reslist.Count + namelist.Count);
            }
            // Everything, including the waited names, is finished or gone, so the set is complete.
            if (compcnt + waitcompcnt == reslist.Count + namelist.Count)
            {
                if (bShow)
                {
                    ShowLoadingWnd(false);
                }
                if (delback != null) { delback(obj); }
            }
            else if (compcnt == reslist.Count)
            {
                WaitForComplete(namelist, delback, obj, bShow, compcnt);
            }
            yield break;
        }

        LoadResList[t_resobj.name].asset = t_www.assetBundle;
        LoadResList[t_resobj.name].isdone = true;

        int compcnt2 = 0;
        int waitcompcnt2 = 0;
        foreach (ResObj lres in reslist)
        {
            if (LoadResList.ContainsKey(lres.name) &&
                !(LoadResList[lres.name].isdone))
            {
                continue;
            }
            else { compcnt2++; }
        }
        foreach (string s in namelist)
        {
            if (LoadResList.ContainsKey(s) &&
                        !(LoadResList[s].isdone))
            {
                continue;
            }
            else { waitcompcnt2++; }
        }
        if (bShow)
        {
            SetLoadingWnd(compcnt2 + waitcompcnt2, reslist.Count + namelist.Count);
        }
        if (compcnt2 + waitcompcnt2 == reslist.Count + namelist.Count)
        {
            if (bShow)
            {
                ShowLoadingWnd(false);
            }
            if (delback != null) { delback(obj); }
        }
        else if (compcnt2 == reslist.Count)
        {
            WaitForComplete(namelist, delback, obj, bShow, compcnt2);
        }
    }
	
    /// <summary>
    /// Unloads every registered bundle, including objects loaded from them, and empties the
    /// registry. WaitList is left as it is.
    /// </summary>
    public static void ReleaseAllRes()
    {
        foreach (ResObj res in LoadResList.Values)
        {
            if (res.asset != null)
                res.asset.Unload(true);
        }
        LoadResList.Clear();
    }
	
	//載入AssetBundle - Necessary
	public void LoadXmlAsset(bool isShowLoading, LoadResBack t_delback, object t_obj){
		LoadResBack t_delback2 = new LoadResBack(AfterLoadXmlAsset);
		LoadXmlAssetData t_assetdata = new LoadXmlAssetData(t_delback, t_obj);
		List<WWWRes> m_needloadlist = new List<WWWRes>();
        m_needloadlist.Add(new WWWRes(m_SettingFolder, m_SettingFolder));
		LoadRes(m_needloadlist.ToArray(), isShowLoading, t_delback2, t_assetdata);
	}
	
	//MainThreadProcess
	public void AfterLoadXmlAsset(object t_obj){
		LoadXmlAssetData t_assetdata = t_obj as LoadXmlAssetData;
		if(t_assetdata == null){return;}
		
		Debug.Log("Load XML Asset Successful!");

        GameMainObject.LoadXMLParam t_param = t_assetdata.obj as GameMainObject.LoadXMLParam;
		
		if(GetAsset(m_SettingFolder) != null){

            SetPreLoadingWndType(PreLoadingWnd.WND_TYPE.LOAING_XML);
            TELRELIN.GameData._GAMEDATA_.g_DownloadAssetBundle = GetAsset(m_SettingFolder);
            
            SortedList<string, System.Xml.XmlTextReader> t_xmllist = new SortedList<string, System.Xml.XmlTextReader>();
            foreach (UnityEngine.Object asset in TELRELIN.GameData._GAMEDATA_.g_DownloadAssetBundle.LoadAll())
            {
                if (asset is TextAsset)
                {
                    // SortedList.Add throws if two text assets in the bundle share a name.
                    t_xmllist.Add(asset.name, new System.Xml.XmlTextReader(new StringReader((asset as TextAsset).text)));
                }
            }

            // Runs synchronously, so the necessary tables are loaded before the caller's callback
            // below.
            LoadDataTheard_Necessary(t_xmllist);

            m_LoadSettingThread = new Thread(new ParameterizedThreadStart(LoadDataTheard_Others));
            m_LoadSettingThread.Name = "LoadDataTheard_Others";
            // The same reader list goes to the worker thread. The necessary pass only read the
            // entries the other pass skips, so the two passes use different readers.
            m_LoadSettingThread.Start(t_xmllist);

            GData.wwwResLoader.ShowPreLoadingWnd(true);
            GData.wwwResLoader.SetPreLoadingWndType(PreLoadingWnd.WND_TYPE.DOWNLOAD_XML);

            if(t_param != null){
				t_param.bSuccess = true;
			}
		}else{
			if(t_param != null){
				t_param.bSuccess = false;
			}
		}


        TELRELIN.NetworkTasks.NetworkTask.DestroyConnectingObject();
		
		// Runs whether or not the bundle was found, after any connecting object has been
		// destroyed.
		if(t_assetdata.delback != null){t_assetdata.delback(t_assetdata.obj);}
        

	}

    void LoadDataTheard_Necessary(object obj)
    {
        LoadDataTheard(obj, true);
    }
    void LoadDataTheard_Others(object obj)
    {
        LoadDataTheard(obj, false);
    }

    /// <summary>
    /// Passes LoadDataFromXML a lookup that returns a reader by file name or null. The XOR splits
    /// the files: when bNecessary is true, only "string" and "herogroup" get a reader (true ^ true
    /// is false). When it is false, every name except those two does. It finally sets the flag for
    /// whichever pass ran.
    /// </summary>
    void LoadDataTheard(object obj, bool bNecessary)
    {
        SortedList<string, System.Xml.XmlTextReader> xmls = obj as SortedList<string, System.Xml.XmlTextReader>;

        TELRELIN.GameData._GAMEDATA_.LoadDataFromXML((String name) =>
        {
            if (bNecessary ^ (name == "string" || name == "herogroup"))
            {
                return null;
            }

            Debug.Log("name = " + name);
            System.Xml.XmlTextReader reader_local;
            if (xmls.TryGetValue(name, out reader_local))
            {
                return reader_local;
            }
            else
            {
                return null;
            }
        }
        );

        if (bNecessary)
        {
            TELRELIN.GameData._GAMEDATA_.m_bLoadPreXmlEnd = true;
        }
        else
        {
            TELRELIN.GameData._GAMEDATA_.m_bLoadXmlEnd = true;
        }

        Debug.Log("LoadDataFromXML finish!! " + bNecessary);
    }

    /// <summary>
    /// Flattens a path into a bundle file name. "//" collapses first, then each "/" becomes ".".
    /// Example: "ResDATA/MERC/12/face" becomes "ests.TW.ResDATA.MERC.12.face.unity3d". The middle
    /// part is always the TW enum name, whatever GData.GetCountry returns.
    /// </summary>
    private string GetPackName(string pFullPathName)
    {
        return "ests." + TELRELIN.Network.Protocols.ALL_DEFINE.COUNTRY_VERSION.TW.ToString() + "." + pFullPathName.Replace("//", "/").Replace("/", ".") + ".unity3d";
    }

    /// <summary>
    /// Collects every version-table key whose current version is not yet in Unity's cache. It
    /// leaves out connection, setting and the BGM named by string 21, warns when the total patch
    /// size exceeds free disk space, and pre-caches the rest.
    /// </summary>
    public void PreLoad(LoadResBack delback, object obj = null)
    {
        GData.wwwResLoader.SetPreLoadingWndType(PreLoadingWnd.WND_TYPE.PATCH);

        
        List<string> t_keylist = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetKeyArray().ToList<string>();
        string t_currentBGM = TELRELIN.GameData._STRINGDATA_.GetString(21u);


        //過濾檔案 移除不需要下載的檔案
        t_keylist.Remove("connection");
        t_keylist.Remove("setting");
        t_keylist.Remove("ResDATA/BGM/" + t_currentBGM);
        //填充最後會下載的 WWWResLoader.WWWRes List
        List<string> t_patchlist = new List<string>();
        List<WWWResLoader.WWWRes> t_reslist = new List<WWWResLoader.WWWRes>();
        foreach (string t_key in t_keylist)
        {
            int version = TELRELIN.GameData._VERSION_.GetVersion(t_key);
            if (version == 0)
                continue;

            string t_url = WWW_URL + GetPackName(t_key) + "?v=" + version.ToString();
            // The URL is built exactly as ResPreLoading builds it, so the cache check matches the
            // entry that download will create.
            if (UnityEngine.Caching.IsVersionCached(t_url, version))
            {
                continue;
            }
            Debug.Log("Not download file = " + t_key);
            t_reslist.Add(new WWWResLoader.WWWRes(t_key, t_key));
            t_patchlist.Add(t_key);
        }

        //資料空間不足
        if (TELRELIN.GameData._VERSION_.GetSpace(t_patchlist.ToArray(), TELRELIN.GameData._VERSION_.VERS_TYPE.ANDROID) > TELRELIN.Native.GetTotalFreeDiskSpace())
        {
            // The alert does not stop the preload, which starts on the next line regardless.
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550f), TELRELIN.GameData._STRINGDATA_.GetString(23u), null, false);
        }

        StartPreLoad(t_reslist.ToArray(), true, delback, obj);
    }

    /// <summary>
    /// Keeps only names flagged bPatch, not registered and not repeated, and adds up their sizes
    /// for the window. Each coroutine gets its own list copy, but all copies hold the same ResObj
    /// instances, so every coroutine sees the same isdone flags. An empty result hides the window
    /// and calls back at once.
    /// </summary>
    private void StartPreLoad(WWWRes[] ResList, bool bShow, LoadResBack delback, object obj)
    {
        if (ResList.Length > 0)
        {
            long lTotalSize = 0;

            Dictionary<string, ResObj> t_needloadlist = new Dictionary<string, ResObj>();
            Dictionary<string, long> t_needloadsizelist = new Dictionary<string, long>();

            for (int i = 0; i < ResList.Length; i++)
            {
                WWWRes t_res = ResList[i];
                if (t_res == null) { continue; }
                if (t_res.url == string.Empty || t_res.name == string.Empty) { continue; }
                if (t_needloadlist.ContainsKey(t_res.name)) { continue; }

                TELRELIN.GameData._VERSION_ version = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetData(t_res.name);

                if (version == null || version.nVers == 0 || version.bPatch == false) { continue; }

                uint iCRC = 0;
                iCRC = version.uAndroidCRC;

                long lSize = TELRELIN.GameData._VERSION_.GetSpace(t_res.name, TELRELIN.GameData._VERSION_.VERS_TYPE.ANDROID);
                ResObj t_resobj = new ResObj(t_res.url, t_res.name, version.nVers, iCRC, version.bCanBeUnload);

                if (LoadResList.ContainsKey(t_resobj.name))
                {
                    continue;
                }

                lTotalSize += lSize;
                t_needloadlist.Add(t_resobj.name, t_resobj);
                t_needloadsizelist.Add(t_resobj.name, lSize);
            }


            if (t_needloadlist.Count == 0)
            {
                ShowPreLoadingWnd(false);
               
                if (delback != null) { delback(obj); }

                return;
            }
            SetPreloadingWndTotalPatchSize(lTotalSize);

            SetPreLoadingWndNum(0, t_needloadlist.Count);

            foreach (ResObj res in t_needloadlist.Values)
            {
                StartCoroutine(ResPreLoading(res, delback, obj, t_needloadlist.Values.ToList<ResObj>(),
                         t_needloadsizelist[res.name], bShow));
            }
        }
        else
        {
            ShowPreLoadingWnd(false);
            
            if (delback != null) { delback(obj); }
            return;
        }
    }

    /// <summary>
    /// Fills the cache only. The bundle is unloaded right after download and never added to
    /// LoadResList. isdone is set even on failure, so one failure cannot stall the count. The
    /// download that completes the set plays the exit animation, fires the callback, waits for the
    /// XML thread, the memory preload and the title background, then hides the window.
    /// </summary>
    private IEnumerator ResPreLoading(ResObj t_resobj, LoadResBack delback, object obj, List<ResObj> reslist, long lSize, bool bShow)
    {
        //達到最大同時下載量，等待前面的下載
        while (m_OnLoading >= MAX_SYNC_LOADING)
        {
            yield return new WaitForSeconds(WAIT_CHECK_TIME);
        }
        m_OnLoading++;

        string pURL = WWW_URL + GetPackName(t_resobj.url) + "?v=" + t_resobj.ver.ToString();
        WWW t_www = WWW.LoadFromCacheOrDownload(pURL, t_resobj.ver, t_resobj.crc);

        SetPreLoadingWndProgross(t_www.url, 0f, 0);

        // Reports progress every frame until the request finishes.
        while (!t_www.isDone)
        {
            SetPreLoadingWndProgross(t_www.url, t_www.progress, lSize);

            yield return null;
        }

        m_OnLoading--;

        if (t_www.error != null)
        {
            Debug.Log("WWW download had an error : " + t_www.error + " url : " + pURL);
            
            // Failure and success pass different final progress values to SetProgress.
            SetPreLoadingWndProgross(t_www.url, 1f, lSize);
        }
        else
        {
            t_resobj.asset = t_www.assetBundle;

            SetPreLoadingWndProgross(t_www.url, 999f, lSize);
        }

        if (t_resobj.asset != null)
        {
            t_resobj.asset.Unload(true);
            t_resobj.asset = null;

            GData.g_NeedUnload = true;
        }
        //WWW內的AssetBundle和檔案掛鉤，銷毀WWW檔案所占記憶體，必須WWW內的AssetBundle銷毀
        t_www.Dispose();
       
        t_resobj.isdone = true;
        int compcnt = 0;
        foreach (ResObj lres in reslist)
        {
            if (lres.isdone)
            {
                compcnt++;
            }
        }
        if (bShow)
        {
            SetPreLoadingWndNum(compcnt, reslist.Count);
        }
        if (compcnt == reslist.Count)
        {
            if (bShow && m_PreLoadingWnd != null && m_PreLoadingWnd.m_MapHeroObj != null)
            {
                TweenAlpha TA_Obj = m_PreLoadingWnd.m_MoveWnd[2].AddComponent<TweenAlpha>();
                TA_Obj.duration = 1f;
                TA_Obj.from = 0.5f;
                TA_Obj.to = 0f;

                TweenPosition TP_Obj = m_PreLoadingWnd.m_MoveWnd[1].AddComponent<TweenPosition>();
                TP_Obj.duration = 1f;
                TP_Obj.from = TP_Obj.transform.localPosition;
                // The tween moves this panel left by 720 × 1.5 = 1080 units over one second.
                TP_Obj.to = TP_Obj.from + new Vector3(-720f, 0f, 0f) * 1.5f;

                TP_Obj = m_PreLoadingWnd.m_HeroLargeFace.gameObject.AddComponent<TweenPosition>();
                TP_Obj.duration = 1f;
                TP_Obj.from = TP_Obj.transform.localPosition;
                TP_Obj.to = TP_Obj.from + new Vector3(0f, -1280f, 0f);
                if(m_PreLoadingWnd.m_heroGroupData != null)
                {
                    m_PreLoadingWnd.m_MapHeroObj.m_UIAni.namePrefix = m_PreLoadingWnd.m_heroGroupData.uSDPicID + "h-0";
                }
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .8f;
                
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .6f;

                //英雄出現動畫
                TweenRotation TR_Obj = m_PreLoadingWnd.m_MapHeroObj.gameObject.AddComponent<TweenRotation>();
                TR_Obj.duration = 2f / 3f;
                // The tween spins the hero by -720 degrees every 2/3 s and repeats in a loop.
                TR_Obj.to = new Vector3(0f, 0f, -360f) * 2f;
                TR_Obj.style = UITweener.Style.Loop;

                TP_Obj = m_PreLoadingWnd.m_MapHeroObj.gameObject.AddComponent<TweenPosition>();
                TP_Obj.duration = 1f;
                TP_Obj.from = TP_Obj.transform.localPosition;
                // The tween moves the hero by (1080, 960) over one second, while the hint label
                // fades out in 0.1 s steps.
                TP_Obj.to = TP_Obj.from + new Vector3(720f, 640f, 0f) * 1.5f;

                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .5f;
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .4f;
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .3f;
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = .15f;
                yield return new WaitForSeconds(0.1f);
                m_PreLoadingWnd.m_Hintlabel.alpha = 0f;

                yield return new WaitForSeconds(0.1f);


                //PreLoadingWnd其他物件出現動畫
                TP_Obj = m_PreLoadingWnd.m_MoveWnd[0].AddComponent<TweenPosition>();
                TP_Obj.duration = 0.5f;
                TP_Obj.from = TP_Obj.transform.localPosition;
                TP_Obj.method = UITweener.Method.EaseOut;
                TP_Obj.to = Vector3.zero;
                // The curve overshoots to 1.1 at 80% of the time and settles at 1 by the end.
                TP_Obj.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 1f),
                    new Keyframe(0.8f, 1.1f, 1f, -1f),new Keyframe(1f, 1f, -1f, 0f)});

                yield return new WaitForSeconds(0.5f);
                  
            }
            
            if (delback != null) { delback(obj); }
            
            // Waits for the worker XML pass, the LoadingPatch memory preload and a title task with
            // a background. Only then is the window hidden.
            while (!TELRELIN.GameData._GAMEDATA_.m_bLoadXmlEnd || !TELRELIN.GameData._VERSION_.g_bPreloadToMemory ||
                    Oblefen.Tasks.TitleTask.m_TitleTask == null || (!Oblefen.Tasks.TitleTask.m_TitleTask.HaveBG()))
            {
                yield return new WaitForEndOfFrame();
            }

            if (bShow)
            {
                ShowPreLoadingWnd(false);
            }
        }
    }

    /// <summary>
    /// 這方法要等LoadXmlAsset完成後，接著就接著呼叫，
    /// 否則一旦換檔就有可能讀到未初始化完成的資料
    /// </summary>
    public void LoadingPatch()
    {
        TELRELIN.GameData._VERSION_.g_bPreloadToMemory = false;
        List<string> t_keylist = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetKeyArray().ToList<string>();

        List<WWWResLoader.WWWRes> t_reslist = new List<WWWResLoader.WWWRes>();
        foreach (string t_key in t_keylist)
        {
            TELRELIN.GameData._VERSION_ version = TELRELIN.GameData._GAMEDATA_<string, TELRELIN.GameData._VERSION_>.GetData(t_key);
            if(version == null || version.bPreload == false)
            {
                continue;
            }

            t_reslist.Add(new WWWResLoader.WWWRes(t_key, t_key));
        }

        LoadRes(t_reslist.ToArray(), false, LoadingPatchFinish, null);
    }

    void LoadingPatchFinish(object obj)
    {
        TELRELIN.GameData._VERSION_.g_bPreloadToMemory = true;
    }

    //新增reload方法
    public void ReloadConnection()
    {

        SetWWWURL();

        StartCoroutine("ReloadConnectionCoroutine");
    }

    /// <summary>
    /// Waits for the new connection request, then loads its XML into the connection data, as Start
    /// does.
    /// </summary>
    private IEnumerator ReloadConnectionCoroutine()
    {


        if (m_Connection != null)
        {
            yield return m_Connection;
        }

        System.Xml.XmlTextReader reader_remote = new System.Xml.XmlTextReader(new StringReader(m_Connection.text));

        TELRELIN.GameData._CONNECTION_.Load(TELRELIN.GameData._GAMEDATA_.LoadData(reader_remote));
    }
}
