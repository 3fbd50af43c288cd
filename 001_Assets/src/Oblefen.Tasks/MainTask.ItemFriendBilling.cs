/*
 * Handles server-to-client replies for battles, adventures, event books, friends, item use and
 * sale, main hero changes and purchase flows, each as a public method taking a ProtocolBase. Every
 * handler builds a fresh message object and fills it with Unpack from protocol.Data. It then
 * writes the results into the shared player state in GData.PlayerParams, and only afterwards
 * touches the UI. Windows are reached through static references such as MainScreen.self and the
 * m_Self fields, and most are null-checked so updates reach only windows that are open. Many
 * handlers call ReFreshUIData after changing state and report failures through SendNote, with a
 * string-table entry chosen by the result code.
 */
namespace Oblefen.Tasks
{
    using TELRELIN.GameData;
    using TELRELIN.Network;
    using TELRELIN.Network.Protocols.GameClient.GameServer;
    using TELRELIN.NetworkTasks;
    using TELRELIN.Tasks;
    using TELRELIN.Tasks.Base;
    using System;
    using System.Linq;
    using UnityEngine;

    public partial class MainTask : Task
    {
        // Methods
        public void M2C_LoadSPArea(ProtocolBase protocol)
        {
            M2C_LoadSPArea area = new M2C_LoadSPArea();
            area.Unpack(protocol.Data);
            // The unpacked area goes to the map window and the book window independently. Either,
            // both or neither may be open, and each open one receives the same object.
            if (MapWnd.m_Self != null)
            {
                MapWnd.m_Self.OnM2C_LoadSPArea(area);
            }
            if (VientianeBookWnd.m_Self != null)
            {
                VientianeBookWnd.m_Self.OpenActiveMap(area);
            }
        }

        public void M2C_LoadServerSet(ProtocolBase protocol)
        {
            M2C_LoadServerSet setset = new M2C_LoadServerSet();
            setset.Unpack(protocol.Data);
            // The server set list is stored only when MainScreen exists. Otherwise the list from
            // this reply is not kept anywhere by this handler.
            if (MainScreen.self != null)
            {
                MainScreen.self.m_ServerSet = setset.serversets;
            }
        }

        public void M2C_VerifyBattle(ProtocolBase protocol)
        {
            M2C_VerifyBattle battle = new M2C_VerifyBattle();
            battle.Unpack(protocol.Data);
            // Every player-state update for a verified battle happens only while the battle window
            // is open. Otherwise the rewards, heroes, map, resource and points data in this reply
            // are not applied here.
            if ((MainScreen.self != null) && (MainScreen.self.m_BattleWnd != null))
            {
                if (battle.AddRewardItems != null)
                {
                    foreach (DB_ITEM_DATA itemData in battle.AddRewardItems)
                    {
                        GData.PlayerParams.UpdateItem(itemData);
                    }
                }
                if (battle.AddHeros != null)
                {
                    GData.PlayerParams.UpdateHeroData(battle.AddHeros);
                }
                // Map, resource and points data are written before ReFreshUIData and BattleFinish
                // run, so both see the post-battle values.
                GData.PlayerParams.UpdateMap(battle.AddDBMapData);
                GData.PlayerParams.SetAccResData(battle.AccResData);
                GData.PlayerParams.SetPointsData(battle.PointsData);
                this.ReFreshUIData();
                MainScreen.self.m_BattleWnd.BattleFinish(battle);
                // First-kill rewards are copied into an array on the player state after
                // BattleFinish has run. An empty sequence leaves any earlier value untouched.
                if (battle.FirstKillRewardItems.Count<DB_ITEM_DATA>() != 0)
                {
                    GData.PlayerParams.FirstKillRewardItems = battle.FirstKillRewardItems.ToArray<DB_ITEM_DATA>();
                }
            }
            // This check runs whether or not the battle window is open. For this one map, the flag
            // bit with value 8 is set locally and the same bit is sent to the server in
            // C2M_ModifyFlag. For example, lFlag 5 becomes 13, and setting it again leaves lFlag
            // unchanged.
            if (battle.uMapID == 0x18705)
            {
                C2M_ModifyFlag flag = new C2M_ModifyFlag {
                    add = 8L
                };
                GData.PlayerParams.m_SelfData.lFlag |= 8L;
                NetworkTask.PostPacket(flag);
            }
        }

