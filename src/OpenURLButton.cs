using UnityEngine;
using Facebook;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pays the like reward once the player returns from the page and a like check succeeds.
/// </summary>
public class OpenURLButton : MonoBehaviour
{
    public string url;
    public string pageID;
    public GameObject parent;
    public bool _checkStatus = false;
    public int id;
    public int reward = 100;
    public GameObject screenBlocker;

    void OnClick()
    {
        // A second tap while a check is pending does nothing.
        if(!_checkStatus)
        {
            // Blocks input until the like check finishes or the player turns out not to be logged
            // in.
            screenBlocker.SetActive(true);
           
            SfxManager.action.PlaySound(27); //button click
            if(!FB.IsLoggedIn)
            {
                InitPlugins.action.LoginToFB(false); //login to FB first
            }
            Application.OpenURL(url); //launch facebook page in browser
            _checkStatus = true;
        }
    }
    
    /// <summary>
    /// Resuming with pauseStatus false means the player came back, usually from the browser.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == false && _checkStatus) //focus gained & button pushed
        {
            // Stop before start so repeated resumes never run two checks at once; a check whose
            // request is already sent still answers, and only the first answer counts.
            StopCoroutine("CheckLikedStatusDelayed");
            StartCoroutine("CheckLikedStatusDelayed");
        }
    }
        
    IEnumerator CheckLikedStatusDelayed()
    {
        yield return new WaitForSeconds(1.0f); //need to pause before checking or you get errors
        if(FB.IsLoggedIn) //check that player is logged in - FB doesn't like when you are logged out
        {
            FB.API("/me/likes/" + pageID, Facebook.HttpMethod.GET, FB_PlayerLikedCallback);
        } 
        else
        {
            // The blocker is lifted but _checkStatus stays true, so the next resume checks again.
            screenBlocker.SetActive(false);
        }
    }
    
    void FB_PlayerLikedCallback(FBResult r)
    {
        if(!_checkStatus) //an earlier answer already ended this check
            return;
        var result = Facebook.MiniJSON.Json.Deserialize(r.Text) as Dictionary<string,object>;
        // Any reply with more than one top-level key is counted as a like; a failed request gives no
        // JSON and so no like.
        if(result != null && result.Count > 1) //like success
        {
            // Ids other than 0 and 1 hide the panel without paying a reward.
            if(id == 0)
            {
                Data.action.fb_zombie_liked = true; //successful check, enable equip button & remove banner
                Data.action.totalCoins += reward;
                Data.action.SaveDataToPlayerPrefs();
                GameManager.action.UpdateGameGui();
            }
            else if(id == 1)
            {
                Data.action.fb_garnovia_liked = true; //successful check, enable equip button & remove banner
                Data.action.totalCoins += reward;
                Data.action.SaveDataToPlayerPrefs();
                GameManager.action.UpdateGameGui();
            }
            parent.SetActive(false);
            ShopManager.action.UpdateIAPmenu(); //refresh ui to make like action existant
        }
        //success or not, set bool to false!
        _checkStatus = false;
        screenBlocker.SetActive(false);
    }
}
