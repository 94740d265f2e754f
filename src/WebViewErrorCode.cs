/// <summary>
/// Errors found while handling web-view pages. A code n is shown as error message 20000 + n
/// (WebController.offsetWebViewError); codes are grouped by screen in blocks.
/// </summary>
public enum WebViewErrorCode
{
	/// <summary>
	/// 0, so a code that was never assigned reads as None.
	/// </summary>
	None = 0,

	// user registration (1002-1005 go back to the page, not to the title)
	UserRegistNicknameNotFound = 1000,
	UserRegistNicknameInvalidCast,
	UserRegistNicknameLengthZero,
	UserRegistNicknameInvalidText,
	UserRegistNicknameLengthOver,
	/// <summary>
	/// Implicitly 1005, shown as message 21005.
	/// </summary>
	UserRegistNicknameNGWord,

	// option
	OptionSetVolumeTypeNotFound = 3000,
	OptionSetVolumeTypeInvalidCast,
	OptionSetVolumeTypeArgument,
	OptionSetVolumeVolumeNotFound,
	OptionSetVolumeVolumeInvalidCast,
	OptionSetVolumeVolumeOverflow,
	OptionSetNotificationTypeNotFound,
	OptionSetNotificationTypeInvalidCast,
	OptionSetNotificationTypeArgument,
	OptionSetNotificationNotificationNotFound,
	OptionSetNotificationNotificationInvalidCast,
	OptionSnsRestTypeNotFound,
	OptionSnsRestTypeInvalidCast,
	OptionSnsRestTypeArgument,
	OptionSetDistanceUnitUnitNotFount,
	OptionSetDistanceUnitUnitInvalidCast,
	/// <summary>
	/// 3016. Implicit values count on from the block's explicit start, so inserting a member
	/// mid-block renumbers every later member and its message number.
	/// </summary>
	OptionSetDistanceUnitUnitArgument,

	// api call
	ApiCallQueryPathNotFound = 3100,
	/// <summary>
	/// 3101.
	/// </summary>
	ApiCallQueryPathInvalidCast,

	// car box
	CarBoxSwapCarBoxCarsNotFound = 3200,
	CarBoxSwapCarBoxCarsInvalidCast,
	CarBoxSwapGarageCarsNotFound,
	/// <summary>
	/// 3203.
	/// </summary>
	CarBoxSwapGarageCarsInvalidCast,

	// dress-up
	CarDressUpTabSelectTypeNotFound = 3300,
	CarDressUpTabSelectTypeInvalidCast,
	CarDressUpColorSelectIndexNotFound,
	CarDressUpColorSelectIndexInvalidCast,
	CarDressUpColorSelectIndexOverflow,
	CarDressUpWheelSelectIdNotFound,
	CarDressUpWheelSelectIdInvalidCast,
	CarDressUpWheelSelectIdOverflow,
	CarDressUpAeroSelectIndexNotFound,
	CarDressUpAeroSelectIndexInvalidCast,
	CarDressUpAeroSelectIndexOverflow,
	CarDressUpWingSelectIndexNotFound,
	CarDressUpWingSelectIndexInvalidCast,
	CarDressUpWingSelectIndexOverflow,
	CarDressUpNeonSelectIdNotFound,
	CarDressUpNeonSelectIdInvalidCast,
	CarDressUpNeonSelectIdOverflow,
	CarDressUpWingAeroSelectDressUpCarIdNotFound,
	CarDressUpWingAeroSelectDressUpCarIdInvalidCast,
	CarDressUpWingAeroSelectDressUpCarIdOverflow,
	CarDressUpWingAeroSelectColorIndexNotFound,
	CarDressUpWingAeroSelectColorIndexInvalidCast,
	CarDressUpWingAeroSelectColorIndexOverflow,
	CarDressUpWingAeroSelectWingAeroIndexNotFound,
	CarDressUpWingAeroSelectWingAeroIndexInvalidCast,
	CarDressUpWingAeroSelectWingAeroIndexOverflow,
	CarDressUpWingAeroSelectRemoveStickerNotFound,
	CarDressUpWingAeroSelectRemoveStickerInvalidCast,
	CarDressUpWingAeroSelectCameraTypeNotFound,
	CarDressUpWingAeroSelectCameraTypeInvalidCast,
	CarDressUpSetStickerRemoveNotFound,
	/// <summary>
	/// 3331. These 32 codes stay inside their block; one more than 100 would reach 3400, the
	/// explicit start of the next block, and two members would share a value.
	/// </summary>
	CarDressUpSetStickerRemoveInvalidCast,

	// car grade-up
	CarGradeUpBaseHaveIdNotFound = 3400,
	CarGradeUpBaseHaveIdInvalidCast,
	CarGradeUpBaseHaveIdOverflow,
	CarGradeUpMaterialHaveIdNotFound,
	CarGradeUpMaterialHaveIdInvalidCast,
	/// <summary>
	/// 3405.
	/// </summary>
	CarGradeUpMaterialHaveIdOverflow,

