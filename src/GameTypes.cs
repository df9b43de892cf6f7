/// <summary>
/// A power-up id: an index of Data.powerUps, and for the timer ids an index of
/// PopUpManager.timerData (0 magnet, 1 rocket launcher, 2 start boost, 3 four barrels, 4 sniper).
/// Converts to and from int both ways.
/// </summary>
public struct PowerUpIDs
{
	public const int onComboBar = 0;
	public const int onProgressBar = 1;
	public const int onSecondProgressBar = 2;
	public const int onTripleProgressBarOne = 3;
	public const int onTripleProgressBarTwo = 4;
	public const int ammo = 9;

	private int id;

	public static implicit operator int(PowerUpIDs powerUpId)
	{
		return powerUpId.id;
	}

	public static implicit operator PowerUpIDs(int id)
	{
		PowerUpIDs powerUpId;
		powerUpId.id = id;
		return powerUpId;
	}
}

/// <summary>
/// One in-app product from the shop list: its product id and its promotion percentage.
/// </summary>
public struct IAP_items
{
	public string id;
	public int promo;
}

/// <summary>
/// What a level procedure tells about its boss; the procedures return the default.
/// </summary>
public struct BossData
{
}

/// <summary>
/// A level's road generator: the component on each LevelList level.
/// </summary>
public interface IProcedure
{
	void Restart();
	CityPart GetElement();
	BossData GetBossData();
}

/// <summary>
/// Marks a boss's action component.
/// </summary>
public interface IBossAction
{
}
