namespace ZombieRush {
	/// <summary>
	/// Who does or receives something in a mission or event. Mission and event data name these
	/// exactly; None (0) is the default, so a default Prerequisite checks no mission state.
	/// </summary>
	public enum Entity {
		None,
		Player,
		Zombie,
		Boss,
		Obstacle,
		Coin,
		Distance,
		Time,
		MissionState
	}

	/// <summary>
	/// What the sender does to the receiver. Mission and event data name these exactly.
	/// </summary>
	public enum Action {
		None,
		Kill,
		Destroy,
		Collect,
		Reach,
		Hit,
		RunAway
	}

	/// <summary>
	/// A mission's environment; None (also what "Any" gives) matches every world.
	/// </summary>
	public enum World {
		None
	}
}

namespace ZombieRush.Player {
	/// <summary>
	/// Indexes RewardPopUp.spriteNames, so the order is fixed. Reward data names these, ignoring case.
	/// </summary>
	public enum RewardType {
		None,
		Coin,
		Fuel,
		StartBoost,
		Energy,
		Nuke,
		Eyeball,
		Ammo
	}

	/// <summary>
	/// The value n picks the label REWARD_TYPE_ID&lt;n&gt;.
	/// </summary>
	public enum RewardSource {
		Ranking,
		Mission,
		Event,
		SecondLogin,
		ThirdLogin
	}
}

namespace ZombieRush.Mission {
	/// <summary>
	/// The value that comes with a mission update.
	/// </summary>
	public interface IMissionAttribute {
		int GetAttributeInteger();
		string GetAttributeString();
	}

	/// <summary>
	/// A mission's progress, saved as a string.
	/// </summary>
	public interface IMissionProgress {
		bool IsComplete();
		float GetProgressFloat();
		string GetProgressString();
		string GetSaveProgressString();
		void ApplyProgressString(string savedData);
		void ResetProgress();
	}
}

namespace AssemblyCSharp {
	/// <summary>
	/// Only so that the mission scripts' `using AssemblyCSharp;` names a namespace.
	/// </summary>
	internal static class NamespaceHolder {
	}
}
