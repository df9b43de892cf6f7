/*
 * Fetches Facebook-friend and global high-score boards from the Parse LeaderBoard class and draws
 * them into seven UI cards. A request starts at RequestUpdateLeaderBoard, which either posts a
 * pending score or collects friend ids and starts GetScoreFriends. Each fetch uses the Parse SDK
 * or plain REST GET requests, depending on ParseBackend.USE_PARSE_SDK, and fills resultListFriends
 * or resultListGlobal. Fetch code only raises the show_friends, show_global and
 * getAlternativeBoard flags. Update consumes each flag and then calls ShowRanking or starts the
 * windowed global fetch. The static action field gives other scripts the live instance once Start
 * has run.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;

public class LeaderBoard : MonoBehaviour {

	public Transform leaderBoardGO;
	public Transform[] cards;
	public Transform[] cardsFull;
	public Transform rankingSeparator;
	/// <summary>
	/// Friend entries copied from InitPlugins.friends; each is read as a dictionary with an "id"
	/// key.
	/// </summary>
	public static List<object> friends;
	public List<ScoreData> resultListFriends = new List<ScoreData>();
	public List<ScoreData> resultListGlobal = new List<ScoreData>();
	/// <summary>
	/// The player's high score that the windowed global fetch pivots on; -1 until GetScoreGlobal
	/// sets it.
	/// </summary>
	public int rankingScore = -1;
	private string DBname= "LeaderBoard";
	public string userParseId= string.Empty;
	public bool isLocal = true;
	public bool needUpdateRankings = true;
	/// <summary>
	/// Friend ids followed by the player's own id in the last slot, filled by DeserializeFriends.
	/// </summary>
	public string[] friendsListID;
	public Texture defaultPLayerAvatar;
	/// <summary>
	/// Rank of the player's row in the list last drawn; ShowRanking keeps the old value when the
	/// list has no row with the player's id.
	/// </summary>
	public int playerPosition;
	public DateTime currentDate;
	/// <summary>
	/// Set when the player's id is among the rows of the top-score fetch; decides between the plain
	/// global board and the window around the player.
	/// </summary>
	public bool isPlayerTopTen = false;
	public DateTime TournamentStart;
	public UIWidget leftButtonTab;
	public UIWidget rightButtonTab;
	public UISprite leftTabIntro;
	public UISprite rightTabIntro;
	public bool isResults = false;
	public UILabel topCaption;
	
	public bool hasParseId=false;
    
    /// <summary>
    /// One-shot flags raised by fetch code and consumed by Update, which clears each one when it
    /// acts on it.
    /// </summary>
    private bool getAlternativeBoard;
    private bool show_global = false;
    private bool show_friends = false;

    /// <summary>
    /// Set by ShowRanking when the player's rank is above 7; in the friends view it makes the
    /// drawing jump to the rows around the player.
    /// </summary>
    public bool customRanking = false;

	/// <summary>
	/// Instance set in Start; null until then.
	/// </summary>
	public static LeaderBoard action = null;

	private void Start(){
        action = this;
	}

	public void RequestUpdateLeaderBoard(){
        // Clearing both show flags first drops any board a previous fetch raised but Update has
        // not drawn yet.
        show_global = false;
        show_friends = false;

        Console.instance.AddLine("Request Update LeaderBoard",ConsoleMessageType.Log);
		// Without a Facebook login nothing else happens, not even the loading icon.
		if(!FB.IsLoggedIn){
			return;
		}

		if(ParseBackend.instance.isFBPlayer){
            Console.instance.AddLine("updating leader board",ConsoleMessageType.Log);
			ResetRanking();
            resultListFriends = new List<ScoreData>();
			// needToPostScore is cleared before posting, so the next request, such as the one
			// OnScoreSaved makes, reads friends instead of posting again.
			if(GameManager.action.needToPostScore) {
				GameManager.action.needToPostScore=false;
				PostScoreParse(Data.action.currentScore);
                Console.instance.AddLine("Post Score Parse",ConsoleMessageType.Log);
			} else {
				DeserializeFriends();
			}


		}
    }

    /// <summary>
    /// Does nothing without a Facebook user id; otherwise marks rankings stale, shows the loading
    /// state and hands the score to ParseBackend. OnScoreSaved starts the next request.
    /// </summary>
    public void PostScoreParse( int score){
        if(FB.UserId == string.Empty){
			return;
		}
        needUpdateRankings=true;
		ResetRanking();
        ParseBackend.instance.SaveFbUserScore(score);
	}

	public void OnScoreSaved(){
        Console.instance.AddLine("leaderboard... On Score Saved",ConsoleMessageType.Log);
		RequestUpdateLeaderBoard();
	}

	/// <summary>
	/// The id array has one slot more than the friend count, and that last slot takes the player's
	/// id so the friend query returns the player's row too. With 3 friends the array has 4 entries
	/// and index 3 holds FB.UserId.
	/// </summary>
	public void DeserializeFriends () {
		
		friends = InitPlugins.friends;
		friendsListID = new string[friends.Count + 1];
		int index = 0;
		foreach (object dict in friends) {
			// Each entry must be a dictionary with an "id" key, or the cast or the lookup throws.
			Dictionary<string, object> friendsDataDict = (Dictionary<string, object>)dict;
			string id = friendsDataDict ["id"].ToString ();
			
			friendsListID [index] = id;
			index++;
		}
		//update list with current fb id	
		friendsListID [index] = FB.UserId;	

		StartCoroutine (GetScoreFriends ());
	}

    void ShowFriendBoard()
    {
        // isLocal true selects the friends-view layout in ShowRanking; ShowGlobalBoard passes
        // false.
        ShowRanking(action.resultListFriends, true, true);
        LoadFriendRanking();
    }

    void ShowGlobalBoard()
    {
        ShowRanking(action.resultListGlobal, false, true);
        LoadGlobalRanking();
    }

    /// <summary>
    /// Appends up to 10 friend rows, highest score first, to resultListFriends and numbers them 1,
    /// 2, 3 in that order. The list itself is emptied by RequestUpdateLeaderBoard, not here.
    /// </summary>
    public IEnumerator GetScoreFriends () {
		string[] friendIds = friendsListID; 
		int rank = 1;
        yield return new WaitForSeconds(1f);
        if (ParseBackend.USE_PARSE_SDK)
        {
            var query = ParseObject.GetQuery("LeaderBoard").OrderByDescending("SCORE").WhereContainedIn("FB_ID", friendIds).Limit(10);
            // The callback only fills the list and raises show_friends; drawing happens later in
            // Update, on Unity's main thread.
            query.FindAsync().ContinueWith(t =>
			{
                foreach (ParseObject row in t.Result)
                {
                    ScoreData element = new ScoreData();
                    element.score = row.Get<int>("SCORE");
                    element.name = row.Get<string>("FB_NAME");
                    element.FB_id = row.Get<string>("FB_ID");
                    element.ranking = rank;
                    resultListFriends.Add(element);
                    rank++;
                }
                show_global = false;
                show_friends = true;
            });
        }
        else
        {
            string limit = "limit=10";
            string sort = "order=-SCORE";

            String friends_list = string.Empty;
            // The JSON $in list starts with the player's id, then each entry of friendIds, each
            // one quoted; the whole where clause is then URL-escaped.
            friends_list += "\"" + FB.UserId + "\"" ;
            foreach (String element in friendIds)
            {
                friends_list += ",\"" + element + "\"";
            }
            string query = "where=" + WWW.EscapeURL("{\"FB_ID\":{\"$in\":["+ friends_list + "]}}");

            string url = "https://api.parse.com/1/classes/LeaderBoard/";
            WebRequest request = WebRequest.Create(url + "?" + query + "&" + sort + "&" + limit);
            request.ContentType = "application/json";
            request.Method = "GET";
            request.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
            request.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // On a non-OK status the coroutine ends without raising show_friends, so no friend
            // board is drawn.
            if (response.StatusCode != HttpStatusCode.OK)
                yield break;
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string result = reader.ReadToEnd();

                JSONObject parsed = JSONObject.Parse(result);
                JSONArray results = parsed.GetArray("results");

                for (int i = 0; i < results.Length; i++)
                {
                    JSONObject fields = JSONObject.Parse(results[i].ToString());
                    ScoreData element = new ScoreData();
                    element.score = int.Parse(ParseBackend.GetParsedString(fields["SCORE"].ToString()));
                    element.name = ParseBackend.GetParsedString(fields["FB_NAME"].ToString());
                    element.FB_id = ParseBackend.GetParsedString(fields["FB_ID"].ToString());
                    element.ranking = rank;
                    resultListFriends.Add(element);
                    rank++;
                }

                show_global = false;
                show_friends = true;
            }
        }
    }

    /// <summary>
    /// Fetches the 7 highest scores into a fresh resultListGlobal, numbered from 1, and notes
    /// whether the player is among them. If so it raises show_global; if not it raises
    /// getAlternativeBoard, and Update then starts GetAlternativeGlobalRanking to rebuild the list
    /// around the player.
    /// </summary>
    public IEnumerator GetScoreGlobal () {
		// The player's high score is captured here so the windowed fetch can pivot on it.
		rankingScore = ParseBackend.instance.currentHighScore;
		resultListGlobal = new List<ScoreData>();
        
        needUpdateRankings = false;
		isPlayerTopTen = false;

		yield return new WaitForEndOfFrame();
		int rank = 1;

        if (ParseBackend.USE_PARSE_SDK)
        {
            var query = ParseObject.GetQuery("LeaderBoard").OrderByDescending("SCORE").Limit(7);

            query.FindAsync().ContinueWith(t =>
            {
                foreach (ParseObject row in t.Result)
                {
                    ScoreData element = new ScoreData();
                    element.score = row.Get<int>("SCORE");
                    element.name = row.Get<string>("FB_NAME");
                    element.FB_id = row.Get<string>("FB_ID");
                    element.ranking = rank;
                    rank++;
                    resultListGlobal.Add(element);
                    if (element.FB_id == FB.UserId)
                    {
                        isPlayerTopTen = true;
                    }
                }

                // The alternative board writes into slots 0 to 6 of resultListGlobal, and first
                // fills a shorter list up to 7 rows.
                if (!isPlayerTopTen)
                {
                    getAlternativeBoard = true;
                }
                else
                {
                    show_global = true;
                    show_friends = false;
                }
            });
        }
        else
        {
            string limit = "limit=7";
            string sort = "order=-SCORE";

            string url = "https://api.parse.com/1/classes/LeaderBoard/";
            WebRequest request = WebRequest.Create(url + "?" + limit + "&" + sort);
            request.ContentType = "application/json";
            request.Method = "GET";
            request.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
            request.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // On a non-OK status only an error line is logged and no board flag is raised, so
                // nothing is redrawn.
                Console.instance.AddLine("r_11 check StatusCode!", ConsoleMessageType.Error);
            }
            else
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string result = reader.ReadToEnd();

                    JSONObject parsed = JSONObject.Parse(result);
                    JSONArray results = parsed.GetArray("results");

                    for (int i = 0; i < results.Length; i++)
                    {
                        JSONObject fields = JSONObject.Parse(results[i].ToString());
                        ScoreData element = new ScoreData();
                        element.score = int.Parse(ParseBackend.GetParsedString(fields["SCORE"].ToString()));
                        element.name = ParseBackend.GetParsedString(fields["FB_NAME"].ToString());
                        element.FB_id = ParseBackend.GetParsedString(fields["FB_ID"].ToString());
                        element.ranking = rank;
                        resultListGlobal.Add(element);
                        rank++;
                        if (element.FB_id == FB.UserId)
                        {
                            isPlayerTopTen = true;
                        }
                    }

                    if (!isPlayerTopTen)
                    {
                        getAlternativeBoard = true;
                    }
                    else
                    {
                        show_global = true;
                        show_friends = false;
                    }
                }
            }
        }
    }

    public void ResetRanking(){

		GameManager.action.rankingLoadingIcon.gameObject.SetActive(true);
        for (int i = 0;i <= 6;i++){
			cards[i].gameObject.SetActive(false);
		}
		action.LoadFriendRanking();
    }

    /// <summary>
    /// Rebuilds the global list as a window around the player. Slots 0 and 1 keep the top two with
    /// their rank numbers hidden. Slots 3 and 2 hold the two scores at or above the player's, with
    /// the closest in 3. Slot 4 is the player with its rank, and slots 5 and 6 hold the two scores at or
    /// below; the list ends where there are fewer. A table of fewer than 7 rows is filled up with
    /// empty rows first.
    /// </summary>
    IEnumerator GetAlternativeGlobalRanking () {

		yield return new WaitForEndOfFrame();
        // Padding to 7 rows lets the fixed slot writes below index into a short list; padding rows
        // have a null name, score 0 and ranking 0.
        while (resultListGlobal.Count < 7)
            resultListGlobal.Add(new ScoreData());
        if (ParseBackend.USE_PARSE_SDK)
        {
            resultListGlobal[0].ranking = 0;
            resultListGlobal[1].ranking = 0;

            // The count of strictly higher scores plus one gives the player's rank; 12 higher
            // scores mean rank 13.
            var query = ParseObject.GetQuery("LeaderBoard").WhereGreaterThan("SCORE", rankingScore);
            int playerRanking;
            query.CountAsync().ContinueWith(t =>
			{
                playerRanking = t.Result + 1;

                // Ascending order with greater-or-equal counts ties with the player as above. For
                // a player at 500 and others at 500, 520 and 600, the 500 row goes to slot 3 and
                // the 520 row to slot 2. With fewer than two rows, the unwritten slots keep the
                // rows already there from the top-score fetch or the padding.
                query = ParseObject.GetQuery("LeaderBoard").OrderBy("SCORE").WhereGreaterThanOrEqualTo("SCORE", rankingScore).WhereNotEqualTo("FB_ID", FB.UserId).Limit(2);
				query.FindAsync().ContinueWith(t2 =>
				{
					var data = t2.Result;
                    int i = 0;
                    foreach (ParseObject row in data)
                    {
                        ScoreData element = new ScoreData();
                        element.score = row.Get<int>("SCORE");
                        element.name = row.Get<string>("FB_NAME");
                        // FB_id is left empty so these rows never get the player's highlight in
                        // ShowRanking.
                        element.FB_id = string.Empty;
                        element.ranking = 0;
                        resultListGlobal[(3 - i)] = element;
                        i++;
                    }

                    ScoreData playerRow = new ScoreData();
                    playerRow.score = rankingScore;
                    playerRow.name = InitPlugins.action.nameFB;
                    playerRow.FB_id = FB.UserId;
                    playerRow.ranking = playerRanking;
                    resultListGlobal[4] = playerRow;

                    // Among equal scores the most recently updated row comes first.
                    query = ParseObject.GetQuery("LeaderBoard").OrderByDescending("SCORE").ThenByDescending("updatedAt").WhereLessThanOrEqualTo("SCORE", rankingScore).WhereNotEqualTo("FB_ID", FB.UserId).Limit(2);
					query.FindAsync().ContinueWith(t3 =>
					{
						data = t3.Result;
                        i = 0;
                        foreach (ParseObject row in data)
                        {
                            ScoreData element = new ScoreData();
                            element.score = row.Get<int>("SCORE");
                            element.name = row.Get<string>("FB_NAME");
                            element.FB_id = string.Empty;
                            element.ranking = 0;
                            resultListGlobal[(5 + i)] = element;
                            print(element.ranking + " After " + element.score + " " + element.FB_id + " " + element.name);
                            i++;
                        }
                        // Trims the slots this query did not fill. One row found gives
                        // RemoveRange(6, 1), none gives RemoveRange(5, 2), and two rows remove
                        // nothing.
                        resultListGlobal.RemoveRange(5 + i, 2 - i);

                        show_global = true;
                        show_friends = false;
                    });
                });
            });
        }
        else
        {
            string limit = "limit=2";
            string sort = "order=SCORE";
            string score = ParseBackend.instance.currentHighScore.ToString();
            string FB_ID = FB.UserId;
            // The REST queries exclude the player's own row with $nin and pivot on
            // currentHighScore, read again here rather than taken from rankingScore.
            string where = "where=" + WWW.EscapeURL("{\"SCORE\":{\"$gte\":" + score + "},\"FB_ID\":{\"$nin\":[\"" + FB_ID + "\"]}}");

            string url = "https://api.parse.com/1/classes/LeaderBoard/";
            WebRequest request = WebRequest.Create(url + "?" + where + "&" + sort + "&" + limit);
            request.ContentType = "application/json";
            request.Method = "GET";
            request.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
            request.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;

            resultListGlobal[0].ranking = 0;
            resultListGlobal[1].ranking = 0;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
            }
            else
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string result = reader.ReadToEnd();

                    JSONObject parsed = JSONObject.Parse(result);
                    JSONArray results = parsed.GetArray("results");

                    int j = 0;
                    for (int i = 0; i < results.Length; i++)
                    {
                        JSONObject fields = JSONObject.Parse(results[i].ToString());
                        ScoreData element = new ScoreData();
                        element.score = int.Parse(fields["SCORE"].ToString());
                        element.name = ParseBackend.GetParsedString(fields["FB_NAME"].ToString());
                        element.FB_id = string.Empty;
                        element.ranking = 0;
                        resultListGlobal[(3 - j)] = element;
                        j++;
                    }
                }
            }

            ScoreData playerRow = new ScoreData();
            playerRow.score = int.Parse(score);
            playerRow.name = ParseBackend.instance.facebookName;
            playerRow.FB_id = FB.UserId;
            // Rank 0 leaves the player's card without a rank number on this path, while the SDK
            // path shows the counted rank.
            playerRow.ranking = 0;
            resultListGlobal[4] = playerRow;

            string limit2 = "limit=2";
            string sort2 = "order=-SCORE";
            string where2 = "where=" + WWW.EscapeURL("{\"SCORE\":{\"$lte\":" + score + "},\"FB_ID\":{\"$nin\":[\"" + FB_ID + "\"]}}");

            string url2 = "https://api.parse.com/1/classes/LeaderBoard/";
            WebRequest request2 = WebRequest.Create(url2 + "?" + where2 + "&" + sort2 + "&" + limit2);
            request2.ContentType = "application/json";
            request2.Method = "GET";
            request2.Headers["X-Parse-Application-Id"] = ParseBackend.APP_ID;
            request2.Headers["X-Parse-REST-API-Key"] = ParseBackend.RESTAPI_KEY;

            HttpWebResponse response2 = (HttpWebResponse)request2.GetResponse();
            if (response2.StatusCode != HttpStatusCode.OK)
                yield break;
            using (StreamReader reader = new StreamReader(response2.GetResponseStream()))
            {
                string result = reader.ReadToEnd();

                JSONObject parsed = JSONObject.Parse(result);
                JSONArray results = parsed.GetArray("results");

                int j = 0;
                for (int i = 0; i < results.Length; i++)
                {
                    JSONObject fields = JSONObject.Parse(results[i].ToString());
                    ScoreData element = new ScoreData();
                    element.score = int.Parse(fields["SCORE"].ToString());
                    element.name = ParseBackend.GetParsedString(fields["FB_NAME"].ToString());
                    element.FB_id = string.Empty;
                    element.ranking = 0;
                    resultListGlobal[(5 + j)] = element;
                    j++;
                }

                show_global = true;
                show_friends = false;
            }
        }
    }

    void Update()
    {
        // Each flag is acted on once; the order here runs the windowed fetch before drawing the
        // global board, then the friends board.
        if (getAlternativeBoard)
        {
            StartCoroutine(GetAlternativeGlobalRanking());
            getAlternativeBoard = false;
        }

        if (show_global)
        {
            show_global = false;
            ShowGlobalBoard();
        }

        if (show_friends)
        {
            show_friends = false;
            ShowFriendBoard();
        }
    }

	/// <summary>
	/// Clears every card, finds the player's rank in the list, then fills cards 0 to 6 from list
	/// rows and leaves the rest blank. Rows with ranking 0 show no rank number, and the row whose
	/// FB_id matches the player gets a tinted icon. Needs at least 7 entries in cards.
	/// </summary>
	public void ShowRanking(List<ScoreData> list,bool isLocal,bool isResult){
		
		bool loaded = true;
		if(loaded){
			GameManager.action.rankingLoadingIcon.gameObject.SetActive(false);
			foreach (Transform card in cards) {
				card.gameObject.SetActive (false);
				card.gameObject.GetComponent<AchievementPanel>().Mtitle.text = string.Empty;
				card.gameObject.GetComponent<AchievementPanel>().Mreward.text = string.Empty;
				card.gameObject.GetComponent<AchievementPanel>().rank.text = string.Empty;
			}
			// If no row carries the player's id, playerPosition keeps its value from the previous
			// call.
			for (int p = 0; p < list.Count; p++) {
				if (list [p].FB_id == FB.UserId) {
					playerPosition = list [p].ranking;
				}
			}

			// A rank above 7 turns on the separator and, in the friends view, the jump to the
			// player's neighbourhood.
			if (playerPosition <= 7) {
				customRanking = false;
				rankingSeparator.gameObject.SetActive (false);

			} else {

				rankingSeparator.gameObject.SetActive (true);
				customRanking = true;
			}

			// j is an offset added to the card index to pick the list row; it stays 0 unless the
			// friends-view jump sets it.
			int j = 0;
			for (int i = 0; i <= 6; i++) {
				if (i + j < list.Count) {
					
					// In the friends view with a jump, cards 0 and 1 show the top two rows and
					// card 2 is a blank spacer. At card 3, j becomes playerPosition - 5, so cards
					// 3 to 6 show ranks playerPosition - 1 to playerPosition + 2. For
					// playerPosition 9, j is 4 and card 3 shows list[7], rank 8. Clearing
					// customRanking keeps j from being recomputed for later cards.
					if (customRanking && isLocal) {
						if (i < 2) {
							j = 0;
						}
						else {
							if (i == 2) {
								cards [i].gameObject.SetActive (true);
								cards [i].gameObject.GetComponent<AchievementPanel> ().Mtitle.text = string.Empty;
								cards [i].gameObject.GetComponent<AchievementPanel> ().Mreward.text = string.Empty;
								cards [i].gameObject.GetComponent<AchievementPanel> ().rank.text = string.Empty;
								continue;
							} else {
								j = playerPosition - 2 - i;
								customRanking = false;
							}
						}

					}

					// In the global view when the player is not among the top rows, card 2 becomes
					// a blank spacer with the separator shown, so list[2] is not displayed.
					if (!isLocal && !isPlayerTopTen && i == 2) {
						rankingSeparator.gameObject.SetActive (true);
						cards [i].gameObject.SetActive (true);
						cards [i].gameObject.GetComponent<AchievementPanel> ().Mtitle.text = string.Empty;
						cards [i].gameObject.GetComponent<AchievementPanel> ().Mreward.text = string.Empty;
						cards [i].gameObject.GetComponent<AchievementPanel> ().rank.text = string.Empty;
						cards [i].gameObject.GetComponent<AchievementPanel> ().Micon.color = Color.white;
					} else {
						
						cards [i].gameObject.SetActive (true);
						cards [i].gameObject.GetComponent<AchievementPanel> ().Mtitle.text = list [j + i].name;
						cards [i].gameObject.GetComponent<AchievementPanel> ().Mreward.text = list [j + i].score.ToString ();

						if (list [j + i].ranking == 0) {
							cards [i].gameObject.GetComponent<AchievementPanel> ().rank.text = string.Empty;
						} else {
							cards [i].gameObject.GetComponent<AchievementPanel> ().rank.text = list [j + i].ranking.ToString ();
						}
						// Cards are reused between draws, so every other row's icon is reset to
						// white.
						if (list [j + i].FB_id == FB.UserId) {
							cards [i].gameObject.GetComponent<AchievementPanel> ().Micon.color = new Color (1f, 0.725f, 0.318f, 1f);
						} else {
							cards [i].gameObject.GetComponent<AchievementPanel> ().Micon.color = Color.white;
						}
					}
				} else {
					// Cards past the end of the list are shown, but blank.
					cards [i].gameObject.SetActive (true);
					cards [i].gameObject.GetComponent<AchievementPanel> ().Micon.color = Color.white;
					cards [i].gameObject.GetComponent<AchievementPanel> ().Mtitle.text = string.Empty;
					cards [i].gameObject.GetComponent<AchievementPanel> ().Mreward.text = string.Empty;
					cards [i].gameObject.GetComponent<AchievementPanel> ().rank.text = string.Empty;
				}
			}
		} else {
			GameManager.action.rankingLoadingIcon.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Marks the left (friends) tab as selected by swapping sprite names; LoadGlobalRanking does
	/// the reverse.
	/// </summary>
	public void LoadFriendRanking(){
		leftButtonTab.GetComponent<UISprite>().spriteName = "Tap_choose";
		rightButtonTab.GetComponent<UISprite>().spriteName = "Tap";
	}

	public void LoadGlobalRanking(){
		leftButtonTab.GetComponent<UISprite>().spriteName = "Tap";
		rightButtonTab.GetComponent<UISprite>().spriteName = "Tap_choose";
	}

	/// <summary>
	/// Saves 100 rows into the DBname class, each with a random score from 0 to 1999, a random
	/// first and last name from the arrays below, and a random id from 2000000 to 2999999. Each row
	/// uses its own async save. score is declared inside the loop, so each callback logs its own
	/// value.
	/// </summary>
	public void Post100score(){
		for(int i=0;i<100;i++){
            ParseObject post = new ParseObject(DBname);
            int score = UnityEngine.Random.Range(0, 2000);
            post["score"] = score;
            post["user"] = names[UnityEngine.Random.Range(0, names.Length)]+ " " + surnames[UnityEngine.Random.Range(0, surnames.Length)];
            post["FB_id"] = (UnityEngine.Random.Range(2000000, 3000000)).ToString();
            post.SaveAsync().ContinueWith(task =>
            {
                Debug.Log("zapisano "+score);
            });
		}
	}

	//random names for profiles

	string[] names = {"Mike","Adam","Sara","Nati","John", "Andrew", "Bill", "Steven", "George", "Lucas", "Joan", "Sandra", "Dorothy", "Jane", "Kelly"};
	string[] surnames = {"Smith","Bukowsky","Walsh","Donovan","Spilberg", "Johnson", "Willis", "De Niro", "Jones", "Brooks", "Pitt", "Morgan", "White", "Brown", "Green"};
}

/// <summary>
/// One leaderboard row. A ranking of 0 means the card shows no rank number, and an empty FB_id
/// keeps the row from being highlighted as the player.
/// </summary>
[System.Serializable]
public class ScoreData {
	public int score;
	public string FB_id;
	public string name;
	public int ranking;
}
