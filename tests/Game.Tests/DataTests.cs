/*
 * Each test starts a guest game and then checks the shared Data.action directly. It checks how
 * global level numbers map to worlds, how ammo is held to a cap set by the level of power-up 14,
 * and that SetData keeps every field the given string does not reach.
 */
using Xunit;

// The rules of the game's state that the menus and the runs rest on, on the Data of a started game.
[NoExceptionLogged]
public class DataTests
{
	/// <summary>
	/// Boots and logs in as a guest so that Data.action holds a started game. Every test calls it
	/// first because that instance is static and shared.
	/// </summary>
	static Data Start()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		return Data.action;
	}

	[Fact]
	public void MapsFallIntoTheirWorldsInOrderAndTheLastWorldGoesOnPastTheEnd()
	{
		Data d = Start();
		Assert.Equal(40, d.GetTotalAmountOfLevels());
		Assert.Equal(Enviroment.none, d.GetEnviromentByGlobalLevelNumber(0));
		Assert.Equal(Enviroment.day, d.GetEnviromentByGlobalLevelNumber(10));
		Assert.Equal(Enviroment.night, d.GetEnviromentByGlobalLevelNumber(11));
		// Level 41 lies past the 40 counted levels, yet it still maps to forest, the last world.
		Assert.Equal(Enviroment.forest, d.GetEnviromentByGlobalLevelNumber(41));
		Assert.Equal(3, d.GetEnviromentLevelNumber(Enviroment.beach, 23));
		Assert.Equal(-1, d.GetEnviromentLevelNumber(Enviroment.day, 11));
	}

	[Fact]
	public void AmmoStaysWithinTheCapThatTheAmmoBeltSets()
	{
		Data d = Start();
		d.ammo = 10;
		d.AddAmmo(1000);
		Assert.Equal(d.ammoCap, d.ammo);
		d.powerUps[14].level = 2;
		d.UpdateAmmoCap();
		Assert.Equal(d.powerUps[14].bonus[2], d.ammoCap);
		d.RefilAmmo();
		Assert.Equal(d.ammoCap, d.ammo);
		d.powerUps[14].level = 0;
		d.UpdateAmmoCap();
		Assert.Equal(d.ammoCap, d.ammo);
	}

	[Fact]
	public void AShortOrEmptyAccountStringKeepsWhatItDoesNotName()
	{
		Data d = Start();
		d.totalCoins = 1234;
		string full = d.GetData();
		d.SetData("");
		Assert.Equal(1234, d.totalCoins);
		// Only the part before the first semicolon is passed in, so every later field must come
		// back unchanged.
		d.SetData(full.Substring(0, full.IndexOf(';')));
		Assert.Equal(1234, d.totalCoins);
		Assert.Equal(full, d.GetData());
	}
}
