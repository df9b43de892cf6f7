/*
 * Shows earned event rewards in a popup, with one slot per reward showing an icon and amount;
 * unused slots are hidden, and an empty array shows nothing. Every frame it recentres the first
 * slot's parent horizontally on its widget bounds. Hide clears the pending reward, refreshes the
 * coin display, and opens the event tutorial if it is unfinished or the game is offline.
 */
using ZombieRush.Event;
using ZombieRush.Player;
using UnityEngine;

namespace ZombieRush.UI{
	public class EventRewardPopup : Singleton<EventRewardPopup> {
		[System.Serializable]
		public struct RewardSlot{
			public Transform parentObject;
			public UILabel amountLabel;
			public UISprite icon;
		}

		public UILabel eventTitleLabel;
		[SerializeField]
		public RewardSlot[] rewardSlots;
		public Transform popupTransform;

		/// <summary>
		/// If <c>true</c> this instance is shown.
		/// </summary>
		public static bool isShown = false;

		/// <summary>
		/// Show the specified rewards to the player.
		/// </summary>
		/// <param name="rewards">Array of rewards.</param>
		public void Show(string eventTitleID, Reward[] rewards){
			if(rewards.Length == 0){
				return;
			}

			Flurry.FlurryController.instance.LogEvent("HOME_EVENT_EVENTREWARD");

			isShown = true;
			eventTitleLabel.text = Language.Get(eventTitleID);
			for(int i=0; i<rewardSlots.Length; i++){
				if(i >= rewards.Length){
					rewardSlots[i].icon.enabled = false;
					rewardSlots[i].amountLabel.enabled = false;
					rewardSlots[i].parentObject.gameObject.SetActive(false);
					continue;
				}
				rewardSlots[i].icon.enabled = true;
				rewardSlots[i].amountLabel.enabled = true;
				rewardSlots[i].parentObject.gameObject.SetActive(true);
				// Icon names come from RewardPopUp.spriteNames, using the same index for each type
				// as EventContent; unlisted types keep the slot's old icon.
				switch (rewards[i].type) {
				case RewardType.Energy:
					rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[4];
					break;
				case RewardType.Coin:
					rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[1];
					break;
				case RewardType.Eyeball:
					rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[6];
					break;
				case RewardType.Nuke:
					rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[5];
					break;
				case RewardType.StartBoost:
					rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[3];
					break;
				}
				rewardSlots[i].amountLabel.text = rewards[i].amount.ToString("N0");
			}
			popupTransform.gameObject.SetActive(true);
		}

		public void Update(){
			// Sets local x to the negated centre of the parent's own widget bounds, so a centre at
			// x=30 puts it at -30. rewardSlots needs at least one entry.
			Vector3 boundsCenter = NGUIMath.CalculateRelativeWidgetBounds(rewardSlots[0].parentObject).center;
			rewardSlots[0].parentObject.localPosition = new Vector3(-boundsCenter.x, rewardSlots[0].parentObject.localPosition.y, rewardSlots[0].parentObject.localPosition.z);
		}

		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void Hide(){
			isShown = false;
			// ClearReward also saves locally and through ParseBackend.
			EventManager.ClearReward();
			GameManager.action.UpdateGameGui_Coins();
			popupTransform.gameObject.SetActive(false);

			if(Data.action.finishedEventTutorial == 0 || Data.action.isOfflineMode){
				EventTutorialContent.Show();
			}
		}
	}
}
