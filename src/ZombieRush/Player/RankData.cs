/*
 * Tracks the player's lifetime zombie kill count in PlayerPrefs and maps it onto ranks loaded once
 * from a JSON resource. All state is static, so every instance shares the kill count, the rank
 * table and the cached rank index. Writing killCount through its setter saves immediately.
 * GetCurrentRank advances the cached rankIndex, AddZombieKills and Load call it, and the other
 * getters read the index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace ZombieRush.Player{
	public class RankData
	{
	
		public const int PARAM_VALUE_ZOMBIE 	= 1;
		public const int PARAM_VALUE_FATZOMBIE 	= 3;
		public const int PARAM_VALUE_BOSSES 	= 10;
	
		public const string PREF_KEY_KILLCOUNT = "PREF_KILLCOUNT";
		
		private const string PATH_RANK_JSON = "Json/Rank";
		private const string PARAM_KEY_NAME = "rank_name";
		private const string PARAM_KEY_MULTIPLIER = "multiplier";
		private const string PARAM_KEY_KILLREQUIRE = "kill_require";
		
		private const int DEFAULT_RANKINDEX = 0;
		private const int DEFAULT_KILLCOUNT = 0;
		
		static private int KillCount;
		/// <summary>
		/// Incremented only by the single-argument AddZombieKills; nothing in this class resets it.
		/// </summary>
		static public int killCountEachRun; // For stats

		static private List<Rank> rankList = null;
		static private int rankIndex = DEFAULT_RANKINDEX;

		/// <summary>
		/// The setter persists every change through Save; writing the backing field KillCount
		/// directly skips that.
		/// </summary>
		public	static	int				killCount			{ 	get{ return KillCount; } private set{ KillCount = value; Save ();}}
		
		/// <summary>
		/// Sets KillCount directly without saving, then Load replaces it with the stored value if
		/// one exists.
		/// </summary>
		public RankData (){
			KillCount = DEFAULT_KILLCOUNT;
			Init();
			Load ();
		}
		
		/// <summary>
		/// Writes the given count through the setter, which saves it; rankIndex is not recomputed
		/// here.
		/// </summary>
		public RankData (int loadedKillCount){
			killCount = loadedKillCount;
			Init();
			Save();
		}
		
		private void Init(){			
			// The table is static and built once; later instances reuse it.
			if(rankList == null){
				rankList = new List<Rank>();
				int killSum = 0;
				
				TextAsset rankTextJsonText= (TextAsset)Resources.Load(PATH_RANK_JSON,typeof(TextAsset)); 			
				List<object> deserializeRankTextJson = MiniJSONDecode.Json.Deserialize(rankTextJsonText.text) as List<object>;

				for(int i = 0; i < deserializeRankTextJson.Count; i++){				
					Dictionary<string, object> jsonObj = deserializeRankTextJson[i] as Dictionary<string, object>;
					
					Rank deserializedRank = new Rank();
					deserializedRank.level 		= i;
					deserializedRank.name 		= jsonObj[PARAM_KEY_NAME].ToString();
					deserializedRank.multiplier	= float.Parse(jsonObj[PARAM_KEY_MULTIPLIER].ToString(), CultureInfo.InvariantCulture);
					// kill_require values are increments summed into cumulative thresholds, e.g.
					// 0, 50 and 100 become 0, 50 and 150.
					killSum += int.Parse(jsonObj[PARAM_KEY_KILLREQUIRE].ToString());
					deserializedRank.killRequire = killSum;								
					rankList.Add(deserializedRank);
				}
			}
		}
		
		#region	Save / Load
			/// <summary>
			/// AddZombieKills(0) adds nothing but recomputes rankIndex for the loaded count.
			/// </summary>
			public void Load(){
				if(PlayerPrefs.HasKey(PREF_KEY_KILLCOUNT)){
					killCount = PlayerPrefs.GetInt(PREF_KEY_KILLCOUNT);
				} else
					Save();
				AddZombieKills (0);
			}

			public static void Save(){
				PlayerPrefs.SetInt(PREF_KEY_KILLCOUNT , killCount);
			}
		#endregion
		
		#region Normal Method
			public Rank GetCurrentRank(){				
				if(rankList.Count == 0){
					Debug.LogError("No Rank Data avilable");
					return null;
				}
				Rank	currentRank = rankList[0];
				// Scans upward from the cached index, so the rank never moves down. If the count
				// is below the cached rank's threshold, the loop stops at once, rankIndex is kept
				// and rankList[0] is returned.
				for(int i = rankIndex; i< rankList.Count; i++){
					if(killCount >= rankList[i].killRequire){
						currentRank = rankList[i];
						rankIndex = i;
					} else
						break;
				}
				// Also shows the rank index on the rank label when that UI exists.
				if(ZombieRush.UI.PlayerRankContent.instance != null)
				ZombieRush.UI.PlayerRankContent.instance.rankIconNumberLabel.text = rankIndex.ToString();
				return currentRank;
			}
			
			public float GetCurrentMultiplier(){
				return rankList[rankIndex].multiplier;
			}
			/// <summary>
			/// Kill span of the next rank band, e.g. thresholds 50 and 150 at index 1 give 100. At
			/// the top rank the out-of-range lookup is caught and 0 is returned.
			/// </summary>
			public float GetNextKillsRequire(){
				int returnData=0;
				
				try{returnData = rankList[rankIndex + 1].killRequire - rankList[rankIndex].killRequire;}
				catch{returnData = 0;}
				
				return returnData;
			}
			/// <summary>
			/// The same span as GetNextKillsRequire, taken as an absolute difference.
			/// </summary>
			public float GetBeforeKillsRequire(){
				int returnData=0;
				
				try{returnData = Math.Abs(rankList[rankIndex].killRequire - rankList[rankIndex + 1].killRequire);}
				catch{returnData = 0;}
				
				return returnData;
			}
			
			
			// Return whether player is level up or not..
			public bool AddZombieKills(int killAmount){ 
				// Adds to both the saved total and the per-run count, then recomputes the rank; a
				// jump over several ranks still returns true.
				killCount += killAmount;
				killCountEachRun += killAmount;
				int rankIndexBefore = rankIndex;

				GetCurrentRank();

				return !(rankIndexBefore == rankIndex);
			}
			
			// Return whether player is level up or not..
			// In case need before and after KillCount for in Game animation...
			public bool AddZombieKills(int killAmount, out int beforeKillCount, out int afterKillCount, out Rank before, out Rank after){ 
				int rankIndexBefore = rankIndex;
				before = rankList[rankIndex];
				
				beforeKillCount = GetZombieKillCount();
				
				killCount += killAmount;
				
				after = GetCurrentRank();
				afterKillCount = GetZombieKillCount();
				
				return !(rankIndexBefore == rankIndex);
			}
			
			// Kills since the current rank's start (at rank 0, whose start is 0, the total); 0 at the top rank.
			public int GetZombieKillCount(){
				
				int returnData = -1;
				
				try{returnData = rankList[rankIndex + 1].killRequire;}
				catch{returnData = -1;}

				if(returnData == -1)
					return 0;

				return killCount - rankList[rankIndex].killRequire;
			}
			
			public static int GetZombieKillEachRun(){ return killCountEachRun; }
			
			public int GetRankLevel(){
				return rankIndex;
			}
			
			public int GetNextRankLevel(){
				
				int returnData = -1;
				
				// At the top rank the lookup throws and PARAM_VALUE_BOSSES is returned instead of
				// a rank level.
				try{returnData = rankList[rankIndex + 1].killRequire; returnData = rankIndex + 1;}
				catch{returnData = PARAM_VALUE_BOSSES;}
				
				return returnData;
			}
		#endregion
	}
}
