/// <summary>
/// Result code of every asynchronous request. Success is 0 (with its aliases) and None (-1) means
/// "no result yet". Server error n is 10000 + n, web-view error n is 20000 + n; local codes stay
/// below 10000. The dialog text of a code is id 900000000 + code in error-&lt;iso&gt;.txt.
/// </summary>
public enum AsyncRequestError
{
	/// <summary>
	/// At -1 it lies below Success and outside the local, server and web-view ranges, so it can
	/// mark a request that has not answered without matching any real code.
	/// </summary>
	None = -1,

	/// <summary>
	/// Success and the five names after it all have the value 0, so comparing with any of them is
	/// the same test; Enum.ToString on 0 may give any one of these names.
	/// </summary>
	Success = 0,
	SUCCESS = 0,
	OK = 0,
	NoError = 0,
	Noerror = 0,
	AssetBundleNoError = 0,

	/// <summary>
	/// Unknown (1) and NotSupportPlatform (2) are the lowest local codes; by the dialog rule,
	/// Unknown's text is id 900000001.
	/// </summary>
	Unknown = 1,
	NotSupportPlatform = 2,

	// HttpWebRequestService: no HTTP answer
	HttpWebRequestTrustFailure = 95,
	/// <summary>
	/// No HTTP answer arrived for these codes, so the value is not a status code, even where it
	/// falls in the 1xx range.
	/// </summary>
	HttpWebRequestFaild = 96,
	HttpWebRequestNameResolutionFailure = 103,
	HttpWebRequestConnectFailure = 104,
	HttpWebRequestTimeout = 105,

	// An HTTP answer's status code
	HttpProtocolContinue = 100,
	/// <summary>
	/// Each HttpProtocol member's value equals its HTTP status code, so casting a received status
	/// such as 404 gives HttpProtocolNotFound, and its dialog text is id 900000404.
	/// </summary>
	HttpProtocolSwitchingProtocols = 101,
	HttpProtocolOK = 200,
	HttpProtocolCreated = 201,
	HttpProtocolAccepted = 202,
	HttpProtocolNonAuthoritativeInformation = 203,
	HttpProtocolNoContent = 204,
	HttpProtocolResetContent = 205,
	HttpProtocolPartialContent = 206,
	HttpProtocolMultipleChoices = 300,
	HttpProtocolMovedPermanently = 301,
	HttpProtocolFound = 302,
	HttpProtocolSeeOther = 303,
	HttpProtocolNotModified = 304,
	HttpProtocolUseProxy = 305,
	HttpProtocolUnused = 306,
	HttpProtocolTemporaryRedirect = 307,
	HttpProtocolBadRequest = 400,
	HttpProtocolUnauthorized = 401,
	HttpProtocolPaymentRequired = 402,
	HttpProtocolForbidden = 403,
	HttpProtocolNotFound = 404,
	HttpProtocolMethodNotAllowed = 405,
	HttpProtocolNotAcceptable = 406,
	HttpProtocolProxyAuthenticationRequired = 407,
	HttpProtocolRequestTimeout = 408,
	HttpProtocolConflict = 409,
	HttpProtocolGone = 410,
	HttpProtocolLengthRequired = 411,
	HttpProtocolPreconditionFailed = 412,
	HttpProtocolRequestEntityTooLarge = 413,
	HttpProtocolRequestUriTooLong = 414,
	HttpProtocolUnsupportedMediaType = 415,
	HttpProtocolRequestedRangeNotSatisfiable = 416,
	HttpProtocolExpectationFailed = 417,
	HttpProtocolInternalServerError = 500,
	HttpProtocolNotImplemented = 501,
	HttpProtocolBadGateway = 502,
	HttpProtocolServiceUnavailable = 503,
	HttpProtocolGatewayTimeout = 504,
	HttpProtocolHttpVersionNotSupported = 505,

	// BsConnectionService
	BsPacketHeaderDecodeFaild = 700,
	/// <summary>
	/// Codes 700 to 714 cover decoding and serializing BsConnectionService packets and stay in the
	/// local range below 10000.
	/// </summary>
	BsPacketDecodeFaild = 701,
	UserItemsGetGasolinesInfoResponseSerializeFailed = 710,
	UserItemsUseGasolineResponseSerializeFailed = 711,
	UserItemsUseGasolineHalfResponseSerializeFailed = 712,
	ViewApiCallSerializeFailed = 713,
	GetStoryMissionMissionsInfoSerializeFailed = 714,

	// Asset bundles
	AssetBundleLoadFaild = 305,
	AssetBundleLoadFaildFromCache = 801,
	AssetBundleLoadDownloadNotAssetBundle = 802,
	AssetBundleLoadTimeout = 306,
	/// <summary>
	/// CarFactoryService.MakeLoadRequest returns 810 when there is no path service and 822 when
	/// there is no version check service. It returns 820 when no table has been fetched and 821
	/// when the file name is missing from the table; the check service also returns 820 when a
	/// download or parse fails.
	/// </summary>
	AssetBundlePathServiceNotFound = 810,
	AssetBundleVersionCheckFaild = 820,
	AssetBundleVersionCheckNotFound = 821,
	AssetBundleVersionCheckServiceNotFound = 822,
	/// <summary>
	/// CarFactoryService.Request returns this when the request or its carParameter is null.
	/// </summary>
	CarFactoryRequestNull = 830,
	RaceStartStart = 840,

	// WwwRequestService: www.error set
	WwwRequestFaild = 850,

	// LocalSaveDataService
	LocalSaveDataServiceLoadFileNotFound = 910,
	LocalSaveDataServiceDeleteFileNotFound = 911,
	LocalSaveDataServiceInternalAsyncContinue = 912,
	LocalSaveDataServiceInternalCryptFail = 913,
	LocalSaveDataServiceInternalDecryptFail = 914,
	LocalSaveDataServiceInternalFileOpenFail = 915,
	LocalSaveDataServiceInternalFileSizeNotEqual = 916,
	LocalSaveDataServiceInternalJsonDeserializeFail = 917,
	LocalSaveDataServiceInternalNullAsyncResult = 918,
	LocalSaveDataServiceInternalNullData = 919,
	LocalSaveDataServiceInternalUnknownRequestType = 920,

	// In-game store
	InGameStoreRequestProductDataFaild = 1151,
	InGameStoreRequestPurchaseFailed = 1152,
	InGameStoreRestoreBillingNotSupported = 1153,
	PendingTransactionBirthdayNotFound = 1170,
	PendingTransactionBsConnectionServiceNotFound = 1171,
	PendingTransactionInGameStoreServiceNotFound = 1172,
	PendingTransactionCurrentTransactionIsNull = 1173,
	PendingTransactionFaildTransactions = 1174,

	// SNS avatar
	SNSAvatarNotSupported = 1200,
	SNSAvatarLoginFailed = 1201,
	SNSAvatarSessionOpenedButInvalid = 1202,
	SNSAvatarGraphRequestError = 1203,
	SNSAvatarGraphRequestNoUserid = 1204,
	SNSAvatarGraphRequestNullObj = 1205,

	// Server errors (10000 + error_id)
	InvalidNicknameLength = 10201,
	/// <summary>
	/// A server error n becomes 10000 + n, so this is server error 202, and ServerMaintenance below
	/// is server error 1502.
	/// </summary>
	UsedNicknameInvalidWord = 10202,
	ServerMaintenance = 11502,
	/// <summary>
	/// Server error 9001; its dialog text is id 900019001.
	/// </summary>
	GARRIREXRacingErrorVersionTooOld = 19001,
}
