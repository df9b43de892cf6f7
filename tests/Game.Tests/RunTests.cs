/*
 * Plays the game end to end through Host: each test boots, logs in as a guest, sends named
 * commands (buttons, hits on named objects, swipes, taps, placements, waits in seconds) and then
 * reads state from the game's singletons such as Data.action, GameManager.action and
 * PlayerController.instance. Run, HomeWithTheNuke and SecondRun build the shared starting points,
 * and each begins with Host.Boot, so no test relies on another's state. Order inside a test
 * matters: values written to Data.action before tapToPlay shape the run that then starts, for
 * example ammo 24 against 25.
 */
using UnityEngine;
using Xunit;

[NoExceptionLogged]
public class RunTests
{
	/// <summary>
	/// An expression-bodied property, so every use reads GameManager.action again and sees the
	/// instance made by the latest Host.Boot rather than one cached earlier.
	/// </summary>
	static GameManager Gm => GameManager.action;

	/// <summary>Home screen of a fresh guest, then a run past the first map's tutorial.</summary>
	static void Run()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Host.Do("tapToPlay");
		// Passing the tutorial's end marker leaves the run in normal play, which the helpers and
		// tests below build on.
		Host.Do("hit:TutorialFinished");
	}

	/// <summary>Home screen of a guest past the first map's tutorial without a start boost: a run shows the nuke
	/// button as it starts, ready after its cooldown (here a second).</summary>
	static void HomeWithTheNuke()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		// Written after Guest_Login and before any tapToPlay, so the next run started from this
		// home screen uses them.
		Data.action.finishedTutorialLevel_1 = 1;
		Data.action.startBoostAmount = 0;
		// Callers wait two seconds after tapToPlay, longer than this one-second cooldown, before
		// pressing NukeIcon.
		PlayerController.instance.nukeDelay = 1;
	}

	/// <summary>A run after the tutorial's: the start boost is offered in it.</summary>
	static void SecondRun()
	{
		Run();
		// Going home through the pause menu ends the first run; the two-second wait lets the
		// return finish before tapToPlay starts the second.
		Host.Do("pauseButton");
		Host.Do("homeFromPause");
		Host.Do("wait:2");
		Host.Do("tapToPlay");
	}

	[Fact]
	public void GuestLoginShowsHomeAndTapToPlayStartsAMovingRunWithZeroedCountersAndTheStageMission()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.Contains("tapToPlayLevelText: - KILL", Host.Show());
		// Nonzero values are planted before the start, so the zeros checked afterwards prove that
		// tapToPlay resets them.
		Data.action.currentScore = 70;
		Data.action.currentCoins = 9;
		Host.Do("tapToPlay");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Assert.Equal(0, Data.action.currentScore);
		Assert.Equal(0, Data.action.currentCoins);
		// The first map's stage mission asks for 15 kills, and none are counted yet.
		Assert.Equal("0/15", Gm.missionProgressBar.progressLabel.text);
		Assert.True(MainGameManager.instance._gameWasStarted);
		Vector3 start = FollowMotionPath.instance.transform.position;
		Host.Do("wait:2");
		// More than 10 units in two seconds shows the path follower is already moving.
		Assert.True(Vector3.Distance(start, FollowMotionPath.instance.transform.position) > 10f);
	}

	[Fact]
	public void ARunsButtonsTakeTapsOnlyWhileTheyShow()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		// On the home screen the pause button is not showing, so the tap leaves the menu at intro.
		Host.Do("pauseButton");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Host.Do("tapToPlay");
		Host.Do("hit:TutorialFinished");
		int tokens = Data.action.totalTokens;
		Host.Do("hit:obstacle");
		Host.Do("continuePlay");	// the offer has not shown yet
		Assert.Equal(tokens, Data.action.totalTokens);
		Host.Do("wait:4");
		// Once the results screen is up, its home button is still covered and the menu stays at
		// results.
		Host.Do("homeFromResults");	// behind the reward screen
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
	}

	[Fact]
	public void TooLittleAmmoOpensTheNoAmmoPopupInsteadOfARun()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		// The first map asks for 25 rounds (and its boss entry's zombiesToKillInit).
		Data.action.ammo = 24;
		Host.Do("tapToPlay");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.True(Gm.noAmmoPopUp.gameObject.activeSelf);
		Assert.False(MainGameManager.instance._gameWasStarted);
		// The game is booted afresh so the popup from the refused start is gone before 25 rounds
		// are tried.
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.ammo = 25;
		Host.Do("tapToPlay");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
	}

	[Fact]
	public void SwipesMoveTheRunnerAndATapFiresTheShotgunSpendingAmmo()
	{
		Run();
		Host.Do("swipe:left");
		// One swipe left from the middle lane gives -1; two swipes right then go from -1 through 0
		// to 1.
		Assert.Equal(-1, PlayerController.instance.currentSide);
		Host.Do("swipe:right");
		Host.Do("swipe:right");
		Assert.Equal(1, PlayerController.instance.currentSide);
		Host.Do("put:Zombie");
		Host.Do("tap");
		// A fresh guest's run starts at 100 rounds, so one shot leaves 99, and the label shows it
		// over the 100 maximum.
		Assert.Equal(99, Data.action.ammo);
		Assert.Equal("99/100", Gm.ammoLabel.text);
		// The bullet flies into the zombie ahead.
		Assert.Equal("1/15", Gm.missionProgressBar.progressLabel.text);
	}

	[Fact]
	public void AZombieKilledWhileItChargesTheDeadPlayerDoesNotEatHim()
	{
		Run();
		// The component is fetched before the hit, so the same zombie is checked after it is shot.
		BaseZombie zombie = Host.Find("Zombie").GetComponent<BaseZombie>();
		Host.Do("hit:Zombie");	// it charges for 1.4 s, then eats
		zombie.GetHit();	// a shot still in flight
		Host.Do("wait:1");
		Assert.False(zombie.isEating);
	}

	[Fact]
	public void ARollingZombieWithItsBarSetInThePrefabRollsToItsTarget()
	{
		Run();
		GameObject zombie = new GameObject("ZombieRoll"), activator = new GameObject("Activator");
		// Both objects are built inactive, so Unity runs none of their Awake or OnEnable methods
		// until the fields below are set; the zombie itself is never activated here.
		zombie.SetActive(false);
		activator.SetActive(false);
		RollingZombie roll = zombie.AddComponent<RollingZombie>();
		roll.anim = zombie.AddComponent<Animator>();
		roll.HpBarObject = new GameObject("HpBar");
		roll.HpBarObject.AddComponent<FatZombieHpBar>().bar = new GameObject("bar").transform;
		roll.targetPosition = new GameObject("target").transform;
		// The rolling zombie is expected to sit exactly at this point one second after the
		// activator is hit.
		roll.targetPosition.position = new Vector3(9, 0, 9);
		activator.AddComponent<BoxCollider>();
		activator.AddComponent<ObstacleActivator>().target = zombie;
		activator.SetActive(true);
		Host.Do("hit:Activator");
		Host.Do("wait:1");
		Assert.Equal(new Vector3(9, 0, 9), zombie.transform.position);
	}

	[Fact]
	public void ASwipeUpJumpsAndLandsATapHighInTheAirDoubleJumpsAndASwipeDownBringsTheRunnerDown()
	{
		Run();
		PlayerController player = PlayerController.instance;
		Host.Do("swipe:up");
		Assert.True(player.isJumping);
		Assert.True(player.transform.localPosition.y > 10f);
		Host.Do("wait:5");
		Assert.False(player.isJumping);
		// After five seconds the jump is over and the runner is back at height 0.
		Assert.Equal(0f, player.transform.localPosition.y);
		Host.Do("swipe:up");
		Host.Do("tap");
		Assert.True(player.isDoubleJumping);
		Assert.True(player.transform.localPosition.y > 10f);
		Host.Do("swipe:down");
		// No wait comes before this check, so the swipe down has to land the runner at once.
		Assert.Equal(0f, player.transform.localPosition.y);
	}

	[Fact]
	public void TheLastRoundsShowTheLowThenTheNoAmmoLabelAndOnlyAPowerUpWeaponFiresEmpty()
	{
		Run();
		// From 11 rounds one shot leaves 10, which is enough to bring up the low-ammo warning.
		Data.action.ammo = 11;
		Host.Do("tap");
		Assert.Equal(10, Data.action.ammo);
		Assert.True(Gm.lowAmmoUI.gameObject.activeSelf);
		Assert.Equal(Language.Get("gameplay_low_ammo", "static_Guis"), Gm.lowAmmoLabel.text);
		Data.action.ammo = 1;
		Host.Do("tap");
		Assert.Equal(Language.Get("gameplay_no_ammo", "static_Guis"), Gm.lowAmmoLabel.text);
		// With 0 rounds a further tap spends nothing; the count stays at 0 rather than going
		// negative.
		Host.Do("tap");
		Assert.Equal(0, Data.action.ammo);
		Assert.DoesNotContain("#!#", Gm.lowAmmoLabel.text);
		// A power-up weapon fires without ammo.
		Host.Do("hit:Sniper");
		// The sniper pickup swaps the weapon, and with it a tap still kills the placed zombie at 0
		// rounds.
		Assert.Equal(WeaponType.sniper, WeaponManager.action.currentWeapon.type);
		Host.Do("put:Zombie");
		Host.Do("tap");
		Assert.Equal(0, Data.action.ammo);
		Assert.Equal("1/15", Gm.missionProgressBar.progressLabel.text);
		// The warning shows only in play.
		Host.Do("hit:obstacle");
		Assert.DoesNotContain("lowAmmoLabel", Host.Show());
	}

	[Fact]
	public void TheNukeSpendsOneChargeKillsWhatStandsInRangeAndSetsTheCooldown()
	{
		HomeWithTheNuke();
		Host.Do("tapToPlay");
		Host.Do("wait:2");
		// The delay is read back after the wait, so the cooldown formula below starts from the
		// value the run really uses.
		float delay = PlayerController.instance.nukeDelay;
		Host.Do("put:Zombie:3");
		Host.Do("put:obstacle");
		Transform player = PlayerController.instance.transform;
		// Finds the placed obstacle within one unit of a point ten units ahead of the player; it
		// is kept to check that the nuke hides its parent.
		GameObject obstacle = System.Linq.Enumerable.First(Physics.OverlapSphere(player.position + player.forward * 10f, 1f), c => c.name == "obstacle").gameObject;
		// The three and those of the road ahead.
		int inRange = System.Linq.Enumerable.Count(Physics.OverlapSphere(player.position, 120), c => c.name == "Zombie");
		Host.Do("NukeIcon");
		// A fresh guest holds one charge, so one nuke leaves 0.
		Assert.Equal(0, Data.action.superWeaponAmount);
		Assert.Equal(inRange, BossManager.action.bossData[0].zombiesKilled);
		Assert.Equal(inRange + "/15", Gm.missionProgressBar.progressLabel.text);
		Assert.False(obstacle.transform.parent.gameObject.activeSelf);
		// Level 0 of the cooldown power-up: its bonus lengthens the next wait.
		float bonus = System.Convert.ToSingle(Data.action.powerUps[7].bonus[0]);
		// The cooldown grows by 20 percent scaled by (100 - bonus) / 100; with a delay of 1 and a
		// bonus of 50 that gives 1 * (1 + 0.2 * 0.5) = 1.1, compared to three decimals.
		Assert.Equal(delay * (1 + 0.2f * ((100 - bonus) / 100)), PlayerController.instance.nukeDelay, 3);
		Assert.True(PlayerController.instance.isNuke);
	}

	[Fact]
	public void ANukeWithoutChargesOrWhileDeadDoesNothing()
	{
		Run();
		Data.action.superWeaponAmount = 0;
		Host.Do("put:Zombie");
		// OnUseNuke is called directly, without the button, so only the game's own checks can stop
		// it.
		MainGameManager.instance.OnUseNuke();
		Host.Do("wait:1");
		Assert.Equal(0, BossManager.action.bossData[0].zombiesKilled);
		Data.action.superWeaponAmount = 2;
		Host.Do("hit:obstacle");
		MainGameManager.instance.OnUseNuke();
		// The obstacle hit kills the player, and a nuke used then keeps both charges.
		Assert.Equal(2, Data.action.superWeaponAmount);
	}

	[Fact]
	public void ATurnMetDuringATurnStartsNoSecondOne()
	{
		Run();
		Transform player = PlayerController.instance.transform;
		Quaternion straight = player.localRotation;
		Host.Do("hit:turnLeft");
		Host.Do("hit:turnLeft");	// a second into the first turn, which takes two
		Host.Do("wait:0.5");
		// The forward vectors are compared with a 0.02 tolerance rather than the rotations
		// themselves being compared exactly.
		Assert.True(Vector3.Distance(straight * Vector3.forward, player.localRotation * Vector3.forward) < 0.02f);
	}

	[Fact]
	public void ARoadRestartedAsItsFirstPieceWaitsToBeParkedKeepsThatPieceIfItTakesItAgain()
	{
		Run();
		ProceruralTown town = ProceruralTown.instance;
		// The third piece queues the first, a left turn, to be parked half a second later.
		GameObject first = System.Linq.Enumerable.Single(town.turnLeftElements, p => p.transform.position != Vector3.one * 1000f);
		// Polls in tenths of a second until two straight pieces are out, the point at which the
		// first piece is queued for parking.
		while (System.Linq.Enumerable.Count(town.streightElements, p => p.transform.position != Vector3.one * 1000f) < 2)
			Host.Do("wait:0.1");
		// With only that turn in its pool, the new road takes it again.
		town.turnLeftElements = new[] { first };
		// With the pool cut down to that single turn, the reloaded road must take the very piece
		// that is waiting to be parked.
		town.ReloadCityElements();
		Host.Do("wait:1");
		Assert.NotEqual(Vector3.one * 1000f, first.transform.position);
	}

	[Fact]
	public void TheStartBoostSpendsABoostDrivesAtSpeed55AndCountsWhatItSmashes()
	{
		SecondRun();
		Host.Do("wait:1");
		// On the second run the start boost button is showing a second after the start.
		Assert.True(Gm.startBoostButtonGO.activeSelf);
		Data.action.isShowedStartBoostTutorial = true;
		Host.Do("startBoost");
		// A fresh guest owns one start boost, and using it leaves 0.
		Assert.Equal(0, Data.action.startBoostAmount);
		Assert.True(StartBoost.isActivated);
		Assert.Equal(55, FollowMotionPath.instance.speed);
		Host.Do("hit:Zombie");
		// While boosted, running into a zombie kills it, giving one coin and one mission kill, and
		// the run goes on.
		Assert.Equal(1, Data.action.currentCoins);
		Assert.Equal(1, BossManager.action.bossData[0].zombiesKilled);
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Host.Do("wait:10");
		// Ten seconds later the boost is over.
		Assert.False(StartBoost.isActivated);
	}

	[Fact]
	public void TheCrazyRidePickupDrivesForItsBonusTimeWithoutSpendingABoost()
	{
		Run();
		Data.action.isShowedStartBoostTutorial = true;
		// The ride's length is looked up by the level of power-up 18.
		float time = Data.action.CrazyRideDelayBonus[Data.action.powerUps[18].level];
		Host.Do("hit:CrazyRidePickUp(Clone)");
		Assert.True(StartBoost.isActivated);
		Assert.Equal(StartBoost.BoostType.pickup, StartBoost.instance.boostType);
		// The pickup boost leaves the owned start boost count at 1.
		Assert.Equal(1, Data.action.startBoostAmount);
		Host.Do("hit:obstacle");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		// Checks at time - 3 and time - 1 seconds after the pickup bracket the moment the ride
		// ends.
		Host.Do("wait:" + (time - 3));
		Assert.True(StartBoost.isActivated);
		Host.Do("wait:2");
		Assert.False(StartBoost.isActivated);
	}

	[Fact]
	public void TheRoadAheadFillsWithPatternsOfZombiesAndRowsOfCoinsThatARunMeets()
	{
		HomeWithTheNuke();
		Host.Do("tapToPlay");
		// Twenty-five seconds of running are enough for the road ahead to have spawned zombie
		// patterns and coin rows.
		Host.Do("wait:25");
		Assert.Contains(Physics.OverlapSphere(PlayerController.instance.transform.position, 120), c => c.name == "Zombie");
		Assert.True(Host.Find("CoinsL(Clone)") || Host.Find("CoinsR(Clone)"));
		Host.Do("NukeIcon");
		// The nuke kills some of the spawned zombies, so they count toward the mission.
		Assert.True(BossManager.action.bossData[0].zombiesKilled > 0);
	}

	[Fact]
	public void PauseStopsTheRoadResumeCountsDownAndHomeSavesAndReturns()
	{
		Run();
		Host.Do("pauseButton");
		Assert.Equal(GameManager.CurrentMenu.pause, Gm.currentMenu);
		// Pausing sets Time.timeScale to 0, which is why the position does not change over the two
		// seconds that follow.
		Assert.Equal(0f, Time.timeScale);
		Vector3 at = FollowMotionPath.instance.transform.position;
		Host.Do("wait:2");
		Assert.Equal(at, FollowMotionPath.instance.transform.position);
		// A second into the 3-2-1.
		Host.Do("pauseResume");
		Assert.Equal("2", Gm.pauseResumeText.GetComponent<UILabel>().text);
		// During the countdown the menu stays at pause; play comes back only when it ends.
		Assert.Equal(GameManager.CurrentMenu.pause, Gm.currentMenu);
		Host.Do("wait:2");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Assert.Equal(1f, Time.timeScale);
		Host.Do("wait:1");
		Assert.NotEqual(at, FollowMotionPath.instance.transform.position);

		Data.action.totalCoins = 1234;
		Host.Do("pauseButton");
		Host.Do("homeFromPause");
		Host.Do("wait:3");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
		Assert.False(MainGameManager.instance._gameWasStarted);
		// Going home saves the data, so the planted 1234 coins reach PlayerPrefs under
		// Data_totalCoins.
		Assert.Equal(1234, PlayerPrefs.GetInt("Data_totalCoins"));
	}

	[Fact]
	public void LeavingTheAppDuringTheResumeCountdownPausesAgainWhereEscapeGoesHome()
	{
		Run();
		Host.Do("pauseButton");
		Host.Do("pauseResume");
		// Leaving the app mid-countdown returns the game to the pause menu instead of letting it
		// resume.
		Host.Do("resume");
		Assert.Equal(GameManager.CurrentMenu.pause, Gm.currentMenu);
		Host.Do("key:Escape");
		Host.Do("wait:3");
		Assert.Equal(GameManager.CurrentMenu.intro, Gm.currentMenu);
	}

	[Fact]
	public void ThreeRevivesArePaidInTokensAtTheirPricesWithAmmoThenDeathEndsTheRun()
	{
		Run();
		Data.action.totalTokens = 7;
		Data.action.ammo = 30;
		// Prices of 1, 2 and 3 tokens: 7 - 1 = 6, 6 - 2 = 4, 4 - 3 = 1.
		int[] tokensLeft = { 6, 4, 1 };
		for (int i = 0; i < 3; i++)
		{
			Host.Do("hit:obstacle");
			Host.Do("wait:0.5");
			Assert.Equal(GameManager.CurrentMenu.continuePlay, Gm.currentMenu);
			Assert.Equal(Gm.continuePrice[i].ToString(), Gm.continueCostLabel.text);
			Host.Do("continuePlay");
			Assert.Equal(tokensLeft[i], Data.action.totalTokens);
			Host.Do("wait:2");
			Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
			Assert.False(MainGameManager.IS_PLAYER_KILLED);
		}
		// The revives refill the ammo from 30 to 100.
		Assert.Equal(100, Data.action.ammo);
		Assert.Equal(tokensLeft[2], PlayerPrefs.GetInt("Data_totalTokens"));
		Host.Do("hit:obstacle");
		Host.Do("wait:1");
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		// A fourth death offers no revive: it goes straight to results and the tokens stay at 1.
		Assert.Equal(1, Data.action.totalTokens);
	}

	[Fact]
	public void WithoutTokensContinueOpensTheTokenShopAndTheBarRunsOutToResults()
	{
		Run();
		Data.action.totalTokens = 0;
		Host.Do("hit:obstacle");
		Host.Do("wait:0.5");	// the offer shows a second after the death
		Host.Do("continuePlay");
		Assert.Equal(GameManager.CurrentMenu.shop, Gm.currentMenu);
		Assert.True(Gm.isBuyingTokensToContinue);
		// The shop opens on its menu 3 and marks the purchase as being made to continue.
		Assert.Equal(3, ShopManager.action.currentMenu);
		Host.Do("exitShop");
		Host.Do("wait:0.5");
		Assert.Equal(GameManager.CurrentMenu.continuePlay, Gm.currentMenu);
		// A tap beside the box speeds the bar up: it runs out sooner than it would alone.
		Host.Do("clickOutOfContinueBox");
		Host.Do("wait:1");
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		// No revive was bought, so the continue count stays at 0.
		Assert.Equal(0, Gm.continueNo);
	}

	[Fact]
	public void CompletingTheStageMissionShowsItsRewardsAndUnlocksTheWeaponAndTheNextMap()
	{
		HomeWithTheNuke();
		Host.Do("tapToPlay");
		Host.Do("wait:2");
		// The big coin gives the run's 50 coins, and 15 placed zombies killed by the nuke complete
		// the 15-kill mission.
		Host.Do("hit:CoinBig");
		Host.Do("put:Zombie:15");
		Host.Do("NukeIcon");
		// The kill count is saved before the map changes, to compare against the results later.
		int kills = BossManager.action.bossData[0].totalZombiesKilled;
		Host.Do("wait:12");
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		Assert.True(BossManager.action.bossData[0].isBossKilled);
		// The run's 50 coins and the first mission's 120.
		Assert.Equal(170, Data.action.currentCoins);
		Assert.Equal(Language.Get("shop_wep_name_1", "static_Guis"), RewardContent.Instance.weaponNameLabel.text);
		Assert.Equal(2, Data.action.currentMap);
		Assert.Equal(2, Data.action.highestLevel);
		Assert.Equal("2", RewardContent.Instance.levelValue.text);
		// The results count the kills of the map played, not of the one unlocked.
		Host.Do("RewardContinue");
		Host.Do("wait:4");
		Assert.Equal(kills.ToString(), Gm.zombieCounterFinal.text);
		// A fresh guest starts with 500 coins, and the 170 earned are added after RewardContinue.
		Assert.Equal(500 + 170, Data.action.totalCoins);
	}

	[Fact]
	public void ResultsAddTheRunsCoinsAndKeepTheBestScoreWithTheRanksMultiplier()
	{
		HomeWithTheNuke();
		// Fifty kills raise the player to rank 1, whose multiplier the best score uses.
		Data.action.rank.AddZombieKills(50);
		Host.Do("tapToPlay");
		Host.Do("wait:2");
		Host.Do("hit:CoinBig");
		Host.Do("put:Zombie:3");
		Host.Do("NukeIcon");
		Host.Do("hit:obstacle");
		int score = Data.action.currentScore;
		Host.Do("wait:6");
		// A death without a revive: the reward screen of a defeat, the map's kills cleared. The kills' score popups are gone.
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		Assert.DoesNotContain(": + ", Host.Show());
		// A tap before the screen has shown all takes nothing.
		Host.Do("RewardContinue");
		// Still 500: the early tap has added nothing.
		Assert.Equal(500, Data.action.totalCoins);
		Host.Do("wait:8");
		Assert.Contains("stageItemLabel_1: 50", Host.Show());
		Assert.Equal(0, BossManager.action.bossData[0].zombiesKilled);
		Assert.Equal(1, Data.action.currentMap);
		Host.Do("RewardContinue");
		Host.Do("wait:5");
		// The 50 coins from the big coin are added: 500 + 50 = 550, saved as well.
		Assert.Equal(550, Data.action.totalCoins);
		Assert.Equal(550, PlayerPrefs.GetInt("Data_totalCoins"));
		// Rank 1 multiplies by 1.1.
		int best = Data.action.maxScore;
		// The best score is the run's score times 1.1 cut to an int: 1000 would give 1100.
		Assert.Equal((int)(score * 1.1f), best);
		Assert.Equal(best.ToString("N0"), Gm.scoreLabelFinal.text);

		Host.Do("playAgain");
		Host.Do("wait:3");
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		Assert.Equal(0, Data.action.currentScore);
		Host.Do("hit:obstacle");
		Host.Do("wait:14");
		Host.Do("RewardContinue");
		Host.Do("wait:5");
		// A second run that dies at once scores 0, and the stored best from the run before is
		// kept.
		Assert.Equal("0", Gm.scoreLabelFinal.text);
		Assert.Equal(best, Data.action.maxScore);
		Assert.Equal(best, PlayerPrefs.GetInt("Data_maxScore"));
	}

	[Fact]
	public void KillingTheBossOfABossMapEndsTheStageWithItsRewards()
	{
		Run();
		Host.Do("pauseButton");
		Host.Do("homeFromPause");
		Host.Do("wait:2");
		// Unlocking up to level 5 lets the level selector start map 5 directly.
		Data.action.highestLevel = 5;
		Data.action.startBoostAmount = 0;
		PlayerController.instance.nukeDelay = 1;
		Host.Do("openLevelSelector");
		Host.Do("Level5");
		Host.Do("LevelPlay");
		Host.Do("wait:3");
		Assert.Equal(5, Data.action.currentMap);
		Assert.Equal(GameManager.CurrentMenu.play, Gm.currentMenu);
		// The boss comes at the mission's 25 kills and stands on the road until the player meets it.
		Host.Do("put:Zombie:25");
		Host.Do("NukeIcon");
		Host.Do("wait:3");
		Assert.True(Gm.isBossStage);
		Assert.NotNull(Host.Find("BOSS_TEST(Clone)"));
		// Starts a boss-hit event before the fight, so every point of boss damage counts toward
		// it.
		ZombieRush.Event.EventManager.Instance.RetrievingCurrentEvent("BHR01", 4, 3600000);
		Host.Do("hit:BOSS_TEST(Clone)");
		Host.Do("wait:5");
		// The boss starts with 55 HP once the player meets it.
		Assert.Equal(55, ObstacleManager.BOSS_HP_LEFT);
		int score = Data.action.currentScore, tokens = Data.action.totalTokens, ends = PlayerController.instance.numberOfDeaths;
		// Taps until the boss is down, with at most 90 shots.
		for (int i = 0; i < 90 && ObstacleManager.BOSS_HP_LEFT > 0; i++)
			Host.Do("tap");
		Assert.Equal(0, ObstacleManager.BOSS_HP_LEFT);
		// A boss-hit event counts each point of damage once.
		Assert.Equal(55, ZombieRush.Event.EventManager.Instance.GetCurrentProgress());
		Assert.True(BossManager.action.bossData[4].isBossKilled);
		// Killing the boss on map 5 adds at least 2000 * 5 = 10000 to the score.
		Assert.True(Data.action.currentScore >= score + 2000 * 5);
		Host.Do("wait:12");
		Assert.Equal(GameManager.CurrentMenu.results, Gm.currentMenu);
		// The stage ends once, and its photo's render texture is let go.
		Assert.Equal(ends + 1, PlayerController.instance.numberOfDeaths);
		Assert.Null(Gm.finalScreenShotCam.targetTexture);
		// The fifth mission's reward: 200 coins, an eyeball and a token.
		Assert.Equal(200, Data.action.currentCoins);
		// The fifth mission's reward raises the tokens by one and unlocks map 6.
		Assert.Equal(tokens + 1, Data.action.totalTokens);
		Assert.Equal(6, Data.action.currentMap);
		Assert.Equal(6, Data.action.highestLevel);
	}
}
