/*
 * Tracks a combo count that player actions raise and idle time lowers, and turns it into a score
 * multiplier, a shield at one threshold, a faster game speed at another and a full damage bar at
 * 150. AddComboAction and the timed power-up path (AddComboPowerUp feeding UpdateComboPowerUp)
 * raise the count. Update lowers it and refreshes the UI, and UpdateComboEffects then applies or
 * removes the shield and time scale. comboPowerUpGoal is the combo a power-up is heading for,
 * drawn as white bars beside the solid ones. HandleComboShield spends the shield on a hit.
 */
using System.Collections;
using UnityEngine;
using Flurry;

public class ComboMultiplierController : Singleton<ComboMultiplierController>
{
	// Combo units each action adds (AddComboAction adds its argument to comboMultiplier).
	public enum ComboActionType { ZOMBIE_SHOOT = 1, ZOMBIE_MANHOLE = 1, OBSTACLE_SHOOT = 1, ZOMBIE_ROLL = 1 }
	public static class Type { public const int SplashDamage = 1, ZombieKill = 1, ZombieManholeKill = 1, RollingZombieKill = 1; }
	public GameObject [] debrisPiece;
	public UITweener comboTween;
	public UITweener comboBGTween;
	public UILabel comboAmountLabel;
	public UISprite comboRing;

	[SerializeField]
	private Transform gotShield3D;

	[SerializeField]
	private Transform gotSpeed3D;

	[SerializeField]
	private Transform gotDamage3D;

	[SerializeField]
	private TweenScale gotShieldUI;
	[SerializeField]
	private TweenAlpha gotShieldAlphaTweenUI;
	
	[SerializeField]
	private TweenScale gotSpeedUI;
	[SerializeField]
	private TweenAlpha gotSpeedAlphaTweenUI;

	[SerializeField]
	private TweenScale gotDamageUI;
	[SerializeField]
	private TweenAlpha gotDamageAlphaTweenUI;

	[HideInInspector]
	public bool isShieldEnabled;

	//main variable
	public int comboMultiplier = 0;

	//UI
	[SerializeField]
	private UISprite barShield;
	[SerializeField]
	public UISprite barGreen;

	[SerializeField]
	private UISprite barShieldWhite;
	[SerializeField]
	private UISprite barGreenWhite;

	[SerializeField]
	private UISprite barDoubleDamageWhite;
	
	[SerializeField]
	private UISprite barDamageSprite;

	[SerializeField]
	private UISprite frameDoubleDamageSprite;


	[SerializeField]
	private TweenAlpha[] overflowBars;
	
	[SerializeField]
	private Transform barGreenGlow;
	
	[SerializeField]
	private TweenAlpha barGreenGlowTweenAlpha;

	[SerializeField]
	private TweenAlpha barDoubleDamageGlowTweenAlpha;

	[SerializeField]
	private Transform scoreFloatingTextAnchor;
	
	[SerializeField]
	private GameObject scoreFloatingTextPrefab;
	
	[SerializeField]
	private Color scoreFloatingTextColor1;
	[SerializeField]
	private Color scoreFloatingTextColor2;
	[SerializeField]
	private Color scoreFloatingTextColor3;

	//Level Feature
	[SerializeField]
	private GameObject staticUIBG;

	//private variable
	private float comboTimer;
	/// <summary>
	/// Seconds since the last accepted combo gain or decay step; it sets both the minimum gap
	/// between gains and the decay timing.
	/// </summary>
	private float newComboIntervalTimer;

	private float comboPowerUpTimer;
	/// <summary>
	/// Power-up timer value at the last power-up tick; a new tick fires each time comboPowerUpTimer
	/// has fallen comboPowerUpIntervalToAddMul below it.
	/// </summary>
	private float lastComboPowerUpGiven;
	/// <summary>
	/// Combo value the running power-up is expected to reach.
	/// </summary>
	public int comboPowerUpGoal;

	/// <summary>
	/// True once decay has begun; this shortens later decay steps to comboGoingDownInterval and
	/// suppresses the threshold pop-ups.
	/// </summary>
	private bool isComboDecreasing = false;
	private bool isComboUIHidden = false;
	private bool isComboPowerUpActive = false;

	private bool isOverflowing;
	private bool reportedMaxCoombo;

