/*
 * On Start, spawns the mini-game coin prefab at this position as a child, then hides this object's
 * renderer.
 */
using UnityEngine;

public class SpawnCoins : MonoBehaviour {
	public SpawnCoins() {
		
	}
	
    void Start ()
    {
        if (Random.Range(0, 99) > -1)
        {
            GameObject obj = Instantiate(GameControlerMG1.action.coin, transform.position, Quaternion.identity) as GameObject;
            obj.transform.parent = gameObject.transform;
        }

        transform.renderer.enabled = false;
    }
	
	void Update () {
		
	}
}
