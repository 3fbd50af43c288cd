/*
 * Drives the game's login sequence as a task whose per-frame work is whatever delegate currently
 * sits in m_lateUpdateHandler. A normal start shows a background, then the title window; a connect
 * request then opens a socket to the account server, sends a login (preceded, for some countries,
 * by a channel login), and waits for the world entry reply. That reply carries a map server
 * address, so the task reconnects there, sends a map login and, on success, hands over to MainTask
 * and releases itself. Login data is kept in static fields so that a fresh TitleTask created by
 * ResendProtocol after a drop can replay the same login.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace Oblefen.Tasks
{
    /// <summary>
    /// Each connection step posts a message to NetworkTask, then swaps m_lateUpdateHandler to a
    /// poller that watches NetworkTask.ConnectStatus; server replies arrive through HandleMessage
    /// and choose the next step.
    /// </summary>
    public class TitleTask : TELRELIN.Tasks.Base.Task
    {
        /// <summary>
        /// Message ID under which HandleMessage expects a ProtocolBase in msg.Param; every other
        /// message ID is ignored.
        /// </summary>
        public const int Message_Protocol = 20000;
        public const byte MAX_RECONNECT_CNT = 1;
        /// <summary>
        /// Static, so the window reference outlives any single task; DestroyTitleWnd and OnRelease
        /// null it again.
        /// </summary>
        public static TitleWnd m_TitleWnd = null;
        private BG m_BG = null;
        //-------------初始化服务器网址时读取的数据--------//
        public static uint m_uSid;
        public static byte m_cSubSet;
        public static ushort m_wPort;
        public static long m_lLoginID = 0;
        public static string m_pAccount = string.Empty;
        public static string m_pTime = string.Empty;
        public static string m_pTicket = string.Empty;
        public static string m_pMobileAccount = string.Empty;
        public static string m_pIP = string.Empty;
        public static string m_pVerify = string.Empty;

        /// <summary>
        /// The current step of the login sequence, called once per LateUpdate; null means the task
        /// is idle, waiting for a server reply or user input.
        /// </summary>
        private delegateMethod m_lateUpdateHandler = null;
        /// <summary>
        /// True when the task was created to restore a dropped session: no background or title page
        /// is shown, and failures end quietly or go through DisConnectAct instead of returning to
        /// the title page.
        /// </summary>
        public bool is_reconnect = false;
        /// <summary>
        /// Set by OnAddTask so that static callbacks such as DisConnectAct can reach the live
        /// instance.
        /// </summary>
        public static TitleTask m_TitleTask = null;
        /// <summary>
        /// Only reset to zero here and by ResendProtocol, and printed in a log line when a
        /// reconnect attempt fails.
        /// </summary>
        public byte reconnectcnt = 0;
        protected AgreementWnd m_AgreementWnd = null;
        /// <summary>
        /// Normal title-screen task; is_reconnect is false, so OnAddTask will show the background.
        /// </summary>
        public TitleTask(int priority) : base(TaskType.TitleTask, priority)
        {
            is_reconnect = false;
            reconnectcnt = 0;
        }
        /// <summary>
        /// Passing true creates the silent reconnect variant used by ResendProtocol.
        /// </summary>
        public TitleTask(int priority, bool be_reconnect)
            : base(TaskType.TitleTask, priority)
        {
            is_reconnect = be_reconnect;
            reconnectcnt = 0;
        }

        /// <summary>
        /// For a normal start, shows the background and polls WaitForBGInit until it is ready; a
        /// reconnect task starts with no handler and waits for ResendProtocol to call
        /// C2A_RequestConnect.
        /// </summary>
        public override void OnAddTask()
        {
            m_lateUpdateHandler = null;
            m_TitleTask = this;
            if (!is_reconnect)
            {
                ShowBG();
                m_lateUpdateHandler = WaitForBGInit;
            }
        }

        /// <summary>
        /// Tears down the title window, the connecting indicator and the background, and clears the
        /// step so no poller runs after release.
        /// </summary>
        public override void OnRelease()
        {
            DestroyTitleWnd();
            NetworkTask.DestroyConnectingObject();
            DestroyBG();
            m_lateUpdateHandler = null;
        }

        /// <summary>
        /// Runs the current login step, if any; the step itself may replace or clear
        /// m_lateUpdateHandler during the call, which takes effect on the next frame.
        /// </summary>
        public override void LateUpdate()
        {
            if (null != m_lateUpdateHandler)
            {
                m_lateUpdateHandler();
            }
        }

        /// <summary>
        /// Unpacks each known protocol ID into its typed reply and routes it to the matching
        /// handler; unknown IDs fall through, and the method always returns null.
        /// </summary>
        public override object HandleMessage(TELRELIN.Tasks.Base.Message msg)
        {
            switch (msg.ID)
            {
                case Message_Protocol:
                    {
                        ProtocolBase protocol = (ProtocolBase)msg.Param;

                        // The case labels are protocol IDs compared as signed ints, which is why
                        // some are negative.
                        switch ((int)protocol.ID)
                        {
                            case 298316510:
                                {
                                    M2C_MapLogin rev = new M2C_MapLogin();
                                    rev.Unpack(protocol.Data);
                                    M2C_ResponseMapLogin(rev);
                                }
                                break;
                            case 872845395:
                                {
                                    A2C_MergePlayerSelect rev = new A2C_MergePlayerSelect();
                                    rev.Unpack(protocol.Data);
                                    A2C_MergePlayerSelect(rev);
                                }
                                break;
                            case -1977335672:
                                {
                                    A2C_EntryWorld rev = new A2C_EntryWorld();
                                    rev.Unpack(protocol.Data);
                                    A2C_EntryWorld(rev);
                                }
                                break;
                            case -1868736582:
                                {
                                    A2C_Login rev = new A2C_Login();
                                    rev.Unpack(protocol.Data);
                                    A2C_Login(rev);
                                }
                                break;
                            case 295579310:
                                {
                                    A2C_BSGameLogin rev = new A2C_BSGameLogin();
                                    rev.Unpack(protocol.Data);
                                    A2C_BSGameLogin(rev);
                                }
                                break;
                            case 1282025476:
                                {
                                    A2C_InputContinueCode rev = new A2C_InputContinueCode();
                                    rev.Unpack(protocol.Data);
                                    // This reply handler is a coroutine because it has to wait for
                                    // a new connection, so it runs on GData.gameMainObject, which
                                    // provides StartCoroutine.
                                    GData.gameMainObject.StartCoroutine(A2C_InputContinueCode(rev));
                                }
                                break;
                            case -726916257:
                                {
                                    // The alert's callback is C2A_Login, so dismissing it sends
                                    // the login request again on the current connection.
                                    AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(7416), C2A_Login, false);
                                }
                                break;
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Asks GData to remove this task and clears the step so no further polling happens through
        /// this instance.
        /// </summary>
        public void ReleaseTask()
        {
            GData.ReleaseTask(this);
            m_lateUpdateHandler = null;
        }

        /// <summary>
        /// Static handler for a lost session: releases the title task only while MainScreen.self
        /// exists, disconnects, and offers a retry through ResendProtocol.
        /// </summary>
        public static void DisConnectAct()
        {
            // Both checks must pass; with no main screen the title task is kept.
            if (null != MainScreen.self)
            {
                if (null != m_TitleTask)
                {
                    m_TitleTask.ReleaseTask();
                }
            }

            // Disconnects before the alert so that a retry starts from a closed socket.
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);

            // The LJ channel gets a one-button alert that can only retry; every other channel gets
            // a two-button alert that also offers GotoWebSite.
            if (GData.GetChannels() == GameMainObject.Channels.LJ)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(25), ResendProtocol, false);
            }
            else
            {
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1550.0f), _STRINGDATA_.GetString(25), GotoWebSite, ResendProtocol, _STRINGDATA_.GetString(5538), _STRINGDATA_.GetString(12), false, false, false);
            }
        }

        /// <summary>
        /// Opens a country- and channel-specific page taken from the string table; countries
        /// outside the two listed groups return without opening anything.
        /// </summary>
        public static void GotoWebSite()
        {
            string _URL = string.Empty;
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                case GameMainObject.Country.FY:
                    {
                        _URL = _STRINGDATA_.GetString(32);
                    }
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    {
                        if (GData.GetChannels() == GameMainObject.Channels.UC)
                        {
                            _URL = _STRINGDATA_.GetString(321);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.SINA)
                        {
                            _URL = _STRINGDATA_.GetString(326);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.CH178)
                        {
                            _URL = _STRINGDATA_.GetString(325);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.CH766)
                        {
                            _URL = _STRINGDATA_.GetString(330);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.PTBUS)
                        {
                            _URL = _STRINGDATA_.GetString(332);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.CH360)
                        {
                            _URL = _STRINGDATA_.GetString(323);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.MI)
                        {
                            _URL = _STRINGDATA_.GetString(324);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.BAIDU)
                        {
                            _URL = _STRINGDATA_.GetString(322);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.SHAREJOY)
                        {
                            _URL = _STRINGDATA_.GetString(320);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.LJ)
                        {
                            _URL = _STRINGDATA_.GetString(328);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.WDJ)
                        {
                            _URL = _STRINGDATA_.GetString(334);
                        }
                        else
                        {
                            _URL = _STRINGDATA_.GetString(32);
                        }
                    }
                    break;
                // No URL is opened for countries not listed above.
                default:
                    {
                        return;
                    }
            }
            Application.OpenURL(_URL);
        }

        /// <summary>
        /// Re-queues the main-window data request ahead of every backed-up outgoing protocol, then
        /// restarts the whole login with the stored static credentials.
        /// </summary>
        public static void ResendProtocol()
        {
            // Queued first, so after the reconnect the main window data is requested before the
            // saved backlog is sent.
            NetworkTask.m_C2M_Queue.Enqueue(new C2M_LoadMainWndData());
            foreach (ProtocolBase protocol in NetworkTask.m_C2M_BackupList)
            {
                NetworkTask.m_C2M_Queue.Enqueue(protocol);
            }
            // Cleared after copying so a second retry does not enqueue the same protocols twice.
            NetworkTask.m_C2M_BackupList.Clear();
            if (null != MainTask.m_MainTask)
            {
                MainTask.m_MainTask.ReleaseTask();
            }

            // Reuses a live TitleTask if one exists; otherwise disconnects and adds a new
            // reconnect-mode task with priority 50 so that no background or title page appears.
            TitleTask t = (TitleTask)GData.GetTask(TaskType.TitleTask);
            if (null == t)
            {
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);
                t = new TitleTask(50, true);
                GData.AddTask(t);
            }
            // Reads the static m_uSid, m_pAccount and related fields saved by the previous
            // C2A_RequestConnect, so a new instance repeats the same login.
            t.reconnectcnt = 0;
            t.C2A_RequestConnect(TitleTask.m_uSid, TitleTask.m_pAccount, TitleTask.m_pTime, TitleTask.m_pTicket, TitleTask.m_cSubSet, TitleTask.m_pMobileAccount);
        }


        /// <summary>
        /// Drops both the backed-up and the queued outgoing protocols, so nothing from the lost
        /// session is replayed.
        /// </summary>
        public static void CancelResendProtocol()
        {
            NetworkTask.m_C2M_BackupList.Clear();    //清除消息备份
            NetworkTask.m_C2M_Queue.Clear();
        }

        /// <summary>
        /// Poller installed by C2A_RequestConnect; waits for the account server socket and then
        /// sends the first login message.
        /// </summary>
        private void D_ConnectingIDLE()
        {
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            switch (t.ConnectStatus)
            {
                // IDLE and Connecting change nothing, so this poller keeps running on later
                // frames.
                case ConnectStatus.IDLE:
                    {
                    }
                    break;
                case ConnectStatus.Connecting:
                    {
                    }
                    break;
                case ConnectStatus.Connected:
                    {
                        // For the three CH country codes a channel login (C2A_BSGameLogin) is sent
                        // first, and C2A_Login only follows once A2C_BSGameLogin reports msg "0";
                        // other countries log in directly.
                        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                        {
                            C2A_BSGameLogin rev = new C2A_BSGameLogin();
                            switch (GData.GetChannels())
                            {
                                case GameMainObject.Channels.BILIBILI:
                                    rev.game_id = System.Convert.ToInt32(GData.PlayerParams.m_AppId);
                                    rev.merchant_id = System.Convert.ToInt32(GData.PlayerParams.m_MerchantId);
                                    rev.version = "1";
                                    rev.server_id = System.Convert.ToInt32(GData.PlayerParams.m_ServerId);
                                    rev.app_key = GData.PlayerParams.m_AppKey;
                                    rev.access_token = GData.PlayerParams.m_AccessToken;

                                    // Sending and then switching the step means this Connected
                                    // case runs only once; D_C2A_ConnectedIDLE then only watches
                                    // for a drop.
                                    GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);

                                    // From here the next action comes from A2C_BSGameLogin in
                                    // HandleMessage, not from polling.
                                    m_lateUpdateHandler = D_C2A_ConnectedIDLE;
                                    break;
                                case GameMainObject.Channels.SHAREJOY:
                                    rev.game_id = System.Convert.ToInt32(GData.PlayerParams.m_AppId);
                                    rev.merchant_id = System.Convert.ToInt32(GData.PlayerParams.m_MerchantId);
                                    rev.version = "1";
                                    rev.server_id = System.Convert.ToInt32(GData.PlayerParams.m_ServerId);
                                    rev.app_key = GData.PlayerParams.m_AppKey;

                                    rev.access_token = GData.PlayerParams.m_AccessToken;

                                    GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);

                                    m_lateUpdateHandler = D_C2A_ConnectedIDLE;
                                    break;
                                case GameMainObject.Channels.UC:
                                case GameMainObject.Channels.BAIDU:
                                case GameMainObject.Channels.CH360:
                                case GameMainObject.Channels.MI:
                                case GameMainObject.Channels.SINA:
                                case GameMainObject.Channels.CH178:
                                case GameMainObject.Channels.CH766:
                                case GameMainObject.Channels.PTBUS:
                                case GameMainObject.Channels.LJ:
                                case GameMainObject.Channels.WDJ:
                                    rev.game_id = System.Convert.ToInt32(GData.PlayerParams.m_AppId);
                                    rev.merchant_id = System.Convert.ToInt32(GData.PlayerParams.m_MerchantId);
                                    // For this group of channels the version field is set to
                                    // "channels", app_key carries the stored account, and
                                    // server_id is not set here.
                                    rev.version = "channels";
                                    // m_pAccount is the static account saved by C2A_RequestConnect
                                    // just before connecting.
                                    rev.app_key = m_pAccount;
                                    rev.access_token = GData.PlayerParams.m_AccessToken;

                                    GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);

                                    m_lateUpdateHandler = D_C2A_ConnectedIDLE;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // C2A_Login switches the step itself, so this branch also runs once.
                            C2A_Login();
                        }
                    }
                    break;
                // A failed or dropped connection ends polling; a normal task shows the title page
                // with cPage 1, which ShowTitleWnd maps to page 3.
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    // A reconnect task only clears its step and logs; no window is shown.
                    if (is_reconnect)
                    {
                        m_lateUpdateHandler = null;
                        Debug.Log("RetryConnectAcc, reconnectcnt = " + reconnectcnt);
                    }
                    else
                    {
                        Debug.Log("DisconnectAcc");
                        NetworkTask.DestroyConnectingObject();
                        m_lateUpdateHandler = null;
                        ShowTitleWnd(1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Poller while a login reply from the account server is awaited; it reacts only to a
        /// failed or dropped connection.
        /// </summary>
        private void D_C2A_ConnectedIDLE()
        {
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            switch (t.ConnectStatus)
            {
                case ConnectStatus.IDLE:
                    {
                    }
                    break;
                case ConnectStatus.Connecting:
                    {
                    }
                    break;
                // Connected is the expected state here; progress comes from HandleMessage.
                case ConnectStatus.Connected:
                    {
                    }
                    break;
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    if (is_reconnect)
                    {
                        Debug.Log("RertyConnectAcc");
                        m_lateUpdateHandler = null;
                    }
                    else
                    {
                        Debug.Log("DisconnectAcc");
                        NetworkTask.DestroyConnectingObject();
                        m_lateUpdateHandler = null;
                        ShowTitleWnd(1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Poller installed by C2M_RequestConnect; waits for the map server socket.
        /// </summary>
        private void D_ConnectingMapIDLE()
        {
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            switch (t.ConnectStatus)
            {
                case ConnectStatus.IDLE:
                    {
                    }
                    break;
                case ConnectStatus.Connecting:
                    {
                    }
                    break;
                case ConnectStatus.Connected:
                    {
                        // C2M_RequestMapLogin replaces this step, so the map login is sent once.
                        C2M_RequestMapLogin();
                    }
                    break;
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    if (is_reconnect)
                    {
                        Debug.Log("RertyConnectAcc");
                        m_lateUpdateHandler = null;
                    }
                    else
                    {
                        m_lateUpdateHandler = null;
                        ShowTitleWnd(1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Poller while the map login reply is awaited; like D_C2A_ConnectedIDLE it only reacts to
        /// failure.
        /// </summary>
        private void D_C2M_ConnectedIDLE()
        {
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            switch (t.ConnectStatus)
            {
                case ConnectStatus.IDLE:
                    {
                    }
                    break;
                case ConnectStatus.Connecting:
                    {
                    }
                    break;
                case ConnectStatus.Connected:
                    {
                    }
                    break;
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    if (is_reconnect)
                    {
                        m_lateUpdateHandler = null;
                        Debug.Log("RertyConnectAcc");
                    }
                    else
                    {
                        m_lateUpdateHandler = null;
                        ShowTitleWnd(1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the account login from the static login fields and a version number made of a
        /// platform base plus a channel offset.
        /// </summary>
        private void C2A_Login()
        {
            C2A_Login rev = new C2A_Login();
            // Platform 0 or 1 gives base 27 and platform 2 gives 1000027; other platform values
            // leave uVersion as this switch found it.
            switch (GData.g_NotifyToken.platform)
            {
                case 0:
                case 1:
                    rev.uVersion = 27;
                    break;
                case 2:
                    rev.uVersion = 1000027;
                    break;
            }

            // Only the three CH country codes add a channel offset; for example, platform 2 with
            // the channel whose offset is 3000 sends 1000027 + 3000 = 1003027, while other
            // countries send the bare base.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                switch (GData.GetChannels())
                {
                    case GameMainObject.Channels.BILIBILI:
                        rev.uVersion += 1002;
                        break;
                    case GameMainObject.Channels.SHAREJOY:
                        rev.uVersion += 2001;
                        break;
                    case GameMainObject.Channels.UC:
                        rev.uVersion += 3000;
                        break;
                    case GameMainObject.Channels.BAIDU:
                        rev.uVersion += 4000;
                        break;
                    case GameMainObject.Channels.MI:
                        rev.uVersion += 5000;
                        break;
                    case GameMainObject.Channels.CH360:
                        rev.uVersion += 6001;
                        break;
                    case GameMainObject.Channels.CH766:
                        rev.uVersion += 10000;
                        break;
                    case GameMainObject.Channels.PTBUS:
                        rev.uVersion += 11000;
                        break;
                    case GameMainObject.Channels.CH178:
                        rev.uVersion += 7001;
                        break;
                    case GameMainObject.Channels.SINA:
                        rev.uVersion += 8000;
                        break;
                    case GameMainObject.Channels.LJ:
                        rev.uVersion += 9001;
                        break;
                    case GameMainObject.Channels.WDJ:
                        rev.uVersion += 12000;
                        break;
                    default:
                        break;
                }
            }

            // m_pVerify and m_lLoginID are only filled once an A2C_EntryWorld reply has been
            // handled, so a first login sends their initial values.
            rev.pAccount = m_pAccount;
            rev.pTime = m_pTime;
            rev.pTicket = m_pTicket;
            rev.cSubSet = m_cSubSet;
            rev.login_id = m_lLoginID;
            rev.pVerify = m_pVerify;
            // Tells the server whether this is a session restore.
            rev.bReconnect = this.is_reconnect;
            rev.pMobileAccount = m_pMobileAccount;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);
            // Waits for A2C_Login, A2C_MergePlayerSelect or A2C_EntryWorld through HandleMessage.
            m_lateUpdateHandler = D_C2A_ConnectedIDLE;
        }

        /// <summary>
        /// Sends the chosen merged-player login id with the stored account and verify string, then
        /// waits on the account connection as C2A_Login does.
        /// </summary>
        public void SelectMergePlayer(long login_id)
        {
            C2A_ChooseMergePlayer rev = new C2A_ChooseMergePlayer();
            rev.login_id = login_id;
            rev.pAccount = m_pAccount;
            rev.pVerify = m_pVerify;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);
            m_lateUpdateHandler = D_C2A_ConnectedIDLE;
        }

        /// <summary>
        /// Entry point for connecting to an account server: looks up the server's address by
        /// cServerID, saves the login fields in the statics, starts the connect, and polls
        /// D_ConnectingIDLE.
        /// </summary>
        public void C2A_RequestConnect(uint cServerID, string pAccount, string pTime, string pTicket, byte cSubSet = 0, string pMobileAccount = "")
        {
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);
            // The ((uint)0) + cServerID expression yields cServerID unchanged as the lookup key.
            _CONNECTION_ conn = _GAMEDATA_<uint, _CONNECTION_>.GetData(((uint)0) + cServerID);
            NetworkTask.DestroyConnectingObject();
            // An unknown server ID tears down the whole session: clears queued sends, releases
            // this task and any MainTask, destroys the main screen and shows an alert.
            if (null == conn)
            {
                NetworkTask.m_C2M_Queue.Clear();
                m_lateUpdateHandler = null;
                GData.ReleaseTask(this);

                MainTask t = (MainTask)GData.GetTask(TaskType.MainTask);
                if (null != t)
                {
                    GData.ReleaseTask(t);
                }

                if (null != MainScreen.self)
                {
                    GameObject.Destroy(MainScreen.self.gameObject);
                }
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500.0f), _STRINGDATA_.GetString(6), null, false);
                return;
            }

            // The connecting indicator is removed later by DestroyConnectingObject in the failure
            // paths, OnRelease or the map login reply.
            NetworkTask.ShowConnectingObject(5);
            // Remembers the chosen server under the "ESTSServerIndex" key; the same key later
            // selects which saved account token is read or written.
            PlayerPrefs.SetInt("ESTSServerIndex", (int)cServerID);
            m_pAccount = pAccount;
            m_uSid = cServerID;
            m_pTime = pTime;
            m_pTicket = pTicket;
            m_cSubSet = cSubSet;
            m_pMobileAccount = pMobileAccount;

            string szIP = conn.pIP;
            ushort wPort = conn.wPort;
            Debug.Log("Connecting to " + szIP + " : " + wPort.ToString());
            // The socket work happens in NetworkTask; this method only learns the outcome by
            // polling ConnectStatus in D_ConnectingIDLE.
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Connect, new MessageObject_ConnectServer(szIP, wPort, 10.0f));

            // A reconnect stays invisible; a normal login shows title page 0.
            if (!is_reconnect)
            {
                ShowTitleWnd(0);
            }
            // Installed last so polling starts on the next LateUpdate, after the connect message
            // has been posted.
            m_lateUpdateHandler = D_ConnectingIDLE;
        }

        /// <summary>
        /// Stores the target address statically and then runs the connect-and-send sequence as a
        /// coroutine.
        /// </summary>
        public void C2A_InputContinueCode(string pPWD, string pIP, ushort wPort)
        {
            m_pIP = pIP;
            m_wPort = wPort;
            GData.gameMainObject.StartCoroutine(C2A_InputContinueCodeCo(pPWD));
        }

        /// <summary>
        /// Connects, waits until the state is Connected, FailedConnect or DisConnected (IDLE and
        /// Connecting keep it waiting), then sends the continue-code password; the reply is handled
        /// by A2C_InputContinueCode.
        /// </summary>
        IEnumerator C2A_InputContinueCodeCo(string ContinueCodePassword)
        {
            NetworkTask.ShowConnectingObject(5);
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Connect, new MessageObject_ConnectServer(m_pIP, m_wPort, 3.0f));
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            // Yields one frame per check, so the wait is spread across frames rather than
            // blocking.
            while (t.ConnectStatus != ConnectStatus.Connected && t.ConnectStatus != ConnectStatus.FailedConnect && t.ConnectStatus != ConnectStatus.DisConnected)
            {
                yield return null;
            }
            NetworkTask.DestroyConnectingObject();
            // Any final state other than Connected shows an alert whose callback returns to title
            // page 3.
            if (t.ConnectStatus != ConnectStatus.Connected)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(25), ReturnTitle, false);
                yield break;
            }

            C2A_InputContinueCode rev = new C2A_InputContinueCode();
            rev.pPassword = ContinueCodePassword;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);

            if (!is_reconnect)
            {
                ShowTitleWnd(0);
            }
        }

        /// <summary>
        /// Handles the continue-code result: 0 with an account reconnects and checks the code, 1
        /// and 2 show different alerts, and any other result, or 0 with an empty account, does
        /// nothing.
        /// </summary>
        IEnumerator A2C_InputContinueCode(A2C_InputContinueCode send)
        {
            // Both conditions are needed: result 0 with an empty account falls through to the
            // other branches and, being neither 1 nor 2, produces no action.
            if (send.cResult == 0 && !string.IsNullOrEmpty(send.Account))
            {
                m_pAccount = send.Account;
                PlayerPrefs.SetInt("ESTSServerIndex", 0);
                // The first four characters of the returned password are parsed as the server
                // index, so "0012abcd" stores 12 under "ESTSServerIndex".
                PlayerPrefs.SetInt("ESTSServerIndex", System.Convert.ToInt32(send.pPassword.Substring(0, 4)));
                PlayerPrefs.SetString("ESTSAccountToken" + PlayerPrefs.GetInt("ESTSServerIndex").ToString(), string.Empty);
                PlayerPrefs.SetString("ESTSAccountToken" + PlayerPrefs.GetInt("ESTSServerIndex").ToString(), send.Account);

                // Reconnects to the address saved by C2A_InputContinueCode, because the earlier
                // connection is not reused for the check.
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Connect, new MessageObject_ConnectServer(m_pIP, m_wPort, 3.0f));
                NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
                while (t.ConnectStatus != ConnectStatus.Connected && t.ConnectStatus != ConnectStatus.FailedConnect && t.ConnectStatus != ConnectStatus.DisConnected)
                {
                    yield return null;
                }
                if (t.ConnectStatus != ConnectStatus.Connected)
                {
                    AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(25), ReturnTitle, false);
                    yield break;
                }

                //验证连续码
                C2A_CheckContinueCode rev = new C2A_CheckContinueCode();
                // The check sends the account together with the continue ID from the reply.
                rev.Account = send.Account;
                rev.lContinueID = send.lContinueID;
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);
            }
            else if (send.cResult == 1)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(7404), ReturnTitle, false);
            }
            else if (send.cResult == 2)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(7405), ReturnTitle, false);
            }
        }

        private void ReturnTitle()
        {
            ShowTitleWnd(1);
        }

        /// <summary>
        /// A nonzero stored m_lLoginID picks the merged player again automatically; zero makes the
        /// title window show the list for the player to choose.
        /// </summary>
        private void A2C_MergePlayerSelect(A2C_MergePlayerSelect send)
        {
            // m_lLoginID is nonzero only after an earlier entry or choice, which is the case
            // during a reconnect.
            if (TitleTask.m_lLoginID != 0)
            {
                SelectMergePlayer(TitleTask.m_lLoginID);
            }
            else
            {
                if (null != m_TitleWnd)
                {
                    m_TitleWnd.ShowSelectMergePlayer(send.cMergePlayers);
                }
            }
        }

        /// <summary>
        /// A nonzero wPort means the account server handed out a map server; the task disconnects
        /// from the account server and goes there, while port 0 ends the attempt.
        /// </summary>
        private void A2C_EntryWorld(A2C_EntryWorld send)
        {
            Debug.Log("A2C_EntryWorld");
            // wPort 0 is treated as a failed entry.
            if (send.wPort != 0)
            {
                MarqueeWnd.AddMarquee(send.m_Marquees);

                // Reads the token stored for the current "ESTSServerIndex"; an empty one is filled
                // from the reply when send.id > 0 and saved at once with PlayerPrefs.Save.
                string SavedAccountToken = PlayerPrefs.GetString("ESTSAccountToken" + PlayerPrefs.GetInt("ESTSServerIndex").ToString());
                if (SavedAccountToken == string.Empty && send.id > 0)
                {
                    SavedAccountToken = send.pAccount;
                    m_pAccount = send.pAccount;
                    PlayerPrefs.SetString("ESTSAccountToken" + PlayerPrefs.GetInt("ESTSServerIndex").ToString(), SavedAccountToken);
                    PlayerPrefs.Save();
                }

                // CMD_Disconnect is posted before C2M_RequestConnect, whose connect message
                // therefore reaches NetworkTask after it.
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, new CMD_Disconnect());
                C2M_RequestConnect(send.login_id, send.pIP, send.wPort, send.pVerify);
            }
            else if (is_reconnect)
            {
                Debug.Log("RertyConnectAcc");
                DisConnectAct();
            }
            else
            {
                // A normal task returns to title page 3 after disconnecting.
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);
                m_lateUpdateHandler = null;
                ShowTitleWnd(1);
            }
        }

        /// <summary>
        /// Every A2C_Login reply ends the attempt: an alert chosen by uAct is shown, then the
        /// connection is closed and the title page returns.
        /// </summary>
        private void A2C_Login(A2C_Login send)
        {
            switch ((C2A_Login.TYPE)send.uAct)
            {
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2A_Login.TYPE.RenewNow:
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(28), UpdateApp, false);
                    }
                    break;
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2A_Login.TYPE.Maintain:
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(31), OpenMaintanURL, false);
                    }
                    break;
                case TELRELIN.Network.Protocols.GameClient.GameServer.C2A_Login.TYPE.ChangeAccount:
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(58), null, false);
                    }
                    break;
                default:
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(30), null, false);
                    }
                    break;
            }
            // These steps run for every uAct value, after the alert is created.
            NetworkTask.DestroyConnectingObject();
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);
            m_lateUpdateHandler = null;
            ShowTitleWnd(1);
        }

        /// <summary>
        /// For the three CH countries opens an address built from the channel enum's name; other
        /// countries open string entry 170.
        /// </summary>
        private void UpdateApp()
        {
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                Application.OpenURL("http://203.0.113.9/getpatchurl.php?channel=" + GData.GetChannels());
            }
            else
            {
                Application.OpenURL(_STRINGDATA_.GetString(170));
            }
        }

        /// <summary>
        /// msg "0" continues to the account login on the same connection; any other value is shown
        /// in the alert text and returns to title page 3.
        /// </summary>
        private void A2C_BSGameLogin(A2C_BSGameLogin rev)
        {
            // Compared as a string, so only the exact text "0" counts as success.
            if ("0" == rev.msg)
            {
                C2A_Login();
            }
            else
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500.0f), "Login account failed code: " + rev.msg, null, false);
                ShowTitleWnd(1);
            }
        }

        /// <summary>
        /// Same country and channel mapping as GotoWebSite, but it handles fewer channels; the
        /// unhandled ones fall to string entry 32.
        /// </summary>
        private void OpenMaintanURL()
        {
            string _URL = string.Empty;
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                case GameMainObject.Country.FY:
                    {
                        _URL = _STRINGDATA_.GetString(32);
                    }
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    {
                        if (GData.GetChannels() == GameMainObject.Channels.UC)
                        {
                            _URL = _STRINGDATA_.GetString(321);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.SINA)
                        {
                            _URL = _STRINGDATA_.GetString(326);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.CH178)
                        {
                            _URL = _STRINGDATA_.GetString(325);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.CH360)
                        {
                            _URL = _STRINGDATA_.GetString(323);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.MI)
                        {
                            _URL = _STRINGDATA_.GetString(324);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.BAIDU)
                        {
                            _URL = _STRINGDATA_.GetString(322);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.SHAREJOY)
                        {
                            _URL = _STRINGDATA_.GetString(320);
                        }
                        else if (GData.GetChannels() == GameMainObject.Channels.LJ)
                        {
                            _URL = _STRINGDATA_.GetString(328);
                        }
                        else
                        {
                            _URL = _STRINGDATA_.GetString(32);
                        }
                    }
                    break;
                default:
                    {
                        return;
                    }
            }
            Application.OpenURL(_URL);
        }

        /// <summary>
        /// Saves the map server address and login data statically, starts the connection and polls
        /// D_ConnectingMapIDLE; ResendProtocol does not go through here directly but reaches it
        /// again through A2C_EntryWorld.
        /// </summary>
        public void C2M_RequestConnect(long login_id, string pIP, ushort wPort, string pVerify)
        {
            NetworkTask.ShowConnectingObject(5);
            m_lLoginID = login_id;
            m_pIP = pIP;
            m_wPort = wPort;
            m_pVerify = pVerify;
            // Uses the same 10.0f argument as the account connection in C2A_RequestConnect; the
            // continue-code path passes 3.0f.
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Connect, new MessageObject_ConnectServer(pIP, wPort, 10.0f));
            if (!is_reconnect)
            {
                ShowTitleWnd(0);
            }
            // Polling starts on the next frame.
            m_lateUpdateHandler = D_ConnectingMapIDLE;
        }

        /// <summary>
        /// Sends the map login with the login id and verify string from A2C_EntryWorld, plus the
        /// global notify token.
        /// </summary>
        private void C2M_RequestMapLogin()
        {
            C2M_MapLogin rev = new C2M_MapLogin();
            rev.login_id = m_lLoginID;
            rev.pVerify = m_pVerify;
            // The same g_NotifyToken's platform value also selected the version base in C2A_Login.
            rev.notify_token = GData.g_NotifyToken;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, rev);
            m_lateUpdateHandler = D_C2M_ConnectedIDLE;
        }

        /// <summary>
        /// On success loads player data and starts MainTask; a reconnect failure goes through
        /// DisConnectAct; a normal failure disconnects and offers a retry.
        /// </summary>
        private void M2C_ResponseMapLogin(M2C_MapLogin rev)
        {
            NetworkTask.DestroyConnectingObject();
            // All fields from the reply are copied into their global owners before MainTask is
            // added, so MainTask starts with them in place.
            if (rev.is_succeeded)
            {
                GData.PlayerParams.pAnnounce = rev.pAnnounce;
                GData.PlayerParams.LoadSelfData(rev.SelfData);
                MainWnd.m_bShowDailyGiftWnd = rev.is_daily_first;
                MainWnd.m_bShowWeeklyGiftWnd = rev.is_weekly_first;
                m_cSubSet = rev.cSubSet;
                AccChargeWnd.LoadAccChargeGift(rev.accChargeGifts);
                ShoppingChargeWnd.LoadAccShoppingCharge(rev.accShoppingChargeGifts);
                GData.PlayerParams.m_lSystemSwitch = rev.lSystemSwitch;

                // is_reconnect is passed on so MainTask can tell a restored session from a fresh
                // one.
                GData.AddTask(new MainTask(50, is_reconnect));

                // Releasing the task runs OnRelease, which removes the title window and
                // background.
                GData.ReleaseTask(this);
                m_lateUpdateHandler = null;
            }
            else if (is_reconnect)
            {
                Debug.Log("RertyConnectAcc");
                DisConnectAct();
            }
            else
            {
                Debug.Log("Map login failed");
                GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Disconnect, null);
                m_lateUpdateHandler = null;

                // Same LJ versus other-channel alert choice as DisConnectAct, both retrying
                // through ResendProtocol.
                if (GData.GetChannels() == GameMainObject.Channels.LJ)
                {
                    AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550.0f), _STRINGDATA_.GetString(25), ResendProtocol, false);
                }
                else
                {
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1550.0f), _STRINGDATA_.GetString(25), GotoWebSite, ResendProtocol, _STRINGDATA_.GetString(5538), _STRINGDATA_.GetString(12), false, false, false);
                }
            }
        }

        /// <summary>
        /// Creates the title window once and shows a page: cPage 0 shows page 0, 1 shows page 3,
        /// and any other value only makes sure the window exists.
        /// </summary>
        public void ShowTitleWnd(byte cPage)
        {
            // The window is loaded only once; later calls only switch the page.
            if (null == m_TitleWnd)
            {
                GameObject obj = GData.dataLoadManager.LoadObject("TitleWnd", "ResGUI/TitleWnd/");
                if (null != GData.m_MainPanel && null != obj)
                {
                    obj.transform.parent = GData.m_MainPanel.transform;
                    NGUITools.SetActive(obj, true);
                    m_TitleWnd = obj.GetComponent<TitleWnd>();
                    m_TitleWnd.m_TitleTask = this;

                    // With fewer than two configured connections (0 or 1) the server selector is
                    // hidden and the newest connection becomes the current one.
                    if (_GAMEDATA_<uint, _CONNECTION_>.GetDataList().Count < 2)
                    {
                        m_TitleWnd.m_SerSelect_IDPW.gameObject.SetActive(false);
                        TitleWnd.m_CurrentConnection = _GAMEDATA_<uint, _CONNECTION_>.GetData(((uint)0) + (uint)_CONNECTION_.GetNewsetConnection().id);
                    }

                    // The three CH country codes hide two buttons and one label and show the CN
                    // label instead.
                    if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                    {
                        m_TitleWnd.m_BtnFBAcc.SetActive(false);
                        m_TitleWnd.m_BtnFBLogout.SetActive(false);
                        m_TitleWnd.m_OneTouchLabel.SetActive(false);
                        m_TitleWnd.m_OneTouchLabelCN.SetActive(true);
                    }
                }
            }
            // If the prefab or the main panel was missing, m_TitleWnd stays null and no page is
            // shown.
            if (null != m_TitleWnd)
            {
                switch (cPage)
                {
                    case 0:
                        {
                            m_TitleWnd.ShowPage(0);
                        }
                        break;
                    case 1:
                        {
                            m_TitleWnd.ShowPage(3);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Destroys the window and clears the static reference so the next ShowTitleWnd loads it
        /// again.
        /// </summary>
        public void DestroyTitleWnd()
        {
            if (null != m_TitleWnd)
            {
                GameObject.Destroy(m_TitleWnd.gameObject);
                m_TitleWnd = null;
            }
        }

        /// <summary>
        /// Reports whether ShowBG has created the background and DestroyBG has not removed it.
        /// </summary>
        public bool HaveBG()
        {
            return (null == m_BG) ? false : true;
        }

        /// <summary>
        /// Loads the background prefab once and parents it to the main panel; WaitForBGInit and
        /// CheckArgeement read its m_bInit flag.
        /// </summary>
        public void ShowBG()
        {
            if (null == m_BG)
            {
                m_BG = GData.dataLoadManager.LoadObject("BG", "ResGUI/TitleWnd/").GetComponent<BG>();
                if (null != GData.m_MainPanel && null != m_BG)
                {
                    m_BG.transform.parent = GData.m_MainPanel.transform;
                    NGUITools.SetActive(m_BG.gameObject, true);
                }
            }
        }

        /// <summary>
        /// Destroys the background and clears the field, which makes ShowBG load it again next
        /// time.
        /// </summary>
        public void DestroyBG()
        {
            if (null != m_BG)
            {
                GameObject.Destroy(m_BG.gameObject);
                m_BG = null;
            }
        }

        /// <summary>
        /// Opens the agreement window with its text and remembers the server and account so it can
        /// go on with the connection later.
        /// </summary>
        protected void ShowAgreement(string agreement_text, uint cServerID, string pAccount)
        {
            m_AgreementWnd = GData.dataLoadManager.LoadObject("AgreementWnd", "ResGUI/TitleWnd/").GetComponent<AgreementWnd>();
            m_AgreementWnd.m_TitleTask = this;
            m_AgreementWnd.transform.parent = GData.m_MainPanel.transform;
            m_AgreementWnd.SetData(agreement_text);
            m_AgreementWnd.cServerID = cServerID;
            m_AgreementWnd.pAccount = pAccount;
            m_AgreementWnd.gameObject.SetActive(true);
        }

        /// <summary>
        /// Polled after OnAddTask until the background reports it is initialised; it then stops
        /// polling and shows title page 3.
        /// </summary>
        private void WaitForBGInit()
        {
            if (m_BG.m_bInit == true)
            {
                m_lateUpdateHandler = null;
                ShowTitleWnd(1);
            }
        }

        /// <summary>
        /// Shows title page 0 and waits until both the agreement download and the background are
        /// ready; JP and JPT then connect only if the agreement's MD5 matches the stored one, and
        /// other countries connect at once.
        /// </summary>
        public void CheckArgeement(uint cServerID, string pAccount, string pTime, string pTicket, byte cSubSet = 0, string pMobileAccount = "")
        {
            // Page 0 is shown even when the method returns early below.
            ShowTitleWnd(0);

            // Returns early while the agreement download is still in progress; the caller has to
            // invoke this method again.
            if ((null != WWWResLoader.m_Agreement) && (!WWWResLoader.m_Agreement.isDone))
            {
                return;
            }

            // Returns early while the background is not initialised, with the same retry
            // requirement.
            if (m_BG.m_bInit == false)
            {
                return;
            }

            m_lateUpdateHandler = null;
            // The MD5 of the downloaded text is compared with the "ESTSAgreement" preference, so a
            // changed agreement text shows the window again.
            string agreement_md5 = TELRELIN.Utility.GetMD5Hash(WWWResLoader.m_Agreement.text);
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    // A matching hash connects with empty time and ticket; otherwise the agreement
                    // window is shown and the connection waits.
                    if (agreement_md5 == PlayerPrefs.GetString("ESTSAgreement"))
                    {
                        C2A_RequestConnect(cServerID, pAccount, string.Empty, string.Empty);
                    }
                    else
                    {
                        ShowAgreement(WWWResLoader.m_Agreement.text, cServerID, pAccount);
                    }
                    break;
                // Countries other than JP and JPT never show the agreement and connect straight
                // away with empty time and ticket.
                default:
                    C2A_RequestConnect(cServerID, pAccount, string.Empty, string.Empty);
                    break;
            }
        }
    }
}
