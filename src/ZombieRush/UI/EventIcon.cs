/*
 * Drives the home-screen event button. When enabled, it shows an online-only state until an event
 * is retrieved, and a locked state while highestLevel is 2 or less. Otherwise it shows a clickable
 * button with a live countdown. When the countdown ends and the tutorial is done, it shows a
 * loading state and closes the event panel. It then asks ParseBackend for the next event, and the
 * callback restores the button, restarts the countdown and checks for pending rewards.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZombieRush.UI{
	using ZombieRush.Event;
	public class EventIcon : Singleton<EventIcon> {

		#region UI Variables
		[Header("Sprites")]
		public UISprite bgSprite;
		public UISprite iconSprite;
		public UISprite loadingSprite;

		[Header("Labels")]
		public UILabel nameLabel;
		public UILabel timerLabel;
		public UILabel atlevelLabel;
		public UILabel onlyOnlineLabel;

		[Header("Button")]
		public UIButton iconButton;

		[Header("Transform")]
		public Transform eventContent;
		public Transform settingButton;

		#endregion

		#region Constant

		const string PARAM_SPRITENAME_YELLOW = "";
		const string PARAM_SPRITENAME_GREY = "";

		#endregion

		#region Variables

		/// <summary>
		/// Gates Show; it is set true in the unlocked state of OnEnable and false while a new event
		/// loads.
		/// </summary>
		bool isClickable;

		#endregion

		#region Functions

		void OnEnable(){
			loadingSprite.enabled = false;
			if(EventManager.isEventRetrieved){
				onlyOnlineLabel.alpha = 0;
				timerLabel.enabled = true;
				if(Data.action.highestLevel > 2)
				{
					StopCoroutine("TickingTime");
					StartCoroutine("TickingTime");

					atlevelLabel.enabled = false;
					iconButton.enabled = true;

					isClickable = true;
					iconButton.SetState(UIButtonColor.State.Normal, true);
				}
				else{
					iconButton.enabled = false;
					atlevelLabel.enabled = true;

					timerLabel.text = Language.Get("next_level_unlocked2");
					iconButton.SetState(UIButtonColor.State.Disabled, true);
				}
			}
			else{
				onlyOnlineLabel.alpha = 255;

				iconButton.enabled = false;
				atlevelLabel.enabled = false;
				timerLabel.enabled = false;

				iconButton.SetState(UIButtonColor.State.Disabled, true);
			}
		}

		/// <summary>
		/// Event called when the icon is clicked
		/// </summary>
		void OnClick(){
			Show();
		}

		public void Show(){
			// Needs the same level and retrieval conditions as OnEnable, plus isClickable;
			// EventTutorialContent also calls this method.
			if(Data.action.highestLevel > 2
				&& EventManager.isEventRetrieved
			    && isClickable){
				eventContent.gameObject.SetActive(true);

				Flurry.FlurryController.instance.LogEvent("HOMP_TAP_EVENT");
				Flurry.FlurryController.instance.LogEvent("CONVERSION_HOME_EVENT_FIRSTDISPLAY");
			}
		}

		IEnumerator TickingTime(){
			System.TimeSpan zeroTimespan = new System.TimeSpan();
			// The do-while draws the label at least once, even if time has already run out.
			do{
				timerLabel.text = (EventManager.remainingTime.Hours + EventManager.remainingTime.Days * 24).ToString("00.#:") + EventManager.remainingTime.Minutes.ToString("00.#:") + EventManager.remainingTime.Seconds.ToString("00.#");
				yield return new WaitForSeconds(1);
			}while(EventManager.remainingTime > zeroTimespan);

			// The reload waits while finishedEventTutorial is 0.
			while(Data.action.finishedEventTutorial == 0){
				yield return new WaitForSeconds (1);
			}
			timerLabel.text = Language.Get("EVENT_LOADING");

			loadingSprite.enabled = true;

			isClickable = false;
			iconSprite.alpha = 0f;
			eventContent.gameObject.SetActive(false);

			UpperbarFixer.Instance.TogglePanel(false);
			ReloadEvent();
		}

		void ReloadEvent(){
			ParseBackend.instance.RetrievingCurrentEvent(delegate {

					loadingSprite.enabled = false;

					isClickable = true;
					iconSprite.alpha = 255f;
					// Stop and start by name, so only one countdown runs on the icon.
					StopCoroutine("TickingTime");
					StartCoroutine("TickingTime");

					// Pays out any pending rewards once the new event data has arrived.
					EventManager.Instance.CheckEventReward();
				});
		}
		#endregion
	}
}
