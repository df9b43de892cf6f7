/*
 * Handles a tap on a shop button. Depending on its flags, it opens the popup for its index,
 * commits the highlighted character, or switches the shop to the menu named by index. Each menu
 * switch logs an analytics event for the pair of menu left and menu entered. That event reads
 * ShopManager's current menu before MenuSelect changes it.
 */
using UnityEngine;

/*
This script is attached to Shop Buttons, it's used to determine which meny should be on the screen
*/
public class ShopButton : MonoBehaviour {
	public int index;
	public bool select;
	public bool showPopUp;
	
	void Start(){
	
	}
	
	void OnClick(){
	
		// Ignores every tap while the game is buying tokens to continue.
		if (GameManager.action.isBuyingTokensToContinue) return;
		SfxManager.action.PlaySound(27);
		
		// showPopUp and select are checked separately, so a button with both set shows the popup
		// and also selects.
		if (showPopUp) {
			ShopManager.action.ShowShopPopUp(index);
		}

		if (select) {
			SfxManager.action.PlaySound(54);
			// Commits whichever character ShopManager currently highlights, not this button's
			// index. It then swaps the select button for the selected sprite, saves, reinitializes
			// the player and leaves the screen.
			Data.action.currentChar = ShopManager.action.higlightedChar;
			ShopManager.action.charSelectButton.gameObject.SetActive(false);
			ShopManager.action.charSelectedSprite.gameObject.SetActive(true);
			Data.action.SaveDataToPlayerPrefs();
			PlayerController.instance.InitChar(Data.action.currentChar);
			GameManager.action.TakeInitScreen();
		}
		else if (!select && !showPopUp){
			if (ShopManager.action.currentMenu != index){
				// Tapping Goodies from any listed menu also logs a first-display event every time;
				// a current menu outside these four logs nothing but still switches.
				if (ShopManager.action.currentMenu == (int)MenuCategories.Root){
					switch (index) {
						case (int)MenuCategories.UpgradeParts: Flurry.FlurryController.instance.LogEvent( FlurryEventType.POWERUPS_TAP_WEAPONS.ToString() ); break;
						case (int)MenuCategories.Characters: Flurry.FlurryController.instance.LogEvent( FlurryEventType.POWERUPS_TAP_CHARACTERS.ToString() ); break;
						case (int)MenuCategories.Goodies: Flurry.FlurryController.instance.LogEvent( FlurryEventType.CONVERSION_GOODIES_TRIGGER_FIRSTDISPLAY.ToString() );
						Flurry.FlurryController.instance.LogEvent( FlurryEventType.POWERUPS_TAP_GOODIES.ToString() ); break;
					}
				} else if (ShopManager.action.currentMenu == (int)MenuCategories.UpgradeParts){
					switch (index) {
						case (int)MenuCategories.Root: Flurry.FlurryController.instance.LogEvent( FlurryEventType.WEAPONS_TAP_POWERUPS.ToString() ); break;
						case (int)MenuCategories.Characters: Flurry.FlurryController.instance.LogEvent( FlurryEventType.WEAPONS_TAP_CHARACTERS.ToString() ); break;
						case (int)MenuCategories.Goodies: Flurry.FlurryController.instance.LogEvent( FlurryEventType.CONVERSION_GOODIES_TRIGGER_FIRSTDISPLAY.ToString() );
						Flurry.FlurryController.instance.LogEvent( FlurryEventType.WEAPONS_TAP_GOODIES.ToString() ); break;
					}
				} else if (ShopManager.action.currentMenu == (int)MenuCategories.Characters){
					switch (index) {
						case (int)MenuCategories.Root: Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_POWERUPS.ToString() ); break;
						case (int)MenuCategories.UpgradeParts: Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_WEAPONS.ToString() ); break;
						case (int)MenuCategories.Goodies: Flurry.FlurryController.instance.LogEvent( FlurryEventType.CONVERSION_GOODIES_TRIGGER_FIRSTDISPLAY.ToString() );
						Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_GOODIES.ToString() ); break;
					}
				} else if (ShopManager.action.currentMenu == (int)MenuCategories.Goodies){
					switch (index) {
						case (int)MenuCategories.Root: Flurry.FlurryController.instance.LogEvent( FlurryEventType.GOODIES_TAP_POWERUPS.ToString() ); break;
						case (int)MenuCategories.UpgradeParts: Flurry.FlurryController.instance.LogEvent( FlurryEventType.GOODIES_TAP_WEAPONS.ToString() ); break;
						case (int)MenuCategories.Characters: Flurry.FlurryController.instance.LogEvent( FlurryEventType.GOODIES_TAP_CHARACTERS.ToString() ); break;
					}
				}
				// Must follow the logging, which depends on the menu being left.
				ShopManager.action.MenuSelect( index );
			}
			// Sits outside the current-menu check, so tapping Root always scrolls its list back to
			// the start, even when Root is already shown.
			if (index == (int)MenuCategories.Root)			ShopManager.action.pUpMenu.GetComponentInChildren<UIScrollView>().SetDragAmount( 0.0f, 0.0f, false );
		}
	}
}
