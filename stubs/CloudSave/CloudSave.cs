// Stand-in for the game's cloud-save server, which SaveCentral syncs with (the server is not
// rebuilt). It keeps the last uploaded save as a tree in cloudsave.json in the saved-data folder
// (Application.persistentDataPath) and hands that tree back on download. An upload is a set of
// flat updates, path -> value, with paths such as "coins" or "chefProgression/chefProgression_3";
// each sets one leaf of the tree and leaves the rest as it was. No network is used.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class CloudSave
{
    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "cloudsave.json"); }
    }

    /// <summary>
    /// The saved tree (numbers as long, or double when they have a fraction; bools; strings; nested
    /// Dictionary&lt;string, object&gt;), or null when nothing was ever uploaded.
    /// </summary>
    public static Dictionary<string, object> Download()
    {
        if (!File.Exists(FilePath))
            return null;
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
        {
            return (Dictionary<string, object>)Read(document.RootElement);
        }
    }

    public static void Upload(Dictionary<string, object> _updates)
    {
        Dictionary<string, object> save = Download() ?? new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> update in _updates)
        {
            string[] path = update.Key.Split('/');
            Dictionary<string, object> node = save;
            for (int i = 0; i < path.Length - 1; i++)
            {
                object child;
                if (!node.TryGetValue(path[i], out child) || !(child is Dictionary<string, object>))
                {
                    child = new Dictionary<string, object>();
                    node[path[i]] = child;
                }
                node = (Dictionary<string, object>)child;
            }
            node[path[path.Length - 1]] = update.Value;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonSerializer.Serialize(save, new JsonSerializerOptions { WriteIndented = true }));
    }

    static object Read(JsonElement _element)
    {
        switch (_element.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> node = new Dictionary<string, object>();
                foreach (JsonProperty property in _element.EnumerateObject())
                    node[property.Name] = Read(property.Value);
                return node;
            case JsonValueKind.Number:
                long number;
                if (_element.TryGetInt64(out number))
                    return number;
                return _element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            case JsonValueKind.String:
                return _element.GetString();
            default:
                return null;
        }
    }
}
