/*
 * Looks up localized text by name from simple key=value language files loaded out of Unity
 * resources, falling back to English when the chosen language lacks a key. The single instance is
 * built on first access: it loads English, then picks the device language and loads it through
 * SetPrimaryLanguage, which also builds a number-format culture from three of that language's own
 * keys. TryGetText resolves a name against an optional platform prefix, then the primary list,
 * then the fallback list, and formats any parameters with that culture; GetText wraps it and
 * returns a visible marker on failure. Loaded lists are cached by language id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace EVDAFEN
{
	using EVDAFEN.NonUnity;

	public class LanguageManager
	{
		/// <summary>
		/// Language id whose list is loaded first and consulted whenever the primary list lacks a
		/// key; also used when the device language maps to no code.
		/// </summary>
		const string FallbackLanguageId = "en";

		#region Singleton implementation+

		private static LanguageManager _instance;
		public static LanguageManager Instance
		{
			get
			{
				// Created lazily on first access; the constructor loads language files, so that
				// first access does resource loading work.
				if (_instance == null)
				{
					_instance = new LanguageManager();
				}
				return _instance;
			}
		}
		#endregion

		/// <summary>
		/// English is loaded first, so the primary language's number formats can fall back on it.
		/// </summary>
		private LanguageManager()
		{
			var primaryLanguage = GetIso639Code(Application.systemLanguage);
			// An unknown or unmapped system language yields an empty code, which is replaced by
			// the fallback id here.
			if (string.IsNullOrEmpty(primaryLanguage))
			{
				primaryLanguage = FallbackLanguageId;
			}

			// Load fallback language
			if (!TryLoadLanguage(FallbackLanguageId))
			{
				Debug.LogError("Failed to load fallback language; strings will be wrong");
			}
			// _fallbackWords stays null if the load failed; TryGetText then skips the fallback
			// step rather than throwing.
			_wordLists.TryGetValue(FallbackLanguageId, out _fallbackWords);

			// Must run after the fallback is loaded: it calls GetText for the number-format keys,
			// and those may only exist in the fallback list.
			SetPrimaryLanguage(primaryLanguage);
		}

		/// <summary>
		/// Convert a system language enum value to an ISO639 code
		/// </summary>
		public static string GetIso639Code(SystemLanguage pLanguage)
		{
			// Codes not listed here, including Unknown, return an empty string, which the
			// constructor replaces with the fallback id.
			switch (pLanguage)
			{
				case SystemLanguage.Afrikaans:
					return "af";
				case SystemLanguage.Arabic:
					return "ar";
				case SystemLanguage.Basque:
					return "eu";
				case SystemLanguage.Belarusian:
					return "be";
				case SystemLanguage.Bulgarian:
					return "bg";
				case SystemLanguage.Catalan:
					return "ca";
				case SystemLanguage.Chinese:
					return "zh";
				case SystemLanguage.Czech:
					return "cs";
				case SystemLanguage.Danish:
					return "da";
				case SystemLanguage.Dutch:
					return "nl";
				case SystemLanguage.English:
					return FallbackLanguageId;
				case SystemLanguage.Estonian:
					return "et";
				case SystemLanguage.Faroese:
					return "fo";
				case SystemLanguage.Finnish:
					return "fi";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.Greek:
					return "el";
				case SystemLanguage.Hebrew:
					return "he";
				case SystemLanguage.Hungarian:
					return "hu";
				case SystemLanguage.Icelandic:
					return "is";
				case SystemLanguage.Indonesian:
					return "id";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Japanese:
					return "ja";
				case SystemLanguage.Korean:
					return "ko";
				case SystemLanguage.Latvian:
					return "lv";
				case SystemLanguage.Lithuanian:
					return "lt";
				case SystemLanguage.Norwegian:
					return "no";
				case SystemLanguage.Polish:
					return "pl";
				case SystemLanguage.Portuguese:
					return "pt";
				case SystemLanguage.Romanian:
					return "ro";
				case SystemLanguage.Russian:
					return "ru";
				case SystemLanguage.SerboCroatian:
					return "hr";
				case SystemLanguage.Slovak:
					return "sk";
				case SystemLanguage.Slovenian:
					return "sl";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.Swedish:
					return "sv";
				case SystemLanguage.Thai:
					return "th";
				case SystemLanguage.Turkish:
					return "tr";
				case SystemLanguage.Ukrainian:
					return "uk";
				case SystemLanguage.Vietnamese:
					return "vi";
				case SystemLanguage.Unknown:
				default:
					return String.Empty;
			}
		}
		private Dictionary<string, Dictionary<string, string> > _wordLists = new Dictionary<string, Dictionary<string, string> >();

		private Dictionary<string, string> GetWordList(string pLanguage)
		{
			Dictionary<string, string> result;
			// Returns null rather than throwing when the language has not been loaded.
			if (!_wordLists.TryGetValue(pLanguage, out result))
			{
				result = null;
			}
			return result;
		}

		public void SetPrimaryLanguage(string pLanguageId)
		{
			_primaryLanguageId = pLanguageId;
			if (!_wordLists.ContainsKey(_primaryLanguageId))
			{
				TryLoadLanguage(_primaryLanguageId);
			}
			// If the language failed to load, _primaryWords becomes null and every lookup goes
			// straight to the fallback list.
			_wordLists.TryGetValue(_primaryLanguageId, out _primaryWords);

			// Set up number-formatting options. A missing key puts the "***name***" marker in as
			// the separator.
			_culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			_culture.NumberFormat.NumberGroupSeparator = GetText("num_digit_group_delimiter");
			_culture.NumberFormat.NumberDecimalSeparator = GetText("num_decimal_delimiter");
			// Group size is read as text, e.g. "3" gives sizes {3}, so 1234567 groups as 1,234,567
			// with the language's separator; a value that does not parse keeps the invariant
			// culture's default grouping.
			int groupSize = 0;
			if (Int32.TryParse(GetText("num_digit_group_count"), out groupSize))
			{
				_culture.NumberFormat.NumberGroupSizes = new int[] { groupSize };
			}
		}

		public void SetPlatform(string pPlatform)
		{
			// Prefix is joined directly onto lowercased names in TryGetText, so it must include
			// any separator the keys use; null or empty disables prefixed lookups.
			_platform = pPlatform;
		}

		public void AddText(string pName, string pText)
		{
			// Keys are lowercased to match TryGetText; the text replaces any loaded entry in
			// memory only, and a primary list must already be loaded.
			_primaryWords[pName.ToLower()] = pText;
		}

		public bool TryGetText(string pName, out string pOutText, params object[] pParameters)
		{
			// Lookups lowercase the name, while TryLoadLanguage stores keys as written, so only
			// lowercase keys in a language file can be matched.
			var lname = pName.ToLower();
			// A platform-specific variant wins only if the primary list holds it, e.g. platform
			// "ios_" and name "Title" first try "ios_title"; the fallback list is then searched
			// with whichever key was chosen.
			if (!string.IsNullOrEmpty(_platform) && _primaryWords != null && _primaryWords.ContainsKey(_platform + lname))
			{
				lname = _platform + lname;
			}

			if (_primaryWords == null || !_primaryWords.TryGetValue(lname, out pOutText))
			{
				if (_fallbackWords == null || !_fallbackWords.TryGetValue(lname, out pOutText))
				{
					pOutText = string.Empty;
					return false;
				}
			}

			// Formatting happens only when parameters are passed, so texts with literal braces
			// come back unchanged without them; with parameters, _culture makes formats such as
			// {0:N0} use the language's separators.
			if (pParameters.Length > 0)
			{
				try
				{
					pOutText = String.Format(_culture, pOutText, pParameters);
				}
				catch (FormatException e)
				{
					// A malformed pattern or a missing argument index counts as a failed lookup,
					// so GetText shows its marker instead of throwing.
					Debug.LogError("String format error: " + e.Message);
					pOutText = string.Empty;
					return false;
				}
			}

			return true;
		}

		public string GetText(string pName, params object[] pParameters)
		{
			string result;
			if (!TryGetText(pName, out result, pParameters))
			{
				result = String.Format("***{0}***", pName);
			}
			return result;
		}

		public bool TryLoadLanguage(string pLanguageId)
		{
			// Already loaded ids succeed without touching resources, so repeated calls do not
			// replace a list edited through AddText.
			if (_wordLists.ContainsKey(pLanguageId))
			{
				return true;
			}

			// Expects a TextAsset at Languages/<id> under a Resources folder; a missing asset
			// returns false and caches nothing, so a later call tries again.
			var asset = (TextAsset)Resources.Load("Languages/" + pLanguageId);
			if (asset == null)
			{
				return false;
			}
			var wordDict = new Dictionary<string, string>();

			foreach (string aLine in asset.text.Split('\n'))
			{
				if (aLine == null)
				{
					Debug.LogError("No text in language file");
					break;
				}
				// Empty lines and lines starting with '#' are skipped.
				if (aLine.Length > 0 && aLine[0] != '#')
				{
					var splitLine = aLine.Split('=');
					// Only lines with exactly one '=' are kept; a value containing '=' splits into
					// three parts and the whole line is dropped. Later duplicates of a key
					// overwrite earlier ones.
					if (splitLine != null && splitLine.Length == 2)
					{
						string key = splitLine[0];
						string text = splitLine[1];
						// Turns the two-character sequences \n and \t written in the file into
						// real newline and tab characters.
						text = text.Replace("\\n", "\n").Replace("\\t", "\t");
						wordDict[key] = text;
					}
				}
			}

			_wordLists.Add(pLanguageId, wordDict);
			uDebug.Log(uDebug.Level.INFO, "Loaded language \"{0}\" ok", pLanguageId);
			return true;
		}

		private Dictionary<string, string> _primaryWords;

		private Dictionary<string, string> _fallbackWords;

		private CultureInfo _culture;
		private string _primaryLanguageId;
		private string _platform;
	}
}
