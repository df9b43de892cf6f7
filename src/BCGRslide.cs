/*
 * Moves a mini-game object down each physics step by the camera's latest vertical change times a
 * speed, so it scrolls as the camera climbs. Tiles also jump 28 units up or down whenever the
 * player gets more than 14 units away, so a fixed set of tiles keeps covering the player's area.
 */
using UnityEngine;

public class BCGRslide : MonoBehaviour {
	
	public Transform player;
	public bool isTile;
	public float speed;
	public bool moveRight = false;

	public Transform cam;

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		cam = GameControlerMG1.action.miniGameCamera;
	}

	void FixedUpdate () {

		if (GameControlerMG1.action.start) {
			if (isTile && !PlayerControlerMG.action.isDead) {
				// Example: player at y 20, tile at y 5 gives 20 > 19, so the tile jumps to 33.
				// Upward jumps stop once the tile is at y 100 or more.
				if (player.position.y > transform.position.y + 14)
					if (transform.position.y < 100) {
						Vector3 v3Temp = transform.position;
						v3Temp.y = transform.position.y + 28;
						transform.position = v3Temp;
					}

				if (player.position.y < transform.position.y - 14) {
					Vector3 v3Temp = transform.position;
					v3Temp.y = transform.position.y - 28;
					transform.position = v3Temp;
				}
			}

			if (moveRight) {
				transform.position = new Vector3 (transform.position.x + 0.01f, 
				                                                  transform.position.y, 
				                                                  transform.position.z);
			}

			if (isTile) {
				// When the camera did not move, diff is 0 and nothing scrolls.
				transform.position += Vector3.down * GameControlerMG1.action.speed * CameraFollowMG.action.diff;
			} else {
				transform.position += Vector3.down * speed * CameraFollowMG.action.diff;
			}
		}
	}
}
