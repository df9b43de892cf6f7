/*
 * Implements a one-shot mission that completes when an event's attribute matches a target
 * attribute. UpdateProgress drops events whose sender, action or receiver differ from the targets,
 * whose attribute or progress type is wrong, or that arrive after completion. Otherwise it sets
 * the boolean isComplete from MissionData.Attribute.Equals. Progress is saved as that boolean's
 * text.
 */
using System;

using AssemblyCSharp;
using ZombieRush.Player;


namespace ZombieRush {
	namespace Mission {
	
	public class ReachingMultipleValue : Mission {
		public override void Init (Mission.MissionProperty questProperty, Entity sender, Action action, Entity receiver)
		{
			property = questProperty;
			 
			targetSender = sender;
			targetAction = action;
			targetReceiver = receiver;
		}
		
		public override bool UpdateProgress (Entity sender, Action action, Entity receiver, IMissionAttribute attribute)
		{
			if(!targetSender.Equals(sender) || !targetAction.Equals(action) || !targetReceiver.Equals(receiver) 
				|| !(attribute is ReachingMultipleAttribute) || !(property.progress is Progress)
				|| IsComplete()) {
				return false;
			}
			(property.progress as Progress).isComplete = (property.progress as Progress).targetAttribute.dataAttribute.Equals((attribute as ReachingMultipleAttribute).dataAttribute);
			// The target is compared against the event, so the target's unset level or world
			// accepts any value, and a mismatch leaves isComplete false; once it is true, the
			// guard above rejects later events.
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
			return (property.progress as Progress).isComplete;
		}
		
		public class ReachingMultipleAttribute : IMissionAttribute {	
			public MissionData.Attribute dataAttribute;
			
			public ReachingMultipleAttribute(){}
			
			public ReachingMultipleAttribute (MissionData.Attribute value)
			{
				dataAttribute = value;
			}
			public int GetAttributeInteger ()
			{
				return 0;
			}
			
			public string GetAttributeString ()
			{
				return "Attribute: " + dataAttribute.GetString();
			}
			
		}
		
		/// <summary>
		/// Has no count, so the fraction is always 0 and the string always 0/1.
		/// </summary>
		public class Progress : IMissionProgress{
			public const int CURRENT_PROGRESS = 0;
			public const int TARGET_PROGRESS = 1;
			
			public bool isComplete;
			public ReachingMultipleAttribute targetAttribute;
			
			public Progress(){}
			
			public Progress (MissionData.Attribute attribute)
			{
				targetAttribute = new ReachingMultipleAttribute(attribute);
			}
			
			/// <summary>
			/// Loads saved text as a bool such as True, or as an integer where above zero means
			/// complete; other text starts incomplete.
			/// </summary>
			public Progress(string savedProgress, MissionData.Attribute attribute)
			{
				int savedProgressInt;
				
				bool savedProgressBool;
				if(bool.TryParse(savedProgress, out savedProgressBool)) {
					isComplete = savedProgressBool;
				} else if (int.TryParse(savedProgress, out savedProgressInt)) {
					isComplete = savedProgressInt > 0;
				} else {
					isComplete = false;
				}
				
				targetAttribute = new ReachingMultipleAttribute(attribute);
			}
			
			#region IMissionProgress implementation
			public bool IsComplete ()
			{
				return isComplete;
			}
			
			public float GetProgressFloat() 
			{
				return 0;
			}
			
			public string GetProgressString() 
			{
				return 0 + "/" + 1;
			}
			
			public string GetSaveProgressString() 
			{
				// Saves True or False, which both the constructor and ApplyProgressString read
				// back.
				return isComplete.ToString();
			}
			
			public void ApplyProgressString (string savedData)
			{
				// Overwrites the flag and throws on anything bool.Parse rejects, such as 1.
				isComplete = bool.Parse(savedData);
			}
			
			public void ResetProgress()
			{
				isComplete = false;
			}
			
			/// <summary>
			/// Compares against an attribute, not another Progress; the argument's fields act as
			/// wildcards here, the reverse of UpdateProgress.
			/// </summary>
			public override bool Equals (object obj)
			{
				bool success = false; 
				if(obj is ReachingMultipleAttribute) {
					success = (obj as ReachingMultipleAttribute).dataAttribute.Equals(targetAttribute.dataAttribute);
				}
				return success;
			}
			#endregion		
		}// End of Progress
		
		}// End of ReachingMultipleValue
		
	} // End of mission
	} // End of zombierush
