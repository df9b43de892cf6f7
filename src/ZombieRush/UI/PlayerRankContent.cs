/*
 * Shows a rank icon and a pop-up with the player's rank name, level, multiplier and zombie-kill
 * progress toward the next rank. Opening plays every tweener forward and reads current figures
 * from Data.action.rank; closing deactivates the info group and rewinds the tweeners. isPopupShown
 * tracks the open state so ToggleRankPopup can switch it, and the static instance is set in Awake
 * and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using ZombieRush.Player;

namespace ZombieRush.UI
{
	public class PlayerRankContent : MonoBehaviour
	{
		private const string PATH_ASSET = "UI/Rank/Widget - Player Rank";
		private const string LOCALIZATIONKEY_RANK = "POPUP_LABEL_RANK";
		private const string FORMAT_RANKNUMBER = "{0}/{1}";

		[Header("Groups")]
		public Transform rankIcon;
		public Transform rankInfo;

		[Header("Icon Label")]
		public UILabel rankIconNumberLabel;

		[Header("Info Label")]
		public UILabel rankNameLabel;
		public UILabel rankNumberLabel;
		public UILabel multiplierLabel;
		public UILabel progressLabel;
		public UILabel progressNextLevel;

		[Header("Info Progress Bar")]
		public UIProgressBar progressBar;

		[Header("Tweener")]
		public TweenAlpha[] alphaTweener;
		public TweenWidth[] widthTweener;
		public TweenHeight[] heightTweener;
		public TweenPosition[] positionTweener;
		private bool isPopupShown;

		/// <summary>
		/// The first ShowPopup rewinds all tweeners once more before playing them.
		/// </summary>
		private bool firstShow;

		public static PlayerRankContent instance;
		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			firstShow = true;
			isPopupShown = false;
			ResetAnimation();
		}

		void ResetAnimation()
		{
			for(int i=0; i<alphaTweener.Length; i++)
				alphaTweener[i].ResetToBeginning();
			for(int i=0; i<widthTweener.Length; i++)
				widthTweener[i].ResetToBeginning();
			for(int i=0; i<heightTweener.Length; i++)
				heightTweener[i].ResetToBeginning();
			for(int i=0; i<positionTweener.Length; i++)
				positionTweener[i].ResetToBeginning();
		}

		[ContextMenu("Show")]
		public void ShowPopup()
		{
			if(firstShow){
				ResetAnimation();
				firstShow = false;
			}
			isPopupShown = true;
			rankInfo.gameObject.SetActive(true);

			for(int i=0; i<alphaTweener.Length; i++)
				alphaTweener[i].PlayForward();
			for(int i=0; i<widthTweener.Length; i++)
				widthTweener[i].PlayForward();
			for(int i=0; i<heightTweener.Length; i++)
				heightTweener[i].PlayForward();
			for(int i=0; i<positionTweener.Length; i++)
				positionTweener[i].PlayForward();

			Rank rank = Data.action.rank.GetCurrentRank();
			int killCount = Data.action.rank.GetZombieKillCount();
			float nextKill = Data.action.rank.GetNextKillsRequire();

			rankNumberLabel.text = Language.Get(LOCALIZATIONKEY_RANK, "static_Guis") + " " + rank.level;
			rankNameLabel.text = rank.name.ToUpper();
			multiplierLabel.text = rank.multiplier.ToString();
			// Example with 30 kills toward 120: the label reads "30/120" and the bar is set to 30
			// / 120 = 0.25.
			progressLabel.text = string.Format(FORMAT_RANKNUMBER, killCount, nextKill);
			progressNextLevel.text = Data.action.rank.GetNextRankLevel().ToString();
			progressBar.value = (float)killCount / nextKill;

			// Logged each time the pop-up opens, with the current rank level.
			Flurry.FlurryController.instance.LogEvent("HOME_TAP_RANK", new Dictionary<string , string>(){
				{"rank", rank.level.ToString()}
			});
		}

		[ContextMenu("Hide")]
		public bool HidePopup()
		{
			rankInfo.gameObject.SetActive(false);
			ResetAnimation();
			for(int i=0; i<alphaTweener.Length; i++)
				alphaTweener[i].ResetToBeginning();
			for(int i=0; i<widthTweener.Length; i++)
				widthTweener[i].ResetToBeginning();
			for(int i=0; i<heightTweener.Length; i++)
				heightTweener[i].ResetToBeginning();
			for(int i=0; i<positionTweener.Length; i++)
				positionTweener[i].ResetToBeginning();
			if(!isPopupShown)
				return false; // not show yet

			isPopupShown = false;
			return true;
		}

		public void ToggleRankPopup()
		{
			if(isPopupShown)
				HidePopup();
			else
				ShowPopup();
		}

		public void ShowRankIcon()
		{
			rankIcon.gameObject.SetActive(true);
		}

		public void HideRankIcon()
		{
			rankIcon.gameObject.SetActive(false);
			// isPopupShown is cleared first, so the HidePopup call below returns false.
			isPopupShown = false;
			HidePopup();
		}

		void OnDestroy()
		{
			isPopupShown = false;
			// Clears the static reference so it no longer points at this destroyed component.
			instance = null;
		}
	}
}
