/*
 * Defines a record keyed by its sku string instead of a numeric ID, with Load passing that key
 * function to the base loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
	public class _IAB_:_GAMEDATA_<string,_IAB_>
	{
		/// <summary>
		/// Stores the sku in the out key and returns false when it is the empty string.
		/// </summary>
		static private KeyFunc KeyFun = delegate(out string key)
		{
			return (key = GetString("sku")) != string.Empty;
		};

		public enum Type : int
		{
			GooglePlay = 1,
            MyCard,
            AppStore,
            T_POINT,
		}

		public string pSku = GetString("sku");
		public int nIcon = GetInt("icon");
		public Type type = (Type)GetByte("type");
		public string pName = GetString("name");
        public int nPrice = GetInt("price");
		public int nPoint = GetInt("point");
		public int nFreePoint = GetInt("free_point");
		public int nFirstAccCharge = GetInt("first_acccharge");

		public static void Load(List<Hashtable> Data_list)
		{
			
			if (null == Data_list)
				return;
			
			Load(Data_list, KeyFun);
			
		}
	}
}
