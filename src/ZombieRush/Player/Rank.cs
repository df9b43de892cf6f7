/*
 * Plain data for one rank: index, cumulative kill threshold, multiplier and name.
 */
using UnityEngine;

namespace ZombieRush.Player{
	public class Rank
	{
		public int level;
		public int killRequire;
		public float multiplier;
		public string name;

		public Rank ()
		{
		}
		
	}
}
