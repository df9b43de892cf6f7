/*
 * When this flying barrel's trigger touches an object named groundCollider or ramp, it spawns a
 * pooled explosion, destroys itself, shakes the camera, plays two explosion sounds and then
 * applies blast effects to colliders within a radius. Zombies receive an explode hit, the boss
 * loses a share of its total HP, and obstacles are hidden and replaced by debris, effects and a
 * sound.
 */
using UnityEngine;

public class FlyingBarrelFx : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		if(other.name == "groundCollider" || other.name == "ramp")
		{
			GameObject explosion = MainGameManager.instance.megaExplosionPool.InstantiatePool(this.transform.position, Quaternion.identity, 4.0f);
			
			Destroy(gameObject);
			
			CameraShake.action.EnableShake();
			SfxManager.action.PlaySound((int) Enums.SFX.Explosion_small02);
			SfxManager.action.PlaySound((int) Enums.SFX.Explosion_Gas);
			Collider[] cols;
			// The radius is 8 for this one map and tutorial state, or whenever a final boss
			// controller exists; otherwise it is 5.
			if (ProceruralTown.instance.lvlToLoad == 2 && Data.action.currentMap == 3 && Data.action.finishedTutorialLevel_3 == 0) {
			    cols = Physics.OverlapSphere(this.transform.position, 8.0f);
			} else {
			cols = Physics.OverlapSphere(this.transform.position, ((FinalBossController.action != null) ? 8.0f : 5.0f));
			}
			foreach(Collider col in cols)
			{
				if(col.name == "Zombie")
					col.SendMessage("GetHitExplode", SendMessageOptions.DontRequireReceiver);
				else if(col.name == "ZombieManhole")
					col.SendMessage("GetHitExplode", SendMessageOptions.DontRequireReceiver);
				else if(col.name == "Boss")
				{
					// Example: a total HP of 1000 and a factor of 0.2 send a hit of 200, with any
					// fraction truncated by the int cast.
					int fuelDamage = (int)(ObstacleManager.BOSS_HP_TOTAL * Data.action.bossBarrelPercentDmg);
					col.transform.SendMessage("GetHit", fuelDamage, SendMessageOptions.DontRequireReceiver);
				}
				else if(col.name == "obstacle" || col.name == "Side" || col.name == "Obstacle")
				{
					col.transform.parent.gameObject.SetActive(false);
					MainGameManager.instance.reviveExplosionPool.InstantiatePool(col.transform.position, Quaternion.identity, 4.0f);
					PlayerController.instance.SpawnDebris(col, 5);
					SfxManager.action.PlaySound((int) Enums.SFX.obstacle_destroy);
				}
				else if(col.name == "obstacleBarrel")
				{
					PlayerController.instance.SpawnDebris(col, 5);
					MainGameManager.instance.megaExplosionPool.InstantiatePool(col.transform.position, Quaternion.identity, 4.0f);
					// Barrel obstacles are disabled two levels up, while other obstacles disable
					// only their direct parent.
					col.transform.parent.parent.gameObject.SetActive(false);
					SfxManager.action.PlaySound((int) Enums.SFX.obstacle_destroy);
				}
			}
		}
	}
}
