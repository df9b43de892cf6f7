using UnityEngine;

/// <summary>
/// The boss cut-scene. Init stops the run and plays the intro of the boss type; the intro's own
/// animation ends it through IntroBossEvents.StartFadeOut, which calls ResumeGame: the run goes on
/// and the boss starts through the callback handed to Init. While it plays, the player's input
/// and the Back key are ignored (isPlayingCutScene).
/// </summary>
public class BossIntroduction : MonoBehaviour
{
	public static BossIntroduction instance;

	public bool isPlayingCutScene;

	/// <summary>
	/// One intro object per BossPaternData.BossType, in that order. A type without one (a missing
	/// or empty entry) has no cut-scene: the run goes on at once.
	/// </summary>
	public GameObject[] bossIntros = new GameObject[0];

	private GameObject currentIntro;
	private System.Action onIntroFinished;

	void Awake()
	{
		instance = this;
	}

	public void Init(BossPaternData.BossType bossType, System.Action onIntroFinished)
	{
		this.onIntroFinished = onIntroFinished;
		isPlayingCutScene = true;

		// Stops the road and the player's control. The nuke stays as the boss round left it
		// (hidden).
		FollowMotionPath.instance.PauseGame();
		PlayerController.CONTROL = false;

		int index = (int)bossType;
		currentIntro = index < bossIntros.Length ? bossIntros[index] : null;
		if (currentIntro == null)
		{
			ResumeGame();
			return;
		}
		currentIntro.SetActive(true);
	}

	/// <summary>
	/// Ends the intro; a second call (a repeated animation event) does nothing.
	/// </summary>
	public void ResumeGame()
	{
		if (!isPlayingCutScene)
			return;

		isPlayingCutScene = false;
		if (currentIntro != null)
		{
			currentIntro.SetActive(false);
			currentIntro = null;
		}

		FollowMotionPath.instance.ResumeGame();
		PlayerController.CONTROL = true;

		System.Action callback = onIntroFinished;
		onIntroFinished = null;
		if (callback != null)
			callback();
	}
}
