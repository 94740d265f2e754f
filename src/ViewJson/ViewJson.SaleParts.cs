/*
 * Holds the player's parts for the parts sale screen, each with a client-side selection flag,
 * built from either the parts-info or the sale-result response. Select and ClearAllSelected change
 * the flags. selectedParts and salesCoin recompute from those flags on each read, so Select's
 * reply and both schemas reflect the latest selection. GetSelectSchema narrows the parts by
 * category through GetPartsArray, sorts that copy with SortParts, and maps each part to a row.
 * GetConfirmSchema summarizes the selection for the confirmation step.
 */
using System;
using System.Collections.Generic;

using JalvoDex.JsonSchema.Response;
using ViewJson.Schema;
using JalvoDex.Protocol;


namespace ViewJson
{
	// 売却対象パーツ選択クラス
	// Sales専用のJalvoDexレスポンスをラップ管理する。
	public class SaleParts
	{
		protected class Parts
		{
			public JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts raw;
			/// <summary>
			/// Client-side selection flag kept beside the server record in raw.
			/// </summary>
			public bool isSelected;
			
			public Parts()
			{
			}
		}
		
		protected int coin;
		protected Parts[] partsArray;
		
		/// <summary>
		/// partsArray stays null when the response or its parts list is missing, and Select
		/// and ClearAllSelected then iterate over null.
		/// </summary>
		public SaleParts(JalvoDex.Protocol.SalesGetPartsInfo.Response res)
		{
			if (res.raw != null && res.raw.parts != null)
			{
				this.coin = res.raw.coin;
				this.partsArray = new Parts[res.raw.parts.Length];
				for(int i= 0; i < this.partsArray.Length; i++)
				{
					this.partsArray[i] = new Parts();
					this.partsArray[i].raw = res.raw.parts[i];
				}
			}
		}
		
		public SaleParts(JalvoDex.Protocol.SalesSaleParts.Response res)
		{
			if (res.raw != null && res.raw.parts != null)
			{
				this.coin = res.raw.coin;
				this.partsArray = new Parts[res.raw.parts.Length];
				for(int i= 0; i < this.partsArray.Length; i++)
				{
					this.partsArray[i] = new Parts();
					this.partsArray[i].raw = res.raw.parts[i];
				}
			}
		}
		

		/// <summary>
		/// Updates every part whose have_id matches, then returns the new selected count and coin
		/// total.
		/// </summary>
		public SalePartsSelectChanged Select(int haveId, bool check)
		{
			foreach(var parts in this.partsArray)
			{
				if (parts.raw == null){continue;}
				if (parts.raw.possession == null){continue;}
				if (parts.raw.possession.have_id == haveId)
				{
					parts.isSelected = check;
				}
			}
			
			var select = new SalePartsSelectChanged()
			{
				is_selected = check,
				selected_num = selectedParts.Length,
				sale_coin = salesCoin
			};
			return select;
		}

		public void ClearAllSelected()
		{
			foreach(var parts in this.partsArray)
			{
				parts.isSelected = false;
			}
		}
		
		
		/// <summary>
		/// Index i follows selectedParts order; a selected part lacking raw or possession leaves 0
		/// at its index.
		/// </summary>
		public int[] selectedPartsHaveIdArray
		{
			get
			{
				var array = new int[selectedParts.Length];
				for(int i = 0; i < selectedParts.Length; i++)
				{
					if (selectedParts[i].raw == null){continue;}
					if (selectedParts[i].raw.possession == null){continue;}
					array[i] = selectedParts[i].raw.possession.have_id;
				}
				return array;
			}
		}
		
		
		/// <summary>
		/// Returns the first matching part's raw record, or null when no have_id matches.
		/// </summary>
		public JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts GetPartsRaw(int haveId)
		{
			foreach(var parts in partsArray)
			{
				if (parts.raw == null){continue;}
				if (parts.raw.possession == null){continue;}
				if (parts.raw.possession.have_id == haveId)
				{
					return parts.raw;
				}
			}
			return null;
		}

