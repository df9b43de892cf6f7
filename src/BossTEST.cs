/*
 * Runs a boss enemy. Start picks one of two boss variants at random, activates it and takes its
 * Animator. Named trigger zones on the track shift the boss sideways or make it jump. GetHit
 * lowers the ObstacleManager.BOSS_HP_LEFT counter and rescales the HP bar; at zero it reports the
 * kill, cancels the boss round and bursts the model into physics pieces. Escape instead hides the
 * bar and destroys the parent object after a delay that stops counting while the game is paused.
 */
using UnityEngine;
using System.Collections;

public class BossTEST : JalnovexBehavior {

	/// <summary>
	/// Assigned in Start, so other scripts reach the instance that started most recently.
	/// </summary>
	public static BossTEST action;
	
	public Animator animator;
	public FollowMotionPath pathManager;
	public Transform hp_bar;
	public ParticleEmitter _blood_01;
	public ParticleEmitter _blood_02;
	public ParticleEmitter _blood_03;
	public ParticleSystem _blood_04;
	public GameObject footFx;
	public IBossAction currentAction;
	public GameObject[] actionArray;
	public GameObject[] bodyPartsArray;
	public GameObject[] bossArray;
	public int currentBoss;
	public Transform actionParent;
	bool isActive;
	bool isRunnung;

	
	void Start () {
		action = this;
		InitBoss(Random.Range(0,2));

	}
	
	void Awake(){
		isActive = true;
		// These calls change collisions for the whole physics scene, not just this object.
		Physics.IgnoreLayerCollision(9,9);
		Physics.IgnoreLayerCollision(9,10);
		// Awake runs before Start, so the bar shows the stored HP before any boss variant is
		// chosen.
		UpdateHPBar();

	}
	
	public void Shake(){
		_blood_04.Emit(15);
		// The foot effect appears under _blood_03's x and z, with its height pinned to 0.1.
		Instantiate(footFx,new Vector3(_blood_03.transform.position.x,0.1f,_blood_03.transform.position.z),_blood_03.transform.rotation);
		CameraShake.action.GroundShake();
	}
	
	public void InitBoss(int activeBoss){
		currentBoss = activeBoss;
		foreach(GameObject boss in bossArray){
			boss.SetActive(false);
		}
		
		// activeBoss must be a valid index; Start passes 0 or 1, so bossArray needs at least two
		// entries.
		bossArray[activeBoss].SetActive(true);
		animator = bossArray[activeBoss].GetComponent<Animator>();
	}
	
