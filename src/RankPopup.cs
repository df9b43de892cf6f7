/// <summary>
/// Rank popup
/// Contains functions to control the rank (RankUP/RankDown)
/// and displays degree
/// </summary>
using UnityEngine;
using ZombieRush.Player;

/// <summary>
/// Only one popup is expected; Instance points to the last one awakened.
/// </summary>
public class RankPopup : MonoBehaviour {

    public static RankPopup Instance = null;

    [Header("Rank Up Label")]
    public UILabel rankUpNameLabel;//RankUp Title name
    public UILabel rankUpNumberLabel;//RankUp Title number
    public UILabel rankUpMultiplierLabel;//RankUp number that gets multiplied with items

    [Header("Rank Up Rewards")]
    public RankRewardUI[] rankUpRewards;

    void Awake() {
        //---assigns the instance so it can be calle easily from other script file
        Instance = this;
    }

    void OnEnable() {
        SfxManager.action.PlaySound(SfxManager.action.rankUp);

        Reward[] reward = RewardManager.Instance.GetReward(RewardSource.Ranking, Data.action.rank.GetCurrentRank().name);


        int totalChar = 0;
        bool isSpaceRightSide = reward.Length > 1;

        //Set rank labels
        rankUpMultiplierLabel.text = Data.action.rank.GetCurrentRank().multiplier.ToString();
        rankUpNumberLabel.text = Data.action.rank.GetRankLevel().ToString();
        rankUpNameLabel.text = Data.action.rank.GetCurrentRank().name.ToUpper();

        // Every slot starts hidden so slots left over from an earlier rank with more rewards do
        // not stay on screen.
        for (int k = 0; k < rankUpRewards.Length; k++) {
            rankUpRewards[k].rewardIcon.enabled = false;
            rankUpRewards[k].rewardAmount.enabled = false;
            rankUpRewards[k].refreshBulletIcon.enabled = false;
        }

        //Sets reward info based on reward amount
        for (int i = 0; i < reward.Length; i++) {
            if (reward[i].type.Equals(RewardType.Fuel)) {
                // Fuel rewards take no slot, so the right-side spacing test recounts without fuel;
                // this assumes at most one fuel reward and that the fuel entry sits after the
                // visible ones, or slot indices leave gaps.
                isSpaceRightSide = (reward.Length - 1) > 1;
                continue;
            } else {
                rankUpRewards[i].rewardIcon.enabled = true;
            }

            rankUpRewards[i].rewardIcon.spriteName = RewardManager.Instance.GetRewardSpriteName(reward[i].type);
            // An ammo amount of zero shows the refresh icon instead of a number; its label text
            // still counts toward spacing.
            if (reward[i].type.Equals(RewardType.Ammo) && reward[i].amount == 0) {
                rankUpRewards[i].rewardAmount.enabled = false;
                rankUpRewards[i].refreshBulletIcon.enabled = true;
                totalChar += rankUpRewards[i].rewardAmount.text.Length;
            } else {
                rankUpRewards[i].rewardAmount.enabled = true;
                rankUpRewards[i].refreshBulletIcon.enabled = false;
                rankUpRewards[i].rewardAmount.text = reward[i].amount.ToString();
                if (reward[i].amount > 50)
                    rankUpRewards[i].rewardAmount.text = "0";
                totalChar += rankUpRewards[i].rewardAmount.text.Length;

                // The count animation runs on GameManager so it keeps going after this popup is
                // deactivated.
                GameManager.action.StartCoroutine(GameManager.CountDownItems(rankUpRewards[i].rewardAmount, reward[i].amount));
            }
        }

        //Caring space
        Vector3 iconCenterPos = rankUpRewards[0].rewardIcon.transform.localPosition;
        Vector3 iconPosition = iconCenterPos;
        if (isSpaceRightSide) {
            // Worked example: two visible rewards with amounts "5" and "10" give totalChar 3, so x
            // = 180 - 20*1 = 160.
            iconPosition = new Vector3(180 - 20 * Mathf.Abs(totalChar - 2), iconCenterPos.y, iconCenterPos.z);
        } else {
            // Worked example: one reward "25" gives totalChar 2, so x = 260 - 20*1 = 240.
            iconPosition = new Vector3(260 - 20 * Mathf.Abs(totalChar - 1), iconCenterPos.y, iconCenterPos.z);
        }

        // Rewards are granted each time the popup is enabled, so re-enabling it grants them again.
        // Coins go to the run's coins, which the results screen adds to the total (as mission rewards).
        RewardManager.AddReward(RewardSource.Ranking, reward, false, true);
        
        rankUpRewards[0].rewardIcon.transform.localPosition = iconPosition;
        // The reward list stops scrolling while the popup is open.
        RewardContent.Instance.gameObject.GetComponentInChildren<UIScrollView>().enabled = false;
    }

    /// <summary>
    /// Shows Rank Popup
    /// </summary>
    public void ShopRankPopup() {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides Rank Popup
    /// </summary>
    public void HideRankPopup() {
        // Resuming the reward sequence restarts ContinueCoroutine by name, so the method name must
        // stay in step.
        RewardContent.Instance.skipper.gameObject.SetActive(false);
        RewardContent.Instance.StartCoroutine("ContinueCoroutine");
        this.gameObject.SetActive(false);
    }

    void OnDestroy() {
        //---clears the instance when this script is destroyed
        Instance = null;
    }

    [System.Serializable]
    public struct RankRewardUI {
        public UILabel rewardAmount;
        public UISprite rewardIcon;
        public UISprite refreshBulletIcon;
    }
}
