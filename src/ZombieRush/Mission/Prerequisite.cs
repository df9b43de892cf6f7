/*
 * Holds one mission condition, made of an entity, an attribute string, a comparison and an integer
 * value, and evaluates such conditions. Only MissionState conditions are tested: attribute names a
 * mission whose saved state is cast to int and compared against value; any other entity passes.
 */
using UnityEngine;

namespace ZombieRush.Mission{
	public class Prerequisite {
		public enum Comparison{
			None,
			Equal,
			NotEqual,
			Lower,
			LowerEqual,
			Greater,
			GreaterEqual,
		}
		
		public int 			value;
		public Entity 		entity;
		public string 		attribute;
		public Comparison 	comparison;
		
		public Prerequisite(){
			attribute 	= string.Empty;
		}
		
		/// <summary>
		/// comparisonValue is the left operand, e.g. Lower with value 2 passes for 1; None returns
		/// false.
		/// </summary>
		public	bool Compare(int comparisonValue){
			bool result = false;
			if(this.comparison.Equals(Comparison.Equal)){
				result = comparisonValue == value;							
			} else if(this.comparison.Equals(Comparison.NotEqual)){
				result = !(comparisonValue == value);			      	   
			} else if(this.comparison.Equals(Comparison.Greater)){			   
				result = comparisonValue > value;			      	   
			} else if(this.comparison.Equals(Comparison.GreaterEqual)){
				result = comparisonValue >= value;			      	   
			} else if(this.comparison.Equals(Comparison.Lower)){	
				result = comparisonValue < value;			      	   
			} else if(this.comparison.Equals(Comparison.LowerEqual)){	
				result = comparisonValue <= value;			      	   
			}
			return result;
		}
		
		public bool CheckPrerequisite(Prerequisite prerequisite){
			
			bool result = true;
			// Looks up the mission named by attribute through the static manager instance, which
			// must exist and hold that ID.
			if(prerequisite.entity.Equals(Entity.MissionState)){
				
				SavedMissionData savedData = MissionManager.instance.GetSavedQuestData(prerequisite.attribute);				
				Mission.State state = Mission.State.NotTaken;
				
				if(savedData.IsBegun())
					state = Mission.State.Taken;
				// Finished overrides begun, so a mission that is both counts as Done.
				if(savedData.IsFinished())
					state = Mission.State.Done;
				
				result = prerequisite.Compare((int)state);
			}
			
			return result;
		}
	}
}
