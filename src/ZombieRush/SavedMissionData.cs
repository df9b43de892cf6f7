/*
 * Stores one mission's saved state: its ID, index, progress text, and begin and end UNIX
 * timestamps, which also encode its state. StartMission stamps the begin time and clears the end,
 * EndMission stamps the end, and SetProgress copies the progress object's save string.
 * ToDictionary and the JSON constructor round-trip the same keys.
 */
using System;
using System.Collections.Generic;
using MiniJSONDecode;

namespace ZombieRush {
	namespace Mission {
	public class SavedMissionData {
		public const string KEY_ID = "ID";
		public const string KEY_INDEX = "INDEX";
		public const string KEY_BEGIN = "BEGIN";
		public const string KEY_END = "END";
		public const string KEY_PROGRESS = "PROGRESS";
		public const string KEY_CLAIM = "CLAIM";
		
		public string ID;
		public string progress;
		public int questIndex;
		
		public int beginTimestamp;
		public int endTimestamp;
		
		
		public SavedMissionData(string id, string defaultProgress) {
			ID = id;
			questIndex = 0;
			
			beginTimestamp = 0;
			endTimestamp = 0;
			
			progress = defaultProgress;
		}
		
		public SavedMissionData(JSONObject jsonObject) {
			ID = jsonObject[KEY_ID].Str;
			questIndex = (int)jsonObject[KEY_INDEX].Number;
			progress = jsonObject[KEY_PROGRESS].Str;
			beginTimestamp = (int)jsonObject[KEY_BEGIN].Number;
			endTimestamp = (int)jsonObject[KEY_END].Number;
		}
		
		public void StartMission(int missionIndex) {
			questIndex = missionIndex;
			beginTimestamp = UNIXTimestamp.GetUNIXTimestampInt(DateTime.UtcNow);
			// Clearing the end lets a finished entry start again and count as begun.
			endTimestamp = 0;
		}
		
		public void SetProgress(IMissionProgress questProgress) {
			progress = questProgress.GetSaveProgressString();
		}
		
		public void EndMission() {
			endTimestamp = UNIXTimestamp.GetUNIXTimestampInt(DateTime.UtcNow);
		}
		
		public bool IsFinished() {
			// Finished as soon as an end time exists, whether or not a begin time was set.
			return endTimestamp > 0;
		}
		
		public bool IsBegun() {
			// Begun only between StartMission and EndMission; a fresh entry with both times 0 is
			// neither.
			return beginTimestamp > 0 && endTimestamp == 0;
		}
		
		public Dictionary<string, object> ToDictionary() {
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary[KEY_ID] = ID;
			dictionary[KEY_INDEX] = questIndex;
			dictionary[KEY_BEGIN]= beginTimestamp;
			dictionary[KEY_END] = endTimestamp;
			dictionary[KEY_PROGRESS] = progress;
			return dictionary;
		}
		
		public override string ToString ()
		{	
			return Json.Serialize(ToDictionary());
		}
	}		
	} // End of mission
	} // End of zombierush
