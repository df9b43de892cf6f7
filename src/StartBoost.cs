/*
 * Runs the boost ride, in which the current character is shrunk to a tenth of its size, a boost
 * vehicle is shown in its place, path speed is set to 55 and the camera field of view widens; when
 * a timer ends, everything is restored. EnableStartBoost starts a ride either from the stored
 * count of start boosts or from a pickup. DisableStartBoostDelayed ends the ride through
 * DisableStartBoost, which also blows up obstacles near this object; it is started either directly
 * or after the first-time tutorial. The public static isActivated flag marks a running ride, and
 * coroutines are started by name so that StopCoroutine can cancel them by the same name.
 * StartBoostDestructor handles trigger contacts by object name, destroying obstacles and zombies
 * and crediting coins, combos and mission progress.
 */
using UnityEngine;
using System.Collections;
using MiniJSONDecode;
using ZombieRush;
using ZombieRush.Mission;
using ZombieRush.Event;

public sealed class StartBoost : MonoBehaviour
{

    /// <summary>
    /// startBoost marks a ride paid for from Data.action.startBoostAmount and pickup one started by
    /// EnableStartBoost(true); DisableStartBoost sets none again. FinishStartBoostTutorial reads it
    /// to pick the ride length.
    /// </summary>
    public enum BoostType { startBoost, pickup, none };
    public BoostType boostType = BoostType.none;

    public ParticleSystem speed_fx;

    public GameObject smoke_fx;

    public GameObject[] boostVehicles;

    /// <summary>
    /// Static, so it outlives this component and scene loads; Awake resets it only on the first
    /// instance. TogglePlayerAndVehicleDelayed reads it to decide which way to toggle.
    /// </summary>
    public static bool isActivated = false;

    [SerializeField]
	private GameObject uiButton;

	[SerializeField]
	private UILabel uiStartBoostAmount;

	private int selectedVehicle;

    private Animator uiAnimator;


	/// <summary>
	/// Length of a paid ride; a pickup ride uses the CrazyRideDelayBonus entry for the level of
	/// powerUps[18] instead.
	/// </summary>
	private int startBoostDurationInSeconds = 10;

