using UnityEngine;

/// <summary>
/// Holds NGUI references for one achievement row; it has no behaviour of its own.
/// </summary>
public class AchievementPanel : MonoBehaviour {

	public UILabel Mtitle ; 
	public UILabel Mreward ;
	public Transform MclaimButton;
	public UISprite Micon;
	public UISprite MRewardIcon;
	public UITexture FBphoto;
	public UILabel rank;
	public Transform clearedGO;
	
	// Use this for initialization
	void Start () 
	{
			
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
}
