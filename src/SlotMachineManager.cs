/*
 * Runs a three-reel slot machine. Spin starts SpinControl, which draws a weighted prize from
 * slotPrize, tells each reel which pattern to stop on and times sounds and camera moves to the
 * reel stops. WinCheck then compares where the reels stopped and passes the pattern name,
 * "VideoAds" or "Nope" to GameManager. Prize IDs and reel pattern object names must match, because
 * reels look up their stop pattern by name and report that name back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Flurry;

public class SlotMachineManager : MonoBehaviour 
{
	public bool isPlaying = false;
	
	public Sprite[] 	slotPicture; // Pattern Sprites In Slot
	public SlotMachinePatternList slotList1;
	public SlotMachinePatternList slotList2;
	public SlotMachinePatternList slotList3;
	
	[SerializeField]
	[Space(12)]
	[Header("Slotmachine Chance")]
	private SlotMachinePatternPrize[] slotPrize; // Pattern index of object ints

	
	public Animation slotAnimation;
	public Animation cameraAnimation;
	
	private int playCount = 0;
	
	private int maximumPattern = 6; // max amount of pattern
	
	/// <summary>
	/// Growth factor for the gap between spin clicks; see PlaySound.
	/// </summary>
	[SerializeField]
	private float spinSpeedSound = 1.05f;

	/// <summary>
	/// Spin the slots
	/// </summary>
	public void Spin()
	{
		if(isPlaying == true)
		{
			return;
		}
		// Set before anything else so repeat taps return early; the log sends playCount before its
		// increment, so the first try reports 0.
		isPlaying = true;
		
		// Flurry Tracking
        FlurryController.instance.LogEvent(FlurryEventType.SLOTMACHINE_TAP_PLAY.ToString(), 
            new Dictionary<string, string>()
            {
            {"try_number", (playCount++).ToString() },
            {"level", Data.action.highestLevel.ToString()}
        });

		StartCoroutine(SpinControl());
	}
	
	public void ResetPlayCount()
	{
		playCount = 0;
	}
	
	/// <summary>
	/// Control the logics of Starting a spin.
	/// </summary>
	private IEnumerator SpinControl()
	{
		/* SOUND */
		StartCoroutine(LateDo(0.2f, delegate(){ SfxManager.action.PlaySound(73); }));
		/*******/
		
		slotAnimation.Play("Play");
		slotAnimation.PlayQueued("Waiting");
		yield return new WaitForSeconds(1.5f);
		
		/* SOUND */
		SfxManager.action.PlaySound(65);
		/*******/
		
		cameraAnimation.Play("SlotZoomIn");
		
		string prize1 = string.Empty;
		string prize2 = string.Empty;
		string prize3 = string.Empty;
		
		string prizeID = string.Empty;
		
		// Weighted pick over cumulative chances: with chances 0.2 and 0.3 first, a roll of 0.35
		// passes 0.2 but falls under 0.5, selecting entry 1.
		float random = Random.Range(0f,1f);
		float chance = 0;
		for(int i = 0; i < slotPrize.Length; i++)
		{
			chance += slotPrize[i].chance;
			if(random < chance)
			{
				prizeID = slotPrize[i].prizeID;
				break;
			}
		}
		
		// Entries 0 to 6 set all three reels to the same ID, forcing a win; entries 0 to 7 are
		// read, so slotPrize needs at least eight.
		if(prizeID == slotPrize[0].prizeID) //Apple
		{
			prize1 = prize2 = prize3 = slotPrize[0].prizeID;
		}
		if(prizeID == slotPrize[1].prizeID) //Cannon Ball
		{
			prize1 = prize2 = prize3 = slotPrize[1].prizeID;
		}
		if(prizeID == slotPrize[2].prizeID) //Hover Dash
		{
			prize1 = prize2 = prize3 = slotPrize[2].prizeID;
		}
		if(prizeID == slotPrize[3].prizeID) //Magnet
		{
			prize1 = prize2 = prize3 = slotPrize[3].prizeID;
		}
		if(prizeID == slotPrize[4].prizeID) //Potion
		{
			prize1 = prize2 = prize3 = slotPrize[4].prizeID;
		}
		if(prizeID == slotPrize[5].prizeID) //Milk
		{
			prize1 = prize2 = prize3 = slotPrize[5].prizeID;
		}
		if(prizeID == slotPrize[6].prizeID) //Banana
		{
			prize1 = prize2 = prize3 = slotPrize[6].prizeID;
		}
		// Entry 7 draws each reel independently from entries 0 to 6, so a matching set can still
		// occur and WinCheck then pays it.
		if(prizeID == slotPrize[7].prizeID) //Nothing
		{
			prize1 = RandomFrom(slotPrize[0].prizeID, slotPrize[1].prizeID, slotPrize[2].prizeID, slotPrize[3].prizeID, slotPrize[4].prizeID, slotPrize[5].prizeID, slotPrize[6].prizeID);
			prize2 = RandomFrom(slotPrize[0].prizeID, slotPrize[1].prizeID, slotPrize[2].prizeID, slotPrize[3].prizeID, slotPrize[4].prizeID, slotPrize[5].prizeID, slotPrize[6].prizeID);
			prize3 = RandomFrom(slotPrize[0].prizeID, slotPrize[1].prizeID, slotPrize[2].prizeID, slotPrize[3].prizeID, slotPrize[4].prizeID, slotPrize[5].prizeID, slotPrize[6].prizeID);
		}

		StartCoroutine(PlaySound(6.5f));
		
		// Reels stop 3, 4.5 and 6.5 seconds after starting; the waits below (3, 1.5, 2) play a
		// stop sound at each, though they use scaled time while reels use unscaled time.
		slotList1.StartSpin(prize1, 3f);
		slotList2.StartSpin(prize2, 4.5f);
		slotList3.StartSpin(prize3, 6.5f);
		
		yield return new WaitForSeconds(3f);

            /* SOUND */
            SfxManager.action.PlaySound(66);
		
		yield return new WaitForSeconds(1.5f);

            /* SOUND */
            SfxManager.action.PlaySound(66);

		yield return new WaitForSeconds(2f);
		
		/* SOUND */
		SfxManager.action.PlaySound(67);
		/*******/
		
		cameraAnimation.Play("SlotZoomOut");
		
		StartCoroutine(WinCheck());
		
	}

	/// <summary>
	/// Check if the player got prizes from spinning.
	/// </summary>
	public IEnumerator WinCheck()
	{
		// Reels report the pattern name they stopped on, so a match passes that name to
		// GameManager as the prize.
		if(slotList1.spinStopAt == slotList2.spinStopAt && slotList2.spinStopAt == slotList3.spinStopAt)
		{
			/* SOUND */
			SfxManager.action.PlaySound(69);
			/*******/
			
			slotAnimation.Play("Win");
			yield return new WaitForSeconds(1.4f);
			
			GameManager.action.SlotMachineGivePrize(slotList1.spinStopAt);
		}
		else
		{ 
			/* SOUND */
			SfxManager.action.PlaySound(71);
			/*******/
			
			Debug.Log("Video ads is available?: " + Adds.instance.isVideoRewardCached);
			float rand = Random.Range(0f,1f);
			// With a rewarded video cached, a losing spin still has a 20% chance (roll up to 0.2)
			// of a video-ad reward.
			if(Adds.instance.isVideoRewardCached && rand <= .2f)
			{
				slotAnimation.Play("Win");
				yield return new WaitForSeconds(1.4f);
				
				GameManager.action.SlotMachineGivePrize("VideoAds");
			}
			else
			{
				slotAnimation.Play("Lose");
				yield return new WaitForSeconds(1.8f);
				
				GameManager.action.SlotMachineGivePrize("Nope");
				
				// If no win and Flurry tracking
                FlurryController.instance.LogEvent(FlurryEventType.SLOTMACHINE_TRIGGER_RESULT.ToString(),
                    new Dictionary<string, string>()
                    {
                        {"success", "False"},
                        {"reward", "None"}
                    }
                );
			}
		}
	}
	
	/// <summary>
	/// Play the sound when spinning
	/// </summary>
	public IEnumerator PlaySound(float duration)
	{
		// Clicks start 0.05 s apart and each gap grows by spinSpeedSound, e.g. 0.05, 0.0525,
		// 0.0551 at 1.05, so the ticking slows down; unscaled time keeps it independent of
		// timeScale.
		float time = 0;
		float cd = 0;
		float nextcd = .05f;
		while(true)
		{
			if(cd > nextcd)
			{

                SfxManager.action.PlaySound(68);
                    
				nextcd *= spinSpeedSound;
				cd = 0;
			}
			
			cd += Time.unscaledDeltaTime;
			time += Time.unscaledDeltaTime;
			
			
			if(time > duration)
			{
				yield break;
			}
			
			yield return null;
		}
	}

	public static string RandomFrom(params string[] parameters)
	{
		// Integer Random.Range excludes the upper bound, so every argument is equally likely; at
		// least one is required.
		int index = Random.Range(0, parameters.Length);

		return parameters[index];
	}

	public static IEnumerator LateDo(float second, System.Action doAction)
	{
		yield return new WaitForSeconds(second);
		if (doAction != null)
		{
			doAction();
		}
	}

}

