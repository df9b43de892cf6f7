/*
 * Drives the selfie shutter: InitShutter flashes, requests a near screenshot, takes control from
 * the player and queues the selfie action. While slow motion is on, Update copies the animator's
 * SlowMotion float into Time.timeScale, and Cancel hands control back.
 */
using UnityEngine;
using Flurry;

public class ShutterEvent : MonoBehaviour 
{
    public static ShutterEvent action;
	private Animator animator;
	public bool isSlowMotion;
	
	private void Start()
	{
        action = this;
		animator = GetComponent<Animator>();
	}

	public void InitShutter()
	{
		GameManager.action.Flash();
		TakeScreenshot.action.MakeScreenShot(3);
		PlayerController.CONTROL = false;
		PlayerController.instance.QueueAction("selfie");
        FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SELFIE.ToString());
		PlayerController.instance.isPhotoJumping = true;
	}

	public void InitSlowDown()
	{
		isSlowMotion = true;
	}
	
	public void EndSlowDown()
	{
		PlayerController.instance.isPhotoJumping = false;
		Cancel();
	}
	
	private void Update()
	{
		if(isSlowMotion == true)
		{
			Time.timeScale = animator.GetFloat("SlowMotion");
		}
	}
	
	public void Cancel()
	{
		PlayerController.CONTROL = true;
		isSlowMotion = false;
		// Restores the time scale from ComboMultiplierController rather than 1.
		Time.timeScale = Singleton<ComboMultiplierController>.Instance.modifiedTimeScale;
	}

	private void PlayFootLeftSound()
	{
		// Footsteps stay silent in a minigame, during the start boost or while the motion path is
		// paused.
		if(!PlayerController.IS_IN_MINIGAME && !StartBoost.isActivated && !FollowMotionPath.instance.isPaused)
		{
			SfxManager.action.PlaySound(37);
		}
	}
	
	private void PlayFootRightSound()
	{
		if(!PlayerController.IS_IN_MINIGAME && !StartBoost.isActivated && !FollowMotionPath.instance.isPaused)
		{
			SfxManager.action.PlaySound(38);
		}
	}
}
