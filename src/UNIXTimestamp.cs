using System;

/// <summary>
/// Seconds since 1970-01-01 00:00 UTC.
/// </summary>
public static class UNIXTimestamp
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// A local or unspecified time is taken as local time and converted to UTC first.
	/// </summary>
	public static int GetUNIXTimestampInt(DateTime dateTime)
	{
		return (int)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
	}

	/// <summary>
	/// Gives local time, since the caller measures it against DateTime.Now.
	/// </summary>
	public static DateTime ConvertTimestampToDateTime(int timestamp)
	{
		return Epoch.AddSeconds(timestamp).ToLocalTime();
	}
}
