/*
 * Extends the attribute-matching mission with a boss-fight case. A player killing the boss under
 * the BossFight theme sets a flag on the nested StageProgress. Other events must match the
 * configured triple, and then isComplete is set from whether the target attribute matches the
 * incoming one. The mission's own IsComplete reads the isComplete field, so the boss flag is seen
 * only through StageProgress.IsComplete on a StageProgress-typed reference.
 */
using AssemblyCSharp;
using ZombieRush.Player;

namespace ZombieRush {
	namespace Mission {
	
		public class ReachingMultipleStageValue : ReachingMultipleValue {		
		public override void Init (Mission.MissionProperty missionProperty, Entity sender, Action action, Entity receiver)
		{
			this.property = missionProperty;
			 
			this.targetSender = sender;
			this.targetAction = action;
			this.targetReceiver = receiver;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute)
		{		
			// This branch runs before the target check and assumes progress is a StageProgress.
			if(sender.Equals(Entity.Player)  && action.Equals(Action.Kill) && receiver.Equals(Entity.Boss) && ((property.progress as StageProgress)).theme.Equals(Mission.Theme.BossFight)) {
				((property.progress as StageProgress)).bossKilled = true;
				return true;
			} else if(!targetSender.Equals(sender) || !targetAction.Equals(action) || !targetReceiver.Equals(receiver) 
				|| !(attribute is ReachingMultipleStageAttribute) || !(property.progress is StageProgress)
				|| IsComplete()) {
				return false;
			}
			(property.progress as StageProgress).isComplete = (property.progress as StageProgress).targetAttribute.dataAttribute.Equals((attribute as ReachingMultipleStageAttribute).dataAttribute);
			// The match above treats the target's unset fields as wildcards: a target with level 0
			// in a given world matches any level there.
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
			(property.progress as Progress).isComplete = true;
		}
		
		public override string GetDefaultProgress ()
		{
			return false.ToString();
		}
		
		public override bool IsComplete ()
		{
			// Casts to the base Progress, so on a StageProgress this reads the isComplete field,
			// not StageProgress.IsComplete.
			return (property.progress as Progress).isComplete;
		}
		
		public class ReachingMultipleStageAttribute : ReachingMultipleAttribute {	
			public MissionData.Attribute dataAttribute;
			
			public ReachingMultipleStageAttribute (MissionData.Attribute value)
			{
				dataAttribute = value;
			}
			/// <summary>
			/// Hides rather than overrides, so calls through IMissionAttribute or the base type
			/// reach the base method, which builds the same text.
			/// </summary>
			public new string GetAttributeString ()
			{
				return "Attribute: " + dataAttribute.GetString();
			}
		}
		
		public class StageProgress : Progress{
			public new const int CURRENT_PROGRESS = 0;
			public new const int TARGET_PROGRESS = 1;
			
			public bool bossKilled;
			
			public Mission.Theme theme;
			/// <summary>
			/// Hides the base targetAttribute, which stays null; code reading this progress as the
			/// base Progress sees that null field.
			/// </summary>
			public new ReachingMultipleStageAttribute targetAttribute;
			
			public StageProgress(MissionData.Attribute attribute, Mission.Theme missionTheme)
			{
				theme = missionTheme;
				targetAttribute = new ReachingMultipleStageAttribute(attribute);
			}
			
			/// <summary>
			/// Accepts saved text as a bool, or as an integer where above zero means complete;
			/// anything else starts incomplete.
			/// </summary>
			public StageProgress(string savedProgress, MissionData.Attribute attribute, Mission.Theme missionTheme)
			{
				theme = missionTheme;
				
				int savedProgressInt;
				
				bool savedProgressBool;
				if(bool.TryParse(savedProgress, out savedProgressBool)) {
					isComplete = savedProgressBool;
				} else if (int.TryParse(savedProgress, out savedProgressInt)) {
					isComplete = savedProgressInt > 0;
				} else {
					isComplete = false;
				}				
				
				targetAttribute = new ReachingMultipleStageAttribute(attribute);
			}
			
			#region IMissionProgress implementation
			/// <summary>
			/// Like the other new members here, this runs only on a StageProgress-typed reference;
			/// calls through IMissionProgress reach the base Progress method, since this class does
			/// not restate the interface.
			/// </summary>
			public new bool IsComplete ()
			{
				return theme.Equals(Mission.Theme.BossFight) ? bossKilled : isComplete;
			}
			
			public new float GetProgressFloat() 
			{
				return 0;
			}
			
			public new string GetProgressString() 
			{
				return 0 + "/" + 1;
			}
			
			public new string GetSaveProgressString() 
			{
				return isComplete.ToString();
			}
			
			/// <summary>
			/// bool.Parse throws on the integer forms the constructor accepts.
			/// </summary>
			public new void ApplyProgressString (string savedData)
			{
				isComplete = bool.Parse(savedData);
			}
			
			public new void ResetProgress()
			{
				isComplete = false;
			}
			
			public override bool Equals (object obj)
			{
				bool success = false; 
				if(obj is ReachingMultipleAttribute) {
					success = (obj as ReachingMultipleAttribute).dataAttribute.Equals(targetAttribute.dataAttribute);
				}
				return success;
			}
			#endregion		
		}// End of StageProgress
		
		}// End of ReachingMultipleStageValue
		
	} // End of mission
	} // End of zombierush
