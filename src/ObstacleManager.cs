/*
 * Runs the obstacle track of an endless-runner level: it pools obstacle patterns, places one on
 * each trigger slot the object passes, spawns coins and pickups, runs boss rounds and ramps game
 * speed and difficulty over time. Patterns live under two generated parents: a live "Active Pool"
 * and a disabled "Inactive Pool"; a pattern parked at x == -3000 counts as free to reuse.
 * OnTriggerEnter picks a pattern by slot type and the current ObstacleGroup, and OnTriggerExit
 * returns it through PutPatternBack. Update maps elapsed timer seconds onto the ObstacleGroup
 * bands that CalculateDifficultySteps builds. InitTimer with arguments must run before the
 * parameterless InitTimer, which starts the speed ramp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton-style MonoBehaviour: Awake stores the first instance in the static field, and other
/// scripts reach it through instance.
/// </summary>
public class ObstacleManager : MonoBehaviour {

	/// <summary>
	/// Number of recently used straight patterns that GetStreightPattern refuses to pick again.
	/// </summary>
	private const int recentPatternBuffer = 2;
	/// <summary>
	/// The three boss-round lists are cleared and refilled by LoadPatterns from bossData;
	/// GetBossPatern walks them in order.
	/// </summary>
	public List<GameObject> _pool_bossObstacles_Round_1 = new List<GameObject>();
	public List<GameObject> _pool_bossObstacles_Round_2 = new List<GameObject>();
	public List<GameObject> _pool_bossObstacles_Round_3 = new List<GameObject>();
	/// <summary>
	/// Indexed directly by GetSpecialPattern, so slot IDs 1 to 8 need at least that many entries
	/// here.
	/// </summary>
	public List<GameObject> _pool_Special = new List<GameObject>();
	/// <summary>
	/// Tutorial slot types 9, 10 and 11 take entries 0, 1 and 2 of this list in CreatePatern.
	/// </summary>
	public List<GameObject> _pool_tutObstacles = new List<GameObject>();
	/// <summary>
	/// Straight pools per difficulty; GetStreightPattern draws from the one matching
	/// currentObstacleGroup, and GetCrossPattern and both T getters also use the two easiest for
	/// the lowest groups.
	/// </summary>
	public List<GameObject> _pool_straight_BabyveryEasy = new List<GameObject>();
	public List<GameObject> _pool_straight_SuperveryEasy = new List<GameObject>();
	public List<GameObject> _pool_straight_veryEasy = new List<GameObject>();
	public List<GameObject> _pool_straight_easy = new List<GameObject>();
	public List<GameObject> _pool_straight_medium = new List<GameObject>();
	public List<GameObject> _pool_straight_hard = new List<GameObject>();
	
	public List<GameObject> _pool_cross_veryEasy = new List<GameObject>();
	public List<GameObject> _pool_cross_easy = new List<GameObject>();
	public List<GameObject> _pool_cross_medium = new List<GameObject>();
	public List<GameObject> _pool_cross_hard = new List<GameObject>();
	
	/// <summary>
	/// The Veryeasy T lists are only cleared by ResetPatterns; the T getters pick from the easy,
	/// medium and hard lists.
	/// </summary>
	public List<GameObject> _pool_Tsection_Veryeasy_L = new List<GameObject>();
	public List<GameObject> _pool_Tsection_Veryeasy_R = new List<GameObject>();
	public List<GameObject> _pool_Tsection_easy_L = new List<GameObject>();
	public List<GameObject> _pool_Tsection_medium_L = new List<GameObject>();
	public List<GameObject> _pool_Tsection_hard_L = new List<GameObject>();
	public List<GameObject> _pool_Tsection_easy_R = new List<GameObject>();
	public List<GameObject> _pool_Tsection_medium_R = new List<GameObject>();
	public List<GameObject> _pool_Tsection_hard_R = new List<GameObject>();
	public List<GameObject> _pool_curve_easy = new List<GameObject>();
	
	/// <summary>
	/// Cycled in order by GetTestPattern.
	/// </summary>
	public List<GameObject> _pool_TestPatterns = new List<GameObject>();

	public bool isPatternsTestActive;
	/// <summary>
	/// Next index into _pool_TestPatterns; wraps to 0 after the last entry.
	/// </summary>
	private int indexTestPattern;

	/// <summary>
	/// While true, the next coin slot hit spawns no coins; OnTriggerEnter clears it and
	/// OnLevelWasLoaded sets it again for gameplay scenes.
	/// </summary>
	public bool _ignoreFirstcoinPattern = true;

	/// <summary>
	/// Coin prefabs spawned on CoinL and CoinR slots; OnTriggerExit removes and destroys single
	/// entries, RemoveCoinPatterns destroys all.
	/// </summary>
	public List<GameObject> currentCoinPatterns = new List<GameObject>();
	/// <summary>
	/// 0 selects the first boss list, 1 the second, and any higher value the third; CancelBossRound
	/// adds one per finished round.
	/// </summary>
	public int currentBossRound;
	/// <summary>
	/// Position inside the current boss-round list; reset to 0 when a round ends or the index
	/// passes the list end.
	/// </summary>
	private int currentBossRoundElement;
	/// <summary>
	/// Transforms of the last straight patterns handed out, oldest first, trimmed to
	/// recentPatternBuffer entries.
	/// </summary>
	public List<Transform> recentPatterns = new List<Transform>();

	/// <summary>
	/// LerpTime only advances speed while this is true; Update clears it during a boss round and
	/// only InitTimer with arguments sets it again.
	/// </summary>
	public bool autoTimerActivated = true;

	/// <summary>
	/// Seconds the difficulty bands span and the duration of the min-to-max speed ramp; InitTimer
	/// overwrites it with the level's accelTime.
	/// </summary>
	public int totalGameTime = 10;
	/// <summary>
	/// Share of totalGameTime, in percent, spent in each difficulty group; CalculateDifficultySteps
	/// turns them into cumulative second marks.
	/// </summary>
	public int babyveryEasy_procentage;
	public int superveryEasy_procentage;
	public int veryEasy_procentage = 10;
	public int easy_procentage = 20;
	public int medium_procentage = 20;
	public int hard_procentage = 50;

	/// <summary>
	/// Last speed written to FollowMotionPath by the ramp, the boss round or the boost.
	/// </summary>
	public float GameSpeed = 18;
	
	public GameObject[] SpecialPaterns;

    public GameObject[] CoinsL;
    public GameObject[] CoinsR;

    public GameObject ammoBox;

	public GameObject bossPrefab;

	/// <summary>
	/// Chooses which pool the pattern getters draw from; Update rewrites it every frame from the
	/// elapsed time.
	/// </summary>
	public ObstacleGroup currentObstacleGroup = ObstacleGroup.superVeryEasy;

	/// <summary>
	/// While true, CreatePatern turns every slot except type 6 into a boss pattern and LerpTime
	/// stops ramping speed.
	/// </summary>
	public bool isInBossRound;
	/// <summary>
	/// Ensures the boss prefab is instantiated only once per boss round; CancelBossRound clears it.
	/// </summary>
	private bool isBossSpawned;
	
	private GameObject _currentBoss;

	public static ObstacleManager instance;

    /// <summary>
    /// Loaded with Resources.LoadAll for the current environment; bossData entries are cast to int
    /// and used as indexes into this array.
    /// </summary>
    public Object[] _bossObstacles;
	public GameObject _coin;
	public GameObject _coinBig;

	/// <summary>
	/// Static, so shared by every ObstacleManager; InitBossRound and CancelBossRound check
	/// BOSS_HP_LEFT above zero.
	/// </summary>
	public static int BOSS_HP_TOTAL = 100;
	public static int BOSS_HP_LEFT = 100;

	/// <summary>
	/// Index into BossManager.action.bossData whose three round lists LoadPatterns builds.
	/// </summary>
	private int currentBossLvlID;
	
	[SerializeField]
	private Transform patternRoot;

	/// <summary>
	/// Created in Awake; a pattern parented here is in use, one under inactivePool is free and
	/// disabled with its parent.
	/// </summary>
	private GameObject activePool;
	private GameObject inactivePool;

	/// <summary>
	/// Target position for InitJumpingBoss, which waits until this object is within 100 units of
	/// it.
	/// </summary>
	private Vector3 jumpingBossSpawnPoint;
	private Quaternion jumpingBossSpawnRotation;

    /// <summary>
    /// Returns every live pattern of every pool to the free state, parking it at -3000 local,
    /// sending DisablePattern and reparenting it under the disabled pool. Patterns already under
    /// that pool are inactive in the hierarchy, so the activeInHierarchy check skips them; null
    /// entries are skipped too. DontRequireReceiver means a pattern without a DisablePattern
    /// handler raises no error.
    /// </summary>
    public void ResetPatterns()
    {
        for (int i = 0; i < _pool_bossObstacles_Round_1.Count; i++)
        {
            if (_pool_bossObstacles_Round_1[i] != null && _pool_bossObstacles_Round_1[i].gameObject.activeInHierarchy)
            {
                // Parking at -3000 is what the pattern getters test for to decide a pattern is
                // free; this uses localPosition, so it is relative to the current parent.
                _pool_bossObstacles_Round_1[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_bossObstacles_Round_1[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_bossObstacles_Round_1[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_bossObstacles_Round_2.Count; i++)
        {
            if (_pool_bossObstacles_Round_2[i] != null && _pool_bossObstacles_Round_2[i].gameObject.activeInHierarchy)
            {
                _pool_bossObstacles_Round_2[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_bossObstacles_Round_2[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_bossObstacles_Round_2[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_bossObstacles_Round_3.Count; i++)
        {
            if (_pool_bossObstacles_Round_3[i] != null && _pool_bossObstacles_Round_3[i].gameObject.activeInHierarchy)
            {
                _pool_bossObstacles_Round_3[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_bossObstacles_Round_3[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_bossObstacles_Round_3[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Special.Count; i++)
        {
            if (_pool_Special[i] != null && _pool_Special[i].gameObject.activeInHierarchy)
            {
                _pool_Special[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Special[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Special[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_tutObstacles.Count; i++)
        {
            if (_pool_tutObstacles[i] != null && _pool_tutObstacles[i].gameObject.activeInHierarchy)
            {
                _pool_tutObstacles[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_tutObstacles[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_tutObstacles[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_BabyveryEasy.Count; i++)
        {
            if (_pool_straight_BabyveryEasy[i] != null && _pool_straight_BabyveryEasy[i].gameObject.activeInHierarchy)
            {
                _pool_straight_BabyveryEasy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_BabyveryEasy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_BabyveryEasy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_SuperveryEasy.Count; i++)
        {
            if (_pool_straight_SuperveryEasy[i] != null && _pool_straight_SuperveryEasy[i].gameObject.activeInHierarchy)
            {
                _pool_straight_SuperveryEasy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_SuperveryEasy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_SuperveryEasy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_veryEasy.Count; i++)
        {
            if (_pool_straight_veryEasy[i] != null && _pool_straight_veryEasy[i].gameObject.activeInHierarchy)
            {
                _pool_straight_veryEasy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_veryEasy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_veryEasy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_easy.Count; i++)
        {
            if (_pool_straight_easy[i] != null && _pool_straight_easy[i].gameObject.activeInHierarchy)
            {
                _pool_straight_easy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_easy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_easy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_medium.Count; i++)
        {
            if (_pool_straight_medium[i] != null && _pool_straight_medium[i].gameObject.activeInHierarchy)
            {
                _pool_straight_medium[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_medium[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_medium[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_straight_hard.Count; i++)
        {
            if (_pool_straight_hard[i] != null && _pool_straight_hard[i].gameObject.activeInHierarchy)
            {
                _pool_straight_hard[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_straight_hard[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_straight_hard[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_Veryeasy_L.Count; i++)
        {
            if (_pool_Tsection_Veryeasy_L[i] != null && _pool_Tsection_Veryeasy_L[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_Veryeasy_L[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_Veryeasy_L[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_Veryeasy_L[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_Veryeasy_R.Count; i++)
        {
            if (_pool_Tsection_Veryeasy_R[i] != null && _pool_Tsection_Veryeasy_R[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_Veryeasy_R[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_Veryeasy_R[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_Veryeasy_R[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_easy_L.Count; i++)
        {
            if (_pool_Tsection_easy_L[i] != null && _pool_Tsection_easy_L[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_easy_L[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_easy_L[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_easy_L[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_medium_L.Count; i++)
        {
            if (_pool_Tsection_medium_L[i] != null && _pool_Tsection_medium_L[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_medium_L[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_medium_L[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_medium_L[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_hard_L.Count; i++)
        {
            if (_pool_Tsection_hard_L[i] != null && _pool_Tsection_hard_L[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_hard_L[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_hard_L[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_hard_L[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_easy_R.Count; i++)
        {
            if (_pool_Tsection_easy_R[i] != null && _pool_Tsection_easy_R[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_easy_R[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_easy_R[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_easy_R[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_medium_R.Count; i++)
        {
            if (_pool_Tsection_medium_R[i] != null && _pool_Tsection_medium_R[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_medium_R[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_medium_R[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_medium_R[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_Tsection_hard_R.Count; i++)
        {
            if (_pool_Tsection_hard_R[i] != null && _pool_Tsection_hard_R[i].gameObject.activeInHierarchy)
            {
                _pool_Tsection_hard_R[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_Tsection_hard_R[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_Tsection_hard_R[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_curve_easy.Count; i++)
        {
            if (_pool_curve_easy[i] != null && _pool_curve_easy[i].gameObject.activeInHierarchy)
            {
                _pool_curve_easy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_curve_easy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_curve_easy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_TestPatterns.Count; i++)
        {
            if (_pool_TestPatterns[i] != null && _pool_TestPatterns[i].gameObject.activeInHierarchy)
            {
                _pool_TestPatterns[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_TestPatterns[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_TestPatterns[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_cross_veryEasy.Count; i++)
        {
            if (_pool_cross_veryEasy[i] != null && _pool_cross_veryEasy[i].gameObject.activeInHierarchy)
            {
                _pool_cross_veryEasy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_cross_veryEasy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_cross_veryEasy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_cross_easy.Count; i++)
        {
            if (_pool_cross_easy[i] != null && _pool_cross_easy[i].gameObject.activeInHierarchy)
            {
                _pool_cross_easy[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_cross_easy[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_cross_easy[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_cross_medium.Count; i++)
        {
            if (_pool_cross_medium[i] != null && _pool_cross_medium[i].gameObject.activeInHierarchy)
            {
                _pool_cross_medium[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_cross_medium[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_cross_medium[i].transform.parent = inactivePool.transform;
            }
        }

        for (int i = 0; i < _pool_cross_hard.Count; i++)
        {
            if (_pool_cross_hard[i] != null && _pool_cross_hard[i].gameObject.activeInHierarchy)
            {
                _pool_cross_hard[i].transform.localPosition = new Vector3(-3000, -3000, -3000);
                _pool_cross_hard[i].SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
                _pool_cross_hard[i].transform.parent = inactivePool.transform;
            }
        }
    }

	/// <summary>
	/// A reparented transform becomes the last child, so child 0 is the pattern that has stayed in
	/// the active pool longest; empty string when nothing is active.
	/// </summary>
	public string GetCurrentPatternName()
	{
		if (activePool.transform.childCount == 0)
		{
			return string.Empty;
		}

		return this.activePool.transform.GetChild(0).name;
	}

    /// <summary>
    /// Only the first instance claims the static field; a later one still builds its own pools but
    /// is not reachable through instance.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Both pool roots hang under patternRoot; the inactive one is disabled so that any pattern
        // moved under it is deactivated with it.
        this.activePool = new GameObject("Active Pool");
        this.activePool.transform.parent = this.patternRoot;

        this.inactivePool = new GameObject("Inactive Pool");
        this.inactivePool.transform.parent = this.patternRoot;
        this.inactivePool.SetActive(false);
    }
	
	void Start () {
		Init(true);
	}

	/// <summary>
	/// Picks the boss level, builds the boss pools and then loads this level's difficulty
	/// percentages into InitTimer. When currentMap - 1 equals the total level count, a random boss
	/// index from 11 to 15 is used (the int Random.Range excludes 16); otherwise the boss index is
	/// currentMap - 1.
	/// </summary>
	public void Init(bool loadPatterns)
	{
		// A new run never starts inside a boss round.
		this.isInBossRound = false;

		if (Data.action.currentMap-1 == Data.action.GetTotalAmountOfLevels())
		{
			this.currentBossLvlID = Random.Range(11, 16);
		}
		else
		{
			this.currentBossLvlID = Data.action.currentMap-1;
		}

		// LoadPatterns reads Data.action and bossData[currentBossLvlID], so it relies on
		// Data.action being set even though the null check comes after.
		this.LoadPatterns(loadPatterns);
        if (Data.action != null)
        {
            // -1 marks a map that has no environment level number; the list lookup below uses the
            // value minus one as a zero-based index.
            int enviromentLevelId = Data.action.GetEnviromentLevelNumber(ProceruralTown.instance.sceneEnviroment, Data.action.currentMap);
            if (enviromentLevelId == -1)
            {
                Debug.LogError("The enviromentLevel is not correct");
            }
            else
            {
                QueuedProcedure difficultySettings = LevelList.instance.levels[enviromentLevelId - 1].GetComponent<QueuedProcedure>();

                // The level's accelTime becomes totalGameTime, so it is both the span of the
                // difficulty bands and the ramp duration.
                InitTimer(  difficultySettings.difficultySettings.babyVeryEasyPercent,
                            difficultySettings.difficultySettings.superVeryEasyPercent,
                            difficultySettings.difficultySettings.veryEasyPercent,
                            difficultySettings.difficultySettings.easyPercent,
                            difficultySettings.difficultySettings.mediumPercent,
                            difficultySettings.difficultySettings.hardPercent,
                            difficultySettings.difficultySettings.accelTime);
            }
        }
	}

	/// <summary>
	/// Only reparents; the position is left as it is, so the getters treat the pattern as free only
	/// if it is already parked at x == -3000.
	/// </summary>
	public void AddToInactivePool(Transform trans)
	{
		trans.parent = inactivePool.transform;
	}

	/// <summary>
	/// Enters a boss round only while the static boss HP is above zero; the time argument is not
	/// read here.
	/// </summary>
	public void InitBossRound(float time)
	{
		if (ObstacleManager.BOSS_HP_LEFT > 0)
		{
			this.isInBossRound = true;
		}
	}

	/// <summary>
	/// Ends the current boss round: reports an escape when this map's boss is still alive, advances
	/// to the next round list, rewinds its index and allows a new boss spawn. Escape is sent to the
	/// spawned boss only if it exists and still has HP left.
	/// </summary>
	public void CancelBossRound()
	{
		if (!BossManager.action.bossData[Data.action.currentMap-1].isBossKilled)
			GameManager.action.OnBossEscaped();
		currentBossRound++;
		currentBossRoundElement = 0;
		this.isInBossRound = false;
		this.isBossSpawned = false;
		if (this._currentBoss && ObstacleManager.BOSS_HP_LEFT > 0)
		{
			this._currentBoss.SendMessage("Escape", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Pause and resume are ignored outside a boss round and only forward a message to the spawned
	/// boss.
	/// </summary>
	public void PauseBossRound()
	{
		if (!this.isInBossRound)
			return;

		if (this._currentBoss != null)
		{
			this._currentBoss.SendMessage("PauseBoss", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResumeBossRound()
	{
		if (!this.isInBossRound)
			return;

		if (this._currentBoss != null)
		{
			this._currentBoss.SendMessage("ResumeBoss", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Counts roundTime seconds of unpaused boss-round time and then calls CancelBossRound. t is
	/// the fraction done: with roundTime 20 and frames of 0.02 s, each counted frame adds 0.001, so
	/// 1000 frames end the round. Frames with timeScale 0, a paused path or no active boss round
	/// are waited out without counting.
	/// </summary>
	private IEnumerator CancelBossRoundDelayed(float roundTime)
	{
		float t = 0;
		while(t < 1f)
		{
			yield return null;
			
			if (Time.timeScale == 0 || FollowMotionPath.instance.isPaused || !this.isInBossRound)
				continue;
			
			t += Time.deltaTime / roundTime;
		}

		this.CancelBossRound();
	}

	/// <summary>
	/// Optionally reloads the coin prefab and the environment's boss obstacle set, then rebuilds
	/// the three boss-round pools. Beach and forest have their own folder; day, night and any other
	/// environment use City. Pass false to reuse the _bossObstacles already loaded.
	/// </summary>
	private void LoadPatterns(bool loadFromRes)
	{
		if (loadFromRes)
		{
            this._coin = Resources.Load("Prefabs/Coin") as GameObject;

			switch (Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap))
			{
                case Enviroment.beach:
                    this._bossObstacles = Resources.LoadAll("Patterns/BossObstacle/Beach");
                    break;
                case Enviroment.forest:
                    this._bossObstacles = Resources.LoadAll("Patterns/BossObstacle/Forest");
                    break;
                case Enviroment.day:
                case Enviroment.night:
                default:
                    this._bossObstacles = Resources.LoadAll("Patterns/BossObstacle/City");
                    break;
			}
		}
		
		// Clearing the lists drops references only; the previously instantiated objects stay in
		// the scene.
		this._pool_bossObstacles_Round_1.Clear();
		this._pool_bossObstacles_Round_2.Clear();
		this._pool_bossObstacles_Round_3.Clear();
		
		// Each enum entry of the round is cast to an index into _bossObstacles, and one copy is
		// instantiated parked at -3000; the list keeps the round's order, which GetBossPatern
		// follows.
		foreach (BossPaternData.bossPatternType item in BossManager.action.bossData[ currentBossLvlID ].firstRound)
		{
			int id = (int)item;
			GameObject pattern = Instantiate(this._bossObstacles[id], new Vector3(-3000,-3000,-3000), Quaternion.identity) as GameObject;
			this._pool_bossObstacles_Round_1.Add(pattern);
		}
		
		foreach (BossPaternData.bossPatternType item in BossManager.action.bossData[ currentBossLvlID ].secondRound)
		{
			int id = (int)item;
			GameObject pattern = Instantiate(this._bossObstacles[id], new Vector3(-3000,-3000,-3000), Quaternion.identity) as GameObject;
			this._pool_bossObstacles_Round_2.Add(pattern);
		}
		
		foreach (BossPaternData.bossPatternType item in BossManager.action.bossData[ currentBossLvlID ].thirdRound)
		{
			int id = (int)item;
			GameObject pattern = Instantiate(this._bossObstacles[id], new Vector3(-3000,-3000,-3000), Quaternion.identity) as GameObject;
			this._pool_bossObstacles_Round_3.Add(pattern);
		}
	}

	/// <summary>
	/// Any scene at or after the first gameplay index arms the skip of the first coin pattern
	/// again.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (level >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
			this._ignoreFirstcoinPattern = true;
	}

	/// <summary>
	/// Dispatches on the name of the trigger collider this object enters. Coin slots get a random
	/// coin prefab, "slot" gets an obstacle pattern, and the Random* and AmmoBoxSlot markers get
	/// chance-based pickups; any other name is ignored.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{

		string otherName = other.name;

		if (otherName == "CoinL")
		{
            // A slot that already holds coins has them destroyed before anything new is placed, so
            // a slot never carries two coin sets.
            if (other.GetComponent<ObstacleSlot>().currentObstacle != null)
            {
                Destroy(other.GetComponent<ObstacleSlot>().currentObstacle);
            }

            // No coins spawn while the skip flag is set, during a scene restart or without player
            // control. The flag is cleared here unless the scene is restarting and control is off,
            // so after a restart the first coin slot reached with control is the one skipped.
            if ( _ignoreFirstcoinPattern || GameManager.action.isRestartingScene || !PlayerController.CONTROL)
            {
                if (!GameManager.action.isRestartingScene || PlayerController.CONTROL)
                    _ignoreFirstcoinPattern = false;

                return;
            }

            // The coin prefab is parented to the slot so it moves with it, and it is recorded both
            // in currentCoinPatterns and on the slot so OnTriggerExit can remove it.
            GameObject pat = Instantiate(CoinsL[Random.Range(0, CoinsL.Length)], other.transform.position, other.transform.rotation) as GameObject;
            pat.transform.parent = other.transform;
			
			this.currentCoinPatterns.Add(pat);
            other.GetComponent<ObstacleSlot>().currentObstacle = pat.gameObject;
        }
		else if (otherName == "CoinR")
		{
            if (other.GetComponent<ObstacleSlot>().currentObstacle != null)
            {
                Destroy(other.GetComponent<ObstacleSlot>().currentObstacle);
            }

            if (_ignoreFirstcoinPattern || GameManager.action.isRestartingScene || !PlayerController.CONTROL)
            {
                if (!GameManager.action.isRestartingScene || PlayerController.CONTROL)
                    _ignoreFirstcoinPattern = false;

                return;
            }

            GameObject pat = Instantiate(CoinsR[Random.Range(0, CoinsR.Length)], other.transform.position, other.transform.rotation) as GameObject;
            pat.transform.parent = other.transform;
			
			this.currentCoinPatterns.Add(pat);
			other.GetComponent<ObstacleSlot>().currentObstacle = pat.gameObject;
		}
		else if (otherName == "slot")
		{
            // When the boost has ended the game, the path speed is set to 0 and no pattern is
            // placed.
            if (StartBoost.instance.isEndGameByBoots)
            {
                FollowMotionPath.instance.speed = 0;
                return;
            }

            // Once this map's boss is killed, obstacle slots stay empty.
            if (BossManager.action.bossData[Data.action.currentMap-1].isBossKilled)
                return;

            ObstacleSlot slot = other.GetComponent<ObstacleSlot>();

            CreatePatern(other.transform, slot.slotType, slot.specialPatternID);
		}
        else if (otherName == "RandomMiniGame")
        {
            SpawnRandomMinigame(other);
        }
		else if (otherName == "AmmoBoxSlot")
		{
			Spawn_AmmoBox(other);
		}
        else if (otherName == "RandomMagnet")
        {
            Spawn_Magnet(other);
        }
        else if (otherName == "RandomRocket")
        {
            Spawn_Bazooka(other);
        }
        else if (otherName == "RandomBigCoin")
        {
            Spawn_RandomBigCoin(other);
        }
        else if (otherName == "RandomMultiplierPickUp")
        {
            Spawn_MultiplierPickUp(other);
        }
    }

    /// <summary>
    /// Random.Range(1, 101) returns 1 to 100, so the probability field is a percent: with 30, rolls
    /// 1 to 30 spawn the big coin and 31 to 100 return. The spawned object is registered in the
    /// parent's ObstacleRestarter cache.
    /// </summary>
    private void Spawn_RandomBigCoin(Collider other)
    {
        if (Random.Range(1, 101) > LevelList.instance.randomBigCoinProbability)
            return;

        GameObject bigCoin = Instantiate(instance._coinBig, other.transform.position, other.transform.rotation) as GameObject;
        bigCoin.transform.parent = other.transform;
        bigCoin.name = "CoinBig";

        other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(bigCoin);
    }

    private void Spawn_Magnet(Collider other)
    {
        // A pending spawnMinigame request takes precedence: randomPowerups index 6 is placed
        // unparented and uncached, and the request is consumed.
        if (MainGameManager.instance.spawnMinigame)
        {
            Instantiate(Data.action.randomPowerups[6], other.transform.position, other.transform.rotation);
            MainGameManager.instance.spawnMinigame = false;
        }
        else
        {
            // Same percent test as the big coin, using randomMagnetProbability.
            if (Random.Range(1, 101) > LevelList.instance.randomMagnetProbability)
                return;

            GameObject magnet = Instantiate(Data.action.randomPowerups[1], other.transform.position, other.transform.rotation) as GameObject;
            magnet.transform.parent = other.transform;

            other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(magnet);
        }
    }

    /// <summary>
    /// Same percent test as the big coin; spawns randomPowerups index 5 parented to the slot and
    /// cached for the restarter.
    /// </summary>
    private void Spawn_MultiplierPickUp(Collider other)
    {
        if (Random.Range(1, 101) > LevelList.instance.randomMultiplierPickUpProbability)
            return;

        GameObject multiplierPickUp = Instantiate(Data.action.randomPowerups[5], other.transform.position, other.transform.rotation) as GameObject;
        multiplierPickUp.transform.parent = other.transform;

        other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(multiplierPickUp);

    }
    /// <summary>
    /// Decides whether a weapon pickup appears and which randomPowerups index it uses; nothing
    /// spawns while the boost is active. The spawn chance is 85 percent, 100 percent when
    /// highestLevel is 2 to 4, and 40 percent during a boss round, which overrides both.
    /// </summary>
    private void Spawn_Bazooka(Collider other)
    {
        if (StartBoost.isActivated)
            return;

        bool finalBossIsActive = true;        
        if (FinalBossController.action == null || !FinalBossController.action.isActive)
            finalBossIsActive = false;
            
        int procentsOfRocket = 75;
        int procentsOfShield = 25;

        int procentsOfAnySpawn = 85;
        int procentsOfAnySpawn_Boss = 40;

        int procentsOfAnySpawn_Boss_Lvl_5 = 100;

        float ProbabilityOrWeaponSpawn = procentsOfAnySpawn;

        // For example highestLevel 3 outside a boss round gives a chance of 100, so every roll
        // from 1 to 100 passes.
        if(Data.action.highestLevel>1 && Data.action.highestLevel<=4)
            ProbabilityOrWeaponSpawn = procentsOfAnySpawn_Boss_Lvl_5;

        if(instance.isInBossRound)
            ProbabilityOrWeaponSpawn = procentsOfAnySpawn_Boss;

        
        float probability=Random.Range(1, 101);
        if (probability > ProbabilityOrWeaponSpawn)
            return;

        GameObject rocket=null;
        int? currentRandomObject=null;          


        // Index selection: with weapons[2] unlocked and no active final boss at highestLevel 4,
        // rolls up to 12 (25/2 in integer math) give 4, 13 to 25 give 3 and the rest 0. At other
        // levels 1 to 33 give 4, 34 to 66 give 0, 67 to 100 give 3; with the final boss active it
        // is an even split of 3 and 4. Without weapons[2], weapons[3] gives 3 on rolls up to 75
        // and 4 above; with only weapons[1] the index is always 4.
        if (Data.action.weapons[2].isUnlocked)
        {
            float weaponProbability=Random.Range (1,101);

            if(!finalBossIsActive)
            {
                if(Data.action.highestLevel==4)
                {
                    if(weaponProbability <= (procentsOfShield/2))
                        currentRandomObject=4;
                    else if(weaponProbability<=procentsOfShield)
                        currentRandomObject=3;
                    else
                        currentRandomObject=0;
                }
                else
                {
                    if (weaponProbability <= 33)
                        currentRandomObject = 4;
                    else if (weaponProbability > 66)
                        currentRandomObject = 3;
                    else
                        currentRandomObject = 0;
                }
            }
            else
            {
                if(weaponProbability > 50)
                    currentRandomObject = 3;
                else
                    currentRandomObject = 4;
            }
        }
        else if (Data.action.weapons[3].isUnlocked)
        {
            if(Random.Range(1, 101) > procentsOfRocket)
                currentRandomObject = 4;
            else
                currentRandomObject = 3;
        }
        else if(Data.action.weapons[1].isUnlocked)
        {
            currentRandomObject = 4;
        }
        

        if (currentRandomObject != null)
        {
            rocket = Instantiate(Data.action.randomPowerups[(int)currentRandomObject], other.transform.position, other.transform.rotation) as GameObject;
        }

        // With none of the three weapons unlocked no index is chosen and nothing spawns.
        if (rocket == null)
            return;

        rocket.transform.parent = other.transform;

        other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(rocket);
    }
    /// <summary>
    /// Percent test against ammoBoxSlotProbability, then the box is parented to the slot and cached
    /// for the restarter.
    /// </summary>
    private void Spawn_AmmoBox(Collider other)
    {
		if (Random.Range(1, 101) > LevelList.instance.ammoBoxSlotProbability)
			return;

        GameObject box = Instantiate(ammoBox, other.transform.position, other.transform.rotation) as GameObject;
        box.transform.parent = other.transform;

        other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(box);
    }

    /// <summary>
    /// Skipped entirely while the final boss is active. PowerUpProbability is 0 to 99; the two
    /// bonus values split it into bands: rolls up to the first bonus pick index 2, rolls above it
    /// up to the sum of both pick index 6. For example bonuses 10 and 5 give index 2 on 0 to 10 and
    /// index 6 on 11 to 15; the second bonus counts as 0 before map 3 or while its power-up is
    /// locked.
    /// </summary>
    private void SpawnRandomMinigame(Collider other)
    {
        if (FinalBossController.action == null || !FinalBossController.action.isActive)
        {
            int PowerUpProbability = Random.Range(0, 100);

            int MultiplierPowerUpKurgan = Data.action.powerUps[8].isLocked ? 0 : Data.action.powerUps[8].bonus[Data.action.powerUps[8].level];
            int MultiplierPowerUpMonster = (Data.action.powerUps[18].isLocked || Data.action.currentMap < 3) ? 0 : Data.action.powerUps[18].bonus[Data.action.powerUps[18].level];

            int? currentRandomObject = null;

            if (PowerUpProbability <= MultiplierPowerUpKurgan)
            {
                currentRandomObject = 2;
            }
            else if (PowerUpProbability > MultiplierPowerUpKurgan && PowerUpProbability <= (MultiplierPowerUpKurgan + MultiplierPowerUpMonster))
            {
                currentRandomObject = 6;
            }

            // A rolled pickup spawns only when no minigame request is pending and the boost is
            // off; a pending request spawns index 6 instead and is consumed.
            if (currentRandomObject != null && !MainGameManager.instance.spawnMinigame && !StartBoost.isActivated)
            {
                GameObject pickUp = Instantiate(Data.action.randomPowerups[(int)currentRandomObject], other.transform.position, other.transform.rotation) as GameObject;
                pickUp.transform.parent = other.transform;

                other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(pickUp);
            }
            else if (MainGameManager.instance.spawnMinigame)
            {
                GameObject pickUp = Instantiate(Data.action.randomPowerups[6], other.transform.position, other.transform.rotation) as GameObject;
                pickUp.transform.parent = other.transform;

                other.transform.parent.GetComponent<ObstacleRestarter>().cacheDestroyObject.Add(pickUp);

                MainGameManager.instance.spawnMinigame = false;
            }
        }
    }
	/// <summary>
	/// Undoes what OnTriggerEnter placed when the slot leaves the trigger: coins are destroyed and
	/// untracked, patterns go back to the free pool, and the first child of random markers is
	/// destroyed.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		string otherName = other.name;

        if (otherName == "CoinL")
        {
            currentCoinPatterns.Remove(other.GetComponent<ObstacleSlot>().currentObstacle);
            Destroy(other.GetComponent<ObstacleSlot>().currentObstacle);
        }
        else if (otherName == "CoinR")
        {
            currentCoinPatterns.Remove(other.GetComponent<ObstacleSlot>().currentObstacle);
            Destroy(other.GetComponent<ObstacleSlot>().currentObstacle);
        }
        else if (otherName == "slot")
        {
            ObstacleSlot slot = other.GetComponent<ObstacleSlot>();
            
            PutPatternBack(slot);
        }
        else if (otherName == "RandomElement")
        {
            if (other.transform.childCount > 0)
            {
                Destroy(other.transform.GetChild(0).gameObject);
            }
        }
        else if (otherName == "RandomMiniGame")
        {
            if (other.transform.childCount > 0)
            {
                Destroy(other.transform.GetChild(0).gameObject);
            }
        }
    }
	
	/// <summary>
	/// Places a pattern on a slot: positions and rotates it at the slot and stores it as the slot's
	/// currentObstacle. During a boss round every type except 6 becomes -1, the boss pattern. A
	/// positive specialTypeId overrides the type unless it is -1; otherwise 1 straight, 2 cross, 3
	/// left T, 4 right T, 5 curve, 9 to 11 fixed tutorial patterns, and any other type, including 6
	/// without a special ID, places nothing.
	/// </summary>
	private void CreatePatern(Transform target, int type, int specialTypeId)
	{
        if (this.isInBossRound && type!=6)
        {
            type = -1;
        }

		GameObject pattern;

		if (specialTypeId > 0 && type != -1)
		{
			pattern = this.GetSpecialPattern(specialTypeId);
			target.GetComponent<ObstacleSlot>().currentObstacle = pattern;

            pattern.transform.position = target.position;
            pattern.transform.rotation = target.rotation;
		}
		else
		{
			switch (type)
			{
				case -1:
					pattern = this.GetBossPatern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
                    pattern.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

					// The boss prefab appears once per round, one unit ahead of the first boss
					// slot along its forward axis.
					if (!this.isBossSpawned)
					{
						this.isBossSpawned = true;
						this._currentBoss = Instantiate(this.bossPrefab, target.position + target.forward * 1, target.rotation) as GameObject;
					}
					break;
				case 1:
					pattern = this.GetStreightPattern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 2:
					pattern = this.GetCrossPattern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 3:
					pattern = this.GetT_LeftPattern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 4:
					pattern = this.GetT_RightPattern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 5:
					pattern = this.GetCurvePattern();
					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 9:
					// Tutorial patterns are taken by fixed index without the free check, and moved
					// to the active pool before Reset.
					pattern = this._pool_tutObstacles[0];
					this._pool_tutObstacles[0].transform.parent = this.activePool.transform;
					pattern.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 10:
					pattern = this._pool_tutObstacles[1];
					this._pool_tutObstacles[1].transform.parent = this.activePool.transform;
					pattern.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
				case 11:
					pattern = this._pool_tutObstacles[2];
					this._pool_tutObstacles[2].transform.parent = this.activePool.transform;
					pattern.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

					target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
					pattern.transform.position = target.position;
					pattern.transform.rotation = target.rotation;
					break;
			}
		}
	}

	/// <summary>
	/// Waits until this object is within 100 units of the stored spawn point, spawns the boss there
	/// and lifts its "Boss" child 100 units up. After one end-of-frame wait the child's animator
	/// gets the "jumpInit" trigger, and once the child falls to y 2 or below the camera shake
	/// starts.
	/// </summary>
	private IEnumerator InitJumpingBoss()
	{
		while (Vector3.Distance(this.transform.position, this.jumpingBossSpawnPoint) > 100f)
		{
			yield return null;
		}

		this._currentBoss = Instantiate(this.bossPrefab, this.jumpingBossSpawnPoint, this.jumpingBossSpawnRotation) as GameObject;
		Transform currentBossChild = this._currentBoss.transform.Find("Boss").transform;
		currentBossChild.position = this.jumpingBossSpawnPoint + Vector3.up*100;

		yield return new WaitForEndOfFrame();

		currentBossChild.gameObject.GetComponent<FinalBossController>().animator.SetTrigger("jumpInit");

		while (currentBossChild.position.y > 2.0f)
		{
			yield return null;
		}

        CameraShake.action.EnableShake();
	}
	
	/// <summary>
	/// Rejection sampling: random entries are drawn until one is parked at x == -3000, i.e. free.
	/// The chosen pattern moves to the active pool and gets Reset.
	/// </summary>
	private GameObject GetCurvePattern()
	{
		GameObject pat = this._pool_curve_easy[Random.Range(0, this._pool_curve_easy.Count)];
		while (pat.transform.position.x != -3000)
		{
			pat = this._pool_curve_easy[Random.Range(0, this._pool_curve_easy.Count)];
		}
		
		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		return pat;
	}
	
	/// <summary>
	/// Places the next test pattern on the slot the same way CreatePatern does for regular types.
	/// </summary>
	private void CreateTestPatern(Transform target)
	{
		GameObject pattern = this.GetTestPattern();
		target.GetComponent<ObstacleSlot>().currentObstacle = pattern;
		pattern.transform.position = target.position;
		pattern.transform.rotation = target.rotation;
	}
	/// <summary>
	/// Hands out test patterns in list order without a free check; with 3 entries the index runs 0,
	/// 1, 2, 0.
	/// </summary>
	private GameObject GetTestPattern()
	{
		GameObject pat = this._pool_TestPatterns[this.indexTestPattern];
		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		
		if (this.indexTestPattern < this._pool_TestPatterns.Count-1)
		{
			this.indexTestPattern += 1;
		}
		else
		{
			this.indexTestPattern = 0;
		}
		
		return pat;
	}
	
	/// <summary>
	/// Returns the next pattern of the current boss round in list order, wrapping to the first when
	/// the index passes the end. For a round list of 4, calls return entries 0, 1, 2, 3, 0; no free
	/// check is made.
	/// </summary>
	private GameObject GetBossPatern()
	{
		GameObject pat;

		switch (this.currentBossRound)
		{
			case 0:
				if (this.currentBossRoundElement >= this._pool_bossObstacles_Round_1.Count)
				{
					this.currentBossRoundElement = 0;
				}

				pat = this._pool_bossObstacles_Round_1[this.currentBossRoundElement];
				pat.transform.parent = this.activePool.transform;
				this.currentBossRoundElement += 1;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 1:
				if (this.currentBossRoundElement >= this._pool_bossObstacles_Round_2.Count)
				{
					this.currentBossRoundElement = 0;
				}
				
				pat = this._pool_bossObstacles_Round_2[this.currentBossRoundElement];
				pat.transform.parent = this.activePool.transform;
				this.currentBossRoundElement += 1;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			default:
				if (this.currentBossRoundElement >= this._pool_bossObstacles_Round_3.Count)
				{
					this.currentBossRoundElement = 0;
				}
				
				pat = this._pool_bossObstacles_Round_3[this.currentBossRoundElement];
				pat.transform.parent = this.activePool.transform;
				this.currentBossRoundElement += 1;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
		}
	}
	
	/// <summary>
	/// Maps slot special IDs 1 to 8 to list indexes 0 to 7, so ID 3 returns _pool_Special[2]. ID 9
	/// returns a random entry of the whole list, and any other ID returns null.
	/// </summary>
	private GameObject GetSpecialPattern(int ID)
	{

		ID--;

		switch (ID)
		{
			case 0:
				GameObject pat = this._pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 1:
                pat = this._pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 2:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 3:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 4:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 5:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 6:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 7:
                pat = _pool_Special[ID];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			case 8:
                pat = _pool_Special[Random.Range(0, _pool_Special.Count)];
				pat.transform.parent = this.activePool.transform;
				pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				return pat;
			default:
				return null;
		}
	}
	
	/// <summary>
	/// Picks a random free straight pattern for the current group, rejecting any that is not parked
	/// at -3000 or is among the last recentPatternBuffer picks. The none group uses the
	/// SuperveryEasy pool. With a buffer of 2, a pool needs at least three free patterns for the
	/// loop to find one.
	/// </summary>
	private GameObject GetStreightPattern()
	{
		GameObject pat;
		
		switch (this.currentObstacleGroup)
		{
            case ObstacleGroup.babyVeryEasy:
                pat = this._pool_straight_BabyveryEasy[UnityEngine.Random.Range(0, this._pool_straight_BabyveryEasy.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_BabyveryEasy[UnityEngine.Random.Range(0, this._pool_straight_BabyveryEasy.Count)];
                }
                break;
            case ObstacleGroup.superVeryEasy:
                pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                }
                break;
			case ObstacleGroup.none:
                pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                }
                break;
			
			case ObstacleGroup.very_easy:
                pat = this._pool_straight_veryEasy[UnityEngine.Random.Range(0, this._pool_straight_veryEasy.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_veryEasy[UnityEngine.Random.Range(0, this._pool_straight_veryEasy.Count)];
                }
                break;
			
			case ObstacleGroup.easy:
                pat = this._pool_straight_easy[UnityEngine.Random.Range(0, this._pool_straight_easy.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_easy[UnityEngine.Random.Range(0, this._pool_straight_easy.Count)];
                }
                break;
			
			case ObstacleGroup.medium:

                pat = this._pool_straight_medium[UnityEngine.Random.Range(0, this._pool_straight_medium.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_medium[UnityEngine.Random.Range(0, this._pool_straight_medium.Count)];
                }
                break;
			
			case ObstacleGroup.hard:
                pat = this._pool_straight_hard[UnityEngine.Random.Range(0, this._pool_straight_hard.Count)];
                while (pat.transform.position.x != -3000 || recentPatterns.Contains(pat.transform))
                {
                    pat = this._pool_straight_hard[UnityEngine.Random.Range(0, this._pool_straight_hard.Count)];
                }
                break;
			
			// This branch skips both the free test and the recent-pattern test.
			default:
					pat = this._pool_straight_easy[UnityEngine.Random.Range(0, this._pool_straight_easy.Count)];

					break;
			}

        // The pick is appended and the oldest entry dropped once the list exceeds the buffer, so
        // it always holds the latest picks.
        recentPatterns.Add(pat.transform);
        if (recentPatterns.Count > recentPatternBuffer)
        {
            recentPatterns.RemoveAt(0);
        }

		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		
		return pat;
	}
	
	/// <summary>
	/// Chooses a random entry for the group: the two easiest groups use the straight pools, none,
	/// very_easy and easy use the easy cross pool, medium and hard their own. If that first pick is
	/// not parked at -3000, retries draw from _pool_cross_easy whatever the group. Cross picks are
	/// not added to recentPatterns.
	/// </summary>
	private GameObject GetCrossPattern()
	{
		GameObject pat;
		
		switch (this.currentObstacleGroup)
		{
            case ObstacleGroup.babyVeryEasy:
                pat = this._pool_straight_BabyveryEasy[UnityEngine.Random.Range(0, this._pool_straight_BabyveryEasy.Count)];
                break;
            case ObstacleGroup.superVeryEasy:
                pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                break;
			case ObstacleGroup.none:
					pat = this._pool_cross_easy[UnityEngine.Random.Range(0, this._pool_cross_easy.Count)];

					break;
			
			case ObstacleGroup.very_easy:
					pat = this._pool_cross_easy[UnityEngine.Random.Range(0, this._pool_cross_easy.Count)];

					break;
			
			case ObstacleGroup.easy:
					pat = this._pool_cross_easy[UnityEngine.Random.Range(0, this._pool_cross_easy.Count)];

					break;
			
			case ObstacleGroup.medium:

					pat = this._pool_cross_medium[UnityEngine.Random.Range(0, this._pool_cross_medium.Count)];

					break;
			
			case ObstacleGroup.hard:
					pat = this._pool_cross_hard[UnityEngine.Random.Range(0, this._pool_cross_hard.Count)];

					break;
			
			default:
					pat = this._pool_cross_easy[UnityEngine.Random.Range(0, this._pool_cross_easy.Count)];
					break;
			}
		
		while (pat.transform.position.x != -3000)
		{

					pat = this._pool_cross_easy[UnityEngine.Random.Range(0, this._pool_cross_easy.Count)];

		}
		
		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		
		return pat;
	}
	
	/// <summary>
	/// Same selection as GetCrossPattern with left T pools: straight pools for the two easiest
	/// groups and easy left T for retries.
	/// </summary>
	private GameObject GetT_LeftPattern()
	{
		GameObject pat;
		
		switch (this.currentObstacleGroup)
		{
            case ObstacleGroup.babyVeryEasy:
                pat = this._pool_straight_BabyveryEasy[UnityEngine.Random.Range(0, this._pool_straight_BabyveryEasy.Count)];
                break;
            case ObstacleGroup.superVeryEasy:
                pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                break;
			case ObstacleGroup.none:
					pat = this._pool_Tsection_easy_L[UnityEngine.Random.Range(0, this._pool_Tsection_easy_L.Count)];
					break;
			
			case ObstacleGroup.very_easy:
					pat = this._pool_Tsection_easy_L[UnityEngine.Random.Range(0, this._pool_Tsection_easy_L.Count)];
					break;
			
			case ObstacleGroup.easy:
					pat = this._pool_Tsection_easy_L[UnityEngine.Random.Range(0, this._pool_Tsection_easy_L.Count)];
					break;
			
			case ObstacleGroup.medium:

					pat = this._pool_Tsection_medium_L[UnityEngine.Random.Range(0, this._pool_Tsection_medium_L.Count)];
					break;
			
			case ObstacleGroup.hard:
					pat = this._pool_Tsection_hard_L[UnityEngine.Random.Range(0, this._pool_Tsection_hard_L.Count)];
					break;
			
			default:
					pat = this._pool_Tsection_easy_L[UnityEngine.Random.Range(0, this._pool_Tsection_easy_L.Count)];
					break;
			}
		while (pat.transform.position.x != -3000)
		{
					pat = this._pool_Tsection_easy_L[UnityEngine.Random.Range(0, this._pool_Tsection_easy_L.Count)];

		}
		
		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		
		return pat;
	}
	
	/// <summary>
	/// Mirror of GetT_LeftPattern using the right T pools.
	/// </summary>
	private GameObject GetT_RightPattern()
	{
		GameObject pat;
		
		switch (this.currentObstacleGroup)
		{
            case ObstacleGroup.babyVeryEasy:
                pat = this._pool_straight_BabyveryEasy[UnityEngine.Random.Range(0, this._pool_straight_BabyveryEasy.Count)];
                break;
            case ObstacleGroup.superVeryEasy:
                pat = this._pool_straight_SuperveryEasy[UnityEngine.Random.Range(0, this._pool_straight_SuperveryEasy.Count)];
                break;
			case ObstacleGroup.none:
					pat = this._pool_Tsection_easy_R[UnityEngine.Random.Range(0, this._pool_Tsection_easy_R.Count)];
					break;
			
			case ObstacleGroup.very_easy:
					pat = this._pool_Tsection_easy_R[UnityEngine.Random.Range(0, this._pool_Tsection_easy_R.Count)];
					break;
			
			case ObstacleGroup.easy:
					pat = this._pool_Tsection_easy_R[UnityEngine.Random.Range(0, this._pool_Tsection_easy_R.Count)];
					break;
			
			case ObstacleGroup.medium:

					pat = this._pool_Tsection_medium_R[UnityEngine.Random.Range(0, this._pool_Tsection_medium_R.Count)];
					break;
			
			case ObstacleGroup.hard:
					pat = this._pool_Tsection_hard_R[UnityEngine.Random.Range(0, this._pool_Tsection_hard_R.Count)];
					break;
			
			default:
					pat = this._pool_Tsection_easy_R[UnityEngine.Random.Range(0, this._pool_Tsection_easy_R.Count)];
					break;
			}
		while (pat.transform.position.x != -3000)
		{
					pat = this._pool_Tsection_easy_R[UnityEngine.Random.Range(0, this._pool_Tsection_easy_R.Count)];

		}
		
		pat.transform.parent = this.activePool.transform;
		pat.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		
		return pat;
	}
	
	/// <summary>
	/// Frees a slot's pattern: parks it at world x -3000 so the getters see it as free, sends
	/// DisablePattern and moves it under the disabled pool. The slot's currentObstacle reference is
	/// left set; a slot with no pattern is ignored.
	/// </summary>
	public void PutPatternBack(ObstacleSlot pattern)
	{
		GameObject pat = pattern.currentObstacle;
		
		if(pat)
		{
			pat.transform.position = new Vector3(-3000, -3000, -3000);	
			pat.SendMessage("DisablePattern", SendMessageOptions.DontRequireReceiver);
			pat.transform.parent = this.inactivePool.transform;
		}
	}

	[System.Obsolete("Not use", true)]
	public void SpawnAmmoBox(Vector3 position)
	{
	}

	/// <summary>
	/// Stores the level's group percentages and duration, re-enables the speed ramp and recomputes
	/// the difficulty band ends.
	/// </summary>
	public void InitTimer(int babyveryEasy_procentage, int superveryEasy_procentage,int veryEasy_procentage, int easy_procentage, int medium_procentage, int hard_procentage, int totalGameTime)
	{
        autoTimerActivated = true;

        this.totalGameTime = totalGameTime;
        this.babyveryEasy_procentage = babyveryEasy_procentage;
        this.superveryEasy_procentage = superveryEasy_procentage;
        this.veryEasy_procentage = veryEasy_procentage;
        this.easy_procentage = easy_procentage;
        this.medium_procentage = medium_procentage;
        this.hard_procentage = hard_procentage;

        CalculateDifficultySteps();
	}
    /// <summary>
    /// Whole seconds of timer time, truncated from time each Update.
    /// </summary>
    public int currentGameTime;
    //Difficulty procentage spread

    private int step_babyVeryEasy;
    private int step_superVeryEasy;
    private int step_veryEasy;
    private int step_easy;
    private int step_medium;
    private int step_hard;

    /// <summary>
    /// Each step is the cumulative end, in whole seconds, of one group's band, with integer
    /// division. With the defaults (total 10; 0, 0, 10, 20, 20, 50 percent) the steps are 0, 0, 1,
    /// 3, 5 and 10. With a total of 90 and 15 percent easy, the easy band alone is 1350 / 100 = 13
    /// seconds.
    /// </summary>
    private void CalculateDifficultySteps()
    {
        step_babyVeryEasy = babyveryEasy_procentage * totalGameTime / 100;
        step_superVeryEasy = ((superveryEasy_procentage * totalGameTime/ 100) + step_babyVeryEasy);
        step_veryEasy = ((veryEasy_procentage * totalGameTime / 100) + step_superVeryEasy);
        step_easy = ((easy_procentage * totalGameTime / 100) + step_veryEasy); 
        step_medium = ((medium_procentage * totalGameTime / 100) + step_easy);
        step_hard = ((hard_procentage * totalGameTime / 100) + step_medium);
    }

    /// <summary>
    /// Seconds of running timer; Update only adds to it when isTimerEnabled and not paused.
    /// </summary>
    public float time;
    public bool isTimerEnabled;
    /// <summary>
    /// Ramp progress from 0 to 1; as a field it is not reset by InitTimer, so a restarted ramp
    /// continues from where the last one stopped.
    /// </summary>
    public float dt;

    /// <summary>
    /// Starts the timer and ramps speed from Data.action.minSpeed to maxSpeed over totalGameTime
    /// seconds; does nothing in debug mode.
    /// </summary>
    public void InitTimer()
    {
        if (!MainGameManager.instance.isDebugMode)
        {
            isTimerEnabled = true;
            StartCoroutine(LerpTime(Data.action.minSpeed, Data.action.maxSpeed, this.totalGameTime));
        }
    }

    public bool isSpeedConstant;

    /// <summary>
    /// Each unpaused frame, eases speed toward the boss speed during a boss round, advances the
    /// timer and picks the group whose band contains currentGameTime.
    /// </summary>
    void Update() 
    {
        if (FollowMotionPath.instance.isPaused)
            return;


        // This switches autoTimerActivated off, so the LerpTime ramp stays stopped after the boss
        // round until InitTimer with arguments runs again. The lerp factor moves speed by a fixed
        // share of the gap each frame: with fixedDeltaTime 0.02 it closes 2 percent per frame.
        if (isInBossRound && !isSpeedConstant)
        {
            this.autoTimerActivated = false;
            GameSpeed = BossManager.action._bossRoundSpeed;
            FollowMotionPath.instance.speed = Mathf.Lerp(FollowMotionPath.instance.speed, GameSpeed, 1f * Time.fixedDeltaTime);
        }

		if (isTimerEnabled)
		{
            time += 1f * Time.deltaTime;
        }
        
        currentGameTime = (int)time;
			
		// Bands are checked from hardest down; group names sit one band above the step names, e.g.
		// [step_medium, step_hard) is hard. With default steps 0, 0, 1, 3, 5, 10, second 4 is
		// medium and second 0 is very_easy, since the two empty bands 0 to 0 never match. Past
		// step_hard no branch matches and the group stays as last set.
		if (this.currentGameTime >=  this.step_medium && this.currentGameTime < this.step_hard)
		{
            this.currentObstacleGroup = ObstacleGroup.hard;
		}
		else if (this.currentGameTime >= this.step_easy && this.currentGameTime < this.step_medium)
		{
            this.currentObstacleGroup = ObstacleGroup.medium;
		}
		else if (this.currentGameTime >= this.step_veryEasy && this.currentGameTime < this.step_easy)
		{
            this.currentObstacleGroup = ObstacleGroup.easy;
		}

        else if (this.currentGameTime < this.step_veryEasy && this.currentGameTime >= this.step_superVeryEasy)
        {
            this.currentObstacleGroup = ObstacleGroup.very_easy;
        }

        else if (this.currentGameTime < this.step_superVeryEasy && this.currentGameTime >= this.step_babyVeryEasy)
        {
            this.currentObstacleGroup = ObstacleGroup.superVeryEasy;
        }

        else if (this.currentGameTime < this.step_babyVeryEasy)
        {
            this.currentObstacleGroup = ObstacleGroup.babyVeryEasy;
        }


    }

    /// <summary>
    /// Raises speed from "from" to "to" as dt goes from 0 to 1, adding deltaTime / time per counted
    /// frame: with time 10, five counted seconds give dt 0.5 and the midpoint speed. The boost pins
    /// speed to 55 and the listed tutorial case to 20 without advancing dt. Paused, stopped-ramp,
    /// constant-speed, boss-round and tutorial frames count nothing.
    /// </summary>
    private IEnumerator LerpTime(float from, float to,float time)
    {
        float start = from;
        float end = to;
        bool isTutorial = true;

        while (dt < 1.0f)
        {
            yield return null;

            if (StartBoost.isActivated)
            {
                GameSpeed = 55;
                FollowMotionPath.instance.speed = GameSpeed;
            }
            else if(ProceruralTown.instance.lvlToLoad==2 && MainGameManager.instance.isTutorialLevel_3) //Hardcode For Tutorial
            {
                GameSpeed = 20;
                FollowMotionPath.instance.speed = GameSpeed;
            }
            else
            {
                if (Time.timeScale == 0 ||
                    FollowMotionPath.instance.isPaused
                    || !autoTimerActivated
                    || isSpeedConstant
                    || isInBossRound
                    || PlayerController.instance.isLevelTutorial)
                {
                    continue;
                }

                dt += Time.deltaTime / time;

                GameSpeed = Mathf.Lerp(start, end, dt);
                FollowMotionPath.instance.speed = GameSpeed;
            }
        }
        // The final value is set exactly, since the last lerp step can stop short of it.
        GameSpeed = end;
        FollowMotionPath.instance.speed = GameSpeed;
    }

    /// <summary>
    /// While set, the boss-round speed easing in Update and the LerpTime ramp both leave speed
    /// alone.
    /// </summary>
    public void SetConstantSpeed(bool value)
    {
        if (value)
        {
            isSpeedConstant = true;
        }
        else
        {
            isSpeedConstant = false;
        }
    }


	/// <summary>
	/// Destroys every tracked coin prefab and empties the list, so later OnTriggerExit removals
	/// find nothing to remove.
	/// </summary>
	public void RemoveCoinPatterns()
	{
		for(int i = 0; i < this.currentCoinPatterns.Count; i++)
		{
			Destroy(this.currentCoinPatterns[i]);
		}
        this.currentCoinPatterns.Clear();
	}
}

/// <summary>
/// Difficulty groups from easiest to hardest; Update assigns all of them except none, which the
/// getters treat like superVeryEasy for straight and like easy for cross and T patterns.
/// </summary>
public enum ObstacleGroup
{
    babyVeryEasy,
    superVeryEasy,
	none,
    very_easy,
	easy,
    medium,
    hard
}
