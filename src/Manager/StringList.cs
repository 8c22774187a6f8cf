/*
 * Looks up localized text by key from tab-separated string files. Get runs Init on first use,
 * which loads the language chosen in settings into mStrings and, for any code other than en,
 * English into mFallbackStrings. Get tries the current language, then English, then returns the
 * key itself, and formats the result with the given arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Valvara;

namespace Valvara.Manager
{
	public static class StringList
	{
		static StringList()
		{
			mSystemLanguages.Add(SystemLanguage.Chinese, "cn");
			mSystemLanguages.Add(SystemLanguage.English, "en");
		}

		private static bool mInited = false;
		public static void Init()
		{
			mStrings = new Dictionary<string, string>();
			mFallbackStrings = new Dictionary<string, string>();
			LoadLanguage(Singleton<SettingManager>.Instance.GetLanguageStr());		
			mInited = true;
		}


		private static Dictionary<SystemLanguage, string> mSystemLanguages = new Dictionary<SystemLanguage, string>();
		private static Dictionary<string, string> mStrings;
		private static Dictionary<string, string> mFallbackStrings;

		private static readonly string defaultStringsResourcesFolder = "Strings";

		static void Clear()
		{
			mStrings.Clear();
			mFallbackStrings.Clear();
		}

		public static void LoadLanguage(string code)
		{
			Clear();
			// An extra strings folder on disk wins. Only when it has no <code>_main.xml does
			// loading use the bundled Resources copy.
			if (!LoadLanguageFromFolder(Singleton<FileManager>.Instance.GetExtraStringsFolder(), code, mStrings, true))
			{
				LoadLanguageFromResourcesFolder(defaultStringsResourcesFolder, code, mStrings, true);			
			}
			if (code != "en")
			{
				LoadLanguageFromResourcesFolder(defaultStringsResourcesFolder, "en", mFallbackStrings, false);		
			}
		}
				
		private static bool LoadLanguageFromFolder(string folderPath, string code, Dictionary<string, string> dictionary, bool loadHints)
		{
			if (File.Exists(folderPath + "/" + code + "_main.xml"))
			{
				// Loads every <code>_*.xml file in the folder into one dictionary. A key that
				// appears again overwrites the earlier value.
				var allFiles = Directory.GetFiles(folderPath, code + "_*.xml");
				foreach (var file in allFiles)
				{
					LoadFile(file, dictionary);
				}
				return true;
			}
			return false; //try load from resources
		}

		private static void LoadLanguageFromResourcesFolder(string folderPath, string code, Dictionary<string, string> dictionary, bool loadHints)
		{
			LoadFile(folderPath + "/" + code + "_main", dictionary);		
		}
		
		private static void LoadFile(string path, Dictionary<string, string> strings)
		{		
			// A path that exists on disk is read directly. Otherwise it is treated as a Resources
			// path, and a missing asset gives null and an early return.
			var text = File.Exists(path) ? File.ReadAllText(path) : (Resources.Load(path) as TextAsset)?.text;
			if (text  == null)
			{
				return;
			}
			// Splitting on both CR and LF with empty entries removed accepts either line ending
			// and skips blank lines.
			var lines = text.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

			foreach (var line in lines)
			{
				// Each line is key, tab, value. Runs of tabs collapse, and fields after the second
				// are ignored.
				var pair = line.Split("\t".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				if (pair.Length < 2)
				{
					continue;
				}
				if (strings.ContainsKey(pair[0]))
				{
					// Literal backslash-n pairs in the file become real newlines, so A\nB displays
					// on two lines.
					strings[pair[0]] = pair[1].Replace("\\n", "\n");
				}
				else
				{
					strings.Add(pair[0], pair[1].Replace("\\n", "\n"));
				}
			}
		}

		/// <summary>
		/// All three Chinese variants map to cn, and every other language maps to en.
		/// </summary>
		public static string GetLanguageCode(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
					return "cn";
				default:
					return "en";
			}

		}

		public static string Get(string key, params object[] args)
		{
			if (string.IsNullOrEmpty(key))
			{
				return "";
			}
			if (!mInited)
			{
				Init();
			}
			string text = TryGetValue(key, mStrings) ?? TryGetValue(key, mFallbackStrings);
			if (text == null)
			{
				return key;
			}
			// The stored text may hold {0}, {1} placeholders filled from args. A missing key
			// returns before formatting.
			return string.Format(text, args);
		}

		private static string TryGetValue(string key, Dictionary<string, string> strings)
		{
			string str = null;
			if (strings != null && strings.TryGetValue(key, out str))
			{
				return str;
			}
			return null;
		}


		/// <summary>
		/// Returns the codes registered in the static constructor.
		/// </summary>
		public static List<string> GetAllLanguageCodes()
		{
			var codes = new List<string>();
			foreach (var item in mSystemLanguages.Values)
			{
				codes.Add(item);
			}
			return codes;
		}


	}

}
