using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// 保留中のトランザクションを取得する.
	/// </summary>
	public abstract class GetPendingTransactions
	{

		/// <summary>
		/// リクエスト.
		/// </summary>
		public class Request
		{
			/// <summary>
			/// ストア側でセットアップされたプロダクトID.
			/// </summary>
			public string[]		productId;
		}

		/// <summary>
		/// レスポンス.
		/// </summary>
		public class Response
		{
			/// <summary>
			/// One transaction per pending purchase still waiting to be finished on the device.
			/// </summary>
			public class Transaction
			{
				/// <summary>
				/// ストア側でセットアップされたプロダクトID.
				/// </summary>
				public string productIdentifier;
		
				/// <summary>
				/// トランザクションのID.
				/// </summary>
				public string transactionIdentifier {
					// Returns the product ID, so two pending transactions for the same product
					// share one transaction ID.
					get { return productIdentifier; }
				}		
		
				/// <summary>
				/// 端末で生成されたトランザクションレシート情報.
				/// </summary>
				public string transactionReceipt;

				/// <summary>
				/// 端末で生成されたトランザクションレシート情報.
				/// </summary>
				public string transactionReceipt2;

				/// <summary>
				/// 通貨.
				/// </summary>
				public string currency;
				
				/// <summary>
				/// 商品単価.
				/// </summary>
				public float unitPrice;
			}

			/// <summary>
			/// 保留中のトランザクションのリスト.
			/// </summary>
			public Transaction[] transactions;
		
			/// <summary>
			/// エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
