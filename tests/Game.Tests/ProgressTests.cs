/*
 * Tests level selection, stage missions, events, rank and rewards, mainly by calling the managers
 * directly on a started guest or Facebook game. Guest sets the highest level after login, so one
 * guest start can stand at any point of the game. Saved keeps PlayerPrefs and rows in a temporary
 * directory, so a second Start sees what the first one saved. Load swaps in a mission list built
 * by Entry, and Count reports events as the player would. Many managers are static singletons, so
 * rank state is reset explicitly around the test that changes it.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZombieRush.Event;
using ZombieRush.Mission;
using ZombieRush.Player;
using ZombieRush.UI;
using Entity = ZombieRush.Entity;
using Missions = ZombieRush.Mission.MissionManager;

// Progress: level selection, stage missions, events, rank and rewards, day-1 rewards and notifications.
[NoExceptionLogged]
public class ProgressTests
{
	/// <summary>
	/// Looks a label up by object name, so it reads whatever text that object shows right now.
	/// </summary>
	static string Label(string name) => Host.Find(name).GetComponent<UILabel>().text;
	static string Bar => GameManager.action.missionProgressBar.progressLabel.text;
	static GarnoviaAndroidPluginAdaptor Device => GarnoviaAndroidPluginAdaptor.instance;
	/// <summary>
	/// The current event's progress, read fresh on every call.
	/// </summary>
	static int Progress => EventManager.Instance.GetCurrentProgress();
	/// <summary>
	/// The event save string is Base64-encoded, so it is decoded before tests search it for event
	/// ids or "REWARD".
	/// </summary>
	static string EventSave => Base64Encryptor.Base64Decode(EventManager.GetSaveString());
	static void Do(params string[] steps) { foreach (string step in steps) Host.Do(step); }
	/// <summary>
	/// Reports an action by the player on an entity, as gameplay would, straight into EventManager.
	/// </summary>
	static void Count(ZombieRush.Action action, Entity entity, int amount) => EventManager.UpdateEvent(Entity.Player, action, entity, amount);

	// A guest on a fresh profile; the test's own input sets how far the player got.
	static void Start(string login) { Host.Boot(); Host.Do(login); }
	/// <summary>
	/// Setting the level after login means the boot and its saved state run at the default level
	/// first.
	/// </summary>
	static void Guest(int highestLevel)
	{
		Start("Guest_Login");
		Data.action.highestLevel = highestLevel;
	}

	// Runs with PlayerPrefs (and the back end's rows) in files, so a second start sees the first one's
	// save; online as a Facebook user of its own.
	static void Saved(Action run)
	{
		// A new temporary directory holds both files, and deleting it recursively in the finally
		// block removes them even when the test fails.
		string dir = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", dir + "/prefs.json");
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", dir + "/rows.json");
		// A fresh id on every run keeps each test's Facebook user and row apart from all the
		// others.
		Environment.SetEnvironmentVariable("FB_USER_ID", "prog" + Guid.NewGuid().ToString("N"));
		try { run(); }
		finally
		{
			foreach (string v in new[] { "PLAYERPREFS_FILE", "PARSE_DATA_FILE", "FB_USER_ID" })
				Environment.SetEnvironmentVariable(v, null);
			Directory.Delete(dir, true);
		}
	}

	// A mission list of the test's own, loaded on a fresh save.
	static string Entry(string id, string goal, string theme, string attribute, string prerequisite = "'-'", string entity = "Zombie") => ("{'missionid':'" + id +
		"','goal':'" + goal + "','sender':'Player','action':'Kill','entity':'" + entity + "','isrepeatable':false,'type':'Temp','theme':'" + theme +
		"','environment':'Any','level':'Any','attribute':" + attribute + ",'prerequisiteentity':" + prerequisite + "}").Replace('\'', '"');
	/// <summary>
	/// The TextAsset is built through its non-public constructor by reflection, with a name and the
	/// JSON bytes. Deleting the mission params key makes Init start from a fresh save instead of
	/// keeping old state.
	/// </summary>
	static Missions Load(params string[] entries)
	{
		Missions m = Missions.instance;
		m.missionJSONText = (TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.NonPublic | BindingFlags.Instance, null,
			new object[] { "Missions", System.Text.Encoding.UTF8.GetBytes("[" + string.Join(",", entries) + "]") }, null);
		PlayerPrefs.DeleteKey(Missions.PARAM_PREF_KEY);
		m.Init();
		return m;
	}

	// A fresh process starts at rank 0 (the rank index is a static of the game's).
	static void FreshRank() => typeof(RankData).GetField("rankIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);

	/// <summary>
	/// The run dies, the continue offer is declined by clicking outside its box, and the waits
	/// carry it through to results.
	/// </summary>
	static void DieToResults()
	{
		Do("hit:obstacle", "wait:3", "clickOutOfContinueBox", "wait:10");
		Assert.Equal(GameManager.CurrentMenu.results, GameManager.action.currentMenu);
	}

	[Fact]
	public void LevelSelectorUnlocksUpToTheHighestLevelShowsTheObjectiveAndPlaysThatMap()
	{
		// A highest level of 2 unlocks only levels 1 and 2. Level 1 is current, so its objective
		// shows.
		Guest(2);
		Host.Do("openLevelSelector");
		Assert.Equal(GameManager.CurrentMenu.levelSelector, GameManager.action.currentMenu);
		Assert.Equal("KILL 15 ZOMBIES", Label("missionObjective"));
		Host.Do("Level3");	// locked: the tap does nothing
		Assert.Equal(1, Data.action.currentMap);
		// Tapping a level logs its translation key and shows that level's objective and reward.
		Assert.Contains("LEVELSELECTION_TAP_CITYDAY", MenuTests.Log("Level2"));
		Assert.Equal(2, Data.action.currentMap);
		Assert.Equal("COLLECT 100 COINS", Label("missionObjective"));
		Assert.Equal("140", Label("rewardAmount"));
		Host.Do("LevelExit");
		// Raising the highest level to 12 unlocks up to level 12, which reports the city-night
		// key.
		Data.action.highestLevel = 12;
		Host.Do("openLevelSelector");
		Assert.Contains("LEVELSELECTION_TAP_CITYNIGHT", MenuTests.Log("Level12"));	// world 2, level 2
		Assert.Equal((12, "COLLECT 150 COINS", "340"), (Data.action.currentMap, Label("missionObjective"), Label("rewardAmount")));
		Do("Level2", "LevelPlay");
		Assert.Equal(GameManager.CurrentMenu.play, GameManager.action.currentMenu);
		// Choosing level 2 again and playing starts ST02 with its count at 0 of 100.
		Assert.Equal("0/100", Bar);
		Assert.Equal("ST02", Missions.instance.RetrieveStageMission().GetMissionID());
	}

	[Fact]
	public void StageMissionCountsCompletesQueuesItsRewardOnceAndSurvivesASecondStart()
	{
		Saved(() =>
		{
			Guest(2);
			Do("openLevelSelector", "Level2", "LevelPlay", "hit:CoinBig");
			// Each CoinBig counts 50 toward ST02's 100 and is saved as the quest's progress.
			Assert.Equal("50/100", Bar);
			Assert.Equal("50", Missions.instance.GetSavedQuestData("ST02").progress);
			Assert.False(Missions.instance.IsCompleteStage("ST02"));
			Host.Do("hit:CoinBig");
			Assert.True(Missions.instance.IsCompleteStage("ST02") && Missions.instance.IsHaveReward());
			// The stack holds one entry, 2, and popping it leaves it empty.
			Assert.Equal(2, Missions.instance.PopRewardStack());
			Assert.False(Missions.instance.IsHaveReward());
			// Kills added before the next start check that RankData.killCount persists through the
			// same saved files.
			Data.action.rank.AddZombieKills(15);

			// Second start: the finished mission stays finished; finishing it again queues nothing.
			Start("Guest_Login");
			Assert.Equal(15, RankData.killCount);
			Assert.True(Missions.instance.IsCompleteStage("ST02") && !Missions.instance.IsCompleteStage("ST01"));
			// Playing map 2 again and clearing ST02 once more must queue no new reward.
			Data.action.currentMap = 2;
			Missions.instance.RetrieveStageMission();
			Missions.instance.ClearStageMission("ST02");
			Assert.False(Missions.instance.IsHaveReward());
		});
	}

	[Fact]
	public void StageListFollowsPrerequisitesAndBossTargetsShrinkWithEachEscape()
	{
		Guest(3);
		// The prerequisite fragment is spliced raw into Entry's JSON. M2 waits for M1's
		// MissionState to equal 2, so until then map 2's slot goes to M3.
		Missions m = Load(Entry("M1", "ReachingStageValue", "BossFight", "10"), Entry("M2", "ReachingStageValue", "Default", "5",
			"'MissionState','prerequisiteattribute':'M1','prerequisitecomparison':'Equal','prerequisitevalue':2"),
			Entry("M3", "BeforeReachingTime", "TimeAttack", "{'amount':20,'time':60}"));
		Assert.False(m.IsQuestBegun("M9"));	// no such mission
		// M2 waits for M1 to be done, so map 2 plays M3.
		Assert.Equal("M3", m.GetStageMission(1).GetMissionID());
		Assert.Equal("KILL 20 ZOMBIES WITHIN 60 SECONDS", LevelSelection.LevelSelectionManager.Instance.GetMissionObjective(m.GetStageMission(1)));

		// The boss target shrinks as runCount grows: 10 with no runs, 8 after one, 7 after five.
		var boss = (ReachingStageValue.StageProgress)m.GetStageMission(0).GetProgress();
		Assert.Equal("0/10", boss.GetProgressString());
		boss.runCount = 1;
		Assert.Equal("0/8", boss.GetProgressString());
		boss.runCount = 5;
		Assert.Equal(0f, boss.GetProgressFloat());
		Assert.Equal("0/7", boss.GetProgressString());
		Assert.False(boss.IsComplete());

		Data.action.currentMap = 1;
		m.RetrieveStageMission();
		// Clearing M1 and reading the save string back in meets M2's prerequisite, so map 2's slot
		// now holds M2.
		m.ClearStageMission("M1");
		Missions.SetSavedData(Missions.GetSaveString());
		Assert.Equal("M2", m.GetStageMission(1).GetMissionID());
	}

	[Fact]
	public void BossFightMissionsEndOnlyOnABossKillAndATimeAttackBossComesAtItsKillTarget()
	{
		Guest(3);
		Missions m = Load(Entry("B1", "ReachingStageValue", "BossFight", "1", entity: "Boss"), Entry("B2", "BeforeReachingTime", "BossFight", "{'amount':1,'time':60}", entity: "Boss"),
			Entry("B3", "ReachingMultipleStageValue", "BossFight", "1", entity: "Boss"), Entry("B4", "BeforeReachingTime", "BossFight", "{'amount':2,'time':60}"));
		// An attribute of 1 is the amount passed with each report in the loop.
		var one = new ReachingStageValue.ReachingStageValueAttribute(1);
		bool done;
		for (int i = 0; i < 3; i++)
		{
			var mission = m.GetStageMission(i);
			// A second of the run counts only in the time attack (B2).
			Assert.Equal(i == 1, mission.UpdateProgress(Entity.Player, ZombieRush.Action.Reach, Entity.Time, one, out done));
			Assert.False(done);
			Assert.True(mission.UpdateProgress(Entity.Player, ZombieRush.Action.Kill, Entity.Boss, one, out done));
			Assert.True(done || i == 2);	// B3 completes on its attribute match
			Assert.False(m.GetStageMission(i).IsComplete());	// the next run starts it over
		}
		Assert.False(GameManager.action.isBossStage);	// a boss kill starts no boss round
		// B4 reaches its kill target of 2 zombies, and that starts the boss round.
		m.GetStageMission(3).UpdateProgress(Entity.Player, ZombieRush.Action.Kill, Entity.Zombie, new ReachingStageValue.ReachingStageValueAttribute(2), out done);
		Assert.True(GameManager.action.isBossStage);
	}

	[Fact]
	public void TheMissionsPanelLoadsEveryMissionCountsAFinishOnceAndHidesAClaimedReward()
	{
		Guest(1);
		Host.Do("openMissions");
		global::MissionManager panel = global::MissionManager.action;
		// The stored value 7 under Mvalue3 loads into the third mission, at index 2.
		PlayerPrefs.SetInt("Mvalue3", 7);
		panel.LoadMisions();
		Assert.Equal((3, 7), (panel.availableMissions, panel.Missions[2].currentValue));
		panel.UpdateMissionStatus(0, 100);
		// Only the first finish of mission 0 counts, so the available count drops once, from 3 to
		// 2.
		panel.UpdateMissionStatus(0, 1);
		Assert.Equal(2, panel.availableMissions);
		panel.Missions[0].claimedReward = true;
		panel.UpdateMissionPanel();
		// After a claim the card's claim button hides.
		Assert.False(panel.missionCards[0].GetComponent<AchievementPanel>().MclaimButton.gameObject.activeSelf);
	}

	[Fact]
	public void AccountStringGivesBackTheSameStateOnAFreshStartWithMissionAndEventProgress()
	{
		Guest(3);
		Do("openLevelSelector", "Level2", "LevelPlay");
		// The third argument is in milliseconds, as the one-minute event below shows, so this
		// event lasts an hour.
		EventManager.Instance.RetrievingCurrentEvent("CC01", 7, 3600000);
		Host.Do("hit:CoinBig");
		// One CoinBig counts 50 toward both the coin event and ST02's bar.
		Assert.Equal((50, "50/100"), (Progress, Bar));
		string saved = Data.action.GetData();

		Start("Guest_Login");
		Assert.NotEqual(saved, Data.action.GetData());
		// SetData on the fresh start restores the account, and with it the event and mission
		// progress stored inside it.
		Data.action.SetData(saved);
		Assert.Equal(saved, Data.action.GetData());
		Assert.Equal(3, Data.action.highestLevel);
		Assert.Equal(50, Progress);
		Assert.Equal("50", Missions.instance.GetSavedQuestData("ST02").progress);
	}

	[Fact]
	public void EventFromTheBackEndShowsCountsDownCountsCoinsAndPaysReachedThresholdsWhenItEnds()
	{
		Saved(() =>
		{
			Start("FB_Login");
			// Saving highest level 3 to the back end lets the next start, on the same row, unlock
			// the event.
			Data.action.highestLevel = 3;
			ParseBackend.instance.SaveData();
			Host.Do("wait:1");

			Start("FB_Login");
			Assert.True(EventManager.isEventRetrieved);
			EventData now = EventManager.Instance.GetCurrentEventData();
			Host.Do("RewardPopUpClose");	// the day-1 reward, then the event tutorial
			Assert.True(EventTutorialContent.Instance.tutorialTransform[0].gameObject.activeSelf);
			// The 300-unit drag is long enough to finish the tutorial.
			Do("EventTutorialIcon", "EventTutorialContinue", "drag:EventScrollView:300");
			Assert.Equal(1, Data.action.finishedEventTutorial);
			Do("EventClose", "EventIcon");
			EventContent panel = EventContent.Instance;
			Assert.True(panel.gameObject.activeInHierarchy);
			Assert.Equal(Language.Get(now.titleID), panel.title.text);
			string shown = panel.timer.text;
			// Two seconds later the countdown shows a different time.
			Host.Do("wait:2");
			Assert.NotEqual(shown, panel.timer.text);
			Host.Do("EventClose");
			Assert.False(panel.gameObject.activeInHierarchy);

			// The back end moves on to a coin event that ends in a minute.
			EventManager.Instance.RetrievingCurrentEvent("CC01", 97, 60000);
			Host.Do("tapToPlay");
			// Eleven CoinBigs at 50 each give 550 toward the coin event.
			for (int i = 0; i < 11; i++)
				Host.Do("hit:CoinBig");
			Assert.Equal(550, Progress);
			DieToResults();
			Do("RewardContinue", "homeFromResults");
			// Snapshot taken after results, so only the event's end can change these totals.
			int coins = Data.action.totalCoins, eyes = Data.action.slotTokenAmout;
			Assert.Contains("CC01", EventSave);
			// Forty more seconds take the run past the event's one-minute end, which settles its
			// reward.
			Host.Do("wait:40");
			// 500 reached (750 coins), 1500 not: one reward, granted once.
			Assert.True(EventRewardPopup.Instance.popupTransform.gameObject.activeInHierarchy);
			Assert.Equal(coins + 750, Data.action.totalCoins);
			Assert.Equal(eyes, Data.action.slotTokenAmout);
			// Once paid, the reward is no longer pending in the event save.
			Assert.DoesNotContain("REWARD", EventSave);
			Host.Do("EventRewardClose");
			Assert.False(EventRewardPopup.Instance.popupTransform.gameObject.activeInHierarchy);
			// Two more seconds pass and nothing is paid a second time.
			Host.Do("wait:2");
			Assert.Equal(coins + 750, Data.action.totalCoins);
		});
	}

	[Fact]
	public void TheEventIconOnTheHomeScreenUnlocksOnceLevelThreeIsReached()
	{
		Guest(2);
		EventManager.Instance.RetrievingCurrentEvent("ZK01", 40, 60000);
		// At highest level 2 the icon tap opens nothing.
		Do("openSettings", "closeSettings", "EventIcon");
		Assert.False(EventContent.isShown);
		Data.action.highestLevel = 3;	// as a win of map 2 leaves it
		Do("openSettings", "closeSettings", "EventIcon");
		Assert.True(EventContent.isShown);
		Assert.True(EventIcon.Instance.timerLabel.enabled);	// hidden while there was no event
	}

	[Fact]
	public void EventCountsOnlyMatchingReportsWhileRunningAndUnlockedAndStopsAtItsMaximum()
	{
		Guest(2);
		EventManager.Instance.RetrievingCurrentEvent("OD01", 40, 60000);
		Count(ZombieRush.Action.Destroy, Entity.Obstacle, 5);
		// Below level 3 nothing is counted.
		Assert.Equal(0, Progress);	// unlocks at level 3
		Data.action.highestLevel = 3;
		Count(ZombieRush.Action.Destroy, Entity.Obstacle, 5);
		// Only Destroy Obstacle matches this event, so the coin report adds nothing and progress
		// stays at 5.
		Count(ZombieRush.Action.Collect, Entity.Coin, 5);
		Assert.Equal(5, Progress);
		// The 999 is cut off at the event's maximum of 250.
		Count(ZombieRush.Action.Destroy, Entity.Obstacle, 999);
		Assert.Equal(250, Progress);
		// A retrieval of the same event keeps its progress; a new one starts from 0 and leaves the
		// old one's reward pending (not paid to a guest).
		EventManager.Instance.RetrievingCurrentEvent("OD01", 40, 1000);
		Assert.Equal(250, Progress);
		EventManager.Instance.RetrievingCurrentEvent("ZK01", 41, 1000);
		Assert.Equal(0, Progress);
		int nukes = Data.action.superWeaponAmount;
		// A guest is paid nothing, so the nukes stay the same and OD01 stays in the save.
		EventManager.Instance.CheckEventReward();
		Assert.Equal(nukes, Data.action.superWeaponAmount);
		Assert.Contains("OD01", EventSave);
		// Two seconds pass the new event's 1000 ms, so later reports count nothing.
		Host.Do("wait:2");
		Count(ZombieRush.Action.Kill, Entity.Zombie, 1);
		Assert.Equal(0, Progress);	// the event is over
	}

	[Fact]
	public void KillsRaiseTheRankAndTheRankUpOnResultsGrantsItsRewardsOnce()
	{
		// Rank index is static, so it is set to 0 before and again in a finally block after,
		// keeping the rank-up from reaching other tests.
		FreshRank();
		try { RankUp(); }
		finally { FreshRank(); }
	}

	static void RankUp()
	{
		Guest(1);
		Data.action.rank.AddZombieKills(15);
		Host.Do("RankIcon");
		Assert.Equal("15/50", PlayerRankContent.instance.progressLabel.text);	// a Rookie's kills count from 0
		Do("RankIcon", "tapToPlay");
		int coins = Data.action.totalCoins, eyes = Data.action.slotTokenAmout;
		// The 15 earlier kills plus 34 make 49, still rank level 0. The 50th kill returns true and
		// raises the rank to Private.
		Data.action.rank.AddZombieKills(34);
		Assert.Equal(0, Data.action.rank.GetCurrentRank().level);
		Assert.True(Data.action.rank.AddZombieKills(1));
		Assert.Equal("Private", Data.action.rank.GetCurrentRank().name);
		DieToResults();
		Assert.True(Host.Find("RankPopup").activeInHierarchy);
		Assert.Equal("PRIVATE", RankPopup.Instance.rankUpNameLabel.text);
		Do("RankPopupClose", "RewardContinue");
		// Closing the popup pays 500 coins and 1 eyeball, and the kill count of 50 is saved.
		Assert.Equal((coins + 500, eyes + 1, 50), (Data.action.totalCoins, Data.action.slotTokenAmout, PlayerPrefs.GetInt(RankData.PREF_KEY_KILLCOUNT)));

		Do("homeFromResults", "tapToPlay");
		DieToResults();
		// The next results show no popup and pay no coins again, so the rank-up is paid once.
		Assert.False(Host.Find("RankPopup").activeInHierarchy);
		Host.Do("RewardContinue");
		Assert.Equal(coins + 500, Data.action.totalCoins);
		Data.action.rank.AddZombieKills(150);
		Assert.Equal("Corporal", Data.action.rank.GetCurrentRank().name);	// 50 + 150
	}

	[Fact]
	public void RewardsOfEveryTypeLandInData()
	{
		Guest(1);
		Data d = Data.action;
		d.ammo = 10;
		var was = (d.totalCoins, d.totalTokens, d.startBoostAmount, d.superWeaponAmount, d.slotTokenAmout);
		RewardManager.AddReward(RewardSource.Event, new[] { new Reward(100, RewardType.Coin), new Reward(2, RewardType.Energy), new Reward(3, RewardType.StartBoost),
			new Reward(4, RewardType.Nuke), new Reward(5, RewardType.Eyeball), new Reward(7, RewardType.Fuel), new Reward(20, RewardType.Ammo) });
		Assert.Equal((was.Item1 + 100, was.Item2 + 2, was.Item3 + 3, was.Item4 + 4, was.Item5 + 5), (d.totalCoins, d.totalTokens, d.startBoostAmount, d.superWeaponAmount, d.slotTokenAmout));
		// The ammo reward adds 20 to the 10 set before, giving 30.
		Assert.Equal(30, d.ammo);
		// An ammo reward of 0 fills ammo up to the cap.
		RewardManager.AddReward(RewardSource.Event, new[] { new Reward(0, RewardType.Ammo) });
		Assert.Equal(d.ammoCap, d.ammo);
		// Granting rewards also saves coins to PlayerPrefs.
		Assert.Equal(d.totalCoins, PlayerPrefs.GetInt("Data_totalCoins"));
		Assert.Empty(RewardManager.Instance.GetReward(RewardSource.Mission, "3"));	// map numbers are ints
		Assert.Equal(160, RewardManager.Instance.GetReward(RewardSource.Mission, 3)[0].amount);
	}

	[Fact]
	public void FirstDayRewardsAreGrantedOnceEachAndRemindersAreScheduledAndCleared()
	{
		Saved(() =>
		{
			// A reminder scheduled by hand before the start shows that starting clears pending
			// reminders.
			Device.Pending.Clear();
			Device.SetPendingNotificationBySeconds(101, 60, "", "", false);
			Guest(1);
			Assert.False(Device.Pending.ContainsKey(101));	// cleared at start
			int eyes = Data.action.slotTokenAmout, tokens = Data.action.totalTokens;
			// Quitting schedules 101, the reminder of the next day's reward.
			Do("key:Escape", "quitExitMenu");
			Assert.True(Device.Pending.ContainsKey(101));	// reminder of the next reward

			Start("Guest_Login");
			// The second start grants 5 eyeballs, and quitting schedules reminder 102.
			Assert.Equal(eyes + 5, Data.action.slotTokenAmout);
			Do("RewardPopUpClose", "key:Escape", "quitExitMenu");
			Assert.True(Device.Pending.ContainsKey(102));
			Start("Guest_Login");
			// The third start grants 15 tokens. With the rewards all given, quitting schedules
			// neither reminder.
			Assert.Equal(tokens + 15, Data.action.totalTokens);
			Device.Pending.Clear();
			Do("RewardPopUpClose", "key:Escape", "quitExitMenu");
			Assert.False(Device.Pending.ContainsKey(101) || Device.Pending.ContainsKey(102));
			Start("Guest_Login");
			// The fourth start grants nothing more, and the notification phase stays at 2.
			Assert.Equal((eyes + 5, tokens + 15), (Data.action.slotTokenAmout, Data.action.totalTokens));
			Assert.Equal(2, PlayerPrefs.GetInt("CurrentNotificationPhase"));
		});
	}

	[Fact]
	public void GoingToTheBackgroundSchedulesTheEventRemindersUntilItsGoalsAreMet()
	{
		Guest(3);
		Device.Pending.Clear();
		// The event lasts 10 hours, given in milliseconds.
		EventManager.Instance.RetrievingCurrentEvent("CC01", 51, 10 * 3600 * 1000);
		Host.Do("resume");
		Assert.True(Device.Pending.ContainsKey(1108) && Device.Pending.ContainsKey(1104) && Device.Pending.ContainsKey(1100));
		Device.Pending.Clear();
		// 5000 coins meet the event's goals, so reminder 1108 is no longer scheduled while 1100
		// still is.
		Count(ZombieRush.Action.Collect, Entity.Coin, 5000);
		Host.Do("resume");
		Assert.False(Device.Pending.ContainsKey(1108));
		Assert.True(Device.Pending.ContainsKey(1100));
	}
}
