using UnityEngine;

public class MiniGameInitScreen : MonoBehaviour {
	public static MiniGameInitScreen action;
	public Transform screenGO;

	public Transform yellowCircleFront;
	public Transform yellowCircleBack;

	// Use this for initialization
	void Start () {
		action = this;
	}
	
	// Update is called once per frame
	void Update () {
		// The two circles turn in opposite directions at 3 degrees per second, independent of
		// frame rate.
		yellowCircleFront.Rotate (Vector3.forward, 3 * Time.deltaTime);
		yellowCircleBack.Rotate (Vector3.forward, -3 * Time.deltaTime);
	}
}
