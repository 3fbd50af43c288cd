/*
 * Handles server replies for friends, friend-battle invites, achievements, quests, adventures and
 * tech research and reset. Each M2C handler unpacks its protocol object from protocol.Data and
 * writes the results into the shared GData.PlayerParams. It then refreshes whichever
 * MainScreen.self windows are open and shows a note picked by the reply's result code or cType.
 * Player data is loaded before windows are refreshed, so the windows read the new values. A
 * successful quest hands a callback to its alert that leads to LvUpShow, then LvUpTip, then
 * IsQuestNewHandEndDoLvUpNewHand, and finally CheckLvUpNewHand.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network;

namespace Oblefen.Tasks
{
    public partial class MainTask : TELRELIN.Tasks.Base.Task
    {
        #region 好友

        /// <summary>
        /// Friend data and account resources are loaded before the result is checked, so every
        /// result code, including the failures, updates the stored lists. Result codes not listed
        /// in the switch update the data but show no note.
        /// </summary>
        public void M2C_PushFriendFunc(ProtocolBase protocol)
        {
            M2C_PushFriend proto = new M2C_PushFriend();
            proto.Unpack(protocol.Data);

            GData.PlayerParams.LoadFriendData(proto.FriendData);
            GData.PlayerParams.SetAccResData(proto.aAccResData);
            ReFreshUIData();

            // RE_OUTSUCCESS and RE_SUCCESS both refresh the friend list and show note 5130. The
            // first formats it with proto.nAPadd and the second with 0.
            switch (proto.GetAndSetResult)
            {
                case M2C_PushFriend.RESULT.RE_OUTSUCCESS:
                    // The friend window is optional. When it is closed, only the note is shown and
                    // the list is rebuilt from PlayerParams the next time the window is used.
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                    }
                    SendNote(5130, new object[] { proto.nAPadd });
                    break;
                case M2C_PushFriend.RESULT.RE_INVITEMAX:
                    SendNote(5216);
                    break;
                case M2C_PushFriend.RESULT.RE_TARGETFRIENDMAX:
                    SendNote(5205);
                    break;
                case M2C_PushFriend.RESULT.RE_SUCCESS:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                    }
                    SendNote(5130, new object[] { 0 });
                    break;
            }
        }

        /// <summary>
        /// For each result, the string id goes to the friend window's input status when that window
        /// is open. When it is closed, the same id is shown as a note. If a battle report window is
        /// open, the note carries that window's ExecutePhase as its callback.
        /// </summary>
        public void M2C_AddNewFriendFunc(ProtocolBase protocol)
        {
            M2C_AddNewFriend proto = new M2C_AddNewFriend();
            proto.Unpack(protocol.Data);

            // Friend data is loaded before the switch on every result, so UpdateFriendList below
            // already sees the added friend.
            GData.PlayerParams.LoadFriendData(proto.FriendDatas);

            switch (proto.GetAndSetResult)
            {
                // RE_TARIGTEXIST falls through into RE_SUCCESS and gets the same list refresh and
                // string 5243.
                case M2C_AddNewFriend.RESULT.RE_TARIGTEXIST:
                case M2C_AddNewFriend.RESULT.RE_SUCCESS:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                        MainScreen.self.m_FriendWnd.SetInputStatus(5243);
                    }
                    else
                    {
                        // Outside the friend window, the success note appears only when this flag
                        // check returns true. When it returns false, nothing is shown.
                        if (GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_FRIEND))
                        {
                            if (MainScreen.self.m_BattleWnd != null)
                            {
                                if (MainScreen.self.m_BattleWnd.m_BattleReportWnd != null)
                                {
                                    // The note receives ExecutePhase as an AlertWnd.OnCallBack, so
                                    // the alert is linked to the open battle report window.
                                    SendNote(5243, new AlertWnd.OnCallBack(MainScreen.self.m_BattleWnd.m_BattleReportWnd.ExecutePhase));
                                }
                                else
                                {
                                    SendNote(5243);
                                }
                            }
                            else
                            {
                                SendNote(5243);
                            }
                        }
                    }
                    break;
                // This case and the three after it repeat the same three-way fallback without any
                // flag check: the friend-window input status, else a note with the battle report
                // callback, else a plain note. Only the string id changes: 5245, 4312, 5246 and
                // 5217.
                case M2C_AddNewFriend.RESULT.RE_TARIGTSELF:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.SetInputStatus(5245);
                    }
                    else
                    {
                        if (MainScreen.self.m_BattleWnd != null)
                        {
                            if (MainScreen.self.m_BattleWnd.m_BattleReportWnd != null)
                            {
                                SendNote(5245, new AlertWnd.OnCallBack(MainScreen.self.m_BattleWnd.m_BattleReportWnd.ExecutePhase));
                            }
                            else
                            {
                                SendNote(5245);
                            }
                        }
                        else
                        {
                            SendNote(5245);
                        }
                    }
                    break;
                // String 4312 is also used by the NOT_VALID cases of achievements and quests.
                case M2C_AddNewFriend.RESULT.RE_TARGETNOTFIND:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.SetInputStatus(4312);
                    }
                    else
                    {
                        if (MainScreen.self.m_BattleWnd != null)
                        {
                            if (MainScreen.self.m_BattleWnd.m_BattleReportWnd != null)
                            {
                                SendNote(4312, new AlertWnd.OnCallBack(MainScreen.self.m_BattleWnd.m_BattleReportWnd.ExecutePhase));
                            }
                            else
                            {
                                SendNote(4312);
                            }
                        }
                        else
                        {
                            SendNote(4312);
                        }
                    }
                    break;
                case M2C_AddNewFriend.RESULT.RE_TARGETFRIENDMAX:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.SetInputStatus(5246);
                    }
                    else
                    {
                        if (MainScreen.self.m_BattleWnd != null)
                        {
                            if (MainScreen.self.m_BattleWnd.m_BattleReportWnd != null)
                            {
                                SendNote(5246, new AlertWnd.OnCallBack(MainScreen.self.m_BattleWnd.m_BattleReportWnd.ExecutePhase));
                            }
                            else
                            {
                                SendNote(5246);
                            }
                        }
                        else
                        {
                            SendNote(5246);
                        }
                    }
                    break;
                case M2C_AddNewFriend.RESULT.RE_FRIENDDATANULL:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.SetInputStatus(5217);
                    }
                    else
                    {
                        if (MainScreen.self.m_BattleWnd != null)
                        {
                            if (MainScreen.self.m_BattleWnd.m_BattleReportWnd != null)
                            {
                                SendNote(5217, new AlertWnd.OnCallBack(MainScreen.self.m_BattleWnd.m_BattleReportWnd.ExecutePhase));
                            }
                            else
                            {
                                SendNote(5217);
                            }
                        }
                        else
                        {
                            SendNote(5217);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the cached random-friend list from scratch. It is keyed by invite id, not login
        /// id, so lookups must convert with LoginID2InviteID the same way.
        /// </summary>
        public void M2C_GetRandomFriend(ProtocolBase protocol)
        {
            M2C_GetRandomFriend proto = new M2C_GetRandomFriend();
            proto.Unpack(protocol.Data);

            // The cache is cleared first, so friends missing from this reply do not linger from
            // the previous batch.
            GData.PlayerParams.m_RandomFriendDatas.Clear();
            // The cast on the first factor makes the whole product long. As int constants,
            // 6,000,000,000 exceeds int.MaxValue and would not compile. At .NET's 10,000,000 ticks
            // per second, 6,000,000,000 ticks is 600 seconds, so the next refresh is due ten
            // minutes after the current server time.
            GData.PlayerParams.lNextUpdateRandomFriendTime = GData.PlayerParams.GetServerTimeTicks() + (long)1*60*10*10000000;
            foreach (CLIENT_FRIEND_DATA friend in proto.RandomFriends)
            {
                // The login id from the friend's DB data is mapped to an invite id before it is
                // used as the key.
                long _lID = SVR_DEFINE.LoginID2InviteID(friend.dbFriendData.lFAid);
                GData.PlayerParams.m_RandomFriendDatas.Add(_lID, friend);
            }

            // The switch uses the request's OPEN_WHAT enum, echoed back in the reply. Only FRIENDS
            // redraws the social window; any other value just refreshes the cache.
            switch (proto.GetAndSetOpenWhat)
            {
                case C2M_GetRandomFriend.OPEN_WHAT.FRIENDS:
                    {
                        MainScreen.self.m_SocialWnd.UpdateRandomFriendData(false);
                    }
                    break;
            }
        }
        #endregion

        #region 好友挑战
        /// <summary>
        /// Refills the static friend dictionary that the invite-friend battle window reads. The
        /// window is shown and the stamp stored only when a window instance already exists.
        /// </summary>
        public void M2C_GetInviteBattleFriend(ProtocolBase protocol)
        {
            M2C_GetInviteBattleFriend proto = new M2C_GetInviteBattleFriend();
            proto.Unpack(protocol.Data);

            // g_FriendDatas is static, so the clear also drops entries that any earlier window
            // instance had shown.
            InviteFriendBattleWnd.g_FriendDatas.Clear();
            foreach (CLIENT_FRIEND_DATA friend in proto.Friends)
            {
                long _lID = SVR_DEFINE.LoginID2InviteID(friend.dbFriendData.lFAid);
                // When two friends map to the same invite id, the first one is kept and later ones
                // are skipped, so Add cannot see a duplicate key.
                if (!InviteFriendBattleWnd.g_FriendDatas.ContainsKey(_lID))
                {
                    InviteFriendBattleWnd.g_FriendDatas.Add(_lID, friend);
                }
            }

            if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
            {
                GeneralWnd<InviteFriendBattleWnd>.m_Self.ObjShow(true);
                // The stamp is assigned only inside this check. When no window exists,
                // g_FriendDatas is updated but g_stamp keeps its previous value.
                InviteFriendBattleWnd.g_stamp = proto.stamp;
            }
        }
        #endregion

        #region 成就
        /// <summary>
        /// On success, resources, the achievement and items are applied, and the achievement row is
        /// removed from the quest window. Failure codes each map to one string note.
        /// </summary>
        public void M2C_FinishAchievementFunc(ProtocolBase protocol)
        {
            M2C_FinishAchievement proto = new M2C_FinishAchievement();
            proto.Unpack(protocol.Data);

            switch (proto.GetAndSetResult)
            {
                case M2C_FinishAchievement.RESULT.SUCCESS:
                    // Resources are set and the UI refreshed before the achievement and item
                    // updates. The window code below only touches the quest window's rows and tip.
                    GData.PlayerParams.SetAccResData(proto.accResData);
                    ReFreshUIData();
                    GData.PlayerParams.UpdateAchievement(proto.AchievementData);
                    GData.PlayerParams.LoadItemData(proto.UpdateItem);

                    // The reward note sits inside both null checks, so with no quest window open
                    // the reward is applied silently.
                    if (MainScreen.self.m_QuestWndList != null)
                    {
                        if (MainScreen.self.m_QuestWndList.m_QuestWnd != null)
                        {
                            MainScreen.self.m_QuestWndList.m_QuestWnd.CloseQuestTip(null);
                            MainScreen.self.m_QuestWndList.m_QuestWnd.RemoveAchievementObj(proto.AchievementData.XID);
                            // The note is string 5110 followed by the reward text of the
                            // achievement whose XID came back.
                            SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5110).pString + _GAMEDATA_<uint, _ACHIEVEMENT_>.GetData(proto.AchievementData.XID).GetRewardString());
                        }
                    }
                    break;
                case M2C_FinishAchievement.RESULT.NOT_VALID:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4312).pString);
                    break;
                case M2C_FinishAchievement.RESULT.PACK_FULL:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4806).pString);
                    break;
                case M2C_FinishAchievement.RESULT.CAN_NOT:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4807).pString);
                    break;
                case M2C_FinishAchievement.RESULT.NOT_ENOUGH:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3009).pString);
                    break;
            }
        }
        #endregion

        #region 任务
        /// <summary>
        /// Applies quest rewards on success. It may play the quest's ending talk and then opens an
        /// alert whose callback depends on whether the player levelled up. NOT_ENOUGH_POP and
        /// INTIME_CAN_RETURN reload quest data without a reward.
        /// </summary>
        public void M2C_FinishQuestFunc(ProtocolBase protocol)
        {
            M2C_FinishQuest proto = new M2C_FinishQuest();
            proto.Unpack(protocol.Data);

            switch (proto.GetAndSetResult)
            {
                case M2C_FinishQuest.RESULT.SUCCESS:

                    // The old level has to be captured before the next call, because
                    // SetAccResDataAndReturnIsLvUp can raise nLevel. LvUpTip would then have no
                    // way to show the previous level.
                    LvUpTip.n_OldLevel = GData.PlayerParams.m_SelfData.nLevel;
                    bool bLvUp = GData.PlayerParams.SetAccResDataAndReturnIsLvUp(proto.accResData);
                    GData.PlayerParams.SetPointsData(proto.aPointsData);
                    GData.PlayerParams.LoadItemData(proto.UpdateItem);
                    ReFreshUIData();
                    // Quest data is reloaded after resources and items. The windows refreshed
                    // below read the updated quest list.
                    GData.PlayerParams.LoadQuestData(proto.UpdateQuestData);

                    if (GeneralWnd<InviteRewardWnd>.m_Self != null) 
                    {
                        GeneralWnd<InviteRewardWnd>.m_Self.UpdateList();
                    }
                    //intergration activity
                    if (GeneralWnd<ActivityWnd>.m_Self != null) 
                    {
                        GeneralWnd<ActivityWnd>.m_Self.UpdateData();
                    }

                    if (MainScreen.self.m_QuestWndList != null)
                    {
                        if (MainScreen.self.m_QuestWndList.m_QuestWnd != null)
                        {
                            if (MainScreen.self.m_QuestWndList.m_QuestWnd.m_QuestTarget != null)
                            {
                                // The quest config is looked up by the id of the quest the quest
                                // window currently targets. That is the quest whose ending talk
                                // may play.
                                _QUESTDATA_ _qd = _GAMEDATA_<uint, _QUESTDATA_>.GetData(MainScreen.self.m_QuestWndList.m_QuestWnd.m_QuestTarget.m_QuestDBData.uQuestID);
                                // A nonzero uEDTalk id makes the talk window play that talk. An id
                                // of 0 skips the talk entirely.
                                if (_qd.uEDTalk != 0)
                                {
                                    if (MainScreen.self.m_TalkWnd == null)
                                    {
                                        // The talk window is created on first use from the
                                        // ResGUI/TalkWnd/ prefab. It is parented under MainScreen,
                                        // placed at m_TalkWndLocPos and activated, and later quest
                                        // completions reuse the same cached instance.
                                        MainScreen.self.m_TalkWnd = GData.dataLoadManager.LoadObject("TalkWnd", "ResGUI/TalkWnd/").GetComponent<TalkWnd>();
                                        MainScreen.self.m_TalkWnd.transform.parent = MainScreen.self.transform;
                                        MainScreen.self.m_TalkWnd.transform.localPosition = MainScreen.self.m_TalkWndLocPos;
                                        NGUITools.SetActive(MainScreen.self.m_TalkWnd.gameObject, true);
                                    }
                                    MainScreen.self.m_TalkWnd.ObjShow(true);
                                    MainScreen.self.m_TalkWnd.MainTalkPlay(_qd.uEDTalk);
                                }
                            }

                            // The tip is closed and the list refreshed whether or not a talk
                            // played.
                            MainScreen.self.m_QuestWndList.m_QuestWnd.CloseQuestTip(null);
                            MainScreen.self.m_QuestWndList.m_QuestWnd.UpdateQuestList();
                        }
                    }

                    // Both alerts show string 5110 plus the server's reward text. Without a
                    // level-up, dismissing the alert leads to IsQuestNewHand. With a level-up, it
                    // leads to LvUpShow, which goes on to the level-up tip and the level guides.
                    if (!bLvUp)
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5110).pString + proto.pRewardString, IsQuestNewHand);
                    }
                    else
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5110).pString + proto.pRewardString, LvUpShow);
                    }
                    break;
                case M2C_FinishQuest.RESULT.NOT_VALID:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4312).pString);
                    break;
                case M2C_FinishQuest.RESULT.PACK_FULL:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4806).pString);
                    break;
                case M2C_FinishQuest.RESULT.CAN_NOT:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4807).pString);
                    break;
                case M2C_FinishQuest.RESULT.NOT_ENOUGH:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3009).pString);
                    break;
                // The quest cannot be completed here. The quest data and BK events sent back are
                // applied, then the quest list window opens with a back-key entry linking it to
                // the main window.
                case M2C_FinishQuest.RESULT.NOT_ENOUGH_POP:

                    GData.PlayerParams.LoadQuestData(proto.UpdateQuestData);
                    GData.PlayerParams.LoadBKEvent(proto.BKEventData);
                    //不可完成，需要体力
                    MainScreen.self.OpenQuestListWnd();
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.QUEST_LIST_WND);

                    break;
                // Only data is reloaded in this case, with no note or window change.
                case M2C_FinishQuest.RESULT.INTIME_CAN_RETURN:
                    GData.PlayerParams.LoadQuestData(proto.UpdateQuestData);
                    GData.PlayerParams.LoadBKEvent(proto.BKEventData);
                    break;
            }
        }

        /// <summary>
        /// Pushes quest and BK event data from the server outside any completion reply. It applies
        /// the same two loads as the NOT_ENOUGH_POP and INTIME_CAN_RETURN cases.
        /// </summary>
        public void M2C_UpdateQuestFunc(ProtocolBase protocol)
        {
            M2C_UpdateQuest proto = new M2C_UpdateQuest();
            proto.Unpack(protocol.Data);
            GData.PlayerParams.LoadQuestData(proto.UpdateQuestData);
            GData.PlayerParams.LoadBKEvent(proto.BKEventData);
        }

        /// <summary>
        /// Shows guide 28 only while the NHF_FIRSTPLAYOTHERQUEST_EDIT flag check returns false. It
        /// is the alert callback for quests that did not level the player up.
        /// </summary>
        void IsQuestNewHand()
        {
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_FIRSTPLAYOTHERQUEST_EDIT))
            {
                NewHandWnd.ShowNewHand(28);
            }
        }

        /// <summary>
        /// On a level-up path, guide 28 shows first when its flag check is false, and
        /// CheckLvUpNewHand runs as its callback. Otherwise CheckLvUpNewHand runs at once. Either
        /// way, the level guides come after guide 28.
        /// </summary>
        void IsQuestNewHandEndDoLvUpNewHand()
        {
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_FIRSTPLAYOTHERQUEST_EDIT))
            {
                NewHandWnd.ShowNewHand(28,CheckLvUpNewHand);
            }
            else
            {
                CheckLvUpNewHand();
            }
        }

        /// <summary>
        /// The else-if chain shows at most one guide per call, picking the lowest threshold whose
        /// flag check is false. For example, at level 12 with NHF_LEVEL2 and NHF_LEVEL5 set but not
        /// NHF_LEVEL10, guide 31 shows. At level 12 with NHF_LEVEL2 unset, only guide 29 shows and
        /// 31 waits for a later call. Below level 2, nothing shows.
        /// </summary>
        public void CheckLvUpNewHand()
        {
            // The level is read after the reward has been applied, so it is the new level.
            int _nLv = GData.PlayerParams.m_SelfData.nLevel;
            
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL2) && _nLv >= 2)
            {
                NewHandWnd.ShowNewHand(29);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL5) && _nLv >= 5)
            {
                NewHandWnd.ShowNewHand(30);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL10) && _nLv >= 10)
            {
                NewHandWnd.ShowNewHand(31);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL20) && _nLv >= 20)
            {
                NewHandWnd.ShowNewHand(32);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL30) && _nLv >= 30)
            {
                NewHandWnd.ShowNewHand(33);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL40) && _nLv >= 40)
            {
                NewHandWnd.ShowNewHand(34);
            }
            else if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_LEVEL50) && _nLv >= 50)
            {
                NewHandWnd.ShowNewHand(35);
            }
        }

        /// <summary>
        /// Used as the alert callback when a quest levelled the player up. It opens the level-up
        /// tip, whose callback continues into the new-hand chain.
        /// </summary>
        void LvUpShow()
        {
            LvUpTip.Create(IsQuestNewHandEndDoLvUpNewHand);
        }
        #endregion

        #region 冒险
        /// <summary>
        /// On success, the returned hero is stored and the adventure at slot cIndex is dropped from
        /// PlayerParams. If the adventure window is open, that slot is emptied and the counter
        /// updated.
        /// </summary>
        public void M2C_RemoveAdvantureFunc(ProtocolBase protocol)
        {
            M2C_RemoveAdvanture proto = new M2C_RemoveAdvanture();
            proto.Unpack(protocol.Data);
            switch (proto.GetAndSetResult)
            {
                case M2C_RemoveAdvanture.RESULT.SUCCESS:
                    // A single hero is wrapped in a one-element array to reuse UpdateHeroData,
                    // which takes an array.
                    GData.PlayerParams.UpdateHeroData(new DB_HERO_DATA[] { proto.HeroDBData });
                    GData.PlayerParams.m_AdvantureDatas.Remove(proto.cIndex);
                    if (MainScreen.self.m_AdvantureWnd != null)
                    {
                        // AdvantureList is indexed by the same cIndex as m_AdvantureDatas. Nulling
                        // the slot's DB data before SetData redraws the slot as empty.
                        MainScreen.self.m_AdvantureWnd.AdvantureList[proto.cIndex].m_AdvantureDBData = null;
                        MainScreen.self.m_AdvantureWnd.AdvantureList[proto.cIndex].SetData();
                        MainScreen.self.m_AdvantureWnd.UpdateAdvantureNum();
                    }
                    break;
                case M2C_RemoveAdvanture.RESULT.NOT_FINISH:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4314).pString);
                    break;
                case M2C_RemoveAdvanture.RESULT.ERROR:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4321).pString);
                    break;
            }
        }

        /// <summary>
        /// On success, updated heroes, resources, points and items are applied before any finished
        /// slot is reset. A reward message is then built from the experience and item names.
        /// </summary>
        public void M2C_FinishAdvantureFunc(ProtocolBase protocol)
        {
            M2C_FinishAdvanture proto = new M2C_FinishAdvanture();
            proto.Unpack(protocol.Data);
            switch (proto.GetAndSetResult)
            {
                case M2C_FinishAdvanture.RESULT.SUCCESS:
                    GData.PlayerParams.UpdateHeroData(proto.HeroDatas);
                    GData.PlayerParams.SetAccResData(proto.accResData);
                    GData.PlayerParams.SetPointsData(proto.pointsData);
                    GData.PlayerParams.LoadItemData(proto.UpdateItem);
                    ReFreshUIData();

                    // cIndexs lists every finished slot. Each one is removed from the data and,
                    // when the window is open, cleared on screen.
                    foreach (byte b in proto.cIndexs)
                    {
                        GData.PlayerParams.m_AdvantureDatas.Remove(b);
                        if (MainScreen.self.m_AdvantureWnd != null)
                        {
                            MainScreen.self.m_AdvantureWnd.AdvantureList[b].m_AdvantureDBData = null;
                            // The slot's old hero record supplies lUniqID, which fetches the fresh
                            // hero object stored by UpdateHeroData above. That call has to run
                            // first, or the slot would keep stale hero data.
                            MainScreen.self.m_AdvantureWnd.AdvantureList[b].m_HeroDBData = GData.PlayerParams.m_HeroDatas[MainScreen.self.m_AdvantureWnd.AdvantureList[b].m_HeroDBData.lUniqID];
                            MainScreen.self.m_AdvantureWnd.AdvantureList[b].SetData();
                        }
                    }

                    string _content = string.Empty;
                    string _strNames = string.Empty;

                        // Item names are joined with a trailing space after each one, so two items
                        // give "NameA NameB ".
                        foreach (uint _n in proto.ItemIDs)
                        {
                            _strNames += _GAMEDATA_<uint, _ITEMDATA_>.GetData(_n).pName+" ";
                        }

                    // For one finished adventure, the message is 4308 plus the experience line,
                    // plus a newline and the item line when items exist. For several, only the
                    // item line is added, and with no items the message stays empty. For example,
                    // three slots with no items show no note.
                    if (proto.cIndexs.Length == 1)
                    {
                        if (proto.ItemIDs.Length != 0)
                        {
                            _content = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4308).pString +
                        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4309).pString, proto.pExp) + "\n" +
                        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4310).pString, _strNames);
                        }
                        else
                        {
                            _content = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4308).pString +
                        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4309).pString, proto.pExp);
                        }
                    }
                    else
                    {
                        if (proto.ItemIDs.Length != 0)
                        {
                            _content = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4308).pString +
                        string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4310).pString, _strNames);
                        }
                    }
                    
                    // An empty message means nothing worth reporting, so the note is skipped.
                    if(_content!=string.Empty)
                    SendNote(_content);

                    // The counter is updated once after all slots are processed, not once per
                    // slot.
                    if (MainScreen.self.m_AdvantureWnd != null)
                    {
                        MainScreen.self.m_AdvantureWnd.UpdateAdvantureNum();
                    }


                    break;
                case M2C_FinishAdvanture.RESULT.PACK_FULL:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4311).pString);
                    break;
                case M2C_FinishAdvanture.RESULT.NOT_FINISH:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4312).pString);
                    break;
                case M2C_FinishAdvanture.RESULT.CAN_NOT:
                    SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4313).pString);
                    break;
            }
        }
        #endregion

        #region 科技
        /// <summary>
        /// cType 0 is success: the tech is stored, the workshop and UI are refreshed, and note 5315
        /// is formatted with the tech's name. Values 1 to 8 each map to a fixed string note, and
        /// any other value does nothing.
        /// </summary>
        public void M2C_TechResearch(ProtocolBase protocol)
        {
            M2C_TechResearch proto = new M2C_TechResearch();
            proto.Unpack(protocol.Data);
            if (proto.cType == 0)
            {
                GData.PlayerParams.AddTechResearch(proto.TechData);
                if (MainScreen.self.m_WorkShopWnd != null)
                {
                    MainScreen.self.m_WorkShopWnd.UpdateData();
                }

                ReFreshUIData();

                // The workshop config is looked up by the researched tech id. When no entry
                // exists, the success note is skipped but the data is still applied.
                _WORKSHOPDATA_ workshopData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WORKSHOPDATA_>.GetData(proto.TechData.uTechID);
                if (workshopData != null)
                {
                    SendNote(string.Format(_STRINGDATA_.GetString(5315), workshopData.pName));
                }
            }
            else if (proto.cType == 1) SendNote(5310);
            else if (proto.cType == 2) SendNote(5311);
            else if (proto.cType == 3) SendNote(5312);
            else if (proto.cType == 4) SendNote(5313);
            else if (proto.cType == 5) SendNote(5314);
            else if (proto.cType == 6) SendNote(1214);
            else if (proto.cType == 7) SendNote(1216);
            else if (proto.cType == 8) SendNote(5399);
        }

        /// <summary>
        /// cType 0 is success: all tech data is cleared, parties and resources are reloaded, and
        /// the workshop window is reset. Codes 2 and 3 also make an open battle window call
        /// RequestLose. The limit codes format their notes with computed values.
        /// </summary>
        public void M2C_TechReset(ProtocolBase protocol)
        {
            M2C_TechReset proto = new M2C_TechReset();
            proto.Unpack(protocol.Data);

            if (proto.cType == 0)
            {
                //clear
                GData.PlayerParams.LoadTechData(new DB_TECH_DATA[0]);
                //hero
                GData.PlayerParams.LoadParty(proto.parties);
                //money
                GData.PlayerParams.SetAccResData(proto.accResData);
                //atk,
                ReFreshUIData();

                if (MainScreen.self.m_WorkShopWnd != null)
                {
                    MainScreen.self.m_WorkShopWnd.ResetData();
                }

                SendNote(5321);
            }
            else if (proto.cType == 1) SendNote(5322); // can not
            else if (proto.cType == 2)
            {
                SendNote(5323);
                // RequestLose runs only when both MainScreen.self and its battle window exist.
                // Otherwise only the note is shown.
                if (MainScreen.self != null && MainScreen.self.m_BattleWnd != null)
                {
                    MainScreen.self.m_BattleWnd.RequestLose();
                }
            }// used
            else if (proto.cType == 3)
            {
                SendNote(1216);//气血不足
                if (MainScreen.self != null && MainScreen.self.m_BattleWnd != null)
                {
                    MainScreen.self.m_BattleWnd.RequestLose();
                }
            }
            else if (proto.cType == 4) SendNote(5328);//order
            else if (proto.cType == 5) SendNote(string.Format(_STRINGDATA_.GetString(5329), 20));//lv limit
            else if (proto.cType == 6)
            {
                // The hero limit base is 48 for the CH, CHT, CHL, JP and JPT countries and 30 for
                // any other. The base is added to GetHeroPlusLimit; for example, in JP with a plus
                // limit of 5, the note shows 53.
                if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                {
                    SendNote(string.Format(_STRINGDATA_.GetString(5330), 48 + GData.PlayerParams.GetHeroPlusLimit()));//hero plus limit
                }
                else
                {
                    SendNote(string.Format(_STRINGDATA_.GetString(5330), 30 + GData.PlayerParams.GetHeroPlusLimit()));//hero plus limit
                }
            }
            else if (proto.cType == 7)
                SendNote(string.Format(_STRINGDATA_.GetString(5331), 30 + GData.PlayerParams.GetItemPlusLimit()));//item plus limit
        }
        #endregion
    }
}
