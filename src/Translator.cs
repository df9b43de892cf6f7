/*
 * Localizes NGUI labels: Start records in PlayerPrefs whether Thai is in use, then UpdateLanguage
 * fills each phrase label from the static_Guis set and switches phrase and dynamic labels to the
 * English or Thai bitmap font.
 */
using UnityEngine;

[System.Serializable]
public class Sentence
{
	public string doc_ID;
	public UILabel label;
}

public class Translator : MonoBehaviour 
{
	public static Translator action;

	public UIFont fontThai;
	public UIFont fontEnglish;

	[Header("Phrases")]
	public Sentence[] Phrases;

	[Header("Dynamic")]
	public UILabel[] dynamicLabels;
	
	void Start () 
	{
		action = this;

        if (Application.systemLanguage == SystemLanguage.Thai || Language.CurrentLanguage() == LanguageCode.TH)
		{
			PlayerPrefs.SetInt("hasThai",1);
		}
		else
		{
			PlayerPrefs.SetInt("hasThai",0);
		}

		action.UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		for (int i = 0; i < Phrases.Length; i++) 
		{
			// A failing lookup logs the phrase index and the loop continues with the rest.
			try
			{
				Phrases[i].label.text = Language.Get(Phrases[i].doc_ID, "static_Guis");
			}
			catch
			{
				Debug.LogError(i);
			}
			
			if (Language.CurrentLanguage () == LanguageCode.EN)
			{
				Phrases[i].label.bitmapFont = fontEnglish;
			} 
			else if (Language.CurrentLanguage () == LanguageCode.TH)
			{
				Phrases[i].label.bitmapFont = fontThai;
			}
		}

		// Dynamic labels only get a font here; for languages other than English and Thai their
		// fonts are left unchanged.
		for (int i = 0; i < dynamicLabels.Length; i++) 
		{
			if (Language.CurrentLanguage () == LanguageCode.EN)
			{
				dynamicLabels[i].bitmapFont = fontEnglish;
			} 
			else if (Language.CurrentLanguage () == LanguageCode.TH)
			{
				dynamicLabels[i].bitmapFont = fontThai;
			}
		}
	}
}
