namespace TELRELIN.Debug.Loggers
{
	/// <summary>
	/// 日誌輸出目標 (LogTargetUnity 的 Notice/Warning/Error 沒有呼叫者)
	/// </summary>
	public interface ILogTarget
	{
	}
}
