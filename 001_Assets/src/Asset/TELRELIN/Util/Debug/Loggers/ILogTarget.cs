namespace TELRELIN.Debug.Loggers
{
	/// <summary>
	/// 日誌輸出目標
	/// </summary>
	public interface ILogTarget
	{
		void Notice(string message);

		void Warning(string message);

		void Error(string message);
	}
}
