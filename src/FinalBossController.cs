/*
 * Drives a path-following boss: it picks and skins one boss model, reacts to named trigger
 * colliders placed along its route, and takes damage into the static HP counters on
 * ObstacleManager. It ends by escaping, by charging the player, or by exploding. Awake tops up
 * BOSS_HP_LEFT and draws the HP bar. Start then publishes the instance through the static action
 * field and calls InitBoss, which sets the animator that every other method uses. Route triggers
 * hand their timing to coroutines and to the parent's FollowPathBoss, and FixedUpdate and Update
 * poll the waiting and charging flags those triggers set.
 */
using ZombieRush;
using ZombieRush.Event;
using UnityEngine;
using System.Collections;

public class FinalBossController : MonoBehaviour
{
    /// <summary>
    /// Static handle to the active boss, assigned in Start, so it stays unset during Awake.
    /// </summary>
    public static FinalBossController action;

    /// <summary>
    /// Replaced in InitBoss by the Animator on the chosen model in bossArray.
    /// </summary>
    public Animator animator;

    /// <summary>
    /// Taken from the parent object in Awake; the pause, resume and speed calls all go through it.
    /// </summary>
    public FollowPathBoss pathManager;

    public Transform hp_bar;

    /// <summary>
    /// HP bar colours from full health (color1) down to nearly dead (color4); UpdateHPBar blends
    /// between neighbouring pairs.
    /// </summary>
    public Color color1;
    public Color color2;
    public Color color3;
    public Color color4;

    public SpriteRenderer hpBarSprite;

    public ParticleEmitter _blood_01;
    public ParticleEmitter _blood_02;
    public ParticleEmitter _blood_03;
    public ParticleSystem _blood_04;

    public ParticleSystem _BigGroungDebris;

    public ParticleSystem _BossChargeFx;

    public GameObject footFx;

    public IBossAction currentAction;

    public GameObject[] actionArray;

    /// <summary>
    /// Body parts for the viking bosses; bodyPartsArray2 is used for every other boss.
    /// </summary>
    public GameObject[] bodyPartsArray;
    public GameObject[] bodyPartsArray2;

    public GameObject[] bossArray;

    public BossPaternData.BossType currentBoss;

    public GameObject impactFx;
    public GameObject crack_grouund;

    public Transform actionParent;

    public GameObject[] rewardPrefabs;

    public Texture2D[] megaBossSkins;
    public SkinnedMeshRenderer skinRenderer;

    /// <summary>
    /// Cleared by Escape.
    /// </summary>
    public bool isActive;

    /// <summary>
    /// Set by StartRun and after a car throw; PauseRun and ResumeRun touch the run animation only
    /// while it is true.
    /// </summary>
    bool isRunnung = false;

    /// <summary>
    /// Lane index; MoveTo places the boss at local x = 4 * currentSide.
    /// </summary>
    public int currentSide = 0;

    public bool isChargingAtPlayer = false;

    /// <summary>
    /// Player position captured once, when the charge starts; the charge moves toward this point
    /// rather than following the player.
    /// </summary>
    Vector3 target;

    /// <summary>
    /// Set by the _BossSlowDown trigger and cleared by FixedUpdate once the player catches up.
    /// </summary>
    bool isWaitingForPlayer = false;

    private bool hasThrownTheCar = false;

    void Start()
    {
        // Start runs after Awake, so the HP top-up and the first bar draw happen before this
        // instance becomes reachable through action.
        action = this;
        // The boss type comes from the entry for the current map, and currentMap is 1-based, so
        // map 1 reads bossData[0].
        InitBoss((int)BossManager.action.bossData[Data.action.currentMap - 1].bossType);
    }

