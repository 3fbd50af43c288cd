/*
 * Handles server replies on the main task for continue codes, battle errors, event rewards,
 * account binding, hero locks, draw cards, charge gifts, flags, marquees, system switches, shares,
 * equipment, hero feeding, friends, tech, announcements, raids, VIP bonus data, shop flags and PvP
 * purchases. Some handlers take a raw ProtocolBase and unpack it into the matching message type,
 * while others receive the message already unpacked. Most then branch on a result code and write
 * the new state into GData.PlayerParams. After that they refresh whichever windows are open, found
 * through MainScreen.self or GeneralWnd<T>.m_Self, and report to the player through SendNote,
 * AlertWnd or AlertYesNo.
 */
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

namespace Oblefen.Tasks
{
	public partial class MainTask: TELRELIN.Tasks.Base.Task 
	{
		/// <summary>
		/// Shows the player a continue code issued by the server, or a note explaining why none was
		/// produced. Result 0 is success, 1 and 2 each pick their own note, and 3 carries a
		/// deadline to show. Any other value does nothing.
		/// </summary>
		public void M2C_ProduceContinueCode(TELRELIN.Network.ProtocolBase protocol)
		{
			// The data is unpacked before cResultType is read, so every branch sees the server's
			// fields.
			M2C_ProduceContinueCode recvparam = new M2C_ProduceContinueCode();
			recvparam.Unpack(protocol.Data);
			
			// On success the whole reply is kept on the settings list, if that list exists, so its
			// callbacks can reach the code later.
			if (recvparam.cResultType == 0)
			{
				//成功
				if(MainScreen.self.m_SettingList != null)
				{
					//要记录号码的话，就把MainScreen。m_SettingList.m_ContinueCode取值了
					MainScreen.self.m_SettingList.m_ContinueCode = recvparam;	
				}

				// The code is shown as four groups of four characters, so pPassword must hold at
				// least 16 characters or Substring throws. For example, "ABCD1234EFGH5678" is
				// shown as ABCD-1234-EFGH-5678. The server time and lDeadLine are read as .NET
				// DateTime ticks. The yes and no callbacks are only wired when the settings list
				// exists; otherwise null is passed.
				AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0,0,-1500), 
				                  string.Format(_STRINGDATA_.GetString(7418),
				              (string.Format("{0}-{1}-{2}-{3}",recvparam.pPassword.Substring(0, 4),
				                                 recvparam.pPassword.Substring(4, 4),
				                                 recvparam.pPassword.Substring(8, 4),
				                                 recvparam.pPassword.Substring(12, 4))),
					new System.DateTime(GData.PlayerParams.GetServerTimeTicks()).ToString("yyyy/MM/dd HH:mm:ss"), 
						new System.DateTime(recvparam.lDeadLine).ToString("yyyy/MM/dd HH:mm:ss")), 
					MainScreen.self.m_SettingList != null ? new AlertYesNo.OnCallBack(MainScreen.self.m_SettingList.CloseAlertWndForSendNote) : null,
					MainScreen.self.m_SettingList != null ? new AlertYesNo.OnCallBack(MainScreen.self.m_SettingList.CloseAndSendMail) : null,
					string.Empty, _STRINGDATA_.GetString(7420),false, false, false);

			}
			else if(recvparam.cResultType == 3)
			{
				//产生接力密码的时候 时间未刷新
				if(MainScreen.self.m_SettingList != null)
				{
					// The deadline is the only format argument for string 7403, and the same
					// tick-to-date conversion and format are used as on success.
					SendNote(7403, new object[] { new System.DateTime(recvparam.lDeadLine).ToString("yyyy/MM/dd HH:mm:ss") },
					         new AlertWnd.OnCallBack(MainScreen.self.m_SettingList.CloseAlertWndForSendNote));
				}
			}
			else if(recvparam.cResultType == 1) //no password anymore
			{
				if(MainScreen.self.m_SettingList != null)
				{
					// Results 1 and 2 show only a note, with no data attached. In both cases the
					// note closes through the settings list, and nothing is shown if that list is
					// absent.
					SendNote(7401, new AlertWnd.OnCallBack(MainScreen.self.m_SettingList.CloseAlertWndForSendNote));
				}
			}
			else if(recvparam.cResultType == 2)
			{
				if(MainScreen.self.m_SettingList != null)
				{
					SendNote(7402, new AlertWnd.OnCallBack(MainScreen.self.m_SettingList.CloseAlertWndForSendNote));
				}
			}
		}
		
		/// <summary>
		/// Maps battle error result 1 to note 5032 and result 2 to note 5323. Any other result
		/// shows nothing.
		/// </summary>
		public void M2C_BattleErrorFunc(TELRELIN.Network.ProtocolBase protocol)
		{
			M2C_BattleError recvparam = new M2C_BattleError();
			recvparam.Unpack(protocol.Data);
			if(recvparam.cResult == 1)
			{
				SendNote(5032);
			}
			else if(recvparam.cResult == 2)
			{
				SendNote(5323);
			}
		}
		/// <summary>
		/// Claims event rewards. On success it applies the new account, points and hero data,
		/// reloads the event list, and then builds one note that totals every claimed event.
		/// </summary>
		public void M2C_GetEventVitem(TELRELIN.Network.ProtocolBase protocol)
		{
			M2C_GetEventVitem recvparam = new M2C_GetEventVitem();
			recvparam.Unpack(protocol.Data);
			
			if (recvparam.cResult == 0)
			{
				//初始化
				bool bIsLvUp = GData.PlayerParams.SetAccResDataAndReturnIsLvUp(recvparam.accResData);
				GData.PlayerParams.SetPointsData(recvparam.pointsData);
				GData.PlayerParams.UpdateHeroData(recvparam.getHero);
				ReFreshUIData();
				//获取新任务
				GData.PlayerParams.LoadBKEvent(recvparam.allBKEventData);
				//更新任务显示列表
				if(MainScreen.self.m_QuestWndList != null 
				   && MainScreen.self.m_QuestWndList.m_QuestWnd != null)
				{
					// The open quest tip is closed before the list is rebuilt, so the tip cannot
					// stay over entries that have just changed.
					MainScreen.self.m_QuestWndList.m_QuestWnd.CloseQuestTip(null);
					MainScreen.self.m_QuestWndList.m_QuestWnd.UpdateBKEventList();
				}
				// The totals run over bkEventData, the claimed events. allBKEventData, loaded
				// above, is the full list.
				int nGetMoney = 0;
				int nGetRichMoney = 0;
				int nGetLink = 0;
				int nGetAP = 0;
				// Experience is summed into a long, matching the long lExp field on each event.
				long nGetExp = 0;
				System.Collections.Generic.List<string> vVitemNameList = new System.Collections.Generic.List<string>();
				System.Collections.Generic.List<string> vHeroNameList = new System.Collections.Generic.List<string>();
				


				
				_ITEMDATA_ vitem = null;
				_HERODATA_ heroData = null;
				foreach(BKEventClient bkevent in recvparam.bkEventData)
				{
					nGetMoney += bkevent.nFreePoints;
					nGetRichMoney += bkevent.nMoney;
					nGetLink += bkevent.nLink;
					nGetAP += bkevent.nAP;
					nGetExp += bkevent.lExp;
					
					// An item or hero id with no matching game data entry adds no name; the money
					// and other totals are still counted.
					if((vitem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(bkevent.uVitemID)) != null)
					{
						// The rank label is the string whose id is 136 plus the item rank. For
						// example, cRank 2 reads string 138.
						vVitemNameList.Add(vitem.pName+"("+_STRINGDATA_.GetString(136u+vitem.cRank)+")");
					}
					if((heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(bkevent.uHeroXID)) != null)
					{
						vHeroNameList.Add(heroData.pName);
					}
				}
				// Each line is added only when its total is nonzero or its list is not empty.
				// Lines follow a fixed order: free points, heroes, items, money, link, AP,
				// experience.
				string str = string.Empty;
				if(nGetMoney != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5122),nGetMoney)+"\n";
				}
				if(vHeroNameList.Count != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5123),string.Join(" ",vHeroNameList.ToArray()))+"\n";
				}
				if(vVitemNameList.Count != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5124),string.Join(" ",vVitemNameList.ToArray()))+"\n";
				}
				if(nGetRichMoney != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5125),nGetRichMoney)+"\n";
				}
				if(nGetLink != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5126),nGetLink)+"\n";
				}
				if(nGetAP != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5130),nGetAP)+"\n";
				}
				if(nGetExp != 0)
				{
					str += string.Format(_STRINGDATA_.GetString(5127),nGetExp)+"\n";
				}
				// Drops the last newline. For example, "Gold +100\n" becomes "Gold +100". If every
				// total is zero, the note is an empty string.
				if(str.Length > 0 && str.Substring(str.Length - 1,1) == "\n")
				{
					str = str.Substring(0,str.Length - 1);	
				}
				SendNote(str);
				
			}
			else if (recvparam.cResult == 1)
			{
				//内存不足
				SendNote(5128);
			}
			else if (recvparam.cResult == 2)
			{
				//金币不足
				SendNote(5129);
			}
		}
		
		
		/// <summary>
		/// Binds the account. Only on result 0 is the stored account name replaced with
		/// pNewAccount; results 1 to 3 each show their own note.
		/// </summary>
		public void M2C_AccountLock(TELRELIN.Network.ProtocolBase protocol)
		{
			M2C_AccountLock recvparam = new M2C_AccountLock();
			recvparam.Unpack(protocol.Data);
			if(recvparam.cResult == 0)
			{
				GData.PlayerParams.m_SelfData.pAccount = recvparam.pNewAccount;
				SendNote(5530);
			}
			else if(recvparam.cResult == 1)
			{
				//该用户已绑定account
				SendNote(5531);
			}
			else if(recvparam.cResult == 2)
			{
				//你已经绑定此账户
				SendNote(5532);
			}
			else if(recvparam.cResult == 3)
			{
				//你绑定的账户已被他人使用
				SendNote(5533);
			}
		}
		
		
		
		/// <summary>
		/// Applies the lock result to the local hero data before checking the result, so stored
		/// heroes match the server even when locking fails.
		/// </summary>
		public void M2C_LockHeroResultFunc(TELRELIN.Network.ProtocolBase protocol)
		{
			
			M2C_LockHeroResult recvparam = new M2C_LockHeroResult();
			recvparam.Unpack(protocol.Data);
			GData.PlayerParams.UpdateHeroData(recvparam.HeroDatas);
			
			switch (recvparam.GetAndSetResult)
			{
			case M2C_LockHeroResult.RESULT.Success:
				// The length check guards the use of index 0. Only the first hero in the reply is
				// pushed to the open detail and menu windows.
				if(recvparam.HeroDatas.Length >= 1)
				{
					//修改已经开启的武将heroMenuWnd界面
					if (GeneralWnd<HeroDetailWnd>.m_Self != null)
					{
						GeneralWnd<HeroDetailWnd>.m_Self.UpdateHero(recvparam.HeroDatas[0]);
					}
					//修改已经开启的武将heroMenuWnd界面
					if(GeneralWnd<HeroMenuWnd>.m_Self != null)
					{
						GeneralWnd<HeroMenuWnd>.m_Self.UpdateData(recvparam.HeroDatas[0]);
					}
				}
				//“锁定成功！
				break;
				
			case M2C_LockHeroResult.RESULT.HeroLocked:
				SendNote(5216);
				//"该武将已经被锁定
				break;
				
			case M2C_LockHeroResult.RESULT.HeroNotFind:
				// This branch passes the looked-up text to SendNote, where the other branches pass
				// the string id.
				SendNote(_STRINGDATA_.GetString(1129));
				//"没有此武将
				break;
			}
		}
		
		//----------------------------抽卡-------------------------------
		
		public void M2C_GetDrawCardLogFunc(TELRELIN.Network.ProtocolBase protocol)
		{
			// The draw card log is forwarded only when the draw card window is open; otherwise the
			// unpacked log is dropped.
			M2C_GetDrawCardLog recvparam = new M2C_GetDrawCardLog();
			recvparam.Unpack(protocol.Data);
			if(MainScreen.self.m_DrawCardWnd != null)
			{
				MainScreen.self.m_DrawCardWnd.UpdateDrawCardLog(recvparam);
			}
		}

        /// <summary>
        /// Claims the first charge bonus. On success it sets a flag bit, resets the bonus window
        /// and lists the bonus items in one note.
        /// </summary>
        public void M2C_GetFirstChargeBonus(TELRELIN.Network.ProtocolBase protocol)
        {
            M2C_GetFirstChargeBonus recvparam = new M2C_GetFirstChargeBonus();
            recvparam.Unpack(protocol.Data);
            if (recvparam.cResult == 0)
            {
                // The OR adds a single bit, 2 to the power of 62, and keeps every other bit of
                // lFlag.
                GData.PlayerParams.m_SelfData.lFlag |= 4611686018427387904L;
                if (GeneralWnd<FirstChargeBonusWnd>.m_Self != null)
                {
                    GeneralWnd<FirstChargeBonusWnd>.m_Self.ResetBonus();
                }

                string strGetItemName = string.Empty;

                // Item names come from the special item entry 80000005. For each of its first
                // three slots, nItem gives the item id and nProbs gives the count shown after "x".
                _SPECIALITEMDATA_ specialItem = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000005);
                for (int i = 0; i < 3; i++)
                {
                    _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)specialItem.nItem[i]);
                    if (itemData != null)
                    {
                        strGetItemName += itemData.pName + "x" + specialItem.nProbs[i] + ", ";
                    }
                }

                // Trims the trailing ", " left by the loop. For example, "Potion x2, Gem x1, "
                // becomes "Potion x2, Gem x1". An empty string is left as it is.
                if (strGetItemName.Length >= 2)
                {
                    strGetItemName = strGetItemName.Remove(strGetItemName.Length - 2, 2);
                }
                SendNote(string.Format(_STRINGDATA_.GetString(7701), strGetItemName));
            }
            else if (recvparam.cResult == 2)
            {
                SendNote(7703);
            }
            else if (recvparam.cResult == 1)
            {
                SendNote(7702);
            }
        }

        /// <summary>
        /// Handles the accumulated charge gift reply. The gift list is loaded before the result
        /// check, so it is updated even when the reply reports result 1.
        /// </summary>
        public void M2C_GetAccChargeGiftFunc(TELRELIN.Network.ProtocolBase protocol)
        {
            M2C_GetAccChargeGift recvparam = new M2C_GetAccChargeGift();
            recvparam.Unpack(protocol.Data);
            AccChargeWnd.LoadAccChargeGift(recvparam.accChargeGifts);
            // Result 1 returns before any player data is touched.
            if (recvparam.cResult == 1)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(7622).pString);
                return;
            }

            // For every other result, the points, resources and charge data are applied and the
            // window refreshed before the result picks the message.
            GData.PlayerParams.m_SelfData.nAccPoints = recvparam.nAccPoints;
            GData.PlayerParams.SetAccResData(recvparam.accResData);
            GData.PlayerParams.SetPointsData(recvparam.aPointsData);
            GData.PlayerParams.LoadAccChargeData(recvparam.dbAccChargeDatas);
            ReFreshUIData();
            GData.PlayerParams.LoadAccChargeData(recvparam.dbAccChargeDatas);
            if (GeneralWnd<AccChargeWnd>.m_Self != null)
            {
                GeneralWnd<AccChargeWnd>.m_Self.RefreshUI();
            }

            if (recvparam.cResult == 0)
            {
                // Item data is loaded only when the reply carries updated items.
                if (recvparam.UpdateItem.Length > 0)
                {
                    GData.PlayerParams.LoadItemData(recvparam.UpdateItem);
                }
                // The popup text is string 5110 followed directly by the server's pRewardString.
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5110).pString + recvparam.pRewardString);
                return;
            }
            else if (recvparam.cResult == 2)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4807).pString);              
                return;
            }
            else if (recvparam.cResult == 3)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4806).pString);              
                return;
            }
            else if (recvparam.cResult == 4)
            {
                SendNote( _GAMEDATA_<uint, _STRINGDATA_>.GetData(7622).pString); 
                return;
            }
          
        }
        /// <summary>
        /// Follows the same steps and result codes as the accumulated charge gift handler, but
        /// works on the shopping charge list and window.
        /// </summary>
        public void M2C_GetShoppingChargeGiftFunc(TELRELIN.Network.ProtocolBase protocol)
        {
            M2C_GetShoppingChargeGift recvparam = new M2C_GetShoppingChargeGift();
            recvparam.Unpack(protocol.Data);
            ShoppingChargeWnd.LoadAccShoppingCharge(recvparam.shoppingChargeGifts);
            if (recvparam.cResult == 1)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(7622).pString);
                return;
            }

            GData.PlayerParams.m_SelfData.nAccPoints = recvparam.nAccPoints;
            GData.PlayerParams.SetAccResData(recvparam.accResData);
            GData.PlayerParams.SetPointsData(recvparam.aPointsData);
            GData.PlayerParams.LoadShoppingChargeData(recvparam.dbShoppingChargeDatas);
            ReFreshUIData();
            GData.PlayerParams.LoadShoppingChargeData(recvparam.dbShoppingChargeDatas);
            if (GeneralWnd<ShoppingChargeWnd>.m_Self != null)
            {
                GeneralWnd<ShoppingChargeWnd>.m_Self.RefreshUI();
            }

            if (recvparam.cResult == 0)
            {
                if (recvparam.UpdateItem.Length > 0)
                {
                    GData.PlayerParams.LoadItemData(recvparam.UpdateItem);
                }
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5110).pString + recvparam.pRewardString);
                return;
            }
            else if (recvparam.cResult == 2)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4807).pString);
                return;
            }
            else if (recvparam.cResult == 3)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4806).pString);
                return;
            }
            else if (recvparam.cResult == 4)
            {
                SendNote(_GAMEDATA_<uint, _STRINGDATA_>.GetData(7622).pString);
                return;
            }
        }

		/// <summary>
		/// Replaces the player's own data with the server copy and redraws the shared UI values.
		/// </summary>
		public void M2C_ModifyFlag(TELRELIN.Network.ProtocolBase protocol)
		{
            M2C_ModifyFlag recvparam = new M2C_ModifyFlag();
            recvparam.Unpack(protocol.Data);
            GData.PlayerParams.LoadSelfData(recvparam.selfData);
            ReFreshUIData();
		}
		
		public void M2C_MARQUEE_DATAFunc(M2C_MARQUEE_DATA recvparam)
		{
			MarqueeWnd.AddMarquee(recvparam.marquee);
		}
		
		
		/// <summary>
		/// Stores the system switch bits. If the event window is open and the monthly login switch
		/// is now off, the main window is reopened.
		/// </summary>
		public void M2C_SNSwitchFunc(M2C_SNSwitch recvparam)
		{
			GData.PlayerParams.m_lSystemSwitch = recvparam.lSystemSwitch;
			
			if (GeneralWnd<EventWnd>.m_Self != null)
			{
				if(!GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ACTIVITY_MONTH_LOGIN))
				{
					//签到关闭，主界面重新打开
					MainScreen.self.OpenMainWnd();
				}
			}
		}
		
		/// <summary>
		/// Handles the share result. Results 0, 1 and 3 show notes; results 2 and 3 also change
		/// nReviewTimes, but only for the JP and JPT countries.
		/// </summary>
		public void M2C_FBShareFunc(M2C_FBShare recvparam)
		{
			
			switch (recvparam.cResult)
			{
			case 0:
				//点赞成功
				SendNote(_STRINGDATA_.GetString(218));
				break;
			case 1:
				//“点赞失败
				SendNote(_STRINGDATA_.GetString(219));
				break;
			case 3:
				//“没有权限点赞
				SendNote(_STRINGDATA_.GetString(221));	
				if(GData.GetCountry() == GameMainObject.Country.JP
				    ||GData.GetCountry() == GameMainObject.Country.JPT)
				{
					// Result 3 sets the count to a fixed 3, while result 2 adds one to it.
					GData.PlayerParams.m_SelfData.nReviewTimes = 3;
				}
				break;
			case 2:
				//FB点赞第二次以后发这个00
				if((GData.GetCountry() == GameMainObject.Country.JP
				    ||GData.GetCountry() == GameMainObject.Country.JPT))
				{
					GData.PlayerParams.m_SelfData.nReviewTimes ++;
				}
				break;
				
			}
		}
		
		
		public void M2C_UpdateHeroFunc(M2C_UpdateHero recvparam)
		{
		}
		
		public void M2C_FinishKnockAchievementFunc(M2C_FinishKnockAchievement recvparam)
		{
		}
		
		
		/// <summary>
		/// Handles putting equipment on a hero. Only result 5 changes local data; results 1 to 4
		/// and 6 only show notes.
		/// </summary>
		public void M2C_EquipItemFunc(M2C_EquipItem recvparam)
		{
			switch (recvparam.cResult)
			{
			case 5:
				//穿装备成功
				SendNote(1255);
				// Resources are set and the UI redrawn before the hero is updated. The hero is
				// wrapped in a one-element array because UpdateHeroData takes an array.
				GData.PlayerParams.SetAccResData(recvparam.accResData);
				ReFreshUIData();
				GData.PlayerParams.UpdateHeroData(new DB_HERO_DATA[] 
                {
                    recvparam.aHeroDBData
                });
				// The equip change window is initialised with the updated hero and the slot type
				// from the reply.
				GeneralWnd<EquipChangeWnd>.m_Self.Init(recvparam.aHeroDBData, recvparam.cEquipType);
				break;
			case 2:
				//没有武将或没有装备
				SendNote(1249);
				break;
			case 3:
				//武将等级不够
				SendNote(1251);
				break;
			case 1:
				//剩余包裹不足
				SendNote(1248);
				break;
			case 4:
				//“该位置已有装备
				SendNote(1252);
				break;
			case 6:
				SendNote(4317);
				break;

			}
		}
		
		/// <summary>
		/// Handles upgrading a hero's equipment. On success it reports the stat gains, then stores
		/// the new resources and hero and updates the upgrade window.
		/// </summary>
		public void M2C_SmithEquipFunc(M2C_SmithEquip recvparam)
		{
			//锻造武将的装备
			switch (recvparam.cResult)
			{
			case 5:
				//锻造武将的装备成功
				if (GeneralWnd<EquipUpgradeWnd>.m_Self != null 
					&& GeneralWnd<EquipUpgradeWnd>.m_Self.gameObject.activeInHierarchy) 
				{
					// Only calls the window when it exists and is active in the hierarchy.
					GeneralWnd<EquipUpgradeWnd>.m_Self.AfterM2C_SmithEquip(1);
				}
				
				// The total of every upgrade status decides between the no-gain note and the gain
				// popup.
				uint allStatus = 0;
				
				foreach (uint status in recvparam.uUpgradeStatus)
				{
					allStatus += status;
				}
				
				if (allStatus == 0)
				{
					SendNote(1272);
				}
				else
				{
					
					string stringStar = string.Empty;
					// Reads the first four statuses, so uUpgradeStatus needs at least four
					// entries. Each nonzero status adds a line such as "label + 2".
					stringStar += recvparam.uUpgradeStatus[0] == 0 ? string.Empty : "\n" + _STRINGDATA_.GetString(1244) + " + " + recvparam.uUpgradeStatus[0];
					stringStar += recvparam.uUpgradeStatus[1] == 0 ? string.Empty : "\n" + _STRINGDATA_.GetString(1242) + " + " + recvparam.uUpgradeStatus[1];
					stringStar += recvparam.uUpgradeStatus[2] == 0 ? string.Empty : "\n" + _STRINGDATA_.GetString(1243) + " + " + recvparam.uUpgradeStatus[2];
					stringStar += recvparam.uUpgradeStatus[3] == 0 ? string.Empty : "\n" + _STRINGDATA_.GetString(1245) + " + " + recvparam.uUpgradeStatus[3];
					// Picks the popup title. For example, statuses 1, 0, 2, 0 give a total of 3;
					// with uBouns 2 the title is string 1271, and with uBouns 3 it is string 1256.
					if (allStatus > recvparam.uBouns)
					{
						//魔法闪亮闪亮
						AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1490), _STRINGDATA_.GetString(1271) + stringStar);
					}
					else
					{
						AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1490), _STRINGDATA_.GetString(1256) + stringStar);
					}
					// The new hand step 22 is shown only while the upgrade-finished new hand flag
					// is not yet set.
					if(!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG._NEWHAND_UPGRADE_FINISH))
					{
						NewHandWnd.ShowNewHand(22);
					}
				}
				// These updates run after the message for every success, including the zero-gain
				// case.
				GData.PlayerParams.SetAccResData(recvparam.accResData);
				ReFreshUIData();
				GData.PlayerParams.UpdateHeroData(new DB_HERO_DATA[] {recvparam.aHeroDBData});
				GeneralWnd<EquipUpgradeWnd>.m_Self.UpdateData(recvparam.aHeroDBData,recvparam.cEquipType);
				break;
			case 2:
				//没有武将或装备
				SendNote(1249);
				break;
			case 4:
				//没有改装备
				SendNote(1257);
				break;
			case 1:
				//内存不足
				SendNote(1248);
				break;
			case 3:
				//该装备已经最头号
				SendNote(1258);
				break;
			case 6:
				SendNote(4317);
				break;
			}
		}
		/// <summary>
		/// 我要吃武将
		/// </summary>
		/// <param name="recvparam"></param>
		public void M2C_FireHeroFunc(M2C_FireHero recvparam)
		{
			//吃武将成功
			if (MainScreen.self.m_MeltingPotWnd != null && MainScreen.self.m_MeltingPotWnd.gameObject.activeInHierarchy) 
			{
				// Tells the melting pot window about the eat only when the window is open and
				// active.
				MainScreen.self.m_MeltingPotWnd.AfterM2C_EatHero(1);
			}

			GData.PlayerParams.SetAccResData(recvparam.aAccResData);
			ReFreshUIData();
			// Passes -1 when the hero list is full and 0 otherwise.
			CountObj.ShowCountObj(CountObj.CountType.HeroUpCount, GData.PlayerParams.IsHeroFull()? -1:0);

			//支付了金币，重新更新金币显示
			if(MainScreen.self.m_MeltingPotWnd != null)
			{
				// This runs after the resources are set above, so the money block reads the new
				// amount.
				MainScreen.self.m_MeltingPotWnd.InitForMoneyBlock();	
			}
		}
		
		
		
		public void M2C_GetFriendDatasFunc(M2C_GetFriendDatas recvparam) 
		{
			GData.PlayerParams.LoadFriendData(recvparam.friendDatas);
		}
		
		public void M2C_GetTechDataFunc(M2C_GetTechData recvparam)
		{
			GData.PlayerParams.LoadTechData(recvparam.allTechDBData);
		}
		
		public void M2C_LoadAnnouncesFunc(M2C_LoadAnnounces recvparam)
		{
			// The announcements are stored before the window's Init runs, so Init sees the new
			// list.
			GData.PlayerParams.LoadAnnounce(recvparam.aAnnounces);
			if (MainScreen.self.m_AnnounceWnd != null)
			{
				MainScreen.self.m_AnnounceWnd.Init();
			}
		}
		
		//扫荡
		public void M2C_RaidsFunc(M2C_Raids recvparam)
		{
			// On success the raid results are applied; every other result shows note 5323.
			if (recvparam.GetAndSetResult == M2C_Raids.RESULT.Success)
			{
				GData.PlayerParams.SetAccResData(recvparam.accResData);
				// Each reward item is passed to UpdateItem on its own, and the new heroes are then
				// added as one array.
				foreach (DB_ITEM_DATA itemData in recvparam.addRewardItems)
				{
					GData.PlayerParams.UpdateItem(itemData);
				}
				GData.PlayerParams.UpdateHeroData(recvparam.addHeros);
				ReFreshUIData();
				
				// The window is created, then parented and placed at the popup depth and
				// activated. SetData runs before PlayAnim, so the animation plays over the raid
				// data.
				GeneralWnd<RaidsResultWnd>.Create("RaidsResultWnd", "ResGUI/BattleWnd/");
				GeneralWnd<RaidsResultWnd>.m_Self.transform.parent = GData.m_MainPanel.transform;
				GeneralWnd<RaidsResultWnd>.m_Self.transform.localPosition = new Vector3(0,0,-1500);
				GeneralWnd<RaidsResultWnd>.m_Self.gameObject.SetActive(true);
				GeneralWnd<RaidsResultWnd>.m_Self.SetData(recvparam);
				GeneralWnd<RaidsResultWnd>.m_Self.PlayAnim(true);
			}
			else
			{
				//战斗数据错误,请重新登入游戏
				SendNote(5323);
			}
		}
		public void M2C_GetCHVIPBounsDataFunc(M2C_GetCHVIPBounsData recvparam)
		{
			// The bonus data is always stored; which windows are refreshed depends on the country.
			GData.PlayerParams.m_CHVIPBounsData = recvparam.CHVIPBounsData;
			if(GData.GetCountry() == GameMainObject.Country.CH
				|| GData.GetCountry() == GameMainObject.Country.CHT
					|| GData.GetCountry() == GameMainObject.Country.CHL)
			{
				if(GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd != null)
				{
					// The remaining count is the guild money tree count plus the VIP bonus money
					// tree times. For example, 2 and 1 give 3.
					GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd.m_RemainTimes.text = string.Format(_STRINGDATA_.GetString(5496),(GData.PlayerParams.m_GuildMyInfo.cMoneyTreeCount +GData.PlayerParams.m_CHVIPBounsData.nMoneyTreeTimes)) ;
				}
				if(MainScreen.self.m_DrawCardWnd != null)
				{
					MainScreen.self.m_DrawCardWnd.UpdateVipGetFreeTime();
				}
			}
			else if(GData.GetCountry() == GameMainObject.Country.TW
			        || GData.GetCountry() == GameMainObject.Country.TWT)
			{
				//tw的摇钱树走系统开关
				if(GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.MONTHCARD))
				{
					if(GeneralWnd<GuildWnd>.m_Self != null && GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd != null)
					{
						GeneralWnd<GuildWnd>.m_Self.m_GuildMoneyTreeWnd.m_RemainTimes.text = string.Format(_STRINGDATA_.GetString(5496),(GData.PlayerParams.m_GuildMyInfo.cMoneyTreeCount +GData.PlayerParams.m_CHVIPBounsData.nMoneyTreeTimes)) ;
					}
				}
			}
		}
		//TVIP检查后发的
		public void M2C_CheckDropRateFunc(M2C_CheckDropRate recvparam)
		{
			// Only result 0 stores the shop flag and asks the player. Choosing yes calls
			// GetRandomShopData; no has no callback.
			if(recvparam.cResult == 0)
			{
				GData.PlayerParams.m_DBShopFlag = recvparam.aDBShopFlag;
				
				string strMoney = TELRELIN.GameData._STRINGDATA_.GetString(3701);
                string strMessage = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(3703), strMoney);
				AlertYesNo.Create(GData.m_MainPanel.transform,new Vector3(0,0,-1500),
					strMessage, new AlertYesNo.OnCallBack(MainScreen.self.GetRandomShopData), null, string.Empty, string.Empty, false, false, false);

			}
		}
		//抽卡刷新后发包 vip检测VIP没有等级的时候 走老条件
		public void M2C_GetShopFlagFunc(M2C_GetShopFlag recvparam)
		{
			GData.PlayerParams.m_DBShopFlag = recvparam.DbShopFlag;
		}
		public void M2C_GetDrawCardListFunc(M2C_GetDrawCardList recvparam)
		{
			if(MainScreen.self.m_DrawCardWnd != null)
			{
				// The menu window is created first because the next line reads m_DrawHeroMenuWnd
				// from the draw card window.
				MainScreen.self.m_DrawCardWnd.CreateDrawHeroMenuWnd(recvparam.cDrawCardType);
				MainScreen.self.m_DrawCardWnd.m_DrawHeroMenuWnd.CreateHeroBall(recvparam.uDrawCardList,recvparam.cDrawCardType,recvparam.nProbs);
			}
		}
		
		public void M2C_BuyPvPArticleFunc(M2C_BuyPvPArticle recvparam)
		{
			// On success the PvP data is stored and the point labels are updated in the open
			// windows. The back key plays only when the map window exists.
			if(recvparam.result == 0)
			{
				GData.PlayerParams.m_MyPvPBattleData = recvparam.playerPvPData;
				if(GeneralWnd<MapWnd>.m_Self != null)
				{
					if(GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
						GeneralWnd<MapWnd>.m_Self.m_PvPWnd.m_PvPBonusPointLabel.text = GData.PlayerParams.m_MyPvPBattleData.iPvPPoint.ToString();
					if(GeneralWnd<PvPShopWnd>.m_Self != null)
						GeneralWnd<PvPShopWnd>.m_Self.m_PvPPoint.text = GData.PlayerParams.m_MyPvPBattleData.iPvPPoint.ToString();
					
					MainScreen.self.m_BackKeys.PlayBack();
				}
			} 
			else
			{
				// On failure, note 5323 is shown and the back key always plays.
				SendNote(5323);
				MainScreen.self.m_BackKeys.PlayBack();
			}
		}
	}
}
