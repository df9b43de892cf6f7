/*
 * Drives one level tile on the level selection screen. On wake it numbers itself from its position
 * among its siblings, finds its enclosing world section and writes that number into both labels.
 * The manager then calls SetSelected, SetUnlock or SetLock to switch which background sprite,
 * label and lock icon are shown and whether the collider takes clicks. A click hands the button to
 * the manager and refreshes the mission panel.
 */
using UnityEngine;

namespace LevelSelection
{
	public class LSLevelButton : MonoBehaviour {
		public UISprite buttonLvlBackgroundSprite;
		public UILabel buttonLvlLabelUnlock;
		public UILabel buttonLvlLabelLock;
		public UISprite lockSprite;
		
		public UISprite buttonLvlBackgroundSpriteSelected;
		public UISprite buttonLvlBackgroundSpriteUnlock;
		public UISprite buttonLvlBackgroundSpriteLock;
		
		private BoxCollider buttonCollider;
	
		public int levelNumber;
		public LSWorldSection worldSection;
	
		void Awake () {
			InitButton ();
		}
	
		private void InitButton () {
	
			// This is the 1-based position among siblings, so the first child is level 1.
			// Numbering restarts under each parent, and the manager sorts by this value within a
			// world.
			levelNumber = transform.GetSiblingIndex () + 1;
			worldSection = GetComponentInParent <LSWorldSection> ();

			if (worldSection == null) {
				Debug.LogError ("This level " + levelNumber + " button must have an ancestor with a LSWorldSection component");
			}
		
			buttonCollider = GetComponent <BoxCollider> ();
		
			buttonLvlLabelUnlock.text = levelNumber.ToString();
			buttonLvlLabelLock.text = levelNumber.ToString();
		}
	
		public void SetSelected () {
			buttonCollider.enabled = true;
		
			buttonLvlBackgroundSpriteSelected.enabled = true;
			buttonLvlBackgroundSpriteUnlock.enabled = false;
			buttonLvlBackgroundSpriteLock.enabled = false;
			buttonLvlLabelUnlock.gameObject.SetActive (true);
			buttonLvlLabelLock.gameObject.SetActive (false);
			lockSprite.gameObject.SetActive (false);
		
		}
	
		public void SetUnlock () {
			buttonCollider.enabled = true;
		
			buttonLvlBackgroundSpriteSelected.enabled = false;
			buttonLvlBackgroundSpriteUnlock.enabled = true;
			buttonLvlBackgroundSpriteLock.enabled = false;
			buttonLvlLabelUnlock.gameObject.SetActive (true);
			buttonLvlLabelLock.gameObject.SetActive (false);
			lockSprite.gameObject.SetActive (false);
		}
	
		public void SetLock () {
			// Disabling the collider is what stops a locked tile from receiving clicks.
			buttonCollider.enabled = false;
		
			buttonLvlBackgroundSpriteSelected.enabled = false;
			buttonLvlBackgroundSpriteUnlock.enabled = false;
			buttonLvlBackgroundSpriteLock.enabled = true;
			buttonLvlLabelUnlock.gameObject.SetActive (false);
			buttonLvlLabelLock.gameObject.SetActive (true);
			lockSprite.gameObject.SetActive (true);
		}
	
		void OnClick () {
			Debug.Log ("Clicked button " + levelNumber);
			// This call runs first because it stores this level in Data.action.currentMap, which
			// the reward lookup below reads.
			LevelSelectionManager.Instance.NewLevelSelected (this);

			ZombieRush.Mission.MissionManager missionManagerInstannce = ZombieRush.Mission.MissionManager.instance;
			ZombieRush.Mission.Mission selectedLevelMission = missionManagerInstannce.RetrieveStageMission ();

			LevelSelectionManager.Instance.ToggleMissionComplete (missionManagerInstannce.IsCompleteStage (selectedLevelMission.GetMissionID ()));

            LevelSelectionManager.Instance.SetupMissionObjective(selectedLevelMission);
			LevelSelectionManager.Instance.SetMissionReward (ZombieRush.Player.RewardManager.Instance.GetReward (ZombieRush.Player.RewardSource.Mission, Data.action.currentMap));
		}
	}
}
