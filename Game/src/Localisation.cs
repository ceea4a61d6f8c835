using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's text in each language, read from the text resource "Localisation": tab-separated
/// rows, the first naming the languages after KEY, then one row per key. Until SetLanguage is
/// called, strings come from the first language.
/// </summary>
public static class Localisation
{
	static string[] languages;
	static Dictionary<string, string[]> rows;
	static int column;
	
	public static void Initialise()
	{
		TextAsset data = Resources.Load("Localisation") as TextAsset;
		string[] lines = data.text.Replace("\r", string.Empty).Split('\n');
		
		languages = lines[0].Split('\t');
		rows = new Dictionary<string, string[]>();
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i] != string.Empty)
			{
				string[] cells = lines[i].Split('\t');
				rows[cells[0]] = cells;
			}
		}
		column = 1;
	}
	
	/// <summary>
	/// The name is a language's column header, e.g. "English" or "ChineseSimplified".
	/// </summary>
	public static void SetLanguage(string language)
	{
		column = System.Array.IndexOf(languages, language);
	}
	
	public static string GetString(string key)
	{
		return rows[key][column];
	}
}
