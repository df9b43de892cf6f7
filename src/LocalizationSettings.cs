using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
	public string[] sheetTitles;
	public bool useSystemLanguagePerDefault = true; //If true then it will check if the system language is supported, if true then this is set as the language
	public string defaultLangCode = "EN"; //The default language

	//Gets the language enum based upon the code string
	public static LanguageCode GetLanguageEnum(string langCode)
	{
		// Matches against enum names, so "en" gives EN. Unknown codes log an error and fall back
		// to EN.
		langCode = langCode.ToUpper();
		foreach (LanguageCode code in System.Enum.GetValues(typeof(LanguageCode)))
			if (code + string.Empty == langCode) return code;
		Debug.LogError("ERORR: There is no language: ["+langCode+"]");
		return LanguageCode.EN;
	}
}
