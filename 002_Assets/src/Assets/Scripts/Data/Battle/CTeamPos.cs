namespace TELRELIN.GameData
{
	/// <summary>
	/// 隊伍站位: Main_1/Main_3 前排, Main_2/Main_4 後排; Main_1/Main_2 上列, Main_3/Main_4 下列; Sub_1/Sub_2 後台
	/// </summary>
	public enum CTeamPos : byte
	{
		None = 0,
		Main_1 = 1,
		Main_2 = 2,
		Main_3 = 3,
		Main_4 = 4,
		Sub_1 = 5,
		Sub_2 = 6,
		POS_NONE = None, POS_NOUSED = None, INVALID = None, CTP_NONE = None, UNKNOW = None, NONE = None,
		// no alias for the other positions: Enum.GetValues(typeof(CTeamPos)) (CTeam.Clear, BattleWnd) must list each once
	}
}
