namespace TELRELIN.DataStructure
{
	/// <summary>
	/// GData.Database 的型別: 遊戲的本地資料庫 (目前沒有內容)
	/// </summary>
	public class Database
	{
	}
}
