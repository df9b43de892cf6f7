/*
 * Tracks a stage mission that counts kills while also watching a time limit. UpdateProgress first
 * checks fixed events regardless of the configured target: a boss kill sets a flag, a reached time
 * is stored and ends the run as a defeat once it meets the limit, and a boss escape clears the
 * kill count. Other events must match the configured sender, action and receiver. They replace the
 * kill count and, in a boss fight, signal the zombie limit once the target is met. Completion and
 * saving both go through the nested StageProgress.
 */
using System.Globalization;
using AssemblyCSharp;
using ZombieRush.Mission;
using UnityEngine;

namespace ZombieRush {
	namespace Mission {
	public class BeforeReachingTime : ReachingStageValue {
		public override void Init (Mission.MissionProperty missionProperty, Entity sender, Action action, Entity receiver)
		{
			this.property = missionProperty;
			 
			this.targetSender = sender;
			this.targetAction = action;
			this.targetReceiver = receiver;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute)
		{
			// These branches assume progress is this file's StageProgress and skip the IsComplete
			// guard, so they still act after completion.
			if(sender.Equals(Entity.Player)  && action.Equals(Action.Kill) && receiver.Equals(Entity.Boss)) {
				((property.progress as StageProgress)).bossKilled = true;
				return true;
			} else if(sender.Equals(Entity.Player) && action.Equals(Action.Reach)
				&& receiver.Equals(Entity.Time)) {
					
				(property.progress as StageProgress).currentTime = (attribute as ReachingStageValueAttribute).currentValue;
				// GetProgressFloat is currentTime over targetTime, e.g. 90 of 90 gives 1.0 and
				// forces the defeat.
				if(property.progress.GetProgressFloat() >= 1)
				{
    				GameManager.action.missionProgressBar.Show(this);
    				GameManager.action.ForceDefeated();
				}
				return true;
			} else if (sender.Equals(Entity.Boss) && action.Equals(Action.RunAway) && receiver.Equals(Entity.Player)) {
				(property.progress as StageProgress).currentProgress = 0;
    			GameManager.action.missionProgressBar.Show(this);
    			return true;
			}else if(!targetSender.Equals(sender) || !targetAction.Equals(action) || !targetReceiver.Equals(receiver) 
				|| !(attribute is ReachingStageValueAttribute) || !(property.progress is StageProgress)
				|| IsComplete()) {
				// Past this point the attribute's value replaces the kill count rather than adding
				// to it.
				return false;
			}
			(property.progress as StageProgress).currentProgress = ((attribute as ReachingStageValueAttribute).currentValue);
			StageProgress progress = (property.progress as StageProgress);
			// The progress fraction is time-based, so the zombie limit is the kill count itself.
			if (progress.theme.Equals(Mission.Theme.BossFight) && progress.currentProgress >= progress.targetProgress) {
    			GameManager.action.OnReachedZombieLimit();
			}
			return true;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute, out bool isComplete)
		{
			// Runs the update first so the reported completion includes this event.
			bool success = UpdateProgress (sender, action, receiver, attribute);
			
			isComplete = IsComplete();
			
			return success;
		}
		
		/// <summary>
		/// Setting kills to the target completes the mission except under BossFight, where
		/// completion follows bossKilled alone.
		/// </summary>
		public override void ForceClearMission ()
		{
			(property.progress as StageProgress).currentProgress = (property.progress as StageProgress).targetProgress;
		}
		
		public override string GetDefaultProgress ()
		{
			return 0.ToString();
		}
		
		public override bool IsComplete ()
		{
			// Any other progress type casts to null and reports incomplete.
			StageProgress progress = (property.progress as StageProgress);
			return progress != null && progress.IsComplete();
		}
		
	
		/// <summary>
		/// Keeps kills and time apart: completion reads kills or the boss flag, while the fraction
		/// reads time only.
		/// </summary>
		public class StageProgress : IMissionProgress{
			public int currentProgress;	// zombie killed
			public int targetProgress;	// zombie kill limit
			
			public int currentTime;	// Time currently passed
			public int targetTime;	// Time limit
			
			public bool bossKilled;
			
			public Mission.Theme theme;
			
			public StageProgress(int targetMissionProgress, int targetMissionTime, Mission.Theme missionTheme) 
			{
				theme = missionTheme;
				targetProgress = targetMissionProgress;
				targetTime = targetMissionTime;
			}
			
			/// <summary>
			/// Restores only the kill count; int.Parse throws on non-numeric text, and elapsed time
			/// and the boss flag start cleared.
			/// </summary>
			public StageProgress(string savedProgress, int targetProgress, int targetMissionTime, Mission.Theme missionTheme) 
			{
				theme = missionTheme;
				currentProgress = int.Parse(savedProgress);
				this.targetProgress = targetProgress;
				this.targetTime = targetMissionTime;
			}
			#region IMissionProgress implementation
			public bool IsComplete ()
			{
				return theme.Equals(Mission.Theme.BossFight) ? bossKilled : currentProgress >= targetProgress;
			}
			
			public float GetProgressFloat() 
			{
				return (float)currentTime / targetTime;
			}
			
			public string GetProgressString() 
			{
				return currentProgress + "/" + targetProgress;
			}
			
			public string GetSaveProgressString() 
			{
				// Only the kill count is saved, in invariant form so it parses back the same on
				// any locale.
				return currentProgress.ToString(CultureInfo.InvariantCulture);
			}
			
			public void ApplyProgressString (string savedData)
			{
				int savedProgress = int.Parse(savedData);
				// Keeps the larger of live and saved counts, e.g. live 5 and saved 3 stays 5.
				currentProgress = currentProgress > savedProgress ? currentProgress : savedProgress;
			}
			
			public void ResetProgress()
			{
				currentProgress = 0;
				currentTime = 0;
				bossKilled = false;
			}
			#endregion
			
		}// End of StageProgress
		}// End of BeforeReachingTime
		
	} // End of mission
	} // End of zombierush
