using TELRELIN.Debug.Loggers;

namespace TELRELIN.Debug
{
	/// <summary>
	/// 日誌: 初始化時指定輸出目標
	/// </summary>
	public class Logger
	{
		private static Logger m_Instance = new Logger();

		private ILogTarget m_Target;

		public static Logger Instance
		{
			get { return m_Instance; }
		}

		public void Initialize(ILogTarget target)
		{
			m_Target = target;
		}
	}
}
