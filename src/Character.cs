/*
 * Plain serializable data holder: every field is public, and the class has no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class Character {
	
	public string name;
	public string id;
	public bool isUnlocked;
	public int price;
	public string iconName;
	public Texture bigTexture;
	public string description;
	public bool isCommingSoon;
	

}
