/*
 * Holds the player's cars for the car sale and medal screens, each paired with a selection flag,
 * and builds view schemas from them. Each constructor copies what one sales response carries:
 * balances, car counts and cars. The medal-car purchase constructor instead reuses the previous
 * instance's car array. Select and ClearAllSelected change the flags. selectedCars, salesCoin and
 * salesMedal recompute from those flags on every read, so the totals follow the current selection.
 * GetSelectSchema filters by maker, sorts, and maps cars to display rows; GetConfirmSchema
 * summarizes the selection for the confirmation step.
 */
using System;
using System.Collections.Generic;

using JalvoDex.JsonSchema.Response;
using ViewJson.Schema;
using JalvoDex.Protocol;


namespace ViewJson
{
	// 売却対象車両選択クラス
	// Sales専用のJalvoDexレスポンスをラップ管理する。
	public class SaleCar
	{
		/// <summary>
		/// Pairs one server car record in raw with a client-side selection flag kept beside it.
		/// </summary>
		protected class Car
		{
			public JalvoDex.JsonSchema.Response.Car raw;
			public bool isSelected;
			
			public Car() {
			}
		}
		
		protected int coin;
		protected int medal;
		/// <summary>
		/// Only the two medal-purchase constructors fill haveCarsNum and haveCarsLimit; instances
		/// built from the other responses keep 0.
		/// </summary>
		public int haveCarsNum;
		public int haveCarsLimit;
		protected Car[] carArray;
		
		public SaleCar(JalvoDex.Protocol.SalesGetCarInfo.Response res)
		{
			if (res.raw != null)
			{
				coin = res.raw.coin;
				medal = res.raw.medal;
				carArray = new Car[res.raw.cars.Length];
				for(int i= 0; i < carArray.Length; i++)
				{
					carArray[i] = new Car();
					carArray[i].raw = res.raw.cars[i];
				}
			}
		}
		
		public SaleCar(JalvoDex.Protocol.SalesSaleCar.Response res)
		{
			if (res.raw != null)
			{
				coin = res.raw.coin;
				// Only coin is read from this response, so medal keeps its default 0 in this
				// instance.
				carArray = new Car[res.raw.cars.Length];
				for(int i= 0; i < carArray.Length; i++)
				{
					carArray[i] = new Car();
					carArray[i].raw = res.raw.cars[i];
				}
			}
		}
		
		
		public SaleCar(JalvoDex.Protocol.SalesSaleMedalCars.Response res)
		{
			if (res.raw != null)
			{
				// Only medal is read from this response, so coin keeps its default 0 in this
				// instance.
				medal= res.raw.medal;
				carArray = new Car[res.raw.cars.Length];
				for(int i= 0; i < carArray.Length; i++)
				{
					carArray[i] = new Car();
					carArray[i].raw = res.raw.cars[i];
				}
			}
		}
		
		
		public SaleCar(JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Response res)
		{
			if (res.raw != null)
			{
				medal = res.raw.medal;
				haveCarsNum = res.raw.have_cars_num;
				haveCarsLimit = res.raw.have_cars_limit;
				carArray = new Car[res.raw.cars.Length];
				for(int i= 0; i < carArray.Length; i++)
				{
					carArray[i] = new Car();
					carArray[i].raw = res.raw.cars[i];
				}
			}
		}
		
		
		public SaleCar(JalvoDex.Protocol.SalesBuyMedalCars.Response res, SaleCar beforeSaleCar)
		{
			if (res.raw != null)
			{
				medal = res.raw.medal;
				haveCarsNum = res.raw.have_cars_num;
				haveCarsLimit = res.raw.have_cars_limit;
				
				// 車はサーバからのレスポンスに含まれていない点が他のサーバ処理と異なるので注意。
				// 理由：このAPIは元がサーバ内で車一覧情報を取得するための呼び出しも兼ねたものであり、
				// 既にその車一覧データを所有するクライアント側を無駄にリプレースする必要がないため。
				this.carArray = beforeSaleCar.carArray;
				
				// 表示情報上、選択フラグをリセットする。
				for(int i= 0; i < this.carArray.Length; i++)
				{
					// beforeSaleCar holds these same Car objects, so this reset clears its
					// selection as well.
					this.carArray[i].isSelected = false;
				}
			}
		}
		
		
		
