using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ユーザー自身の車情報登録・更新のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserCarsSetMyCar
	{
		/// <summary>
		/// 変更対象となる車
		/// </summary>
		public int have_id;
	} 
}
