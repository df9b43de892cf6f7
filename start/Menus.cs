// The start program's menus (scene 1) and tutorials: what they hold besides the fields of their
// components, each popup a hidden object as the scene holds it, shown when the game shows it:
// SettingsMenu, SettingsLangMenu, CreditsMenu, ExitMenu, BigPopUp (with PopUpManager's label),
// MissionsMenu (with the legacy missions panel, whose values are in SceneValues.json), SavingScreen and SlotMachinePrizePopup (while either shows, the Back key goes to it), the start
// boost's tutorial, the first run's tips Tip0 to Tip5, and the event tutorial's steps
// EventTutorialStep0 to 2 with its EventScrollView (a drag step scrolls it). The legacy location
// menu, LocationsMenu, holds one location per world (the first owned, the others priced 3 tokens
// apart), each with the buttons Location<i>Select and Location<i>Unlock (LocationButton).
using System.Linq;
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
