/*
 * Tracks missions and a letter-collection word. Start picks a random word before it registers the
 * instance, then fills the mission cards. Mission progress goes through UpdateMissionStatus, which
 * saves values to PlayerPrefs under keys built from the mission id; LoadMisions reads them back.
 * UpdateLetter marks the next letter collected and shows the coloured word in a popup that closes
 * after one second.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour {

	public static MissionManager action;

	public Mission[] Missions;
	public int availableMissions;
	public Transform[] missionCards;
	
	public Letter[] letters;
	public Transform lettersGO;
	public UILabel lettersLabel;
	
	public string activeLetterColor;
	public string inactiveLetterColor;
	
	public string[] words;
	public string currentWord;

	void Start () {
		InitWord();
		action = this;
		UpdateMissionPanel();
	}
	
	/// <summary>
	/// Picks a random entry of words (integer Random.Range excludes the upper bound, so every index
	/// is valid) and makes one uncollected Letter per character. words must not be empty. The label
	/// shows the whole word in the inactive colour through a bracketed colour prefix.
	/// </summary>
	public void InitWord(){
		currentWord = words[Random.Range(0,words.Length)];
		letters = new Letter[currentWord.Length];
		
		for(int i = 0; i < letters.Length;i ++){
			Letter letter = new Letter();
			letter.letter = currentWord[i] + "";
			letter.collected = false;
			letters[i] = letter;
			}
		
		lettersLabel.text = "[" + inactiveLetterColor +"]" + currentWord;
	}
	
	/// <summary>
	/// Marks only the first uncollected letter; once all are collected, the loop changes nothing.
	/// For a 4-letter word with 2 letters collected, letter 3 becomes collected.
	/// </summary>
	public void UpdateLetter () {
		for(int i = 0;i < currentWord.Length;i ++){
			if(!letters[i].collected){
				letters[i].collected = true;
				if(i == letters.Length - 1){ Debug.Log("WHOLE WORD COLLECTED");}
				break;
			}
		}
		
		// lettersText starts null; string concatenation treats null as empty, so the first append
		// yields just the colour prefix and the letter.
		string lettersText = null;
		for(int i = 0;i < letters.Length;i ++){
			if(letters[i].collected){
				lettersText += "[" + activeLetterColor + "]" + letters[i].letter;
			}else{
				lettersText += "[" + inactiveLetterColor + "]" + letters[i].letter;
			}
		}
		
		Debug.Log(lettersText);
		
		lettersLabel.text = lettersText;
		
		GameManager.action.ShowPopUp(lettersGO);
		StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(delegate() {GameManager.action.ClosePopUp(lettersGO); }, 1.0f));
	}

	public void CheckOutMission (int index) {
	}

	public void LoadMisions () {
		// availableMissions counts up from its current value, so calling this again counts missions
		// twice.
		for(int i = 0; i < Missions.Length;i ++){
			// Progress is read from the key "Mvalue" plus the mission id, and is 0 when that key
			// is missing.
			Missions[i].currentValue = PlayerPrefs.GetInt("Mvalue" + Missions[i].id,0);
			if(!Missions[i].finished && !Missions[i].notAvailable){
				availableMissions++;
			}
		}
	}

	public void UpdateMissionPanel () {
		for(int i = 0;i < missionCards.Length;i ++){
				// Cards map to Missions by index, so Missions needs at least as many entries as
				// missionCards.
				missionCards[i].GetComponent<AchievementPanel>().Mtitle.text = Missions[i].name;
				missionCards[i].GetComponent<AchievementPanel>().Mreward.text = Missions[i].reward.ToString();
				missionCards[i].GetComponent<AchievementPanel>().MRewardIcon.spriteName  = Missions[i].isRewardRealCurrency? "a190Icon" : "ACoinIcon";
				if(Missions[i].finished){
					if(Missions[i].claimedReward){
						missionCards[i].GetComponent<AchievementPanel>().MclaimButton.gameObject.SetActive(false);
						missionCards[i].GetComponent<AchievementPanel>().clearedGO.gameObject.SetActive(true);
					}
					else{
						missionCards[i].GetComponent<AchievementPanel>().MclaimButton.gameObject.SetActive(true);
					}
				}
				else{
					missionCards[i].GetComponent<AchievementPanel>().MclaimButton.gameObject.SetActive(false);
				}
				
				// The button shows only for a finished mission whose reward is not claimed yet.
				missionCards[i].GetComponent<AchievementPanel>().MclaimButton.gameObject.SetActive(Missions[i].finished && !Missions[i].claimedReward);
		}

	}

	public void UpdateMissionStatus (int id,int value) {

	 	// id is an index into Missions, not the Mission.id field, which only forms the PlayerPrefs
	 	// keys.
	 	Missions[id].currentValue += value;
		
		// Progress of finish-in-one-game missions is not saved, so only the in-memory value counts
		// for them.
		if(!Missions[id].finishInOneGame){
			PlayerPrefs.SetInt("Mvalue" + Missions[id].id, Missions[id].currentValue);
		}
		
		// Reaching the goal clamps the value to requiredValue; only the first finish decrements
		// availableMissions.
		if(Missions[id].currentValue >= Missions[id].requiredValue){ 
			if(!Missions[id].finished) availableMissions -- ;
			Missions[id].finished = true;
			PlayerPrefs.SetInt("MFinished" + Missions[id].id, 1);
			Missions[id].currentValue = Missions[id].requiredValue;
		}
	}

	public void ClaimAllRewards(){

	}
}

/// <summary>
/// currentValue and finished are written at run time by MissionManager; claimedReward decides
/// whether a finished mission shows the claim button or the cleared marker.
/// </summary>
[System.Serializable]
public class Mission{
	public string name;
	public int id;
	public bool finished;
	public int currentValue;
	public int requiredValue;
	public int reward;
	public bool notAvailable;
	public bool finishInOneGame;
	public string icon;
	public bool isRewardRealCurrency;
	public bool claimedReward;
}
