/*
 * Pairs one letter string with a flag, false by default, marking it collected.
 */
using UnityEngine;

[System.Serializable]
public class Letter {
	
	public string letter;
	public bool collected = false;
}
