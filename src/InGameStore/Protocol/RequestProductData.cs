using UnityEngine;

namespace InGameStore.Protocol {
	/// <summary>
	/// プロダクト情報.
	/// </summary>
	public abstract class RequestProductData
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
			/// One entry per product ID the store recognised; its formattedPrice is display text,
			/// not a number.
			/// </summary>
			public class Product
			{
				/// <summary>
				/// プロダクトのID.
				/// </summary>
				public string productIdentifier;
		
				/// <summary>
				/// プロダクトのタイトル.
				/// </summary>
				public string title;
		
				/// <summary>
				/// プロダクトの説明.
				/// </summary>
				public string description;
		
				/// <summary>
				/// プロダクトの表示用価格.
				/// </summary>
				public string formattedPrice;
			}
			/// <summary>
			/// プロダクト情報の配列.
			/// </summary>
			public Product[] products;

			/// <summary>
			/// 通信エラー時のエラーメッセージ.
			/// </summary>
			public string errorMessage;
		}
	}
}
