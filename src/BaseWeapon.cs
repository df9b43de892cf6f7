/*
 * Fires the player's current weapon. Shoot accepts a press only when the ready flag is set and the
 * menu state is play. It then dispatches on type to a routine that takes bullets or rockets from
 * pools on MainGameManager and plays effects and sounds, then clears the flag and starts Reload,
 * whose wait shrinks as the combo bar fills. Init shows only the mesh for the current character
 * and attaches it to that character's anchor, and HolsterWeapons hides every mesh when the
 * component is disabled. cMainGameManager is only fetched in Shoot, and the private shoot routines
 * are only called from there.
 */
using UnityEngine;
using System.Collections;

public class BaseWeapon : MonoBehaviour {

	public WeaponType type;
	
	public float reloadTime = 1.0f;
	/// <summary>
	/// Largest fraction of reloadTime a full combo bar can remove: with reloadTime 1.0 and a full
	/// bar the wait is 1.0 - 0.3 = 0.7 seconds.
	/// </summary>
	private float reloadDecreaseRange = 0.3f;
	/// <summary>
	/// Wait for the current reload, recomputed on every accepted shot and read by Reload.
	/// </summary>
	private float currentReload;
	
	public GameObject bullet;
	public GameObject bulletLong;
	public GameObject slot;
	public GameObject slotJump;
	public GameObject rayCast;
	public GameObject rayCast2;
	public GameObject rayCast3;
	public ParticleSystem fx_shootingParticleSystemSam;
	public ParticleSystem fx_shootingParticleSystemTrixie;
	public ParticleSystem RocketLuncherFx;
	
	/// <summary>
	/// Set in Init; its rotation aims grounded bullets and rockets, so Init must run before a
	/// grounded shot.
	/// </summary>
	private Transform bulletSpawn;
	
	/// <summary>
	/// Cleared on every accepted shot and set back only by Reload, which limits the fire rate.
	/// </summary>
	private bool readyToShot = true;
	private bool no_ammo_messageToSent = true;
	
	private MainGameManager cMainGameManager;

	/// <summary>
	/// Indexed by character: the mesh at index i belongs to the character whose
	/// Data.action.currentChar equals i.
	/// </summary>
	[SerializeField]
	private GameObject[] weaponMeshesPerPlayerOrder;
	
	public void Init()
	{	
		bulletSpawn = PathTweenGUI.instance.bulletSpawnPoint;

		for (int i = 0; i < weaponMeshesPerPlayerOrder.Length; i++)
		{
			// Only the mesh whose index equals the current character is shown; if currentChar is
			// outside the array, every mesh is hidden.
			if (Data.action.currentChar == i)
			{
				// The same index selects the anchor from WeaponManager, so the anchor list must
				// follow the same character order as the mesh array.
				weaponMeshesPerPlayerOrder[i].transform.SetParent(Singleton<WeaponManager>.Instance.charactersAnchorPoints[Data.action.currentChar].transform);

				// Zeroing the local pose after reparenting snaps the mesh exactly onto the anchor.
				weaponMeshesPerPlayerOrder[i].transform.localPosition = Vector3.zero;
				weaponMeshesPerPlayerOrder[i].transform.localRotation = Quaternion.identity;

				weaponMeshesPerPlayerOrder[i].SetActive(true);
			}
			else
			{
				weaponMeshesPerPlayerOrder[i].SetActive(false);
			}
		}
		
		// Resetting here lets a freshly set up weapon fire at once, even if an earlier Reload
		// never finished.
		readyToShot = true;
	}

	/// <summary>
	/// Unity calls this when the component or its object is disabled, so switching weapons also
	/// hides this weapon's meshes.
	/// </summary>
	public void OnDisable()
	{
		HolsterWeapons();
	}

	public void HolsterWeapons()
	{
		for (int i = 0; i < weaponMeshesPerPlayerOrder.Length; i++)
		{
			weaponMeshesPerPlayerOrder [i].SetActive(false);
		}
	}

	public void Shoot(){
		
		if(cMainGameManager == null)
		{
			cMainGameManager = MainGameManager.instance;
		}

		if(readyToShot && GameManager.action.currentMenu == GameManager.CurrentMenu.play){
			
			// A type without a case fires nothing but still goes through the reload and queued
			// shoot action below.
			switch(type){
				
				case WeaponType.shotgun:
					ShootNormal();
					break;
				
				case WeaponType.sniper:
					ShootSniper();
					break;
					
				case WeaponType.fourBarrels:
					ShootFourBarrels();
					break;
					
				case WeaponType.rocketLuncher:
					ShootBazooka();
					break;
			}
			
			// These steps also run when the chosen routine returned early (no ammo, or a tutorial
			// phase other than shot), so such a press still costs a reload and queues the shoot
			// action.
			readyToShot = false;
			// Combo bar fill scales the cut: reloadTime 1.0 and fillAmount 0.5 give 1.0 - 1.0 *
			// 0.3 * 0.5 = 0.85 seconds; an empty bar gives the full 1.0.
			currentReload = reloadTime - reloadTime * reloadDecreaseRange *  Singleton<ComboMultiplierController>.Instance.barGreen.fillAmount ;
			// Started by name, so StopCoroutine("Reload") could cancel it.
			StartCoroutine("Reload");
			PlayerController.instance.QueueAction("shoot");
		}
	}
	
