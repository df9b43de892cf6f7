/*
 * Drives one zombie character. It walks forward along its own facing each frame, can be sent to
 * charge and eat the player, and handles several death routes. Every death route goes through
 * OnZombieKilled, which plays a random sound, may drop a coin and adds score; the route then
 * spawns pooled blood and body parts with random spin and push. GetHit plays a death clip and
 * leaves the object active, while the explode, nuke and exploding crotch routes deactivate it at
 * once. Enable restores collider, animation and facing and removes any added Rigidbody, so it is
 * the reset step before the object is reused.
 */
using UnityEngine;
using System.Collections;

public class BaseZombie : JalnovexBehavior {
    /// <summary>
    /// Update moves the zombie only while this is true; StartEating and the death routes clear it.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// Set by StartEating; Enable clears it before choosing a starting clip.
    /// </summary>
    public bool isEating;
    [HideInInspector]
    public bool countTowardsCombo = true;
    [SerializeField]
    Animation anim;
    /// <summary>
    /// Forward speed in units per second along local z, applied in Update; EatPlayer raises it to
    /// 4.
    /// </summary>
    public float speed = 0.5f;
    private Vector3 movementDirection = new Vector3(0, 0, 1);
    /// <summary>
    /// Written by GetHitCrotch with the zombie's forward direction when the body is launched.
    /// </summary>
    public Vector3 tmpVector;
    /// <summary>
    /// When true, Start leaves the assigned mesh in place instead of picking a random one.
    /// </summary>
    public bool keepTexture;
    public SkinnedMeshRenderer zombieMesh;

    void Start()
    {
		if(zombieMesh != null && !keepTexture)
		{
			// Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can
			// be chosen; an empty zombieSkinType array makes the lookup throw.
			zombieMesh.sharedMesh = MainGameManager.instance.zombieSkinType[Random.Range(0, MainGameManager.instance.zombieSkinType.Length)];
		}
    }

    /// <summary>
    /// Resets the zombie for reuse and picks a starting clip. Any Rigidbody is removed because the
    /// non-exploding crotch hit adds one, and a leftover one would keep the reused zombie under
    /// physics.
    /// </summary>
    void Enable()
    {
        countTowardsCombo = true;
        isEating = false;
        if (rigidbody != null)
            Destroy(rigidbody);

        transform.localEulerAngles = new Vector3(0, 180, 0);
        collider.enabled = true;
        anim.enabled = true;
        // Starting Walk and Idle at random points in their clips keeps zombies reset together from
        // animating in step; for a 1-second clip the start falls anywhere from 0 to 1 seconds.
        anim["Walk"].time = Random.Range(0f, anim["Walk"].length);
        anim["Idle"].time = Random.Range(0f, anim["Idle"].length);
        // Death clips run at 1.5 times speed, so a 3-second Died clip finishes in 2 seconds.
        anim["Died"].speed = 1.5f;
        anim["Headshot"].speed = 1.5f;
		if(isMoving)
		{
			anim.Play("Walk");
		}
		else if (!isEating)
        {
            // A standing zombie has an even chance of idling or playing Walk in place; it only
            // travels when isMoving is set, since Update translates only then.
            if (Random.Range(0f, 1f) > 0.5f)
            {
                anim.Play("Idle");
            }
            else
            {
                anim.Play("Walk");
            }
        }
    }

    void Disable()
    {
        anim.enabled = false;
    }

    /// <summary>
    /// Starts the charge: the zombie walks at speed 4 and switches to eating after 1.4 seconds,
    /// about 5.6 units of travel if Update is not paused by the minigame check.
    /// </summary>
    public void EatPlayer()
    {
        speed = 4;
        isMoving = true;
        anim.Play("Walk");
        Invoke("StartEating", 1.4f);
    }
    /// <summary>
    /// Stops the zombie, plays the eating clip, starts the blood effect and has the player play its
    /// own eaten animation.
    /// </summary>
    void StartEating()
    {
        isMoving = false;
        isEating = true;
        anim.Play("Eating");
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("SpawnBloodEating");
        PlayerController.instance.PlayEatAnim();
    }

