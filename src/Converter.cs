using System;

public static class Converter
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds since 1970-01-01 UTC, back to local time.
	/// </summary>
	public static DateTime ConvertDoubleToDateTime(double seconds)
	{
		return Epoch.AddSeconds(seconds).ToLocalTime();
	}

	/// <summary>
	/// A local (or UTC) time as seconds since 1970-01-01 UTC.
	/// </summary>
	public static double ConvertDateTimeToDouble(DateTime time)
	{
		return (time.ToUniversalTime() - Epoch).TotalSeconds;
	}
}
