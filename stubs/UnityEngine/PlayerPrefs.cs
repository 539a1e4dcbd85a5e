// Stand-in for the Unity engine's PlayerPrefs: saved key/value settings. Kept in memory and written
// through to "<EngineHost.DataFolder>/playerprefs.json" (JSON: {"strings":{...},"ints":{...}}), read
// back from that file on first use, so a second run finds them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each key in one of two in-memory dictionaries, which Load fills on first use and Write
	/// saves whole to the file after every Set or DeleteKey that removes a key; Unity instead
	/// writes its preferences to disk only on Save or when the application quits.
	/// </summary>
	public sealed class PlayerPrefs
	{
		private const string FileName = "playerprefs.json";

		private static Dictionary<string, string> _strings;
		private static Dictionary<string, int> _ints;

		public static string GetString(string key)
		{
			Load();
			string value;
			return _strings.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Load();
			_ints.Remove(key);
			_strings[key] = value ?? string.Empty;
			Write();
		}

		public static int GetInt(string key)
		{
			Load();
			int value;
			return _ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Load();
			_strings.Remove(key);
			_ints[key] = value;
			Write();
		}

		public static bool HasKey(string key)
		{
			Load();
			return _strings.ContainsKey(key) || _ints.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Load();
			if (_strings.Remove(key) | _ints.Remove(key))
			{
				Write();
			}
		}

		public static void Save()
		{
			Load();
			Write();
		}

		/// <summary>Forgets the values in memory; the next use reads the file again.</summary>
		internal static void DropCache()
		{
			_strings = null;
			_ints = null;
		}

		private static string FilePath
		{
			get { return Path.Combine(EngineHost.DataFolder, FileName); }
		}

		private static void Load()
		{
			if (_strings != null)
			{
				return;
			}
			_strings = new Dictionary<string, string>();
			_ints = new Dictionary<string, int>();
			string path = FilePath;
			if (!File.Exists(path))
			{
				return;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
				{
					JsonElement section;
					if (document.RootElement.TryGetProperty("strings", out section))
					{
						foreach (JsonProperty entry in section.EnumerateObject())
						{
							_strings[entry.Name] = entry.Value.GetString();
						}
					}
					if (document.RootElement.TryGetProperty("ints", out section))
					{
						foreach (JsonProperty entry in section.EnumerateObject())
						{
							_ints[entry.Name] = entry.Value.GetInt32();
						}
					}
				}
			}
			catch (JsonException exception)
			{
				Debug.LogError("PlayerPrefs: can't read " + path + ": " + exception.Message);
			}
		}

		private static void Write()
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			Dictionary<string, object> content = new Dictionary<string, object>
			{
				{ "strings", _strings },
				{ "ints", _ints }
			};
			File.WriteAllText(FilePath, JsonSerializer.Serialize(content, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
