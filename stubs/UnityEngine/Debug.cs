// Stand-in for the Unity engine: UnityEngine.Debug (one line per message on stdout) and UnityEngine.Assertions.
using System;
using System.Linq;
namespace UnityEngine {
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug {
		[ThreadStatic] static bool s_inHandler;
		static readonly object s_lock = new object();

		internal static void Write(LogType type, string text, string stackTrace) {
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
			lock (s_lock) Console.WriteLine(prefix + (text ?? "Null").Replace("\r", "").Replace('\n', ' '));
			if (s_inHandler) return;
			s_inHandler = true;
			try { Application.RaiseLog(text, stackTrace ?? "", type); }
			catch (Exception e) { lock (s_lock) Console.WriteLine("[Exception] in log handler: " + e.Message); }
			finally { s_inHandler = false; }
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		/// <summary>
		/// The context is ignored here and in the overloads below; in Unity it only links the
		/// message to that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) {
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
			if (exception.StackTrace != null) lock (s_lock) Console.WriteLine("  at " + string.Join(" < ", exception.StackTrace.Trim().Split('\n').Take(4).Select(l => l.Trim().Replace("at ", ""))));
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
namespace UnityEngine.Assertions {
	// src only imports the namespace.
	public static class Assert {
		/// <summary>
		/// A failed check is logged as an Error here, while Unity logs a failed assertion with
		/// LogType.Assert.
		/// </summary>
		public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed. Value was False"); }
	}
}
