using JalvoDex.JsonSchema.Request;
using JalvoDex.JsonSchema.Response;
using JalvoDex.Model.Entity;
using static GARRIREXRacing;
using System;
using System.Collections.Generic;

namespace JalvoDex.Protocol
{
	/// <summary>
	/// ユーザー作成(初回起動時)
	/// </summary>
	public class UsersRegister
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request
		{
			/// ユーザー名。指定無しの場合はnull
			public string name;

			/// 言語設定(Language.Setting enum)
			public int language;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response
		{
			/// <summary>
			/// 確認ID
			/// </summary>
			public string verifyId;

			/// <summary>
			/// raw
			/// </summary>
			public JsonSchema.Response.UsersRegister raw;
		}
	}

	/// <summary>
	/// ユーザー作成(初回起動時)
	/// </summary>
	public class UsersVerify
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request
		{
			/// <summary>
			/// 確認ID
			/// </summary>
			public string verifyId;

			/// <summary>
			/// country and bank_id are passed through to the country and bank_id fields of the
			/// JsonSchema UsersVerify body.
			/// </summary>
			public string country;
			public string bank_id;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response
		{
			/// <summary>
			/// 結果ステータス(0:成功状態、1:名前再入力状態、2:再ユーザー登録状態)
			/// </summary>
			public Status status;

			/// <summary>
			/// ユーザーID
			/// </summary>
			public string userId;

			/// <summary>
			/// パスフレーズ
			/// </summary>
			public string passphrase;

			/// <summary>
			/// Numeric values must stay 0, 1 and 2, because the status field lists the same codes
			/// in its comment.
			/// </summary>
			public enum Status
			{
				/// <summary>
				/// ユーザー登録成功
				/// </summary>
				Success = 0,

				/// <summary>
				/// 自動生成されたユーザー名使用不可
				/// </summary>
				CheackName = 1,

				/// <summary>
				/// ユーザー登録失敗
				/// </summary>
				RegistId = 2
			};

			/// <summary>
			/// raw
			/// </summary>
			public JsonSchema.Response.UsersVerify raw;
		}
	}

