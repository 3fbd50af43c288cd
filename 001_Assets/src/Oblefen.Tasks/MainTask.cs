/*
 * Runs the client's main-screen session. It keeps a connection flag, forwards queued outgoing
 * packets, and turns server replies into player-data updates, window changes and notes. The task
 * framework first calls OnAddTask, which installs the per-frame connection check and opens the
 * gate, and then calls LateUpdate every frame; that method runs the check before it sends at most
 * one queued packet. Incoming messages reach HandleMessage, which keeps only those carrying
 * Message_Protocol and dispatches on the protocol ID to an M2C_ handler. The handlers write into
 * GData.PlayerParams first and then refresh whichever windows on MainScreen.self are open, so a
 * closed window usually just skips its UI step.
 */
using System;
using System.Text;
using UnityEngine;
using TELRELIN;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;
using BWXMPPSdk.component;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

namespace Oblefen.Tasks
{
    public partial class MainTask : Task
    {
        public const float MAX_CONNECT_IDLE = 15.0f;

        /// <summary>
        /// Gate for LateUpdate: while it is false, no queued packet is sent and the Menu key is
        /// ignored. It starts false and OnAddTask sets it true. A failed or dropped connection seen
        /// by the connection check sets it back to false, and so does ReleaseTask.
        /// </summary>
        public bool bConnected = false;
        /// <summary>
        /// The only message ID that HandleMessage acts on. Only messages with this ID are treated
        /// as carrying a ProtocolBase in Param; every other message is ignored.
        /// </summary>
        public const int Message_Protocol = 23000;

        /// <summary>
        /// Callback run at the start of every LateUpdate. OnAddTask points it at the connection
        /// check. ReleaseTask sets it to null, and so does the check itself when no network task
        /// exists; either way the check stops running.
        /// </summary>
        private delegateMethod m_lateUpdateHandler = null;
        /// <summary>
        /// Builds the task with the MainTask type and the caller's priority and shows the main
        /// screen at once. The screen therefore exists before OnAddTask installs the connection
        /// check and before any handler touches MainScreen.self.
        /// </summary>
        public MainTask(int priority, bool is_reconnect) : base(TaskType.MainTask, priority)
        {
            ShowMainScreen();
        }

        /// <summary>
        /// Static handle to the most recently added instance, set in OnAddTask. ReleaseTask and
        /// OnRelease leave it as it is.
        /// </summary>
        public static MainTask m_MainTask;
        /// <summary>
        /// Runs when the task joins the framework: it installs the connection check, opens the gate
        /// and publishes this instance through m_MainTask. Until this runs, bConnected stays false,
        /// and LateUpdate calls only the null-checked handler and then returns.
        /// </summary>
        public override void OnAddTask()
        {
            m_lateUpdateHandler = new delegateMethod(D_ConnectIDLEUpDate);
            bConnected = true;
            m_MainTask = this;
        }