        public void M2C_PvEVerifyBattle(ProtocolBase protocol)
        {
            M2C_PvEVerifyBattle battle = new M2C_PvEVerifyBattle();
            battle.Unpack(protocol.Data);
            // Hero data is applied even when no battle window is open. Only the win/lose
            // notification depends on the window.
            GData.PlayerParams.UpdateHeroData(battle.cHeroDatas);
            if ((MainScreen.self != null) && (MainScreen.self.m_BattleWnd != null))
            {
                MainScreen.self.m_BattleWnd.BattleFinish(battle.bWin);
            }
        }

        public void M2C_StartAdvantureFunc(ProtocolBase protocol)
        {
            M2C_StartAdvanture advanture = new M2C_StartAdvanture();
            advanture.Unpack(protocol.Data);
            // This loop runs before the result switch, for every result. Each finish time has the
            // current server tick count subtracted, making it relative to now. For example, a
            // finish time of 5000 ticks with a server time of 3000 becomes 2000.
            foreach (DB_ADVANTURE_DATA advantureData in advanture.AdvantureDBDatas)
            {
                advantureData.lFinishTime -= GData.PlayerParams.GetServerTimeTicks();
            }
            switch (advanture.GetAndSetResult)
            {
                case M2C_StartAdvanture.RESULT.SUCCESS:
                    GData.PlayerParams.SetAccResData(advanture.accResData);
                    GData.PlayerParams.SetPointsData(advanture.pointsData);
                    this.ReFreshUIData();
                    foreach (DB_ADVANTURE_DATA advantureData in advanture.AdvantureDBDatas)
                    {
                        GData.PlayerParams.UpdateAdvanture(advantureData);
                        if (MainScreen.self.m_AdvantureWnd != null)
                        {
                            // The window's list entry at cAdvantureIndex is replaced with the new
                            // record and redrawn, so that index must lie within AdvantureList.
                            MainScreen.self.m_AdvantureWnd.AdvantureList[advantureData.cAdvantureIndex].m_AdvantureDBData = advantureData;
                            MainScreen.self.m_AdvantureWnd.AdvantureList[advantureData.cAdvantureIndex].SetData();
                        }
                    }
                    // Heroes are updated once after the loop, and the adventure count is refreshed
                    // after every slot has been redrawn.
                    GData.PlayerParams.UpdateHeroData(advanture.HeroDBDatas);
                    if (MainScreen.self.m_AdvantureWnd != null)
                    {
                        MainScreen.self.m_AdvantureWnd.UpdateAdvantureNum();
                    }
                    // The tutorial step is shown only while the ADVANTURE new-hand flag is still
                    // unset.
                    if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.ADVANTURE))
                    {
                        NewHandWnd.ShowNewHand(0x1b, null);
                    }
                    break;

