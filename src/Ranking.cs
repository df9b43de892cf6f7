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
	// Unity's serializer does not store DateTime, so the date is kept as its binary value.
	[SerializeField] private long dateAchievedBinary;
	public DateTime dateAchieved { get { return DateTime.FromBinary(dateAchievedBinary); } set { dateAchievedBinary = value.ToBinary(); } }
	public int coins;
	public int distance;
}
