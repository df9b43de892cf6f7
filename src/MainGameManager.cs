/*
 * Runs one gameplay scene's play session: starting and cancelling a run, pausing and resuming,
 * minigames, player death, stage finish, revive and nuke use. It keeps the flags of
 * PlayerController, FollowMotionPath, ObstacleManager and GameManager in step with each other.
 * State is shared through statics: IS_PLAYER_KILLED here, PlayerController.CONTROL and
 * IS_IN_MINIGAME, and the instance set in Awake. Start must run before StartGame, CancelGame or
 * the kill, finish and revive paths, because they use the pathManager it caches. Pausing, dying or
 * entering a minigame hides the nuke button and sets nukePauseTimer, and resume or revive may show
 * it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Flurry;
using ZombieRush.Player;

public class MainGameManager : MonoBehaviour
{
    // TEMP
    public Transform startPoint;
    /// <summary>
    /// Cached from PathTweenGUI.instance in Start. StartGame, CancelGame and the kill, finish and
    /// revive methods dereference it, so they need Start to have run first.
    /// </summary>
    private PathTweenGUI pathManager;
    /// <summary>
    /// Set in Awake, so the most recently awakened MainGameManager is the one other code reaches
    /// through this field.
    /// </summary>
    public static MainGameManager instance;
    /// <summary>
    /// Makes StartGame set up a run only once. Only CancelGame sets it back to false, and
    /// OnApplicationPause needs it true before it opens the pause menu.
    /// </summary>
    public bool _gameWasStarted;

    // EFFECTS
    [System.Obsolete]
    public Transform zombieBloodParticle;
    public PoolSpawnManager zombieBloodPool;
    public PoolSpawnManager zombieAshPool;
    public PoolSpawnManager reviveExplosionPool;
    public PoolSpawnManager megaExplosionPool;
    public PoolSpawnManager fireExplosionPool;
    public PoolSpawnManager nukeExplosionPool;
    public PoolSpawnManager nukeBurnedGroundPool;
    public PoolSpawnManager normalShellPool;
    public PoolSpawnManager shotgunShellPool;
    public PoolSpawnManager bulletPool;
    public PoolSpawnManager bulletLongPool;
    public PoolSpawnManager bulletRocketPool;
    public Mesh[] zombieSkinType;
    public PoolSpawnManager bodyPartHeadPool;
    public PoolSpawnManager bodyPartArmPool;
    public PoolSpawnManager bodyPartLegPool;
    public GameObject eyeballObject;
    public PoolSpawnManager environmentExplosions;

    public int miniGameCoins;
    public bool isMinigameSuccess;

    /// <summary>
    /// Static, so it keeps its value across scene loads. The kill and finish paths set it true, and
    /// StartGame, CancelGame and OnPlayerRevive set it false. OnUseNuke and OnApplicationPause do
    /// nothing while it is true.
    /// </summary>
    public static bool IS_PLAYER_KILLED = false;

    void Awake()
    {
        MainGameManager.instance = this;
        // Keeps the device screen from sleeping while this scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        pathManager = PathTweenGUI.instance;

        // Control stays off until the delayed coroutine started by StartGame turns it on.
        PlayerController.CONTROL = false;

        // Tell our 'GameManager' component to start (needed when you are playing directly from this level)
        if (GameManager.action != null)
        {
            // Runs only when a GameManager exists; without one, CheckTutorial is not called here
            // and the tutorial flags are not set by Start.
            GameManager.action.OnGameLevelLoaded();

            CheckTutorial();
        }


        // Assumes the main camera sits two levels below a rig transform. That grandparent is
        // placed 1 up and 1.5 forward and pitched 10 degrees about x.
        Camera.main.transform.parent.parent.transform.localPosition = new Vector3(0, 1.0f, 1.5f);
        Camera.main.transform.parent.parent.transform.localEulerAngles = new Vector3(10.0f, 0, 0);
    }

    private void OnLevelWasLoaded(int lvl)
    {
        // Same map and tutorial check as CheckTutorial, but applied only to scene indices at or
        // above the first gameplay scene.
        if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
        {
            if (Data.action.currentMap == 1)
            {
                if (Data.action.finishedTutorialLevel_1 == 1)
                {
                    isTutorialLevel_1 = false;

                }
                else if (Data.action.currentMap == 1)
                {
                    isTutorialLevel_1 = true;
                }
                else
                {
                    isTutorialLevel_1 = false;
                }
            }
            else if (Data.action.currentMap == 3)
            {
                if (Data.action.finishedTutorialLevel_3 == 1)
                {
                    isTutorialLevel_3 = false;

                }
                else if (Data.action.currentMap == 3)
                {
                    isTutorialLevel_3 = true;
                }
                else
                {
                    isTutorialLevel_3 = false;
                }
            }
        }
    }

    public void CheckTutorial()
    {
        // Maps 1 and 3 each have their own flag, which becomes true only while the matching
        // finishedTutorialLevel value is not 1. For example, currentMap 3 with
        // finishedTutorialLevel_3 at 0 sets isTutorialLevel_3 true. Any other map leaves both
        // flags as they were.
        if (Data.action.currentMap == 1)
        {
            if (Data.action.finishedTutorialLevel_1 == 1)
            {
                isTutorialLevel_1 = false;

            }
            else if (Data.action.currentMap == 1)
            {
                isTutorialLevel_1 = true;
            }
            else
            {
                isTutorialLevel_1 = false;
            }
        }
        else if (Data.action.currentMap == 3)
        {
            if (Data.action.finishedTutorialLevel_3 == 1)
            {
                isTutorialLevel_3 = false;

            }
            else if (Data.action.currentMap == 3)
            {
                isTutorialLevel_3 = true;
            }
            else
            {
                isTutorialLevel_3 = false;
            }
        }

    }


    private void InitPrefabs()
    {
        // Forces Unity to initialize some prefabs that are usually loaded on-demand and can cause some lags while starting the gameplay.
        Vector3 farAway = new Vector3(-200, -200, -200);
        // Destroy takes effect at the end of the frame, so each copy exists only briefly at the
        // far-away point.
        for (int i = 0; i < prefabs.Length; i++)
        {
            GameObject go = (GameObject)Instantiate(prefabs[i], farAway, Quaternion.identity);
            Destroy(go);
        }
    }

    /// <summary>
    /// Zeroes the touch start and current positions, then hands control to the player after one
    /// second. WaitForSeconds uses scaled time, so the wait stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator AllowToMoveDelayed()
    {
        PlayerController.instance.firstTouchPosition = Vector2.zero;
        PlayerController.instance.currentTouchPosition = Vector2.zero;
        yield return new WaitForSeconds(1.0f);
        PlayerController.CONTROL = true;
    }


    public void StartGame()
    {
        if (_gameWasStarted == false)
        {
            if (isDebugMode == false)
            {
                // Maps are numbered from 1, so map 1 reads bossData[0]. In debug mode the boss HP
                // statics keep whatever values they already hold.
                ObstacleManager.BOSS_HP_TOTAL = BossManager.action.bossData[Data.action.currentMap - 1].bossHp;
                ObstacleManager.BOSS_HP_LEFT = ObstacleManager.BOSS_HP_TOTAL;
            }

            // Re-init static variables separated by scenes
            IS_PLAYER_KILLED = false;

            _gameWasStarted = true;

            pathManager.StartGame();

            //Start Boost
            StartBoost.instance.Init();

            // Started and stopped by name so CancelGame can stop it the same way. Stopping it
            // first keeps two delayed enables from overlapping.
            StopCoroutine("AllowToMoveDelayed");
            StartCoroutine("AllowToMoveDelayed");

            PlayerController.IS_IN_MINIGAME = false;

            FollowMotionPath.instance.StartUpdateMission();

            // The obstacle timer starts when the level is not a tutorial, or whenever currentMap
            // is at least 1.
            if (!PlayerController.instance.isLevelTutorial || Data.action.currentMap - 1 > -1)
            {
                ObstacleManager.instance.InitTimer();
            }
        }

    }

    public void CancelGame()
    {
        // Re-init static variables separated by scenes
        IS_PLAYER_KILLED = false;
        // Resets the paths and puts the current player back at startPoint. It then stops the
        // pending control coroutine, so control stays off until the next StartGame.
        pathManager.RestartAllPaths();
        pathManager._current_player.transform.position = startPoint.position;
        pathManager._current_player.transform.rotation = startPoint.rotation;
        StopCoroutine("AllowToMoveDelayed");
        PlayerController.CONTROL = false;

        GameManager.action.HideNukeButton();
        GameManager.action.nukePauseTimer = true;

        _gameWasStarted = false;

        PlayerController.IS_IN_MINIGAME = false;
    }

    public void StartMiniGame()
    {
        //Reset the buffs
        PlayerController.instance.CancelMagnet();
        PlayerController.instance.CancelRocketMode();
        PlayerController.instance.CancelSniperMode();
        PlayerController.instance.Cancel4BShotgunMode();

        // FinishMiniGame reports both values in its logged event, so they start from zero for each
        // minigame.
        miniGameCoins = 0;
        isMinigameSuccess = false;

        PlayerController.IS_IN_MINIGAME = true;

        OnGamePaused();

        GameManager.action.HideNukeButton();
        GameManager.action.nukePauseTimer = true;
    }

    public void FinishMiniGame()
    {
        // Runs before OnGameResumed, so the player area is cleared while the motion path is still
        // paused.
        PlayerController.instance.DestroyObjectInPlayerArea(false, 25);

        PlayerController.IS_IN_MINIGAME = false;

        OnGameResumed();

        GameManager.action.ShowNukeButton();
        GameManager.action.nukePauseTimer = false;

        // Success and coin count are converted to strings because the event parameters are a
        // string dictionary.
        FlurryController.instance.LogEvent(
        FlurryEventType.GAMEPLAY_TRIGGER_MINIGAME.ToString(), new Dictionary<string, string>()
        {
        {"success", isMinigameSuccess.ToString()},
        {"coins", miniGameCoins.ToString()}
        }
        );
    }

    public void OnGamePaused()
    {
        FollowMotionPath.instance.PauseGame();

        GameManager.action.HideNukeButton();
        GameManager.action.nukePauseTimer = true;

        PlayerController.CONTROL = false;
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Opens the pause menu only during a started run with control on, the player alive and
            // neither tutorial flag set. In any other state, backgrounding the app changes nothing
            // here.
            if (PlayerController.CONTROL && IS_PLAYER_KILLED == false && isTutorialLevel_1 == false && isTutorialLevel_3 == false && _gameWasStarted == true)
            {

                //Force calling Resume button to quit coroutine
                if (GameManager.action.isResumeAfterPauseCoroutineRunning)
                {
                    // Makes the running resume countdown coroutine quit before the pause menu is
                    // opened again.
                    GameManager.action.isCancelCountdown = true;
                }

                GameManager.action.OnGamePause();
                GameManager.action.currentMenu = GameManager.CurrentMenu.pause;
                GameManager.action.UpdateGamePhase();
            }
        }
    }

    public void OnGameResumed()
    {
        FollowMotionPath.instance.ResumeGame();

        // While StartBoost is active, the nuke button stays hidden and its timer paused; control
        // comes back either way.
        if (StartBoost.isActivated == false)
        {
            GameManager.action.ShowNukeButton();
            GameManager.action.nukePauseTimer = false;
        }

        PlayerController.CONTROL = true;
    }

    public void OnPlayerKilled()
    {
        // While the player is invincible, the whole kill sequence is skipped.
        if (!PlayerController.instance.isInvencible)
        {
            //Temp Mute SFX's
            SfxManager.action.musicAudioSrc.volume = 0;

            // Characters 0 and 1 each get their own sound; any other character index plays none.
            int charIndex = 0;
            charIndex = Data.action.currentChar;

            if (charIndex == 0)
            {
                SfxManager.action.PlaySound(60);
            }
            else if (charIndex == 1)
            {
                SfxManager.action.PlaySound(61);
            }

            ObstacleManager.instance.PauseBossRound();

            IS_PLAYER_KILLED = true;

            GameManager.action.HideNukeButton();
            GameManager.action.nukePauseTimer = true;

            PlayerController.IS_IN_MINIGAME = false;
            FollowMotionPath.instance.PauseGame();
            pathManager._current_player.KillPlayer(true);
            PlayerController.CONTROL = false;

            // Steps the player 1 unit back on local z. OnPlayerRevive adds the same unit back, so
            // a kill followed by a revive leaves the position where it was.
            PlayerController.instance.transform.localPosition = PlayerController.instance.transform.localPosition - new Vector3(0f, 0f, 1f);

            // Selects the continue screen, which UpdateGamePhase then applies.
            GameManager.action.currentMenu = GameManager.CurrentMenu.continuePlay;

            GameManager.action.UpdateGamePhase();
        }
    }

    /// <summary>
    /// Same sequence as OnPlayerKilled plus sound 51. It does not change currentMenu or call
    /// UpdateGamePhase, so no continue screen is requested here.
    /// </summary>
    public void OnPlayerKilledByTimeAttack()
    {
        if (!PlayerController.instance.isInvencible)
        {

            //Temp Voice
            SfxManager.action.musicAudioSrc.volume = 0;

            SfxManager.action.PlaySound(51);

            int charIndex = 0;
            charIndex = Data.action.currentChar;

            if (charIndex == 0)
            {
                SfxManager.action.PlaySound(60);
            }
            else if (charIndex == 1)
            {
                SfxManager.action.PlaySound(61);
            }

            ObstacleManager.instance.PauseBossRound();

            IS_PLAYER_KILLED = true;

            GameManager.action.HideNukeButton();
            GameManager.action.nukePauseTimer = true;

            PlayerController.IS_IN_MINIGAME = false;
            FollowMotionPath.instance.PauseGame();
            pathManager._current_player.KillPlayer(true);
            PlayerController.CONTROL = false;

            PlayerController.instance.transform.localPosition = PlayerController.instance.transform.localPosition - new Vector3(0f, 0f, 1f);
        }
    }


    /// <summary>
    /// Ends the stage much like a death, but calls KillPlayer(false), disables the nuke timer,
    /// hides the low-ammo, energy and in-game GUI groups, and switches to the results menu.
    /// IS_PLAYER_KILLED is also set, which blocks nukes and the background pause menu.
    /// </summary>
    public void OnPlayerFinishStage()
    {
        if (!PlayerController.instance.isInvencible)
        {
            SfxManager.action.musicAudioSrc.volume = 0;

            GameManager.action.HideNukeButton();
            GameManager.action.nukePauseTimer = true;
            GameManager.action.DisableNukeTimer();

            ObstacleManager.instance.PauseBossRound();

            IS_PLAYER_KILLED = true;
            PlayerController.CONTROL = false;

            PlayerController.IS_IN_MINIGAME = false;
            FollowMotionPath.instance.PauseGame();
            pathManager._current_player.KillPlayer(false);

            PlayerController.instance.transform.localPosition = PlayerController.instance.transform.localPosition - new Vector3(0f, 0f, 1f);
            GameManager.action.lowAmmoUI.gameObject.SetActive(false);
            GameManager.action.notEnoughEnergy.gameObject.SetActive(false);
            GameManager.action.ClosePopUpGroup(GameManager.action.inGameGuis, 0f);

            GameManager.action.currentMenu = GameManager.CurrentMenu.results;

            GameManager.action.UpdateGamePhase();
        }
    }

    public void OnPlayerRevive()
    {
        // 25 ammo is added before UpdateAmmoCap and the GUI refresh run.
        Data.action.ammo += 25;
        Data.action.UpdateAmmoCap();

        GameManager.action.UpdateGameGui();
        SfxManager.action.PlaySound(11);
        SfxManager.action.PlaySound(28);

        // Continue animations and boss speed
        ObstacleManager.instance.ResumeBossRound();

        IS_PLAYER_KILLED = false;

        // On boss stages the nuke button stays hidden after a revive.
        if (!GameManager.action.isBossStage)
        {
            GameManager.action.ShowNukeButton();
            GameManager.action.nukePauseTimer = false;
            GameManager.action.DisableNukeTimer();
        }

        FollowMotionPath.instance.ResumeGame();
        pathManager._current_player.RevivePlayer();

        PlayerController.CONTROL = true;

        // Undoes the 1-unit backward step that the kill and finish paths apply.
        PlayerController.instance.transform.localPosition = PlayerController.instance.transform.localPosition + new Vector3(0f, 0f, 1f);

        Singleton<ComboMultiplierController>.Instance.ShowComboBG();
    }

    public void OnUseNuke()
    {
        // Nothing happens while a nuke is already active, while the player is dead, or when no
        // super weapons are left.
        if (PlayerController.instance.isNuke)
        {
            return;
        }


        if (IS_PLAYER_KILLED)
        {
            return;
        }
        if (Data.action.superWeaponAmount > 0)
        {
            Data.action.superWeaponAmount--;
            GameManager.action.nukeusecount++;

            // Reads the bonus at the current level of power-up entry 7. Convert.ToSingle throws if
            // that value cannot be converted to a float.
            float nukeCoolDownLevel = System.Convert.ToSingle(Data.action.powerUps[7].bonus[Data.action.powerUps[7].level]);
            // Each use multiplies nukeDelay by 1 + 0.2 × (100 − bonus) / 100, so the delay
            // compounds. With bonus 50 the factor is 1.1, turning 10 into 11 and then 12.1. A
            // bonus of 100 leaves the delay unchanged, and 0 gives a factor of 1.2.
            PlayerController.instance.nukeDelay = PlayerController.instance.nukeDelay * (1 + 0.2f * ((100 - nukeCoolDownLevel) / 100));

            PlayerController.instance.SetNuke();

            GameManager.action.UpdateGameGui_Nuke();

            // Once the last super weapon is spent, the button is hidden and its timer paused.
            if (Data.action.superWeaponAmount <= 0)
            {
                GameManager.action.HideNukeButton();
                GameManager.action.nukePauseTimer = true;
            }
        }
    }

    /// <summary>
    /// Each entry is instantiated and destroyed once by InitPrefabs.
    /// </summary>
    public GameObject[] prefabs;
    public bool showUI;
    public GameObject rain;
    public Material zombie;
    public Material cars;
    bool _ui;

    /// <summary>
    /// Set by CheckTutorial and OnLevelWasLoaded. While either flag is true, OnApplicationPause
    /// does not open the pause menu.
    /// </summary>
    public bool isTutorialLevel_1;
    public bool isTutorialLevel_3;

    public bool spawnMagnet;
    public bool spawnMinigame;
    public bool spawnBazooka;

    bool isQAmode;
    /// <summary>
    /// When true, StartGame skips reading boss HP from BossManager.
    /// </summary>
    public bool isDebugMode;
}
