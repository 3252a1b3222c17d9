// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file in the run folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;

		static string FilePath => Path.Combine(Application.RunFolder, "PlayerPrefs.json");

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		/// <summary>
		/// Each SetString, SetInt, SetFloat and DeleteKey call writes the whole file at once in
		/// this stub, whereas Unity keeps changes in memory until Save or application quit.
		/// </summary>
		static void Set<T>(string key, T value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}

		public static void DeleteKey(string key) { Values.Remove(key); Save(); }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		/// <summary>Forgets what was read, so the file is read again (the host's restart).</summary>
		public static void Reload() { s_Values = null; }
	}
}
