// The start program's menus (scene 1) and tutorials: what they hold besides the fields of their
// components, each popup a hidden object as the scene holds it, shown when the game shows it:
// SettingsMenu, SettingsLangMenu, CreditsMenu, ExitMenu, BigPopUp (with PopUpManager's label),
// MissionsMenu (with the legacy missions panel, whose values are in SceneValues.json), SavingScreen
// and SlotMachinePrizePopup (while either shows, the Back key goes to it), the start boost's tutorial,
// the first run's tips Tip0 to Tip5, and the event tutorial's steps EventTutorialStep0 to 2 with its
// EventScrollView (a drag step scrolls it). The legacy location menu, LocationsMenu, holds one location
// per world (the first owned, the others priced 3 tokens apart), each with the buttons Location<i>Select
// and Location<i>Unlock (LocationButton). Last, the screens: which buttons and labels stand in which of
// the groups that the game shows and hides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Host
{
	/// <summary>A drag on a scroll view, as the UI toolkit reports it: drag started, the view moved, drag finished.</summary>
	static void Drag(UIScrollView view, float y)
	{
		if (view.onDragStarted != null)
			view.onDragStarted();
		Engine.Frame();
		view.MoveAbsolute(Vector3.up * y);
		Engine.Frame();
		if (view.onDragFinished != null)
			view.onDragFinished();
	}

	static void BuildMenus(Component c)
	{
		GameManager game = created.OfType<GameManager>().First();
		game.settingsGUi = new[] { Hidden("SettingsMenu", game.transform) };
		game.settingsLangGUi = new[] { Hidden("SettingsLangMenu", game.transform) };
		game.credistGUIS = new[] { Hidden("CreditsMenu", game.transform) };
		game.exitMenuGuis = new[] { Hidden("ExitMenu", game.transform) };
		game.bigPopUpGuis = new[] { Hidden("BigPopUp", game.transform) };
		created.OfType<PopUpManager>().First().bigPopUpLabel = Child("bigPopUpLabel", game.bigPopUpGuis[0]).gameObject.AddComponent<UILabel>();
		// The missions menu holds the missions panel (the root MissionManager with its cards).
		game.missionsGUis = new[] { Hidden("MissionsMenu", game.transform) };
		created.OfType<MissionManager>().First().transform.parent = game.missionsGUis[0];
		game.savingScreen = Hidden("SavingScreen", game.transform);
		game.slotmachinePopupUI = Hidden("SlotMachinePrizePopup", game.transform).gameObject;
		game.startBoostTutorialGui = Hidden("StartBoostTutorial", game.transform);
		TutorialTips tips = created.OfType<TutorialTips>().First();
		tips.tips = Enumerable.Range(0, 6).Select(i => Hidden("Tip" + i, tips.transform)).ToArray();

		// The event tutorial's three steps (tap the event icon, tap to continue, scroll the event list).
		ZombieRush.UI.EventTutorialContent events = created.OfType<ZombieRush.UI.EventTutorialContent>().First();
		events.tutorialTransform = Enumerable.Range(0, 3).Select(i => Hidden("EventTutorialStep" + i, events.transform)).ToArray();
		events.eventScrollView = Child("EventScrollView", events.transform).gameObject.AddComponent<UIScrollView>();
		events.scrollTransform = events.eventScrollView.transform;

		Transform menu = Hidden("LocationsMenu", game.transform);
		game.locationGuis = new[] { menu };
		Location[] locations = ((LocationManager)c).locations = new Location[4];
		for (int i = 0; i < locations.Length; i++)
		{
			locations[i] = new Location { name = "Location" + i, price = 3 * i, isUnlocked = i == 0 };
			foreach (bool select in new[] { true, false })
			{
				LocationButton button = (LocationButton)Add(typeof(LocationButton), menu, "Location" + i + (select ? "Select" : "Unlock"));
				button.index = i;
				button.isSelect = select;
				if (select)
					locations[i].selectButton = button.transform;
				else
					locations[i].unlockButton = button.transform;
			}
		}
	}
}

public static partial class Host
{
	/// <summary>The buttons that are the objects of GameManager's fields: the game shows and hides them as such.</summary>
	static readonly (string field, GuiButton.ButtonType button)[] hudButtons =
	{
		("tapToPlay", GuiButton.ButtonType.tapToPlay), ("nukeButton", GuiButton.ButtonType.NukeIcon), ("startBoostButtonGO", GuiButton.ButtonType.startBoost),
		("slotmachineBackButton", GuiButton.ButtonType.SlotMachineBackButton), ("slotmachinePopupVideoButton", GuiButton.ButtonType.SlotMachinePlayVideo),
		("slotmachinePopupClosePopup", GuiButton.ButtonType.SlotMachinePrizePopupClose), ("facebookShareButton", GuiButton.ButtonType.FBshare),
		("FBbuttonResult", GuiButton.ButtonType.FBlogin),
	};

