/*
 * Shows a random localized tip in upper case on a label, or hides that label.
 */
using UnityEngine;

public sealed class HintsManager : MonoBehaviour
{
	public static HintsManager instance;

	public UILabel tip_label;

	private string[] _tips;

	private string _currentTip;

	private void Awake()
	{
		instance = this;
		Refresh();
	}

	public void Refresh()
	{
	}

	public void ShowRandomTip()
	{
		try
		{
			// Random.Range with integer arguments excludes its upper bound, so keys run from
			// _toolTip_1 to _toolTip_21.
			_currentTip = Language.Get("_toolTip_" + Random.Range(1, 22), "ToolTips");
		}
		catch (System.NullReferenceException)
		{
		}
		if (_currentTip != null)
		{
			tip_label.gameObject.SetActive(true);
			_currentTip = _currentTip.ToUpper();
			tip_label.text = _currentTip;
		}
	}

	public void HideTip()
	{
		if (tip_label)
		{
			tip_label.gameObject.SetActive(false);
		}
	}
}
