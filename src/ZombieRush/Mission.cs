/*
 * Defines the abstract mission that each goal class builds on, plus the enums describing missions.
 * A mission stores the property bundle and the sender, action and receiver it reacts to, both set
 * through Init. The getters read straight through property.
 */
using AssemblyCSharp;
using ZombieRush.Player;
using UnityEngine;

namespace ZombieRush {
	namespace Mission {
	
	public abstract class Mission {
	
		public enum Type {
			None,
			Side,
			Main,
			Temp,
			Daily,
			Achievements
		}
		
		public enum Goal {
			None,
			StackUpValue,
			ReachingValue,
			ReachingMultipleValue,
			ReachingStageValue,
			ReachingMultipleStageValue,
			BeforeReachingTime
		}
		
		public enum Theme {
			Default,
			Survive,
			BossFight,
			TimeAttack
		}
		
		/// <summary>
		/// Bundles the ID, rewards and progress object that a subclass's Init receives.
		/// </summary>
		public class MissionProperty {
			public int[] rewardAmount;
			public string ID;
			public RewardType[] rewardType;
			public IMissionProgress progress;
		}
		
		/// <summary>
		/// Null until Init assigns it, and every getter dereferences it, so Init must run first.
		/// </summary>
		public MissionProperty property = null;
		
		public Entity targetSender;
		public Entity targetReceiver;
		public Action targetAction;
		public Theme theme;
	
		public abstract void Init(MissionProperty missionProperty, Entity sender, Action action, Entity receiver);
		public abstract bool UpdateProgress(Entity sender, Action action, Entity receiver, IMissionAttribute attribute);
		public abstract bool UpdateProgress(Entity sender, Action action, Entity receiver, IMissionAttribute attribute, out bool isComplete);
		public abstract void ForceClearMission();
		public abstract string GetDefaultProgress();
		public abstract bool IsComplete();
		
		public IMissionProgress GetProgress() {
			return property.progress;
		}
		public RewardType[] GetRewardType() {
			return property.rewardType;
		}
		public string GetMissionID() {
			return property.ID;
		}
		public int[] GetRewardAmount() {
			return property.rewardAmount;
		}
		
		public enum Term {
			/// <summary>
			/// Any is -1 so the real terms start at 0.
			/// </summary>
			Any = -1,
			Short,
			Medium,
			Long
		}
		
		public enum State {
			NotTaken,
			Taken,
			Done
		}
	}
	
	} // End of mission
	
	} // End of zombierush