	/// <summary>The screens of scene 1 as the scene holds them: each group that the game shows and hides
	/// ("Type.field[i]", a field of GameManager's without a type), whether it starts hidden, and what stands
	/// in it: fields of the group's component, or objects by name (a button by its name; a button named in
	/// two groups stands in both).</summary>
	static readonly (string group, bool hidden, string members)[] screens =
	{
		("buttonsIntro[0]", true, "openSettings openShop openCharacterShop openLevelSelector SlotMachineMainMenuButton showLocations openMissions openBigPopUp startMiniGame " +
			"checkInternetConnection FBlogin counterPowerUpsPlate counterWeaponsPlate counterCaractersPlate counterIIAPPlate eyeCounterLabelIntroPlate EventIcon PlayerRankContent"),
		("preload", true, "preloadingController"),
		("topBarTotals", true, "openIAP buyToken openPowerUpsShop coinLabeltotal tokenLabelTotal ammoLabelMenus"),
		("tapToPlay", true, "tapToPlayLevelText"),
		("inGameGuis[0]", true, "pauseButton"),
		("inGameGuis[1]", true, "scoreLabel coinLabel ammoLabel multiplier lowAmmoUI comboCircle missionProgressBar"),
		("lowAmmoUI", true, "lowAmmoLabel"),
		("comboCircle", true, "scoreMultiplierLabel"),
		("MissionProgressBarContent.numberProgressGroup", true, "progressLabel bossfightLabel"),
		("ComboMultiplierController.staticUIBG", true, "comboAmountLabel comboRing barGreen"),
		("inGameGuis[2]", true, "nukeButton startBoostButtonGO"),
		("nukeButton", true, "nukeIcon nukeTimer nukeLabel"),
		("startBoostButtonGO", true, "startBoostCounter startBoostButtonGOTutorial"),
		("pausedGUI[0]", true, "pauseResume homeFromPause buttonSFX buttonBGM spriteSFXpauseOn spriteSFXpauseOff spriteBGMpauseOn spriteBGMpauseOff"),
		("continuePlayGuis[0]", true, "continuePlay clickOutOfContinueBox continueCostLabel progressBar totalTokenLabelPlayMore"),
		("resultsGUis[0]", true, "homeFromResults playAgain SlotMachineResultScreenButton openShop facebookShareButton FBbuttonResult scoreLabelFinal coinLabelResults " +
			"zombieCounterFinal tokenLabelResults highScore sharedconfirmationLabel eyecounterLabelResultsPlate comboMultiplierGroup"),
		("comboMultiplierGroup", true, "comboMultiplierLabel"),
		("finalPhotoFrame", true, "finalPhotoScore finalPhotoZombie"),
		("LeaderBoard.leaderBoardGO", true, "rankingGlobal rankingLocal cards"),
		("settingsGUi[0]", true, "buttonSFX buttonBGM buttonVibrate credits closeSettings spriteSFXIntroON spriteSFXIntroOFF spriteBGMIntroON spriteBGMIntroOFF spriteVIBRATEIntroOn spriteVIBRATEIntroOff"),
		("settingsLangGUi[0]", true, "buttonSFX buttonBGM buttonVibrate credits closeSettings localizationButtonEnglish localizationButtonThai thaiLangButton englishLangButton " +
			"spriteSFXIntro2ON spriteSFXIntro2OFF spriteBGMIntro2ON spriteBGMIntro2OFF spriteVIBRATEIntro2On spriteVIBRATEIntro2Off"),
		("credistGUIS[0]", true, "exitCredits"),
		("exitMenuGuis[0]", true, "returnExitMenu quitExitMenu"),
		("bigPopUpGuis[0]", true, "closeBigPopUp"),
		("missionsGUis[0]", true, "closeMissions claimAllRewards"),
		("locationGuis[0]", true, "exitLocations"),
		("shareTextWindow", true, "FBShareUpload closeFBuploadScreen"),
		("preloadRetryPopup", true, "retryStreamline"),
		("gameLockedPopUp", true, "ForceUpdate gameLockedLabel"),
		("FBOnlineGUI", true, "playOffline"),
		("IAPmenuGuis[0]", true, "closeIAP closeIAPmenu"),
		("shopGUIs[0]", true, "exitShop"),
		("ShopManager.charMenu", true, "selectLeftChar selectRightChar"),
		("ShopManager.IAPmenu", true, "restoreIAP"),
		("slotmachine2DUI", true, "SlotMachinePlayButton slotmachineBackButton slotmachineHintText slotmachineTokenCount"),
		("slotmachinePopupContainer", true, "SlotMachinePrizePopupClose"),
		("slotmachinePopupUI", true, "slotmachinePopupClosePopup slotmachinePopupVideoButton slotmachinePopupNumber slotmachinePopupContainer slotmachinePopupIcon " +
			"slotmachinePopupValue slotmachinePopupIconValue slotmachinePopupHeader"),
		("RewardContent.groupReward", true, "groupRewardStage groupRewardMission"),
		("RewardContent.groupRewardStage", false, "stageLabel stageItemLabel_1 stageItemLabel_2 stageItemLabel_3 stageItemSprite_1 stageItemSprite_2 stageItemSprite_3"),
		("RewardContent.groupRewardMission", true, "missionLabel missionItemLabel_1 missionItemLabel_2 missionItemLabel_3 missionItemSprite_1 missionItemSprite_2 missionItemSprite_3"),
		("RewardContent.groupEventProgress", true, "eventTitle eventCurrentProgress eventProgressCounter eventProgressSlider"),
		("RewardContent.groupRankProgress", true, "rankHeaderLabel zombieKilledLabel zombieKilledValue killedNeedValue killedProgressValue nextKilledProgressValue currentRankValue endRankValue rankBar"),
		("RewardContent.groupItemsUnlock", true, "itemUnlockedHeaderLabel weaponNameLabel weaponTypeLabel damageLabel rangeLabel durationLabel damageValue rangeValue durationValue weaponSprite"),
		("RewardContent.groupStageUnlocked", true, "stageUnlockedLabel worldUnlockedLabel levelLabel levelValue stageBackgroundSprite"),
		("PlayerRankContent.rankInfo", true, "rankNameLabel rankNumberLabel multiplierLabel progressLabel progressNextLevel progressBar"),
		("PlayerRankContent.rankIcon", false, "rankIconNumberLabel RankIcon"),
		("RewardPopUp.popUpUI", true, "RewardPopUpClose typeLabel rewardLabels rewardSprites"),
		("EventRewardPopup.popupTransform", true, "EventRewardClose eventTitleLabel"),
		("EventTutorialContent.tutorialTransform[0]", true, "EventTutorialIcon remainingTimeLabel"),
		("EventTutorialContent.tutorialTransform[1]", true, "EventTutorialContinue"),
		("ParseBackend.noInternetPopup", true, "RetryInternet BackFromNoInternet"),
		("SystemConnectionPopup.popup", true, "RetryConnection"),
	};

