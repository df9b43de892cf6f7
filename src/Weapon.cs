/*
 * Serializable data holder with only public fields; the Texture field is stored as an asset
 * reference, and the arrays have no fixed length.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon {
	
	public string name;
	public int id;
	public bool isUnlocked;
	
	public int level;
	public int[] upgradePrice;
	public int[] rangeBonus;
	public int[] dmgBonus;
	public float[]timeBonus;
	public string[]upgradeDescription;
	public string description;
	public string iconName;
	public Texture iconNamePopUp;
	
	
	public int price;
}
