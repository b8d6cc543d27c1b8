/*
 * Every overload funnels into Write with a level of 0, 1 or 2 and a category, so the prefix and
 * time stamp come from one place; the Format variants run string.Format first. Overloads without a
 * category use General, or Error for errors. EnableTimestamps is static and shared by every
 * caller.
 */
using System;

namespace NDF
{
	/// <summary>
	/// The studio's logger: writes to the engine's log, prefixed with an optional time stamp and
	/// the message category.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Some categories exist twice in different casing (General and GENERAL, NETWORK and
		/// Network); they are distinct values and print differently in the prefix.
		/// </summary>
		public enum cat
		{
			General,
			GENERAL,
			UI,
			INFRASTRUCTURE,
			Data,
			Error,
			NETWORK,
			Network,
			FACEBOOK,
			Facebook,
			Social,
			Advertisement,
			ANALYTICS,
			STORE,
			PURCHASE,
			CONFIG,
			WEEKLY_CHALLENGE,
			UNKNOWN
		}

		private static bool _enableTimestamps = true;

		public static bool EnableTimestamps
		{
			get { return _enableTimestamps; }
			set { _enableTimestamps = value; }
		}

		public static void Log(object message) { Write(0, message, cat.General, null); }
		public static void Log(object message, cat category) { Write(0, message, category, null); }
		public static void Log(cat category, object message) { Write(0, message, category, null); }

		public static void LogWarning(object message) { Write(1, message, cat.General, null); }
		public static void LogWarning(object message, cat category) { Write(1, message, category, null); }
		public static void LogWarning(cat category, object message) { Write(1, message, category, null); }
		/// <summary>
		/// Only this overload passes a context object to Write.
		/// </summary>
		public static void LogWarning(object message, cat category, UnityEngine.Object context) { Write(1, message, category, context); }

		public static void LogError(object message) { Write(2, message, cat.Error, null); }
		public static void LogError(object message, cat category) { Write(2, message, category, null); }

		public static void LogFormat(string format, params object[] args) { Write(0, string.Format(format, args), cat.General, null); }
		/// <summary>
		/// Both argument orders exist; with a format string first and a cat second, overload
		/// resolution takes the cat as the category, not as a format argument.
		/// </summary>
		public static void LogFormat(string format, cat category, params object[] args) { Write(0, string.Format(format, args), category, null); }
		public static void LogFormat(cat category, string format, params object[] args) { Write(0, string.Format(format, args), category, null); }

		public static void LogWarningFormat(string format, params object[] args) { Write(1, string.Format(format, args), cat.General, null); }
		public static void LogWarningFormat(string format, cat category, params object[] args) { Write(1, string.Format(format, args), category, null); }
		public static void LogWarningFormat(cat category, string format, params object[] args) { Write(1, string.Format(format, args), category, null); }

		public static void LogErrorFormat(string format, params object[] args) { Write(2, string.Format(format, args), cat.Error, null); }
		public static void LogErrorFormat(string format, cat category, params object[] args) { Write(2, string.Format(format, args), category, null); }

		/// <summary>
		/// Level 0 is a message, 1 a warning, 2 an error. A context object adds its name.
		/// </summary>
		private static void Write(int level, object message, cat category, UnityEngine.Object context)
		{
			// The enum prints by name, e.g. Log("ready", cat.UI) gives "[UI] ready"; a null
			// message leaves only the prefix.
			string text = "[" + category + "] " + message;
			// DateTime.Now is local time, written as hours, minutes, seconds and milliseconds
			// ahead of the category.
			if (_enableTimestamps)
				text = "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + text;
			// The name goes last, e.g. "[UI] ready (Panel)".
			if (context != null)
				text += " (" + context.name + ")";

			// Any level other than 0 or 1 is logged as an error.
			if (level == 0)
				UnityEngine.Debug.Log(text);
			else if (level == 1)
				UnityEngine.Debug.LogWarning(text);
			else
				UnityEngine.Debug.LogError(text);
		}
	}
}
