/*
 * Shop button that plays click sound 27 and opens the shop pop-up for index once for each of
 * isBuy, isUnlock and isUpgrade that is set.
 */
using UnityEngine;

public class ShopPupButton : MonoBehaviour
{
    public bool isUpgrade;						//	Upgrade
    public bool isUnlock;						//  Unlock
    public bool isBuy;							//	Buy
    public int index;							//	Weapon Index

    private void OnClick()
    {
        SfxManager.action.PlaySound(27);

        if (isBuy == true)
        {
            ShopManager.action.ShowShopPopUp(index);
        }

        if (isUnlock == true)
        {
            ShopManager.action.ShowShopPopUp(index);
        }

        if (isUpgrade == true)
        {
            ShopManager.action.ShowShopPopUp(index);
        }
    }
}
