/*
 * Holds one mission definition as plain fields, with string keys for reading its source table and
 * ToString for debug output. The nested Attribute describes a stage condition and compares with
 * wildcard rules, treating an unset level or world on its own side as matching anything.
 * GreaterEquals also requires its amount to be at least the other's.
 */
using ZombieRush.Player;
using AssemblyCSharp;
namespace ZombieRush {
	namespace Mission {
	
	public class MissionData
	{
		/// <summary>
		/// Zero and World.None mean unset; value, time, type and theme play no part in IsBlank,
		/// Equals or GreaterEquals.
		/// </summary>
		public class Attribute {
			public int value = 0;
			public int level = 0;
			public int amount = 0;
			public float time = 0;
			public Mission.Type type = Mission.Type.None;
			public Mission.Theme theme = Mission.Theme.Default;
			public World world = World.None;
			
			public bool IsBlank() {
				return (level == 0) && (amount == 0) && world == World.None;
			}
			
			public string GetString() {
				return "Level: " + level + "\nAmount: " + amount + "\n" + "WorldName: " + world + "\nTheme: " + theme;
			}
			
			/// <summary>
			/// Only this side's set fields count, so the match is one-way: level 0 equals level 3,
			/// but level 3 does not equal level 0. Amount, theme and time are ignored.
			/// </summary>
			public override bool Equals (object other)
			{
				bool isEqual = true;
				if(other is Attribute) {
					Attribute otherAttribute = other as Attribute;
					if(level != 0 && !level.Equals(otherAttribute.level)) {
						isEqual = false;
					} else if(world != World.None && !world.Equals(otherAttribute.world)) {
						isEqual = false;
					}
				} else {
					isEqual = false; 
				}
				return isEqual;
			}
			
			/// <summary>
			/// Same wildcard rules plus an amount test: amount 5 passes against 5 or 3 but fails
			/// against 7, while amount 0 matches any.
			/// </summary>
			public bool GreaterEquals(object other) {				
				bool isEqual = true;
				if(other is Attribute) {
					Attribute otherAttribute = other as Attribute;
					if(level != 0 && !level.Equals(otherAttribute.level)) {
						isEqual = false;
					} else if(amount != 0 && !(amount >= otherAttribute.amount)) {
						isEqual = false;
					} else if(world != World.None && !world.Equals(otherAttribute.world)) {
						isEqual = false;
					}
				} else {
					isEqual = false; 
				}
				return isEqual;
			}
		}	
		
		public const string KEY_QUEST_ID = "missionid";
		public const string KEY_GOAL = "goal";
		public const string KEY_SENDER = "sender";
		public const string KEY_ACTION = "action";
		public const string KEY_ENTITY = "entity";
		public const string KEY_ATTRIBUTE = "attribute";
		
		public const string KEY_NONE = "None";
		public const string KEY_IGNORE = "-";
		
		public const string KEY_P_ENTITY = "prerequisiteentity";
		public const string KEY_P_ATTRIBUTE = "prerequisiteattribute";
		public const string KEY_P_COMPARISON = "prerequisitecomparison";
		public const string KEY_P_VALUE = "prerequisitevalue";
		public const string KEY_IS_REPEATABLE = "isrepeatable";
		public string questID;
		public bool isRepeatable;
		
		/// <summary>
		/// Read by index alongside rewardType in ToString, so it must hold at least as many
		/// entries.
		/// </summary>
		public int[] rewardAmount = null;
		public Mission.Goal goal;
		public Mission.Type type = Mission.Type.None;
		public Prerequisite[] prerequisites = null;
		
		public Action action = Action.None;
		public Entity sender = Entity.None;
		public Entity reciever = Entity.None;
		
		public RewardType[] rewardType = null;
		
		public const string KEY_REWARD_TYPE1 = "rewardtype1";
		public const string KEY_REWARD_AMOUNT1 = "rewardamount1";
		public const string KEY_REWARD_TYPE2 = "rewardtype2";
		public const string KEY_REWARD_AMOUNT2 = "rewardamount2";
		public const string KEY_REWARD_TYPE3 = "rewardtype3";
		public const string KEY_REWARD_AMOUNT3 = "rewardamount3";
		
		public Attribute attribute;
		public const string KEY_TYPE = "type";
		public const string KEY_THEME = "theme";
		public const string KEY_ENVIRONMENT = "environment";
		public const string KEY_AMOUNT = "amount";
		public const string KEY_TIME = "time";
		
		public const string KEY_WORLD = "world";
		public const string KEY_LEVEL = "level";
		public const string KEY_CITYNIGHT = "citynight";
		public const string KEY_CITYDAY = "cityday";
		public const string KEY_BEACH = "beach";
		public const string KEY_WOODS = "woods";
		
		/// <summary>
		/// Both reward arrays and attribute must be non-null here, since each is dereferenced
		/// without a check.
		/// </summary>
		public override string ToString ()
		{
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
			strBuilder.Append("ID: "); 
			strBuilder.Append(questID);
			strBuilder.AppendLine();
			strBuilder.Append("Repeatable: ");
			strBuilder.Append(isRepeatable);
			strBuilder.AppendLine();
			strBuilder.Append("Goal: ");
			strBuilder.Append(goal);
			strBuilder.AppendLine();
			strBuilder.Append("Type: ");
			strBuilder.Append(type);
			strBuilder.AppendLine();
			strBuilder.Append("Sender: ");
			strBuilder.Append(sender);
			strBuilder.AppendLine();
			strBuilder.Append("Action: ");
			strBuilder.Append(action);
			strBuilder.AppendLine();
			strBuilder.Append("Reciever: ");
			strBuilder.Append(reciever);
			strBuilder.AppendLine();
			
			strBuilder.Append("Rewards: ");
			// Each reward prints as its type name, a colon and its amount, with a comma between
			// rewards.
			for(int i = 0; i < rewardType.Length; i++) {
				if(i != 0)
					strBuilder.Append(", ");
				strBuilder.Append(rewardType[i].ToString());
				strBuilder.Append(":");
				strBuilder.Append(rewardAmount[i].ToString());
			}
			strBuilder.AppendLine();
			
			strBuilder.Append(attribute.GetString());
			
			return strBuilder.ToString();
		}
	
		
	}// End of quests data
	
		} // End of mission.
	} // End of zombierush
