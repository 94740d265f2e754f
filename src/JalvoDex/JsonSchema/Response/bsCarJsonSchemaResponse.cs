/*
 * Data classes shaped like the server's JSON bodies, with fields named after the wire keys. Car
 * groups the catalogue data, dress-up variants, ownership state, race physics and parts slots, and
 * Converter turns it into CarParameter. RaceReady embeds a Car and nitro tuning for both the
 * player and the opponent. The other classes hold login, version, gasoline, story stage, race
 * result, garage and grade-up data.
 */
using System;
using System.Collections.Generic;

namespace JalvoDex.JsonSchema.Response
{
    /// <summary>
    /// Has no fields, for bodies that carry no data.
    /// </summary>
    [Serializable]
    public class Empty
    {
    }

    /// <summary>
    /// Converter requires common and possession, and requires race only when race values are
    /// wanted. dress_up_infos may be absent or empty.
    /// </summary>
    [Serializable]
    public class Car
    {
        /// <summary>
        /// Catalogue data for the car. Converter maps model_sub_id to carType, system to
        /// driveSystem and handling to corneringLevel, and copies power, dash and nitro_level.
        /// </summary>
        public class Common
        {
            public int id;
            public int model_id;
            public int model_sub_id;
            public int maker_id;
            public string maker_name_id;
            public string name_id;
            public string icon_path;
            public int rarity;
            public int rp;
            public int system;
            public int power;
            public int dash;
            public int handling;
            public int nitro_level;
            public int fuel_cost;
            public int max_color_num;
            public int max_wing_num;
            public int max_aero_num;
            public int max_neon_num;
            public bool is_change_wheel;
            public bool is_change_neon;
            public bool is_change_sticker;
            public int grade_up_car_id;
            public int material_car_id;
            public int sale_price;
            public int sale_medal;
            public int buy_medal;
        }
        /// <summary>
        /// One alternative model of the car. Converter copies car_id, model_id, model_sub_id and
        /// the color, wing and aero limits into CarParameter.DressupInfo.
        /// </summary>
        public class DressupInfo
        {
            public int car_id;
            public int model_id;
            public int model_sub_id;
            public int max_color_num;
            public int max_wing_num;
            public int max_aero_num;
            public int max_neon_num;
            public bool is_change_wheel;
            public bool is_change_neon;
            public bool is_change_sticker;
        }
        /// <summary>
        /// The user's owned copy of the car. Converter reads wheel_id and neon_id into wheelIndex
        /// and neonIndex, along with the color, wing and aero indices and the sticker flag.
        /// </summary>
        public class Possession
        {
            public int have_id;
            public int aichaku_level;
            public int aichaku_xp;
            public int aichaku_next_xp;
            public string parts_attach_at;
            public int max_speed;
            public int max_speed_100_time;
            public int wheel_id;
            public int neon_id;
            public int color_index;
            public int wing_index;
            public int aero_index;
            public bool remove_sticker;
            public string get_date;
            public bool favorite_flag;
            public int dress_up_car_id;
            public int model_id;
            public int model_sub_id;
        }
        /// <summary>
        /// Physics values for a race. Converter treats gear as ending at its first non-positive
        /// ratio.
        /// </summary>
        public class Race
        {
            public float[] torque;
            public float[] gear;
            public float drag_coefficient;
            public float engine_response;
            public float rocket_min_rpm;
            public float rocket_max_rpm;
            public float mass;
            public float final_gear;
        }
        /// <summary>
        /// Each slot has a type and size and holds a single parts object.
        /// </summary>
        public class PartsSlot
        {
            public int type;
            public int size;
            public class Parts
            {
                public int id;
                public int type;
                public int size;
                public int max_level;
                public int rarity;
                public string name_id;
                public string setumei_id;
                public string icon_path;
                public int power;
                public int handling;
                public int dash;
                public int nitro_level;
                public int fuel_cost;
                public int sale_price;
                public int size_up_parts_id;
                public int kind;
                /// <summary>
                /// The owner's state for one part. This is a separate type from Car.Possession,
                /// despite the shared name.
                /// </summary>
                public class Possession
                {
                    public int have_id;
                    public int level;
                    public int kyoka_do;
                    public int kyoka_do_next;
                    public int set_car_have_id;
                    public string set_car_name_id;
                    public bool activate_flag;
                    public int activate_time;
                    public string set_date;
                    public string get_date;
                    public bool favorite_flag;

                }
                /// <summary>
                /// May be null for a part not set on a car in the response.
                /// </summary>
                public Possession possession;
            }
            public Parts parts;
        }

        public Common common;
        public DressupInfo[] dress_up_infos;
        public Possession possession;
        public Race race;
        public PartsSlot[] parts_slot;

    }

    public class Achievement
    {
        public string achievement_id;
        /// <summary>
        /// Progress is a float, not a count.
        /// </summary>
        public float progress;
    }

    public class UsersRegister
    {
        public string verify_id;
    }

    public class UsersVerify
    {
        public int status;
        public string user_id;
        public string passphrase;
    }

