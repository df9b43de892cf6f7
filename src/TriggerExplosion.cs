using UnityEngine;

public class TriggerExplosion : MonoBehaviour {

    private Transform _spriteAnimator;
	void Start()
	{
	    // Needs a child named MegaExplosion, or Start fails.
	    _spriteAnimator = this.transform.FindChild("MegaExplosion").transform;
	}

	public void Run()
	{
        SfxManager.action.PlaySound((int)Enums.SFX.obstacle_destroy);
        MainGameManager.instance.environmentExplosions.InstantiatePool(_spriteAnimator.transform.position, Quaternion.identity, 4.0f);
	}	
}
