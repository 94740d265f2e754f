/*
 * Declares the plain data classes that the ViewJson wrappers fill for display, such as
 * PresentBoxReceivedInfo built by UserPresntsReceivedInfo.GetSchema. They cover profile and garage
 * headers, car and parts lists, the parts power-up steps, present box pages and car synthesis
 * selections. Apart from a few initialized fields, the classes hold only public fields, with
 * nested classes for repeated rows. ActivateTime is the one class with logic, defining value
 * equality and a hash over its h, m and s fields.
 */
using System.ComponentModel;

namespace ViewJson
{
	namespace Schema
	{
		public class ProfileHeader
		{
			public string name;
			public int level;
			public int xp;
			public int xp_next;
			public int gasoline;
			public int gasoline_max;
			public int nitro;
			public int coin;
			public int gold;
			/// <summary>
			/// Created along with the header, so callers can set mycar's fields without allocating
			/// it first.
			/// </summary>
			public MyCar mycar = new MyCar();
			public class MyCar
			{
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
			}
		}
		
		// プロフィールページのガソリン表示を更新するリクエスト
		public class NowGasoline
		{
			public int gasoline;
			/// <summary>
			/// Defaults to 1, so an instance that never sets it still holds a nonzero maximum.
			/// </summary>
			public int gasoline_max = 1;
		}
		
		public class PlayerCars
		{
			/// <summary>
			/// sort and sort_order are strings here, while the parts power-up classes use the
			/// PlayerDataScript enums directly.
			/// </summary>
			public string sort;
			public string sort_order;
			public int maker_id;
			public Car[] cars;
			public class Car
			{
				public int have_id;
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public bool mycar;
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
				public int used_slot_size;
				public int total_slot_size;
				public bool favorite_flag;
				public int grade_up_car_id;
				public ActivateTime activate_time;
				public class ActivateTime
				{
					/// <summary>
					/// DefaultValueAttribute only records -1 as metadata for tools that read it,
					/// such as serializers; the field itself still starts at 0.
					/// </summary>
					[DefaultValueAttribute(-1)]
					public int h;
					[DefaultValueAttribute(-1)]
					public int m;
					[DefaultValueAttribute(-1)]
					public int s;
					/// <summary>
					/// Returns false for null and for any object that is not an ActivateTime,
					/// because the as cast then yields null and the typed overload rejects it.
					/// </summary>
					public override bool Equals(object obj)
					{
						if (obj == null)
						{
							return false;
						}

						ActivateTime other = obj as ActivateTime;

						return Equals(other);
					}
					/// <summary>
					/// Two instances are equal when h, m and s all match.
					/// </summary>
					public bool Equals(ActivateTime other)
					{
						if (other == null)
						{
							return false;
						}
						return
							this.h == other.h &&
							this.m == other.m &&
							this.s == other.s;
					}
					/// <summary>
					/// Puts h in the bits from 16 upward and the low 8 bits of m and s below it; h
					/// 1, m 2, s 3 give 0x10203. Values of m or s above 255 lose their high bits,
					/// which lets unequal times share a hash, but equal times still hash alike.
					/// </summary>
					public override int GetHashCode()
					{
						return (((this.h) << 16)
						| ((this.m & 0xff) << 8)
						| (this.s & 0xff));
					}
				}
			}
		}
		
		/// <summary>
		/// PartsPowerUpResult embeds one of these as garage_header.
		/// </summary>
		public class GarageHeader
		{
			public string name_id;
			public string maker_name_id;
			public int aichaku;
			public int aichaku_xp;
			public int aichaku_next_xp;
			public int system;
			public int rarity;
			public int rp;
			public int power;
			public int handling;
			public int dash;
			public int nitro_level;
			public int fuel_cost;
			public int used_slot_size;
			public int total_slot_size;
			public bool enable_car_gradeup;
			public bool car_box_available;
		}
		
		/// <summary>
		/// Pairs a car's have_id with a single allActivateTime value.
		/// </summary>
		public class CarPartsActivateTime
		{
			public int haveId;
			public int allActivateTime;
		}
		
		public class MyCarPartsActivateTimes
		{
			public int allActivateTime;
			public PartsSlot[] partsSlot;
			public class PartsSlot
			{
				/// <summary>
				/// Slot type uses the protocol's CarSlotType enum, so each entry names the slot it
				/// holds a time for.
				/// </summary>
				public JalvoDex.Protocol.CarSlotType type;
				public int activateTime;
			}
		}
		
		
		/// <summary>
		/// Holds the car's stats and slot usage, with parts_slot listing each slot and the part it
		/// holds; parts stays null unless set.
		/// </summary>
		public class CarTuningTop
		{
			public int rp;
			public int power;
			public int dash;
			public int handling;
			public int nitro_level;
			public int fuel_cost;
			public int used_slot_size;
			public int total_slot_size;
			public int activate_time;
			public PartsSlot[] parts_slot;
			public class PartsSlot
			{
				public JalvoDex.Protocol.CarSlotType type;
				public int size;
				public Parts parts;
				public class Parts
				{
					public int id;
					public int size;
					public int rarity;
					public int max_level;
					public string name_id;
					public string icon_path;
					public int level;
					public int kyoka_do;
					public int kyoka_do_next;
					public int power;
					public int handling;
					public int dash;
					public int nitro_level;
					public int fuel_cost;
					public int activate_time;
					public int size_up_parts_id;
					public bool favorite_flag;
				}
			}
		}
		
