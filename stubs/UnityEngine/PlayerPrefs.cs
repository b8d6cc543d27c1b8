// Stand-in for UnityEngine's PlayerPrefs: int and string values kept in a JSON file (FilePath), written on
// every change so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values load lazily into one dictionary guarded by __lock, and each set or delete rewrites
	/// the whole file through a temporary file, whereas Unity keeps changes in memory until Save or
	/// quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly object __lock = new object();
		static string __path;
		static Dictionary<string, object> __values;

		// HOST API: the file; default persistentDataPath/PlayerPrefs.json. Setting it reloads.
		public static string FilePath
		{
			get { return __path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
			set { lock (__lock) { __path = value; __values = null; } }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (__values != null) return __values;
				__values = new Dictionary<string, object>();
				string file = FilePath;
				if (File.Exists(file))
				{
					using var doc = JsonDocument.Parse(File.ReadAllText(file));
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						__values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
					}
				}
				return __values;
			}
		}

		static void Put(string key, object value)
		{
			lock (__lock)
			{
				Values[key] = value;
				Write();
			}
		}

		static void Write()
		{
			string file = FilePath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(Values));
			File.Move(tmp, file, true);
		}

		public static void SetInt(string key, int value) => Put(key, value);
		public static void SetString(string key, string value) => Put(key, value ?? "");

		public static int GetInt(string key, int defaultValue = 0)
		{
			lock (__lock) return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			lock (__lock) return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			lock (__lock) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (__lock)
			{
				if (Values.Remove(key)) Write();
			}
		}

		public static void Save()
		{
			lock (__lock) Write();
		}
	}
}
