/*
 * Runs the no-ammo popup's buttons: when the OK button (Id 1) is enabled it shows a refill price,
 * and a click either pays it in coins to fill the ammo or opens the shop. The cancel button (Id 0)
 * closes the popup and resumes play.
 */
using UnityEngine;

public class BuyAmmoButton : MonoBehaviour {

	public int Id;

	public UILabel NoAmmoLabel;
	public UILabel PriceToRefillLabel;

	/// <summary>
	/// Coin cost per missing bullet; the refill price is this times the gap between capacity and
	/// current ammo.
	/// </summary>
	public int BulletPriceToRefill = 5;

	private int zombiesToKillInNextStage;
	private int currentAmmunition;
	private int ammunitionCapacity;
	private int priceToRefill;
	private int currentCoins;

	// Use this for initialization
	public void OnEnable () {
		if(Id == 1)
		{
			Debug.Log("NoAmmoPopUPEnabled");
			// bossData is indexed with currentMap - 1, so map 1 reads entry 0.
			zombiesToKillInNextStage = BossManager.action.bossData[Data.action.currentMap - 1].zombiesToKillInit;
			currentAmmunition = Data.action.ammo;
			ammunitionCapacity = Data.action.ammoCap;
			// Example: capacity 30, ammo 10 and price 5 give (30 - 10) * 5 = 100 coins.
			priceToRefill = (ammunitionCapacity - currentAmmunition) * BulletPriceToRefill;
			currentCoins = Data.action.totalCoins;

			NoAmmoLabel.text =string.Format(Language.Get("no_ammo_popup_text", "static_Guis"), zombiesToKillInNextStage, currentAmmunition);
			PriceToRefillLabel.text =priceToRefill.ToString();
		}

	}

	void OnClick()
	{
		if(Id == 1) //OK BUTON
		{
			// Uses the price computed when the popup was enabled, not a value recomputed at click
			// time.
			if(Data.action.totalCoins >= priceToRefill)
			{
				Data.action.totalCoins -= priceToRefill;
				if(Data.action.totalCoins < 0) Data.action.totalCoins = 0;

				Data.action.ammo = ammunitionCapacity;
				// Saves the new coin and ammo values locally and to the backend before the popup
				// closes.
				Data.action.SaveDataToPlayerPrefs();
				ParseBackend.instance.SaveData();

				GameManager.action.ClosePopUp(GameManager.action.noAmmoPopUp, 0.3f);

				 GameManager.action.OnTapToPlay(false);

				GameManager.action.UpdateGameGui();
			}
			else
			{
				// Not enough coins: marks that ammo is being bought and opens the shop's goodies
				// menu scrolled to the start.
				GameManager.action.buyingAmmo = true;
				ShopManager.action.MenuSelect((int)ShopManager.ShopMenus.goodies); //open shop menu IAP
				ShopManager.action.IAPmenu.gameObject.GetComponentInChildren<UIScrollView>().SetDragAmount(0.0f,0.0f,false);
				GameManager.action.currentMenu = GameManager.CurrentMenu.shop;
				GameManager.action.UpdateGamePhase();
				GameManager.action.ClosePopUp(GameManager.action.noAmmoPopUp, 0.3f);
			}
		}

		if(Id == 0) //CANCEL BUTON
		{
			 GameManager.action.OnTapToPlay(true);
			GameManager.action.ClosePopUp(GameManager.action.noAmmoPopUp, 0.3f);
			// Clears the buying flag in case an earlier visit to the shop set it.
			GameManager.action.buyingAmmo = false;
		}
	}
}
