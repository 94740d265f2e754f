/*
 * Turns the player's cached state and server protocol responses into JSON strings for screens that
 * render game data. Some methods build schema objects field by field from PlayerDataScript and its
 * current car, while many others hand a response's raw payload straight to the shared private
 * Serialize, which returns an empty string whenever serialization throws. Two time-based
 * projections are computed at call time rather than read from the server. Gasoline recovery is
 * measured from the last server update against DateTime.UtcNow. Remaining part activation time is
 * measured from the parts attach time against the clock service's server time. Get* methods return
 * schema objects or wrapper objects (PartsPowerUp, SaleParts, SaleCar, CarBox, UserPresents) that
 * callers may filter or keep, and the matching To* methods serialize them, for example
 * GetUserCars, then FilterMakerCars, then ToUserCars.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;

using ViewJson.Schema;

namespace ViewJson
{
    /// <summary>
    /// Every member is static and the class holds no mutable state. Each result depends only on the
    /// arguments, the player data they point at, and the current clock at the moment of the call,
    /// so calling the same method twice can give different gasoline or activation values.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// ToCarGradeUpBaseSelect treats any makerId of zero or below as "no maker filter", so
        /// passing this constant there keeps every maker's cars. FilterMakerCars has no such case
        /// and keeps only cars whose maker_id equals the argument exactly.
        /// </summary>
        public const int AllCarMakerId = 0; //<IMPORTANT> Swiftのファイルと合わせる

        #region Profile
        /// <summary>
        /// Returns the serialized header even with no data: a null playerData or null
        /// serverRawPlayerBase yields a ProfileHeader with default field values. Gasoline comes
        /// from GetNowGasoline, so the header shows fuel recovered since the last server update,
        /// not the stored server value.
        /// </summary>
        public static string MakeProfileHeader(PlayerDataScript playerData)
        {
            var profileHeader = new ProfileHeader();

            if (playerData != null && playerData.serverRawPlayerBase != null)
            {
                profileHeader.name = playerData.serverRawPlayerBase.name;
                profileHeader.level = playerData.serverRawPlayerBase.level;
                profileHeader.xp = playerData.serverRawPlayerBase.xp;
                profileHeader.xp_next = playerData.serverRawPlayerBase.xp_next;

                // Uses the projected value rather than serverRawPlayerBase.gasoline, so the header
                // agrees with ToNowGasoline when both are called at the same moment.
                var nowGasoline = GetNowGasoline(playerData);
                profileHeader.gasoline = nowGasoline.gasoline;
                profileHeader.gasoline_max = nowGasoline.gasoline_max;
                profileHeader.nitro = playerData.serverRawPlayerBase.nitro;
                profileHeader.coin = playerData.serverRawPlayerBase.coin;
                profileHeader.gold = playerData.serverRawPlayerBase.gold;

                // Car fields are copied only when a current car exists; otherwise mycar keeps
                // whatever defaults ProfileHeader gives it.
                var car = playerData.myCar;
                if (car != null)
                {
                    profileHeader.mycar.name_id = car.common.name_id;
                    profileHeader.mycar.maker_name_id = car.common.maker_name_id;
                    profileHeader.mycar.icon_path = car.common.icon_path;
                    profileHeader.mycar.rarity = car.common.rarity;
                    profileHeader.mycar.rp = car.common.rp;
                }
            }

            // If serialization throws, the caller gets an empty string rather than an exception.
            return Serialize(profileHeader);
        }
        #endregion

        #region Gasoline
        /// <summary>
        /// Projects the current fuel from the last server snapshot: one unit is recovered per
        /// gasoline_recover_interval seconds since lastServerGasolineUpdateTime, capped at
        /// gasoline_max. Example: gasoline 3, max 10, interval 300, and 1000 seconds elapsed gives
        /// 1000 / 300 = 3, so the result is 6. With 5000 seconds elapsed it gives 16 + 3, which is
        /// capped to 10. A null input or null base returns both fields at their defaults.
        /// </summary>
        public static NowGasoline GetNowGasoline(PlayerDataScript playerData)
        {
            var nowGasoline = new NowGasoline();
            if (playerData != null && playerData.serverRawPlayerBase != null)
            {
                // Projection runs only when stored gasoline is below the maximum. A stored value
                // at or above the maximum is returned unchanged, so an over-max amount is not
                // clamped down.
                if (playerData.serverRawPlayerBase.gasoline_max > playerData.serverRawPlayerBase.gasoline)
                {
                    var dt_now = DateTime.UtcNow;
                    // The difference is taken against UtcNow, so lastServerGasolineUpdateTime has
                    // to be a UTC value for the elapsed seconds to be right.
                    var diff = dt_now - playerData.lastServerGasolineUpdateTime;
                    int newGasoline = 0;
                    // An interval of zero or below leaves recovery at 0. This also keeps the
                    // division below from dividing by zero.
                    if (playerData.serverRawPlayerBase.gasoline_recover_interval > 0)
                    {
                        //TimeSpanでintにキャストすると、int.MaxValueを超えるので、TotalSeconds→intにした
                        newGasoline = (int)diff.TotalSeconds / playerData.serverRawPlayerBase.gasoline_recover_interval;//秒数÷間隔(秒数)
                    }
                    // The cast binds before the division, so elapsed seconds are truncated and
                    // only whole intervals count. For example, 899 seconds at a 300-second
                    // interval recovers 2 units.
                    nowGasoline.gasoline = playerData.serverRawPlayerBase.gasoline + newGasoline;
                    // Caps the projected value so recovery never pushes fuel past gasoline_max.
                    nowGasoline.gasoline = Math.Min(nowGasoline.gasoline, playerData.serverRawPlayerBase.gasoline_max);
                }
                else
                {
                    nowGasoline.gasoline = playerData.serverRawPlayerBase.gasoline;
                }
                // The maximum is copied whenever base data exists, including in the at-or-over-max
                // branch.
                nowGasoline.gasoline_max = playerData.serverRawPlayerBase.gasoline_max;
            }

            return nowGasoline;
        }

        /// <summary>
        /// Despite its name, returns the number of seconds left until fuel is full, never below 0.
        /// Example: max 10, stored 6, interval 300 needs 1200 seconds after the last update. If 500
        /// seconds have already passed, it returns 700. It returns 0 when data is missing or fuel
        /// is already full.
        /// </summary>
        public static int GetMaxGasoline(PlayerDataScript playerData)
        {
            //最大になるまでの秒数を求める
            int time = 0;
            if (playerData != null && playerData.serverRawPlayerBase != null)
            {
                var dt_now = DateTime.UtcNow;
                // If stored gasoline exceeds the maximum, the difference is negative, the target
                // time lies before the last update, and the final clamp returns 0.
                int gasolineDifference = playerData.serverRawPlayerBase.gasoline_max - playerData.serverRawPlayerBase.gasoline; //両者は別々に更新されるので、差がおかしな値になることもある
                time = gasolineDifference * playerData.serverRawPlayerBase.gasoline_recover_interval;
                // The full-tank moment is anchored to the last server update, so seconds already
                // elapsed since then are subtracted when compared with now.
                var recoverTimeDt = playerData.lastServerGasolineUpdateTime.AddSeconds(time);
                time = (int)(recoverTimeDt - dt_now).TotalSeconds;
            }

            //マイナスになるパターンもあるので、補正をかける
            time = Math.Max(time, 0);

            return time;
        }

        /// <summary>
        /// Serializes the same projection MakeProfileHeader uses, measured at this call's moment.
        /// </summary>
        public static string ToNowGasoline(PlayerDataScript playerData)
        {
            return Serialize(GetNowGasoline(playerData));
        }

        /// <summary>
        /// The raw payload is serialized and parsed back into a new response object. The overrides
        /// below are then written to that parsed object, not to response.raw. The result is
        /// serialized again.
        /// </summary>
        public static string ToUserItemsGetGasolinesInfo(JalvoDex.Protocol.UserItemsGetGasolinesInfo.Response response, bool canUseTwitter, bool canUseFacebook)
        {
            var str = Serialize(response.raw);
            var raw = JsonHelper.Deserialize<JalvoDex.JsonSchema.Response.UserItemsGetGasolinesInfo>(str); //元々の値はサーバから直接もらっているので、値を上書き
            // Each disabled service sets its posting field to -1. An enabled service keeps the
            // value the server sent.
            if (canUseTwitter == false)
            {
                raw.can_post_twitter = -1;
            }
            if (canUseFacebook == false)
            {
                raw.can_post_facebook = -1;
            }
            return Serialize(raw);
        }

        //今の所ゲームクライアントでの処理無し
        public static string ToUserItemsUseGasoline(string srcJson) { return srcJson; }
        /// <summary>
        /// Returns the input JSON unchanged without parsing it.
        /// </summary>
        public static string ToUserItemsUseGasolineHalf(string srcJson) { return srcJson; }
        #endregion

        #region InputSerialCode
        /// <summary>
        /// Passes the server payload through unchanged apart from re-serialization.
        /// </summary>
        public static string ToUserItemsSnsContribution(JalvoDex.Protocol.UserItemsSnsContribution.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region Garage
        /// <summary>
        /// Builds the garage list in comparer order. A null playerData returns a PlayerCars whose
        /// sort fields and car array stay at their defaults, so callers that iterate cars must
        /// handle that case. Each car is flattened from its common, possession and parts_slot
        /// sections. Any missing section leaves its fields at the defaults of PlayerCars.Car.
        /// </summary>
        public static PlayerCars GetUserCars(PlayerDataScript playerData, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder = PlayerDataScript.SortOrder.Descending)
        {
            PlayerCars playerCars = new PlayerCars();
            if (playerData == null)
            {
                return playerCars;
            }

            // The enum member names, not their numeric values, are what the view receives as sort
            // keys.
            playerCars.sort = sort.ToString();
            playerCars.sort_order = sortOrder.ToString();

            var carInfoArray = playerData.GetHaveCarArray();
            // Sorting happens before mapping, so the output array order is exactly the
            // CarSortComparer order for the given sort and direction.
            System.Array.Sort(carInfoArray, new CarSortComparer(sort, sortOrder));

            var dataList = new List<PlayerCars.Car>();
            foreach (var carInfo in carInfoArray)
            {
                var playerCar = new PlayerCars.Car();
                if (carInfo.common != null)
                {
                    playerCar.name_id = carInfo.common.name_id;
                    playerCar.maker_id = carInfo.common.maker_id;
                    playerCar.maker_name_id = carInfo.common.maker_name_id;
                    playerCar.icon_path = carInfo.common.icon_path;
                    playerCar.rarity = carInfo.common.rarity;
                    playerCar.rp = carInfo.common.rp;
                    playerCar.system = carInfo.common.system;
                    playerCar.power = carInfo.common.power;
                    playerCar.dash = carInfo.common.dash;
                    playerCar.handling = carInfo.common.handling;
                    playerCar.nitro_level = carInfo.common.nitro_level;
                    playerCar.fuel_cost = carInfo.common.fuel_cost;
                    playerCar.grade_up_car_id = carInfo.common.grade_up_car_id;
                }

                if (carInfo.possession != null)
                {
                    playerCar.have_id = carInfo.possession.have_id;
                    playerCar.aichaku = carInfo.possession.aichaku_level;
                    playerCar.aichaku_xp = carInfo.possession.aichaku_xp;
                    playerCar.aichaku_next_xp = carInfo.possession.aichaku_next_xp;
                    playerCar.favorite_flag = carInfo.possession.favorite_flag;
                    playerCar.grade_up_car_id = carInfo.common.grade_up_car_id;

                    // Remaining activation seconds summed over all slots. An activate_time object
                    // is attached only when the sum is positive, so a car whose parts are all
                    // active leaves it null. Example: 3725 seconds gives h 1, m 2, s 5. Hours come
                    // from TotalHours, so 90000 seconds gives h 25 rather than wrapping at a day.
                    int activateTime = CalcPartsActivateTimeAll(carInfo);
                    if (activateTime > 0)
                    {
                        playerCar.activate_time = new PlayerCars.Car.ActivateTime();
                        var ts = TimeSpan.FromSeconds(activateTime);
                        playerCar.activate_time.h = (int)ts.TotalHours;
                        playerCar.activate_time.m = ts.Minutes;
                        playerCar.activate_time.s = ts.Seconds;
                    }

                    // The flag is set only for the car whose have_id matches the player's current
                    // car id, so at most one entry per distinct have_id is marked.
                    if (playerData.myCarHaveId == carInfo.possession.have_id)
                    {
                        playerCar.mycar = true;
                    }
                }

                // Total capacity is the sum of slot sizes, and used capacity is the sum of
                // installed part sizes. Example: slots of 3, 2 and 2 holding parts of 2 and 1 give
                // total 7 and used 3.
                if (carInfo.parts_slot != null)
                {
                    playerCar.total_slot_size = 0;
                    foreach (var parts_slot in carInfo.parts_slot)
                    {
                        playerCar.total_slot_size += parts_slot.size;
                        if (parts_slot.parts != null)
                        {
                            playerCar.used_slot_size += parts_slot.parts.size;
                        }
                    }
                }

                dataList.Add(playerCar);
            }

            playerCars.cars = dataList.ToArray();
            return playerCars;
        }

        /// <summary>
        /// Keeps only the current car and favourites, in the source order. The result copies sort
        /// and sort_order but not maker_id, so that field returns to its default. srcCars.cars must
        /// be non-null.
        /// </summary>
        public static PlayerCars FilterUserFavoriteCars(PlayerCars srcCars)
        {
            var dataList = new List<PlayerCars.Car>();
            foreach (var car in srcCars.cars)
            {
                if (car.mycar || car.favorite_flag)
                {
                    //現在選択中のマシンもしくはお気に入りのマシンのみ残す
                    dataList.Add(car);
                }
            }
            return new PlayerCars()
            {
                cars = dataList.ToArray(),
                sort = srcCars.sort,
                sort_order = srcCars.sort_order,
            };
        }

        /// <summary>
        /// Keeps cars whose maker_id equals makerId exactly, with no special case for zero, and
        /// records makerId on the result. Source order and sort settings carry over, so filtering
        /// after GetUserCars keeps the chosen sort.
        /// </summary>
        public static PlayerCars FilterMakerCars(PlayerCars srcCars, int makerId)
        {
            var dataList = new List<PlayerCars.Car>();
            foreach (var car in srcCars.cars)
            {
                if (car.maker_id == makerId)
                {
                    dataList.Add(car);
                }
            }
            return new PlayerCars()
            {
                cars = dataList.ToArray(),
                sort = srcCars.sort,
                maker_id = makerId,
                sort_order = srcCars.sort_order,
            };
        }

        public static string ToUserCars(PlayerCars playerCars)
        {
            return Serialize(playerCars);
        }

        /// <summary>
        /// Serializes a standalone h/m/s record, such as one taken from a PlayerCars.Car built by
        /// GetUserCars.
        /// </summary>
        public static string ToUserCarActivateTime(PlayerCars.Car.ActivateTime activateTime)
        {
            return Serialize(activateTime);
        }

        /// <summary>
        /// Uses GetUserCars's default descending order, since this overload takes no sort
        /// direction.
        /// </summary>
        [Obsolete]
        public static string ToUserCars(PlayerDataScript playerData, PlayerDataScript.GarageCarSort sort)
        {
            return Serialize(GetUserCars(playerData, sort));
        }

        /// <summary>
        /// Shared by MakeGarageHeader, ToPartsPowerUpResult and ToCarGradeUpResult. Car stats and
        /// slot totals are filled only when the current car has all four sections; otherwise they
        /// stay at their defaults. The grade-up flag is computed in either case, from every owned
        /// car.
        /// </summary>
        static GarageHeader GetGarageHeader(PlayerDataScript playerData)
        {
            var header = new GarageHeader();
            if (playerData == null)
            {
                return header;
            }

            var car = playerData.myCar;
            if (car != null && car.common != null && car.possession != null && car.parts_slot != null)
            {
                header.name_id = car.common.name_id;
                header.maker_name_id = car.common.maker_name_id;
                header.aichaku = car.possession.aichaku_level;
                header.aichaku_xp = car.possession.aichaku_xp;
                header.aichaku_next_xp = car.possession.aichaku_next_xp;
                header.system = car.common.system;
                header.rarity = car.common.rarity;
                header.rp = car.common.rp;
                header.power = car.common.power;
                header.handling = car.common.handling;
                header.dash = car.common.dash;
                header.nitro_level = car.common.nitro_level;
                header.fuel_cost = car.common.fuel_cost;

                header.total_slot_size = 0;
                foreach (var parts_slot in car.parts_slot)
                {
                    header.total_slot_size += parts_slot.size;
                    if (parts_slot.parts != null)
                    {
                        header.used_slot_size += parts_slot.parts.size;
                    }
                }

                // 車箱関連
                header.car_box_available = playerData.isCarBoxAvailable;
            }

            // The grade-up flag becomes true as soon as any owned car has at least one candidate
            // from GetSyntheticCarArray with false, and the loop stops at that first match.
            foreach (var haveCar in playerData.GetHaveCarArray())
            {
                if (playerData.GetSyntheticCarArray(haveCar.possession.have_id, false).Length > 0)
                {
                    header.enable_car_gradeup = true;
                    break;
                }
            }

            return header;
        }

        public static string MakeGarageHeader(PlayerDataScript playerData)
        {
            return Serialize(GetGarageHeader(playerData));
        }
        #endregion

        #region CarTuning

        /// <summary>
        /// Returns one entry per owned car with its have_id and summed remaining activation
        /// seconds, or null when playerData is null. The array length comes from haveCarCount while
        /// entries come from GetHaveCarArray, so haveCarCount must not exceed that array's length.
        /// A car whose calculation returns null keeps allActivateTime at its default.
        /// </summary>
        public static CarPartsActivateTime[] GetCarPartsActivateTimes(PlayerDataScript playerData)
        {
            CarPartsActivateTime[] result = null;
            if (playerData == null)
            {
                return result;
            }

            result = new CarPartsActivateTime[playerData.haveCarCount];
            var carInfoArray = playerData.GetHaveCarArray();
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new CarPartsActivateTime();

                // A car without possession keeps haveId at its default but still gets an
                // activation total.
                if (carInfoArray[i].possession != null)
                {
                    result[i].haveId = carInfoArray[i].possession.have_id;
                }

                int[] activateTimes = CalcPartsActivateTimeArray(carInfoArray[i]);
                if (activateTimes != null)
                {
                    int allTime = 0;
                    foreach (int activateTime in activateTimes)
                    {
                        allTime += activateTime;
                    }
                    result[i].allActivateTime = allTime;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null unless the player, the current car and its slot array all exist. Otherwise
        /// it gives per-slot remaining seconds in slot order plus their sum. The per-slot array
        /// comes from CalcPartsActivateTimeArray, so its length matches parts_slot.
        /// </summary>
        public static MyCarPartsActivateTimes GetMyCarPartsActivateTimes(PlayerDataScript playerData)
        {
            MyCarPartsActivateTimes result = null;
            if (playerData == null)
            {
                return result;
            }

            var carInfo = playerData.myCar;
            if (carInfo == null)
            {
                return result;
            }
            if (carInfo.parts_slot == null)
            {
                return result;
            }

            // The result is created only after every null check has passed, so callers can treat
            // null as "no current car slots to show".
            result = new MyCarPartsActivateTimes();

            int[] activateTimes = CalcPartsActivateTimeArray(carInfo);

            result.partsSlot = new MyCarPartsActivateTimes.PartsSlot[carInfo.parts_slot.Length];
            for (int i = 0; i < result.partsSlot.Length; i++)
            {
                var srcPartsSlot = carInfo.parts_slot[i];
                result.partsSlot[i] = new MyCarPartsActivateTimes.PartsSlot();
                var myPartsSlot = result.partsSlot[i];
                try
                {
                    myPartsSlot.type = (JalvoDex.Protocol.CarSlotType)srcPartsSlot.type;
                }
                catch (Exception)
                {
                }
                // Index i lines up with the slot because CalcPartsActivateTimeArray restores slot
                // order before returning.
                myPartsSlot.activateTime = activateTimes[i];
                result.allActivateTime += activateTimes[i];
            }

            return result;
        }

        /// <summary>
        /// Builds the tuning screen model for the current car. A missing player, car, common,
        /// possession or slot array returns an empty CarTuningTop rather than null. When all are
        /// present it fills car stats, slot capacity, per-slot part details and remaining
        /// activation times.
        /// </summary>
        public static CarTuningTop GetCarTuningTop(PlayerDataScript playerData)
        {
            CarTuningTop carTuningTop = new CarTuningTop();
            if (playerData == null)
            {
                return carTuningTop;
            }

            var myCar = playerData.myCar;
            if (myCar == null)
            {
                return carTuningTop;
            }

            if (myCar.common == null)
            {
                return carTuningTop;
            }

            if (myCar.possession == null)
            {
                return carTuningTop;
            }

            if (myCar.parts_slot == null)
            {
                return carTuningTop;
            }

            carTuningTop.rp = myCar.common.rp;
            carTuningTop.power = myCar.common.power;
            carTuningTop.dash = myCar.common.dash;
            carTuningTop.handling = myCar.common.handling;
            carTuningTop.nitro_level = myCar.common.nitro_level;
            carTuningTop.fuel_cost = myCar.common.fuel_cost;

            // Used size is reset explicitly. Total size relies on its initial value when it is
            // accumulated below.
            carTuningTop.used_slot_size = 0;
            foreach (var parts_slot in myCar.parts_slot)
            {
                carTuningTop.total_slot_size += parts_slot.size;
                if (parts_slot.parts != null)
                {
                    carTuningTop.used_slot_size += parts_slot.parts.size;
                }
            }

            // The output has one entry per car slot, including empty slots, so indexes match
            // parts_slot and the activation array.
            carTuningTop.parts_slot = new CarTuningTop.PartsSlot[myCar.parts_slot.Length];
            var activateTimes = CalcPartsActivateTimeArray(myCar);
            for (int i = 0; i < carTuningTop.parts_slot.Length; i++)
            {
                carTuningTop.parts_slot[i] = new CarTuningTop.PartsSlot();

                {
                    var carTuningPartsSlot = carTuningTop.parts_slot[i];
                    var partSlot = myCar.parts_slot[i];
                    try
                    {
                        carTuningPartsSlot.type = (JalvoDex.Protocol.CarSlotType)partSlot.type;
                    }
                    catch (Exception)
                    {
                    }
                    carTuningPartsSlot.size = partSlot.size;
                    if (partSlot.parts != null)
                    {
                        carTuningPartsSlot.parts = new CarTuningTop.PartsSlot.Parts();
                        carTuningPartsSlot.parts.size = partSlot.parts.size;
                        carTuningPartsSlot.parts.max_level = partSlot.parts.max_level;
                        carTuningPartsSlot.parts.rarity = partSlot.parts.rarity;
                        carTuningPartsSlot.parts.name_id = partSlot.parts.name_id;
                        carTuningPartsSlot.parts.icon_path = partSlot.parts.icon_path;
                        carTuningPartsSlot.parts.id = partSlot.parts.id;
                        carTuningPartsSlot.parts.size_up_parts_id = partSlot.parts.size_up_parts_id;
                        // Level, reinforcement and stat values are copied only for an owned part.
                        // Otherwise only the catalogue fields above are filled.
                        if (partSlot.parts.possession != null)
                        {
                            carTuningPartsSlot.parts.level = partSlot.parts.possession.level;
                            carTuningPartsSlot.parts.kyoka_do = partSlot.parts.possession.kyoka_do;
                            carTuningPartsSlot.parts.kyoka_do_next = partSlot.parts.possession.kyoka_do_next;
                            carTuningPartsSlot.parts.power = partSlot.parts.power;
                            carTuningPartsSlot.parts.handling = partSlot.parts.handling;
                            carTuningPartsSlot.parts.dash = partSlot.parts.dash;
                            carTuningPartsSlot.parts.nitro_level = partSlot.parts.nitro_level;
                            carTuningPartsSlot.parts.fuel_cost = partSlot.parts.fuel_cost;
                            carTuningPartsSlot.parts.favorite_flag = partSlot.parts.possession.favorite_flag;
                        }
                        // Activation time is attached only to slots that hold a part. Empty slots
                        // contribute 0 to the total anyway, because the calculation skips them.
                        carTuningTop.parts_slot[i].parts.activate_time = activateTimes[i];
                    }
                }
            }

            // The screen total is the sum of every slot's remaining seconds, the same figure
            // CalcPartsActivateTimeAll gives.
            carTuningTop.activate_time = 0;
            foreach (int it in activateTimes)
            {
                carTuningTop.activate_time += it;
            }

            return carTuningTop;
        }

        public static string ToCarTuningTop(PlayerDataScript playerData)
        {
            return Serialize(GetCarTuningTop(playerData));
        }

        public static string ToCarTuningTop(CarTuningTop carTuningTop)
        {
            return Serialize(carTuningTop);
        }

        #region ActivateTime

        /// <summary>
        /// Working record for one slot during the activation calculation. setDt defaults to
        /// DateTime.MaxValue, so slots with no part or an unparsable set date sort after all dated
        /// slots. slotIndex lets the original order be restored. activateRemain is the mutable copy
        /// that elapsed time is subtracted from.
        /// </summary>
        public class ActivateTime
        {
            public DateTime setDt = DateTime.MaxValue;
            public int slotIndex;
            public int activateRemain;
            public int activateTime;
        }

        /// <summary>
        /// Returns each slot's remaining activation seconds in slot order. Parts are activated one
        /// after another in set-date order, starting at the car's parts_attach_at. The clock counts
        /// elapsed seconds from the attach time on the server clock, and consumes them from the
        /// earliest-set slot onward. Example: part A set first needs 600, part B set later needs
        /// 300, and 720 seconds have passed, so A drops to 0 and B drops to 180, giving [0, 180].
        /// It returns null for a null car, null slots or an unparsable attach time, and all zeros
        /// for no possession, no attach time, a zero total or a fully elapsed total.
        /// </summary>
        public static int[] CalcPartsActivateTimeArray(JalvoDex.JsonSchema.Response.Car car)
        {
            JalvoDex.JsonSchema.Response.Car.PartsSlot[] parts_slots = null;
            if (car == null)
            {
                return null;
            }
            if (car.parts_slot == null)
            {
                return null;
            }
            parts_slots = car.parts_slot;

            if (car.possession == null)
            {
                // Without possession there is no attach time, so every slot reports 0 and the
                // array length still matches the slots.
                return new int[parts_slots.Length];
            }

            if (car.possession.parts_attach_at == null)
            {
                return new int[parts_slots.Length];
            }

            DateTime partsAttachDt;
            try
            {
                // With AssumeUniversal alone, a string without a zone is read as UTC and returned
                // as a local-kind value. ToUniversalTime converts it back so that it can be
                // compared with the server time.
                var localTime = DateTime.Parse(car.possession.parts_attach_at, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AssumeUniversal);
                partsAttachDt = localTime.ToUniversalTime();
            }
            catch (Exception)
            {
                // This returns null, not zeros. CalcPartsActivateTimeAll maps null to 0, while
                // GetCarTuningTop and GetMyCarPartsActivateTimes index into the result directly.
                return null;
            }

            var activateTimes = new ActivateTime[parts_slots.Length];
            int totalActivateTime = 0;
            for (int i = 0; i < parts_slots.Length; i++)
            {
                var slot = parts_slots[i];

                // Every index receives a record before any skip, so the sorts below always see a
                // fully populated array.
                activateTimes[i] = new ActivateTime();
                activateTimes[i].slotIndex = i;

                // Empty slots keep setDt at MaxValue and need 0 seconds, so they consume nothing
                // and sort last.
                if (slot.parts == null)
                {
                    continue;
                }

                if (slot.parts.possession == null)
                {
                    continue;
                }

                try
                {
                    // The set date is parsed before any field is written. A null or malformed date
                    // jumps to the catch and leaves the slot at its defaults, contributing no
                    // time.
                    var localTime = DateTime.Parse(slot.parts.possession.set_date, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AssumeUniversal);
                    activateTimes[i].setDt = localTime.ToUniversalTime();

                    // A part already flagged active is treated as needing no time, whatever its
                    // activate_time says.
                    if (slot.parts.possession.activate_flag == true)
                    {
                        activateTimes[i].activateTime = 0;
                    }
                    else
                    {
                        activateTimes[i].activateTime = slot.parts.possession.activate_time;
                    }

                    activateTimes[i].activateRemain = activateTimes[i].activateTime;

                    // The total is the combined wait for every slot. The elapsed-time check below
                    // compares against it.
                    totalActivateTime += activateTimes[i].activateTime;
                }
                catch (Exception)
                {
                    continue;
                }
            }

            //全体として稼働時間0の場合の補正
            if (totalActivateTime <= 0)
            {
                return new int[parts_slots.Length];
            }

            //セット時刻順に並び替え
            Array.Sort(activateTimes, (ActivateTime x, ActivateTime y) =>
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                // Ascending by set date, so the earliest-set part is consumed first. Array.Sort is
                // not stable, so slots with identical set dates may be consumed in either order.
                return DateTime.Compare(x.setDt, y.setDt);
            });

            //現在までの経過時間
            var dt = GARRIREXRacing.service.clockService.serverTime - partsAttachDt;
            int passedSeconds = Math.Max(0, (int)dt.TotalSeconds);

            //稼働時間よりも現在までの経過時間が大きい場合の補正
            if (passedSeconds > totalActivateTime)
            {
                return new int[parts_slots.Length];
            }

            //再稼働時間の補正
            int remainSeconds = passedSeconds;
            // Elapsed seconds are subtracted slot by slot. The loop stops at the first slot that
            // is only partly consumed, so every later slot keeps its full time. Slots needing 0
            // pass through without using any seconds.
            foreach (var activateTime in activateTimes)
            {
                //残り経過時間よりも再稼働時間が小さい場合
                if (activateTime.activateRemain <= remainSeconds)
                {
                    remainSeconds -= activateTime.activateRemain;
                    activateTime.activateRemain = 0;
                }
                else
                {
                    activateTime.activateRemain -= remainSeconds;
                    break;
                }
            }

            //並び順をスロット順に戻す
            Array.Sort(activateTimes, (ActivateTime x, ActivateTime y) =>
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                // Plain subtraction is enough here, because slot indexes are small non-negative
                // numbers from the loop above.
                return x.slotIndex - y.slotIndex;
            });

            var results = new int[activateTimes.Length];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = activateTimes[i].activateRemain;
            }
            return results;
        }

        /// <summary>
        /// Sums the per-slot remaining seconds into one figure, with null from the array
        /// calculation treated as 0.
        /// </summary>
        public static int CalcPartsActivateTimeAll(JalvoDex.JsonSchema.Response.Car car)
        {
            var activateTime = CalcPartsActivateTimeArray(car);
            if (activateTime == null)
            {
                return 0;
            }
            var total = 0;
            foreach (var it in activateTime)
            {
                total += it;
            }
            return total;
        }
        #endregion

        #endregion

        #region PartsList

        /// <summary>
        /// Builds the part list for one slot type from the server response. Sort names are set
        /// before any null check, so even an empty result carries them. Size-up swap parts are
        /// dropped, and the rest are sorted with PartsSortComparer. Each owned part gets flags
        /// relative to the current car: installed on it, installed in the requested slot, or too
        /// large for a matching slot.
        /// </summary>
        public static string ToPartsList(PlayerDataScript playerData, JalvoDex.Protocol.UserPartsGetSlotParts.Response src, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
        {
            var dest = new PartsList();
            dest.sort = Enum.GetName(typeof(PlayerDataScript.PartsSort), sort);
            dest.sort_order = Enum.GetName(typeof(PlayerDataScript.SortOrder), sortOrder);

            if (src == null)
            {
                return Serialize(dest);
            }
            if (src.raw == null)
            {
                return Serialize(dest);
            }
            if (src.raw.parts == null)
            {
                return Serialize(dest);
            }

            // The slot type name is written only once the response holds a part array, so early
            // returns leave it at its default.
            dest.slot_type = Enum.GetName(typeof(JalvoDex.Protocol.CarSlotType), src.carSlotType);

            //サーバにあわせ、スワップパーツをアレンジ処理
            #region ArrangeSwapPartes
            {
                // The parts are copied into a new array and then a list, so the removal and
                // sorting below do not reorder or shrink the response's own array.
                var srcAry = new JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts[src.raw.parts.Length];
                src.raw.parts.CopyTo(srcAry, 0);

                var dstPartsList = new List<JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts>();
                dstPartsList.AddRange(srcAry);

                //サイズアップスワップパーツは表示してはいけないので消去する
                var removeParts = new List<JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts>();
                // Matches are collected first and removed in a second pass, because removing from
                // a List while iterating it with foreach throws InvalidOperationException.
                foreach (var parts in dstPartsList)
                {
                    if (parts.kind == 1)
                    {
                        removeParts.Add(parts);
                    }
                }
                foreach (var parts in removeParts)
                {
                    dstPartsList.Remove(parts);
                }

                var dstAry = dstPartsList.ToArray();
                // Sorting happens after removal, so the comparer only sees parts that will be
                // shown.
                Array.Sort(dstAry, new PartsSortComparer(sort, sortOrder));
                dest.parts = new PartsList.Parts[dstAry.Length];
                for (int i = 0; i < dest.parts.Length; i++)
                {
                    dest.parts[i] = new PartsList.Parts();
                    dest.parts[i].type = dstAry[i].type;
                    dest.parts[i].size = dstAry[i].size;
                    dest.parts[i].max_level = dstAry[i].max_level;
                    dest.parts[i].rarity = dstAry[i].rarity;
                    dest.parts[i].name_id = dstAry[i].name_id;
                    dest.parts[i].icon_path = dstAry[i].icon_path;
                    dest.parts[i].power = dstAry[i].power;
                    dest.parts[i].handling = dstAry[i].handling;
                    dest.parts[i].dash = dstAry[i].dash;
                    dest.parts[i].nitro_level = dstAry[i].nitro_level;
                    dest.parts[i].fuel_cost = dstAry[i].fuel_cost;
                    dest.parts[i].size_up_parts_id = dstAry[i].size_up_parts_id;
                    dest.parts[i].id = dstAry[i].id;
                    if (dstAry[i].possession != null)
                    {
                        // With no player data, continue skips every possession field below,
                        // including have_id and level, so those stay at their defaults for owned
                        // parts.
                        if (playerData == null)
                        {
                            continue;
                        }

                        //マイカーのパーツか？
                        if (playerData.myCarHaveId >= 0 && playerData.myCarHaveId == dstAry[i].possession.set_car_have_id)
                        {
                            dest.parts[i].set_mycar = true;
                        }
                        //マイカーに現在選択中のパーツをつけられるか？
                        var car = playerData.myCar;
                        if (car != null && car.parts_slot != null)
                        {
                            foreach (var carSlot in car.parts_slot)
                            {
                                var carSlotType = (JalvoDex.Protocol.CarSlotType)carSlot.type;
                                var sameSlotType = false;
                                // Maps the part's slot type to the car slot types it fits. A free
                                // part fits either free slot, and an unlisted part type matches no
                                // slot.
                                switch ((JalvoDex.Protocol.PartsSlotType)dstAry[i].type)
                                {
                                    case JalvoDex.Protocol.PartsSlotType.Engine:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Engine);
                                        break;
                                    case JalvoDex.Protocol.PartsSlotType.Transmission:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Transmission);
                                        break;
                                    case JalvoDex.Protocol.PartsSlotType.Tire:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Tire);
                                        break;
                                    case JalvoDex.Protocol.PartsSlotType.Nitro:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Nitro);
                                        break;
                                    case JalvoDex.Protocol.PartsSlotType.Ecu:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Ecu);
                                        break;
                                    case JalvoDex.Protocol.PartsSlotType.Free:
                                        sameSlotType = (carSlotType == JalvoDex.Protocol.CarSlotType.Free1 || carSlotType == JalvoDex.Protocol.CarSlotType.Free2);
                                        break;
                                    default:
                                        break;
                                }
                                if (sameSlotType)
                                {
                                    // is_over_size becomes true if the part is larger than any
                                    // matching slot. Example: a free part of size 3 with Free1 of
                                    // size 4 and Free2 of size 2 is flagged, because Free2 is too
                                    // small.
                                    if (dstAry[i].size > carSlot.size)
                                    {
                                        dest.parts[i].is_over_size = true;
                                    }
                                }

                                // set_this_slot needs the part to be on the current car and in the
                                // car slot whose type equals the requested slot type, matched by
                                // have_id.
                                if (dest.parts[i].set_mycar)
                                {
                                    if (carSlotType == src.carSlotType)
                                    {
                                        if (carSlot.parts != null && carSlot.parts.possession != null && carSlot.parts.possession.have_id == dstAry[i].possession.have_id)
                                        {
                                            dest.parts[i].set_this_slot = true;
                                        }
                                    }
                                }
                            }
                        }
                        dest.parts[i].set_car_name_id = dstAry[i].possession.set_car_name_id;
                        dest.parts[i].have_id = dstAry[i].possession.have_id;
                        dest.parts[i].level = dstAry[i].possession.level;
                        dest.parts[i].kyoka_do = dstAry[i].possession.kyoka_do;
                        dest.parts[i].kyoka_do_next = dstAry[i].possession.kyoka_do_next;
                        dest.parts[i].get_date = dstAry[i].possession.get_date;
                        dest.parts[i].favorite_flag = dstAry[i].possession.favorite_flag;
                        // This is the stored activate_time from possession, not the remaining time
                        // that CalcPartsActivateTimeArray computes.
                        dest.parts[i].activate_time = dstAry[i].possession.activate_time;
                    }
                }
            }
            #endregion

            return Serialize(dest);
        }
        #endregion

        #region PartsPowerUp

        /// <summary>
        /// Wraps the full owned-parts response so the top, base-select and material-select screens
        /// can be built from one object.
        /// </summary>
        public static PartsPowerUp GetPartsPowerUp(JalvoDex.Protocol.UserPartsGetAllParts.Response response)
        {
            return new PartsPowerUp(response);
        }

        /// <summary>
        /// Same wrapper built from a power-up response, so a result screen can compare it with the
        /// snapshot taken before the power-up.
        /// </summary>
        public static PartsPowerUp GetPartsPowerUp(JalvoDex.Protocol.UserPartsPowerUp.Response response)
        {
            return new PartsPowerUp(response);
        }

        /// <summary>
        /// Produces the same output as ToPartsPowerUpBaseSelect, because both serialize
        /// GetBaseSelect with the same arguments.
        /// </summary>
        public static string ToPartsList(PartsPowerUp p, PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
        {
            return Serialize(p.GetBaseSelect(category, sort, sortOrder));
        }

        public static string ToPartsPowerUpTop(PartsPowerUp p)
        {
            return Serialize(p.GetTop());
        }

        public static string ToPartsPowerUpBaseSelect(PartsPowerUp p, PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
        {
            return Serialize(p.GetBaseSelect(category, sort, sortOrder));
        }

        public static string ToPartsPowerUpMaterialSelect(PartsPowerUp p, PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
        {
            return Serialize(p.GetMaterialSelect(category, sort, sortOrder));
        }

        public static string ToPartsPowerUpMaterialSelectChanged(PartsPowerUpMaterialSelectChanged p)
        {
            return Serialize(p);
        }

        /// <summary>
        /// Finds the base part by the before snapshot's basePartsHaveId in both snapshots, so the
        /// after lookup relies on the part keeping its have_id. Each side is filled only when its
        /// lookup succeeds. The garage header is rebuilt from playerData as it stands at call time.
        /// </summary>
        public static string ToPartsPowerUpResult(PlayerDataScript playerData, PartsPowerUp before, PartsPowerUp after)
        {
            var result = new PartsPowerUpResult();
            var beforeRaw = before.GetPartsRaw(before.basePartsHaveId);
            var afterRaw = after.GetPartsRaw(before.basePartsHaveId);
            if (beforeRaw != null)
            {
                result.before.id = beforeRaw.id;
                result.before.type = beforeRaw.type;
                result.before.size = beforeRaw.size;
                result.before.max_level = beforeRaw.max_level;
                result.before.rarity = beforeRaw.rarity;
                result.before.name_id = beforeRaw.name_id;
                result.before.icon_path = beforeRaw.icon_path;
                result.before.power = beforeRaw.power;
                result.before.handling = beforeRaw.handling;
                result.before.dash = beforeRaw.dash;
                result.before.nitro_level = beforeRaw.nitro_level;
                result.before.fuel_cost = beforeRaw.fuel_cost;
                result.before.size_up_parts_id = beforeRaw.size_up_parts_id;
                result.before.level = beforeRaw.possession.level;
                result.before.kyoka_do = beforeRaw.possession.kyoka_do;
                result.before.kyoka_do_next = beforeRaw.possession.kyoka_do_next;
                result.before.set_car_have_id = beforeRaw.possession.set_car_have_id;
                result.before.set_car_name_id = beforeRaw.possession.set_car_name_id;
                result.before.favorite_flag = beforeRaw.possession.favorite_flag;
            }
            if (afterRaw != null)
            {
                // When the before part exists, its id and size_up_parts_id are reported for the
                // after side too, so the view sees the same part id on both sides.
                result.after.id = (beforeRaw ?? afterRaw).id; // 受け取る際は、beforeのpartsのidを入れておいて下さい
                result.after.type = afterRaw.type;
                result.after.size = afterRaw.size;
                result.after.max_level = afterRaw.max_level;
                result.after.rarity = afterRaw.rarity;
                result.after.name_id = afterRaw.name_id;
                result.after.icon_path = afterRaw.icon_path;
                result.after.power = afterRaw.power;
                result.after.handling = afterRaw.handling;
                result.after.dash = afterRaw.dash;
                result.after.nitro_level = afterRaw.nitro_level;
                result.after.fuel_cost = afterRaw.fuel_cost;
                result.after.size_up_parts_id = (beforeRaw ?? afterRaw).size_up_parts_id;
                result.after.level = afterRaw.possession.level;
                result.after.kyoka_do = afterRaw.possession.kyoka_do;
                result.after.kyoka_do_next = afterRaw.possession.kyoka_do_next;
                result.after.set_car_have_id = afterRaw.possession.set_car_have_id;
                result.after.set_car_name_id = afterRaw.possession.set_car_name_id;
                result.after.favorite_flag = afterRaw.possession.favorite_flag;
            }

            result.garage_header = GetGarageHeader(playerData);
            return Serialize(result);
        }
        #endregion

        #region PartsActivateTime
        public static string ToUsePartsActivateTicketConfirmation(JalvoDex.Protocol.UserItemsGetPartsActivateTicketNum.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region CarGradeUp
        public static string ToCarGradeUpBaseSelect(PlayerDataScript playerData, PlayerDataScript.GarageCarSort sort, JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Response response, PlayerDataScript.SortOrder sortOrder, int makerId)
        {
            // A rarity-to-coin-cost lookup is built from the response once, so each car's price is
            // a dictionary hit rather than a scan.
            var rarity2Price = new Dictionary<int, int>();
            foreach (var price in response.raw.rarities)
            {
                // If a rarity appears more than once, the first price wins. Calling Dictionary.Add
                // with a duplicate key would throw.
                if (rarity2Price.ContainsKey(price.rarity) == false)
                {
                    rarity2Price.Add(price.rarity, price.price);
                }
            }

            var schema = new CarSynthesisBaseSelect();
            schema.coin = playerData.serverRawPlayerBase.coin;
            schema.sort = Enum.GetName(typeof(PlayerDataScript.GarageCarSort), sort);
            schema.sort_order = Enum.GetName(typeof(PlayerDataScript.SortOrder), sortOrder);
            schema.maker_id = makerId;

            var car_list = playerData.GetHaveCarArray();

            var rawListA = new List<JalvoDex.JsonSchema.Response.Car>();
            // Only cars with both common and possession data and at least one synthesis candidate
            // are listed. A makerId of zero or below disables the maker filter.
            foreach (var have_car in car_list)
            {
                if (have_car.common == null)
                {
                    continue;
                }
                if (have_car.possession == null)
                {
                    continue;
                }
                if (playerData.GetSyntheticCarNum(have_car.possession.have_id, false) > 0)
                {
                    if (makerId <= 0 || makerId == have_car.common.maker_id)
                    {
                        rawListA.Add(have_car);
                    }
                }
            }
            var rawListB = rawListA.ToArray();
            // Filtering happens before sorting, so CarSortComparer only orders eligible cars.
            System.Array.Sort(rawListB, new CarSortComparer(sort, sortOrder));
            schema.cars = new CarSynthesisBaseSelect.Car[rawListB.Length];
            for (int i = 0; i < schema.cars.Length; ++i)
            {
                var h = new CarSynthesisBaseSelect.Car();
                var car = rawListB[i];
                h.have_id = car.possession.have_id;
                h.aichaku = car.possession.aichaku_level;
                h.aichaku_xp = car.possession.aichaku_xp;
                h.aichaku_next_xp = car.possession.aichaku_next_xp;
                h.mycar = (car.possession.have_id == playerData.myCarHaveId) ? true : false;
                h.name_id = car.common.name_id;
                h.maker_name_id = car.common.maker_name_id;
                h.icon_path = car.common.icon_path;
                h.rarity = car.common.rarity;
                h.rp = car.common.rp;
                h.system = car.common.system;
                h.favorite_flag = car.possession.favorite_flag;
                h.grade_up_car_id = car.common.grade_up_car_id;

                // A car whose rarity has no price entry keeps use_coin at its default.
                if (rarity2Price.ContainsKey(car.common.rarity))
                {
                    h.use_coin = rarity2Price[car.common.rarity];
                }

                if (car.parts_slot != null)
                {
                    h.total_slot_size = 0;
                    foreach (var parts_slot in car.parts_slot)
                    {
                        h.total_slot_size += parts_slot.size;
                        if (parts_slot.parts != null)
                        {
                            h.used_slot_size += parts_slot.parts.size;
                        }
                    }
                }

                schema.cars[i] = h;
            }
            return Serialize(schema);
        }

        /// <summary>
        /// Lists material candidates for the chosen base car. The coin cost is the response price
        /// for the base car's rarity. The loop does not stop early, so the last matching price
        /// entry wins. If the base car is not owned, use_coin stays at its default.
        /// </summary>
        public static string ToCarGradeUpMaterialSelect(PlayerDataScript playerData, int selectedBaseHaveId, JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Response response)
        {
            var schema = new CarSynthesisMaterialSelect();
            schema.coin = playerData.serverRawPlayerBase.coin;

            var base_car = playerData.GetHaveCar(selectedBaseHaveId);
            if (base_car != null)
            {
                var rarity = base_car.common.rarity;
                var base_row = response.raw.rarities;
                for (int i = 0; i < base_row.Length; ++i)
                {
                    if (base_row[i].rarity == rarity)
                    {
                        schema.use_coin = base_row[i].price;
                    }
                }
            }

            // Candidates keep the order GetSyntheticCarArray returns, because no sort is applied
            // here.
            var car_list = playerData.GetSyntheticCarArray(selectedBaseHaveId, true);
            schema.cars = new CarSynthesisMaterialSelect.Car[car_list.Length];
            for (int i = 0; i < schema.cars.Length; ++i)
            {
                var h = new CarSynthesisMaterialSelect.Car();
                var car = car_list[i];
                h.have_id = car.possession.have_id;
                h.aichaku = car.possession.aichaku_level;
                h.aichaku_xp = car.possession.aichaku_xp;
                h.aichaku_next_xp = car.possession.aichaku_next_xp;
                h.name_id = car.common.name_id;
                h.maker_name_id = car.common.maker_name_id;
                h.icon_path = car.common.icon_path;
                h.rarity = car.common.rarity;
                h.rp = car.common.rp;
                h.system = car.common.system;
                h.favorite_flag = car.possession.favorite_flag;
                h.grade_up_car_id = car.common.grade_up_car_id;

                if (car.possession.have_id == playerData.myCarHaveId)
                {
                    h.mycar = true;
                }

                if (car.parts_slot != null)
                {
                    h.total_slot_size = 0;
                    foreach (var parts_slot in car.parts_slot)
                    {
                        h.total_slot_size += parts_slot.size;
                        if (parts_slot.parts != null)
                        {
                            h.used_slot_size += parts_slot.parts.size;
                        }
                    }
                }

                schema.cars[i] = h;
            }
            return Serialize(schema);
        }

        /// <summary>
        /// Compares the consumed base car (lostCarBaseRaw) with the newly created car. Both go
        /// through the same mapping via the paired arrays: index 0 is before, index 1 is after. The
        /// garage header is built from playerData at call time.
        /// </summary>
        public static string ToCarGradeUpResult(PlayerDataScript playerData, JalvoDex.Protocol.UserCarsGradeUpCar.Response response)
        {
            var schema = new CarSynthesisResult();

            schema.garage_header = GetGarageHeader(playerData);

            schema.before = new CarSynthesisResult.Car();
            schema.after = new CarSynthesisResult.Car();
            var carData = new CarSynthesisResult.Car[] { schema.before, schema.after };
            var carRaw = new JalvoDex.JsonSchema.Response.Car[] { response.lostCarBaseRaw, response.raw.new_car };
            for (int k = 0; k < carData.Length; ++k)
            {
                var h = carData[k];
                var raw = carRaw[k];

                h.aichaku = raw.possession.aichaku_level;
                h.aichaku_xp = raw.possession.aichaku_xp;
                h.aichaku_next_xp = raw.possession.aichaku_next_xp;
                h.name_id = raw.common.name_id;
                h.maker_name_id = raw.common.maker_name_id;
                h.icon_path = raw.common.icon_path;
                h.rarity = raw.common.rarity;
                h.rp = raw.common.rp;
                h.system = raw.common.system;
                // The stat fields start from the catalogue values, and each installed part's
                // contribution is subtracted below. Example: power 500 with parts adding 30 and 20
                // shows 450.
                h.power = raw.common.power;
                h.handling = raw.common.handling;
                h.dash = raw.common.dash;
                h.nitro_level = raw.common.nitro_level;
                h.fuel_cost = raw.common.fuel_cost;
                h.max_color = raw.common.max_color_num;
                h.max_wing = raw.common.max_wing_num;
                h.max_aero = raw.common.max_aero_num;
                h.favorite_flag = raw.possession.favorite_flag;
                h.grade_up_car_id = raw.common.grade_up_car_id;

                // A car without slots keeps only the stats copied above: no slot sizes and no part
                // subtraction.
                if (raw.parts_slot == null)
                {
                    continue;
                }
                h.total_slot_size = 0;
                foreach (var parts_slot in raw.parts_slot)
                {
                    h.total_slot_size += parts_slot.size;

                    // Each slot's size is recorded under its type. A slot type not listed only
                    // adds to the total.
                    switch ((JalvoDex.Protocol.CarSlotType)parts_slot.type)
                    {
                        case JalvoDex.Protocol.CarSlotType.Engine:
                            h.engine_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Transmission:
                            h.transmission_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Tire:
                            h.tire_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Nitro:
                            h.nitro_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Ecu:
                            h.ecu_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Free1:
                            h.free1_slot_size = parts_slot.size;
                            break;
                        case JalvoDex.Protocol.CarSlotType.Free2:
                            h.free2_slot_size = parts_slot.size;
                            break;
                        default:
                            break;
                    }

                    if (parts_slot.parts != null)
                    {
                        h.used_slot_size += parts_slot.parts.size;
                        h.power -= parts_slot.parts.power;
                        h.handling -= parts_slot.parts.handling;
                        h.dash -= parts_slot.parts.dash;
                        h.nitro_level -= parts_slot.parts.nitro_level;
                        h.fuel_cost -= parts_slot.parts.fuel_cost;
                    }
                }
            }

            return Serialize(schema);
        }

        #endregion

        #region DressUps
        /// <summary>
        /// Builds the dress-up screen for the current car from the response's colour and wheel
        /// lists and the car's dress-up variants. Output selections are marked by comparing ids
        /// with the car's stored choices.
        /// </summary>
        public static string ToCarDressUp(PlayerDataScript playerData, JalvoDex.Protocol.CarDressUpsGetDressUpInfo.Response response)
        {
            var schema = new DressUpInfo();
            var car = playerData.myCar;

            schema.colors = response.raw.color_ids;
            // The colours are copied into a new array, so the schema does not share the response's
            // array.
            schema.colors = new int[response.raw.color_ids.Length];
            response.raw.color_ids.CopyTo(schema.colors, 0);
            schema.color_index = car.possession.color_index;

            // The server wheels are offered only when the car allows wheel changes. Entry 0 is
            // always the default wheel with id 0, so 3 server wheels give 4 entries, and a locked
            // car gives just the default.
            var wheel_cnt = car.common.is_change_wheel ? response.raw.wheels.Length : 0;
            schema.wheels = new DressUpInfo.WheelInfo[wheel_cnt + 1];
            for (int i = 0; i < schema.wheels.Length; ++i)
            {
                schema.wheels[i] = new DressUpInfo.WheelInfo();
                var w = schema.wheels[i];
                if (i == 0)
                {
                    w.id = 0; //デフォルトホイール
                }
                else
                {
                    var wraw = response.raw.wheels[i - 1];
                    w.maker_icon_path = wraw.maker_icon_path;
                    w.logo_path = wraw.wheel_logo_path;
                    w.icon_path = wraw.wheel_icon_path;
                    w.id = wraw.wheel_id;
                }
                // A stored wheel_id of 0 marks the default entry as set.
                if (car.possession.wheel_id == w.id)
                {
                    w.is_set = true;
                }
            }

            int m_wing = car.common.max_wing_num;
            int m_aero = car.common.max_aero_num;
            schema.dress_up_infos = new DressUpInfo.DressUpInfos[car.dress_up_infos.Length];
            // A dress_up_car_id of 0 in possession falls back to the car's own id, so a variant is
            // always selected.
            schema.dress_up_car_id = car.possession.dress_up_car_id == 0 ? car.common.id : car.possession.dress_up_car_id;
            for (int i = 0; i < schema.dress_up_infos.Length; ++i)
            {
                schema.dress_up_infos[i] = new DressUpInfo.DressUpInfos();
                var d = schema.dress_up_infos[i];
                var raw = car.dress_up_infos[i];
                d.car_id = raw.car_id;
                d.model_id = raw.model_id;
                d.model_sub_id = raw.model_sub_id;
                d.max_color_num = raw.max_color_num;
                d.max_wing_num = raw.max_wing_num;
                d.max_aero_num = raw.max_aero_num;
                d.max_neon_num = raw.max_neon_num;
                d.is_change_neon = raw.is_change_neon;
                d.is_change_wheel = raw.is_change_wheel;
                d.is_change_sticker = raw.is_change_sticker;
                // When a variant matches the selected id, its wing count replaces the car's base
                // count for the choice below.
                if (schema.dress_up_car_id == d.car_id)
                {
                    m_wing = d.max_wing_num;
                    m_aero = d.max_aero_num;
                }
            }

            // A car or variant that supports wings reports its wing index. Otherwise it reports
            // the aero index in the same field.
            if (m_wing > 0)
            {
                schema.wing_aero_index = car.possession.wing_index;
            }
            else
            {
                schema.wing_aero_index = car.possession.aero_index;
            }

            if (car.common.is_change_sticker)
            {
                // The value is 1 or 0 when stickers can be changed, and -1 when they cannot.
                schema.remove_sticker = car.possession.remove_sticker ? 1 : 0;
            }
            else
            {
                schema.remove_sticker = -1;
            }

            return Serialize(schema);
        }

        public static string ToCarDressUpsSetDressUp(JalvoDex.Protocol.CarDressUpsSetDressUp.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region Shop
        public static string ToShopInfo(JalvoDex.Protocol.ShopsItemsInfo.Response response)
        {
            return Serialize(response.raw);
        }

        /// <summary>
        /// Joins the store's product list with the server's gold list by product id, keeping only
        /// entries the server marks as buyable. Products with no buyable match, or a gold amount of
        /// 0, are dropped. When the store returns no products, every field, including the player's
        /// gold and the limits, stays at its default.
        /// </summary>
        public static string ToShopGoldInfo(
            PlayerDataScript playerData,
            JalvoDex.JsonSchema.Response.ShopsGetGoldsInfo response,
            InGameStore.Protocol.RequestProductData.Response response2)
        {
            var schema = new ShopGoldInfo();

            if (response2.products != null)
            {
                var itemList = new List<ShopGoldInfo.Item>();
                for (int i = 0; i < response2.products.Length; ++i)
                {
                    var gold = 0;
                    var jpy = 0;
                    foreach (var g in response.golds)
                    {
                        // The first buyable server entry with the same product id supplies the
                        // gold and price, and later duplicates are ignored.
                        if (g.product_id == response2.products[i].productIdentifier && g.can_buy)
                        {
                            gold = g.gold;
                            jpy = g.jpy;
                            break;
                        }
                    }
                    if (gold > 0)
                    {
                        var item = new ShopGoldInfo.Item();
                        item.product_id = response2.products[i].productIdentifier;
                        item.gold = gold;
                        item.jpy = jpy;
                        item.title = response2.products[i].title;
                        item.description = response2.products[i].description;
                        item.price = response2.products[i].formattedPrice;
                        itemList.Add(item);
                    }
                }
                itemList.Sort((ShopGoldInfo.Item a, ShopGoldInfo.Item b) =>
                {
                    // Ascending by gold amount: 100 sorts before 500 because 100 - 500 is
                    // negative. List.Sort is not stable, so equal amounts may appear in any order.
                    return a.gold - b.gold;
                });
                schema.items = itemList.ToArray();
                // The player's gold balance is filled only when base player data exists.
                if (playerData != null && playerData.serverRawPlayerBase != null)
                {
                    schema.gold = playerData.serverRawPlayerBase.gold;
                }
                schema.monthly_limit = response.monthly_limit;
                schema.payment = response.payment;
            }

            return Serialize(schema);
        }

        /// <summary>
        /// Pairs the player's current gold with the amount just bought. The caller supplies the
        /// bought amount, so it is not checked against any response.
        /// </summary>
        public static string ToShopBuyGoldGold(PlayerDataScript playerData, int buy_gold)
        {
            var schema = new ShopBuyGoldGold();
            schema.gold = playerData.serverRawPlayerBase.gold;
            schema.buy_gold = buy_gold;

            return Serialize(schema);
        }
        #endregion

        #region Sale
        public static string ToSaleTop(PlayerDataScript playerData)
        {
            var schema = new SaleTop();
            schema.coin = playerData.serverRawPlayerBase.coin;
            schema.medal = playerData.serverRawPlayerBase.medal;

            return Serialize(schema);
        }

        /// <summary>
        /// Wraps the sale-parts info response so the select and confirm screens can be built from
        /// one object.
        /// </summary>
        public static SaleParts GetSaleParts(JalvoDex.Protocol.SalesGetPartsInfo.Response response)
        {
            return new SaleParts(response);
        }

        /// <summary>
        /// Builds the same wrapper from a sale response, so the list reflects the state after
        /// selling.
        /// </summary>
        public static SaleParts GetSaleParts(JalvoDex.Protocol.SalesSaleParts.Response response)
        {
            return new SaleParts(response);
        }

        public static string ToSalePartsSelect(SaleParts p, PlayerDataScript.PartsPowerUpCategory category, PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
        {
            return Serialize(p.GetSelectSchema(category, sort, sortOrder));
        }

        public static string ToSalePartsSelectChanged(SalePartsSelectChanged schema)
        {
            return Serialize(schema);
        }

        public static string ToSalePartsConfirm(SaleParts p)
        {
            return Serialize(p.GetConfirmSchema());
        }

        public static SaleCar GetSaleCar(JalvoDex.Protocol.SalesGetCarInfo.Response response)
        {
            return new SaleCar(response);
        }

        public static SaleCar GetSaleCar(JalvoDex.Protocol.SalesSaleCar.Response response)
        {
            return new SaleCar(response);
        }

        /// <summary>
        /// This is the only sale-car overload that takes the previous wrapper, which the SaleCar
        /// constructor receives along with the medal purchase response.
        /// </summary>
        public static SaleCar GetSaleCar(JalvoDex.Protocol.SalesBuyMedalCars.Response response, SaleCar beforeSaleCar)
        {
            return new SaleCar(response, beforeSaleCar);
        }

        public static SaleCar GetSaleCar(JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Response response)
        {
            return new SaleCar(response);
        }

        public static SaleCar GetSaleCar(JalvoDex.Protocol.SalesSaleMedalCars.Response response)
        {
            return new SaleCar(response);
        }

        /// <summary>
        /// Selection, sorting and maker filtering are left to SaleCar.GetSelectSchema, which also
        /// receives the player data.
        /// </summary>
        public static string ToSaleCarSelect(SaleCar p, PlayerDataScript playerData, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
        {
            return Serialize(p.GetSelectSchema(playerData, sort, sortOrder, makerId));
        }

        public static string ToSaleCarSelectChanged(SaleCarSelectChanged schema)
        {
            return Serialize(schema);
        }

        public static string ToSaleCarConfirm(SaleCar p)
        {
            return Serialize(p.GetConfirmSchema());
        }
        #endregion

        #region UserPresents

        /// <summary>
        /// The page and category are passed through to the wrapper, which builds the schema for
        /// that slice of the present box.
        /// </summary>
        public static string ToPresentBox(UserPresents userPresents, int page, PlayerDataScript.UserPresentsCategory category)
        {
            return Serialize(userPresents.GetPresentBoxSchema(page, category));
        }

        /// <summary>
        /// Failure output is built from both the held present list and the receive response.
        /// </summary>
        public static string ToPresentBoxReceiveFail(UserPresents userPresents, JalvoDex.Protocol.UserPresentsReceive.Response response)
        {
            return Serialize(userPresents.GetPresentBoxReceiveFailSchema(response));
        }

        public static string ToPresentBoxReceivedInfo(UserPresntsReceivedInfo info, int page, PlayerDataScript.UserPresentsCategory category)
        {
            return Serialize(info.GetSchema(page, category));
        }

        /// <summary>
        /// Keeps the present list in a wrapper so later paging calls do not need a new server
        /// request.
        /// </summary>
        public static UserPresents GetPresentBox(JalvoDex.Protocol.UserPresentsGetPresentsInfo.Response response)
        {
            return new UserPresents(response);
        }

        public static UserPresntsReceivedInfo GetPresentBoxReceivedInfo(JalvoDex.Protocol.UserPresentsGetReceivedInfo.Response response)
        {
            return new UserPresntsReceivedInfo(response);
        }

        #endregion

        #region Battle
        /// <summary>
        /// Like the other pass-through methods, this returns the server payload re-serialized, so
        /// its JSON field names are those of the response schema.
        /// </summary>
        public static string ToVsBattleSelect(JalvoDex.Protocol.VsBattleSelect.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToVsBattleResult(JalvoDex.Protocol.VsBattleResult.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToChallengeBattleResult(JalvoDex.Protocol.ChallengeBattleResult.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToNpcBattleResult(JalvoDex.Protocol.NpcBattleResult.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToRaceResult(JalvoDex.Protocol.RaceResult.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region StoryMission
        public static string ToStoryMissionStages(JalvoDex.Protocol.GetStoryMissionStagesInfo.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToStoryMissionMissions(JalvoDex.Protocol.GetStoryMissionMissionsInfo.Response response)
        {
            return Serialize(response.raw);
        }

        #endregion

        #region StoryMissionResult
        public static string ToStoryMissionResult(JalvoDex.Protocol.StoryMissionsResult.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region WeekMissionResult
        public static string ToWeekMissionResult(JalvoDex.Protocol.WeekMissionResult.Response response)
        {
            return Serialize(response.raw);
        }
        #endregion

        #region Tutorial
        public static string ToTutorialInitAvatar(PlayerDataScript playerData, JalvoDex.Protocol.TutorialGetInitAvatar.Response response)
        {
            // Only the player's name and each avatar's id and icon are copied. The avatar count
            // follows the response array.
            var schema = new TutorialGetInitAvatar();
            schema.name = playerData.serverRawPlayerBase.name;
            schema.avatars = new TutorialGetInitAvatar.Avatar[response.raw.avatars.Length];
            for (var i = 0; i < schema.avatars.Length; ++i)
            {
                var avatar = new TutorialGetInitAvatar.Avatar();
                var raw = response.raw.avatars[i];
                avatar.avatar_id = raw.avatar_id;
                avatar.icon_path = raw.icon_path;
                schema.avatars[i] = avatar;
            }

            return Serialize(schema);
        }

        public static string ToTutorialInitCar(PlayerDataScript playerData, JalvoDex.Protocol.TutorialGetInitCar.Response response)
        {
            var schema = new TutorialInitCar();
            schema.name = playerData.serverRawPlayerBase.name;
            schema.cars = new TutorialInitCar.Car[response.raw.cars.Length];
            for (var i = 0; i < schema.cars.Length; ++i)
            {
                var car = new TutorialInitCar.Car();
                var raw = response.raw.cars[i];
                // The server car id is exposed as select_car_id, the id the view returns when a
                // starter car is chosen.
                car.select_car_id = raw.id;
                car.name_id = raw.name_id;
                car.maker_name_id = raw.maker_name_id;
                car.icon_path = raw.icon_path;
                car.rp = raw.rp;
                car.power = raw.power;
                car.dash = raw.dash;
                car.handling = raw.handling;
                car.nitro_level = raw.nitro_level;
                car.fuel_cost = raw.fuel_cost;
                schema.cars[i] = car;
            }

            return Serialize(schema);
        }

        public static string ToTutorialTakeGasha(JalvoDex.Protocol.TutorialGetGashaObtainInfo.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToTutorialRookie(bool[] isRead, bool isReceived)
        {
            var schema = new TutorialRookie();
            // The caller's array is stored as given, not copied.
            schema.is_read = isRead;
            schema.is_recieved = isReceived;

            return Serialize(schema);
        }
        #endregion

        #region Gasha
        public static string ToGashasInfo(JalvoDex.Protocol.GashasGetGashasInfo.Response src)
        {
            return Serialize(src.raw);
        }

        public static string ToGashaInfo(JalvoDex.Protocol.GashasGetGashaInfo.Response src)
        {
            return Serialize(src.raw);
        }

        public static string ToGashaResult(JalvoDex.Protocol.GashasTakeGasha.Response src)
        {
            return Serialize(src.raw);
        }

        public static string ToGashaResult(JalvoDex.Protocol.GashasTakeGoldGasha2.Response src)
        {
            return Serialize(src.raw);
        }

        public static string ToGashaObjectsRateInfo(JalvoDex.Protocol.GashasGetObjectsRateInfo.Response src)
        {
            return Serialize(src.raw);
        }
        #endregion

        #region NewPlayerStory
        public static string ToStoryScenarioStart(StoryScenarioStart schema)
        {
            return Serialize(schema);
        }
        #endregion

        #region InputInvitationCode
        public static string ToInputInvitationCodeResult(JalvoDex.Protocol.UsersInputInvitationCode.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToInputInvitationCodeResult()
        {
            // Builds a result locally without any server response, with a fixed status value.
            return Serialize(new InputInvitationCodeResultClientDummy() { status = 3 });
        }
        #endregion

        #region InputSerialCode
        public static string ToInputSerialResult(JalvoDex.Protocol.TopInputSerialCode.Response response)
        {
            return Serialize(response.raw);
        }

        public static string ToInputSerialResult()
        {
            // A locally built result with the same fixed status as the invitation-code fallback.
            return Serialize(new InputSerialResultClientDummy() { status = 3 });
        }
        #endregion

        #region Contact
        public static string ToContactUs(PlayerDataScript playerData)
        {
            // Requires loaded base player data, because the name is read without a null check.
            return Serialize(new ContactUs()
            {
                name = playerData.serverRawPlayerBase.name,
                player_id = playerData.playerId
            });
        }
        #endregion

        #region Transfer
        public static string ToTransferGetInfo(JalvoDex.Protocol.TransferWaitGetInfo.Response response)
        {
            // Only the entry stored under "succeed_info" in the raw payload is serialized, not the
            // whole response.
            return Serialize(response.raw["succeed_info"]);
        }

        public static string ToTransferTransfar(JalvoDex.Protocol.TransferWaitTransfer.Response response)
        {
            return Serialize(response.raw["succeed_info"]);
        }

        #endregion

        /// <summary>
        /// Every exception from JsonHelper is swallowed, so no To* method here throws on a
        /// serialization failure. The view receives an empty string instead.
        /// </summary>
        static string Serialize(object o)
        {
            var json = string.Empty;
            try
            {
                json = JsonHelper.Serialize(o, false);
            }
            catch
            {
            }
            return json;
        }

        #region CarBox

        /// <summary>
        /// 車箱取得
        /// </summary>
        /// <param name="response">車箱取得レスポンス</param>
        /// <returns>車箱</returns>
        public static CarBox GetCarBox(JalvoDex.Protocol.UserCarsGetCarBoxCars.Response response)
        {
            // The CarBox wrapper holds the car box response so the garage, box and swap views can
            // all be built from it.
            var carBox = new CarBox(response);
            return carBox;
        }

        /// <summary>
        /// ガレージ車一覧取得
        /// </summary>
        /// <param name="c">車箱</param>
        /// <param name="sort">ソート方法</param>
        /// <param name="sortOrder">ソート順</param>
        /// <param name="makerId">メーカーID</param>
        /// <returns></returns>
        public static string ToCarBoxGarageCars(CarBox c, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
        {
            // Sorting and maker filtering are done inside CarBox.ToGarageCars.
            return Serialize(c.ToGarageCars(sort, sortOrder, makerId));
        }

        /// <summary>
        /// 車箱一覧取得
        /// </summary>
        /// <param name="c">車箱</param>
        /// <param name="sort">ソート方法</param>
        /// <param name="sortOrder">ソート順</param>
        /// <param name="makerId">メーカーID</param>
        /// <returns></returns>
        public static string ToCarBoxCarBoxCars(CarBox c, PlayerDataScript.GarageCarSort sort, PlayerDataScript.SortOrder sortOrder, int makerId)
        {
            // Same arguments as the garage variant, but it serializes the cars held in the box.
            return Serialize(c.ToCarBoxCars(sort, sortOrder, makerId));
        }

        /// <summary>
        /// 入れ替え
        /// </summary>
        /// <param name="c">車箱</param>
        /// <returns></returns>
        public static string ToCarBoxSwap(CarBox c)
        {
            // Serializes the swap view that CarBox builds from its held response.
            return Serialize(c.ToCarBoxSwap());
        }

        #endregion /CarBox
    }
}
