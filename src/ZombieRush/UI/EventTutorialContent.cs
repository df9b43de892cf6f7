/*
 * Runs the one-time event tutorial as a chain of step objects. Show activates the current step
 * when an event exists. The icon-click and tap-to-continue handlers each hide the current step and
 * show the next one. After a drag starts on the event scroll view, Update moves a vignette along
 * with the content and finishes the tutorial once the vignette passes a ceiling. At start, the
 * component removes itself if the tutorial is already done or the game is offline.
 */
using UnityEngine;
using System.Collections;

namespace ZombieRush.UI{
    using ZombieRush.Event;
    public class EventTutorialContent : Singleton<EventTutorialContent>
    {
        /// <summary>
        /// Local y above which the vignette counts as scrolled far enough to finish.
        /// </summary>
        const int PARAM_VIGNETTE_CEILING = 224;

        [Header("Event Scrolling Widget")]
        public Transform scrollTransform;
        public UIScrollView eventScrollView;

        [Header("Time label")]
        public UILabel remainingTimeLabel;

        [Header("Tutorial Steps Transform")]
        public Transform vignetteTransform;
        public Transform[] tutorialTransform;

        int _currentStep;
        bool _isShow;
        bool _isStartScrolling;
        /// <summary>
        /// World position of the scroll content on the previous frame, used to measure how far it
        /// moved each frame.
        /// </summary>
        Vector3 _lastPosition;

        void Start()
        {
            _isShow = false;
            _currentStep = 0;
            _lastPosition = scrollTransform.position;

            if (Data.action.finishedEventTutorial == 1 || Data.action.isOfflineMode)
            {
                // Removes only this component, not its GameObject.
                Destroy(this);
                return;
            }

            // Only drag start is subscribed here; finishing comes from the vignette check in
            // Update.
            eventScrollView.onDragStarted += OnDragStart;

            StopCoroutine("TickingTime");
            StartCoroutine("TickingTime");
        }

      

        public static void Show(){
            // The _isShow guard stops repeated calls from reopening a step.
            if (Instance == null || Instance._isShow){
                return;
            }
            if(Instance.tutorialTransform == null 
                || Instance.tutorialTransform.Length == 0 
                || !EventManager.IsHaveEvent()){
                return;
            }
            Instance._isShow = true;
            Instance.tutorialTransform[Instance._currentStep].gameObject.SetActive(true);
        }

        public void OnEventIconClicked()
        {
            // The post-increment hides the current step and then shows the next one, so a next
            // step must exist in tutorialTransform.
            tutorialTransform[_currentStep++].gameObject.SetActive(false);

            EventIcon.Instance.Show();
            tutorialTransform[_currentStep].gameObject.SetActive(true);

			Flurry.FlurryController.instance.LogEvent("TUTORIAL_EVENT_TAP_EVENTICON");
        }

		public void OnTapToContinue(){
			tutorialTransform[_currentStep++].gameObject.SetActive(false);
			tutorialTransform[_currentStep].gameObject.SetActive(true);

			Flurry.FlurryController.instance.LogEvent("TUTORIAL_EVENT_TAP_CONTINUE");
		}

		private void OnDragStart(){
			_isStartScrolling = true;
		}

		private void OnDragFinish(){
			_isStartScrolling = false;
			OnFinishScrolling();
		}

		public void OnFinishScrolling()
		{
			// Unsubscribes before destroying, so the scroll view keeps no handlers pointing at a
			// destroyed component.
			eventScrollView.onDragFinished -= OnDragFinish;
			eventScrollView.onDragStarted -= OnDragStart;

			_isStartScrolling = false;

			tutorialTransform[_currentStep].gameObject.SetActive(false);

			Tutorial.action.FinishEventTutorial();

			Flurry.FlurryController.instance.LogEvent("TUTORIAL_EVENT_SCROLL_EVENTMENU");

			Destroy(this);
		}

		public void Update(){
			if(!_isStartScrolling){
				return;
			}
			Vector3 currentPosition = scrollTransform.position;
			Vector3 deltaPosition = currentPosition - _lastPosition;

			// Moves the vignette by the content's world movement, applied along the vignette's own
			// axes (Translate's default); content moving up 30 moves it up 30.
			vignetteTransform.Translate(deltaPosition);
			_lastPosition = currentPosition;

			if(vignetteTransform.localPosition.y > PARAM_VIGNETTE_CEILING){
				OnFinishScrolling();
			}
		}

		IEnumerator TickingTime(){
			while(true){
				// Zero-padded hours:minutes:seconds, with days folded into hours.
				remainingTimeLabel.text = (EventManager.remainingTime.Hours + EventManager.remainingTime.Days * 24).ToString("00") + ":" + EventManager.remainingTime.Minutes.ToString("00") + ":" + EventManager.remainingTime.Seconds.ToString("00");
				yield return new WaitForSeconds(1);
			}
		}
    }
}
