using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the offset between the server clock and this device's clock.
/// </summary>
public class ClockService : MonoBehaviour
{
	private TimeSpan offset = TimeSpan.Zero;

	/// <summary>
	/// The current server time in UTC; the device clock until a server time has been set.
	/// </summary>
	public DateTime serverTime
	{
		get { return DateTime.UtcNow + offset; }
	}

	/// <summary>
	/// serverTime is an invariant UTC timestamp such as "2015-06-15 12:34:56"; the server stamped it
	/// about half the round trip ago. An unparsable value keeps the old offset.
	/// </summary>
	public void SetServerTime(string serverTime, TimeSpan roundTrip)
	{
		DateTime time;
		if (DateTime.TryParse(serverTime, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
		{
			offset = time + TimeSpan.FromTicks(roundTrip.Ticks / 2) - DateTime.UtcNow;
		}
	}
}
