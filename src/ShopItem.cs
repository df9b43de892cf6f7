/*
 * Serializable shop entry holding display text, price, granted amount, store product ids and
 * icons.
 */
using UnityEngine;

[System.Serializable]
public class ShopItem {
	public string name;
	public int price;
	public int amount;
	public string productID;
	public string productIDiOS;
	public string description;
	public string iconName;
	public bool isIAP;
	public Texture iconNamePopUp;
}
