// Stand-in for the Unity engine: Application and Screen. The data folders are folders under a run
// folder: $UNITY_RUN_DIR when set, else "run" under the current directory. The player is Android.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		/// <summary>The URLs that the game asked the device to open.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		public static string RunFolder
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "run");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		static string Folder(string name)
		{
			var dir = Path.Combine(RunFolder, name);
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string persistentDataPath => Folder("persistent");
		public static string temporaryCachePath => Folder("cache");
		public static string streamingAssetsPath => Folder("streaming");
		public static string dataPath => Folder("data");

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string identifier => "jp.co.game";
		public static string version => "1.0.0";
		public static int targetFrameRate { get; set; } = 60;

		/// <summary>
		/// Only records the URL and logs it, where Unity would hand the URL to the device to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }

		public static void Quit() { PlayerLoop.Quit(); }

		/// <summary>
		/// Writes no file, unlike Unity, which saves a screenshot of the game view under the given
		/// name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 750;
		public static int height { get; private set; } = 1334;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
