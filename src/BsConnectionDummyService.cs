/*
 * Stands in for the server connection. Every IBsConnectionService member ignores its request and
 * hands its callback a newly built response of that call's type, together with Success. The
 * members are explicit interface implementations, so they can be reached only through an
 * IBsConnectionService reference, and each one is a one-line forward to the shared generic helper
 * Answer. No field is written anywhere, so no call can affect another. The callback runs
 * synchronously inside the request call, so code placed after a request runs after its callback
 * has already finished.
 */
using UnityEngine;
using JalvoDex.Protocol;

/// <summary>
/// Used by ValvanorTestSuite with useDummyServer: no server is asked; every call answers at once with
/// an empty response and Success.
/// </summary>
public class BsConnectionDummyService : MonoBehaviour, IBsConnectionService {
	/// <summary>
	/// Returns string.Empty on every read, never null, and it stays empty after Login because
	/// nothing here records a login.
	/// </summary>
	string IBsConnectionService.lastLoginDateUtc {
		get {
			return string.Empty;
		}
	}

	/// <summary>
	/// The new() constraint lets one method build whichever response type the callback expects, and
	/// the type argument is inferred from the callback at each call site. The response holds only
	/// what its parameterless constructor sets. A null callback makes the whole call do nothing,
	/// and no exception is raised.
	/// </summary>
	static void Answer<T>(AsyncCallback<T> callback) where T : new() {
		if( callback != null ) {
			callback( new T(), AsyncRequestError.Success );
		}
	}

