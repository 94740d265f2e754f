/*
 * Holds the player's parts from an all-parts or a power-up response and tracks one base part plus
 * any number of material parts for the power-up screens. Each constructor copies the coin, the
 * per-material cost and only those parts that have a possession record; a missing raw body leaves
 * zero coin and an empty list. SetBaseParts and SetMaterialParts change the selection in place,
 * and GetTop, GetBaseSelect and GetMaterialSelect read it to build page schemas. The select pages
 * filter by category and sort with PartsSortComparer. The coin to use is recomputed from the
 * material count each time and never stored.
 */
using System;
using System.Collections.Generic;

using ViewJson.Schema;

namespace ViewJson
{
	// パーツ強化のベース・素材選択クラス
	// UserPartsGetAllParts / UserPartsPowerUp のレスポンスをラップ管理する。
	public class PartsPowerUp
	{
		protected class Parts
		{
			public JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts raw;
			/// <summary>
			/// False by default; changed only by SetMaterialParts, cleared by SetBaseParts for the
			/// new base and by ClearAllMaterialParts.
			/// </summary>
			public bool isMaterial;
		}

		protected int coin;
		/// <summary>Coin per material part.</summary>
		protected int partsCost;
		protected Parts[] partsArray = new Parts[0];
		/// <summary>
		/// 0 until SetBaseParts finds a part with the given have_id; an unknown id leaves it
		/// unchanged.
		/// </summary>
		protected int baseHaveId;

		public PartsPowerUp(JalvoDex.Protocol.UserPartsGetAllParts.Response res)
		{
			if (res.raw != null)
			{
				Setup(res.raw.coin, res.raw.parts_cost, res.raw.parts);
			}
		}

		public PartsPowerUp(JalvoDex.Protocol.UserPartsPowerUp.Response res)
		{
			if (res.raw != null)
			{
				Setup(res.raw.coin, res.raw.parts_cost, res.raw.parts);
			}
		}

		void Setup(int coin, int partsCost, JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts[] parts)
		{
			this.coin = coin;
			this.partsCost = partsCost;
			if (parts == null)
			{
				return;
			}
			var list = new List<Parts>();
			foreach (var raw in parts)
			{
				// Dropping parts without possession lets every later read of raw.possession in
				// this class go without a null check.
				if (raw != null && raw.possession != null)
				{
					list.Add(new Parts() { raw = raw });
				}
			}
			// Assigned only here; with null parts the array stays the empty one from the field
			// initialiser.
			this.partsArray = list.ToArray();
		}

		/// <summary>0 while no base part is chosen.</summary>
		public int basePartsHaveId
		{
			get { return baseHaveId; }
		}

