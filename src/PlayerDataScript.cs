using System;
using System.Collections.Generic;

using JalvoDex.JsonSchema.Response;

/// <summary>
/// The player's data as the client caches it: the base values from the server and the owned cars,
/// keyed by have_id. BsConnectionService keeps it up to date from the answers.
/// </summary>
public class PlayerDataScript
{
	public enum UserPresentsCategory
	{
		All,
		Car,
		Parts,
		Item,
	}

	/// <summary>
	/// Stored in PlayerPrefs as an int, so the order must not change.
	/// </summary>
	public enum GarageCarSort
	{
		RacingPoint,
		Maker,
		Power,
		StartDash,
		Handling,
		Nitro,
		FuelCost,
		GotDate,
		SlotSize,
		PartsSize,
		AichakuLv,
		Rarity,
		Favorite,
	}

	public enum SortOrder
	{
		Descending,
		Ascending,
	}

	public enum PartsSort
	{
		CorrectionValue,
	}

	/// <summary>
	/// The part categories carry the numbers of JalvoDex.Protocol.PartsSlotType, because a part's
	/// type is cast to this enum.
	/// </summary>
	public enum PartsPowerUpCategory
	{
		All = 0,
		Engine = (int)JalvoDex.Protocol.PartsSlotType.Engine,
		Transmission = (int)JalvoDex.Protocol.PartsSlotType.Transmission,
		Tire = (int)JalvoDex.Protocol.PartsSlotType.Tire,
		Ecu = (int)JalvoDex.Protocol.PartsSlotType.Ecu,
		Nitro = (int)JalvoDex.Protocol.PartsSlotType.Nitro,
		Free = (int)JalvoDex.Protocol.PartsSlotType.Free,
	}

	/// サーバから取得した基本情報
	public GetBase serverRawPlayerBase { get; set; }

	/// ガソリンの自然回復の基準時刻(UTC)
	public DateTime lastServerGasolineUpdateTime { get; set; }

	public int tutorialPhase { get; set; }

	public string playerId { get; set; }

	public bool isCarBoxAvailable { get; set; }

	/// 所持車両(have_idがキー)
	private Dictionary<int, Car> haveCars = new Dictionary<int, Car>();

	/// マイカーのhave_id、基本情報が無ければ-1
	public int myCarHaveId
	{
		get
		{
			if (serverRawPlayerBase == null)
			{
				return -1;
			}
			return serverRawPlayerBase.mycar_have_id;
		}
	}

	/// <summary>
	/// The stored object itself, so changes made to it stay in the cache.
	/// </summary>
	public Car myCar
	{
		get { return GetHaveCar(myCarHaveId); }
	}

	/// ガレージ表示用(レース用データは不要)
	public CarParameter myCarParameter
	{
		get { return JalvoDex.Converter.CarJsonSchemaToCarParameter(myCar, false); }
	}

	public int haveCarCount
	{
		get { return haveCars.Count; }
	}

	public Car GetHaveCar(int haveId)
	{
		Car car;
		if (haveCars.TryGetValue(haveId, out car))
		{
			return car;
		}
		return null;
	}

	/// 新しい配列を返す(呼び出し側でソートする)
	public Car[] GetHaveCarArray()
	{
		return new List<Car>(haveCars.Values).ToArray();
	}

	public Dictionary<int, Car> GetHaveCarDictionary()
	{
		return haveCars;
	}

	public void AddUpdateHaveCar(Car car)
	{
		if (car == null || car.possession == null)
		{
			return;
		}
		haveCars[car.possession.have_id] = car;
	}

	public void RemoveHaveCar(int haveId)
	{
		haveCars.Remove(haveId);
	}

	/// 所持車両を丸ごと入れ替える。nullなら何もしない
	public void ReplaceHaveCars(Car[] cars)
	{
		if (cars == null)
		{
			return;
		}
		haveCars.Clear();
		foreach (var car in cars)
		{
			AddUpdateHaveCar(car);
		}
	}

	public void ReplaceHaveCars(UserCaersGetGarageCars garageCars)
	{
		ReplaceHaveCars(garageCars.cars);
	}

	/// <summary>
	/// Grade-up material cars for the base car: the other owned cars whose id is the base car's
	/// material_car_id. The my-car is listed only when includeMyCar is set.
	/// </summary>
	public Car[] GetSyntheticCarArray(int baseHaveId, bool includeMyCar)
	{
		var list = new List<Car>();
		var baseCar = GetHaveCar(baseHaveId);
		if (baseCar == null)
		{
			return list.ToArray();
		}
		foreach (var car in haveCars.Values)
		{
			if (car.possession.have_id == baseHaveId)
			{
				continue;
			}
			if (!includeMyCar && car.possession.have_id == myCarHaveId)
			{
				continue;
			}
			if (car.common.id == baseCar.common.material_car_id)
			{
				list.Add(car);
			}
		}
		return list.ToArray();
	}

	public int GetSyntheticCarNum(int baseHaveId, bool includeMyCar)
	{
		return GetSyntheticCarArray(baseHaveId, includeMyCar).Length;
	}
}
