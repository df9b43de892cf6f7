/*
 * Reads the reward tables from the Json/Reward text resource in Init, building one dictionary per
 * RewardSource, and serves them through GetReward, which returns an empty array until Init has
 * run. AddReward is static and does not use those tables. It optionally opens RewardPopUp, applies
 * each reward to Data by type, then saves locally and through ParseBackend.
 */
using System;
using System.Collections.Generic;
using MiniJSONDecode;
using UnityEngine;
using ZombieRush.Event;

namespace ZombieRush.Player
{
	public class RewardManager : Singleton<RewardManager> 
	{
		private const string PATH_REWARD_JSON = "Json/Reward";

		private const string PARAM_KEY_REWARD_RANKING = "ranking";
		private const string PARAM_KEY_REWARD_EVENT   = "event";
		private const string PARAM_KEY_REWARD_MISSION = "mission";

		private const string PARAM_KEY_REWARD = "reward";
		private const string PARAM_KEY_REWARD_TYPE = "type";
		private const string PARAM_KEY_REWARD_AMOUNT = "amount";

		private const string PARAM_KEY_REWARD_ID = "id";
		private const string PARAM_KEY_REWARD_RANKNAME = "rank_name";

		/// <summary>
		/// Inner keys are rank-name strings for Ranking, int ids for Mission and string ids for
		/// Event; a value is null when its entry lists no rewards.
		/// </summary>
		private Dictionary<RewardSource, Dictionary<object, Reward[]>> rewards;

		public void Init()
		{
			rewards = new Dictionary<RewardSource, Dictionary<object, Reward[]>>();

			TextAsset jsonAsset = Resources.Load<TextAsset>(PATH_REWARD_JSON);

			Dictionary<string, object> jsonFile = Json.Deserialize(jsonAsset.text) as Dictionary<string, object>;

			// Every RewardSource value gets an entry; a value the switch does not handle falls
			// through with an empty dictionary.
			foreach(RewardSource source in Enum.GetValues(typeof(RewardSource)))
			{
				Dictionary<object, Reward[]> srcRewards = new Dictionary<object, Reward[]>();

				switch(source)
				{

				case RewardSource.Ranking:
				{
					// Each of the three keys must exist in the JSON, or the indexer throws.
					List<object> rankingDatas = jsonFile[PARAM_KEY_REWARD_RANKING] as List<object>;

					// An empty list stores one empty array keyed by the source itself and skips
					// the Add at the loop's end, which would otherwise add the source twice and
					// throw.
					if(rankingDatas != null && rankingDatas.Count == 0)
					{
						srcRewards.Add(source, new Reward[]{});

						rewards.Add(source, srcRewards);

						continue;
					}
	
					for(int i = 0; i < rankingDatas.Count; i++)
					{
						Dictionary<string, object> rankingData = rankingDatas[i] as Dictionary<string, object>;

						List<object> rewardDatasJson = rankingData[PARAM_KEY_REWARD] as List<object>;

						Reward[] rewardData = null;

						if(rewardDatasJson != null && rewardDatasJson.Count > 0)
						{

							rewardData = new Reward[rewardDatasJson.Count];
							
							for(int j = 0; j < rewardData.Length; j++)
							{
								Dictionary<string, object> rewardDataJson = rewardDatasJson[j] as Dictionary<string, object>;
								
								// The amount is parsed from its text form, and the type is matched
								// to RewardType by name ignoring case, so "coin" gives
								// RewardType.Coin; an unknown name throws.
								rewardData[j] = new Reward(
									int.Parse(rewardDataJson[PARAM_KEY_REWARD_AMOUNT].ToString()), 
									(RewardType)Enum.Parse(typeof(RewardType), rewardDataJson[PARAM_KEY_REWARD_TYPE].ToString(), true)
								);

							}//for(int j = 0; j < rewardData.Length; j++)
						}


						// rewardData stays null when an entry's reward list is empty, so GetReward
						// returns null for that rank rather than an empty array; a repeated rank
						// name throws on Add.
						srcRewards.Add(rankingData[PARAM_KEY_REWARD_RANKNAME].ToString(), rewardData);
					}//for(int i = 0; i < rankingDatas.Count; i++)

					break;

				}//case RewardSource.Ranking:

				case RewardSource.Mission:
				case RewardSource.Event:
				{
					List<object> rewardDatas = jsonFile [
						source.Equals(RewardSource.Mission) ? PARAM_KEY_REWARD_MISSION : PARAM_KEY_REWARD_EVENT
					] as List<object>;

					if(rewardDatas != null && rewardDatas.Count == 0)
					{
						srcRewards.Add(source, new Reward[]{});

						rewards.Add(source, srcRewards);

						continue;
					}
					
					for(int i = 0; i < rewardDatas.Count; i++)
					{
						Dictionary<string, object> entryData = rewardDatas[i] as Dictionary<string, object>;
						

						List<object> rewardDatasJson = entryData[PARAM_KEY_REWARD] as List<object>;
						
						Reward[] rewardData = null;
						
						if(rewardDatasJson != null && rewardDatasJson.Count > 0)
						{		
							
							rewardData = new Reward[rewardDatasJson.Count];
							
							for(int j = 0; j < rewardData.Length; j++)
							{
								Dictionary<string, object> rewardDataJson = rewardDatasJson[j] as Dictionary<string, object>;
								
								rewardData[j] = new Reward(
									int.Parse(rewardDataJson[PARAM_KEY_REWARD_AMOUNT].ToString()), 
									(RewardType)Enum.Parse(typeof(RewardType), rewardDataJson[PARAM_KEY_REWARD_TYPE].ToString(), true)
								);
								
							}//for(int j = 0; j < rewardData.Length; j++)
						}


						if(source.Equals(RewardSource.Mission))
						{
							// Mission ids are stored as int and event ids as string, so callers
							// must pass the matching type. Boxed keys compare by value, so any int
							// 5 finds mission 5, but the string "5" does not.
							srcRewards.Add(int.Parse(entryData[PARAM_KEY_REWARD_ID].ToString()), rewardData);
						}
						else
						{
							srcRewards.Add(entryData[PARAM_KEY_REWARD_ID].ToString(), rewardData);
						}

					}//for(int i = 0; i < rewardDatas.Count; i++)
				
					break;
				
				}// case RewardSource.Mission: case RewardSource.Event:
					
				}// switch(source)
				
				rewards.Add(source, srcRewards);		
			}

		}

