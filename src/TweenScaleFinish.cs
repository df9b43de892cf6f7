/*
 * Snaps the transform to the tween's target scale when the tween finishes.
 */
using UnityEngine;

public class TweenScaleFinish : MonoBehaviour 
{
	[SerializeField]
	private TweenScale tween;

	public void OnTweenFinish()
	{
		this.transform.localScale = tween.to;
	}
}