/// <summary>
/// One weighted slot outcome: prizeID must match a reel pattern name, and chance is its share of
/// the 0 to 1 roll.
/// </summary>
[System.Serializable]
public class SlotMachinePatternPrize
{
	[SerializeField]
	private string _patternID;
	public string prizeID
	{
		get
		{
			return _patternID;
		}
	}
	
	[SerializeField]
	private float _chance;
	public float chance
	{
		get
		{
			return _chance;
		}
	}
}

// Attach to a child object of spinning part.
public class SlotMachinePatternList : MonoBehaviour
{
	public bool isSpinning {get; private set;}
	
	public GameObject[] patterns;
	
	[SerializeField]
	private AnimationCurve bezier = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
	
	public float patternHeight = 128.0f;
	public string spinStopAt=  string.Empty;
	private float caps;
	
	private Transform _transform;



	private void Start()
	{
		caps = patternHeight * patterns.Length;
		_transform = transform;
	}
	
	public void StartSpin(string slotname, float time)
	{
		if(isSpinning)
		{
			return;
		}

		// Picks the last pattern whose object name equals slotname, or pattern 0 if none does.
		int patternIndex = 0;
		for (int i = 0; i < patterns.Length; i++)
		{
			if (patterns[i].name == slotname)
			{
				patternIndex = i;
			}
		}
		spinStopAt = patterns[patternIndex].name;

		// The target is the negated local y of the pattern, moving the reel so that pattern sits
		// at the reel's origin.
		StartCoroutine(StopSpin(_transform.localPosition.y, -patterns[patternIndex].transform.localPosition.y, time));
	}

	public IEnumerator StopSpin(float currentPos, float targetPos, float time)
	{
		// Travels twelve full strips past the target: with six 128-unit patterns caps is 768, so
		// the reel scrolls toward 9216 plus targetPos, wrapped back to at most caps each frame.
		float finalizeDist = caps * 12 + targetPos;
		float progression = 0;
		float count = 0;
		
		isSpinning = true;
		
		while(count / time < 1)
		{
			count += Time.unscaledDeltaTime;
			
			progression = Mathf.Lerp(currentPos, finalizeDist, Mathf.Clamp01(bezier.Evaluate(count / time)));
			
			while(progression > caps)
			{
				progression -= caps;
			}
			
			_transform.localPosition = Vector3.up * progression;
			
			yield return null;
		}
		
		_transform.localPosition = Vector3.up * targetPos;
		isSpinning = false;
	}
}
