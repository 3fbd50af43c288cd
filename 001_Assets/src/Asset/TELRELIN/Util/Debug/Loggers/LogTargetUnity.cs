/*
 * Implements ILogTarget by sending every level to UnityEngine.Debug.Log with a text prefix, so
 * warnings and errors appear as ordinary log entries.
 */
using UnityEngine;

namespace TELRELIN.Debug.Loggers
{
	public class LogTargetUnity : ILogTarget
	{
		public void Notice(string message)
		{
			UnityEngine.Debug.Log("Notice: " + message);
		}

		public void Warning(string message)
		{
			UnityEngine.Debug.Log("Warning: " + message);
		}

		public void Error(string message)
		{
			UnityEngine.Debug.Log("Error: " + message);
		}
	}
}
