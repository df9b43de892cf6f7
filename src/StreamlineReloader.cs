/*
 * On a UI click message, asks GameManager to recheck the internet connection.
 */
using UnityEngine;

public class StreamlineReloader : MonoBehaviour 
{
	private void OnClick()
	{
		GameManager.action.RecheckingInternet();
	}
}