		/// <summary>
		/// Sets the flag on every car whose have_id matches, then reports the new selected count
		/// and totals; a haveId that matches nothing changes no flag but still returns the current
		/// totals.
		/// </summary>
		public SaleCarSelectChanged Select(int haveId, bool check)
		{
			foreach(var car in carArray)
			{
				if (car.raw == null){continue;}
				if (car.raw.possession == null){continue;}
				if (car.raw.possession.have_id == haveId)
				{
					car.isSelected = check;
				}
			}
			
			var select = new SaleCarSelectChanged()
			{
				is_selected = check,
				selected_num = selectedCars.Length,
				sale_coin = salesCoin,
				sale_medal = salesMedal
			};
			return select;
		}
		
		public void ClearAllSelected()
		{
			foreach(var car in carArray)
			{
				car.isSelected = false;
			}
		}
		
		
		/// <summary>
		/// Entry i follows selectedCars order; a selected car lacking raw or possession leaves 0 at
		/// its index.
		/// </summary>
		public int[] selectedCarHaveIdArray
		{
			get
			{
				var array = new int[selectedCars.Length];
				for(int i = 0; i < selectedCars.Length; i++)
				{
					if (selectedCars[i].raw == null){continue;}
					if (selectedCars[i].raw.possession == null){continue;}
					array[i] = selectedCars[i].raw.possession.have_id;
				}
				return array;
			}
		}
		
		/// <summary>
		/// Linear search by have_id that returns the first matching car's raw record, or null when
		/// none matches.
		/// </summary>
		public JalvoDex.JsonSchema.Response.Car GetPartsRaw(int haveId)
		{
			foreach(var cars in carArray)
			{
				if (cars.raw == null){continue;}
				if (cars.raw.possession == null){continue;}
				if (cars.raw.possession.have_id == haveId)
				{
					return cars.raw;
				}
			}
			return null;
		}
		