	//Constants
	[SerializeField]
	private float increaseComboInterval = 0.01f;
	[SerializeField]
	private float comboDuration = 3f;
	[SerializeField]
	private float comboGoingDownInterval = 1f;
	[SerializeField]
	private float percentagePerComboUnit = .1f;

	[SerializeField]
	private int startShieldAt = 15;
	[SerializeField]
	private int startIncreasedDamageAt = 30;
	[SerializeField]
	private float maxIncreasedDamagePercentage = 0.2f;
	
	[SerializeField]
	private int startTimeScaleAt = 45;
	[SerializeField]
	private float maxTimeScalePercentage = 0.2f;

	[SerializeField]
	private float comboPowerUpTimerDuration = 10f;
	[SerializeField]
	private float comboPowerUpIntervalToAddMul = 0.5f;

	[HideInInspector]
	public float modifiedTimeScale = 1f;

	public int multiplier = 2;
	[HideInInspector]
	public int doubleDamageMultiplier = 2;
	
	/// <summary>
	/// Called from PlayerController when the player gets hit and 
	/// if isShieldEnabled is true
	/// </summary>
	public bool HandleComboShield(){
		// With a shield, the hit is absorbed: nearby objects are cleared, the combo drops to 0,
		// and UpdateComboEffects(true) removes the shield through LoseArmor(false). The return
		// value tells the caller whether the hit was absorbed.
		if(Singleton<ComboMultiplierController>.Instance.isShieldEnabled){
			PlayerController.instance.DestroyObjectAround();
			
			comboMultiplier = 0;	
			UpdateScoreMultiplierUI();			
			UpdateComboEffects(true);
			
			return true;
		}
		return false;
	}
	/// <summary>
	/// Example with defaults: combo 20 gives 0.1 * 20 + 2 = 4.
	/// </summary>
	public float GetComboScoreModifier()
	{
		return percentagePerComboUnit * comboMultiplier + multiplier;
	}

	public void UpdateScoreMultiplierUI()
	{
		float mul = percentagePerComboUnit * comboMultiplier + multiplier;

		// With the default multiplier of 2, the circle shows for any combo above 0.
		if (mul > 2.0f)
		{
			if (!GameManager.action.comboCircle.gameObject.activeSelf)
			{
				GameManager.action.comboCircle.gameObject.SetActive(true);
			}

			GameManager.action.scoreMultiplierTweenScale.PlayForward();
			// The label shows the modifier minus 1: combo 5 gives 2.5, shown as 1.5; combo 20
			// gives 4, shown as 3 because the format drops a zero decimal.
			GameManager.action.scoreMultiplierLabel.text = (mul-1.0f).ToString("#.#");
		}
		else
		{
			if (GameManager.action.comboCircle.gameObject.activeSelf)
			{
				GameManager.action.comboCircle.gameObject.SetActive(false);
			}
		}
	}

	public void ResetScoreMultiplierTweener()
	{
		GameManager.action.scoreMultiplierTweenScale.ResetToBeginning();
	}

	void Update () {
		// In a minigame the combo UI is hidden and the timers stop, but the checks below still run
		// on the frozen values.
		if(!PlayerController.IS_IN_MINIGAME){
			if(GameManager.action.currentMenu != GameManager.CurrentMenu.play){
				return;
			}
			
			// This is scaled time, so decay also speeds up once the combo raises the time scale.
			newComboIntervalTimer += Time.deltaTime;
			comboTimer -= Time.deltaTime;
			
			if(isComboPowerUpActive){
				comboPowerUpTimer -= Time.deltaTime;
				UpdateComboPowerUp();
			}
			
			if(isComboUIHidden){
				comboTween.gameObject.SetActive(true);
				isComboUIHidden = false;
			}
		}else{
			if(!isComboUIHidden){
				comboTween.gameObject.SetActive(false);
				isComboUIHidden = true;
			}
		}

		// At 150 or more, the damage bar and frame are filled and the analytics event is sent
		// once; the flag clears only when the combo falls below 150, so a later climb logs again.
		if(comboMultiplier >= 150)
		{
			if (!reportedMaxCoombo)
			{
				FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_MAXCOMBO.ToString());
				reportedMaxCoombo = true;
			}
			barDamageSprite.fillAmount = 1.0f;
			frameDoubleDamageSprite.fillAmount = 1.0f;
		}
		else if (comboMultiplier <= 150)
		{
			reportedMaxCoombo = false;
			barDamageSprite.fillAmount = 0.0f;
			frameDoubleDamageSprite.fillAmount = 0.0f;
		}

