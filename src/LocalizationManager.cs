/*
 * An empty component with no behavior of its own.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
	public LocalizationManager ()
	{
	}

	private void Awake () {
	}
}
