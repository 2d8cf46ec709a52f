// Stand-in for UnityEngine.Debug (the log goes to standard output; nothing is drawn).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		/// <summary>
		/// Warnings and errors print as plain lines here; Unity marks their level.
		/// </summary>
		public static void LogWarning(object message)
		{
			Log(message);
		}

		public static void LogError(object message)
		{
			Log(message);
		}

		public static void LogException(Exception exception)
		{
			Log(exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