    public static StartBoost instance = null;
    /// <summary>
    /// The first instance becomes instance and clears isActivated; any later one removes only this
    /// component and leaves its GameObject in place.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            isActivated = false;
        }
        else
        {
            Destroy (this);
        }
    }
		
	private UITweener buttonTween;


	/// <summary>
	/// Points uiButton at the GameManager's button, shows the remaining boost count and hides the
	/// button until ShowStartBoostButtonUI decides to show it.
	/// </summary>
	public void Init ()
	{

		uiButton = GameManager.action.startBoostButtonGO;

		GameManager.action.startBoostCounter.text = Data.action.startBoostAmount.ToString ();
		GameManager.action.startBoostButtonGO.SetActive(false);
		StartCoroutine ("ShowStartBoostButtonUI");
	}

	/// <summary>
	/// Polls every frame until FollowMotionPath reports go, then waits 0.5 s more. Tutorial levels,
	/// and a player whose animator has die set, get nothing. Otherwise a player with boosts left
	/// gets the boost button, and one without gets the nuke button and its timer, unless the nuke
	/// button is already shown or a ride is running.
	/// </summary>
	IEnumerator ShowStartBoostButtonUI ()
	{
		// wait for the game to start...
		yield return new WaitForEndOfFrame ();
		while (!FollowMotionPath.instance.go) {
			yield return new WaitForEndOfFrame ();
		}

		if (FollowMotionPath.instance.go && !PlayerController.instance.isLevelTutorial) {
			yield return new WaitForSeconds (0.5f);

			if (!PlayerController.instance.animator.GetBool ("die")) {

			
				if (Data.action.startBoostAmount > 0) {
					StartCoroutine ("ShowButton");

				}
				else if(!GameManager.action.nukeButton.activeSelf && !isActivated)
				{
					GameManager.action.ShowNukeButton();
					GameManager.action.EnableNukeTimer(PlayerController.instance.nukeDelay);
					GameManager.action.nukePauseTimer = false;
				}


			}
		}
		
	}
	/// <summary>
	/// look for a UI gameobject if not set
	/// </summary>
	/// <returns>The start boost amount label.</returns>
	private UILabel GetUIStartBoostAmount ()
	{
		if (uiStartBoostAmount == null) {
			GameObject goo = GameObject.FindGameObjectWithTag ("StartBoostAmountLabel");
			uiStartBoostAmount = goo.GetComponent<UILabel>();
			return uiStartBoostAmount;
		}else 
			return uiStartBoostAmount;
	}

	/// <summary>
	/// The button stays up for 0.5 s plus 5 s, then HideButton plays the tween backwards;
	/// buttonTween is set here, so HideButton must not run before ShowButton.
	/// </summary>
	IEnumerator ShowButton ()
	{
		if (Data.action.isShowedStartBoostTutorial){
			GameManager.action.startBoostButtonGOTutorial.gameObject.SetActive (false);
		} else {
			GameManager.action.startBoostButtonGOTutorial.gameObject.SetActive (true);
		}

		yield return new WaitForSeconds (0.5f);

		GameManager.action.UpdateGameGui_Boost ();
		GameManager.action.startBoostButtonGO.SetActive (true);

		buttonTween = GameManager.action.startBoostButtonGO.GetComponent<UITweener> ();

		buttonTween.ResetToBeginning ();
		buttonTween.PlayForward ();

		yield return new WaitForSeconds (5f);

		StartCoroutine ("HideButton");
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Takes the same hide path as the end of ShowButton, but after 4 s instead of 5 s.
	/// </summary>
	IEnumerator HideUIButton ()
	{
		yield return new WaitForSeconds (4f);
		StartCoroutine ("HideButton");
		
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Stops both button coroutines by name and hides the button at once; a HideButton stopped here
	/// never reaches its nuke-button step.
	/// </summary>
	public void ResetGUI ()
	{
		StopCoroutine ("HideButton");
		StopCoroutine ("ShowButton");
		GameManager.action.startBoostButtonGO.SetActive (false);
	}

	/// <summary>
	/// Plays the show tween backwards, hides the button 1 s later and, after 2 s more, offers the
	/// nuke button unless the player was killed or a ride has started. If the button is never
	/// tapped, the nuke button appears 0.5 + 5 + 1 + 2 = 8.5 s after ShowButton began.
	/// </summary>
	IEnumerator HideButton ()
	{
		buttonTween.PlayReverse ();
		
		yield return new WaitForSeconds (1f);
		GameManager.action.startBoostButtonGO.SetActive (false);

		yield return new WaitForSeconds (2f);
		if (!MainGameManager.IS_PLAYER_KILLED && !isActivated) {
			GameManager.action.ShowNukeButton ();
			GameManager.action.EnableNukeTimer (PlayerController.instance.nukeDelay);
			GameManager.action.nukePauseTimer = false;
		}
	}

	public bool isEndGameByBoots;
	/// <summary>
	/// Sets up the ride look without the toggle coroutine: the vehicle is shown and the player
	/// shrunk directly, and any pending toggle is stopped so that it cannot swap them back.
	/// </summary>
	public void EndGameByBoost ()
	{
		GameManager.action.inGameGuis [0].gameObject.SetActive (false);
		isEndGameByBoots = true;
		SelectVehicle ();
		SfxManager.action.PlaySound (0);

		// canJump is flipped rather than set, so the result depends on its value before the call.
		PlayerController.instance.canJump = !PlayerController.instance.canJump;

		//toggle player ,car and smoke
		PlayerController.instance.players [Data.action.currentChar].transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		smoke_fx.SetActive (true);
		StartCoroutine (ToggleSmoke (2));
		boostVehicles [selectedVehicle].SetActive (true);
		isActivated = true;
		ObstacleManager.instance.autoTimerActivated = false;
		FollowMotionPath.instance.speed = 55;
		StartCoroutine ("ChangeCameraFOV", PlayerController.instance.FOV_Max + 30);
		StopCoroutine ("TogglePlayerAndVehicleDelayed");

		SfxManager.action.StopSound (72);
	}
	

	/// <summary>
	/// enable start boost custom value
	/// </summary>
	/// <param name="isPickup">If set to <c>true</c> is pickup.</param>
	public void EnableStartBoost (bool isPickup)
	{
		if (FinalBossController.action != null) {
			return;
		}

        if (Singleton<ComboMultiplierController>.Instance.isShieldEnabled)
        {
			PlayerController.instance.LoseArmor (true);
		}
        if (isActivated) {
            return;
        }
        SfxManager.action.PlayMusic(4);

		if (isPickup == false) {
			if (Data.action.startBoostAmount <= 0)
				return;

			boostType = BoostType.startBoost;
			SelectVehicle ();
			--Data.action.startBoostAmount;

			SfxManager.action.PlaySound (0);
			// The toggle is started while isActivated is still false. It checks the flag before
			// its first yield, so it takes the shrink-and-show-vehicle branch; setting isActivated
			// first would make it restore the player instead.
			StartCoroutine ("TogglePlayerAndVehicleDelayed");

			PlayerController.instance.PositionCameraForStartBoost ();
			isActivated = true;
			StartCoroutine ("ChangeCameraFOV", PlayerController.instance.FOV_Max + 30);

			GameManager.action.SendFlurryEvent (FlurryEventType._GAMEPLAY_TAP_STARTBOOST_);
		


			PopUpManager.action.ShowPowerUpTimer (startBoostDurationInSeconds, 2);


			// Once the tutorial has been seen, the end timer starts now; otherwise the tutorial
			// pauses the ride and FinishStartBoostTutorial starts the timer later. Each coroutine
			// is stopped by name first, so a repeated start does not leave two copies running.
			if (Data.action.isShowedStartBoostTutorial) {
				StopCoroutine ("DisableStartBoostDelayed");
				StartCoroutine ("DisableStartBoostDelayed", 
				                startBoostDurationInSeconds);
			} else {
				StopCoroutine ("InitStartBoostTutorial");
				StartCoroutine ("InitStartBoostTutorial");
			}

		} else {
            PlayerController.instance.activeInput = true;
			boostType = BoostType.pickup;
			SelectVehicle ();

			SfxManager.action.PlaySound (0);
			StartCoroutine ("TogglePlayerAndVehicleDelayed");
			PlayerController.instance.PositionCameraForStartBoost ();
			isActivated = true;
			// A pickup ride widens the field of view by 12 over FOV_Max, against 30 for a paid
			// one.
			StartCoroutine ("ChangeCameraFOV", PlayerController.instance.FOV_Max + 12);

			PopUpManager.action.ShowPowerUpTimer (Data.action.CrazyRideDelayBonus [Data.action.powerUps [18].level], 2);
			if (Data.action.isShowedStartBoostTutorial) {
				StopCoroutine ("DisableStartBoostDelayed");
				StartCoroutine ("DisableStartBoostDelayed", 
				                Data.action.CrazyRideDelayBonus [Data.action.powerUps [18].level]);
			} else {
				StopCoroutine ("InitStartBoostTutorial");
				StartCoroutine ("InitStartBoostTutorial");
			}
		}
	}
	
	/// <summary>
	/// Pressing U ends the tutorial at any time, including when no tutorial is shown.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.U)) {
			FinishStartBoostTutorial ();
		}
	}
	
	/// <summary>
	/// Re-enables the boost timer display that InitStartBoostTutorial turned off and resumes the
	/// game. It stores the shown flag in PlayerPrefs and in Data, then starts the end timer with a
	/// length that matches boostType.
	/// </summary>
	public void FinishStartBoostTutorial ()
	{
		PopUpManager.action.timerData [(int)PopUpTimerType.dataStartBoost].isActive = true;
		FollowMotionPath.instance.ResumeGame ();
		GameManager.action.startBoostTutorialGui.gameObject.SetActive (false);
		PlayerPrefs.SetInt ("ShowedStartboostTutorial", 1);
		Data.action.isShowedStartBoostTutorial = true;
		if (boostType == BoostType.startBoost) {
			StopCoroutine ("DisableStartBoostDelayed");
			StartCoroutine ("DisableStartBoostDelayed", startBoostDurationInSeconds);
		} 
		else {
			StopCoroutine ("DisableStartBoostDelayed");
			StartCoroutine ("DisableStartBoostDelayed", Data.action.CrazyRideDelayBonus [Data.action.powerUps [18].level]);
		}
		
	}
	
	public bool canCancelTutorial;
	/// <summary>
	/// Applies the ride settings at once, since the end timer that normally sets them has not
	/// started yet, and turns off the boost timer display. After 0.1 s it pauses the game and shows
	/// the tutorial; canCancelTutorial becomes true 5 s later.
	/// </summary>
	public IEnumerator InitStartBoostTutorial ()
	{
		ObstacleManager.instance.autoTimerActivated = false;
		FollowMotionPath.instance.speed = 55;
		PlayerController.instance.coinCollector.radius = 0.5f;
		
		PopUpManager.action.timerData [(int)PopUpTimerType.dataStartBoost].isActive = false;
		yield return new WaitForSeconds (0.1f);
		FollowMotionPath.instance.PauseGame ();
		GameManager.action.startBoostTutorialGui.gameObject.SetActive (true);
		yield return new WaitForSeconds (5f);
		canCancelTutorial = true;
		
		
	}
	#region . Start boost
	/// <summary>
	/// Character 0 gets vehicle 0 and character 1 gets vehicle 1; any other character keeps the
	/// previous selection, which starts at 0.
	/// </summary>
	void SelectVehicle ()
	{
        if (Data.action.currentChar == 0) {
            selectedVehicle = 0;
        }
        else if (Data.action.currentChar == 1)
        {
            selectedVehicle = 1;
        }
	}

	/// <summary>
	/// Runs both ways: with isActivated true it restores the player to full size, hides the vehicle
	/// and sets off FinalTransitionExplosion; with it false it shrinks the player and shows the
	/// vehicle. The flag is read before the 0.1 s wait, so callers decide the direction by when
	/// they change it.
	/// </summary>
	IEnumerator TogglePlayerAndVehicleDelayed ()
	{
        PlayerController.instance.canJump = false;
		smoke_fx.SetActive (true);
		
		
		// Sound 72 is toggled rather than started, so an enabling call and a disabling call pair
		// up.
		if (SfxManager.action.IsSoundPlaying (72)) {
			SfxManager.action.StopSound (72);
		} else {
			SfxManager.action.PlaySound (72);
		}
		
		StartCoroutine (ToggleSmoke (2));
		
		if (isActivated) {
			yield return new WaitForSeconds (0.1f);
			PlayerController.instance.players [Data.action.currentChar].transform.localScale = new Vector3 (1f, 1f, 1f);
			boostVehicles [selectedVehicle].SetActive (false);
			FinalTransitionExplosion ();
		
		} else {
			yield return new WaitForSeconds (0.1f);

			
			PlayerController.instance.players [Data.action.currentChar].transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
			boostVehicles [selectedVehicle].SetActive (true);

		}
	}

	/// <summary>
	/// Only hides the smoke; callers activate it before starting this.
	/// </summary>
	IEnumerator ToggleSmoke (float delay)
	{
		yield return new WaitForSeconds (delay);
		smoke_fx.SetActive (false);
	}

	#endregion

	// called during game over
	public void ResetStartBosstRemote ()
	{
		StopCoroutine ("DisableStartBoostDelayed");
	}
	/// <summary>
	/// Restores the music, armor, camera position and a field of view of 100. The toggle starts
	/// before isActivated is cleared, so it still sees true and takes the restore branch.
	/// </summary>
	public void DisableStartBoost ()
	{
		SfxManager.action.StopMusic (4);
		SfxManager.action.PlayBGMByWorld (true);
        if (Singleton<ComboMultiplierController>.Instance.isShieldEnabled)
        {
			PlayerController.instance.ShowArmor ();
		}
		boostType = BoostType.none;



		PlayerController.instance.PositionCameraFromStartBoost ();
		StartCoroutine ("TogglePlayerAndVehicleDelayed");
		isActivated = false;
		PlayerController.instance.SnapPlayerToLine ();
		StartCoroutine ("ChangeCameraFOV", 100);
        Singleton<ComboMultiplierController>.Instance.DoubleCheckUIAfterStartBoost();
	}

	/// <summary>
	/// Ends a ride at once. The pending timer is stopped first so that DisableStartBoost does not
	/// run a second time, then the same clean-up as at the end of DisableStartBoostDelayed follows,
	/// with the nuke button offered immediately instead of after 2 s.
	/// </summary>
	public void DisableStartBoostReachBoss ()
	{
		

		StopCoroutine ("DisableStartBoostDelayed");
		PlayerController.instance.coinCollector.radius = 0.05f;
        DisableStartBoost ();
		GameManager.action.startBoostGui.gameObject.SetActive (false);
		ObstacleManager.instance.autoTimerActivated = true;

		if (!GameManager.action.nukeButton.activeSelf && !MainGameManager.IS_PLAYER_KILLED) {
			GameManager.action.ShowNukeButton ();
			GameManager.action.EnableNukeTimer (PlayerController.instance.nukeDelay);
			GameManager.action.nukePauseTimer = false;
		}

	}

	/// <summary>
	/// _delay is in whole seconds. The coin collector radius goes from 0.05 to 0.5 for the ride and
	/// back to 0.05 when it ends, and the nuke button is offered 2 s after the ride ends.
	/// </summary>
	IEnumerator DisableStartBoostDelayed (int _delay)
	{

		GameManager.action.startBoostGui.gameObject.SetActive (true);
		ObstacleManager.instance.autoTimerActivated = false;
		FollowMotionPath.instance.speed = 55;
		PlayerController.instance.coinCollector.radius = 0.5f;
	
		yield return new WaitForSeconds (_delay);

		//disable start boost and flag
		PlayerController.instance.coinCollector.radius = 0.05f;
		DisableStartBoost ();
		GameManager.action.startBoostGui.gameObject.SetActive (false);
		ObstacleManager.instance.autoTimerActivated = true;
		
		yield return new WaitForSeconds (2f);
		if (!GameManager.action.nukeButton.activeSelf && !MainGameManager.IS_PLAYER_KILLED) {
			GameManager.action.ShowNukeButton ();
			GameManager.action.EnableNukeTimer (PlayerController.instance.nukeDelay);
			GameManager.action.nukePauseTimer = false;
		}


	}

	/// <summary>
	/// Moves the main camera's field of view linearly to target over one second, starting from its
	/// current value: going from 60 to 90, it reads 75 half a second in.
	/// </summary>
	IEnumerator ChangeCameraFOV (float target)
	{
		float startTime = Time.time;
		float source = Camera.main.fieldOfView;
				
		while(Time.time < startTime + 1f) {
			Camera.main.fieldOfView = Mathf.Lerp(source, target, 
			                                     (Time.time - startTime) / 1f);
			yield return null;
		}
	}

	/// <summary>
	/// Hides everything named as an obstacle, zombie or barrel within 35 units of this object and
	/// spawns an explosion at each. Obstacles hide their parent and barrels their grandparent,
	/// while zombies hide themselves. Sound 1 always plays, and sound 0 plays once more if anything
	/// was hit.
	/// </summary>
	void FinalTransitionExplosion ()
	{
		Collider[] cols = Physics.OverlapSphere (transform.position, 35);
		SfxManager.action.PlaySound (1);
		bool isAudioTrigerred = false;

		foreach (Collider col in cols) {
			if (col.name == "obstacle") {
				isAudioTrigerred = true;
				col.transform.parent.gameObject.SetActive (false);
				MainGameManager.instance.reviveExplosionPool.InstantiatePool (col.transform.position, Quaternion.identity, 4f);		
				PlayerController.instance.SpawnDebris (col, 5);
			} else if (col.name == "Zombie" || col.name == "ZombieRoll") {
				MainGameManager.instance.reviveExplosionPool.InstantiatePool (col.transform.position, Quaternion.identity, 4f);	
				col.transform.gameObject.SetActive (false);
				isAudioTrigerred = true;
				PlayerController.instance.SpawnDebris (col, 5);
			} else if (col.name == "ZombieManhole") {
				MainGameManager.instance.reviveExplosionPool.InstantiatePool (col.transform.position, Quaternion.identity, 4f);	
				col.transform.gameObject.SetActive (false);
				isAudioTrigerred = true;
				col.SendMessage ("GetHit", false);
			} else if (col.name == "obstacleBarrel") {
				MainGameManager.instance.reviveExplosionPool.InstantiatePool (col.transform.position, Quaternion.identity, 4f);	
				col.transform.parent.parent.gameObject.SetActive (false);
				isAudioTrigerred = true;
				PlayerController.instance.SpawnDebris (col, 5);
			}
		}
		if (isAudioTrigerred) {
			SfxManager.action.PlaySound (0);	
		}
	}
}

