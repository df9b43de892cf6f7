// Sound ids: each indexes SfxManager.soundSrc. The scene's order of sources is not in the scripts;
// these ids come after the literal indexes the scripts use (0-76) and are all distinct, so no two
// sounds share a source. 118 and 119 are SfxManager.Sound.Mission_Finish and SfxManager.rankUp.

public static class SoundType
{
	public const int ARMOR_CHANGE = 77;
	public const int DASH = 78;
	public const int JUMP_FEMALE = 79;
	public const int MINIGAME = 80;
	public const int OBSTACLE_BREAK = 81;
	public const int OBSTACLE_SMASH = 82;
	public const int PLAYER_SCREAM = 83;
	public const int POWERUP = 84;
	public const int POWERUP_COLLECTED = 85;
	public const int POWERUP_RARE_POINTS = 86;
	public const int RELOAD = 87;
	public const int SLIDE = 88;
	public const int SLIDE_RAPPER = 89;
	public const int ZOMBIE_HIT = 90;
	public const int ZOMBIE_SNIFFING = 91;
}

public static class Sound
{
	public const int CoinLoop = 92;
	public const int RewardPopUp = 93;
	public const int RocketExplode = 94;
	public const int RocketExplodeBig = 95;
}

public static class Sfx
{
	public const int zombie_destroyed = 96;
	public const int zombie_destroyed_arm = 97;
	public const int zombie_destroyed_leg = 98;
	public const int zombie_destroyed_head = 99;
	public const int zombie_destroyed_crotch = 100;
	public const int body_part_explosion = 101;
}

public enum SFX_TYPE
{
	NUMERIC_CURRENCY = 102,
	NUMERIC_CURRENCY2 = 103,
	NUMERIC_CURRENCY3 = 104,
	NUMERIC_CURRENCY4 = 105
}

public static class Enums
{
	public enum SFX
	{
		Explosion_small02 = 106,
		Explosion_Gas = 107,
		obstacle_destroy = 108
	}
}

namespace Setting
{
	public static class INDEX_SOUND
	{
		public const int LOSE = 109;
		public const int REWARD = 110;
		public const int DATA_COUNT_UP = 111;
		public const int DATA_CONFIRM_COUNT_UP = 112;
		public const int ZOMBIE_KILLED = 113;
		public const int REWARD_BG = 114;
		public const int REWARD_BOARD = 115;
		public const int REWARD_FRAME = 116;
		public const int REWARD_COUNT_UP = 117;
	}
}
