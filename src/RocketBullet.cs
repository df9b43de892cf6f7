/*
 * Moves a rocket straight along its forward axis and, on entering a trigger, reacts according to
 * the other collider's GameObject name. Zombies are killed, obstacles and barrels are destroyed
 * with debris, and walls or ground only explode. Most hits then deactivate the rocket and call
 * SplashDamage, which repeats the name-based handling for every collider within 10 units and feeds
 * the combo, kill, event and mission counters. Init must set the firing slot first, because
 * SplashDamage chooses its sound by the distance from that slot.
 */
using UnityEngine;

using ZombieRush;
using ZombieRush.Event;
using ZombieRush.Mission;
using static ZombieRush.Mission.ReachingStageValue;

public class RocketBullet : JalnovexBehavior 
{

	public bool localRotation;
	public Transform localRotationObject;
	public bool isJumpShot;
	public GameObject[] debrisPieces;
	public float distance = 20.0f;
	private Transform shotOrigin;
	
	public void Init(Transform weaponSlot)
	{
		shotOrigin = weaponSlot;
	}
	
	void FixedUpdate () 
	{
		// Moves toward a point 2 units ahead, by at most fixedDeltaTime * 80 per step. A 0.02 step
		// gives 1.6 units, which is 80 units a second; for steps longer than 0.025 the 2-unit
		// target caps the move.
		transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward * 2, Time.fixedDeltaTime * 80);
	}
	
	void SplashDamage()
	{
			
		// A blast more than 20 units from the firing slot plays the big explosion (for example, at
		// 25 units away); a blast nearer than that, or at exactly 20, plays the normal one.
		if (Vector3.Distance(transform.position, shotOrigin.position) > 20.0f)
		{
			SfxManager.action.PlaySound (Sound.RocketExplodeBig);
		}
		else
		{
			SfxManager.action.PlaySound (Sound.RocketExplode);
		}
		int maxDistance = 10;
		// The hits array is gathered once, so deactivating objects, or the rocket itself, inside
		// the loop does not shorten it; colliders deactivated before this call are not returned.
		Collider[] hits = Physics.OverlapSphere(transform.position, maxDistance);	
		
		foreach (Collider hit in hits)
		{
			if (hit.name == "obstacle" || hit.name == "ramp" || hit.name == "obstacleFalling")
			{
				for (int i = 0; i < debrisPieces.Length; i++)
				{
					// Each debris prefab spawns once per struck obstacle, 1.8 to 2.3 units above
					// the obstacle, and is destroyed after 3 seconds.
					GameObject newDebris = Instantiate(debrisPieces[i], new Vector3(hit.gameObject.transform.position.x, hit.gameObject.transform.position.y + Random.Range(1.8f , 2.3f), hit.gameObject.transform.position.z), Quaternion.identity) as GameObject;
					newDebris.transform.rotation = Random.rotation;
					
					Vector3 correctDir = new Vector3(Random.Range(-0.6f , 0.6f), 1, Random.Range(-0.6f , 0.6f));
						
					// Rounding the obstacle's forward x picks its facing axis. When it rounds to
					// non-zero, the x push is scaled by one minus a random factor from
					// bossBloodspread and z gets small jitter; otherwise the roles swap. Example:
					// forward x of 1 with a factor of 0.5 gives x 0.5, with y from 0.5 to 0.74.
					if (Mathf.Round(hit.gameObject.transform.forward.x) != 0)
					{
						correctDir = new Vector3(hit.gameObject.transform.forward.x - (hit.gameObject.transform.forward.x * Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)), Random.Range(0.5f , 0.74f), hit.gameObject.transform.forward.z + Random.Range(-0.2f , 0.2f));
					}
					else
					{
						correctDir = new Vector3(hit.gameObject.transform.forward.x + Random.Range(-0.2f , 0.2f), Random.Range(0.5f , 0.74f), hit.gameObject.transform.forward.z - (hit.gameObject.transform.forward.z * Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)));
					}
					
					newDebris.GetComponent<Rigidbody>().AddForce(correctDir * 80);
					Destroy(newDebris, 3);
				}
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(hit.gameObject.transform.position, Quaternion.identity, 4);
				
				// A falling obstacle's collider sits four levels below the object to hide, so its
				// great-great-grandparent is deactivated; other obstacles hide their direct
				// parent.
				if (hit.name == "obstacleFalling")
				{
					hit.transform.parent.parent.parent.parent.gameObject.SetActive(false);
				}
				else
				{
					hit.transform.parent.gameObject.SetActive(false);
				}
				
				Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.SplashDamage);

				// Event and mission progress counts only outside the minigame, while combo points
				// are added in both cases.
				if(!PlayerController.IS_IN_MINIGAME)
				{
					EventManager.UpdateEvent(Entity.Player, Action.Destroy, Entity.Obstacle, 1, true);
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Destroy, Entity.Obstacle, new ReachingStageValueAttribute(1));
				}
			}
			else if (hit.name == "Zombie")
			{
				Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.ZombieKill);
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);
				
				// The eyeball pickup spawns at the rocket's position, not the zombie's, and only
				// when CalculateZombieKilled returns true.
				if (GameManager.action.CalculateZombieKilled()) 
				{
					
					Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
				}	
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(hit.transform.position, Quaternion.identity, 4);
				
				hit.transform.gameObject.SetActive(false);
			}
			else if (hit.name == "ZombieManhole")
			{
				
				Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.ZombieManholeKill);
				GameManager.action.AddZombieCounter();
				
				Data.action.rank.AddZombieKills(1);
				
				if (GameManager.action.CalculateZombieKilled()) 
				{
					Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
				}	
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(hit.transform.position, Quaternion.identity, 4);
				
				hit.SendMessage("GetHitExplode", false);
				
				
			}
			else if (hit.name == "BarellObject")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(hit.transform.position, Quaternion.identity, 4);
				
				// A barrel caught in the blast gets GetHit(false) on its parent and adds no combo
				// or obstacle progress here.
				hit.transform.parent.SendMessage("GetHit", false);
			}
			else if (hit.name == "ZombieRoll")
			{
				
				Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.RollingZombieKill);
				
				// A rolling zombie counts as three kills and is sent 9999 damage. The explosion
				// spawns at the rocket, and the rocket is deactivated while the loop goes on over
				// the remaining hits.
				Data.action.rank.AddZombieKills(3);
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
				hit.transform.gameObject.GetComponent<RollingZombie>().GetHit(9999);
				gameObject.SetActive(false);
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// WallExp is checked in a separate if, outside the chain below, and does not call
		// SplashDamage.
		if (other.name == "WallExp")
		{
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
			gameObject.SetActive(false);
			
            SfxManager.action.PlaySound (Sound.RocketExplode);
			
		}
			
		if (other.name == "Zombie")
		{
			
			CameraShake.action.EnableShake();
			GameManager.action.AddZombieCounter();
			Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.ZombieKill);
			
			Data.action.rank.AddZombieKills(1);
			if (GameManager.action.CalculateZombieKilled()) 
			{
				Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
			}
			
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
			
			// The direct hit is counted here; GetHitExplode deactivates the zombie, so SplashDamage
			// no longer finds it in its sphere.
			other.SendMessage("GetHitExplode");
			
			// Deactivating first stops FixedUpdate from moving the rocket; SplashDamage is a
			// direct call, so it still runs from the rocket's current position.
			gameObject.SetActive(false);
			
			SplashDamage();
		}	
		else if (other.name == "ZombieManhole"  )
		{
			// Only a rocket below 2.7 in local height hits a manhole zombie; a higher one passes
			// on untouched and keeps flying.
			if( transform.localPosition.y < 2.7f  )
			{
				CameraShake.action.EnableShake();
				GameManager.action.AddZombieCounter();
				
				Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.ZombieManholeKill);
				Data.action.rank.AddZombieKills(1);
				
				if (GameManager.action.CalculateZombieKilled()) 
				{
					Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
				}
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
				
				other.SendMessage("GetHitExplode");
				
				gameObject.SetActive(false);
				
				SplashDamage();
			}
		}
		
		

		else if (other.name == "ZombieRoll")
		{
			Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.RollingZombieKill);
			CameraShake.action.EnableShake();
			
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
			other.transform.gameObject.GetComponent<RollingZombie>().GetHit(9999);
			
			SplashDamage();	
			
			gameObject.SetActive(false);
		}
		else if (other.name == "obstacle" || other.name == "obstrigger" || other.name == "obstacleFalling")
		{
			// Unlike in SplashDamage, the debris here spawns above the rocket and its direction
			// follows the rocket's forward axis.
			for (int i = 0; i < debrisPieces.Length; i++)
			{
				GameObject newDebris = Instantiate(debrisPieces[i], new Vector3(transform.position.x, transform.position.y + Random.Range(1.8f , 2.3f), transform.position.z), Quaternion.identity) as GameObject;
				newDebris.transform.rotation = Random.rotation;
				
				Vector3 correctDir = new Vector3(Random.Range(-0.6f , 0.6f), 1, Random.Range(-0.6f , 0.6f));
				
				if (Mathf.Round(transform.forward.x) != 0)
				{
					correctDir = new Vector3(transform.forward.x - (transform.forward.x * Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)), Random.Range(0.5f , 0.74f), transform.forward.z + Random.Range(-0.2f , 0.2f));
				}
				else
				{
					correctDir = new Vector3(transform.forward.x + Random.Range(-0.2f , 0.2f), Random.Range(0.5f , 0.74f), transform.forward.z - (transform.forward.z * Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)));
				}
				
				newDebris.GetComponent<Rigidbody>().AddForce(correctDir * 80);
				Destroy(newDebris, 3);
			}
			
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
			
			// The struck object is hidden before SplashDamage runs, so the sphere does not find
			// its colliders again.
			if (other.name == "obstacleFalling")
			{
				other.transform.parent.parent.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				other.transform.parent.gameObject.SetActive(false);
			}
			
			
			CameraShake.action.EnableShake();
			Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.SplashDamage);
			
			gameObject.SetActive(false);
			
			if(!PlayerController.IS_IN_MINIGAME)
			{
				EventManager.UpdateEvent(Entity.Player, Action.Destroy, Entity.Obstacle, 1, true);
				ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Destroy, Entity.Obstacle, new ReachingStageValueAttribute(1));
			}
			
			SplashDamage();
		}
		else if (other.name == "BarellObject")
		{
			Singleton<ComboMultiplierController>.Instance.AddComboAction(ComboMultiplierController.Type.SplashDamage);
			
			CameraShake.action.EnableShake();
			
			// The barrel's GetHit receives whether the player is sliding.
			if (!PlayerController.instance.isSliding)
			{
				other.transform.parent.SendMessage("GetHit", false);
			}
			else
			{
				other.transform.parent.SendMessage("GetHit", true);
			}
			gameObject.SetActive(false);
			
			if(!PlayerController.IS_IN_MINIGAME)
			{
				EventManager.UpdateEvent(Entity.Player, Action.Destroy, Entity.Obstacle, 1, true);
				ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Destroy, Entity.Obstacle, new ReachingStageValueAttribute(1));
			}
			
			SplashDamage();
		}
		else if (other.name == "groundCollider")
		{
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(transform.position, Quaternion.identity, 4);
			
			CameraShake.action.EnableShake();
			gameObject.SetActive(false);
			
			SplashDamage();
		}
	}
}
