using UnityEngine;

/// <summary>
/// This script, as the name implies, simply lists the available localization options in the UIPopupList.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		// Filled in Awake so the list has its items before any Start runs.
		Refresh();
	}

	void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate() {
			// The change handler is added in Start, after Awake's Refresh has set the initial
			// value.
			Localization.language = UIPopupList.current.value; });
	}

	/// <summary>
	/// Refresh the displayed list of languages.
	/// </summary>

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			// Selects the active language after the items are rebuilt.
			mList.value = Localization.language;
		}
	}
}
