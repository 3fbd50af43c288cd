/*
 * Holds area and map records. _MAPDATA_.Load groups every open map under the area number formed by
 * dropping the last two digits of its ID, and MapIndex keeps those two digits. The grouping lives
 * in a static sorted list that only Load fills, so the area helpers reflect the latest load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData 
{
	/// <summary>
	/// Pairs a group ID with the member IDs collected under it; map and wave loading both reuse it.
	/// </summary>
	public class MapData
	{
		public uint uID = 0;
		public List<uint> SubList = new List<uint> ();
	}
	
	public class _AREADATA_: _GAMEDATA_<_AREADATA_>
	{
		/// <summary>
		/// Aliases share the four base values, so MAP and INS_NORMAL equal NORMAL and ELITE equals
		/// BOSS; a byte outside 1 to 4 casts to an unnamed value.
		/// </summary>
		public enum Type : byte
		{
			NORMAL = 1,
			EVENT,
			BOSS,
			NEWHAND,
			MAP = NORMAL, INS_NORMAL = NORMAL, ELITE = BOSS, INS_ELITE = BOSS, ACTIVITY = EVENT, SPECIAL = EVENT, LITTLE_NEW_HAND = NEWHAND,
		}
		
		public string pName = GetString("name");
		
		public byte cOpen = GetByte("open");
		
		public Type type = (Type)GetByte("type");
		
		public uint uPreMap = GetUInt("premap");
		
		public string pIcon = GetString("icon");
		
		public string pPic = GetString("pic");			// pic
		
		public byte cRecommendGroup = GetByte("recommend_group");

		public uint uRecommendHeros = GetUInt("recommend_heros");

		public string pComment = GetString("comment");	// coment
		
		/// <summary>
		/// The body runs after the field initializers, so record 1001 ends up NEWHAND whatever its
		/// type column held.
		/// </summary>
		public _AREADATA_()
		{
			if (id== 1001)
				type = Type.NEWHAND;
		}

		public static List<_AREADATA_> GetAreaData(Type areaType, bool bIncludeNotOpen)
		{
			return _GAMEDATA_<_AREADATA_>.m_datas.Values.ToList().FindAll (
				r => ((r.type == areaType) && (bIncludeNotOpen && r.cOpen != 0 || !bIncludeNotOpen)));
		}
	}
	
	public class _MAPDATA_ : _GAMEDATA_<_MAPDATA_>
	{
		/// <summary>
		/// Writes the id value, read with 0 as its fallback argument, to key and returns false when
		/// it is zero.
		/// </summary>
		static KeyFunc KeyFun = delegate(out uint key)
		{
			return !(0 == (key = GetUInt("id",0)));
		};
		
		
		
		static SortedList<uint,MapData> MapList = new SortedList<uint,MapData>();
		
		public static void Load(List<Hashtable> Data_list)
		{
			
			if (null == Data_list)
				return;
			
			// Clearing first keeps a reload from appending IDs to groups left by the previous
			// load; a null list returns above and keeps the old grouping.
			MapList.Clear();
			
			Load(Data_list, KeyFun);
			
			foreach (_MAPDATA_ md in _MAPDATA_.GetDataList())
			{
				if (md.cOpen <=0)
					continue;

				// Example: map 10203 goes under area 102, and MapIndex gives 3; closed maps were
				// skipped above.
				uint uKey = md.id / 100;
				
				if (MapList.ContainsKey(uKey))
				{
					MapList[uKey].SubList.Add(md.id);
					continue;
				}
				
				MapData r = new MapData ();
				
				r.uID = uKey;
				
				r.SubList.Add(md.id);
				
				MapList.Add(r.uID, r);
			}
			
			
		}
		
		
		public static uint[] GetAreaMaps(uint uAreaID)
		{
			// Returns an empty array for an unknown area so callers can iterate without a null
			// check.
			if (ContainsArea (uAreaID))
			{
				return MapList[uAreaID].SubList.ToArray();
			}
			
			return new uint[0];
		}

        public static bool bLastMapID(uint uMapID)
        {
            uint[] uMapIDs = GetAreaMaps(uMapID / 100);
            if (uMapIDs == null || uMapIDs.Length <= 0)
            {
                return false;
            }
            // True when the ID is the largest open map in its area, e.g. 10203 among 10201 to
            // 10203.
            return (uMapIDs.Max() == uMapID);
        }
        public static string GetBGMName(uint uMapID)
        {
            _MAPDATA_ mapData = GetData(uMapID);
            if (mapData != null)
            {
                switch (mapData.pBattleBg)
                {
                    case "battle_bg_1":
                    case "battle_bg_6":
                        return "09_jp_battle_take01";
                    case "battle_bg_3":
                    case "battle_bg_5":
                        return "11_in_battle_take01";
                    case "battle_bg_2":
                    case "battle_bg_4":
                    default:
                        return "07_ch_battle_take01";
                }
            }
            else
            {
                return "07_ch_battle_take01";
            }
        }
		
		public static bool ContainsArea(uint uAreaID)
		{
			return MapList.ContainsKey(uAreaID);
		}
		
		public static uint uMinAreaID()
		{
			// Enumerable.Min throws InvalidOperationException on an empty key set, so call this
			// only after Load has grouped at least one open map; the same holds for uMaxAreaID.
			return MapList.Keys.Min();
		}
		
		public static uint uMaxAreaID()
		{
			return MapList.Keys.Max();
		}

        public static uint MapIndex(uint uMapID)
        {
            return uMapID % 100;
        }
		
		public uint uMapIndex
		{
			get
			{
				return MapIndex(id);
			}
		}
		
		
		public string pName = GetString("name");
		
		public byte cOpen = GetByte("open");
		
		public string pIcon = GetString("icon");
		
		public string pBattleBg = GetString("battle_bg");
		
		public int nCostAP = GetInt("cost_ap");
        
		public string pComment = GetString("comment");	// coment
		
		public int nPlayerExp = GetInt("player_exp");
		public int nFirstMeltingPotExp = GetInt("first_meltingpot_exp");
		public int nMeltingPotExp = GetInt("meltingpot_exp");
		
		public int nFirstFreePoint = GetInt("first_point");
		
		public int nFirstMoney = GetInt("first_money");
		public int nMoney = GetInt("money");
		
		public uint uEDTalk = GetUInt("edtalk");
		public uint uGiftItem1 = GetUInt("gift_item1");
		public uint uGiftItem2 = GetUInt("gift_item2");
		public uint uGiftItem3 = GetUInt("gift_item3");
		
		public byte poison = GetByte("poison");
		public byte silent = GetByte("silent");
		public byte sleep = GetByte("sleep");
		public byte nosp = GetByte("nosp");
	}
	
}
