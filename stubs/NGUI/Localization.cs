// Stand-in for NGUI: Localization. Reads the CSV TextAsset "Localization" from Resources once
// (header KEY,<language>,<language>..., fields may be double-quoted) and answers keys in the
// current language; an unknown language uses the first column, a missing key gives the key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, List<string>> sTexts;
	static List<string> sLanguages = new List<string>();
	static string sLanguage;

	public static string language
	{
		get { Load(); return sLanguage ?? (sLanguages.Count > 0 ? sLanguages[0] : "English"); }
		// Setting the language here only stores the name, while NGUI's own setter also saves the
		// choice to PlayerPrefs and makes localized widgets refresh.
		set { sLanguage = value; }
	}

	public static string Get(string key)
	{
		return Get(key, true);
	}

	public static string Get(string key, bool warn)
	{
		Load();
		List<string> row;
		if (key != null && sTexts.TryGetValue(key, out row))
		{
			int column = sLanguages.IndexOf(language);
			if (column < 0) column = 0;
			if (column < row.Count && !string.IsNullOrEmpty(row[column])) return row[column];
		}
		if (warn) Debug.LogWarning("Localization key not found: '" + key + "'");
		return key;
	}

	static void Load()
	{
		if (sTexts != null) return;
		sTexts = new Dictionary<string, List<string>>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ParseCsv((asset.text ?? "").TrimStart('\uFEFF'));
		for (int i = 0; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			string key = row[0].Trim();
			row.RemoveAt(0);
			if (i == 0) sLanguages = row.ConvertAll(name => name.Trim());
			else if (key.Length > 0) sTexts[key] = row;
		}
	}

	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
