/*
 * Serializable data holder with only public fields; nothing here sets array lengths or ties them
 * to level.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerUp {
	
		public string name;
		public int id;
		public int amount;
		public int level;
		public int[] bonus;
		public string iconName;
		public Texture iconNamePopUp;
		public int[] upgradePrice;
		public string[]upgradeDescription;
		public string description;
	public bool isPurchase;
	public int price;
	public bool isLocked;
	public bool isMultipleItems;
}
