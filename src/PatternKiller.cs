using UnityEngine;

public class PatternKiller : MonoBehaviour {
	Transform target;
	// Use this for initialization
	void Start () {
		target = GameObject.FindGameObjectWithTag("MapKiller").transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Destroying a section below the MapKiller frees a slot in mapCount, so MapSpawnMG1 can
		// spawn another.
		if (transform.position.y < target.position.y) {
			MapSpawnMG1.action.mapCount--;
			Destroy(gameObject);
		}

	}
}
