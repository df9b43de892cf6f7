/*
 * Drives the runner's player character. It turns touch swipes into lane changes, jumps, slides and
 * taps that shoot; during StartBoost it uses tilt or the horizontal axis to steer freely. It
 * reacts to trigger colliders by the collider's object name: coins, pickups, tutorial markers,
 * turns, obstacles and zombies. Lanes are kept as currentSide (-1, 0, 1) and reached through the
 * MoveTo coroutine, while lastSide and hasJustBounced let a "Side" hit push the player back. Timed
 * power-ups run as string-named coroutines, so a repeat pickup can stop and restart its timer. A
 * hit either spends a combo shield or kills the player through MainGameManager and logs the last
 * queued actions.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using System;

public class PlayerController : JalnovexBehavior
{
	/// <summary>
	/// Upper bound for actionQueue. QueueAction drops the oldest entries beyond it, so a death
	/// event carries at most the two latest actions.
	/// </summary>
	private const int PARAM_MAXIMUM_QUEUE_AMOUNT = 2;

	public GameObject shieldComboGO;
	public TweenScale shieldTweenScale1;
	public TweenScale shieldTweenScale2;

	public GameObject moreDamageFXComboGO;

	public GameObject speedFXComboGO;

	/// <summary>
	/// Records which swipe fired during the current touch. Null means none has fired, and
	/// OnReleaseControll treats a release in that state as a tap.
	/// </summary>
	public enum DirectionInput
	{
		Null = 0,
		Left,
		Right,
		Up,
		Down,
	};
	
	public enum Position
	{
		Middle,
		Left,
		Right
	} ;

	public bool UIAction = false;
	/// <summary>
	/// IsOnGround turns this collider on whenever its ray finds ground and turns it off again once
	/// that ground is within range.
	/// </summary>
	public BoxCollider barrelDetector;
	public GameObject simpleReviveExplosion;
	/// <summary>
	/// Start assigns this only while it is still null, so the first PlayerController to start keeps
	/// it.
	/// </summary>
	public static PlayerController instance;
	/// <summary>
	/// Its radius is the magnet's reach. SetMagnet widens it, and CancelMagnet and SetMagnetDelayed
	/// set it back to 0.05.
	/// </summary>
	public SphereCollider coinCollector;
	public RuntimeAnimatorController controllerStandard;
	public RuntimeAnimatorController controllerRocketLuncher;
	public WeaponManager _weapon;
	/// <summary>
	/// While true, OnTriggerEnter ignores every trigger, and the destroy helpers skip mission and
	/// event progress.
	/// </summary>
	public static bool IS_IN_MINIGAME = false;
	/// <summary>
	/// Armed when a touch begins and cleared once a swipe fires or the finger lifts, so one touch
	/// yields at most one swipe action.
	/// </summary>
	public bool activeInput = true;
	/// <summary>
	/// Lane held before the lane change now under way. -2 marks that no change is running; MoveTo
	/// writes it back when it finishes.
	/// </summary>
	public int lastSide = -2;
	/// <summary>
	/// Layer mask for the downward raycast in IsOnGround.
	/// </summary>
	public LayerMask maska;

	public float speed = 1;
	/// <summary>
	/// Seconds handed to GameManager.EnableNukeTimer each time SetNuke fires a nuke.
	/// </summary>
	public float nukeDelay = 30;
	public float FOV_Max = 100; // run camera field of view (StartBoost goes above it and back to 100)
	[HideInInspector]
	public bool canJump = true;
	private float swipeRatio = 30;

	public Animator animator;

	[SerializeField]
	private float controllerSensitivity = 4;

	[HideInInspector]
	public Vector2 firstTouchPosition = new Vector2 (0, 0), currentTouchPosition = new Vector2 (0, 0);

	[SerializeField]
	private float maxSwipeDistance = 15;

	private Vector3 currentPos;
	private DirectionInput directInput;
	private Vector3 direction;
	/// <summary>
	/// Start sets this to true. The first turnLeft or turnRight trigger only clears it, and later
	/// turns play the turn effect.
	/// </summary>
	public bool ignoreFirstTurnEffect = true;
	/// <summary>
	/// isJumping is set by SetJump 0.1 s after takeoff and cleared on landing by OnJumpDone.
	/// isDoubleJumping marks that the second jump is used. isPhotoJumping is set by the photo
	/// variants of the mega jump. isSliding lasts while a slide runs.
	/// </summary>
	public bool isJumping, 
				isDoubleJumping, 
				isPhotoJumping,
				isSliding;
	private bool allowToTurn = true;
	/// <summary>
	/// SetNuke returns at once while this is true.
	/// </summary>
	public bool isNuke = false;
	/// <summary>
	/// Lane index: -1, 0 or 1. GoLeft and GoRight step it and move the player to x -4, 0 or 4 to
	/// match.
	/// </summary>
	public int currentSide = 0;
	public Animation shadow;
	/// <summary>
	/// Start resets this to 21. A normal jump uses an impulse of jumpPower * 1.2 (25.2 at 21); a
	/// rocket-launcher double jump uses jumpPower * 1.7 (35.7).
	/// </summary>
	public int jumpPower = 21;
	public GameObject magnetFx;


	public GameObject zombieEaterBack;
	/// <summary>
	/// One explosion point and one scorched-ground point per lane. Nuke picks the pair from
	/// currentSide.
	/// </summary>
	public Transform pivotNukeExplosionLeftPoint, pivotNukeExplosionCenterPoint, pivotNukeExplosionRightPoint;
	public Transform pivotNukeExplosionLeftGround, pivotNukeExplosionCenterGround, pivotNukeExplosionRightGround;
	public Animator nukeAnim;
	public Transform nukePos;

	[HideInInspector]
	public int numberOfDeaths = 0;

	public Vector3 zombieInitPos;
	public bool isInvencible;

	/// <summary>
	/// Multiplier on the steering input in CarInputUpdate. The result is added to local x every
	/// frame.
	/// </summary>
	public float carMovespeed = 2f;
	public Vector3 moveSide = Vector3.zero;
	/// <summary>
	/// While sliding, FixedUpdate moves this along z from the animator's "BloopPos" value. Jump,
	/// slide end and death put it back to the origin.
	/// </summary>
	public Transform bloopShadow;
	/// <summary>
	/// Transform of whatever killed the player. KillPlayer clears the hazards behind it through
	/// DestroyObjectInPlayerArea.
	/// </summary>
	public Transform lastObstaclePosition;
	
	/// <summary>
	/// Character models by index, with matching camera targets. InitChar shows only
	/// players[charNumber] and takes its Animator.
	/// </summary>
	public Transform[] players;
	public Transform[] cameraTargets;
	public LerpTo cameraLerp;

	[SerializeField]
	private ParticleSystem gotCoinParticle;
	
	/// <summary>
	/// Recent input names ("up", "down", "left", "right", "barrel"), capped by
	/// PARAM_MAXIMUM_QUEUE_AMOUNT. GetLastestActionString drains it into death events.
	/// </summary>
	private Queue<string> actionQueue;

	/// <summary>
	/// Static gate for touch input. InputUpdate returns while it is false; a photo mega jump clears
	/// it and RevivePlayer sets it again.
	/// </summary>
	static public bool CONTROL = true;
	private bool SINGLE_JUMP = true;

	private bool isJumpAccelerating;

	/// <summary>
	/// Last known state of the tracked finger. InputUpdate replaces it only from a touch with the
	/// same fingerId.
	/// </summary>
	private Touch touch;

	[HideInInspector]
	public bool isBossAttempt = false;

	/// <summary>
	/// True only on level index 0 with the level-1 tutorial flag, or on index 2 with the level-3
	/// flag. Every other case gives false. While true, Jump, Slide, GoLeft and GoRight act only in
	/// their matching tutorial phase.
	/// </summary>
	public bool isLevelTutorial
	{
		get
		{
			if (ProceruralTown.instance.lvlToLoad == 0 && MainGameManager.instance.isTutorialLevel_1)
			{
				return MainGameManager.instance.isTutorialLevel_1;
			}
			else if (ProceruralTown.instance.lvlToLoad == 2 && MainGameManager.instance.isTutorialLevel_3)
			{
				return MainGameManager.instance.isTutorialLevel_3;
			}
			
			return false;
		}
	}

	public bool isOverBarrel = false;
	
	/// <summary>
	/// Called once from Start. It ends by setting controllerSensitivity to 1.
	/// </summary>
	public void CalculateSwipeRatio ()
	{
		float screenWidthInches = (float)Screen.width / Screen.dpi;
		float screenHeightInches = (float)Screen.height / Screen.dpi;

		float screenSizeISeenInches = Mathf.Sqrt (Mathf.Pow (screenWidthInches, 2) + Mathf.Pow (screenHeightInches, 2));
		controllerSensitivity = 1;
	}
	
	/// <summary>
	/// InitChar runs before anything else touches the animator, and actionQueue exists before any
	/// action can be queued. The weapon comes from saved data unless in debug mode. ZombieSound is
	/// stopped before it is started, so a second Start never runs two sound loops.
	/// </summary>
	public void Start ()
	{
		actionQueue = new Queue<string> ();
		InitChar (Data.action.currentChar);
		CalculateSwipeRatio ();
		ignoreFirstTurnEffect = true;
		
		// Clears the global killed flag so OnTriggerEnter reacts to triggers again.
		MainGameManager.IS_PLAYER_KILLED = false;
		
		zombieEaterBack.SetActive (false);
		jumpPower = 21;
		
		if (instance == null) {
			instance = this;
		}

		// initialize weapon if it's not debug mode
		if (!MainGameManager.instance.isDebugMode)
		{
			_weapon.InitWeapon((WeaponType)Data.action.currentWeapon);
		}

		StopCoroutine ("ZombieSound");
		StartCoroutine ("ZombieSound");
	}

	/// <summary>
	/// Expects charNumber to be 0 or 1, since only those two models are hidden first. It shows the
	/// chosen model, aims the camera lerp at its target, binds and tags the animator, and equips
	/// the saved weapon. The armor base scales are read using Data.action.currentChar, not
	/// charNumber.
	/// </summary>
	public void InitChar(int charNumber)
	{
		players[0].gameObject.SetActive(false);
		players[1].gameObject.SetActive(false);
		players[charNumber].gameObject.SetActive(true);

		// for lerp
		cameraLerp.inGametarget = cameraTargets[charNumber];
		cameraLerp.isMainCameraTarget = true;

		animator = players[charNumber].GetComponent<Animator>(); 
		animator.SetInteger("CharID", charNumber);
		Singleton<WeaponManager>.Instance.InitWeapon((WeaponType)Data.action.currentWeapon);
		GameManager.action.currentPicPrior = -1;

		// Stores each worn armor piece's current scale in initialScale. AnimateArmor multiplies
		// these base scales by its curve.
		if(Data.action.currentChar == 0)
		{
			for(int i = 0; i < ArmorElementsRapper.Length; i++)
			{
				initialScale[i] = ArmorElementsRapper[i].transform.localScale;
			}
		}
		else if(Data.action.currentChar == 1)
		{
			for(int i = 0; i < ArmorElementsGirl.Length; i++)
                        {
                                initialScale[i] = ArmorElementsGirl[i].transform.localScale;
                        }
		}
		
		// Started by name so that ShowArmor's StopCoroutine("AnimateArmor") can stop it.
		StartCoroutine("AnimateArmor",false);
	}
	
	/// <summary>
	/// Invoked 0.5 s after most deaths. It wakes the chasing zombie and starts the eat only when
	/// that zombie is not already eating, so repeated invokes do not restart it.
	/// </summary>
	public void EatenByBackZombie()
	{
		if (!zombieEaterBack.GetComponent<BaseZombie>().isEating)
		{
			zombieEaterBack.SetActive(true);
			zombieEaterBack.GetComponent<BaseZombie>().EatPlayer();
		}
	}

	/// <summary>
	/// Each weapon mode first cancels the other two, so only one runs at a time. The timer slot (3
	/// here, 4 for sniper, 1 for rocket) shows the duration. The delay coroutine is stopped and
	/// restarted by name, so a second pickup restarts the full time.
	/// </summary>
	public void Run4BShotgunMode(float time)
	{
		CancelRocketMode();
		CancelSniperMode();
		PopUpManager.action.ShowPowerUpTimer(time,3);
		StopCoroutine("Run4BShotgunModeDelay");
		StartCoroutine("Run4BShotgunModeDelay",time);
	}
	
	/// <summary>
	/// Runs up to its first yield inside StartCoroutine, so it equips the weapon after the cancels
	/// in Run4BShotgunMode have restored the shotgun. WaitForSeconds counts scaled time, so with
	/// modifiedTimeScale 0.5 a 10 s bonus lasts 20 real seconds.
	/// </summary>
	private IEnumerator Run4BShotgunModeDelay(float time)
	{
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.fourBarrels);
		animator.SetInteger("WeaponType", 3);
		Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;
		// Weapon modes stand the player up at once, restoring the full-height collider.
		ForceStopSlide();
		yield return new WaitForSeconds(time);
		Cancel4BShotgunMode();
	}
	
	/// <summary>
	/// Also called by the other modes and by KillPlayer when this mode is not running. It clears
	/// the timer slot if the popup manager exists, stops the coroutine, sets WeaponType back to 0,
	/// re-equips the shotgun and cancels the shutter event.
	/// </summary>
	public void Cancel4BShotgunMode()
	{
		if (PopUpManager.action != null)
		{
			PopUpManager.action.ShowPowerUpTimer(0,3);
		}	
		StopCoroutine("Run4BShotgunModeDelay");
		animator.SetInteger("WeaponType", 0);
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.shotgun);
		ShutterEvent.action.Cancel();
	}
	
	/// <summary>
	/// Same pattern as Run4BShotgunMode, using timer slot 4 and the sniper weapon.
	/// </summary>
	public void RunSniperMode(float time)
	{
		CancelRocketMode();
		Cancel4BShotgunMode();
		PopUpManager.action.ShowPowerUpTimer(time,4);
		StopCoroutine("RunSniperModeDelay");
		StartCoroutine("RunSniperModeDelay",time);
	}
	
	/// <summary>
	/// Equips the sniper after the cancels have restored the shotgun, with animator WeaponType 1
	/// and the combo time scale. It waits `time` scaled seconds, then reverts.
	/// </summary>
	private IEnumerator RunSniperModeDelay(float time)
	{
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.sniper);
		animator.SetInteger("WeaponType", 1);
		Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;
		ForceStopSlide();
		yield return new WaitForSeconds(time);
		CancelSniperMode();
	}
	
	/// <summary>
	/// Safe to call when sniper mode is not running; it resets the timer slot, animator and weapon
	/// to the shotgun state.
	/// </summary>
	public void CancelSniperMode()
	{
		if (PopUpManager.action != null)
		{
			PopUpManager.action.ShowPowerUpTimer(0,4);
		}	
		StopCoroutine("RunSniperModeDelay");
		animator.SetInteger("WeaponType", 0);
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.shotgun);
		ShutterEvent.action.Cancel();
	}
	
	/// <summary>
	/// Same pattern as the other modes, using timer slot 1. FixedUpdate cancels this mode on boss
	/// stages.
	/// </summary>
	public void RunRocketLuncherMode(float time)
	{
		CancelSniperMode();
		Cancel4BShotgunMode();
		PopUpManager.action.ShowPowerUpTimer(time,1);
		StopCoroutine("RunRocketLuncherModeDelay");
		StartCoroutine("RunRocketLuncherModeDelay",time);
	}
	
	/// <summary>
	/// Equips the rocket launcher with animator WeaponType 2. It waits `time` scaled seconds and
	/// then reverts.
	/// </summary>
	private IEnumerator RunRocketLuncherModeDelay(float time)
	{
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.rocketLuncher);
		animator.SetInteger("WeaponType", 2);
		Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;
		ForceStopSlide();
		yield return new WaitForSeconds(time);
		CancelRocketMode();
	}
	
	/// <summary>
	/// Resets timer slot 1, stops the delay coroutine and returns to the shotgun. KillPlayer and
	/// FixedUpdate call it whether or not the mode is running.
	/// </summary>
	public void CancelRocketMode()
	{
		if (PopUpManager.action != null)
		{
			PopUpManager.action.ShowPowerUpTimer(0,1);
		}
		StopCoroutine("RunRocketLuncherModeDelay");
		animator.SetInteger("WeaponType", 0);
		Singleton<WeaponManager>.Instance.InitWeapon(WeaponType.shotgun);
		ShutterEvent.action.Cancel();
	}
	
	public void PlayEatAnim()
	{
		SfxManager.action.PlaySound (SoundType.PLAYER_SCREAM);
		animator.SetBool("eaten", true);
	}
	
	/// <summary>
	/// Deactivates hazards found by collider name. Each name sits at a fixed depth under the object
	/// to hide: "obstacle" under its parent, "obstacleBarrel" two levels down, "obstacleFalling"
	/// four levels down, and zombies are the object itself. When onlyBehind is false it clears
	/// everything within radius of the player. When it is true it searches 25 units around
	/// lastObstaclePosition instead, ignores radius, and hides only what lies at a lower local z.
	/// </summary>
	public void DestroyObjectInPlayerArea(bool onlyBehind,float radius)
	{
		if (!onlyBehind)
		{
			Collider[] tmp = Physics.OverlapSphere (transform.position, radius);
			
			foreach (Collider element in tmp) {
				if(element.name=="obstacle")
				{
					element.transform.parent.gameObject.SetActive(false);
				}else
				if(element.name=="Zombie" || element.name=="ZombieRoll")
				{
					element.transform.gameObject.SetActive(false);
				}else
				if(element.name=="obstacleBarrel")
				{
					element.transform.parent.parent.gameObject.SetActive(false);
				}
				else if (element.name=="obstacleFalling")
				{
					element.transform.parent.parent.parent.parent.gameObject.SetActive(false);
				}
			}
		} else {
			// With no killer recorded there is nothing to measure against.
			if (lastObstaclePosition == null)
			{
				return;
			}
			
			Collider[] tmp = Physics.OverlapSphere (lastObstaclePosition.position, 25);
			
			foreach (Collider element in tmp) {
				if(element.name=="obstacle")
				{
					if (element.transform.parent.transform.localPosition.z < lastObstaclePosition.localPosition.z)
					{
						element.transform.parent.gameObject.SetActive(false);
					}
				}else
				if(element.name=="Zombie" || element.name=="ZombieRoll")
				{
					// Zombies need a 3-unit margin. With the killer at local z 100, a zombie at 96
					// is hidden (96 + 3 = 99 < 100) and one at 98 stays (101).
					if (element.transform.localPosition.z+3 < lastObstaclePosition.localPosition.z)
					{
						element.transform.gameObject.SetActive(false);
					}
				}else
				if(element.name=="obstacleBarrel")
				{
					if (element.transform.parent.parent.transform.localPosition.z < lastObstaclePosition.localPosition.z)
					{
						element.transform.parent.parent.gameObject.SetActive(false);
					}
				}
				else if (element.name=="obstacleFalling")
				{
					if (element.transform.parent.parent.parent.parent.transform.localPosition.z < lastObstaclePosition.localPosition.z)
					{
						element.transform.parent.parent.parent.parent.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sends the chasing zombie back to local z -15, hides it and marks it not eating. It restores
	/// the shadow and animator and stops all motion. It then clears every listed hazard within 50
	/// units, with a pooled explosion at each, so the player restarts with space ahead. Input is
	/// re-enabled and the nuke timer disabled.
	/// </summary>
	public void RevivePlayer()
	{
		zombieEaterBack.transform.localPosition = new Vector3(0,0,-15);
		zombieEaterBack.SetActive (false);
		zombieEaterBack.GetComponent<BaseZombie>().isEating = false;
		shadow.GetComponent<Projector> ().enabled = true;
		shadow.Play ();
		animator.SetBool ("die", false);
		animator.SetBool ("eaten", false);
		rigidbody.velocity = Vector3.zero;
		
		Collider[] tmp = Physics.OverlapSphere (transform.position, 50);
		
		bool isAnyObstacle = false;
		
		foreach (Collider element in tmp) {		
			// "obstrigger" is cleared here too, although DestroyObjectInPlayerArea ignores it.
			if(element.name=="obstacle" || element.name=="obstrigger")
			{
				isAnyObstacle = true;
				element.transform.parent.gameObject.SetActive(false);
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
			} else
			if(element.name=="obstacleFalling")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.parent.parent.parent.parent.gameObject.SetActive(false);
				isAnyObstacle = true;
			} else
			if(element.name=="Zombie" || element.name=="ZombieRoll")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.gameObject.SetActive(false);
				isAnyObstacle = true;
			}
			else if(element.name=="ZombieManhole")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				// Manhole zombies are not hidden; they get a GetHit message and handle it
				// themselves.
				element.SendMessage("GetHit",false);
				isAnyObstacle = true;
			} else
			if(element.name=="obstacleBarrel")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.parent.parent.gameObject.SetActive(false);
				isAnyObstacle = true;
			}
		}
		
		// One break sound for the whole sweep, not one per object.
		if (isAnyObstacle)
		{
			SfxManager.action.PlaySound(SoundType.OBSTACLE_BREAK);
		}

		// The cast uses Unity's object-to-bool conversion, so a destroyed boss counts as absent.
		if ((bool)FinalBossController.action) {
			FinalBossController.action.StopLoughing();
		}

		CONTROL = true;

		// disable the nuke button
		GameManager.action.DisableNukeTimer ();
	}

	/// <summary>
	/// Spawns up to maxElements debris pieces, clamped to the pool size; asking for 10 with 6
	/// prefabs gives 6. Each spawns 1.8 to 2.3 units above the collider with a random rotation,
	/// gets force × 80, and is destroyed after 3 s.
	/// </summary>
	public void SpawnDebris(Collider element, int maxElements)
	{
		ComboMultiplierController tmp = Singleton<ComboMultiplierController>.Instance;

		if (maxElements > tmp.debrisPiece.Length)
		{
			maxElements = tmp.debrisPiece.Length;
		}
		
		for(int i = 0; i < maxElements; i++)
		{
			GameObject spawnedDebris = Instantiate(tmp.debrisPiece[i], new Vector3(element.gameObject.transform.position.x, element.gameObject.transform.position.y + UnityEngine.Random.Range(1.8f, 2.3f), element.gameObject.transform.position.z), Quaternion.identity) as GameObject;
			spawnedDebris.transform.rotation = UnityEngine.Random.rotation;
			
			Vector3 randomForce = new Vector3(UnityEngine.Random.Range(-0.6f, 0.6f), 1, UnityEngine.Random.Range(-0.6f, 0.6f));
			// Round(forward.x) is non-zero when |forward.x| is at least 0.5, meaning the object
			// faces mostly along x. The push then runs against that axis as forward * (1 - r) with
			// r from 2.6 to 4. For forward (1, 0, 0) and r 3 the x part is -2, so the pieces fly
			// backwards. The else branch does the same on z.
			if (Mathf.Round(element.gameObject.transform.forward.x) != 0)
			{
				randomForce = new Vector3(element.gameObject.transform.forward.x - element.gameObject.transform.forward.x * UnityEngine.Random.Range(2.6f, 4), 
				                          UnityEngine.Random.Range(0.5f,0.84f),
				                          element.gameObject.transform.forward.z + UnityEngine.Random.Range(-0.5f, 0.5f));
			}
			else
			{
				randomForce = new Vector3(element.gameObject.transform.forward.x + UnityEngine.Random.Range(-0.5f, 0.5f),
				                          UnityEngine.Random.Range(0.5f, 0.84f),
				                          element.gameObject.transform.forward.z - element.gameObject.transform.forward.z * UnityEngine.Random.Range(2.6f, 4));
			}
			
			spawnedDebris.GetComponent<Rigidbody>().AddForce(randomForce * 80);
			Destroy(spawnedDebris, 3);
		}
	}
	
	/// <summary>
	/// Shield burst over Data.action.shieldDestroyRadius. An "obstacle" gets a full debris burst
	/// using the bossBloodspread range, an explosion, +1 combo, a sound and mission progress
	/// outside minigames. A "Zombie" is counted as a kill and may drop an eyeball. Barrels and
	/// falling obstacles are hidden at their usual depth and count as destroyed obstacles. Rolling
	/// and manhole zombies are not handled here.
	/// </summary>
	public void DestroyObjectAround()
	{
		Collider[] tmp = Physics.OverlapSphere (transform.position, Data.action.shieldDestroyRadius);
		
		ComboMultiplierController tmpComboSingleton = Singleton<ComboMultiplierController>.Instance;
		
		bool isAnyObstacle = false;
		
		foreach (Collider element in tmp) {
			if(element.name=="obstacle")
			{
				for(int i = 0; i < tmpComboSingleton.debrisPiece.Length; i++)
				{
					GameObject spawnedDebris = Instantiate(tmpComboSingleton.debrisPiece[i], new Vector3(element.gameObject.transform.position.x, element.gameObject.transform.position.y + UnityEngine.Random.Range(1.8f, 2.3f), element.gameObject.transform.position.z), Quaternion.identity) as GameObject;
					spawnedDebris.transform.rotation = UnityEngine.Random.rotation;
					
					Vector3 randomForce = new Vector3(UnityEngine.Random.Range(-0.6f, 0.6f), 1, UnityEngine.Random.Range(-0.6f, 0.6f));
                    if (Mathf.Round(element.gameObject.transform.forward.x) != 0)
					{
						// Like SpawnDebris, but the backward spread comes from
						// Data.action.bossBloodspread (x to y). The lift is 0.5 to 0.74 and the
						// sideways jitter only ±0.2.
						randomForce = new Vector3(element.gameObject.transform.forward.x - element.gameObject.transform.forward.x * UnityEngine.Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y), 
						                          UnityEngine.Random.Range(0.5f,0.74f),
						                          element.gameObject.transform.forward.z + UnityEngine.Random.Range(-0.2f, 0.2f));
					}
					else
					{
						randomForce = new Vector3(element.gameObject.transform.forward.x + UnityEngine.Random.Range(-0.2f, 0.2f),
						                          UnityEngine.Random.Range(0.5f, 0.74f),
                                                  element.gameObject.transform.forward.z - element.gameObject.transform.forward.z * UnityEngine.Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y));
					}
					
					spawnedDebris.GetComponent<Rigidbody>().AddForce(randomForce * 80);
					Destroy(spawnedDebris, 3);
				}
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.gameObject.transform.position, Quaternion.identity, 4f);
				
				element.transform.parent.gameObject.SetActive(false);
				Singleton<ComboMultiplierController>.Instance.AddComboAction(1);
				SfxManager.action.PlaySound(SoundType.OBSTACLE_BREAK);
				if (!IS_IN_MINIGAME)
				{
                    ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, 1, true);
                    ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
			}
			else if(element.name=="Zombie")
			{
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);
				
				// When CalculateZombieKilled reports true, an eyeball pickup spawns at the
				// player's position.
				if(GameManager.action.CalculateZombieKilled()) {
					Instantiate(MainGameManager.instance.eyeballObject,transform.position,transform.rotation);
				}
				
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				
				element.transform.gameObject.SetActive(false);
			}
			else if(element.name=="obstacleBarrel")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.parent.parent.gameObject.SetActive(false);
				if (!IS_IN_MINIGAME)
				{
                    ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, 1, true);
                    ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
                }
			}
			else if (element.name=="obstacleFalling")
			{
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.parent.parent.parent.parent.gameObject.SetActive(false);
				if (!IS_IN_MINIGAME)
				{
                    ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, 1, true);
                    ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
			}
		}
		
		if (isAnyObstacle)
		{
			SfxManager.action.PlaySound(SoundType.OBSTACLE_BREAK);
		}
	}
	
	/// <summary>
	/// Shows the effect and timer slot 0 and widens the pickup sphere to radius. The timer
	/// coroutine is restarted by name, so a second magnet resets the full duration. The Magnet
	/// pickup passes a radius of 0.5.
	/// </summary>
	public void SetMagnet(float time, float radius)
	{
		magnetFx.SetActive (true);
		PopUpManager.action.ShowPowerUpTimer(time,0);
		coinCollector.radius = radius;
		StopCoroutine ("SetMagnetDelayed");
		StartCoroutine ("SetMagnetDelayed", time);
	}
	
	/// <summary>
	/// Resets the pickup radius to 0.05 and stops the timer. The timer slot is left untouched in
	/// debug mode.
	/// </summary>
	public void CancelMagnet()
	{
		magnetFx.SetActive (false);
		if (!MainGameManager.instance.isDebugMode)
		{
			PopUpManager.action.ShowPowerUpTimer(0,0);
		}
		coinCollector.radius = 0.05f;
		StopCoroutine ("SetMagnetDelayed");
	}
	
	/// <summary>
	/// Fires only while isNuke is false. It starts the blast and the GameManager cooldown of
	/// nukeDelay seconds.
	/// </summary>
	public void SetNuke()
	{
		if(isNuke) 
		{
			return;
		}

		StartCoroutine(Nuke());
		GameManager.action.EnableNukeTimer (nukeDelay);
	}
	
	/// <summary>
	/// Triggers the nuke animation and waits 0.35 s so the blast lines up with it. It then sweeps
	/// 120 units. Obstacles and barrels are hidden, while zombies get hit messages and count toward
	/// missions. Plain and manhole zombies also add kills and may drop an eyeball. Finally it
	/// places scorch and explosion effects at the current lane's pivots, scaled × 30, and shakes
	/// and flashes the screen.
	/// </summary>
	public IEnumerator Nuke()
	{
		nukeAnim.SetTrigger ("Play");
		
		yield return new WaitForSeconds (0.35f);
		
		Collider[] tmp = Physics.OverlapSphere (transform.position, 120);
		
		foreach (Collider element in tmp) {		
			if(element.name=="obstacle" || element.name=="obstrigger")
			{	
				if (!IS_IN_MINIGAME)
				{
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
				element.transform.parent.gameObject.SetActive(false);
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
			}else
			if(element.name=="Zombie")
			{
				if (!IS_IN_MINIGAME)
				{
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Zombie, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				// DontRequireReceiver means a zombie without a GetHitNuke handler causes no error.
				element.SendMessage("GetHitNuke",SendMessageOptions.DontRequireReceiver);
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);
				
				if(GameManager.action.CalculateZombieKilled())
				{
					Instantiate(MainGameManager.instance.eyeballObject,transform.position,transform.rotation);
				}
			}else
			if(element.name=="ZombieManhole")
			{
				if (!IS_IN_MINIGAME)
				{
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Zombie, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.SendMessage("GetHit", false);
				GameManager.action.AddZombieCounter();
				Data.action.rank.AddZombieKills(1);
				if(GameManager.action.CalculateZombieKilled())
				{
					Instantiate(MainGameManager.instance.eyeballObject,transform.position,transform.rotation);
				}
			}else
				if(element.name=="ZombieRoll")
			{
				if (!IS_IN_MINIGAME)
				{
					// A rolling zombie adds 3 to zombie mission progress but does not add to the
					// zombie kill counter.
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Zombie, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(3), false);
				}
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
			}else
			if(element.name=="obstacleBarrel")
			{	
				if (!IS_IN_MINIGAME)
				{
					ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Destroy, ZombieRush.Entity.Obstacle, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(1), false);
				}
				MainGameManager.instance.reviveExplosionPool.InstantiatePool(element.transform.position, Quaternion.identity, 4f);
				element.transform.parent.parent.gameObject.SetActive(false);
			}
		}
		
		SfxManager.action.PlaySound (SoundType.OBSTACLE_BREAK);
		GameObject explosion;
		// -1, 0 and 1 each have their own pivot pair; any other value falls back to the centre
		// pair. nukePos is moved to the chosen ground pivot.
		switch(currentSide)
		{
		case -1: MainGameManager.instance.nukeBurnedGroundPool.InstantiatePool(new Vector3(pivotNukeExplosionRightGround.position.x, 0.2f, pivotNukeExplosionRightGround.position.z), Quaternion.identity, 2f).GetComponent<ParticleEmitter>().Emit(1);
			
			explosion = MainGameManager.instance.nukeExplosionPool.InstantiatePool(new Vector3(pivotNukeExplosionRightPoint.position.x, 0.5f, pivotNukeExplosionRightPoint.position.z), Quaternion.identity, 2f);
			
			nukePos.transform.position = pivotNukeExplosionRightGround.position;
		break;
		case 0:  MainGameManager.instance.nukeBurnedGroundPool.InstantiatePool(new Vector3(pivotNukeExplosionCenterGround.position.x, 0.2f, pivotNukeExplosionCenterGround.position.z), Quaternion.identity, 2f).GetComponent<ParticleEmitter>().Emit(1);
			
			explosion = MainGameManager.instance.nukeExplosionPool.InstantiatePool(new Vector3(pivotNukeExplosionCenterPoint.position.x, 0.5f, pivotNukeExplosionCenterPoint.position.z), Quaternion.identity, 2f);
			
			nukePos.transform.position = pivotNukeExplosionCenterGround.position;
		break;
		case 1: MainGameManager.instance.nukeBurnedGroundPool.InstantiatePool(new Vector3(pivotNukeExplosionLeftGround.position.x, 0.2f, pivotNukeExplosionLeftGround.position.z), Quaternion.identity, 2f).GetComponent<ParticleEmitter>().Emit(1);
			
			explosion = MainGameManager.instance.nukeExplosionPool.InstantiatePool(new Vector3(pivotNukeExplosionLeftPoint.position.x, 0.5f, pivotNukeExplosionLeftPoint.position.z), Quaternion.identity, 2f);
			
			nukePos.transform.position = pivotNukeExplosionLeftGround.position;
		break;
		default:  MainGameManager.instance.nukeBurnedGroundPool.InstantiatePool(new Vector3(pivotNukeExplosionCenterGround.position.x, 0.2f, pivotNukeExplosionCenterGround.position.z), Quaternion.identity, 2f).GetComponent<ParticleEmitter>().Emit(1);
				
				explosion = MainGameManager.instance.nukeExplosionPool.InstantiatePool(new Vector3(pivotNukeExplosionCenterPoint.position.x, 0.5f, pivotNukeExplosionCenterPoint.position.z), Quaternion.identity, 2f);
				
				nukePos.transform.position = pivotNukeExplosionCenterGround.position;
		break;
		}
		
		explosion.GetComponent<Animator>().SetTrigger("Explode");
		explosion.transform.localScale = Vector3.one * 30f;
		CameraShake.action.NukeShake ();
		GameManager.action.FlashNuke ();
	}
	
	/// <summary>
	/// Endless loop started from Start. It waits 5 to 12 whole seconds (the integer Range excludes
	/// 13), then plays the sniffing sound unless it is already playing.
	/// </summary>
	private IEnumerator ZombieSound()
	{
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.Range (5, 13));
			if (!SfxManager.action.IsSoundPlaying (SoundType.ZOMBIE_SNIFFING)) {
				SfxManager.action.PlaySound (SoundType.ZOMBIE_SNIFFING, true);
			}
		}
	}
	
	/// <summary>
	/// Reverts the magnet after `time` scaled seconds. CancelMagnet stops it early.
	/// </summary>
	private IEnumerator SetMagnetDelayed(float time)
	{
		yield return new WaitForSeconds(time);
		coinCollector.radius = 0.05f;
		magnetFx.SetActive(false);
	}
	
	/// <summary>
	/// Ends every timed power-up, hides the shadow and sets "die". It clears all jump, slide and
	/// turn animator flags and state flags, so landing and slide code see a neutral player. It then
	/// pushes the body down with impulse 35, clears hazards behind lastObstaclePosition, hides the
	/// start-boost and nuke buttons, notifies the combo controller, starts the boss laugh on boss
	/// stages, and pauses the nuke timer.
	/// </summary>
	public void KillPlayer(bool shouldTriggerFlurryDeathEvent = true)
	{
		numberOfDeaths++;

		CancelRocketMode ();
		CancelSniperMode ();
		Cancel4BShotgunMode ();
		CancelMagnet ();
		shadow.Stop ();
		shadow.GetComponent<Projector> ().enabled = false;
		animator.SetBool ("die", true);
		animator.SetBool ("jump", false);
		animator.SetBool ("mJump", false);
		animator.SetBool ("dJump1", false);
		animator.SetBool ("dJump2", false);
		animator.SetBool ("mJump3", false);
		animator.SetBool ("mJump1", false);
		animator.SetBool ("mJump2", false);
		animator.SetBool ("pJump1", false);
		animator.SetBool ("pJump2", false);
		animator.SetBool ("Slide", false);
		animator.SetBool ("left", false);
		animator.SetBool ("right", false);
		
		isJumping = false;
		isDoubleJumping = false;
		isPhotoJumping = false;
		isSliding = false;
		
		// Puts the slide shadow back at the origin, since FixedUpdate stops moving it once
		// isSliding is false.
		bloopShadow.localPosition = new Vector3(0, 0, 0);
		
		rigidbody.AddForce (Vector3.down * 35, ForceMode.Impulse);
		DestroyObjectInPlayerArea (true, 25f);
		
		GameManager.action.startBoostButtonGO.SetActive (false);
		
		GameManager.action.HideNukeButton ();

		Singleton<ComboMultiplierController>.Instance.OnPlayerDied ();

		if (GameManager.action.isBossStage && FinalBossController.action) {
			FinalBossController.action.StartLoughing();
		}

		GameManager.action.nukePauseTimer = true;
	}
	
	/// <summary>
	/// Plays CameraTurnStartBoost forwards from its first frame.
	/// </summary>
	public void PositionCameraForStartBoost ()
	{
		Camera.main.animation ["CameraTurnStartBoost"].speed = 1;
		Camera.main.animation ["CameraTurnStartBoost"].time = 0f;
		Camera.main.animation.Play ("CameraTurnStartBoost");
	}
	
	/// <summary>
	/// Plays the same clip backwards (speed -1 from its last frame), returning the camera from the
	/// start-boost pose.
	/// </summary>
	public void PositionCameraFromStartBoost ()
	{
		Camera.main.animation ["CameraTurnStartBoost"].speed = -1;
		Camera.main.animation ["CameraTurnStartBoost"].time = Camera.main.animation ["CameraTurnStartBoost"].length;
		Camera.main.animation.Play ("CameraTurnStartBoost");
	}
	
	/// <summary>
	/// On boss stages the rocket launcher is cancelled on any physics step where it is equipped.
	/// While sliding, the slide shadow follows the animator's "BloopPos" curve.
	/// </summary>
	void FixedUpdate ()
	{
		if (GameManager.action.isBossStage && Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.rocketLuncher)
		{
			CancelRocketMode();
		}
		
		if(isSliding)
		{
			// The counter climbs 0 to 5 while skipping. On the step it has reached 5 it updates
			// and resets, so there is one update every six FixedUpdate calls.
			if(skipFrameCounter < 5)
			{
				skipFrameCounter += 1;
			}
			else
			{
				bloopShadow.localPosition = new Vector3(0, 0, animator.GetFloat("BloopPos"));
				skipFrameCounter = 0;
			}
		}
	}
	
	private int skipFrameCounter;
	/// <summary>
	/// The ArmorElements arrays hold the worn pieces for characters 0 and 1. The ArmorParts arrays
	/// hold prefabs in the same order, which LoseArmor throws off in their place.
	/// </summary>
	public Transform[] ArmorElementsRapper;
	public Transform[] ArmorElementsGirl;
	
	public GameObject[] ArmorPartsRapper;
	public GameObject[] ArmorPartsGirl;
	/// <summary>
	/// Start-boost tutorial steps: CarInputUpdate moves through them as the car touches the left
	/// edge, then the right, then the left again.
	/// </summary>
	private enum StartBoostTutorialStage{left1, right1, left2, end}
	private StartBoostTutorialStage _startBoostTutorialStage = StartBoostTutorialStage.left1;
	/// <summary>
	/// Set for 0.3 s after a Side bounce, until ResetFlag clears it. It blocks lane changes and
	/// further bounces.
	/// </summary>
	public bool hasJustBounced = false;
	
	/// <summary>
	/// Does nothing during a boss cutscene. In StartBoost it steers freely; otherwise it reads
	/// touches and ends a jump once ground is within 3.5 units.
	/// </summary>
	void Update ()
	{

		if (BossIntroduction.instance != null && BossIntroduction.instance.isPlayingCutScene)
				return;

		if (StartBoost.isActivated)
		{
			CarInputUpdate();
		}
		else
		{
			InputUpdate ();
			
			if (isJumping) {
				if(IsOnGround(3.5f))
				{
					OnJumpDone ();
				}
			}
		}
	}
	
	/// <summary>
	/// Held by SetTurnSpeed so a second turn trigger does not start a second turn effect on top of
	/// the first.
	/// </summary>
	private bool lockTurnSpeed = false;

	/// <summary>
	/// While the tutorial is unseen, reaching the end stage, or releasing a touch once canceling is
	/// allowed, finishes it. Steering is the horizontal axis × carMovespeed. Any non-zero
	/// accelerometer reading replaces it, and only its x is used. With carMovespeed 2 and an axis
	/// of 0.5, the car moves 1 unit per frame. x is clamped to -4..4.
	/// </summary>
	private void CarInputUpdate()
	{
		if (!Data.action.isShowedStartBoostTutorial && _startBoostTutorialStage == StartBoostTutorialStage.end)
		{
			StartBoost.instance.FinishStartBoostTutorial();
		}
		
		if (!Data.action.isShowedStartBoostTutorial && 
			StartBoost.instance.canCancelTutorial && 
		    Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				StartBoost.instance.canCancelTutorial = false;
				StartBoost.instance.FinishStartBoostTutorial();
			}       
		}
		
		
		moveSide = new Vector3(Input.GetAxis("Horizontal"),
		                       0,
		                       0) * carMovespeed;
		if (Input.acceleration != Vector3.zero)
		{
			moveSide = Input.acceleration * carMovespeed;
		}
		
		transform.localPosition = new Vector3(transform.localPosition.x + moveSide.x, 
		                                      transform.localPosition.y,
		                                      transform.localPosition.z);
		
		// A left-edge hit moves left1 to right1 and left2 to end. A hit in right1 matches neither,
		// so one contact advances at most one step.
		if (transform.localPosition.x < -4f)
		{
			if (!Data.action.isShowedStartBoostTutorial)
			{
				if (_startBoostTutorialStage == StartBoostTutorialStage.left1)
				{
					_startBoostTutorialStage = StartBoostTutorialStage.right1;
				}
				
				if (_startBoostTutorialStage == StartBoostTutorialStage.left2)
				{
					_startBoostTutorialStage = StartBoostTutorialStage.end;
				}
			}
			
			transform.localPosition = new Vector3(-4f, transform.localPosition.y, transform.localPosition.z);
		}
		
		// A right-edge hit only moves right1 to left2.
		if (transform.localPosition.x > 4f)
		{
			if (!Data.action.isShowedStartBoostTutorial)
			{
				if (_startBoostTutorialStage == StartBoostTutorialStage.right1)
				{
					_startBoostTutorialStage = StartBoostTutorialStage.left2;
				}
			}
			
			transform.localPosition = new Vector3(4f, transform.localPosition.y, transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Returns the player to a lane after free steering, using GoLeft and GoRight. Past 2 it goes
	/// right, below -2 left; 0 to 2 goes left and -2 to 0 goes right. These calls step currentSide,
	/// not x, so the lane reached depends on currentSide. GoLeft at -1 or GoRight at 1 does
	/// nothing.
	/// </summary>
	public void SnapPlayerToLine()
	{
		if (transform.localPosition.x > 2f)
		{
			GoRight(false);
		}
		else if (transform.localPosition.x < -2f)
		{
			GoLeft(false);
		}
		else if ((transform.localPosition.x <= 2f) && (transform.localPosition.x >= 0f))
		{
			GoLeft(false);
		}
		else if ((transform.localPosition.x < 0f) && (transform.localPosition.x >= -2f))
		{
			GoRight(false);
		}
	}
	
	/// <summary>
	/// Binds the animator from the saved character before any Start runs; InitChar binds it again
	/// in Start.
	/// </summary>
	void Awake ()
	{
		animator = players[Data.action.currentChar].GetComponent<Animator>();
	}
	
	/// <summary>
	/// Starts the run animation and shadow, and clears the boss-attempt flag for the new run.
	/// </summary>
	public void PlayRun ()
	{
		shadow.Play ();
		isBossAttempt = false;
		animator.SetBool ("startGame", true);
	}
	
	/// <summary>
	/// Casts up to 50 units downward from one unit above the player against maska. Grounded means
	/// the distance from that start point to the hit is below range. With range 2.5, feet 1 unit
	/// above the ground give 2, which counts as grounded. With no hit it returns false and leaves
	/// barrelDetector unchanged.
	/// </summary>
	public bool IsOnGround (float range = 2.5f)
	{
		Ray ray = new Ray (transform.position + Vector3.up, Vector3.down);
		RaycastHit hit = new RaycastHit ();
		if (Physics.Raycast (ray, out hit, 50, maska)) {
			
			float difference = transform.position.y + 1 - hit.point.y;
			
			if (!barrelDetector.enabled)
			{
				barrelDetector.enabled = true;
			}
			
			if (difference < range) {
				barrelDetector.enabled = false;
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Rolls an integer from 0 to 98. Below 25 it picks a photo jump (pJump1 or pJump2 on a second
	/// roll) and takes input control away. 25 to 49 gives mJump1, 50 to 74 mJump2 and 75 to 98
	/// mJump3. Each branch sets exactly one of the five flags, queues "barrel" and logs a mega-jump
	/// event. No force is applied here.
	/// </summary>
	private void PerformMegaJumpAnimation()
	{
		int t = UnityEngine.Random.Range (0, 99);
		if (t < 25) {
			t = UnityEngine.Random.Range(0, 99);
			if (t < 50)
			{
				animator.SetBool ("pJump1", true);
				animator.SetBool ("pJump2", false);
				animator.SetBool ("mJump1", false);
				animator.SetBool ("mJump2", false);
				animator.SetBool ("mJump3", false);
			}
			else
			{
				animator.SetBool ("pJump1", false);
				animator.SetBool ("pJump2", true);
				animator.SetBool ("mJump1", false);
				animator.SetBool ("mJump2", false);
				animator.SetBool ("mJump3", false);
			}
			isPhotoJumping = true;
			CONTROL = false;
			QueueAction("barrel");
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_MEGAJUMP.ToString());
		} else if (t >= 25 && t < 50) {
			animator.SetBool ("mJump1", true);
			animator.SetBool ("mJump2", false);
			animator.SetBool ("mJump3", false);
			animator.SetBool ("pJump1", false);
			animator.SetBool ("pJump2", false);
			QueueAction("barrel");
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_MEGAJUMP.ToString());
		} else if (t >= 50 && t < 75) {
			animator.SetBool ("mJump1", false);
			animator.SetBool ("mJump2", true);
			animator.SetBool ("mJump3", false);
			animator.SetBool ("pJump1", false);
			animator.SetBool ("pJump2", false);
			QueueAction("barrel");
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_MEGAJUMP.ToString());
		} else {
			animator.SetBool ("mJump1", false);
			animator.SetBool ("mJump2", false);
			animator.SetBool ("mJump3", true);
			animator.SetBool ("pJump1", false);
			animator.SetBool ("pJump2", false);
			QueueAction("barrel");
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_MEGAJUMP.ToString());
		}
	}
	
	/// <summary>
	/// In the tutorial, only the jump, doubleJump and swipeJump phases let it through; wait and
	/// every other phase return. A mega jump only plays the animation. Otherwise there is no third
	/// jump, and a second jump needs doubleJump. A slide is cancelled and an airborne call marks
	/// the double jump. The double jump is an impulse of 12, or with the rocket launcher jumpPower
	/// * 1.7 plus the mega animation. The first jump needs ground within 1.2, queues "up" and
	/// applies jumpPower * 1.2.
	/// </summary>
	public void Jump (bool doubleJump, bool megaJump)
	{
		if (isLevelTutorial)
		{
			if (Tutorial.action.tutPhase == Tutorial.TutPhase.wait)
			{
				return;
			}
			else if (Tutorial.action.tutPhase == Tutorial.TutPhase.jump)
			{
				Tutorial.action.tutPhase = Tutorial.TutPhase.none;
				Tutorial.action.ContinueGame ();
			}
			else if (Tutorial.action.tutPhase == Tutorial.TutPhase.doubleJump)
			{
				Tutorial.action.tutPhase = Tutorial.TutPhase.wait;
				Tutorial.action.ContinueGame ();
			}
			else if (Tutorial.action.tutPhase == Tutorial.TutPhase.swipeJump)
			{
				Tutorial.action.tutPhase = Tutorial.TutPhase.wait;
				Tutorial.action.ContinueGame ();
			}
			else
			{
				return;
			}
		}
		
		if (megaJump)
		{
			PerformMegaJumpAnimation ();
		}
		else
		{
			if (isJumping && isDoubleJumping) {
				return;
			}
			
			if (isJumping && !isDoubleJumping && !doubleJump) {
				return;
			}
			
			if (isSliding)
			{
				isSliding = false;
				animator.SetBool("Slide", false);
				bloopShadow.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			}
			
			if (!isDoubleJumping && isJumping)
			{
				isDoubleJumping = true;
			}
			
			if (doubleJump)
			{
				if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.rocketLuncher)
				{
					rigidbody.velocity = Vector3.zero;
					rigidbody.AddForce(Vector3.up * (float)jumpPower * 1.7f, ForceMode.Impulse);
					PerformMegaJumpAnimation();
				}
				else
				{
					rigidbody.velocity = Vector3.zero;
					// && binds tighter than ||, so the force applies outside StartBoost, and
					// during it only when canJump and SINGLE_JUMP are both true.
					if ((!StartBoost.isActivated) || (canJump) && (SINGLE_JUMP))
					{
						rigidbody.AddForce(Vector3.up * 12, ForceMode.Impulse);
					}
				}
			}
			else
			{
				// solve cave minimum height jumping problem
				if (!IsOnGround(1.2f))
				{
					return;
				}
				
				SfxManager.action.PlaySound (SoundType.JUMP_FEMALE);
				// Zeroing velocity first makes every jump the same height whatever the fall speed
				// was.
				rigidbody.velocity = Vector3.zero;
				
				if ((!StartBoost.isActivated) || (canJump) && (SINGLE_JUMP))
				{
					QueueAction("up");
					animator.SetBool("jump", true);
					// Rounding a float from 0 to 2 gives 0, 1 or 2, with 1 about twice as likely
					// as either end.
					float randomJumpBlendTree = Mathf.Round(UnityEngine.Random.Range(0f, 2f));
					animator.SetFloat("JumpBlendTree", randomJumpBlendTree);
					rigidbody.AddForce(Vector3.up * (jumpPower * 1.2f), ForceMode.Impulse);
				}
			}
			// SetJump sets isJumping only after 0.1 s, so Update's landing check does not end the
			// jump while the player is still on the ground at takeoff.
			rigidbody.useGravity = true;
			StopCoroutine ("SetJump");
			StartCoroutine ("SetJump");
		}
	}
	
	/// <summary>
	/// Ignored while already sliding or in StartBoost. "down" and the slide sound come before the
	/// tutorial check, so they happen even when the tutorial then refuses the slide. It clears the
	/// jump state, restarts SetSlide and adds a downward impulse of 25 to cut a jump short.
	/// </summary>
	void Slide ()
	{
		if (isSliding || StartBoost.isActivated)
			return;

		QueueAction("down");
		SfxManager.action.PlaySound (SoundType.SLIDE);
		
		if (isLevelTutorial)
		{
			if (Tutorial.action.tutPhase == Tutorial.TutPhase.slide)
			{
				Tutorial.action.ContinueGame ();
				Tutorial.action.tutPhase = Tutorial.TutPhase.none;
			}
			else
			{
				return;
			}
		}
		
		isSliding = true;
		
		animator.SetBool("jump", false);
		animator.SetBool ("mJump", false);
		animator.SetBool ("mJump3", false);
		animator.SetBool ("mJump1", false);
		animator.SetBool ("mJump2", false);
		animator.SetBool ("pJump1", false);
		animator.SetBool ("pJump2", false);
		animator.SetBool ("Slide", true);
		
		StopCoroutine ("SetJump");
		StopCoroutine ("SetSlide");
		StartCoroutine ("SetSlide");
		isJumping = false;
		isDoubleJumping = false;
		isPhotoJumping = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce (Vector3.down * 25, ForceMode.Impulse);
	}
	
	/// <summary>
	/// Clears the left and right turn flags 0.1 s after a lane change.
	/// </summary>
	private IEnumerator ResetAnimatorDirections()
	{
		yield return new WaitForSeconds (0.1f);
		animator.SetBool("left", false);
		animator.SetBool("right", false);
	}
	
	/// <summary>
	/// The tutorial allows this only in the swipeL phase. It moves only from lanes 0 or 1, and
	/// never during a bounce. lastSide keeps the old lane for the Side bounce test. The dash sound
	/// is skipped for bounces. Any running MoveTo is stopped, so the new target replaces the old
	/// one.
	/// </summary>
	void GoLeft (bool isBounce)
	{
		if (isLevelTutorial)
		{
			if (Tutorial.action.tutPhase == Tutorial.TutPhase.swipeL)
			{
				Tutorial.action.ContinueGame ();
				Tutorial.action.tutPhase = Tutorial.TutPhase.none;
			}
			else
			{
				return;
			}
		}
		
		if (currentSide > -1 && !hasJustBounced)
		{
			lastSide = currentSide;
			if (!isBounce)
			{
				SfxManager.action.PlaySound (SoundType.DASH);
			}
			
			animator.SetBool("left", true);
			StartCoroutine("ResetAnimatorDirections");
			currentSide--;
			
			StopCoroutine("MoveTo");
			
			switch (currentSide)
			{
			case -1: StartCoroutine("MoveTo", -4f);
				break;
			case 0: StartCoroutine("MoveTo", 0f);
				break;
			case 1: StartCoroutine("MoveTo", 4f);
				break;
			}
			
			GameManager.action.ResetCrosshair(true, 0.1f);
			QueueAction("left");
		}
	}

	
	/// <summary>
	/// Mirror of GoLeft, also allowed in the swipeFromJump tutorial phase. The crosshair is reset
	/// even when the move is refused.
	/// </summary>
	void GoRight (bool isBounce)
	{
		if (isLevelTutorial)
		{
			if (Tutorial.action.tutPhase == Tutorial.TutPhase.swipeR)
			{
				Tutorial.action.ContinueGame ();
				Tutorial.action.tutPhase = Tutorial.TutPhase.none;
			}
			else if (Tutorial.action.tutPhase == Tutorial.TutPhase.swipeFromJump)
			{
				Tutorial.action.tutPhase = Tutorial.TutPhase.none;
				Tutorial.action.ContinueGame();
			}
			else
			{
				return;
			}
		}
		
		if (currentSide < 1 && !hasJustBounced)
		{
			QueueAction("right");
			lastSide = currentSide;
			if (!isBounce)
			{
				SfxManager.action.PlaySound (SoundType.DASH);
			}
			animator.SetBool ("right", true);
			StartCoroutine("ResetAnimatorDirections");
			currentSide++;
			
			StopCoroutine ("MoveTo");
			
			switch (currentSide)
			{
			case -1: StartCoroutine("MoveTo", -4f);
				break;
			case 0: StartCoroutine("MoveTo", 0f);
				break;
			case 1: StartCoroutine("MoveTo", 4f);
				break;
			}
		}
		
		GameManager.action.ResetCrosshair(true, 0.1f);
	}
	
	/// <summary>
	/// SideBlendTree is 0 when moving right and 1 otherwise. t grows by deltaTime / 0.255, so the
	/// move takes about 0.255 s, roughly 16 frames at 60 fps. Each frame lerps from the current
	/// position with a growing t, which eases out and lands exactly on xPos once t reaches 1.
	/// </summary>
	IEnumerator MoveTo (float xPos)
	{
		float t = 0;
		
		if (animator.GetBool ("right")) {
			animator.SetFloat ("SideBlendTree", 0);
		} else {
			animator.SetFloat ("SideBlendTree", 1);
		}
		
		while (t < 1) {
			yield return null;
			t += Time.deltaTime / 0.255f;
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (xPos, transform.localPosition.y, transform.localPosition.z), t);
		}
		
		// Once the move finishes, lastSide goes back to the no-change marker, so the "Side" bounce
		// test in OnTriggerEnter pushes back only a player still changing lanes.
		lastSide = -2;
	}
	
	/// <summary>
	/// Called from Update on landing. It clears every jump flag and animator jump state and
	/// recentres the crosshair.
	/// </summary>
	void OnJumpDone ()
	{
		isJumping = false;
		isDoubleJumping = false;
		isPhotoJumping = false;
		animator.SetBool("jump", false);
		animator.SetBool ("mJump", false);
		animator.SetBool ("mJump1", false);
		animator.SetBool ("mJump2", false);
		animator.SetBool ("mJump3", false);
		animator.SetBool ("pJump1", false);
		animator.SetBool ("pJump2", false);
		GameManager.action.ResetCrosshair(true, 0.0f);
	}
	
	/// <summary>
	/// Swings the camera pivot to idle, then after 0.1 s marks the player as jumping so the landing
	/// check can start.
	/// </summary>
	IEnumerator SetJump ()
	{
		if (Camera.main.transform.parent != null) {
			Camera.main.transform.parent.animation.CrossFade ("CameraPivotIdle");
		}
		
		yield return new WaitForSeconds(0.1f);
		
		if (!isJumping) 
		{
			isJumping = true;
		}
		
		rigidbody.useGravity = true;
	}
	
	/// <summary>
	/// Swings the camera pivot to its slide pose and sets the slide animation after 0.04 s. Over
	/// about 0.2 s it shrinks the capsule to height 2 with centre y 1, holds for 0.34 s, ends the
	/// slide, then grows it back to 3.2 with centre y 1.5 over about 0.2 s. Each lerp starts from
	/// the current value with a growing t, so it hits the target exactly when t reaches 1.
	/// </summary>
	IEnumerator SetSlide ()
	{
		if (Camera.main.transform.parent != null) {
			Camera.main.transform.parent.animation.CrossFade ("CameraPivotSlide");
		}
		
		yield return new WaitForSeconds(0.04f);
		animator.SetBool ("Slide", true);
		animator.SetFloat ("SideBlendTree", 0.5f);
		
		SfxManager.action.PlaySound (SoundType.SLIDE_RAPPER);
		
		float t = 0;
		CapsuleCollider coll = GetComponent<CapsuleCollider>();
		
		while (t < 1) {
			yield return null;
			t += Time.smoothDeltaTime / 0.2f;
			coll.height = Mathf.Lerp(coll.height, 2, t);
			coll.center = Vector3.Lerp(coll.center, new Vector3(0f, 1f, 0f), t);
		}
		
		t = 0;
		
		GameManager.action.ResetCrosshair(true, 0);
		
		yield return new WaitForSeconds (0.34f);
		
		// On level index 2 with its tutorial flag, isSliding stays true after the slide. Slide
		// then refuses new slides until the slideT trigger, a jump or ForceStopSlide clears it.
		if (ProceruralTown.instance.lvlToLoad == 2 && MainGameManager.instance.isTutorialLevel_3) {
			isSliding = true;
		} else {
			isSliding = false;
		}
		
		animator.SetBool ("Slide", false);
		
		bloopShadow.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		while (t < 1) {
			yield return null;
			t += Time.smoothDeltaTime / 0.2f;
			coll.height = Mathf.Lerp(coll.height, 3.2f, t);
			coll.center = Vector3.Lerp(coll.center, new Vector3(0f, 1.5f, 0f), t);
		}
		
		if (!IS_IN_MINIGAME && Camera.main.transform.parent != null) {
			Camera.main.transform.parent.animation.CrossFade ("CameraPivotIdle");
		}
	}
	
	/// <summary>
	/// Used when a weapon mode starts. It stops the slide coroutine and snaps the capsule back to
	/// standing size at once, instead of easing it back.
	/// </summary>
	public void ForceStopSlide()
	{
		StopCoroutine ("SetSlide");
		isSliding = false;
		
		bloopShadow.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		CapsuleCollider coll = GetComponent<CapsuleCollider>();
		coll.height = 3.2f;
		coll.center = new Vector3(0f, 1.5f, 0f);
		
		Camera.main.transform.parent.animation.CrossFade ("CameraPivotIdle");
		
		GameManager.action.ResetCrosshair(true, 0);
	}
	
	/// <summary>
	/// Returns unless CONTROL is on and the game has started. Began arms a swipe, Moved tests for
	/// one, and Ended tests once more before releasing.
	/// </summary>
	void InputUpdate ()
	{
		if (!CONTROL || !MainGameManager.instance._gameWasStarted)
		{
			return;
		}
		
		if (Input.touchCount > 0)
		{	
			for (int i = 0; i < Input.touchCount; i++)
			{
				// touch starts as a default struct with fingerId 0 and is replaced only from a
				// touch with the same id. So only the finger with id 0 is ever followed.
				if (touch.fingerId == Input.GetTouch(i).fingerId)
				{
					touch = Input.GetTouch(i);
					
					if (touch.phase == TouchPhase.Began)
					{
						firstTouchPosition = touch.position;
						activeInput = true;
					}
					
					if (touch.phase == TouchPhase.Moved)
					{
						currentTouchPosition = touch.position;
						OnMoveControll();
					}
					
					if (touch.phase == TouchPhase.Ended)
					{
						currentTouchPosition = touch.position;
						OnMoveControll();
						OnReleaseControll();
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs on every Moved event until a swipe fires. An upward swipe fires only when ground is
	/// within 1.2. If not, activeInput stays set, so later moves of the same touch can still jump.
	/// </summary>
	void OnMoveControll ()
	{
		if (activeInput) {
			// Converts the swipe length from pixels to millimetres (pixels / dpi * 25.4) so the
			// threshold feels the same on every screen. For example, at 320 dpi a 15 mm threshold
			// needs about 189 px of travel.
			if (maxSwipeDistance <= Mathf.Abs (Vector2.Distance (firstTouchPosition, currentTouchPosition)) / Screen.dpi * 25.4f) {
				
				// The axis with the larger change wins. Equal travel counts as vertical.
				if (Mathf.Abs (Mathf.Abs (currentTouchPosition.x) - Mathf.Abs (firstTouchPosition.x)) > Mathf.Abs (Mathf.Abs (currentTouchPosition.y) - Mathf.Abs (firstTouchPosition.y))) {
					if (currentTouchPosition.x < firstTouchPosition.x) {
						directInput = DirectionInput.Left;
						GoLeft (false);
						activeInput = false;
					} else {
						directInput = DirectionInput.Right;
						GoRight (false);
						activeInput = false;
					}
				} else {
					if (currentTouchPosition.y < firstTouchPosition.y) {
						directInput = DirectionInput.Down;
						Slide ();
						activeInput = false;
					} else {
						if (IsOnGround (1.2f))
						{
							directInput = DirectionInput.Up;
							isJumpAccelerating = true;
							Jump (false, false);
							activeInput = false;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A release with no swipe is a tap. It shoots unless a double jump is under way. In the
	/// tutorial only the shot phase shoots; otherwise it shoots outside StartBoost when there is
	/// ammo or the weapon is not the shotgun. In a single jump while airborne the tap also
	/// double-jumps, which needs ammo or the rocket launcher unless in debug mode, and is blocked
	/// in the tutorial.
	/// </summary>
	public void OnReleaseControll ()
	{	
		if (directInput == DirectionInput.Null)
		{
			if (!isDoubleJumping)
			{
				if (isLevelTutorial)
				{
					if (Tutorial.action.tutPhase == Tutorial.TutPhase.shot)
					{
						Singleton<WeaponManager>.Instance.Shoot();
						Tutorial.action.tutPhase = Tutorial.TutPhase.none;
						Tutorial.action.ContinueGame ();
						// Clears the shooting animation flag 0.1 s after the shot.
						Invoke("StopShootingDownwards", 0.1f);
					}
				}
				else if (!StartBoost.isActivated)
				{
					if (Data.action.ammo > 0 || WeaponManager.action.currentWeapon.type != WeaponType.shotgun)
					{
						Singleton<WeaponManager>.Instance.Shoot();
						Invoke("StopShootingDownwards", 0.1f);
					}
				}
			}
		
		
			if (isJumping && !isDoubleJumping && !IsOnGround (1.2f))
			{
				if (!MainGameManager.instance.isDebugMode)
				{
					if (Data.action.ammo > 0 || Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.rocketLuncher)
					{
						if (!isLevelTutorial)
						{
							Jump(true, false);
						}
					}
				}
				else
				{
					Jump(true, false);
				}
			}
		}

		// Runs for taps and swipes alike, so the next touch starts clean.
		directInput = DirectionInput.Null;
		activeInput = false;
	}
	
	/// <summary>
	/// Scales the touch's movement to one frame by frame time over touch time. With a 0.016 s frame
	/// and a 0.032 s touch delta the movement is halved. A zero touch delta gives an infinite or
	/// NaN ratio, which falls back to 1.
	/// </summary>
	public Vector2 TouchDelta(Touch aT)
	{
		float f = Time.deltaTime / aT.deltaTime;
		if (float.IsNaN(f) || float.IsInfinity(f))
			f = 1.0f;
		return aT.deltaPosition * f;
	}
	
	public void StopShootingDownwards()
	{
		animator.SetBool("isShooting", false);
	}
	
	/// <summary>
	/// Invoked 0.3 s after a bounce to allow lane changes again.
	/// </summary>
	private void ResetFlag()
	{
		hasJustBounced = false;
	}
	
	/// <summary>
	/// Drains the queue and joins the names with "_", so "left" then "up" gives "left_up". An empty
	/// queue gives an empty string. Because it empties the queue, each death reports only actions
	/// since the last report.
	/// </summary>
	private string GetLastestActionString()
	{
		string returnValue = string.Empty;
		while (actionQueue.Count > 0)
		{
			returnValue += actionQueue.Dequeue() + "_";
		}
		
		if (returnValue.Length == 0)
		{
			return returnValue;
		}
		
		return returnValue.Remove(returnValue.Length-1);
	}
	
	/// <summary>
	/// Creates the queue if it is missing, so calls before Start still work. Adding "down" to
	/// [left, up] gives [up, down].
	/// </summary>
	public void QueueAction(string actionName)
	{
		if (actionQueue == null)
		{
			actionQueue = new Queue<string>();
		}
		
		actionQueue.Enqueue(actionName);
		while(actionQueue.Count > PARAM_MAXIMUM_QUEUE_AMOUNT)
		{
			actionQueue.Dequeue();
		}
	}
	
	/// <summary>
	/// Ignored in a minigame and after death. It dispatches on the entered collider's object name.
	/// Tutorial markers and the first pickup chain run even during StartBoost. Everything after the
	/// StartBoost return (bounces, hazards, turns and most power-ups) runs only in normal play.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		if (IS_IN_MINIGAME) {
			return;
		}
		
		if (MainGameManager.IS_PLAYER_KILLED)
		{
			return;
		}
		
		string otherName = other.name;
		
		if(otherName == "TutorialFinished"){
			Tutorial.action.FinishTutorial();
			GameManager.action.inGameGuis[0].gameObject.SetActive(true);
			GameManager.action.inGameGuis[2].gameObject.SetActive(true);
		}
		
		// Level index 0 tutorial markers, active only until that tutorial is marked finished. Each
		// marker opens its tutorial screen and, for some, a tip.
		if (ProceruralTown.instance.lvlToLoad == 0)
		{
			if (Data.action.finishedTutorialLevel_1 == 0)
			{
				if (otherName == "TutorialPause") {
					if (Tutorial.action.tutPhase != Tutorial.TutPhase.none)
					{
						Tutorial.action.PauseGame ();
					}
				}else if (otherName == "swipeRT") {
					Tutorial.action.ShowTutorial (0);
				}else if (otherName == "swipeLT") {
					Tutorial.action.ShowTutorial (1);
				}else if (otherName == "JumpT") {
					Tutorial.action.isMegaJump = false;
					Tutorial.action.ShowTutorial (2);
				}else if (otherName == "slideT") {
					Tutorial.action.ShowTutorial (3);
				}
				else if (otherName == "shootT")
				{
					TutorialTips.action.ShowTip(1);
					Tutorial.action.ShowTutorial (4);
				}else if (otherName == "shootT2")
				{
					TutorialTips.action.ShowTip(2);
					Tutorial.action.ShowTutorial (4);
				}else if (otherName == "DJumpT") {
					Tutorial.action.isMegaJump = true;
					Tutorial.action.ShowTutorial (5);
					TutorialTips.action.ShowTip(0);
				}else if (otherName == "DJumpT2") {
					Tutorial.action.ShowTutorial (6);
					TutorialTips.action.ShowTip(3);
				}
				else if (otherName == "SwipeJumpT1")
				{
					Tutorial.action.ShowTutorial (7);
					TutorialTips.action.ShowTip(4);
				}
				else if (otherName == "SwipeJumpT2")
				{
					Tutorial.action.isMegaJump = false;
					Tutorial.action.ShowTutorial (8);
					TutorialTips.action.ShowTip(5);
				}
			}
		}
		else if (ProceruralTown.instance.lvlToLoad == 2)
		{
			if (Data.action.finishedTutorialLevel_3 == 0)
			{
				if (otherName == "TutorialPause")
				{
					if (Tutorial.action.tutPhase != Tutorial.TutPhase.none)
					{
						Tutorial.action.PauseGame ();
					}
				}
				else if (otherName == "JumpT")
				{
					Tutorial.action.isMegaJump = false;
					Tutorial.action.ShowTutorial (5);
				}		
				else if (otherName == "slideT")
				{		
					isSliding = false;
					Tutorial.action.ShowTutorial (3);
				}		
				else if (otherName == "shootT")
				{
					Tutorial.action.ShowTutorial (4);
					TutorialTips.action.ShowTip(1);
				}
			}
			if (Data.action.finishedTutorialLevel_3 == 0 && otherName == "SwipeJumpT2")
			{		
				Tutorial.action.isMegaJump = false;
				Tutorial.action.ShowTutorial (8);
				TutorialTips.action.ShowTip(5);
			}
		}
		
		// The tutorial multiplier pickup grants two combo power-ups at once.
		if (otherName == "MultiplierPickupTutorial")
		{
			SfxManager.action.PlaySound (SoundType.POWERUP);
			Singleton<ComboMultiplierController>.Instance.AddComboPowerUp();
			Singleton<ComboMultiplierController>.Instance.AddComboPowerUp();
			Destroy (other.gameObject);
		}
		// Normal coins are deactivated rather than destroyed. Mission progress is given the
		// running coin total, not the 1 just added.
		if (otherName == "Coin") {
			other.gameObject.SetActive (false);
			Data.action.AddCoins (1, true);
			SfxManager.action.PlaySound (SoundType.POWERUP_COLLECTED);
			
			ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Collect, ZombieRush.Entity.Coin, 1, true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Collect, ZombieRush.Entity.Coin, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(Data.action.currentCoins), false);
			
			GameManager.action.UpdateGameGui_Score ();
			GameManager.action.UpdateGameGui_Coins ();
			StartCoroutine("EmitGotCoinParticle");
		} else if (otherName == "CoinBig") {
			Destroy (other.gameObject);
			SfxManager.action.PlaySound (SoundType.POWERUP_RARE_POINTS);
			Data.action.AddScore (500, false);
			Data.action.AddCoins (50, true);
			
			ZombieRush.Event.EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Collect, ZombieRush.Entity.Coin, 50, true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(ZombieRush.Entity.Player, ZombieRush.Action.Collect, ZombieRush.Entity.Coin, new ZombieRush.Mission.ReachingStageValue.ReachingStageValueAttribute(Data.action.currentCoins), false);
			
			GameManager.action.UpdateGameGui_Score ();
			GameManager.action.UpdateGameGui_Coins ();

			StartCoroutine("EmitGotCoinParticle");
		} else if (otherName == "AmmoBox") {
			SfxManager.action.PlaySound (SoundType.RELOAD);
			Destroy (other.transform.parent.gameObject);
			Data.action.AddScore (600, false);
			Data.action.ammo += 25;
			Data.action.UpdateAmmoCap ();
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","Ammo"}
			});
			GameManager.action.UpdateGameGui_AmmoLabel ();
		} else if (otherName == "EyeBall") {
			GameManager.action.PlayCacheEyeBallPopup ();
			Data.action.AddSlotToken (1);
			SfxManager.action.PlaySound (SoundType.POWERUP_RARE_POINTS);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","EyeBall"}
			});
			Destroy (other.transform.parent.gameObject);
			
        } else if (otherName == "Activator") {
            other.GetComponent<ObstacleActivator>().Active();
        }
        else if (otherName == "CoinBigBoss(Clone)") {
            // Gives a third of the current boss's coin reward, in integer division, so 100 gives
            // 33. currentMap is 1-based, hence the -1.
            SfxManager.action.PlaySound(SoundType.POWERUP_RARE_POINTS);
            Data.action.AddCoins(BossManager.action.bossData[Data.action.currentMap - 1].reward_coins/3, true);
            Destroy(other.gameObject);
        }
        else if (otherName == "AmmoBoxBoss(Clone)") {
            SfxManager.action.PlaySound(SoundType.RELOAD);
            // Fills ammo to the cap and saves at once.
            Data.action.ammo = Data.action.ammoCap;
            Data.action.SaveDataToPlayerPrefs();
            Destroy(other.gameObject);
            GameManager.action.UpdateGameGui_AmmoLabel();
        }
        if (StartBoost.isActivated)
        {
            return;
        }
        
        // lastSide is -2 unless a lane change is under way. During one, comparing it with
        // currentSide tells which way the player came from, and the player is pushed back that
        // way.
        if (otherName == "Side" && !hasJustBounced)
        {
			CameraShake.action.EnableShake ();
			if (lastSide != -2)
			{
                if (lastSide > currentSide)
                {
                    SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
                    // The bounce call runs before hasJustBounced is set, or the guard in GoLeft
                    // and GoRight would block it. If a move from lane 0 to 1 hits a Side (lastSide
                    // 0 < currentSide 1), GoLeft sends the player back to 0.
                    GoRight(true);
                    hasJustBounced = true;
                    Invoke("ResetFlag", 0.3f);
                }
                else if (lastSide < currentSide)
                {
                    SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
                    GoLeft(true);
                    hasJustBounced = true;
                    Invoke("ResetFlag", 0.3f);
                }
            }
        }
		else if (otherName == "obstacle" || otherName == "obstacleBarrel" || otherName == "obstacleFalling") {
			// If a combo shield is spent, the hazard is hidden and the run goes on. A falling
			// obstacle is hidden four levels up; every other name here hides the collider's direct
			// parent.
			if (Singleton<ComboMultiplierController>.Instance.HandleComboShield())
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELDUSED.ToString(), new Dictionary<string,string> {{"obstacle_name", otherName}});

				CameraShake.action.EnableShake ();
				if (otherName == "obstacleFalling")
				{
					other.transform.parent.parent.parent.parent.gameObject.SetActive(false);
				}
				else
				{
					other.transform.parent.gameObject.SetActive(false);
				}
			SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
			}
			else
			{
				// Death path: it stores the killer's parent for the cleanup in KillPlayer and
				// hands the death to MainGameManager. For the event it maps the collider name,
				// then the parent's name, then a "NewTaxi" child, to a readable obstacle label.
				SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
				CameraShake.action.EnableShake ();
				lastObstaclePosition = other.transform.parent.transform;
				MainGameManager.instance.OnPlayerKilled();
				Enviroment currentEnviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
				
				var obstacleName = otherName;
				if (otherName.Equals("obstacleFalling"))
				{
					obstacleName = "FallingBus";
				} else if (otherName.Equals("obstacleBarrel"))
				{
					obstacleName = "Barrel";
				} else if (other.transform.parent.name.Contains("TaxiMoving"))
				{
		            obstacleName = "Moving Taxi";
				} else if (other.transform.parent.name.Contains("BUS"))
				{
					obstacleName = "Bus";
				} else if (other.transform.parent.name.Contains("Scaffolding"))
				{
					obstacleName = "Scaffolding";
				} else if (other.transform.parent.FindChild("NewTaxi") != null)
				{
					obstacleName = "Taxi";
				}

				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_DEATH_LEVEL_ + Data.action.currentMap.ToString(), new Dictionary<string, string> {
					{"last_actions", GetLastestActionString()},
					{"pattern_name", ObstacleManager.instance.GetCurrentPatternName()},
					{"boss_attempt", isBossAttempt.ToString()},
					{"obstacle", obstacleName},
					{"ammo_left", Flurry.FlurryController.instance.GetAmmoRange()}
				});
				
				if (transform.position.y < 0.5f) //falled in the canal, whatever
				{
					Invoke("EatenByBackZombie", 0.5f);
				}
			}
		}
		else if (otherName == "ZombieRoll") {
			// With a shield, the rolling zombie is told not to count toward the combo, then hit
			// hard enough to die. Without one, the player dies as with obstacles.
			if (Singleton<ComboMultiplierController>.Instance.HandleComboShield())
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELDUSED.ToString(), new Dictionary<string,string> {{"obstacle_name", otherName}});

				SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
				CameraShake.action.EnableShake ();
				other.gameObject.GetComponent<RollingZombie>().countTowardsCombo = false;
				other.SendMessage("GetHit", 99999, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				SfxManager.action.PlaySound (SoundType.OBSTACLE_SMASH);
				CameraShake.action.EnableShake ();
				lastObstaclePosition = other.transform.parent.transform;
				MainGameManager.instance.OnPlayerKilled();
				Enviroment currentEnviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_DEATH_LEVEL_ + Data.action.currentMap.ToString(), new Dictionary<string, string> {
					{"last_actions", GetLastestActionString()},
					{"pattern_name", ObstacleManager.instance.GetCurrentPatternName()},
					{"boss_attempt", isBossAttempt.ToString()},
					{"obstacle", otherName},
					{"ammo_left", Flurry.FlurryController.instance.GetAmmoRange()}
				});

				if (transform.position.y < 0.5f) //falled in the canal, whatever
				{
					Invoke("EatenByBackZombie", 0.5f);
				}
			}
		}
		else if (otherName == "Zombie") {
			// With a shield, the zombie takes a crotch hit and does not count toward the combo.
			// Without one, the zombie starts eating, and the chasing zombie is also sent 0.5 s
			// later whatever the height.
			if (Singleton<ComboMultiplierController>.Instance.HandleComboShield())
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELDUSED.ToString(), new Dictionary<string,string> {{"obstacle_name", otherName}});

				CameraShake.action.EnableShake ();
				other.gameObject.GetComponent<BaseZombie>().countTowardsCombo = false;
				other.SendMessage("GetHitCrotch", true, SendMessageOptions.DontRequireReceiver);
				SfxManager.action.PlaySound (SoundType.ZOMBIE_HIT);
			}
			else
			{
				SfxManager.action.PlaySound (SoundType.ZOMBIE_HIT);
				CameraShake.action.EnableShake ();
				other.gameObject.GetComponent<BaseZombie>().EatPlayer();
				lastObstaclePosition = other.transform;
				MainGameManager.instance.OnPlayerKilled();
				Enviroment currentEnviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_DEATH_LEVEL_ + Data.action.currentMap.ToString(), new Dictionary<string, string> {
					{"last_actions", GetLastestActionString()},
					{"pattern_name", ObstacleManager.instance.GetCurrentPatternName()},
					{"boss_attempt", isBossAttempt.ToString()},
					{"obstacle", otherName},
					{"ammo_left", Flurry.FlurryController.instance.GetAmmoRange()}
				});
				Invoke("EatenByBackZombie", 0.5f);
			}
		}
		else if (otherName == "ZombieManhole") {
			// Manhole zombies take a GetHit with a shield; otherwise they kill the player and the
			// chasing zombie follows after 0.5 s.
			if (Singleton<ComboMultiplierController>.Instance.HandleComboShield())
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELDUSED.ToString(), new Dictionary<string,string> {{"obstacle_name", otherName}});

				CameraShake.action.EnableShake ();
				other.SendMessage("GetHit", true, SendMessageOptions.DontRequireReceiver);
				SfxManager.action.PlaySound (SoundType.ZOMBIE_HIT);
			}
			else
			{
			SfxManager.action.PlaySound (SoundType.ZOMBIE_HIT);
			CameraShake.action.EnableShake ();
			
				lastObstaclePosition = other.transform;
				MainGameManager.instance.OnPlayerKilled();
				Enviroment currentEnviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
				
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_DEATH_LEVEL_ + Data.action.currentMap.ToString(), new Dictionary<string, string> {
					{"last_actions", GetLastestActionString()},
					{"pattern_name", ObstacleManager.instance.GetCurrentPatternName()},
					{"boss_attempt", isBossAttempt.ToString()},
					{"obstacle", otherName},
					{"ammo_left", Flurry.FlurryController.instance.GetAmmoRange()}
				});
				Invoke("EatenByBackZombie", 0.5f);
			}
		}
		else if (otherName == "turnLeft") {
			// The first turn trigger after Start is skipped and only clears the flag. Every later
			// turn runs the camera and speed effect, unless the last one still runs.
			if (!ignoreFirstTurnEffect)
			{
				// 1 marks a left turn and -1 a right turn for SetTurnSpeed.
				StartCoroutine("SetTurnSpeed", 1);
			}
			ignoreFirstTurnEffect = false;
			// Every turn, including the first, greys out the nuke button for 2 s.
			StartCoroutine(NukeButtonWhenCurve());
		}
		else if (otherName == "turnRight") {
			if (!ignoreFirstTurnEffect) {
				StartCoroutine("SetTurnSpeed", -1);
			}
			ignoreFirstTurnEffect = false;
			StartCoroutine(NukeButtonWhenCurve());
		}
		else if (otherName == "explosionTrigger") {
			// Tells the trigger's parent to Run, which starts whatever that object drives.
			other.transform.parent.SendMessage("Run");
		}
		else if (otherName == "MiniGameStarter(Clone)") {
			StartMinigame(other);
		}
		else if (otherName == "CrazyRidePickUp(Clone)") {
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString(), new Dictionary<string,string> {
				{"type","Truck"}
			});
			StartBoost.instance.EnableStartBoost(true);
		}
		else if (otherName == "RocketLuncher(Clone)" || otherName == "RocketLuncher") {
			SfxManager.action.PlaySound (SoundType.POWERUP);
			Data.action.AddScore (500, false);
			RunRocketLuncherMode (Data.action.weapons [2].timeBonus [Data.action.weapons [2].level]);
			Destroy (other.gameObject);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","Bazooka"}
			});
		}
		else if (otherName == "Sniper(Clone)" || otherName == "Sniper") {
			SfxManager.action.PlaySound (SoundType.POWERUP);
			Data.action.AddScore (500, false);
			RunSniperMode (Data.action.weapons [1].timeBonus [Data.action.weapons [1].level]);
			Destroy (other.gameObject);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","Sniper"}
			});
		}
		else if (otherName == "4 Barrel Shotgun(Clone)" || otherName == "4 Barrel Shotgun") {
			SfxManager.action.PlaySound (SoundType.POWERUP);
			Data.action.AddScore (500, false);
			Run4BShotgunMode (Data.action.weapons [3].timeBonus [Data.action.weapons [3].level]);
			Destroy (other.gameObject);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","BigShotgun"}
			});
		}
		else if (otherName == "MultiplierPickup(Clone)" || otherName == "MultiplierPickup") {
			Debug.Log ("## PICK UP" + otherName);

			SfxManager.action.PlaySound (SoundType.POWERUP);
			Singleton<ComboMultiplierController>.Instance.AddComboPowerUp ();
			Destroy (other.gameObject);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","Shield"}
			});
        }
		else if (otherName == "Magnet(Clone)") {
			SfxManager.action.PlaySound (SoundType.POWERUP);
			Data.action.AddScore (500, false);
			// Duration comes from power-up 2's bonus at its level, with a fixed pickup radius of
			// 0.5.
			SetMagnet (Data.action.powerUps [2].bonus [Data.action.powerUps [2].level], 0.5f);
			Destroy (other.gameObject);
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_POWERUPS.ToString (), new Dictionary<string,string> {
				{"type","Magnet"}
			});
		} else if (otherName == "LevelFinish") {
			// Advances to the next map and raises highestLevel when the new map is past it.
			Destroy (other.gameObject);
			Data.action.currentMap++;
			
			if (Data.action.currentMap > Data.action.highestLevel) {
				Data.action.highestLevel = Data.action.currentMap;
			}
		} else if (otherName == "BOSS_TEST(Clone)") {
			// Plays the boss intro. When the intro's callback fires, the trigger's collider is
			// disabled so it cannot fire again, and the attempt is marked and logged. The tutorial
			// boss event is logged only while the TUTORIAL_HOME_TAP_PLAY2 event has not yet been
			// set.
			BossIntroduction.instance.Init (BossManager.action.bossData [Data.action.currentMap - 1].bossType, () => {
				other.SendMessage ("Run", SendMessageOptions.DontRequireReceiver);
				other.collider.enabled = false;
				isBossAttempt = true;
				Flurry.FlurryController.instance.LogEvent (FlurryEventType.GAMEPLAY_TRIGGER_BOSSATTEMPT.ToString ());
				if (!Flurry.FlurryController.instance.IsSetEvent(FlurryEventType.TUTORIAL_HOME_TAP_PLAY2.ToString()))
				{
					Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TRIGGER_BOSSATTEMPT.ToString());
				}
            });
		}
	}
	
	/// <summary>
	/// Adds 800 score, switches the game into minigame state and starts it. other may be null, in
	/// which case nothing is destroyed.
	/// </summary>
	public void StartMinigame (Collider other)
	{
		SfxManager.action.PlaySound (SoundType.MINIGAME);
		Data.action.AddScore (800, false);
		MainGameManager.instance.StartMiniGame ();
		
		GameManager.action.currentMenu = GameManager.CurrentMenu.miniGame;
		GameManager.action.UpdateGamePhase ();
		GameControlerMG1.action.StartMiniGame ();
		
		if (other != null) {
			Destroy (other.gameObject);
		}
	}
	
	private IEnumerator EmitGotCoinParticle()
	{
		// Plays the coin effect at three times normal speed.
		gotCoinParticle.playbackSpeed = 3;
		gotCoinParticle.Play();
		yield return null;
	}
	
	private IEnumerator NukeButtonWhenCurve()
	{
		GameManager.action.nukeButton.GetComponent<UIButton> ().isEnabled = false;
		yield return new WaitForSeconds (2f);
		GameManager.action.nukeButton.GetComponent<UIButton> ().isEnabled = true;
	}
	
	/// <summary>
	/// Death by the boss. It schedules the chasing zombie, records and then destroys the boss
	/// object's parent, and reports "Boss" as the obstacle.
	/// </summary>
	public void HitByBoss(Transform boss)
	{
		Invoke("EatenByBackZombie", 0.5f);
		CameraShake.action.EnableShake ();
		lastObstaclePosition = boss.parent.transform;			
		Destroy(boss.parent.gameObject);
		MainGameManager.instance.OnPlayerKilled();
		Enviroment currentEnviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
		Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_DEATH_LEVEL_ + Data.action.currentMap.ToString(), new Dictionary<string, string> {
			{"last_actions", GetLastestActionString()},
			{"pattern_name", ObstacleManager.instance.GetCurrentPatternName()},
			{"boss_attempt", isBossAttempt.ToString()},
			{"obstacle", "Boss"},
			{"ammo_left", Flurry.FlurryController.instance.GetAmmoRange()}
		});
	}
	/// <summary>
	/// Skipped while a turn effect runs. It holds obstacle speed constant and plays the turn camera
	/// clip, followed by the idle loop. In the first second the player yaws by t * 0.4 * direction
	/// degrees per frame while path speed lerps toward 50; in the next second it yaws back and
	/// speed returns to the saved value. Frames with timeScale 0 are skipped, so pausing freezes
	/// the effect.
	/// </summary>
	private IEnumerator SetTurnSpeed (int direction)
	{
		if (!lockTurnSpeed) 
		{
			lockTurnSpeed = true;
			ObstacleManager.instance.SetConstantSpeed(true);
			
			float t = 0;
			
			if (direction == 1)
			{
				Camera.main.animation.CrossFade ("CameraTurnLeft");
				Camera.main.animation.CrossFadeQueued ("CameraIdleLoop");
			}
			else
			{
				Camera.main.animation.CrossFade ("CameraTurnRight");
				Camera.main.animation.CrossFadeQueued ("CameraIdleLoop");
			}
			
			float tmpSpeed = FollowMotionPath.instance.speed;

			// fade in
			while(t < 1)
			{
				yield return null;

				if (Time.timeScale == 0)
				{
					continue;
				}

				t += Time.smoothDeltaTime / 1f;
				transform.RotateAround(transform.position, Vector3.up, t * -0.4f * direction);
				// Lerping from the current speed with a growing t reaches exactly 50 once t hits
				// 1.
				FollowMotionPath.instance.speed = Mathf.Lerp(FollowMotionPath.instance.speed, 50, t);
			}
			
			t = 0;

			// fade out
			while(t < 1)
			{
				yield return null;

				if (Time.timeScale == 0)
				{
					continue;
				}

				t += Time.smoothDeltaTime / 1f;
				transform.RotateAround(transform.position, Vector3.up, t * 0.4f * direction);
				FollowMotionPath.instance.speed = Mathf.Lerp(FollowMotionPath.instance.speed, tmpSpeed, t);
			}

			ObstacleManager.instance.SetConstantSpeed(false);
			lockTurnSpeed = false;
		}
        yield return null;
    }
	
	/// <summary>
	/// Whether armor is shown. ShowArmor returns early while it is set.
	/// </summary>
	private bool isArmorOn;
	public Transform particleLooseArmor;
	/// <summary>
	/// onlyDisable true shrinks the pieces with AnimateArmor(true), which hides them at the end,
	/// with no particles. false plays the loss particle for 1 s and throws a copy of each piece
	/// with force × 60. The real piece is hidden and the copy destroyed after 3 s. Both range
	/// bounds are negative, so the push is 1.3 to 1.7 times the facing: for forward (0, 0, 1) and
	/// -0.5, z is 1.5.
	/// </summary>
	public void LoseArmor(bool onlyDisable = false)
	{
		isArmorOn = false;
		if(!onlyDisable)
		{
			particleLooseArmor.gameObject.SetActive(true);
			Invoke("DisableParticle", 1f);
		}	
		
		if(onlyDisable)
		{
			StartCoroutine("AnimateArmor", true);
		}
		
		if(Data.action.currentChar == 0)
		{
			
			for(int i = 0; i < ArmorElementsRapper.Length; i++)
			{
				if(!onlyDisable)
				{
					GameObject tmpArmor = Instantiate(ArmorPartsRapper[i], ArmorElementsRapper[i].transform.position, ArmorElementsRapper[i].transform.rotation) as GameObject;
					Vector3 randomForce;
					if(Mathf.Round(transform.gameObject.transform.forward.x)!=0)
					{
						randomForce = new Vector3(transform.gameObject.transform.forward.x-transform.gameObject.transform.forward.x*UnityEngine.Random.Range(-0.3f, -0.7f), UnityEngine.Random.Range(0.8f,1.34f), transform.gameObject.transform.forward.z+UnityEngine.Random.Range(-0.4f, 0.4f));
					}else
					{
						randomForce = new Vector3(transform.gameObject.transform.forward.x+UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(0.8f, 1.34f), transform.gameObject.transform.forward.z-transform.gameObject.transform.forward.z*UnityEngine.Random.Range(-0.3f, -0.7f));
					}

					tmpArmor.GetComponent<Rigidbody>().AddForce(randomForce * 60);
					ArmorElementsRapper[i].gameObject.SetActive(false);
					Destroy(tmpArmor, 3);
				}
			}
		}
		else if(Data.action.currentChar == 1)
		{
			for(int i = 0; i < ArmorElementsGirl.Length; i++)
			{
				if(!onlyDisable)
				{
					GameObject tmpArmor = Instantiate(ArmorPartsGirl[i], ArmorElementsGirl[i].transform.position, ArmorElementsGirl[i].transform.rotation) as GameObject;
					Vector3 randomForce;
					if(Mathf.Round(transform.gameObject.transform.forward.x)!=0)
					{
						randomForce = new Vector3(transform.gameObject.transform.forward.x-transform.gameObject.transform.forward.x*UnityEngine.Random.Range(-0.3f, -0.7f), UnityEngine.Random.Range(0.8f,1.74f), transform.gameObject.transform.forward.z+UnityEngine.Random.Range(-0.25f, 0.25f));
					}else
					{
						randomForce = new Vector3(transform.gameObject.transform.forward.x+UnityEngine.Random.Range(-0.25f, 0.25f), UnityEngine.Random.Range(0.8f, 1.34f), transform.gameObject.transform.forward.z-transform.gameObject.transform.forward.z*UnityEngine.Random.Range(-0.3f, -0.7f));
					}

					tmpArmor.GetComponent<Rigidbody>().AddForce(randomForce * 60);
					ArmorElementsGirl[i].gameObject.SetActive(false);
					Destroy(tmpArmor, 3);
				}
			}
		}

	}
	
	/// <summary>
	/// Invoked 1 s after LoseArmor to hide the loss particle.
	/// </summary>
	private void DisableParticle()
	{
		particleLooseArmor.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns if armor is already on. Otherwise it plays the change sound, shows the current
	/// character's pieces and restarts AnimateArmor(false), so they grow from the curve's start.
	/// </summary>
	public void ShowArmor()
	{
		if (isArmorOn) {
			return;
		}

		SfxManager.action.PlaySound (SoundType.ARMOR_CHANGE);
		isArmorOn = true;
		
		if(Data.action.currentChar == 0)
		{
			for(int i = 0; i < ArmorElementsRapper.Length; i++)
			{
				ArmorElementsRapper[i].gameObject.SetActive(true);
			}
		}
		else if(Data.action.currentChar == 1)
		{
			for(int i = 0; i < ArmorElementsGirl.Length; i++)
			{
				ArmorElementsGirl[i].gameObject.SetActive(true);
			}
		}
		
		StopCoroutine("AnimateArmor");
		
		StartCoroutine("AnimateArmor", false);
		
	}

	/// <summary>
	/// AnimateArmor adds armorScaleAnimationSpeed to its progress each frame, so 0.05 takes 20
	/// frames whatever the frame rate.
	/// </summary>
	public AnimationCurve armorScaleUpCurve;
	public float armorScaleAnimationSpeed = 0.05f;
	/// <summary>
	/// Base scale of each worn armor piece, captured in InitChar and indexed like the ArmorElements
	/// arrays.
	/// </summary>
	public Vector3[] initialScale = new Vector3[4];

	/// <summary>
	/// Each frame sets every piece to initialScale * curve(time), where time runs 0 to 1, or 1 to 0
	/// when dropping. Afterwards it restores the base scale, and when dropping it also hides each
	/// piece. Because the scale is reset, the next ShowArmor starts from the true size.
	/// </summary>
	public IEnumerator AnimateArmor(bool isDrop)
	{
		float t = 0;
		float time = 0;
		while(t < 1)
		{
			time = isDrop ? (1-t) : t; 
			if(Data.action.currentChar == 0)
			{
				for(int i = 0; i < ArmorElementsRapper.Length; i++)
				{
					ArmorElementsRapper[i].localScale = initialScale[i] * armorScaleUpCurve.Evaluate(time);
				}
			}
			else if(Data.action.currentChar == 1)
			{
				for(int i = 0; i < ArmorElementsGirl.Length; i++)
				{	
					ArmorElementsGirl[i].localScale = initialScale[i] * armorScaleUpCurve.Evaluate(time);
				}
			}
			t += armorScaleAnimationSpeed;
			yield return null;
		}
		
		if(Data.action.currentChar == 0)
		{
			for(int i = 0; i < ArmorElementsRapper.Length; i++)
			{
				if(isDrop){
					ArmorElementsRapper[i].gameObject.SetActive(false);
				}
				ArmorElementsRapper[i].localScale = initialScale[i];
			}
		}
		else if(Data.action.currentChar == 1)
		{
			for(int i = 0; i < ArmorElementsGirl.Length; i++)
			{
				if(isDrop){
					ArmorElementsGirl[i].gameObject.SetActive(false);
				}
				ArmorElementsGirl[i].localScale = initialScale[i];
			}
		}
	}
	
	/// <summary>
	/// Hides the current character's armor at once, without animation or thrown pieces.
	/// </summary>
	public void DropArmor()
	{
		if(Data.action.currentChar == 0)
		{
			for(int i = 0; i < ArmorElementsRapper.Length; i++)
			{
				ArmorElementsRapper[i].gameObject.SetActive(false);
			}
		}
		else if(Data.action.currentChar == 1)
		{
			for(int i = 0; i < ArmorElementsGirl.Length; i++)
			{
				ArmorElementsGirl[i].gameObject.SetActive(false);
			}
		}
		
		isArmorOn = false;
	}
	
	/// <summary>
	/// Moves the parent back to the world origin and clears "startGame", so PlayRun must start the
	/// run animation again. Unity also calls a method with this name in the editor when the
	/// component is reset.
	/// </summary>
	public void Reset()
	{
		transform.parent.transform.position = Vector3.zero;

		animator.SetBool("startGame", false);
		
	}
}
