using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 遷移準備進捗保存(車)のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialSelectInitCar
	{
		/// <summary>
		/// サーバ側の車ID(30-33)
		/// </summary>
		public int car_id;
	}
}