	/// <summary>
	/// ユーザー作成(初回起動時)
	/// </summary>
	public class RegisterUser
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// ユーザー名。指定無しの場合はnull
			public string name;
			/// 言語(Language.Setting enum)
			public int language;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// ユーザーID
			public string user_id;
			/// パスフレーズ
			public string passphrase;
		}
	}

	/// <summary>
	/// ログイン
	/// </summary>
	public class Login {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// ユーザーID(ユーザー登録時に返却されたUUID)
			/// </summary>
			public string user_id;

			/// <summary>
			/// パスフレーズ(ユーザー登録時に返却されたセキュア文字列)
			/// </summary>
			public string passphrase;

			/// <summary>
			/// jailbreak検知
			/// </summary>
			public bool jailbreak;

			/// <summary>
			/// crack検知
			/// </summary>
			public bool crack;

			/// <summary>
			/// 今までのクラッシュレポート
			/// </summary>
			public string[] crashReports;

			/// <summary>
			/// Same pair as in the verify step, copied into the login body's country and bank_id.
			/// </summary>
			public string country;
			public string bank_id;

			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// ユーザー名
			public string name;
			/// 言語(Language.Setting enum)
			public int language;
			/// チュートリアル進行度番号
			public int tutorial_phase;
		}
	}

	/// <summary>
	/// ユーザー情報取得
	/// </summary>
	public class GetBase {
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request {
			/// ユーザーID(ユーザー登録時に返却されたUUID)
			public string user_id;
			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response { }

		/// <summary>
		/// リクエスト(internal用)
		/// </summary>
		[Serializable]
		public class RequestInternal {
			/// ユーザーID(ユーザー登録時に返却されたUUID)
			public string user_id;
		}
	}

	/// <summary>
	/// Unlike its neighbours, Serializable is set here on the outer class, not on Request or
	/// Response.
	/// </summary>
	[Serializable]
	public class UserItemsGetGasolinesInfo {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// The server payload is kept as the schema type so callers read its fields directly.
			/// </summary>
			public JsonSchema.Response.UserItemsGetGasolinesInfo raw;
		}
	}

	/// <summary>
	/// ガソリン補充
	/// </summary>
	public class UserItemsUseGasoline {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// 交換元の種類を示すTypeコード。
			/// <see cref="Model.Constants.UserItemConvertId"/>
			/// </summary>
			public string convertSrcJson;
		}
	}

	/// <summary>
	/// ガソリン半分補充
	/// </summary>
	public class UserItemsUseGasolineHalf
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request
		{
			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response
		{
			/// <summary>
			/// 交換元の種類を示すTypeコード。
			/// <see cref="Model.Constants.UserItemConvertId"/>
			/// </summary>
			public string convertSrcJson;
		}
	}

	/// <summary>
	/// SNS貢献宣言
	/// </summary>
	public class UserItemsSnsContribution {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// 貢献のSNS種別
			/// </summary>
			public Type type;
			/// <summary>
			/// Twitter is pinned to 0 and Facebook follows as 1, matching the type codes the SNS
			/// contribution schema documents.
			/// </summary>
			public enum Type {
				/// <summary>
				/// Twitter
				/// </summary>
				Twitter = 0,
				/// <summary>
				/// Facebook
				/// </summary>
				Facebook,
			}
			/// プレイヤーデータへの参照
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// raw
			/// </summary>
			public object raw;
		}
	}

	/// <summary>
	/// サーバーの状態取得
	/// </summary>
	public class ServerCheck {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
		}
	}

	/// <summary>
	/// 招待コード入力
	/// </summary>
	public class UsersInputInvitationCode {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// 招待コード
			/// </summary>
			public string invitationCode;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// raw
			/// </summary>
			public object raw;
		}
	}

	/// <summary>
	/// URL取得
	/// </summary>
	public class TopGetApiUrl {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// Client display switches returned by the URL lookup, read on Android only.
			/// </summary>
			public class AndroidSettings {
				public bool hwAccelerator;      // weakHardware
				public bool deviceWidth;        // device-widthを出力するかどうか(dip or pixel)
				public bool lowHwConfirm;       // huminingbirdで出力するかどうか
				/// <summary>
				/// Only 0, 1 and 2 are described; treat any other value with care before adding a
				/// case.
				/// </summary>
				public int viewType;			// android view互換を有効にするかどうか(0:無効、1:有効、2:有効&ゲーム終了時ウィンドウを破棄)
			}
			/// <summary>
			/// Created eagerly so a response without androidSettings still gives a non-null object
			/// with every switch false and viewType 0.
			/// </summary>
			public AndroidSettings androidSettings = new AndroidSettings();
		}
	}
	
	/// <summary>
	/// シリアルコード入力
	/// </summary>
	public class TopInputSerialCode {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// キャンペーンID
			/// </summary>
			public int campaignId;
			/// <summary>
			/// シリアルコード
			/// </summary>
			public string serialCode;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// raw
			/// </summary>
			public object raw;
		}
	}

	/// <summary>
	/// ストーリーミッションのステージ情報取得
	/// </summary>
	public class GetStoryMissionStagesInfo
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Unlike most requests in this file, field names here are snake_case, the same as the
			/// JSON keys.
			/// </summary>
			public int world_id;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// Kept next to raw so the caller knows which world the stage list was fetched for.
			/// </summary>
			public int currentWorldId;
			/// <summary>
			/// raw
			/// </summary>
			public JsonSchema.Response.StoryMissionStages raw;
		}
	}

	/// <summary>
	/// ストーリーミッションのミッション選択情報取得
	/// </summary>
	public class GetStoryMissionMissionsInfo
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Both ids are needed; a stage id is only meaningful within its world.
			/// </summary>
			public int world_id;
			public int stage_id;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// raw
			/// </summary>
			public object raw;
		}
	}

	/// <summary>
	/// StoryMissionレディ情報取得
	/// </summary>
	public class StoryMissionReady
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// The world, stage and mission triple identifies one story mission.
			/// </summary>
			public int world_id;
			public int stage_id;
			public int mission_id;
			/// <summary>
			/// Zero on a first attempt; each retry of the same mission sends a higher count.
			/// </summary>
			public int revenge_num;	//リベンジ回数
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// Status and gasoline come back together so the caller can tell an out-of-fuel refusal
			/// from an error.
			/// </summary>
			public int status;
			public int gasoline;	//ガソリン残量
			/// <summary>
			/// Carries what the following race needs; it may be unset when status is not a success.
			/// </summary>
			public NextRaceParameter nextRaceParameter;
		}
	}

	/// <summary>
	/// StoryMissionレース開始
	/// </summary>
	public class StoryMissionsStart
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// race_id
			/// </summary>
			public string raceId;

			/// <summary>
			/// 壊れたゴーストの情報を投げた場合にtrue
			/// </summary>
			public bool brokenGhostData;

			/// <summary>
			///プレイヤーデータ
			/// </summary>
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
		}
	}


	/// <summary>
	/// StoryMissionリザルト
	/// </summary>
	public class StoryMissionsResult
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Must equal the race id sent in the matching start request, so the result is tied to
			/// that race.
			/// </summary>
			public string race_id;
			/// <summary>
			/// The judge counts ultimate, excellent and good are separate tallies, not running
			/// totals.
			/// </summary>
			public bool is_win;
			public int use_nitro;
			public bool rocket_start_succeed;
			public int ultimate;
			public int excellent;
			public int good;
			public int max_ultimate_combo;
			public int max_speed;
			/// <summary>
			/// Float, unlike max_speed; it holds a time value rather than a speed.
			/// </summary>
			public float max_speed_time_100;
			/// <summary>
			/// Race time as a float; it is not converted to whole units before sending.
			/// </summary>
			public float time;
			/// <summary>
			/// Ghost replay of this run as a string; a start request reports brokenGhostData when
			/// one failed.
			/// </summary>
			public string ghost_data;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// raw
			/// </summary>
			public System.Collections.Generic.Dictionary<string, object> raw;
		}
	}



	/// <summary>
	/// WeekMissionレディ情報取得
	/// </summary>
	public class WeekMissionReady
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
            /// <summary>
            /// Week index runs 0 to 3, as in the WeekMissionReady schema.
            /// </summary>
            public int weekIndex;
            /// <summary>
            /// Weekday within the week, Monday to Friday per the schema.
            /// </summary>
            public int dayOfWeek;
			public int difficulty;
			/// <summary>
			/// Mission id is used together with week, day and difficulty, not on its own.
			/// </summary>
			public int missionId;
			/// <summary>
			/// Retry count for this mission, sent so the server can apply its retry rules.
			/// </summary>
			public int revengeNum;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			public int status;
			public int gasoline;	//ガソリン残量
			public NextRaceParameter nextRaceParameter;
		}
	}

	/// <summary>
	/// WeekMissionレース開始
	/// </summary>
	public class WeekMissionStart
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// race_id
			/// </summary>
			public string raceId;

			/// <summary>
			/// 壊れたゴーストの情報を投げた場合にtrue
			/// </summary>
			public bool brokenGhostData;

			/// <summary>
			///プレイヤーデータ
			/// </summary>
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
		}
	}

	/// <summary>
	/// WeekMissionリザルト
	/// </summary>
	public class WeekMissionResult
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Same result fields as the story mission result, so every mission type reports a race
			/// the same way.
			/// </summary>
			public string race_id;
			public bool is_win;
			public int use_nitro;
			public bool rocket_start_succeed;
			public int ultimate;
			public int excellent;
			public int good;
			public int max_ultimate_combo;
			public int max_speed;
			public float max_speed_time_100;
			public float time;
			public string ghost_data;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// raw
			/// </summary>
			public System.Collections.Generic.Dictionary<string, object> raw;
		}

	}

	/// <summary>
	/// MakerMissionレディ情報取得
	/// </summary>
	public class MakerMissionReady
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Maker and mission ids must follow the server master order, per the schema comment.
			/// </summary>
			public int makerId;
			public int missionId;
			/// <summary>
			/// Retry count for the same maker mission.
			/// </summary>
			public int revengeNum;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			public int status;
			public int gasoline;	//ガソリン残量
			public NextRaceParameter nextRaceParameter;
		}
	}

	/// <summary>
	/// MakerMissionレース開始
	/// </summary>
	public class MakerMissionStart
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// race_id
			/// </summary>
			public string raceId;

			/// <summary>
			/// 壊れたゴーストの情報を投げた場合にtrue
			/// </summary>
			public bool brokenGhostData;

			/// <summary>
			///プレイヤーデータ
			/// </summary>
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
		}
	}

	/// <summary>
	/// MakerMissionリザルト
	/// </summary>
	public class MakerMissionResult
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Same result layout as the other mission types.
			/// </summary>
			public string race_id;
			public bool is_win;
			public int use_nitro;
			public bool rocket_start_succeed;
			public int ultimate;
			public int excellent;
			public int good;
			public int max_ultimate_combo;
			public int max_speed;
			public float max_speed_time_100;
			public float time;
			public string ghost_data;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// raw
			/// </summary>
			public System.Collections.Generic.Dictionary<string, object> raw;
		}
	}

	/// <summary>
	/// SystemMissionレディ情報取得
	/// </summary>
	public class SystemMissionReady
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Kind id and mission id use the server master numbering, as for maker missions.
			/// </summary>
			public int systemKindId;
			public int missionId;
			/// <summary>
			/// Retry count for the same system mission.
			/// </summary>
			public int revengeNum;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			public int status;
			public int gasoline;	//ガソリン残量
			public NextRaceParameter nextRaceParameter;
		}
	}

	/// <summary>
	/// SystemMissionレース開始
	/// </summary>
	public class SystemMissionStart
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// race_id
			/// </summary>
			public string raceId;

			/// <summary>
			/// 壊れたゴーストの情報を投げた場合にtrue
			/// </summary>
			public bool brokenGhostData;

			/// <summary>
			///プレイヤーデータ
			/// </summary>
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
		}
	}

	/// <summary>
	/// SystemMissionリザルト
	/// </summary>
	public class SystemMissionResult
	{
		/// <summary>
		/// リクエスト
		/// </summary>
		[Serializable]
		public class Request
		{
			/// <summary>
			/// Same result layout as the other mission types.
			/// </summary>
			public string race_id;
			public bool is_win;
			public int use_nitro;
			public bool rocket_start_succeed;
			public int ultimate;
			public int excellent;
			public int good;
			public int max_ultimate_combo;
			public int max_speed;
			public float max_speed_time_100;
			public float time;
			public string ghost_data;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		[Serializable]
		public class Response
		{
			/// <summary>
			/// raw
			/// </summary>
			public System.Collections.Generic.Dictionary<string, object> raw;
		}
	}

	/// <summary>
	/// ガレージの車群取得
	/// </summary>
	public class UserCarsGetGarageCars {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// The request carries only the player data reference, so the response can be written
			/// back into it.
			/// </summary>
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
		}
	}
	
	/// <summary>
	/// マイカー登録
	/// </summary>
	public class UserCarsSetMyCar {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
			/// <summary>
			/// haveId is the owned-car id, not a master car id.
			/// </summary>
			public int haveId;
			public PlayerDataScript reference;
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
		}
	}

	/// <summary>
	/// 車グレードアップ情報取得
	/// </summary>
	public class UserCarsGetGradeUpCarInfo {
		/// <summary>
		/// リクエスト
		/// </summary>
		public class Request {
		}

		/// <summary>
		/// レスポンス
		/// </summary>
		public class Response {
			/// <summary>
			/// raw
			/// </summary>
			public JsonSchema.Response.UserCarsGetGradeUpCarInfo raw;
		}
	}
}
