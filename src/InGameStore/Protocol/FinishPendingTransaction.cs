using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// 完了したトランザクションの破棄.
	/// </summary>
	public abstract class FinishPendingTransaction
	{

		/// <summary>
		/// リクエスト.
		/// </summary>
		public class Request
		{
			/// <summary>
			/// トランザクションのID.
			/// </summary>
			public string		transactionIdentifier;
		}
		
		/// <summary>
		/// レスポンス.
		/// </summary>
		public class Response
		{

			/// <summary>
			/// 通信エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
