/*
 * Holds wave records and groups their IDs by map: Load strips the last two digits of each wave ID
 * to get the map ID and keeps the groups in a static sorted list that GetMapWaves and the min and
 * max helpers read. Each record also decides bubble drops, first whether one drops and then which
 * type, using a caller-supplied System.Random so results follow that generator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Battle;
using TELRELIN.Util;

namespace TELRELIN.GameData 
{
	public class _WAVEDATA_: _GAMEDATA_<_WAVEDATA_>
	{
		private static KeyFunc KeyFun = delegate(out uint key)
		{
			return !(0 == (key = GetUInt("id",0)));

		};


		/// <summary>
		/// Reuses MapData as a group: uID is the map ID and SubList its wave IDs; unlike map
		/// loading, no open flag filters entries.
		/// </summary>
		private static SortedList<uint,MapData> WaveList = new SortedList<uint,MapData>();

		public static void Load(List<Hashtable> Data_list)
		{
			if (null == Data_list)
				return;

			WaveList.Clear();

			Load(Data_list, KeyFun);

			foreach (_WAVEDATA_ wd in _WAVEDATA_.GetDataList())
			{
				// Example: wave 1020301 lands under map 10203.
				uint uKey = wd.id / 100;

				if (WaveList.ContainsKey(uKey))
				{
					WaveList[uKey].SubList.Add(wd.id);
					continue;
				}

				MapData r = new MapData ();

				r.uID = uKey;

				r.SubList.Add(wd.id);

				WaveList.Add(r.uID, r);
			}
		}

		public static uint[] GetMapWaves(uint uMapID)
		{
			if (ContainsMap (uMapID))
			{
				return WaveList[uMapID].SubList.ToArray();
			}

			return new uint[0];
		}

		public static bool ContainsMap(uint uMapID)
		{
			return WaveList.ContainsKey(uMapID);
		}

		public static uint uMinMapID()
		{
			// Keys.Min and Keys.Max throw InvalidOperationException on an empty list, so these
			// need a load with at least one wave record.
			return WaveList.Keys.Min();
		}

		public static uint uMaxMapID()
		{
			return WaveList.Keys.Max();
		}

		public bool DropBubble(System.Random seed)
		{
			// Treats nBubbleProb as a percentage: with the default 15 the rate is 0.15, so a draw
			// of 0.10 drops a bubble and 0.20 does not.
			var rate = nBubbleProb / 100.0f;
			var randomValue = Utility.GetRandomFloat (seed, 0.0f, 1.0f); 
			if (rate >= randomValue)
			{
				return true ;
			}

			return false;
		}

		public CBubble.BubbleType DropBubbleType(System.Random seed)
		{
            // The weight order here, not the field order below, sets the index used by the switch,
            // so the two must change together; with default column values only R, G and B carry
            // weight.
            int nDropIndex = Utility.CumulativeDistribution(seed, new int[] { nBubbleR, nBubbleG, nBubbleB, nBubbleHeal, nBubbleBomb, nBubbleR2, nBubbleG2, nBubbleB2, nBubbleHeal2, nBubbleBomb2 });
			switch (nDropIndex)            
			{
			case 0:
				return CBubble.BubbleType.RED ;
			case 1:
				return CBubble.BubbleType.GREEN ;
			case 2:
				return CBubble.BubbleType.BLUE ;
			case 3:
                return CBubble.BubbleType.HEAL;
            case 4:
                return CBubble.BubbleType.BOMB;
            case 5:
                return CBubble.BubbleType.RED2;
            case 6:
                return CBubble.BubbleType.GREEN2;
            case 7:
                return CBubble.BubbleType.BLUE2;
            case  8:
                return CBubble.BubbleType.HEAL2;
            case  9:
                return CBubble.BubbleType.BOMB2;
			default :
				return CBubble.BubbleType.NONE ;
			}
			
		}

		public int nHeroLv = GetInt("hero_lv");

        public float fItemProb = GetFloat("item_prob");
        public uint uItemID = GetUInt("item_id");

	    public uint uMainHero1 = GetUInt("mhero_1");
		public uint uMainHero2 = GetUInt("mhero_2");
		public uint uMainHero3 = GetUInt("mhero_3");
		public uint uMainHero4 = GetUInt("mhero_4");
		
		public uint uSubHero1 = GetUInt("shero_1");
		public uint uSubHero2 = GetUInt("shero_2");

        public int nBerserkRound = GetInt("berserk_round", 0);

        public int nBubbleProb = GetInt("bubble_prob", 15);
        public int nBubbleR = GetInt("R", 1);
        public int nBubbleR2 = GetInt("R2", 0);
        public int nBubbleG = GetInt("G", 1);
        public int nBubbleG2 = GetInt("G2", 0);
        public int nBubbleB = GetInt("B", 1);
        public int nBubbleB2 = GetInt("B2", 0);
        public int nBubbleHeal = GetInt("Bubble_Heal", 0);
        public int nBubbleHeal2 = GetInt("Bubble_Heal2", 0);
        public int nBubbleBomb = GetInt("Bubble_Bomb", 0);
        public int nBubbleBomb2 = GetInt("Bubble_Bomb2", 0);
	}
}