    void OnDisable()
    {
        StopCoroutine("SpawnBloodEating");
    }

    /// <summary>
    /// Spawns four blood effects 0.2 above the zombie's current position, at 0.47, 1.54, 2.87 and
    /// 3.74 seconds after eating starts.
    /// </summary>
    IEnumerator SpawnBloodEating()
    {
        yield return new WaitForSeconds(0.47f);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        yield return new WaitForSeconds(1.07f);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        yield return new WaitForSeconds(1.33f);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        yield return new WaitForSeconds(0.87f);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
    }

    /// <summary>
    /// Handles a normal shot: scores the kill, stops movement, spawns blood and turns off the
    /// collider so the zombie takes no further collisions. In debug mode no death clip plays;
    /// otherwise a sniper plays Headshot and throws a head part, and any other weapon plays Died.
    /// </summary>
    public void GetHit()
    {
        OnZombieKilled();
        isMoving = false;
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        collider.enabled = false;

        if (!MainGameManager.instance.isDebugMode)
        {
            if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
            {
                anim.Play("Headshot");
                GameObject bodypart = MainGameManager.instance.bodyPartHeadPool.InstantiatePool(transform.position + Vector3.up * 1.2f, Quaternion.identity, 1.5f);
                bodypart.transform.rotation = Random.rotation;
                // Mostly upward push with small sideways jitter, scaled by 50: for example (0.2,
                // 1.5, -0.1) becomes (10, 75, -5).
                Vector3 force = new Vector3(Random.Range(-0.5f, 0.5f), 1.5f, Random.Range(-0.5f, 0.5f));
                bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
                bodypart.rigidbody.AddForce(force * 50f);
            }
            else
            {
                anim.Play("Died");
            }
        }
    }
    /// <summary>
    /// Blows the zombie into a head and two arms, each spawned 1.8 to 2.3 units up with random spin
    /// and a push of 70 times a mostly upward vector, then deactivates the object at once.
    /// </summary>
    public void GetHitExplode()
    {
        OnZombieKilled();
        isMoving = false;
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);