/// <summary>
/// Matches trigger contacts by exact object name and ignores anything else. Obstacles and barrels
/// count as one destroyed obstacle for events and missions. Zombie and ZombieManhole add a kill, a
/// coin and a zombie counter step. Each hit except a multiplier pickup calls AddComboAction(2).
/// </summary>
public class StartBoostDestructor : MonoBehaviour
{
	[SerializeField]
	private GameObject hoodExplosion;
	
	void OnTriggerEnter (Collider other)
	{
		if (other.name == "obstacle" || other.name=="Side" || other.name == "Obstacle") {
			other.transform.parent.gameObject.SetActive (false);
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(other.transform.position, Quaternion.identity, 4f);		
			PlayerController.instance.SpawnDebris (other, 5);
			EventManager.UpdateEvent(Entity.Player , Action.Destroy, Entity.Obstacle,1, true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Destroy, Entity.Obstacle, new ReachingStageValue.ReachingStageValueAttribute(1), false);
            Singleton<ComboMultiplierController>.Instance.AddComboAction(2);

            
			SfxManager.action.PlaySound (23);	
		}else if (other.name == "Zombie") {
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(other.transform.position, Quaternion.identity, 4f);	
			other.SendMessage("GetHitExplode", SendMessageOptions.DontRequireReceiver);
			GameManager.action.AddZombieCounter ();
            Singleton<ComboMultiplierController>.Instance.AddComboAction(2);
			Data.action.rank.AddZombieKills (1);
            if (GameManager.action.CalculateZombieKilled())
			{
				Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
			}
			Data.action.currentCoins ++;
			GameManager.action.UpdateGameGui_Coins ();
			int coinSFX;
			
			// Random.Range with ints excludes the upper bound, so coinSFX is 0 to 4: four of the
			// five values play a coin sound and 4 plays none.
			coinSFX = UnityEngine.Random.Range (0, 5);
			if (coinSFX == 0) {
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY);//KO
			} 
			if(coinSFX == 1){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY2);//points
			}
			if(coinSFX == 2){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY3);//points
			}
			if(coinSFX == 3){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY4);//points
			}
		}
		else if (other.name == "ZombieManhole") {
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(other.transform.position, Quaternion.identity, 4f);	
			other.SendMessage("GetHitExplode", SendMessageOptions.DontRequireReceiver);
			GameManager.action.AddZombieCounter ();
            Singleton<ComboMultiplierController>.Instance.AddComboAction(2);
			Data.action.rank.AddZombieKills (1);
            if (GameManager.action.CalculateZombieKilled())
			{
				Instantiate(MainGameManager.instance.eyeballObject, transform.position, transform.rotation);
			}
			Data.action.currentCoins ++;
			GameManager.action.UpdateGameGui_Coins ();
			int coinSFX;
			
			coinSFX = UnityEngine.Random.Range (0, 5);
			if (coinSFX == 0) {
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY);//KO
			} 
			if(coinSFX == 1){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY2);//points
			}
			if(coinSFX == 2){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY3);//points
			}
			if(coinSFX == 3){
				SfxManager.action.PlaySound ((int)SFX_TYPE.NUMERIC_CURRENCY4);//points
			}
		}
		else if (other.name == "obstacleBarrel") {
			PlayerController.instance.SpawnDebris (other, 5);
            Singleton<ComboMultiplierController>.Instance.AddComboAction(2);
			EventManager.UpdateEvent(Entity.Player , Action.Destroy, Entity.Obstacle,1, true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player, Action.Destroy, Entity.Obstacle, new ReachingStageValue.ReachingStageValueAttribute(1), false);
			MainGameManager.instance.megaExplosionPool.InstantiatePool (other.transform.position, Quaternion.identity, 4f);	
			other.transform.parent.parent.gameObject.SetActive (false);
			SfxManager.action.PlaySound (23);	
		} else if (other.name == "MultiplierPickup" || other.name == "MultiplierPickup(Clone)") {
			SfxManager.action.PlaySound (25);
            Singleton<ComboMultiplierController>.Instance.AddComboPowerUp();
			Destroy(other.gameObject, 0.1f);
		} else if (other.name == "ZombieRoll") {
            Singleton<ComboMultiplierController>.Instance.AddComboAction(2);
			MainGameManager.instance.reviveExplosionPool.InstantiatePool(other.transform.position, Quaternion.identity, 4f);	
			// A rolling zombie is hit with 9999 through its RollingZombie component rather than by
			// SendMessage.
			other.transform.gameObject.GetComponent<RollingZombie>().GetHit(9999);
		}
	}
	
	/// <summary>
	/// Shows hoodExplosion for one second, then hides it again.
	/// </summary>
	IEnumerator Explode ()
	{
		hoodExplosion.SetActive (true);
		yield return new WaitForSeconds (1f);
		hoodExplosion.SetActive (false);
	}
	
}
