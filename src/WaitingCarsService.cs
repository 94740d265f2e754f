using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cars whose attached parts are still activating, each with the server time (seconds since 1970,
/// UTC) when it completes. Completed cars are handed out one at a time for a notification.
/// </summary>
public class WaitingCarsService : MonoBehaviour
{
	public class WaitingCar
	{
		public int haveId;
		public long completeTimestampInSec1970;
	}

	private List<WaitingCar> waitingCars = new List<WaitingCar>();
	private WaitingCar notified;

	private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private long nowInSec1970
	{
		get { return (long)(GARRIREXRacing.service.clockService.serverTime - epoch).TotalSeconds; }
	}

	/// <summary>
	/// remainSeconds is the activation time left from now (ViewJson.Converter.CalcPartsActivateTimeAll).
	/// A car registered again gets the new time.
	/// </summary>
	public void Register(int haveId, int remainSeconds)
	{
		ForceRemove(haveId);
		var car = new WaitingCar();
		car.haveId = haveId;
		car.completeTimestampInSec1970 = nowInSec1970 + remainSeconds;
		waitingCars.Add(car);
	}

	public void ForceRemove(params int[] haveIds)
	{
		waitingCars.RemoveAll(car => Array.IndexOf(haveIds, car.haveId) >= 0);
	}

	/// <summary>
	/// The car that completed first among the completed ones; it stays listed until RemoveNotified.
	/// </summary>
	public bool TryGetNotifyHaveID(out int haveId)
	{
		long now = nowInSec1970;
		notified = null;
		foreach (var car in waitingCars)
		{
			if (car.completeTimestampInSec1970 <= now && (notified == null || car.completeTimestampInSec1970 < notified.completeTimestampInSec1970))
			{
				notified = car;
			}
		}
		haveId = (notified != null) ? notified.haveId : 0;
		return notified != null;
	}

	public void RemoveNotified()
	{
		if (notified != null)
		{
			waitingCars.Remove(notified);
			notified = null;
		}
	}

	public string testSerialize()
	{
		return JsonHelper.Serialize(waitingCars.ToArray());
	}

	public void testDeserialize(string json)
	{
		waitingCars = new List<WaitingCar>(JsonHelper.Deserialize<WaitingCar[]>(json));
		notified = null;
	}
}
