// Part of the engine's stand-in (UnityEngine): Application, Debug, Screen, Time and Input.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, Landscape = 3 }

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30,
		Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public enum KeyCode { Escape = 27, BackQuote = 96, H = 104 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>
		/// A fixed string, where Unity gives the version set in the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		// The machine's UI language (LANG), as the engine answers the device's.
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "es": return SystemLanguage.Spanish;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "zh": return SystemLanguage.Chinese;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					default: return SystemLanguage.English;
				}
			}
		}
		/// <summary>
		/// Only stored: nothing here paces frames by it, unlike Unity, which caps the frame rate
		/// with it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		// The engine reports whether a network is up; it does not test the internet.
		public static NetworkReachability internetReachability
		{
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static string persistentDataPath
		{
			get
			{
				// GAME_DATA_PATH, when set, replaces the folder, while Unity gives a fixed
				// per-platform folder with no such override.
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cookinggame");
				return path;
			}
		}

		// There is no browser here: the address is printed.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>
		/// Only raises a flag for the host loop; Unity ends the player here.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers != null) handlers(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, "Warning: "); }
		public static void LogError(object message) { Write(message, LogType.Error, "Error: "); }

		internal static void LogException(Exception e)
		{
			string condition = e.GetType().Name + ": " + e.Message;
			Console.WriteLine("Exception: " + condition);
			Application.RaiseLog(condition, e.StackTrace ?? "", LogType.Exception);
		}

		static bool s_inLog;

		static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			if (s_inLog) return;
			s_inLog = true;
			try { Application.RaiseLog(text, new System.Diagnostics.StackTrace(2, false).ToString(), type); }
			finally { s_inLog = false; }
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size of 1080x1920, where Unity reports the real screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static ScreenOrientation orientation { get { return ScreenOrientation.Portrait; } }
	}

	public static class Time
	{
		static float s_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		// One scene is loaded at the start, so this is the time since the start.
		public static float timeSinceLevelLoad { get { return time; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
		}
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineHost.s_keysUp.Contains(key); }
	}
}
