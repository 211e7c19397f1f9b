// Engine stand-in: Unity's PlayerPrefs, kept in the JSON file named by the PLAYERPREFS_FILE setting
// (in memory only when it is not set).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); }
		}

		static Store Data
		{
			get
			{
				string path = FilePath;
				if(store == null || loadedFrom != path)
				{
					loadedFrom = path;
					store = !string.IsNullOrEmpty(path) && File.Exists(path)
						? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		public static void Save()
		{
			string path = FilePath;
			if(!string.IsNullOrEmpty(path))
				File.WriteAllText(path, JsonSerializer.Serialize(Data));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			// The file is rewritten on every SetInt, SetString and DeleteAll here, whereas Unity
			// keeps changes in memory until Save is called or the application quits.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		public static void DeleteAll()
		{
			store = new Store();
			loadedFrom = FilePath;
			Save();
		}
	}
}