	/// <summary>
	/// No member reads its req argument, so a null or malformed request succeeds the same way as a
	/// real one.
	/// </summary>
	void IBsConnectionService.TopGetApiUrl(TopGetApiUrl.Request req, AsyncCallback<TopGetApiUrl.Response> callback) { Answer(callback); }
	void IBsConnectionService.Registeruser(RegisterUser.Request req, AsyncCallback<RegisterUser.Response> callback) { Answer(callback); }
	void IBsConnectionService.UsersRegister(UsersRegister.Request req, AsyncCallback<UsersRegister.Response> callback) { Answer(callback); }
	/// <summary>
	/// Verification succeeds for any input, so UsersRegister followed by UsersVerify completes
	/// without the two calls being checked against each other.
	/// </summary>
	void IBsConnectionService.UsersVerify(UsersVerify.Request req, AsyncCallback<UsersVerify.Response> callback) { Answer(callback); }
	/// <summary>
	/// Login and GetBase answer with default responses; any user data a caller expects to find in
	/// them is whatever those types hold when newly constructed.
	/// </summary>
	void IBsConnectionService.Login(Login.Request req, AsyncCallback<Login.Response> callback) { Answer(callback); }
	void IBsConnectionService.GetBase(GetBase.Request req, AsyncCallback<GetBase.Response> callback) { Answer(callback); }
	/// <summary>
	/// No gasoline count is kept, so UserItemsUseGasoline and UserItemsUseGasolineHalf succeed
	/// however often they are called, and the *SerializeFailed error codes never come from this
	/// class.
	/// </summary>
	void IBsConnectionService.UserItemsGetGasolinesInfo(UserItemsGetGasolinesInfo.Request req, AsyncCallback<UserItemsGetGasolinesInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserItemsUseGasoline(UserItemsUseGasoline.Request req, AsyncCallback<UserItemsUseGasoline.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserItemsUseGasolineHalf(UserItemsUseGasolineHalf.Request req, AsyncCallback<UserItemsUseGasolineHalf.Response> callback) { Answer(callback); }
	/// <summary>
	/// The SNS contribution, parts-ticket, invitation-code and serial-code calls succeed whatever
	/// value the request carries, because none is inspected.
	/// </summary>
	void IBsConnectionService.UserItemsSnsContribution(UserItemsSnsContribution.Request req, AsyncCallback<UserItemsSnsContribution.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserItemsGetPartsActivateTicketNum(UserItemsGetPartsActivateTicketNum.Request req, AsyncCallback<UserItemsGetPartsActivateTicketNum.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserItemsPartsActivateTicket(UserPartsUsePartsActivateTicket.Request req, AsyncCallback<UserPartsUsePartsActivateTicket.Response> callback) { Answer(callback); }
	void IBsConnectionService.UsersInputInvitationCode(UsersInputInvitationCode.Request req, AsyncCallback<UsersInputInvitationCode.Response> callback) { Answer(callback); }
	void IBsConnectionService.TopInputSerialCode(TopInputSerialCode.Request req, AsyncCallback<TopInputSerialCode.Response> callback) { Answer(callback); }
	/// <summary>
	/// The car lists for the garage and the car box come back as new default responses. Setting,
	/// grading up or swapping a car changes nothing that a later list call would show.
	/// </summary>
	void IBsConnectionService.UserCarsGetGarageCars(UserCarsGetGarageCars.Request req, AsyncCallback<UserCarsGetGarageCars.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserCarsSetMyCar(UserCarsSetMyCar.Request req, AsyncCallback<UserCarsSetMyCar.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserCarsGetGradeUpCarInfo(UserCarsGetGradeUpCarInfo.Request req, AsyncCallback<UserCarsGetGradeUpCarInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserCarsGradeUpCar(UserCarsGradeUpCar.Request req, AsyncCallback<UserCarsGradeUpCar.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserCarsGetCarBoxCars(UserCarsGetCarBoxCars.Request req, AsyncCallback<UserCarsGetCarBoxCars.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserCarsSwapCars(UserCarsSwapCars.Request req, AsyncCallback<UserCarsSwapCars.Response> callback) { Answer(callback); }
	/// <summary>
	/// Each dress-up setter reports Success without storing the choice, so a later
	/// CarDressUpsGetDressUpInfo returns the same default response whatever was set before.
	/// </summary>
	void IBsConnectionService.CarDressUpsGetDressUpInfo(CarDressUpsGetDressUpInfo.Request req, AsyncCallback<CarDressUpsGetDressUpInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetDressUp(CarDressUpsSetDressUp.Request req, AsyncCallback<CarDressUpsSetDressUp.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetColor(CarDressUpsSetColor.Request req, AsyncCallback<CarDressUpsSetColor.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetWing(CarDressUpsSetWing.Request req, AsyncCallback<CarDressUpsSetWing.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetAero(CarDressUpsSetAero.Request req, AsyncCallback<CarDressUpsSetAero.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetWheel(CarDressUpsSetWheel.Request req, AsyncCallback<CarDressUpsSetWheel.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetNeon(CarDressUpsSetNeon.Request req, AsyncCallback<CarDressUpsSetNeon.Response> callback) { Answer(callback); }
	void IBsConnectionService.CarDressUpsSetSticker(CarDressUpsSetSticker.Request req, AsyncCallback<CarDressUpsSetSticker.Response> callback) { Answer(callback); }
	/// <summary>
	/// Part attach, detach, power-up and max-tuning calls all succeed, while UserPartsGetSlotParts
	/// and UserPartsGetAllParts keep returning fresh default responses unaffected by them.
	/// </summary>
	void IBsConnectionService.UserPartsGetSlotParts(UserPartsGetSlotParts.Request req, AsyncCallback<UserPartsGetSlotParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsGetAllParts(UserPartsGetAllParts.Request req, AsyncCallback<UserPartsGetAllParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsAttachParts(UserPartsAttachParts.Request req, AsyncCallback<UserPartsAttachParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsDetachParts(UserPartsDetachParts.Request req, AsyncCallback<UserPartsDetachParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsPowerUp(UserPartsPowerUp.Request req, AsyncCallback<UserPartsPowerUp.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsMaxTuningParts(UserPartsMaxTuningParts.Request req, AsyncCallback<UserPartsMaxTuningParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPartsAllDetachParts(UserPartsAllDetachParts.Request req, AsyncCallback<UserPartsAllDetachParts.Response> callback) { Answer(callback); }
	/// <summary>
	/// Sales and medal-car exchanges succeed with nothing removed or added, since no inventory
	/// exists in this class.
	/// </summary>
	void IBsConnectionService.SalesGetPartsInfo(SalesGetPartsInfo.Request req, AsyncCallback<SalesGetPartsInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesGetCarInfo(SalesGetCarInfo.Request req, AsyncCallback<SalesGetCarInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesSaleParts(SalesSaleParts.Request req, AsyncCallback<SalesSaleParts.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesSaleCar(SalesSaleCar.Request req, AsyncCallback<SalesSaleCar.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesSaleMedalCars(SalesSaleMedalCars.Request req, AsyncCallback<SalesSaleMedalCars.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesGetBuyMedalCarInfo(SalesGetBuyMedalCarInfo.Request req, AsyncCallback<SalesGetBuyMedalCarInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.SalesBuyMedalCars(SalesBuyMedalCars.Request req, AsyncCallback<SalesBuyMedalCars.Response> callback) { Answer(callback); }
	/// <summary>
	/// Gasha draws return a default response with Success; the content of the reported result
	/// depends only on how each Response type constructs itself.
	/// </summary>
	void IBsConnectionService.GashasGetGashasInfo(GashasGetGashasInfo.Request req, AsyncCallback<GashasGetGashasInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.GashasGetGashaInfo(GashasGetGashaInfo.Request req, AsyncCallback<GashasGetGashaInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.GashasTakeGasha(GashasTakeGasha.Request req, AsyncCallback<GashasTakeGasha.Response> callback) { Answer(callback); }
	void IBsConnectionService.GashasGetObjectsRateInfo(GashasGetObjectsRateInfo.Request req, AsyncCallback<GashasGetObjectsRateInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.GashasTakeGoldGasha2(GashasTakeGoldGasha2.Request req, AsyncCallback<GashasTakeGoldGasha2.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsItemsInfo(ShopsItemsInfo.Request req, AsyncCallback<ShopsItemsInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsItemBuy2(ShopsBuyItem2.Request req, AsyncCallback<ShopsBuyItem2.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsGetGoldsInfo(ShopsGetGoldsInfo.Request req, AsyncCallback<ShopsGetGoldsInfo.Response> callback) { Answer(callback); }
	/// <summary>
	/// The gold purchase steps ShopsBeforeBuyGold, ShopsBuyGold, ShopsVerifyBuyGold and
	/// ShopsAfterVerifyBuyGold each succeed alone. No order among them is enforced, because no call
	/// remembers the one before it.
	/// </summary>
	void IBsConnectionService.ShopsBeforeBuyGold(ShopsBeforeBuyGold.Request req, AsyncCallback<ShopsBeforeBuyGold.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsBuyGold(ShopsBuyGold.Request req, AsyncCallback<ShopsBuyGold.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsVerifyBuyGold(ShopsVerifyBuyGold.Request req, AsyncCallback<ShopsVerifyBuyGold.Response> callback) { Answer(callback); }
	void IBsConnectionService.ShopsAfterVerifyBuyGold(ShopsAfterVerifyBuyGold.Request req, AsyncCallback<ShopsAfterVerifyBuyGold.Response> callback) { Answer(callback); }
	/// <summary>
	/// Receiving presents succeeds and removes nothing, so UserPresentsGetPresentsInfo answers the
	/// same before and after UserPresentsReceive.
	/// </summary>
	void IBsConnectionService.UserPresentsGetPresentsInfo(UserPresentsGetPresentsInfo.Request req, AsyncCallback<UserPresentsGetPresentsInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPresentsReceive(UserPresentsReceive.Request req, AsyncCallback<UserPresentsReceive.Response> callback) { Answer(callback); }
	void IBsConnectionService.UserPresentsGetReceivedInfo(UserPresentsGetReceivedInfo.Request req, AsyncCallback<UserPresentsGetReceivedInfo.Response> callback) { Answer(callback); }
	/// <summary>
	/// The Ready, Start and Result calls of every mission kind succeed in any order and any number
	/// of times, since no mission state is held between calls.
	/// </summary>
	void IBsConnectionService.StoryMissionsGetStagesInfo(GetStoryMissionStagesInfo.Request req, AsyncCallback<GetStoryMissionStagesInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.StoryMissionsGetMissionsInfo(GetStoryMissionMissionsInfo.Request req, AsyncCallback<GetStoryMissionMissionsInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.StoryMissionsReady(StoryMissionReady.Request req, AsyncCallback<StoryMissionReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.StoryMissionsStart(StoryMissionsStart.Request req, AsyncCallback<StoryMissionsStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.StoryMissionsResult(StoryMissionsResult.Request req, AsyncCallback<StoryMissionsResult.Response> callback) { Answer(callback); }
	void IBsConnectionService.WeekMissionReady(WeekMissionReady.Request req, AsyncCallback<WeekMissionReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.WeekMissionStart(WeekMissionStart.Request req, AsyncCallback<WeekMissionStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.WeekMissionResult(WeekMissionResult.Request req, AsyncCallback<WeekMissionResult.Response> callback) { Answer(callback); }
	void IBsConnectionService.MakerMissionReady(MakerMissionReady.Request req, AsyncCallback<MakerMissionReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.MakerMissionStart(MakerMissionStart.Request req, AsyncCallback<MakerMissionStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.MakerMissionResult(MakerMissionResult.Request req, AsyncCallback<MakerMissionResult.Response> callback) { Answer(callback); }
	void IBsConnectionService.SystemMissionReady(SystemMissionReady.Request req, AsyncCallback<SystemMissionReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.SystemMissionStart(SystemMissionStart.Request req, AsyncCallback<SystemMissionStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.SystemMissionResult(SystemMissionResult.Request req, AsyncCallback<SystemMissionResult.Response> callback) { Answer(callback); }
	/// <summary>
	/// The battle calls likewise succeed without a matching Ready or Start having been made first,
	/// so a Result can be reported on its own.
	/// </summary>
	void IBsConnectionService.VsBattleSelect(VsBattleSelect.Request req, AsyncCallback<VsBattleSelect.Response> callback) { Answer(callback); }
	void IBsConnectionService.VsBattleReady(VsBattleReady.Request req, AsyncCallback<VsBattleReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.VsBattleStart(VsBattleStart.Request req, AsyncCallback<VsBattleStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.VsBattleResult(VsBattleResult.Request req, AsyncCallback<VsBattleResult.Response> callback) { Answer(callback); }
	void IBsConnectionService.ChallengeBattleReady(ChallengeBattleReady.Request req, AsyncCallback<ChallengeBattleReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.ChallengeBattleStart(ChallengeBattleStart.Request req, AsyncCallback<ChallengeBattleStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.ChallengeBattleResult(ChallengeBattleResult.Request req, AsyncCallback<ChallengeBattleResult.Response> callback) { Answer(callback); }
	void IBsConnectionService.NpcBattleReady(NpcBattleReady.Request req, AsyncCallback<NpcBattleReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.NpcBattleStart(NpcBattleStart.Request req, AsyncCallback<NpcBattleStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.NpcBattleResult(NpcBattleResult.Request req, AsyncCallback<NpcBattleResult.Response> callback) { Answer(callback); }
	/// <summary>
	/// ViewApiCall also answers with Success and a default response, so the
	/// ViewApiCallSerializeFailed code never arises here.
	/// </summary>
	void IBsConnectionService.ViewApiCall(ViewApiCall.Request req, AsyncCallback<ViewApiCall.Response> callback) { Answer(callback); }
	/// <summary>
	/// Each tutorial step succeeds whether or not the earlier steps were made, so a flow can start
	/// at any step.
	/// </summary>
	void IBsConnectionService.TutorialGetInitAvatar(TutorialGetInitAvatar.Request req, AsyncCallback<TutorialGetInitAvatar.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialSelectInitAvatar(TutorialSelectInitAvatar.Request req, AsyncCallback<TutorialSelectInitAvatar.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialGetInitCar(TutorialGetInitCar.Request req, AsyncCallback<TutorialGetInitCar.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialSelectInitCar(TutorialSelectInitCar.Request req, AsyncCallback<TutorialSelectInitCar.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialRaceEnd(TutorialRaceEnd.Request req, AsyncCallback<TutorialRaceEnd.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialTakeGasha(TutorialTakeGasha.Request req, AsyncCallback<TutorialTakeGasha.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialGetGashaObtainInfo(TutorialGetGashaObtainInfo.Request req, AsyncCallback<TutorialGetGashaObtainInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialTutorialEnd(TutorialTutorialEnd.Request req, AsyncCallback<TutorialTutorialEnd.Response> callback) { Answer(callback); }
	void IBsConnectionService.TutorialRookieEnd(TutorialRookieEnd.Request req, AsyncCallback<TutorialRookieEnd.Response> callback) { Answer(callback); }
	void IBsConnectionService.AvatarsSelectAvatar(AvatarsSelectAvatar.Request req, AsyncCallback<AvatarsSelectAvatar.Response> callback) { Answer(callback); }
	/// <summary>
	/// The race calls answer at once with Success, so a caller's error handling for race requests
	/// is never reached with this class.
	/// </summary>
	void IBsConnectionService.RaceReady(RaceReady.Request req, AsyncCallback<RaceReady.Response> callback) { Answer(callback); }
	void IBsConnectionService.RaceStart(RaceStart.Request req, AsyncCallback<RaceStart.Response> callback) { Answer(callback); }
	void IBsConnectionService.RaceResult(RaceResult.Request req, AsyncCallback<RaceResult.Response> callback) { Answer(callback); }
	/// <summary>
	/// Greeting-comment and chat registration and verification accept any text.
	/// </summary>
	void IBsConnectionService.ProfileGreetingCommentRegister(ProfileGreetingCommentRegister.Request req, AsyncCallback<ProfileGreetingCommentRegister.Response> callback) { Answer(callback); }
	void IBsConnectionService.ProfileGreetingCommentVerify(ProfileGreetingCommentVerify.Request req, AsyncCallback<ProfileGreetingCommentVerify.Response> callback) { Answer(callback); }
	void IBsConnectionService.FriendChatRegister(FriendChatRegister.Request req, AsyncCallback<FriendChatRegister.Response> callback) { Answer(callback); }
	void IBsConnectionService.FriendChatVerify(FriendChatVerify.Request req, AsyncCallback<FriendChatVerify.Response> callback) { Answer(callback); }
	/// <summary>
	/// Each transfer step and its Wait variant succeed immediately, so a caller polling a Wait call
	/// gets its answer on the first try.
	/// </summary>
	void IBsConnectionService.TransferGetInfo(TransferGetInfo.Request req, AsyncCallback<TransferGetInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.TransferWaitGetInfo(TransferWaitGetInfo.Request req, AsyncCallback<TransferWaitGetInfo.Response> callback) { Answer(callback); }
	void IBsConnectionService.TransferVerify(TransferVerify.Request req, AsyncCallback<TransferVerify.Response> callback) { Answer(callback); }
	void IBsConnectionService.TransferWaitVerify(TransferWaitVerify.Request req, AsyncCallback<TransferWaitVerify.Response> callback) { Answer(callback); }
	void IBsConnectionService.TransferTransfer(TransferTransfer.Request req, AsyncCallback<TransferTransfer.Response> callback) { Answer(callback); }
	void IBsConnectionService.TransferWaitTransfer(TransferWaitTransfer.Request req, AsyncCallback<TransferWaitTransfer.Response> callback) { Answer(callback); }
	/// <summary>
	/// Push registration succeeds without contacting any notification service.
	/// </summary>
	void IBsConnectionService.PushNotificationRegister(PushNotificationRegister.Request req, AsyncCallback<PushNotificationRegister.Response> callback) { Answer(callback); }
}
