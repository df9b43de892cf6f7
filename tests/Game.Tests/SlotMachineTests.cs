/*
 * Drives the slot machine and the mini game through the host, using reflection on private fields
 * to fix the prize odds so that a spin is predictable. A spin spends one slot token, the three
 * reels stop on prize ids read back through `spinStopAt`, and `WinCheck` pays only when all three
 * match. `SlotMachineGivePrize` maps each id to goods. The file also checks where eyeball drops
 * fall against each map's kill target, and the mini game's tilt steering, tile wrap, reward and
 * fall path.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[NoExceptionLogged]
public class SlotMachineTests
{
	/// <summary>
	/// Expression-bodied properties re-read the statics on every use, so after each `Host.Boot`
	/// they reach the new instances.
	/// </summary>
	static GameManager Gm => GameManager.action;
	static SlotMachineManager Slot => GameManager.action.slotmachine;

	/// <summary>Sets the chances of the prize table (AmmoClip, AmmoClips, 5Energy, Boost, 1000Coins, 3000Coins, Nuke, Nothing).</summary>
	static void Odds(params float[] chances)
	{
		// Reads the private prize array and writes each entry's `_chance` in array order;
		// `chances` needs at least as many values as there are prizes, or the loop throws. Tests
		// pass a single 1 among zeros to force one prize.
		var prizes = (SlotMachinePatternPrize[])typeof(SlotMachineManager).GetField("slotPrize", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Slot);
		for (int i = 0; i < prizes.Length; i++)
			typeof(SlotMachinePatternPrize).GetField("_chance", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(prizes[i], chances[i]);
	}

	/// <summary>
	/// The prize id each reel stopped on, in reel order 1 to 3.
	/// </summary>
	static string[] Reels => new[] { Slot.slotList1, Slot.slotList2, Slot.slotList3 }.Select(r => r.spinStopAt).ToArray();

	[Fact]
	public void ASpinSpendsAnEyeballStopsTheReelsOnThePickedPrizeAndGrantsIt()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		// The fifth entry, 1000Coins, is the only prize with a chance.
		Odds(0, 0, 0, 0, 1, 0, 0, 0);
		Data.action.slotTokenAmout = 1;
		int coins = Data.action.totalCoins;
		Host.Do("SlotMachineMainMenuButton");
		Assert.Equal(GameManager.CurrentMenu.slotmachine, Gm.currentMenu);

		Host.Do("SlotMachinePlayButton");
		Assert.Equal(0, Data.action.slotTokenAmout);
		Assert.True(Slot.isPlaying);
		// The back button stays hidden while the reels spin.
		Assert.False(Gm.slotmachineBackButton.activeSelf);
		// Nine seconds is long enough for all three reels to stop and the prize popup to open.
		Host.Do("wait:9");
		Assert.Equal(new[] { "1000Coins", "1000Coins", "1000Coins" }, Reels);
		Assert.False(Slot.slotList3.isSpinning);
		Assert.True(Gm.slotmachinePopupUI.activeSelf);
		Assert.Equal("1000", Gm.slotmachinePopupValue.text);
		Assert.Equal(coins + 1000, Data.action.totalCoins);

		// The last eyeball spent: closing the popup saves and goes home, and home stays.
		Host.Do("SlotMachinePrizePopupClose");
		Host.Do("wait:2");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.False(Slot.isPlaying);
		// The saved prefs string must equal the data serialized now, showing the close wrote a
		// save.
		Assert.Equal(Data.action.GetData(), PlayerPrefs.GetString("Data_LocalSaveData"));
		// A run starting from home proves the menu is not left blocked.
		Host.Do("tapToPlay");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
	}

	[Fact]
	public void WithoutEyeballsTheHintShowsAndBackSavesAndReturnsHome()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.slotTokenAmout = 0;
		Host.Do("SlotMachineMainMenuButton");
		Assert.False(Gm.slotmachineHintText.activeSelf);
		Host.Do("SlotMachinePlayButton");
		// With no tokens, Play only shows the hint: no spin starts and the menu stays.
		Assert.True(Gm.slotmachineHintText.activeSelf);
		Assert.False(Slot.isPlaying);
		Assert.Equal(GameManager.CurrentMenu.slotmachine, Gm.currentMenu);

		// Changing the coins makes the current data differ from any earlier save, so the equality
		// below proves Back saved.
		Data.action.totalCoins += 7;
		Host.Do("SlotMachineBackButton");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.Equal(Data.action.GetData(), PlayerPrefs.GetString("Data_LocalSaveData"));
	}

	[Fact]
	public void AfterALostRunTheSlotMachineOpensFromTheResultsAndStaysUntilBack()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		// Hitting an obstacle ends the run; the wait and the continue tap lead on to the results
		// screen.
		Host.Do("hit:obstacle");
		Host.Do("wait:12");
		Host.Do("RewardContinue");
		Host.Do("wait:2");
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		Host.Do("SlotMachineResultScreenButton");
		Assert.Equal(GameManager.CurrentMenu.slotmachine, Gm.currentMenu);

		// The seventh entry, Nuke, is the only prize with a chance.
		Odds(0, 0, 0, 0, 0, 0, 1, 0);
		Data.action.slotTokenAmout = 1;
		int nukes = Data.action.superWeaponAmount;
		Host.Do("SlotMachinePlayButton");
		Host.Do("wait:9");
		Assert.Equal(nukes + 1, Data.action.superWeaponAmount);
		Host.Do("SlotMachinePrizePopupClose");
		Host.Do("wait:1");
		// Opened from the results, closing the popup keeps the slot machine open, unlike the case
		// above where the last token spent from home went back home.
		Assert.Equal(GameManager.CurrentMenu.slotmachine, Gm.currentMenu);
		Host.Do("SlotMachineBackButton");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
	}

	[Fact]
	public void EachPrizeGrantsItsGoodsAndTheVideoOfferPaysCoins()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Data d = Data.action;
		d.ammo = 0;
		Gm.SlotMachineGivePrize("AmmoClip");
		// One clip adds 25 rounds, and the clip pack adds 55 more (25 to 80).
		Assert.Equal(25, d.ammo);
		Gm.SlotMachineGivePrize("AmmoClips");
		Assert.Equal(80, d.ammo);
		d.ammo = d.ammoCap - 10;
		Gm.SlotMachineGivePrize("AmmoClip");
		// Both ammo prizes stop at `ammoCap`: cap - 10 plus 25 is clamped to the cap.
		Assert.Equal(d.ammoCap, d.ammo);
		Gm.SlotMachineGivePrize("AmmoClips");
		Assert.Equal(d.ammoCap, d.ammo);

		var (tokens, boosts, coins, nukes) = (d.totalTokens, d.startBoostAmount, d.totalCoins, d.superWeaponAmount);
		// "Nope" and "Whatever" match no prize and must grant nothing; 1000Coins plus 3000Coins
		// makes the 4000.
		foreach (string id in new[] { "5Energy", "Boost", "1000Coins", "3000Coins", "Nuke", "Nope", "Whatever" })
			Gm.SlotMachineGivePrize(id);
		Assert.Equal((tokens + 5, boosts + 1, coins + 4000, nukes + 1), (d.totalTokens, d.startBoostAmount, d.totalCoins, d.superWeaponAmount));
		Assert.False(Gm.slotmachinePopupUI.activeSelf);

		// The consolation offer: a video, then its reward in coins.
		Gm.SlotMachineGivePrize("VideoAds");
		Assert.True(Gm.slotmachinePopupVideoButton.activeSelf);
		Assert.Equal("300", Gm.slotmachinePopupValue.text);
		Host.Do("SlotMachinePlayVideo");
		Assert.Equal((coins + 4300, "300"), (d.totalCoins, Gm.slotmachinePopupValue.text));	// paid as shown
		Assert.True(Gm.slotmachinePopupUI.activeSelf);
		Assert.False(Gm.slotmachinePopupVideoButton.activeSelf);
	}

	[Fact]
	public void OnlyThreeEqualReelsWin()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.slotTokenAmout = 5;
		Host.Do("SlotMachineMainMenuButton");
		int nukes = Data.action.superWeaponAmount, boosts = Data.action.startBoostAmount;
		(Slot.slotList1.spinStopAt, Slot.slotList2.spinStopAt, Slot.slotList3.spinStopAt) = ("Nuke", "Boost", "Nuke");
		Slot.StartCoroutine(Slot.WinCheck());
		Host.Do("wait:2");
		Assert.Equal((nukes, boosts), (Data.action.superWeaponAmount, Data.action.startBoostAmount));
		// A mismatch shows either no popup or only the video consolation.
		Assert.True(!Gm.slotmachinePopupUI.activeSelf || Gm.slotmachinePopupVideoButton.activeSelf);

		Host.Do("SlotMachinePrizePopupClose");
		(Slot.slotList1.spinStopAt, Slot.slotList2.spinStopAt, Slot.slotList3.spinStopAt) = ("Nuke", "Nuke", "Nuke");
		Slot.StartCoroutine(Slot.WinCheck());
		Host.Do("wait:2");
		Assert.Equal(nukes + 1, Data.action.superWeaponAmount);

		// A second spin while one runs does not start: one prize.
		Host.Do("SlotMachinePrizePopupClose");
		Odds(0, 0, 0, 0, 0, 0, 1, 0);
		// The second call comes while the first spin runs and starts nothing, so only one more
		// nuke is granted.
		Slot.Spin();
		Slot.Spin();
		Host.Do("wait:10");
		Assert.Equal(nukes + 2, Data.action.superWeaponAmount);
	}

	[Fact]
	public void KillsDropAnEyeballThatTheRunnerCollectsAsAToken()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		Host.Do("hit:TutorialFinished");
		int tokens = Data.action.slotTokenAmout;
		BossManager.action.bossData[0].totalZombiesKilled = 8;	// a quarter of 33 is 8.25
		Host.Do("put:Zombie");
		// The tap takes the kill count from 8 to 9, the first whole count at or above 8.25.
		Host.Do("tap");
		Assert.Equal(9, BossManager.action.bossData[0].totalZombiesKilled);
		Assert.NotNull(Host.Find("EyeBallHolder(Clone)"));
		Host.Do("hit:EyeBall");
		Assert.Equal(tokens + 1, Data.action.slotTokenAmout);
	}

	[Fact]
	public void EyeballsDropAtAQuarterHalfAndThreeQuartersOfTheMapsKills()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		foreach (int map in new[] { 1, 2 })
		{
			Data.action.currentMap = map;
			Gm.InitData();
			// Counts the kill totals from 0 to 59 at which `CalculateZombieKilled` reports a drop;
			// `bossData` is indexed by map - 1, and `InitData` runs after each map change.
			var drops = Enumerable.Range(0, 60).Where(kills =>
			{
				BossManager.action.bossData[map - 1].totalZombiesKilled = kills;
				return Gm.CalculateZombieKilled();
			});
			// Of currentMap * 3 + 30 kills: 33 on map 1, 36 on map 2.
			Assert.Equal(map == 1 ? new[] { 9, 17, 25 } : new[] { 9, 18, 27 }, drops.ToArray());
		}
	}

	[Fact]
	public void TheMiniGameSteersByTiltCountsCoinsPaysTheFinalRewardAndReturnsToTheRun()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.currentMap = 2;	// the stage mission: collect 100 coins
		Data.action.highestLevel = 3;	// events count from level 3
		Host.Do("tapToPlay");
		ZombieRush.Event.EventManager.Instance.RetrievingCurrentEvent("CC01", 7, 3600000);	// collect coins
		Host.Do("hit:MiniGameStarter(Clone)");
		Assert.Equal(GameManager.CurrentMenu.miniGame, Gm.currentMenu);
		Assert.Equal(800, Data.action.currentScore);
		Host.Do("wait:0.5");	// the title screen, 1 s
		Assert.True(GameControlerMG1.action.start);

		// Coins bounce the player up; the phone's tilt steers it, past a dead zone of 0.3 g.
		Host.Do("hit:Coin");
		float x = PlayerControlerMG.action.transform.position.x;
		// A tilt of 0.8, past the dead zone, moves the player right.
		Host.Do("tilt:0.8");
		Assert.True(PlayerControlerMG.action.transform.position.x > x);
		Host.Do("hit:Coin");
		// -0.2 lies inside the dead zone, so the next bounce leaves x unchanged.
		Input.SetAcceleration(new Vector3(-0.2f, 0, 0));
		Host.Do("wait:0.1");
		x = PlayerControlerMG.action.transform.position.x;
		Host.Do("hit:Coin");
		Assert.Equal(x, PlayerControlerMG.action.transform.position.x);
		Assert.Equal(3, MainGameManager.instance.miniGameCoins);
		// Power-up 8 at level 2 picks entry 2 of `miniGameFinalReward`, which is added to the
		// three coins collected.
		Data.action.powerUps[8].level = 2;
		Host.Do("hit:Reward");
		Assert.Equal(3 + Data.action.miniGameFinalReward[2], Data.action.currentCoins);
		// The collect-coins event counts the same total as the run's coins.
		Assert.Equal(3 + Data.action.miniGameFinalReward[2], ZombieRush.Event.EventManager.Instance.GetCurrentProgress());
		Host.Do("wait:3");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Assert.False(GameControlerMG1.action.isInMiniGame);
		// Back in the run, the stage ends: its mission was met by the mini game's coins.
		Assert.True(BossManager.action.bossData[1].isBossKilled);
	}

	[Fact]
	public void TheMiniGamesTilesUnderAnOffsetHolderWrapUpAndDownInPlace()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		Host.Do("hit:MiniGameStarter(Clone)");
		Host.Do("wait:0.5");
		PlayerControlerMG.action.tag = "Player";
		Transform holder = new GameObject("Tiles").transform;
		// The holder is offset from the origin, so tiles whose local and world positions differ
		// must keep their world x and z of 5 and 2.
		holder.position = new Vector3(5, 0, 2);
		float y = PlayerControlerMG.action.transform.position.y;
		// One 20 above the player, which wraps down, one 20 below, which wraps up.
		Transform[] tiles = { new GameObject("Tile").transform, new GameObject("Tile").transform };
		for (int i = 0; i < 2; i++)
		{
			tiles[i].parent = holder;
			tiles[i].position = new Vector3(5, y + 20 - 40 * i, 2);
			tiles[i].gameObject.AddComponent<BCGRslide>().isTile = true;
		}
		Host.Do("wait:0.1");
		foreach (Transform tile in tiles)
			Assert.Equal((5f, 2f), (tile.position.x, tile.position.z));
		// The tile above ends below the player, and the tile below ends above it.
		Assert.True(tiles[0].position.y < y && tiles[1].position.y > y);
	}

	[Fact]
	public void AMiniGamePlayerWhoFallsReturnsToTheRunWithoutTheReward()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		Host.Do("hit:MiniGameStarter(Clone)");
		// With no input for ten seconds the player falls, and the run resumes with no success and
		// no coins.
		Host.Do("wait:10");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Assert.False(MainGameManager.instance.isMinigameSuccess);
		Assert.Equal(0, Data.action.currentCoins);
	}
}
