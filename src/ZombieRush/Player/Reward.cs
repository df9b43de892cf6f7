/*
 * Pairs a reward type with an amount; the constructor takes amount first.
 */
using UnityEngine;

namespace ZombieRush.Player{
	public class Reward {
		public int 		amount;
		public RewardType type;
		
		public Reward(int rewardAmount, RewardType rewardType){
			this.type = rewardType;
			this.amount = rewardAmount;
		}
	}
}
