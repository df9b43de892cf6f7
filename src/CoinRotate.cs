using UnityEngine;

public class CoinRotate : JalnovexBehavior {
	public bool bigCoin = false;
	// Use this for initialization
	void Start () {
		// The start angle depends on height, so coins at different heights spin out of phase.
		transform.Rotate(transform.up * transform.position.y * 16f);
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(transform.up * Time.deltaTime * 120);   
	}
}
