/*
 * Start caches the child named MegaExplosion, so Run, which plays a sound and spawns a pooled
 * explosion there, needs Start first.
 */
using UnityEngine;

public class TriggerExplosion : MonoBehaviour {

    private Transform explosionPoint;
	void Start()
	{
	    explosionPoint = this.transform.FindChild("MegaExplosion").transform;
	}

	public void Run()
	{
        SfxManager.action.PlaySound((int)Enums.SFX.obstacle_destroy);
        MainGameManager.instance.environmentExplosions.InstantiatePool(explosionPoint.transform.position, Quaternion.identity, 4.0f);
	}	
}
