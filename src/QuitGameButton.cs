/*
 * Quits the application when its object receives a click.
 */
using UnityEngine;

public class QuitGameButton : MonoBehaviour 
{
	void OnClick()
	{
		Application.Quit();
	}
}
