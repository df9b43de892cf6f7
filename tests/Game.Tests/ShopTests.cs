/*
 * Drives the shop through named taps on a booted game host, then checks the shared `Data.action`
 * values, labels, shown objects and the `ShopManager` tab index. Each test calls `Start` (or boots
 * itself) before its first tap, so no test relies on state left by another. The tab indices used
 * throughout are 0 for power-ups, 1 for weapons, 2 for characters and 3 for goodies.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The shop driven by taps: buying, upgrading, characters, ammo and the in-app goodies, as a guest (offline)
// unless a test says otherwise.
[NoExceptionLogged]
public class ShopTests
{
	/// <summary>
	/// Boots, logs in as guest, and only then writes the coin total, so every test begins with
	/// exactly the amount it passes.
	/// </summary>
	static void Start(int coins)
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Data.action.totalCoins = coins;
	}

	static string Label(string name) => Host.Find(name).GetComponent<UILabel>().text;
	/// <summary>
	/// `activeInHierarchy` is false when any parent is inactive, so an object counts as shown only
	/// when its whole chain of parents is active.
	/// </summary>
	static bool Shown(string name) => Host.Find(name).activeInHierarchy;

	[Fact]
	public void TabsOpenTheirMenusAndTheItemPopupShowsPriceNameAndStats()
	{
		Start(0);
		Host.Do("openShop");
		Assert.Equal(GameManager.CurrentMenu.shop, GameManager.action.currentMenu);
		Assert.Equal(1, ShopManager.action.currentMenu);
		Assert.True(Shown("WeaponsMenu"));
		Host.Do("Weapon0Upgrade");
		Assert.True(Shown("ShopPopup"));
		Assert.Equal("500", Label("PopPrice"));
		Assert.Equal("OLD FAITHFUL", Label("PopItemName"));
		Assert.Contains("20 (NEXT 22)", Label("PopStatsLabel"));
		Host.Do("closeShopPopUp");
		Assert.False(Shown("ShopPopup"));

		// Each tuple is a tap, the tab index it must select and the menu it must show; each tap is
		// tried from the tab the previous one left open, and both `buyToken` and `openIAP` land on
		// goodies.
		foreach (var (tap, tab, menu) in new[] { ("openPowerUpsShop", 0, "PowerUpsMenu"), ("CharactersTab", 2, "CharactersMenu"), ("buyToken", 3, "GoodiesMenu"), ("WeaponsTab", 1, "WeaponsMenu"), ("openIAP", 3, "GoodiesMenu") })
		{
			Host.Do(tap);
			Assert.Equal(tab, ShopManager.action.currentMenu);
			Assert.True(Shown(menu), tap);
		}
		Host.Do("PowerUpsTab");
		Host.Do("PowerUp14Upgrade");
		Assert.Equal("500", Label("PopPrice"));
		// The ammo-cap upgrade shows 120 as a stat, the same cap the next test reads after
		// upgrading.
		Assert.Contains("120", Label("PopStatsLabel"));

		Host.Do("exitShop");
		Assert.Equal(GameManager.CurrentMenu.intro, GameManager.action.currentMenu);
		Assert.False(Shown("PowerUpsMenu"));
	}

	[Fact]
	public void BuyingAndUpgradingGrantsTheItemsAndSpendsTheCoins()
	{
		Start(20000);
		// Baselines are taken after `Start`, so the asserts below check differences rather than
		// absolute amounts.
		int nukes = Data.action.superWeaponAmount, boosts = Data.action.startBoostAmount, tokens = Data.action.totalTokens;
		Data.action.ammo = 50;
		Host.Do("openPowerUpsShop");
		Host.Do("PowerUp9Buy");
		Host.Do("buyItem");
		// One ammo buy adds 25 rounds: 50 becomes 75.
		Assert.Equal(75, Data.action.ammo);
		foreach (string step in new[] { "PowerUp16Buy", "buyItem", "PowerUp17Buy", "buyItem", "PowerUp15Buy", "buyItem", "PowerUp14Upgrade", "upgradeItem", "PowerUp2Upgrade", "upgradeItem" })
			Host.Do(step);
		// Across the buys and upgrades above, the super weapon count rises by 11 and the start
		// boost by 1.
		Assert.Equal(nukes + 11, Data.action.superWeaponAmount);
		Assert.Equal(boosts + 1, Data.action.startBoostAmount);
		Assert.Equal(120, Data.action.ammoCap);
		// After the cap upgrade to 120, ammo also reads 120, up from 75.
		Assert.Equal(120, Data.action.ammo);
		Assert.False(Shown("PowerUp9Buy"));
		Assert.Equal(1, Data.action.powerUps[2].level);
		// 250 + 800 + 7000 + 1000 + 500 + 300 = 9850 spent in the power-ups tab.
		Assert.Equal(20000 - 250 - 800 - 7000 - 1000 - 500 - 300, Data.action.totalCoins);

		Host.Do("WeaponsTab");
		Host.Do("Weapon0Upgrade");
		Host.Do("upgradeItem");
		Assert.Equal(1, Data.action.weapons[0].level);
		Host.Do("GoodiesTab");
		Host.Do("Goodies7");
		Host.Do("buyItem");
		Assert.Equal(tokens + 5, Data.action.totalTokens);
		// 9850 plus 500 for the weapon upgrade and 2500 for the goodies pack is 12850, leaving
		// 7150.
		Assert.Equal(20000 - 9850 - 500 - 2500, Data.action.totalCoins);
		// The coin label uses a thousands separator, so 7150 reads "7,150".
		Assert.Equal((20000 - 12850).ToString("#,##0"), Label("coinLabeltotal"));
	}

	[Fact]
	public void CoinsSpentInTheShopSurviveASecondStart()
	{
		// A fresh temp path per run. The variable is set before the first boot, and in finally it
		// is cleared and the file deleted, so later tests boot without it.
		string file = Path.Combine(Path.GetTempPath(), "shoptests-" + Guid.NewGuid() + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		try
		{
			Start(5000);
			Host.Do("openShop");
			Host.Do("Weapon0Upgrade");
			Host.Do("upgradeItem");
			Host.Do("exitShop");
			// A second boot and login must bring back 5000 - 500 = 4500 coins and the upgraded
			// weapon level.
			Host.Boot();
			Host.Do("Guest_Login");
			Assert.Equal(4500, Data.action.totalCoins);
			Assert.Equal(1, Data.action.weapons[0].level);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
			File.Delete(file);
		}
	}

	[Fact]
	public void WithTooFewCoinsNothingIsGrantedAndTheGoodiesTabShowsTheNotice()
	{
		// Each case is a tab, a card on it and the confirming tap; `Start(100)` inside the loop
		// gives every case a fresh boot.
		foreach (var (tab, card, buy) in new[] { ("PowerUpsTab", "PowerUp16Buy", "buyItem"), ("PowerUpsTab", "PowerUp2Upgrade", "upgradeItem"), ("WeaponsTab", "Weapon0Upgrade", "upgradeItem"), ("GoodiesTab", "Goodies7", "buyItem"), ("CharactersTab", "selectRightChar", "buyChar") })
		{
			Start(100);
			int nukes = Data.action.superWeaponAmount, tokens = Data.action.totalTokens;
			Host.Do("openShop");
			Host.Do(tab);
			Host.Do(card);
			Host.Do(buy);
			// Any purchase that fails for lack of coins switches to the goodies tab and shows the
			// notice.
			Assert.Equal(3, ShopManager.action.currentMenu);
			Assert.True(GameManager.action.notEnoughMoney.gameObject.activeSelf, card);
			Assert.Equal(100, Data.action.totalCoins);
			Assert.Equal(nukes, Data.action.superWeaponAmount);
			Assert.Equal(tokens, Data.action.totalTokens);
			// The sum is 0 only if neither the power-up nor the weapon gained a level.
			Assert.Equal(0, Data.action.powerUps[2].level + Data.action.weapons[0].level);
			Assert.False(Data.action.chars[1].isUnlocked);
		}
	}

	[Fact]
	public void CharactersAreBrowsedBoughtAndSelected()
	{
		Start(20000);
		Data.action.currentWeapon = 2;
		Host.Do("openCharacterShop");
		Assert.Equal("RAPPER", Label("charNameLabel"));
		// Tapping left on the first character keeps the highlighted index at 0.
		Host.Do("selectLeftChar");
		Assert.Equal(0, ShopManager.action.higlightedChar);
		Host.Do("selectRightChar");
		Assert.Equal("SCOUT", Label("charNameLabel"));
		Assert.Equal("15,000", Label("charPrice"));
		Host.Find("buyChar").SendMessage("OnClick");	// the next tap comes while the coins count down
		Host.Do("selectRightChar");
		// Tapped during the countdown, the purchase still completes, and moving right does not
		// unlock the next character.
		Assert.True(Data.action.chars[1].isUnlocked && !Data.action.chars[2].isUnlocked);
		Assert.Equal(1, Data.action.currentChar);
		// 20000 - 15000 = 5000; buying also makes the bought character the current one.
		Assert.Equal(5000, Data.action.totalCoins);

		Host.Do("selectLeftChar");
		Host.Do("selectLeftChar");
		// Two taps left return to index 0, which is owned but no longer current, so the select
		// button appears.
		Assert.True(Shown("charSelectButton"));
		Host.Do("charSelectButton");
		Assert.Equal(0, Data.action.currentChar);
		Host.Do("Char2");
		Assert.False(Shown("buyChar"));
		// The preview shows only the weapon equipped now.
		Data.action.currentWeapon = 1;
		Host.Do("Char1");
		Assert.True(Shown("Char1Weapon1") && !Shown("Char1Weapon2"));
	}

	[Fact]
	public void TheNoAmmoPopupRefillsForTheMissingRoundsAndStartsTheRun()
	{
		Start(1000);
		// Ten of 100 rounds: the 90 missing cost 450, five coins each, and 1000 - 450 = 550
		// remains.
		Data.action.ammo = 10;
		Host.Do("tapToPlay");
		Assert.True(Shown("noAmmoPopUp"));
		Assert.Equal("450", Label("PriceToRefillLabel"));
		Host.Do("NoAmmoOK");
		Assert.Equal(100, Data.action.ammo);
		Assert.Equal(550, Data.action.totalCoins);
		Assert.Equal(GameManager.CurrentMenu.play, GameManager.action.currentMenu);
	}

	[Fact]
	public void NoAmmoCancelPlaysAnywayAndTooFewCoinsOpenTheGoodies()
	{
		Start(1000);
		Data.action.ammo = 10;
		Host.Do("tapToPlay");
		// Cancel starts the run without refilling or charging.
		Host.Do("NoAmmoCancel");
		Assert.Equal(GameManager.CurrentMenu.play, GameManager.action.currentMenu);
		Assert.Equal(10, Data.action.ammo);

		// The second `Start` reboots, so this half begins with 100 coins, fewer than the 450
		// refill.
		Start(100);
		Data.action.ammo = 10;
		Host.Do("tapToPlay");
		Host.Do("NoAmmoOK");
		Assert.Equal(GameManager.CurrentMenu.shop, GameManager.action.currentMenu);
		Assert.Equal(3, ShopManager.action.currentMenu);
		Assert.Equal(10, Data.action.ammo);
		Assert.Equal(100, Data.action.totalCoins);
	}

	[Fact]
	public void PurchasesGrantNothingRestoreGrantsARecordedDoubleCoinsAndTheScreenIsNotStuckProcessing()
	{
		// Only the FB-login pass runs with this variable set, and it is cleared in finally.
		Environment.SetEnvironmentVariable("FB_USER_ID", "1001");
		try
		{
			foreach (string login in new[] { "Guest_Login", "FB_Login" })
			{
				Host.Boot();
				Host.Do(login);
				Data.action.totalCoins = 0;
				Host.Do("openIAP");
				if (login == "FB_Login")
					Assert.Equal("0.99", ShopManager.action.IAPcards[2].localizatedPrice.text);
				foreach (string step in new[] { "Goodies0", "Goodies2", "restoreIAP" })
				{
					Host.Do(step);
					// The processing overlay must be off after every single step, for both logins.
					Assert.False(GameManager.action.processingUI.activeSelf, login + " " + step);
				}
				Assert.Equal(0, Data.action.totalCoins);
				Assert.False(Data.action.isDoubleCoins);
			}
			// A double-coins purchase that the store holds (under the served shop list's id) comes back at restore.
			GoogleIAB.TestRecordPurchase("product_doublecoins");
			// Restore runs in the state left by the last loop pass, the FB login.
			Host.Do("restoreIAP");
			Assert.True(Data.action.isDoubleCoins);
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_USER_ID", null);
		}
	}

	[Fact]
	public void WatchingTheVideoAddsTheRewardAndHidesTheOffer()
	{
		Start(100);
		Host.Do("openIAP");
		Assert.True(Shown("VideoOffer"));
		Host.Do("watchVDO");
		// 100 coins plus the video's 300 gives 400.
		Assert.Equal(400, Data.action.totalCoins);
		Assert.False(Shown("VideoOffer"));
	}
}
