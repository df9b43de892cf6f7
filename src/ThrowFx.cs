/*
 * Shakes the camera and spawns a throw particle effect one unit below this object, destroying the
 * copy after 8 seconds.
 */
using UnityEngine;

public class ThrowFx : MonoBehaviour {
	
	public GameObject throwFxParticles;

	public void ShakeEvent(){
		CameraShake.action.GroundShake();
	}
	
	public void ParticleSpawn(){
		if(throwFxParticles)
		    Destroy(Instantiate(throwFxParticles, this.transform.position - Vector3.up, this.transform.rotation), 8);
	}
}
