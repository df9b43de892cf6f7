/*
 * Holds the level objects that ProceruralTown indexes by lvlToLoad and several spawn-chance
 * integers, published through a static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelList : MonoBehaviour
{
	public static LevelList instance;

	public List<GameObject> levels;

	public int minigameProbability;

	public int randomBigCoinProbability;

	public int ammoBoxSlotProbability;

	public int randomMagnetProbability;

	public int randomRocketProbability;

	public int randomMultiplierPickUpProbability;

	public LevelList()
	{
		this.levels = new List<GameObject>();
	}

	private void Awake()
	{
		LevelList.instance = this;
	}

	private void Start()
	{
		// Start replaces any inspector value for this chance with 90.
		this.randomMultiplierPickUpProbability = 90;
	}
}
