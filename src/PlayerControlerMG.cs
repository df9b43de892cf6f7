/*
 * Drives the player in the mini-game: tilt input steers it sideways, gravity and coin bounces move
 * it up and down, and its x is held within a band around the game controller's origin. FixedUpdate
 * moves the CharacterController, speeds the camera up and later sets it to stop as height grows,
 * and schedules the fade and reset on death or on reaching the top. OnTriggerEnter handles coin
 * pickups and the final reward, updating coins, events and missions. Other scripts, such as
 * Rotatechar, read moveSide and gravity through the static action reference.
 */
using UnityEngine;
using System.Collections;
using System;
using ZombieRush;
using ZombieRush.Mission;
using ZombieRush.Event;
public class PlayerControlerMG : MonoBehaviour {
	
	/// <summary>
	/// Target height the player is pulled to once it climbs past initAcceleration.
	/// </summary>
	public float rewardYpos = 194;


	public float cameraSpeedyAcceleration = 11;
	public float cameraStoppingPos = 184;
	public float initAcceleration = 167;
	public float accelerationSpeed = 15;


	public float coinJumpPower = 14;	
	
	/// <summary>
	/// Set in Start to the latest instance; other scripts reach the player through it.
	/// </summary>
	public static PlayerControlerMG action;
	
	public Vector3 moveDirection = Vector3.zero;
	public Vector3 moveSide = Vector3.zero;
	public int rotSpeed = 3;
	public float movementScale = 0.1f;
	
	public float speed = 6.0f;
	public float gravity=20.0f;
	public float currentX=0;
	
	public Transform particleEffectCoin;
	public Transform particleEffectCollect;
	public Transform[] particleEffectFinal;
	public Transform particleEffectWheel;
	
	[HideInInspector]
	public CharacterController controller;
	[HideInInspector]
	public float screenLimit=0;
	
	private bool isGyroAvailable=false;
	public bool isDead; 
	
	public Transform[] chars;
	
	
	
