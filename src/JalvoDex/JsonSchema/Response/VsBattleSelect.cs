namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// VSバトル対戦相手一覧取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class VsBattleSelect
	{
		/// <summary>
		/// NPCバトルの連勝記録
		/// </summary>
		public int winning_streak;

		/// <summary>
		/// 対戦相手情報
		/// </summary>
		public Opponent[] opponents;

		/// <summary>
		/// 対戦相手情報
		/// </summary>
		public class Opponent
		{
			/// <summary>
			/// ユーザーID
			/// </summary>
			public string user_id;

			/// <summary>
			/// 名前
			/// </summary>
			public string name;

			/// <summary>
			/// レベル
			/// </summary>
			public int level;

			/// <summary>
			/// コメント
			/// </summary>
			public string comment;

			/// <summary>
			/// レース回数?
			/// </summary>
			public int battle_count;

			/// <summary>
			/// 勝利回数?
			/// </summary>
			public int win;

			/// <summary>
			/// 挑戦にかかるガソリン消費量
			/// </summary>
			public int use_gasoline;

			/// <summary>
			/// 獲得予定経験値
			/// </summary>
			public int get_xp;

			/// <summary>
			/// 獲得予定通貨
			/// </summary>
			public int get_coin;

			/// <summary>
			/// 対戦車情報
			/// </summary>
			public Car car;

			/// <summary>
			/// 対戦車情報
			/// </summary>
			public class Car
			{
				/// <summary>
				/// 名前ID（マスタ参照キー）
				/// </summary>
				public string name_id;

				/// <summary>
				/// アイコンへのパス
				/// </summary>
				public string icon_path;

				/// <summary>
				/// レアリティ
				/// N,R,SR,SSR
				/// </summary>
				public string rarity;

				/// <summary>
				/// チューニング値
				/// </summary>
				public int rp;
			}
		}
	}
}
