/*
 * Holds tip objects shown one at a time by index; HideTip hides whichever tip ShowTip last
 * activated, reached through the static action field.
 */
using UnityEngine;

public class TutorialTips : MonoBehaviour 
{
	public static TutorialTips action;
	public Transform[] tips;
	public int currentTip;
	public bool needToShow;
	public bool isShowing = false;
	
	void Start () 
	{
		action = this;
	}
	
	public void ShowTip(int id)
	{
		isShowing = true;
		needToShow = false;
		currentTip = id;
		tips[id].gameObject.SetActive(true);
	}

	public void HideTip()
	{
		isShowing = false;
		tips[currentTip].gameObject.SetActive(false);
	}
}
