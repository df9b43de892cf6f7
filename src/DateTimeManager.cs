using UnityEngine;

/// <summary>
/// Empty component; Start and Update do nothing while it is attached.
/// </summary>
public class DateTimeManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