	public void Escape(){
		
		isActive = false;

		hp_bar.transform.parent.gameObject.SetActive(false);
		StartCoroutine("DestroyDelayed");
		Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_BOSSESCAPE.ToString());
	}

	/// <summary>
	/// t grows by deltaTime/8, so the destroy comes after about 8 seconds of unpaused play; frozen
	/// or paused frames add nothing.
	/// </summary>
	IEnumerator DestroyDelayed(){
		float t = 0;
		while (t<1) {
			yield return null;
			
			if(Time.timeScale==0 || FollowMotionPath.instance.isPaused){
				
			}
			else{
				t+=Time.deltaTime/8;
			}
		}
		Destroy(transform.parent.gameObject);
	}
	

	void GetAction(){
		currentAction = actionArray[0].GetComponent(typeof(IBossAction)) as IBossAction;
	}
	
	public void StartRun(){
		isRunnung = true;
		animator.SetBool("run", true);
		hp_bar.transform.parent.gameObject.SetActive(true);
		
	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.name=="_BossTurnLeft"){
			// Slides the local x by 4 units over roughly 0.6 seconds through MoveTo.
			StartCoroutine("MoveTo",transform.localPosition.x-4);
		}
		else if(other.name=="_BossTurnRight"){
			StartCoroutine("MoveTo",transform.localPosition.x+4);
		}
		else if(other.name=="_BossJump"){
			// VelocityChange adds 36 units per second upward whatever the body's mass.
			rigidbody.AddForce(Vector3.up*36,ForceMode.VelocityChange);
			StartCoroutine("ResetJumpAnimation");
		}
	}
	
	IEnumerator ResetJumpAnimation() {
		animator.SetBool("jump", true);
		yield return new WaitForSeconds(0.2f);
		animator.SetBool("jump", false);
	}
	
	/// <summary>
	/// Guarded so the run flag is only set again after StartRun has been called.
	/// </summary>
	public void PauseRun(){
		if(isRunnung)
			animator.SetBool("run",false);
	}
	
	public void ResumeRun(){
		if(isRunnung)
			animator.SetBool("run",true);
	}

	
	void UpdateHPBar(){
		// Maps the remaining share of HP to the bar's x scale, so 30 of 120 gives 0.3.
		float healthPercent =(float) (ObstacleManager.BOSS_HP_LEFT*100/ObstacleManager.BOSS_HP_TOTAL)/100f;
		hp_bar.localScale = new Vector3(healthPercent,hp_bar.localScale.y,hp_bar.localScale.z);
		
		
		
	}
	
	void GetHit(int dmg){
		ObstacleManager.BOSS_HP_LEFT -= Mathf.RoundToInt(dmg);
		_blood_01.Emit(50);
		_blood_02.Emit(50);
		_blood_03.Emit(30);
		
		// Clamped so the counter never stays negative after an overkill hit.
		if(ObstacleManager.BOSS_HP_LEFT <= 0){
			ObstacleManager.BOSS_HP_LEFT = 0;
			GameManager.action.OnBossKilled();
			ObstacleManager.instance.CancelBossRound();
			SpawnExplodingPieces();
			

		}
		else{
			float healthPercent =(float) (ObstacleManager.BOSS_HP_LEFT*100/ObstacleManager.BOSS_HP_TOTAL)/100f;
			hp_bar.localScale = new Vector3(healthPercent,hp_bar.localScale.y,hp_bar.localScale.z);
		}
		
		
	}

	
	void SpawnExplodingPieces(){
		
		// The colliders are removed first so the dying boss stops triggering and blocking.
		Destroy (transform.parent.gameObject.GetComponent<SphereCollider>());
		Destroy(gameObject.GetComponent<CapsuleCollider>());
		
		// Children tagged bossBlood are kept so their emitters can finish playing.
		foreach(Transform child in transform){
			if(child.tag!="bossBlood")
				Destroy(child.gameObject);
		}
		
		for(int i =0;i<bodyPartsArray.Length && i<10;i++){

			GameObject part = Instantiate(bodyPartsArray[i],new Vector3(transform.position.x + Random.Range(-0.2f,0.2f),transform.position.y + Random.Range(1.8f,2.3f),transform.position.z),Quaternion.identity) as GameObject;
			part.transform.rotation = Random.rotation;

			Vector3 forward;
			
			// If the parent faces mostly along x, the spread shrinks the x push and z gets jitter;
			// otherwise z is shrunk. With forward (1,0,0) and a spread of 0.3, x becomes 0.7.
			if(Mathf.Round(transform.parent.transform.forward.x)!=0){
				forward = new Vector3(transform.parent.transform.forward.x - transform.parent.transform.forward.x*Random.Range(Data.action.bossBloodspread.x,Data.action.bossBloodspread.y), Random.Range(1f,1.3f),transform.parent.transform.forward.z +Random.Range(-0.2f,0.2f));
				
			}else{
				forward = new Vector3(transform.parent.transform.forward.x + Random.Range(-0.2f, 0.2f), Random.Range(1f,1.3f) ,transform.parent.transform.forward.z - transform.parent.transform.forward.z*Random.Range(Data.action.bossBloodspread.x,Data.action.bossBloodspread.y) );
			}

			
			part.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200),Random.Range(-200,200),Random.Range(-200,200));
			part.GetComponent<Rigidbody>().AddForce(forward * Random.Range(Data.action.bossBloodInitForce.x,Data.action.bossBloodInitForce.y));
			
			Destroy(part,3.5f);
			
			
		}
		
		// Parts from index 10 onward fly mostly upward, with a force of 72 to 110 plus the
		// player's speed.
		for(int i =10;i<bodyPartsArray.Length;i++){
			GameObject part = Instantiate(bodyPartsArray[i],new Vector3(transform.position.x + Random.Range(-0.2f,0.2f),transform.position.y + Random.Range(1.8f,2.3f),transform.position.z),Quaternion.identity) as GameObject;
			part.transform.rotation = Random.rotation;
			
			Vector3 forward = new Vector3(Random.Range(-0.4f,0.4f), 1, Random.Range(-0.4f,0.4f));	
			
			part.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200),Random.Range(-200,200),Random.Range(-200,200));
			part.GetComponent<Rigidbody>().AddForce(forward * (Random.Range(72,110)+PlayerController.instance.speed));
			
			Destroy(part,2.5f);	
			
		}
		
		// The parts were spawned without a parent, so they outlive this destroy until their own
		// timers end.
		Destroy (transform.parent.gameObject, 1);
	}
	
	IEnumerator MoveTo(float xPos){
		float t = 0;
		while (t<1) {
			yield return null;
			t=t+Time.deltaTime/0.6f;
			// Each frame lerps from the current position with a growing t, so the move eases in
			// and reaches xPos once t reaches 1.
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(xPos, transform.localPosition.y,transform.localPosition.z),t);
		}
	}
}
