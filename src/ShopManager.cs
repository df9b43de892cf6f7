/*
 * Runs the shop screen. It switches between four tabs (power-ups, weapons, characters and
 * coin-priced goodies), fills each tab's cards from the Data, IAP_Manager and Language singletons,
 * and turns buy, upgrade and unlock taps into changes on Data. MenuSelect closes the old tab,
 * opens and refreshes the new one, and arms a short lock against further switching. ShowShopPopUp
 * records currentItem and fills the shared item popup, and BuyItem or UpgradeItem then act on the
 * pair currentMenu and currentItem. Every successful purchase takes coins from
 * Data.action.totalCoins and saves through Data and ParseBackend. A shortfall shows the
 * not-enough-money popup and, outside the goodies tab, also switches to goodies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Flurry;
using UnityEngine;

public class ShopManager : MonoBehaviour
	{
		/// <summary>
		/// Used as int indexes: powerUps 0, weapons 1, character 2 and goodies 3. currentMenu holds
		/// one of these, and they index buttonsBottomNormal and buttonsBottomInactive.
		/// </summary>
		public enum ShopMenus { powerUps, weapons, character, goodies } // currentMenu values
		/// <summary>
		/// ammoBelt is 14 and the rest follow as 15, 16 and 17. ShowShopPopUp, BuyItem and
		/// UpgradeItem compare currentItem, which is a Data.action.powerUps index, against these
		/// values.
		/// </summary>
		public enum PowerUpTypes { ammoBelt = 14, startBoost, nukeSmall, nukeBig } // Data.powerUps indexes
		/// <summary>
		/// Assigned in Start to the running instance, so it stays null until Start has run; the
		/// class itself also calls back through it on shortfalls.
		/// </summary>
		public static ShopManager action;
		public Transform[] buttonsBottomNormal;
		public Transform[] buttonsBottomInactive;
		/// <summary>
		/// MenuSelect reads it to know which tab to close. ShowShopPopUp, BuyItem and UpgradeItem
		/// read it to decide which list currentItem points into.
		/// </summary>
		public int currentMenu;
		/// <summary>
		/// Set by ShowShopPopUp as an index into Data.action.weapons, Data.action.powerUps or
		/// IAP_Manager.action.buyableItems, depending on currentMenu. BuyItem and UpgradeItem act
		/// on it, so the popup must be opened before either of them runs.
		/// </summary>
		public int currentItem;

		bool _isChangingMenu = false;
		/// <summary>
		/// Lock against rapid tab switching. Setting it true arms a 0.3 second countdown, Update
		/// clears it once that countdown drops below zero, and MenuSelect ignores calls while it is
		/// set. Setting it false leaves delay untouched.
		/// </summary>
		public bool isChangingMenu
		{
			get { return _isChangingMenu; }
			set
			{
				_isChangingMenu = value;
				
				if (_isChangingMenu)
				{
					delay = 0.3f;
				}
			}
		}

		//Popup Items
		public UILabel PopPrice;
		public UILabel PopItemName;
		public UILabel PopStatsLabel;
		public UITexture PopIcon;
		public UISprite popUpCurrencyIcon;

		public Stars popStars;
		public Transform popStartGO;

		public Transform BuyButton;
		public Transform UpgradeButton;

		//CharMenu Items
		public Transform charMenu;
		public UILabel charNameLabel;
		public UILabel charDescription;
		public UILabel charPrice;
		public Transform charCoinIcon;
		public Transform charSelectButton;
		public Transform charBuyButton;

		public Transform charBigIcon;

		/// <summary>
		/// Index into both Data.action.chars and CharButtons for the character shown in the panel.
		/// UnlockChar buys this character, and SelectCharFromButton steps away from it.
		/// </summary>
		public int higlightedChar;
		public bool isLerpingChar = false;
		public Transform[] CharButtons;
		public Transform charSelectedSprite;

		/// <summary>
		/// UpdateIAPmenu uses two entries: index 0 is hidden once fb_zombie_liked is set, and index
		/// 1 once fb_garnovia_liked is set.
		/// </summary>
		public GameObject[] FB_like_items;

		public GameObject playVDO_Card;

		public UIScrollView sViewChar;

		//Weapons
		public Transform wepMenu;
		public Card[] weaponsCards;
	
		//Store
		public Transform IAPmenu;
		/// <summary>
		/// Matched by index to IAP_Manager.action.buyableItems and iapItems: UpdateIAPmenu fills
		/// card i from entry i. Cards 0 and 1 are hidden once double coins or remove ads have been
		/// bought.
		/// </summary>
		public Card[] IAPcards;

		//PowerUps
		public Transform pUpMenu;
		/// <summary>
		/// A card's Id, not its position in this array, picks the Data.action.powerUps entry that
		/// UpdatePowerUpMenu shows on it.
		/// </summary>
		public Card[] PUpsCards;

		public bool isPopUpOn=false;

		/// <summary>
		/// Laid out by UpdateIAPmenu and ScrollReposition; DisableScrollView turns the grid off
		/// shortly after each UpdateIAPmenu layout.
		/// </summary>
		public UIGrid scrollView;
		/// <summary>
		/// Seconds left on the menu-change lock, counted down in real time by Update.
		/// </summary>
		float delay = 0.0f;
		
		void Start ()
		{
			action = this;
		}

		void Update()
		{
			// The countdown uses Time.unscaledDeltaTime, so the lock still ends while
			// Time.timeScale is zero. Clearing happens on the frame after delay first goes below
			// zero: with 0.1 second frames, it takes about four frames to pass zero and one more
			// to clear.
			if (isChangingMenu)
			{
				if (delay < 0.0f)
				{
					delay = 0.0f;
					isChangingMenu = false;
				}
				else
				{
					delay -= Time.unscaledDeltaTime;
				}
			}
		
			// Keeps the character scroll view's x between -0.45 and 0.45 by moving it back by the
			// overshoot. At x 0.6 it moves by -0.15 and lands on 0.45; at -0.5 it moves by 0.05
			// and lands on -0.45.
			if (sViewChar.transform.position.x > .45f)
			{
				sViewChar.MoveAbsolute(new Vector3(-(sViewChar.transform.position.x - .45f ), 0, 0));
			}
		
			if (sViewChar.transform.position.x < -.45f)
			{
				sViewChar.MoveAbsolute(new Vector3(-(sViewChar.transform.position.x + .45f ), 0, 0));
			}
		}

		#region "Char"
		//UpdateCharMenu
		public void UpdateCharMenu(int index)
		{
			// Shows one of three states for the character at index. Unlocked characters get the
			// select button, or the selected marker if they are Data.action.currentChar. Buyable
			// ones get the buy button, coin icon and price. Coming-soon ones get only the static
			// big icon. Name and description use keys built from the index, so index 3 reads
			// shop_char_name3 and shop_char_desc3.
			Character currentChar = Data.action.chars[index];

			charNameLabel.text = Language.Get("shop_char_name" + index, "static_Guis");
			charDescription.text = Language.Get("shop_char_desc" + index, "static_Guis");
		
			// The marker starts hidden and this method shows it again only for the current,
			// unlocked character, so it does not carry over from the previously shown character.
			charSelectedSprite.gameObject.SetActive(false);
			charBigIcon.gameObject.GetComponent<UITexture>().mainTexture = currentChar.bigTexture;
			// Characters not marked coming soon are shown through ShopCharacter, with the big
			// static icon hidden. Coming-soon characters hide the ShopCharacter display, and their
			// icon is switched on in the last branch below.
			if (!currentChar.isCommingSoon)
			{
				charBigIcon.gameObject.SetActive(false);
				ShopCharacter.action.ShowCharacter(index);
			}	
			else
			{
				ShopCharacter.action.HideCharacter();
			}
			if (currentChar.isUnlocked)
			{
				if (Data.action.currentChar == index)
				{
					charSelectButton.gameObject.SetActive(false);
					charSelectedSprite.gameObject.SetActive(true);
				}
				else
				{
					charSelectButton.gameObject.SetActive(true);
					charSelectedSprite.gameObject.SetActive(false);
				}

				charBuyButton.gameObject.SetActive(false);
				charPrice.gameObject.SetActive(false);
				charCoinIcon.gameObject.SetActive(false);

			}
			else if (!currentChar.isCommingSoon)
			{
				charBuyButton.gameObject.SetActive(true);
				charSelectButton.gameObject.SetActive(false);
				charPrice.gameObject.SetActive(true);
				charCoinIcon.gameObject.SetActive(true);
				// Uses the current culture's group-separated format: 12500 becomes 12,500 in an
				// English culture, and 0 stays 0.
				charPrice.text = Data.action.chars[index].price.ToString("#,##0");
			}
			else
			{
				charBuyButton.gameObject.SetActive(false);
				charSelectButton.gameObject.SetActive(false);
				charBigIcon.gameObject.SetActive(true);
				charPrice.gameObject.SetActive(false);
				charCoinIcon.gameObject.SetActive(false);
			}
		}

		//UnlockChar
		public void UnlockChar()
		{
			// An equal balance is enough: 500 coins buy a 500-coin character and leave 0. Success
			// is checked against the highlighted character's price.
			if (Data.action.totalCoins >= Data.action.chars[higlightedChar].price)
			{
				
				FlurryController.instance.LogEvent(FlurryEventType._CHARACTER_TRIGGER_BUY_COIN_CONFIRM.ToString());
				
				// The buy controls hide and the selected marker shows immediately, before the
				// unlock itself happens in the countdown callback.
				charPrice.gameObject.SetActive(false);
				charBuyButton.gameObject.SetActive(false);
				charSelectedSprite.gameObject.SetActive(true);


				// The coins are taken right away; the unlock, save and UI refresh happen when the
				// countdown finishes, for the character highlighted at the tap, even if the
				// highlight moves on before then.
				int charIndex = higlightedChar;
				Data.action.totalCoins -= Data.action.chars[charIndex].price;
				// The coroutine is owned by GameManager.action rather than the shop, and it
				// animates coinLabeltotal by the negative price, for example -500. In the
				// callback, coins are clamped at zero, then the character becomes current and is
				// passed to PlayerController.instance.InitChar before the local and ParseBackend
				// saves.
				GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.coinLabeltotal, -Data.action.chars[charIndex].price,
					() =>
					{
						if (Data.action.totalCoins < 0)
						{
							Data.action.totalCoins = 0;
						}

						Data.action.chars[charIndex].isUnlocked = true;

						Data.action.currentChar = charIndex;
						PlayerController.instance.InitChar(Data.action.currentChar);

						GameManager.action.TakeInitScreen();
						Data.action.SaveDataToPlayerPrefs();
						Data.action.SaveChars();
						
						ParseBackend.instance.SaveData();

						GameManager.action.UpdateGameGui();
						GameManager.action.UpdateNumberOfItemsUserCanBuy();
					}
				));

				GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
				SfxManager.action.PlaySound(54);
				SfxManager.action.PlaySound(62);
				
			}
			else
			{
				// On a shortfall the goodies tab is requested, its list is dragged back to the
				// start and the popup is shown. MenuSelect does nothing while the menu-change lock
				// is set, so within 0.3 seconds of the previous switch only the drag and the popup
				// take effect.
				action.MenuSelect((int)ShopMenus.goodies);
				GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
				action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
				
				FlurryController.instance.LogEvent(FlurryEventType._CHARACTER_TRIGGER_WARNING_NO_COIN.ToString());
			}

			// Runs on both paths, whether the coins were taken or the shortfall was handled.
			GameManager.action.UpdateNumberOfItemsUserCanBuy();

		}

		public void SelectCharFromButton(int direction)
		{
			// Steps the highlight by direction: from 2 with -1 it goes to 1. A step outside 0 to
			// CharButtons.Length - 1 does nothing, so the ends do not wrap around.
			int nextIndex = higlightedChar + direction;

			if (nextIndex < 0 || nextIndex >= CharButtons.Length)
			{
				return;
			}

			// A simulated click on the neighbour's button sends the step through the same handler
			// as a real tap.
			CharButtons[nextIndex].gameObject.GetComponent<ShopCharButton>().SimulateOnClick();
		}
		#endregion

		#region "Weapon"
		//UpdateWepMenu
		public void UpdateWepMenu()
		{
			// Called first so that the isUnlocked values read below are the ones
			// CheckWeaponUnlocked leaves.
			Data.action.CheckWeaponUnlocked();
		
			// Card i shows Data.action.weapons[i] with the keys shop_wep_name_i and
			// shop_wep_desc_i, so weaponsCards must not be longer than weapons. The equipped
			// marker is cleared on every card.
			for (int i = 0; i < weaponsCards.Length; i++)
			{
				Card currentCard = weaponsCards[i];

				currentCard.name.text = Language.Get("shop_wep_name_" + i, "static_Guis");
				currentCard.description.text = Language.Get("shop_wep_desc_" + i, "static_Guis");
				currentCard.iconItem.spriteName = Data.action.weapons[i].iconName;
				currentCard.weaponEquiped.SetActive(false);
			
				// A weapon is still upgradable while its level is below the number of upgrade
				// prices. With 5 prices, levels 0 to 4 show the upgrade or lock controls, and
				// level 5 takes the last branch, where those buttons are all hidden.
				if (Data.action.weapons[i].level < Data.action.weapons[i].upgradePrice.Length)
				{
					
					if (Data.action.weapons[i].isUnlocked)
					{
						currentCard.startGO.gameObject.SetActive(true);
						currentCard.buyButton.gameObject.SetActive(false);
						currentCard.upgradeButtonCenter.gameObject.SetActive(true);
						currentCard.upgradeButton.gameObject.SetActive(false);
						currentCard.equipButton.gameObject.SetActive(false);
						currentCard.equipCenter.gameObject.SetActive(false);
					}
					else
					{
						currentCard.startGO.gameObject.SetActive(false);
						currentCard.buyButton.gameObject.SetActive(false);
						currentCard.upgradeButtonCenter.gameObject.SetActive(false);
						currentCard.upgradeButton.gameObject.SetActive(false);
						currentCard.equipButton.gameObject.SetActive(false);
						currentCard.equipCenter.gameObject.SetActive(true);
					
						// The locked text is the localised prefix, a space, then the level taken
						// from weaponUnlockLevel[i].
						currentCard.localizatedPrice.text = Language.Get("Shop_weapon_locked","static_Guis") + " " +Data.action.weaponUnlockLevel[i];
					}

				}
				else
				{
					currentCard.buyButton.gameObject.SetActive(false);
					currentCard.upgradeButton.gameObject.SetActive(false);
					currentCard.equipButton.gameObject.SetActive(false);
					currentCard.upgradeButtonCenter.gameObject.SetActive(false);
					currentCard.equipCenter.gameObject.SetActive(false);
				}

				//Update stars
				for (int n = 0; n < currentCard.stars.stars.Length; n++)
				{
					if (Data.action.weapons[i].level >= n+1)
					{
						currentCard.stars.stars[n].spriteName = "6upgrade";
					}
					else
					{
						currentCard.stars.stars[n].spriteName = string.Empty;
					}
				}
			}		
		}
		#endregion

		#region "IAP"

		/// <summary>
		/// WaitForSeconds follows Time.timeScale, so with a scale of zero the grid is not turned
		/// off.
		/// </summary>
		IEnumerator DisableScrollView()
		{
			yield return new WaitForSeconds(0.1f);
			scrollView.enabled = false;
		}

		/// <summary>
		/// This splits a store price string into its currency, before or after the number and of
		/// any length, and the number: "USD0.99", "$0.99" and "0,99 EUR" give "USD" and "0.99",
		/// "$" and "0.99", "EUR" and "0,99". A string with no digit is all currency.
		/// </summary>
		string[] SeperateCurency(string text)
		{
			string[] tempArray = new string[2];
			// The amount is the first run that starts and ends on a digit, with digits, dots,
			// commas or whitespace in between. Only that run is removed, so "1 234,56 €" gives "€"
			// and "1 234,56". With no digit, the failed match has index 0 and length 0, so Remove
			// takes nothing.
			Match amount = Regex.Match(text, @"\d(?:[\d.,\s]*\d)?");
			tempArray[0] = text.Remove(amount.Index, amount.Length).Trim();
			tempArray[1] = amount.Value;

			return tempArray;
		}

		public void ScrollReposition()
		{
			scrollView.Reposition();
		}
	
		//UpdateIAPmenu
		public void UpdateIAPmenu()
		{
			// Enables the grid and hides cards that no longer apply. It then localises the titles,
			// lays out the grid and schedules DisableScrollView. Store prices are applied once per
			// download, and finally every card is named from IAP_Manager.action.buyableItems.
			Debug.Log("Update IAP Menu");

			scrollView.enabled = true;
		
			// The watch-video card is visible only while Adds reports a cached video reward.
			if (Adds.instance.isVideoRewardCached) {
				playVDO_Card.SetActive(true);
			} else {
				playVDO_Card.SetActive(false);
			}
		
			Debug.Log("Data.action.isDoubleCoins" + Data.action.isDoubleCoins);
			Debug.Log("Data.action.isRemoveAdds" + Data.action.isRemoveAdds);
		
			// This method only ever hides cards 0 and 1 and the like items; it never shows them
			// again.
			if(Data.action.isDoubleCoins)
				IAPcards[0].gameObject.SetActive(false);
		
			if(Data.action.isRemoveAdds)
				IAPcards[1].gameObject.SetActive(false);

			if(Data.action.fb_zombie_liked)
				FB_like_items[0].SetActive(false);
		
			if(Data.action.fb_garnovia_liked)
				FB_like_items[1].SetActive(false);
		
			// Each of these objects must have a child named TITLE for the lookup to succeed.
			FB_like_items[0].transform.Find("TITLE").GetComponent<UILabel>().text = Language.Get("fb_like_zr_page", "static_Guis");
			FB_like_items[1].transform.Find("TITLE").GetComponent<UILabel>().text = Language.Get("fb_like_garnovia_page", "static_Guis");
			playVDO_Card.transform.Find("TITLE").GetComponent<UILabel>().text = Language.Get("watch_video", "static_Guis");
		
			scrollView.Reposition();
		
			// Stopping by name before starting leaves only the newest scheduled disable pending.
			// String-based StopCoroutine only matches coroutines that were also started by name,
			// as they are here.
			StopCoroutine("DisableScrollView");
			StartCoroutine("DisableScrollView");
		
			// Prices are written only when IAP_Manager has set listDownloaded, and the flag is
			// cleared afterwards, so later calls keep the labels already written.
			if (IAP_Manager.listDownloaded)
			{
				foreach (GoogleSkuInfo info in IAP_Manager.itemsInfo)
				{
	
					for (int i = 0; i < IAP_Manager.action.iapItems.Length; i++)
					{
						// A SKU whose productId matches iapItems[i] writes into IAPcards[i], so
						// the two arrays must share index order. SKUs that match nothing are
						// skipped.
						if (info.productId == IAP_Manager.action.iapItems[i].id)
						{
							string[] curencyPrice = SeperateCurency(info.price);
					
							IAPcards[i].localizatedCurency.text = curencyPrice[0];
							IAPcards[i].localizatedPrice.text = curencyPrice[1];

							// A promo above zero shows the special-offer banner, found two parents
							// above its text, shows for example promo 30 as "- 30%", and tints the
							// card blue. Otherwise the banner hides and the background returns to
							// white.
							if (IAP_Manager.action.iapItems[i].promo > 0)
							{
								IAPcards[i].promoText.text = "- " + IAP_Manager.action.iapItems[i].promo + "%";
								IAPcards[i].specialOffferText.transform.parent.parent.gameObject.SetActive(true);
								IAPcards[i].specialOffferText.text = Language.Get("special_offer", "static_Guis");
								IAPcards[i].background.color = new Color(.2f, .7f, 1);
							}
							else
							{
								IAPcards[i].specialOffferText.transform.parent.parent.gameObject.SetActive(false);
								IAPcards[i].background.color = Color.white;
							}

						}
					
					}
	
				}
				IAP_Manager.listDownloaded = false;
			}
		
	
			// Card i takes its icon, name and description from buyableItems[i]. Coin items get an
			// amount-and-coin name, so amount 1500 reads "1,500 " followed by the localised word;
			// cards 0 and 1 have their names replaced. Other items get the energy wording and show
			// their coin price in priceMini when the card has one.
			for (int i = 0; i < IAPcards.Length; i++)
			{
				Card currentCard = IAPcards[i];

				currentCard.name.text = IAP_Manager.action.buyableItems[i].name;
				currentCard.description.text = IAP_Manager.action.buyableItems[i].description;
				currentCard.iconItem.spriteName = IAP_Manager.action.buyableItems[i].iconName;
			
				if (IAP_Manager.action.buyableItems[i].isIAP)
				{
					currentCard.name.text = IAP_Manager.action.buyableItems[i].amount.ToString("#,##0") + " " + Language.Get("shop_IAP_coin_name", "static_Guis");
					currentCard.description.text = IAP_Manager.action.buyableItems[i].description + " " + Language.Get("shop_IAP_coin_descr", "static_Guis");

					if (i == 0)
					{
						currentCard.name.text = Language.Get("double_coins","static_Guis");
					}
					else if (i == 1)
					{
						currentCard.name.text = Language.Get("remove_adds","static_Guis");
					}
				}
				else
				{
					if (currentCard.priceMini != null)
					{
						currentCard.priceMini.text = IAP_Manager.action.buyableItems[i].price.ToString("#,##0");
					}

					currentCard.name.text = IAP_Manager.action.buyableItems[i].amount.ToString("#,##0") + " " + Language.Get("shop_IAP_energy_name", "static_Guis");
					currentCard.description.text = IAP_Manager.action.buyableItems[i].description + " " + Language.Get("shop_IAP_energy_descr", "static_Guis");
				}

			}
		}
	
		#endregion

		#region "PowerUp"
		//UpdatePowerUpMenu
		void UpdatePowerUpMenu()
		{
			// Locked entries show only the lock panel. Per-unit items show the buy button and
			// their price. All others show stars, startGO, and the upgrade button while their
			// level is below 6.
			for (int i = 0; i < PUpsCards.Length; i++)
			{
				int currentPowerIndex = PUpsCards[i].Id;
				Card currentCard = PUpsCards[i];

				currentCard.name.text = Language.Get("shop_Pup_name_" + currentPowerIndex, "static_Guis");
				currentCard.description.text = Language.Get("shop_Pup_desc_" + currentPowerIndex, "static_Guis");
				currentCard.iconItem.spriteName = Data.action.powerUps[currentPowerIndex].iconName;

				if (Data.action.powerUps[currentPowerIndex].isLocked)
				{        
					currentCard.equipCenter.gameObject.SetActive(true);
					currentCard.upgradeButtonCenter.gameObject.SetActive(false);
					currentCard.buyButton.gameObject.SetActive(false);
					currentCard.startGO.gameObject.SetActive(false);

				}
				else
				{
					currentCard.equipCenter.gameObject.SetActive(false);
				
					if (Data.action.powerUps[currentPowerIndex].isPurchase)
					{
						currentCard.buyButton.gameObject.SetActive(true);
						currentCard.upgradeButtonCenter.gameObject.SetActive(false);
						currentCard.startGO.gameObject.SetActive(false);
					
						if (currentCard.priceMini != null)
						{
							currentCard.priceMini.text = Data.action.powerUps[currentPowerIndex].price.ToString();
						}
					
						// For entry 9, the buy button also hides when one more purchase would
						// exceed Data.action.ammoCap. Ammo 80 plus amount 30 makes 110, which is
						// above a cap of 100, so it hides; 70 plus 30 equals 100, so it stays.
						if (currentPowerIndex == 9)
						{
							if (Data.action.ammo + Data.action.powerUps[currentPowerIndex].amount > Data.action.ammoCap)
							{
								currentCard.buyButton.gameObject.SetActive(false);
								currentCard.upgradeButtonCenter.gameObject.SetActive(false);
								currentCard.startGO.gameObject.SetActive(false);
							}
						}

					}
					else
					{
						// Stars are set only in this branch, so locked and per-unit cards keep
						// whatever stars they had before.
						for (int n = 0; n < currentCard.stars.stars.Length; n++)
						{
							if (Data.action.powerUps[currentPowerIndex].level >= n+1)
							{
								currentCard.stars.stars[n].spriteName = "6upgrade";
							}
							else
							{
								currentCard.stars.stars[n].spriteName = string.Empty;
							}
						}
					
						currentCard.buyButton.gameObject.SetActive(false);
					
						if ( Data.action.powerUps[currentPowerIndex].level < 6)
						{
							currentCard.upgradeButtonCenter.gameObject.SetActive(true);
						}
						else
						{
							currentCard.upgradeButtonCenter.gameObject.SetActive(false);
						}

						currentCard.startGO.gameObject.SetActive(true);
					}
				


				}

			}
		}
		#endregion

		public void MenuSelect (int index)
		{
			// Calls made within 0.3 seconds of the last switch are dropped.
			if (isChangingMenu)
			{
				return;
			}
		
			// The tab being left is closed first. Weapons and character go through
			// GameManager.ClosePopUp, with character also hiding ShopCharacter, while goodies and
			// power-ups are simply deactivated. Selecting the tab that is already open closes it
			// and opens it again.
			if (currentMenu == (int)ShopMenus.weapons)
			{
				GameManager.action.ClosePopUp(wepMenu);
			}
		
			if (currentMenu == (int)ShopMenus.character)
			{
				ShopCharacter.action.HideCharacter();
				GameManager.action.ClosePopUp(charMenu);
			}
		
			if (currentMenu == (int)ShopMenus.goodies)
			{
				IAPmenu.gameObject.SetActive(false);
			}
		
			if (currentMenu == (int)ShopMenus.powerUps)
			{
				pUpMenu.gameObject.SetActive(false);
			}
		
			currentMenu = index;

			Debug.Log("Current Menu Index: "+ index);

			// Both button arrays are indexed by ShopMenus value and must be the same length. Every
			// tab is switched to its inactive look, then the chosen one is swapped back to normal.
			for (int i = 0; i < buttonsBottomNormal.Length; i++)
			{
				buttonsBottomNormal[i].gameObject.SetActive(false);
				buttonsBottomInactive[i].gameObject.SetActive(true);
			}

			buttonsBottomInactive[index].gameObject.SetActive(false);
			buttonsBottomNormal[index].gameObject.SetActive(true);

			// Weapons
			if (index == (int)ShopMenus.weapons)
			{
				GameManager.action.ShowPopUp(wepMenu);
				UpdateWepMenu();
				isChangingMenu = true;
			}
		
			//Character
			if (index == (int)ShopMenus.character)
			{
				// The character tab opens on Data.action.currentChar and simulates a click on that
				// character's button, so the panel follows the same path as a tap.
				GameManager.action.ShowPopUp(charMenu);
				ShopCharacter.action.ShowCharacter(Data.action.currentChar);
				CharButtons[Data.action.currentChar].gameObject.GetComponent<ShopCharButton>().SimulateOnClick();
				isChangingMenu = true;
			}
		
			//IAP
			if (index == (int)ShopMenus.goodies)
			{
				IAPmenu.gameObject.SetActive(true);
				UpdateIAPmenu();
				isChangingMenu = true;
			}
		
			//PowerUps
			if (index == (int)ShopMenus.powerUps)
			{
				pUpMenu.gameObject.SetActive(true);
				UpdatePowerUpMenu();
				isChangingMenu = true;
			}
		}
	
		//ShowShopPopUp
		public void ShowShopPopUp(int itemIndex)
		{
			// Stores the item for BuyItem and UpgradeItem, and resets the stats font to 54 before
			// a branch below may shrink it.
			isPopUpOn=true;
			currentItem = itemIndex;
			PopStatsLabel.fontSize = 54;
		
			if (currentMenu == (int)ShopMenus.weapons)
			{
				Weapon currentWeapon = Data.action.weapons[itemIndex];
			
				// A fully upgraded weapon opens no popup, although currentItem and isPopUpOn have
				// already been set.
				if (currentWeapon.level < Data.action.weapons[itemIndex].upgradePrice.Length)
				{
					GameManager.action.ShowPopUpGroup(GameManager.action.shopPopupGuis);
				
					PopIcon.mainTexture = currentWeapon.iconNamePopUp;

					//Update stars
					for (int n = 0; n < popStars.stars.Length; n++)
					{
						if (Data.action.weapons[itemIndex].level >= n + 1)
						{
							popStars.stars[n].spriteName = "6upgrade";
						}
						else
						{
							popStars.stars[n].spriteName = string.Empty;
						}
					}
				
					if (currentWeapon.isUnlocked)
					{
						popUpCurrencyIcon.spriteName = "ACoinIcon";
						BuyButton.gameObject.SetActive(false);
						UpgradeButton.gameObject.SetActive(true);
						// The upgrade price is the entry at the current level, so level 1 reads
						// upgradePrice[1].
						PopPrice.text = currentWeapon.upgradePrice[currentWeapon.level].ToString("#,##0");
						PopItemName.text = Language.Get("shop_wep_name_" + itemIndex , "static_Guis");
						FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_UPGRADEOPEN.ToString(),new Dictionary<string, string>(){{"type",currentWeapon.name}});

                        // The weapon name picks both the format key and the font size; 41 is used
                        // for the six-value texts. Each text pairs this level's values with the
                        // next level's, so at level 1 it reads indexes 1 and 2. Since level can
                        // reach upgradePrice.Length - 1, each bonus array needs one more entry
                        // than upgradePrice.
                        if (currentWeapon.name == "OLD FAITHFUL")
                        {
                            PopStatsLabel.fontSize = 54;
                            PopStatsLabel.text = 
											string.Format(Language.Get("shop_wep_desc_detail_" + currentWeapon.name, "static_Guis"), currentWeapon.rangeBonus[currentWeapon.level],
												currentWeapon.rangeBonus[currentWeapon.level + 1],
												currentWeapon.dmgBonus[currentWeapon.level],
												currentWeapon.dmgBonus[currentWeapon.level + 1]);
                        }
                        else if (currentWeapon.name == "EAGLE EYE")
                        {
                            PopStatsLabel.fontSize = 41;
                            PopStatsLabel.text = 
											string.Format(Language.Get("shop_wep_desc_detail_" + currentWeapon.name, "static_Guis"),
												currentWeapon.rangeBonus[currentWeapon.level].ToString("#"),
												currentWeapon.rangeBonus[currentWeapon.level + 1].ToString("#"),
												currentWeapon.timeBonus[currentWeapon.level],
												currentWeapon.timeBonus[currentWeapon.level + 1],
												currentWeapon.dmgBonus[currentWeapon.level],
                                                currentWeapon.dmgBonus[currentWeapon.level + 1]);
                        }
                        else if (currentWeapon.name == "BULLDOZER")
                        {
                            PopStatsLabel.fontSize = 54;
                            PopStatsLabel.text =
											string.Format(Language.Get("shop_wep_desc_detail_" + currentWeapon.name, "static_Guis"),
												currentWeapon.timeBonus[currentWeapon.level],
												currentWeapon.timeBonus[currentWeapon.level + 1]);
                        }
                        else if (currentWeapon.name == "SHOW STOPPER")
                        {
                            PopStatsLabel.fontSize = 41;
                            PopStatsLabel.text =
											string.Format(Language.Get("shop_wep_desc_detail_" + currentWeapon.name, "static_Guis"),
												currentWeapon.rangeBonus[currentWeapon.level].ToString("#"),
												currentWeapon.rangeBonus[currentWeapon.level + 1].ToString("#"),
												currentWeapon.timeBonus[currentWeapon.level],
												currentWeapon.timeBonus[currentWeapon.level + 1],
												currentWeapon.dmgBonus[currentWeapon.level],
												currentWeapon.dmgBonus[currentWeapon.level + 1]);
                        }
                        else 
                        {
                            Debug.Log("Unidentified weapon. Please fix the store!");
                        }
                    }
					else
					{
						popUpCurrencyIcon.spriteName = "ACoinIcon";
						BuyButton.gameObject.SetActive(true);
						UpgradeButton.gameObject.SetActive(false);
						PopPrice.text = currentWeapon.price.ToString("#,##0");
						PopItemName.text = Language.Get("shop_wep_name_" + itemIndex, "static_Guis");
                        PopStatsLabel.text = Language.Get("shop_wep_desc_" + itemIndex, "static_Guis");
                    }
				
				}
			}
		
			if (currentMenu == (int)ShopMenus.powerUps)
			{
				// Analytics label: the four enum items use fixed labels, and any other index uses
				// the power-up's own name.
				string type = string.Empty;
				switch (currentItem)
				{
				case (int)PowerUpTypes.ammoBelt:
					type = "Ammo Belt";
				               	break;
				case (int)PowerUpTypes.startBoost:
					type = "StartBoost1";
				               	break;
				case (int)PowerUpTypes.nukeSmall:
					type = "Nuke1";
				               	break;
				case (int)PowerUpTypes.nukeBig:
					type = "Nuke10";
				               	break;
				default:
					type = Data.action.powerUps[currentItem].name;
				               	break;
				}
			
				FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEOPEN.ToString(),new Dictionary<string, string>(){{"type",type}});

				//Update stars
				for (int n = 0; n < popStars.stars.Length; n++)
				{
					if (Data.action.powerUps[itemIndex].level >= n + 1)
					{
						popStars.stars[n].spriteName = "6upgrade";
					}
					else
					{
						popStars.stars[n].spriteName = string.Empty;
					}
				}
			
				PowerUp currentPowerUp = Data.action.powerUps[itemIndex];
			
				PopIcon.mainTexture = currentPowerUp.iconNamePopUp;
			
				PopItemName.text = Language.Get("shop_Pup_name_" + itemIndex, "static_Guis");
				popUpCurrencyIcon.spriteName = "ACoinIcon";

				// Locked and per-unit items both show the buy button with the base price and the
				// plain description. The rest show the upgrade button, the price of the next step
				// and the bonus that step gives.
				if (currentPowerUp.isLocked)
				{
					popStartGO.gameObject.SetActive(false);
					BuyButton.gameObject.SetActive(true);
					UpgradeButton.gameObject.SetActive(false);

					PopPrice.text = currentPowerUp.price.ToString("#,##0");
					PopStatsLabel.text = Language.Get("shop_Pup_desc_" + itemIndex, "static_Guis");
				}
				else if (currentPowerUp.isPurchase)
				{
					popStartGO.gameObject.SetActive(false);
					UpgradeButton.gameObject.SetActive(false);
					BuyButton.gameObject.SetActive(true);

					PopPrice.text = currentPowerUp.price.ToString("#,##0");
					PopStatsLabel.text = Language.Get("shop_Pup_desc_" + itemIndex, "static_Guis");
				}
				else
				{
					popStartGO.gameObject.SetActive(true);
					UpgradeButton.gameObject.SetActive(true);
					BuyButton.gameObject.SetActive(false);

					// At level 2 the price is upgradePrice[2] and the text shows bonus[3], the
					// value the item will have after upgrading.
					PopPrice.text = currentPowerUp.upgradePrice[currentPowerUp.level].ToString("#,##0");

					// Entry 18's text has a second placeholder, filled from
					// Data.action.CrazyRideDelayBonus at the same next level.
					if (itemIndex != 18)
					{
						PopStatsLabel.text = string.Format(Language.Get("shop_Pup_desc_detail_" + itemIndex, "static_Guis"), currentPowerUp.bonus[currentPowerUp.level + 1].ToString());
					}
					else
					{
						PopStatsLabel.text = string.Format(Language.Get("shop_Pup_desc_detail_" + itemIndex, "static_Guis"), currentPowerUp.bonus[currentPowerUp.level + 1].ToString(), Data.action.CrazyRideDelayBonus[currentPowerUp.level + 1].ToString());
					}
				}
						
				// This popup is shown after its fields are set, whereas the weapon popup is opened
				// before they are filled.
				GameManager.action.ShowPopUpGroup(GameManager.action.shopPopupGuis);
			}
		
			if (currentMenu == (int)ShopMenus.goodies)
			{
				FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_BUYATTEMPT.ToString(), new Dictionary<string, string>() { { "type", IAP_Manager.action.buyableItems[itemIndex].name } });

				// The goodies popup uses the energy wording. An empty description leaves the stats
				// blank rather than showing the suffix on its own.
				ShopItem currentIAPItem = IAP_Manager.action.buyableItems[itemIndex];
				GameManager.action.ShowPopUpGroup(GameManager.action.shopPopupGuis);
			
				PopIcon.mainTexture = currentIAPItem.iconNamePopUp;
				popUpCurrencyIcon.spriteName = "ACoinIcon";
				
			
				BuyButton.gameObject.SetActive(true);
				UpgradeButton.gameObject.SetActive(false);
				popStartGO.gameObject.SetActive(false);
				PopItemName.text = IAP_Manager.action.buyableItems[itemIndex].amount.ToString("#,##0") + " " + Language.Get("shop_IAP_energy_name", "static_Guis");
				
				if (IAP_Manager.action.buyableItems[itemIndex].description != string.Empty)
				{
					PopStatsLabel.text = IAP_Manager.action.buyableItems[itemIndex].description + " " + Language.Get("shop_IAP_energy_descr", "static_Guis");
				}
				else
				{
					PopStatsLabel.text = string.Empty;
				}

				PopPrice.text = currentIAPItem.price.ToString("#,##0");
			}
	    }
	
		//BuyItem
		public void BuyItem()
		{
			// A balance equal to the price is enough. A locked item is unlocked, and only per-unit
			// items also grant stock.
			if (currentMenu == (int)ShopMenus.powerUps)
			{
				if (Data.action.totalCoins >= Data.action.powerUps[currentItem].price)
				{
					if (Data.action.powerUps[currentItem].isLocked)
					{
						Data.action.powerUps[currentItem].isLocked = false;
					}
					
					if (Data.action.powerUps[currentItem].isPurchase)
					{
						// Index 0 and index 1 each raise a counter by one. startBoost adds one
						// boost, nukeSmall adds one nuke and nukeBig adds ten. Any other per-unit
						// item adds its amount to ammo.
						if (currentItem == 0)
						{
							Data.action.nOfmounts += 1;
						}
						else if (currentItem == 1)
						{
							Data.action.nOfHeadStarts += 1;
						}
						else if (currentItem == (int)PowerUpTypes.startBoost)
						{
							Data.action.AddBoost(1);
							FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>() {{"type", "StartBoost1"}, {"success", "true"}});
						}
						else if (currentItem == (int)PowerUpTypes.nukeSmall)
						{
							Data.action.AddNuke(1);
							FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>() {{"type", "Nuke1"}, {"success", "true"}});
						}
						else if (currentItem == (int)PowerUpTypes.nukeBig)
						{
							Data.action.AddNuke(10);
							FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>() {{"type", "Nuke10"}, {"success", "true"}});
						}
						else
						{
							Data.action.ammo += Data.action.powerUps[currentItem].amount;
							FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>() {{"type", Data.action.powerUps[currentItem].name}, {"success", "true"}});
						}
					}
					
					// The base price is taken on every power-up purchase, including a pure unlock.
					// The total is then clamped at zero and saved locally, with the power-ups and
					// to ParseBackend, before the cards are redrawn.
					Data.action.totalCoins -= Data.action.powerUps[currentItem].price;
					
					print("buy ");
					
					GameManager.action.UpdateNumberOfItemsUserCanBuy();
					
					if (Data.action.totalCoins < 0)
					{
						Data.action.totalCoins = 0;
					}
					Data.action.SaveDataToPlayerPrefs();
					Data.action.SavePowerUps();
					ParseBackend.instance.SaveData();
					
					UpdatePowerUpMenu();
					
					// The countdown animates the label by the negative price and refreshes the GUI
					// only when it finishes.
					GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.coinLabeltotal, -Data.action.powerUps[currentItem].price,
					                                                                    () =>
					                                                                    {
						GameManager.action.UpdateGameGui();
					}
					                                                                    ));

					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					SfxManager.action.PlaySound(62);
				}
				else{
					// On a shortfall the popup closes, goodies is requested with its list dragged
					// to the start, and the not-enough-money popup is shown.
					FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>{{"type", "none"}, {"success","false"}});
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					action.MenuSelect((int)ShopMenus.goodies);
					IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
					GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
				}
			}
			else if (currentMenu == (int)ShopMenus.weapons)
			{
				// Buying deducts the price and unlocks the weapon without touching its level, so
				// the next popup offers the upgrade price at the current level.
				if (Data.action.totalCoins >= Data.action.weapons[currentItem].price)
				{
					Data.action.totalCoins -= Data.action.weapons[currentItem].price;
					Data.action.weapons[currentItem].isUnlocked = true;
					Data.action.SaveDataToPlayerPrefs();
					Data.action.SaveWeapons();
					ParseBackend.instance.SaveData();
					UpdateWepMenu();
				
					GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.coinLabeltotal, -Data.action.weapons[currentItem].price,
					                                                                    () =>
					                                                                    {
						GameManager.action.UpdateGameGui();
					}
					                                                                    ));
				
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					SfxManager.action.PlaySound(62);
				}
				else
				{
					FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TRIGGER_WARNINGNOCOINS.ToString());
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					action.MenuSelect((int)ShopMenus.goodies);
					action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
					GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
				}
			}
			else if (currentMenu == (int)ShopMenus.goodies)
			{
				// Converts coins into tokens. With 1,200 coins and a 500-coin item of amount 5,
				// coins become 700 and totalTokens rises by 5. This path does not run the coin
				// countdown.
				if (Data.action.totalCoins >= IAP_Manager.action.buyableItems[currentItem].price)
				{
					Data.action.totalCoins -= IAP_Manager.action.buyableItems[currentItem].price;
					
					GameManager.action.UpdateNumberOfItemsUserCanBuy();
					
					if (Data.action.totalCoins < 0)
					{
						Data.action.totalCoins = 0;
					}
					
					FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_BUYOK.ToString());
					
					Data.action.totalTokens += IAP_Manager.action.buyableItems[currentItem].amount;
					Data.action.SaveDataToPlayerPrefs();
					ParseBackend.instance.SaveData();
					GameManager.action.UpdateGameGui();
					
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					
					SfxManager.action.PlaySound(62);
				}
				else
				{
					// The event records the item name, the coin total and the seconds since
					// startup. This shortfall path leaves the goodies tab in place.
					FlurryController.instance.LogEvent(FlurryEventType._GOODIES_TRIGGER_WARNING_NO_COIN.ToString(), new Dictionary<string, string>() { { "Item Name", IAP_Manager.action.buyableItems[currentItem].name }, {"Total Player Coins", Data.action.totalCoins.ToString() }, {"Time since Startup", Time.realtimeSinceStartup.ToString() }  });
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
					GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
				}
			}
		}
	
		//UpgradeItem
		public void UpgradeItem()
		{
			if (currentMenu == (int)ShopMenus.powerUps)
			{
				// The price is upgradePrice at the current level. The popup closes and the star at
				// the current level index animates first: at level 2 that is stars[2], the star
				// that is lit once level reaches 3.
				if (Data.action.totalCoins >= Data.action.powerUps[currentItem].upgradePrice[Data.action.powerUps[currentItem].level])
				{
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					PUpsCards[currentItem].stars.stars[Data.action.powerUps[currentItem].level].GetComponent<UITweener>().ResetToBeginning();
					PUpsCards[currentItem].stars.stars[Data.action.powerUps[currentItem].level].GetComponent<UITweener>().PlayForward();

					// SaveDataToPlayerPrefs is called before the level rises, and SavePowerUps
					// after it.
					Data.action.totalCoins -= Data.action.powerUps[currentItem].upgradePrice[Data.action.powerUps[currentItem].level];
					Data.action.SaveDataToPlayerPrefs();
					Data.action.powerUps[currentItem].level += 1;
					Data.action.SavePowerUps();
					ParseBackend.instance.SaveData();
					UpdatePowerUpMenu();
				
					GameManager.action.UpdateNumberOfItemsUserCanBuy();
				
				
					// Upgrading the ammo belt recalculates the cap and refills ammo to the new
					// cap.
					if (currentItem == (int)PowerUpTypes.ammoBelt)
					{
						Data.action.UpdateAmmoCap();
						Data.action.ammo = Data.action.ammoCap;
						GameManager.action.UpdateGameGui();
					}
				
					// The level has already risen, so level - 1 reads the price just paid: going
					// from level 2 to 3, that is upgradePrice[2].
					GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.coinLabeltotal, -Data.action.powerUps[currentItem].upgradePrice[Data.action.powerUps[currentItem].level - 1],
					                                                                    () =>
					                                                                    {
						if (Data.action.totalCoins < 0)
						{
							Data.action.totalCoins = 0;
						}
						GameManager.action.UpdateGameGui();
					}
					                                                                    ));

					SfxManager.action.PlaySound(62);

					FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>{{"type", Data.action.powerUps[currentItem].name.ToString()}, {"success", "true"}});
				}
				else
				{
					GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
					action.MenuSelect((int)ShopMenus.goodies);
					action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
					GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
					
					FlurryController.instance.LogEvent(FlurryEventType.POWERUPS_TRIGGER_UPGRADENOCOINS.ToString(), new Dictionary<string, string>{{"type", Data.action.powerUps[currentItem].name.ToString()}});

				}
			}
			else if (currentMenu == (int)ShopMenus.weapons)
			{
				// A Unity object converts to false when it is null or destroyed, so without
				// Data.action the weapon upgrade does nothing.
				if (Data.action)
				{
					// As with power-ups, a balance equal to upgradePrice at the current level is
					// enough.
					if (Data.action.totalCoins >= Data.action.weapons[currentItem].upgradePrice[Data.action.weapons[currentItem].level])
					{
						GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);

						if (Data.action.totalCoins < 0)
						{
							Data.action.totalCoins = 0;
						}
						GameManager.action.UpdateGameGui();

						// Animates the star at the current level index, which is the star that
						// becomes lit after this upgrade.
						weaponsCards[currentItem].stars.stars[Data.action.weapons[currentItem].level].GetComponent<UITweener>().ResetToBeginning();
						weaponsCards[currentItem].stars.stars[Data.action.weapons[currentItem].level].GetComponent<UITweener>().PlayForward();

						Data.action.totalCoins -= Data.action.weapons[currentItem].upgradePrice[Data.action.weapons[currentItem].level];
						Data.action.SaveDataToPlayerPrefs();
						// SaveDataToPlayerPrefs is called before the level rises, and SaveWeapons
						// after it.
						Data.action.weapons[currentItem].level += 1;
						Data.action.SaveWeapons();
						ParseBackend.instance.SaveData();

						GameManager.action.UpdateNumberOfItemsUserCanBuy();
						UpdateWepMenu();
						// The level has already risen, so level - 1 reads the price just paid:
						// going from level 1 to 2, that is upgradePrice[1].
						GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.coinLabeltotal, -Data.action.weapons[currentItem].upgradePrice[Data.action.weapons[currentItem].level - 1],
						                                                                    () =>
						                                                                    {
							if (Data.action.totalCoins < 0)
							{
								Data.action.totalCoins = 0;
							}
							GameManager.action.UpdateGameGui();
						}
						                                                                    ));

						SfxManager.action.PlaySound(62);

						FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TAP_UPGRADEATTEMPT.ToString(), new Dictionary<string, string>{{"type", Data.action.weapons[currentItem].name}, {"success", "true"}});
					}
					else
					{
						FlurryController.instance.LogEvent(FlurryEventType.WEAPONS_TRIGGER_WARNINGNOCOINS.ToString(), new Dictionary<string, string>{{"type", Data.action.weapons[currentItem].name}});
						GameManager.action.ClosePopUpGroup(GameManager.action.shopPopupGuis, .3f);
						action.MenuSelect((int)ShopMenus.goodies);
						action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0, 0, false);
						GameManager.action.ShowPopUp(GameManager.action.notEnoughMoney, 3);
					}

				}
			}
			
		}
	}
