using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// プロダクト購入.
	/// </summary>
	public abstract class PurchaseProduct
	{

		/// <summary>
		/// リクエスト.
		/// </summary>
		public class Request
		{
			/// <summary>
			/// ストア側でセットアップされたプロダクトID.
			/// </summary>
			public string	productIdentifier;

			/// <summary>
			/// 購入数量 Androidは変更できません.
			/// </summary>
			public int		quantity;
		
			/// <summary>
			/// UIを使った流れではない購入の場合に設定するペイロードデータ.
			/// </summary>
			public string payload;
		}

		/// <summary>
		/// レスポンス.
		/// </summary>
		public class Response
		{
			/// <summary>
			/// 実行ステータス.
			/// </summary>
			public enum Status : int
			{
				/// <summary>
				/// Cancel is 0, so a Response whose status was never set reads as cancelled.
				/// </summary>
				Cancel = 0,		// キャンセル.
				Ok,				// ＯＫ.
				/// <summary>
				/// Deferred means the purchase waits on outside approval and is not complete yet.
				/// </summary>
				Deferred,		// 保留中.
			};

			/// <summary>
			/// トランザクションのID.
			/// </summary>
			public string transactionIdentifier {
				// Same value as productIdentifier, so repeat purchases of one product cannot be
				// told apart by this ID.
				get { return productIdentifier; }
			}		
		
			/// <summary>
			/// 実行した処理のステータス（OKまたはキャンセル).
			/// </summary>
			public Status status;
		
			/// <summary>
			/// ストア側でセットアップされたプロダクトID.
			/// </summary>
			/// アイテムデータベースのIDになる.
			public string productIdentifier;
		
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
			public string	currency;
		
			/// <summary>
			/// 商品単価.
			/// </summary>
			public float 	unitPrice;


			/// <summary>
			/// 通信エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
