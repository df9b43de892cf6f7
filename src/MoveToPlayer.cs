/*
 * Waits 0.8 seconds after Start, then moves this object toward the player at up to 100 units per
 * second.
 */
using UnityEngine;

public class MoveToPlayer : MonoBehaviour {

    bool move;
	void Start () {
        Invoke("SetFlag", 0.8f);
	}

    private void SetFlag()
    {
        move = true;
    }
	void Update () {
        if (move)
        {
            transform.position = Vector3.MoveTowards(transform.position, PlayerController.instance.transform.position, 100 * Time.deltaTime);
        }
	}
}
