/*
 * Runs in-app purchases through the billing plugin. It downloads a product list, maps its ids onto
 * shop items, then queries which products the player owns. Call GetListofIAP first: it initializes
 * billing and starts the download, which ends in QueryInventory, and that restores double coins
 * and remove ads. Purchases go PurchaseItem, then PurchaseSuccess or PurchaseFailed, then
 * PurchaseHandler; any other product id goes through ConsumeItem to ConsumeHandler, which credits
 * coins. Each step subscribes to plugin events before calling the plugin, and its handlers
 * unsubscribe.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class IAP_Manager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts reach the most recently awakened instance as
	/// IAP_Manager.action.
	/// </summary>
	public static IAP_Manager action;
	public string ID;
	/// <summary>
	/// Positions matter: slot 0 is treated as double coins, slot 1 as remove ads, and only slots 1
	/// through 6 can be credited coins on consume.
	/// </summary>
	public ShopItem[] buyableItems;
	public IAP_items[] iapItems;

	bool hasBeenInit;
	/// <summary>
	/// Static, so the last queried product details are shared by every instance; listDownloaded
	/// turns true only once an inventory query succeeds.
	/// </summary>
	public static List<GoogleSkuInfo> itemsInfo = new List<GoogleSkuInfo>();
	public static bool listDownloaded = false;

	void Awake() {
		action = this;
	}

	public void GetListofIAP() {
		InitIAP(ID);
		StartCoroutine("GetListOfIAP");
	}
	
	IEnumerator GetListOfIAP() {
		WWW w = new WWW(System.Environment.GetEnvironmentVariable("SHOP_ITEMS_URL") ?? "https://shop-data.example/shopitems.txt");
		yield return w;
		if (!string.IsNullOrEmpty(w.error)) {
			// Any download error restarts the coroutine, so the download repeats until it
			// succeeds.
			StartCoroutine("GetListOfIAP");
		} else {
			// Strips markup tags and then all whitespace, leaving a semicolon-separated list that
			// alternates product id and promo number.
			string iapData = Regex.Replace(w.text, "<.*?>", string.Empty);
			iapData = Regex.Replace(iapData, "\\s", string.Empty);
			string[] tmp = iapData.Split(';');
			// Example: "coins_a;0;coins_b;5" splits into four parts and gives two items, coins_a
			// with promo 0 and coins_b with promo 5; the loop toggles between id and promo and
			// advances i after each promo.
			iapItems = new IAP_items[tmp.Length/2];
			bool isPromo = false;
			int i = 0;
			
			foreach (string element in tmp) {
				if (isPromo==false) {
					iapItems[i].id = element;
				} else {
					// int.Parse throws on non-numeric text, which ends the coroutine before the
					// inventory query.
					iapItems[i].promo = int.Parse(element);
					i++;
				}
				isPromo = !isPromo;
			}
			
			// Copies ids by position, so buyableItems needs at least as many entries as the
			// downloaded list.
			for (int k=0; k<iapItems.Length; k++) {
				buyableItems[k].productID = iapItems[k].id;
			}
			
			QueryInventory();
		}
	}

	void InitIAP(string Key){
		if (!hasBeenInit) {
			GoogleIAB.init(Key);
		}
		// After the first call, later calls do nothing, even with a different key.
		hasBeenInit = true;
	}

	public void QueryInventory(){
		// Added on each call and removed in QuerySuccess, so one query has one live handler.
		GoogleIABManager.queryInventorySucceededEvent += QuerySuccess;
		string[] s = new string[iapItems.Length];
		for (int i=0; i<iapItems.Length; i++) {
			s[i] = iapItems[i].id;
		}
		GoogleIAB.queryInventory( s );
	}

	public void QuerySuccess(List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skuInfo){
		Debug.Log("Query Inventory Success: ");
		for (int i=0; i<_purchases.Count; i++) {
			print ( _purchases[i].productId + "|" + _purchases[i].purchaseState.ToString() );
		}
		for (int i=0; i<_skuInfo.Count; i++) {
			print (_skuInfo[i].productId);
		}
		listDownloaded = true;
		itemsInfo = new List<GoogleSkuInfo>(_skuInfo);
		GoogleIABManager.queryInventorySucceededEvent -= QuerySuccess;

		// Restores owned purchases: a purchased slot 0 product sets double coins and a purchased
		// slot 1 product sets remove ads. Flags are only set here, never cleared.
		foreach (GooglePurchase data in _purchases) {
			if (data.productId == buyableItems[0].productID && data.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
				Debug.Log("Unlock IAP: " + data.productId);
				Data.action.isDoubleCoins = true;
			}
			if (data.productId == buyableItems[1].productID && data.purchaseState == GooglePurchase.GooglePurchaseState.Purchased){
				Debug.Log("Unlock IAP: " + data.productId);
				Data.action.isRemoveAdds = true;
			}
		}

		ParseBackend.instance.SaveData();
	}

	public void PurchaseItem(int id){
		Debug.Log("Purchase Item ID: " + id);

		// Both outcome handlers remove both subscriptions, so whichever result arrives first ends
		// listening for this purchase.
		GoogleIABManager.purchaseSucceededEvent += PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		
		string itemID = buyableItems[id].productID;
		GoogleIAB.purchaseProduct( itemID );
	}

	void PurchaseSuccess(GooglePurchase _data){
		Debug.Log("Purchase Success: " + _data.productId);

		//unsubcribe 
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
	
		GooglePurchase data = _data;
		PurchaseHandler(true,data.productId);
	}

	void PurchaseFailed( string _data, int val ) {
		Debug.Log("Purchase Failed: " + _data + "|" + val);
		Flurry.FlurryController.instance.LogEvent( FlurryEventType.GOODIES_TAP_BUYCANCEL.ToString() );
		//unsubcribe 
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
		// False skips all granting and only clears the processing state.
		PurchaseHandler(false,null);
	}

	void PurchaseHandler(bool flag,string _productID){
		if (flag) Flurry.FlurryController.instance.LogEvent( FlurryEventType.CONVERSION_GOODIES_TRIGER_ATTEMPTOK.ToString() );
		else {}
		Debug.Log("Purchase Handler: " + flag + "|" + _productID);
		if (flag) {
		//IAP
			if (_productID == buyableItems[0].productID){//doule coins 
				Debug.Log("Purchased DOUBLE COINS");
				Data.action.isDoubleCoins = true;
				Data.action.SaveDataToPlayerPrefs();
				ParseBackend.instance.SaveData();
				ShopManager.action.UpdateIAPmenu();
				GameManager.action.Processing( false );
			} else if (_productID == buyableItems[1].productID){//remove adds
				Debug.Log("Purchased REMOVE ADDS");
				Data.action.isRemoveAdds = true;
				Data.action.SaveDataToPlayerPrefs();
				ParseBackend.instance.SaveData();
				
				ShopManager.action.UpdateIAPmenu();
				GameManager.action.Processing( false );
			} else {//in-game purchases
				ConsumeItem( _productID );
			}
		} else {
			GameManager.action.Processing( false );
		}
	}

	public void ConsumeItem(string _productID){
		Console.instance.AddLine ("ConsumeItem ID "+_productID,ConsoleMessageType.Error);
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailed;
		
		GoogleIAB.consumeProduct( _productID );
	}
	void ConsumeSuccess(GooglePurchase _purchase){
		Console.instance.AddLine ("ConsumeSuccess",ConsoleMessageType.Error);
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailed;
		ConsumeHandler(true,_purchase.productId);
	}
	void ConsumeFailed(string _error){
		Console.instance.AddLine ("ConsumeFailed",ConsoleMessageType.Error);
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailed;
		// The error text travels in the product id parameter, but with flag false it is never
		// compared.
		ConsumeHandler(false,_error);
	}
	void ConsumeHandler(bool flag,string _productID){
		if (flag){
			for (int i = 0; i < buyableItems.Length; i++) {
				// A matching slot adds that item's amount to totalCoins and saves both locally and
				// to the backend.
				if (_productID == buyableItems[i].productID && i>=1 && i<7) {
					Data.action.totalCoins += buyableItems[i].amount;
					Data.action.SaveDataToPlayerPrefs();
					ParseBackend.instance.SaveData();
					Debug.Log("Yo bitch! I bought: " + buyableItems[i].name);
				}
			}
		}
		// Runs on both outcomes, so the GUI refreshes and the processing state clears even when
		// consuming fails.
		GameManager.action.UpdateGameGui();
		GameManager.action.Processing( false );
	}
}
