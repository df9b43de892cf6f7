/*
 * Displays one mission's progress in one of three widget styles: a radial timer for time-attack
 * missions, a bar for distance targets, and a numeric label otherwise. Show clears everything,
 * picks the style and target icon, then calls UpdateProgress, which later calls use to refresh the
 * chosen style. The style and theme are kept in fields so UpdateProgress and Hide know which
 * widget to touch. When progress reaches 1, the widget hides itself unless the boss label is
 * showing.
 */
using UnityEngine;

namespace ZombieRush.Mission.UI
{
	public class MissionProgressBarContent : MonoBehaviour
	{
		private const string FORMAT_PROGRESSS = "{0}/{1}";
		private const string PARAM_MALE_ICON = "MPI_icons_male";
		private const string PARAM_FEMALE_ICON = "MPI_icons_female";

		public Transform coinSprite;
		public Transform zombieSprite;
		public Transform flagSprite;
		public Transform obstacleSprite;
		public Transform surviveTimeSprite;
		public Transform timeAttackSprite;
		public UILabel bossfightLabel;

		public UILabel progressLabel;
		public Transform numberProgressGroup;

		public UISprite progressThumb;
		public UIProgressBar progressBar;
		public Transform progressBarGroup;

		/// <summary>
		/// Needs three colors for the radial blend: start, middle and end.
		/// </summary>
		public Color[] colorlizes;
		public UISprite radialSprite;
		public Transform radialBarGroup;

		private Mission.Theme theme;
		private ProgressType progressType;
		private enum ProgressType { Label, ProgressBar, Radial };

		public void Show(Mission mission)
		{
			// Hide still sees the previous progressType, so it resets the widget the last mission
			// used.
			Hide();

			theme = mission.theme;
			if(mission.theme.Equals(Mission.Theme.TimeAttack))
			{
				progressType = ProgressType.Radial;
				radialBarGroup.gameObject.SetActive(true);
				numberProgressGroup.gameObject.SetActive(true);
				timeAttackSprite.gameObject.SetActive(true);
			}
			else if(mission.targetReceiver.Equals(Entity.Distance))
			{
				progressType = ProgressType.ProgressBar;
				// Character 0 gets the male thumb icon; any other value gets the female one.
				progressThumb.spriteName = Data.action.currentChar == 0? PARAM_MALE_ICON: PARAM_FEMALE_ICON;
				progressBarGroup.gameObject.SetActive(true);
			}
			else
			{
				progressType = ProgressType.Label;
				numberProgressGroup.gameObject.SetActive(true);
			}

			// Time-attack missions show only the time-attack icon; other missions get an icon
			// chosen by target.
			if(!mission.theme.Equals(Mission.Theme.TimeAttack))
			{
				switch(mission.targetReceiver)
				{
				case Entity.Distance:
					flagSprite.gameObject.SetActive(true);
					break;
				case Entity.Zombie:
					zombieSprite.gameObject.SetActive(true);
					break;
				case Entity.Coin:
					coinSprite.gameObject.SetActive(true);
					break;
				case Entity.Obstacle:
					obstacleSprite.gameObject.SetActive(true);
					break;
				case Entity.Time:
					surviveTimeSprite.gameObject.SetActive(true);
					break;
				}
			}
			UpdateProgress(mission.property.progress);
		}

		public void ShowBossText()
		{
			Hide();
			bossfightLabel.enabled = true;
		}

		public void UpdateProgress(IMissionProgress progress)
		{
			switch(progressType)
			{
			case ProgressType.Label:
				// Survive missions get a seconds suffix: " SEC" in English and a different suffix
				// in any other language.
				progressLabel.text = progress.GetProgressString() + (theme.Equals(Mission.Theme.Survive)? (Language.CurrentLanguage() == LanguageCode.EN? " SEC": " วิ"): string.Empty);
				break;
			case ProgressType.Radial:
				progressLabel.text = progress.GetProgressString();
				float progressFloat = progress.GetProgressFloat();
				// The fill shrinks as progress grows: 0.25 progress gives fillAmount 0.75.
				radialSprite.fillAmount = 1f - progressFloat;
				// Progress 0.25 blends halfway from color 0 to color 1; progress 0.75 blends
				// halfway from color 1 to color 2.
				if(progressFloat < 0.5f){
					radialSprite.color = Color.Lerp(colorlizes[0], colorlizes[1], progressFloat / 0.5f);
				}else{
					radialSprite.color = Color.Lerp(colorlizes[1], colorlizes[2], (progressFloat - 0.5f) / 0.5f);
				}
				break;
			case ProgressType.ProgressBar:
				// The bar is inverted in the same way as the radial fill, so it empties as
				// progress grows.
				progressBar.value = 1f - progress.GetProgressFloat();
				break;
			}

			// Once progress reaches 1, the widget clears itself unless ShowBossText has enabled
			// the boss label.
			if(progress.GetProgressFloat() >= 1f && !bossfightLabel.enabled)
				Hide();
		}

		public void Hide()
		{
			coinSprite.gameObject.SetActive(false);
			zombieSprite.gameObject.SetActive(false);
			flagSprite.gameObject.SetActive(false);
			obstacleSprite.gameObject.SetActive(false);
			surviveTimeSprite.gameObject.SetActive(false);
			timeAttackSprite.gameObject.SetActive(false);

			bossfightLabel.enabled = false;
			// Only the widget of the stored style is reset; all three groups are hidden below
			// either way.
			switch(progressType)
			{
			//number progress
			case ProgressType.Label:
				progressLabel.text = string.Empty;
				break;
			//radial
			case ProgressType.Radial:
				radialSprite.fillAmount = 1f;
				break;
			//progress bar
			case ProgressType.ProgressBar:
				progressBar.value = 1f;
				break;
			}
			radialBarGroup.gameObject.SetActive(false);
			progressBarGroup.gameObject.SetActive(false);
			numberProgressGroup.gameObject.SetActive(false);
		}
	}
}
