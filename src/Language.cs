using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Languages with text sheets; names are upper-case ISO codes, N means none (not chosen yet).
/// </summary>
public enum LanguageCode
{
	N,
	EN,
	TH
}

/// <summary>
/// Localized text. Each language and sheet is the text asset Resources/Languages/CODE_sheet
/// (for example EN_static_Guis.xml) holding &lt;entries&gt;&lt;entry name="key"&gt;text&lt;/entry&gt;...&lt;/entries&gt;.
/// Sheets are read on first use. The chosen language is kept in PlayerPrefs; English by default.
/// </summary>
public static class Language
{
	private const string PREF_LANGUAGE = "M2H_lastLanguage";
	// Get(key) reads sheet 0.
	private const string DEFAULT_SHEET = "static_Guis";

	private static LanguageCode currentLanguage = LanguageCode.N;
	private static Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static LanguageCode CurrentLanguage()
	{
		if (currentLanguage == LanguageCode.N)
			currentLanguage = LocalizationSettings.GetLanguageEnum(PlayerPrefs.GetString(PREF_LANGUAGE, "EN"));
		return currentLanguage;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		currentLanguage = code;
		sheets.Clear();
		PlayerPrefs.SetString(PREF_LANGUAGE, code.ToString());
	}

	public static string Get(string key)
	{
		return Get(key, DEFAULT_SHEET);
	}

	/// <summary>
	/// A key missing from the sheet gives #!#key#!#.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		Dictionary<string, string> entries;
		if (!sheets.TryGetValue(sheet, out entries))
		{
			entries = LoadSheet(CurrentLanguage() + "_" + sheet);
			sheets[sheet] = entries;
		}
		string text;
		if (entries.TryGetValue(key, out text))
			return text;
		return "#!#" + key + "#!#";
	}

	private static Dictionary<string, string> LoadSheet(string name)
	{
		Dictionary<string, string> entries = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + name);
		if (asset == null)
		{
			Debug.LogError("Language sheet not found: " + name);
			return entries;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		foreach (XmlNode node in doc.SelectNodes("entries/entry"))
			entries[node.Attributes["name"].Value] = node.InnerText;
		return entries;
	}
}
