// Stand-in for the sheet localization plugin that GameTexts reads: texts come from a tab-separated
// sheet in Resources/ (header row "KEY" then one column per LanguageCode, one row per key).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN, FR, IT, DE, ES, PT, RU, ZH, JA }

public static class Language
{
	// The localizer's own setting; null until switched, then the system language decides.
	static LanguageCode? current;

	// Parsed sheets (plain strings, no engine objects): sheet -> key -> text per language.
	static readonly Dictionary<string, Dictionary<string, Dictionary<LanguageCode, string>>> sheets =
		new Dictionary<string, Dictionary<string, Dictionary<LanguageCode, string>>>();

	public static string Get(string key, string sheet)
	{
		Dictionary<LanguageCode, string> texts;
		string text;
		if (Sheet(sheet).TryGetValue(key, out texts) && texts.TryGetValue(CurrentLanguage(), out text))
			return text;
		return key;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		current = code;
	}

	public static LanguageCode CurrentLanguage()
	{
		if (current.HasValue)
			return current.Value;

		switch (Application.systemLanguage)
		{
			case SystemLanguage.French: return LanguageCode.FR;
			case SystemLanguage.Italian: return LanguageCode.IT;
			case SystemLanguage.German: return LanguageCode.DE;
			case SystemLanguage.Spanish: return LanguageCode.ES;
			case SystemLanguage.Portuguese: return LanguageCode.PT;
			case SystemLanguage.Russian: return LanguageCode.RU;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified: return LanguageCode.ZH;
			case SystemLanguage.Japanese: return LanguageCode.JA;
			default: return LanguageCode.EN;
		}
	}

	static Dictionary<string, Dictionary<LanguageCode, string>> Sheet(string name)
	{
		Dictionary<string, Dictionary<LanguageCode, string>> table;
		if (sheets.TryGetValue(name, out table))
			return table;

		table = new Dictionary<string, Dictionary<LanguageCode, string>>();
		TextAsset asset = Resources.Load<TextAsset>(name);
		if (asset != null)
		{
			string[] lines = asset.text.Replace("\r", "").Split('\n');
			string[] header = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				if (cells[0].Length == 0)
					continue;
				var texts = new Dictionary<LanguageCode, string>();
				for (int c = 1; c < cells.Length && c < header.Length; c++)
				{
					LanguageCode code;
					if (Enum.TryParse(header[c], out code) && cells[c].Length > 0)
						texts[code] = cells[c];
				}
				table[cells[0]] = texts;
			}
			sheets[name] = table;
		}
		return table;
	}
}
