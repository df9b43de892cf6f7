/*
 * Holds one integer setting and has no behaviour of its own.
 */
using UnityEngine;

public class BossSpeedUpValue : MonoBehaviour {

	public int speedUpValue;

}
