/*
 * Runs the end-of-run reward screen as a chain of coroutines: OnEnable starts ShowRewardContent,
 * which plays the victory or defeat animation and then awaits, in turn, the reward, event, rank,
 * weapon-unlocked and stage-unlocked cards, each revealed by scrolling the shared UIScrollView.
 * Win or loss is read from the boss data of Data.action.currentMap, and a win also unlocks weapons
 * and advances currentMap and highestLevel. The isSkipAnimation flag is set by SkipAnime and
 * cleared by ResetUI. Most waits and loops check it, so the same sequence runs without frame
 * delays. Counters are animated by CountDownCoin and CountDownItemsSpecial, which rewrite label
 * text over many short ticks. Hide resets every group and deactivates the object, so the next
 * activation restarts the whole sequence.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZombieRush.Player;
using Setting;

public class RewardContent : MonoBehaviour {
    private const string PATH_ASSET = "UI/Reward/Widget - Reward";
    private const float extraMultiplier = 1.2f;
    /// <summary>
    /// Parameters for one AnimateRankProgressBar run. With isLevelUp the bar restarts at 0 and
    /// rises by endXp; otherwise it starts at currentXp and rises by endXp minus currentXp.
    /// isSmallNumbers selects fixed 0.01 increments instead of a fixed number of steps, and
    /// callback runs once the bar has finished.
    /// </summary>
    private struct LevelupAnimate{
        public float currentXp;
        public float endXp;
        public bool isLevelUp;
        public Action callback;
        public bool isSmallNumbers;

        public LevelupAnimate(float _currentXp, float _endXp, bool _isLevelUp, Action _callback, bool _isSmallNumbers) {
            this.currentXp = _currentXp;
            this.endXp = _endXp;
            this.isLevelUp = _isLevelUp;
            this.callback = _callback;
            this.isSmallNumbers = _isSmallNumbers;
        }
    }

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy. The static CountDownCoin reads isSkipAnimation
    /// through it, so CountDownCoin may only run while an instance is alive.
    /// </summary>
    public static RewardContent Instance;

    #region Parent transform of content

    [Header("HEADER TRANSFORM")]
    public Transform groupReward;
    public Transform groupRewardStage;
    public Transform groupRewardMission;
    public Transform groupRankProgress;
    public Transform groupEventProgress;
    public Transform groupItemsUnlock;
    public Transform groupStageUnlocked;
    public Transform groupVictory;
    public Transform groupDefeat;
    public Transform tapToContinueCollider;

    #endregion   

    #region Label Reference

    [Header("HEADER LABEL")]
    public UILabel tapToContinueLabel;

    [Header("REWARD LABEL")]
    public UILabel rewardHeaderLabel;
    public UILabel stageLabel;
    public UILabel stageItemLabel_1;
    public UILabel stageItemLabel_2;
    public UILabel stageItemLabel_3;

    [Header("REWARD SPRITE")]
    public UISprite missionItemSprite_1;
    public UISprite missionItemSprite_2;
    public UISprite missionItemSprite_3;
    public UISprite stageItemSprite_1;
    public UISprite stageItemSprite_2;
    public UISprite stageItemSprite_3;

    [Header("Mission Label")]
    public UILabel missionLabel;
    public UILabel missionItemLabel_1;
    public UILabel missionItemLabel_2;
    public UILabel missionItemLabel_3;

    [Header("Mission Sprite")]
    public UISprite missionRefreshSprite_1;
    public UISprite missionRefreshSprite_2;
    public UISprite missionRefreshSprite_3;

    [Header("Event Label")]
    public UILabel eventTitle;
    public UILabel eventCurrentProgress;
    public UILabel eventProgressCounter;

    [Header("Event ProgressBar")]
    public UISlider eventProgressSlider;

    [Header("RANK LABEL")]
    public UILabel rankHeaderLabel;
    public UILabel zombieKilledLabel;
    public UILabel zombieKilledValue;
    public UILabel killedNeedValue;
    public UILabel killedProgressValue;
    public UILabel nextKilledProgressValue;
    public UILabel currentRankValue;
    public UILabel endRankValue;

    [Header("RANK PROGRESS")]
    public UISlider rankBar;

    [Header("RANK SPRITE")]
    public UISprite progressBarSprite;

    [Header("ITEM UNLOCKED LABEL")]
    public UILabel itemUnlockedHeaderLabel;
    public UILabel weaponNameLabel;
    public UILabel weaponTypeLabel;
    public UILabel damageLabel;
    public UILabel rangeLabel;
    public UILabel durationLabel;
    public UILabel damageValue;
    public UILabel rangeValue;
    public UILabel durationValue;

    [Header("ITEM UNLOCKED SPRITE")]
    public UISprite weaponSprite;
    #endregion

    private readonly string[] weaponName = {"Eagle eye icon140", "Show stopper icon140", "Bulldozer icon140"};
    private readonly string[] weaponType = {string.Empty, string.Empty, string.Empty};
    private readonly string[] mapName = { "ZR_LevelSelection_CityDayHeader_Master",
        "ZR_LevelSelection_CityNightHeader_Master",
        "ZR_LevelSelection_BeachHeader_Master",
        "ZR_LevelSelection_ForestHeader_Master"};

    [Header("STAGE UNLOCKED LABEL")]
    public UILabel stageUnlockedLabel;
    public UILabel worldUnlockedLabel;
    public UILabel levelLabel;
    public UILabel levelValue;

    [Header("STAGE UNLOCKED SPRITE")]
    public UISprite stageBackgroundSprite;

    /// <summary>
    /// Local Y positions of the stage reward card. It sits at the top or bottom when a mission
    /// reward card shares the space, and at the centre when it does not.
    /// </summary>
    const float POS_REWARD_TOP = 8f;
    const float POS_REWARD_CENTER = -44f;
    const float POS_REWARD_BOTTOM = -128f;
   
    /// <summary>
    /// Y slots down the scroll view for the event, rank, item-unlocked and stage-unlocked groups.
    /// ShowRewardContent and ShowStageUnlockedPopup choose slots based on which groups appear.
    /// </summary>
    const float POSY_REWARD_INDEX_2 = -440f;  
    const float POSY_REWARD_INDEX_3 = -840f;
    const float POSY_REWARD_INDEX_4 = -1320f;
   
    /// <summary>
    /// Rank level compared with the current rank after the run. A higher current level means the
    /// player ranked up, which changes the rank animation, the rank popup and tap-to-continue.
    /// </summary>
    public static int lastRank;
    public Transform rankPopup;
    public UIButton skipper;
	/// <summary>
	/// Holds the running ShowRewardContent so that OnEnable can stop it before starting a fresh
	/// one, keeping two sequences from driving the same labels at once.
	/// </summary>
	private Coroutine couroutine;
	private UIScrollView scrollView;
	public Animator animatorController;

    private float lerpTimeMinimum = 1f;
    private float currentLerpTime;
    private float delayAnimation = 0.6f;
    /// <summary>
    /// Set by ShowItemUnlockedPopup and cleared by ResetUI. The layout code reads it to push the
    /// stage-unlocked card below the item card when both appear.
    /// </summary>
    private bool isShowWeaponUnlocked = false;
    public bool isSkipAnimation = false;
    
    /// <summary>
    /// True when the boss of the current map is killed. The index is currentMap - 1 because maps
    /// are counted from 1. The value depends on currentMap, so it must be read before the win path
    /// increments currentMap, or it would report the next map's boss.
    /// </summary>
    private bool IsPlayerWin
    {
        get
        {
            if (BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    void Awake() {
        Instance = this;
    }

	/// <summary>
	/// Caches the scroll view for SpringPanel in ShowRewardContent. On first enable OnEnable runs
	/// before Start, but the cached field is only used after several yields, by which time Start
	/// has run.
	/// </summary>
	void Start() {
		scrollView = GetComponentInChildren<UIScrollView>();
	}

    /// <summary>
    /// Each activation restarts the reward sequence. Stopping the previous coroutine first keeps an
    /// interrupted run from continuing alongside the new one.
    /// </summary>
    void OnEnable() {
		if (couroutine != null) {
			StopCoroutine (couroutine);
		}
		couroutine = StartCoroutine (ShowRewardContent ());
		if (!ZombieRush.Event.EventManager.IsHaveEvent ()) return;

		// [09 Oct 2014] - show progress of event.
		var currentEventData = Singleton<ZombieRush.Event.EventManager>.Instance.GetCurrentEventData ();
		var currentEventProgress = Singleton<ZombieRush.Event.EventManager>.Instance.GetCurrentProgress ();
		var cacheEventProgress = Singleton<ZombieRush.Event.EventManager>.Instance.GetCacheProgress ();	
		// Shows the progress gained this run (current minus cached), rounded and grouped with N0,
		// followed by the localized unit. For example, cached 40 and current 70 give "30" plus the
		// unit.
		eventCurrentProgress.text = Mathf.RoundToInt( currentEventProgress - cacheEventProgress ).ToString("N0") + " " + Language.Get(currentEventData.unitID,"static_Guis");
    }

    [ContextMenu("Show")]
    public IEnumerator ShowRewardContent()
    {
		SfxManager.action.MusicOnOff (false);
        // The user cannot scroll while cards are being revealed by MoveAbsolute. Scrolling is
        // turned back on near the end of the sequence.
        GetComponentInChildren<UIScrollView>().enabled = false;
        if (!IsPlayerWin)
        {
            groupDefeat.gameObject.SetActive(true);
            // The animator's Play parameter selects the intro: 1 for defeat, 0 for victory.
            animatorController.SetInteger("Play", 1);
            SfxManager.action.PlaySound(INDEX_SOUND.LOSE);
        }
        else
        {
            groupVictory.gameObject.SetActive(true);
            animatorController.SetInteger("Play", 0);
			SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        }
        // Without skipping, waits delayAnimation plus 1.5 seconds (2.1 s) to let the intro
        // animation play before the first card.
        yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation + 1.5f);
        yield return StartCoroutine(ShowRewardPopup());
		if (ZombieRush.Event.EventManager.IsHaveEvent ()) {
			yield return new WaitForSeconds(isSkipAnimation? 0 : delayAnimation);
			// When no weapon card has been shown, the rank group moves to the third slot and the
			// stage group further down, making room for the event card above them.
			if(!isShowWeaponUnlocked) {
				groupStageUnlocked.transform.localPosition = new Vector3(0.5f,-1240f,0f);
				groupRankProgress.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_3,0f);
			}
			yield return StartCoroutine (ShowEventCard ());
		} else {
			// Without an event, the rank, item-unlocked and stage-unlocked groups take slots two,
			// three and four in that order.
			groupRankProgress.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_2,0f);
			groupItemsUnlock.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_3,0f);
			groupStageUnlocked.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_4,0f);
		}

		yield return new WaitForSeconds(isSkipAnimation? 0 : delayAnimation);
        yield return StartCoroutine(ShowRankPopup());

		// Rank went up and animations are playing: the sequence stops here, and the rank popup is
		// shown by ShowRankPopup instead of the code below.
		if (Data.action.rank.GetCurrentRank ().level > lastRank && !isSkipAnimation) {
			yield break;
		}

        if (IsPlayerWin)
        {
            // Marks every weapon whose unlock level is at or below the highest level reached as
            // unlocked.
            for (int i = 0; i < Data.action.weapons.Length; i++)
            {
                if (Data.action.weaponUnlockLevel[i] <= Data.action.highestLevel)
                {
                    if(!Data.action.weapons[i].isUnlocked)
                        Data.action.weapons[i].isUnlocked = true;
                }
            }
            int currentMap = Data.action.currentMap;
            // Maps 1, 2 and 3 each select one weapon branch, and any other map gives 4, which no
            // branch handles, so no weapon card appears. The card is shown only if that weapon's
            // unlock level is not below highestLevel.
            int activeWeaponIndex = currentMap == 1 ? 1 : (currentMap == 2 ? 2 : (currentMap == 3 ? 3 : 4));
            if (activeWeaponIndex == 1)
            {
                // Map 1 shows weaponName[0] with the stats of weapons[1].
                if (Data.action.weaponUnlockLevel[0] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[0];
                    weaponTypeLabel.text = weaponType[0];
                    weaponNameLabel.text = Language.Get("shop_wep_name_1","static_Guis");
                    damageValue.text = Data.action.weapons[1].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[1].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[1].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }
            else if (activeWeaponIndex == 2)
            {
                // Map 2 shows weaponName[1] with the name key shop_wep_name_3 and the stats of
                // weapons[3].
                if (Data.action.weaponUnlockLevel[1] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[1];
                    weaponTypeLabel.text = weaponType[1];
                    weaponNameLabel.text = Language.Get("shop_wep_name_3","static_Guis");
                    damageValue.text = Data.action.weapons[3].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[3].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[3].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }
            else if (activeWeaponIndex == 3)
            {
                // Map 3 shows weaponName[2] with the name key shop_wep_name_2 and the stats of
                // weapons[2].
                if (Data.action.weaponUnlockLevel[2] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[2];
                    weaponTypeLabel.text = weaponType[2];
                    weaponNameLabel.text = Language.Get("shop_wep_name_2","static_Guis");
                    damageValue.text = Data.action.weapons[2].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[2].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[2].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }

            // Advances to the next map unless this is the last one. Only a map beyond the previous
            // highestLevel raises highestLevel and shows the stage-unlocked card, and map 40 skips
            // the card.
            if (Data.action.currentMap < Data.action.GetTotalAmountOfLevels())
            {
                Data.action.currentMap++;
                if (Data.action.currentMap > Data.action.highestLevel)
                {
                    Data.action.highestLevel = Data.action.currentMap;
                    if (Data.action.currentMap != 40)
                    {
                        yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                        yield return StartCoroutine(ShowStageUnlockedPopup());
                    }
                }
            }
        }
        else
        {
            // On a loss the current map's boss kill count goes back to 0 and the kills needed are
            // restored to their initial value, so the boss stage starts over, and the boss-stage
            // flag is cleared.
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill =
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKillInit;
            GameManager.action.isBossStage = false;
        }
        
        yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
        // Skipped runs never scrolled step by step, so the panel springs directly to a position
        // taken from a group's local Y times a factor. The case depends on which of the stage,
        // item and event groups are active.
        if (isSkipAnimation)
        {
        	GameObject selection = null;
			if(groupStageUnlocked.gameObject.activeInHierarchy && groupItemsUnlock.gameObject.activeInHierarchy)
            {
                selection = groupStageUnlocked.gameObject;
				Vector3 positionToScroll = new Vector3(0f, selection.transform.localPosition.y * -0.72f, 0f);
				SpringPanel.Begin(scrollView.gameObject, positionToScroll, 5f);
            }
			
			if(!groupItemsUnlock.gameObject.activeInHierarchy && groupStageUnlocked.gameObject.activeInHierarchy)
			{
				selection = groupItemsUnlock.gameObject;
				Vector3 positionToScroll = new Vector3(0f, selection.transform.localPosition.y * -0.44f, 0f);
				SpringPanel.Begin(scrollView.gameObject, positionToScroll, 5f);
			}

			if(groupEventProgress.gameObject.activeInHierarchy && groupStageUnlocked.gameObject.activeInHierarchy && !groupItemsUnlock.gameObject.activeInHierarchy)
			{
				selection = groupItemsUnlock.gameObject;
				Vector3 positionToScroll = new Vector3(0f, selection.transform.localPosition.y * -0.72f, 0f);
				SpringPanel.Begin(scrollView.gameObject, positionToScroll, 5f);
			}
			
			if(groupEventProgress.gameObject.activeInHierarchy && !groupStageUnlocked.gameObject.activeInHierarchy && !groupItemsUnlock.gameObject.activeInHierarchy)
			{
				selection = groupItemsUnlock.gameObject;
				Vector3 positionToScroll = new Vector3(0f, selection.transform.localPosition.y * -0.44f, 0f);
				SpringPanel.Begin(scrollView.gameObject, positionToScroll, 5f);
			}
        }
        skipper.gameObject.SetActive(false);
		// After a rank-up, tap-to-continue stays hidden and its collider stays off, so the screen
		// cannot be dismissed from here.
		if (Data.action.rank.GetCurrentRank ().level > lastRank) {
			tapToContinueLabel.gameObject.SetActive (false);
			tapToContinueCollider.collider.enabled = false;
		}
		else
		{
			tapToContinueLabel.gameObject.SetActive(true);
			tapToContinueCollider.collider.enabled = true;
		}
        GetComponentInChildren<UIScrollView>().enabled = true;
        yield return new WaitForSeconds(0.3f);

		// Shows the rank popup for a skipped rank-up. The non-skipped rank-up popup is opened by
		// ShowRankPopup.
		rankPopup.gameObject.SetActive (Data.action.rank.GetCurrentRank ().level > lastRank && isSkipAnimation);
    }
    
    private IEnumerator ShowRewardPopup()
    {
        // Eyeballs earned this run are the current token total minus GameManager.action.InitEyes.
        // Coins are read here, before the mission rewards are added below.
        int eyeballCount = Data.action.slotTokenAmout - GameManager.action.InitEyes;
        int currentCoins = Data.action.currentCoins;
		// With a mission reward the mission card takes the top position and the stage card moves
		// to the bottom. Otherwise the mission card is hidden and the stage card is centred.
		if (ZombieRush.Mission.MissionManager.instance.IsHaveReward ())
		{
			groupRewardMission.gameObject.SetActive(true);
			groupRewardMission.localPosition = new Vector3(0f,POS_REWARD_TOP);
			groupRewardStage.localPosition = new Vector3(0f,POS_REWARD_BOTTOM);

			// Every mission label and refresh sprite starts hidden. Only the slots filled by the
			// loop below get re-enabled.
			missionItemLabel_1.enabled = false;
			missionItemLabel_2.enabled = false;
			missionItemLabel_3.enabled = false;
			missionRefreshSprite_1.enabled = false;
			missionRefreshSprite_2.enabled = false;
			missionRefreshSprite_3.enabled = false;

			// Mission reward
			var rewards = Singleton<ZombieRush.Player.RewardManager>.Instance.GetReward (RewardSource.Mission, ZombieRush.Mission.MissionManager.instance.PopRewardStack ());
			// The rewards are credited to the player before they are displayed.
			RewardManager.AddReward (RewardSource.Mission, rewards, false, true);
			for (int i = 0; i < rewards.Length; i++) {
				var missionReward = rewards [i];
				var rewardSpriteName = string.Empty;
				switch (missionReward.type) {
					case RewardType.Coin:
						rewardSpriteName = "ACoinIcon";
						break;
					case RewardType.Fuel:
						rewardSpriteName = "fuel";
						break;
					case RewardType.StartBoost:
						rewardSpriteName = "Boost icon140";
						break;
					case RewardType.Energy:
						rewardSpriteName = "a190Icon";
						break;
					case RewardType.Nuke:
						rewardSpriteName = "Nuke icon140";
						break;
					case RewardType.Eyeball:
						rewardSpriteName = "Token icon";
						break;
					case RewardType.Ammo:
						rewardSpriteName = "BulletIcon";
						break;
				}

				UILabel rewardLabel;
				UISprite rewardIconSprite;
				UISprite ammoRefreshSprite;
				// Reward 0 uses slot 1 and reward 1 uses slot 2. Every later reward uses slot 3,
				// so a fourth reward would overwrite the third.
				if (i == 0) {
					rewardLabel = missionItemLabel_1;
					rewardIconSprite = missionItemSprite_1;
					ammoRefreshSprite = missionRefreshSprite_1;
				}
				else if (i == 1) {
					rewardLabel = missionItemLabel_2;
					rewardIconSprite = missionItemSprite_2;
					ammoRefreshSprite = missionRefreshSprite_2;
				}
				else {
					rewardLabel = missionItemLabel_3;
					rewardIconSprite = missionItemSprite_3;
					ammoRefreshSprite = missionRefreshSprite_3;
				}
				
				// The amount label hides only for an Ammo reward of amount 0. The refresh sprite
				// shows in its place.
				rewardLabel.enabled = !missionReward.type.Equals(RewardType.Ammo) || missionReward.amount != 0 ;
				ammoRefreshSprite.enabled = !rewardLabel.enabled;
				rewardIconSprite.spriteName = rewardSpriteName;
				if( rewardLabel.enabled) {
					rewardLabel.text = "0";
					rewardLabel.text = missionReward.amount.ToString();
				}
			}
			
			// Icons are shown only for slots that received a reward. For example, two rewards
			// leave the third icon hidden.
			missionItemSprite_1.enabled = rewards.Length >= 1;
			missionItemSprite_2.enabled = rewards.Length >= 2;
			missionItemSprite_3.enabled = rewards.Length >= 3;
		}
		else
		{
			groupRewardMission.gameObject.SetActive(false);
			groupRewardStage.localPosition = new Vector3(0f,POS_REWARD_CENTER);
		}

		// Plays the count-up sound only when the coin counter will animate. CountDownCoin sets
		// values under 10 at once and never calls its callback, so the sound would never be
		// stopped.
		if (Data.action.currentCoins >= 10)
        	SfxManager.action.PlaySound (INDEX_SOUND.DATA_COUNT_UP);

		// Both counters run without being awaited, so the reward card and its sound start at the
		// same moment.
		StartCoroutine (CountDownCoin (stageItemLabel_1, currentCoins, () => 
		                                       {
		                                            SfxManager.action.StopSound(INDEX_SOUND.DATA_COUNT_UP);
		                                            SfxManager.action.PlaySound(INDEX_SOUND.DATA_CONFIRM_COUNT_UP);
		                                       }));
		StartCoroutine (CountDownCoin (stageItemLabel_3, eyeballCount, null));
		
		groupReward.gameObject.SetActive(true);
		SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        yield return new WaitForSeconds(isSkipAnimation? 0 : 0.3f);
    }

    /// <summary>
    /// Event card: fills the event bar and counters from the cached progress to the current
    /// progress. For example, cached 40, current 70 and maximum 100 move the slider from 0.4 to
    /// 0.7, the counter from 40 to 70, and the gained label from 0 to 30.
    /// </summary>
    IEnumerator ShowEventCard(){
		// [09 Oct 2014] - show progress of event.
		var currentEventData = Singleton<ZombieRush.Event.EventManager>.Instance.GetCurrentEventData ();
		var currentEventProgress = Singleton<ZombieRush.Event.EventManager>.Instance.GetCurrentProgress ();
		var cacheEventProgress = Singleton<ZombieRush.Event.EventManager>.Instance.GetCacheProgress ();
		var eventCacheSliderProgress = (float)cacheEventProgress/currentEventData.maxObjectiveAmount;
		var deltaProgress = currentEventProgress - cacheEventProgress;
		var deltaSliderProgress = (float)deltaProgress/currentEventData.maxObjectiveAmount;
		var expectedBarValue = (float)currentEventProgress/currentEventData.maxObjectiveAmount;

		// [09 Oct 2014] - set progress label
		eventTitle.text = Language.Get(currentEventData.titleID,"static_Guis");
		eventCurrentProgress.text = "0 " + Language.Get(currentEventData.unitID,"static_Guis");
		eventProgressCounter.text = cacheEventProgress.ToString("N0")+"/"+currentEventData.maxObjectiveAmount.ToString("N0");
		
		// [09 Oct 2014] - set progress bar
		eventProgressSlider.value = eventCacheSliderProgress;

        float step = 0.03f;
        float currentValue = 0f;
        // Scrolls the view by 0.03 per frame until the total passes 0.216: eight frames moving
        // 0.24. When skipping, the loop ends at once without moving.
        while (currentValue < 0.216f)
        {
            currentValue += step;
            if (isSkipAnimation)
            {

            }
            else
            {
                yield return null;
                groupEventProgress.GetComponentInParent<UIScrollView>().MoveAbsolute(new Vector3(0f, step, 0f));
            }
        }
        groupEventProgress.gameObject.SetActive(true);
        SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        yield return new WaitForSeconds(isSkipAnimation? 0 : 0.3f);

		// Animates over one second of Time.deltaTime. elapseRatio is clamped to 1 so the last
		// frame cannot overshoot, and skipping breaks out after the first frame.
		if (deltaProgress > 0) {
			SfxManager.action.PlaySound(INDEX_SOUND.ZOMBIE_KILLED);
			var startTime = Time.time;
			var currentTime = startTime;
			var endTime = startTime + 1f;
			do {
				var deltaTimePerFrame = Time.deltaTime;
				currentTime += deltaTimePerFrame;
				var elapseRatio = Mathf.Min((currentTime-startTime)/1f,1f);
				eventCurrentProgress.text = Mathf.RoundToInt(deltaProgress*elapseRatio).ToString("N0") + " " + Language.Get(currentEventData.unitID,"static_Guis");
				eventProgressCounter.text = (cacheEventProgress+(deltaProgress*elapseRatio)).ToString("N0")+"/"+currentEventData.maxObjectiveAmount.ToString("N0");
				eventProgressSlider.value = eventCacheSliderProgress + (deltaSliderProgress*elapseRatio);

                if (isSkipAnimation)
                {
                    break;
                }
				yield return 0;
			} while (currentTime < endTime);
		}

		// Writes the exact final values whether the animation ran, was skipped or was bypassed
		// because no progress was gained.
		eventCurrentProgress.text = Mathf.RoundToInt(deltaProgress).ToString("N0") + " " + Language.Get(currentEventData.unitID,"static_Guis");
		eventProgressCounter.text = currentEventProgress.ToString("N0")+"/"+currentEventData.maxObjectiveAmount.ToString("N0");
		eventProgressSlider.value = expectedBarValue;
        yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
    }

    private IEnumerator ShowRankPopup()
    {
        ZombieRush.Player.Rank currentRank = Data.action.rank.GetCurrentRank();
        int nextRank = Data.action.rank.GetNextRankLevel();
        float nextKillRequired = Data.action.rank.GetNextKillsRequire();
        int zombieKilled = RankData.GetZombieKillEachRun();
        int currentKillCount = Data.action.rank.GetZombieKillCount();
        // beforeKillCount is the total before this run, for example 80 total and 30 this run give
        // 50. Fractions of nextKillRequired position the bar before and after the run.
        int beforeKillCount = Mathf.Abs(currentKillCount - zombieKilled);
        // In the rank-up case the bar starts at killRequire minus the kills before the run. For
        // example, killRequire 100 and 30 before give 70, or 0.7 of the bar.
        int currentValueRank = currentRank.killRequire - beforeKillCount;
        float percLevelUp = (float)currentValueRank / currentRank.killRequire;
        float beforePerc = beforeKillCount / nextKillRequired;
		float currentPerc = currentKillCount / nextKillRequired;

        float step = 0.03f;
		float currentValue = 0f;
        // Scrolls 0.03 per frame until past 0.396: fourteen frames, 0.42 in total.
        while (currentValue < 0.396f)
        {
            currentValue += step;
            if (isSkipAnimation)
            {

            }
            else
            {
                yield return null;
                groupRankProgress.GetComponentInParent<UIScrollView>().MoveAbsolute(new Vector3(0f, step, 0f));
            }
        }
        zombieKilledValue.text = (0f).ToString();
        groupRankProgress.gameObject.SetActive(true);
		SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        zombieKilledValue.text = zombieKilled.ToString();

        // Rank-up path: the bar fills from percLevelUp to full while the counter climbs. The
        // callback then shows the new rank, resets the counter to 0, counts up to the current kill
        // count and refills the bar from 0 to currentPerc.
        if (currentRank.level > lastRank)
        {            
            killedProgressValue.text = currentValueRank.ToString();
            rankBar.value = percLevelUp;
            endRankValue.text = (nextRank - 1).ToString();
			nextKilledProgressValue.text = "/" + currentRank.killRequire;
			
			yield return new WaitForSeconds(0.3f);
            if (zombieKilled > 0)
            {
                // Counts up from the label's 70 by the 30 kills before the run to 100 in the
                // example. The callback then writes killRequire exactly.
                StartCoroutine(CountDownItemsSpecial(killedProgressValue, beforeKillCount,
								() => 
								{
									killedProgressValue.text = currentRank.killRequire.ToString();
								}));
				SfxManager.action.PlaySound(INDEX_SOUND.ZOMBIE_KILLED);
            }
			
			// Awaited, so the popup logic below runs only after the full bar and its callback. The
			// callback itself starts the second bar animation without awaiting it.
			yield return StartCoroutine("AnimateRankProgressBar", new LevelupAnimate(percLevelUp, 1f, false,
				() => {
					killedProgressValue.text = "0";
					currentRankValue.text = currentRank.level.ToString();
					endRankValue.text = nextRank.ToString();
					if(zombieKilled > 0)
					{
						StartCoroutine(CountDownItemsSpecial(killedProgressValue, currentKillCount, 
					                                     		() => 
						                                        {
																	killedProgressValue.text = currentKillCount.ToString();
																	SfxManager.action.StopSound(INDEX_SOUND.ZOMBIE_KILLED);
																}));
					}
					nextKilledProgressValue.text = "/" + nextKillRequired;
					StartCoroutine("AnimateRankProgressBar", new LevelupAnimate(0f, currentPerc, true,null, currentKillCount <= 20));
				}, beforeKillCount <= 50));
        }
        else
        {
            nextKilledProgressValue.text = "/" + nextKillRequired;
            killedProgressValue.text = beforeKillCount.ToString();
            rankBar.value = beforePerc;
            currentRankValue.text = currentRank.level.ToString();
            endRankValue.text = nextRank.ToString();
            yield return new WaitForSeconds(0.3f);
            if (zombieKilled > 0)
            {
				SfxManager.action.PlaySound(INDEX_SOUND.ZOMBIE_KILLED);
                
                StartCoroutine(CountDownItemsSpecial(killedProgressValue, zombieKilled,
								() =>
								{
									killedProgressValue.text = currentKillCount.ToString();
									SfxManager.action.StopSound(INDEX_SOUND.ZOMBIE_KILLED);
								}));
            }

            // Not awaited. The callback pins the bar and sprite fill to currentPerc after the
            // stepped animation, whose sum can differ slightly.
            StartCoroutine("AnimateRankProgressBar", new LevelupAnimate(beforePerc, currentPerc, false,
												() => {
													rankBar.value = currentPerc;
													progressBarSprite.fillAmount = currentPerc;
												}, zombieKilled <= 20));
        }
        // When skipping, the bar is set to its final value at once, since the started animations
        // finish in the same frame.
        if (isSkipAnimation)
        {
            rankBar.value = currentPerc;
        }
        yield return new WaitForSeconds(isSkipAnimation? 0: delayAnimation);
		rankPopup.gameObject.SetActive (currentRank.level > lastRank && !isSkipAnimation);
    }

    /// <summary>
    /// Shows the weapon card and scrolls 0.03 per frame until past 0.576: twenty frames, 0.6 in
    /// total. The flag set first tells later layout code that the card exists.
    /// </summary>
    private IEnumerator ShowItemUnlockedPopup()
    {
        isShowWeaponUnlocked = true;
        groupItemsUnlock.gameObject.SetActive(true);
        SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        float step = 0.03f;
        float currentValue = 0f;
        while (currentValue < 0.576f)
        {
            currentValue += step;
            if (isSkipAnimation)
            {

            }
            else
            {
                yield return null;                                
                groupItemsUnlock.GetComponentInParent<UIScrollView>().MoveAbsolute(new Vector3(0f, step, 0f));
            }
        }        
    }

    private IEnumerator ShowStageUnlockedPopup()
    {
        worldUnlockedLabel.gameObject.SetActive(false);
        // Places the stage card under whichever cards were shown. With an event, the layout
        // depends on whether the weapon and event cards are active; without one, the stage card
        // takes the slot after the weapon card, or the weapon card's slot when it did not appear.
        if (ZombieRush.Event.EventManager.IsHaveEvent())
        {
            if (isShowWeaponUnlocked && groupEventProgress.gameObject.activeInHierarchy)
            {
                groupRankProgress.transform.localPosition = new Vector3(0.5f, POSY_REWARD_INDEX_3, 0f);
                groupItemsUnlock.transform.localPosition = new Vector3(0.5f, -1240f, 0f);
                groupStageUnlocked.transform.localPosition = new Vector3(0f, -1640f, 0f);
            }
            else if (!groupEventProgress.gameObject.activeInHierarchy)
            { 
				groupRankProgress.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_2,0f);
				groupItemsUnlock.transform.localPosition = new Vector3(0.5f,POSY_REWARD_INDEX_3,0f);
				groupStageUnlocked.transform.localPosition = new Vector3(0f,-1240f,0f);
            }
        }
        else
        {
            if (isShowWeaponUnlocked)
            {
                groupStageUnlocked.transform.localPosition = new Vector3(0f, -1240f, 0f);
            }
            else
            {
                groupStageUnlocked.transform.localPosition = new Vector3(0f, POSY_REWARD_INDEX_3, 0f);
            }
        }		
        // Every ten maps form one world. The background comes from mapName and the level shown is
        // the position within the world, for example map 23 gives mapName[2] and level 3. Maps 11,
        // 21 and 31 also show the new world's name. Maps above 40 leave the sprite and level
        // unchanged.
        if (Data.action.currentMap < 11)
        {
            stageBackgroundSprite.spriteName = mapName[0];
            levelValue.text = Data.action.currentMap.ToString();
        }
        else if (Data.action.currentMap < 21)
        {
            if (Data.action.currentMap == 11)
            {
                worldUnlockedLabel.text = Language.Get("levelselection_environment_name2", "static_Guis");
                worldUnlockedLabel.gameObject.SetActive(true);
            }
            stageBackgroundSprite.spriteName = mapName[1];
            levelValue.text = (Data.action.currentMap - 10).ToString();
        }
        else if (Data.action.currentMap < 31)
        {
            if (Data.action.currentMap == 21)
            {
                worldUnlockedLabel.text = Language.Get("levelselection_environment_name3", "static_Guis");
                worldUnlockedLabel.gameObject.SetActive(true);
            }
            stageBackgroundSprite.spriteName = mapName[2];
            levelValue.text = (Data.action.currentMap - 20).ToString();
        }
        else if (Data.action.currentMap < 41)
        {
            if (Data.action.currentMap == 31)
            {
                worldUnlockedLabel.text = Language.Get("levelselection_environment_name4", "static_Guis");
                worldUnlockedLabel.gameObject.SetActive(true);
            }
            stageBackgroundSprite.spriteName = mapName[3];
            levelValue.text = (Data.action.currentMap - 30).ToString();
        }
        groupStageUnlocked.gameObject.SetActive(true);
        SfxManager.action.PlaySound(INDEX_SOUND.REWARD);

        float step = 0.03f;
        float currentValue = 0f;
        // Scrolls 0.03 per frame until the total passes 0.48.
        while (currentValue < 0.48f)
        {
            currentValue += step;
            if (isSkipAnimation)
            {

            }
            else
            {
                yield return null;
                groupStageUnlocked.GetComponentInParent<UIScrollView>().MoveAbsolute(new Vector3(0f, step, 0f));
            }
        }
    }

    public void Hide()
    {
        ResetUI();
    }

    /// <summary>
    /// Repeats the win or loss steps of ShowRewardContent from the weapon unlock onward, followed
    /// by tap-to-continue and re-enabled scrolling. Running both sequences on one run would unlock
    /// and advance the map twice.
    /// </summary>
    public IEnumerator ContinueCoroutine()
    {
        if (IsPlayerWin)
        {
            for (int i = 0; i < Data.action.weapons.Length; i++)
            {
                if (Data.action.weaponUnlockLevel[i] <= Data.action.highestLevel)
                {
                    if (!Data.action.weapons[i].isUnlocked)
                        Data.action.weapons[i].isUnlocked = true;
                }
            }
            int currentMap = Data.action.currentMap;
            int activeWeaponIndex = currentMap == 1 ? 1 : (currentMap == 2 ? 2 : (currentMap == 3 ? 3 : 4));
            if (activeWeaponIndex == 1)
            {
                if (Data.action.weaponUnlockLevel[0] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[0];
                    weaponTypeLabel.text = weaponType[0];
                    weaponNameLabel.text = Language.Get("shop_wep_name_1", "static_Guis");
                    damageValue.text = Data.action.weapons[1].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[1].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[1].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }
            else if (activeWeaponIndex == 2)
            {
                if (Data.action.weaponUnlockLevel[1] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[1];
                    weaponTypeLabel.text = weaponType[1];
                    weaponNameLabel.text = Language.Get("shop_wep_name_3", "static_Guis");
                    damageValue.text = Data.action.weapons[3].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[3].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[3].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }
            else if (activeWeaponIndex == 3)
            {
                if (Data.action.weaponUnlockLevel[2] >= Data.action.highestLevel)
                {
                    weaponSprite.spriteName = weaponName[2];
                    weaponTypeLabel.text = weaponType[2];
                    weaponNameLabel.text = Language.Get("shop_wep_name_2", "static_Guis");
                    damageValue.text = Data.action.weapons[2].dmgBonus[0].ToString();
                    rangeValue.text = Data.action.weapons[2].rangeBonus[0].ToString();
                    durationValue.text = Data.action.weapons[2].timeBonus[0].ToString();
                    yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                    yield return StartCoroutine(ShowItemUnlockedPopup());
                }
            }

            if (Data.action.currentMap < Data.action.GetTotalAmountOfLevels())
            {
                Data.action.currentMap++;
                if (Data.action.currentMap > Data.action.highestLevel)
                {
                    Data.action.highestLevel = Data.action.currentMap;
                    if (Data.action.currentMap != 40)
                    {
                        yield return new WaitForSeconds(isSkipAnimation ? 0 : delayAnimation);
                        yield return StartCoroutine(ShowStageUnlockedPopup());
                    }
                }
            }
        }
        else
        {
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesKilled = 0;
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKill =
            BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKillInit;
            GameManager.action.isBossStage = false;
        }

        yield return new WaitForSeconds(isSkipAnimation ? 0 : 0.3f);
        tapToContinueLabel.gameObject.SetActive(true);
        // The label is always shown here, but the collider is enabled only when the rank went up.
        tapToContinueCollider.collider.enabled = (Data.action.rank.GetCurrentRank().level > lastRank);
        GetComponentInChildren<UIScrollView>().enabled = true;
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Moves rankBar in fixed increments, then calls the callback. Small-number mode adds 0.01 per
    /// 0.01 s until the span is covered, for example a span of 0.15 takes about 16 ticks. Otherwise
    /// it adds a thirtieth of the span on each pass of a loop from 0 to 0.3 in 0.01 steps, about 30
    /// passes depending on float rounding.
    /// </summary>
    private IEnumerator AnimateRankProgressBar(LevelupAnimate _levelupAnimate) {
		float value = 0f;
		if(_levelupAnimate.isLevelUp)
		{
			value = _levelupAnimate.endXp;
			rankBar.value = 0f;
		}
		else
		{
			value = _levelupAnimate.endXp - _levelupAnimate.currentXp;
			rankBar.value = _levelupAnimate.currentXp;
		}

		if(_levelupAnimate.isSmallNumbers)
		{
			for(float i = 0; i <= value; i+=0.01f) 
			{
				rankBar.value+=0.01f;
				if(isSkipAnimation)
				{

				}
				else
					yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			float step = value / 30f;

			for(float i = 0; i <= 0.3f; i += 0.01f)
			{
				rankBar.value += step;

				if(isSkipAnimation)
				{

				}
				else
					yield return new WaitForSeconds(0.01f);
			}
		}

        
        if(_levelupAnimate.callback != null)
			_levelupAnimate.callback();
		
	}
    
    /// <summary>
    /// Logs the tap, hides the screen and opens the result screen. Hide deactivates this object,
    /// which stops coroutines running on it, so the online internet check runs as a coroutine on
    /// InitPlugins.action and receives the result screen as its callback.
    /// </summary>
    public void ShowResultScreen()
    {
		Flurry.FlurryController.instance.LogEvent (FlurryEventType.REWARD_TAP_TO_CONTINUE.ToString());
		if(!Data.action.isOfflineMode)
		{
			Hide();
			InitPlugins.action.StartCoroutine(InitPlugins.action.CheckInternetSilent(GameManager.action.ShowResultScreen));
		}
		else
		{
			Hide();
			GameManager.action.ShowResultScreen();
		}
    }

    /// <summary>
    /// Restores the defaults for the next showing. Deactivating the object at the end stops any
    /// running coroutines, and the next activation restarts the sequence through OnEnable.
    /// </summary>
    private void ResetUI()
    {
        animatorController.speed = 1f;
        isShowWeaponUnlocked = false;
        skipper.gameObject.SetActive(true);
        isSkipAnimation = false;
        tapToContinueCollider.collider.enabled = false;
        GetComponentInChildren<UIScrollView>().ResetPosition();
        groupReward.gameObject.SetActive(false);
		groupEventProgress.gameObject.SetActive(false);
        groupRankProgress.gameObject.SetActive(false);
        groupItemsUnlock.gameObject.SetActive(false);
        groupStageUnlocked.gameObject.SetActive(false);
        groupVictory.gameObject.SetActive(false);
        groupDefeat.gameObject.SetActive(false);
        tapToContinueLabel.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loops that are still running read the flag on their next iteration and stop waiting. A
    /// WaitForSeconds already yielded still finishes. The animator runs three times faster.
    /// </summary>
    public void SkipAnime()
    {
        isSkipAnimation = true;
        animatorController.speed = 3f;
        skipper.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds to the integer currently in the label, so the label must hold parseable integer text.
    /// Up to 50 it adds 1 per tick. Above 50 it adds value/30 (integer division) thirty times, for
    /// example 95 adds 3 each time, 90 in total, and the callback is expected to write the exact
    /// final text.
    /// </summary>
    public IEnumerator CountDownItemsSpecial(UILabel gui, int value, System.Action method)
    {

        value = Mathf.Abs(value);
        if (value <= 50)
        {
            for (int i = 1; i <= value; i++)
            {
                gui.text = (int.Parse(gui.text) + 1).ToString();
                if (isSkipAnimation)
                {

                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
        else
        {
            int step = Math.Abs(value / 30);
            for (int i = 0; i < 30; i++)
            {
                gui.text = (int.Parse(gui.text) + step).ToString();
                if (isSkipAnimation)
                {

                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                }                
            }
            
        }
        if(method != null)
            method();
    }
    
    /// <summary>
    /// Counts up from 0, whatever the label held, to value. Values under 10, including negatives,
    /// are written at once and return without calling the callback. From 10 to 50 it adds 1 per
    /// 0.01 s tick.
    /// </summary>
    public static IEnumerator CountDownCoin(UILabel gui, int value, System.Action method)
    {
        int currentValue = 0;        
        if (value < 10)
        {
            gui.text = value.ToString();
            yield break;
        }
        if (value <= 50)
        {
            for (int i = 1; i <= value; i++)
            {
                gui.text = (currentValue + 1).ToString();
                currentValue += 1;
                if (Instance.isSkipAnimation)
                {

                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
            gui.text = value.ToString();
        }
        else
        {
            // The count starts from zero, whatever the label showed before; the final assignment
            // below always lands on the exact value. Example: value 300 gives a step of 10 over 30
            // ticks.
            int step = Math.Abs(value / 30);
            for (int i = 0; i < 30; i++)
            {
                gui.text = (currentValue + step).ToString();
                currentValue += step;
                if (Instance.isSkipAnimation)
                {

                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
            gui.text = value.ToString();
        }

        if(method != null)
			method();
    }

    /// <summary>
    /// Plays one of five reward sounds for ids 0 to 4. Any other id plays nothing.
    /// </summary>
    public void PlaySFXReward(int id)
    {
        if (id == 0)
        {
            SfxManager.action.PlaySound(INDEX_SOUND.REWARD);
        }
        else if (id == 1)
        {
            SfxManager.action.PlaySound(INDEX_SOUND.REWARD_BG);
        }
        else if (id == 2)
        {
            SfxManager.action.PlaySound(INDEX_SOUND.REWARD_BOARD);
        }
        else if (id == 3)
        {
            SfxManager.action.PlaySound(INDEX_SOUND.REWARD_FRAME);
        }
        else if (id == 4)
        {
            SfxManager.action.PlaySound(INDEX_SOUND.REWARD_COUNT_UP);
        }
    }

    /// <summary>
    /// Clears the static reference so nothing reaches a destroyed instance through Instance.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
    }
}