		public SalePartsSelect GetSelectSchema(PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			var schema = new SalePartsSelect();
			schema.coin = coin;
			schema.category = category;
			schema.sort = sort;
			schema.sort_order = sortOrder;
			schema.selected_num = selectedParts.Length;
			
			var array = GetPartsArray(category);
			// GetPartsArray returns a new array, so sorting it does not reorder partsArray.
			SortParts(ref array, sort, sortOrder);
			// Starts true and turns false once any listed part with possession data has
			// set_car_have_id 0; an empty list keeps it true.
			schema.no_sellable_item = true;
			schema.parts = new SalePartsSelect.Parts[array.Length];
			for(int i= 0; i < array.Length; i++)
			{
				schema.parts[i] = new SalePartsSelect.Parts();
				var to = schema.parts[i];
				var from = array[i];
				// Parts lacking raw or possession stay as default-valued rows and still count
				// toward the array length.
				if (from.raw == null){continue;}
				if (from.raw.possession == null){continue;}
				to.id = from.raw.id;
				to.type = from.raw.type;
				to.size = from.raw.size;
				to.max_level = from.raw.max_level;
				to.rarity = from.raw.rarity;
				to.name_id = from.raw.name_id;
				to.icon_path = from.raw.icon_path;
				to.power = from.raw.power;
				to.handling = from.raw.handling;
				to.dash = from.raw.dash;
				to.nitro_level = from.raw.nitro_level;
				to.fuel_cost = from.raw.fuel_cost;
				to.size_up_parts_id = from.raw.size_up_parts_id;
				to.is_selected = from.isSelected;
				to.have_id = from.raw.possession.have_id;
				to.level = from.raw.possession.level;
				to.kyoka_do = from.raw.possession.kyoka_do;
				to.kyoka_do_next = from.raw.possession.kyoka_do_next;
				to.sale_price = from.raw.sale_price;
				to.favorite_flag = from.raw.possession.favorite_flag;
				to.set_car_have_id = from.raw.possession.set_car_have_id;
				to.set_car_name_id = from.raw.possession.set_car_name_id;
				
				if(to.set_car_have_id == 0)
				{
					schema.no_sellable_item = false;
				}
			}
			return schema;
		}
		
		public SalePartsConfirm GetConfirmSchema()
		{
			bool anyPartsWithUp =  false;
			var schema = new SalePartsConfirm();
			// max_rarity ends as the highest rarity in the selection; the flag is set if any
			// selected part has level above 1 or kyoka_do above 0.
			foreach(var parts in this.selectedParts)
			{
				schema.max_rarity = Math.Max(schema.max_rarity, parts.raw.rarity);
				
				schema.sale_coin = this.salesCoin;
				
				if (parts.raw != null)
				{
					if (parts.raw.possession != null)
					{
						if (parts.raw.possession.level > 1 || parts.raw.possession.kyoka_do > 0)
						{
							anyPartsWithUp = true;
						}
					}
				}
			}
			schema.contain_kyoka_do_up_parts = anyPartsWithUp;
			
			return schema;
		}

		/// <summary>
		/// Category All returns every part, including ones whose raw is null; any other category
		/// casts raw.type to the category enum and compares.
		/// </summary>
		protected Parts[] GetPartsArray(PlayerDataScript.PartsPowerUpCategory category)
		{
			List<Parts> list = new List<Parts>();
			if (this.partsArray != null)
			{
				if (category == PlayerDataScript.PartsPowerUpCategory.All)
				{
					list.AddRange(this.partsArray);
				}
				else
				{
					for(int i = 0; i < this.partsArray.Length; i++)
					{
						if (this.partsArray[i].raw == null){continue;}
						// The cast compares raw.type as a number against the enum value, so the
						// two must share numbering.
						if (category == (PlayerDataScript.PartsPowerUpCategory)this.partsArray[i].raw.type)
						{
							list.Add(this.partsArray[i]);
						}
					}
				}
			}
			return list.ToArray();
			 
		}

		protected void SortParts(ref Parts[] partsArray, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			if (partsArray != null)
			{
				var comp = new PartsSortComparer(sort, sortOrder);
				// Adapts PartsSortComparer, which compares raw parts records, to the wrapper
				// array.
				Comparison<Parts> comparison = delegate(Parts x, Parts y)
				{
					return comp.Compare(x.raw, y.raw);
				};
				Array.Sort(partsArray, comparison);
			}
			return;

		}
		
		protected Parts[] selectedParts
		{
			get
			{
				var selected = new List<Parts>();
				// Returns an empty array when partsArray was never filled.
				if (this.partsArray == null){return selected.ToArray();}
				foreach(var parts in this.partsArray)
				{
					if (parts.isSelected)
					{
						selected.Add(parts);
					}
				}
				return selected.ToArray();
			}
		}
		
		/// <summary>
		/// Sum of sale_price over the current selection; an empty selection gives 0.
		/// </summary>
		protected int salesCoin
		{
			get
			{
				var sum = 0;
				var selected = this.selectedParts;
				foreach(var parts in selected)
				{
					sum += parts.raw.sale_price;
				}
				return sum;
			}
		}
	}
}