		public int[] materialPartsHaveIdArray
		{
			get
			{
				var list = new List<int>();
				foreach (var parts in partsArray)
				{
					if (parts.isMaterial)
					{
						// In partsArray order, which is the response order, not any display sort.
						list.Add(parts.raw.possession.have_id);
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>The base part's category, All while no base part is chosen.</summary>
		public PlayerDataScript.PartsPowerUpCategory selectedBasePartsCategory
		{
			get
			{
				var raw = GetPartsRaw(baseHaveId);
				// Casts the part's integer type straight to the enum, the same mapping
				// GetPartsArray uses to filter.
				return raw != null ? (PlayerDataScript.PartsPowerUpCategory)raw.type : PlayerDataScript.PartsPowerUpCategory.All;
			}
		}

		public int GetMaterialPartsNumCategory(PlayerDataScript.PartsPowerUpCategory category)
		{
			return GetPartsArray(category).Length;
		}

		public PartsPowerUpMaterialSelectChanged SetMaterialParts(int haveId, bool selected)
		{
			foreach (var parts in partsArray)
			{
				// ベースパーツは素材にできない
				if (parts.raw.possession.have_id == haveId && haveId != baseHaveId)
				{
					// Every entry with this have_id is set, because the loop does not stop at the
					// first match.
					parts.isMaterial = selected;
				}
			}
			// Example: with partsCost 100 and two materials already chosen, selecting a third
			// returns use_coin 300 and material_selected_num 3. Passing the base part's id changes
			// nothing and returns material_selected false.
			return new PartsPowerUpMaterialSelectChanged()
			{
				use_coin = useCoin,
				material_selected_num = materialPartsHaveIdArray.Length,
				material_selected = selected && haveId != baseHaveId,
			};
		}

		public void ClearAllMaterialParts()
		{
			foreach (var parts in partsArray)
			{
				parts.isMaterial = false;
			}
		}

		public void SetBaseParts(int haveId)
		{
			foreach (var parts in partsArray)
			{
				if (parts.raw.possession.have_id == haveId)
				{
					baseHaveId = haveId;
					// Clearing the flag keeps the new base out of materialPartsHaveIdArray and so
					// out of useCoin.
					parts.isMaterial = false;
				}
			}
		}

		public void SetFavoriteFlag(int haveId, bool favorite)
		{
			var raw = GetPartsRaw(haveId);
			if (raw != null)
			{
				// Writes into the response's own object, so later GetTop and select schemas show
				// the new flag.
				raw.possession.favorite_flag = favorite;
			}
		}

		public JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts GetPartsRaw(int haveId)
		{
			foreach (var parts in partsArray)
			{
				if (parts.raw.possession.have_id == haveId)
				{
					return parts.raw;
				}
			}
			return null;
		}

		public PartsPowerUpTop GetTop()
		{
			var schema = new PartsPowerUpTop();
			schema.coin = coin;
			schema.use_coin = useCoin;
			var raw = GetPartsRaw(baseHaveId);
			// With no part matching baseHaveId, base_parts keeps its default and only the coin
			// fields and materials are filled.
			if (raw != null)
			{
				var b = new PartsPowerUpTop.BaseParts();
				b.id = raw.id;
				b.type = raw.type;
				b.size = raw.size;
				b.max_level = raw.max_level;
				b.rarity = raw.rarity;
				b.name_id = raw.name_id;
				b.icon_path = raw.icon_path;
				b.power = raw.power;
				b.handling = raw.handling;
				b.dash = raw.dash;
				b.nitro_level = raw.nitro_level;
				b.fuel_cost = raw.fuel_cost;
				b.size_up_parts_id = raw.size_up_parts_id;
				b.base_selected = true;
				b.have_id = raw.possession.have_id;
				b.level = raw.possession.level;
				b.kyoka_do = raw.possession.kyoka_do;
				b.kyoka_do_next = raw.possession.kyoka_do_next;
				b.set_car_have_id = raw.possession.set_car_have_id;
				b.set_car_name_id = raw.possession.set_car_name_id;
				b.get_date = raw.possession.get_date;
				b.favorite_flag = raw.possession.favorite_flag;
				schema.base_parts = b;
			}
			var materials = new List<PartsPowerUpTop.MaterialParts>();
			foreach (var parts in partsArray)
			{
				if (parts.isMaterial)
				{
					materials.Add(new PartsPowerUpTop.MaterialParts()
					{
						rarity = parts.raw.rarity,
						name_id = parts.raw.name_id,
						icon_path = parts.raw.icon_path,
						level = parts.raw.possession.level,
						kyoka_do = parts.raw.possession.kyoka_do,
					});
				}
			}
			// Listed in partsArray order; this schema is not sorted.
			schema.material_parts = materials.ToArray();
			return schema;
		}

		public PartsPowerUpBaseSelect GetBaseSelect(PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			var schema = new PartsPowerUpBaseSelect();
			schema.category = category;
			schema.sort = sort;
			schema.sort_order = sortOrder;
			var array = GetSortedParts(category, sort, sortOrder);
			schema.parts = new PartsPowerUpBaseSelect.Parts[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				var to = new PartsPowerUpBaseSelect.Parts();
				var raw = array[i].raw;
				to.id = raw.id;
				to.type = raw.type;
				to.size = raw.size;
				to.max_level = raw.max_level;
				to.rarity = raw.rarity;
				to.name_id = raw.name_id;
				to.icon_path = raw.icon_path;
				to.power = raw.power;
				to.handling = raw.handling;
				to.dash = raw.dash;
				to.nitro_level = raw.nitro_level;
				to.fuel_cost = raw.fuel_cost;
				to.size_up_parts_id = raw.size_up_parts_id;
				to.base_selected = raw.possession.have_id == baseHaveId;
				to.material_selected = array[i].isMaterial;
				to.have_id = raw.possession.have_id;
				to.level = raw.possession.level;
				to.kyoka_do = raw.possession.kyoka_do;
				to.kyoka_do_next = raw.possession.kyoka_do_next;
				to.set_car_have_id = raw.possession.set_car_have_id;
				to.set_car_name_id = raw.possession.set_car_name_id;
				to.favorite_flag = raw.possession.favorite_flag;
				schema.parts[i] = to;
			}
			return schema;
		}

		public PartsPowerUpMaterialSelect GetMaterialSelect(PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			var schema = new PartsPowerUpMaterialSelect();
			schema.coin = coin;
			schema.use_coin = useCoin;
			schema.category = category;
			schema.sort = sort;
			schema.sort_order = sortOrder;
			// Counts materials across all categories, not only the category being shown.
			schema.material_selected_num = materialPartsHaveIdArray.Length;
			var array = GetSortedParts(category, sort, sortOrder);
			schema.parts = new PartsPowerUpMaterialSelect.Parts[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				var to = new PartsPowerUpMaterialSelect.Parts();
				var raw = array[i].raw;
				to.id = raw.id;
				to.type = raw.type;
				to.size = raw.size;
				to.max_level = raw.max_level;
				to.rarity = raw.rarity;
				to.name_id = raw.name_id;
				to.icon_path = raw.icon_path;
				to.power = raw.power;
				to.handling = raw.handling;
				to.dash = raw.dash;
				to.nitro_level = raw.nitro_level;
				to.fuel_cost = raw.fuel_cost;
				to.size_up_parts_id = raw.size_up_parts_id;
				to.base_selected = raw.possession.have_id == baseHaveId;
				to.material_selected = array[i].isMaterial;
				to.have_id = raw.possession.have_id;
				to.level = raw.possession.level;
				to.kyoka_do = raw.possession.kyoka_do;
				to.kyoka_do_next = raw.possession.kyoka_do_next;
				to.set_car_have_id = raw.possession.set_car_have_id;
				to.set_car_name_id = raw.possession.set_car_name_id;
				to.favorite_flag = raw.possession.favorite_flag;
				schema.parts[i] = to;
			}
			return schema;
		}

		/// <summary>Category All returns every part; any other category compares it with the part's type.</summary>
		protected Parts[] GetPartsArray(PlayerDataScript.PartsPowerUpCategory category)
		{
			var list = new List<Parts>();
			foreach (var parts in partsArray)
			{
				if (category == PlayerDataScript.PartsPowerUpCategory.All || category == (PlayerDataScript.PartsPowerUpCategory)parts.raw.type)
				{
					list.Add(parts);
				}
			}
			return list.ToArray();
		}

		protected Parts[] GetSortedParts(PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			var array = GetPartsArray(category);
			var comp = new PartsSortComparer(sort, sortOrder);
			// GetPartsArray returns a new array, so sorting leaves partsArray's order untouched.
			// The comparer's last tie-break is the part id, so only possessions of the same part
			// with equal rarity and level can come out in either order.
			Array.Sort(array, (Parts x, Parts y) => comp.Compare(x.raw, y.raw));
			return array;
		}

		protected int useCoin
		{
			// Example: partsCost 150 with three materials gives 450; with no materials it is 0.
			get { return partsCost * materialPartsHaveIdArray.Length; }
		}
	}
}