                // Each failure result only shows a string-table message. Result codes without a
                // case change nothing further, apart from the finish-time adjustment already made
                // above.
                case M2C_StartAdvanture.RESULT.NOT_HAVE_MONEY:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10da).pString, null);
                    break;

                case M2C_StartAdvanture.RESULT.NOT_ENOUGH_SPACE:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10db).pString, null);
                    break;

                case M2C_StartAdvanture.RESULT.REQUIRE_NOT_ENOUGH:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10dc).pString, null);
                    break;

                case M2C_StartAdvanture.RESULT.NOT_HAVE_HERO:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10d8).pString, null);
                    break;

                case M2C_StartAdvanture.RESULT.OTHER_ADVANTURE:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10dd).pString, null);
                    break;

                case M2C_StartAdvanture.RESULT.ADVANTURE_NOT_EXIST:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10d9).pString, null);
                    break;
            }
        }

        public void M2C_FinishEventBookFunc(ProtocolBase protocol)
        {
            M2C_FinishEventBook book = new M2C_FinishEventBook();
            book.Unpack(protocol.Data);
            switch (book.GetAndSetResult)
            {
                // On success the event and item data are applied first. The on-screen update and
                // the confirmation appear only when the quest list and its event book window are
                // both open.
                case M2C_FinishEventBook.RESULT.SUCCESS:
                    GData.PlayerParams.UpdateEvent(book.UpdateEventBookData);
                    GData.PlayerParams.LoadItemData(book.UpdateItem);
                    if ((MainScreen.self.m_QuestWndList != null) && (MainScreen.self.m_QuestWndList.m_EventBookWnd != null))
                    {
                        MainScreen.self.m_QuestWndList.m_EventBookWnd.M2CFinishEventBook(book.UpdateEventBookData.uXID);
                        // The message names the reward item. The event book entry for uXID gives
                        // uItem, and that item's name from the item table is formatted into the
                        // string.
                        this.SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x12c9).pString, _GAMEDATA_<uint, _ITEMDATA_>.GetData(_GAMEDATA_<uint, _EVENTBOOKDATA_>.GetData(book.UpdateEventBookData.uXID).uItem).pName), null);
                    }
                    break;

                case M2C_FinishEventBook.RESULT.NOT_HAVE_MONEY:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x10d8).pString, null);
                    break;

                case M2C_FinishEventBook.RESULT.REQUIRE_NOT_ENOUGH:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x12c6).pString, null);
                    break;

                case M2C_FinishEventBook.RESULT.NOT_EVENT:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x12c7).pString, null);
                    break;
            }
        }

        public void M2C_NoAgreeFriendFunc(ProtocolBase protocol)
        {
            M2C_NoAgreeFriend friend = new M2C_NoAgreeFriend();
            friend.Unpack(protocol.Data);
            // Friend data is loaded and the friend list redrawn before the result is inspected, so
            // the list reflects the server's data for every result.
            GData.PlayerParams.LoadFriendData(friend.FriendData);
            if (MainScreen.self.m_FriendWnd != null)
            {
                MainScreen.self.m_FriendWnd.UpdateFriendList();
            }
            switch (friend.GetAndSetResult)
            {
                // SUCCESS and NOT_EXIT show no note; the refreshed list is the only feedback.
                case M2C_NoAgreeFriend.RESULT.SUCCESS:
                case M2C_NoAgreeFriend.RESULT.NOT_EXIT:
                    return;

                case M2C_NoAgreeFriend.RESULT.NOT_FRIEND_OR_REQUEST:
                    // This SendNote overload is passed a numeric ID rather than the string text
                    // used by the handlers above.
                    this.SendNote(0x145f, null);
                    return;

                case M2C_NoAgreeFriend.RESULT.IN_FRIEND_DUNGEON:
                    this.SendNote(0x1460, null);
                    return;
            }
        }

        public void M2C_AgreeFriendFunc(ProtocolBase protocol)
        {
            M2C_AgreeFriend friend = new M2C_AgreeFriend();
            friend.Unpack(protocol.Data);
            GData.PlayerParams.LoadFriendData(friend.FriendData);
            if (MainScreen.self.m_FriendWnd != null)
            {
                MainScreen.self.m_FriendWnd.UpdateFriendList();
            }
            switch (friend.GetAndSetResult)
            {
                // SUCCESS and ALLRADY_FRIEND share one case, so the player sees the same message
                // whether the friendship is new or already existed.
                case M2C_AgreeFriend.RESULT.SUCCESS:
                case M2C_AgreeFriend.RESULT.ALLRADY_FRIEND:
                    this.SendNote(0x1496, null);
                    return;

                case M2C_AgreeFriend.RESULT.NOT_EXIST:
                    this.SendNote(0x1461, null);
                    return;

                case M2C_AgreeFriend.RESULT.FRIEND_FULL:
                    this.SendNote(0x145f, null);
                    return;

                case M2C_AgreeFriend.RESULT.OTHERS_FRIEND_FULL:
                    this.SendNote(0x1462, null);
                    return;

                case M2C_AgreeFriend.RESULT.OTHERS_IN_FRIEND_DUNGEON:
                    this.SendNote(0x1463, null);
                    return;

                case M2C_AgreeFriend.RESULT.NOT_FRIEND_OR_REQUEST:
                    this.SendNote(0x1460, null);
                    return;
            }
        }

        public void M2C_CancelInviteFriendFunc(ProtocolBase protocol)
        {
            M2C_CancelInviteFriend friend = new M2C_CancelInviteFriend();
            friend.Unpack(protocol.Data);
            GData.PlayerParams.LoadFriendData(friend.FriendData);
            // Friend data is loaded for every result, but the list is redrawn only for IS_MYFRIEND
            // and NOT_FRIEND. The other results only show a note.
            switch (friend.GetAndSetResult)
            {
                case M2C_CancelInviteFriend.RESULT.IS_MYFRIEND:
                case M2C_CancelInviteFriend.RESULT.NOT_FRIEND:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                    }
                    return;

                case M2C_CancelInviteFriend.RESULT.NOT_EXIT:
                    this.SendNote(0x1460, null);
                    return;

                case M2C_CancelInviteFriend.RESULT.IS_IN_FRIEND_DUNGEON:
                    this.SendNote(0x1464, null);
                    return;

                case M2C_CancelInviteFriend.RESULT.NOT_IN_FRIENDLIST:
                    this.SendNote(0x1465, null);
                    return;
            }
        }

        public void M2C_DeleteFriendFunc(ProtocolBase protocol)
        {
            M2C_DeleteFriend friend = new M2C_DeleteFriend();
            friend.Unpack(protocol.Data);
            GData.PlayerParams.LoadFriendData(friend.FriendData);
            switch (friend.GetAndSetResult)
            {
                case M2C_DeleteFriend.RESULT.IS_MYFRIEND:
                case M2C_DeleteFriend.RESULT.NOT_FRIEND:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        // The details tip is hidden before the list is rebuilt, and the
                        // confirmation note is shown only when the friend window is open.
                        MainScreen.self.m_FriendWnd.m_FriendDataTip.gameObject.SetActive(false);
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                        this.SendNote(0x1466, null);
                    }
                    return;

                case M2C_DeleteFriend.RESULT.NOT_EXIT:
                    this.SendNote(0x1460, null);
                    return;

                case M2C_DeleteFriend.RESULT.IS_IN_FRIEND_DUNGEON:
                    this.SendNote(0x1466, null);
                    return;

                case M2C_DeleteFriend.RESULT.NOT_IN_FRIENDLIST:
                    this.SendNote(0x1467, null);
                    return;
            }
        }

        public void M2C_GetLinkBox(ProtocolBase protocol)
        {
            M2C_GetLinkBox box = new M2C_GetLinkBox();
            box.Unpack(protocol.Data);
            GData.PlayerParams.SetAccResData(box.aAccResData);
            this.ReFreshUIData();
            // nTotalGet is formatted into the string-table message after the resources have been
            // applied and the UI refreshed.
            this.SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1468).pString, box.nTotalGet.ToString()), null);
        }

        public void M2C_AdvantureAddSpeed(ProtocolBase protocol)
        {
            M2C_AdvantureAddSpeed speed = new M2C_AdvantureAddSpeed();
            speed.Unpack(protocol.Data);
            // Resources, the adventure record and points are applied before ReFreshUIData. Then
            // only the slot at cAdvantureIndex in the adventure window is replaced and redrawn.
            GData.PlayerParams.SetAccResData(speed.accResData);
            GData.PlayerParams.UpdateAdvanture(speed.UpdateData);
            GData.PlayerParams.SetPointsData(speed.pointsData);
            this.ReFreshUIData();
            if (MainScreen.self.m_AdvantureWnd != null)
            {
                MainScreen.self.m_AdvantureWnd.AdvantureList[speed.UpdateData.cAdvantureIndex].m_AdvantureDBData = speed.UpdateData;
                MainScreen.self.m_AdvantureWnd.AdvantureList[speed.UpdateData.cAdvantureIndex].SetData();
            }
        }

        public void M2C_ChangeMainHeroFunc(ProtocolBase protocol)
        {
            M2C_ChangeMainHero hero = new M2C_ChangeMainHero();
            hero.Unpack(protocol.Data);
            // Hero data is applied for every result before the switch, so a failure reply can
            // still change local heroes.
            GData.PlayerParams.UpdateHeroData(hero.HeroDatas);
            switch (hero.GetAndSetResult)
            {
                case M2C_ChangeMainHero.RESULT.SUCCESS:
                    if (MainScreen.self.m_ChangeMainHeroWnd != null)
                    {
                        MainScreen.self.m_ChangeMainHeroWnd.UpdateDate();
                    }
                    // The main hero picture is rebuilt through a coroutine started on MainScreen,
                    // whether or not the change window is open.
                    MainScreen.self.StartCoroutine(MainScreen.self.SetMainHeroPic());
                    return;

                case M2C_ChangeMainHero.RESULT.NOT_EXIST:
                    this.SendNote(0x1460, null);
                    return;

                case M2C_ChangeMainHero.RESULT.NOT_HAVE_MAIN_HERO_ITEM_BATTLE:
                    // The failure text is a string-table prefix followed by the name of the
                    // missing item from the item table. The BATTLE and ACC cases differ only in
                    // which item is looked up.
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1484).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(0x7d1).pName, null);
                    return;

                case M2C_ChangeMainHero.RESULT.NOT_HAVE_MAIN_HERO_ITEM_ACC:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1484).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(0x7d2).pName, null);
                    return;
            }
        }

        public void M2C_BSGameBilling(ProtocolBase protocol)
        {
            M2C_BSGameBilling billing = new M2C_BSGameBilling();
            billing.Unpack(protocol.Data);
            // On success the SKU and trade number from the server are handed to the purchase
            // window for its SDK call. Nothing happens if that window has closed.
            if (billing.result)
            {
                if (BuyPointWnd.m_Self != null)
                {
                    BuyPointWnd.m_Self.TalkToBSGameSDK(billing.iabSku, billing.out_trade_no);
                }
            }
            else
            {
                // On failure an alert with a string-table message is created under the main panel
                // at a z offset of -1500.
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(0x504), null, false);
            }
        }

        public void M2C_BSGameCheckConnect(ProtocolBase protocol)
        {
            // The connecting object is destroyed before the reply is unpacked. Points are applied
            // and the UI refreshed afterwards.
            NetworkTask.DestroyConnectingObject();
            M2C_BSGameCheckConnect connect = new M2C_BSGameCheckConnect();
            connect.Unpack(protocol.Data);
            GData.PlayerParams.SetPointsData(connect.pointsData);
            this.ReFreshUIData();
        }

        public void M2C_JPBillingCheckConnect(ProtocolBase protocol)
        {
            M2C_JPBillingCheckConnect connect = new M2C_JPBillingCheckConnect();
            connect.Unpack(protocol.Data);
            // This handler reads none of the reply's data. Its arrival only tells the open
            // purchase window to proceed.
            if (BuyPointWnd.m_Self != null)
            {
                BuyPointWnd.m_Self.GoAskToBuy();
            }
        }

        public void M2C_UseItemFunc(ProtocolBase protocol)
        {
            M2C_UseItem item = new M2C_UseItem();
            item.Unpack(protocol.Data);
            // Here, unlike selling, state is applied only on SUCCESS. Every other listed result
            // just shows a note.
            switch (item.GetAndSetResult)
            {
                case M2C_UseItem.RESULT.SUCCESS:
                    GData.PlayerParams.SetAccResData(item.aAccResData);
                    GData.PlayerParams.LoadItemData(item.UpdateItem);
                    GData.PlayerParams.UpdateHeroData(item.UpdateHeroDatas);
                    GData.PlayerParams.LoadShopData(item.UpdateShopDatas);
                    this.ReFreshUIData();
                    // Only the first open window in this chain is updated, in this order: item
                    // menu, then the charm, buy, random and PvP shops, then the friend battle
                    // invite window. For example, with both the item menu and a shop open, only
                    // the item menu branch runs. That branch does nothing more unless ItemDataWnd
                    // is also open.
                    if (MainScreen.self.m_ItemMenu != null)
                    {
                        if (ItemDataWnd.m_Self != null)
                        {
                            MainScreen.self.m_ItemMenu.UpdateItemObjList();
                            ItemDataWnd.m_Self.SellOrUseItemUpdateData();
                            // Any heroes that came back are passed on for the card-draw display.
                            if (item.UpdateHeroDatas.Length != 0)
                            {
                                MainScreen.self.m_ItemMenu.M2C_DrawCard(item.UpdateHeroDatas);
                            }
                        }
                    }
                    else if (CharmShopWnd.m_Self != null)
                    {
                        if (item.UpdateHeroDatas.Length != 0)
                        {
                            CharmShopWnd.m_Self.M2C_DrawCard(item.UpdateHeroDatas);
                        }
                    }
                    else if (BuyShopWnd.m_Self != null)
                    {
                        if (item.UpdateHeroDatas.Length != 0)
                        {
                            BuyShopWnd.m_Self.M2C_DrawCard(item.UpdateHeroDatas);
                        }
                    }
                    else if (RandomShopWnd.m_Self != null)
                    {
                        if (item.UpdateHeroDatas.Length != 0)
                        {
                            RandomShopWnd.m_Self.M2C_DrawCard(item.UpdateHeroDatas);
                        }
                    }
                    else if (PvPShopWnd.m_Self != null)
                    {
                        if (item.UpdateHeroDatas.Length != 0)
                        {
                            PvPShopWnd.m_Self.M2C_DrawCard(item.UpdateHeroDatas);
                        }
                    }
                    else if (InviteFriendBattleWnd.m_Self != null)
                    {
                        // With the invite window open, the back action is triggered instead of a
                        // draw display.
                        BackKeys.self.PlayBack(null);
                    }
                    // The server comment is shown only when no heroes were returned and the
                    // comment is not empty. Closing that note runs RefreshAllBuyItemWnd as its
                    // callback.
                    if ((item.UpdateHeroDatas.Length == 0) && (item.pComment != string.Empty))
                    {
                        this.SendNote(item.pComment, new AlertWnd.OnCallBack(this.RefreshAllBuyItemWnd));
                    }
                    break;

                case M2C_UseItem.RESULT.NOT_HAVE_ITEM:
                    this.SendNote(0x1460, null);
                    break;

                case M2C_UseItem.RESULT.ISNOT_THIS_ITEM:
                    this.SendNote(0x1334, null);
                    break;

                case M2C_UseItem.RESULT.EFFECT_NOT_EXIST:
                    this.SendNote(0x1335, null);
                    break;

                case M2C_UseItem.RESULT.MAX_MAXEND_TICKET_NUM:
                    this.SendNote(0x1336, null);
                    break;

                case M2C_UseItem.RESULT.COMPOUND_LIMIT:
                    this.SendNote(0x4c3, null);
                    break;

                case M2C_UseItem.RESULT.COMPOUND_RATE:
                    this.SendNote(0x4c4, null);
                    break;

                case M2C_UseItem.RESULT.COMPOUND_RATE_FAIL:
                    this.SendNote(0x4c5, null);
                    break;

                case M2C_UseItem.RESULT.HERO_RANKUP_LIMIT:
                    this.SendNote(0x4c6, null);
                    break;

                case M2C_UseItem.RESULT.ADD_MONEY_2:
                    this.SendNote(0x4c7, null);
                    break;
            }
        }

        public void M2C_BuyShopItem(ProtocolBase protocol)
        {
            M2C_BuyShopItem item = new M2C_BuyShopItem();
            item.Unpack(protocol.Data);
        }

        public void M2C_SellItemFunc(ProtocolBase protocol)
        {
            M2C_SellItem item = new M2C_SellItem();
            item.Unpack(protocol.Data);
            // Resources and items are applied and the UI refreshed before the result switch, so
            // this happens for every result.
            GData.PlayerParams.SetAccResData(item.aAccResData);
            GData.PlayerParams.LoadItemData(item.UpdateItem);
            this.ReFreshUIData();
            switch (item.GetAndSetResult)
            {
                case M2C_SellItem.RESULT.SUCCESS:
                    if (MainScreen.self.m_ItemMenu != null)
                    {
                        if (ItemDataWnd.m_Self != null)
                        {
                            MainScreen.self.m_ItemMenu.UpdateItemObjList();
                            ItemDataWnd.m_Self.SellOrUseItemUpdateData();
                        }
                        // ItemDataWnd and EquipDataWnd are checked separately, so both can be
                        // refreshed by the same reply. Each refresh rebuilds the item list first.
                        if (EquipDataWnd.m_Self != null)
                        {
                            MainScreen.self.m_ItemMenu.UpdateItemObjList();
                            EquipDataWnd.m_Self.SellOrUseItemUpdateData();
                        }
                    }
                    if ((MainScreen.self.m_HeroWnd != null) && (HeroRankUpWnd.m_Self != null))
                    {
                        // The rank-up window is re-set with the hero it already holds, rebuilding
                        // it after the item change.
                        HeroRankUpWnd.m_Self.SetRankUpHero(HeroRankUpWnd.m_Self.m_RankUpHeroDBData);
                        if (ItemDataWnd.m_Self != null)
                        {
                            ItemDataWnd.m_Self.SellOrUseItemUpdateData();
                        }
                    }
                    this.SendNote(0x1331, null);
                    break;

                case M2C_SellItem.RESULT.NOT_HAVE_ITEM:
                    this.SendNote(0x1460, null);
                    break;
            }
        }

        public void M2C_FriendTicketFunc(ProtocolBase protocol)
        {
            M2C_FriendTicket ticket = new M2C_FriendTicket();
            ticket.Unpack(protocol.Data);
            // nLink is read before and after the three loads below, and the difference is the gain
            // shown on success. For example, 40 before and 45 after gives a note showing 5.
            int nLink = GData.PlayerParams.m_SelfData.nLink;
            GData.PlayerParams.LoadFriendData(ticket.FriendData);
            GData.PlayerParams.SetAccResData(ticket.aAccResData);
            GData.PlayerParams.LoadItemData(ticket.UpdateItem);
            int nNewLink = GData.PlayerParams.m_SelfData.nLink;
            this.ReFreshUIData();
            switch (ticket.GetAndSetResult)
            {
                case M2C_FriendTicket.RESULT.SUCCESS:
                    if (MainScreen.self.m_FriendWnd != null)
                    {
                        MainScreen.self.m_FriendWnd.UpdateFriendList();
                    }
                    // Format fills the string-table text with the link difference computed above.
                    this.SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1485).pString, nNewLink - nLink), null);
                    return;

                case M2C_FriendTicket.RESULT.ALLRADY_ADD_TICKET_TODAY:
                    this.SendNote(0x1460, null);
                    return;

                case M2C_FriendTicket.RESULT.NOT_HAVE_ITEM_1:
                    // Missing-item results build the message from a prefix plus the item name, as
                    // the main hero handler does.
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1484).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(0x7d1).pName, null);
                    return;

                case M2C_FriendTicket.RESULT.NOT_HAVE_ITEM_2:
                    this.SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(0x1484).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(0x7d2).pName, null);
                    return;

                case M2C_FriendTicket.RESULT.FRIEND_FULL:
                    this.SendNote(0x147e, null);
                    return;

                case M2C_FriendTicket.RESULT.NOT_IN_LIST:
                    this.SendNote(0x1486, null);
                    return;
            }
        }
    }
}
