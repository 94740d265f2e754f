/*
 * Declares request and response message types for API calls: each outer class stands for one call,
 * its nested Request holds the values to send, and its nested Response holds what comes back. The
 * types hold only public fields with initial values and have no methods, so whatever code fills
 * and reads them decides what each field means and when it is set. Many requests also carry a
 * PlayerDataScript reference. Many responses keep the decoded payload in a raw field, typed either
 * as the JalvoDex.JsonSchema.Response class of the same name or as a plain object or dictionary.
 * Multi-step flows such as gold purchase, message verification and account transfer line up their
 * fields, so an identifier returned by one step has a matching slot in the next step's request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static GARRIREXRacing;
using JalvoDex.JsonSchema.Response;
using JsonFx.Json;
using P31RestKit;
using UnityEngine;

namespace JalvoDex.Protocol {

        #region 従来方式の API REQUEST / RESPONSE DEFINE
        /// <summary>
        /// Grade-up names two owned cars by have id, a base and a material; both ids start at 0, so
        /// a request built without setting them carries 0 for each.
        /// </summary>
        public class UserCarsGradeUpCar {
                public class Request {
                        public int baseHaveId = 0;
                        public int materialHaveId = 0;
                        /// <summary>
                        /// A PlayerDataScript instance travels beside the call values here and in
                        /// most requests below; it stays null unless the caller assigns one.
                        /// </summary>
                        public PlayerDataScript reference = null;                                
                }
                
                public class Response {
                        /// <summary>
                        /// The typed payload sits in raw, while lostCarHaveId and the two Car
                        /// snapshots are separate fields beside it, so readers can take them
                        /// without walking the raw schema object.
                        /// </summary>
                        public JalvoDex.JsonSchema.Response.UserCarsGradeUpCar raw = null;                                
                        public int[] lostCarHaveId = null;
                        public JalvoDex.JsonSchema.Response.Car lostCarBaseRaw = null;
                        public JalvoDex.JsonSchema.Response.Car lostCarMaterialRaw = null;
                }
        }

        /// <summary>
        /// Takes no parameters; the response only wraps the typed dress-up info payload.
        /// </summary>
        public class CarDressUpsGetDressUpInfo {
                public class Request {
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.CarDressUpsGetDressUpInfo raw = null;
                }
        }

        /// <summary>
        /// Sets a whole dress-up in one request, unlike the single-setting calls below. Its id and
        /// index fields start at -1, and the five height, offset and camber fields start at -1000.
        /// A caller that assigns only some fields leaves the rest at these negative values rather
        /// than at the 0 used by the single-setting requests.
        /// </summary>
        public class CarDressUpsSetDressUp {
                public class Request {
                        public int carId = -1;
                        public int dressUpCarId = -1;
                        public int colorIndex = -1;
                        public int wingAeroIndex = -1;
                        public int wheelId = -1;
                        public bool removeSticker = false;
                        /// <summary>
                        /// The five adjustment fields start at -1000 rather than -1, so they have
                        /// their own initial value separate from the ids and indexes above. For
                        /// example, a request that sets only vehicleHeight to 5 still holds -1000
                        /// in both offsets and both camber angles.
                        /// </summary>
                        public int vehicleHeight = -1000;
                        public int frontWheelOffset = -1000;
                        public int frontCamberAngle = -1000;
                        public int rearWheekOffset = -1000;
                        public int rearCamberAngle = -1000;
                        public PlayerDataScript reference = null;
                }
                
                /// <summary>
                /// Mirrors every request field with the same names and initial values, plus raw, so
                /// each applied value can be read back one field at a time; any field left unfilled
                /// keeps -1 or -1000.
                /// </summary>
                public class Response {
                        public int carId = -1;
                        public int dressUpCarId = -1;
                        public int colorIndex = -1;
                        public int wingAeroIndex = -1;
                        public int wheelId = -1;
                        public bool removeSticker = false;
                        public int vehicleHeight = -1000;
                        public int frontWheelOffset = -1000;
                        public int frontCamberAngle = -1000;
                        public int rearWheekOffset = -1000;
                        public int rearCamberAngle = -1000;
                        public JalvoDex.JsonSchema.Response.CarDressUpsSetDressUp raw;
                }
        }

        /// <summary>
        /// CarDressUpsSetColor through CarDressUpsSetSticker each change one dress-up setting.
        /// Every request carries the new value beside a PlayerDataScript reference, and every
        /// response echoes only that value, with no raw payload. Indexes and ids here start at 0,
        /// not -1 as in CarDressUpsSetDressUp.
        /// </summary>
        public class CarDressUpsSetColor {
                public class Request {
                        public int colorIndex = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int colorIndex = 0;
                }
        }

        public class CarDressUpsSetWing {
                public class Request {
                        public int wingIndex = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int wingIndex = 0;
                }
        }

        public class CarDressUpsSetAero {
                public class Request {
                        public int aeroIndex = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int aeroIndex = 0;
                }
        }

        public class CarDressUpsSetWheel {
                public class Request {
                        public int wheelId = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int wheelId = 0;
                }
        }

        public class CarDressUpsSetNeon {
                public class Request {
                        public int neonId = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int neonId = 0;
                }
        }

        /// <summary>
        /// removeSticker starts false in both request and response, so a reply that is never filled
        /// reads as false.
        /// </summary>
        public class CarDressUpsSetSticker {
                public class Request {
                        public bool removeSticker = false;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public bool removeSticker = false;
                }
        }
        
        /// <summary>
        /// Slot queries are keyed by CarSlotType. carSlotType has no initializer, so it takes that
        /// enum's zero value when unset, and the response repeats it beside raw so the slot travels
        /// together with the parts payload.
        /// </summary>
        public class UserPartsGetSlotParts {
                public class Request {
                        public CarSlotType carSlotType;
                }
                
                public class Response {
                        public CarSlotType carSlotType;
                        public JalvoDex.JsonSchema.Response.UserPartsGetSlotParts raw = null;
                }
        }

        /// <summary>
        /// Unlike the slot query, this request names no slot and carries only the PlayerDataScript
        /// reference.
        /// </summary>
        public class UserPartsGetAllParts {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsGetAllParts raw = null;
                }
        }

        /// <summary>
        /// Attaching names both the target slot and the owned part by have id; detaching below
        /// names only the part. partsHaveId starts at 0 in both.
        /// </summary>
        public class UserPartsAttachParts {
                public class Request {
                        public CarSlotType carSlotType;
                        public int partsHaveId = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsAttachParts raw = null;
                }
        }
        
        public class UserPartsDetachParts {
                public class Request {
                        public int partsHaveId = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsDetachParts raw = null;
                }
        }

        /// <summary>
        /// The outer class uses a UserItems name, while raw is typed as the schema class
        /// UserPartsGetPartsActivateTicketNum, so the payload class is found under the UserParts
        /// name.
        /// </summary>
        public class UserItemsGetPartsActivateTicketNum {
                public class Request {
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsGetPartsActivateTicketNum raw = null;
                }
        }

        /// <summary>
        /// Takes no value besides the reference; the response adds a two-value status to the typed
        /// payload.
        /// </summary>
        public class UserPartsUsePartsActivateTicket {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        /// <summary>
                        /// Success is 0 and Ignore is 1, and status has no initializer, so a
                        /// response that is never assigned reads as Success.
                        /// </summary>
                        public enum Status {
                                Success,
                                Ignore,
                        }
                        public Status status;
                        public JalvoDex.JsonSchema.Response.UserPartsUsePartsActivateTicket raw = null;
                }
        }
        
        /// <summary>
        /// Power-up takes one base part and an array of material part have ids;
        /// materialPartsHaveIds is null until the caller assigns an array, even when only one
        /// material is meant.
        /// </summary>
        public class UserPartsPowerUp {
                public class Request {
                        public int basePartsHaveId = 0;
                        public int[] materialPartsHaveIds = null;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsPowerUp raw = null;
                }
        }

        /// <summary>
        /// Max tuning and detach-all each carry only the reference, naming no part or slot in the
        /// request.
        /// </summary>
        public class UserPartsMaxTuningParts {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsMaxTuningParts raw = null;
                }
        }

        public class UserPartsAllDetachParts {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPartsAllDetachParts raw = null;
                }
        }

        /// <summary>
        /// Both sales info queries carry only the reference and return typed payloads.
        /// </summary>
        public class SalesGetPartsInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.SalesGetPartsInfo raw = null;
                }
        }

        public class SalesGetCarInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.SalesGetCarInfo raw = null;
                }
        }

        /// <summary>
        /// Sales take arrays of have ids so several items can go in one request; both arrays are
        /// null until assigned.
        /// </summary>
        public class SalesSaleParts {
                public class Request {
                        public int[] haveId = null;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.SalesSaleParts raw = null;
                }
        }

        public class SalesSaleCar {
                public class Request {
                        public int[] haveId = null;
                        public PlayerDataScript reference = null;
                }
                
                /// <summary>
                /// Only the car sale reply adds lostCarHaveId, the same field name used by the
                /// grade-up and medal-car sale responses.
                /// </summary>
                public class Response {
                        public int[] lostCarHaveId = null;
                        public JalvoDex.JsonSchema.Response.SalesSaleCar raw = null;
                }
        }
        
        /// <summary>
        /// raw is a plain object here, as in GashasTakeGasha, GashasGetObjectsRateInfo and
        /// GashasTakeGoldGasha2, so readers must cast or inspect it themselves.
        /// </summary>
        public class GashasGetGashasInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public object raw = null;
                }
        }
        
        public class GashasGetGashaInfo {
                public class Request {
                        public int gashaId = 0;
                }
                
                /// <summary>
                /// Gasha info exposes paymentNo, freeFlag, gashaId and gashaType as typed fields
                /// beside a string-keyed dictionary raw; paymentNo, freeFlag and gashaId have
                /// same-named slots in GashasTakeGasha.Request.
                /// </summary>
                public class Response {
                        public int paymentNo = 0;
                        public bool freeFlag = false;
                        public int gashaId = 0;
                        public int gashaType = 0;
                        public Dictionary<string, System.Object> raw = null;
                }
        }
        
        /// <summary>
        /// gashaId, paymentNo and takeNum all start at 0 and freeFlag at false, so each must be
        /// assigned for any other value to be sent.
        /// </summary>
        public class GashasTakeGasha {
                public class Request {
                        public int gashaId = 0;
                        public int paymentNo = 0;
                        public int takeNum = 0;
                        public bool freeFlag = false;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public object raw = null;
                }
        }

        public class GashasGetObjectsRateInfo {
                public class Request {
                        public int gashaId = 0;
                }
                
                public class Response {
                        public object raw = null;
                }
        }

        /// <summary>
        /// Same request fields as GashasTakeGasha except freeFlag, which this request does not
        /// have.
        /// </summary>
        public class GashasTakeGoldGasha2 {
                public class Request {
                        public int gashaId = 0;
                        public int paymentNo = 0;
                        public int takeNum = 0;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public object raw = null;
                }
        }

        /// <summary>
        /// The response names its number payment_no in snake case, while ShopsBuyItem2.Request has
        /// paymentNo, so values move between them by explicit assignment.
        /// </summary>
        public class ShopsItemsInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int payment_no = 0;
                        public object raw = null;
                }
        }

        /// <summary>
        /// The response has no fields, so nothing comes back through this type.
        /// </summary>
        public class ShopsBuyItem2 {
                public class Request {
                        public int paymentNo = 0;
                        public int shopItemPackId = 0;
                }
                
                public class Response {
                }
        }

        /// <summary>
        /// The request sends birthday as a string, null by default; the response lists productId
        /// strings beside the typed payload.
        /// </summary>
        public class ShopsGetGoldsInfo {
                public class Request {
                        public string birthday = null;
                }
                
                public class Response {
                        public string[] productId = null;
                        public JalvoDex.JsonSchema.Response.ShopsGetGoldsInfo raw = null;
                }
        }

        /// <summary>
        /// Gold purchase runs through ShopsBeforeBuyGold, ShopsBuyGold, ShopsVerifyBuyGold and
        /// ShopsAfterVerifyBuyGold, and their fields line up: productId appears in the first three
        /// (as product_id in the verify request), and the verify_id, verify_key, requestId,
        /// currency and unitPrice returned by ShopsBuyGold have same-named slots in
        /// ShopsVerifyBuyGold.Request.
        /// </summary>
        public class ShopsBeforeBuyGold {
                public class Request {
                        public string productId = null;
                }
                
                public class Response {
                        public string productId = null;
                        /// <summary>
                        /// payload comes back as a string beside the echoed productId.
                        /// </summary>
                        public string payload = null;
                }
        }

        /// <summary>
        /// receipt and receipt2 are separate strings, both null by default, and are sent together
        /// with currency and unitPrice; unitPrice is a float that starts at 0.
        /// </summary>
        public class ShopsBuyGold {
                public class Request {
                        public string productId = null;
                        public string receipt = null;
                        public string receipt2 = null;
                        public string currency = null;
                        public float unitPrice = 0f;
                }
                
                /// <summary>
                /// Echoes productId, currency and unitPrice and adds verify_id, verify_key and
                /// requestId, which the verify request takes under the same names.
                /// </summary>
                public class Response {
                        public string productId = null;
                        public string verify_id = null;
                        public string verify_key = null;
                        public string requestId = null;
                        public string currency = null;
                        public float unitPrice = 0f;
                        public JalvoDex.JsonSchema.Response.ShopsBuyGold raw = null;
                }
        }

        public class ShopsVerifyBuyGold {
                public class Request {
                        public string product_id = null;
                        public string verify_id = null;
                        public string verify_key = null;
                        public string requestId = null;
                        public string currency = null;
                        public float unitPrice = 0f;
                        /// <summary>
                        /// Unlike the earlier purchase steps, the verify request also carries a
                        /// PlayerDataScript reference.
                        /// </summary>
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        /// <summary>
                        /// The explicit numbers fix a stable mapping between integers and results,
                        /// so a cast in either direction always gives the same pairing. result
                        /// starts at Process (0), so a reply that is never filled reads as still
                        /// processing.
                        /// </summary>
                        public enum Result {
                                Process = 0,
                                Success = 1,
                                FaildCanCloseTransaction = 2,
                                FaildNotCloseTransaction = 3
                        }
                        /// <summary>
                        /// Codes run 0 through 11 and then jump to 99 for Unknown; casting an
                        /// integer such as 50 to ErrorCode yields a value that matches no named
                        /// member. errorCode has no initializer, so it reads Success (0) until
                        /// assigned.
                        /// </summary>
                        public enum ErrorCode {
                                Success = 0,
                                VerifyError = 1,
                                AppleServerError = 2,
                                AppleServerNoResponse = 3,
                                ReceiptProcessed = 4,
                                VerifyIdProcessed = 5,
                                PluginBug = 6,
                                InvalidReceiptProductId = 7,
                                InvalidReceiptBundleId = 8,
                                InvalidProductId = 9,
                                InvalidDeveloperPayload = 10,
                                InvalidPublicKey = 11,
                                Unknown = 99
                        }
                        public Result result = Result.Process;
                        public ErrorCode errorCode;
                        /// <summary>
                        /// buyGold starts at 0; afterRequestId has its matching slot, requestId, in
                        /// ShopsAfterVerifyBuyGold.Request.
                        /// </summary>
                        public int buyGold = 0;
                        public string afterRequestId = null;
                        public JalvoDex.JsonSchema.Response.ShopsVerifyBuyGold raw = null;

                }
        }

        public class ShopsAfterVerifyBuyGold {
                public class Request {
                        public string requestId = null;
                }
                
                public class Response {
                        /// <summary>
                        /// This step has a single Faild outcome, where the verify step splits
                        /// failure into two values; result again starts at Process.
                        /// </summary>
                        public enum Result {
                                Process = 0,
                                Success = 1,
                                Faild   = 2
                        }

                        public Result result = Result.Process;
                        public JalvoDex.JsonSchema.Response.ShopsAfterVerifyBuyGold raw = null;
                }
        }
        
        public class UserPresentsGetPresentsInfo {
                public class Request {
                        /// <summary>
                        /// category has no initializer, so it takes the zero value of
                        /// PlayerDataScript.UserPresentsCategory when the caller does not set it.
                        /// </summary>
                        public PlayerDataScript.UserPresentsCategory category;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPresentsGetPresentsInfo raw = null;
                }
        }
        
        public class UserPresentsReceive {
                public class Request {
                        /// <summary>
                        /// presentNo is an array so several presents can be named in one request;
                        /// it is null until assigned.
                        /// </summary>
                        public int[] presentNo = null;
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPresentsReceive raw = null;
                }
        }
        
        /// <summary>
        /// Takes no parameters; the response only wraps the typed received-presents payload.
        /// </summary>
        public class UserPresentsGetReceivedInfo {
                public class Request {
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserPresentsGetReceivedInfo raw = null;
                }
        }
        
        /// <summary>
        /// Empty request; raw is a plain object that readers must cast themselves.
        /// </summary>
        public class VsBattleSelect {
                public class Request {}
                public class Response {
                        public object raw = null;
                }
        }

        /// <summary>
        /// VsBattleReady, ChallengeBattleReady, NpcBattleReady and RaceReady share the response
        /// shape status, gasoline and nextRaceParameter. The two user-based ready requests name the
        /// opponent by user_id, targetMstCarId and targetRp, while the NPC one uses npcId. All four
        /// numeric fields start at 0.
        /// </summary>
        public class VsBattleReady {
                public class Request {
                        public string user_id = null;
                        public int targetMstCarId = 0;
                        public int targetRp = 0;
                        public int revengeNum = 0;
                }
                public class Response {
                        public int status = 0;
                        public int gasoline = 0;
                        public NextRaceParameter nextRaceParameter = null;
                }
        }

        /// <summary>
        /// Start requests carry the raceId and a brokenGhostData flag beside the reference, and the
        /// start responses have no fields.
        /// </summary>
        public class VsBattleStart {
                /// <summary>
                /// [Serializable] marks these nested types for .NET serialization; the non-race
                /// classes in this file do not carry the attribute.
                /// </summary>
                [Serializable]
                public class Request {
                        public string raceId = null;
                        public bool brokenGhostData = false;
                        public PlayerDataScript reference = null;
                }
                [Serializable]
                public class Response {
                       
                }
        }

        /// <summary>
        /// Result requests use snake_case field names, unlike most requests here. They report
        /// counts as ints, max_speed_time_100 and time as floats, and ghost_data as a string that
        /// is null by default; the response keeps raw as a string-keyed dictionary.
        /// </summary>
        public class VsBattleResult {
                [Serializable]
                public class Request {
                        public string race_id = null;
                        public bool is_win = false;
                        public int use_nitro = 0;
                        public bool rocket_start_succeed = false;
                        public int ultimate = 0;
                        public int excellent = 0;
                        public int good = 0;
                        public int max_ultimate_combo = 0;
                        public int max_speed = 0;
                        public float max_speed_time_100 = 0;
                        public float time = 0;
                        public string ghost_data = null;
                }
                [Serializable]
                public class Response {
                        public Dictionary<string, object> raw = null;
                }
        }
        
        /// <summary>
        /// Same fields and initial values as the Vs ready pair; only the outer class name differs.
        /// </summary>
        public class ChallengeBattleReady {
                public class Request {
                        public string user_id = null;
                        public int targetMstCarId = 0;
                        public int targetRp = 0;
                        public int revengeNum = 0;
                }
                public class Response {
                        public int status = 0;
                        public int gasoline = 0;
                        public NextRaceParameter nextRaceParameter = null;
                }
        }

        /// <summary>
        /// Same shape as VsBattleStart, with the same empty response.
        /// </summary>
        public class ChallengeBattleStart {
                [Serializable]
                public class Request {
                        public string raceId = null;
                        public bool brokenGhostData = false;
                        public PlayerDataScript reference = null;
                }
                [Serializable]
                public class Response {
                       
                }
        }

        /// <summary>
        /// Same statistics fields as VsBattleResult, with the reply kept as a dictionary.
        /// </summary>
        public class ChallengeBattleResult {
                [Serializable]
                public class Request {
                        public string race_id = null;
                        public bool is_win = false;
                        public int use_nitro = 0;
                        public bool rocket_start_succeed = false;
                        public int ultimate = 0;
                        public int excellent = 0;
                        public int good = 0;
                        public int max_ultimate_combo = 0;
                        public int max_speed = 0;
                        public float max_speed_time_100 = 0;
                        public float time = 0;
                        public string ghost_data = null;
                }
                [Serializable]
                public class Response {
                        public Dictionary<string, object> raw = null;
                }
        }
        
        /// <summary>
        /// Names the opponent by npcId alone, keeping revengeNum and the shared response shape.
        /// </summary>
        public class NpcBattleReady {
                public class Request {
                        public string npcId = null;
                        public int revengeNum = 0;
                }
                public class Response {
                        public int status = 0;
                        public int gasoline = 0;
                        public NextRaceParameter nextRaceParameter = null;
                }
        }

        /// <summary>
        /// Same shape as the other start pairs.
        /// </summary>
        public class NpcBattleStart {
                [Serializable]
                public class Request {
                        public string raceId = null;
                        public bool brokenGhostData = false;
                        public PlayerDataScript reference = null;
                }
                [Serializable]
                public class Response {
                       
                }
        }

        /// <summary>
        /// Same statistics fields as the other battle result requests.
        /// </summary>
        public class NpcBattleResult {
                [Serializable]
                public class Request {
                        public string race_id = null;
                        public bool is_win = false;
                        public int use_nitro = 0;
                        public bool rocket_start_succeed = false;
                        public int ultimate = 0;
                        public int excellent = 0;
                        public int good = 0;
                        public int max_ultimate_combo = 0;
                        public int max_speed = 0;
                        public float max_speed_time_100 = 0;
                        public float time = 0;
                        public string ghost_data = null;
                }
                [Serializable]
                public class Response {
                        public Dictionary<string, object> raw = null;
                }
        }
        /// <summary>
        /// Sends a urlQuery string and gets the reply back as a single string, left unparsed by
        /// this type.
        /// </summary>
        public class ViewApiCall {
                public class Request {
                        public string urlQuery = null;
                }
                public class Response {
                        public string responseJson = null;
                }
        }
        
        /// <summary>
        /// Tutorial steps each carry only the reference, except the two select calls, which add
        /// avatarId or carId; every tutorial response wraps a typed payload except
        /// TutorialGetGashaObtainInfo, whose raw is a plain object.
        /// </summary>
        public class TutorialGetInitAvatar {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialGetInitAvatar raw = null;
                }
        }

        /// <summary>
        /// avatarId starts at 0, so it must be assigned before the request names any other avatar.
        /// </summary>
        public class TutorialSelectInitAvatar {
                public class Request {
                        public int avatarId = 0;
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialSelectInitAvatar raw = null;
                }
        }
        
        public class TutorialGetInitCar {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialGetInitCar raw = null;
                }
        }
        
        /// <summary>
        /// carId starts at 0, as avatarId does in the avatar selection request.
        /// </summary>
        public class TutorialSelectInitCar {
                public class Request {
                        public int carId = 0;
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialSelectInitCar raw = null;
                }
        }
        
        public class TutorialRaceEnd {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialRaceEnd raw = null;
                }
        }
        
        public class TutorialTakeGasha {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialTakeGasha raw = null;
                }
        }
        
        /// <summary>
        /// raw is a plain object here, unlike the typed payloads of the neighbouring tutorial
        /// steps.
        /// </summary>
        public class TutorialGetGashaObtainInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public object raw = null;
                }
        }

        public class TutorialTutorialEnd {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialTutorialEnd raw = null;
                }
        }

        public class TutorialRookieEnd {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.TutorialRookieEnd raw = null;
                }
        }

        /// <summary>
        /// Unlike TutorialSelectInitAvatar, this request has no reference but adds facebookUserId,
        /// null by default; the response has no fields.
        /// </summary>
        public class AvatarsSelectAvatar {
                public class Request {
                        public int avatarId = 0;
                        public string facebookUserId = null;
                }
                public class Response {
                }
        }
        
        /// <summary>
        /// Generic counterpart of the battle-specific ready pairs: apiName, savedApiNameStart and
        /// savedApiNameResult are strings, and parameters is a string-keyed dictionary used in
        /// place of fixed fields such as user_id or npcId. parameters has no initializer, so it is
        /// null until assigned.
        /// </summary>
        public class RaceReady {
                [Serializable]
                public class Request {
                        public string apiName = null;
                        public string savedApiNameStart = null;
                        public string savedApiNameResult = null;
                        public IDictionary<string, object> parameters;
                }
                [Serializable]
                public class Response {
                        public int status = 0;
                        public int gasoline = 0;
                        public NextRaceParameter nextRaceParameter = null;
                }
        }
        
        /// <summary>
        /// Same fields as the battle-specific start requests, plus apiName.
        /// </summary>
        public class RaceStart {
                [Serializable]
                public class Request {
                        public string apiName = null;
                        public string raceId = null;
                        public bool brokenGhostData = false;
                        public PlayerDataScript reference = null;
                }
                [Serializable]
                public class Response {}
        }

        /// <summary>
        /// Same statistics fields as the battle-specific result requests, plus apiName; the
        /// response keeps raw as a dictionary.
        /// </summary>
        public class RaceResult {
                [Serializable]
                public class Request {
                        public string apiName = null;
                        public string race_id = null;
                        public bool is_win = false;
                        public int use_nitro = 0;
                        public bool rocket_start_succeed = false;
                        public int ultimate = 0;
                        public int excellent = 0;
                        public int good = 0;
                        public int max_ultimate_combo = 0;
                        public int max_speed = 0;
                        public float max_speed_time_100 = 0;
                        public float time = 0;
                        public string ghost_data = null;
                }
                [Serializable]
                public class Response {
                        public Dictionary<string, object> raw = null;
                }
        }

        /// <summary>
        /// Medal-car info carries only the reference and returns a typed payload.
        /// </summary>
        public class SalesGetBuyMedalCarInfo {
                public class Request {
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.SalesGetBuyMedalCarInfo raw = null;
                }
        }

        /// <summary>
        /// Selling takes carHaveIds, while buying below takes carIds, so the two arrays are named
        /// as different kinds of id; both are null until assigned.
        /// </summary>
        public class SalesSaleMedalCars {
                public class Request {
                        public int[] carHaveIds = null;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public int[] lostCarHaveId = null;
                        public JalvoDex.JsonSchema.Response.SalesSaleMedalCars raw = null;
                }
        }

        public class SalesBuyMedalCars {
                public class Request {
                        public int[] carIds = null;
                        public PlayerDataScript reference = null;
                }
                
                public class Response {
                        public JalvoDex.JsonSchema.Response.SalesBuyMedalCars raw = null;
                }
        }
        
        /// <summary>
        /// Registering a greeting comment returns tempMessageId, which
        /// ProfileGreetingCommentVerify.Request takes back.
        /// </summary>
        public class ProfileGreetingCommentRegister {
                public class Request {
                        public string comment = null;
                }
                
                public class Response {
                        public string tempMessageId = null;
                }
        }

        public class ProfileGreetingCommentVerify {
                public class Request {
                        public string tempMessageId = null;
                }
                
                public class Response {
                        /// <summary>
                        /// Checking sits beside Success and the three error outcomes; status has no
                        /// initializer, so it reads Success (0) until assigned.
                        /// </summary>
                        public enum Status {
                                Success,
                                Checking,
                                Error,
                                BanWord,
                                TooLongWord
                        }
                        public Status status;
                        public string comment = null;
                }
        }

        /// <summary>
        /// Same two-step shape as the greeting comment, with targetUserId added to both requests
        /// and echoed in the register response.
        /// </summary>
        public class FriendChatRegister {
                public class Request {
                        public string targetUserId = null;
                        public string comment = null;
                }
                
                public class Response {
                        public string targetUserId = null;
                        public string tempMessageId = null;
                }
        }

        public class FriendChatVerify {
                public class Request {
                        public string targetUserId = null;
                        public string tempMessageId = null;
                }
                
                public class Response {
                        /// <summary>
                        /// Same five outcomes as the greeting verify Status, with the same Success
                        /// default when status is unassigned.
                        /// </summary>
                        public enum Status {
                                Success,
                                Checking,
                                Error,
                                BanWord,
                                TooLongWord
                        }
                        public Status status;
                        public string comment = null;
                }
        }
        
        /// <summary>
        /// Transfer runs in pairs: TransferGetInfo returns a requestId for TransferWaitGetInfo;
        /// TransferVerify returns playerId and requestId for TransferWaitVerify; that reply's
        /// userId and passphrase have same-named slots in TransferTransfer.Request; and
        /// TransferTransfer returns userId and requestId for TransferWaitTransfer.
        /// </summary>
        public class TransferGetInfo {
                public class Request {
                        public bool isNew = false;
                }
                
                public class Response {
                        public string requestId = null;
                }
        }
        
        public class TransferWaitGetInfo {
                public class Request {
                        public string requestId = null;
                }
                public class Response {
                        /// <summary>
                        /// Each wait response starts at Process (0) and has only Success as its
                        /// other named result.
                        /// </summary>
                        public enum Result {
                                Process = 0,
                                Success = 1
                        }

                        public Result result = Result.Process; 
                        /// <summary>
                        /// raw is a string-keyed dictionary, null until set.
                        /// </summary>
                        public Dictionary<string, System.Object> raw = null;
                }
        }
        
        public class TransferVerify {
                public class Request {
                        public string playerId = null;
                        /// <summary>
                        /// playerId and kantanNumber are both strings, null by default.
                        /// </summary>
                        public string kantanNumber = null;
                }
                
                public class Response {
                        public string playerId = null;
                        public string requestId = null;
                }
        }

        public class TransferWaitVerify {
                public class Request {
                        public string playerId = null;
                        public string requestId = null;
                }
                
                public class Response {
                        public enum Result {
                                Process = 0,
                                Success = 1
                        }

                        public Result result = Result.Process; 
                        public string userId = null;
                        /// <summary>
                        /// userId and passphrase are plain string fields, null until set.
                        /// </summary>
                        public string passphrase = null;
                }
        }
        
        public class TransferTransfer {
                public class Request {
                        public string userId = null;
                        public string passphrase = null;
                }
                
                public class Response {
                        public string userId = null;
                        public string requestId = null;
                }
        }
        
        public class TransferWaitTransfer {
                public class Request {
                        public string userId = null;
                        public string requestId = null;
                }
                
                public class Response {
                        public enum Result {
                                Process = 0,
                                Success = 1
                        }
                        public Result result = Result.Process; 
                        public string userId = null;
                        public string requestId = null;
                        /// <summary>
                        /// birthday is a string here, as in ShopsGetGoldsInfo.Request, and raw is
                        /// again a string-keyed dictionary.
                        /// </summary>
                        public string birthday = null;
                        public Dictionary<string, System.Object> raw = null;
                }
        }
        
        public class PushNotificationRegister {
                public class Request {
                        /// <summary>
                        /// deviceToken is a string, null by default; the response has no fields.
                        /// </summary>
                        public string deviceToken = null;
                }
                
                public class Response {
                }
        }
        
        /// <summary>
        /// Takes no parameters; the response only wraps the typed car box payload.
        /// </summary>
        public class UserCarsGetCarBoxCars {
                public class Request {
                }
                public class Response {
                        public JalvoDex.JsonSchema.Response.UserCarsGetCarBoxCars raw = null;
                }
        }

        public class UserCarsSwapCars {
                public class Request {
                        /// <summary>
                        /// Two id arrays, one for the garage and one for the car box, both null by
                        /// default; nothing in these types ties their lengths together.
                        /// </summary>
                        public int[] garageCarIds = null;
                        public int[] carBoxCarIds = null;
                }
                public class Response {
                        /// <summary>
                        /// The response repeats both arrays beside raw, so the ids that were sent
                        /// can be read back one array at a time.
                        /// </summary>
                        public int[] garageCarIds = null;
                        public int[] carBoxCarIds = null;
                        public JalvoDex.JsonSchema.Response.UserCarsSwapCars raw = null;
                }
        }
        #endregion
        
}
