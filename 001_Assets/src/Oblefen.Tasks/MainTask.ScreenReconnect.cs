/*
 * Handles server replies for the main screen, reconnects and shows alert notes. The M2C_* handlers
 * copy reply data into GData.PlayerParams and refresh whichever windows are open, checking static
 * m_Self or self references first. The SendNote overloads chain from string ID to formatted text
 * to an AlertWnd. Reconnect posts a connect message to the network task and installs
 * D_ConnectingMapIDLE in m_lateUpdateHandler. On connection, that handler sends C2M_MapLogin and
 * swaps itself for D_ConnectIDLEUpDate, and M2C_MapLogin then loads the player's data or drops the
 * session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Oblefen.Tasks;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Debug = UnityEngine.Debug;

namespace Oblefen.Tasks
{
    public partial class MainTask : TELRELIN.Tasks.Base.Task
    {
        public void M2C_BuyPvEArticleFunc(M2C_BuyPvEArticle recvparam)
        {
            // Zero means the purchase succeeded. Both branches end with PlayBack(null), so the
            // screen steps back even on failure.
            if (recvparam.iResult == 0)
            {
                #region 更新数据
                // Stores the whole PvE data object, then mirrors its point count into whichever
                // PvE windows are currently open.
                GData.PlayerParams.m_MyPvEBattleData = recvparam.cMyPvEData;
                if (PvEWnd.m_Self != null)
                    PvEWnd.m_Self.m_PvEPointLabel.text = recvparam.cMyPvEData.iPvEPoint.ToString();
                if (PvEShopWnd.m_Self != null)
                    PvEShopWnd.m_Self.m_PvEPoint.text = recvparam.cMyPvEData.iPvEPoint.ToString();
                MainScreen.self.m_BackKeys.PlayBack(null);
                #endregion
            }
            else
            {
               SendNote(5323);
               MainScreen.self.m_BackKeys.PlayBack(null);
            }
        }

        public void M2C_SaveBirthDayTicksFunc(M2C_SaveBirthDayTicks recvparam)
        {
        }

        public void M2C_GetVariousInfoFunc(M2C_GetVariousInfo recvparam)
        {
            if (VariousInfoWnd.m_Self != null)
                VariousInfoWnd.m_Self.Init(recvparam.variousInfos);
        }

        public void M2C_GetShopProductFunc(M2C_GetShopProduct recvparam)
        {
            // Types 2, 3 and 6 only act when a receiving window is open, so their product lists
            // are dropped otherwise. Type 5 and unknown types are ignored.
            switch (recvparam.ProductType)
            {
                case 1: // 钱币
                    // With the shop street closed, coin products open a standalone buy window from
                    // the main screen instead.
                    if (ShopStreetWnd.m_Self != null)
                        ShopStreetWnd.m_Self.OpenBuyShopWnd(recvparam.pointProducts);
                    else
                        MainScreen.self.CreateBuyShopWnd(recvparam.pointProducts);
                    break;
                case 2: //灵符
                    if (ShopStreetWnd.m_Self != null)
                        ShopStreetWnd.m_Self.OpenCharmShopWnd(recvparam.charmProducts);
                    break;
                case 3://pvp
                    if (ShopStreetWnd.m_Self != null)
                        ShopStreetWnd.m_Self.OpenPVPShopWnd(recvparam.pvpProducts);
                    else if (PvPWnd.m_Self != null)
                    {
                        PvPWnd.m_Self.OnGetBonus(recvparam.pvpProducts);
                    }
                    break;
                case 4://随机
                    if (ShopStreetWnd.m_Self != null)
                        ShopStreetWnd.m_Self.OpenRandomShopWnd(recvparam.randomProducts);
                    else
                        MainScreen.self.OpenRandomShopWnd(recvparam.randomProducts);
                    break;
                case 5://VIP
                    break;
                case 6://PVE
                    if (ShopStreetWnd.m_Self != null)
                        ShopStreetWnd.m_Self.OpenPVEShopWnd(recvparam.pveProducts);
                    else if (PvEWnd.m_Self != null)
                    {
                        PvEWnd.m_Self.OnBonus(recvparam.pveProducts);
                    }
                    break;
                case 7:// 特卖
                    // ToList stores a new list rather than the received array.
                    GData.PlayerParams.m_MySpecialProductData = recvparam.specialProducts.ToList();
                    break;
                default:
                    break;
            }
        }

        public void M2C_ExplodeFunc(M2C_Explode recvparam)
        {
            // Only type 0 applies results. The other types only show a note.
            switch (recvparam.cType)
            {
                case 0:
                    GData.PlayerParams.SetAccResData(recvparam.accResData);
                    GData.PlayerParams.SetPointsData(recvparam.pointsData);
                    GData.PlayerParams.LoadItemData(recvparam.UpdateItem);
                    // Removes the consumed hero by its unique ID after resources, points and items
                    // have been merged in, so the UI refresh that follows sees the final state.
                    GData.PlayerParams.m_HeroDatas.Remove(recvparam.HeroDBdata.lUniqID);
                    ReFreshUIData();
                    // The animation plays only for a non-empty comment, receiving the comment and
                    // the gained item IDs.
                    if(recvparam.pComment != string.Empty)
                        ExplodeWnd.m_Self.StartCoroutine(ExplodeWnd.m_Self.PlayAnim(recvparam.pComment,recvparam.GetItemIDs));
                    break;
                case 4:
                    SendNote(1410);
                    break;
                case 3:
                    SendNote(1409);
                    break;
                case 1:
                    SendNote(1214);
                    break;
                case 2:
                    SendNote(1216);
                    break;
                default:
                    break;
            }
        }

        public void ShowMainScreen()
        {
            // Loads the prefab only when no instance exists. If the main panel or the loaded
            // object is null, self stays null and a later call tries again.
            if (MainScreen.self == null)
            {
                GameObject loadObject = GData.dataLoadManager.LoadObject("MainScreen", @"ResGUI/MainScreen/");
                if (GData.m_MainPanel != null && loadObject != null)
                {
                    // Parents the prefab under the main panel at its origin before taking its
                    // MainScreen component as the shared instance.
                    loadObject.transform.parent = GData.m_MainPanel.transform;
                    loadObject.transform.localPosition = Vector3.zero;
                    MainScreen.self = loadObject.GetComponent<MainScreen>();
                    NGUITools.SetActive(loadObject, true);
                }
            }
        }

        public void SendNote(uint uStringID, AlertWnd.OnCallBack callBack = null)
        {
            // Passes an empty argument array, so the string is shown unformatted.
            SendNote(uStringID, new object[] { }, callBack);
        }

        public void SendNote(uint uStringID, object[] objs, AlertWnd.OnCallBack callBack = null)
        {
            _STRINGDATA_ data = _STRINGDATA_.GetData(uStringID);
            // An unknown string ID shows nothing.
            if (data == null)
            {
                return;
            }
            var strMessage = string.Empty;
            // Without arguments the raw text is used, so braces in it are never parsed as
            // placeholders. With arguments, for example "{0}" and {5}, the note reads "5".
            if (objs == null || objs.Length <= 0)
            {
                strMessage = data.pString;
            }
            else
            {
                strMessage = string.Format(data.pString, objs);
            }
            SendNote(strMessage, callBack);
        }

        public void SendNote(string pMsg, AlertWnd.OnCallBack callBack = null)
        {
            // Every note is a new alert on the main panel at z -1500.
            AlertWnd d = AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), pMsg, callBack);
        }

        public void ReFreshUIData()
        {
            if (MainScreen.self != null)
            {
                MainScreen.self.RefreshPlayerInfo();
                if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_QuestWnd != null)
                    MainScreen.self.m_QuestWndList.m_QuestWnd.SetAchievementPoint();
                // Item full gives -1. Otherwise a pending main-window hint gives -2, else 0. Item
                // fullness wins when both hold.
                CountObj.ShowCountObj(CountObj.CountType.PET_NUM,
                    GData.PlayerParams.IsItemFull() ? -1 :
                    GData.PlayerParams.ShowHintForMainWndBtn() ? -2 : 0);
            }
        }

        //  重新登录
        public void Reconnect()
        {
            // The connect request carries a 10-second timeout, separate from the 5f passed to the
            // connecting indicator.
            NetworkTask.ShowConnectingObject(5f);
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Connect, new MessageObject_ConnectServer(TitleTask.m_pIP, TitleTask.m_wPort, 10f));
            // Must come after the post so the status check runs for this attempt.
            m_lateUpdateHandler = D_ConnectingMapIDLE;
        }

        private void D_ConnectingMapIDLE()
        {
            NetworkTask task = (NetworkTask)GData.GetTask(TELRELIN.Tasks.Base.TaskType.NetworkTask);
            // IDLE and Connecting leave the handler installed, so the check repeats on later
            // invocations until the status changes.
            switch (task.ConnectStatus)
            {
                case ConnectStatus.IDLE:
                    break;
                case ConnectStatus.Connecting:
                    break;
                case ConnectStatus.Connected:
                    // Removes the connecting indicator and sends the map login built from the
                    // credentials TitleTask kept from the first login, plus the notify token.
                    NetworkTask.DestroyConnectingObject();
                    C2M_MapLogin data = new C2M_MapLogin
                    {
                        login_id = TitleTask.m_lLoginID,
                        pVerify = TitleTask.m_pVerify,
                        notify_token = GData.g_NotifyToken
                    };
                    GData.PostMessage(TaskType.NetworkTask, NetworkTask.Message_Send, data);
                    // Switching handlers stops this check from sending the login again.
                    m_lateUpdateHandler = D_ConnectIDLEUpDate;
                    bConnected = true;
                    break;
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    {
                        // The LJ channel gets a single-button alert that only disconnects. Other
                        // channels get a yes/no alert whose first action opens the website and
                        // second disconnects.
                        if (GData.GetChannels() == GameMainObject.Channels.LJ)
                        {
                            AlertWnd.Create(GData.m_MainPanel.transform,new Vector3(0f,0f,-1550f),_STRINGDATA_.GetString(25),DisConnectAct);
                        }else
                        {
                            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1550f),
                                _STRINGDATA_.GetString(25), TitleTask.GotoWebSite, DisConnectAct, _STRINGDATA_.GetString(5538), _STRINGDATA_.GetString(12));
                        }
                    }
                    // Clearing the handler stops the checks, so a failed attempt raises one alert.
                    m_lateUpdateHandler = null;
                    break;
            }
        }

        private void DisConnectAct()
        {
            Debug.Log("Get in DisConnectAct");
            // Disconnect handling is delegated to TitleTask, so the alert callbacks and a failed
            // map login share one path.
            TitleTask.DisConnectAct();
        }

        public void M2C_MapLogin(M2C_MapLogin protocol)
        {
            Debug.Log("M2C_MapLogin");
            // On success, the announcement, self data, daily and weekly gift flags, accumulated
            // charge gifts and system switches are all taken from this reply.
            if (protocol.is_succeeded)
            {
                Debug.Log("ConnectAct");
                GData.PlayerParams.pAnnounce = protocol.pAnnounce; //系统公告
                GData.PlayerParams.LoadSelfData(protocol.SelfData);
                MainWnd.m_bShowDailyGiftWnd = protocol.is_daily_first;
                MainWnd.m_bShowWeeklyGiftWnd = protocol.is_weekly_first;
                AccChargeWnd.LoadAccChargeGift(protocol.accChargeGifts);
                ShoppingChargeWnd.LoadAccShoppingCharge(protocol.accShoppingChargeGifts);
                GData.PlayerParams.m_lSystemSwitch = protocol.lSystemSwitch;
            }
            else
            {
                Debug.Log("DisConnectAct");
                // A rejected map login ends the session the same way a failed connection does.
                DisConnectAct();
            }
        }

        public void RestartGame()
        {
            // Reloads the currently loaded scene by its index.
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }

        private void OpenMeltingPotWnd()
        {
            // Hides the mail window and records the mail-to-melting-pot pair with the back keys
            // before opening the pot, which receives false.
            MainScreen.self.m_MailWnd.gameObject.SetActive(false);
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIL_WND, BackKeys.BackBtnType.HERO_MELTING_POT_WND);
            MainScreen.self.OpenMeltingPotWnd(false);
        }

        public void RefreshAllBuyItemWnd()
        {
            // The random shop takes precedence and refetches its data. The charm shop only updates
            // its charm count label from the stored self data.
            if (RandomShopWnd.m_Self != null)
                MainScreen.self.GetRandomShopData(null);
            else if (CharmShopWnd.m_Self != null)
                CharmShopWnd.m_Self.m_CharmNumber.text = GData.PlayerParams.m_SelfData.nCharms.ToString();
        }
    }
}
