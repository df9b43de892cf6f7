using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity's serializer store a ranking entry with the save data or show it in the
/// inspector.
/// </summary>
[Serializable]
public class Ranking
{
	public string username;
	public int id;
	public DateTime dateAchieved;
	public int coins;
	public int distance;
}
