/*
 * Eases the mini-game camera toward the player's height plus the offset capY, at a rate set by
 * Speedy. It stores each call's vertical change in diff for scrolling objects to read. Setting
 * stopping winds both values down over the following frames.
 */
using UnityEngine;

public class CameraFollowMG : MonoBehaviour {
    public static CameraFollowMG action;

    //Components
    public Transform Player;


    // Roaming Infos
    public float Speedy = 0f;
    public float capY;
    public float lastPosition;
	public float diff;
	public bool stopping = false;
    void Start () {
        action = this;
    }


	void Update(){
		// Whichever limit is reached first, Speedy at 0 or capY at -1, ends the slowdown.
		if (stopping) {
			Speedy -= 0.4f;
			if (Speedy < 0) {
				Speedy = 0;
				stopping = false;
			}
			capY -= 0.25f;
			if (capY < -1) {
				capY = -1;
				stopping = false;
			}
		}
	}

	public void UpdateCamera() {
		// Example: a gap of 4, deltaTime 0.02 and Speedy 7 give a 0.56 step.
		if (GameControlerMG1.action.start && Speedy > 0) {
			if (Player.transform.position.y > 0) {
				transform.position += new Vector3(0, 
			                                  (Player.transform.position.y + capY - transform.position.y) * Time.deltaTime * Speedy,
				                              0);
			}
		}

		diff = transform.position.y - lastPosition;
		lastPosition = transform.position.y;
	}
}