		public SaleCarSelect GetSelectSchema(PlayerDataScript playerData, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
		{
			var schema = new SaleCarSelect();
			schema.sort = sort;
			schema.sort_order = sortOrder;
			schema.maker_id = makerId;
			schema.coin = this.coin;
			schema.sale_coin = this.salesCoin;
			schema.medal = this.medal;
			schema.sale_medal = this.salesMedal;
			schema.have_cars_num = this.haveCarsNum;
			schema.have_cars_limit = this.haveCarsLimit;
			schema.selected_num = selectedCars.Length;
			
			// Filtering builds a new array, so sorting it leaves carArray's own order unchanged.
			var sortedArray = FilterCarsByMaker(this.carArray, makerId);
			this.SortCars(ref sortedArray, sort, sortOrder);
			
			schema.cars = new SaleCarSelect.Car[sortedArray.Length];
			for(int i= 0; i < sortedArray.Length; i++)
			{
				schema.cars[i] = new SaleCarSelect.Car();
				var to = schema.cars[i];
				var from = sortedArray[i];
				if (from.raw == null){continue;}
				if (from.raw.possession != null)
				{
					// Marks the row whose have_id equals the player's current car id.
					to.mycar = from.raw.possession.have_id == playerData.myCarHaveId ? true : false;
					to.have_id = from.raw.possession.have_id;
					to.aichaku = from.raw.possession.aichaku_level;
					to.aichaku_xp = from.raw.possession.aichaku_xp;
					to.aichaku_next_xp = from.raw.possession.aichaku_next_xp;
					to.favorite_flag = from.raw.possession.favorite_flag;
				}
				if (from.raw.common != null)
				{
					to.id = from.raw.common.id;
					to.maker_id = from.raw.common.maker_id;
					to.name_id = from.raw.common.name_id;
					to.maker_name_id = from.raw.common.maker_name_id;
					to.icon_path = from.raw.common.icon_path;
					to.rarity = from.raw.common.rarity;
					to.rp = from.raw.common.rp;
					to.system = from.raw.common.system;
					to.sale_price = from.raw.common.sale_price;
					to.sale_medal = from.raw.common.sale_medal;
					to.buy_medal = from.raw.common.buy_medal;
					to.grade_up_car_id = from.raw.common.grade_up_car_id;
				}
				if (from.raw.parts_slot != null)
				{
					// Total adds every slot's size, and used adds the size of each fitted part;
					// slots of size 3 and 2 holding one size-2 part give total 5 and used 2.
					to.total_slot_size = 0;
					foreach(var parts_slot in from.raw.parts_slot)
					{
						to.total_slot_size += parts_slot.size;
						if (parts_slot.parts != null)
						{
							to.used_slot_size += parts_slot.parts.size;
						}
					}
				}
				to.is_selected = from.isSelected;
			}
			
			// When the filtered list holds only the player's current car, the screen is flagged as
			// having nothing to sell; the check runs after the maker filter.
			if (schema.cars.Length == 1 && schema.cars[0].mycar)
			{
				schema.no_sellable_item = true;
			}
			
			return schema;
		}
		
		public SaleCarConfirm GetConfirmSchema()
		{
			var schema = new SaleCarConfirm();
			
			// max_rarity ends as the highest rarity among selected cars; the flag becomes true if
			// any selected car has aichaku_level above 1 or aichaku_xp above 0.
			bool anyCarWithAichakuUp = false;
			foreach(var car in this.selectedCars)
			{
				schema.max_rarity = Math.Max(schema.max_rarity, car.raw.common.rarity);
				
				schema.sale_coin = this.salesCoin;
				schema.sale_medal = this.salesMedal;
				
				if (car.raw != null)
				{
					if (car.raw.possession != null)
					{
						if (car.raw.possession.aichaku_level > 1 || car.raw.possession.aichaku_xp > 0)
						{
							anyCarWithAichakuUp = true;
						}
					}
				}
			}
			schema.contain_aichaku_up_car = anyCarWithAichakuUp;
			
			return schema;
		}

		// メーカーで絞り込み
		protected Car[] FilterCarsByMaker(Car[]cars, int makerId)
		{
			var filtered = new List<Car>(cars.Length);
			foreach(var	car in cars)
			{
				// 0以下の場合は全メーカーを対象とする
				if ((makerId <= 0) || (makerId == car.raw.common.maker_id))
				{
					filtered.Add(car);
				}
			}
			return filtered.ToArray();
		 }

		// 並び替え
		protected void SortCars(ref Car[] cars, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			if (cars != null)
			{
				var comp = new CarSortComparer(sort, sortOrder);
				// Adapts CarSortComparer, which compares raw response cars, to the wrapper type;
				// Array.Sort is not stable, so cars with equal keys may change relative order.
				Comparison<Car> comparison = delegate(Car x, Car y)
				{
					return comp.Compare(x.raw, y.raw);
				};
				Array.Sort(cars, comparison);
			}
		}
		
		
		/// <summary>
		/// Rebuilt from carArray on each read, keeping carArray's order.
		/// </summary>
		protected Car[] selectedCars
		{
			get
			{
				var selected = new List<Car>();
				foreach(var car in this.carArray)
				{
					if (car.isSelected)
					{
						selected.Add(car);
					}
				}
				return selected.ToArray();
			}
		}
		
		/// <summary>
		/// Sum of sale_price over the current selection; selected prices 500 and 1200 give 1700,
		/// and an empty selection gives 0.
		/// </summary>
		protected int salesCoin
		{
			get
			{
				var sum = 0;
				var selected = this.selectedCars;
				foreach(var car in selected)
				{
					sum += car.raw.common.sale_price;
				}
				return sum;
			}
		}
		
		/// <summary>
		/// Sum of sale_medal over the current selection, computed the same way as salesCoin.
		/// </summary>
		protected int salesMedal
		{
			get
			{
				var sum = 0;
				var selected = this.selectedCars;
				foreach(var car in selected)
				{
					sum += car.raw.common.sale_medal;
				}
				return sum;
			}
		}
	}
}
