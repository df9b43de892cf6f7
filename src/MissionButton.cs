/*
 * A click passes this button's index to MissionManager.CheckOutMission.
 */
using UnityEngine;

public class MissionButton : MonoBehaviour {
	public int index;

	void OnClick(){
		MissionManager.action.CheckOutMission(index);
	}

}