        public override void LateUpdate()
        {
            // The connection check runs before the gate test on purpose. It can flip bConnected to
            // false, and in that case this same frame returns without sending a packet.
            if (m_lateUpdateHandler != null)
            {
                m_lateUpdateHandler();
            }

            /// 链接关闭状态下不做处理
            if (!bConnected)
            {
                return;
            }

            #region WndReq
            // Sends at most one packet per frame from the shared outgoing queue, so a backlog of
            // three packets drains over three connected frames. A null entry is still dequeued, so
            // it uses up that frame's turn without sending anything.
            if (NetworkTask.m_C2M_Queue.Count > 0)
            {
                ProtocolBase pb = NetworkTask.m_C2M_Queue.Dequeue();
                if (pb != null)
                {
                    NetworkTask.PostPacket(pb);
                }
            }
            #endregion

            {
                // The Menu key opens the main window only when no battle, new-hand, hero-detail,
                // new-hero or draw-card-animation window is active. This check sits after the
                // gate, so the key does nothing while disconnected.
                if (Input.GetKeyDown(KeyCode.Menu))
                {
                    if (MainScreen.self.m_BattleWnd == null && NewHandWnd.m_Self == null && GeneralWnd<HeroDetailWnd>.m_Self == null && GeneralWnd<NewHeroWnd>.m_Self == null && DrawCardAnim.self == null)
                    {
                        MainScreen.self.OpenMainWnd();
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the whole main-screen object when the task is released. The null check covers a
        /// screen that was never created or has already been destroyed.
        /// </summary>
        public override void OnRelease()
        {
            if (MainScreen.self != null)
            {
                UnityEngine.Object.Destroy(MainScreen.self.gameObject);
            }
        }

        /// <summary>
        /// Closes the gate first so no further queued packet goes out, then hands the task back to
        /// GData, and finally drops the per-frame callback so the connection check stops.
        /// </summary>
        public void ReleaseTask()
        {
            bConnected = false;
            GData.ReleaseTask(this);
            m_lateUpdateHandler = null;
        }

        /// <summary>
        /// 连接检查
        /// </summary>
        private void D_ConnectIDLEUpDate()
        {
            // Looks up the network task every frame. If none exists, the check removes itself from
            // LateUpdate and does not run again unless OnAddTask installs it anew.
            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            if (t == null)
            {
                m_lateUpdateHandler = null;
                return;
            }
            // Only FailedConnect and DisConnected change anything here, and both set bConnected to
            // false. IDLE, Connecting and Connected leave the flag as it is, so this check never
            // reopens the gate by itself.
            switch (t.ConnectStatus)
            {
                case ConnectStatus.FailedConnect:
                case ConnectStatus.DisConnected:
                    bConnected = false;
                    break;
                case ConnectStatus.IDLE:
                case ConnectStatus.Connecting:
                case ConnectStatus.Connected:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns null for every message. A message with another ID is ignored. With the right ID,
        /// Param must hold a ProtocolBase: any other type makes the cast throw, and a null Param
        /// fails when protocol.ID is read.
        /// </summary>
        public override object HandleMessage(TELRELIN.Tasks.Base.Message msg)
        {
            if (msg.ID != Message_Protocol)
            {
                return null;
            }

            ProtocolBase protocol = (ProtocolBase)msg.Param;
            // The cases use two dispatch styles. Most handlers receive the raw protocol and unpack
            // it themselves, while cases written with Unpack<T> hand over an already typed object.
            // An ID with no case falls through to the final return and is silently ignored.
            switch (protocol.ID)
            {
                case ProtocolID.M2C_GetDailyGift:
                    M2C_GetDailyGift(protocol);
                    break;
                case ProtocolID.M2C_InAppBilling:
                    M2C_InAppBilling(protocol);
                    break;
                case ProtocolID.M2C_GetPvPBattleData:
                    M2C_GetPvPBattleData(protocol);
                    break;
                case ProtocolID.M2C_SetPvPTeam:
                    M2C_SetPvPTeam(protocol);
                    break;
                case ProtocolID.M2C_BuyPvPBattleCount:
                    M2C_BuyPvPBattleCount(protocol);
                    break;
                case ProtocolID.M2C_StartPvPBattle:
                    M2C_StartPvPBattle(protocol);
                    break;
                case ProtocolID.M2C_GetPvPReview:
                    M2C_GetPvPReview(protocol);
                    break;
                case ProtocolID.M2C_SelectPvPReview:
                    M2C_SelectPvPReview(protocol);
                    break;
                case ProtocolID.M2C_PvEData:
                    M2C_PvEData(protocol);
                    break;
                case ProtocolID.M2C_PvEReset:
                    M2C_PvEReset(protocol);
                    break;
                case ProtocolID.M2C_PvELoadGuildMember:
                    M2C_PvELoadGuildMember(protocol);
                    break;
                case ProtocolID.M2C_PvEEmploymentFriend:
                    M2C_PvEEmploymentFriend(protocol);
                    break;
                case ProtocolID.M2C_GetGuildCommission:
                    M2C_GetGuildCommission(protocol);
                    break;
                case ProtocolID.M2C_PvECreateBattle:
                    M2C_PvECreateBattle(protocol);
                    break;
                case ProtocolID.M2C_PvEGetChest:
                    M2C_PvEGetChest(protocol);
                    break;
                case ProtocolID.M2C_PvERebirth:
                    M2C_PvERebirth(protocol);
                    break;
                case ProtocolID.M2C_PvEChangeDef:
                    M2C_PvEChangeDef(protocol);
                    break;
                case ProtocolID.M2C_GetPvPAndPvEData:
                    M2C_GetPvPAndPvEData(protocol);
                    break;
                case ProtocolID.M2C_GetVitem:
                    M2C_GetVitem(protocol);
                    break;
                case ProtocolID.M2C_EnterInviteRewardCode:
                    M2C_EnterInviteRewardCode(protocol);
                    break;
                case ProtocolID.M2C_ProduceContinueCode:
                    M2C_ProduceContinueCode(protocol);
                    break;
                case ProtocolID.M2C_BattleError:
                    M2C_BattleErrorFunc(protocol);
                    break;
                case ProtocolID.M2C_GetEventVitem:
                    M2C_GetEventVitem(protocol);
                    break;
                case ProtocolID.M2C_AccountLock:
                    M2C_AccountLock(protocol);
                    break;
                case ProtocolID.M2C_LockHeroResult:
                    M2C_LockHeroResultFunc(protocol);
                    break;
                case ProtocolID.M2C_GetDrawCardLog:
                    M2C_GetDrawCardLogFunc(protocol);
                    break;
                case ProtocolID.M2C_GetFirstChargeBonus:
                    M2C_GetFirstChargeBonus(protocol);
                    break;
                case ProtocolID.M2C_GetAccChargeGift:
                    M2C_GetAccChargeGiftFunc(protocol);
                    break;
                case ProtocolID.M2C_GetShoppingChargeGift:
                    M2C_GetShoppingChargeGiftFunc(protocol);
                    break;
                case ProtocolID.M2C_ModifyFlag:
                    M2C_ModifyFlag(protocol);
                    break;
                case ProtocolID.M2C_MARQUEE_DATA:
                    // Here Unpack<T> builds the typed message before the call, so handlers of this
                    // form take an M2C_ type instead of ProtocolBase.
                    M2C_MARQUEE_DATAFunc(Unpack<M2C_MARQUEE_DATA>(protocol));
                    break;
                case ProtocolID.M2C_SNSwitch:
                    M2C_SNSwitchFunc(Unpack<M2C_SNSwitch>(protocol));
                    break;
                case ProtocolID.M2C_FBShare:
                    M2C_FBShareFunc(Unpack<M2C_FBShare>(protocol));
                    break;
                case ProtocolID.M2C_UpdateHero:
                    M2C_UpdateHeroFunc(Unpack<M2C_UpdateHero>(protocol));
                    break;
                case ProtocolID.M2C_FinishKnockAchievement:
                    M2C_FinishKnockAchievementFunc(Unpack<M2C_FinishKnockAchievement>(protocol));
                    break;
                case ProtocolID.M2C_EquipItem:
                    M2C_EquipItemFunc(Unpack<M2C_EquipItem>(protocol));
                    break;
                case ProtocolID.M2C_SmithEquip:
                    M2C_SmithEquipFunc(Unpack<M2C_SmithEquip>(protocol));
                    break;
                case ProtocolID.M2C_FireHero:
                    M2C_FireHeroFunc(Unpack<M2C_FireHero>(protocol));
                    break;
                case ProtocolID.M2C_GetFriendDatas:
                    M2C_GetFriendDatasFunc(Unpack<M2C_GetFriendDatas>(protocol));
                    break;
                case ProtocolID.M2C_GetTechData:
                    M2C_GetTechDataFunc(Unpack<M2C_GetTechData>(protocol));
                    break;
                case ProtocolID.M2C_LoadAnnounces:
                    M2C_LoadAnnouncesFunc(Unpack<M2C_LoadAnnounces>(protocol));
                    break;
                case ProtocolID.M2C_Raids:
                    M2C_RaidsFunc(Unpack<M2C_Raids>(protocol));
                    break;
                case ProtocolID.M2C_GetCHVIPBounsData:
                    M2C_GetCHVIPBounsDataFunc(Unpack<M2C_GetCHVIPBounsData>(protocol));
                    break;
                case ProtocolID.M2C_CheckDropRate:
                    M2C_CheckDropRateFunc(Unpack<M2C_CheckDropRate>(protocol));
                    break;
                case ProtocolID.M2C_GetShopFlag:
                    M2C_GetShopFlagFunc(Unpack<M2C_GetShopFlag>(protocol));
                    break;
                case ProtocolID.M2C_GetDrawCardList:
                    M2C_GetDrawCardListFunc(Unpack<M2C_GetDrawCardList>(protocol));
                    break;
                case ProtocolID.M2C_BuyPvPArticle:
                    M2C_BuyPvPArticleFunc(Unpack<M2C_BuyPvPArticle>(protocol));
                    break;
                case ProtocolID.M2C_PushFriend:
                    M2C_PushFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_AddNewFriend:
                    M2C_AddNewFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_GetRandomFriend:
                    M2C_GetRandomFriend(protocol);
                    break;
                case ProtocolID.M2C_GetInviteBattleFriend:
                    M2C_GetInviteBattleFriend(protocol);
                    break;
                case ProtocolID.M2C_FinishAchievement:
                    M2C_FinishAchievementFunc(protocol);
                    break;
                case ProtocolID.M2C_FinishQuest:
                    M2C_FinishQuestFunc(protocol);
                    break;
                case ProtocolID.M2C_UpdateQuest:
                    M2C_UpdateQuestFunc(protocol);
                    break;
                case ProtocolID.M2C_RemoveAdvanture:
                    M2C_RemoveAdvantureFunc(protocol);
                    break;
                case ProtocolID.M2C_FinishAdvanture:
                    M2C_FinishAdvantureFunc(protocol);
                    break;
                case ProtocolID.M2C_TechResearch:
                    M2C_TechResearch(protocol);
                    break;
                case ProtocolID.M2C_TechReset:
                    M2C_TechReset(protocol);
                    break;
                case ProtocolID.M2C_BuyPvEArticle:
                    M2C_BuyPvEArticleFunc(Unpack<M2C_BuyPvEArticle>(protocol));
                    break;
                case ProtocolID.M2C_SaveBirthDayTicks:
                    M2C_SaveBirthDayTicksFunc(Unpack<M2C_SaveBirthDayTicks>(protocol));
                    break;
                case ProtocolID.M2C_GetVariousInfo:
                    M2C_GetVariousInfoFunc(Unpack<M2C_GetVariousInfo>(protocol));
                    break;
                case ProtocolID.M2C_GetShopProduct:
                    M2C_GetShopProductFunc(Unpack<M2C_GetShopProduct>(protocol));
                    break;
                case ProtocolID.M2C_Explode:
                    M2C_ExplodeFunc(Unpack<M2C_Explode>(protocol));
                    break;
                case ProtocolID.M2C_MapLogin:
                    M2C_MapLogin(Unpack<M2C_MapLogin>(protocol));
                    break;
                case ProtocolID.M2C_DoUsurpTheThrone:
                    M2C_DoUsurpTheThrone(protocol);
                    break;
                case ProtocolID.M2C_SetReserveLeader:
                    M2C_SetReserveLeader(protocol);
                    break;
                case ProtocolID.M2C_RecallReserveLeader:
                    M2C_RecallReserveLeader(protocol);
                    break;
                case ProtocolID.M2C_ResetLeader:
                    M2C_ResetLeader(protocol);
                    break;
                case ProtocolID.M2C_SendGuildMsg:
                    M2C_SendGuildMsg(protocol);
                    break;
                case ProtocolID.M2C_GetOldGuildMsg:
                    M2C_GetOldGuildMsg(protocol);
                    break;
                case ProtocolID.M2C_SendMail:
                    M2C_SendMail(protocol);
                    break;
                case ProtocolID.M2C_LoadMailList:
                    M2C_LoadMailList(protocol);
                    break;
                case ProtocolID.M2C_GetMailGift:
                    M2C_GetMailGift(protocol);
                    break;
                case ProtocolID.M2C_LoadMailData:
                    M2C_LoadMailData(protocol);
                    break;
                case ProtocolID.M2C_ChangeMessage:
                    M2C_ChangeMessage(protocol);
                    break;
                case ProtocolID.M2C_PlayMoneyTree:
                    M2C_PlayMoneyTree(protocol);
                    break;
                case ProtocolID.M2C_EnablePlayMoneyTree:
                    M2C_EnablePlayMoneyTree(protocol);
                    break;
                case ProtocolID.M2C_GuildTechResearch:
                    M2C_GuildTechResearch(protocol);
                    break;
                case ProtocolID.M2C_GetGuildTechDBData:
                    M2C_GetGuildTechDBData(protocol);
                    break;
                case ProtocolID.M2C_DeleteMail:
                    M2C_DeleteMail(protocol);
                    break;
                case ProtocolID.M2C_GetCountByBtnMenuWnd:
                    M2C_GetCountByBtnMenuWnd(protocol);
                    break;
                case ProtocolID.M2C_ReloadItemData:
                    M2C_ReloadItemData(protocol);
                    break;
                case ProtocolID.M2C_GetRanking:
                    M2C_GetRanking(protocol);
                    break;
                case ProtocolID.M2C_RandomName:
                    M2C_RandomName(protocol);
                    break;
                case ProtocolID.M2C_UpdataLevelUp:
                    M2C_UpdataLevelUp(protocol);
                    break;
                case ProtocolID.M2C_EatHero:
                    M2C_EatHero(protocol);
                    break;
                case ProtocolID.M2C_RankUp:
                    M2C_RankUp(protocol);
                    break;
                case ProtocolID.M2C_SaveParty:
                    M2C_SaveParty(protocol);
                    break;
                case ProtocolID.M2C_CreateBattle:
                    M2C_CreateBattle(protocol);
                    break;
                case ProtocolID.M2C_BattleRebirth:
                    M2C_BattleRebirth(protocol);
                    break;
                case ProtocolID.M2C_DrawCard:
                    M2C_DrawCardFunc(protocol);
                    break;
                case ProtocolID.M2C_UpdateLogHeros:
                    M2C_UpdateLogHeros(protocol);
                    break;
                case ProtocolID.M2C_DeleteHero:
                    M2C_DeleteHero(protocol);
                    break;
                case ProtocolID.M2C_SelfData:
                    M2C_SelfData(protocol);
                    break;
                case ProtocolID.M2C_PointsData:
                    M2C_PointsData(protocol);
                    break;
                case ProtocolID.M2C_AccResData:
                    M2C_AccResData(protocol);
                    break;
                case ProtocolID.M2C_LoadMainWndData:
                    M2C_LoadMainWndData(protocol);
                    break;
                case ProtocolID.M2C_CreateRole:
                    M2C_CreateRole(protocol);
                    break;
                case ProtocolID.M2C_Rename:
                    M2C_Rename(protocol);
                    break;
                case ProtocolID.M2C_CreateGuild:
                    M2C_CreateGuild(protocol);
                    break;
                case ProtocolID.M2C_RenameGuild:
                    // Guild renaming is handled by _M2C_RenameGuild, the name with a leading
                    // underscore.
                    _M2C_RenameGuild(protocol);
                    break;
                case ProtocolID.M2C_GetGuildList:
                    M2C_GetGuildList(protocol);
                    break;
                case ProtocolID.M2C_GuildAsk:
                    M2C_GuildAsk(protocol);
                    break;
                case ProtocolID.M2C_EnterGuild:
                    M2C_EnterGuild(protocol);
                    break;
                case ProtocolID.M2C_GetMemberList:
                    M2C_GetMemberList(protocol);
                    break;
                case ProtocolID.M2C_ReplyGuildRecruit:
                    M2C_ReplyGuildRecruit(protocol);
                    break;
                case ProtocolID.M2C_ChangeMemberType:
                    M2C_ChangeMemberType(protocol);
                    break;
                case ProtocolID.M2C_DropGuild:
                    M2C_DropGuild(protocol);
                    break;
                case ProtocolID.M2C_LoadSPArea:
                    M2C_LoadSPArea(protocol);
                    break;
                case ProtocolID.M2C_LoadServerSet:
                    M2C_LoadServerSet(protocol);
                    break;
                case ProtocolID.M2C_VerifyBattle:
                    M2C_VerifyBattle(protocol);
                    break;
                case ProtocolID.M2C_PvEVerifyBattle:
                    M2C_PvEVerifyBattle(protocol);
                    break;
                case ProtocolID.M2C_StartAdvanture:
                    M2C_StartAdvantureFunc(protocol);
                    break;
                case ProtocolID.M2C_FinishEventBook:
                    M2C_FinishEventBookFunc(protocol);
                    break;
                case ProtocolID.M2C_NoAgreeFriend:
                    M2C_NoAgreeFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_AgreeFriend:
                    M2C_AgreeFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_CancelInviteFriend:
                    M2C_CancelInviteFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_DeleteFriend:
                    M2C_DeleteFriendFunc(protocol);
                    break;
                case ProtocolID.M2C_GetLinkBox:
                    M2C_GetLinkBox(protocol);
                    break;
                case ProtocolID.M2C_AdvantureAddSpeed:
                    M2C_AdvantureAddSpeed(protocol);
                    break;
                case ProtocolID.M2C_ChangeMainHero:
                    M2C_ChangeMainHeroFunc(protocol);
                    break;
                case ProtocolID.M2C_BSGameBilling:
                    M2C_BSGameBilling(protocol);
                    break;
                case ProtocolID.M2C_BSGameCheckConnect:
                    M2C_BSGameCheckConnect(protocol);
                    break;
                case ProtocolID.M2C_JPBillingCheckConnect:
                    M2C_JPBillingCheckConnect(protocol);
                    break;
                case ProtocolID.M2C_UseItem:
                    M2C_UseItemFunc(protocol);
                    break;
                case ProtocolID.M2C_BuyShopItem:
                    M2C_BuyShopItem(protocol);
                    break;
                case ProtocolID.M2C_SellItem:
                    M2C_SellItemFunc(protocol);
                    break;
                case ProtocolID.M2C_FriendTicket:
                    M2C_FriendTicketFunc(protocol);
                    break;
            }
            return null;
        }

        // the protocol handed over with its ID and data, read as the handler's own type
        private static T Unpack<T>(ProtocolBase protocol) where T : ProtocolBase, new()
        {
            // T needs a parameterless constructor so a fresh instance can be created. It is then
            // filled from the received protocol's Data, and that new object, not the received one,
            // is returned.
            T rev = new T();
            rev.Unpack(protocol.Data);
            return rev;
        }

        /// <summary>
        /// Handles a draw-card reply by switching on its result. Success stores the drawn hero and
        /// refreshes the log lists. Each listed failure shows one fixed note, and a result with no
        /// case does nothing.
        /// </summary>
        public void M2C_DrawCardFunc(ProtocolBase protocol)
        {
            M2C_DrawCard proto = new M2C_DrawCard();
            proto.Unpack(protocol.Data);
            switch (proto.GetAndSetResult)
            {
                case M2C_DrawCard.RESULT.RESULT_SUCCESS:
                    GData.PlayerParams.UpdateHeroData(proto.dbHeroData);
                    // The draw-card window is told about the hero only when it exists and is
                    // active in the hierarchy. The hero data is stored on the line before either
                    // way, so the stored data does not depend on the window's state.
                    if (MainScreen.self.m_DrawCardWnd != null && MainScreen.self.m_DrawCardWnd.gameObject.activeInHierarchy) MainScreen.self.m_DrawCardWnd.M2C_DrawCard(proto.dbHeroData);
                    // The log heroes and their picture IDs are loaded after the window call, so
                    // the window receives the drawn hero before the log lists change.
                    GData.PlayerParams.LoadLogHero(proto.LogHeros);
                    GData.PlayerParams.LoadLogHeroPicID(proto.uHeroPicIDs);
                    break;
                // The failure branches only show a note by string ID and leave player data
                // unchanged.
                case M2C_DrawCard.RESULT.RESULT_NO_ENOUGH_POINTS:
                    SendNote(4312u, null);
                    break;
                case M2C_DrawCard.RESULT.RESULT_FULL_OF_HERO:
                    SendNote(1215u, null);
                    break;
                case M2C_DrawCard.RESULT.RESULT_NO_CARD:
                    SendNote(4317u, null);
                    break;
                case M2C_DrawCard.RESULT.CARD_NUM_FULL:
                    SendNote(4313u, null);
                    break;
                case M2C_DrawCard.RESULT.GUEST_DRAW:
                    SendNote(1213u, null);
                    break;
            }
        }

        /// <summary>
        /// Replaces the hero log list and its picture IDs with the server's copy. These are the
        /// same two loads the draw-card success path runs.
        /// </summary>
        public void M2C_UpdateLogHeros(ProtocolBase protocol)
        {
            Debug.Log("M2C_UpdateLogHeros");
            M2C_UpdateLogHeros proto = new M2C_UpdateLogHeros();
            proto.Unpack(protocol.Data);
            GData.PlayerParams.LoadLogHero(proto.LogHeros);
            GData.PlayerParams.LoadLogHeroPicID(proto.uHeroPicIDs);
        }

        public void M2C_DeleteHero(ProtocolBase protocol)
        {
            M2C_DeleteHero proto = new M2C_DeleteHero();
            proto.Unpack(protocol.Data);
            // Removes the listed heroes from player data first. Then, if the hero menu is open, it
            // is reopened in its SELL subset after the data change.
            GData.PlayerParams.DeleteHeroData(proto.HerolUniqIDs);
            if (GeneralWnd<HeroMenuWnd>.m_Self != null)
            {
                GeneralWnd<HeroMenuWnd>.m_Self.OpenWndCallBack(HeroMenuWnd.SubsetType.SELL);
            }
        }

        /// <summary>
        /// Stores the player's own record and only then refreshes the UI, so the refresh runs after
        /// the new data is in place.
        /// </summary>
        public void M2C_SelfData(ProtocolBase protocol)
        {
            M2C_SelfData proto = new M2C_SelfData();
            proto.Unpack(protocol.Data);
            GData.PlayerParams.LoadSelfData(proto);
            ReFreshUIData();
        }

        /// <summary>
        /// Same store-then-refresh order as M2C_SelfData, applied to the points data.
        /// </summary>
        public void M2C_PointsData(ProtocolBase protocol)
        {
            Debug.Log("M2C_PointsData");
            M2C_PointsData proto = new M2C_PointsData();
            proto.Unpack(protocol.Data);
            GData.PlayerParams.SetPointsData(proto);
            ReFreshUIData();
        }

        /// <summary>
        /// Same store-then-refresh order, applied to the account resource data.
        /// </summary>
        public void M2C_AccResData(ProtocolBase protocol)
        {
            Debug.Log("M2C_AccResData");
            M2C_AccResData proto = new M2C_AccResData();
            proto.Unpack(protocol.Data);
            GData.PlayerParams.SetAccResData(proto);
            ReFreshUIData();
        }

        /// <summary>
        /// Main-screen load after login. It shows the screen parts, loads all player lists and
        /// reports the session to the channel SDK. It then either resumes an unfinished battle or
        /// opens the main window, and on both paths it finishes by requesting PvP and PvE data.
        /// </summary>
        public void M2C_LoadMainWndData(ProtocolBase protocol)
        {
            // The menus and the scene object are switched on before the packet is unpacked, and
            // the MainScreen object itself right after. Every part is active before LoadMainData
            // and RefreshPlayerInfo run.
            MainScreen.self.m_TopMenu.SetActive(true);
            MainScreen.self.m_BtmMenu.SetActive(true);
            MainScreen.self.m_SceenObj.SetActive(true);
            M2C_LoadMainWndData proto = new M2C_LoadMainWndData();
            proto.Unpack(protocol.Data);
            MainScreen.self.gameObject.SetActive(true);
            // LoadMainData fills the hero, item, map and other lists but not the player's own
            // record. The SDK calls below read m_SelfData, so they use whatever self data was
            // already stored before this packet.
            LoadMainData(proto);
            MainScreen.self.RefreshPlayerInfo();
            {
                // Channel reporting runs only for the CH, CHT and CHL country values. Within them,
                // the channel decides which calls are made, and a channel with no case reports
                // nothing.
                if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    switch (GData.GetChannels())
                    {
                        //平台对接
                        case GameMainObject.Channels.BILIBILI:
                            // Reports the zone using the channel ID of the connection stored under
                            // TitleTask.m_uSid, the text of string entry 390, and the player's
                            // login ID and name.
                            BSGameSdk.notifyZone(_GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pChannelID, _STRINGDATA_.GetString(390u), GData.PlayerParams.m_SelfData.login_id.ToString(), GData.PlayerParams.m_SelfData.pName);
                            break;
                        case GameMainObject.Channels.SHAREJOY:
                            // Same call with the same arguments as the case above.
                            BSGameSdk.notifyZone(_GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pChannelID, _STRINGDATA_.GetString(390u), GData.PlayerParams.m_SelfData.login_id.ToString(), GData.PlayerParams.m_SelfData.pName);
                            break;
                        // These two channels send the enter-game, create-role and level-up reports
                        // in that order. Each takes the login ID from TitleTask and the player's
                        // name, with level and points passed as strings.
                        case GameMainObject.Channels.UC:
                        case GameMainObject.Channels.BAIDU:
                            {
                                /// 角色进入场景
                                Native.UCEnterGame(_GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pChannelID,
                                                   _GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pName,
                                                   TitleTask.m_lLoginID.ToString(),
                                                   GData.PlayerParams.m_SelfData.pName,
                                                   GData.PlayerParams.m_SelfData.nLevel.ToString(),
                                                   GData.PlayerParams.GetPoints().ToString()
                                );

                                /// 角色创建
                                Native.UCCreateRole(
                                    TitleTask.m_lLoginID.ToString(),
                                    GData.PlayerParams.m_SelfData.pName
                                );

                                /// 上传角色等级信息
                                Native.UCLevelUp(
                                    TitleTask.m_lLoginID.ToString(),
                                    GData.PlayerParams.m_SelfData.pName,
                                    GData.PlayerParams.m_SelfData.nLevel.ToString(),
                                    GData.PlayerParams.GetPoints().ToString()
                                );
                            }
                            break;
                        #region 360,小米，机锋，178，766, pptv，乐机通，沃动游
                        // This group sends the enter-game and level-up reports but, unlike the
                        // case above, no create-role report.
                        case GameMainObject.Channels.CH360:
                        case GameMainObject.Channels.MI:
                        case GameMainObject.Channels.SINA:
                        case GameMainObject.Channels.CH178:
                        case GameMainObject.Channels.CH766:
                        case GameMainObject.Channels.PTBUS:
                        case GameMainObject.Channels.LJ:
                        case GameMainObject.Channels.WDJ:
                            {
                                /// 角色进入场景
                                Native.UCEnterGame(_GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pChannelID,
                                                   _GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pName,
                                                   TitleTask.m_lLoginID.ToString(),
                                                   GData.PlayerParams.m_SelfData.pName,
                                                   GData.PlayerParams.m_SelfData.nLevel.ToString(),
                                                   GData.PlayerParams.GetPoints().ToString()
                                );

                                /// 上传角色等级信息
                                Native.UCLevelUp(
                                    TitleTask.m_lLoginID.ToString(),
                                    GData.PlayerParams.m_SelfData.pName,
                                    GData.PlayerParams.m_SelfData.nLevel.ToString(),
                                    GData.PlayerParams.GetPoints().ToString()
                                );
                            }
                            break;
                        #endregion
                    }
                }
                else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT || GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
                {
                    // For the JP, JPT, TW and TWT country values, a product query starts only when
                    // the stored preference CheckToUpdatePoint is exactly the string "true". A
                    // missing key reads as an empty string, so no query is made.
                    if (PlayerPrefs.GetString("CheckToUpdatePoint") == "true") Native.RequestProduct("GameMainObject", "onQueryInventoryFinished");   // 请求查询产品库
                }

                if (MainScreen.self.m_NewHandWnd != null)
                {
                    // Any leftover new-hand window is destroyed immediately rather than at the end
                    // of the frame, so it is gone before the main window or a battle opens.
                    UnityEngine.Object.DestroyImmediate(MainScreen.self.m_NewHandWnd.gameObject);
                }
                // A non-zero map ID marks an unfinished battle held by the server. In that case
                // the packet is repacked and passed to the create-battle handler as if it had just
                // arrived, and the main window is not opened. Example: uMapID 0 opens the main
                // window, while uMapID 12 resumes the battle.
                if (proto.NotFinishedBattle.uMapID != 0)
                {
                    M2C_CreateBattle tmp = proto.NotFinishedBattle;
                    // The nested packet is packed first so the handler, which takes a
                    // ProtocolBase, gets its data in packed form like a received packet.
                    tmp.Pack();
                    M2C_CreateBattle(tmp);
                }
                else
                {
                    MainScreen.self.OpenMainWnd();
                }

                //获取pvp pve信息
                C2M_GetPvPAndPvEData pvp = new C2M_GetPvPAndPvEData();
                // This request is sent after both branches, so every main-screen load ends with a
                // request for PvP and PvE data.
                NetworkTask.PostPacket(pvp);
            }
        }

        /// <summary>
        /// Copies every list of a main-screen packet into player data in a fixed order. Both the
        /// login path and role creation use it, since the create-role reply nests a packet of the
        /// same type.
        /// </summary>
        public void LoadMainData(M2C_LoadMainWndData recvparam)
        {
            GData.PlayerParams.LoadHeroData(recvparam.HeroDats);
            GData.PlayerParams.LoadEventBookData(recvparam.EventBookDatas);
            GData.PlayerParams.LoadQuestData(recvparam.QuestDatas);
            GData.PlayerParams.LoadLogHero(recvparam.LogHeros);
            GData.PlayerParams.LoadLogHeroPicID(recvparam.uHeroPicIDs);
            GData.PlayerParams.LoadLogEquip(recvparam.LogEquips);
            GData.PlayerParams.LoadMapData(recvparam.MapDatas);
            GData.PlayerParams.LoadItemData(recvparam.ItemDatas);
            GData.PlayerParams.LoadShopData(recvparam.ShopDatas);
            GData.PlayerParams.LoadAdvantureData(recvparam.AdvantureDatas);
            GData.PlayerParams.LoadAchievementData(recvparam.AchievementDatas);
            GData.PlayerParams.LoadParty(recvparam.Party);
            GData.PlayerParams.LoadAccChargeData(recvparam.AccChargeDatas);
            GData.PlayerParams.LoadShoppingChargeData(recvparam.ShoppingChargeDatas);
            // The shop flag is assigned directly rather than through a load method, so it is
            // replaced as a whole.
            GData.PlayerParams.m_DBShopFlag = recvparam.ShopFlag;
        }

        public void M2C_CreateRole(ProtocolBase protocol)
        {
            M2C_CreateRole proto = new M2C_CreateRole();
            proto.Unpack(protocol.Data);
            // cResult 0 is success. The self data is loaded before the main lists and before the
            // screen refresh, so the player info shown belongs to the new role. A result of 1
            // shows one note, and any other non-zero value shows another.
            if (proto.cResult == 0)
            {
                GData.PlayerParams.LoadSelfData(proto.SelfData);
                LoadMainData(proto.UpdateData);
                MainScreen.self.RefreshPlayerInfo();
                // Opens the main window through the overload that takes a GameObject, passing
                // null. Unlike the login path, this path runs no unfinished-battle check and sends
                // no PvP request.
                MainScreen.self.OpenMainWnd((GameObject)null);

                if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    switch (GData.GetChannels())
                    {
                        //平台对接
                        case GameMainObject.Channels.BILIBILI:
                            BSGameSdk.notifyZone(_GAMEDATA_<uint, _CONNECTION_>.GetData(TitleTask.m_uSid).pChannelID, _STRINGDATA_.GetString(390u), GData.PlayerParams.m_SelfData.login_id.ToString(), GData.PlayerParams.m_SelfData.pName);
                            break;
                        case GameMainObject.Channels.SHAREJOY:
                            // This channel passes a fixed string as the channel ID here, while the
                            // login path reads the ID from the connection data.
                            BSGameSdk.notifyZone("84", _STRINGDATA_.GetString(390u), GData.PlayerParams.m_SelfData.login_id.ToString(), GData.PlayerParams.m_SelfData.pName);
                            break;
                        // All channels in this group send only the create-role report here, with
                        // the login ID from TitleTask and the new role's name.
                        case GameMainObject.Channels.UC:
                        case GameMainObject.Channels.BAIDU:
                        //360,小米，机锋，178，766, pptv，乐机通，沃动游
                        case GameMainObject.Channels.CH360:
                        case GameMainObject.Channels.MI:
                        case GameMainObject.Channels.SINA:
                        case GameMainObject.Channels.CH178:
                        case GameMainObject.Channels.CH766:
                        case GameMainObject.Channels.PTBUS:
                        case GameMainObject.Channels.LJ:
                        case GameMainObject.Channels.WDJ:
                            //角色创建
                            Native.UCCreateRole(
                            (TitleTask.m_lLoginID).ToString(),
                            GData.PlayerParams.m_SelfData.pName

                            );
                            break;
                    }
                }
            }
            else if (proto.cResult == 1)
            {
                SendNote(8u, null);
            }
            else
            {
                SendNote(5216u, null);
            }
        }

        #region 改名
        public void M2C_Rename(ProtocolBase protocol_base)
        {
            M2C_Rename proto = new M2C_Rename();
            proto.Unpack(protocol_base.Data);
            // Result codes 3, 2 and 1 each show a note, and 3 also returns early. Code 0 shows a
            // success note and applies the new name. Any other value does nothing.
            if (proto.result == 3)
            {
                SendNote(5259u, null);
                return;
            }
            else if (proto.result == 2)
            {
                SendNote(5216u, null);
            }
            else if (proto.result == 1)
            {
                SendNote(8u, null);
            }

            if (proto.result == 0)
            {
                SendNote(8012u, null);
                // For the JP, JPT, TW and TWT country values, the name is set in data and on the
                // main label. If the change-main-hero window is open, its input window is closed
                // and its name label updated. The flag bit and the rename button are left as they
                // are on this path.
                if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT || GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
                {
                    if (MainScreen.self.m_ChangeMainHeroWnd != null)
                    {

                        UnityEngine.Object.Destroy(MainScreen.self.m_ChangeMainHeroWnd.m_InputNameWnd.gameObject); // 改名窗口关闭
                        MainScreen.self.m_ChangeMainHeroWnd.m_PlayerName.text = proto.new_name;  // 设定新的名字
                    }

                    GData.PlayerParams.m_SelfData.pName = proto.new_name;
                    MainScreen.self.m_PlayerName.text = proto.new_name;
                }
                else
                {
                    // All other countries close the main screen's own input window if it is still
                    // open.
                    if (MainScreen.self.m_InputNameWnd != null)
                    {
                        UnityEngine.Object.Destroy(MainScreen.self.m_InputNameWnd.gameObject); // 改名窗口关闭
                    }

                    GData.PlayerParams.m_SelfData.pName = proto.new_name; // 设定新的名字
                    // Clears bit 61 of lFlag and keeps every other bit. Example:
                    // 0x2000000000000005 becomes 0x5, and a flag without that bit stays unchanged.
                    GData.PlayerParams.m_SelfData.lFlag &= ~(1L << 61);// 设定不能改名
                    MainScreen.self.m_Rename.SetActive(false);            // 关闭改名按钮及箭头
                    MainScreen.self.m_PlayerName.text = proto.new_name;   // 设定新的名字
                }
            }
        }
        #endregion

        #region 创建公会
        public void M2C_CreateGuild(ProtocolBase protocol)
        {
            M2C_CreateGuild proto = new M2C_CreateGuild();
            proto.Unpack(protocol.Data);
            // Here aResult 3 is the success code, not 0. Codes 0, 1, 2 and 4 each show their own
            // note, and other values do nothing. Success is passed only to a guild list window
            // that is open at that moment.
            if (proto.aResult == 3)
            {
                if (MainScreen.self.m_SocialWnd != null && MainScreen.self.m_SocialWnd.m_GuildListWnd != null) MainScreen.self.m_SocialWnd.m_GuildListWnd.CreateSuccess(); // 创建成功
            }
            else if (proto.aResult == 4)
            {
                SendNote(5417u, null);
            }
            else if (proto.aResult == 0)
            {
                SendNote(5418u, null);
            }
            else if (proto.aResult == 2)
            {
                SendNote(5419u, null);
            }
            else if (proto.aResult == 1)
            {
                SendNote(5420u, null);
            }
        }
        #endregion

        #region 公会改名
        public void _M2C_RenameGuild(ProtocolBase protocol_base)
        {
            M2C_RenameGuild proto = new M2C_RenameGuild();
            proto.Unpack(protocol_base.Data);

            // Codes 1, 3 and 0 show notes. Code 2 or any other value shows nothing and, failing
            // the checks below, changes nothing.
            if (proto.result == 1)
            {
                SendNote(5605u, null);

            }
            else if (proto.result == 3)
            {
                SendNote(8011u, null);
            }
            else if (proto.result == 0)
            {
                SendNote(8012u, null);
            }
            // Only on success, and only when guild info is stored, is the stored name replaced.
            if (proto.result == 0 && GData.PlayerParams.m_GuildInfo != null)
            {
                // Clears bit 0 of the guild flag and keeps the rest; for example, flag 5 becomes
                // 4.
                GData.PlayerParams.m_GuildInfo.flag &= ~1u;
                GData.PlayerParams.m_GuildInfo.pName = proto.name;
            }

            // The window update is separate from the data update, so the data changes even when
            // the guild window is closed. The rename input is destroyed only if it is still open,
            // and the rename button is hidden in either case.
            if (proto.result == 0 && GeneralWnd<GuildWnd>.m_Self != null)
            {
                if (GeneralWnd<GuildWnd>.m_Self.m_InputRenameWnd != null)
                {
                    UnityEngine.Object.Destroy(GeneralWnd<GuildWnd>.m_Self.m_InputRenameWnd.gameObject);
                }

                GeneralWnd<GuildWnd>.m_Self.m_GuildName.text = proto.name;
                GeneralWnd<GuildWnd>.m_Self.m_Rename.SetActive(false);
            }
        }
        #endregion

        #region 获取公会列表
        public void M2C_GetGuildList(ProtocolBase protocol)
        {
            M2C_GetGuildList proto = new M2C_GetGuildList();
            proto.Unpack(protocol.Data);
            // Both the stored guild info and the list are updated only while the guild list window
            // is open. If it is closed, the whole reply, including myGuildInfo, is dropped.
            if (MainScreen.self.m_SocialWnd != null && MainScreen.self.m_SocialWnd.m_GuildListWnd != null)
            {
                GData.PlayerParams.UpdateGuildInfo(proto.myGuildInfo);
                MainScreen.self.m_SocialWnd.m_GuildListWnd.UpdateGuildList(proto);
            }
        }
        #endregion

        #region 申请加入公会
        public void M2C_GuildAsk(ProtocolBase protocol)
        {
            M2C_GuildAsk proto = new M2C_GuildAsk();
            proto.Unpack(protocol.Data);
            // aResult 0 refreshes an open guild list and builds a single note from the guild names
            // in the reply. Codes 1 to 5 each show a fixed note, and other values do nothing.
            if (proto.aResult == 0)
            {
                if (MainScreen.self.m_SocialWnd != null && MainScreen.self.m_SocialWnd.m_GuildListWnd != null)
                {
                    MainScreen.self.m_SocialWnd.m_GuildListWnd.UpdateGuildList(proto);
                }
                #region 弹字
                string content = string.Empty;
                // The note joins up to two formatted lines, with a newline only when both are
                // present. A new name with an empty old name gives only entry 5415's line; both
                // names give 5415's line, a newline, then 5416's line; two empty names show no
                // note.
                if (proto.pNewGuildName != string.Empty)
                {
                    content += string.Format(_STRINGDATA_.GetString(5415u), proto.pNewGuildName);
                }
                if (proto.pOldGuildName != string.Empty)
                {
                    content += (content != string.Empty ? "\n" : string.Empty) + string.Format(_STRINGDATA_.GetString(5416u), proto.pOldGuildName);
                }
                if (!string.IsNullOrEmpty(content))
                {
                    SendNote(content, null);
                }
                #endregion
            }
            else if (proto.aResult == 3)
            {
                SendNote(5421u, null);
            }
            else if (proto.aResult == 1)
            {
                SendNote(5422u, null);
            }
            else if (proto.aResult == 4)
            {
                SendNote(5423u, null);
            }
            else if (proto.aResult == 2)
            {
                SendNote(5424u, null);
            }
            else if (proto.aResult == 5)
            {
                SendNote(5425u, null);
            }
        }
        #endregion

        #region 加入公会
        public void M2C_EnterGuild(ProtocolBase protocol)
        {
            M2C_EnterGuild proto = new M2C_EnterGuild();
            proto.Unpack(protocol.Data);
            // On aResult 0, the guild data and the player's own member data are stored before the
            // guild window opens, so it opens with the new data. The window opens only through an
            // existing social window.
            if (proto.aResult == 0)
            {
                GData.PlayerParams.UpdateGuildInfo(proto.guildInfo);
                GData.PlayerParams.UpdateGuildMyInfo(proto.guildMyInfo);
                if (MainScreen.self.m_SocialWnd != null)
                {
                    MainScreen.self.m_SocialWnd.OpenGuildWnd();
                }
            }
            else if (proto.aResult == 1)
            {
                // aResult 1 shows its note only while the social window is open, so it is silent
                // otherwise.
                if (MainScreen.self.m_SocialWnd != null)
                {
                    SendNote(5426u, null);
                }
            }
        }
        #endregion

        #region 公会成员列表
        public void M2C_GetMemberList(ProtocolBase protocol)
        {
            M2C_GetMemberList proto = new M2C_GetMemberList();
            proto.Unpack(protocol.Data);
            // aResult picks the list mode: 1 fills the member window as MEMBER and 0 as RECRUIT,
            // while 2 to 4 show notes. The list appears only when the guild window and its member
            // window both exist.
            if (proto.aResult == 1) //成员
            {
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }
            }
            else if (proto.aResult == 0)       //申请人
            {
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.RECRUIT);
                }
            }
            else if (proto.aResult == 2)
            {
                SendNote(5433u, null);
            }
            else if (proto.aResult == 3)
            {
                SendNote(5444u, null);
            }
            else if (proto.aResult == 4)
            {
                SendNote(5445u, null);
            }
        }
        #endregion

        #region 同意/拒绝 玩家
        public void M2C_ReplyGuildRecruit(ProtocolBase protocol)
        {
            M2C_ReplyGuildRecruit proto = new M2C_ReplyGuildRecruit();
            proto.Unpack(protocol.Data);
            // Approving (0) and rejecting (1) each show their note and then refill the recruit
            // list from the reply's memberObjs. Codes 2 to 8 only show notes, and two of them
            // reuse notes from M2C_GuildAsk.
            if (proto.aResult == 0)     //成功
            {
                SendNote(5441u, null);
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.RECRUIT);
                }
            }
            else if (proto.aResult == 1)      //拒绝成功
            {
                SendNote(5442u, null);
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.RECRUIT);
                }
            }
            else if (proto.aResult == 2)
            {
                SendNote(5422u, null);
            }
            else if (proto.aResult == 5)
            {
                SendNote(5440u, null);
            }
            else if (proto.aResult == 4)
            {
                SendNote(5447u, null);
            }
            else if (proto.aResult == 8)
            {
                SendNote(5449u, null);
            }
            else if (proto.aResult == 6)
            {
                SendNote(5448u, null);
            }
            else if (proto.aResult == 7)
            {
                SendNote(5423u, null);
            }
            else if (proto.aResult == 3)
            {
                SendNote(5424u, null);
            }
        }
        #endregion

        #region 修改职位
        public void M2C_ChangeMemberType(ProtocolBase protocol)
        {
            M2C_ChangeMemberType proto = new M2C_ChangeMemberType();
            proto.Unpack(protocol.Data);
            // Codes 0 and 1 show different notes but both refill the member list in MEMBER mode
            // with the reply's memberObjs. Codes 2 to 5 only show notes, and 2 and 3 show the same
            // one.
            if (proto.aResult == 0)
            {
                SendNote(5458u, null);
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }
            }
            else if (proto.aResult == 1)
            {
                SendNote(7003u, null);
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(proto.memberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }
            }
            else if (proto.aResult == 5)
            {
                SendNote(5459u, null);
            }
            else if (proto.aResult == 4)
            {
                SendNote(5460u, null);
            }
            else if (proto.aResult == 3)
            {
                SendNote(5462u, null);
            }
            else if (proto.aResult == 2)
            {
                SendNote(5462u, null);
            }
        }
        #endregion

        #region 踢出/退出工会
        public void M2C_DropGuild(ProtocolBase protocol)
        {
            M2C_DropGuild proto = new M2C_DropGuild();
            proto.Unpack(protocol.Data);
            // Codes 0 and 1 both store the reply's guild info and reopen the social window with a
            // null argument; they differ only in the note. Codes 2 to 5 show notes and keep the
            // stored guild data as it was.
            if (proto.aResult == 0)
            {
                SendNote(5456u, null);
                // The guild info is stored before the social window reopens, so the window is
                // built after the stored data has changed.
                GData.PlayerParams.UpdateGuildInfo(proto.myGuildInfo);
                MainScreen.self.OpenSocialWnd(null);
            }
            else if (proto.aResult == 1)
            {
                SendNote(5457u, null);
                GData.PlayerParams.UpdateGuildInfo(proto.myGuildInfo);
                MainScreen.self.OpenSocialWnd(null);
            }
            else if (proto.aResult == 2)
            {
                SendNote(5465u, null);
            }
            else if (proto.aResult == 3)
            {
                SendNote(5466u, null);
            }
            else if (proto.aResult == 4)
            {
                SendNote(5467u, null);
            }
            else if (proto.aResult == 5)
            {
                SendNote(5468u, null);
            }
        }
        #endregion
    }
}
