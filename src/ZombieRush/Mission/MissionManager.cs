/*
 * Loads mission definitions from a JSON text asset, keeps each mission's saved progress in
 * PlayerPrefs as JSON, and supplies the stage and daily missions the game plays. Init must run
 * after Awake: it parses the asset into the database, then Load builds the saved-data map from
 * PlayerPrefs, seeding defaults on first run, and ReloadStageQuest rebuilds the stage list. During
 * play, RetrieveStageMission picks the current mission by map, UpdatingStageProgress feeds it
 * events and persists progress, and ClearStageMission ends it and queues a reward by map number.
 * Prerequisite checks reach back through the static instance to read saved states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZombieRush.Player;
using ZombieRush.UI;

namespace ZombieRush.Mission{
	
	public class MissionManager : MonoBehaviour {
		/// <summary>
		/// Length of the daily-mission array that Load allocates.
		/// </summary>
		private const int PARAM_DAILYQUEST_AMOUNT = 3;
		/// <summary>
		/// PlayerPrefs key holding the JSON map of mission ID to saved progress; GetSaveString and
		/// SetSavedData export and replace that string.
		/// </summary>
		public const string PARAM_PREF_KEY 	= "PREF_MISSION";
		private const string PARAM_PREF_DEFAULT_VALUE = "";
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; Prerequisite and SetSavedData reach the manager
		/// through it, so both need a live instance.
		/// </summary>
		public static MissionManager instance;
		
		public TextAsset 				missionJSONText;
		int								_missionNeeded;
		Mission[] 						_dailyMission;
		List<Mission> 					_stageMission;
		Mission							_currentStageMission;
		/// <summary>
		/// Map numbers (Data.action.currentMap) pushed when a stage mission is completed for the
		/// first time, popped last in, first out through PopRewardStack.
		/// </summary>
		Stack<int>						_rewardMissionStack;
		/// <summary>
		/// Shared evaluator used by GetFilteredMission for each prerequisite check.
		/// </summary>
		Prerequisite					_prerequisite;
		/// <summary>
		/// Mission definitions keyed by missionid, filled by LoadJSONData; Load and
		/// ReloadStageQuest both depend on it.
		/// </summary>
		Dictionary<string, MissionData> _missionDatabase;
		/// <summary>
		/// Saved progress keyed by mission ID; Load seeds it or tops it up from the database, and
		/// plain indexer lookups elsewhere throw KeyNotFoundException for an ID it lacks.
		/// </summary>
		Dictionary<string, SavedMissionData>	_savedQuestDatas;
		
		private void Awake(){
			instance = this;
		}
		
		/// <summary>
		/// Order matters: Load walks _missionDatabase, so LoadJSONData must come first, and the
		/// final Save writes back any entries Load added for missions new to the database.
		/// </summary>
		public void Init(){
			_prerequisite 		= new Prerequisite();
			_rewardMissionStack = new Stack<int>();
			LoadJSONData();
			Load ();
			Save ();
		}
		
		[ContextMenu ("Log Mission")]
		public void ShowLog(){
			Debug.LogError("============================================");
			Debug.LogError("Mission Amount: "+(_stageMission == null? 0:_stageMission.Count));
			Debug.LogError("============================================");
			if(_stageMission != null && _stageMission.Count > 0)
				foreach(Mission mission in _stageMission){
				   Debug.LogError(this._missionDatabase[mission.GetMissionID()]);
				   Debug.LogError("============================================");
				}
		}
		
		/// <summary>
		/// Builds one MissionData per array element. String fields arrive with their JSON quotes,
		/// so each is stripped before it is compared or parsed. A parse failure, such as an unknown
		/// enum name, throws out of Init, and a repeated missionid makes Dictionary.Add throw.
		/// </summary>
		private void LoadJSONData(){
			JSONArray jsonArray = JSONArray.Parse(missionJSONText.text);
			
			this._missionDatabase = new Dictionary<string, MissionData>();
			
			for(int i = 0; i < jsonArray.Length; i++){				
				MissionData data  	= new MissionData();
				data.questID 		= jsonArray[i].Obj["missionid"].ToString().Replace("\"", string.Empty);
				data.goal  		= ParseObject<Mission.Goal>(jsonArray[i].Obj["goal"], Mission.Goal.None);
				data.sender  		= ParseObject<Entity>(jsonArray[i].Obj["sender"], Entity.None);
				data.action  		= ParseObject<Action>(jsonArray[i].Obj["action"], Action.None);
				data.reciever 		= ParseObject<Entity>(jsonArray[i].Obj["entity"], Entity.None);
				data.isRepeatable	= jsonArray[i].Obj["isrepeatable"].Boolean;
				data.type			= this.ParseObject<Mission.Type>(jsonArray[i].Obj["type"], Mission.Type.None);
				
				List<RewardType> rewards = new List<RewardType>();
				List<int> 		 rewardAmounts = new List<int>();
				// Up to three reward slots are read; a slot is skipped when its type key is absent
				// or reads None, and type and amount are added together, so rewardType and
				// rewardAmount stay the same length and aligned by index.
				if(jsonArray[i].Obj.ContainsKey("rewardtype1") && !jsonArray[i].Obj["rewardtype1"].ToString().Replace("\"",string.Empty).Equals("None")){
					rewards.Add(this.ParseObject<RewardType>(jsonArray[i].Obj["rewardtype1"], RewardType.None));
					rewardAmounts.Add(this.ParseObject<int>(jsonArray[i].Obj["rewardamount1"].Number, 0));
				}
				if(jsonArray[i].Obj.ContainsKey("rewardtype2") && !jsonArray[i].Obj["rewardtype2"].ToString().Replace("\"",string.Empty).Equals("None")){
					rewards.Add(this.ParseObject<RewardType>(jsonArray[i].Obj["rewardtype2"], RewardType.None));
					rewardAmounts.Add(this.ParseObject<int>(jsonArray[i].Obj["rewardamount2"].Number, 0));
				}
				if(jsonArray[i].Obj.ContainsKey("rewardtype3") && !jsonArray[i].Obj["rewardtype3"].ToString().Replace("\"", string.Empty).Equals("None")){
					rewards.Add(this.ParseObject<RewardType>(jsonArray[i].Obj["rewardtype3"], RewardType.None));
					rewardAmounts.Add(this.ParseObject<int>(jsonArray[i].Obj["rewardamount3"].Number, 0));
				}
				data.rewardType		= rewards.ToArray();
				data.rewardAmount   = rewardAmounts.ToArray();			
				
				data.attribute				= new MissionData.Attribute();
				data.attribute.theme 		= this.ParseObject<Mission.Theme>(jsonArray[i].Obj["theme"], Mission.Theme.Default);
				data.attribute.world 		= this.ParseObject<World>(jsonArray[i].Obj["environment"], World.None);
				data.attribute.level		= this.ParseObject<int>(jsonArray[i].Obj["level"], 0);
				
				// attribute is either a bare integer, stored in value, or an object with optional
				// amount and time fields, e.g. an object with amount 5 and time 30 sets those two
				// fields.
				int value;
				if(int.TryParse(jsonArray[i].Obj["attribute"].ToString ().Replace ("\"", string.Empty), out value)){
					data.attribute.value		= value;
				} else {
					if(jsonArray[i].Obj["attribute"].Obj.ContainsKey("amount"))
						data.attribute.amount = ParseObject<int>(jsonArray[i].Obj["attribute"].Obj["amount"].ToString(), 0);
					
					if(jsonArray[i].Obj["attribute"].Obj.ContainsKey("time"))
						data.attribute.time = ParseObject<float>(jsonArray[i].Obj["attribute"].Obj["time"].ToString(), 0);
				}
				
				// A dash means no prerequisite: one blank Prerequisite is stored.
				if(jsonArray[i].Obj["prerequisiteentity"].ToString().Replace("\"",string.Empty).Equals("-")){
					data.prerequisites = new Prerequisite[1];
					data.prerequisites[0] = new Prerequisite();
				} else if(jsonArray[i].Obj["prerequisiteentity"].Array != null){
					JSONArray prerequisiteEntity    = jsonArray[i].Obj["prerequisiteentity"].Array;
					JSONArray prerequisiteAttribute = jsonArray[i].Obj["prerequisiteattribute"].Array;
					JSONArray prerequisiteComparison= jsonArray[i].Obj["prerequisitecomparison"].Array;
					JSONArray prerequisiteValue		= jsonArray[i].Obj["prerequisitevalue"].Array;
					
					data.prerequisites = new Prerequisite[prerequisiteEntity.Length];
					
					for(int p = 0; p < prerequisiteEntity.Length; p++){
						data.prerequisites[p] 				= new Prerequisite();
						if(!prerequisiteEntity[p].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].entity 	= this.ParseObject<Entity>(prerequisiteEntity[p].ToString(), Entity.None);
						if(!prerequisiteAttribute[p].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].attribute	= this.ParseObject<string>(prerequisiteAttribute[p].ToString(), string.Empty);
						if(!prerequisiteComparison[p].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].comparison= this.ParseObject<Prerequisite.Comparison>(prerequisiteComparison[p].ToString(), Prerequisite.Comparison.None);
						if(!prerequisiteValue[p].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].value		= this.ParseObject<int>(prerequisiteValue[p].ToString(), 0);
					}
				} else {
					data.prerequisites = new Prerequisite[1];
					for(int p = 0; p < data.prerequisites.Length; p++){
						data.prerequisites[p] 				= new Prerequisite();
						if(!jsonArray[i].Obj["prerequisiteentity"].ToString().Replace("\"", string.Empty).Equals("-"))  
							data.prerequisites[p].entity 	= this.ParseObject<Entity>(jsonArray[i].Obj["prerequisiteentity"], Entity.None);
						if(!jsonArray[i].Obj["prerequisiteattribute"].ToString().Replace("\"",string.Empty).Equals("-")) 
							data.prerequisites[p].attribute	= this.ParseObject<string>(jsonArray[i].Obj["prerequisiteattribute"].Str, string.Empty);
						if(!jsonArray[i].Obj["prerequisitecomparison"].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].comparison= this.ParseObject<Prerequisite.Comparison>(jsonArray[i].Obj["prerequisitecomparison"], Prerequisite.Comparison.None);
						if(!jsonArray[i].Obj["prerequisitevalue"].ToString().Replace("\"",string.Empty).Equals("-"))
							data.prerequisites[p].value		= this.ParseObject<int>(jsonArray[i].Obj["prerequisitevalue"].ToString(), 0);
					}
				}
				this._missionDatabase.Add(data.questID, data);
			}
		}
		
		/// <summary>
		/// Returns missions whose prerequisites pass and which are neither finished (unless
		/// repeatable) nor already begun; Temp requests skip both state checks. A request with a term
		/// other than Any takes only missions of the requested type.
		/// </summary>
		public List<Mission> GetFilteredMission(Mission.Type type, Mission.Term term){			
			List<Mission> missions = new List<Mission>();
			
			foreach(KeyValuePair<string, MissionData> key in this._missionDatabase){
					// With Term.Any the type filter is skipped, so type then only decides whether
					// the Temp bypass below applies.
					if(!term.Equals(Mission.Term.Any) && !key.Value.type.Equals(type)) continue;
					
					bool isPrerequisiteUnmet = false;
					// Every prerequisite must pass; the first failure rejects the mission.
					for(int i = 0; i < key.Value.prerequisites.Length; i++)
						if(!this._prerequisite.CheckPrerequisite(this._missionDatabase[key.Key].prerequisites[i])){
							isPrerequisiteUnmet = true;
							break;
						}
					if(isPrerequisiteUnmet) continue;
					
					if(this._savedQuestDatas.ContainsKey(key.Key) && this._savedQuestDatas[key.Key].IsFinished() && 
					   !key.Value.isRepeatable && !type.Equals(Mission.Type.Temp))continue;
					
					// Indexes saved data directly, so each database ID needs an entry before this
					// runs; Load and ReloadStageQuest add the entries.
					if(this._savedQuestDatas[key.Key].IsBegun() && !type.Equals(Mission.Type.Temp))continue;
					
					// Each call builds new Mission objects with fresh progress, not progress
					// restored from saved data.
					missions.Add(this.ConvertToMission(key.Value));
			}
			return missions;
		}
		
		/// <summary>
		/// Maps the goal to a Mission subclass and fills its property. Given savedQuestData, the
		/// value-based goals restore progress from its saved string; the three stage goals always
		/// start fresh and also copy the theme onto the mission. Any other goal, None included,
		/// returns null, and Load calls GetDefaultProgress on the result, so every database goal
		/// must be one of these six.
		/// </summary>
		public Mission ConvertToMission(MissionData missionData, SavedMissionData savedQuestData = null){
			Mission mission = null;
			if(missionData.goal.Equals(Mission.Goal.StackUpValue)){
				mission	 	= new StackUpValue(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress		= savedQuestData == null? new StackUpValue.Progress(missionData.attribute.value) : new StackUpValue.Progress(savedQuestData.progress,missionData.attribute.value),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
			}else if(missionData.goal.Equals(Mission.Goal.ReachingValue)){
				mission	 	= new ReachingValue(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress		= savedQuestData == null? new ReachingValue.Progress(missionData.attribute.value) : new ReachingValue.Progress(savedQuestData.progress,missionData.attribute.value),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
			}else if(missionData.goal.Equals(Mission.Goal.ReachingMultipleValue)){
				// Multiple-value progress takes the whole attribute rather than just its value.
				mission	 	= new ReachingMultipleValue(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress	= savedQuestData == null? new ReachingMultipleValue.Progress(missionData.attribute) : new ReachingMultipleValue.Progress(savedQuestData.progress,missionData.attribute),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
			}else if(missionData.goal.Equals(Mission.Goal.ReachingStageValue)){
				mission	 	= new ReachingStageValue(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress		= new ReachingStageValue.StageProgress(missionData.attribute.value, missionData.attribute.theme),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
				mission.theme = missionData.attribute.theme;
			}else if(missionData.goal.Equals(Mission.Goal.ReachingMultipleStageValue)){
				mission	 	= new ReachingMultipleStageValue(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress		= new ReachingMultipleStageValue.StageProgress(missionData.attribute, missionData.attribute.theme),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
				mission.theme = missionData.attribute.theme;
			}else if(missionData.goal.Equals(Mission.Goal.BeforeReachingTime)){
				// time is rounded to whole units for the progress, e.g. 12.6 becomes 13.
				mission	 	= new BeforeReachingTime(){
					property = new Mission.MissionProperty{
						ID 		= missionData.questID,
						progress		= new BeforeReachingTime.StageProgress(missionData.attribute.amount, Mathf.RoundToInt(missionData.attribute.time), missionData.attribute.theme),
						rewardType		= missionData.rewardType,
						rewardAmount	= missionData.rewardAmount
					},
					targetSender 	= missionData.sender,
					targetAction 	= missionData.action,
					targetReceiver 	= missionData.reciever
				};
				mission.theme = missionData.attribute.theme;
			}
			
			return mission;
		}
		
		/// <summary>
		/// Returns false on any lookup failure, after logging whether the ID has saved data.
		/// </summary>
		public bool IsQuestBegun(string questID){
			bool result = false;
			try{
				result = this._savedQuestDatas[questID].IsBegun();
			} catch (System.Exception){
				// Logs the ID, the map, its size and whether the key exists, to show why the
				// lookup failed.
				Debug.LogError(questID);
				Debug.LogError(_savedQuestDatas);
				Debug.LogError(this._savedQuestDatas.Count);
				Debug.LogError(this._savedQuestDatas.ContainsKey(questID));
			}
			return result;
		}
		
		/// <summary>
		/// Throws KeyNotFoundException when the ID has no saved data, since it has no catch like
		/// IsQuestBegun.
		/// </summary>
		public bool IsQuestFinished(string questID){
			return this._savedQuestDatas[questID].IsFinished();
		}
		
		/// <summary>
		/// Strips JSON quotes from obj.ToString() and converts by the runtime type of defaultValue.
		/// The text Any returns the default; int, float and string go through Convert.ChangeType,
		/// which uses the current culture; enums go through case-sensitive Enum.Parse. Any other
		/// type returns the default. Bad text throws rather than falling back, e.g. abc read as int
		/// throws FormatException.
		/// </summary>
		private T ParseObject<T>(object obj, T defaultValue){
			T result = defaultValue;
			
			if(obj.ToString().Replace("\"", string.Empty).Equals("Any")){
				 result = defaultValue;
			} else if(defaultValue is int){
				result = (T)System.Convert.ChangeType(obj.ToString().Replace("\"",string.Empty), typeof(T));
			} else if(defaultValue is float){
				result = (T)System.Convert.ChangeType(obj.ToString().Replace("\"",string.Empty), typeof(T));
			} else if(defaultValue is System.Enum){
				result =  (T)System.Enum.Parse(typeof(T),obj.ToString().Replace("\"",string.Empty));
			} else if(defaultValue is string){
				result = (T)System.Convert.ChangeType(obj.ToString().Replace("\"",string.Empty), typeof(T));
			}
			
			return result;
		}
		
		/// <summary>
		/// Clears the static reference so later static calls see no instance.
		/// </summary>
		void OnDestroy(){
			instance = null;
		}
		
		#region Save Related
			/// <summary>
			/// Serializes each saved entry's ToDictionary form into one JSON object under
			/// PARAM_PREF_KEY, replacing the previous string.
			/// </summary>
			private void Save(){
				Dictionary<string, object> collect = new Dictionary<string, object>();
				
				foreach(KeyValuePair<string, SavedMissionData> savedData in _savedQuestDatas)
					collect.Add(savedData.Key, savedData.Value.ToDictionary());
								
				PlayerPrefs.SetString(PARAM_PREF_KEY, MiniJSONDecode.Json.Serialize(collect));
			}
			
			/// <summary>
			/// Base64 of the stored JSON, the form SetSavedData accepts back.
			/// </summary>
			public static string GetSaveString(){
				return Base64Encryptor.Base64Encode( PlayerPrefs.GetString(PARAM_PREF_KEY, string.Empty));
			}
			
			/// <summary>
			/// Sets the state of the saved data.
			/// And load the saved data if the manager instance is avilable.
			/// </summary>
			/// <param name="savedEncodeString">Saved store string.</param>
			public static void SetSavedData(string savedEncodeString){			
				PlayerPrefs.SetString(PARAM_PREF_KEY, Base64Encryptor.Base64Decode(savedEncodeString));
				
				// Reloading needs the database that Init builds, so Init must already have run on
				// the live instance.
				if(instance != null)
					instance.Load ();
			}
			
			/// <summary>
			/// Rebuilds all runtime state: the daily array, stage list and saved map are replaced
			/// with new objects, dropping earlier contents.
			/// </summary>
			private void Load(){
				_dailyMission				= new Mission[PARAM_DAILYQUEST_AMOUNT];
				_stageMission 				= new List<Mission>();
				_savedQuestDatas 			= new Dictionary<string, SavedMissionData>();
				
				string readString = PlayerPrefs.GetString(PARAM_PREF_KEY, string.Empty);
				
				// First run: seed each database mission with its goal's default progress, build
				// the stage missions, and persist.
				if(readString.Equals(string.Empty)){
					foreach(KeyValuePair<string, MissionData> questData in _missionDatabase)
						_savedQuestDatas.Add(questData.Key, new SavedMissionData(questData.Key, this.ConvertToMission(questData.Value).GetDefaultProgress()));
					
					ReloadStageQuest();
					Save();
				} else {					
					// Each value is re-parsed from its own JSON text into a SavedMissionData. This
					// branch does not save, so entries that ReloadStageQuest adds persist only on
					// the next Save.
					JSONObject jsonRead = JSONObject.Parse(readString);
					
					foreach (KeyValuePair<string, JSONValue> savedQuestData in jsonRead)
						_savedQuestDatas.Add (savedQuestData.Key, new SavedMissionData(JSONObject.Parse(savedQuestData.Value.ToString())));
	
					ReloadStageQuest();
				}
			}
		#endregion
		
		/// <summary>
		/// Restores begun missions into the stage list: unfinished ones of any type, and Main or
		/// Side ones even when finished. Each begun saved ID must exist in the database, since both
		/// outcomes of the test index it.
		/// </summary>
		private void ReloadStageQuest(){
			foreach(KeyValuePair<string, SavedMissionData> key in _savedQuestDatas){
				if(key.Value.IsBegun()){
					if(!key.Value.IsFinished() || 
					   _missionDatabase[key.Key].type.Equals(Mission.Type.Main) ||
					   _missionDatabase[key.Key].type.Equals(Mission.Type.Side)){
						_stageMission.Add(this.ConvertToMission(_missionDatabase[key.Key], _savedQuestDatas[key.Key]));
					}
				}
			}
			
			// Insert all the item if there is new item in the database and that item does not exist in the player's save data
			if(_savedQuestDatas.Count != _missionDatabase.Count){
				// Only the counts are compared; e.g. 10 saved and 12 defined triggers the scan
				// that adds the 2 missing IDs with default progress.
				foreach(KeyValuePair<string, MissionData> key in _missionDatabase)
					if(!_savedQuestDatas.ContainsKey(key.Key)){
						_savedQuestDatas.Add(key.Key, new SavedMissionData(key.Key, this.ConvertToMission(key.Value).GetDefaultProgress()));
					}
			}
			
			// Insert TEMP if there is less than LIMIT
			if(Data.action !=null && _stageMission.Count < Data.action.highestLevel){
				// Replaces the list rather than appending: Temp with Term.Any skips both the type
				// filter and the finished and begun checks, so the result is every mission whose
				// prerequisites pass, built with fresh progress.
				_stageMission = GetFilteredMission(Mission.Type.Temp, Mission.Term.Any);
			}
		}
		
		/// <summary>
		/// Feeds one game event to the current stage mission, and ignores it when there is no
		/// current mission or the player is killed. A progress change is copied into saved data,
		/// shown on the progress bar and saved. Completion is acted on whatever UpdateProgress
		/// returned.
		/// </summary>
		public void UpdatingStageProgress(Entity sender, Action action, Entity receiver, IMissionAttribute attribute, bool isCheckProgress = false){
			bool isComplete = false;
			
			if(_currentStageMission == null || MainGameManager.IS_PLAYER_KILLED )
				return;
			
			if(_currentStageMission.UpdateProgress(sender, action, receiver, attribute, out isComplete)){
				this._savedQuestDatas[this._currentStageMission.GetMissionID()].SetProgress(this._currentStageMission.GetProgress());
				GameManager.action.missionProgressBar.UpdateProgress(this._currentStageMission.property.progress);
				Save();
			}
			
			if(isComplete){
				// ClearStageMission reads _currentStageMission, so the field is nulled only after
				// it.
				GameManager.action.OnEndMission();
				this.ClearStageMission(_currentStageMission.GetMissionID());
				_currentStageMission = null;
			}
		}

		#region For Stage Reward System
			public bool IsHaveReward(){
				return _rewardMissionStack != null && _rewardMissionStack.Count > 0;
			}
			
			/// <summary>
			/// Stack.Pop throws InvalidOperationException when empty; IsHaveReward guards this.
			/// </summary>
			public int PopRewardStack(){
				return _rewardMissionStack.Pop();
			}
		#endregion

		#region For Stage Mission System
		
			/// <summary>
			/// The term's enum value is used as the stage-list index, e.g. a term whose value is 1
			/// uses _stageMission[1]. Progress is forced and saved, but EndMission is not called.
			/// </summary>
			public void ForceClearMission(Mission.Term term){
				_stageMission[(int)term].ForceClearMission();
				_savedQuestDatas[_stageMission[(int)term].GetMissionID()].SetProgress(_stageMission[(int)term].GetProgress());
				Save ();
			}
			
			/// <summary>
			/// Throws KeyNotFoundException for an unknown ID; Prerequisite calls it with the ID
			/// held in a prerequisite's attribute.
			/// </summary>
			public SavedMissionData GetSavedQuestData(string missionID){
				return this._savedQuestDatas[missionID];
			}
		
			/// <summary>
			/// Stage missions are indexed by map number minus one, e.g. map 3 uses
			/// _stageMission[2]. The pick becomes the mission that UpdatingStageProgress drives.
			/// </summary>
			public Mission RetrieveStageMission(){
				_currentStageMission = GetStageMission(Data.action.currentMap -1);			
				return _currentStageMission;
			}
			
			/// <summary>
			/// Goes through RetrieveStageMission, so it also resets progress and sets the current
			/// mission.
			/// </summary>
			public MissionData RetrieveStageMissionData(){
				return this._missionDatabase[RetrieveStageMission().GetMissionID()];
			}
			
			/// <summary>
			/// Resets the mission's in-memory progress on every retrieval, so each attempt
			/// restarts; saved data is untouched until the next progress update.
			/// </summary>
			public Mission GetStageMission(int missionIndex){
				_stageMission[missionIndex].property.progress.ResetProgress();
				return _stageMission[missionIndex];
			}
			
			public bool IsCompleteStage(string missionID){
				return this._savedQuestDatas[missionID].IsFinished();
			}
			
			/// <summary>
			/// The reward entry is pushed only when the current mission was not yet finished, so
			/// replaying a cleared stage queues nothing. The check reads _currentStageMission,
			/// which must be non-null; EndMission is then applied to missionID.
			/// </summary>
			public void ClearStageMission(string missionID){
				if(!this._savedQuestDatas[_currentStageMission.GetMissionID()].IsFinished()){
					_rewardMissionStack.Push(Data.action.currentMap);
				}
				this._savedQuestDatas[missionID].EndMission();
				SfxManager.action.PlaySound((int)SfxManager.Sound.Mission_Finish);
				Save();
			}
			
			/// <summary>
			/// Ends the mission in the given stage slot without touching the reward stack.
			/// </summary>
			public void ClearMission(int missionIndex){
				this._savedQuestDatas[_stageMission[missionIndex].GetMissionID()].EndMission();
				SfxManager.action.PlaySound((int)SfxManager.Sound.Mission_Finish);
				Save();
			}
		
			/// <summary>
			/// Draws one mission at random from those the filter allows and installs it in slot
			/// questIndex, which must already exist in the list. With a term other than Any, only
			/// Daily missions qualify. When none are available, the slot is set to null, nothing is
			/// saved and null is returned.
			/// </summary>
			public Mission RetrievingDailyQuest(int questIndex, Mission.Term term){
				List<Mission> filteredMissions = GetFilteredMission(Mission.Type.Daily, term);
				
				if(filteredMissions.Count == 0){
					_stageMission[questIndex] = null;
				} else{
					// UnityEngine.Random.Range with int arguments excludes the maximum, e.g. 4
					// candidates give an index from 0 to 3.
					int randomIndex = Random.Range(0, filteredMissions.Count);
					
					_stageMission[questIndex] = filteredMissions[randomIndex];
					_stageMission[questIndex].Init(filteredMissions[randomIndex].property, filteredMissions[randomIndex].targetSender, filteredMissions[randomIndex].targetAction, filteredMissions[randomIndex].targetReceiver);
					_stageMission[questIndex].GetProgress().ResetProgress();
					// Marks the saved entry started, passing the slot index, then persists the
					// change.
					this._savedQuestDatas[filteredMissions[randomIndex].GetMissionID()].StartMission(questIndex);
				
					Save();
				}
				return _stageMission[questIndex];
			}
		#endregion
	}
}
