/*
 * Shows an animated popup for up to three rewards, one popup at a time, guarded by the static
 * isRewardPopUpOpen flag that only ClosePopUp clears. ShowRewardPopUp resets the slots, shifts the
 * group left by digit count and sets the header from localized text. Through two nested delayed
 * callbacks it then shows the header tween and sound, and after that the one-, two- or
 * three-reward row, with its labels driven by CountDownItems and a coin loop stopped after 1.0.
 * RewardManager reaches the popup through the static instance set in Start.
 */
using ZombieRush.Player;
using ZombieRush.Event;
using UnityEngine;

public class RewardPopUp : MonoBehaviour {

	public const string REWARD_TYPE_ID = "REWARD_TYPE_ID";

	/// <summary>
	/// Indexed by the integer value of a reward's type, so its order has to follow the RewardType
	/// values; RewardManager.GetRewardSpriteName returns the same strings.
	/// </summary>
	public static readonly string[] spriteNames = new string[]{
		"none", "ACoinIcon", "fuel", "Boost icon140", "a190Icon", "Nuke icon140", "Token icon", "BulletIcon"
	};

	/// <summary>
	/// Used below as slot numbers into rewardSprites and rewardLabels, not as sprite choices: 0 for
	/// a lone reward, 1 and 2 for a pair, 3 to 5 for a trio.
	/// </summary>
	public enum SpriteIndex
	{
		None,
		Coin,
		Fuel,
		StartBoost,
		Energy,
		Nuke,
		Eyeball,
		Ammo
	}

	public static RewardPopUp instance;

	public UILabel[] rewardLabels;
	public UISprite [] rewardSprites;
	public UILabel typeLabel;
	public Transform [] rewardNodes;
	public Transform upparGroup;
	public TweenScale upparGroupTweenScale;
	public Transform rewardIcon;
	public Transform lowerGroup;
	public Transform popUpUI;
	public Transform groupReward;

	public static bool isRewardPopUpOpen = false;
	
	// Use this for initialization
	void Start () {
		instance = this;
	}

	/// <summary>
	/// Shifts the reward group left when the amounts need more digits than one per reward: 14 units
	/// per extra digit for three rewards and 12 for two. Example: amounts 100, 25 and 5 give 6
	/// digits, so x = -14 * (6 - 3) = -42. One reward, or no extra digits, leaves the position the
	/// caller set.
	/// </summary>
	void CenterReward(int numberOfTotalDigits, int numberOfRewards)
	{
		if (numberOfRewards == 3)
		{
			if (numberOfTotalDigits > 3)
				groupReward.transform.localPosition = new Vector3(-14 * (numberOfTotalDigits - 3), 0, 0);
		}
		else if (numberOfRewards == 2)
		{
			if (numberOfTotalDigits > 2)
				groupReward.transform.localPosition = new Vector3(-12 * (numberOfTotalDigits - 2), 0, 0);
		}
	}
	
	public void ShowRewardPopUp(RewardSource source, Reward reward1, Reward reward2 = null, Reward reward3 = null, Reward reward4 = null)
	{
		// A request while the popup is open is dropped, not queued; AddReward still grants its
		// rewards.
		if(isRewardPopUpOpen)
		{
			return;
		}

		int numberOfRewardReceived = 1 + (reward2 != null ? 1 : 0) + (reward3 != null ? 1 : 0);
		int numberOfDigits = reward1.amount.ToString().Length
			+ (reward2 != null ? reward2.amount.ToString().Length : 0) 
			+ (reward3 != null ? reward3.amount.ToString().Length : 0);

		// Reset before CenterReward so an offset from an earlier popup does not remain when this
		// one needs none.
		groupReward.transform.position = Vector3.zero;

		CenterReward(numberOfDigits, numberOfRewardReceived);

		for(int i = 0; i < rewardNodes.Length; i++)
		{
			rewardNodes[i].gameObject.SetActive(false);
		}
		// Clears amounts left from an earlier popup before the delayed callbacks fill the slots.
		for(int i = 0; i < rewardLabels.Length; i++)
		{
			rewardLabels[i].text = "0";
		}

		upparGroupTweenScale.ResetToBeginning();
		isRewardPopUpOpen = true;
		popUpUI.gameObject.SetActive(true);
		// The header key is the constant plus the source's integer value, so a source with value 1
		// looks up REWARD_TYPE_ID1 in the static_Guis table.
		typeLabel.text = Language.Get(REWARD_TYPE_ID + (int)source,"static_Guis");
		
		IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(
			delegate() 
		{
			upparGroup.gameObject.SetActive(true);
			rewardIcon.gameObject.SetActive(true);
			
			upparGroupTweenScale.PlayForward();
			SfxManager.action.PlaySound (Sound.RewardPopUp);
			
			// Started from inside the first callback, so the reward row always follows the
			// header's tween and sound.
			IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(
				delegate()
			{
				lowerGroup.gameObject.SetActive(true);
				
				// The row depends only on reward2 and reward3 being set, so reward2 null with
				// reward3 set falls to the single-reward row.
				if (reward2 != null && reward3 != null)
				{
					rewardNodes[2].gameObject.SetActive(true);

					rewardSprites[(int)SpriteIndex.StartBoost].spriteName = spriteNames[(int)reward1.type];
					rewardSprites[(int)SpriteIndex.Energy].spriteName = spriteNames[(int)reward2.type];
					rewardSprites[(int)SpriteIndex.Nuke].spriteName = spriteNames[(int)reward3.type];
					SfxManager.action.PlaySound(Sound.CoinLoop);
					IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(delegate()
					{
						SfxManager.action.StopSound(Sound.CoinLoop);
					}, 1.0f));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.StartBoost], reward1.amount));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.Energy], reward2.amount));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.Nuke], reward3.amount));
				}
				else if (reward2 != null && reward3 == null)
				{
					rewardNodes[1].gameObject.SetActive(true);

					rewardSprites[(int)SpriteIndex.Coin].spriteName = spriteNames[(int)reward1.type];
					rewardSprites[(int)SpriteIndex.Fuel].spriteName = spriteNames[(int)reward2.type];
					SfxManager.action.PlaySound(Sound.CoinLoop);
					IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(delegate()
					{
						SfxManager.action.StopSound(Sound.CoinLoop);
					}, 1.0f));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.Coin], reward1.amount));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.Fuel], reward2.amount));
				}
				else
				{
					rewardNodes[0].gameObject.SetActive(true);

					rewardSprites[(int)SpriteIndex.None].spriteName = spriteNames[(int)reward1.type];
					SfxManager.action.PlaySound(Sound.CoinLoop);
					IgnoreTimeScale.action.StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(delegate()
					{
						SfxManager.action.StopSound(Sound.CoinLoop);
					}, 1.0f));
					GameManager.action.StartCoroutine(GameManager.CountDownItems(rewardLabels[(int)SpriteIndex.None], reward1.amount));
				}
				
				
			}, 0.5f));
			
		}, 0.2f));
	}
	
	public void ClosePopUp()
	{
		// The flag is cleared before CheckEventReward so that a popup it requests is not rejected
		// by the guard in ShowRewardPopUp; the groups hidden here are shown again by the next
		// popup's callbacks.
		isRewardPopUpOpen = false;
		popUpUI.gameObject.SetActive(false);
		
		upparGroup.gameObject.SetActive(false);
		rewardIcon.gameObject.SetActive(false);
		lowerGroup.gameObject.SetActive(false);

		Singleton<EventManager>.Instance.CheckEventReward();

	}
}
