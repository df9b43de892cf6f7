// Stand-in for the Prime31 Google in-app billing plug-in (GoogleIAB, GoogleIABManager events,
// GooglePurchase, GoogleSkuInfo) as the game's shop calls it. No store is reached.
// Really does: answers UNPAID. init is logged. queryInventory reports one GoogleSkuInfo per requested
// product, priced "USD0.99" (the shop reads the first 3 characters as the currency), and no purchases
// except those a test recorded. Every purchaseProduct fails as cancelled by the user ("User
// canceled", response code 1). consumeProduct succeeds only for a product a test recorded (it is then
// used up) and fails otherwise. Only GoogleIAB.TestRecordPurchase, called by a test, records a
// purchase; PluginsHost.Reset clears the recorded ones, as at a fresh start of the app. Events are raised
// synchronously, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId { get; private set; }
	public GooglePurchaseState purchaseState { get; private set; }

	internal GooglePurchase(string productId)
	{
		this.productId = productId;
		purchaseState = GooglePurchaseState.Purchased;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }

	internal GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseFailed(string error, int response)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error, response);
	}

	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void ConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(error);
	}
}

public static class GoogleIAB
{
	static readonly List<string> recorded = new List<string>();

	/// <summary>For tests only: records that the player owns sku, as if it had been bought.</summary>
	public static void TestRecordPurchase(string sku)
	{
		Debug.Log("[Billing] Test recorded a purchase of " + sku);
		recorded.Add(sku);
	}

	internal static void Reset()
	{
		recorded.Clear();
	}

	public static void init(string publicKey)
	{
		Debug.Log("[Billing] init");
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("[Billing] queryInventory " + string.Join(",", skus));
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo(sku, "USD0.99"));
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in recorded)
			purchases.Add(new GooglePurchase(sku));
		GoogleIABManager.QueryInventorySucceeded(purchases, infos);
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("[Billing] purchaseProduct " + sku + ": not paid (cancelled)");
		GoogleIABManager.PurchaseFailed("User canceled", 1);
	}

	public static void consumeProduct(string sku)
	{
		if (recorded.Remove(sku))
		{
			Debug.Log("[Billing] consumeProduct " + sku);
			GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase(sku));
		}
		else
		{
			Debug.Log("[Billing] consumeProduct " + sku + ": not owned");
			GoogleIABManager.ConsumePurchaseFailed("Item not owned");
		}
	}
}