	/// <summary>
	/// Ejects pooled shells with random spin, choosing by Data.action.currentWeapon rather than the
	/// type field; values other than 0, 1 and 3 eject nothing.
	/// </summary>
	private void SpawnShells(){
		Vector3 position = Vector3.zero;
		switch(Data.action.currentWeapon)
		{
		case 0:
			// shotgun
			position = PlayerController.instance.transform.forward * 2 + PlayerController.instance.transform.up * Random.Range(0.7f, 1.3f) + PlayerController.instance.transform.right * 0.3f;
			
			GameObject shell1 = MainGameManager.instance.shotgunShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell1.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell1.GetComponent<Rigidbody>().AddForce(position * 40);
			
			break;
		case 1:
			// sniper
			position = PlayerController.instance.transform.forward * 2 + PlayerController.instance.transform.up * Random.Range(0.7f, 1.3f) + PlayerController.instance.transform.right * 0.3f;
			
			GameObject shell = MainGameManager.instance.normalShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell.GetComponent<Rigidbody>().AddForce(position * 40);
			
			break;
		// Four shells at two heights: a high and a low one pushed right, then a high and a low one
		// pushed left by a negative right factor.
		case 3:
			position = PlayerController.instance.transform.forward * 2 + PlayerController.instance.transform.up * Random.Range(0.7f, 1.3f) + PlayerController.instance.transform.right * 0.3f;
			
			GameObject shell21 = MainGameManager.instance.shotgunShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell21.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell21.GetComponent<Rigidbody>().AddForce(position * 40);
			
			position = PlayerController.instance.transform.forward * 1.6f + PlayerController.instance.transform.up * Random.Range(0.3f, 0.7f) + PlayerController.instance.transform.right * 0.3f;
			
			GameObject shell22 = MainGameManager.instance.shotgunShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell22.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell22.GetComponent<Rigidbody>().AddForce(position * 40);
			
			

			position = PlayerController.instance.transform.forward * 2 + PlayerController.instance.transform.up * Random.Range(0.7f, 1.3f) + PlayerController.instance.transform.right * -0.45f;
			
			GameObject shell23 = MainGameManager.instance.shotgunShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell23.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell23.GetComponent<Rigidbody>().AddForce(position * 40);
			
			position = PlayerController.instance.transform.forward * 1.6f + PlayerController.instance.transform.up * Random.Range(0.3f, 0.7f) + PlayerController.instance.transform.right * -0.7f;
			
			GameObject shell24 = MainGameManager.instance.shotgunShellPool.InstantiatePool(transform.position, transform.rotation, 1.5f);
			shell24.GetComponent<Rigidbody>().AddTorque(Random.Range(-200,200), Random.Range(-200,200),Random.Range(-200,200));
			shell24.GetComponent<Rigidbody>().AddForce(position * 40);
			
			break;
		}
	}
	
	/// <summary>
	/// Fires three bullets, one from the slot and one 4 units to each side along the slot's right
	/// axis.
	/// </summary>
	private void ShootFourBarrels(){
		
		// A jump shot uses the long-bullet pool and the slotJump rotation. A grounded shot uses
		// the normal pool, the slot position and the bulletSpawn rotation. Both pass slotJump to
		// Init.
		if(PlayerController.instance.isJumping){

			GameObject bullet2 = cMainGameManager.bulletLongPool.InstantiatePool(slotJump.transform.position, slotJump.transform.rotation, 0);
			bullet2.GetComponent<BaseBullet>().Init(slotJump.transform);

			GameObject bullet22 = cMainGameManager.bulletLongPool.InstantiatePool(slotJump.transform.position + slotJump.transform.right * 4, slotJump.transform.rotation, 0);
			bullet22.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			GameObject bullet23 = cMainGameManager.bulletLongPool.InstantiatePool(slotJump.transform.position - slotJump.transform.right * 4, slotJump.transform.rotation, 0);
			bullet23.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotJumpFlashLight();
			PlayerController.instance.animator.SetBool("isShooting",true);
		}
		else{
			
			// In the tutorial a grounded shot fires only during the shot phase, which it advances;
			// in any other phase it returns with no bullets, shells or sound.
			if(PlayerController.instance.isLevelTutorial)
			{
				// "let's shot" step 01 and 03
				if(Tutorial.action.tutPhase == Tutorial.TutPhase.shot)
				{
					Tutorial.action.ContinueGame();
				}else return;
			}

			GameObject bullet = cMainGameManager.bulletPool.InstantiatePool(slot.transform.position, bulletSpawn.transform.rotation, 0);
			bullet.GetComponent<BaseBullet>().Init(slotJump.transform);

			GameObject bullet2 = cMainGameManager.bulletPool.InstantiatePool(slot.transform.position + slot.transform.right * 4, bulletSpawn.transform.rotation, 0);
			bullet2.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			GameObject bullet3 = cMainGameManager.bulletPool.InstantiatePool(slot.transform.position - slot.transform.right * 4, bulletSpawn.transform.rotation, 0);
			bullet3.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotFlashLight();
			// Debug mode skips only the shooting animation here; this weapon has no ammo cost.
			if(!MainGameManager.instance.isDebugMode){
				PlayerController.instance.animator.SetBool("isShooting",true);
			}
		}
		
		SpawnShells();
		SfxManager.action.PlaySound(32);
	}
	
