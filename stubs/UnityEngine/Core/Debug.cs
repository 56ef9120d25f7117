// Stand-in for Unity's Debug (see README): log lines go to standard output (or to the console command that runs).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Print(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			EngineHost.Print("Warning: " + message);
		}

		public static void LogError(object message)
		{
			EngineHost.Print("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.Print("Exception: " + exception);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}
	}
}
