using System;

public static class DateTimeExtensions
{
	private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

	/// <summary>
	/// Whole seconds since 1970-01-01 00:00, reading the date's clock as it is, with no time zone
	/// conversion: local times give local-clock seconds, so compare them only with each other.
	/// </summary>
	public static int ConvertToUnix(this DateTime time)
	{
		return (int)(time - _unixEpoch).TotalSeconds;
	}
}