	void Start () {
		// Horizontal world distance from the controller's position to the point one 6.5th of the
		// way across the screen; FixedUpdate keeps the player within this distance on either side
		// of originPosition.x.
		screenLimit = Mathf.Abs(GameControlerMG1.action.miniGameCamera.gameObject.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width/6.5f,0,0)).x - GameControlerMG1.action.transform.position.x);
		action = this;
		controller = GetComponent<CharacterController>();
		CheckGyro();
	}
	
	/// <summary>
	/// Hides the first two characters and shows the selected one, so chars needs at least two
	/// entries and currentChar must be a valid index.
	/// </summary>
	public void InitChar() {
		chars[0].gameObject.SetActive(false);
		chars[1].gameObject.SetActive(false);
		chars[Data.action.currentChar].gameObject.SetActive(true);
	}
	
	void OnTriggerEnter(Collider col) {
		if(col.tag == "Coin" && !isDead) {
			particleEffectCollect.gameObject.GetComponent<ParticleEmitter>().Emit(10);
			// A coin only raises upward speed: if the player already rises faster than
			// coinJumpPower, that speed is kept.
			if(moveDirection.y < coinJumpPower)
				SetJump(coinJumpPower);
			Data.action.AddCoins(1, true);
			MainGameManager.instance.miniGameCoins++;
			
			EventManager.UpdateEvent(Entity.Player,ZombieRush.Action.Collect,Entity.Coin,1,true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player,ZombieRush.Action.Collect,Entity.Coin,new ReachingStageValue.ReachingStageValueAttribute(Data.action.currentCoins),false);

			
			SfxManager.action.PlaySound(24);
			GameManager.action.UpdateGameGui();
			Instantiate(particleEffectCoin,col.transform.position,Quaternion.identity);
			Destroy(col.gameObject);			
		} else if(col.tag == "Reward") {
			
			SfxManager.action.musicAudioSrc.volume = 0;
			SfxManager.action.PlaySound(52);
			GameControlerMG1.action.hasFinished = true;
			// The reward amount is looked up by the level of power-up 8.
			Data.action.AddCoins(Data.action.miniGameFinalReward[Data.action.powerUps[8].level], true);
			
			EventManager.UpdateEvent(Entity.Player,ZombieRush.Action.Collect,Entity.Coin,Data.action.miniGameFinalReward[Data.action.powerUps[8].level],true);
			ZombieRush.Mission.MissionManager.instance.UpdatingStageProgress(Entity.Player,ZombieRush.Action.Collect,Entity.Coin,new ReachingStageValue.ReachingStageValueAttribute(Data.action.currentCoins),false);
			
			MainGameManager.instance.isMinigameSuccess = true;
			// Zeroing gravity and all velocity freezes the player; Rotatechar also stops turning
			// while gravity is 0.
			gravity = 0;
			moveDirection.y = 0;
			moveSide = Vector3.zero;
			CameraFollowMG.action.stopping = false;
			GameControlerMG1.action.trail1.gameObject.SetActive(false);
			GameControlerMG1.action.playerMesh.transform.localEulerAngles = new Vector3(110,180,0);
			GameControlerMG1.action.playerMesh.transform.position = new Vector3(col.transform.position.x,GameControlerMG1.action.playerMesh.transform.position.y,GameControlerMG1.action.playerMesh.transform.position.z);
			GameControlerMG1.action.playerMesh.transform.localScale = new Vector3(2.5f,2.5f,2.5f);
			
			StartCoroutine(SpawnFinalParticles());
			Destroy(col.gameObject);
			particleEffectWheel.gameObject.SetActive(false);
			StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
				GameManager.action.ShowPopUp(GameManager.action.fadeScreen);
				GameControlerMG1.action.hasFinished = true;
				StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
					foreach(GameObject explosion in GameObject.FindGameObjectsWithTag("explosion")) {
						Destroy(explosion); 
					}
					GameManager.action.ClosePopUp(GameManager.action.fadeScreen);
					GameControlerMG1.action.Reset();
				}, 1));
			}, 1.8f));
		}
	}
	
	IEnumerator SpawnFinalParticles() {
		yield return new WaitForSeconds(0.033f);
	}
	
	IEnumerator RotateChar(Vector3 dir) {
		for(int i=0;i<90;i+=rotSpeed) {
			yield return null;
			transform.Rotate(dir,Space.World);
		}
	}
	
	void FixedUpdate() {
		if(GameControlerMG1.action.start) {
			// The camera speed is set only within the one-unit band above initAcceleration, for
			// example heights 167 to 168 with the defaults.
			if (transform.position.y > initAcceleration) {
				if (transform.position.y < initAcceleration+1) {
					CameraFollowMG.action.Speedy = cameraSpeedyAcceleration;
				}
			}
			if (transform.position.y > cameraStoppingPos) {
				CameraFollowMG.action.stopping = true;
			}

			// Above initAcceleration the player stops falling and glides toward the controller's x
			// at rewardYpos, at accelerationSpeed units per second.
			if (transform.position.y > initAcceleration && GameControlerMG1.action.hasFinished == false) {
				gravity =0;
				transform.position = Vector3.MoveTowards(transform.position,new Vector3(GameControlerMG1.action.transform.position.x,rewardYpos,0),accelerationSpeed*Time.deltaTime);
				moveSide.x = 0;


				// A callback is queued on every physics step in this band. The hasFinished check
				// lets only the first one to fire show the fade and reset, and none acts if the
				// reward was reached first.
				StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
					if(GameControlerMG1.action.hasFinished == false) {
						GameControlerMG1.action.hasFinished =true;
						GameManager.action.ShowPopUp(GameManager.action.fadeScreen);
						StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
							GameManager.action.ClosePopUp(GameManager.action.fadeScreen);
							GameControlerMG1.action.Reset();
						},3));
						

					}
				},3));
			}

		
		
			// Pins x to the edge of the allowed band and shows the wheel effect while the player
			// is pinned.
			if(transform.position.x >= screenLimit + GameControlerMG1.action.originPosition.x) {
				particleEffectWheel.gameObject.SetActive(true);
				transform.position = new Vector3(screenLimit + GameControlerMG1.action.originPosition.x,transform.position.y,transform.position.z);
			} else if(transform.position.x <= -screenLimit + GameControlerMG1.action.originPosition.x) {
				particleEffectWheel.gameObject.SetActive(true);
				transform.position = new Vector3(-screenLimit + GameControlerMG1.action.originPosition.x,transform.position.y,transform.position.z);
			} else {
				particleEffectWheel.gameObject.SetActive(false);
			}
			// Moves with the current velocity and then applies gravity, so the new pull takes
			// effect on the next step.
			controller.Move(new Vector3(moveSide.x,moveDirection.y,0) * Time.deltaTime);
			moveDirection.y -= gravity * Time.deltaTime;
		
			if(GameControlerMG1.action.start==true && GameControlerMG1.action.hasFinished==false) {
				if(isGyroAvailable) {
					Gyro();
				} else {
					Accelero();
				}
				// Tilt within ±0.3 is a dead zone and beyond it only the excess counts; for
				// example, currentX 0.5 with speed 6 gives moveSide.x 1.2.
				if(currentX>0.3f) {
					moveSide = new Vector3(currentX-0.3f,0,0)*speed;
				} else if(currentX<-0.3f) {
					moveSide = new Vector3(currentX+0.3f,0,0)*speed;
				} else {
					moveSide = new Vector3(0,0,0)*speed;
				}
			}
			// Falling more than 5 units below the camera kills the player once; isDead stops this
			// from firing again and blocks later coin pickups.
			if(transform.position.y + 5 < CameraFollowMG.action.transform.position.y && isDead == false) {
				CameraFollowMG.action.stopping = true;
				isDead = true;
				StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
					GameManager.action.ShowPopUp(GameManager.action.fadeScreen);
					GameControlerMG1.action.hasFinished = true;
					StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(() => {
						GameManager.action.ClosePopUp(GameManager.action.fadeScreen);
						GameControlerMG1.action.Reset();
					},1));
				},2));
			}
			if(GameControlerMG1.action.start == true) {
				CameraFollowMG.action.UpdateCamera();
			}
		}
	}
	
	public void SetJump(float val) {
		moveDirection.y = val;
	}
	
	/// <summary>
	/// Checked once in Start; when the gyro is off, the accelerometer is used instead.
	/// </summary>
	void CheckGyro() {
		if(Input.gyro.enabled) {
			isGyroAvailable = true;
		} else {
			isGyroAvailable = false;
		}
	}
	
	void Gyro() {
		// Sideways tilt is the x part of the gravity vector, scaled by movementScale.
		currentX = Vector3.Dot(Input.gyro.gravity,Vector3.right)*movementScale;
	}
	
	void Accelero() {
		currentX = Vector3.Dot(Input.acceleration,Vector3.right)*movementScale;
	}
	
	
	
}
