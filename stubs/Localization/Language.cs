// Stand-in for the localisation package's Language class: texts from the string table
// Resources/Strings.tsv (a row a key, a column a language code), language kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Language
{
	private const string PREFS_KEY = "language";
	private static string[] languages;
	private static Dictionary<string, string[]> rows;

	private static void LoadTable()
	{
		if (rows != null) {
			return;
		}
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings.tsv"));
		languages = lines[0].Split('\t')[1..];
		rows = new Dictionary<string, string[]>();
		for (int i = 1; i < lines.Length; ++i) {
			string[] cells = lines[i].Split('\t');
			if (cells[0].Length > 0) {
				rows[cells[0]] = cells;
			}
		}
	}

	/// <summary>The table's language columns, e.g. EN, RU, JA.</summary>
	public static string[] GetLanguages()
	{
		LoadTable();
		return (string[])languages.Clone();
	}

	/// <summary>The language kept in PlayerPrefs, English when none is.</summary>
	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		return Enum.TryParse(PlayerPrefs.GetString(PREFS_KEY, "EN"), out code) ? code : LanguageCode.EN;
	}

	public static void SwitchLanguage(string code)
	{
		PlayerPrefs.SetString(PREFS_KEY, code);
	}

	/// <summary>The current language's text for key ("\n" in the table is a line break); the key itself when it has none.</summary>
	public static string Get(string key)
	{
		LoadTable();
		string[] row;
		int column = Array.IndexOf(languages, CurrentLanguage().ToString()) + 1;
		if (column == 0 || !rows.TryGetValue(key, out row) || column >= row.Length || row[column].Length == 0) {
			return key;
		}
		return row[column].Replace("\\n", "\n");
	}
}
