/*
 * Handles server replies for the daily gift, in-app purchases, PvP, PvE, item codes and invite
 * codes on the main task. Each handler unpacks the raw protocol bytes into its own message type,
 * and most of them branch on a result code. On success a handler writes the server's state into
 * GData.PlayerParams and then refreshes whichever window is open, usually found through a static
 * m_Self reference. On failure it shows a note chosen by numeric string ID. The PvP start and
 * replay paths turn DB_HERO_DATA into CHeroData through the same slot mapping, while PvE battle
 * setup goes through CreatePvECHero so that stored HP and SP carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.Battle;
using TELRELIN.Tasks.Base;
using Oblefen;

namespace Oblefen.Tasks
{
	public partial class MainTask : Task
	{
		/// <summary>
		/// Stores the gift data and only raises a static flag on MainWnd; the gift window is not
		/// opened here.
		/// </summary>
		public void M2C_GetDailyGift(ProtocolBase protocol)
		{
			M2C_GetDailyGift cProtocol = new M2C_GetDailyGift();
			cProtocol.Unpack(protocol.Data);

			GData.PlayerParams.UpdateDailyGift(cProtocol);
			MainWnd.m_bShowDailyGiftWnd = true;
		}
		
		/// <summary>
		/// On success this acknowledges the purchase tokens, updates points and account points,
		/// refreshes the player info, and drops the matching pending purchases. The failure branch
		/// does nothing.
		/// </summary>
		public void M2C_InAppBilling(ProtocolBase protocol)
		{
			M2C_InAppBilling cProtocol = new M2C_InAppBilling();
			
			cProtocol.Unpack(protocol.Data);

			if (cProtocol.bSuccess == true)
			{
				Native.AskToConfirm(cProtocol.pToken);

				GData.PlayerParams.SetPointsData(cProtocol.pointsData);
				GData.PlayerParams.m_SelfData.nAccPoints = cProtocol.nAccPoints;

				MainScreen.self.RefreshPlayerInfo();

				foreach (string token in cProtocol.pToken)
				{
					// FindIndex returns -1 when no pending entry carries this token, so the range
					// check skips tokens the client never recorded. Only the first match for each
					// token is removed.
					int idx = BuyPointWnd.m_Iabs.FindIndex(iab => iab.pToken == token);
					if (idx >= 0 && idx < BuyPointWnd.m_Iabs.Count)
					{
						BuyPointWnd.m_Iabs.RemoveAt(idx);
					}
				}

				// Save writes the cleared flag to storage straight away, so it persists even if
				// the app exits before a later save.
				PlayerPrefs.SetString("CheckToUpdatePoint", "false");
				PlayerPrefs.Save();

				// The pending list has already been updated, so an open buy window is told to
				// redraw its purchase state; nothing is redrawn when that window is closed.
				if (GeneralWnd<BuyPointWnd>.m_Self != null)
				{
					GeneralWnd<BuyPointWnd>.m_Self.UpdatePurchaseState();
				}
			}
			else
			{

			}
		}

		public void M2C_GetPvPBattleData(ProtocolBase protocol)
		{
			M2C_GetPvPBattleData cProtocol = new M2C_GetPvPBattleData();
			
			cProtocol.Unpack(protocol.Data);

			// Result 0 stores the defender list and passes the player's own PvP data to the
			// window. Any other result sends an open PvP window to its edit view through
			// GoPvPEditWnd(true).
			switch (cProtocol.result)
			{
			case 0:
				// The defender list is stored even when no PvP window is open, so it is there when
				// the window is next built.
				GData.PlayerParams.m_PvPBattleDefenders = cProtocol.defenderPvPDatas;
				if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
				{
					GeneralWnd<MapWnd>.m_Self.m_PvPWnd.SetDefenders(cProtocol.playerPvPData);
				}
				break;
			default:
				if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
				{
					GeneralWnd<MapWnd>.m_Self.m_PvPWnd.GoPvPEditWnd(true);
				}
				break;
			}
		}

		public void M2C_SetPvPTeam(ProtocolBase protocol)
		{
			M2C_SetPvPTeam cProtocol = new M2C_SetPvPTeam();
			
			cProtocol.Unpack(protocol.Data);

			// The success path matches M2C_GetPvPBattleData, but any failure result is ignored
			// without a note.
			switch (cProtocol.result)
			{
			case 0:
				GData.PlayerParams.m_PvPBattleDefenders = cProtocol.defenderPvPDatas;
				if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
				{
					GeneralWnd<MapWnd>.m_Self.m_PvPWnd.SetDefenders(cProtocol.playerPvPData);
				}
				break;
			default:
				break;
			}
		}

		public void M2C_BuyPvPBattleCount(ProtocolBase protocol)
		{
			M2C_BuyPvPBattleCount cProtocol = new M2C_BuyPvPBattleCount();
			
			cProtocol.Unpack(protocol.Data);

			// Result 0 replaces the player's PvP data and account resources, refreshes the UI,
			// updates an open PvP window and confirms with a note. Results 1 to 4 each show their
			// own note, and any other result is ignored.
			switch (cProtocol.result)
			{
			case 0:
				GData.PlayerParams.m_MyPvPBattleData = cProtocol.playerPvPData;
				GData.PlayerParams.SetAccResData(cProtocol.aAccResData);
				ReFreshUIData();
				if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
				{
					GeneralWnd<MapWnd>.m_Self.m_PvPWnd.BuyBattleCount();
				}
				SendNote((uint)8234);
				break;
			case 1:
				SendNote((uint)8235);
				break;
			case 2:
				SendNote((uint)8236);
				break;
			case 3:
				SendNote((uint)8237);
				break;
			case 4:
				SendNote((uint)1216);
				break;
			default:
				break;
			}
		}

		public void M2C_StartPvPBattle(ProtocolBase protocol)
		{
			M2C_StartPvPBattle cProtocol = new M2C_StartPvPBattle();
			
			cProtocol.Unpack(protocol.Data);

			switch (cProtocol.result)
			{
			case 0:
				List<CHeroData> cPlayers = new List<CHeroData>();
				List<CHeroData> cDefenders = new List<CHeroData>();
				// Flags 128, 256, 512 and 1024 are tested in that order and give slot indices 0,
				// 2, 1 and 3; the first set bit wins. For example uFlag 768 (256|512) gives index
				// 2, and a hero with none of these bits stays at 0.
				foreach (DB_HERO_DATA aOppoRoles in cProtocol.pPvPBattle.cPlayerHeros)
				{
					CHero CHeroData;
					int index = 0;
					if ((aOppoRoles.uFlag & 128u) != 0)
						index = 0;
					else if ((aOppoRoles.uFlag & 256u) != 0)
						index = 2;
					else if ((aOppoRoles.uFlag & 512u) != 0)
						index = 1;
					else if ((aOppoRoles.uFlag & 1024u) != 0)
						index = 3;
					
					// Player heroes take their tech bonus from uPlayerTechDataIDs and
					// TeamIndex(false); defenders below use the defender tech IDs and
					// TeamIndex(true).
					CHeroData = new CHero(aOppoRoles, _WORKSHOPDATA_.GetTechBonus(cProtocol.pPvPBattle.uPlayerTechDataIDs), index, BattleCalc.TeamIndex(false));
					cPlayers.Add(CHeroData.GetCHeroData);
				}
				
				foreach (DB_HERO_DATA aOppoRoles in cProtocol.pPvPBattle.cDefenderHeros)
				{
					CHero CHeroData;
					int index = 0;
					if ((aOppoRoles.uFlag & 128u) != 0)
						index = 0;
					else if ((aOppoRoles.uFlag & 256u) != 0)
						index = 2;
					else if ((aOppoRoles.uFlag & 512u) != 0)
						index = 1;
					else if ((aOppoRoles.uFlag & 1024u) != 0)
						index = 3;
					
					CHeroData = new CHero(aOppoRoles, _WORKSHOPDATA_.GetTechBonus(cProtocol.pPvPBattle.uDefenderTechDataIDs), index, BattleCalc.TeamIndex(true));
					cDefenders.Add(CHeroData.GetCHeroData);
				}

				// Along with both hero arrays, the battle seed and the server's win/lose flag and
				// rank change go to the battle window, so the fight is set up from server data.
				MainScreen.self.BeforeOpenPvPBattleWnd(cPlayers.ToArray(), cDefenders.ToArray(), cProtocol.pPvPBattle.uPlayerTechDataIDs, cProtocol.pPvPBattle.uDefenderTechDataIDs, cProtocol.pPvPBattle.nSeed, cProtocol.bWinOrLose, cProtocol.iChangeRank);
				
				break;
			case 1:
				SendNote((uint)8221);
				break;
			// Result 2 also brings in a fresh defender list and pushes it to an open PvP window
			// after the note.
			case 2:
				SendNote((uint)8222);
				GData.PlayerParams.m_PvPBattleDefenders = cProtocol.defenderPvPDatas;
				if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
				{
					GeneralWnd<MapWnd>.m_Self.m_PvPWnd.SetDefenders(cProtocol.playerPvPData);
				}
				break;
			case 3:
				SendNote((uint)8223);
				break;
			case 4:
				SendNote((uint)8224);
				break;
			case 5:
				SendNote((uint)8225);
				break;
			case 6:
				SendNote((uint)8226);
				break;
			default:
				break;
			}
		}

		public void M2C_GetPvPReview(ProtocolBase protocol)
		{
			M2C_GetPvPReview cProtocol = new M2C_GetPvPReview();
			
			cProtocol.Unpack(protocol.Data);

			if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
			{
				// The review array is converted to a List before it is handed to the window.
				GeneralWnd<MapWnd>.m_Self.m_PvPWnd.ShowBattleReveiw(cProtocol.cPvPReviewDatas.ToList());
			}
		}

		public void M2C_SelectPvPReview(ProtocolBase protocol)
		{
			M2C_SelectPvPReview cProtocol = new M2C_SelectPvPReview();
			
			cProtocol.Unpack(protocol.Data);

			// A stored review holds a serialized battle, which Parse turns back into
			// PVP_CREATE_BATTLE. Both teams are then rebuilt with the same flag-to-slot mapping
			// and tech bonuses as a live PvP start.
			if (cProtocol.result)
			{
				PVP_CREATE_BATTLE pPvPBattle = new PVP_CREATE_BATTLE();
				pPvPBattle.Parse(cProtocol.cPvPReviewData.pBattle);

				List<CHeroData> cPlayers = new List<CHeroData>();
				List<CHeroData> cDefenders = new List<CHeroData>();
				foreach (DB_HERO_DATA aOppoRoles in pPvPBattle.cPlayerHeros)
				{
					CHero CHeroData;
					int index = 0;
					if ((aOppoRoles.uFlag & 128u) != 0)
						index = 0;
					else if ((aOppoRoles.uFlag & 256u) != 0)
						index = 2;
					else if ((aOppoRoles.uFlag & 512u) != 0)
						index = 1;
					else if ((aOppoRoles.uFlag & 1024u) != 0)
						index = 3;
					
					CHeroData = new CHero(aOppoRoles, _WORKSHOPDATA_.GetTechBonus(pPvPBattle.uPlayerTechDataIDs), index, BattleCalc.TeamIndex(false));
					cPlayers.Add(CHeroData.GetCHeroData);
				}
				
				foreach (DB_HERO_DATA aOppoRoles in pPvPBattle.cDefenderHeros)
				{
					CHero CHeroData;
					int index = 0;
					if ((aOppoRoles.uFlag & 128u) != 0)
						index = 0;
					else if ((aOppoRoles.uFlag & 256u) != 0)
						index = 2;
					else if ((aOppoRoles.uFlag & 512u) != 0)
						index = 1;
					else if ((aOppoRoles.uFlag & 1024u) != 0)
						index = 3;
					
					CHeroData = new CHero(aOppoRoles, _WORKSHOPDATA_.GetTechBonus(pPvPBattle.uDefenderTechDataIDs), index, BattleCalc.TeamIndex(true));
					cDefenders.Add(CHeroData.GetCHeroData);
				}
				
				// The outcome and ranking come from the saved review record rather than from a new
				// result.
				MainScreen.self.BeforeOpenPvPBattleWnd(cPlayers.ToArray(), cDefenders.ToArray(), pPvPBattle.uPlayerTechDataIDs, pPvPBattle.uDefenderTechDataIDs, pPvPBattle.nSeed, cProtocol.cPvPReviewData.bResult, cProtocol.cPvPReviewData.iRankingInt);
			}
			else
			{
			}
		}

		public void M2C_PvEData(ProtocolBase protocol)
		{
			M2C_PvEData cProtocol = new M2C_PvEData();
			cProtocol.Unpack(protocol.Data);
			// Result 0 stores the PvE data and opens the PvE window; results 1 and 2 show notes.
			switch (cProtocol.iResult)
			{
			case 0:
				GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
				MainScreen.self.OpenPvEWnd();
				break;
			case 1:
				SendNote((uint)8308);
				break;
			case 2:
				SendNote((uint)8309);
				break;
			default:
				break;
			}
		}

		public void M2C_PvEReset(ProtocolBase protocol)
		{
			M2C_PvEReset cProtocol = new M2C_PvEReset();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// The reset data and hero data are stored only while the PvE window is open;
				// otherwise the reply is dropped.
				if (GeneralWnd<PvEWnd>.m_Self != null)
				{
					GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
					GData.PlayerParams.LoadHeroData(cProtocol.cHeroDats);
					GeneralWnd<PvEWnd>.m_Self.SetPvEWnd();
				}
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)8311);
				break;
			default:
				break;
			}
		}

		public void M2C_PvELoadGuildMember(ProtocolBase protocol)
		{
			M2C_PvELoadGuildMember cProtocol = new M2C_PvELoadGuildMember();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// An empty member list takes this same path. The handler returns before the window
				// is touched.
				if (cProtocol.cMemberObjs.Count() <= 1)
				{	// 길드에 나만 있는 경우
					SendNote((uint)8331);
					return;
				}
				if (GeneralWnd<PvEWnd>.m_Self != null)
				{
					GeneralWnd<PvEWnd>.m_Self.SetGuildMemberObj(cProtocol.cMemberObjs);
				}
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)8312);
				break;
			case 3:
				SendNote((uint)8313);
				break;
			default:
				break;
			}
		}

		public void M2C_PvEEmploymentFriend(ProtocolBase protocol)
		{
			M2C_PvEEmploymentFriend cProtocol = new M2C_PvEEmploymentFriend();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// Hiring a friend changes both the PvE data and account resources, so the UI is
				// refreshed before the PvE window redraws its guild-choice state.
				GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
				GData.PlayerParams.SetAccResData(cProtocol.aAccResData);
				ReFreshUIData();
				if (GeneralWnd<PvEWnd>.m_Self != null)
				{
					GeneralWnd<PvEWnd>.m_Self.SetPvEWndByGuildChoose();
				}
				break;
			case 1:
				SendNote((uint)8314);
				break;
			default:
				break;
			}
		}

		public void M2C_GetGuildCommission(ProtocolBase protocol)
		{
			M2C_GetGuildCommission cProtocol = new M2C_GetGuildCommission();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				GData.PlayerParams.SetAccResData(cProtocol.aAccResData);
				ReFreshUIData();
				// The cost from the reply is passed as an argument for the note text.
				SendNote((uint)8328, new object[]{cProtocol.iCost});
				break;
			case 1:
				SendNote((uint)8329);
				break;
			default:
				break;
			}
		}

		public void M2C_PvECreateBattle(ProtocolBase protocol)
		{
			M2C_PvECreateBattle cProtocol = new M2C_PvECreateBattle();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// PvE heroes come in four named slots, FU, BU, FD and BD, which get indices 0, 1,
				// 2 and 3. A slot whose lUniqID is 0 is skipped, so each side may hold fewer than
				// four heroes.
				List<CHero> cPlayers = new List<CHero>();
				List<CHero> cDefenders = new List<CHero>();
				if (cProtocol.pBattle.cPlayerHeroFU.lUniqID != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cPlayerHeroFU, _WORKSHOPDATA_.GetTechBonus(cProtocol.pBattle.uPlayerTechDataIDs), 0, false);
					cPlayers.Add(CHeroData);
				}

				if (cProtocol.pBattle.cPlayerHeroBU.lUniqID != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cPlayerHeroBU, _WORKSHOPDATA_.GetTechBonus(cProtocol.pBattle.uPlayerTechDataIDs), 1, false);
					cPlayers.Add(CHeroData);
				}
				
				if (cProtocol.pBattle.cPlayerHeroFD.lUniqID != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cPlayerHeroFD, _WORKSHOPDATA_.GetTechBonus(cProtocol.pBattle.uPlayerTechDataIDs), 2, false);
					cPlayers.Add(CHeroData);
				}
				
				if (cProtocol.pBattle.cPlayerHeroBD.lUniqID != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cPlayerHeroBD, _WORKSHOPDATA_.GetTechBonus(cProtocol.pBattle.uPlayerTechDataIDs), 3, false);
					cPlayers.Add(CHeroData);
				}

				// Defenders are also skipped when iPvE_HP is 0, so no defender with 0 HP enters
				// the battle. Defenders get GetTechBonus(null) rather than tech IDs from the
				// reply.
				if (cProtocol.pBattle.cDefenderHeroFU.lUniqID != 0 && cProtocol.pBattle.cDefenderHeroFU.iPvE_HP != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cDefenderHeroFU, _WORKSHOPDATA_.GetTechBonus(null), 0, true);
					cDefenders.Add(CHeroData);
				}
				
				if (cProtocol.pBattle.cDefenderHeroBU.lUniqID != 0 && cProtocol.pBattle.cDefenderHeroBU.iPvE_HP != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cDefenderHeroBU, _WORKSHOPDATA_.GetTechBonus(null), 1, true);
					cDefenders.Add(CHeroData);
				}
				
				if (cProtocol.pBattle.cDefenderHeroFD.lUniqID != 0 && cProtocol.pBattle.cDefenderHeroFD.iPvE_HP != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cDefenderHeroFD, _WORKSHOPDATA_.GetTechBonus(null), 2, true);
					cDefenders.Add(CHeroData);
				}

				if (cProtocol.pBattle.cDefenderHeroBD.lUniqID != 0 && cProtocol.pBattle.cDefenderHeroBD.iPvE_HP != 0)
				{
					CHero CHeroData = CreatePvECHero(cProtocol.pBattle.cDefenderHeroBD, _WORKSHOPDATA_.GetTechBonus(null), 3, true);
					cDefenders.Add(CHeroData);
				}

				// Unlike PvP, only the player's tech IDs and the seed are passed; no defender tech
				// or result goes to the window.
				MainScreen.self.BeforeOpenPvEBattleWnd(cPlayers.ToArray(), cDefenders.ToArray(), cProtocol.pBattle.uPlayerTechDataIDs, cProtocol.pBattle.nSeed);
				
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)8315);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Builds the hero normally, then overrides HP and SP with the stored PvE values. An
		/// iPvE_HP of -1 gives nHPMax, while a value such as 350 sets nHP to 350. SP is always
		/// copied as it is.
		/// </summary>
		private CHero CreatePvECHero(DB_HERO_DATA aDBHero, TechBonus cTechBonu, int index, bool team)
		{
			CHero CHeroData = new CHero(aDBHero, cTechBonu, index, BattleCalc.TeamIndex(team));
			CHeroData.nHP = aDBHero.iPvE_HP == -1 ? CHeroData.nHPMax : aDBHero.iPvE_HP;
			CHeroData.nSP = aDBHero.iPvE_SP;
			return CHeroData;
		}

		public void M2C_PvEGetChest(ProtocolBase protocol)
		{
			M2C_PvEGetChest cProtocol = new M2C_PvEGetChest();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
				string tString = string.Empty;
				// Item names are joined with ", ", and an ID with no item data adds no name.
				for (int i = 0; i < cProtocol.aItemArray.Count(); i++)
				{
					if (i != 0)
						tString += ", ";
					_ITEMDATA_ cDATA = _GAMEDATA_<uint, _ITEMDATA_>.GetData(cProtocol.aItemArray[i]);
					if (cDATA == null) continue;
					tString += cDATA.pName;
				}
				// A nonzero bonus is appended as string 8317, then "*" and the amount; for example
				// a bonus of 3 adds ", " + text + "*3".
				if (cProtocol.iBonus != 0)
					tString += ", " + _STRINGDATA_.GetString(8317) + "*" + cProtocol.iBonus;
				SendNote((uint)8316, new object[]{tString});
				// The PvE window is redrawn after the note so the updated PvE data shows.
				GeneralWnd<PvEWnd>.m_Self.SetPvEWnd();
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)8320);
				break;
			case 3:
				SendNote((uint)8321);
				break;
			default:
				break;
			}
		}

		public void M2C_PvERebirth(ProtocolBase protocol)
		{
			M2C_PvERebirth cProtocol = new M2C_PvERebirth();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// Rebirth replaces both the PvE data and the hero data before the PvE window
				// redraws the player's side.
				GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
				GData.PlayerParams.LoadHeroData(cProtocol.cHeroDats);
				GeneralWnd<PvEWnd>.m_Self.SetMyPvEData();
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)8322);
				break;
			default:
				break;
			}
		}

		public void M2C_PvEChangeDef(ProtocolBase protocol)
		{
			M2C_PvEChangeDef cProtocol = new M2C_PvEChangeDef();
			cProtocol.Unpack(protocol.Data);
			switch (cProtocol.iResult)
			{
			case 0:
				// A defender change costs account resources, so the UI is refreshed. The PvE
				// window then redraws and returns to its main view before the confirmation note.
				GData.PlayerParams.m_MyPvEBattleData = cProtocol.cMyPvEData;
				GData.PlayerParams.SetAccResData(cProtocol.aAccResData);
				ReFreshUIData();
				GeneralWnd<PvEWnd>.m_Self.SetMyPvEData();
				GeneralWnd<PvEWnd>.m_Self.OpenPvEMainWnd();
				SendNote((uint)8340);
				break;
			case 1:
				SendNote((uint)8310);
				break;
			case 2:
				SendNote((uint)4317);
				break;
			case 3:
				SendNote((uint)5323);
				break;
			case 4:
				SendNote((uint)4313);
				break;
			default:
				break;
			}
		}

		public void M2C_GetPvPAndPvEData(ProtocolBase protocol)
		{
			M2C_GetPvPAndPvEData cProtocol = new M2C_GetPvPAndPvEData();
			
			cProtocol.Unpack(protocol.Data);
			// This reply carries no result code, and both stored records are overwritten.
			GData.PlayerParams.m_MyPvPBattleData = cProtocol.playerPvPData;
			GData.PlayerParams.m_MyPvEBattleData = cProtocol.myPvEData;
		}

		public void M2C_GetVitem(ProtocolBase protocol)
		{
			M2C_GetVitem cProtocol = new M2C_GetVitem();
			cProtocol.Unpack(protocol.Data);

			// Result 5 reports a granted item. The other listed results show a note only while
			// EventWnd is open, with a callback that closes that window's alert.
			switch (cProtocol.cSendVitemCardnoResult)
			{
			case 5:
				if (cProtocol.uVitemID > 0)
				{
					string strAdd = string.Empty;
					
					_ITEMDATA_ cdItemdata = _GAMEDATA_<uint, _ITEMDATA_>.GetData(cProtocol.uVitemID);
					
					if (cdItemdata != null)
					{
						// strAdd is still empty here, so the text becomes the item name, then
						// string 117, then "1".
						strAdd += strAdd != string.Empty ? _STRINGDATA_.GetString(116) : cdItemdata.pName + _STRINGDATA_.GetString(117) + "1";
					}
					
					if (strAdd != string.Empty)
					{
						// The note gets the item text and the event name from the reply.
						SendNote(114, new object[]{strAdd, cProtocol.pEventName});
					}
				}
				break;
			case 4:
				if (EventWnd.m_Self != null)
				{
					SendNote(7205, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			case 2:
				if (EventWnd.m_Self != null)
				{
					SendNote(7203, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			case 0:
				if (EventWnd.m_Self != null)
				{
					SendNote(7201, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			case 3:
				if (EventWnd.m_Self != null)
				{
					SendNote(7204, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			case 1:
				if (EventWnd.m_Self != null)
				{
					SendNote(7202, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			case 6:
				if (EventWnd.m_Self != null)
				{
					SendNote(5128, new AlertWnd.OnCallBack(EventWnd.m_Self.CloseAlertWndForSendNote));
				}
				break;
			default:
				break;
			}
		}

		public void M2C_EnterInviteRewardCode(ProtocolBase protocol)
		{
			M2C_EnterInviteRewardCode cProtocol = new M2C_EnterInviteRewardCode();
			cProtocol.Unpack(protocol.Data);

			// While NewHandWnd is open, any failure returns at once, with no note and no
			// InviteRewardWnd update.
			if (NewHandWnd.m_Self != null && cProtocol.cResult != 0)
			{
				return;
			}

			// On success the UI and quest data refresh and an open quest list redraws. The success
			// note is held back while NewHandWnd is open.
			if (cProtocol.cResult == 0)
			{
				ReFreshUIData();
				GData.PlayerParams.LoadQuestData(cProtocol.QuestData);
				if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_QuestWnd != null)
					MainScreen.self.m_QuestWndList.m_QuestWnd.UpdateQuestList();

				if (NewHandWnd.m_Self == null)
				{
					SendNote((uint)5140);
				}
			}
			else if (cProtocol.cResult == 1)
			{
				SendNote((uint)5135);
			}
			else if (cProtocol.cResult == 4)
			{
				SendNote((uint)5136);
			}
			else if (cProtocol.cResult == 2)
			{
				SendNote((uint)5137);
			}
			else if (cProtocol.cResult == 3)
			{
				SendNote((uint)5138);
			}
			else if (cProtocol.cResult == 5)
			{
				SendNote((uint)5139);
			}

			// This is reached for every result when NewHandWnd is closed, and only for success
			// when it is open.
			if (GeneralWnd<InviteRewardWnd>.m_Self != null)
			{
				GeneralWnd<InviteRewardWnd>.m_Self.UpdateList();
			}
		}
	}
}