	// parts power-up
	PartsPowerUpWrongExec = 3500,
	PartsPowerUpMaterialHaveIdNotFound,
	PartsPowerUpMaterialHaveIdInvalidCast,
	PartsPowerUpMaterialHaveIdOverflow,
	PartsPowerUpMaterialSelectedNotFound,
	PartsPowerUpMaterialSelectedInvalidCast,
	PartsPowerUpBaseHaveIdNotFound,
	PartsPowerUpBaseHaveIdInvalidCast,
	/// <summary>
	/// 3508.
	/// </summary>
	PartsPowerUpBaseHaveIdOverflow,

	// favorite parts
	FavoritePartsSetIdNotFound = 3600,
	FavoritePartsSetIdInvalidaCast,
	FavoritePartsSetIdOverflow,
	FavoritePartsSetFavoriteNotFound,
	/// <summary>
	/// 3604.
	/// </summary>
	FavoritePartsSetFavoriteInvalidCast,

	// avatar
	SelectAvatarIdNotFound = 3700,
	SelectAvatarIdInvalidCast,
	/// <summary>
	/// 3702.
	/// </summary>
	SelectAvatarIdOverflow,

	// sell and buy cars
	SellCarSelectHaveIdNotFound = 3800,
	SellCarSelectHaveIdInvalidCast,
	SellCarSelectHaveIdOverflow,
	SellCarSelectSelectedNotFound,
	SellCarSelectSelectedInvalidCast,
	BuyCarBuyIdNotFound,
	BuyCarBuyIdInvalidCast,
	/// <summary>
	/// 3807; the buy codes continue the car-selling block and do not start one of their own.
	/// </summary>
	BuyCarBuyIdOverflow,

	// sell parts
	SellPartsSelectHaveIdNotFound = 3900,
	SellPartsSelectHaveIdInvalidCast,
	SellPartsSelectHaveIdOverflow,
	SellPartsSelectSelectedNotFound,
	/// <summary>
	/// 3904.
	/// </summary>
	SellPartsSelectSelectedInvalidCast,

	// tune-up
	TuneUpPartsListTypeNotFound = 4000,
	TuneUpPartsListTypeInvalidCast,
	TuneUpPartsListTypeArgument,
	TuneUpAttachTypeNotFound,
	TuneUpAttachTypeInvalidCast,
	TuneUpAttachTypeArgument,
	TuneUpAttachHaveIdNotFound,
	TuneUpAttachHaveIdInvalidCast,
	TuneUpAttachHaveIdOverflow,
	TuneUpDetachHaveIdNotFound,
	TuneUpDetachHaveIdInvalidCast,
	/// <summary>
	/// 4011.
	/// </summary>
	TuneUpDetachHaveIdOverflow,

	// use item, SNS post
	UseItemItemNotFound = 4100,
	UseItemItemInvalidCast,
	UseItemInvalidItemName,
	PostSNSPostNotFound,
	PostSNSPostInvalidCast,
	PostSNSPostArgument,
	PostSNSMessageNotFound,
	/// <summary>
	/// 4107; the SNS post codes share the use-item block.
	/// </summary>
	PostSNSMessageInvalidCast,

	// VS battle
	VsBattleReadyUserIdNotFound = 4200,
	VsBattleReadyUserIdInvalidCast,
	VsBattleReadyMstCarIdNotFound,
	VsBattleReadyMstCarIdInvalidCast,
	VsBattleReadyMstCarIdOverflow,
	VsBattleReadyRpNotFound,
	VsBattleReadyRpInvalidCast,
	/// <summary>
	/// 4207.
	/// </summary>
	VsBattleReadyRpOverflow,

	// week mission
	WeekMissionReadyWeekIndexNotFound = 4300,
	WeekMissionReadyWeekIndexInvalidCast,
	WeekMissionReadyWeekIndexOverflow,
	WeekMissionReadyDayOfWeekNotFound,
	WeekMissionReadyDayOfWeekInvalidCast,
	WeekMissionReadyDayOfWeekOverflow,
	WeekMissionReadyDifficultyNotFound,
	WeekMissionReadyDifficultyInvalidCast,
	WeekMissionReadyDifficultyOverflow,
	WeekMissionReadyMissionIdNotFound,
	WeekMissionReadyMissionIdInvalidCast,
	/// <summary>
	/// 4311.
	/// </summary>
	WeekMissionReadyMissionIdOverflow,

	// story file check (Retry/Cancel)
	StoryFileCheckError = 8000,

	// the web view itself: a page message that is not {"eventID":..,"args":{..}}, an eventID with
	// no handler, a page that failed to load
	WebViewMessageInvalid = 9000,
	/// <summary>
	/// 9001.
	/// </summary>
	WebViewEventNotFound,
	/// <summary>
	/// 9002, shown as message 29002; UIWebViewScript's error callback raises it.
	/// </summary>
	WebViewLoadError,
}
