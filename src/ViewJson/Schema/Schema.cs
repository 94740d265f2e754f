// The page schemas that ViewJson.Schema.cs lacks; fields as Converter, CarBox, SaleCar and SaleParts fill them.
namespace ViewJson
{
	namespace Schema
	{
		/// <summary>
		/// Public snake_case fields; when an instance is serialised by field name, each name is the
		/// key the page receives, so renaming a field changes the page's data.
		/// </summary>
		public class SaleCarSelect
		{
			/// <summary>
			/// Typed with PlayerDataScript's enums, while CarBoxCars keeps sort and sort_order as
			/// strings, so values moved between the two need converting.
			/// </summary>
			public PlayerDataScript.GarageCarSort sort;
			public PlayerDataScript.SortOrder sort_order;
			public int maker_id;
			public int coin;
			public int sale_coin;
			public int medal;
			public int sale_medal;
			public int have_cars_num;
			public int have_cars_limit;
			public int selected_num;
			public bool no_sellable_item;
			public Car[] cars;
			/// <summary>
			/// A nested type of its own, separate from CarBoxCars.Car and CarSynthesisResult.Car
			/// even where fields overlap; changing one does not change the others.
			/// </summary>
			public class Car
			{
				public bool mycar;
				public int have_id;
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public bool favorite_flag;
				public int id;
				public int maker_id;
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
				public int system;
				public int sale_price;
				public int sale_medal;
				public int buy_medal;
				public int grade_up_car_id;
				public int total_slot_size;
				public int used_slot_size;
				public bool is_selected;
			}
		}

		public class SaleCarConfirm
		{
			public int max_rarity;
			public int sale_coin;
			public int sale_medal;
			public bool contain_aichaku_up_car;
		}

		/// <summary>
		/// Same pattern as PartsPowerUpMaterialSelectChanged from PartsPowerUp.SetMaterialParts:
		/// one item's selected flag, the new selected count and the coin total.
		/// </summary>
		public class SaleCarSelectChanged
		{
			public bool is_selected;
			public int selected_num;
			public int sale_coin;
			public int sale_medal;
		}

		public class SalePartsSelect
		{
			public int coin;
			/// <summary>
			/// The same enum that PartsPowerUp.GetPartsArray compares with a part's integer type,
			/// where All matches every part.
			/// </summary>
			public PlayerDataScript.PartsPowerUpCategory category;
			/// <summary>
			/// Read by PartsSortComparer, where CorrectionValue sorts by power + handling + dash +
			/// nitro_level and any other value goes straight to the rarity, level and id
			/// tie-breaks.
			/// </summary>
			public PlayerDataScript.PartsSort sort;
			public PlayerDataScript.SortOrder sort_order;
			public int selected_num;
			public bool no_sellable_item;
			public Parts[] parts;
			/// <summary>
			/// Its fields match what PartsPowerUp copies from a raw part (id through
			/// size_up_parts_id) and from its possession (have_id, level, kyoka_do, kyoka_do_next,
			/// favorite_flag and the set_car fields).
			/// </summary>
			public class Parts
			{
				public int id;
				public int type;
				public int size;
				public int max_level;
				public int rarity;
				public string name_id;
				public string icon_path;
				public int power;
				public int handling;
				public int dash;
				public int nitro_level;
				public int fuel_cost;
				public int size_up_parts_id;
				public bool is_selected;
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int sale_price;
				public bool favorite_flag;
				public int set_car_have_id;
				public string set_car_name_id;
			}
		}

		public class SalePartsConfirm
		{
			public int max_rarity;
			public int sale_coin;
			public bool contain_kyoka_do_up_parts;
		}

		/// <summary>
		/// Like SaleCarSelectChanged but without sale_medal, matching SalePartsConfirm, which also
		/// carries only coin.
		/// </summary>
		public class SalePartsSelectChanged
		{
			public bool is_selected;
			public int selected_num;
			public int sale_coin;
		}

		public class SaleTop
		{
			public int coin;
			public int medal;
		}

