/*
 * Serializable data holder with only public fields and no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class Mount {
	public string name;
	public int id;
	public bool isUnlocked;
	public string iconName;
	public int price;
}
