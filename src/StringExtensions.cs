/*
 * Turns five XML entity references back into their characters and returns null or empty input as
 * is.
 */
using UnityEngine;

public static class StringExtensions
{
	public static string UnescapeXML(this string s)
	{
		if (string.IsNullOrEmpty(s)) return s;
	    string returnString = s;
	    returnString = returnString.Replace("&apos;","'");
	    returnString = returnString.Replace("&quot;","\"");
	    returnString = returnString.Replace("&gt;",">");
	    returnString = returnString.Replace("&lt;","<");
	    // &amp; goes last so "&amp;lt;" ends as "&lt;", not "<".
	    returnString = returnString.Replace("&amp;","&");
	    return returnString;
	}

}
