/*
 * Runs a mini-game session through the static action. StartMiniGame switches to the mini-game
 * camera and game phase and shows an intro screen. A delayed callback then hides the screen,
 * places and launches the player and spawns the reward. Reset undoes this: it stops play, restores
 * the player, the follow camera and the map spawner, deletes every object tagged Map and hands
 * control back to the main game. Other mini-game scripts read start, speed, patternFlip and
 * miniGameCamera from here.
 */
using UnityEngine;

public class GameControlerMG1 : MonoBehaviour {
    public static GameControlerMG1 action;

    public GameObject coin;
	/// <summary>
	/// Gates tile scrolling, camera following and map spawning.
	/// </summary>
	public bool start;
	public bool hasFinished = false;
	public float speed;
	public Vector3 originPosition;
	public GameObject rewardPref;
	[HideInInspector]
	public GameObject rewardInstance;
	/// <summary>
	/// Either 1 or -1, multiplied into each spawned pattern's x scale.
	/// </summary>
	public int patternFlip = 1;
	public Transform playerMesh;
	public AudioClip nyan;
	public Transform trail1;
	public Transform trail2;

	public bool isInMiniGame = false;
	public Transform miniGameCamera;
	public Camera mainCamera;

    /// <summary>
    /// Set in Awake so that it is already assigned when other scripts read it in their Start.
    /// </summary>
    void Awake() {
        action = this;
    }

    void Start()
    {
        originPosition = transform.position;
     
    }

    public void StartMiniGame() {

        isInMiniGame = true;
        PlayerControlerMG.action.InitChar();
		GameManager.action.currentMenu = GameManager.CurrentMenu.miniGame;
		GameManager.action.UpdateGamePhase();
		miniGameCamera.gameObject.SetActive(true);

		// Cached so that Reset can re-enable it, which means Reset relies on StartMiniGame having
		// run first.
		mainCamera = Camera.main;
		mainCamera.enabled = false;

		MiniGameInitScreen.action.screenGO.gameObject.SetActive (true);
		StartCoroutine (IgnoreTimeScale.InvokeIgnoreTimeScale (delegate {

			MiniGameInitScreen.action.screenGO.gameObject.SetActive (false);

			// The integer Random.Range(0, 2) returns 0 or 1, so mirrored and normal layouts are
			// equally likely.
			patternFlip = Random.Range(0, 2) > 0 ? -1 : 1;
			start = true;
			hasFinished = false;
			playerMesh.gameObject.SetActive(true);
			PlayerControlerMG.action.transform.position = new Vector3 (action.transform.position.x, 0, 0);
			PlayerControlerMG.action.gravity = 15f;
			PlayerControlerMG.action.SetJump (30);
			trail1.gameObject.SetActive (true);
			rewardInstance = Instantiate(rewardPref, 
			                             new Vector3(transform.position.x, PlayerControlerMG.action.rewardYpos, 0),
			                             Quaternion.identity) as GameObject;

			SfxManager.action.PlayMusic(2);
		}, 1f));
    }

    public void Reset()
    {
        GetComponent<AudioSource>().Stop();
        start = false;
        hasFinished = true;
        Destroy(rewardInstance);

        PlayerControlerMG.action.moveSide = Vector3.zero;
        PlayerControlerMG.action.moveDirection.y = 0;
        PlayerControlerMG.action.gravity = 0;
        PlayerControlerMG.action.isDead = false;
        PlayerControlerMG.action.transform.position = new Vector3(action.transform.position.x, 0, 0);

        action.playerMesh.transform.localEulerAngles = new Vector3(0, 0, 0);
        action.playerMesh.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        // Returns the camera to its starting height with capY 3 and Speedy 7, so the next session
        // follows the same way.
        CameraFollowMG.action.transform.position = new Vector3(action.transform.position.x,
                                                                                                           2.8611f,
                                                                                                           -10);
        CameraFollowMG.action.capY = 3; 
        CameraFollowMG.action.Speedy = 7;

        // These objects are destroyed here, not passed by the kill line, so PatternKiller never
        // lowers mapCount for them. That is why both counters are zeroed next, which restarts
        // spawning at the first pattern.
        foreach (var item in GameObject.FindGameObjectsWithTag("Map"))
        {
            Destroy(item);
        }

        MapSpawnMG1.action.counter = 0;
        MapSpawnMG1.action.mapCount = 0;

		miniGameCamera.gameObject.SetActive(false);
		mainCamera.enabled = true;

		MainGameManager.instance.FinishMiniGame ();
		SfxManager.action.PlayBGMByWorld (true);

		GameManager.action.currentMenu = GameManager.CurrentMenu.play;
		GameManager.action.UpdateGamePhase();
		isInMiniGame = false;
    }
    

    
}
