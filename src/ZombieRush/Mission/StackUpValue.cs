/*
 * Mission whose integer progress accumulates. Each event whose sender, action and receiver all
 * equal the targets and whose attribute is a StackUpAttribute adds that attribute's additiveValue,
 * until progress reaches the target. Progress is saved as the bare current count and read back
 * with int.Parse.
 */
using UnityEngine;

namespace ZombieRush.Mission{
	public class StackUpValue :Mission{
		public class Progress : IMissionProgress {
			public int currentProgress;
			public int targetProgress;
			
			public Progress(int targetProgress){
				this.currentProgress = 0;
				this.targetProgress = targetProgress;
			}
			
			/// <summary>
			/// savedProgress must be an integer string, e.g. 7 restores seven of the given target.
			/// </summary>
			public Progress(string savedProgress, int targetProgress){
				this.currentProgress = int.Parse(savedProgress);
				this.targetProgress  = targetProgress;
			}
			
			public bool IsComplete(){
				return this.currentProgress >= this.targetProgress;
			}
			
			public float GetProgressFloat(){
				// e.g. 3 of 5 gives 0.6; overshoot shows as more than 1, so 13 of 10 gives 1.3.
				return ((float)this.currentProgress) / ((float)this.targetProgress);
			}
			
			public string GetProgressString(){
				return this.currentProgress+"/"+this.targetProgress;
			}
			
			public string GetSaveProgressString(){
				return this.currentProgress.ToString();
			}
			
			public void ApplyProgressString(string savedData){
				this.currentProgress = int.Parse(savedData);
			}
			
			public void ResetProgress(){
				currentProgress = 0;
			}
		}
		
		public class StackUpAttribute: IMissionAttribute{
			public int additiveValue;
			
			public StackUpAttribute(int value){
				this.additiveValue = value;
			}
			
			public int GetAttributeInteger(){
				return this.additiveValue;
			}
			
			public string GetAttributeString(){
				return "Value: "+this.additiveValue;
			}
		}
		
		public StackUpValue (){
			
		}
		
		override public void Init(MissionProperty questProperty, Entity sender, Action action, Entity receiver){
			this.property 		 = questProperty;
			this.targetSender	 = sender;
			this.targetAction 	 = action;
			this.targetReceiver = receiver;
		}
		
		/// <summary>
		/// Rejects events once complete, so only the last accepted add can overshoot, e.g. 8 of 10
		/// plus 5 ends at 13.
		/// </summary>
		override public bool UpdateProgress(Entity sender, Action action, Entity receiver, IMissionAttribute attribute){
			if( !this.targetSender.Equals(sender)|| 
			   !this.targetAction.Equals(action) ||
			   !this.targetReceiver.Equals(receiver) ||
			   !(attribute is StackUpAttribute) ||
			   !(this.property.progress is Progress) ||
				this.IsComplete())
				return false;
			
			(this.property.progress as Progress).currentProgress += (attribute as StackUpAttribute).additiveValue;
			return true;
		}
		
		/// <summary>
		/// isComplete reflects the state after the attempt, so it is true for an already complete
		/// mission even when nothing changed.
		/// </summary>
		override public bool UpdateProgress(Entity sender, Action action, Entity receiver, IMissionAttribute attribute, out bool isComplete){
			bool hasUpdated = this.UpdateProgress(sender, action, receiver, attribute);
			isComplete		= this.IsComplete();
			return hasUpdated;
		}
		
		/// <summary>
		/// Sets current to target, which makes IsComplete true.
		/// </summary>
		override public void ForceClearMission(){
			(this.property.progress as Progress).currentProgress = (this.property.progress as Progress).targetProgress;
		}
		
		/// <summary>
		/// Matches the Progress constructor that parses a saved string.
		/// </summary>
		override public string GetDefaultProgress(){
			return "0";
		}
		
		/// <summary>
		/// Compares the ratio rather than the counts; with a target of 5, progress 5 gives 1.0 and
		/// counts as complete.
		/// </summary>
		override public bool IsComplete(){
			return (this.property.progress as Progress).GetProgressFloat() >=1;
		}
	}
}
