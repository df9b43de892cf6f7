/*
 * Fills the event panel each time it is enabled, using data from EventManager and RewardManager.
 * It sets the title, description and progress, a logo chosen by event ID, and one reward slot per
 * reward, with a check mark once that reward's objective is met. The progress bar is split into
 * one equal segment per reward. Opening and closing also move the upper bar through UpperbarFixer.
 * While the panel is open, a coroutine refreshes the countdown every second; Hide stops it and
 * clears isShown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZombieRush.Event{
	using ZombieRush.Player;
	public class EventContent : Singleton<EventContent> {

		#region Structs & Variables

		[Serializable]
		public struct RewardSlot{
			public UISprite icon;
		    public UISprite checker;
			public UILabel amount;
			public UILabel objectiveAmount;
			public Transform pivot;
		}

		[Header("Labels")]
		public UILabel timer;
		public UILabel title;
		public UILabel description;
		public UILabel currentProgress;
		public UILabel currentProgressUnit;
		public UISlider progressBar;

		[Header("Event Logo")]
		public UI2DSprite eventLogo;
		public Sprite[] logoSprite;

		public UIScrollView scrollView;

		public Transform topPivot;
		public Transform bottomPivot;

		public RewardSlot[] rewardSlots;

		public Transform[] toggleObjects;

		/// <summary>
		/// Static so other code can ask whether the panel is open without a reference to it;
		/// OnEnable sets it and Hide clears it.
		/// </summary>
		public static bool isShown = false;

		#endregion
		#region Functions

		/// <summary>
		/// Hide 
		/// </summary>
		public void Hide(){
			isShown = false;
			gameObject.SetActive(false);
			// Stopped by name to match the string-based StartCoroutine in OnEnable.
			StopCoroutine("Ticking");

		    UpperbarFixer.Instance.TogglePanel(false);
		}

		void OnEnable(){
			scrollView.ResetPosition();

			UpperbarFixer.Instance.TogglePanel(true);

			// Index of the highest objective tier reached; it stays 0 when no threshold is met and
			// sets the progress bar's starting segment.
			int lastBarrier = 0;
			EventData current = Singleton<EventManager>.Instance.GetCurrentEventData();
			isShown = true;
			title.text = Language.Get(current.titleID);
		    description.text = string.Format(Language.Get(current.descriptionID), current.maxObjectiveAmount.ToString("N0"));
			currentProgress.text = Singleton<EventManager>.Instance.GetCurrentProgress().ToString("N0");
			currentProgressUnit.text = Language.Get(current.unitID);

		    ZombieRush.Player.Reward[] rewards = ZombieRush.Player.RewardManager.Instance.GetReward(ZombieRush.Player.RewardSource.Event, current.ID);

		    

            // The logo is picked by a substring of the event ID; an ID matching none of these
            // keeps whatever sprite was set before. The array indexes are not in the same order as
            // the checks.
            if (current.ID.Contains("BHR")){
                eventLogo.sprite2D = logoSprite[0];
            }
            else if (current.ID.Contains("CC")){
                 eventLogo.sprite2D = logoSprite[1];
            }
            else if (current.ID.Contains("DR")){
                eventLogo.sprite2D = logoSprite[3];
            }
            else if (current.ID.Contains("ZK")){
                eventLogo.sprite2D = logoSprite[4];
            }
            else if (current.ID.Contains("OD"))
            {
                eventLogo.sprite2D = logoSprite[2];
            }
             
			// Slots beyond the reward count are hidden. objectiveAmounts is read at i + 1, so
			// index 0 is the lower bound of the first tier.
			for(int i=0; i<rewardSlots.Length; i++){
				if(i >= rewards.Length){
                    rewardSlots[i].pivot.gameObject.SetActive(false);
					continue;
				}
                rewardSlots[i].pivot.gameObject.SetActive(true);

			    Reward currentReward = rewards[i];

                // For example, with objectiveAmounts {0, 100, 500} and progress 150, slot 0 is
                // checked and lastBarrier becomes 1, while slot 1 stays unchecked.
                if (Singleton<EventManager>.Instance.GetCurrentProgress() >= current.objectiveAmounts[i + 1])
                {
                    lastBarrier = i + 1;
                    rewardSlots[i].checker.enabled = true;
                }
                else{
                    rewardSlots[i].checker.enabled = false;
                }

                // A reward type not listed here keeps the icon the slot already had.
                switch(currentReward.type){
                    case RewardType.Coin:
                        rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[1];
                        break;
                    case RewardType.Energy:
                        rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[4];
                        break;
                    case RewardType.StartBoost:
                        rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[3];
                        break;
                    case RewardType.Nuke:
                        rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[5];
                        break;
                    case RewardType.Eyeball:
                        rewardSlots[i].icon.spriteName = RewardPopUp.spriteNames[6];
                        break;
                }
				rewardSlots[i].amount.text = currentReward.amount.ToString("N0");
                rewardSlots[i].objectiveAmount.text = current.objectiveAmounts[i + 1].ToString("N0");
                // Slots spread evenly from -440 to -1280; e.g. with 3 rewards slot 1 sits at -860.
                // A single reward sits at -440.
                rewardSlots[i].pivot.localPosition = new Vector2(0f, -440f - i / (float)Mathf.Max(rewards.Length - 1, 1) * Mathf.Abs(840f));
			}

            try
            {
                // Fraction of the way through the next tier. With objectiveAmounts {0, 100, 500},
                // two rewards and progress 300: lastBarrier is 1, percentage is (300-100)/400 =
                // 0.5, each segment is 0.5 wide, and the bar shows 0.5 + 0.25 = 0.75. Once the
                // last tier is reached, lastBarrier + 1 is past the end of the array, and the
                // catch fills the bar.
                float percentage = (Singleton<EventManager>.Instance.GetCurrentProgress() - current.objectiveAmounts[lastBarrier]) / (float)(current.objectiveAmounts[lastBarrier + 1] - current.objectiveAmounts[lastBarrier]);
                float currentBarrierScale = 1f / rewards.Length;

                progressBar.value = lastBarrier * currentBarrierScale + percentage * currentBarrierScale;
            }
            catch (IndexOutOfRangeException e)
            {
                progressBar.value = 1;
                Debug.LogError(e);
            }

			StartCoroutine("Ticking");
		}

		IEnumerator Ticking(){
			while(true){
				// Days are folded into hours, so 2 days and 1 hour shows as 49. Each format string
				// ends with its own colon separator.
				timer.text = (EventManager.remainingTime.Hours + EventManager.remainingTime.Days * 24).ToString("00.#:") + EventManager.remainingTime.Minutes.ToString("00.#:") + EventManager.remainingTime.Seconds.ToString("00.#");
				yield return new WaitForSeconds(1);
			}
		}

		#endregion

	}
}
