// Stand-in for NGUI: Localization (the key/language table read from the CSV "KEY,<lang>,..." file).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public delegate byte[] LoadFunction(string path);

	public static LoadFunction loadFunction;
	public static bool localizationHasBeenSet = false;

	static string[] mLanguages = new string[0];
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mLanguageIndex = -1;
	static string mLanguage;

	public static string[] knownLanguages {
		get { EnsureLoaded(); return mLanguages; }
	}

	public static string language {
		get { EnsureLoaded(); return mLanguage; }
		set {
			EnsureLoaded();
			if (mLanguage == value) return;
			if (!SelectLanguage(value)) {
				mLanguageIndex = -1;
				mLanguage = value;
			}
			PlayerPrefs.SetString("Language", mLanguage);
			NGUITools.Broadcast("OnLocalize");
		}
	}

	static void EnsureLoaded()
	{
		if (localizationHasBeenSet) return;
		string wanted = mLanguage ?? PlayerPrefs.GetString("Language", "English");
		byte[] bytes = loadFunction != null ? loadFunction("Localization") : null;
		if (bytes == null) {
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null) bytes = asset.bytes;
		}
		localizationHasBeenSet = true;
		if (bytes != null) LoadCSV(bytes);
		if (!SelectLanguage(wanted) && mLanguages.Length > 0) SelectLanguage(mLanguages[0]);
	}

	static bool SelectLanguage(string lang)
	{
		int index = Array.IndexOf(mLanguages, lang);
		if (index < 0) return false;
		mLanguageIndex = index;
		mLanguage = lang;
		return true;
	}

	// Reads the whole table: the header row names the languages, each other row is a key and its texts.
	static bool LoadCSV(byte[] bytes)
	{
		if (bytes == null) return false;
		string text = Encoding.UTF8.GetString(bytes);
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
		List<List<string>> rows = ParseCSV(text);
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		mDictionary = new Dictionary<string, string[]>();
		for (int r = 1; r < rows.Count; r++) {
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; i++) values[i] = i + 1 < row.Count ? row[i + 1] : "";
			mDictionary[row[0]] = values;
		}
		mLanguageIndex = -1;
		return true;
	}

	// CSV with quoted fields that may hold commas, newlines and doubled quotes.
	static List<List<string>> ParseCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, fieldStarted = false;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (quoted) {
				if (c == '"') {
					if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				} else field.Append(c);
			} else if (c == '"' && field.Length == 0) {
				quoted = true;
				fieldStarted = true;
			} else if (c == ',') {
				row.Add(field.ToString());
				field.Length = 0;
				fieldStarted = true;
			} else if (c == '\r' || c == '\n') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (fieldStarted || field.Length > 0 || row.Count > 0) {
					row.Add(field.ToString());
					rows.Add(row);
				}
				row = new List<string>();
				field.Length = 0;
				fieldStarted = false;
			} else {
				field.Append(c);
				fieldStarted = true;
			}
		}
		if (fieldStarted || field.Length > 0 || row.Count > 0) {
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}

	public static string Get(string key) { return Get(key, true); }

	/// <summary>
	/// warnIfMissing is ignored in this stub, so a key with no entry comes back as the key itself
	/// with no warning, unlike NGUI, which logs a missing-key warning in the editor when
	/// warnIfMissing is true.
	/// </summary>
	public static string Get(string key, bool warnIfMissing)
	{
		if (string.IsNullOrEmpty(key)) return null;
		EnsureLoaded();
		string[] vals;
		if (mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out vals) && vals.Length > 0) {
			// an empty cell falls back to the first language's text
			string s = mLanguageIndex < vals.Length ? vals[mLanguageIndex] : null;
			return string.IsNullOrEmpty(s) ? vals[0] : s;
		}
		return key;
	}
}
