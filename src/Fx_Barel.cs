/*
 * An explosive barrel: a "GetHit" message or a direct InitFx call damages zombies and a boss
 * within 12 units, unfreezes the barrel and shakes the camera. A flying hit launches the barrel
 * upward and, one second later, spawns flyingBarrelExplosion ahead of the player. A ground hit
 * plays a mega explosion and hides the barrel instead. Four seconds after either hit, Deactivate
 * puts the barrel back in its stored pose, and Reset also restores its renderer, collider and
 * trigger group.
 */
using UnityEngine;
using System.Collections;

public class Fx_Barel : MonoBehaviour {

	public GameObject barellObject;
	public GameObject flyingBarrelExplosion;
	/// <summary>
	/// Captured in Awake, these let Reset and Deactivate return the barrel to its starting pose.
	/// </summary>
	private Vector3 basePosition;
	private Quaternion baseRotation;
	public GameObject colliderGroup;
	public Animator trail;
	public bool isBusExplosion;
	/// <summary>
	/// This field is static, so it is shared by every barrel; nothing here sets it back to true
	/// once the tutorial case clears it.
	/// </summary>
	public static bool randomSide = true;

	void Awake()
	{
		basePosition = barellObject.transform.localPosition;
		baseRotation = barellObject.transform.localRotation;
		barellObject.rigidbody.velocity = Vector3.zero;
	}

	public void InitFx(bool isFlying)
	{
		// All colliders within 12 world units of the barrel are collected.
		Collider[] sphereCols = Physics.OverlapSphere(transform.position, 12f);

		foreach(Collider col in sphereCols)
		{
			if(col.name == "Zombie")
			{
				col.SendMessage("GetHitExplode");
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);

				// When CalculateZombieKilled returns true, an eyeball object spawns at the barrel.
				if(GameManager.action.CalculateZombieKilled())
				{
					Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
				}
			}

			if(col.name == "ZombieManhole")
			{
				col.SendMessage("GetHitExplode");
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);

				if(GameManager.action.CalculateZombieKilled())
				{
					Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
				}
			}
			else if(col.name == "Boss")
			{
				// Boss damage is a share of total boss HP, truncated by the int cast. For example,
				// a total of 1000 with a share of 0.15 gives 150. DontRequireReceiver means there
				// is no error if the boss lacks GetHit.
				int dmg = (int)(ObstacleManager.BOSS_HP_TOTAL * Data.action.bossBarrelPercentDmg);
				col.transform.SendMessage("GetHit", dmg, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Turning off the trigger group stops the barrel from being set off again until Reset.
		colliderGroup.SetActive(false);
		barellObject.rigidbody.constraints = RigidbodyConstraints.None;
		CameraShake.action.EnableShake();


		if(isFlying == true)
		{
			SfxManager.action.PlaySound(18);

			barellObject.rigidbody.useGravity = true;
			barellObject.collider.isTrigger = false;
			// The upward impulse of 5 gets a horizontal jitter of up to ±0.05 per axis before
			// scaling, so at most ±0.25.
			barellObject.rigidbody.AddForce((Vector3.up + new Vector3(Random.Range(-0.05f, 0.05f), 0, Random.Range(-0.05f, 0.05f))) * 5f, ForceMode.Impulse);
			trail.Play("trail");

			// The fire explosion is placed just above the ground at y = 0.1, under the barrel.
			MainGameManager.instance.fireExplosionPool.InstantiatePool(new Vector3(transform.position.x,0.1f,transform.position.z), Quaternion.identity,1.5f).GetComponent<ParticleEmitter>().Emit(1);

			StartCoroutine("BarrelExplosionDelayed");
		}
		else
		{
			SfxManager.action.PlaySound(0);
			GameObject g = MainGameManager.instance.megaExplosionPool.InstantiatePool(transform.position + (Vector3.up*1.5f), Quaternion.identity, 4f);

			// Deactivate does not undo this hiding; only Reset turns the mesh and collider back
			// on.
			barellObject.GetComponent<MeshRenderer>().enabled = false;
			barellObject.GetComponent<BoxCollider>().enabled = false;
		}

		// After 4 seconds the barrel is frozen again as a trigger in its base pose.
		StartCoroutine("Deactivate", 4f);
	}

	IEnumerator BarrelExplosionDelayed()
	{
		yield return new WaitForSeconds(1f);

		Transform playerPos = PlayerController.instance.transform;

		float distance = 65;
		Vector3 targetPosition = Vector3.zero;
		int random_x_poz = Random.Range(0, 3);
		float xOffset = 0;

		// The lane choice is made away from the player's side. The x value is truncated, so 0.7
		// counts as centre. On the right the offset is 0, -4 or -8, on the left it is 0, 4 or 8,
		// and in the centre it is 0, -4 or 4.
		if((int)playerPos.localPosition.x>0)
		{
			switch(random_x_poz)
			{
			case 0: xOffset = 0; break;
			case 1: xOffset = -4; break;
			case 2: xOffset = -8; break;
			}
		}
		else if((int)playerPos.localPosition.x<0)
		{
			switch(random_x_poz)
			{
			case 0: xOffset = 0; break;
			case 1: xOffset = 4; break;
			case 2: xOffset = 8; break;
			}
		}
		else
		{
			switch(random_x_poz)
			{
			case 0: xOffset = 0; break;
			case 1: xOffset = -4; break;
			case 2: xOffset = 4; break;
			}
		}

		// In this tutorial case the spawn point moves closer, from 65 to 43, and straight ahead.
		if(ProceruralTown.instance.lvlToLoad == 2 && Data.action.finishedTutorialLevel_3 == 0)
		{
			randomSide = false;
			distance = 43;
		}
		if(randomSide == false)
		{
			xOffset = 0;
		}

		// For a player at the origin facing +z, an offset of 4 and a distance of 65 give (4, 55,
		// 65): the barrel drops from 55 units up.
		targetPosition = playerPos.position + (playerPos.right * xOffset) + (playerPos.forward * distance) + new Vector3(0f, 55f, 0f);

		GameObject obj = Instantiate(flyingBarrelExplosion, targetPosition, flyingBarrelExplosion.transform.rotation) as GameObject;
	}

	/// <summary>
	/// This is the message entry point used by SendMessage callers.
	/// </summary>
	void GetHit(bool isFlying)
	{
		InitFx(isFlying);
	}

	public void Reset()
	{
		barellObject.GetComponent<MeshRenderer>().enabled = true;
		barellObject.GetComponent<BoxCollider>().enabled = true;
		colliderGroup.SetActive(true);
		barellObject.rigidbody.useGravity = false;
		barellObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		barellObject.collider.isTrigger = true;
		barellObject.transform.localRotation = baseRotation;
		barellObject.transform.localPosition = basePosition;
		barellObject.rigidbody.velocity = Vector3.zero;
		barellObject.rigidbody.AddTorque(Vector3.zero);

	}

	IEnumerator Deactivate(float time)
	{
		yield return new WaitForSeconds(time);

		barellObject.rigidbody.useGravity = false;
		barellObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		barellObject.collider.isTrigger = true;
		barellObject.transform.localRotation = baseRotation;
		barellObject.transform.localPosition = basePosition;
		barellObject.rigidbody.velocity = Vector3.zero;
		barellObject.rigidbody.AddTorque(Vector3.zero);
	}
}
