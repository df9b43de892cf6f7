/*
 * Implements the basic count mission: each matching event stores its attribute value as the new
 * count, and the mission completes once count over target reaches 1. The nested Progress holds the
 * two integers and formats them as count/target. It saves the count alone and, when merging saved
 * text, keeps the larger value.
 */
using System;


using AssemblyCSharp;
using System.Globalization;

namespace ZombieRush {
	namespace Mission {
	
	public class ReachingValue : Mission {

		public override void Init (Mission.MissionProperty missionProperty, Entity sender, Action action, Entity receiver)
		{
			this.property = missionProperty;
			 
			this.targetSender = sender;
			this.targetAction = action;
			this.targetReceiver = receiver;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute)
		{
			if(!targetSender.Equals(sender) || !targetAction.Equals(action) || !targetReceiver.Equals(receiver) 
				|| !(attribute is ReachingValueAttribute) || !(property.progress is Progress)
				|| IsComplete()) {
				return false;
			}
			(property.progress as Progress).currentProgress = ((attribute as ReachingValueAttribute).currentValue);
			// The value replaces the count instead of adding to it, so an event carrying 3 and
			// then one carrying 7 leave 7, not 10.
			return true;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute, out bool isComplete)
		{
			bool success = UpdateProgress (sender, action, receiver, attribute);
			
			isComplete = IsComplete();
			
			return success;
		}
		
		public override void ForceClearMission ()
		{
			(property.progress as ReachingValue.Progress).currentProgress = (property.progress as ReachingValue.Progress).targetProgress;
		}
		
		public override string GetDefaultProgress ()
		{
			return 0.ToString();
		}
		
		public override bool IsComplete ()
		{
			// Tests the fraction rather than Progress.IsComplete: with target 0, a count of 0
			// gives NaN and stays incomplete, while a positive count gives infinity and completes.
			Progress progress = property.progress as Progress;
			return progress != null && progress.GetProgressFloat() >= 1;
		}
		
		public class ReachingValueAttribute : IMissionAttribute {	
			public int currentValue;
			
			public ReachingValueAttribute (){}
			
			public ReachingValueAttribute (int value)
			{
				currentValue = value;
			}
			public int GetAttributeInteger ()
			{
				return currentValue;
			}
			public string GetAttributeString ()
			{
				return "Value: " + currentValue;
			}
		}
		
		public class Progress : IMissionProgress{

			public int currentProgress;
			public int targetProgress;
			
			public Progress(){}
			
			public Progress(int targetProgress) 
			{
				this.targetProgress = targetProgress;
			}
			
			public Progress(string savedProgress, int targetProgress) 
			{
				// int.Parse throws on non-numeric saved text.
				currentProgress = int.Parse(savedProgress);
				this.targetProgress = targetProgress;
			}
			
			#region IMissionProgress implementation
			public bool IsComplete ()
			{
				return currentProgress >= targetProgress;
			}
			
			public float GetProgressFloat() 
			{
				return (float)currentProgress / targetProgress;
			}
			
			public string GetProgressString() 
			{
				return currentProgress + "/" + targetProgress;
			}
			
			public string GetSaveProgressString() 
			{
				// Invariant culture keeps the saved digits free of locale formatting.
				return currentProgress.ToString(CultureInfo.InvariantCulture);
			}
			
			public void ApplyProgressString (string savedData)
			{
				int savedProgress = int.Parse(savedData);
				// Keeps the larger count, e.g. live 4 and saved 9 gives 9.
				currentProgress = currentProgress > savedProgress ? currentProgress : savedProgress;
			}
			
			public void ResetProgress()
			{
				currentProgress = 0;
			}
			#endregion
			
		}// End of Progress
		
		}// End of ReachingValue
		
	} // End of mission
	} // End of zombierush
