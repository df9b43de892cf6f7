using System;
using System.Text;

/// <summary>
/// Base64 of a string's UTF-8 bytes, and back. Used for the mission and event saves.
/// </summary>
public static class Base64Encryptor
{
	public static string Base64Encode(string plainText)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
	}

	public static string Base64Decode(string encodedText)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(encodedText));
	}
}
