/*
 * Keeps a client-side record of the cars held in the car box, keyed by have id, together with the
 * garage and box counts and limits, and turns either collection into sorted, filtered view
 * objects. The constructor seeds this state from a car-box response, and SwapCars then moves
 * entries between the box dictionary and the garage in the player data and adjusts the counts.
 * ToGarageCars and ToCarBoxCars both go through ToCars, which copies the cars, drops other makers
 * with FilterMakerCars, orders them with CarSortComparer and copies each car's fields into a
 * CarBoxCars entry. ToCarBoxSwap snapshots the four counters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ViewJson;
using ViewJson.Schema;
using JalvoDex.Protocol;

namespace ViewJson
{
	public class CarBox
	{
		/// <summary>
		/// Counts and limits for the garage and the box; only the two counts change after
		/// construction, and SwapCars changes them.
		/// </summary>
		private int haveCarsNum;
		private int haveCarsLimit;
		private int carBoxCarsNum;
		private int carBoxCarsLimit;
		/// <summary>
		/// Box cars keyed by possession.have_id; Dictionary.Add throws if a response repeats a have
		/// id.
		/// </summary>
		private Dictionary<int, JalvoDex.JsonSchema.Response.Car> carBoxDic = new Dictionary<int, JalvoDex.JsonSchema.Response.Car> ();

		/// <summary>
		/// Read anew from the player data on every access, so garage views always reflect the
		/// latest AddUpdateHaveCar and RemoveHaveCar calls.
		/// </summary>
		private Dictionary<int, JalvoDex.JsonSchema.Response.Car> garageCarDic {
			get {
				return GARRIREXRacing.instance.playerData.GetHaveCarDictionary ();				
			}
		}

		public CarBox (UserCarsGetCarBoxCars.Response res)
		{
			// With no raw payload, every counter stays zero and the box stays empty.
			if (res.raw == null) {
				return;
			}
			haveCarsNum = res.raw.have_cars_num;
			haveCarsLimit = res.raw.have_cars_limit;
			carBoxCarsNum = res.raw.car_box_cars_num;
			carBoxCarsLimit = res.raw.car_box_cars_limit;
			carBoxDic.Clear ();
			foreach (var car in res.raw.car_box_cars) {
				carBoxDic.Add (car.possession.have_id, car);
			}
		}

		public void SwapCars (UserCarsSwapCars.Response response)
		{
			// The response ids are named from the side the cars leave: garage ids go into the box,
			// box ids come out to the garage.
			int[] moveToCarBox = response.garageCarIds;
			int[] moveToGarage = response.carBoxCarIds;

			PlayerDataScript playerData = GARRIREXRacing.instance.playerData;
    
			// The box entry is copied into the garage before the removal loop below, because that
			// loop deletes the only copy this class holds; ids missing from the box are skipped.
			foreach (int id in moveToGarage) {
			
				if (carBoxDic.ContainsKey (id)) {
					playerData.AddUpdateHaveCar (carBoxDic [id]);
				}
			}

			// New box cars from the response are added before the outgoing ids are removed, so an
			// id in both places would hit Add while still present and throw.
			if (response.raw.car_box_cars != null) {
				foreach (var car in response.raw.car_box_cars) {
					carBoxDic.Add (car.possession.have_id, car);
				}
			}
			foreach (int id in moveToGarage) {
				if (carBoxDic.ContainsKey (id)) {
					carBoxDic.Remove (id);
				}
			}

			foreach (int id in moveToCarBox) {
				playerData.RemoveHaveCar (id);
			}

			// Counts shift by the array lengths, not by how many ids were found; with 10 garage
			// and 5 box cars, moving 2 in and 1 out gives 10-2+1=9 and 5+2-1=6.
			haveCarsNum = haveCarsNum - moveToCarBox.Length + moveToGarage.Length;
			carBoxCarsNum = carBoxCarsNum + moveToCarBox.Length - moveToGarage.Length;
		}

		public CarParameter GetCarBoxCarParameter (int haveId)
		{
			// Returns null when the have id is not in the box, including cars that are now in the
			// garage.
			if (carBoxDic.ContainsKey (haveId)) {
				return JalvoDex.Converter.CarJsonSchemaToCarParameter (carBoxDic [haveId], false);
			}
			return null;
		}

		public CarBoxCars ToGarageCars (PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
		{
			return ToCars (garageCarDic, sort, sortOrder, makerId);
		}

		public CarBoxCars ToCarBoxCars (PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
		{
			return ToCars (carBoxDic, sort, sortOrder, makerId);
		}

		public CarBoxSwap ToCarBoxSwap ()
		{
			CarBoxSwap json = new CarBoxSwap ();
			json.have_cars_num = haveCarsNum;
			json.have_cars_limit = haveCarsLimit;
			json.car_box_cars_num = carBoxCarsNum;
			json.car_box_cars_limit = carBoxCarsLimit;
			return json;
		}

		private CarBoxCars ToCars (Dictionary<int, JalvoDex.JsonSchema.Response.Car> carDic,
		                                 PlayerDataScript.GarageCarSort sort,
		                                 PlayerDataScript.SortOrder sortOrder,
		                                 int makerId)
		{
			PlayerDataScript pdScript = GARRIREXRacing.instance.playerData;
			CarBoxCars carboxCars = new CarBoxCars ();
			carboxCars.sort = sort.ToString ();
			carboxCars.sort_order = sortOrder.ToString ();
			carboxCars.maker_id = makerId;

			// Works on a copy of the values, so filtering and sorting never touch the source
			// dictionary.
			JalvoDex.JsonSchema.Response.Car[] cars = new JalvoDex.JsonSchema.Response.Car[carDic.Values.Count];
			carDic.Values.CopyTo (cars, 0);
			cars = FilterMakerCars (cars, makerId);
			SortCars (ref cars, sort, sortOrder);
			carboxCars.cars = new CarBoxCars.Car[cars.Length];
			for (int i = 0; i < cars.Length; i++) {
				carboxCars.cars [i] = new CarBoxCars.Car ();
				var carJson = carboxCars.cars [i];
				var carResponse = cars [i];
				// A null car still leaves a default entry in its slot, keeping the output the same
				// length as the sorted array.
				if (carResponse == null) {
					continue;
				}
				if (carResponse.possession != null) {
					// Marks the car that matches the player's current myCarHaveId.
					carJson.mycar = ((carResponse.possession.have_id == pdScript.myCarHaveId) ? true : false);
					carJson.have_id = carResponse.possession.have_id;
					carJson.aichaku = carResponse.possession.aichaku_level;
					carJson.aichaku_xp = carResponse.possession.aichaku_xp;
					carJson.aichaku_next_xp = carResponse.possession.aichaku_next_xp;
                    carJson.favorite_flag = carResponse.possession.favorite_flag;
				}
				if (carResponse.common != null) {
					carJson.name_id = carResponse.common.name_id;
					carJson.maker_id = carResponse.common.maker_id;
					carJson.maker_name_id = carResponse.common.maker_name_id;
					carJson.icon_path = carResponse.common.icon_path;
					carJson.rarity = carResponse.common.rarity;
					carJson.rp = carResponse.common.rp;
					carJson.system = carResponse.common.system;
					carJson.power = carResponse.common.power;
					carJson.dash = carResponse.common.dash;
					carJson.handling = carResponse.common.handling;
					carJson.nitro_level = carResponse.common.nitro_level;
					carJson.fuel_cost = carResponse.common.fuel_cost;
					carJson.grade_up_car_id = carResponse.common.grade_up_car_id;
				}
				if (carResponse.parts_slot != null) {
					// total_slot_size counts every slot, while used_slot_size counts only slots
					// holding parts; slots of size 2 and 3 with a size-1 part in the first give 5
					// and 1.
					carJson.total_slot_size = 0;
					foreach (var partsSlot in carResponse.parts_slot) {
						carJson.total_slot_size += partsSlot.size;
						if (partsSlot.parts != null) {
							carJson.used_slot_size += partsSlot.parts.size;
						}
					}
				}
			}
			return carboxCars;
		}
        
		/// <summary>
		/// A makerId of zero or below keeps every car; otherwise only cars of that maker remain, in
		/// their original order.
		/// </summary>
		protected JalvoDex.JsonSchema.Response.Car[] FilterMakerCars (JalvoDex.JsonSchema.Response.Car[] cars, int makerId)
		{
			List<JalvoDex.JsonSchema.Response.Car> result = new List<JalvoDex.JsonSchema.Response.Car>(cars.Length);
			foreach (JalvoDex.JsonSchema.Response.Car car in cars) {
				if (makerId <= 0 || makerId == car.common.maker_id)
				{
					result.Add(car);
				}
			}
			return result.ToArray();
		}

		protected void SortCars (ref JalvoDex.JsonSchema.Response.Car[] cars,
		                         PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			// A null array is left as is; otherwise the array is replaced in place through ref.
			if (cars != null) {
				CarSortComparer comp = new CarSortComparer (sort, sortOrder);
				Array.Sort<JalvoDex.JsonSchema.Response.Car> (cars, (x, y) => {return comp.Compare(x, y);});
			}
		}
	}
	
	/// <summary>
	/// Builds a comparison from one sort key and one direction, with tie-breaks on attachment
	/// level, attachment xp and finally common id.
	/// </summary>
	public class CarSortComparer : IComparer<JalvoDex.JsonSchema.Response.Car>
	{
		public PlayerDataScript.GarageCarSort sort;
		public PlayerDataScript.SortOrder sortOrder;
		
		public CarSortComparer (PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			this.sort = sort;
			this.sortOrder = sortOrder;
		}
		
		public int Compare (JalvoDex.JsonSchema.Response.Car one, JalvoDex.JsonSchema.Response.Car two)
		{
			JalvoDex.JsonSchema.Response.Car x;
			JalvoDex.JsonSchema.Response.Car y;
			// Descending compares the cars as given and Ascending swaps them, so every key below
			// is written once for Descending and reversed for Ascending.
			switch (sortOrder)
			{
			case PlayerDataScript.SortOrder.Descending:
				x = one;
				y = two;
				break;
			case PlayerDataScript.SortOrder.Ascending:
				y = one;
				x = two;
				break;
			default:
				// Any other direction nulls both sides, so every pair compares equal.
				x = null;
				y = null;
				break;
			}
			
			if (x == null && y == null)
			{
				return 0;
			}
			// A null car goes first in Descending and, with the swap, last in Ascending.
			if (x == null)
			{
				return -1;
			}
			if (y == null)
			{
				return 1;
			}
			
			// The attachment tie-breaks run only when both cars have possession data.
			bool isMycar = true;
			if(x.possession == null || y.possession == null)
			{
				isMycar = false;
			}

			// Cars without common data compare equal to everything.
			if (x.common == null || y.common == null)
			{
				return 0;
			}

			// int.MaxValue marks that no sort key matched; the end of the method turns it into 0
			// without the id tie-break.
			int com = int.MaxValue;


			switch (sort)
			{
			case PlayerDataScript.GarageCarSort.Maker:
				// Maker and fuel cost subtract x from y's opposite side, so under Descending lower
				// values come first: makers 1 and 3 give -2, putting maker 1 ahead.
				com = x.common.maker_id - y.common.maker_id;
				break;
			case PlayerDataScript.GarageCarSort.RacingPoint:
				// Keys written as y minus x put higher values first under Descending: rp 10
				// against 5 gives -5, so the rp-10 car sorts first.
				com = y.common.rp - x.common.rp;
				break;
			case PlayerDataScript.GarageCarSort.Power:
				com = y.common.power - x.common.power;
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				break;
			case PlayerDataScript.GarageCarSort.StartDash:
				com = y.common.dash - x.common.dash;
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				break;
			case PlayerDataScript.GarageCarSort.Handling:
				com = y.common.handling - x.common.handling;
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				break;
			case PlayerDataScript.GarageCarSort.Nitro:
				com = y.common.nitro_level - x.common.nitro_level;
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				
				break;
			case PlayerDataScript.GarageCarSort.FuelCost:
				com = x.common.fuel_cost - y.common.fuel_cost;
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				break;
			case PlayerDataScript.GarageCarSort.GotDate:
				// Compares y's get date against x's, so under Descending the greater date comes
				// first, then the higher id.
				com = y.possession.get_date.CompareTo(x.possession.get_date);
				if(com == 0)
				{
					com = y.common.id - x.common.id;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				break;
			case PlayerDataScript.GarageCarSort.SlotSize:
				// A car with no slot list sorts before one that has a list, and two such cars
				// compare equal here.
				if (x.parts_slot == null)
				{
					com = (y.parts_slot == null) ? 0 : -1;
				}
				else if (y.parts_slot == null)
				{
					com = 1;
				}
				else
				{
					int xSlotSize = 0;
					int ySlotSize = 0;
					foreach(var slot in x.parts_slot)
					{
						xSlotSize += slot.size;
					}
					foreach(var slot in y.parts_slot)
					{
						ySlotSize += slot.size;
					}
					// Sorts by total slot capacity, counting empty slots too.
					com = ySlotSize - xSlotSize;
				}
				break;
			case PlayerDataScript.GarageCarSort.PartsSize:
				if (x.parts_slot == null)
				{
					com = (y.parts_slot == null) ? 0 : -1;
				}
				else if (y.parts_slot == null)
				{
					com = 1;
				}
				else
				{
					int xPartsSize = 0;
					int yPartsSize = 0;
					
					foreach(var slot in x.parts_slot)
					{
						// Only slots that hold parts add to the parts total.
						if (slot.parts != null)
						{
							xPartsSize += slot.parts.size;
						}
					}
					foreach(var slot in y.parts_slot)
					{
						if (slot.parts != null)
						{
							yPartsSize += slot.parts.size;
						}
					}
					com = yPartsSize - xPartsSize;
				}
				break;
			case PlayerDataScript.GarageCarSort.AichakuLv:
				// Sorts by attachment level, then by xp within the same level.
				com = y.possession.aichaku_level - x.possession.aichaku_level;
				if (com == 0)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
				break;
			case PlayerDataScript.GarageCarSort.Rarity:
// mod start Rarityが同じなら、idでソートする_____2013/9/25______________________
				com = y.common.rarity - x.common.rarity;
				// Cars with the same rarity are split by id, so the attachment tie-breaks after it
				// only matter for equal ids.
				if(com == 0)
				{
					com = y.common.id - x.common.id;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_level - x.possession.aichaku_level;
				}
				if(com == 0 && isMycar)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
// mod end_____________________________________________________________________
				break;
            case PlayerDataScript.GarageCarSort.Favorite:
                // Favorite, level and xp read possession without checking isMycar.
                com = y.possession.favorite_flag.CompareTo(x.possession.favorite_flag);
                if(com == 0)
                {
					com = y.possession.aichaku_level - x.possession.aichaku_level;
                }
				if(com == 0)
				{
					com = y.possession.aichaku_xp - x.possession.aichaku_xp;
				}
                break;
            default:
                break;
			}
			
			// Any remaining tie is broken by common id, higher first under Descending, so ordering
			// does not depend on the unstable Array.Sort.
			if (com == 0)
			{
				com = y.common.id - x.common.id;
			}
			else if (com == int.MaxValue)
			{
				com = 0;
			}
			return com;
		}
	}
}
