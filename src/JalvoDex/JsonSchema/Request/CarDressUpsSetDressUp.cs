using System;
using System.ComponentModel;


namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 着せ替え設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetDressUp
	{
		/// ホイール変更先の車ID
		[DefaultValue(-1)]
		public int car_id = -1;

		/// 着せ替え先の車ID
		[DefaultValue(-1)]
		public int dress_up_car_id = -1;

		/// 差し色番号
		[DefaultValue(-1)]
		public int color_index = -1;

		/// ウィング・エアロ番号
		[DefaultValue(-1)]
		public int wing_aero_index = -1;

		/// ホイール番号
		[DefaultValue(-1)]
		public int wheel_id = -1;

		/// 車高
		[DefaultValue(-1000)]
		public int vehicle_height =  -1000;

		/// 前ホイールオフセット
		[DefaultValue(-1000)]
		public int front_wheel_offset = -1000;

		/// 前キャンバー角
		[DefaultValue(-1000)]
		public int front_camber_angle = -1000;

		/// 後ホイールオフセット
		[DefaultValue(-1000)]
		public int rear_wheel_offset = -1000;

		/// 後キャンバー角
		[DefaultValue(-1000)]
		public int rear_camber_angle = -1000;

		/// ステッカーを取る
		public bool remove_sticker = false;
	};
}
