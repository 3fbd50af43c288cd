using TELRELIN.Debug.Loggers;

namespace TELRELIN.Debug
{
	/// <summary>
	/// 日誌: 初始化時指定輸出目標 (沒有程式經由 Logger 寫日誌, 目標不必留下)
	/// </summary>
	public class Logger
	{
		private static Logger m_Instance = new Logger();

		public static Logger Instance
		{
			get { return m_Instance; }
		}

		public void Initialize(ILogTarget target)
		{
		}
	}
}
