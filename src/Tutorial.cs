/*
 * Drives the in-run tutorial. ShowTutorial(index) sets the expected gesture phase, fires the
 * matching hand animation trigger, shows the hand and logs an analytics event while the level-1 or
 * level-3 tutorial is unfinished. PauseGame freezes path motion, player animation, shadow and
 * rain; ContinueGame undoes that, may launch a frozen player upward, and blocks further pauses for
 * 0.2 s. FinishTutorial records completion in PlayerPrefs and Data, then starts the obstacle timer
 * and mission updates.
 */
using UnityEngine;
using Flurry;

public class Tutorial : MonoBehaviour 
{
	/// <summary>
	/// Set in Start, so it is null for callers that run before then.
	/// </summary>
	public static Tutorial action;
	public enum TutPhase{
		swipeL, swipeR, slide, jump, shot, doubleJump, none, megajump, wait, swipeJump, swipeFromJump
	}


	public TutPhase tutPhase = TutPhase.none;
	public Transform hand;
	public Transform circle;
	Animator animator;

	public Animation blopshadowAnim;
	public ParticleSystem rain;
	
	
	/// <summary>
	/// ContinueGame clears this and CanPause restores it 0.2 s later, so a pause right after
	/// resuming is ignored.
	/// </summary>
	bool canPause = true;	

	/// <summary>
	/// Selects the stronger upward launch in ContinueGame.
	/// </summary>
	public bool isMegaJump = false;
	/// <summary>
	/// Set while the player's rigidbody is held kinematic; ContinueGame then relaunches the player
	/// and clears it.
	/// </summary>
	public bool stopPlayer = false;

	void Start()
	{
		action = this;
		animator = this.gameObject.GetComponent<Animator>();
		ShowTutorialInstructions(false, false);
	}

	void ShowTutorialInstructions(bool showHand, bool showCircle)
	{
		hand.gameObject.SetActive(showHand);
		circle.gameObject.SetActive(showCircle);
	}

	public void ShowEventTutorial(int tutorialStep)
	{
		switch (tutorialStep) 
		{
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		}
	}