    /// <summary>
    /// ログイン処理のリクエストボディクラス
    /// </summary>
    [Serializable]
    public class Login
    {
        public string name;
        public int language;//言語設定
        public int tutorial_phase;//チュートリアルが0->1になったら見せる
        public string player_id;
    };

    /// <summary>
    /// TopGetApiUrlのリクエストボディクラス
    /// </summary>
    [Serializable]
    public class TopGetApiUrl
    {

        /// <summary>
        /// TopGetApiUrlのリクエストに対するバージョンのステータスクラス
        /// </summary>
        public class VersionInfo
        {
            /// <summary>
            /// アプリバージョンが新し過ぎる時はエラー
            /// </summary>
            public int proto_ver;
            /// <summary>
            /// アプリプレフォームID
            /// </summary>
            public int platform_id; //1: iOS, 2: Android
            /// <summary>
            /// アプリ内部バージョン
            /// </summary>
            public string app_ver;
            /// <summary>
            /// ゲームサーバのURL
            /// </summary>
            public string server_url;
            /// <summary>
            /// s3_url アセットバンドル用
            /// </summary>
            public string s3_url;
            /// <summary>
            /// update_url and in_review come with the server address and asset address in one
            /// version record.
            /// </summary>
            public string update_url;
            public int in_review;
        }

        public bool is_current_version;
        public bool is_old_version;
        public VersionInfo version_info;
        /// <summary>
        /// A loosely typed key-value map, null unless the response supplies it.
        /// </summary>
        public Dictionary<string, object> android_settings = null;
    };

    /// <summary>
    /// ゲット処理のレスポンスボディクラス
    /// </summary>
    [Serializable]
    public class GetBase
    {
        public int level;
        public int xp;
        public int xp_next;
        public int gasoline;
        public int gasoline_max;
        public int gasoline_recover_interval;
        public int nitro;//未使用
        public int coin;
        public int gold;
        public int medal;
        public int mycar_have_id;
        /// <summary>
        /// Starts as the text "empty", so the field is never null before a value is assigned.
        /// </summary>
        public string name = "empty";
    };

    /// <summary>
    /// ユーザアイテムのレスポンスボディクラス
    /// </summary>
    [Serializable]
    public class UserItemsGetGasolinesInfo
    {
        public int gasoline;
        public int gasoline_max;
        public int item_gasoline_num;
        public int item_gasoline_half_num;
        public int nitro_num;
        public int can_post_twitter;//Twitter投稿許可を判定
        public int can_post_facebook;//Facebook投稿許可を判定
    };

    /// <summary>
    /// ガソリン消費判定のリクエストボディクラス
    /// </summary>
    [Serializable]
    public class ItemsUseGasoline
    {
        public int gasoline;
    }

    /// <summary>
    /// ガソリン消費(半減済み)判定のリクエストボディクラス
    /// </summary>
    [Serializable]
    public class ItemsUseGasolineHalf
    {
        public int gasoline;
    }

    /// <summary>
    /// スロットに積んでるパーツ取得レスポンスボディクラス
    /// </summary>
    [Serializable]
    public class UserPartsGetSlotParts
    {
        /// <summary>
        /// Reuses Car.PartsSlot.Parts, so each part has the same shape as the ones inside a car's
        /// slots.
        /// </summary>
        public Car.PartsSlot.Parts[] parts;
    }

    [Serializable]
    public class StoryMissionStages
    {
        public class CurrentInfo
        {
            public bool all_clear;
            public string stage_title_key;
            public int mission_clear_ratio;
            public int world_id;
        }
        /// <summary>
        /// Created by the initializer, so current_info exists even when a response leaves it out,
        /// unless it is explicitly set to null.
        /// </summary>
        public CurrentInfo current_info = new CurrentInfo();
        public int world_id;
        public class Stage
        {
            public int stage_id;
            public int clear_status;
            public int mission_clear_ratio;
            public class Boss
            {
                public string name_id;
                public string icon_path;
            }
            public Boss boss;
        }
        /// <summary>
        /// One entry per stage. clear_status and mission_clear_ratio are per stage, while
        /// current_info summarizes progress.
        /// </summary>
        public Stage[] stages;
    }

    /// <summary>
    /// Race setup from the server. Its race id, scenario id, course, BGM, side, story and
    /// week-mission fields parallel the ones in NextRaceParameter.
    /// </summary>
    public class RaceReady
    {
        public int status;
        public int gasoline;
        public string race_id;
        public int course_id;
        /// <summary>
        /// 0 for left and 1 for right, matching the order of NextRaceParameter.PlayerSide.
        /// </summary>
        public int player_side;//左:0 右:1
        public string scenario_id;
        public int bgm_id;
        public class StoryMission
        {
            public bool is_tutorial;//チュートリアルレースかどうか
            public int boss_flag;//ボス出現、ボス撃破を伝えるフラグ

            public string scenario_id;
        }
        /// <summary>
        /// story_mission and week_mission have no initializer and are null when absent.
        /// </summary>
        public StoryMission story_mission;

