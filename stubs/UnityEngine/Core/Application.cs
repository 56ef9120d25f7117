// Stand-in for Unity's Application (see README): data paths from settings; OpenURL and Quit are printed.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		//环境变量 UNITY_PERSISTENT_DATA_PATH，否则用户目录下的文件夹
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idlegame", "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		//环境变量 UNITY_STREAMING_ASSETS，否则 Assets 根目录
		public static string streamingAssetsPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS");
				return string.IsNullOrEmpty(path) ? AssetStore.Root : path;
			}
		}

		public static void OpenURL(string url)
		{
			EngineHost.Print("OpenURL: " + url);
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}
	}
}
