using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ステッカー設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetSticker
	{
		/// true: クリア(nullを入れる)
		public bool remove_sticker;
	};
}
