// Part of the stand-in for the Unity engine: the application, the log and the download cache.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static string temporaryCachePath { get; internal set; }
		public static bool isPlaying => true;
		// A desktop player: nothing device-only runs.
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				SystemLanguage value;
				return language != "iv" && Enum.TryParse(CultureInfo.GetCultureInfo(language).EnglishName, out value) ? value : SystemLanguage.Unknown;
			}
		}

		// The loop ends at the end of this frame.
		public static void Quit()
		{
			Engine.quitRequested = true;
		}

		// No browser page or web browser here: what was asked is printed.
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("Application.ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	// The engine's cache of downloaded bundles; WWW here keeps none.
	public static class Caching
	{
		public static bool ready => true;
		public static int expirationDelay { get; set; }

		public static bool CleanCache()
		{
			return true;
		}
	}
}
