/*
 * Holds the timed event state: event definitions parsed from a JSON resource, the player's
 * progress on the live event, the finished event's progress waiting for payout, and a countdown.
 * Start must run first, because retrieval and updates return early until isInit is set. When the
 * backend reports a new event index, RetrievingCurrentEvent moves the old progress into
 * rewardedProgress. UpdateEvent counts matching gameplay actions. Each change is written to
 * PlayerPrefs as JSON. CheckEventReward pays out the tiers that were earned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSONDecode;

namespace ZombieRush.Event
{
	public class EventManager : Singleton<EventManager>
	{
		public enum EventType
		{
			DealDamageToBoss,
			CollectingCoins,
			ObstacleDestroyed,
			DistanceReached,
			ZombieKills
		}

        /// <summary>
        /// Resources path of the text asset parsed in Start; its top-level keys become the event
        /// IDs.
        /// </summary>
        private const string PATH_EVENT_JSON = "Json/Event";

        //JSON KEYS
        private const string PARAM_KEY_EVENT_ID = "id";
        private const string PARAM_KEY_EVENT_TITLEID = "title_id";
        private const string PARAM_KEY_EVENT_DSCRIPTIONID = "description_id";
        private const string PARAM_KEY_EVENT_UNITID = "unit_id";
        private const string PARAM_KEY_EVENT_HOURS = "hours";
        private const string PARAM_KEY_EVENT_OBJ = "objectives";
        private const string PARAM_KEY_EVENT_OBJAMOUNT = "objective_amount";
        private const string PARAM_KEY_EVENT_SENDER = "sender";
        private const string PARAM_KEY_EVENT_ACTION = "action";
        private const string PARAM_KEY_EVENT_RECIEVER = "reciever";

		//Save Structure
		//-SaveString
		//	 L-index (int)
		//	 L-progress (int)
		public const string PARAM_PREF_KEY = "PREF_EVENT_DATA";
		/// <summary>
		/// Keys inside the saved JSON; the event ID itself is saved under the same "id" key as in
		/// the event JSON.
		/// </summary>
		private const string PARAM_PREF_EVENTINDEX = "INDEX";
		private const string PARAM_PREF_EVENTPROGRESS = "PROGRESS";
		private const string PARAM_PREF_REVENTID = "REWARD_EVENTID";
		private const string PARAM_PREF_REVENTPROGRESS = "REWARD_EVENTPROGRESS";


		/// <summary>
		/// Set by RetrievingCurrentEvent; until then UpdateEvent ignores actions and the icon shows
		/// the online-only state.
		/// </summary>
		public static bool isEventRetrieved = false;
		private static bool isInit = false;
		private static readonly TimeSpan zeroTimespan = new TimeSpan();

		//Structs
		public static TimeSpan remainingTime { get; private set; }

		//Variables
		float pauseTime;
		/// <summary>
		/// Snapshot taken by CacheEventProgress; GetCacheProgress returns it, or 0 while no
		/// progress exists.
		/// </summary>
		static int cacheProgress;
		static ZombieRush.Player.Reward[] rewardCache;

		/// <summary>
		/// Null until it is restored from the save or set by RetrievingCurrentEvent; the getters
		/// return 0 while it is null.
		/// </summary>
		static EventProgress progress; //index = 0, progress = n
		/// <summary>
		/// The ended event's progress, kept until ClearReward sets it to null after payout.
		/// </summary>
		static EventProgress rewardedProgress;
		static Dictionary<string, EventData> events;


		#region Public Functions

		/// <summary>
		/// Convert Event JSON into EventData structs for easy access later.
		/// </summary>
	    new public void Start()
        {
			isInit = false;
			events = new Dictionary<string, EventData> ();

	        var eventFile = Resources.Load<TextAsset>(PATH_EVENT_JSON);
            var eventsJson = Json.Deserialize(eventFile.text) as Dictionary<string, object>;
			foreach(KeyValuePair<string, object> pair in eventsJson){
				Dictionary<string, object> current = pair.Value as Dictionary<string, object>;
				// Values are parsed from their string form, so the numeric type that the JSON
				// parser returns does not matter for whole numbers.
				List<object> objectives = current[PARAM_KEY_EVENT_OBJ] as List<object>;
				List<int> objectiveAmounts = new List<int>();

				for(int i =0 ; i < objectives.Count ; i ++){
					objectiveAmounts.Add(int.Parse(objectives[i].ToString()));
				}

				// The sender, action and reciever strings must name members of Entity and Action,
				// or Enum.Parse throws.
				events.Add(pair.Key, new EventData(
					int.Parse(current[PARAM_KEY_EVENT_HOURS].ToString()),
					int.Parse(current[PARAM_KEY_EVENT_OBJAMOUNT].ToString()),
					objectiveAmounts.ToArray(),
					pair.Key,
					current[PARAM_KEY_EVENT_UNITID].ToString(),
					current[PARAM_KEY_EVENT_TITLEID].ToString(),
					current[PARAM_KEY_EVENT_DSCRIPTIONID].ToString(),
					(Entity)Enum.Parse(typeof(Entity), current[PARAM_KEY_EVENT_SENDER].ToString()),
					(Action)Enum.Parse(typeof(Action), current[PARAM_KEY_EVENT_ACTION].ToString()),
					(Entity)Enum.Parse(typeof(Entity), current[PARAM_KEY_EVENT_RECIEVER].ToString())));
			}

			isInit = true;
			// Saved progress is restored only once definitions exist, so lookups by progress.ID
			// can find their event.
			Load();
        }

		public EventData GetCurrentEventData(){
			// Needs progress to be set and its ID to be one of the loaded event keys.
			return events[progress.ID];
		}

		/// <summary>
		/// Determines whether this instance is has event. (state only, non event must be set in publish settings.)
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is has event; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsHaveEvent(){
			// Events unlock only once highestLevel is above 2, the same limit UpdateEvent and
			// EventIcon check.
			return isEventRetrieved && Data.action.highestLevel > 2;
		}

		public int GetCacheProgress(){
			if(progress == null){
				return 0;
			}
			return cacheProgress;
		}

		public int GetCurrentProgress(){
			if(progress == null){
				return 0;
			}
			return progress.progress;
		}

		public static void CacheEventProgress(){
			if(progress == null){
				return;
			}
			cacheProgress = progress.progress;
		}

		/// <summary>
		/// Set the save data.
		/// </summary>
		/// <param name="saveData">B64 encrypted data.</param>
		public static void SetSaveData(string saveData){
			if(string.IsNullOrEmpty(saveData)){
				return;
			}

			// The argument is Base64; it is decoded once for the log and again for parsing.
			ConsoleLog("Set save data: " + Base64Encryptor.Base64Decode(saveData));
			saveData = Base64Encryptor.Base64Decode(saveData);

			Dictionary<string, object> saved = Json.Deserialize(saveData) as Dictionary<string, object>;

			// Index, progress and ID must be present; the reward fields are optional.
			progress = new EventProgress(
				int.Parse(saved[PARAM_PREF_EVENTINDEX].ToString()),
				int.Parse(saved[PARAM_PREF_EVENTPROGRESS].ToString()),
				saved[PARAM_KEY_EVENT_ID].ToString());

			if(saved.ContainsKey(PARAM_PREF_REVENTID)){
				rewardedProgress = new EventProgress();
				rewardedProgress.ID = saved[PARAM_PREF_REVENTID].ToString();
				rewardedProgress.progress = int.Parse(saved[PARAM_PREF_REVENTPROGRESS].ToString());
			}

			// PlayerPrefs stores the plain JSON rather than the Base64 text, which is why Load
			// encodes it again before calling this method.
			PlayerPrefs.SetString(PARAM_PREF_KEY, Json.Serialize(saved));
		}

		/// <summary>
		/// Returns an encrypted string of the save data.
		/// </summary>
		/// <returns> B64 encrypted data.</returns>
		public static string GetSaveString(){
			// An empty string means there is nothing to save, and Save skips it.
			if(progress == null){
				return string.Empty;
			}

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add (PARAM_KEY_EVENT_ID, progress.ID);
			data.Add (PARAM_PREF_EVENTINDEX, progress.index);
			data.Add (PARAM_PREF_EVENTPROGRESS, progress.progress);

			if(rewardedProgress != null){
				data.Add(PARAM_PREF_REVENTID, rewardedProgress.ID);
				data.Add(PARAM_PREF_REVENTPROGRESS, rewardedProgress.progress);
			}

			//Using B64 Encoder
			return Base64Encryptor.Base64Encode(Json.Serialize(data));
		}

		/// <summary>
		/// Save the data immediately into player prefs.
		/// </summary>
		public static void Save(){
			// Goes through encode and then SetSaveData, which decodes the text, rebuilds progress
			// and rewardedProgress as new objects and writes PlayerPrefs.
			string saveString = GetSaveString();
			if(string.IsNullOrEmpty(saveString)){
				// Something wrong with the encodation.
				return;
			}
			SetSaveData(saveString);
		}

		/// <summary>
		/// Load the data into struct from player prefs.
		/// </summary>
		public static void Load(){
			string loadedString = PlayerPrefs.GetString(PARAM_PREF_KEY, string.Empty);
			if(!string.IsNullOrEmpty(loadedString)){
				SetSaveData(Base64Encryptor.Base64Encode(loadedString));
			}
		}

		public void CheckEventReward(){
			// Payout is skipped when nothing is pending, while a game is in progress, or offline.
			// In those cases the tutorial is offered if it is unfinished or the game is offline.
			if(null == rewardedProgress
				|| MainGameManager.instance._gameWasStarted
				|| Data.action.isOfflineMode){
				if(0 == Data.action.finishedEventTutorial || Data.action.isOfflineMode){
					ZombieRush.UI.EventTutorialContent.Show();
				}
				return;
			}

			string eventID = rewardedProgress.ID;
			List<ZombieRush.Player.Reward> earnedRewards = new List<ZombieRush.Player.Reward> ();
			ZombieRush.Player.Reward[] rewards = ZombieRush.Player.RewardManager.Instance.GetReward (ZombieRush.Player.RewardSource.Event, eventID);

			int coinAmount = 0;
			// Tier i, counting from 1, is earned once the saved progress reaches
			// objectiveAmounts[i], and it pays rewards[i-1]. The loop stops at the first tier that
			// was missed. With objectives {0, 100, 500, 1000} and progress 600, rewards 0 and 1
			// are earned. Coin rewards are added into one entry.
			for(int i=1; i<events[eventID].objectiveAmounts.Length; i++){
				if(rewardedProgress.progress < events[eventID].objectiveAmounts[i]){
					break;
				}
				if(rewards[i-1].type.Equals(ZombieRush.Player.RewardType.Coin)){
					coinAmount += rewards[i-1].amount;
				}
				else{
					earnedRewards.Add (rewards[i-1]);
				}
			}

			if(coinAmount > 0){
				earnedRewards.Add (new ZombieRush.Player.Reward(coinAmount, ZombieRush.Player.RewardType.Coin));
			}

			if(earnedRewards.Count > 0){
				ZombieRush.UI.EventRewardPopup.Instance.Show(events[eventID].titleID, earnedRewards.ToArray());
				ZombieRush.Player.RewardManager.AddReward(ZombieRush.Player.RewardSource.Event, earnedRewards.ToArray());
			}

			// Cleared even when no tier was earned, so the ended event is not checked again.
			ClearReward();
		}

		public static void ClearReward(){
			rewardedProgress = null;
			EventManager.Save();
			ParseBackend.instance.SaveData();
		}

		/// <summary>
		/// Update the current event progress.
		/// </summary>
		public static void UpdateEvent(Entity sender, Action action, Entity reciever, int amount, bool isAdditive = true){
			// Ignored until definitions are loaded and an event is retrieved, while time remains
			// and the player is past level 2.
			if(!isInit
			   || !isEventRetrieved
			   || remainingTime <= zeroTimespan
				|| Data.action.highestLevel <= 2){
				return;
			}

			EventData definition = events[progress.ID];
			// Only actions that match the event's sender, action and reciever count.
			if(!definition.sender.Equals(sender)
				|| !definition.action.Equals(action)
			    || !definition.reciever.Equals(reciever)){
				return;
			}

			// A non-additive call replaces progress with amount. Either way the result is capped
			// at maxObjectiveAmount, so 950 + 100 with a cap of 1000 stores 1000.
			if(isAdditive){
				progress.progress += amount;
			}
			else{
				progress.progress = amount;
			}

			if(progress.progress > events[progress.ID].maxObjectiveAmount){
				progress.progress = events[progress.ID].maxObjectiveAmount;
			}

			SetupNotification();
			Save();
		}

		/// <summary>
		/// Retrieving the current event from the parse backend.
		/// </summary>
		/// <param name="eventID">Event ID.</param>
		/// <param name="index">Index.</param>
		/// <param name="remainingMiliseconds">Remaining milliseconds.</param>
		public void RetrievingCurrentEvent(string eventID, int index, int remainingMiliseconds){
			if(!isInit){
				// Module not initialized.
				ConsoleLog("Can not call Load() without initialize the JSON data via Start()");
				return;
			}

			// A new index means a new event: the old progress is copied for payout, and progress
			// restarts at 0 under eventID. With the same index, progress is kept and only the
			// countdown is refreshed.
			if(progress == null || progress.index != index){
				if(progress != null){
					rewardedProgress = new EventProgress();
					rewardedProgress.ID = progress.ID;
					rewardedProgress.index = progress.index;
					rewardedProgress.progress = progress.progress;
				}
				else{
					progress = new EventProgress();
				}
				progress.ID = eventID;
				progress.index = index;
				progress.progress = 0;
			}

			remainingTime = TimeSpan.FromMilliseconds(remainingMiliseconds);

			ConsoleLog("EventID: " + eventID + "\nIndex: " + index + "\nRemaining: " + remainingMiliseconds);

			isEventRetrieved = true;
			// Restarted so that only one countdown runs after repeated retrievals.
			StopCoroutine("TimeSpanTicking");
			StartCoroutine("TimeSpanTicking");
			SetupNotification();
			Save();
		}

		/// <summary>
		/// Tikcing Coroutine
		/// </summary>
		public IEnumerator TimeSpanTicking(){
			// One second as a TimeSpan; the loop ends once the time left is zero or less.
			TimeSpan secondTimespan = new TimeSpan(TimeSpan.TicksPerSecond);
			while(remainingTime > TimeSpan.Zero){
				yield return new WaitForSeconds(1);
				remainingTime = remainingTime.Subtract(secondTimespan);
			}
		}

		#endregion


		#region Private Functions

		private void OnApplicationPause(bool isPausing){
			// On resume, the rounded seconds between pause and resume come off the countdown; for
			// example, 90.4 seconds away subtracts 90.
			float now = Time.realtimeSinceStartup;

			if(isPausing){
				pauseTime = now;
			}
			else{
				int deltaTime = Mathf.RoundToInt(now - pauseTime);
				remainingTime = remainingTime.Subtract(new TimeSpan(TimeSpan.TicksPerSecond * deltaTime));

				//Call for local notification
				SetupNotification();
			}
		}

		/// <summary>
		/// Calling for setup or cancel the event.
		/// </summary>
		static void SetupNotification(){
			// Does nothing until definitions and progress both exist.
			if(events == null || progress == null){
				return;
			}
			NotificationManager.SetupEventData();

			// The time-based notification stays on only while progress is below the event's
			// maximum.
			NotificationManager.ToggleTimebaseEventNotification((events[progress.ID].maxObjectiveAmount > progress.progress));
		}

		/// <summary>
		/// Consoles the log.
		/// </summary>
		/// <param name="content">Content.</param>
		static void ConsoleLog(object content, bool isErrorLog = true){
		}
		#endregion

	}

	/// <summary>
	/// Mutable record of one event's ID, backend index and progress; a null reference means there
	/// is no such record.
	/// </summary>
	public class EventProgress{
		public int index;
		public int progress;
		public string ID;

		public EventProgress()
		{
		}

		public EventProgress(int _index, int _progress, string _ID){
			index = _index;
			progress = _progress;
			ID = _ID;
		}
	}
}
