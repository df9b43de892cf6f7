/*
 * Holds combo point values per hit type with a combo cap, plus the scene indices of the game's
 * areas; the first gameplay scene index equals the day city index.
 */
using UnityEngine;

public class GlobalVariables  {

	public const int PARAM_MAXIMUM_COMBO = 150;

	public const int PARAM_COMBO_ZOMBIE = 2;
	public const int PARAM_COMBO_FAT_ZOMBIE = 5;
	public const int PARAM_COMBO_MANHOLE_ZOMBIE = 3;
	public const int PARAM_COMBO_OBSTACLE = 1;
	public const int PARAM_COMBO_SLIDE_BARREL = 3;
	public const int PARAM_COMBO_BOSS = 1;

	public static int FIRST_GAME_PLAY_SCENE_INDEX = 3;
	public static int CITY_DAY_SCENE_INDEX = 3;
	public static int CITY_NIGHT_SCENE_INDEX = 4;
	public static int BEACH_SCENE_INDEX = 5;
	public static int FOREST_SCENE_INDEX = 6;
}