		public class CarBoxCars
		{
			/// <summary>
			/// Strings here, unlike the enum-typed sort fields of SaleCarSelect and
			/// SalePartsSelect.
			/// </summary>
			public string sort;
			public string sort_order;
			public int maker_id;
			public Car[] cars;
			public class Car
			{
				public bool mycar;
				public int have_id;
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public bool favorite_flag;
				public string name_id;
				public int maker_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
				public int system;
				public int power;
				public int dash;
				public int handling;
				public int nitro_level;
				public int fuel_cost;
				public int grade_up_car_id;
				public int total_slot_size;
				public int used_slot_size;
			}
		}

		public class CarBoxSwap
		{
			public int have_cars_num;
			public int have_cars_limit;
			public int car_box_cars_num;
			public int car_box_cars_limit;
		}

		public class CarSynthesisResult
		{
			public GarageHeader garage_header;
			/// <summary>
			/// before and after share one nested Car type, so every field, slot sizes included, is
			/// present on both sides.
			/// </summary>
			public Car before;
			public Car after;
			public class Car
			{
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
				public int system;
				public int power;
				public int handling;
				public int dash;
				public int nitro_level;
				public int fuel_cost;
				public int max_color;
				public int max_wing;
				public int max_aero;
				public bool favorite_flag;
				public int grade_up_car_id;
				public int total_slot_size;
				public int used_slot_size;
				public int engine_slot_size;
				public int transmission_slot_size;
				public int tire_slot_size;
				public int nitro_slot_size;
				public int ecu_slot_size;
				public int free1_slot_size;
				public int free2_slot_size;
			}
		}

		public class DressUpInfo
		{
			public int[] colors;
			public int color_index;
			public WheelInfo[] wheels;
			public DressUpInfos[] dress_up_infos;
			public int dress_up_car_id;
			public int wing_aero_index;
			/// <summary>1 removed, 0 shown, -1 the car's sticker can't change.</summary>
			public int remove_sticker;
			public class WheelInfo
			{
				public int id;
				public string maker_icon_path;
				public string logo_path;
				public string icon_path;
				public bool is_set;
			}
			/// <summary>
			/// Plural-named class for one element of dress_up_infos; each entry carries its own
			/// car_id and maxima.
			/// </summary>
			public class DressUpInfos
			{
				public int car_id;
				public int model_id;
				public int model_sub_id;
				public int max_color_num;
				public int max_wing_num;
				public int max_aero_num;
				public int max_neon_num;
				public bool is_change_neon;
				public bool is_change_wheel;
				public bool is_change_sticker;
			}
		}

		public class ShopGoldInfo
		{
			public Item[] items;
			public int gold;
			public int monthly_limit;
			public int payment;
			/// <summary>
			/// Carries both an integer jpy and a string price; the two are separate fields and
			/// neither is derived from the other here.
			/// </summary>
			public class Item
			{
				public string product_id;
				public int gold;
				public int jpy;
				public string title;
				public string description;
				public string price;
			}
		}

		public class ShopBuyGoldGold
		{
			public int gold;
			public int buy_gold;
		}

		public class TutorialGetInitAvatar
		{
			public string name;
			public Avatar[] avatars;
			public class Avatar
			{
				public int avatar_id;
				public string icon_path;
			}
		}

		public class TutorialInitCar
		{
			public string name;
			public Car[] cars;
			public class Car
			{
				public int select_car_id;
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rp;
				public int power;
				public int dash;
				public int handling;
				public int nitro_level;
				public int fuel_cost;
			}
		}

		public class TutorialRookie
		{
			public bool[] is_read;
			public bool is_recieved;
		}

		/// <summary>
		/// Has no fields, so an instance carries no data.
		/// </summary>
		public class StoryScenarioStart
		{
		}

		public class InputInvitationCodeResultClientDummy
		{
			public int status;
		}

		public class InputSerialResultClientDummy
		{
			public int status;
		}

		public class ContactUs
		{
			public string name;
			/// <summary>
			/// A string, unlike the integer ids used in the other schemas here.
			/// </summary>
			public string player_id;
		}
	}
}
