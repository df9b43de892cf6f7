/*
 * Looks up LeaderBoard rows in Parse whose FB_ID equals a fixed id as soon as the component
 * starts, and writes the first row's object id and decoded data field into textLabel. GetEventData
 * instead calls the GetEventData cloud function and writes the returned dictionary as JSON. Parse
 * results arrive in task continuations, so every label write goes through the
 * DoOnMainThread.ExecuteOnMainThread queue, either directly or through AppendText. The static
 * helpers strip surrounding quotes and apply or undo URL plus regex escaping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;

using System;
using MiniJSONDecode;
using System.Text.RegularExpressions;


public class IOSParseTest : MonoBehaviour				 
{
	public UnityEngine.UI.Text textLabel;

	void Start ()
	{
			CheckIfFacebookPlayerExist();
	}

	static Action oy;
	
	void GetEventData()
	{
		AppendText("GetEventData...");

		
		var parameters = new Dictionary<string, object>();
		// Sends an empty parameter dictionary and expects a string-keyed dictionary back; on
		// success the whole result is serialized to JSON for the label.
		ParseCloud.CallFunctionAsync<Dictionary<string, object>>("GetEventData", parameters).ContinueWith(t => {
			if(t.IsFaulted)
			{	
				AppendText(Json.Serialize(t.Exception.GetBaseException().Message));
			}
			if(t.IsCanceled)
			{
				AppendText(Json.Serialize("Canceled!"));
			}
			
			// Faults and cancellations log their own message first and then also reach this
			// branch; the order of the || matters, because reading t.Result on a faulted or
			// cancelled task would throw.
			if(t.IsFaulted || t.IsCanceled || t.Result == null)
			{	
				AppendText(Json.Serialize("t.Result is NULL"));
				return;
			}
		


			DoOnMainThread.ExecuteOnMainThread.Enqueue(() => 
			                                           {
				
			
				
				AppendText(Json.Serialize(t.Result));
			});



			
		});
	}


	void CheckIfFacebookPlayerExist()
	{
		AppendText("CheckIfFacebookPlayerExist...");
		
		var query = ParseObject.GetQuery("LeaderBoard").WhereEqualTo("FB_ID", "100000000000001");
		query.FindAsync().ContinueWith(t =>
		                               {
			if(t.IsFaulted)
			{	
				AppendText(t.Exception.GetBaseException().Message);
			}
			if(t.IsCanceled)
			{
				AppendText("Canceled!");
			}
			
			if(t.IsFaulted || t.IsCanceled || t.Result == null)
			{	
				AppendText("t.Result is NULL");
				return;
			}
			
			
			
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() => 
			                                           {
				
				
				IEnumerable<ParseObject> rows = t.Result;
				// A query that matches no rows logs the same text as a null result.
				if(rows.Count() == 0)
				AppendText(Json.Serialize("t.Result is NULL"));
				else
				{
                    // The stored value is unquoted before it is decoded: a stored "a%20b", quotes
                    // included, becomes a%20b, then URL decoding gives a b and Regex.Unescape
                    // leaves it as it is.
                    string currentData     = UnEscapeURLAndString(GetParsedString(rows.First().Get<string>("data")));
                    string serverUserID    = GetParsedString(rows.First().ObjectId);
                    int    score           = rows.First().Get<int>("SCORE");

                    AppendText("user ID: "+serverUserID);
                    AppendText("currentData: "+currentData);
				}
				
			});
			
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() => 
			                                           {
				
			});
			
			
		});
	}
	
	public static string GetParsedString (string text)
	{
		// Strips one matching pair of outer quotes, double first and then single; an empty string
		// throws at text[0], while a quoted empty one comes back empty.
		if (text [0] == '"') {
			text = text.Remove (0, 1);
			text = text.Remove (text.Length - 1, 1);
		}
		
		if (text.Length > 0 && text [0] == '\'') {
			text = text.Remove (0, 1);
			text = text.Remove (text.Length - 1, 1);
		}
		
		return text;
	}
	
	public static string UnEscapeURLAndString (string str)
	{
		string value;
		value = WWW.UnEscapeURL (str, System.Text.Encoding.UTF8);
		value = Regex.Unescape (value);
		return value;
	}
	
	/// <summary>
	/// Applies the two escapes in the reverse order of UnEscapeURLAndString, so one undoes the
	/// other: a b becomes a\ b through Regex.Escape and is then URL-encoded, and decoding turns it
	/// back into a\ b and then a b.
	/// </summary>
	public static string EscapeURLAndString (string str)
	{
		string value;
		value = Regex.Escape (str);
		value = WWW.EscapeURL (value, System.Text.Encoding.UTF8);
		return value;
	}
	
	void AppendText(object objectText, bool isNewLine = true)
	{
		// Called from the task callbacks as well as the main thread, so the text is appended on the
		// main thread, in the order of the calls.
		DoOnMainThread.ExecuteOnMainThread.Enqueue(() => textLabel.text += (isNewLine ? "\n" : string.Empty) + objectText);
	}
}