		public string GetRewardSpriteName(RewardType type)
		{

			switch (type)
			{
			case RewardType.Coin:
				return "ACoinIcon";
				
			case RewardType.Fuel:
				return "fuel";
				
			case RewardType.StartBoost:
				return "Boost icon140";
				
			case RewardType.Energy:
				return "a190Icon";
				
			case RewardType.Nuke:
				return "Nuke icon140";
				
			case RewardType.Eyeball:
				return "Token icon";
				
			case RewardType.Ammo:
				return "BulletIcon";
				
			default:
				return string.Empty;
			}
		}

		public Reward[] GetReward(RewardSource source, object id)
		{
			// A missing source or id yields a new empty array instead of throwing.
			if(rewards == null || !rewards.ContainsKey(source) || !rewards[source].ContainsKey(id))
			{
				return new Reward[]{};
			}
			
			return rewards[source][id];
		}


		public static void AddReward(RewardSource source, Reward[] rewards, bool showPopup = false, bool updateGUI = false)
		{
			// With showPopup set, the array must hold at least one reward. Beyond three, only the
			// first three appear, though all of them are applied below. An already open popup
			// drops this display but not the grants.
			if (showPopup)
			{
				if (rewards.Length == 1)
				{
					RewardPopUp.instance.ShowRewardPopUp(source, rewards[0]);
				}
				else if (rewards.Length == 2)
				{
					RewardPopUp.instance.ShowRewardPopUp(source, rewards[0], rewards[1]);
				}
				else
				{
					RewardPopUp.instance.ShowRewardPopUp(source, rewards[0], rewards[1], rewards[2]);
				}

			}

			for(int i = 0; i < rewards.Length; i++)
			{
				switch(rewards[i].type)
				{
				case RewardType.Coin:
					Data.action.AddCoins(rewards[i].amount, updateGUI);

					// When the GUI is not updated the coins also go straight into the total;
					// AddCoins itself raises only the run's coins.
					if(!updateGUI)
					{
						Data.action.totalCoins += rewards[i].amount;
					}

					break;
					
				case RewardType.Ammo:
					// An ammo amount of 0 means a full refill rather than adding nothing.
					if(rewards[i].amount == 0)
					{
						Data.action.RefilAmmo();
					}
					else
					{
						Data.action.AddAmmo(rewards[i].amount);
					}
					break;
					
				case RewardType.Energy:
					Data.action.AddTokens(rewards[i].amount);
					break;
					
				case RewardType.Eyeball:
					Data.action.AddSlotToken(rewards[i].amount);
					break;
					
				// Fuel changes no data here.
				case RewardType.Fuel:
					break;
					
				case RewardType.Nuke:
					Data.action.AddNuke(rewards[i].amount);
					break;
					
				case RewardType.StartBoost:
					Data.action.AddBoost(rewards[i].amount);
					break;
					
				default:

					break;
				}
			}

			// The local save comes first, then the backend save, after all rewards are applied.
			Data.action.SaveDataToPlayerPrefs();

			ParseBackend.instance.SaveData();
		}

	}
}
