namespace TELRELIN.GameData
{
	/// <summary>
	/// 站位與屬性的換算
	/// </summary>
	public static class TransData
	{
		public const float ATTR_DMG_STRONG = 1.5f;	// 屬性相剋 傷害倍數
		public const float ATTR_DMG_WEAK = 0.75f;	// 屬性被剋 傷害倍數

		/// <summary>是否在前排 (Main_1, Main_3)</summary>
		public static bool IsFront(CTeamPos aActPos)
		{
			return aActPos == CTeamPos.Main_1 || aActPos == CTeamPos.Main_3;
		}

		/// <summary>是否在上列 (Main_1, Main_2)</summary>
		public static bool IsUp(CTeamPos aActPos)
		{
			return aActPos == CTeamPos.Main_1 || aActPos == CTeamPos.Main_2;
		}

		/// <summary>屬性傷害倍數: 1 紅 剋 2 綠, 2 綠 剋 3 藍, 3 藍 剋 1 紅</summary>
		public static float AttrDmgScale(byte cActAttrib, byte cTargetAttrib)
		{
			if (cActAttrib < 1 || cActAttrib > 3 || cTargetAttrib < 1 || cTargetAttrib > 3)
				return 1f;
			if (cActAttrib == cTargetAttrib)
				return 1f;
			if (cActAttrib % 3 + 1 == cTargetAttrib)
				return ATTR_DMG_STRONG;
			return ATTR_DMG_WEAK;
		}
	}
}
