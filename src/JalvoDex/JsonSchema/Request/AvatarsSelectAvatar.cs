using System;
using System.ComponentModel;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// アバター(facebookアバター含む)決定のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class AvatarsSelectAvatar
	{
		/// <summary>
		/// サーバ側のアバターID
		/// </summary>
		public int avatar_id;

		/// <summary>
		/// BNGのユーザーページURLを含む文字列
		/// null または空欄ならばfacebook連携解除と見做します。
		/// URLArray["results"][0]["screen_name"]が入っております。
		/// </summary>
		[DefaultValue((string)null)]
		public string facebook_user_id;
	}
}
