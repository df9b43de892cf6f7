/*
 * Runs the level selection screen. PreInitialization, called once, gathers every level tile into
 * one list ordered by world and then by position, and sets each tile's locked, unlocked or
 * selected look from saved progress. Each later enable repeats that, scrolls to the selected world
 * and fills in the mission objective, completion marker and reward slots. Tile clicks come in
 * through NewLevelSelected, which moves the selection and writes the tile's 1-based list position
 * back as the current map. The play and exit handlers then choose between playing directly,
 * rebuilding the town or reloading the level, depending on how the choice differs from the level
 * last played.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LevelSelection
{    
	public class LevelSelectionManager : MonoBehaviour
	{
        /// <summary>
        /// One numbered objective row. Index 0 holds the main objective, and index 1 is shown only
        /// for boss fights.
        /// </summary>
        [System.Serializable]
        public struct MissionDetail {
            public UILabel missionHeader;
            public UILabel missionObjective;
        }

        [System.Serializable]
		public struct MissionRewardIndicator {
			public UISprite rewardSprite;
			public UISprite infiniteRewardSprite;
			public UILabel rewardAmount;
		}

		public const int MISSION_OBJECTIVE_TOPPOSITION = -8;
		public const int MISSION_OBJECTIVE_CENTERPOSITION = -63;
		public const int MISSION_OBJECTIVE_BOTTOMPOSITION = -118;

	public UISprite worldSprite;
	public UILabel selectedLevelLabel;

	public Transform missionCompleteUI;
	public Transform missionObjectiveUI;
    public MissionDetail[] missionDetails;
	public MissionRewardIndicator[] rewardDetails;
	public UILabel rewardLabel;

	/// <summary>
	/// Every level tile in play order. A tile's index plus one is the level number used in saved
	/// data, so the order of this list defines saved level numbering.
	/// </summary>
	public List<LSLevelButton> lvlButtonListOrdered;

		/// <summary>
		/// The tile currently highlighted. It changes with each tile click and is reset from saved
		/// data on every enable.
		/// </summary>
		private LSLevelButton _currentLevel;

		private bool _initialized = false;

		private UIScrollView scrollView;

		/// <summary>
		/// The tile that was selected when the screen was last set up. The play and exit handlers
		/// compare against it to decide how much of the scene to rebuild.
		/// </summary>
		private LSLevelButton _lastLevelPlayed;

		void Awake () {
			// Setting the instance here means Instance only needs to search the scene if it is
			// used before this Awake has run.
			_instance = this;
		}

        void Start () {
            for (int i = 0; i < missionDetails.Length; i++) {
                // Each header is the localized word followed by a 1-based row number, so row 0
                // reads as the word and 1.
                missionDetails[i].missionHeader.text = Language.Get("OBJECTIVE", "static_Guis") + " " + (i + 1);
            }
        }

		private static LevelSelectionManager _instance;

		public static LevelSelectionManager Instance
		{
			get
			{
				// The scene search runs only when Awake has not assigned the instance yet.
				// FindObjectOfType skips inactive objects, so the search finds nothing if the
				// manager exists but has never been active.
				if(!_instance)
				{
					_instance = (LevelSelectionManager)FindObjectOfType(typeof(LevelSelectionManager));
				
					if (!_instance)
					{
						Debug.LogError ("There needs to be one active LevelSelectionManager script on a GameObject in your scene.");
					}
				}
			
				return _instance;
			}
		}

		public void PreInitialization ()
		{
			// Activating the object makes the children's Awake run, which assigns the levelNumber
			// and worldOrder values the sort depends on. It also lets GetComponentsInChildren,
			// which skips inactive objects, find the tiles. The OnEnable this triggers does
			// nothing, because _initialized is still false.
			gameObject.SetActive (true);
			lvlButtonListOrdered = GetListOfAllTheUILevelButtonsInOrder ();
			InitLevelSelection ();
			// This flag is set only after the first setup, so later OnEnable calls can rely on the
			// ordered list and a chosen current level.
			_initialized = true;
			scrollView = GetComponentInChildren <UIScrollView> ();
			// The screen stays inactive until it is opened, and opening it triggers OnEnable.
			gameObject.SetActive (false);
		}
	
	private void OnEnable()
	{
		// Each opening reapplies the saved progress and the saved current map, so the highlights
		// match Data.action even if it changed while the screen was hidden.
		if (_initialized) {
			InitLevelSelection ();
			FocusToSelectedWorld ();

			ZombieRush.Mission.MissionManager missionManagerInstannce = ZombieRush.Mission.MissionManager.instance;
			ZombieRush.Mission.Mission selectedLevelMission = missionManagerInstannce.RetrieveStageMission ();

			ToggleMissionComplete (missionManagerInstannce.IsCompleteStage (selectedLevelMission.GetMissionID ()));
			SetupMissionObjective (selectedLevelMission);
			SetMissionReward (ZombieRush.Player.RewardManager.Instance.GetReward (ZombieRush.Player.RewardSource.Mission, Data.action.currentMap));
		}
	}
		private List<LSLevelButton> GetListOfAllTheUILevelButtonsInOrder ()
		{
			List <LSLevelButton> buttonsOrdered = new List<LSLevelButton>();
			// Worlds are sorted by their sibling-based order rather than by the order
			// GetComponentsInChildren returns them in.
			List <LSWorldSection> worldSectionsOrdered = new List<LSWorldSection> (GetComponentsInChildren <LSWorldSection> ());
			
			worldSectionsOrdered.Sort (delegate (LSWorldSection p1, LSWorldSection p2) {
				return p1.worldOrder.CompareTo (p2.worldOrder);
			});
			
			foreach (LSWorldSection wlSection in worldSectionsOrdered) {
				// This collects tiles at any depth under the section. Their levelNumber restarts
				// per parent, so sorting happens per world before appending. For example, worlds
				// of 10 and 8 tiles give list indexes 0 to 9 and then 10 to 17.
				List<LSLevelButton> levelButtonsOrdered = new List<LSLevelButton> (wlSection.GetComponentsInChildren <LSLevelButton> ());
				levelButtonsOrdered.Sort (delegate (LSLevelButton p1, LSLevelButton p2) {
					return p1.levelNumber.CompareTo (p2.levelNumber);
				});
				
				buttonsOrdered.AddRange (levelButtonsOrdered);
			}
			
			return buttonsOrdered;
		}
		
		private LSLevelButton ConvertSavedDataLevelToUILevel (int lvl) {
			// Saved levels are 1-based: level 13 maps to index 12, which is the third tile of the
			// second world in the example above. Values outside 1 to Count throw
			// ArgumentOutOfRangeException.
			return lvlButtonListOrdered [lvl - 1];
		}
		
		private int ConvertUILevelToSavedDataLevel (LSLevelButton lvlButton) {
			// This is the inverse of the mapping above. A tile not in the list gets -1 from
			// IndexOf and so yields 0.
			return lvlButtonListOrdered.IndexOf (lvlButton) + 1;
		}
		
		private void InitLevelSelection () {
			
			int currentMap = Data.action.currentMap;
			int highestMap = Data.action.highestLevel;
			
			int totalButtons = lvlButtonListOrdered.Count;
			
			for (int i = 0; i < totalButtons; i++) {
				LSLevelButton lvlItem = lvlButtonListOrdered [i];
				
				// highestLevel counts the unlocked levels. With highestLevel 5, indexes 0 to 4
				// unlock and index 5 onward lock.
				if (i <= highestMap - 1) {
					lvlItem.SetUnlock ();
				} else {
					lvlItem.SetLock ();
				}
				
				lvlItem.worldSection.SetUnselected (); // Set to unselected all worlds (sections)
			}
			
			// CONFIG the SELECTED LEVEL
			
			_currentLevel = ConvertSavedDataLevelToUILevel (currentMap);
			// Setup records the starting tile so the play and exit handlers can tell whether the
			// player moved the selection.
			_lastLevelPlayed = _currentLevel;
			// This runs after the unlock and lock pass, so the selected look overrides it.
			// SetSelected also enables the collider, even if the loop had locked this tile.
			_currentLevel.SetSelected ();
			_currentLevel.worldSection.SetSelected ();
			
			selectedLevelLabel.text = _currentLevel.levelNumber.ToString ();
			worldSprite.spriteName = _currentLevel.worldSection.worldSpriteName;
		}

	public void ToggleMissionComplete (bool isComplete) {
		missionCompleteUI.gameObject.SetActive (isComplete);
	}

    public void SetupMissionObjective (ZombieRush.Mission.Mission mission) {
        missionDetails[0].missionObjective.text = string.Empty;

        // Boss fights show a second row with the boss line, while other themes hide that row
        // completely, header included. In English the line joins the two phrases with " THE ", and
        // in other languages with " 1 ".
        if (mission.theme.Equals (ZombieRush.Mission.Mission.Theme.BossFight)) {
            missionDetails[1].missionHeader.gameObject.SetActive (true);
            missionDetails[1].missionObjective.gameObject.SetActive (true);
            missionDetails[1].missionObjective.text = Language.Get ("MISSION_ACTION_KILL", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? " THE " : " 1 ") + Language.Get ("MISSION_ENTITY_BOSS", "static_Guis");
        }
        else {
            missionDetails[1].missionHeader.gameObject.SetActive (false);
            missionDetails[1].missionObjective.gameObject.SetActive (false);
        }

        // Timed missions pass their time limit, so their text gains a trailing time clause. Every
        // other mission is read as ReachingStageValue progress, and a progress object of another
        // type leaves that cast null.
        if (mission is ZombieRush.Mission.BeforeReachingTime) {
            int targetProgress = (mission.GetProgress () as ZombieRush.Mission.BeforeReachingTime.StageProgress).targetProgress;
            int targetTime = (mission.GetProgress () as ZombieRush.Mission.BeforeReachingTime.StageProgress).targetTime;
            missionDetails[0].missionObjective.text = GetObjectTiveText (mission.targetReceiver, mission.targetAction, targetProgress, mission.theme.Equals (ZombieRush.Mission.Mission.Theme.Survive), targetTime);
        }
        else {
            int targetProgress = (mission.GetProgress () as ZombieRush.Mission.ReachingStageValue.StageProgress).targetProgress;
            // The Survive theme switches the sentence to the survival form and ignores the entity
            // and action.
            missionDetails[0].missionObjective.text = GetObjectTiveText (mission.targetReceiver, mission.targetAction, targetProgress, mission.theme.Equals (ZombieRush.Mission.Mission.Theme.Survive));
        }
    }

    /// <summary>
    /// This returns the text instead of writing labels. Unlike SetupMissionObjective, a boss fight
    /// returns only the boss line and not the stage objective.
    /// </summary>
    public string GetMissionObjective (ZombieRush.Mission.Mission mission) {
        if (mission.theme.Equals (ZombieRush.Mission.Mission.Theme.BossFight)) {    
            return (Language.Get ("MISSION_ACTION_KILL", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? " THE " : " 1 ") + Language.Get ("MISSION_ENTITY_BOSS", "static_Guis"));
        }

        if (mission is ZombieRush.Mission.BeforeReachingTime) {
            int targetProgress = (mission.GetProgress () as ZombieRush.Mission.BeforeReachingTime.StageProgress).targetProgress;
            int targetTime = (mission.GetProgress () as ZombieRush.Mission.BeforeReachingTime.StageProgress).targetTime;
            return GetObjectTiveText (mission.targetReceiver, mission.targetAction, targetProgress, mission.theme.Equals (ZombieRush.Mission.Mission.Theme.Survive), targetTime);
        }

        int targetProgressVal = (mission.GetProgress () as ZombieRush.Mission.ReachingStageValue.StageProgress).targetProgress;
        return GetObjectTiveText (mission.targetReceiver, mission.targetAction, targetProgressVal, mission.theme.Equals (ZombieRush.Mission.Mission.Theme.Survive));
    }

    /// <summary>
    /// Builds "action attribute target", or "survive attribute seconds" for survival missions,
    /// where the entity and action are ignored. A positive targetTime appends "within targetTime
    /// seconds", while the default of -1 adds nothing. For example, in English, Collect, Coin, 50,
    /// not surviving, 60 gives the collect phrase, 50, the coin word plus S, and then the within
    /// clause with 60.
    /// </summary>
    public string GetObjectTiveText (ZombieRush.Entity targetEntity, ZombieRush.Action targetAction, int attribute, bool isSurviving, int targetTime = -1) {
        string missionTargetText = string.Empty;

        string targetText = string.Empty;
        string actionText = string.Empty;        

        #region Set Target Text
        switch (targetEntity) {
        case ZombieRush.Entity.Boss:                
            targetText = Language.Get ("MISSION_ENTITY_BOSS", "static_Guis");
            break;
        case ZombieRush.Entity.Coin:
            // The English plural is made by appending S; other languages use the word as stored.
            targetText = Language.Get ("MISSION_ENTITY_COIN", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Distance:
            targetText = Language.Get ("MISSION_DISTANCE_METER", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Obstacle:
            targetText = Language.Get ("MISSION_ENTITY_OBSTACLE", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Zombie:
            targetText = Language.Get ("MISSION_ENTITY_ZOMBIE", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Time:
            targetText = Language.Get ("MISSION_TIME_SECONDS", "static_Guis");
            break;
        // An unlisted entity leaves the target word empty, so the sentence ends with a trailing
        // space.
        default:
            break;
        }
        #endregion

        #region Set Action Text
        switch (targetAction) {
        case ZombieRush.Action.Collect:
            actionText = Language.Get ("MISSION_ACTION_COLLECT", "static_Guis");
            break;
        case ZombieRush.Action.Destroy:
            actionText = Language.Get ("MISSION_ACTION_DESTROY", "static_Guis");
            break;
        case ZombieRush.Action.Kill:
            actionText = Language.Get ("MISSION_ACTION_KILL", "static_Guis");
            break;
        case ZombieRush.Action.Reach:
            actionText = Language.Get ("MISSION_ACTION_REACH", "static_Guis");
            break;
        // An unlisted action leaves the action word empty, so the sentence starts with the
        // attribute after a space.
        default:
            break;
        }
        #endregion

        if (!isSurviving) {
            missionTargetText = actionText + " " + attribute + " " + targetText;
        }
        else {
            missionTargetText = Language.Get ("MISSION_SURVIVE", "static_Guis") + " " + attribute + " " + Language.Get ("MISSION_TIME_SECONDS", "static_Guis");
        }
        if (targetTime > 0) {
            missionTargetText = missionTargetText + " " + Language.Get ("MISSION_TIME_WITHIN", "static_Guis") + " " + targetTime + " " + Language.Get ("MISSION_TIME_SECONDS", "static_Guis");
        }
        return missionTargetText;
    }

    /// <summary>
    /// This writes a label directly and has the same wording as GetObjectTiveText, but without the
    /// time clause.
    /// </summary>
    private void SetupObjectiveText (UILabel textLabel, ZombieRush.Entity targetEntity, ZombieRush.Action targetAction, int attribute, bool isSurviving = false) {
        #region Translation Dictionary
        string targetText = string.Empty;
        string actionText = string.Empty;

        #region Set Target Text
        switch (targetEntity) {
        case ZombieRush.Entity.Boss:                
            targetText = Language.Get ("MISSION_ENTITY_BOSS", "static_Guis");
            break;
        case ZombieRush.Entity.Coin:
            targetText = Language.Get ("MISSION_ENTITY_COIN", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Distance:
            targetText = Language.Get ("MISSION_DISTANCE_METER", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Obstacle:
            targetText = Language.Get ("MISSION_ENTITY_OBSTACLE", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Zombie:
            targetText = Language.Get ("MISSION_ENTITY_ZOMBIE", "static_Guis") + (Language.CurrentLanguage () == LanguageCode.EN ? "S" : string.Empty);
            break;
        case ZombieRush.Entity.Time:
            targetText = Language.Get ("MISSION_TIME_SECONDS", "static_Guis");
            break;
        default:
            break;
        }
        #endregion

        #region Set Action Text
        switch (targetAction) {
        case ZombieRush.Action.Collect:
            actionText = Language.Get ("MISSION_ACTION_COLLECT", "static_Guis");
            break;
        case ZombieRush.Action.Destroy:
            actionText = Language.Get ("MISSION_ACTION_DESTROY", "static_Guis");
            break;
        case ZombieRush.Action.Kill:
            actionText = Language.Get ("MISSION_ACTION_KILL", "static_Guis");
            break;
        case ZombieRush.Action.Reach:
            actionText = Language.Get ("MISSION_ACTION_REACH", "static_Guis");
            break;
        default:
            break;
        }
        #endregion
        #endregion

        if (!isSurviving) {
            textLabel.text = actionText + " " + attribute + " " + targetText;
        }
        else {
            textLabel.text = Language.Get ("MISSION_SURVIVE", "static_Guis") + " " + attribute + " " + Language.Get ("MISSION_TIME_SECONDS", "static_Guis");
        }
    }

		public void SetMissionReward (ZombieRush.Player.Reward[] rewards) {
			// The loop walks the UI slots, not the rewards. Slot i is hidden when i + 1 exceeds
			// the reward count, so with 3 slots and 2 rewards the third slot is hidden. Rewards
			// beyond the slot count are never shown.
			for (int i = 0; i < rewardDetails.Length; i++) {
				if (i + 1 > rewards.Length) {
					rewardDetails [i].rewardAmount.enabled = false;
					rewardDetails [i].rewardSprite.enabled = false;
					rewardDetails [i].infiniteRewardSprite.enabled = false;
				}
				else {
					rewardDetails [i].rewardSprite.enabled = true;
					rewardDetails [i].infiniteRewardSprite.enabled = false;

					// An amount of 0 shows the infinite sprite in place of the number, and the
					// amount label is hidden.
					rewardDetails [i].infiniteRewardSprite.enabled = rewards [i].amount == 0;
					rewardDetails [i].rewardAmount.enabled = rewards [i].amount != 0;
					if (rewards [i].amount != 0) {
						rewardDetails [i].rewardAmount.text = rewards [i].amount.ToString ();
					}

					// A reward type not listed here keeps whatever sprite name the slot had
					// before.
					switch (rewards [i].type) {
					case ZombieRush.Player.RewardType.Coin:
						rewardDetails [i].rewardSprite.spriteName = "ACoinIcon";
						break;
					case ZombieRush.Player.RewardType.Fuel:
						rewardDetails [i].rewardSprite.spriteName = "fuel";
						break;
					case ZombieRush.Player.RewardType.StartBoost:
						rewardDetails [i].rewardSprite.spriteName = "Boost icon140";
						break;
					case ZombieRush.Player.RewardType.Energy:
						rewardDetails [i].rewardSprite.spriteName = "a190Icon";
						break;
					case ZombieRush.Player.RewardType.Nuke:
						rewardDetails [i].rewardSprite.spriteName = "Nuke icon140";
						break;
					case ZombieRush.Player.RewardType.Eyeball:
						rewardDetails [i].rewardSprite.spriteName = "Token icon";
						break;
					case ZombieRush.Player.RewardType.Ammo:
						rewardDetails [i].rewardSprite.spriteName = "BulletIcon";
						break;
					}
				}
			}
		}

		public void NewLevelSelected (LSLevelButton newLevelSelected) {
		// FLURRY LOG
		
		switch (newLevelSelected.worldSection.worldOrder) {
		case 1: 	// TOWN DAY
			Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_CITYDAY.ToString(), new Dictionary<string,string> { { "level", newLevelSelected.levelNumber.ToString () } } );
			break;
		case 2:		// TOWN NIGHT
			Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_CITYNIGHT.ToString(), new Dictionary<string,string> { { "level", newLevelSelected.levelNumber.ToString () } } );
			break;
		case 3:		// BEACH DAY
			Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_BEACH.ToString(), new Dictionary<string,string> { { "level", newLevelSelected.levelNumber.ToString () } } );
			break;
		case 4:		// WOOD NIGHT
			Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_WOODS.ToString(), new Dictionary<string,string> { { "level", newLevelSelected.levelNumber.ToString () } } );
			break;
		default:
			Debug.LogWarning ("New Level Added, Please Add the Flurry Event Too!");
			break;
		}

			// Check if worldSection has changed
		if (_currentLevel.worldSection.worldOrder != newLevelSelected.worldSection.worldOrder) {
			worldSprite.spriteName = newLevelSelected.worldSection.worldSpriteName;
			_currentLevel.worldSection.SetUnselected ();
			newLevelSelected.worldSection.SetSelected ();
		}
		
		// Check if level has changed
		if (_currentLevel.levelNumber != newLevelSelected.levelNumber || _currentLevel.worldSection.worldOrder != newLevelSelected.worldSection.worldOrder) {
			selectedLevelLabel.text = newLevelSelected.levelNumber.ToString ();
			
			_currentLevel.SetUnlock (); // Set off
			newLevelSelected.SetSelected (); // Set on
			
			_currentLevel = newLevelSelected;
		}
		
			// The current map is stored on every click, even a repeat, so it always follows the
			// highlighted tile. It stores the global list position, not the per-world levelNumber.
			Data.action.currentMap = ConvertUILevelToSavedDataLevel (_currentLevel);
	}

		public void SelectedLevelClick () {
			Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_FOCUS.ToString ());
			FocusToSelectedWorld ();
	}

	private void FocusToSelectedWorld () {
			// The panel scrolls by the negative of the section's local y, so the section lands at
			// the panel's origin. For example, a section at y = -400 gives a target y of 400.
			Vector3 finalPosition = new Vector3 (0, _currentLevel.worldSection.transform.localPosition.y * (-1), 0);

			// SpringPanel animates toward the target with strength 10 instead of jumping there.
			SpringPanel.Begin (scrollView.gameObject, finalPosition, 10);
	}

        public void PlayButtonClick () {
		// Activate tutorial ingame
		MainGameManager.instance.CheckTutorial ();

        // Change ESC button
		GameManager.action.UpdateESCButton ();
            
        // This logs the saved 1-based global level, unlike the per-world number logged on tile
        // taps.
        Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_PLAY.ToString (), new Dictionary<string, string> { { "level", Data.action.currentMap.ToString () } });
            GameManager.action.ClosePopUp (GameManager.action.levelSelectorUI, 0.3f);
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase ();
        RewardContent.lastRank = Data.action.rank.GetCurrentRank ().level;
		
		// If this is the same tile as at setup, the loaded scene already fits, so play starts at
		// once.
		if (_currentLevel == _lastLevelPlayed) {
            GameManager.action.OnTapToPlay (false);
		}
		else {
			// For the same world but a different level, the town elements are rebuilt in place
			// before play. A different world goes through the load-and-play coroutine instead.
			if (_currentLevel.worldSection == _lastLevelPlayed.worldSection) {
				ProceruralTown.instance.ReloadCityElements ();
                GameManager.action.OnTapToPlay (false);
            }
            else {
				GameManager.action.StartCoroutine (GameManager.action.LoadLevelAndPlayCoroutine ());
            }
		}
        }

        public void ExitButtonClick () {
            Flurry.FlurryController.instance.LogEvent (FlurryEventType.LEVELSELECTION_TAP_BACK.ToString ());
            GameManager.action.ClosePopUp (GameManager.action.levelSelectorUI, 0.3f);
            GameManager.action.currentMenu = GameManager.CurrentMenu.intro;
            GameManager.action.UpdateGamePhase ();
		
		// reload scene that was last played
		if (_currentLevel.worldSection == _lastLevelPlayed.worldSection) {
			if (_currentLevel != _lastLevelPlayed) {
				ProceruralTown.instance.ReloadCityElements ();
            }
        }
        else {
				GameManager.action.StartCoroutine (GameManager.action.ReloadLevelDelayed ());
            }
        }
    }
}
