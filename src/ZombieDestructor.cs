/*
 * Any collider named Zombie entering this trigger gets an explode hit and is counted as a kill,
 * sometimes spawning an eyeball.
 */
using UnityEngine;

public class ZombieDestructor : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if(other.name == "Zombie") 
        {
			other.SendMessage("GetHitExplode",SendMessageOptions.DontRequireReceiver);
			GameManager.action.AddZombieCounter();
			Data.action.rank.AddZombieKills(1);
			if(GameManager.action.CalculateZombieKilled())
			    Instantiate(MainGameManager.instance.eyeballObject, this.transform.position, this.transform.rotation);
		}
	}
}
