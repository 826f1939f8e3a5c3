// Part of the engine's stand-in (UnityEngine): PlayerPrefs, kept in prefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null) Load();
				return s_values;
			}
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static void Load()
		{
			s_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.String) s_values[p.Name] = p.Value.GetString();
					else if (p.Value.ValueKind == JsonValueKind.Number)
					{
						if (p.Value.TryGetInt32(out int i)) s_values[p.Name] = i;
						else s_values[p.Name] = p.Value.GetSingle();
					}
				}
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static void DeleteAll() { Values.Clear(); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		/// <summary>
		/// After a reload, a float saved with a whole value reads back as an int, so GetInt returns
		/// it, whereas the engine gives the default for a float key.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static void SetFloat(string key, float value) { Values[key] = value; }
		// A float that the file holds as a whole number reads back as an int.
		public static float GetFloat(string key, float defaultValue)
		{
			if (!Values.TryGetValue(key, out object v)) return defaultValue;
			if (v is float f) return f;
			if (v is int i) return i;
			return defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}
}
