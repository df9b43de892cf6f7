/*
 * Moves a fired bullet straight ahead each physics step, retires it once it strays past its range
 * from the weapon slot, and on trigger contact routes by the hit object's name to combo, kill,
 * damage, mission and analytics calls. Init must run before the first FixedUpdate of each shot,
 * because it sets the range, the piercing flag, the jump flag and the origin transform that
 * FixedUpdate and OnTriggerEnter read. The bullet is switched off with SetActive(false) rather
 * than destroyed, and Init resets its per-shot state, so the same object can be fired again. Start
 * caches the combo controller used by the boss and rolling-zombie damage math.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseBullet: JalnovexBehavior
{
	/// <summary>
	/// Maximum travel from shotOrigin before the bullet retires. Init always overwrites this
	/// default, and in the Zombie branch a hit beyond half of it counts as a far shot.
	/// </summary>
	public float distance = 20;
	private bool isHit;
	/// <summary>
	/// Set once in Init from the player's jump state at firing time, so landing later does not
	/// change it. It lets a bullet hit a ZombieManhole target.
	/// </summary>
	public bool isJumpBullet;
	/// <summary>
	/// Kept as a Transform, not a position, so range is measured from where the weapon slot is now,
	/// which moves with the player, rather than from the spawn point.
	/// </summary>
	private Transform shotOrigin;
	private ComboMultiplierController comboMultiplierController;

	/// <summary>
	/// Set only for the sniper in Init. A piercing bullet stays active after hitting zombies,
	/// barrels or the boss, but an obstacle still stops it.
	/// </summary>
	private bool isPiercing;

	// Use this for initialization
	void Start ()
	{
		// Cached here because the Boss and ZombieRoll branches read comboPowerUpGoal and
		// doubleDamageMultiplier through this field.
		comboMultiplierController = Singleton<ComboMultiplierController>.Instance;
	}
	
	/// <summary>
	/// Resets per-shot state and picks the range from the current weapon. The pistol, sniper and
	/// fourBarrels read rangeBonus at the weapon's upgrade level, from the weapons entries for the
	/// pistol enum value, 1 and 3. The rocket launcher and any unmatched type get 40.
	/// </summary>
	public void Init(Transform weaponSlot)
	{
		if (PlayerController.instance.isJumping) 
		{
			isJumpBullet = true;
		} 
		else 
		{
			isJumpBullet = false;
		}

		// Cleared first so that a reused bullet that was last a sniper shot does not keep piercing
		// for another weapon.
		isPiercing = false;

		isHit = false;
		shotOrigin = weaponSlot;
		
		if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.pistol)
		{
			distance = Data.action.weapons[(int)WeaponType.pistol].rangeBonus[Data.action.weapons[(int)WeaponType.pistol].level];
		}
		else if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
		{
			isPiercing = true;
			distance = Data.action.weapons[1].rangeBonus[Data.action.weapons[1].level];
		}
		else if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.fourBarrels)
		{
			distance = Data.action.weapons[3].rangeBonus[Data.action.weapons[3].level];
		}
		else if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.rocketLuncher)
		{
			distance = 40;
		}
		else
		{
			Debug.Log("Unidentified weapon. Please fix!");
			distance = 40;
		}
	}
	
	void FixedUpdate ()
	{
		// The target is 2 units ahead and the step cap is 100 × fixedDeltaTime. At a 0.02 s step
		// the bullet moves exactly 2 units, which is 100 units per second, and with a longer step
		// it is still held to 2 units.
		transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward * 2, 50 * 2f * Time.fixedDeltaTime);
		
		// Leaving the range counts as a miss. The bullet is disabled, which also stops further
		// FixedUpdate calls, so the miss event is logged once per shot and tagged as a boss shot
		// during a boss attempt.
		if (Vector3.Distance(transform.position, shotOrigin.position) > distance) {
			gameObject.SetActive(false);
			var missed = PlayerController.instance.isBossAttempt ? FlurryEventType.GAMEPLAY_TRIGGER_SHOOTBOSS.ToString() : FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString();
			Flurry.FlurryController.instance.LogEvent(missed,
			                                          new Dictionary<string, string>()
			                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", "fail"},	
			});
		}
	}
	
	void OnTriggerEnter(Collider other){
		
		// Dispatch is by the hit GameObject's exact name. A name that matches none of the branches
		// leaves the bullet flying.
		string objectName = other.name;
		
		if(objectName == "Zombie"){
			Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.ZOMBIE_SHOOT);
			
			int damage = 0;
			
			damage = Data.action.weapons[Data.action.currentWeapon].dmgBonus[Data.action.weapons[Data.action.currentWeapon].level];
			GameManager.action.AddZombieCounter();
			Data.action.rank.AddZombieKills(1);

			if(GameManager.action.CalculateZombieKilled()){
				Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
			}
			
			// Sliding takes priority over distance. Otherwise a hit past half the range sends
			// GetHit and a nearer one sends GetHitExplode: with distance 20, a hit 12 units from
			// the slot sends GetHit and one 8 units away sends GetHitExplode.
			if(PlayerController.instance.isSliding){
				// The false is passed as the message argument, not as SendMessageOptions, so Unity
				// requires a receiver for GetHitCrotch.
				other.SendMessage("GetHitCrotch", false);
			}else if(Vector3.Distance(transform.position, shotOrigin.position) > distance / 2){
				other.SendMessage("GetHit", SendMessageOptions.DontRequireReceiver);
			}else{
				other.SendMessage("GetHitExplode", SendMessageOptions.DontRequireReceiver);	
			}


			if(!isPiercing){
				gameObject.SetActive(false);
			}

			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString(),
				                                          new Dictionary<string, string>()
				                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", "zombie"},	
				});

		}else if(objectName == "ZombieManhole"){
			Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.ZOMBIE_MANHOLE);
			
			if(GameManager.action.CalculateZombieKilled()){
				Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
			}
			
			// A manhole zombie is only hit, counted and ranked when the player slides, the bullet
			// left during a jump, or the weapon is fourBarrels. Otherwise the combo action and
			// eyeball roll above still happen, but the bullet passes on.
			if(PlayerController.instance.isSliding || isJumpBullet || Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.fourBarrels){
				other.SendMessage("GetHit", false);
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);

				if(!isPiercing){
					gameObject.SetActive(false);
				}

				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString(),
				                                          new Dictionary<string, string>()
				                                          {
					{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
					{"target", "zombieManhole"},	
				});
			}
		}else if(objectName == "BarellObject"){
			// Shooting a barrel mid-jump outside the tutorial gives a bounce. Vertical speed is
			// cleared, Jump is called, then an upward impulse of 1.8 times jumpPower is added, so
			// the boost does not depend on how fast the player was falling.
			if(!PlayerController.instance.isLevelTutorial && PlayerController.instance.isJumping)
			{
				PlayerController.instance.rigidbody.velocity = Vector3.zero;
				PlayerController.instance.Jump(false, true);
				PlayerController.instance.rigidbody.AddForce(Vector3.up * PlayerController.instance.jumpPower * 1.8f, ForceMode.Impulse);
			}
			if(!PlayerController.instance.isSliding)
			{
				Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.OBSTACLE_SHOOT);
				// The message goes to the barrel's parent object. The bool tells the receiver
				// whether the player was sliding.
				other.transform.parent.SendMessage ("GetHit", false);
			}
			else
			{
				Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.ZOMBIE_MANHOLE);
				
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SLIDEBARREL.ToString());
				
				other.transform.parent.SendMessage("GetHit", true);
			}
			
			// Event and mission progress for a destroyed obstacle are skipped inside a minigame,
			// while the analytics event below is sent either way.
			if(!PlayerController.IS_IN_MINIGAME)
			{
				ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, 1, true);
				ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
			}
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString(),
			                                          new Dictionary<string, string>()
			                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", PlayerController.instance.isJumping ? "barrel_jump" : "barrel"},	
			});

			if(!isPiercing){
				gameObject.SetActive(false);
			}
		}else if(objectName == "Boss"){
			
			int damage = 0;
			
			damage = Data.action.weapons[Data.action.currentWeapon].dmgBonus[Data.action.weapons[Data.action.currentWeapon].level];

			// Damage comes from the current weapon's dmgBonus at its level and is multiplied once
			// the combo goal reaches 150; for example, 10 with a multiplier of 2 becomes 20. The
			// value is sent as the GetHit argument.
			if(comboMultiplierController.comboPowerUpGoal >= 150)
			{
				damage *= comboMultiplierController.doubleDamageMultiplier;
			}
			
			other.transform.SendMessage("GetHit", damage, SendMessageOptions.DontRequireReceiver);

			Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.OBSTACLE_SHOOT);

			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOTBOSS.ToString(),
			                                          new Dictionary<string, string>()
			                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", "boss"},	
			});

			if(!isPiercing){
				gameObject.SetActive(false);
			}
		}else if(objectName == "ZombieRoll"){
			Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.ZOMBIE_ROLL);
			
			int damage = 0;
			
			damage = Data.action.weapons[Data.action.currentWeapon].dmgBonus[Data.action.weapons[Data.action.currentWeapon].level];

			if(comboMultiplierController.comboPowerUpGoal >= 150)
			{
				damage *= comboMultiplierController.doubleDamageMultiplier;
			}
			
			other.transform.SendMessage("GetHit", damage, SendMessageOptions.DontRequireReceiver);

			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString(),
			                                          new Dictionary<string, string>()
			                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", "zombie"},	
			});

			if(!isPiercing){
				gameObject.SetActive(false);
			}
		}else if(other.name == "obstacle"){
			// Random.Range with ints excludes 100, so only the values 81 to 99 pass. A car
			// therefore plays the sound on about 19 of every 100 hits.
			if(other.tag == "car" && UnityEngine.Random.Range(0, 100) > 80)
			{
				SfxManager.action.PlaySound(22, true);
			}
			
			Singleton<ComboMultiplierController>.Instance.AddComboAction((int)ComboMultiplierController.ComboActionType.OBSTACLE_SHOOT);
			
			
			if(!PlayerController.IS_IN_MINIGAME)
			{
				ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, 1, true);
				ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
			}

			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHOOT.ToString(),
			                                          new Dictionary<string, string>()
			                                          {
				{"weapon_type", WeaponManager.action.currentWeapon.ToString()},
				{"target", "car"},	
			});

			// Unlike the other branches this ignores isPiercing, so an obstacle stops every
			// bullet.
			gameObject.SetActive(false);
		}
		
		
	}
	
}
