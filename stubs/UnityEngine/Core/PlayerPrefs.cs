// Stand-in for Unity's PlayerPrefs (see README): kept in persistentDataPath/PlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> prefs;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Prefs.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		public static int GetInt(string key)
		{
			int v;
			// Ints are stored as strings, so SetString("k", "5") reads back here as 5; Unity keeps
			// the types apart.
			return int.TryParse(GetString(key, "0"), out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}
	}
}
