/*
 * Builds and drives the settings menu, a draggable list of buttons whose entries depend on
 * country, channel and server switch flags. Init pairs string-table ids with click handlers,
 * creates one button per pair the first time, and repositions the grid on every show. Several
 * handlers first move the buttons through MainScreen.ShowMenu with a -700 x offset. They pass a
 * callback that opens the target window and registers a back-key pair; CloseAlertWnd and ObjShow
 * move the buttons with +700. Other handlers open web pages, a transfer-code alert and mail link,
 * or a Facebook binding flow that ends in an account-lock packet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Newtonsoft.Json.Linq;
using Facebook;
public class SettingList : MonoBehaviour
{
    public SystemSettingWnd m_SystemSettingWnd;
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    /// <summary>
    /// Ensures buttons are created only once per instance; otherwise m_DragMenuBtns would collect
    /// duplicates.
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// Records the last ObjShow(bool) request so the parameterless ObjShow can toggle.
    /// </summary>
    bool m_bShow = false;

    /// <summary>
    /// Filled by Init in menu order. Every ShowMenu call passes these transforms with one offset
    /// per entry, so Count must match the created buttons.
    /// </summary>
    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();
    /// <summary>
    /// Only CloseAndSendMail reads this, for its password and deadline; this class assigns nothing
    /// to it beyond the initializer.
    /// </summary>
    public M2C_ProduceContinueCode m_ContinueCode = new M2C_ProduceContinueCode();

    void Init()
    {
        if (false == m_bInit)
        {
            // stringIndex[i] is the label id for voidDelegate[i], so both must always be added
            // together. Insertion order is the on-screen order. For example, a JP build with both
            // switch flags off gets announce, system setting, help, daily gift, continue code and
            // agreement: six buttons.
            List<uint>                  stringIndex = new List<uint>();
            List<UIEventListener.VoidDelegate> voidDelegate = new List<UIEventListener.VoidDelegate>();

            stringIndex.Add(5520u);
            voidDelegate.Add(OpenAnnounceWnd1);

            stringIndex.Add(5510u);
            voidDelegate.Add(OpenSystemSettingWnd1);

            stringIndex.Add(5511u);
            voidDelegate.Add(OpenHelpWnd1);


            // Japanese regions get extra entries, and some of them also need a server-side switch
            // flag.
            if (GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.CUSTOM_SMILETIPS))
                {
                    stringIndex.Add(5543u);
                    voidDelegate.Add(OpenVariousInfoWnd1);
                }
            }

            stringIndex.Add(1004u);
            voidDelegate.Add(OpenDailyGiftWnd1);

            if (GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
            {
                stringIndex.Add(7412u);
                voidDelegate.Add(OpenProduceContinueCodeWnd);
            }

            // The official-site entry appears for TW and TWT, and for the Chinese regions unless
            // the channel is LJ.
            if (GData.GetCountry() == GameMainObject.Country.TW ||
                GData.GetCountry() == GameMainObject.Country.TWT ||
                ((GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL) &&
                  GData.GetChannels() != GameMainObject.Channels.LJ))
            {
                stringIndex.Add(5538u);
                voidDelegate.Add(OpenOfficialWebsite);
            }

            if (GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
            {
                stringIndex.Add(5545u);
                voidDelegate.Add(OpenAgreementWnd);
            }

            if (GData.GetCountry() == GameMainObject.Country.JP ||
                GData.GetCountry() == GameMainObject.Country.JPT)
            {
                if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.CUSTOMER_SERVICE))
                {
                    stringIndex.Add(5544u);
                    voidDelegate.Add(OpenCustomerServiceWebsite);
                }
            }

            uint[]                     tempStringIndex    = stringIndex.ToArray();
            UIEventListener.VoidDelegate[] tempVoidDelegate   = voidDelegate.ToArray();

            GameObject obj;
            for (int i = 0; i < tempStringIndex.Length; ++i )
            {
                // Each pass loads a new MenuBtn01 object and parents it at the origin under the
                // grid; Reposition then lays the buttons out.
                obj = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/");
                obj = obj.GetComponent<UIImageButton>().gameObject;
                obj.SetActive(true);
                obj.transform.parent = m_DragPanelGrid.transform;
                obj.transform.localPosition = Vector3.zero;

                // The label text comes from the string table by the paired id.
                obj.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(tempStringIndex[i]).pString;
                obj.GetComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
                // The handler is appended with += to this button's listener, at the same index as
                // its label.
                UIEventListener.Get(obj).onClick += tempVoidDelegate[i];

                m_DragMenuBtns.Add(obj.GetComponent<UIImageButton>());
            }

            m_DragPanelGrid.SetStartValue( true );

            m_bInit = true;
        }

        // Runs on every call, including later shows after the buttons already exist.
        m_DragPanelGrid.Reposition();
    }

    public void OpenSystemSettingWnd1(GameObject go)
    {
        // The same -700 x offset is repeated once per button, and OpenSystemSettingWnd is passed
        // as the callback.
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f,0.0f,0.0f),m_DragMenuBtns.Count).ToArray(), false,false, OpenSystemSettingWnd);
    }

    void OpenSystemSettingWnd(object[] NoUse)
    {
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SYSTEM_SETTING_LIST, BackKeys.BackBtnType.SYSTEM_SETTING_WND);

        // The window is created once at z -1200 under this object and reused after that.
        if (null == m_SystemSettingWnd)
        {
            m_SystemSettingWnd = SystemSettingWnd.Create(transform, new Vector3(0.0f, 0.0f, -1200.0f));
        }
        m_SystemSettingWnd.ObjShow(true);
    }

    public void OpenHelpWnd1(GameObject go)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false,false, OpenHelpWnd);
    }
    void OpenHelpWnd(object[] objs)
    {
        // Runs as a coroutine because the list is destroyed only after a frame boundary.
        StartCoroutine(OpenHelpWnd2());
    }
    IEnumerator OpenHelpWnd2()
    {
        MainScreen.self.OpenHelpWnd();
        // Resumes at the end of the frame. Only then is the settings list destroyed and the help
        // window's objects moved in.
        yield return new WaitForEndOfFrame();

        if (null != MainScreen.self.m_SettingList)
        {
            // DestroyImmediate removes the list object at once instead of at the end of the frame.
            DestroyImmediate(MainScreen.self.m_SettingList.gameObject);
        }
        // Each help entry in m_HelpObjs gets the +700 x offset.
        MainScreen.self.ShowMenu(GeneralWnd<HelpWnd>.m_Self.gameObject, GeneralWnd<HelpWnd>.m_Self.m_HelpObjs.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(700.0f, 0.0f, 0.0f), GeneralWnd<HelpWnd>.m_Self.m_HelpObjs.Count).ToArray(),true);

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SYSTEM_SETTING_LIST, BackKeys.BackBtnType.HELP_WND);

    }
    
    public void OpenOfficialWebsite(GameObject go)
    {
        string url = string.Empty;
        // Picks a string-table entry for the address. FY, TW and JP regions share one entry.
        // Chinese regions use a per-channel entry, falling back to the shared one. Any other
        // country returns without opening a page.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                {
                    url = _STRINGDATA_.GetString(32u);
                    break;
                }
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                {
                    if (GData.GetChannels() == GameMainObject.Channels.UC)
                    {
                        url = _STRINGDATA_.GetString(321u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.BAIDU)
                    {
                        url = _STRINGDATA_.GetString(322u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.CH178)
                    {
                        url = _STRINGDATA_.GetString(325u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.CH766)
                    {
                        url = _STRINGDATA_.GetString(330u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.PTBUS)
                    {
                        url = _STRINGDATA_.GetString(332u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.CH360)
                    {
                        url = _STRINGDATA_.GetString(323u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.MI)
                    {
                        url = _STRINGDATA_.GetString(324u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.SINA)
                    {
                        url = _STRINGDATA_.GetString(326u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.SHAREJOY)
                    {
                        url = _STRINGDATA_.GetString(320u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.LJ)
                    {
                        url = _STRINGDATA_.GetString(328u);
                    }
                    else if (GData.GetChannels() == GameMainObject.Channels.WDJ)
                    {
                        url = _STRINGDATA_.GetString(334u);
                    }
                    else
                    {
                        url = _STRINGDATA_.GetString(32u);
                    }
                    break;
                }
            default:
                return;
        }
        Application.OpenURL(url);
    }

    public void OpenAgreementWnd(GameObject go)
    {
        // Creates the agreement window under the main panel at z -1500. It sets m_Url to
        // agreement.txt under the front-start base before calling Init, then plays the open
        // animation.
        BuyPointLawWnd.Create("BuyPointLawWnd", "ResGUI/BuyPointWnd/", false);
        GeneralWnd<BuyPointLawWnd>.m_Self.transform.parent = GData.m_MainPanel.transform;
        GeneralWnd<BuyPointLawWnd>.m_Self.transform.localPosition = new Vector3(0.0f, 0.0f, -1500.0f);
        GeneralWnd<BuyPointLawWnd>.m_Self.gameObject.SetActive(true);
        GeneralWnd<BuyPointLawWnd>.m_Self.m_Url = WWWResLoader.WWW_FRONTSTART_URL + "agreement.txt";
        GeneralWnd<BuyPointLawWnd>.m_Self.Init();
        GeneralWnd<BuyPointLawWnd>.m_Self.PlayAnim(true);
    }

    public void OpenCustomerServiceWebsite(GameObject go)
    {
        // The server name comes from the connection table, keyed by the server index stored in
        // PlayerPrefs.
        string connectionName = _GAMEDATA_<uint, _CONNECTION_>.GetData((uint)PlayerPrefs.GetInt("ESTSServerIndex")).pName;
        string accountID = GData.PlayerParams.m_SelfData.login_id.ToString();
        string accountName = GData.PlayerParams.m_SelfData.pName;
        string versionInfo = TELRELIN.Native.GetVersionName();
        string osInfo = SystemInfo.operatingSystem.ToString();
        string deviceModel = string.Empty;

        deviceModel = SystemInfo.deviceModel.ToString();

        string url = string.Empty;
        // JP uses one template and every region except JPT uses another; for JPT, url stays empty.
        if (GData.GetCountry() == GameMainObject.Country.JP)
        {
            // Only the account name is URL-escaped. The six values fill the template's format
            // placeholders in this order.
            url = string.Format(_STRINGDATA_.GetString(35u), connectionName, accountID, WWW.EscapeURL(accountName), versionInfo, osInfo, deviceModel);
        }
        else if (GData.GetCountry() == GameMainObject.Country.JPT)
        {
            //不需要做处理
        }
        else
        {
            url = string.Format(_STRINGDATA_.GetString(36u), connectionName, accountID, WWW.EscapeURL(accountName), versionInfo, osInfo, deviceModel);
        }

        // Every space is removed after formatting, e.g. an OS string "Android OS 9" becomes
        // "AndroidOS9".
        string clearSpaceStr = url.Replace(" ", string.Empty);
        Application.OpenURL(clearSpaceStr);
    }

    public void OpenDailyGiftWnd1(GameObject go)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false,false, OpenDailyGiftWnd);
    }
    void OpenDailyGiftWnd(object[] NoUse)
    {
        // Registers the back-key pair before the daily gift window opens.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SYSTEM_SETTING_LIST, BackKeys.BackBtnType.DAILY_GIFT_WND);
        MainScreen.self.OpenDailyGiftWnd();
    }

    public void OpenProduceContinueCodeWnd(GameObject go)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false,false, OpenProduceContinueCodeWnd_next);
    }

    public void OpenProduceContinueCodeWnd_next(object[] objs)
    {
        // Yes sends the request packet; No returns the menu through CloseAlertWndForSendNote.
        AlertYesNo Alert = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0.0f,0.0f,-1550.0f), _STRINGDATA_.GetString(7417u), SendContinueCodePwd, CloseAlertWndForSendNote);
    }

    void SendContinueCodePwd()
    {
        // Sends the server index stored in PlayerPrefs.
        NetworkTask.PostPacket(new C2M_ProduceContinueCode() { nConnectionid = PlayerPrefs.GetInt("ESTSServerIndex") });
    }

    public void OpenFaceBookBindingWnd(GameObject go)
    {
        // Confirming the alert starts the binding coroutine.
        AlertWnd.Create(MainScreen.self.transform, new Vector3(0.0f, 0.0f, -1550.0f), _STRINGDATA_.GetString(5529u), ConfirmFacebookBinding);
    }

    public void ConfirmFacebookBinding()
    {
        StartCoroutine(OnBundleAccountFaceBook());
    }
    public IEnumerator OnBundleAccountFaceBook()
    {
        // The SDK callback clears wait, which is polled once per frame. The check after each wait
        // stops the flow if init or login did not succeed.
        bool wait = true;
        if (!FB.IsInitialized)
        {
            FB.Init(
            delegate()
            {
                wait = false;
            },
            _STRINGDATA_.GetString(158u),
            delegate(bool shown)
            {
                // The hide callback sets timeScale to 0 while the game is hidden and back to 1
                // when it is shown.
                Time.timeScale = shown ? 1f : 0f;
            });

            while (wait) yield return null;

            if (!FB.IsInitialized)
            {
                yield break;
            }
        }

        wait = true;
        if (!FB.IsLoggedIn)
        {
            // Requests the publish permission and waits for the callback the same way the init
            // step does.
            FB.Login("publish_actions", delegate(FBResult result)
            {
                wait = false;
            });
            while (wait) yield return null;
            if (!FB.IsLoggedIn)
            {
                yield break;
            }
        }
        // Only TW and TWT pass the token to the native login call. That call reports back, by this
        // object's name, to the string-named method below. Other countries stop here.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.TW:
                {
                    TELRELIN.Native.ElnoVioInstantLogin(name, "GaltevikLogin", "Facebook", FB.AccessToken, "http://sdk.example/sns/new_bind_uuid.php");
                    break;
                }
            case GameMainObject.Country.TWT:
                {
                    TELRELIN.Native.ElnoVioInstantLogin(name, "GaltevikLogin", "Facebook", FB.AccessToken, "http://203.0.113.41/sns/new_bind_uuid.php");
                    break;
                }
        }
    }

    public void GaltevikLogin(string pAccount)
    {
        // Empty, "null" and "FB_null" count as failed logins; they raise an alert and send
        // nothing.
        if (pAccount == string.Empty || pAccount == "null" || pAccount == "FB_null")
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f), "Login account failed");
            return;
        }
        // Sends lock type 1 with the returned account id, the same packet BindingFacebook sends.
        NetworkTask.PostPacket(new C2M_AccountLock() { cLockType = 1, pLockID = pAccount });
    }

    IEnumerator BindingFacebook(string ReceivedCode)
    {
        // Expects query-string text such as "access_token=abc&expires=60"; without access_token
        // the coroutine ends quietly.
        Hashtable table = TELRELIN.Utility.ParseQuery(ReceivedCode);
        if (!table.ContainsKey("access_token"))
        {
            yield break;
        }
        // Shows a connecting indicator for 5 seconds while the profile request runs. Here it is
        // removed only when the request fails.
        NetworkTask.ShowConnectingObject(5.0f);
        WWW www = new WWW("https://graph.facebook.com/me?access_token=" + table["access_token"]);
        yield return www;
        if (www.error != null && www.error != string.Empty)
        {
            NetworkTask.DestroyConnectingObject();
            yield break;
        }
        // The profile's id field becomes the lock id; if the response has no id, the coroutine
        // ends without sending.
        JObject o = JObject.Parse(www.text);
        JToken jToken = null;
        if (!o.TryGetValue("id", out jToken))
        {
            yield break;
        }
        NetworkTask.PostPacket(new C2M_AccountLock() { cLockType = 1, pLockID = jToken.ToString() });
        yield break;
    }

    public void CloseAlertWndForSendNote()
    {
        // string.Empty selects the string overload, not the GameObject one.
        CloseAlertWnd(string.Empty);
    }
    public void CloseAlertWnd(GameObject obj)
    {
        CloseAlertWnd(string.Empty);
    }

    void CloseAlertWnd(string pStr)
    {
        // Moves the buttons with +700 and no callback, the reverse of the -700 used when a window
        // was opened from the list.
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false,false, null);
    }

    public void CloseAndSendMail()
    {
        // The password is split into four 4-character groups joined by dashes, e.g.
        // "ABCDEFGHIJKLMNOP" becomes "ABCD-EFGH-IJKL-MNOP", so it needs at least 16 characters.
        // Server time and lDeadLine are read as DateTime ticks and formatted as yyyy/MM/dd
        // HH:mm:ss. The string-table pieces and dates are URL-escaped before they go into the
        // mail-link template.
        string content = string.Format(_STRINGDATA_.GetString(7419u),
                                                                                              WWW.EscapeURL(_STRINGDATA_.GetString(7421u)),
                                                                                              WWW.EscapeURL(_STRINGDATA_.GetString(7422u)) + string.Format("{0}-{1}-{2}-{3}", m_ContinueCode.pPassword.Substring(0, 4), m_ContinueCode.pPassword.Substring(4, 4), m_ContinueCode.pPassword.Substring(8, 4), m_ContinueCode.pPassword.Substring(12, 4)) + WWW.EscapeURL(_STRINGDATA_.GetString(7423u)) + WWW.EscapeURL((new System.DateTime(GData.PlayerParams.GetServerTimeTicks())).ToString("yyyy/MM/dd HH:mm:ss")) + WWW.EscapeURL(_STRINGDATA_.GetString(7424u)) + WWW.EscapeURL((new System.DateTime(m_ContinueCode.lDeadLine)).ToString("yyyy/MM/dd HH:mm:ss")) + WWW.EscapeURL(_STRINGDATA_.GetString(7425u)));
        Application.OpenURL(content);
        // Afterwards the menu buttons come back, just as with the No choice.
        CloseAlertWndForSendNote();
    }

    public void OpenAnnounceWnd1(GameObject go)
    {        
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false,false, OpenAnnounceWnd2);
    }

    public void OpenAnnounceWnd2(object[] objs)
    {        
        // Passes null to the announce window opener, then registers the back-key pair.
        MainScreen.self.OpenAnnounceWnd(null);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SYSTEM_SETTING_LIST, BackKeys.BackBtnType.ANNOUNCE_WND);
    }

    public void OpenVariousInfoWnd1(GameObject go)
    {
        MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(-700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(), false, false, OpenVariousInfoWnd2);
    }

    public void OpenVariousInfoWnd2(object[] objs)
    {
        MainScreen.self.OpenVariousInfoWnd();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SYSTEM_SETTING_LIST, BackKeys.BackBtnType.VARIOUS_INFO_WND);
    }

    public void ObjShow()
    {
        // Toggles using the last requested state rather than the object's actual active flag.
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (true == bShow)
        {
            // SetActive is called only when the state differs.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            //标题换图
            MainScreen.self.ChangeTitleAndBg(4202u, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            // Init creates buttons only on the first show. Later shows just reposition the grid
            // before the buttons move in with +700.
            Init();

            MainScreen.self.ShowMenu(gameObject, m_DragMenuBtns.ConvertAll<Transform>(p => p.transform).ToArray(), Enumerable.Repeat(new Vector3(700.0f, 0.0f, 0.0f), m_DragMenuBtns.Count).ToArray(),true);
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
