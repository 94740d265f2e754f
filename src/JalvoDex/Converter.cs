/*
 * Turns one server Car response into a CarParameter. It returns null when a required section is
 * missing. Otherwise it copies the catalogue stats, builds the dress-up variant list, copies the
 * owner's cosmetic choices, and adds race physics only when asked.
 */
using System;

namespace JalvoDex
{
    /**
        BsCar系の通信情報とクライアント側データの間でコンバート処理を行うクラスです。
     */
    public static class Converter
    {
        /// <summary>
        /// Returns null when car, common or possession is missing. race is also required, but only
        /// when useRacePrameter is true. Without race values, the physics fields keep their
        /// defaults: 0, or null for the arrays.
        /// </summary>
        public static CarParameter CarJsonSchemaToCarParameter (JalvoDex.JsonSchema.Response.Car car, bool useRacePrameter)
        {
            if (null == car)
            {
                return null;
            }
            if (null == car.common)
            {
                return null;
            }
            if (true == useRacePrameter && null == car.race)
            {
                return null;
            }
            if (null == car.possession)
            {
                return null;
            }

            CarParameter retVal = new CarParameter();

            //カーモデルJSON取得時に使います
            retVal.id = car.common.id;
            retVal.nameId = car.common.name_id;
            retVal.makerNameId = car.common.maker_name_id;
            retVal.rp = car.common.rp;
            retVal.rarity = car.common.rarity;

            retVal.modelId = car.common.model_id;

            retVal.carType = car.common.model_sub_id;//マジックナンバー

            retVal.driveSystem = car.common.system;//マジックナンバー
            retVal.powerLevel = car.common.power;
            retVal.corneringLevel = car.common.handling;
            retVal.dashLevel = car.common.dash;
            retVal.nitroLevel = car.common.nitro_level;

            //外装改造の自由度を定義するにあたって利用します。
            retVal.maxColorNum = car.common.max_color_num;
            retVal.maxAeroNum = car.common.max_aero_num;
            retVal.maxWingNum = car.common.max_wing_num;

            // With variants present, each one becomes a DressupInfo in the same order. Variant
            // elements must be non-null.
            if (null != car.dress_up_infos && car.dress_up_infos.Length > 0)
            {
                retVal.dressupInfos = new CarParameter.DressupInfo[car.dress_up_infos.Length];
                for (int i = 0; i < retVal.dressupInfos.Length; ++i)
                {
                    CarParameter.DressupInfo element = new CarParameter.DressupInfo();
                    element.carId = car.dress_up_infos[i].car_id;
                    element.modelId = car.dress_up_infos[i].model_id;
                    element.carType = car.dress_up_infos[i].model_sub_id;
                    element.maxColorNum = car.dress_up_infos[i].max_color_num;
                    element.maxWingNum = car.dress_up_infos[i].max_wing_num;
                    element.maxAeroNum = car.dress_up_infos[i].max_aero_num;
                    retVal.dressupInfos[i] = element;
                }
            }
            else
            {
                // With no variant list, or an empty one, a single entry built from common
                // describes the car itself. So dressupInfos is never empty, and carModel stays
                // null in both branches.
                retVal.dressupInfos = new CarParameter.DressupInfo[1];
                CarParameter.DressupInfo element = new CarParameter.DressupInfo();
                element.carId = car.common.id;
                element.modelId = car.common.model_id;
                element.carType = car.common.model_sub_id;
                element.maxColorNum = car.common.max_color_num;
                element.maxWingNum = car.common.max_wing_num;
                element.maxAeroNum = car.common.max_aero_num;
                retVal.dressupInfos[0] = element;
            }


            // dress_up_car_id selects which variant is currently worn. The cosmetic indices that
            // follow come from the same possession record.
            retVal.dressUpCarId = car.possession.dress_up_car_id;

            retVal.colorIndex = car.possession.color_index;
            retVal.wheelIndex = car.possession.wheel_id;
            retVal.wingIndex = car.possession.wing_index;
            retVal.aeroIndex = car.possession.aero_index;
            retVal.neonIndex = car.possession.neon_id;
            retVal.removeSticker = car.possession.remove_sticker;

            if (true == useRacePrameter)
            {
                // torque and gear are reference arrays, so the CarParameter shares them with the
                // response object.
                retVal.torqueTable = car.race.torque;
                retVal.gear = car.race.gear;
                retVal.dragCoefficient = car.race.drag_coefficient;
                retVal.engineResponse = car.race.engine_response;
                retVal.rocketStartMinRpm = car.race.rocket_min_rpm;
                retVal.rocketStartMaxRpm = car.race.rocket_max_rpm;
                retVal.mass = car.race.mass;
                // gearNum counts leading positive ratios and stops at the first zero or negative
                // one. For gear {3.5, 2.1, 1.4, 0, 0}, gearNum is 3. If every ratio is positive,
                // gearNum is the array length. A null gear leaves gearNum at 0.
                if(null != retVal.gear)
                {
                    retVal.gearNum = retVal.gear.Length;
                    for (int i = 0; i < retVal.gear.Length; ++i)
                    {
                        if(0 >= retVal.gear[i])
                        {
                            retVal.gearNum = i;
                            break;
                        }
                    }
                }
                retVal.finalGear = car.race.final_gear;
            }

            return retVal;
        }
    }
}
