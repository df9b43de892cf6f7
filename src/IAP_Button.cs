/*
 * Handles a click on a shop entry picked by index into IAP_Manager.action.buyableItems. Entries
 * not marked isIAP open the shop pop-up. IAP entries log attempt events and buy only after an
 * internet check calls back.
 */
using UnityEngine;

public class IAP_Button : MonoBehaviour
{

    public UILabel amount;
    public UILabel price;
    public int index;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        // A click while ads are visible does nothing, not even the click sound.
        if (Adds.instance.isAdsVisible)
            return;

        if (IAP_Manager.action.buyableItems[index].isIAP == false)
        {
            ShopManager.action.currentItem = index;
            ShopManager.action.ShowShopPopUp(index);
        }
        else
        {
            // In offline mode Processing gets false and no events are logged and no purchase
            // starts.
            GameManager.action.Processing(!Data.action.isOfflineMode);
            if (Data.action.isOfflineMode == false)
            {
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.GOODIES_TAP_BUYATTEMPT.ToString(), new System.Collections.Generic.Dictionary<string, string> { { "type", IAP_Manager.action.buyableItems[index].name } });
                Flurry.FlurryController.instance.LogEvent(FlurryEventType.CONVERSION_GOODIES_TRIGGER_ATTEMPTBUY.ToString());
                // PurchaseItem runs only if CheckInternetSilent invokes the
                // BuyAfterCheckingInternet callback passed here.
                InitPlugins.action.StartCoroutine(InitPlugins.action.CheckInternetSilent(BuyAfterCheckingInternet));
            }
        }
        SfxManager.action.PlaySound(27);
    }

    public void BuyAfterCheckingInternet()
    {
        print("have internets, can buy IAP");
        IAP_Manager.action.PurchaseItem(index);
    }
}