    void Awake()
    {
        isActive = true;
        // Layers 9 and 10 are ignored in collisions for the whole physics world, not just for this
        // boss.
        Physics.IgnoreLayerCollision(9, 9);
        Physics.IgnoreLayerCollision(9, 10);

        // Health already lost in this fight, when a fight resumes on a later round. It is partly
        // refunded by the round's percentage from boosExtraHP. For example, total 1000 and left
        // 600 give 400 taken; with 25 percent, 100 is added back and 700 is left. Integer division
        // drops fractions.
        int hpTaken = ObstacleManager.BOSS_HP_TOTAL - ObstacleManager.BOSS_HP_LEFT;
        int hpGiven = 0;
        if (hpTaken > 0)
        {
            int percenteage = BossManager.action.bossData[Data.action.currentMap - 1].boosExtraHP[ObstacleManager.instance.currentBossRound];
            hpGiven = (percenteage * hpTaken) / 100;
        }

        ObstacleManager.BOSS_HP_LEFT += hpGiven;

        UpdateHPBar();

        // Needs a parent that carries FollowPathBoss; the boss moves as a child of that path
        // follower.
        pathManager = transform.parent.gameObject.GetComponent<FollowPathBoss>();
    }

    public void StartLoughing()
    {
        animator.SetBool("laughing", true);
        // The sound is delayed by 0.5 seconds through IgnoreTimeScale, so it still plays while the
        // game's time scale is 0.
        IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(()=>{
            if (GameManager.action.IsCurrentBossViking())
            {
                SfxManager.action.PlaySound(56);
            }
            else
            {
                SfxManager.action.PlaySound(46);
            }
            
        },0.5f));
    }

    public void StopLoughing()
    {
        animator.SetBool("laughing", false);
        // Both laugh sounds are stopped, whichever one was played.
        SfxManager.action.StopSound(56);
        SfxManager.action.StopSound(46);
    }

    public void Shake()
    {
        _blood_04.Emit(10);
        if (GameManager.action.IsCurrentBossViking())
        {
            // The foot effect sits at the _blood_03 emitter's x and z, lowered to just above the
            // ground (y 0.1).
            Instantiate(footFx, new Vector3(_blood_03.transform.position.x, 0.1f, _blood_03.transform.position.z), _blood_03.transform.rotation);
            CameraShake.action.GroundShake();
        }
    }

    public void InitBoss(int activeBoss)
    {
        if (activeBoss == 0)
        {
            // Boss type 0 has its HP bar's grandparent lowered by 6 units on every call.
            hp_bar.parent.parent.transform.localPosition = hp_bar.parent.parent.transform.localPosition - new Vector3(0, 6,0);
        }
        currentSide = 0;
        currentBoss = (BossPaternData.BossType)activeBoss;
        // Every model is hidden first, so exactly one stays visible even when InitBoss runs again.
        foreach (GameObject bossModel in bossArray)
        {
            bossModel.SetActive(false);   
        }

        bossArray[activeBoss].SetActive(true);

        animator = bossArray[activeBoss].GetComponent<Animator>();

        switch ((BossPaternData.BossType)activeBoss)
        {
            case BossPaternData.BossType.viking:
                // The texture is set on sharedMaterial, so any other renderer that uses the same
                // material changes too.
                skinRenderer.sharedMaterial.SetTexture("_MainTex",Singleton<AssetBundlesLoader>.Instance.megaBossTex[0]);
                break;
            case BossPaternData.BossType.viking_02:
                skinRenderer.sharedMaterial.SetTexture("_MainTex",Singleton<AssetBundlesLoader>.Instance.megaBossTex[1]);
                break;
            case BossPaternData.BossType.viking_03:
                skinRenderer.sharedMaterial.SetTexture("_MainTex",Singleton<AssetBundlesLoader>.Instance.megaBossTex[2]);
                break;
        }
    }

    public void Escape()
    {
        Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_BOSSESCAPE.ToString());
        isActive = false;
        hp_bar.parent.gameObject.SetActive(false);
        // Started by name, which lets it be stopped by name.
        StartCoroutine("DestroyDelayed");
    }

    IEnumerator DestroyDelayed()
    {
        float t = 0f;
        // t rises by deltaTime / 8 per unpaused frame, so removal comes after about 8 seconds of
        // play that is neither paused nor stopped by time scale.
        while (t < 1)
        {
            yield return null;
            if (Time.timeScale == 0 || FollowMotionPath.instance.isPaused)
            {
                /* Do nothing while time if motion stopped */
            }
            else
            {
                t += Time.deltaTime / 8f;
            }
        }

        // The whole parent, path follower included, is destroyed.
        Destroy(transform.parent.gameObject);
    }

    void GetAction()
    {
        currentAction = actionArray[0].GetComponent(typeof(IBossAction)) as IBossAction;
    }

    public void StartRun()
    {
        isRunnung = true;
        animator.SetBool("run",true);
        hp_bar.parent.gameObject.SetActive(true);

    }

    void OnTriggerEnter(Collider other)
    {
        // Route triggers are matched by object name. Almost every branch turns its trigger off
        // afterwards, so each one fires once; most also reset the crosshair.
        if (other.name == "_BossTurnLeft")
        {
            // Left lowers the lane index and right raises it. MoveTo then slides the boss to the
            // new x, for example side -1 goes to x = -4.
            currentSide--;
            StartCoroutine("MoveTo",currentSide);
            animator.SetTrigger("L");
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true,0.1f);

        }
        else
        if (other.name == "_BossTurnRight")
        {
            currentSide++;
            StartCoroutine("MoveTo",currentSide);
            animator.SetTrigger("R");
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true,0.1f);

        }else
        if (other.name == "_BossJump")
        {
            // An upward impulse; the bus jump below uses 56 for a higher arc.
            rigidbody.AddForce(Vector3.up * 41, ForceMode.Impulse);
            StartCoroutine("ResetJumpAnimation");
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true,0.1f);
        }else if (other.name == "_BossJumpBus")
        {
            rigidbody.AddForce(Vector3.up * 56, ForceMode.Impulse);
            StartCoroutine("ResetJumpAnimation");
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true, 0.1f);
        }else if (other.name == "_BossEscape")
        {
            ObstacleManager.instance.CancelBossRound();
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true,0.1f);
        }else if (other.name == "_BossChargeIntoPlayer")
        {
            ChargeAtPlayer();
            other.gameObject.SetActive(false);
            GameManager.action.ResetCrosshair(true,0.1f);
        }else if (other.name == "_BossSpeedUp")
        {
            GameManager.action.ResetCrosshair(true,0.1f);
            // A BossSpeedUpValue on the trigger overrides the default boost of 45.
            if (other.gameObject.GetComponent<BossSpeedUpValue>())
            {
                pathManager.SpeedUp(other.gameObject.GetComponent<BossSpeedUpValue>().speedUpValue);
            }
            else
            {
                pathManager.SpeedUp(45f);
            }
            other.gameObject.SetActive(false);
        }
        else if (other.name == "_BossSlowDown")
        {
            // The path is paused here and resumed by FixedUpdate once the player is within 13.5
            // units.
            isWaitingForPlayer = true;
            pathManager.PauseBoss();
            other.gameObject.SetActive(false);
        }else if (other.name == "_BossChargeFx")
        {
            StartCoroutine("BossChargeFx");
            other.gameObject.SetActive(false);
        }else if (other.name == "_BossThrowACar")
        {
            // The path stays paused until ThrowDelayed resumes it, about 0.4 seconds later.
            pathManager.PauseBoss();
            StartCoroutine("ThrowDelayed",other.GetComponent<ThrowCarTrigger>());
            animator.SetBool("throw", true);
            other.gameObject.SetActive(false);
        }
        else if (other.name == "_BossThrowACarToJumpOver")
        {
            pathManager.PauseBoss();
            StartCoroutine("ThrowDelayedJumpOver", other.GetComponent<ThrowCarTrigger>());
            animator.SetBool("throw", true);
            other.gameObject.SetActive(false);
        }
        else if (other.name == "_BossThrowACarOverHead")
        {
            // Unlike the other two throws, the path is not paused; ThrowOverHeadDelayed only slows
            // the boss.
            StartCoroutine("ThrowOverHeadDelayed", other.GetComponent<ThrowCarTrigger>());
            animator.SetBool("throwOverHead", true);
            other.gameObject.SetActive(false);
        }else if (other.name == "_BossSummon")
        {
            animator.SetTrigger("summon");
            // The slowdown follows 3 seconds after the summon animation starts.
            Invoke("SlowDownBoss", 3f);
            PlaySummonSound();
            other.gameObject.SetActive(false);
        }
        else if (other.name == "ZombieToSpawn")
        {
            // Spawn points are matched by name just like route triggers. The SummonZombie on the
            // point creates the zombie.
            other.gameObject.GetComponent<SummonZombie>().InitZombie();
            other.gameObject.SetActive(false);
        }
    }

    IEnumerator BossChargeFx()
    {
        // Three single bursts 0.2 seconds apart, then the charge sound.
        _BossChargeFx.Emit(1);
        yield return new WaitForSeconds(0.2f);
        _BossChargeFx.Emit(1);
        yield return new WaitForSeconds(0.2f);
        _BossChargeFx.Emit(1);
        SfxManager.action.PlaySound(40);
    }

    void ChargeAtPlayer()
    {
        // Path movement stops; Update moves the boss from here on.
        pathManager.go = false;
        ObstacleManager.instance.CancelBossRound();
        target = PlayerController.instance.transform.position;
        isChargingAtPlayer = true;
        // The boss is removed 5 seconds after the charge starts, whether or not it reaches the
        // player.
        Destroy(transform.parent.gameObject,5);
    }

    void SlowDownBoss()
    {
        pathManager.SlowDown(15f);
    }

    void PlaySummonSound()
    {
        SfxManager.action.PlaySound(63);
    }
    
    IEnumerator ThrowDelayed(ThrowCarTrigger trigger)
    {
        StartCoroutine("ResetJumpAnimation");
        animator.SetBool("jump", false);
        yield return new WaitForSeconds(0.2f);
        SfxManager.action.PlaySound(33);
        // The static prop (objectToDisable) is swapped for the thrown object (objectToThrow),
        // which is spawned at the same position and rotation.
        Instantiate(trigger.objectToThrow, trigger.objectToDisable.transform.position, trigger.objectToDisable.transform.rotation);
        trigger.objectToDisable.SetActive(false);
        StopCoroutine("");
        animator.SetBool("throw", false);
        yield return new WaitForSeconds(0.2f);
        // A second 0.2 second wait separates the throw from the impact effect, the return to
        // running and the resumed path. The boss keeps running at a reduced speed (SlowDown 15).
        Instantiate(impactFx, transform.position + Vector3.up, transform.rotation);
        animator.SetBool("run", true);
        pathManager.ResumeBoss();
        isRunnung = true;
        pathManager.SlowDown(15f);
        trigger.gameObject.SetActive(false);
    }

    IEnumerator ThrowDelayedJumpOver(ThrowCarTrigger trigger)
    {
        // The steps and timings are the same as in ThrowDelayed.
        StartCoroutine("ResetJumpAnimation");
        animator.SetBool("jump", false);
        yield return new WaitForSeconds(0.2f);
        SfxManager.action.PlaySound(33);
        Instantiate(trigger.objectToThrow, trigger.objectToDisable.transform.position, trigger.objectToDisable.transform.rotation);
        trigger.objectToDisable.SetActive(false);
        StopCoroutine("");
        animator.SetBool("throw", false);
        yield return new WaitForSeconds(0.2f);
        Instantiate(impactFx, transform.position + Vector3.up, transform.rotation);
        animator.SetBool("run", true);
        pathManager.ResumeBoss();
        isRunnung = true;
        pathManager.SlowDown(15f);
        trigger.gameObject.SetActive(false);
    }

    IEnumerator ThrowOverHeadDelayed(ThrowCarTrigger trigger)
    {
        // The car is parented to the boss, so it travels with the boss while held overhead.
        GameObject car = Instantiate(trigger.objectToThrow, trigger.objectToDisable.transform.position, trigger.objectToDisable.transform.rotation) as GameObject;
        car.transform.parent = this.gameObject.transform;
        trigger.objectToDisable.SetActive(false);
        pathManager.SlowDown(15f);
        yield return new WaitForSeconds(0.01f);
        animator.SetBool("throwOverHead", false);
        yield return new WaitForSeconds(0.2f);
        // After about 0.21 seconds the car's own animator plays the throw and the car is
        // unparented, so it stops following the boss.
        car.GetComponentInChildren<Animator>().SetTrigger("Throw");
        car.transform.parent = null;
        yield return new WaitForSeconds(0.5f);
        trigger.gameObject.SetActive(false);
        // The thrown car is removed 4 seconds after the trigger is turned off.
        Destroy(car, 4);
    }

    IEnumerator ResetJumpAnimation()
    {
        // Raises the jump flag for 0.2 seconds so the animator sees it, then clears it.
        animator.SetBool("jump", true);
        yield return new WaitForSeconds(0.2f);
        animator.SetBool("jump",false);
    }

    public void PauseRun()
    {
        if (isRunnung)
        {
            animator.SetBool("run", false);
        }
    }

    public void ResumeRun()
    {
        if (isRunnung)
        {
            animator.SetBool("run", true);
        }
    }

    void UpdateHPBar()
    {
        // Integer percent first, then a fraction in 0..1, so the bar moves in 1 percent steps. For
        // example, 333 left of 1000 gives 33300 / 1000 = 33, which becomes 0.33.
        float hpLeft = ((ObstacleManager.BOSS_HP_LEFT*100)/ObstacleManager.BOSS_HP_TOTAL)/100.0f;
        hp_bar.localScale = new Vector3(hpLeft, hp_bar.localScale.y, hp_bar.localScale.z);
        
        // Piecewise blend: above 0.5 between color2 and color1 (0.75 gives 0.5); 0.25 to 0.5
        // between color3 and color2 (0.3 gives 0.2); 0.1 to 0.25 between color4 and color3 (0.2
        // gives about 0.67); color4 at 0.1 and below.
        if (hpLeft > 0.5f)
        {
            hpBarSprite.color = Color.Lerp(color2, color1, hpLeft * 2 - 1);

        }else if (hpLeft > 0.25f)
        {
            hpBarSprite.color = Color.Lerp(color3, color2, (hpLeft - 0.25f) * 4);
        }else if (hpLeft > 0.1f)
        {
            hpBarSprite.color = Color.Lerp(color4,color3,(hpLeft - 0.1f)*6.666666f);
        }
        else
        {
            hpBarSprite.color = color4;
        }
    }

    void GetHit(int dmg)
    {
        ObstacleManager.BOSS_HP_LEFT -= Mathf.RoundToInt(dmg);
        if (GameManager.action.IsCurrentBossViking())
        {
            SfxManager.action.PlaySoundRandomPitch(58,Random.Range(0.8f,1.2f));
        }
        else
        {
            // Random.Range over ints excludes its upper bound, so this picks 0 to 4; a roll of 4
            // matches no sound, so about one non-viking hit in five is silent.
            int randomHitSound = Random.Range(0, 5);


            if (randomHitSound==0)
            {
                SfxManager.action.PlaySound(6);
            }

            if (randomHitSound==1)
            {
                SfxManager.action.PlaySound(42);
            }

            if (randomHitSound==2)
            {
                SfxManager.action.PlaySound(43);
            }

            if (randomHitSound==3)
            {
                SfxManager.action.PlaySound(44);
            }
        }
        


        _blood_01.Emit(6);
        _blood_02.Emit(6);
        _blood_03.Emit(6);

        EventManager.UpdateEvent(ZombieRush.Entity.Player, ZombieRush.Action.Hit, ZombieRush.Entity.Boss, dmg, true);

        // On death the HP is clamped to 0 and the bar is not redrawn. Kills, rewards, the
        // explosion and the sounds all run in this same call.
        if (ObstacleManager.BOSS_HP_LEFT <= 0)
        {
            ObstacleManager.BOSS_HP_LEFT = 0;
            GameManager.action.AddZombieCounter();
            Data.action.rank.AddZombieKills(10);
            GameManager.action.OnBossKilled();
            ObstacleManager.instance.CancelBossRound();
            SpawnExplodingPieces();
            SpawnReward();
            if (GameManager.action.IsCurrentBossViking())
            {
                SfxManager.action.PlaySound(5);
            }
            else
            {
                SfxManager.action.PlaySound(48);
            }
            SfxManager.action.musicAudioSrc.volume = 0.3f;
            // Runs without scaled time, so the boss sounds still start 0.6 seconds later even
            // while the game is paused.
            StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(()=>{
                SfxManager.action.BossSounds();
            },0.6f));
            ObstacleManager.instance.autoTimerActivated = true;

            Flurry.FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_LEVELSUCCESS.ToString());
            Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TRIGGER_BOSSSUCCESS.ToString());
        }
        else
        {
            UpdateHPBar();
        }
    }

    public void EmmitGroundParticles()
    {
        // The crack is placed just above the ground (y 0.2) and keeps the prefab's own rotation.
        Instantiate(crack_grouund, new Vector3(transform.position.x, 0.2f, transform.position.z),
            crack_grouund.transform.rotation);
        _BigGroungDebris.Emit(40);
    }

    void SpawnReward()
    {
        // Each reward prefab must carry a Rigidbody.
        for (int i = 0; i < rewardPrefabs.Length; i++)
        {
            var rew = Instantiate(rewardPrefabs[i],
                    new Vector3(transform.position.x + Random.Range(-0.2f, 0.2f),
                        transform.position.y + Random.Range(1.8f, 2.3f),
                        transform.position.z), Quaternion.identity) as GameObject;
                rew.transform.rotation = Random.rotation;
            Vector3 dir;
            // If the parent faces mainly along x, the x push is forward.x * (1 - r), with r drawn
            // from bossBloodspread, and z only gets jitter. For example, forward.x 1 and r 0.3
            // give 0.7. Otherwise the same rule applies on z.
            if (Mathf.Round(transform.parent.transform.forward.x) != 0)
            {
                dir = new Vector3(
                    transform.parent.transform.forward.x - transform.parent.transform.forward.x *
                    (Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)),
                    Random.Range(0.7f, 1f),
                    transform.parent.transform.forward.z + Random.Range(-0.2f, 0.2f));
            }
            else
            {
                dir = new Vector3( transform.parent.transform.forward.x + Random.Range(-0.2f, 0.2f),
                    Random.Range(0.7f, 1f), transform.parent.transform.forward.z - transform.parent.transform.forward.z *
                (Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)));
            }
                rew.GetComponent<Rigidbody>().AddTorque(Random.Range(-200, 200), Random.Range(-200, 200),
                    Random.Range(-200, 200));
            // The force is fixed at 90, unlike body parts, whose force is drawn from
            // bossBloodInitForce.
            rew.GetComponent<Rigidbody>().AddForce(dir *90);
        }

        
    }

    void SpawnExplodingPieces()
    {
        // Both colliders are turned off first, so the dying boss gets no more triggers or hits.
        transform.parent.gameObject.GetComponent<SphereCollider>().enabled = false;
        gameObject.GetComponent<CapsuleCollider>().enabled = false;
        // Every child except those tagged bossBlood is removed, so the blood emitters survive.
        // Destroy is deferred to the end of the frame, so this loop still visits every child.
        foreach(Transform childTr in transform)
        {
            if (childTr.tag != "bossBlood")
            {
                Destroy(childTr.gameObject);
            }
        }

        GameObject[] bodyParts;
        if (GameManager.action.IsCurrentBossViking())
        {
            bodyParts = bodyPartsArray;
        }
        else
        {
            bodyParts = bodyPartsArray2;
        }
            
        
        // At most the first 10 parts are flung outward along the facing direction, using the same
        // spread rule as SpawnReward but with a stronger upward part (1 to 1.3).
        for (int i = 0; i < bodyParts.Length && i < 10; i++)
        {
            var part = Instantiate(bodyParts[i],
                    new Vector3(transform.position.x + Random.Range(-0.2f, 0.2f),
                        transform.position.y + Random.Range(1.8f, 2.3f),
                        transform.position.z), Quaternion.identity) as GameObject;
            part.transform.rotation = Random.rotation;
            Vector3 dir;
            if (Mathf.Round(transform.parent.transform.forward.x) != 0)
            {
                dir = new Vector3(
                    transform.parent.transform.forward.x - transform.parent.transform.forward.x *
                    (Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)),
                    Random.Range(1f, 1.3f),
                    transform.parent.transform.forward.z + Random.Range(-0.2f, 0.2f));
            }
            else
            {
                dir = new Vector3( transform.parent.transform.forward.x + Random.Range(-0.2f, 0.2f),
                    Random.Range(1f, 1.3f), transform.parent.transform.forward.z - transform.parent.transform.forward.z *
                (Random.Range(Data.action.bossBloodspread.x, Data.action.bossBloodspread.y)));
            }
            part.GetComponent<Rigidbody>().AddTorque(Random.Range(-200, 200), Random.Range(-200, 200),
                Random.Range(-200, 200));
            part.GetComponent<Rigidbody>().AddForce(dir * Random.Range(Data.action.bossBloodInitForce.x,
                Data.action.bossBloodInitForce.y));
            Destroy(part, 3.5f);
        }
        
        // Parts from index 10 onward are thrown upward instead, with the throw scaled by player
        // speed. With 10 or fewer parts this loop does nothing.
        for (int i = 10; i < bodyParts.Length; i++)
        {
            var part = Instantiate(bodyParts[i], new Vector3(transform.position.x + Random.Range(-0.2f, 0.2f),
                    transform.position.y + Random.Range(1.8f, 2.3f), transform.position.z), Quaternion.identity) as GameObject;
            part.transform.rotation = Random.rotation;
            Vector3 dir = new Vector3(Random.Range(-0.4f,0.4f),1,Random.Range(-0.4f,0.4f));
            part.GetComponent<Rigidbody>().AddTorque(Random.Range(-200, 200), Random.Range(-200, 200), Random.Range(-200, 200));
            part.GetComponent<Rigidbody>().AddForce(dir * (Random.Range(72,110) + PlayerController.instance.speed));
            Destroy(part,2.5f);
        }
        // The whole boss follows 1 second later, before the parts' own 2.5 to 3.5 second lifetimes
        // end.
        Destroy(transform.parent.gameObject,1);
    }

    void FixedUpdate()
    {
        if (isWaitingForPlayer)
        {
            // Distance is measured to the player's motion-path follower, checked every physics
            // step.
            if (Vector3.Distance(transform.position, FollowMotionPath.instance.transform.position) < 13.5f)
            {
                pathManager.ResumeBoss();
                isWaitingForPlayer = false;
            }
        }
    }

    void Update()
    {
        if (isChargingAtPlayer)
        {
            // Turns the model 15 degrees per frame until its local yaw reaches 180, which faces it
            // back toward the player.
            if (animator.transform.localEulerAngles.y < 180)
            {
                animator.transform.localEulerAngles = new Vector3(0,animator.transform.localEulerAngles.y + 15,0);
            }
            // Lerping by deltaTime covers that fraction of the remaining gap each frame, so the
            // boss slows as it nears target.
            transform.position = Vector3.Lerp(transform.position, target, 1 * Time.deltaTime);
            // Distance is checked against the player's current position, not against target. Both
            // calls run on every frame while the boss is within 2.5 units.
            if (Vector3.Distance(transform.position,PlayerController.instance.transform.position) < 2.5f)
            {
                GameManager.action.OnBossEscaped();
                PlayerController.instance.HitByBoss(this.gameObject.transform);
            }
        }
    }

    IEnumerator MoveTo(int side)
    {
        float t = 0f;
        float timeToMove = 0.6f;
        
        // The lerp factor t / 0.6 reaches 1 after 0.6 seconds; the loop runs until t reaches 1 and
        // then snaps exactly onto the lane.
        while (t < 1)
        {
            t += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(4 * side, transform.localPosition.y, transform.localPosition.z),(t/timeToMove));
            yield return null;
        }
        transform.localPosition = new Vector3(4 * side, transform.localPosition.y, transform.localPosition.z);
    }
}
