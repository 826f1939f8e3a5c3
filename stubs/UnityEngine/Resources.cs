// Part of the engine's stand-in (UnityEngine): Resources.Load from the Resources folder beside the build output, and TextAsset.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_text;
		internal TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// A text asset from Resources/<path>.txt; null when there is none, as in the engine.
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }

		// Another type from Resources/<path>.json, read into its public fields.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = Path.GetFileName(path);
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				string txt = Path.Combine(Root, path + ".txt");
				if (!File.Exists(txt)) return null;
				return new TextAsset(File.ReadAllText(txt)) { name = name };
			}
			string json = Path.Combine(Root, path + ".json");
			if (!File.Exists(json)) return null;
			var options = new JsonSerializerOptions { IncludeFields = true };
			var obj = (Object)JsonSerializer.Deserialize(File.ReadAllText(json), systemTypeInstance, options);
			if (obj != null) obj.name = name;
			return obj;
		}
	}
}
