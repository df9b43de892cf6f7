/// <summary>
/// The world of a level. Serialized on scene objects, so the order stays.
/// </summary>
public enum Enviroment
{
	none,
	day,
	night,
	beach,
	forest
}

/// <summary>
/// The kinds of road piece that ProceruralTown places.
/// </summary>
public enum CityPartType
{
	straight,
	turnLeft,
	turnRight,
	cross,
	t_left,
	t_right,
	bts_start,
	bts_middle,
	bts_end,
	victoryMonumentLeft,
	victoryMonumentRight,
	wideStart,
	wideEnd
}

public enum CityTurn
{
	left,
	right
}

public enum CityDirection
{
	backward,
	forward,
	left,
	right
}

/// <summary>
/// What HaleluyaTools works on.
/// </summary>
public enum ObjectType
{
	None,
	MeshRenderers,
	UI2DSprite,
	GameObject
}

/// <summary>
/// The values are weapon indexes (Data.weapons, the animator's WeaponType). gun and pistol name
/// the default weapon, index 0, whose range the bullet and the laser sight read from weapons[0].
/// </summary>
public enum WeaponType
{
	shotgun = 0,
	sniper = 1,
	rocketLuncher = 2,
	fourBarrels = 3,
	gun = 0,
	pistol = 0
}

public enum InternetStatus
{
	Checking,
	Positive,
	Negitive
}

/// <summary>
/// The shop's tabs, compared with ShopManager.currentMenu.
/// </summary>
public enum MenuCategories
{
	Root = 0,
	UpgradeParts = 1,
	Characters = 2,
	Goodies = 3
}

/// <summary>
/// Indexes ParseBackend.buttons.
/// </summary>
public enum LoginButtons
{
	FB_Login,
	Guest_Login
}

public enum ConsoleMessageType
{
	Log,
	Error
}

/// <summary>
/// Indexes PopUpManager.timerData; the start boost's timer is slot 2 (StartBoost shows it there).
/// </summary>
public enum PopUpTimerType
{
	dataStartBoost = 2
}
