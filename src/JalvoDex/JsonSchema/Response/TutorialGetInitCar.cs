using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// TUTORIAL使用可能な車取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialGetInitCar
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 30-33が返却される
		/// </summary>
		public int tutorial_phase;

		/// <summary>
		/// チュートリアルで使用可能な車
		/// </summary>
		public Car.Common[] cars;
	}
}
