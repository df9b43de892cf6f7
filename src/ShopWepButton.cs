/*
 * Weapon shop button: buy and upgrade open the shop pop-up for index, while equip saves index as
 * the current weapon, rebuilds the weapon and refreshes the menu.
 */
using UnityEngine;

public class ShopWepButton : MonoBehaviour 
{

	public	bool	isUpgrade;							//	Upgrade
	public	bool	isEquip;							//	Equip
	public	bool	isBuy;								//	Buy
	public	int		index;								//	Weapon Index

	private void OnClick()
	{
		SfxManager.action.PlaySound(27);

		if(isBuy == true)
		{
			ShopManager.action.ShowShopPopUp(index);
		}

		if(isEquip == true)
		{
			SfxManager.action.PlaySound(54);
			// InitWeapon reads the weapon back from Data, so this assignment must come first.
			Data.action.currentWeapon = index;
			Data.action.SaveDataToPlayerPrefs();

			Singleton<WeaponManager>.Instance.InitWeapon((WeaponType)Data.action.currentWeapon);			
			
			ShopManager.action.UpdateWepMenu();
		}

		if(isUpgrade == true)
		{
			ShopManager.action.ShowShopPopUp(index);
		}
	}
}
