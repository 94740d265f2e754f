using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// Asks whether the device currently allows in-app payments.
	/// </summary>
	public abstract class CanMakePayments
	{

		/// <summary>
		/// リクエスト.
		/// </summary>
		public class Request
		{
		}

		/// <summary>
		/// レスポンス.
		/// </summary>
		public class Response
		{
			/// <summary>
			/// 許可されていたらｔｒｕｅ.
			/// </summary>
			public bool canMakePayments;

			/// <summary>
			/// 通信エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