        GameObject bodypart = MainGameManager.instance.bodyPartHeadPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        Vector3 force = new Vector3(Random.Range(-0.8f, 0.8f), 1f, Random.Range(-0.8f, 0.8f));
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        force = new Vector3(Random.Range(-0.8f, 0.8f), 1f, Random.Range(-0.8f, 0.8f));
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        force = new Vector3(Random.Range(-0.8f, 0.8f), 1f, Random.Range(-0.8f, 0.8f));
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        gameObject.SetActive(false);
    }
    /// <summary>
    /// Nuke death leaving an ash effect rotated like the zombie; passing false skips the coin roll
    /// but still plays a sound and adds score.
    /// </summary>
    private void GetHitNukeAsh()
    {
        OnZombieKilled(false);
        isMoving = false;
        MainGameManager.instance.zombieAshPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), transform.rotation, 5);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Nuke death with no effect: no coin roll, then the object is deactivated.
    /// </summary>
    private void GetHitNuke()
    {
		OnZombieKilled(false);
		isMoving = false;
		gameObject.SetActive(false);
    }
    /// <summary>
    /// Crotch hit with a sound and a screenshot call. With explode set it scatters a head, two arms
    /// and two legs and deactivates at once; otherwise it plays Flying, adds a light Rigidbody,
    /// launches the body and bursts it 0.9 seconds later in ExplodeZombieOnHittingGround.
    /// </summary>
    private void GetHitCrotch(bool explode)
    {
        SfxManager.action.PlaySound(Sfx.zombie_destroyed_crotch);
        TakeScreenshot.action.MakeScreenShot(2);
        OnZombieKilled();
        isMoving = false;
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        if (explode)
        {
            GameObject bodypart = MainGameManager.instance.bodyPartHeadPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
            bodypart.transform.rotation = Random.rotation;
            // Pushes parts back and up relative to the zombie's facing: forward (0,0,1), a 0.5
            // drop and no jitter give (0,-0.5,1) * -1 = (0,0.5,-1), and times 100 a force of
            // (0,50,-100).
            Vector3 force = new Vector3(transform.forward.x, transform.forward.y - Random.Range(0.4f, 0.6f), transform.forward.z + Random.Range(-0.5f, 0.5f)) * -1f;
            bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            bodypart.rigidbody.AddForce(force * 100);

            bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
            bodypart.transform.rotation = Random.rotation;
            force = new Vector3(transform.forward.x, transform.forward.y - Random.Range(0.4f, 0.6f), transform.forward.z + Random.Range(-0.5f, 0.5f)) * -1f;
            bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            bodypart.rigidbody.AddForce(force * 100);

            bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
            bodypart.transform.rotation = Random.rotation;
            bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            bodypart.rigidbody.AddForce(force * 100);

            bodypart = MainGameManager.instance.bodyPartLegPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
            bodypart.transform.rotation = Random.rotation;
            force = new Vector3(transform.forward.x, transform.forward.y - Random.Range(0.4f, 0.6f), transform.forward.z + Random.Range(-0.5f, 0.5f)) * -1f;
            bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            bodypart.rigidbody.AddForce(force * 100);

            bodypart = MainGameManager.instance.bodyPartLegPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
            bodypart.transform.rotation = Random.rotation;
            force = new Vector3(transform.forward.x, transform.forward.y - Random.Range(0.4f, 0.6f), transform.forward.z + Random.Range(-0.5f, 0.5f)) * -1f;
            bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            bodypart.rigidbody.AddForce(force * 100);

            // deactivate
            gameObject.SetActive(false);
        }
        else
        {
            anim.Play("Flying");
            // With the collider off the launched body takes no collisions, so the burst is timed
            // by the Invoke below rather than triggered by contact.
            collider.enabled = false;
            gameObject.AddComponent<Rigidbody>();
            // A mass of 0.05 makes the same force accelerate the body 20 times as much as a mass
            // of 1 would.
            rigidbody.mass = 0.05f;
            tmpVector = transform.forward;
            Vector3 force = new Vector3(transform.forward.x, transform.forward.y - Random.Range(0.8f, 0.9f), transform.forward.z + Random.Range(-0.3f, 0.3f)) * -1f;
            rigidbody.AddForce(force * 100);
            Invoke("ExplodeZombieOnHittingGround", 0.9f);
        }
    }
    private void OnZombieKilled(bool spawnCoin = true)
    {
        // A zombie killed during its charge at the player does not start eating.
        CancelInvoke("StartEating");
        // Integer range 0 to 4: values 0 to 3 each pick one of four death sounds and 4 plays none,
        // so each sound has a one-in-five chance.
        int i = Random.Range(0, 5);
        if (i == 0)
        {
            SfxManager.action.PlaySound(Sfx.zombie_destroyed);
        }
        else if (i == 1)
        {
            SfxManager.action.PlaySound(Sfx.zombie_destroyed_arm);
        }
        else if (i == 2)
        {
            SfxManager.action.PlaySound(Sfx.zombie_destroyed_leg);
        }
        else if (i == 3)
        {
            SfxManager.action.PlaySound(Sfx.zombie_destroyed_head);
        }

        // Random.Range(0, 99) yields 0 to 98, so a zombieCoinChance of 10 spawns a coin on 10 of
        // 99 outcomes and a chance of 0 never does; spawnCoin false skips the coin regardless of
        // the roll.
        if (Random.Range(0, 99) < Data.action.zombieCoinChance && spawnCoin)
            SpawnCoin();

		if(GameManager.action.isBossStage)
		{
			// Boss stages score by map: on map 3 each kill adds 300.
			Data.action.AddScore(100*Data.action.currentMap,true);
		}
		else
        switch(ObstacleManager.instance.currentObstacleGroup)
		{
			// Outside boss stages the score follows the current obstacle group: 150 for very easy,
			// easy and any other group, 250 for medium, 400 for hard.
			case ObstacleGroup.very_easy:
				Data.action.AddScore(150,true);
				break;
			case ObstacleGroup.easy:
				Data.action.AddScore(150,true);
				break;
			case ObstacleGroup.medium:
				Data.action.AddScore(250,true);
				break;
			case ObstacleGroup.hard:
				Data.action.AddScore(400,true);
				break;
			default:
				Data.action.AddScore(150,true);
				break;
		}
    }
    /// <summary>
    /// Creates a new coin 2 units above the zombie instead of taking one from a pool, and schedules
    /// its destruction after 7 seconds.
    /// </summary>
    public void SpawnCoin()
    {
        GameObject coin = Instantiate(ObstacleManager.instance._coin, transform.position + Vector3.up * 2, transform.rotation) as GameObject;
        coin.name = "Coin";
        Destroy(coin, 7f);
    }

    /// <summary>
    /// Bursts the launched body into a head, two arms and two legs, each pushed by 70 times a
    /// vector built from the player's facing. When the player's forward x rounds to 1 the spread
    /// goes on z, otherwise on x. Example: forward (1,0,0), lift 1.0 and spread 0.3 give (1, 1.0,
    /// 0.3), times 70 = (70, 70, 21).
    /// </summary>
    void ExplodeZombieOnHittingGround()
    {
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), Quaternion.identity, 1);
        SfxManager.action.PlaySound(Sfx.body_part_explosion);

        GameObject bodypart;
        Vector3 force;
        Transform player = PlayerController.instance.transform;

        bodypart = MainGameManager.instance.bodyPartHeadPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        if (Mathf.Round(player.forward.x) == 1f)
        {
            force = new Vector3(player.forward.x, player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z + Random.Range(-0.9f, 0.9f));
        }
        else
        {
            force = new Vector3(player.forward.x + Random.Range(-0.9f, 0.9f), player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z);
        }
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        if (Mathf.Round(player.forward.x) == 1f)
        {
            force = new Vector3(player.forward.x, player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z + Random.Range(-0.9f, 0.9f));
        }
        else
        {
            force = new Vector3(player.forward.x + Random.Range(-0.9f, 0.9f), player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z);
        }
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartArmPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        if (Mathf.Round(player.forward.x) == 1f)
        {
            force = new Vector3(player.forward.x, player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z + Random.Range(-0.9f, 0.9f));
        }
        else
        {
            force = new Vector3(player.forward.x + Random.Range(-0.9f, 0.9f), player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z);
        }
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartLegPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        if (Mathf.Round(player.forward.x) == 1f)
        {
            force = new Vector3(player.forward.x, player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z + Random.Range(-0.9f, 0.9f));
        }
        else
        {
            force = new Vector3(player.forward.x + Random.Range(-0.9f, 0.9f), player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z);
        }
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);

        bodypart = MainGameManager.instance.bodyPartLegPool.InstantiatePool(transform.position + Vector3.up * Random.Range(1.8f, 2.3f), Quaternion.identity, 1.5f);
        bodypart.transform.rotation = Random.rotation;
        if (Mathf.Round(player.forward.x) == 1f)
        {
            force = new Vector3(player.forward.x, player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z + Random.Range(-0.9f, 0.9f));
        }
        else
        {
            force = new Vector3(player.forward.x + Random.Range(-0.9f, 0.9f), player.forward.y + Random.Range(0.8f, 1.1f), player.forward.z);
        }
        bodypart.rigidbody.AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
        bodypart.rigidbody.AddForce(force * 70f);


        gameObject.SetActive(false);
    }

    /// <summary>
    /// Skips all movement while PlayerController.IS_IN_MINIGAME is set; otherwise a moving zombie
    /// advances along local z by speed times frame time, e.g. 0.5 * 0.02 = 0.01 units at 50 frames
    /// per second.
    /// </summary>
    void Update()
    {
        if (PlayerController.IS_IN_MINIGAME)
            return;

        if (isMoving)
            transform.Translate(new Vector3(0, 0, Time.deltaTime) * speed, Space.Self);
    }
}
