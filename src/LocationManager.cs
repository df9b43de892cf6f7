/*
 * Keeps the location picker in sync with saved data. Start registers the instance, takes the
 * current location from Data.action.currentMap, which is 1-based there and 0-based here, and asks
 * Data to load location state. UpdateLocations sets each entry's price label, buttons and depth.
 * Select and Unlock change the current location and persist it before redrawing.
 */
using UnityEngine;

public class LocationManager : MonoBehaviour {

	public static LocationManager action;
	
	public Location[] locations;
	
	public int currentLocation;

	void Start () {
		action = this;
		currentLocation = Data.action.currentMap - 1;
		Data.action.LoadLocations();
	}

	/// <summary>
	/// Depth 44 raises the current location's background over the rest at 46, and the current
	/// location hides both of its buttons.
	/// </summary>
	public void UpdateLocations () {
		for(int i = 0;i < locations.Length;i++){
			locations[i].priceLabel.text = locations[i].price.ToString();
			if(i == currentLocation){
				locations[i].background.depth = 44;
				locations[i].selectButton.gameObject.SetActive(false);
				locations[i].unlockButton.gameObject.SetActive(false);
			}else if(locations[i].isUnlocked){
				locations[i].selectButton.gameObject.SetActive(true);
				locations[i].unlockButton.gameObject.SetActive(false);
				locations[i].background.depth = 46;
			}else{
				locations[i].selectButton.gameObject.SetActive(false);
				locations[i].unlockButton.gameObject.SetActive(true);
				locations[i].background.depth = 46;
			}
		}
	}

	/// <summary>
	/// Needs enough tokens, or nothing happens. The tokens are taken, the location unlocked and
	/// its unlock button hidden at once; it is made current only after the counter animation ends.
	/// </summary>
	public void Unlock(int index){
		if(locations[index].price <= Data.action.totalTokens){
			Data.action.totalTokens -= locations[index].price;
			Data.action.SaveDataToPlayerPrefs();
			locations[index].isUnlocked = true;
			Data.action.SaveLocations();
			locations[index].unlockButton.gameObject.SetActive(false);
			GameManager.action.StartCoroutine(GameManager.action.CountDownItems(GameManager.action.tokenLabelTotal,-locations[index].price,delegate ()
			{
				currentLocation = index;
				// currentMap is stored 1-based, so index 2 becomes map 3.
				Data.action.currentMap = index + 1;
				Data.action.SaveLocations();

				UpdateLocations();
				GameManager.action.UpdateGameGui();
			}));
		}

	}
	
	/// <summary>
	/// Has no unlock check of its own; LocationButton calls it only when isSelect is set. It
	/// persists through SaveDataToPlayerPrefs, while Unlock's delayed step uses SaveLocations.
	/// </summary>
	public void Select(int index){
		for(int i = 0;i < locations.Length;i++){
			locations[i].background.depth = 46;
		}
	
		locations[index].background.depth = 44;

		currentLocation = index;
		Data.action.currentMap = index + 1;
		Data.action.SaveDataToPlayerPrefs();

		UpdateLocations();
	}
}


/// <summary>
/// Inspector-set data and widgets for one location; price is counted in tokens and is also what
/// priceLabel shows.
/// </summary>
[System.Serializable]
public class Location{
	public string name;
	public int price;
	public UILabel priceLabel;
	public bool isUnlocked;
	public bool isSelected;
	public Transform unlockButton;
	public Transform selectButton;
	public UIWidget background;
}
