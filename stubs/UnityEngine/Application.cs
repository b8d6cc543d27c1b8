// Stand-in for UnityEngine's Application, RuntimePlatform and NetworkReachability: settable paths/platform for the host; Quit sets EngineHost.QuitRequested.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string _persistentDataPath;

		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null) _persistentDataPath = Path.Combine(Path.GetTempPath(), "GamePersistentData");
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		/// <summary>
		/// Platform and version are settable in this stub, while Unity's are read-only.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static string version { get; set; } = "1.0";
		// The web player's page URL (its query holds settings); empty outside a browser.
		public static string srcValue { get; set; } = "";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Only prints the URL to the console, while Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		public static void Quit()
		{
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			foreach (var mb in MonoBehaviour.all.ToArray())
				if (!mb.destroyed) mb.Call("OnApplicationQuit");
		}
	}
}