		public class PartsList
		{
			public string sort;
			public string sort_order;
			public string slot_type;
			public Parts[] parts;
			public class Parts
			{
				public int id;
				public int type;
				public int size;
				public bool is_over_size;
				public int max_level;
				public int rarity;
				public string name_id;
				public string icon_path;
				public int power;
				public int handling;
				public int dash;
				public int nitro_level;
				public int fuel_cost;
				public bool set_mycar;
				public string set_car_name_id;
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int activate_time;
				public bool set_this_slot;
				public int size_up_parts_id;
				public bool favorite_flag;
				public string get_date;
			}
		}
		
		
		public class UsePartsTicketConfirmation
		{
			public int ticket_num;
		}
		
		/// <summary>
		/// Holds the current coin and the cost, the full base part, and a shorter row per material.
		/// </summary>
		public class PartsPowerUpTop
		{
			public int coin;
			public int use_coin;
			public BaseParts base_parts;
			public MaterialParts[] material_parts;
			public class BaseParts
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
				/// <summary>
				/// These two flags let one row show whether the part is already chosen as the base
				/// or as a material.
				/// </summary>
				public bool base_selected;
				public bool material_selected;
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int set_car_have_id;
				public string set_car_name_id;
				public string get_date;
				public bool favorite_flag;
			}
			public class MaterialParts
			{
				public int rarity;
				public string name_id;
				public string icon_path;
				public int level;
				public int kyoka_do;
			}
		}
		
		
		/// <summary>
		/// Row shape matches PartsPowerUpMaterialSelect.Parts; this class adds only category and
		/// sort settings.
		/// </summary>
		public class PartsPowerUpBaseSelect
		{
			public PlayerDataScript.PartsPowerUpCategory category;
			public PlayerDataScript.PartsSort sort;
			public PlayerDataScript.SortOrder sort_order;
			public Parts[] parts;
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
				public bool base_selected;
				public bool material_selected;
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int set_car_have_id;
				public string set_car_name_id;
				public bool favorite_flag;
			}
		}
		
		
		/// <summary>
		/// Adds coin totals and the count of chosen materials to the same row shape as the base
		/// selection.
		/// </summary>
		public class PartsPowerUpMaterialSelect
		{
			public int coin;
			public int use_coin;
			public PlayerDataScript.PartsPowerUpCategory category;
			public PlayerDataScript.PartsSort sort;
			public PlayerDataScript.SortOrder sort_order;
			public int material_selected_num;
			public Parts[] parts;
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
				public bool base_selected;
				public bool material_selected;
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int set_car_have_id;
				public string set_car_name_id;
				public bool favorite_flag;
			}
		}
		
		
		/// <summary>
		/// Holds the new cost, the material count and the toggled part's state.
		/// </summary>
		public class PartsPowerUpMaterialSelectChanged
		{
			public int use_coin;
			public int material_selected_num;
			public bool material_selected;
		}

		public class PartsPowerUpResult
		{
			public GarageHeader garage_header;
			/// <summary>
			/// before and after are created up front, so both can be filled field by field without
			/// allocating.
			/// </summary>
			public Parts before = new Parts();
			public Parts after = new Parts();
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
				public int have_id;
				public int level;
				public int kyoka_do;
				public int kyoka_do_next;
				public int set_car_have_id;
				public string set_car_name_id;
				public int size_up_parts_id;
				public bool favorite_flag;
			}
		}
		
		/// <summary>
		/// Each item has a present_id and the page carries a total num; unlike
		/// PresentBoxReceivedInfo, it has no receive_date.
		/// </summary>
		public class PresentBox
		{
			public int num;
			public string category;
			public int page;
			public int page_max;
			public Item[] items;
			public class Item
			{
				public int present_id;
				public int num;
				public string name_id;
				public string icon_path;
				public string setumei_id;
				public string setumei;
				public string get_date;
			}
		}
		
		/// <summary>
		/// Holds only name_id for each entry in ignore_items.
		/// </summary>
		public class PresentBoxReceiveFail
		{
			public IgnoreItem[] ignore_items;
			public class IgnoreItem
			{
				public string name_id;
			}
		}
		
		/// <summary>
		/// UserPresntsReceivedInfo.GetSchema fills this: category holds the enum name, page is
		/// clamped to 1..page_max, and setumei is left unset while setumei_id is copied.
		/// </summary>
		public class PresentBoxReceivedInfo
		{
			public string category;
			public int page;
			public int page_max;
			public Item[] items;
			public class Item
			{
				public string name_id;
				public string icon_path;
				public string setumei_id;
				public string setumei;
				public int num;
				public string get_date;
				public string receive_date;
			}
		}
		
		
		/// <summary>
		/// Each row here carries its own use_coin, while the material list keeps one use_coin for
		/// the whole selection.
		/// </summary>
		public class CarSynthesisBaseSelect
		{
			public int coin;
			public string sort;
			public string sort_order;
			public int maker_id;
			public Car[] cars;
			public class Car
			{
				public int have_id;
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public int use_coin;
				public bool mycar;
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
				public int system;
				public int used_slot_size;
				public int total_slot_size;
				public bool favorite_flag;
				public int grade_up_car_id;
			}
		}
		
		/// <summary>
		/// The rows mirror the base list's car fields, minus the per-car use_coin.
		/// </summary>
		public class CarSynthesisMaterialSelect
		{
			public int coin;
			public int use_coin;
			public Car[] cars;
			public class Car
			{
				public int have_id;
				public int aichaku;
				public int aichaku_xp;
				public int aichaku_next_xp;
				public string name_id;
				public string maker_name_id;
				public string icon_path;
				public int rarity;
				public int rp;
				public int system;
				public int used_slot_size;
				public int total_slot_size;
				public bool favorite_flag;
				public int grade_up_car_id;
				public bool mycar;
			}
		}
	}
}