	private void ShootNormal(){
		
		// Only this weapon checks ammo, and debug mode skips the check. An empty magazine plays
		// sound 31 and fires nothing.
		if(!MainGameManager.instance.isDebugMode && Data.action.ammo < 1)
		{
			SfxManager.action.PlaySound(31);
			if(no_ammo_messageToSent)
			{
				no_ammo_messageToSent = false;
			}
			return;
		}
		
		if(PlayerController.instance.isJumping){

			GameObject bullet = cMainGameManager.bulletLongPool.InstantiatePool(slotJump.transform.position, slotJump.transform.rotation, 0);
			bullet.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotJumpFlashLight();
			
			if(!MainGameManager.instance.isDebugMode){
				PlayerController.instance.animator.SetBool("isShooting",true);
				// Ammo is spent and the label refreshed only outside debug mode, once per bullet
				// fired.
				Data.action.ammo--;
				GameManager.action.UpdateGameGui_AmmoLabel();
			}
		}
		else{
			
			if(PlayerController.instance.isLevelTutorial)
			{
				// "let's shot" step 01 and 03
				if(Tutorial.action.tutPhase == Tutorial.TutPhase.shot)
				{
					Tutorial.action.ContinueGame();
				}else return;
			}

			GameObject bullet = cMainGameManager.bulletPool.InstantiatePool(slot.transform.position, bulletSpawn.transform.rotation, 0);
			bullet.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotFlashLight();
			if(!MainGameManager.instance.isDebugMode){
				PlayerController.instance.animator.SetBool("isShooting",true);
				Data.action.ammo--;
				GameManager.action.UpdateGameGui_AmmoLabel();
			}
		}
		
		SpawnShells();
		SfxManager.action.PlaySound(2);
	}
	
	/// <summary>
	/// Follows the same paths as ShootNormal but spends no ammo and plays its own sound.
	/// </summary>
	private void ShootSniper(){

		if(PlayerController.instance.isJumping){

			GameObject bullet = cMainGameManager.bulletLongPool.InstantiatePool(slotJump.transform.position, slotJump.transform.rotation, 0);
			bullet.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotJumpFlashLight();
			if(!MainGameManager.instance.isDebugMode){
				PlayerController.instance.animator.SetBool("isShooting",true);
			}
		}
		else{
			
			if(PlayerController.instance.isLevelTutorial)
			{
				// "let's shot" step 01 and 03
				if(Tutorial.action.tutPhase == Tutorial.TutPhase.shot)
				{
					Tutorial.action.ContinueGame();
				}else return;
			}

			GameObject bullet = cMainGameManager.bulletPool.InstantiatePool(slot.transform.position, bulletSpawn.transform.rotation, 0);
			bullet.GetComponent<BaseBullet>().Init(slotJump.transform);
			
			fx_shootingParticleSystemSam.Play();
			fx_shootingParticleSystemTrixie.Play();
			WeaponManager.action.GunshotFlashLight();
			if(!MainGameManager.instance.isDebugMode){
				PlayerController.instance.animator.SetBool("isShooting",true);
			}
		}
		
		SpawnShells();
		SfxManager.action.PlaySound(13);
	}
	
	/// <summary>
	/// Effects, sound and animation run before the branch and in every case. This weapon has no
	/// tutorial gate, no ammo cost and no shells.
	/// </summary>
	private void ShootBazooka(){
		RocketLuncherFx.Emit(10);
		SfxManager.action.PlaySound(3);
		PlayerController.instance.animator.SetBool("isShooting",true);

		if(PlayerController.instance.isJumping){

			// The rocket starts 1 unit up in world space and 1 unit along the slot's right axis.
			// Only its rotation depends on jumping.
			GameObject missil = cMainGameManager.bulletRocketPool.InstantiatePool(slot.transform.position + new Vector3(0, 1, 0) + slot.transform.right, slotJump.transform.rotation, 0);
			missil.GetComponent<RocketBullet>().Init(slot.transform);
			// Set in both branches so each rocket carries a flag that matches this shot.
			missil.GetComponent<RocketBullet>().isJumpShot = true;
		}
		else{
			GameObject missil = cMainGameManager.bulletRocketPool.InstantiatePool(slot.transform.position + new Vector3(0, 1, 0) + slot.transform.right, bulletSpawn.transform.rotation, 0);
			missil.GetComponent<RocketBullet>().Init(slot.transform);
			missil.GetComponent<RocketBullet>().isJumpShot = false;
		}
	}
	
	/// <summary>
	/// Waits the reload time fixed at the moment of firing, so combo changes during the wait don't
	/// alter it.
	/// </summary>
	IEnumerator Reload(){
		yield return new WaitForSeconds(currentReload);
		readyToShot = true;
	}

}