	/// <summary>Before the fields are filled: the buttons that are GameManager's fields.</summary>
	static void BuildHud(GameManager game)
	{
		foreach (var (field, button) in hudButtons)
		{
			GameObject go = GuiButtonNamed(button).gameObject;
			FieldInfo f = typeof(GameManager).GetField(field);
			f.SetValue(game, f.FieldType == typeof(Transform) ? go.transform : go);
		}
		game.nukeButton.AddComponent<UIButton>();
		game.startBoostButtonGO.AddComponent<TweenAlpha>();
	}

	/// <summary>After the fields are filled and the buttons wired: each screen's parts go into its group.</summary>
	static void PlaceScreens(Transform root)
	{
		var placed = new HashSet<GameObject>();
		// The fields' objects first, then the objects found by name: a button that is a field stands where
		// its field is, and a second place by name takes another button of its kind.
		foreach (bool byField in new[] { true, false })
			foreach (var (path, hidden, members) in screens)
			{
				string[] part = path.Contains('.') ? path.Split('.') : new[] { "GameManager", path };
				Component owner = created.FirstOrDefault(c => c.GetType().Name == part[0]);
				if (owner == null)
					continue;	// a group of another scene
				Transform group = Parts(owner, part[1], root).Single();
				if (byField)
					group.gameObject.SetActive(!hidden);
				foreach (string name in members.Split(' ').Where(name => (Field(owner, name) != null) == byField))
					foreach (Transform member in Parts(owner, name, root))
						if (placed.Add(member.gameObject))
							member.parent = group;
						else
						{
							GuiButton copy = (GuiButton)Add(typeof(GuiButton), group, name);
							copy.buttonType = member.GetComponent<GuiButton>().buttonType;
							placed.Add(copy.gameObject);
						}
			}
	}

	static FieldInfo Field(Component owner, string name) =>
		owner.GetType().GetField(name.Split('[')[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

	/// <summary>The objects of the owner's field (by name, with [i] for an element; every element of an
	/// array), else the object of that name in the scene.</summary>
	static IEnumerable<Transform> Parts(Component owner, string name, Transform root)
	{
		string[] index = name.TrimEnd(']').Split('[');
		FieldInfo f = Field(owner, name);
		if (f == null)
			return root.GetComponentsInChildren<Transform>(true).Where(t => t.name == name).Take(1);
		object value = f.GetValue(owner);
		IEnumerable<object> values = value is Array a ? (index.Length > 1 ? new[] { a.GetValue(int.Parse(index[1])) } : a.Cast<object>()) : new[] { value };
		return values.Select(v => v is GameObject go ? go.transform : ((Component)v).transform);
	}
}
