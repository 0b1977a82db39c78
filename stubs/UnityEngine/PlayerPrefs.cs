// Stand-in for UnityEngine (Unity 4.6 API): PlayerPrefs, written through to a JSON file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object s_lock = new object();
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, WriteIndented = true };
		static Store s_store;   // null: (re)load from the file on next use

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_store != null) return s_store;
				var path = FilePath;
				s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_json) ?? new Store() : new Store();
				return s_store;
			}
		}

		static void Write()
		{
			var path = FilePath;
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(s_store, s_json));
			File.Move(path + ".tmp", path, true);
		}

		static void Set<T>(Dictionary<string, T> into, string key, T value)
		{
			lock (s_lock)
			{
				var d = Data;
				d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key);
				into.Add(key, value);
				// Every set rewrites the whole file at once. Unity keeps changes in memory until
				// Save is called or the application quits.
				Write();
			}
		}
		static T Get<T>(Func<Store, Dictionary<string, T>> which, string key, T defaultValue)
		{
			lock (s_lock) { T v; return which(Data).TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetInt(string key, int value) { lock (s_lock) Set(Data.ints, key, value); }
		public static void SetFloat(string key, float value) { lock (s_lock) Set(Data.floats, key, value); }
		public static void SetString(string key, string value) { lock (s_lock) Set(Data.strings, key, value ?? ""); }
		public static int GetInt(string key) { return Get(s => s.ints, key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(s => s.ints, key, defaultValue); }
		public static float GetFloat(string key) { return Get(s => s.floats, key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(s => s.floats, key, defaultValue); }
		public static string GetString(string key) { return Get(s => s.strings, key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(s => s.strings, key, defaultValue); }
		public static bool HasKey(string key)
		{
			lock (s_lock) { var d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
		}
		public static void DeleteKey(string key)
		{
			lock (s_lock) { var d = Data; if (d.ints.Remove(key) | d.floats.Remove(key) | d.strings.Remove(key)) Write(); }
		}
		public static void DeleteAll() { lock (s_lock) { s_store = new Store(); Write(); } }
		public static void Save() { lock (s_lock) { if (Data != null) Write(); } }

		// Forget the loaded values so the next use reads the file again (a "restart").
		internal static void Unload() { lock (s_lock) s_store = null; }
	}
}