	public void ShowTutorial(int index)
	{
		// A Finished trigger left unconsumed by ContinueGame or FinishTutorial would otherwise end
		// the new hand animation at once.
		animator.ResetTrigger("Finished");
		switch (index)
		{
		case 0:
			tutPhase = TutPhase.swipeR;
			animator.SetTrigger("SwipeR");
			ShowTutorialInstructions(true, false);
			// Events are logged only while this flag is 0, which FinishTutorial changes to 1 on
			// level index 0 of map 1.
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_RIGHT.ToString());
			}
			break;
		case 1:
			tutPhase = TutPhase.swipeL;
			animator.SetTrigger("SwipeL");
			ShowTutorialInstructions(true, false);
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_LEFT.ToString());
			}
			break;
		case 2:
			tutPhase = TutPhase.jump;
			animator.SetTrigger("Jump");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_UP.ToString());
			}
			ShowTutorialInstructions(true, false);
			break;
		case 3:
			tutPhase = TutPhase.slide;
			animator.SetTrigger("Slide");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_DOWN.ToString());
			}
			// Cases 3, 4 and 5 all log this same level-3 event.
			if(Data.action.finishedTutorialLevel_3 == 0)
				{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_DOWN3.ToString());
				}
			ShowTutorialInstructions(true, false);
			break;
		case 4:
			tutPhase = TutPhase.shot;
			animator.SetTrigger("Shoot");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TAP_SHOOT.ToString());
			}
			if(Data.action.finishedTutorialLevel_3 == 0)
				{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_DOWN3.ToString());
				}
			ShowTutorialInstructions(true, false);
			break;
		case 5:
			tutPhase = TutPhase.doubleJump;
			animator.SetTrigger("Jump");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_UPBARREL.ToString());
			}
			if(Data.action.finishedTutorialLevel_3 == 0)
				{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_DOWN3.ToString());
				}
			ShowTutorialInstructions(true, false);
			break;
		case 6:
			// Cases 6 and 8 first freeze the player mid-air, so the next ContinueGame relaunches
			// it.
			DoubleJump_SwipeJumpPause();
			tutPhase = TutPhase.shot;
			animator.SetTrigger("Shoot");

			ShowTutorialInstructions(true, false);
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TAP_SHOOTBARREL.ToString());
			}
			break;
		case 7:
			tutPhase = TutPhase.swipeJump;
			animator.SetTrigger("Jump");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_UP2.ToString());
			}
			ShowTutorialInstructions(true, false);
			break;
		case 8:
			DoubleJump_SwipeJumpPause();
			tutPhase = TutPhase.swipeFromJump;
			animator.SetTrigger("SwipeR");
			if(Data.action.finishedTutorialLevel_1 == 0)
			{
				Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_SWIPE_RIGHTAIR.ToString());
			}
			ShowTutorialInstructions(true, false);
			break;
		}
	}

	public void PauseGame()
	{
		// Does nothing during the 0.2 s window after ContinueGame.
		if(canPause)
		{
			FollowMotionPath.instance.PauseGame();
			// Speed 0 freezes the player's pose; ContinueGame sets it back to 1.
			PlayerController.instance.animator.speed = 0f;
			
			blopshadowAnim.Stop();
			rain.Pause();
		}		
	}

	public void ContinueGame()
	{		
		TutorialTips.action.HideTip();
		PlayerController.instance.animator.speed = 1f;
		animator.SetTrigger("Finished");

		blopshadowAnim.Play();
		rain.Play();

		FollowMotionPath.instance.ResumeGame();
		// Path speed is set to 20 after every resume, whatever it was before.
		FollowMotionPath.instance.speed = 20f;

		ShowTutorialInstructions(false, false);

		// Clearing isKinematic turns physics back on before the impulse. With jumpPower 10, a
		// normal launch is 10 / 1.25 = 8 and a mega jump is 10 × 1.5 = 15.
		if(stopPlayer)
		{
			if(!isMegaJump)
			{
				PlayerController.instance.rigidbody.isKinematic = false;
				PlayerController.instance.rigidbody.AddForce(Vector3.up * (PlayerController.instance.jumpPower / 1.25f), ForceMode.Impulse);
			}
			else
			{				
				PlayerController.instance.rigidbody.isKinematic = false;
				PlayerController.instance.rigidbody.AddForce(Vector3.up * (PlayerController.instance.jumpPower * 1.5f), ForceMode.Impulse);
			}
		}
		
		canPause = false;
		stopPlayer = false;
		Invoke("CanPause", .2f);
		TutorialTips.action.HideTip();
	}

	/// <summary>
	/// Stores the flag in PlayerPrefs and in Data, then saves Data and sends it to the backend.
	/// </summary>
	public void FinishEventTutorial()
	{
		PlayerPrefs.SetInt("FinishedEventTutorial", 1);
		Data.action.finishedEventTutorial = 1;
		Data.action.SaveDataToPlayerPrefs();
		ParseBackend.instance.SaveData();
	}

	public void FinishTutorial()
	{
		isMegaJump = false;
		PlayerController.instance.isSliding = false;
		animator.SetTrigger("Finished");

		Data.action.isFirstPlay = false;
		tutPhase = TutPhase.none;
		
		// Completion is recorded only for level index 0 on map 1 or level index 2 on map 3; other
		// runs only reset the phase and player state.
		if(ProceruralTown.instance.lvlToLoad == 0 && Data.action.currentMap == 1)
		{
			PlayerPrefs.SetInt("FinishedTutorial", 1);
			Data.action.finishedTutorialLevel_1 = 1;
			MainGameManager.instance.isTutorialLevel_1 = false;
		}
		else if(ProceruralTown.instance.lvlToLoad == 2 && Data.action.currentMap == 3)
		{
			PlayerPrefs.SetInt("FinishedTutorial3", 1);
			Data.action.finishedTutorialLevel_3 = 1;
			MainGameManager.instance.isTutorialLevel_3 = false;
		}

		// Starts the obstacle timer only if it is not already running.
		if(!ObstacleManager.instance.isTimerEnabled)
					{
			ObstacleManager.instance.InitTimer();
		}
		
		if(Data.action.finishedTutorialLevel_1  == 0)
		{
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TRIGGER_SUCCESS.ToString());
		}
		if(Data.action.finishedTutorialLevel_3 == 0)
				{
			Flurry.FlurryController.instance.LogEvent(FlurryEventType.TUTORIAL_GAMEPLAY_TRIGGER_SUCCESS3.ToString());
				}
		FollowMotionPath.instance.StartUpdateMission();
	}

	/// <summary>
	/// Sets the same phase as ShowTutorial(4), but logs no event.
	/// </summary>
	void DoubleJumpDelayed()
	{
		tutPhase = TutPhase.shot;
		animator.SetTrigger("Shoot");
		ShowTutorialInstructions(true, false);
	}

	/// <summary>
	/// Unlike PauseGame, this ignores canPause and leaves shadow and rain running. Making the
	/// rigidbody kinematic holds the player in place and sets stopPlayer, so ContinueGame
	/// relaunches it.
	/// </summary>
	public void DoubleJump_SwipeJumpPause()
	{
		FollowMotionPath.instance.PauseGame();
		PlayerController.instance.animator.speed = 0f;
		PlayerController.instance.rigidbody.isKinematic = true;
		stopPlayer = true;
	}

	/// <summary>
	/// Freezes the body, then calls PauseGame, which still respects canPause.
	/// </summary>
	void StopPlayer()
	{
		PlayerController.instance.rigidbody.isKinematic = true;
		stopPlayer = true;
		PauseGame();
	}

	void CanPause()
	{
		canPause = true;
	}
}
