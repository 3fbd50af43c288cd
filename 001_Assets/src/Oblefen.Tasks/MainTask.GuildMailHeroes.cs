/*
 * Handle server replies about guilds, mail, avatar change, the money tree, workshop tech,
 * rankings, hero level-up, absorb and rank-up, party save and battle start. Each handler makes the
 * matching packet type, unpacks protocol.Data into it and branches on its result code. Success
 * usually writes the returned data into GData.PlayerParams first, then asks the related window to
 * redraw, but only when GeneralWnd<T>.m_Self or the MainScreen.self field shows that window is
 * open. Failure codes mostly pass a string ID to SendNote.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.Tasks.Base;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Tasks;
using TELRELIN.Network;
using Facebook.MiniJSON;
using TELRELIN.Network.Protocols.GameClient.GameServer;
namespace Oblefen.Tasks
{
    public partial class MainTask : Task
    {
       
        #region 公会
        /// <summary>
        /// On result 0 the guild info is stored. Then every returned member is checked for the
        /// player's own login_id, and that record becomes the player's own guild info. If no member
        /// matches, that info stays unchanged.
        /// </summary>
        public void M2C_DoUsurpTheThrone(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DoUsurpTheThrone packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DoUsurpTheThrone();
            packet.Unpack(protocol.Data);
            if (packet.result == 0)//发起成功
            {
                SendNote(7038, null //您已成功发起宣战请求,当存在盟主的空缺被称为空位期
                    );
                GData.PlayerParams.UpdateGuildInfo(packet.newGuildInfo);
                foreach (var v in packet.cMemberObjs)
                {
                    if (v.lAid == GData.PlayerParams.m_SelfData.login_id)
                    {
                        GData.PlayerParams.UpdateGuildMyInfo(v);
                    }
                }
                // The member window is rebuilt from the same returned list only when both the
                // guild window and its member sub-window exist.
                if (GeneralWnd<GuildWnd>.m_Self != null&&GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(packet.cMemberObjs,GuildMemberWnd.WNDTYPE.MEMBER);
                }

            }
            else if (packet.result == 1)
            {
                SendNote(5467, null //抱歉,您当前没有加入任何公会!
                    );
            }
            else if (packet.result == 2)
            {
                SendNote(7031, null //抱歉,需要盟主才能进行此操作!
                    );
            }
            else if (packet.result == 3)
            {
                SendNote(5468, null //公会不存在
                    );
            }
            else if (packet.result == 4)
            {
                SendNote(7035//目前处于空位期,距离保障期结束还剩%d天%d小时
                    , new object[] { 7 }, null);
            }
            else
            {
                // Any code above 4 falls to string 5465, the same fallback the other leader
                // handlers use.
                SendNote(5465, null //提升失败
                    );
            }
        }

        /// <summary>
        /// Unlike the usurp and reset handlers, success here leaves the stored guild info untouched
        /// and only rebuilds the member window from the returned list.
        /// </summary>
        public void M2C_SetReserveLeader(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SetReserveLeader packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SetReserveLeader();
            packet.Unpack(protocol.Data);
            if (packet.result == 0)//设置成功
            {
                SendNote(7036, null //您已将选中的玩家设置为预备盟主
                    );
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(packet.cMemberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }

            }
            else if (packet.result == 1)
            {
                SendNote(5467, null //抱歉,您当前没有加入任何公会!
                    );
            }
            else if (packet.result == 2)
            {
                SendNote(7031, null //抱歉,需要盟主才能进行此操作!
                    );
            }
            else if (packet.result == 3)
            {
                SendNote(5468, null //公会不存在
                    );
            }
            else if (packet.result == 4)
            {
                // Code 4 is specific to this handler; codes 1 to 3 share string IDs with the other
                // leader handlers.
                SendNote(7032, null //您只能选择同公会的玩家，或玩家不存在！
                    );
            }
            else if (packet.result == 5)
            {
                SendNote(7033, null //已有该玩家身份，无需重复设置
                    );
            }
            else
            {
                SendNote(5465, null //提升失败
                    );
            }
        }

        /// <summary>
        /// Same shape as M2C_SetReserveLeader: success only redraws the member window, and code 4
        /// has its own string.
        /// </summary>
        public void M2C_RecallReserveLeader(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_RecallReserveLeader packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_RecallReserveLeader();
            packet.Unpack(protocol.Data);
            if (packet.result == 0)//成功
            {
                SendNote(7042, null //已取消预备盟主称谓
                    );
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(packet.cMemberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }

            }
            else if (packet.result == 1)
            {
                SendNote(5467, null //抱歉,您当前没有加入任何公会!
                    );
            }
            else if (packet.result == 2)
            {
                SendNote(7031, null //抱歉,需要盟主才能进行此操作!
                    );
            }
            else if (packet.result == 3)
            {
                SendNote(5468, null //公会不存在
                    );
            }
            else if (packet.result == 4)
            {
                SendNote(7043, null //该玩家目前不是预备盟主，请确认后再试。
                    );
            }
            else
            {
                SendNote(5465, null //提升失败
                    );
            }
        }

        //重置盟主职位
        public void M2C_ResetLeader(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ResetLeader packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ResetLeader();
            packet.Unpack(protocol.Data);
            // Success follows the same order as a usurp: guild info first, then the player's own
            // member record matched by login_id, then the member window.
            if (packet.result == 0)//重置成功
            {
                SendNote(7037, null //您已成功重置成员的公会称谓
                    );
                GData.PlayerParams.UpdateGuildInfo(packet.newGuildInfo);
                foreach (var v in packet.cMemberObjs)
                {
                    if (v.lAid == GData.PlayerParams.m_SelfData.login_id)
                    {
                        GData.PlayerParams.UpdateGuildMyInfo(v);
                    }
                }
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMemberWnd.Init(packet.cMemberObjs, GuildMemberWnd.WNDTYPE.MEMBER);
                }
            }
            else if (packet.result == 1)
            {
                SendNote(5467, null //抱歉,您当前没有加入任何公会!
                    );
            }
            else if (packet.result == 2)
            {
                SendNote(7031, null //抱歉,需要盟主才能进行此操作!
                    );
            }
            else if (packet.result == 3)
            {
                SendNote(5468, null //公会不存在
                    );
            }
            else if (packet.result == 4)
            {
                SendNote(7039, null //该玩家不存在或没有加入本公会
                    );
            }
            else if (packet.result == 5)
            {
                // Code 5 passes a one-item argument array holding 15 together with the string ID.
                SendNote(7034 //目前你每天只能重置%d次，你已重置了%d次。
                    , new object[] { 15 }, null);
            }
            else
            {
                SendNote(5465, null //提升失败
                    );
            }
        }

        //发送公会留言
        public void M2C_SendGuildMsg(ProtocolBase protocol)
        {
            M2C_SendGuildMsg packet = new M2C_SendGuildMsg();
            packet.Unpack(protocol.Data);
            // Codes are tested out of numeric order; a code outside 0 to 6 matches no branch and
            // shows nothing.
            if (packet.aResult == 0)//发送成功
            {
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMessageWnd != null)
                {
                    // A sent message only goes to the message window; PlayerParams is not changed.
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMessageWnd.ResetAfterSendMsg(packet.guildMsg);
                }
            }
            else if (packet.aResult == 4)//留言超过30字
            {
                SendNote(5465, null);
            }
            else if (packet.aResult == 6)//留言超过15秒
            {
                SendNote(5472, null);
            }
            else if (packet.aResult == 1)
            {
                SendNote(5473, null);
            }
            else if (packet.aResult == 5)
            {
                SendNote(5467, null);
            }
            else if (packet.aResult == 2)
            {
                SendNote(5474, null);
            }
            else if (packet.aResult == 3)
            {
                SendNote(5475, null);
            }
        }
        //获取旧公会留言
        public void M2C_GetOldGuildMsg(ProtocolBase protocol)
        {
            M2C_GetOldGuildMsg packet = new M2C_GetOldGuildMsg();
            packet.Unpack(protocol.Data);
            // bMoreMsg is passed along with the older messages. Codes other than 0, 1 and 2 are
            // ignored.
            if (packet.aResult == 0)//获取成功
            {
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMessageWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMessageWnd.AfterGetOldMsg(packet.guildMsg,packet.bMoreMsg);
                }
            }
            else if (packet.aResult == 1)
            {
                SendNote(5465, null);
            }
            else if (packet.aResult == 2)
            {
                SendNote(5467, null);
            }
        }

        #endregion

        #region 邮箱
        public void M2C_SendMail(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SendMail packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_SendMail();
            packet.Unpack(protocol.Data);
            // Resources from this reply are stored only while the mail window is open, so with the
            // window closed the whole reply has no effect.
            if (MainScreen.self.m_MailWnd != null)
            {
                // Resources are stored and the UI refreshed before the mail window gets the send
                // result.
                GData.PlayerParams.SetAccResData(packet.aAccResData);
                ReFreshUIData();
                MainScreen.self.m_MailWnd.SendMailResult(packet);

            }
        }

        public void M2C_LoadMailList(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_LoadMailList packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_LoadMailList();
            packet.Unpack(protocol.Data);           
            // The list reply goes whole to the mail window; with the window closed nothing
            // happens.
            if (MainScreen.self.m_MailWnd != null)
            {
                MainScreen.self.m_MailWnd.UpdateMailList(packet);
            }
        }

        public void M2C_GetMailGift(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetMailGift packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetMailGift();
            packet.Unpack(protocol.Data);
            // Codes with no case here, such as 2 or anything above 7, are ignored without a note.
            switch (packet.eResult)
            {
                case 0: //提取成功
                    // Success applies resources, items, heroes and points before ReFreshUIData.
                    // The mail record from the reply then updates the read view, and only if that
                    // sub-window exists.
                    GData.PlayerParams.SetAccResData(packet.aAccResData);
                    GData.PlayerParams.LoadItemData(packet.aUpdateItem);
                    GData.PlayerParams.UpdateHeroData(packet.aUpdateHeroDatas);
                    GData.PlayerParams.SetPointsData(packet.aPointsData);
                    ReFreshUIData();
                    if (MainScreen.self.m_MailWnd != null && MainScreen.self.m_MailWnd.m_MailRead != null)
                    {
                        MainScreen.self.m_MailWnd.m_MailRead.UpdateMail(packet.aDBMail);
                    }
                    break;
                case 1: //抱歉、格式错误
                    this.SendNote(5216, null); break;
                case 3: //抱歉祖玛物品格子已满，无法提取附件
                    this.SendNote(4917, null); break;
                case 7:
                    this.SendNote(5634, null); break;
                case 5:
                    this.SendNote(5635, null); break;
                case 4: //提示玩家去熔炉仓库处理
                    // Code 4 shows a yes/no window instead of a note. Of its two callbacks one is
                    // null and the other is OpenMeltingPotWnd, and button labels come from strings
                    // 46 and 1268.
                    AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(4918),
                       null, new AlertYesNo.OnCallBack(OpenMeltingPotWnd), _STRINGDATA_.GetString(46), _STRINGDATA_.GetString(1268));
                     //熔炉仓库已满，请提取完毕后再进行操作？
                    break;
                case 6: //用户邮箱已经存在该邮件
                    SendNote(4807, null); break;
            }
        }

        public void M2C_LoadMailData(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_LoadMailData packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_LoadMailData();
            packet.Unpack(protocol.Data);
            // The opened mail goes to the mail window only; nothing is stored when the window is
            // closed.
            if (MainScreen.self.m_MailWnd != null)
            {
                MainScreen.self.m_MailWnd.OpenMail(packet);
            }
        }
        #endregion

        #region 换头像

        public void M2C_ChangeMessage(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ChangeMessage packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ChangeMessage();
            packet.Unpack(protocol.Data);            
            // Self data is reloaded whether or not the change-hero window is open; the window gets
            // UpdateMessage only when present.
            GData.PlayerParams.LoadSelfData(packet.SelfData);
            if (MainScreen.self.m_ChangeMainHeroWnd != null)
            {
                MainScreen.self.m_ChangeMainHeroWnd.UpdateMessage();
            }
        }
        #endregion

        #region 摇钱树
        public void M2C_PlayMoneyTree(ProtocolBase protocol)
        {
            M2C_PlayMoneyTree packet = new M2C_PlayMoneyTree();
            packet.Unpack(protocol.Data);
            // Success stores resources and the player's own member record before the money tree
            // window plays its animation with the whole packet. Codes above 5 are ignored.
            if (packet.aResult == 0)//成功
            {
                GData.PlayerParams.SetAccResData(packet.accResData);
                GData.PlayerParams.UpdateGuildMyInfo(packet.memberObj);
                if (GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd.PlayAnimWishoutGyro(packet);
                }
            }
            else if (packet.aResult == 1)
            {
                SendNote(5465, null);
            }
            else if (packet.aResult == 2)
            {
                SendNote(5467, null);
            }
            else if (packet.aResult == 3)
            {
                SendNote(5468, null);
            }
            else if(packet.aResult==4)
            {
                SendNote(5493, null);
            }
            else if (packet.aResult == 5)
            {
                SendNote(5494, null);
            }
        }

        public void M2C_EnablePlayMoneyTree(ProtocolBase protocol)
        {
            M2C_EnablePlayMoneyTree packet = new M2C_EnablePlayMoneyTree();
            packet.Unpack(protocol.Data);
            // When enabled, tech data is loaded before OpenMoneyTree, and RefreshPlayerInfo runs
            // even with the guild window closed. When not enabled, the note is the same 5493 as
            // money tree result 4.
            if (packet.bEnable)
            {
                //科技数据
                GData.PlayerParams.LoadTechData(packet.allTechData);
                if (GeneralWnd<GuildWnd>.m_Self != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.OpenMoneyTree();
                }
                MainScreen.self.RefreshPlayerInfo();
            }
            else
            {
                SendNote(5493, null);
            }
        }

        public void M2C_GuildTechResearch(ProtocolBase protocol)
        {
            M2C_GuildTechResearch packet = new M2C_GuildTechResearch();
            packet.Unpack(protocol.Data);
            if (packet.result == 0)//研究成功
            {

                // Tech, guild tech and guild info are stored together on success, before any
                // window redraws.
                GData.PlayerParams.LoadTechData(packet.allTechDBData);
                GData.PlayerParams.LoadGTechData(packet.allGTechDBData);
                GData.PlayerParams.UpdateGuildInfo(packet.myGuildInfo);
                // The item list is optional: when it is null or empty, LoadItemData is skipped and
                // stored items stay as they were.
                if(packet.allItems!=null&&packet.allItems.Length>0)
                {
                    GData.PlayerParams.LoadItemData(packet.allItems);
                }
                // Both UpdateData calls run only when the workshop sub-window exists; with just
                // the guild window open, neither is refreshed.
                if (GeneralWnd<GuildWnd>.m_Self != null&& GeneralWnd<GuildWnd>.m_Self.m_GuildWorkShopWnd!=null)
                {
                    GeneralWnd<GuildWnd>.m_Self.UpdateData();
                    GeneralWnd<GuildWnd>.m_Self.m_GuildWorkShopWnd.UpdateData();
                }
                

                // The success note follows the data and window updates. Results above 9 show
                // nothing.
                SendNote(7009, null);
            }
            else if (packet.result == 1)
            {
                SendNote(5465, null);
            }
            else if (packet.result == 2)
            {
                SendNote(5467, null);
            }
            else if(packet.result==3)
            {
                SendNote(7014, null);
            }
            else if (packet.result == 4)
            {
                SendNote(7013, null);
            }
            else if (packet.result == 5)
            {
                SendNote(7015, null);
            }
            else if(packet.result==6)
            {
                SendNote(5313, null);
            }
            else if(packet.result==7)
            {
                SendNote(7011, null);
            }
            else if (packet.result == 8)
            {
                SendNote(7012, null);
            }
            else if(packet.result==9)
            {
                SendNote(5399, null);
            }

        }
        //对换卡工坊科技变更(研发卡升级/新研发科技时)
        public void M2C_GetGuildTechDBData(ProtocolBase protocol)
        {
            M2C_GetGuildTechDBData packet = new M2C_GetGuildTechDBData();
            packet.Unpack(protocol.Data);
            // Only result 1 is handled; any other result leaves local tech untouched.
            if(packet.result==1)
            {
                //根据服务器返回数据，先从本地删除所有升级科技，重新增加科技
                foreach(var techid in TELRELIN.GameData._WORKSHOPDATA_.MaxTechLv.Keys.ToArray())
                {
                    TELRELIN.GameData._WORKSHOPDATA_ workshopdata =TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WORKSHOPDATA_>.GetData(techid);
                    // Techs with no table row and card-shop techs are skipped, so their stored
                    // levels survive the rebuild.
                    if (workshopdata == null || workshopdata.ShopType == TELRELIN.GameData._WORKSHOPDATA_.SHOP_TYPE.SHOP_TYPE_CARD)
                        continue;
                    uint lastid = 0;
                    // The loop ends only when GetMaxLevelTechID returns 0 for this tech, removing
                    // the ID it returns on each pass, so all stored entries for it are cleared one
                    // at a time.
                    while((lastid=GData.PlayerParams.GetMaxLevelTechID(techid))!=0)
                    {
                        GData.PlayerParams.RemoveTech(lastid);
                    }
                }
                //增加科技
                for (int i = 0; i < packet.GTechDBData.Length; i++)
                {
                    TELRELIN.GameData._WORKSHOPDATA_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WORKSHOPDATA_>.GetData(packet.GTechDBData[i].uTechID);
                    if (data != null)
                    {
                        // A guild tech is added back only once its invested items reach the
                        // table's need. For example, with uNeedTechPoint 100, 99 items skips it
                        // and 100 adds it. IDs missing from the table are skipped.
                        if (packet.GTechDBData[i].nInvestItemCount >= data.uNeedTechPoint)
                        {
                            // Only the account ID and tech ID are set; the record's other fields
                            // keep their defaults.
                            TELRELIN.Network.Protocols.GameClient.GameServer.DB_TECH_DATA techdata = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_TECH_DATA();
                            techdata.lAccID = GData.PlayerParams.m_SelfData.login_id;
                            techdata.uTechID = packet.GTechDBData[i].uTechID;
                            GData.PlayerParams.ReplaceTech(techdata);
                        }                        
                    }
                }
                //强制刷新
                GData.PlayerParams.LoadGTechData(packet.GTechDBData);
                if (GeneralWnd<GuildWnd>.m_Self != null)
                {
                    GeneralWnd<GuildWnd>.m_Self.OpenGuildWorkShopWnd();
                }
            }
        }
        #endregion

        #region 账号转换
        public void M2C_DeleteMail(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DeleteMail packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_DeleteMail();
            packet.Unpack(protocol.Data);            
            // With the window open, the list is reloaded with true, and string 5633 is added only
            // when canNotDelete is set. With the window closed nothing happens.
            if (MainScreen.self.m_MailWnd != null)
            {
                MainScreen.self.m_MailWnd.LoadMailList(true);
                if(packet.canNotDelete)                
                    this.SendNote(5633, null); //抱歉您翻页太快了，有一封邮件未删除            
            }
        }

        public void M2C_GetCountByBtnMenuWnd(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetCountByBtnMenuWnd packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetCountByBtnMenuWnd();
            packet.Unpack(protocol.Data);
            // The whole reply goes to MainScreen; no result field is checked.
            MainScreen.self.UpdateCount(packet);
        }

        public void M2C_ReloadItemData(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ReloadItemData packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_ReloadItemData();
            packet.Unpack(protocol.Data);
            // Items are loaded with no window refresh and no result check.
            GData.PlayerParams.LoadItemData(packet.ItemData);
        }
       
        #endregion

        #region 排行榜
        public void M2C_GetRanking(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetRanking packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_GetRanking();
            packet.Unpack(protocol.Data);
            //排行榜    
            if (GeneralWnd<RankingBoardWnd>.m_Self != null)
            {
                // The ranking array is turned into a list for the open ranking window, together
                // with eType; with the window closed the reply is dropped.
                GeneralWnd<RankingBoardWnd>.m_Self.SetRankingDatas(packet.eType,packet.cRankingDatas.ToList());
            }
        }
        #endregion

        #region 随机名字
        public void M2C_RandomName(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_RandomName packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_RandomName();
            packet.Unpack(protocol.Data);
        }        
        #endregion

        #region 士兵升级
        public void M2C_UpdataLevelUp(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_UpdataLevelUp packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_UpdataLevelUp();
            packet.Unpack(protocol.Data);

            // Result types 1 and 2 both count as success. The single hero record is wrapped in a
            // one-element array for UpdateHeroData.
            if (packet.cResultType == 1 || packet.cResultType == 2)
            {
                GData.PlayerParams.SetAccResData(packet.accResData);
                GData.PlayerParams.UpdateHeroData(new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA[] { packet.HeroData });
                // The success animation plays only when the level-up window is active in the
                // hierarchy, not merely present.
                if (GeneralWnd<HeroLevelUpWnd>.m_Self != null && GeneralWnd<HeroLevelUpWnd>.m_Self.gameObject.activeInHierarchy)
                {
                    GeneralWnd<HeroLevelUpWnd>.m_Self.ShowSuccessAnim(packet);
                }
            }
            else if (packet.cResultType == 6)
            {
                SendNote(1132, null);
            }
            else if (packet.cResultType == 4)
            {
                SendNote(1131, null);
            }
            else if (packet.cResultType == 5)
            {
               //抱歉,您没有足够的玩家经验
                SendNote(1130, null);
            }
            else if (packet.cResultType == 3)
            {
                //抱歉,士兵已经达到最大等级
                SendNote(1129, null);
            }
        }
        #endregion

        #region 士兵吸收
        public void M2C_EatHero(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_EatHero packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_EatHero();
            packet.Unpack(protocol.Data);

            // Types 1 and 2 both count as success. Each UID in removeHeroUID is taken out of
            // m_HeroDatas after resources and points are stored.
            if (packet.cResultType == 1 || packet.cResultType == 2)
            {
                GData.PlayerParams.SetAccResData(packet.accResData);
                GData.PlayerParams.SetPointsData(packet.pointsData);
                foreach (var v in packet.removeHeroUID)
                {
                    GData.PlayerParams.m_HeroDatas.Remove(v);
                }

                // The melting pot window gets the gained exp only when it is active in the
                // hierarchy.
                if (MainScreen.self.m_MeltingPotWnd!=null&&MainScreen.self.m_MeltingPotWnd.gameObject.activeInHierarchy)
                {
                    MainScreen.self.m_MeltingPotWnd.AfterM2C_EatHero(packet.nExp);
                }
                ReFreshUIData();
                // showHelp turns false only when flag 37 is still unset and the second group entry
                // of the new-hand window, index 1, is group 39. Hint 25 is then skipped even when
                // flag 23 is unset. m_Group must hold at least two entries for this check.
                bool showHelp = true;
                if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null)
                {
                    if (!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG37))
                    {
                        if (NewHandWnd.m_Self.m_Group[1].uGroup == 39)
                        {
                            showHelp = false;
                        }
                    }
                }

                //当需要点击回归基地的时候，不需要提示帮助信息
                if (showHelp && !GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG23))
                    NewHandWnd.ShowNewHand(25);

                // The count object is set after the removals above, on every successful absorb.
                CountObj.ShowCountObj(CountObj.CountType.GuildFull, GData.PlayerParams.IsHeroFull()?-1:0 );  //"-1"代表隐藏提示
                
            }
            else if (packet.cResultType == 7)
            {
                SendNote(1169, null);
            }
            else if (packet.cResultType == 3)
            {
                SendNote(1214, null);
            }
            else if (packet.cResultType == 4)
            {
                SendNote(1216, null);
            }
            else if (packet.cResultType == 6)
            {
                SendNote(1134, null);
            }
            else if (packet.cResultType == 5)
            {
                SendNote(1135, null);
            }
        }
        #endregion

        #region 士兵进阶
        public void M2C_RankUp(ProtocolBase ptl)
        {
            M2C_RankUp packet = new M2C_RankUp();
            packet.Unpack(ptl.Data);

            // RANKUP_TYPE0 is success: resources, items and the returned hero record are stored
            // before ReFreshUIData. The rank-up window gets the hero only when active.
            if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.RANKUP_TYPE.RANKUP_TYPE0)
            {
                GData.PlayerParams.SetAccResData(packet.accResData);
                GData.PlayerParams.LoadItemData(packet.itemData);
                GData.PlayerParams.UpdateHeroData(new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA[] { packet.HeroDBdata });
                ReFreshUIData();
                if (GeneralWnd<HeroRankUpWnd>.m_Self != null && GeneralWnd<HeroRankUpWnd>.m_Self.gameObject.activeInHierarchy)
                {
                    GeneralWnd<HeroRankUpWnd>.m_Self.AfterM2C_RankUp(packet.HeroDBdata);
                }
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.RANKUP_TYPE.RANKUP_TYPE4)
            {
                SendNote(1138, null);
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.RANKUP_TYPE.RANKUP_TYPE2)
            {
                SendNote(1139, null);
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.RANKUP_TYPE.RANKUP_TYPE1)
            {
                // RANKUP_TYPE1 reuses string 1214, the same note as absorb result 3.
                SendNote(1214, null);
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.RANKUP_TYPE.RANKUP_TYPE3)
            {
                SendNote(1129, null);
            }
        }
        #endregion

        #region
        public void M2C_SaveParty(ProtocolBase protocol)
        {
            M2C_SaveParty packet = new M2C_SaveParty();
            packet.Unpack(protocol.Data);

            if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.SAVE_PARTY_TYPE.SAVE_PARTY_TYPE0)
            {
                // The party is applied only when LogParty holds exactly three entries; any other
                // length is ignored without a note.
                if (packet.LogParty.Length == 3)
                {
                    GData.PlayerParams.LoadParty(packet.LogParty);
                    ReFreshUIData();
                    if (MainScreen.self.m_HeroWnd != null)
                        MainScreen.self.m_HeroWnd.ObjShow(true);
                    // The map window's heroes are reset only after the party is stored, so both
                    // views follow the new party.
                    if (GeneralWnd<MapWnd>.m_Self != null)
                        GeneralWnd<MapWnd>.m_Self.SetHero();
                }
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.SAVE_PARTY_TYPE.SAVE_PARTY_TYPE1)
            {
                SendNote(4631, null);
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.SAVE_PARTY_TYPE.SAVE_PARTY_TYPE3)
            {
                SendNote(4627, null);
            }
            else if (packet.cType == TELRELIN.Network.Protocols.GameClient.GameServer.SAVE_PARTY_TYPE.SAVE_PARTY_TYPE2)
            {
                SendNote(4628, null);
            }
        }
        #endregion

        public void M2C_CreateBattle(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle();
            packet.Unpack(protocol.Data);
            // The whole reply, result included, is ignored when MainScreen.self is null.
            if (MainScreen.self != null)
            {
                switch ((TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType)packet.cResultType)
                {
                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_OK:
                        {
                            {
                                // A friend with status 5 is removed from the random-friend table
                                // under the invite ID converted from the friend's login ID. Any
                                // other status updates the stored friend data.
                                if (packet.FriendData.dbFriendData.uStatus != 5)
                                {
                                    GData.PlayerParams.UpdaFriendData(packet.FriendData);
                                }
                                else if (packet.FriendData.dbFriendData.uStatus == 5)
                                {
                                    GData.PlayerParams.m_RandomFriendDatas.Remove(TELRELIN.Network.Protocols.GameClient.GameServer.SVR_DEFINE.LoginID2InviteID(packet.FriendData.dbFriendData.lFAid));
                                }
                            }
                            GData.PlayerParams.SetAccResData(packet.accResData);
                            ReFreshUIData();
                            // The battle is opened only after resources and UI are refreshed, with
                            // the right-side heroes, map, drop bonus, tech IDs and start time from
                            // the reply.
                            MainScreen.self.BeforeOpenBattleWnd(packet.RightHeros, packet.uMapID, packet.fDropRateBonus, packet.uTechDataIDs, packet.lBattleStartTime);
                        }
                        break;

                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_AP_NOT_ENOUGH:
                        {
                            // A shortage of AP passes an empty argument array and RecoverAp as the
                            // note's callback.
                            SendNote(5001, new object[0], new AlertWnd.OnCallBack(RecoverAp));
                        }
                        break;

                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_AP_ERROR:
                        {
                            SendNote(5002, null);  //战友已离线, 挑战失败
                        }
                        break;
                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_CD:
                        {
                            SendNote(5011, null);  //距离上次战友战斗时间不足72小时, 无法进行战斗
                        }
                        break;
                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_DB_ERR:
                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_SCORE_ERR:
                    case TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.ResultType.CTRESULTTYPE_MAP_ERR:
                    // The three named error codes and every unknown code share string 5323.
                    default:
                        {
                            SendNote(5323, null);  //该战友可能已离线, 请邀请其他战友
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards to the invite-friend battle window when it is open; otherwise the callback does
        /// nothing.
        /// </summary>
        private void RecoverAp()
        {
            if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
            {
                GeneralWnd<InviteFriendBattleWnd>.m_Self.RecoverAp();
            }
        }

        public void M2C_BattleRebirth(ProtocolBase protocol)
        {
            TELRELIN.Network.Protocols.GameClient.GameServer.M2C_BattleRebirth packet = new TELRELIN.Network.Protocols.GameClient.GameServer.M2C_BattleRebirth();
            packet.Unpack(protocol.Data);
            // Items are stored first whatever the screen state. The rebirth act runs only when the
            // battle window exists, using nThCmd from the reply.
            GData.PlayerParams.LoadItemData(packet.UpdateItem);          
            if (MainScreen.self != null)
            {
                if (MainScreen.self.m_BattleWnd != null)
                {
                    MainScreen.self.m_BattleWnd.RebirthAct(packet.nThCmd);
                }                
            }
        }
    }
}
