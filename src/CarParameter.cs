/*
 * Describes one car for garage and race use: the server's stats and per-car dress-up variants, the
 * player's chosen cosmetic indices, and the physics values a race needs.
 * Converter.CarJsonSchemaToCarParameter fills it, and always gives dressupInfos at least one
 * entry.
 */
using System.Collections.Generic;

using UnityEngine;

using JalvoDex.JsonSchema.Response;

public partial class CarParameter
{
    /// <summary>
    /// One model variant the car can be switched to. carModel starts null, and GetChangeableModels
    /// skips the variant until carModel is assigned.
    /// </summary>
    public class DressupInfo
    {
        public int carId;

        public int modelId;

        public int carType;

        public int maxColorNum;

        public int maxWingNum;

        public int maxAeroNum;

        public CarModel carModel = null;
    };

    //サーバから持ってくるのはこちら
    //表
    public int id;
    public string nameId;
    public int rp;
    public int rarity;
    public int driveSystem;
    public int powerLevel;
    public int corneringLevel;
    public int dashLevel;
    public int nitroLevel;
    //裏
    public int makerId;
    public string makerNameId;
    public int modelId;

    public int carType;
    public int maxColorNum;
    public int maxAeroNum;
    public int maxWingNum;
    public DressupInfo[] dressupInfos;

    /// <summary>
    /// Walks dressupInfos in order and keeps each carModel that is set, skipping null entries and
    /// null models. dressupInfos itself must already be assigned.
    /// </summary>
    public List<CarParameter.CarModel> GetChangeableModels()
    {
        List<CarParameter.CarModel> changeableModels = new List<CarModel>();

        foreach (var info in dressupInfos)
        {
            if (null != info)
            {
                var model = info.carModel;
                if (null != model)
                {
                    changeableModels.Add(model);
                }
            }
        }
        return changeableModels;
    }

    //ユーザが持っているかどうかの確認に使います
    //これ使って、レース終了後に再び表示することもできます
    public int dressUpCarId;
    public bool is_change_wheel;
    public bool is_change_neon;
    public bool is_change_sticker;

    //カラー
    public int colorIndex;
    //ホイール
    public int wheelIndex;
    //リヤウイング,カナードウイング
    public int wingIndex;
    public int aeroIndex;
    //ネオン
    public int neonIndex;
    //ステッカー
    public bool removeSticker;

    //ダミーパーツは0と入れて下さい。
    public float mass;
    /// <summary>
    /// gear may hold more slots than the car uses. gearNum is how many leading ratios are positive,
    /// as counted by the converter.
    /// </summary>
    public float[] torqueTable;
    public float[] gear;
    public int gearNum;
    public float finalGear;
    public float dragCoefficient;
    public float engineResponse;
    //ロケットスタートの正解範囲
    public float rocketStartMinRpm;
    public float rocketStartMaxRpm;

    public CarParameter()
    {
    }

    /// <summary>
    /// Accepts an rpm from 100 below rocketStartMinRpm up to rocketStartMaxRpm, both ends
    /// inclusive. With min 3000 and max 3500, 2900 and 3500 pass, while 2899 and 3501 fail.
    /// </summary>
    public bool guessRocketStart(float car_rpm)
    {
        const uint rocket_start_threshold = 100;

        return ( rocketStartMaxRpm >= car_rpm && car_rpm >= rocketStartMinRpm -rocket_start_threshold );
    }

    /// <summary>
    /// Returns the carId of each dressupInfos entry in array order, so every entry must be
    /// non-null. The converter always fills every slot.
    /// </summary>
    public int[] getRaceDressupcarIds(int carId)
    {
        int[] results = new int[dressupInfos.Length];

        for (int i = 0; i < dressupInfos.Length; ++i)
        {
            results[i] = dressupInfos[i].carId;
        }
        return results;
    }
}