        public class WeekMission
        {
            //存在しないと0になります。
            public int boss_flag;

            public string scenario_id;
        }
        public WeekMission week_mission;

        /// <summary>
        /// Defaults to true, so nitro counts as unlocked unless set to false.
        /// </summary>
        public bool unlock_nitro = true;

        /// <summary>
        /// BS Nitro制御部
        /// </summary>
        public class Race
        {
            public int dash_level_max;
            public float rocket_start_nitro_time;
            public float rocket_start_nitro_speed_min;
            public float rocket_start_nitro_speed_max;
            public float mini_nitro_time;
            public float mini_nitro_add_speed;
            public float drift_ultimate_add_speed;
            public float drift_rating_at_just;
            public float drift_rating_at_excellent;
            public float drift_rating_at_good;
            public int drift_cornering_level_max;
            public float nitro_time;
            public float nitro_acceleration_ms;
            public float nitro_over_speed;
            public int nitro_level_max;
            public int nitro_odds;
            public float start_wheel_spin_rate;
            public float side_offset_speed_coeff;
            public float course_out_brake;
            public float drift_brake;
            public float rocket_start_failed_nitro_rate;
        }
        public class Player
        {
            public string name;
            public int level;
            public string achievement_name_id;
            public string avatar_icon_path;
            public string social_icon_url;
            public int drift_ultimate_probability;
            public int nitro_num;
            public Race race;

            /// <summary>
            /// A new Car has null common and possession, so converting it before a response fills
            /// it yields null.
            /// </summary>
            public Car car = new Car();

            public float stage_best_time;

            /// <summary>
            /// An integer here, while NextRaceParameter.Player.maxSpeed is a float.
            /// </summary>
            public int max_speed;
            public float max_speed_time_100;
        }
        public Player player = new Player();
        public class Opponent
        {
            public string name_id;//多言語対応の相手の名前
            public string name;
            public int level;
            public string achievement_name_id;
            public string avatar_icon_path;
            public string social_icon_url;

            public Car car = new Car(); //カスタマイズされた車の情報

            public int drift_ultimate_probability;
            public int nitro_num;
            public Race race;
            /// <summary>
            /// The opponent's ghost as a string, the same form as
            /// NextRaceParameter.Enemy.ghostData.
            /// </summary>
            public string ghost_data;
        }
        public Opponent opponent = new Opponent();
    }

    /// <summary>
    /// Rewards and progress after a race. presents lists item rewards, each with a count and an
    /// is_new flag.
    /// </summary>
    public class RaceResult
    {
        public class Presents
        {
            public string name_id;
            public string icon_path;
            public int object_type;
            public int rarity;
            public int num;
            public bool is_new;
        }
        public class Otakara
        {
            public class GetOtakara
            {
                public string icon_path;
            }
            public GetOtakara get_otakara;
            public class Otakara_
            {
                public bool have;
                public string icon_path;
            }
            /// <summary>
            /// One entry per collectible, each marked with whether it is owned.
            /// </summary>
            public Otakara_[] otakara;
            public class GetOtakaraParts
            {
                public bool get;
                public string name_key;
                public string icon_path;
            }
            public GetOtakaraParts get_otakara_parts;
        }
        public class StoryMission
        {
            public bool is_tutorial;//チュートリアルならtrue
        }
        public StoryMission story_mission;

        public bool is_win;//勝敗
        public int race_reward;//レース勝敗報酬
        public int rocket_bonus;//ロケットスタート報酬
        public int drift_bonus;//ユニーク超ドリフト最大コンボ情報
        public int nitro_bonus;//ナイトロ使った報酬
        public int get_xp;//獲得経験値
        public int level;//レベル
        public bool level_up;//レベルアップしたか
        public int get_aichaku;//獲得TechPoint
        public int aichaku_level;//相棒との絆レベル
        public bool aichaku_level_up;//絆レベル上がったか
        public int get_ranking;//骨クルランキング
        public int total_ranking;//総ランキング
        public int get_cp;//課金ポイント
        public int now_gasoline; //残存ガソリン
        public int max_gasoline; //最大ガソリン
        public int use_gasoline; //消費ガソリン

        public Presents[] presents;//蓋物報酬
    }

    /// <summary>
    /// Each Car in cars can be passed to Converter, with race values off for garage display.
    /// </summary>
    [Serializable]
    public class UserCaersGetGarageCars
    {
        public Car[] cars;
        public bool car_box_available;
    }

    [Serializable]
    public class UserCarsSetMyCar
    {
        public Car mycar;
    }

    public class UserCarsGetGradeUpCarInfo
    {
        public class Price
        {
            public int rarity;
            public int price;
        }

        public Price[] rarities;
    }

    /// <summary>
    /// new_car is a full Car, so it goes through the same converter as the garage list.
    /// </summary>
    public class UserCarsGradeUpCar
    {
        public int coin;
        public int mycar_have_id;
        public int[] lost_car_have_ids;
        public Car new_car;
    }

}
