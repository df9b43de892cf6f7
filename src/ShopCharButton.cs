/*
 * Makes a character icon in a scrolling carousel grow with its horizontal position, and highlights
 * its character once the icon is large enough. A tap scrolls the carousel until this button sits
 * near x zero. The isLerpingChar flag, shared through ShopManager, blocks the position-based
 * highlight while that scroll runs.
 */
using UnityEngine;
using System.Collections;

public class ShopCharButton : MonoBehaviour {
	public Transform charIcon;
	public AnimationCurve curve;
	public UIScrollView sView;
	public int index;
	public Transform bottomIcon;
	bool isClickedByPlayer;


	void Start() {
		charIcon.GetComponent<UISprite>().spriteName = Data.action.chars[index].iconName;
	}
	
	void Update() {
		if (ShopManager.action.currentMenu == (int)MenuCategories.Characters){
			// Scale is 1 plus the curve's value at the icon's world x, so the 1.18 check below
			// passes where the curve exceeds 0.18.
			charIcon.localScale = new Vector3( 1f + curve.Evaluate( charIcon.position.x), 1f + curve.Evaluate( charIcon.position.x), 1f);
			if ( charIcon.localScale.x > 1.18f && !ShopManager.action.isLerpingChar && ShopManager.action.higlightedChar != index){
				ShopManager.action.UpdateCharMenu( index );
				ShopManager.action.higlightedChar = index;
			}
			// The current character shows Selected ahead of Unlocked; locked characters hide the
			// bottom icon.
			if (Data.action.currentChar == index) {
				bottomIcon.gameObject.SetActive(true);
				bottomIcon.gameObject.GetComponent<UISprite>().spriteName = "Selected";
			}
			else if (Data.action.chars[index].isUnlocked){
				bottomIcon.gameObject.SetActive(true);
				bottomIcon.gameObject.GetComponent<UISprite>().spriteName = "Unlocked";
			}
			else bottomIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With the flag set, OnClick skips analytics, so simulated clicks highlight without logging.
	/// </summary>
	public void SimulateOnClick(){
		isClickedByPlayer = true;
		OnClick();
		isClickedByPlayer = false;
	}

	public void OnClick() {

		SfxManager.action.PlaySound(27);
		ShopManager.action.isLerpingChar = true;
		StartCoroutine( ScrollLerp() );
		ShopManager.action.UpdateCharMenu( index );
		ShopManager.action.higlightedChar = index;
		Debug.Log("Character is : " + index);
		if (!isClickedByPlayer) {
			if (index == 0) Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_SELECT1.ToString() );
			else if (index == 1) Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_SELECT2.ToString() );
			else Flurry.FlurryController.instance.LogEvent( FlurryEventType.CHARACTER_TAP_SELECT3.ToString() );
		}
	}

		public IEnumerator ScrollLerp(){
			// Example: at x = 5, step is 0.5 and sign is -1, so the view moves by -0.5 every 0.016
			// seconds until the button's x is within 0.5 of zero. At x = 0 the step is zero and
			// the loop ends at once.
			float step = Mathf.Abs( transform.position.x/10f );
			int sign;
			if (transform.position.x > 0) sign = -1; else sign = 1;
			while (Mathf.Abs( transform.position.x ) > step ){
				yield return new WaitForSeconds( 0.016f );
				sView.MoveAbsolute( new Vector3( sign * step, 0, 0 ) );
			}
			sView.MoveAbsolute( new Vector3( 0, 0, 0 ) );
			ShopManager.action.isLerpingChar = false;
		}
}
