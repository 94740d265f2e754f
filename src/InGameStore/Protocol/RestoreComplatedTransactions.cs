using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// 完了したトランザクションの復元.
	/// </summary>
	public abstract class RestoreComplatedTransactions
	{

		/// <summary>
		/// リクエスト.
		/// </summary>
		public class Request
		{
		}
		
		/// <summary>
		/// Only an error message comes back; restored transactions are not part of this reply.
		/// </summary>
		public class Response
		{
			/// <summary>
			/// エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
