/*
 * Counts toward a target value for stage missions, with extra rules for boss fights. In the
 * BossFight theme, a boss kill sets a flag and clears the escape count. A boss escape wipes the
 * kill count and adds to the escape count, which lowers the kills needed for the next zombie-limit
 * signal. Other events must match the configured triple: an Obstacle receiver adds one per event,
 * and any other receiver takes the event's value as the new count.
 */
using System.Globalization;
using AssemblyCSharp;
using ZombieRush.Mission;
using UnityEngine;

namespace ZombieRush {
	namespace Mission {
	
		public class ReachingStageValue : ReachingValue {
		public override void Init (Mission.MissionProperty missionProperty, Entity sender, Action action, Entity receiver)
		{
			this.property = missionProperty;
			 
			this.targetSender = sender;
			this.targetAction = action;
			this.targetReceiver = receiver;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute)
		{
			
			if(sender.Equals(Entity.Player)  && action.Equals(Action.Kill) && receiver.Equals(Entity.Boss) && ((property.progress as StageProgress)).theme.Equals(Mission.Theme.BossFight)) {
				((property.progress as StageProgress)).bossKilled = true;
				((property.progress as StageProgress)).runCount = 0;
				return true;
			} else if (sender.Equals(Entity.Boss) && action.Equals(Action.RunAway) && receiver.Equals(Entity.Player) && ((property.progress as StageProgress)).theme.Equals(Mission.Theme.BossFight)) {
				(property.progress as StageProgress).currentProgress = 0;
				(property.progress as StageProgress).runCount++;
    			GameManager.action.missionProgressBar.Show(this);
				// Returns false even though the count and the escape tally changed.
				return false;
			} else if(!targetSender.Equals(sender) || !targetAction.Equals(action) || !targetReceiver.Equals(receiver) 
				|| !(attribute is ReachingStageValueAttribute) || !(property.progress is StageProgress)
				|| IsComplete()) {
				return false;
			}
			(property.progress as StageProgress).currentProgress = targetReceiver.Equals(Entity.Obstacle) ? (property.progress as StageProgress).currentProgress + 1 : ((attribute as ReachingStageValueAttribute).currentValue);
			// currentProgress is as set just above: with an Obstacle receiver 4 becomes 5,
			// otherwise an event value of 12 makes it 12.
			StageProgress progress = (property.progress as StageProgress);
			// BossFight completion waits for bossKilled, so the signal repeats on each later
			// matching event once the reduced target is met.
			if (progress.theme.Equals(Mission.Theme.BossFight) && progress.GetProgressFloat() >= 1) {
    			GameManager.action.OnReachedZombieLimit();
			}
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
			(property.progress as StageProgress).currentProgress = (property.progress as StageProgress).targetProgress;
		}
		
		public override string GetDefaultProgress ()
		{
			return 0.ToString();
		}
		
		public override bool IsComplete ()
		{
			StageProgress progress = (property.progress as StageProgress);
			return progress != null && progress.IsComplete();
		}
		
		public class ReachingStageValueAttribute : ReachingValueAttribute {	
			public ReachingStageValueAttribute (int value) :base(value)
			{}
		}
		
		public class StageProgress : IMissionProgress{
			/// <summary>
			/// Boss escapes since the last boss kill or reset; picks the percentage applied to
			/// targetProgress.
			/// </summary>
			public int runCount = 0;
			public int currentProgress;	// zombie killed
			public int targetProgress;	// zombie kill limit
			
			public bool bossKilled;
			
			public Mission.Theme theme;
			
			readonly float[] BOSSMISSON_ZOMBIEKILL_PERCENTAGE = { 1.0f, 0.8f, 0.7f };
			
			public StageProgress(int targetMissionProgress, Mission.Theme missionTheme) 
			{
				theme = missionTheme;
				targetProgress = targetMissionProgress;
			}
			
			public StageProgress(string savedProgress, int targetProgress, Mission.Theme missionTheme) 
			{
				theme = missionTheme;
				currentProgress = int.Parse(savedProgress);
				this.targetProgress = targetProgress; 
			}
			#region IMissionProgress implementation
			public bool IsComplete ()
			{
				return theme.Equals(Mission.Theme.BossFight) ? bossKilled : currentProgress >= targetProgress;
			}
			
			public float GetProgressFloat() 
			{	
				// An escape count past the table uses its last percentage.
				int nTargetProgress = Mathf.CeilToInt(targetProgress * BOSSMISSON_ZOMBIEKILL_PERCENTAGE[Mathf.Min(runCount, BOSSMISSON_ZOMBIEKILL_PERCENTAGE.Length - 1)]);
				return (float)currentProgress / nTargetProgress;
			}
			
			public string GetProgressString() 
			{
				// Clamps runCount in place to the last percentage.
				runCount = runCount >= BOSSMISSON_ZOMBIEKILL_PERCENTAGE.Length? BOSSMISSON_ZOMBIEKILL_PERCENTAGE.Length - 1: runCount; 
				int nTargetProgress = Mathf.CeilToInt(targetProgress * BOSSMISSON_ZOMBIEKILL_PERCENTAGE[runCount]);
				
				// Survive shows what remains with an s suffix, e.g. target 60 and count 45 shows
				// 15s; other themes show the count over the reduced target.
				return theme.Equals(Mission.Theme.Survive)? nTargetProgress - currentProgress + "s" : currentProgress + "/" + nTargetProgress;
			}
			
			public string GetSaveProgressString() 
			{
				// Only the count is saved; the escape count and boss flag restart at zero on load.
				return currentProgress.ToString(CultureInfo.InvariantCulture);
			}
			
			public void ApplyProgressString (string savedData)
			{
				int savedProgress = int.Parse(savedData);
				// Keeps the larger count, so a lower saved value never rolls live progress back.
				currentProgress = currentProgress > savedProgress ? currentProgress : savedProgress;
			}
			
			public void ResetProgress()
			{
				runCount = 0;
				currentProgress = 0;
				bossKilled = false;
			}
			#endregion
			
		}// End of StageProgress
		}// End of ReachingStageValue
		
	} // End of mission
	} // End of zombierush
