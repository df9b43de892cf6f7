/*
 * Shows one shop character with its equipped weapon by toggling objects. Start publishes the
 * static action and hides the shop camera and every character. ShowCharacter hides all of them,
 * then turns on the chosen character, its current weapon and the camera.
 */
using UnityEngine;

[System.Serializable]
public class PlayerShopWeapon{
	public Transform[] weapons;
}

public class ShopCharacter : MonoBehaviour {
	
	public static ShopCharacter action;
	public PlayerShopWeapon[] weapons;
	public Transform[] chars;
	public Transform cam;
	void Start () {
		action = this;
		HideCharacter();
	}

	public void ShowCharacter(int index){
		HideCharacter();
		// Slots 0 to 3 are hidden here. Data.action.currentWeapon must be a valid index into
		// this character's weapons array.
		weapons[index].weapons[0].gameObject.SetActive(false);
		weapons[index].weapons[1].gameObject.SetActive(false);
		weapons[index].weapons[2].gameObject.SetActive(false);
		weapons[index].weapons[3].gameObject.SetActive(false);
		weapons[index].weapons[Data.action.currentWeapon].gameObject.SetActive(true);
		cam.gameObject.SetActive(true);
		// index must be valid in both chars and weapons.
		chars[index].gameObject.SetActive(true);
	}
	
	public void HideCharacter(){
		cam.gameObject.SetActive(false);
		foreach(Transform character in chars)
			character.gameObject.SetActive(false);
	}
}