		// Decay example: a combo of 5 left idle drops to 4 after comboDuration (3 s), then loses
		// one each comboGoingDownInterval (1 s), reaching 0 at about 7 s, when the combo UI fades
		// out.
		if(newComboIntervalTimer > comboDuration || (isComboDecreasing && newComboIntervalTimer > comboGoingDownInterval)){
			comboMultiplier = Mathf.Max(0, comboMultiplier-1);
            newComboIntervalTimer = 0;
			isComboDecreasing = true;
            ResetComboTimer();

			if(comboMultiplier == 0)
                DisableComboMultiplier();

			UpdateScoreMultiplierUI();
            UpdateComboEffects();
		}else if(comboMultiplier == 0 && isShieldEnabled){
			UpdateComboEffects();
			UpdateScoreMultiplierUI();
		}

	}

	private void FixedUpdate()
	{
		UpdateComboUIBars();
	}
	
	public void UpdateComboPowerUp(){
		// Each tick takes one from the goal, and AddComboAction adds it back, so the goal holds
		// while the combo climbs toward it. Once the timer is at or below 0, the next check
		// cancels the power-up.
		if(lastComboPowerUpGiven - comboPowerUpTimer >= comboPowerUpIntervalToAddMul){
			
			lastComboPowerUpGiven = comboPowerUpTimer;
			
			if(comboPowerUpTimer > 0){
				comboPowerUpGoal--;
				AddComboAction(1);	
			}else{
				CancelComboPowerUp();
			}
		}
	}
	
	/// <summary>
	/// Example: a combo of 10 with no power-up running gives a goal of 10 + 10 / 0.5 = 30. The
	/// immediate gain below, plus one gain per 0.5 s tick of the 10 s timer, brings the combo to
	/// about 30.
	/// </summary>
	public void AddComboPowerUp(){
		isComboPowerUpActive = true;
		comboPowerUpTimer += comboPowerUpTimerDuration;
		//keep track of the current power up timer duration in this game element,
		//by moving it up by the power up duration we add
		lastComboPowerUpGiven += comboPowerUpTimerDuration;

		//add the goal with our new boost
		if(comboPowerUpGoal == 0){
			//add our current combo multiplier if the goal is 0
			comboPowerUpGoal += (comboMultiplier + (int) (comboPowerUpTimerDuration / comboPowerUpIntervalToAddMul));
		}else{
			//add our machine goal 
			comboPowerUpGoal += (int) (comboPowerUpTimerDuration / comboPowerUpIntervalToAddMul);
		}
		//decrementyou then add
		comboPowerUpGoal--;
		// The decrement above cancels the increment that AddComboAction makes while the power-up
		// is active.
		AddComboAction(1);
		
		if(comboPowerUpGoal <= 150){
			barGreenGlowTweenAlpha.ResetToBeginning();
		}


	}
	
	public void AddComboAction(int value){
		// A gain is accepted only when increaseComboInterval has passed since the last one or the
		// combo is 0, and never after the player is killed. Rejected calls still refresh the label
		// and comboTimer.
		if(newComboIntervalTimer >= increaseComboInterval || comboMultiplier == 0){
			if(!MainGameManager.IS_PLAYER_KILLED){
				if(comboMultiplier == 0){
					EnableComboMultiplier();
				}
				
				comboMultiplier += value;
				newComboIntervalTimer = 0;
				isComboDecreasing = false;
				
				comboBGTween.ResetToBeginning();
				comboBGTween.PlayForward();			
	
				if(isComboPowerUpActive){
					comboPowerUpGoal++;
				}

				UpdateScoreMultiplierUI();
				UpdateComboEffects();
			}
		}
		
		ResetComboTimer();
	}
	
	public void CancelComboPowerUp(){
		isComboPowerUpActive = false;
		comboPowerUpTimer = 0;
		comboPowerUpGoal = 0;
		barShieldWhite.fillAmount = 0;
		barGreenWhite.fillAmount = 0;

		barDoubleDamageWhite.fillAmount = 0.0f;
		frameDoubleDamageSprite.fillAmount = 0.0f;
		barDamageSprite.fillAmount = 0.0f;

		UpdateScoreMultiplierUI();
	}


	protected void SetGlowPosition(Vector3 worldPos)
	{
		Transform parent = barGreenGlow.parent;
		
		if (parent != null)
		{
			// The glow is snapped to whole units in the parent's space and moved only when its
			// position has changed.
			worldPos = parent.InverseTransformPoint(worldPos);
			worldPos.x = Mathf.Round(worldPos.x);
			worldPos.y = Mathf.Round(worldPos.y);
			worldPos.z = 0f;
			
			if (Vector3.Distance(barGreenGlow.localPosition, worldPos) > 0.001f)
			{
				barGreenGlow.localPosition = worldPos;

			}
		}
		else
		{
			if (Vector3.Distance(barGreenGlow.position, worldPos) > 0.00001f)
			{
				barGreenGlow.position = worldPos;
			}
		}
	}

	private void UpdateComboUIBars()
	{
		// White bars show the goal and solid bars the current combo, each split into a shield part
		// (0 to startShieldAt) and a green part (from there to 150). Combo 6 fills the shield bar
		// to 0.4; combo 42 fills green to (42 - 15 + 1) / 135, about 0.21.
		if (comboPowerUpGoal <= startShieldAt)
		{
			barShieldWhite.fillAmount = ( (float)comboPowerUpGoal / (float)startShieldAt );
			barGreenWhite.fillAmount = 0f;
		}
		else
		{
			barShieldWhite.fillAmount = 1f;
			barGreenWhite.fillAmount = ((comboPowerUpGoal-startShieldAt+1f) / (150-startShieldAt));
		}

		barShield.fillAmount = Mathf.Clamp01( ((float)comboMultiplier / (float)startShieldAt) );
		// Exactly at startShieldAt the green bar is forced empty, since the formula would give
		// 1/135.
		if (comboMultiplier == startShieldAt)
		{
			barGreen.fillAmount = 0f;
		}
		else
		{
			barGreen.fillAmount = Mathf.Clamp01( ((comboMultiplier-startShieldAt+1f) / (150-startShieldAt)) );
		}


		// The corners are inset by the sprite border and converted to world space. The glow sits
		// between the midpoint of corners 0 and 3 and the midpoint of corners 1 and 2, at the
		// white bar's fill fraction.
		Vector3[] worldCorners = barGreenWhite.localCorners;
		Vector4 border = barGreenWhite.border;
		worldCorners[0].x += border.x;
		worldCorners[1].x += border.x;
		worldCorners[2].x -= border.z;
		worldCorners[3].x -= border.z;
		worldCorners[0].y += border.y;
		worldCorners[1].y -= border.w;
		worldCorners[2].y -= border.w;
		worldCorners[3].y += border.y;
		Transform thisTransform = barGreenWhite.cachedTransform;
		for (int i = 0; i < 4; ++i)
		{
			worldCorners[i] = thisTransform.TransformPoint(worldCorners[i]);
		}
		Vector3 col1 = Vector3.Lerp(worldCorners[0], worldCorners[3], 0.5f);
		Vector3 col2 = Vector3.Lerp(worldCorners[1], worldCorners[2], 0.5f);
		SetGlowPosition(Vector3.Lerp(col1, col2, barGreenWhite.fillAmount));

		// Above 150, every overflow bar is shown and faded in once, keyed off the first bar's
		// active state; below 150 they are hidden, and exactly 150 leaves them as they are.
		// overflowBars needs at least one entry.
		if (comboMultiplier > 150 && (!overflowBars[0].gameObject.activeSelf))
		{
			if (!isOverflowing)
			{
				isOverflowing = true;
			}

			for (int i=0; i<overflowBars.Length; ++i)
			{
				overflowBars[i].gameObject.SetActive(true);
				overflowBars[i].ResetToBeginning();
				overflowBars[i].PlayForward();
			}
		}
		else if (comboMultiplier < 150 && (overflowBars[0].gameObject.activeSelf))
		{
			isOverflowing = false;
			for (int i=0; i<overflowBars.Length; ++i)
			{
				overflowBars[i].gameObject.SetActive(false);
			}
		}
	}

	public void UpdateComboEffects(bool isLoseShield = false)
	{
		if (GameManager.action.currentMenu != GameManager.CurrentMenu.play)
        {
            return;
        }

		// Threshold pop-ups fire only on the way up, when the combo lands exactly on startShieldAt
		// (15) or startTimeScaleAt (45).
		if(comboMultiplier == startShieldAt && !isComboDecreasing)
		{
				ShowOrHideShieldUIAnd3D();
				FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELD.ToString());
		}
		else if(comboMultiplier == startTimeScaleAt && !isComboDecreasing)
		{
			ShowOrHideTimeScaleUIAnd3D();
		}

		// While the start boost is on, the shield and speed changes below are skipped.
		if(StartBoost.isActivated)
		{
			if(comboMultiplier <= startShieldAt && isComboDecreasing)
			{
				gotShieldUI.gameObject.SetActive(false);
			}
				
			return;
		}

		if(comboMultiplier < startShieldAt){
			if(isShieldEnabled)
			{
				// A shield lost by decay logs the consumed event and calls LoseArmor(true); a hit
				// handled by HandleComboShield passes isLoseShield and uses LoseArmor(false).
				if(!isLoseShield)
				{
					FlurryController.instance.LogEvent(FlurryEventType.GAMEPLAY_TRIGGER_SHIELDCONSUMED.ToString());
					PlayerController.instance.LoseArmor(true);
				}
				else
				{
					PlayerController.instance.LoseArmor(false);
				}
				LoseShield();
			}
		}else{
			if(!isShieldEnabled && comboMultiplier >= startShieldAt){
				if(!StartBoost.isActivated)
					PlayerController.instance.ShowArmor();
				
				isShieldEnabled = true;			
				if(comboMultiplier == startShieldAt)
				{
					
					ShowOrHideShieldUIAnd3D();				
				}
			}
		}

		//Handle time scaling
		if(comboMultiplier < startTimeScaleAt)
		{ 
			//below startTimeScaleAt
			if (gotSpeedUI.gameObject.activeSelf)
			{
				gotSpeedUI.gameObject.SetActive(false);
				PlayerController.instance.speedFXComboGO.SetActive(false);
			}
			
			// A timeScale of 0 is left alone so a pause is not undone; only the stored value
			// resets.
			if(Time.timeScale == 0)
				modifiedTimeScale = 1;
			else{
				modifiedTimeScale = 1;
				Time.timeScale = modifiedTimeScale;
			}
		}
		else
		{ 
			// above startTimeScaleAt
			modifiedTimeScale = 1 +  Mathf.Clamp(((float) (comboMultiplier - (startTimeScaleAt-1)))/((float) (150-(startTimeScaleAt-1))) * maxTimeScalePercentage,0,maxTimeScalePercentage);
			
			// Speed rises linearly with the combo: 45 gives 1 + (1 / 106) * 0.2, about 1.002, and
			// 150 gives 1.2; higher combos stay at 1.2.
			Time.timeScale = modifiedTimeScale;
			
			if(comboMultiplier == startTimeScaleAt)
			{
				ShowOrHideTimeScaleUIAnd3D();
			}
		}
	}

	private void ShowOrHideTimeScaleUIAnd3D(bool PlayForward = true)
	{
		//doesnt have 3D object anymore for speed
		PlayerController.instance.speedFXComboGO.SetActive(true);
		gotSpeedUI.gameObject.SetActive(true);
		gotSpeedUI.ResetToBeginning();
		gotSpeedUI.PlayForward();
	}

	private void ShowOrHideShieldUIAnd3D(bool PlayForward = true)
	{

		if (!isComboDecreasing)
		{
			// The two shield tweens run back to back: the first over 0.1 s, the second after a 0.1
			// s delay over 0.25 s.
			PlayerController.instance.shieldTweenScale1.duration = 0.10f;
			PlayerController.instance.shieldTweenScale1.delay = 0.0f;
			PlayerController.instance.shieldTweenScale1.ResetToBeginning();
			PlayerController.instance.shieldTweenScale1.PlayForward();
			
			PlayerController.instance.shieldTweenScale2.duration = 0.25f;
			PlayerController.instance.shieldTweenScale2.delay = 0.10f;
			PlayerController.instance.shieldTweenScale2.ResetToBeginning();
			PlayerController.instance.shieldTweenScale2.PlayForward();
		}

		gotShieldUI.gameObject.SetActive(true);
		gotShieldUI.ResetToBeginning();
		gotShieldUI.PlayForward();
	}


	public void EnableComboMultiplier(){
		comboTween.gameObject.SetActive(true);
		TweenAlpha tween = (TweenAlpha) comboTween;
		tween.from = 0;
		tween.to = 1;
		// Fades alpha from 0 to 1 over 1 second.
		tween.duration = tween.to - tween.from;
		comboTween.ResetToBeginning();
		comboTween.PlayForward();
	}
	
	/// <summary>
	/// Clears the power-up goal and timer, runs the shield shrink tweens and drops the shield flag;
	/// the combo itself is left untouched.
	/// </summary>
	public void LoseShield(){
		comboPowerUpGoal = 0;
		comboPowerUpTimer = 0;
		PlayerController.instance.shieldTweenScale1.ResetToBeginning();
		PlayerController.instance.shieldTweenScale1.duration = 0.1f;
		PlayerController.instance.shieldTweenScale1.delay = 0.1f;
		PlayerController.instance.shieldTweenScale1.PlayForward();
		
		PlayerController.instance.shieldTweenScale2.duration = 0.1f;
		PlayerController.instance.shieldTweenScale2.delay = 0.0f;
		PlayerController.instance.shieldTweenScale2.PlayReverse();
		gotShieldUI.gameObject.SetActive(false);
		isShieldEnabled = false;
	}

	private IEnumerator DisableShield3DGO()
	{
		yield return new WaitForSeconds(0.35f);
	}

	public void DoubleCheckUIAfterStartBoost()
	{
		// Replays the pop-ups for thresholds already passed, since UpdateComboEffects returns
		// early while the start boost is active.
		if (comboMultiplier >= startShieldAt)
		{
			ShowOrHideShieldUIAnd3D(true);
		}

		if (comboMultiplier >= startTimeScaleAt)
		{
			ShowOrHideTimeScaleUIAnd3D(true);
		}
	}
	
	public void DisableComboMultiplier(){
		TweenAlpha tween = (TweenAlpha) comboTween;
		// Starts from the current alpha, so a fade-in still in progress doesn't jump.
		tween.SetStartToCurrentValue();
		tween.to = 0;
		tween.duration = tween.to - tween.from;
		comboTween.ResetToBeginning();
		comboTween.PlayForward();		
	}

	public void OnPlayerDied()
	{
		modifiedTimeScale = 1;
		comboMultiplier = 0;
		comboTween.ResetToBeginning();
		comboTween.gameObject.SetActive(false);
		staticUIBG.SetActive(false);
		
		//power up mode reset
		comboPowerUpGoal = 0;
		comboPowerUpTimer = 0f;
	}
	
	public void DisableGOAfterTween(){
		// Hides the combo UI only if the combo is still 0, so a combo restarted after the fade
		// began keeps it visible.
		if(comboMultiplier == 0){
			comboTween.gameObject.SetActive(false);
		}
	}
	
	private void ResetComboTimer(){
		// Also refreshes the combo count label, which is why every AddComboAction call ends here.
		comboAmountLabel.text = comboMultiplier + "";
		comboTimer = comboDuration;
	}
	
	public void AddScoreUI(int inScoreAmount){
		GameObject go = (GameObject) Instantiate(scoreFloatingTextPrefab,Vector3.zero,Quaternion.identity);
		go.transform.parent = scoreFloatingTextAnchor;
		go.transform.localScale = Vector3.one;
		UILabel label = go.GetComponent<UILabel>();
		label.text = "+ "+inScoreAmount;
		
		// With startShieldAt at 15, a combo up to 65 uses color 1, up to 115 uses color 2, and
		// anything above uses color 3.
		if(comboMultiplier <= 50 + startShieldAt){
			label.color = scoreFloatingTextColor1;
		}else if(comboMultiplier <= 100 + startShieldAt){
			label.color = scoreFloatingTextColor2;
		}else{
			label.color = scoreFloatingTextColor3;
		}
	}

	public void ShowComboBG()
	{
		staticUIBG.SetActive(true);
	}
}
