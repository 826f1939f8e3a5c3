// Stand-in for the SecurePlayerPrefs asset (namespace SecPlayerPrefs): the real asset encrypts each
// key and value before it stores them in UnityEngine.PlayerPrefs; this one stores them plainly
// through PlayerPrefs. Longs and bools, which PlayerPrefs has no type for, go as a string and as
// an int of 1 or 0.
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SecPlayerPrefs
{
    public class SecurePlayerPrefs
    {
        public static bool HasKey(string Key)
        {
            return PlayerPrefs.HasKey(Key);
        }

        public static int GetInt(string Key)
        {
            return GetInt(Key, 0);
        }

        public static int GetInt(string Key, int defaultValue)
        {
            return PlayerPrefs.GetInt(Key, defaultValue);
        }

        public static void SetInt(string Key, int Value)
        {
            PlayerPrefs.SetInt(Key, Value);
        }

        public static long GetLong(string Key, long defaultValue)
        {
            long value;
            return long.TryParse(PlayerPrefs.GetString(Key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetLong(string Key, long Value)
        {
            PlayerPrefs.SetString(Key, Value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string Key)
        {
            return PlayerPrefs.GetFloat(Key, 0f);
        }

        public static void SetFloat(string Key, float Value)
        {
            PlayerPrefs.SetFloat(Key, Value);
        }

        public static bool GetBool(string Key)
        {
            return PlayerPrefs.GetInt(Key, 0) != 0;
        }

        public static void SetBool(string Key, bool Value)
        {
            PlayerPrefs.SetInt(Key, Value ? 1 : 0);
        }

        public static string GetString(string Key)
        {
            return GetString(Key, string.Empty);
        }

        public static string GetString(string Key, string defaultValue)
        {
            return PlayerPrefs.GetString(Key, defaultValue);
        }

        public static void SetString(string Key, string Value)
        {
            PlayerPrefs.SetString(Key, Value);
        }
    }

    /// <summary>
    /// One object kept as JSON under a key of SecurePlayerPrefs.
    /// </summary>
    public class SecureDataManager<T>
    {
        private readonly string filename;
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public SecureDataManager(string filename)
        {
            this.filename = filename;
        }

        public T Get()
        {
            if (!SecurePlayerPrefs.HasKey(filename))
                return default(T);
            return JsonSerializer.Deserialize<T>(SecurePlayerPrefs.GetString(filename), options);
        }

        public void Save(T stats)
        {
            SecurePlayerPrefs.SetString(filename, JsonSerializer.Serialize(stats, options));
        }
    }
}
