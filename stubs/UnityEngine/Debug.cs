// Stand-in for the Unity engine: Debug writes to the console with its level, unless
// Debug.logger.logEnabled is turned off (the host's LogWritten still hears every line).
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		public static Logger logger { get; } = new Logger();

		/// <summary>Set by the host to hear every line (tests read the log through it).</summary>
		public static Action<LogType, string> LogWritten;

		public static bool isDebugBuild => true;

		static void Write(LogType type, object message)
		{
			var text = message?.ToString() ?? "Null";
			LogWritten?.Invoke(type, text);
			if (!logger.logEnabled) return;
			var writer = type == LogType.Log ? Console.Out : Console.Error;
			writer.WriteLine("[" + type + "] " + text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}
}
