/*
 * Sends the client's requests to the game server as JSON over HTTP and copies the replies into
 * local player state. Each public method maps a protocol request onto a JSON schema request, posts
 * it through JsonRequest to the server path plus an endpoint, and passes a mapped protocol
 * response and an AsyncRequestError to the caller's callback. JsonRequest wraps every message in a
 * packet that carries the protocol version and the last authenticity token, and sends it through
 * the HttpWebRequestService component. It then decodes the reply twice. The first pass reads it as
 * a loose dictionary to pick up the token, the server time, the error id and the special keys that
 * ApplySpecialPropertyAll writes into the shared player data; the second pass reads it into the
 * typed response. Most endpoint callbacks then copy results such as coin, gold, gasoline, held
 * cars or tutorial phase into the PlayerDataScript passed as req.reference, and TopGetApiUrl can
 * rewrite the server base paths that later calls use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net;
using JalvoDex;
using JalvoDex.Protocol;
using Protocol = JalvoDex.Protocol;
using JsonSchema = JalvoDex.JsonSchema;

/// <summary>
/// JsonRequest reaches the transport through GetComponent, so an HttpWebRequestService must sit on
/// the same GameObject; this attribute makes Unity add one when this service is attached.
/// </summary>
[RequireComponent(typeof(HttpWebRequestService))]
public class BsConnectionService : MonoBehaviour, IBsConnectionService {

	/// <summary>
	/// Set by Login to DateTime.UtcNow formatted with the current culture's default ToString
	/// pattern; stays null until a login succeeds.
	/// </summary>
	string _lastLoginDate;

	//base
	int protocolVersion
	{
		get {
			// Recomputed from the bundle version string on every request and sent as proto_ver in
			// every packet JsonRequest builds.
			return ApplicationVersion.ToInt(GARRIREXRacingBuildInfomation.bundleVersion);
		}
	}
	
	/// <summary>
	/// Read-only text of the time of the last successful Login; null before any login has
	/// succeeded.
	/// </summary>
	public string lastLoginDateUtc {
		get {
			return _lastLoginDate;
		}
	}
	
	/// <summary>
	/// Read on every request rather than cached, so a server URL written by TopGetApiUrl takes
	/// effect from the next request on; JsonRequest appends the endpoint path with no separator, so
	/// this value has to supply its own.
	/// </summary>
	string baseUrl {
		get {
			return GARRIREXRacingServerPath.game;
		}
	}
	
	/// <summary>
	/// Looked up with GetComponent on each access and relies on the RequireComponent attribute
	/// above for the component to be present.
	/// </summary>
	HttpWebRequestService webRequestService {
		get {
			return GetComponent<HttpWebRequestService>();
		}
	}
	
	/// <summary>
	/// Copies dic[key] into value only when its runtime type is exactly TValue, with no numeric
	/// conversion, so a boxed long stored under a key read as int counts as KeyNotFound. A null
	/// dictionary or a missing key also gives KeyNotFound, and value then receives defaultValue,
	/// which callers may omit because of the Optional attribute. This helper has no path that
	/// returns DeserializeFaild.
	/// </summary>
	TryGetResult TryGetValue<TValue>(IDictionary<string, object> dic, string key, out TValue value, [System.Runtime.InteropServices.Optional] TValue defaultValue) {
		if(dic != null && dic.ContainsKey(key) && dic[key].GetType() == typeof(TValue)) {
			value = (TValue)dic[key];
			return TryGetResult.Success;
		} else {
			value = defaultValue;
			return TryGetResult.KeyNotFound;
		}
	}
	
	/// <summary>
	/// Converts a loosely typed value, such as the nested dictionaries from JsonRequest's first
	/// decode pass, into TClass. A null dictionary or a missing key gives KeyNotFound, an exception
	/// in either conversion step gives DeserializeFaild, and in both cases value receives
	/// defaultValue.
	/// </summary>
	TryGetResult TryGetSelializedClass<TClass>(IDictionary<string, object> dic, string key, out TClass value, [System.Runtime.InteropServices.Optional] TClass defaultValue) {
		if(dic != null && dic.ContainsKey(key)) {
			try {
				// The value is serialized back to JSON and then deserialized as TClass, which lets
				// the JSON library fill the class's fields instead of walking the dictionary by
				// hand.
				var json = JsonHelper.Serialize(dic[key]);
				value = JsonHelper.Deserialize<TClass>(json);
			} catch(Exception) {
				value = defaultValue;
				return TryGetResult.DeserializeFaild;
			}
			return TryGetResult.Success;
		} else {
			value = defaultValue;
			return TryGetResult.KeyNotFound;
		}
	}

	/// <summary>
	/// Outcome of the two lookup helpers; callers treat KeyNotFound as leaving the current value
	/// alone and DeserializeFaild as a packet decode error.
	/// </summary>
	enum TryGetResult {
		Success,
		KeyNotFound,
		DeserializeFaild
	}

	/// <summary>
	/// Applies side effects that the server can attach to any successful reply under the
	/// underscore-prefixed keys below, writing them into the shared player data or passing them on
	/// to the achievement service. Keys are handled in a fixed order, and the first key that fails
	/// to convert returns BsPacketDecodeFaild at once, so later keys in the same message are not
	/// applied. Absent keys are skipped without error.
	/// </summary>
	AsyncRequestError ApplySpecialPropertyAll(IDictionary<string, object> message){
		// With no player data there is nothing to update, so the message is accepted without being
		// inspected.
		if(GARRIREXRacing.instance.playerData == null) {
			return AsyncRequestError.Success;
		}

		PlayerDataScript playerData = GARRIREXRacing.instance.playerData;
		
		//
		// if PlayerCar received then update carData Known car.
		//
		TryGetResult f = TryGetResult.Success;
		
		JalvoDex.JsonSchema.Response.Car car = null;
		// _PLAYER_CAR: SwapCar refreshes only a car the player already holds under the same
		// have_id; a car that is not held is ignored.
		f = TryGetSelializedClass<JsonSchema.Response.Car>(message, "_PLAYER_CAR", out car, null);
		if(f == TryGetResult.Success) {
			SwapCar(ref playerData, car);
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}

		//
		// if PlayerCars received then update CarData like Known Car.
		//
		JalvoDex.JsonSchema.Response.Car[] cars = null;
		// _PLAYER_CARS: same rule for each element, so an array mixing held and unknown cars
		// updates only the held ones.
		f = TryGetSelializedClass<JsonSchema.Response.Car[]>(message, "_PLAYER_CARS", out cars, null);
		if(f == TryGetResult.Success) {
			foreach(JalvoDex.JsonSchema.Response.Car carX in cars) {
				SwapCar(ref playerData, carX);
			}
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		// replace haveCarsDictionary
		JalvoDex.JsonSchema.Response.Car[] replaceCars = null;
		// _REPLACE_PLAYER_CARS runs after both per-car updates, so when a message carries all
		// three keys the full replacement decides the final held cars.
		f = TryGetSelializedClass<JsonSchema.Response.Car[]>(message, "_REPLACE_PLAYER_CARS", out replaceCars, null);
		if(f == TryGetResult.Success) {
			playerData.ReplaceHaveCars(replaceCars);
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		//
		// if GasolineMax received then update gasoline_max
		//
		int gasolineMax = 0;
		// The value must be a boxed int exactly; any other numeric type counts as missing and
		// leaves gasoline_max unchanged.
		f = TryGetValue(message, "_GASOLINE_MAX", out gasolineMax, 0);
		if(f == TryGetResult.Success) {
			playerData.serverRawPlayerBase.gasoline_max = gasolineMax;
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		//
		// if Gold received then update gold.
		//
		int gold = 0;
		// Same exact-int rule: a gold value decoded as another type is not applied.
		f = TryGetValue(message, "_GOLD", out gold, 0);
		if(f == TryGetResult.Success) {
			playerData.serverRawPlayerBase.gold = gold;
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		//
		// if Gasoline received then update gasoline.
		//
		int gasoline = 0;
		f = TryGetValue(message, "_GASOLINE", out gasoline, 0);
		if(f == TryGetResult.Success) {
			// The gasoline value and the local UTC time it was received are stored together;
			// _GET_BASE below stamps the same time.
			playerData.serverRawPlayerBase.gasoline = gasoline;
			playerData.lastServerGasolineUpdateTime = DateTime.UtcNow;
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		//
		// if GetBase received then update serverRawPlayerBase
		//
		JalvoDex.JsonSchema.Response.GetBase getBase = null;
		// _GET_BASE replaces the whole base record. It is applied after _GASOLINE_MAX, _GOLD and
		// _GASOLINE, so its values win when a message carries both forms.
		f = TryGetSelializedClass<JsonSchema.Response.GetBase>(message, "_GET_BASE", out getBase, null);
		if(f == TryGetResult.Success) {
			playerData.serverRawPlayerBase = getBase;
			playerData.lastServerGasolineUpdateTime = DateTime.UtcNow;
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		//
		// if AchievementProgresses received then report progresses.
		//
		JsonSchema.Response.Achievement[] achievements = null;
		// Progress is copied element by element into the achievement service's own request type
		// and reported with a null callback, so its outcome never affects this method's return
		// value; without an achievement service the array is decoded and then dropped.
		f = TryGetSelializedClass<JsonSchema.Response.Achievement[]>(message, "_ACHIEVEMENTS", out achievements, null);
		if(f == TryGetResult.Success) {
			if(GARRIREXRacing.service.achievementService != null) {
				var request = new AchievementService.Protocol.ReportProgress.Request();
				// The outgoing array has the same length as the decoded one, so three server
				// entries give three entries with matching ids and progress values.
				request.achievements = new AchievementService.Protocol.Achievement[achievements.Length];
				for(int i=0; i<achievements.Length; ++i) {
					request.achievements[i] = new AchievementService.Protocol.Achievement();
					request.achievements[i].achievementId = achievements[i].achievement_id;
					request.achievements[i].progress = achievements[i].progress;
				}
				GARRIREXRacing.service.achievementService.ReportProgress(request, null);
			}
		} else if(f == TryGetResult.DeserializeFaild) {
			return AsyncRequestError.BsPacketDecodeFaild;
		}
		
		return AsyncRequestError.Success;
	}

	//
	// IBsConnectionService
	//
	public void TopGetApiUrl(Protocol.TopGetApiUrl.Request req, AsyncCallback<Protocol.TopGetApiUrl.Response> callback) {
		// This is the handshake call. It sends device info and, on success, may redirect later
		// calls by rewriting the game server, asset bundle and web view base paths. If the reply
		// reports an old version and gives a non-empty update URL, the URL is stored and err
		// becomes the version-too-old error. The Android settings are still parsed into the
		// response in that case.
		var request = new JsonSchema.Request.TopGetApiUrl();
		// Both device-info builders run on every platform; MakeiOSDeviceInfo returns null, so
		// ios_device_infos always goes out as null.
		request.android_infos = MakeAndroidInfo();
		request.ios_device_infos = MakeiOSDeviceInfo();
		JsonRequest<JsonSchema.Request.TopGetApiUrl, JsonSchema.Response.TopGetApiUrl>(request, "top/get_api_url",
			(result, err) => {
			Protocol.TopGetApiUrl.Response response = new Protocol.TopGetApiUrl.Response();
			if(err == 0) {
				// The literal "localhost" means keep the current game path. Any other server_url
				// becomes the base for every later JsonRequest, because baseUrl reads this path on
				// each request.
				if(result.version_info.server_url != "localhost") {
					GARRIREXRacingServerPath.game = result.version_info.server_url;
				}
				if(result.version_info.s3_url != "localhost") {
					// The web view base follows s3_url only while viewHackSubDir is null; once
					// viewHackSubDir is set, only the asset bundle base moves.
					GARRIREXRacingServerPath.assetBundleBase = result.version_info.s3_url;
					if(GARRIREXRacingServerPath.viewHackSubDir == null) {
						GARRIREXRacingServerPath.webViewBase = result.version_info.s3_url;
					}
				}
				// Any nonzero in_review counts as true, so 1 or 2 give true and only 0 gives
				// false.
				GARRIREXRacing.instance.inReview = (result.version_info.in_review == 0) ? false : true;
				string updateUrl = null;
				// update_url counts only when it is non-null and non-empty. An empty string leaves
				// updateUrl null, and the version-too-old error below is then not raised even if
				// is_old_version is true.
				if(result.version_info != null &&  result.version_info.update_url != null && result.version_info.update_url.Length >0) {
					updateUrl = result.version_info.update_url;
				}
				// The error replaces err, but response is still filled in and passed to the
				// callback, so callers must check err rather than expect an empty response on this
				// failure.
				if(result.is_old_version == true && updateUrl != null) {
					if(GARRIREXRacing.instance != null) {
						GARRIREXRacing.instance.appUpdateUrl = updateUrl;
					}
					err = AsyncRequestError.GARRIREXRacingErrorVersionTooOld;
				}
				if(result.android_settings != null) {
					// Each setting is read only when its boxed type matches exactly (bool or int).
					// A missing or differently typed key falls back to false or 0 instead of
					// failing the call.
					TryGetValue<bool>(result.android_settings, "hwaccelerator", out response.androidSettings.hwAccelerator, false);
					TryGetValue<bool>(result.android_settings, "devicewidth", out response.androidSettings.deviceWidth, false);
					TryGetValue<bool>(result.android_settings, "lowhwconfirm", out response.androidSettings.lowHwConfirm, false);
					TryGetValue<int>(result.android_settings, "view_type", out response.androidSettings.viewType, 0);
						
					// font_name is written straight into the shared game instance's fontName,
					// which becomes null when the key is absent or not a string.
					TryGetValue<string>(result.android_settings, "font_name", out GARRIREXRacing.instance.fontName, null);
					// Runs whenever android_settings is present, whatever the current platform,
					// and applies the values just read.
					SetupAndroidInfo(response);
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Token echoed back in every request packet; null until a reply supplies one. It is
	/// overwritten by any decoded reply that carries a non-null token, including replies with a
	/// nonzero error_id, so the next request sends the token from whichever reply was decoded last.
	/// </summary>
	string lastAuthenticityToken;
	/// <summary>
	/// Shared transport for every endpoint: it wraps req in a request packet, posts it as UTF-8
	/// JSON to baseUrl + urlPath, and reports the typed response, or default(Response), with an
	/// AsyncRequestError. A null callback is allowed; the request is still sent.
	/// </summary>
	void JsonRequest<Request, Response>(Request req, string urlPath, AsyncCallback<Response> callback) {
		var request = new JalvoDex.Protocol.RequestPacket<Request>();
		request.proto_ver = protocolVersion;
		request.authenticity_token = lastAuthenticityToken;
		request.message = req;
		// The extra ai block is attached only on Android, only once the package information
		// service reports ready, and only for the exact path users/login; a different path string
		// for login would send no block.
		if(Application.platform == RuntimePlatform.Android &&
			GARRIREXRacing.service.packageInfomationService.isReady &&
			urlPath == "users/login") {
			request.ai = new RequestPacket<Request>.Ai();
			request.ai.ss = GARRIREXRacing.service.packageInfomationService.ss;
			request.ai.c = GARRIREXRacing.service.packageInfomationService.c;
			request.ai.a = GARRIREXRacing.service.packageInfomationService.a;
			request.ai.af = GARRIREXRacing.service.packageInfomationService.af;
		}


		HttpWebRequestService.RequestContext ctx = new HttpWebRequestService.RequestContext();
		ctx.url = baseUrl + urlPath;
		ctx.accept = "application/json; charset=utf-8";
		ctx.contentType = "application/json; charset=utf-8";
		// Every endpoint is posted with a JSON body, including those whose message is an empty
		// object.
		ctx.method = HttpWebRequestService.RequestMethod.POST;
		// Non-mobile players send "Unity " followed by the platform name.
		string platformHeader = "X-iNu-Application-Platform";

		// Enum.GetName returns the RuntimePlatform member name, so the editor on Windows sends
		// "Unity WindowsEditor", while iOS and Android send their short fixed names.
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			ctx.customHeaders.Add( platformHeader, "ios");
			break;
		case RuntimePlatform.Android:
			ctx.customHeaders.Add( platformHeader, "android");
			break;
		default:
			ctx.customHeaders.Add(platformHeader, "Unity " + Enum.GetName(typeof(RuntimePlatform),Application.platform));
			break;
		}

		// The whole packet is serialized, not just req; req becomes its message field next to
		// proto_ver, authenticity_token and the optional ai block.
		string reqJson = JalvoDex.JsonSerializer.Serialize(request);
		ctx.postData = Encoding.UTF8.GetBytes(reqJson);

		//set stopwatch
		var sw = new Stopwatch();
		// The stopwatch spans the full round trip, and its elapsed time goes to the clock service
		// together with the server's time stamp.
		sw.Start();

		webRequestService.Request(ctx, (result, err)=> {
			//stopWatch
			sw.Stop();
			
			if(err == 0)
			{
				try {
					// Only a 200 OK body is decoded; any other status is translated by
					// ConvertHttpProtocolError without the body being read.
					if(result.response.StatusCode == HttpStatusCode.OK) {
						string json;
						AsyncRequestError serverErr = AsyncRequestError.Success;
						var stream = result.response.GetResponseStream();
						// UTF8Encoding(false, false) neither expects a byte order mark nor throws
						// on invalid bytes, which are replaced rather than aborting the read.
						var reader = new System.IO.StreamReader(stream, new UTF8Encoding(false, false));
						json = reader.ReadToEnd();
						reader.Close();
						stream.Close();
						JalvoDex.Protocol.ResponsePacket<Dictionary<string, object>> responseParams = null;
						
						// res keeps its default unless the typed decode below succeeds. That
						// decode still runs after a special-property error, so a callback can
						// receive a decoded response together with a nonzero error.
						Response res = default(Response);
						try{
							// First pass: the message is decoded as a plain dictionary, so the
							// header fields and special keys can be read whatever Response type
							// the caller expects. A failure here gives BsPacketHeaderDecodeFaild
							// and skips all further processing.
							responseParams = JalvoDex.JsonSerializer.Deserialize<JalvoDex.Protocol.ResponsePacket<Dictionary<string, object>>>(json);
						}catch(Exception) {
							serverErr = AsyncRequestError.BsPacketHeaderDecodeFaild;
							responseParams = null;
						}
						if(responseParams != null) {			
							// A reply without a token keeps the previous token instead of clearing
							// it.
							if(responseParams.authenticity_token != null) {
								lastAuthenticityToken = responseParams.authenticity_token;
							}
							//
							// Update serverTime!!1
							//
							if(!string.IsNullOrEmpty(responseParams.server_time)) {
								// An empty or missing server_time leaves the clock alone;
								// otherwise the string and the measured round trip are handed to
								// the clock service.
								GARRIREXRacing.service.clockService.SetServerTime(responseParams.server_time, sw.Elapsed);
							}
							
							// error_id 0 means the server accepted the call, and only then are
							// special properties applied and the typed response decoded.
							if(responseParams.error_id == 0) {
								// Special properties are applied before the caller's callback
								// runs, so the callback already sees the updated player data. A
								// failure here is recorded but does not stop the typed decode.
								var err2 = ApplySpecialPropertyAll(responseParams.message);
								if(err2 != AsyncRequestError.Success) {
									serverErr = err2;
								}
								JalvoDex.Protocol.ResponsePacket<Response> responsePacket = null;
								try {
									// Second pass over the same JSON text, this time into the
									// typed packet. A failure leaves res at its default and
									// reports BsPacketDecodeFaild, replacing any special-property
									// error.
									responsePacket = JalvoDex.JsonSerializer.Deserialize<JalvoDex.Protocol.ResponsePacket<Response>>(json);
									res = responsePacket.message;
								}catch(Exception) {
									serverErr = AsyncRequestError.BsPacketDecodeFaild;
								}
							} else {
								// Server errors map into the enum by offset, so error_id 3 becomes
								// the AsyncRequestError with value 10003. The cast succeeds even
								// when no member has that value.
								serverErr = (AsyncRequestError)(10000u + responseParams.error_id);
							}
						}
						// The callback runs inside the surrounding try. If it throws, the catch
						// below calls it a second time with BsPacketDecodeFaild, so callbacks
						// should not throw.
						if(callback != null) {
							callback(res, serverErr);
						}
					} else {
						if(callback != null) {
							callback(default(Response), ConvertHttpProtocolError(result.response.StatusCode));
						}
					}
				}catch(Exception) {
					if(callback != null) {
						callback(default(Response), AsyncRequestError.BsPacketDecodeFaild);
					}
				}
			} else {
				// A nonzero transport error is passed on unchanged, and no response body is read.
				if(callback != null) {
					callback(default(Response), err);
				}
			}
		});
	}
	
	/// <summary>
	/// Maps each HttpStatusCode to the AsyncRequestError member of the same name with an
	/// HttpProtocol prefix; for example 404 NotFound becomes HttpProtocolNotFound and 503
	/// ServiceUnavailable becomes HttpProtocolServiceUnavailable. Any status not listed, such as
	/// 429, becomes Unknown. JsonRequest calls this only for statuses other than OK.
	/// </summary>
	AsyncRequestError ConvertHttpProtocolError(HttpStatusCode status) {
		switch(status) {
		 case HttpStatusCode.Continue: return AsyncRequestError.HttpProtocolContinue;
		case HttpStatusCode.SwitchingProtocols: return AsyncRequestError.HttpProtocolSwitchingProtocols;
  		case HttpStatusCode.OK: return AsyncRequestError.HttpProtocolOK;
  		case HttpStatusCode.Created: return AsyncRequestError.HttpProtocolCreated;
  		case HttpStatusCode.Accepted: return AsyncRequestError.HttpProtocolAccepted;
  		case HttpStatusCode.NonAuthoritativeInformation: return AsyncRequestError.HttpProtocolNonAuthoritativeInformation;
  		case HttpStatusCode.NoContent: return AsyncRequestError.HttpProtocolNoContent;
  		case HttpStatusCode.ResetContent: return AsyncRequestError.HttpProtocolResetContent;
  		case HttpStatusCode.PartialContent: return AsyncRequestError.HttpProtocolPartialContent;
  		case HttpStatusCode.MultipleChoices: return AsyncRequestError.HttpProtocolMultipleChoices;
  		case HttpStatusCode.MovedPermanently: return AsyncRequestError.HttpProtocolMovedPermanently;
  		case HttpStatusCode.Found: return AsyncRequestError.HttpProtocolFound;
  		case HttpStatusCode.SeeOther: return AsyncRequestError.HttpProtocolSeeOther;
  		case HttpStatusCode.NotModified: return AsyncRequestError.HttpProtocolNotModified;
  		case HttpStatusCode.UseProxy: return AsyncRequestError.HttpProtocolUseProxy;
  		case HttpStatusCode.Unused: return AsyncRequestError.HttpProtocolUnused;
  		case HttpStatusCode.TemporaryRedirect: return AsyncRequestError.HttpProtocolTemporaryRedirect;
  		case HttpStatusCode.BadRequest: return AsyncRequestError.HttpProtocolBadRequest;
  		case HttpStatusCode.Unauthorized: return AsyncRequestError.HttpProtocolUnauthorized;
  		case HttpStatusCode.PaymentRequired: return AsyncRequestError.HttpProtocolPaymentRequired;
  		case HttpStatusCode.Forbidden: return AsyncRequestError.HttpProtocolForbidden;
  		case HttpStatusCode.NotFound: return AsyncRequestError.HttpProtocolNotFound;
  		case HttpStatusCode.MethodNotAllowed: return AsyncRequestError.HttpProtocolMethodNotAllowed;
  		case HttpStatusCode.NotAcceptable: return AsyncRequestError.HttpProtocolNotAcceptable;
  		case HttpStatusCode.ProxyAuthenticationRequired: return AsyncRequestError.HttpProtocolProxyAuthenticationRequired;
  		case HttpStatusCode.RequestTimeout: return AsyncRequestError.HttpProtocolRequestTimeout;
  		case HttpStatusCode.Conflict: return AsyncRequestError.HttpProtocolConflict;
  		case HttpStatusCode.Gone: return AsyncRequestError.HttpProtocolGone;
  		case HttpStatusCode.LengthRequired: return AsyncRequestError.HttpProtocolLengthRequired;
  		case HttpStatusCode.PreconditionFailed: return AsyncRequestError.HttpProtocolPreconditionFailed;
  		case HttpStatusCode.RequestEntityTooLarge: return AsyncRequestError.HttpProtocolRequestEntityTooLarge;
  		case HttpStatusCode.RequestUriTooLong: return AsyncRequestError.HttpProtocolRequestUriTooLong;
  		case HttpStatusCode.UnsupportedMediaType: return AsyncRequestError.HttpProtocolUnsupportedMediaType;
  		case HttpStatusCode.RequestedRangeNotSatisfiable: return AsyncRequestError.HttpProtocolRequestedRangeNotSatisfiable;
  		case HttpStatusCode.ExpectationFailed: return AsyncRequestError.HttpProtocolExpectationFailed;
  		case HttpStatusCode.InternalServerError: return AsyncRequestError.HttpProtocolInternalServerError;
  		case HttpStatusCode.NotImplemented: return AsyncRequestError.HttpProtocolNotImplemented;
  		case HttpStatusCode.BadGateway: return AsyncRequestError.HttpProtocolBadGateway;
  		case HttpStatusCode.ServiceUnavailable: return AsyncRequestError.HttpProtocolServiceUnavailable;
  		case HttpStatusCode.GatewayTimeout: return AsyncRequestError.HttpProtocolGatewayTimeout;
  		case HttpStatusCode.HttpVersionNotSupported: return AsyncRequestError.HttpProtocolHttpVersionNotSupported;
		default:
			return AsyncRequestError.Unknown;
		}
	}

	/// <summary>
	/// Sends the protocol request object itself as the message, with no schema mapping, and hands
	/// the typed reply straight to callback, relying on JsonRequest's own null check for callback.
	/// </summary>
	public void Registeruser(Protocol.RegisterUser.Request req, AsyncCallback<Protocol.RegisterUser.Response> callback) {
		JsonRequest<Protocol.RegisterUser.Request, Protocol.RegisterUser.Response>(req, "users", callback);
	}
	
	/// <summary>
	/// First step of registration: sends name and language and returns the server's verify_id,
	/// which is the value UsersVerify takes as verifyId.
	/// </summary>
	public void UsersRegister(Protocol.UsersRegister.Request req, AsyncCallback<Protocol.UsersRegister.Response> callback) {
		var request = new JsonSchema.Request.UsersRegister();
		request.name = req.name;
		request.language = req.language;
		JsonRequest<JsonSchema.Request.UsersRegister, JsonSchema.Response.UsersRegister>(request, "users/register",
			(result, err) => {
			Protocol.UsersRegister.Response response = new Protocol.UsersRegister.Response();
			if(err == 0) {
				response.verifyId = result.verify_id;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	public void UsersVerify(Protocol.UsersVerify.Request req, AsyncCallback<Protocol.UsersVerify.Response> callback) {
		var request = new JsonSchema.Request.UsersVerify();
		request.verify_id = req.verifyId;
		request.country = req.country;
		request.bank_id = req.bank_id;
		JsonRequest<JsonSchema.Request.UsersVerify, JsonSchema.Response.UsersVerify>(request, "users/verify",
			(result, err) => {
			Protocol.UsersVerify.Response response = new Protocol.UsersVerify.Response();
			if(err == 0) {
				// The numeric status is cast directly onto the protocol enum. User id and
				// passphrase are copied only for Success; any other status leaves them at their
				// defaults.
				response.status = (Protocol.UsersVerify.Response.Status)result.status;
				if(response.status == Protocol.UsersVerify.Response.Status.Success) {
					response.userId = result.user_id;
					response.passphrase = result.passphrase;
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Builds the login request from the stored credentials, the jailbreak and crack flags, crash
	/// reports, device info, country and bank id. The users/login path is the one JsonRequest
	/// recognizes for the extra Android block.
	/// </summary>
	public void Login(Protocol.Login.Request req, AsyncCallback<Protocol.Login.Response> callback) {
		var request = new JsonSchema.Request.Login();
		request.user_id = req.user_id;
		request.passphrase = req.passphrase;
		request.jailbreak = req.jailbreak;
		request.crack = req.crack;
		request.crash_reports = req.crashReports;
		request.android_infos = MakeAndroidInfo();
		request.ios_device_infos = MakeiOSDeviceInfo();
		request.country = req.country;
		request.bank_id = req.bank_id;
		JsonRequest<JsonSchema.Request.Login, JsonSchema.Response.Login>(request, "users/login",
			(result, err) => {
			Protocol.Login.Response response = new Protocol.Login.Response();
			if(err == 0) {
				response.name = result.name;
				response.language = result.language;
				response.tutorial_phase = result.tutorial_phase;

				// req.reference is optional. When it is given, its tutorial phase, player id and
				// base name are updated, and an empty base record is created first if none exists
				// so the name has somewhere to go.
				if(req.reference != null) {
				req.reference.tutorialPhase = result.tutorial_phase;
				req.reference.playerId = result.player_id;
				if(req.reference.serverRawPlayerBase == null) {
						req.reference.serverRawPlayerBase = new JsonSchema.Response.GetBase();
				}
				req.reference.serverRawPlayerBase.name = result.name;
				}
				// Recorded only on success, as the current-culture text of the UTC time;
				// lastLoginDateUtc exposes it.
				_lastLoginDate = DateTime.UtcNow.ToString();
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Replaces the reference's base record with the server's copy and stamps the gasoline update
	/// time. The callback always receives a fresh empty response, so callers read the data from
	/// req.reference.
	/// </summary>
	public void GetBase(Protocol.GetBase.Request req, AsyncCallback<Protocol.GetBase.Response> callback) {
		var request = new Protocol.GetBase.RequestInternal();
		request.user_id = req.user_id;
		JsonRequest<Protocol.GetBase.RequestInternal, JsonSchema.Response.GetBase>(request, "users/get_base",
			(res, err) => {
			if(err == 0 && req.reference != null) {
				req.reference.lastServerGasolineUpdateTime = DateTime.UtcNow; 
				req.reference.serverRawPlayerBase = res;
			}
			if(callback != null) {
				callback(new Protocol.GetBase.Response(), err);
			}
		});
	}

	/// <summary>
	/// Refreshes gasoline and its maximum only when both the reference and its base record exist;
	/// on success the raw schema object is returned either way.
	/// </summary>
	public void UserItemsGetGasolinesInfo(Protocol.UserItemsGetGasolinesInfo.Request req,
		AsyncCallback<Protocol.UserItemsGetGasolinesInfo.Response> callback) {
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserItemsGetGasolinesInfo>(new JsonSchema.Request.Empty(), "user_items/get_gasolines_info",
			(result, err) => {
			Protocol.UserItemsGetGasolinesInfo.Response response = new Protocol.UserItemsGetGasolinesInfo.Response();
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.lastServerGasolineUpdateTime = DateTime.UtcNow; 
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
					req.reference.serverRawPlayerBase.gasoline_max = result.gasoline_max;
				}
				try {
					response.raw = result;
				}catch(Exception) {
					err = AsyncRequestError.UserItemsGetGasolinesInfoResponseSerializeFailed;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Updates only gasoline and its time stamp, not gasoline_max, and returns the reply
	/// re-serialized as JSON text in convertSrcJson. A serialization failure swaps err for
	/// UserItemsUseGasolineResponseSerializeFailed, but the callback still runs.
	/// </summary>
	public void UserItemsUseGasoline(Protocol.UserItemsUseGasoline.Request req,
		AsyncCallback<Protocol.UserItemsUseGasoline.Response> callback) {
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.ItemsUseGasoline>(new JsonSchema.Request.Empty(), "user_items/use_gasoline",
			(result, err) => {
			Protocol.UserItemsUseGasoline.Response response = new Protocol.UserItemsUseGasoline.Response();
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.lastServerGasolineUpdateTime = DateTime.UtcNow; 
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
				try {
					response.convertSrcJson = JalvoDex.JsonSerializer.Serialize(result);
				}catch(Exception) {
					err = AsyncRequestError.UserItemsUseGasolineResponseSerializeFailed;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Same flow as UserItemsUseGasoline against the half endpoint, with its own serialization
	/// error code.
	/// </summary>
	public void UserItemsUseGasolineHalf(Protocol.UserItemsUseGasolineHalf.Request req,
		AsyncCallback<Protocol.UserItemsUseGasolineHalf.Response> callback) {
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.ItemsUseGasolineHalf>(new JsonSchema.Request.Empty(), "user_items/use_gasoline_half",
			(result, err) => {
			Protocol.UserItemsUseGasolineHalf.Response response = new Protocol.UserItemsUseGasolineHalf.Response();
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.lastServerGasolineUpdateTime = DateTime.UtcNow; 
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
				try {
					response.convertSrcJson = JalvoDex.JsonSerializer.Serialize(result);
				}catch(Exception) {
					err = AsyncRequestError.UserItemsUseGasolineHalfResponseSerializeFailed;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Sends the contribution type as its integer value and reads the reply as a loose dictionary.
	/// </summary>
	public void UserItemsSnsContribution(Protocol.UserItemsSnsContribution.Request req,
		AsyncCallback<Protocol.UserItemsSnsContribution.Response> callback) {

		var request = new JsonSchema.Request.UserItemsSnsContribution();
		request.type = (int)req.type;
		JsonRequest<JsonSchema.Request.UserItemsSnsContribution, Dictionary<string, object>>(request, "user_items/sns_contribution",
			(result, err) => {
			Protocol.UserItemsSnsContribution.Response response = new Protocol.UserItemsSnsContribution.Response();
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					// The current gasoline is passed as the default, so a missing or non-int value
					// leaves it unchanged. The time stamp moves only when a value was actually
					// read.
					if(TryGetValue(result, "gasoline",
						out req.reference.serverRawPlayerBase.gasoline,
						req.reference.serverRawPlayerBase.gasoline) == TryGetResult.Success) {
						req.reference.lastServerGasolineUpdateTime = DateTime.UtcNow; 
					}
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// The reply is decoded as a bare object and passed back untouched in raw.
	/// </summary>
	public void UsersInputInvitationCode(Protocol.UsersInputInvitationCode.Request req,
		AsyncCallback<Protocol.UsersInputInvitationCode.Response> callback) {
		var request = new JsonSchema.Request.UsersInputInvitationCode();
		request.invitation_code = req.invitationCode;
		JsonRequest<JsonSchema.Request.UsersInputInvitationCode, object>(request, "users/input_invitation_code",
			(result, err) => {
			Protocol.UsersInputInvitationCode.Response response = new Protocol.UsersInputInvitationCode.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Campaign id and serial code are sent as given; the reply is passed back untyped in raw.
	/// </summary>
	public void TopInputSerialCode(Protocol.TopInputSerialCode.Request req,
		AsyncCallback<Protocol.TopInputSerialCode.Response> callback) {
		var request = new JsonSchema.Request.TopInputSerialCode();
		request.campaign_id = req.campaignId;
		request.serial_code = req.serialCode;
		JsonRequest<JsonSchema.Request.TopInputSerialCode, object>(request, "top/input_serial_code",
			(result, err) => {
			Protocol.TopInputSerialCode.Response response = new Protocol.TopInputSerialCode.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Replaces the reference's held cars with the server's garage list and copies the car box
	/// flag. req.reference must be non-null here because it is used without a check, and the
	/// callback always gets an empty response.
	/// </summary>
	public void UserCarsGetGarageCars(Protocol.UserCarsGetGarageCars.Request req, AsyncCallback<Protocol.UserCarsGetGarageCars.Response> callback) {
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserCaersGetGarageCars>(new JsonSchema.Request.Empty(), "user_cars/get_garage_cars",
			(result, err) => {
			if(err == 0) {
				req.reference.ReplaceHaveCars(result);
				req.reference.isCarBoxAvailable = result.car_box_available;
			}
			Protocol.UserCarsGetGarageCars.Response response = new Protocol.UserCarsGetGarageCars.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	public void UserCarsSetMyCar(Protocol.UserCarsSetMyCar.Request req, AsyncCallback<Protocol.UserCarsSetMyCar.Response> callback) {
		var request = new JsonSchema.Request.UserCarsSetMyCar();
		request.have_id = req.haveId;
		JsonRequest<JsonSchema.Request.UserCarsSetMyCar, JsonSchema.Response.UserCarsSetMyCar>(request, "user_cars/set_mycar",
			(result, err) => {
				if(err == 0) {
					// mycar_have_id is taken from the request, not the reply. The returned car
					// then refreshes the held copy through SwapCar, which ignores a car that is
					// not already held.
					req.reference.serverRawPlayerBase.mycar_have_id = req.haveId;
					SwapCar(ref req.reference, result.mycar);
				}
				Protocol.UserCarsSetMyCar.Response response = new Protocol.UserCarsSetMyCar.Response();
				if(callback != null) {
					callback(response, err);
				}
			});
	}
	
	/// <summary>
	/// Read-only query; the reply is only passed through in raw.
	/// </summary>
	public void UserCarsGetGradeUpCarInfo(Protocol.UserCarsGetGradeUpCarInfo.Request req, AsyncCallback<Protocol.UserCarsGetGradeUpCarInfo.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserCarsGetGradeUpCarInfo>(request, "user_cars/get_grade_up_car_info",
			(result, err) => {
			Protocol.UserCarsGetGradeUpCarInfo.Response response = new Protocol.UserCarsGetGradeUpCarInfo.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Combines two held cars on the server. Both source cars are looked up before the removal loop
	/// so the response can carry them. Then every lost id is removed, the new car is added or
	/// updated, and the current-car id and coin are copied from the reply.
	/// </summary>
	public void UserCarsGradeUpCar(Protocol.UserCarsGradeUpCar.Request req, AsyncCallback<Protocol.UserCarsGradeUpCar.Response> callback) {
		var request = new JsonSchema.Request.UserCarsGradeUpCar();
		request.base_car_have_id = req.baseHaveId;
		request.material_car_have_id = req.materialHaveId;
		JsonRequest<JsonSchema.Request.UserCarsGradeUpCar, JsonSchema.Response.UserCarsGradeUpCar>(request, "user_cars/grade_up_car",
			(result, err) => {
			Protocol.UserCarsGradeUpCar.Response response = new Protocol.UserCarsGradeUpCar.Response();
			if(err == 0) {
				response.raw = result;
				response.lostCarHaveId = result.lost_car_have_ids;
				response.lostCarBaseRaw = req.reference.GetHaveCar(req.baseHaveId);
				response.lostCarMaterialRaw = req.reference.GetHaveCar(req.materialHaveId);
				// Removal follows the server's list of lost ids, which is not checked against the
				// two ids that were sent.
				foreach(int n in result.lost_car_have_ids) {
					req.reference.RemoveHaveCar(n);
				}
				req.reference.AddUpdateHaveCar(result.new_car);
				req.reference.serverRawPlayerBase.mycar_have_id = result.mycar_have_id;
				req.reference.serverRawPlayerBase.coin = result.coin;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Read-only listing of the car box; the reply is passed through in raw.
	/// </summary>
	public void UserCarsGetCarBoxCars(Protocol.UserCarsGetCarBoxCars.Request req, AsyncCallback<Protocol.UserCarsGetCarBoxCars.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserCarsGetCarBoxCars>(request, "user_cars/get_car_box_cars",
			(result, err) => {
			Protocol.UserCarsGetCarBoxCars.Response response = new Protocol.UserCarsGetCarBoxCars.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Echoes both id lists from the request into the response; held cars on the reference are not
	/// changed here.
	/// </summary>
	public void UserCarsSwapCars(Protocol.UserCarsSwapCars.Request req, AsyncCallback<Protocol.UserCarsSwapCars.Response> callback) {
		var request = new JsonSchema.Request.UserCarsSwapCars();
		request.car_box_car_ids = req.carBoxCarIds;
		request.garage_car_ids = req.garageCarIds;
		JsonRequest<JsonSchema.Request.UserCarsSwapCars, JsonSchema.Response.UserCarsSwapCars>(request, "user_cars/swap_cars",
			(result, err) => {
			Protocol.UserCarsSwapCars.Response response = new Protocol.UserCarsSwapCars.Response();
			if(err == 0) {
				response.carBoxCarIds = req.carBoxCarIds;
				response.garageCarIds = req.garageCarIds;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	
	
	/// <summary>
	/// Read-only dress-up listing, passed through in raw.
	/// </summary>
	public void CarDressUpsGetDressUpInfo(Protocol.CarDressUpsGetDressUpInfo.Request req, AsyncCallback<Protocol.CarDressUpsGetDressUpInfo.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.CarDressUpsGetDressUpInfo>(request, "car_dress_ups/get_dress_up_info",
			(result, err) => {
			Protocol.CarDressUpsGetDressUpInfo.Response response = new Protocol.CarDressUpsGetDressUpInfo.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Sends every dress-up field in one call. On success the same request values are copied into
	/// the response and onto the affected car's possession, instead of being read back from the
	/// reply.
	/// </summary>
	public void CarDressUpsSetDressUp(Protocol.CarDressUpsSetDressUp.Request req, AsyncCallback<Protocol.CarDressUpsSetDressUp.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetDressUp();
		request.car_id = req.carId;
		request.dress_up_car_id = req.dressUpCarId;
		request.color_index = req.colorIndex;
		request.wing_aero_index = req.wingAeroIndex;
		request.wheel_id = req.wheelId;
		request.remove_sticker = req.removeSticker;
		
		request.vehicle_height = req.vehicleHeight;
		request.front_wheel_offset = req.frontWheelOffset;
		request.front_camber_angle = req.frontCamberAngle;
		request.rear_wheel_offset = req.rearWheekOffset;
		request.rear_camber_angle = req.rearCamberAngle;

		JsonRequest<JsonSchema.Request.CarDressUpsSetDressUp, JsonSchema.Response.CarDressUpsSetDressUp>(request, "car_dress_ups/set_dress_up",
			(result, err) => {
			Protocol.CarDressUpsSetDressUp.Response response = new Protocol.CarDressUpsSetDressUp.Response();
			if(err == 0) {
				response.carId = req.carId;
				response.dressUpCarId = req.dressUpCarId;
				response.colorIndex = req.colorIndex;
				response.wingAeroIndex = req.wingAeroIndex;
				response.wheelId = req.wheelId;
				response.removeSticker = req.removeSticker;
				
				// Height, offset and camber values are echoed into the response but, unlike the
				// fields below, are not written onto the local car.
				response.vehicleHeight = req.vehicleHeight;
				response.frontWheelOffset = req.frontWheelOffset;
				response.frontCamberAngle = req.frontCamberAngle;
				response.rearWheekOffset = req.rearWheekOffset;
				response.rearCamberAngle = req.rearCamberAngle;
				
				response.raw = result;
				JalvoDex.JsonSchema.Response.Car targetCar = null;
				// A carId of zero or less targets the current car, and a positive id is looked up
				// among held cars. An unknown id leaves targetCar null, so nothing changes
				// locally.
				if(req.carId <= 0) {
					targetCar = req.reference.myCar;
				} else {
					targetCar = req.reference.GetHaveCar(req.carId);
				}
				if(targetCar != null) {
					// A negative value means leave unchanged: colorIndex -1 keeps the current
					// color, while 3 sets color_index to 3. The single wing/aero index is written
					// to both wing_index and aero_index.
					if(req.dressUpCarId >= 0) {
						targetCar.possession.dress_up_car_id = req.dressUpCarId;
					}
					if(req.colorIndex >= 0) {
						targetCar.possession.color_index = req.colorIndex;
					}
					if(req.wingAeroIndex >= 0) {
						targetCar.possession.aero_index = req.wingAeroIndex;
						targetCar.possession.wing_index = req.wingAeroIndex;
					}
					if(req.wheelId >= 0) {
						targetCar.possession.wheel_id = req.wheelId;
					}
					// remove_sticker has no such sentinel and is always overwritten with the
					// request's value.
					targetCar.possession.remove_sticker = req.removeSticker;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}


	/// <summary>
	/// Always targets the current car; the color index is copied from the request, because the
	/// reply body is empty.
	/// </summary>
	public void CarDressUpsSetColor(Protocol.CarDressUpsSetColor.Request req, AsyncCallback<Protocol.CarDressUpsSetColor.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetColor();
		request.color_index = req.colorIndex;
		JsonRequest<JsonSchema.Request.CarDressUpsSetColor, JsonSchema.Response.Empty>(request, "car_dress_ups/set_color",
			(result, err) => {
			Protocol.CarDressUpsSetColor.Response response = new Protocol.CarDressUpsSetColor.Response();
			if(err == 0) {
				response.colorIndex = req.colorIndex;
				req.reference.myCar.possession.color_index = req.colorIndex;
			}
			if(callback != null) {
				callback(response, err);
			}
			});
	}

	/// <summary>
	/// Wing and aero share one endpoint and one request field. The reply's wing_index and
	/// aero_index are both written to the current car, so setting one can change the other.
	/// </summary>
	public void CarDressUpsSetWing(Protocol.CarDressUpsSetWing.Request req, AsyncCallback<Protocol.CarDressUpsSetWing.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetWingAero();
		request.wing_aero_index = req.wingIndex;
		JsonRequest<JsonSchema.Request.CarDressUpsSetWingAero, JsonSchema.Response.CarDressUpsSetWingAero>(request, "car_dress_ups/set_wing_aero",
			(result, err) => {
			Protocol.CarDressUpsSetWing.Response response = new Protocol.CarDressUpsSetWing.Response();
			if(err == 0) {
				response.wingIndex = result.wing_index;
				req.reference.myCar.possession.wing_index = result.wing_index;
				req.reference.myCar.possession.aero_index = result.aero_index;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Same endpoint and request type as CarDressUpsSetWing; only the value surfaced in the
	/// response differs, aero_index instead of wing_index.
	/// </summary>
	public void CarDressUpsSetAero(Protocol.CarDressUpsSetAero.Request req, AsyncCallback<Protocol.CarDressUpsSetAero.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetWingAero();
		request.wing_aero_index = req.aeroIndex;
		JsonRequest<JsonSchema.Request.CarDressUpsSetWingAero, JsonSchema.Response.CarDressUpsSetWingAero>(request, "car_dress_ups/set_wing_aero",
			(result, err) => {
			Protocol.CarDressUpsSetAero.Response response = new Protocol.CarDressUpsSetAero.Response();
			if(err == 0) {
				response.aeroIndex = result.aero_index;
				req.reference.myCar.possession.wing_index = result.wing_index;
				req.reference.myCar.possession.aero_index = result.aero_index;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Copies the wheel id from the request onto the current car after the server accepts it.
	/// </summary>
	public void CarDressUpsSetWheel(Protocol.CarDressUpsSetWheel.Request req, AsyncCallback<Protocol.CarDressUpsSetWheel.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetWheel();
		request.wheel_id = req.wheelId;
		JsonRequest<JsonSchema.Request.CarDressUpsSetWheel, JsonSchema.Response.Empty>(request, "car_dress_ups/set_wheel",
			(result, err) => {
			Protocol.CarDressUpsSetWheel.Response response = new Protocol.CarDressUpsSetWheel.Response();
			if(err == 0) {
				response.wheelId = req.wheelId;
				req.reference.myCar.possession.wheel_id = req.wheelId;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Copies the neon id from the request onto the current car on success; the reply body is
	/// empty.
	/// </summary>
	public void CarDressUpsSetNeon(Protocol.CarDressUpsSetNeon.Request req, AsyncCallback<Protocol.CarDressUpsSetNeon.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetNeon();
		request.id = req.neonId;
		JsonRequest<JsonSchema.Request.CarDressUpsSetNeon, JsonSchema.Response.Empty>(request, "unknown",
			(result, err) => {
			Protocol.CarDressUpsSetNeon.Response response = new Protocol.CarDressUpsSetNeon.Response();
			if(err == 0) {
				response.neonId = req.neonId;
				req.reference.myCar.possession.neon_id = req.neonId;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Copies the sticker flag from the request onto the current car on success.
	/// </summary>
	public void CarDressUpsSetSticker(Protocol.CarDressUpsSetSticker.Request req, AsyncCallback<Protocol.CarDressUpsSetSticker.Response> callback) {
		var request = new JsonSchema.Request.CarDressUpsSetSticker();
		request.remove_sticker = req.removeSticker;
		JsonRequest<JsonSchema.Request.CarDressUpsSetSticker, JsonSchema.Response.Empty>(request, "car_dress_ups/set_sticker",
			(result, err) => {
			Protocol.CarDressUpsSetSticker.Response response = new Protocol.CarDressUpsSetSticker.Response();
			if(err == 0) {
				response.removeSticker = req.removeSticker;
				req.reference.myCar.possession.remove_sticker = req.removeSticker;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The car-side slot is converted to the parts-side slot type before sending, so both free
	/// slots query the same Free category; the original carSlotType is echoed in the response.
	/// </summary>
	public void UserPartsGetSlotParts(Protocol.UserPartsGetSlotParts.Request req, AsyncCallback<Protocol.UserPartsGetSlotParts.Response> callback) {
		var request = new JsonSchema.Request.UserPartsGetSlotParts();
		request.parts_slot_type = (int)CarSlotTypeToPartsSlotType(req.carSlotType);
		JsonRequest<JsonSchema.Request.UserPartsGetSlotParts, JsonSchema.Response.UserPartsGetSlotParts>(request, "user_parts/get_slot_parts",
			(result, err) => {
			Protocol.UserPartsGetSlotParts.Response response = new Protocol.UserPartsGetSlotParts.Response();
			if(err == 0) {
				response.carSlotType = req.carSlotType;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Also refreshes coin on the reference, whose base record must exist here.
	/// </summary>
	public void UserPartsGetAllParts(Protocol.UserPartsGetAllParts.Request req, AsyncCallback<Protocol.UserPartsGetAllParts.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPartsGetAllParts>(request, "user_parts/get_all_parts",
			(result, err) => {
			Protocol.UserPartsGetAllParts.Response response = new Protocol.UserPartsGetAllParts.Response();
			if(err == 0) {
				req.reference.serverRawPlayerBase.coin = result.coin;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Sends the car slot as its raw integer value, without the conversion that
	/// UserPartsGetSlotParts applies. Every car in the reply is refreshed through SwapCar, and any
	/// car that is not held is ignored.
	/// </summary>
	public void UserPartsAttachParts(Protocol.UserPartsAttachParts.Request req, AsyncCallback<Protocol.UserPartsAttachParts.Response> callback) {
		var request = new JsonSchema.Request.UserPartsAttachParts();
		request.car_slot_type = (int)req.carSlotType;
		request.have_id = req.partsHaveId;
		JsonRequest<JsonSchema.Request.UserPartsAttachParts, JsonSchema.Response.UserPartsAttachParts>(request, "user_parts/attach_parts",
			(result, err) => {
			Protocol.UserPartsAttachParts.Response response = new Protocol.UserPartsAttachParts.Response();
			if(err == 0) {
				response.raw = result;
				foreach(JalvoDex.JsonSchema.Response.Car car in result.cars) {
					SwapCar(ref req.reference, car);
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The single car returned after detaching is refreshed through SwapCar.
	/// </summary>
	public void UserPartsDetachParts(Protocol.UserPartsDetachParts.Request req, AsyncCallback<Protocol.UserPartsDetachParts.Response> callback) {
		var request = new JsonSchema.Request.UserPartsDetachParts();
		request.have_id = req.partsHaveId;
		JsonRequest<JsonSchema.Request.UserPartsDetachParts, JsonSchema.Response.UserPartsDetachParts>(request, "user_parts/detach_parts",
			(result, err) => {
			Protocol.UserPartsDetachParts.Response response = new Protocol.UserPartsDetachParts.Response();
			if(err == 0) {
				response.raw = result;
				SwapCar(ref req.reference, result.car);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Coin and the current car are refreshed only when the reference and its base exist.
	/// AddUpdateHaveCar is called directly, without SwapCar's check that the car is already held.
	/// </summary>
	public void UserPartsPowerUp(Protocol.UserPartsPowerUp.Request req, AsyncCallback<Protocol.UserPartsPowerUp.Response> callback) {
		var request = new JsonSchema.Request.UserPartsPowerUp();
		request.base_parts_have_id = req.basePartsHaveId;
		request.material_parts_have_ids = req.materialPartsHaveIds;
		JsonRequest<JsonSchema.Request.UserPartsPowerUp, JsonSchema.Response.UserPartsPowerUp>(request, "user_parts/power_up_parts",
			(result, err) => {
			Protocol.UserPartsPowerUp.Response response = new Protocol.UserPartsPowerUp.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.coin = result.coin;
					req.reference.AddUpdateHaveCar(result.mycar);
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Posts to a user_items path and replaces the whole held-car list from the reply.
	/// </summary>
	public void UserPartsMaxTuningParts(Protocol.UserPartsMaxTuningParts.Request req, AsyncCallback<Protocol.UserPartsMaxTuningParts.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPartsMaxTuningParts>(request, "user_items/max_tuning_parts",
			(result, err) => {
			Protocol.UserPartsMaxTuningParts.Response response = new Protocol.UserPartsMaxTuningParts.Response();
			if(err == 0) {
				req.reference.ReplaceHaveCars(result.cars);
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The one car in the reply is refreshed through SwapCar.
	/// </summary>
	public void UserPartsAllDetachParts(Protocol.UserPartsAllDetachParts.Request req, AsyncCallback<Protocol.UserPartsAllDetachParts.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPartsAllDetachParts>(request, "user_items/all_detach_parts",
			(result, err) => {
			Protocol.UserPartsAllDetachParts.Response response = new Protocol.UserPartsAllDetachParts.Response();
			if(err == 0) {
				SwapCar(ref req.reference, result.car);
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Read-only ticket count, passed through in raw.
	/// </summary>
	public void UserItemsGetPartsActivateTicketNum(Protocol.UserItemsGetPartsActivateTicketNum.Request req, AsyncCallback<Protocol.UserItemsGetPartsActivateTicketNum.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPartsGetPartsActivateTicketNum>(request, "user_items/get_parts_activate_ticket_num",
			(result, err) => {
			Protocol.UserItemsGetPartsActivateTicketNum.Response response = new Protocol.UserItemsGetPartsActivateTicketNum.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	public void UserItemsPartsActivateTicket(Protocol.UserPartsUsePartsActivateTicket.Request req, AsyncCallback<Protocol.UserPartsUsePartsActivateTicket.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPartsUsePartsActivateTicket>(request, "user_items/use_parts_activate_ticket",
			(result, err) => {
			Protocol.UserPartsUsePartsActivateTicket.Response response = new Protocol.UserPartsUsePartsActivateTicket.Response();
			if(err == 0) {
				// The numeric status is cast straight onto the protocol enum, and the current car
				// in the reply is refreshed through SwapCar.
				response.status = (Protocol.UserPartsUsePartsActivateTicket.Response.Status)result.status;
				response.raw = result;
				SwapCar(ref req.reference, result.mycar);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// パーツ一覧を取得する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SalesGetPartsInfo(Protocol.SalesGetPartsInfo.Request req, AsyncCallback<Protocol.SalesGetPartsInfo.Response> callback) {
		// Refreshes coin along with the parts listing; the reference and its base record must be
		// present.
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.SalesGetPartsInfo>(request, "sales/sale_parts_info",
			(result, err) => {
				
			Protocol.SalesGetPartsInfo.Response response = new Protocol.SalesGetPartsInfo.Response();
			if(err == 0) {
				req.reference.serverRawPlayerBase.coin = result.coin;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// 車一覧を取得する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SalesGetCarInfo(Protocol.SalesGetCarInfo.Request req, AsyncCallback<Protocol.SalesGetCarInfo.Response> callback) {
		// Besides coin, the whole held-car list is replaced from the reply.
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.SalesGetCarInfo>(request, "sales/sale_cars_info",
			(result, err) => {
				
			Protocol.SalesGetCarInfo.Response response = new Protocol.SalesGetCarInfo.Response();
			if(err == 0) {
				req.reference.serverRawPlayerBase.coin = result.coin;
				req.reference.ReplaceHaveCars(result.cars);
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// パーツを売却する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SalesSaleParts(Protocol.SalesSaleParts.Request req, AsyncCallback<Protocol.SalesSaleParts.Response> callback) {
		// Sends the have ids as parts_have_ids; only coin is refreshed locally.
		var request = new JsonSchema.Request.SalesSaleParts();
		request.parts_have_ids = req.haveId;
		JsonRequest<JsonSchema.Request.SalesSaleParts, JsonSchema.Response.SalesSaleParts>(request, "sales/sale_parts",
			(result, err) => {
				Protocol.SalesSaleParts.Response response = new Protocol.SalesSaleParts.Response();
				if(err == 0) {
					req.reference.serverRawPlayerBase.coin = result.coin;
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// After a sale the whole held-car list is replaced from the reply instead of the sold ids
	/// being removed one by one; the sold ids are echoed as lostCarHaveId.
	/// </summary>
	public void SalesSaleCar(Protocol.SalesSaleCar.Request req, AsyncCallback<Protocol.SalesSaleCar.Response> callback) {
		var request = new JsonSchema.Request.SalesSaleCar();
		request.car_have_ids = req.haveId;
		JsonRequest<JsonSchema.Request.SalesSaleCar, JsonSchema.Response.SalesSaleCar>(request, "sales/sale_cars",
			(result, err) => {
				Protocol.SalesSaleCar.Response response = new Protocol.SalesSaleCar.Response();
				if(err == 0) {
					req.reference.serverRawPlayerBase.coin = result.coin;
					req.reference.ReplaceHaveCars(result.cars);
					response.lostCarHaveId = req.haveId;
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// Same shape as SalesSaleCar, but the refreshed balance is medal, not coin.
	/// </summary>
	public void SalesSaleMedalCars(Protocol.SalesSaleMedalCars.Request req, AsyncCallback<Protocol.SalesSaleMedalCars.Response> callback) {
		var request = new JsonSchema.Request.SalesSaleMedalCars();
		request.car_have_ids = req.carHaveIds;
		JsonRequest<JsonSchema.Request.SalesSaleMedalCars, JsonSchema.Response.SalesSaleMedalCars>(request, "sales/sale_medal_cars",
			(result, err) => {
				Protocol.SalesSaleMedalCars.Response response = new Protocol.SalesSaleMedalCars.Response();
				if(err == 0) {
					req.reference.serverRawPlayerBase.medal = result.medal;
					req.reference.ReplaceHaveCars(result.cars);
					response.lostCarHaveId = req.carHaveIds;
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// Refreshes the medal balance along with the listing.
	/// </summary>
	public void SalesGetBuyMedalCarInfo(Protocol.SalesGetBuyMedalCarInfo.Request req, AsyncCallback<Protocol.SalesGetBuyMedalCarInfo.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.SalesGetBuyMedalCarInfo>(request, "sales/get_buy_medal_car_info",
			(result, err) => {
				
				Protocol.SalesGetBuyMedalCarInfo.Response response = new Protocol.SalesGetBuyMedalCarInfo.Response();
				if(err == 0) {
					req.reference.serverRawPlayerBase.medal = result.medal;
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// A medal purchase updates medal and replaces the held cars from the reply.
	/// </summary>
	public void SalesBuyMedalCars(Protocol.SalesBuyMedalCars.Request req, AsyncCallback<Protocol.SalesBuyMedalCars.Response> callback) {
		var request = new JsonSchema.Request.SalesBuyMedalCars();
		request.car_ids = req.carIds;
		JsonRequest<JsonSchema.Request.SalesBuyMedalCars, JsonSchema.Response.SalesBuyMedalCars>(request, "sales/buy_medal_cars",
			(result, err) => {
				Protocol.SalesBuyMedalCars.Response response = new Protocol.SalesBuyMedalCars.Response();
				if(err == 0) {
					req.reference.serverRawPlayerBase.medal = result.medal;
					req.reference.ReplaceHaveCars(result.cars);
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}
	
	/// <summary>
	/// ガシャ一覧を取得する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void GashasGetGashasInfo(Protocol.GashasGetGashasInfo.Request req, AsyncCallback<Protocol.GashasGetGashasInfo.Response> callback) {

		// The reply is a loose dictionary. Gold is read only as an exact int and falls back to the
		// current value, so it stays unchanged when missing.
		JsonSchema.Request.Empty request = new JsonSchema.Request.Empty();
        JsonRequest<JsonSchema.Request.Empty, Dictionary<string, object>>(request, "gashas/get_gashas_info",
			(result, err) => {
				Protocol.GashasGetGashasInfo.Response response = new Protocol.GashasGetGashasInfo.Response();
				if(err == 0) {
					if(req.reference != null && req.reference.serverRawPlayerBase != null) {
                        TryGetValue<int>(result, "gold", out req.reference.serverRawPlayerBase.gold, 
						    req.reference.serverRawPlayerBase.gold);
					}
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// ガシャ情報を取得する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void GashasGetGashaInfo(Protocol.GashasGetGashaInfo.Request req, AsyncCallback<Protocol.GashasGetGashaInfo.Response> callback) {
        var request = new JsonSchema.Request.GashasGetGashaInfo();
        request.gasha_id = req.gashaId;
        JsonRequest<JsonSchema.Request.GashasGetGashaInfo, Dictionary<string, object>>(request, "gashas/get_gasha_info",
			(result, err) => {
                Protocol.GashasGetGashaInfo.Response response = new Protocol.GashasGetGashaInfo.Response();
				if(err == 0) {
					// Each field falls back to its own current value, so a missing key leaves that
					// field at its initial value instead of failing.
					TryGetValue<int>(result, "payment_no", out response.paymentNo, response.paymentNo);
					TryGetValue<bool>(result, "free_flag", out response.freeFlag, response.freeFlag);
					TryGetValue<int>(result, "gasha_id", out response.gashaId, response.gashaId);
					TryGetValue<int>(result, "gasha_type", out response.gashaType, response.gashaType);
                    response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}
	
	/// <summary>
	/// ガシャを引く
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void GashasTakeGasha(Protocol.GashasTakeGasha.Request req, AsyncCallback<Protocol.GashasTakeGasha.Response> callback) {
		// Sends gasha id, payment number, draw count and free flag; the reply is read as a loose
		// dictionary.
		var request = new JsonSchema.Request.GashasTakeGasha();
		request.gasha_id = req.gashaId;
		request.payment_no = req.paymentNo;
		request.take_num = req.takeNum;
		request.free_flag = req.freeFlag;
		
		JsonRequest<JsonSchema.Request.GashasTakeGasha, Dictionary<string, object>>(request, "gashas/take_gasha",
			(result, err) => {
			Protocol.GashasTakeGasha.Response response = new Protocol.GashasTakeGasha.Response();
			if(err == 0) {
                if(result.ContainsKey("gold")) {
					// The cast needs the boxed value to be an int; see JsonRequest for what
					// happens when a callback throws.
					req.reference.serverRawPlayerBase.gold = (int)result["gold"];
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Rate information is passed back untyped in raw.
	/// </summary>
	public void GashasGetObjectsRateInfo(Protocol.GashasGetObjectsRateInfo.Request req, AsyncCallback<Protocol.GashasGetObjectsRateInfo.Response> callback) {
		var request = new JsonSchema.Request.GashasGetObjectsRateInfo();
		request.gasha_id = req.gashaId;
		JsonRequest<JsonSchema.Request.GashasGetObjectsRateInfo, object>(request, "gashas/get_objects_rate_info",
			(result, err) => {
			Protocol.GashasGetObjectsRateInfo.Response response = new Protocol.GashasGetObjectsRateInfo.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Same flow as GashasTakeGasha without the free flag, with the same int rule for gold.
	/// </summary>
	public void GashasTakeGoldGasha2(Protocol.GashasTakeGoldGasha2.Request req, AsyncCallback<Protocol.GashasTakeGoldGasha2.Response> callback) {
		var request = new JsonSchema.Request.GashasTakeGoldGasha2();
		request.gasha_id = req.gashaId;
		request.payment_no = req.paymentNo;
		request.take_num = req.takeNum;
		JsonRequest<JsonSchema.Request.GashasTakeGoldGasha2, Dictionary<string, object>>(request, "gashas/take_gold_gasha2",
			(result, err) => {
			Protocol.GashasTakeGoldGasha2.Response response = new Protocol.GashasTakeGoldGasha2.Response();
			if(err == 0) {
				if(result.ContainsKey("gold")) {
					req.reference.serverRawPlayerBase.gold = (int)result["gold"];
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// パーツショップ一覧取得
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void ShopsItemsInfo(Protocol.ShopsItemsInfo.Request req, AsyncCallback<Protocol.ShopsItemsInfo.Response> callback) {

		// Unlike GashasGetGashasInfo, the gold default here is 0, so a reply without an int gold
		// sets the reference's gold to 0; payment_no likewise defaults to 0.
		JsonSchema.Request.Empty request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, Dictionary<string, object>>(request, "shops/get_items_info",
			(result, err) => {
			Protocol.ShopsItemsInfo.Response response = new Protocol.ShopsItemsInfo.Response();
			if(err == 0) {
				if(req.reference != null) {
					TryGetValue<int>(result, "gold",       out req.reference.serverRawPlayerBase.gold, 0);
				}
				TryGetValue<int>(result, "payment_no", out response.payment_no, 0);
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// パーツショップ商品購入（ゴールド支払い）
	/// 
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void ShopsItemBuy2(Protocol.ShopsBuyItem2.Request req, AsyncCallback<Protocol.ShopsBuyItem2.Response> callback) {

		// The reply is decoded but not read; the callback gets an empty response, and err alone
		// carries the outcome.
		var request = new JsonSchema.Request.ShopsBuyItem2();
		request.payment_no = req.paymentNo;
		request.shop_item_pack_id = req.shopItemPackId;
		JsonRequest<JsonSchema.Request.ShopsBuyItem2, JsonSchema.Response.ShopsBuyItem2>(request, "shops/buy_item2",
			(result, err) => {
			Protocol.ShopsBuyItem2.Response response = new Protocol.ShopsBuyItem2.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}


	/// <summary>
	/// ゴールドショップ一覧取得
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void ShopsGetGoldsInfo(Protocol.ShopsGetGoldsInfo.Request req, AsyncCallback<Protocol.ShopsGetGoldsInfo.Response> callback) {
		// Sends the birthday and collects the product ids of the gold packs in server order, one
		// per entry of golds.
		var request = new JsonSchema.Request.ShopsGetGoldsInfo();
		request.birthday = req.birthday;
		JsonRequest<JsonSchema.Request.ShopsGetGoldsInfo, JsonSchema.Response.ShopsGetGoldsInfo>(request, "shops/get_golds_info",
			(result, err) => {
			Protocol.ShopsGetGoldsInfo.Response response = new Protocol.ShopsGetGoldsInfo.Response();
			if(err == 0) {
				response.raw = result;
				response.productId = new string[result.golds.Length];
				for(int i=0; i<response.productId.Length; ++i) {
					response.productId[i] = result.golds[i].product_id;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// ゴールドショップ商品購入前情報設定
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void ShopsBeforeBuyGold(Protocol.ShopsBeforeBuyGold.Request req, AsyncCallback<Protocol.ShopsBeforeBuyGold.Response> callback) {
		// Returns the server's payload string, or null when it is absent or not a string, together
		// with the requested product id.
		var request = new JsonSchema.Request.ShopsBeforeBuyGold();
		request.product_id = req.productId;
		JsonRequest<JsonSchema.Request.ShopsBeforeBuyGold, Dictionary<string, object>>(request, "shops/before_buy_gold",
			(result, err) => {
			Protocol.ShopsBeforeBuyGold.Response response = new Protocol.ShopsBeforeBuyGold.Response();
			if(err == 0) {
				TryGetValue<string>(result, "payload", out response.payload, null);
				response.productId = req.productId;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Sends the product, both receipt fields and the price data. The reply's verify_id, verify_key
	/// and request_id are the values that ShopsVerifyBuyGold's request carries; currency and unit
	/// price are echoed from the request.
	/// </summary>
	public void ShopsBuyGold(Protocol.ShopsBuyGold.Request req, AsyncCallback<Protocol.ShopsBuyGold.Response> callback) {
		var request = new JsonSchema.Request.ShopsBuyGold();
		request.product_id = req.productId;
		request.receipt_data = req.receipt;
		request.receipt_data2 = req.receipt2;
		request.currency = req.currency;
		request.unit_price = req.unitPrice;
		JsonRequest<JsonSchema.Request.ShopsBuyGold, JsonSchema.Response.ShopsBuyGold>(request, "shops/buy_gold",
			(result, err) => {
			Protocol.ShopsBuyGold.Response response = new Protocol.ShopsBuyGold.Response();
			if(err == 0) {
				response.productId = req.productId;
				response.verify_id = result.verify_id;
				response.verify_key = result.verify_key;
				response.requestId = result.request_id;
				response.currency = req.currency;
				response.unitPrice = req.unitPrice;
				response.raw = result;
			}
			
			if(callback != null) {
				callback(response, err);
			}
		});
		
	}
	
	
	/// <summary>
	/// Copies the result, error code, bought gold and follow-up request id from the reply.
	/// </summary>
	public void ShopsVerifyBuyGold(Protocol.ShopsVerifyBuyGold.Request req, AsyncCallback<Protocol.ShopsVerifyBuyGold.Response> callback) {
		var request = new JsonSchema.Request.ShopsVerifyBuyGold();
		request.product_id = req.product_id;
		request.verify_id = req.verify_id;
		request.verify_key = req.verify_key;
		request.request_id = req.requestId;
		request.currency = req.currency;
		request.unit_price = req.unitPrice;
		JsonRequest<JsonSchema.Request.ShopsVerifyBuyGold, JsonSchema.Response.ShopsVerifyBuyGold>(request, "shops/verify_buy_gold",
			(result, err) => {
			Protocol.ShopsVerifyBuyGold.Response response = new Protocol.ShopsVerifyBuyGold.Response();
			if(err == 0) {
				response.result = (Protocol.ShopsVerifyBuyGold.Response.Result)result.result;
				// Gold on the reference is replaced only for a Success result; any other result
				// leaves it as it was.
				if(response.result == Protocol.ShopsVerifyBuyGold.Response.Result.Success && req.reference != null) {
					req.reference.serverRawPlayerBase.gold = result.gold;
				}
				response.errorCode = (Protocol.ShopsVerifyBuyGold.Response.ErrorCode)result.error_code;
				response.buyGold = result.buy_gold;
				response.afterRequestId = result.after_request_id;
				response.raw = result;
				// On Success the purchase is reported to the advertise service as one unit of
				// product_id, with the request's currency and unit price and the reply's buy_jpy.
				if(response.result == Protocol.ShopsVerifyBuyGold.Response.Result.Success) {
					// 課金成功
					GARRIREXRacing.service.advertiseService.SentPayment(req.product_id, 1, req.currency, req.unitPrice, result.buy_jpy);
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Final step, keyed by request id; only the numeric result is cast and returned.
	/// </summary>
	public void ShopsAfterVerifyBuyGold(Protocol.ShopsAfterVerifyBuyGold.Request req, AsyncCallback<Protocol.ShopsAfterVerifyBuyGold.Response> callback) {
		
		var request = new JsonSchema.Request.ShopsAfterVerifyBuyGold();
		request.request_id = req.requestId;
		JsonRequest<JsonSchema.Request.ShopsAfterVerifyBuyGold, JsonSchema.Response.ShopsAfterVerifyBuyGold>(request, "shops/verify_after_buy_gold",
			(result, err) => {
			Protocol.ShopsAfterVerifyBuyGold.Response response = new Protocol.ShopsAfterVerifyBuyGold.Response();
			if(err == 0) {
				response.result = (Protocol.ShopsAfterVerifyBuyGold.Response.Result)result.result;
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	
	
	/// <summary>
	/// プレゼント一覧を取得する
	/// 
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void UserPresentsGetPresentsInfo(Protocol.UserPresentsGetPresentsInfo.Request req, AsyncCallback<Protocol.UserPresentsGetPresentsInfo.Response> callback) {
		var request = new JsonSchema.Request.UserPresentsGetPresentsInfo();
		
		// The category enum is translated to fixed integers: All 0, Car 1, Parts 2, Item 3. Any
		// other value falls back to 0, the same as All.
		switch(req.category) {
			case PlayerDataScript.UserPresentsCategory.All:
				request.category = 0;
				break;
			case PlayerDataScript.UserPresentsCategory.Car:
				request.category = 1;
				break;
			case PlayerDataScript.UserPresentsCategory.Parts:
				request.category = 2;
				break;
			case PlayerDataScript.UserPresentsCategory.Item:
				request.category = 3;
				break;
			default:
				request.category = 0;
				break;
		}
		
		JsonRequest<JsonSchema.Request.UserPresentsGetPresentsInfo, JsonSchema.Response.UserPresentsGetPresentsInfo>(request, "user_presents/get_presents_info",
			(result, err) => {
			Protocol.UserPresentsGetPresentsInfo.Response response = new Protocol.UserPresentsGetPresentsInfo.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// プレゼントを受け取る
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void UserPresentsReceive(Protocol.UserPresentsReceive.Request req, AsyncCallback<Protocol.UserPresentsReceive.Response> callback) {
		// Coin is refreshed only when both the reference and its base record exist.
		var request = new JsonSchema.Request.UserPresentsReceive();
		request.present_no = req.presentNo;
		JsonRequest<JsonSchema.Request.UserPresentsReceive, JsonSchema.Response.UserPresentsReceive>(request, "user_presents/receive",
			(result, err) => {
			Protocol.UserPresentsReceive.Response response = new Protocol.UserPresentsReceive.Response();
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.coin = result.coin;
			    }
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
			
		});
	}
	
	/// <summary>
	/// プレゼント受け取り状況を取得する
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void UserPresentsGetReceivedInfo(Protocol.UserPresentsGetReceivedInfo.Request req, AsyncCallback<Protocol.UserPresentsGetReceivedInfo.Response> callback) {
		// Read-only status, passed through in raw.
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.UserPresentsGetReceivedInfo>(request, "user_presents/get_received_info",
			(result, err) => {
				Protocol.UserPresentsGetReceivedInfo.Response response = new Protocol.UserPresentsGetReceivedInfo.Response();
				if(err == 0) {
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
				
			});
	}
	
	/// <summary>
	/// 全ステージ情報を取得する
	/// </summary>
	/// <returns>
	/// The missions get stages info.
	/// </returns>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// コールバック.
	/// </param>
	public void StoryMissionsGetStagesInfo(Protocol.GetStoryMissionStagesInfo.Request req, AsyncCallback<Protocol.GetStoryMissionStagesInfo.Response> callback) {
		// The protocol request is sent unmapped; current_info must be present in the reply because
		// its world_id is read without a check.
		JsonRequest<Protocol.GetStoryMissionStagesInfo.Request, JsonSchema.Response.StoryMissionStages>(req, "story_missions/get_stages_info",
			(result, err) => {
				Protocol.GetStoryMissionStagesInfo.Response response = new Protocol.GetStoryMissionStagesInfo.Response();
				if(err == 0) {
					response.currentWorldId = result.current_info.world_id;
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// ストーリーミッションの一覧を取得する
	/// </summary>
	/// <returns>
	/// The missions get missions info.
	/// </returns>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void StoryMissionsGetMissionsInfo(Protocol.GetStoryMissionMissionsInfo.Request req, AsyncCallback<Protocol.GetStoryMissionMissionsInfo.Response> callback) {
		// The protocol request is sent unmapped, and the reply comes back as a loose dictionary in
		// raw.
		JsonRequest<Protocol.GetStoryMissionMissionsInfo.Request, Dictionary<string, object>>(req, "story_missions/get_missions_info",
			(result, err) => {
				Protocol.GetStoryMissionMissionsInfo.Response response = new Protocol.GetStoryMissionMissionsInfo.Response();
				if(err == 0) {
					response.raw = result;
				}
				if(callback != null) {
					callback(response, err);
				}
			});
	}

	/// <summary>
	/// レースの準備リクエストを行う
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void StoryMissionsReady(Protocol.StoryMissionReady.Request req, AsyncCallback<Protocol.StoryMissionReady.Response> callback) {
		// Posts the protocol request unmapped, copies status and gasoline, and builds the race
		// setup through ConvertReadyToNextRaceParameter, which returns null unless status is 0.
		JsonRequest<Protocol.StoryMissionReady.Request, JsonSchema.Response.RaceReady>(req, "races/story_mission_ready2",
			(result, err) => {
			Protocol.StoryMissionReady.Response response = new Protocol.StoryMissionReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);

				// handleTouch is forced on only for world 0, stage 2 and missions up to 6; mission
				// 4 there sets it, while mission 7 or stage 3 does not. The null check covers a
				// nonzero status.
				if(response.nextRaceParameter != null && req.world_id==0 && req.stage_id==2 && req.mission_id<=6 ) {
					response.nextRaceParameter.handleTouch = true;

				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Storys the missions start.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void StoryMissionsStart(Protocol.StoryMissionsStart.Request req, AsyncCallback<Protocol.StoryMissionsStart.Response> callback) {
		// Starting a race only refreshes gasoline on the reference; the callback always gets an
		// empty response.
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/story_mission_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.StoryMissionsStart.Response response = new Protocol.StoryMissionsStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Storys the missions result.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void StoryMissionsResult(Protocol.StoryMissionsResult.Request req, AsyncCallback<Protocol.StoryMissionsResult.Response> callback) {
		JsonRequest<Protocol.StoryMissionsResult.Request, Dictionary<string, object>>(req, "races/story_mission_result",
			(result, err) => {
			Protocol.StoryMissionsResult.Response response = new Protocol.StoryMissionsResult.Response();
			if(err == 0) {
				if(!result.ContainsKey("is_win")) {
					// When the server leaves out is_win, the request's own is_win is added to the
					// raw dictionary, so consumers always find the key.
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Weeks the mission ready.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void WeekMissionReady(Protocol.WeekMissionReady.Request req, AsyncCallback<Protocol.WeekMissionReady.Response> callback) {
		// Sends week index, day of week, difficulty, mission and revenge count; unlike the story
		// variant, no handleTouch override is applied.
		var request = new JsonSchema.Request.WeekMissionReady();
		request.week_index = req.weekIndex;
		request.day_of_week = req.dayOfWeek;
		request.difficulty = req.difficulty;
		request.mission_id = req.missionId;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.WeekMissionReady, JsonSchema.Response.RaceReady>(request, "races/week_mission_ready2",
			(result, err) => {
			Protocol.WeekMissionReady.Response response = new Protocol.WeekMissionReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Weeks the mission start.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void WeekMissionStart(Protocol.WeekMissionStart.Request req, AsyncCallback<Protocol.WeekMissionStart.Response> callback) {
		// Same as StoryMissionsStart against the week endpoint: only gasoline is refreshed.
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/week_mission_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.WeekMissionStart.Response response = new Protocol.WeekMissionStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Weeks the mission result.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void WeekMissionResult(Protocol.WeekMissionResult.Request req, AsyncCallback<Protocol.WeekMissionResult.Response> callback) {
		JsonRequest<Protocol.WeekMissionResult.Request, Dictionary<string, object>>(req, "races/week_mission_result",
			(result, err) => {
			Protocol.WeekMissionResult.Response response = new Protocol.WeekMissionResult.Response();
			if(err == 0) {
				if(!result.ContainsKey("is_win")) {
					// Same rule as the other result calls: the request's is_win fills in a missing
					// key.
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Makers the mission ready.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void MakerMissionReady(Protocol.MakerMissionReady.Request req, AsyncCallback<Protocol.MakerMissionReady.Response> callback) {
		// Sends maker id, mission and revenge count, then converts the ready reply like the other
		// ready calls.
		var request = new JsonSchema.Request.MakerMissionReady();
		request.maker_id = req.makerId;
		request.mission_id = req.missionId;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.MakerMissionReady, JsonSchema.Response.RaceReady>(request, "races/maker_mission_ready2",
			(result, err) => {
			Protocol.MakerMissionReady.Response response = new Protocol.MakerMissionReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Makers the mission start.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void MakerMissionStart(Protocol.MakerMissionStart.Request req, AsyncCallback<Protocol.MakerMissionStart.Response> callback) {
		// Only gasoline is refreshed, and the callback gets an empty response.
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/maker_mission_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.MakerMissionStart.Response response = new Protocol.MakerMissionStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Makers the mission result.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void MakerMissionResult(Protocol.MakerMissionResult.Request req, AsyncCallback<Protocol.MakerMissionResult.Response> callback) {
		JsonRequest<Protocol.MakerMissionResult.Request, Dictionary<string, object>>(req, "races/maker_mission_result",
			(result, err) => {
			Protocol.MakerMissionResult.Response response = new Protocol.MakerMissionResult.Response();
			if(err == 0) {
				if(!result.ContainsKey("is_win")) {
					// A missing is_win is filled in from the request.
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Storys the missions ready.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SystemMissionReady(Protocol.SystemMissionReady.Request req, AsyncCallback<Protocol.SystemMissionReady.Response> callback) {
		// Sends system kind id, mission and revenge count; the reply is handled like the other
		// ready calls.
		var request = new JsonSchema.Request.SystemMissionReady();
		request.system_kind_id = req.systemKindId;
		request.mission_id = req.missionId;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.SystemMissionReady, JsonSchema.Response.RaceReady>(request, "races/system_mission_ready2",
			(result, err) => {
			Protocol.SystemMissionReady.Response response = new Protocol.SystemMissionReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Storys the missions start.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SystemMissionStart(Protocol.SystemMissionStart.Request req, AsyncCallback<Protocol.SystemMissionStart.Response> callback) {
		// Only gasoline is refreshed, and the callback gets an empty response.
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/system_mission_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.SystemMissionStart.Response response = new Protocol.SystemMissionStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Storys the missions result.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void SystemMissionResult(Protocol.SystemMissionResult.Request req, AsyncCallback<Protocol.SystemMissionResult.Response> callback) {
		JsonRequest<Protocol.SystemMissionResult.Request, Dictionary<string, object>>(req, "races/system_mission_result",
			(result, err) => {
			Protocol.SystemMissionResult.Response response = new Protocol.SystemMissionResult.Response();
			if(err == 0) {
				if(!result.ContainsKey("is_win")) {
					// A missing is_win is filled in from the request.
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Opponent list for the player-versus-player mode, passed back untyped in raw.
	/// </summary>
	public void VsBattleSelect(Protocol.VsBattleSelect.Request req, AsyncCallback<Protocol.VsBattleSelect.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, object>(request, "pvp_battle/target_user_list",
			(result, err) => {
			Protocol.VsBattleSelect.Response response = new Protocol.VsBattleSelect.Response();
			if(err == 0) {
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// The opponent's user id, car id and rp go out as target fields; the rest matches the other
	/// ready calls.
	/// </summary>
	public void VsBattleReady(Protocol.VsBattleReady.Request req, AsyncCallback<Protocol.VsBattleReady.Response> callback) {
		var request = new JsonSchema.Request.VsBattleReady();
		request.target_user_id = req.user_id;
		request.target_mst_car_id = req.targetMstCarId;
		request.target_rp = req.targetRp;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.VsBattleReady, JsonSchema.Response.RaceReady>(request, "races/pvp_battle_ready2",
			(result, err) => {
			Protocol.VsBattleReady.Response response = new Protocol.VsBattleReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Only gasoline is refreshed, and the callback gets an empty response.
	/// </summary>
	public void VsBattleStart(Protocol.VsBattleStart.Request req, AsyncCallback<Protocol.VsBattleStart.Response> callback) {
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/pvp_battle_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.VsBattleStart.Response response = new Protocol.VsBattleStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	public void VsBattleResult(Protocol.VsBattleResult.Request req, AsyncCallback<Protocol.VsBattleResult.Response> callback) {
		JsonRequest<Protocol.VsBattleResult.Request, Dictionary<string, object>>(req, "races/pvp_battle_result",
			(result, err) => {
			Protocol.VsBattleResult.Response response = new Protocol.VsBattleResult.Response();
			if(err == 0) {
				// A missing is_win is filled in from the request.
				if(!result.ContainsKey("is_win")) {
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Same request shape as VsBattleReady, sent to the challenge endpoint.
	/// </summary>
	public void ChallengeBattleReady(Protocol.ChallengeBattleReady.Request req, AsyncCallback<Protocol.ChallengeBattleReady.Response> callback) {
		var request = new JsonSchema.Request.ChallengeBattleReady();
		request.target_user_id = req.user_id;
		request.target_mst_car_id = req.targetMstCarId;
		request.target_rp = req.targetRp;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.ChallengeBattleReady, JsonSchema.Response.RaceReady>(request, "races/challenge_battle_ready2",
			(result, err) => {
			Protocol.ChallengeBattleReady.Response response = new Protocol.ChallengeBattleReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Only gasoline is refreshed, and the callback gets an empty response.
	/// </summary>
	public void ChallengeBattleStart(Protocol.ChallengeBattleStart.Request req, AsyncCallback<Protocol.ChallengeBattleStart.Response> callback) {
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/challenge_battle_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.ChallengeBattleStart.Response response = new Protocol.ChallengeBattleStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	public void ChallengeBattleResult(Protocol.ChallengeBattleResult.Request req, AsyncCallback<Protocol.ChallengeBattleResult.Response> callback) {
		JsonRequest<Protocol.ChallengeBattleResult.Request, Dictionary<string, object>>(req, "races/challenge_battle_result",
			(result, err) => {
			Protocol.ChallengeBattleResult.Response response = new Protocol.ChallengeBattleResult.Response();
			if(err == 0) {
				// A missing is_win is filled in from the request.
				if(!result.ContainsKey("is_win")) {
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Sends the npc id and revenge count; the reply is converted like the other ready calls.
	/// </summary>
	public void NpcBattleReady(Protocol.NpcBattleReady.Request req, AsyncCallback<Protocol.NpcBattleReady.Response> callback) {
		var request = new JsonSchema.Request.NpcBattleReady();
		request.npc_id = req.npcId;
		request.revenge_num = req.revengeNum;
		JsonRequest<JsonSchema.Request.NpcBattleReady, JsonSchema.Response.RaceReady>(request, "races/npc_battle_ready2",
			(result, err) => {
			Protocol.NpcBattleReady.Response response = new Protocol.NpcBattleReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Only gasoline is refreshed, and the callback gets an empty response.
	/// </summary>
	public void NpcBattleStart(Protocol.NpcBattleStart.Request req, AsyncCallback<Protocol.NpcBattleStart.Response> callback) {
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, "races/npc_battle_start",
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.NpcBattleStart.Response response = new Protocol.NpcBattleStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	public void NpcBattleResult(Protocol.NpcBattleResult.Request req, AsyncCallback<Protocol.NpcBattleResult.Response> callback) {
		JsonRequest<Protocol.NpcBattleResult.Request, Dictionary<string, object>>(req, "races/npc_battle_result",
			(result, err) => {
			Protocol.NpcBattleResult.Response response = new Protocol.NpcBattleResult.Response();
			if(err == 0) {
				// A missing is_win is filled in from the request.
				if(!result.ContainsKey("is_win")) {
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Generic ready call: the caller supplies the endpoint through apiName and the message as a
	/// raw parameter dictionary.
	/// </summary>
	public void RaceReady(Protocol.RaceReady.Request req, AsyncCallback<Protocol.RaceReady.Response> callback) {
		JsonRequest<IDictionary<string, object>, JsonSchema.Response.RaceReady>(req.parameters, req.apiName,
			(result, err) => {
			Protocol.RaceReady.Response response = new Protocol.RaceReady.Response();
			if(err == 0) {
				response.status = result.status;
				response.gasoline = result.gasoline;
				response.nextRaceParameter = ConvertReadyToNextRaceParameter(result);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Generic start call; the endpoint comes from apiName, and only gasoline is refreshed.
	/// </summary>
	public void RaceStart(Protocol.RaceStart.Request req, AsyncCallback<Protocol.RaceStart.Response> callback) {
		var request = new JsonSchema.Request.RaceStart();
		request.race_id = req.raceId;
		request.broken_ghost_data = req.brokenGhostData;
		JsonRequest<JsonSchema.Request.RaceStart, JsonSchema.Response.RaceStart>(request, req.apiName,
			(result, err) => {
			if(err == 0) {
				if(req.reference != null && req.reference.serverRawPlayerBase != null) {
					req.reference.serverRawPlayerBase.gasoline = result.gasoline;
				}
			}
			Protocol.RaceStart.Response response = new Protocol.RaceStart.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Generic result call with the same is_win fill-in rule as the fixed endpoints.
	/// </summary>
	public void RaceResult(Protocol.RaceResult.Request req, AsyncCallback<Protocol.RaceResult.Response> callback) {
		JsonRequest<Protocol.RaceResult.Request, Dictionary<string, object>>(req, req.apiName,
			(result, err) => {
			Protocol.RaceResult.Response response = new Protocol.RaceResult.Response();
			if(err == 0) {
				if(!result.ContainsKey("is_win")) {
					result.Add("is_win", req.is_win);
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Turns a query-style string into an API call: the part before ? is the endpoint path, the
	/// part after it becomes the message dictionary, and the reply is returned as JSON text.
	/// </summary>
	public void ViewApiCall(Protocol.ViewApiCall.Request req, AsyncCallback<Protocol.ViewApiCall.Response> callback) {
		Dictionary<string, object> request = new Dictionary<string, object>();
		string urlStr = req.urlQuery;
		string[] urlSplit = urlStr.Split('?');
		// More than one ? fails the call at once with ViewApiCallSerializeFailed, and no request
		// is sent.
		if(urlSplit.Length > 2 || urlSplit.Length == 0) {
			if(callback != null) {
				callback(null, AsyncRequestError.ViewApiCallSerializeFailed);
			}
			return;
		}
		string urlApi = urlSplit[0];
		
		
		if(urlSplit.Length >= 2) {
			string[] param = urlSplit[1].Split('&');
			try{
				foreach(string urlParam in param) {
					// A pair must split into exactly two parts on =, so a=b=c or a bare name with
					// no = is skipped without error. Key and value are percent-decoded before
					// typing.
					string[] keyValue = urlParam.Split('=');
					if(keyValue.Length == 2) {
						string key = Uri.UnescapeDataString(keyValue[0]);
						var t = Uri.UnescapeDataString(keyValue[1]);
						// Values are typed by shape: an empty value stays an empty string, a
						// double-quoted value loses its quotes and stays a string, true and false
						// become bools, anything containing a dot is parsed as a double, and
						// everything else as an int. For example, id=12&rate=1.5&name=%22x%22
						// gives 12, 1.5 and "x".
						if(t.Length == 0){
							request.Add(key, t);
						} else if(t.Length > 1 && t[0] == '"' && t[t.Length-1] == '"'){
							t = t.Remove(t.Length-1, 1); t = t.Remove(0, 1);
							request.Add(key, t);
						} else if(t == "true" || t == "false") {
							bool b = Boolean.Parse(t);
							request.Add(key, b);
						} else if(t.IndexOf('.') >= 0) {
							double d = Double.Parse(t);
							request.Add(key, d);
						} else {
							// An unquoted word such as abc reaches Int32.Parse and throws, and a
							// repeated key makes Dictionary.Add throw; either failure aborts the
							// whole call with ViewApiCallSerializeFailed.
							int i = Int32.Parse(t);
							request.Add(key, i);
						}
					}
				}
				
			} catch(Exception){
				if(callback != null) {
					callback(null, AsyncRequestError.ViewApiCallSerializeFailed);
				}
				return;
			}
		}
		// urlApi is used as the endpoint path exactly as given and appended to baseUrl like any
		// fixed path.
		JsonRequest<Dictionary<string, object>, Dictionary<string, object>>(request, urlApi,
			(result, err) => {
			Protocol.ViewApiCall.Response r = new Protocol.ViewApiCall.Response();
			if(err == 0) {
				try {
					// The reply dictionary is re-serialized for the caller; a failure here is
					// reported with the GetStoryMissionMissionsInfoSerializeFailed code.
					r.responseJson = JsonHelper.Serialize(result);
				} catch {
					err = AsyncRequestError.GetStoryMissionMissionsInfoSerializeFailed;
				}
			}
			if(callback != null) {
				callback(r, err);
			}
		});
	}
	
	
	/// <summary>
	/// 初期アバターの取得
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void TutorialGetInitAvatar(Protocol.TutorialGetInitAvatar.Request req, AsyncCallback<Protocol.TutorialGetInitAvatar.Response> callback) {
		// Each tutorial call stores the server's tutorial_phase on the reference when one is
		// given, so the local phase follows the server after every step.
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialGetInitAvatar>(request, "tutorial/get_init_avatar",
			(result, err) => {
			Protocol.TutorialGetInitAvatar.Response response = new Protocol.TutorialGetInitAvatar.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// 初期アバターの選択
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void TutorialSelectInitAvatar(Protocol.TutorialSelectInitAvatar.Request req, AsyncCallback<Protocol.TutorialSelectInitAvatar.Response> callback) {
		// Sends the chosen avatar id; the phase is updated from the reply.
		var request = new JsonSchema.Request.TutorialSelectInitAvatar();
		request.avatar_id = req.avatarId;
		JsonRequest<JsonSchema.Request.TutorialSelectInitAvatar, JsonSchema.Response.TutorialSelectInitAvatar>(request, "tutorial/select_init_avatar",
			(result, err) => {
			Protocol.TutorialSelectInitAvatar.Response response = new Protocol.TutorialSelectInitAvatar.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// The phase is updated from the reply when a reference is given.
	/// </summary>
	public void TutorialGetInitCar(Protocol.TutorialGetInitCar.Request req, AsyncCallback<Protocol.TutorialGetInitCar.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialGetInitCar>(request, "tutorial/get_init_car",
			(result, err) => {
			Protocol.TutorialGetInitCar.Response response = new Protocol.TutorialGetInitCar.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Sends the chosen car id; the phase is updated from the reply.
	/// </summary>
	public void TutorialSelectInitCar(Protocol.TutorialSelectInitCar.Request req, AsyncCallback<Protocol.TutorialSelectInitCar.Response> callback) {
		var request = new JsonSchema.Request.TutorialSelectInitCar();
		request.car_id = req.carId;
		JsonRequest<JsonSchema.Request.TutorialSelectInitCar, JsonSchema.Response.TutorialSelectInitCar>(request, "tutorial/select_init_car",
			(result, err) => {
			Protocol.TutorialSelectInitCar.Response response = new Protocol.TutorialSelectInitCar.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// The phase is updated from the reply when a reference is given.
	/// </summary>
	public void TutorialRaceEnd(Protocol.TutorialRaceEnd.Request req, AsyncCallback<Protocol.TutorialRaceEnd.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialRaceEnd>(request, "tutorial/race_end",
			(result, err) => {
			Protocol.TutorialRaceEnd.Response response = new Protocol.TutorialRaceEnd.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// The phase is updated from the reply when a reference is given.
	/// </summary>
	public void TutorialTakeGasha(Protocol.TutorialTakeGasha.Request req, AsyncCallback<Protocol.TutorialTakeGasha.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialTakeGasha>(request, "tutorial/take_gasha",
			(result, err) => {
			Protocol.TutorialTakeGasha.Response response = new Protocol.TutorialTakeGasha.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The reply is a loose dictionary, and tutorial_phase is unboxed with a direct int cast, so it
	/// must be a boxed int when present.
	/// </summary>
	public void TutorialGetGashaObtainInfo(Protocol.TutorialGetGashaObtainInfo.Request req, AsyncCallback<Protocol.TutorialGetGashaObtainInfo.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, Dictionary<string, object>>(request, "tutorial/get_gasha_obtain_info",
			(result, err) => {
			Protocol.TutorialGetGashaObtainInfo.Response response = new Protocol.TutorialGetGashaObtainInfo.Response();
			if(err == 0) {
				response.raw = result;
				if(result.ContainsKey("tutorial_phase") && req.reference != null) {
					req.reference.tutorialPhase = (int)result["tutorial_phase"];
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The phase is updated from the reply when a reference is given.
	/// </summary>
	public void TutorialTutorialEnd(Protocol.TutorialTutorialEnd.Request req, AsyncCallback<Protocol.TutorialTutorialEnd.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialTutorialEnd>(request, "tutorial/tutorial_end",
			(result, err) => {
			Protocol.TutorialTutorialEnd.Response response = new Protocol.TutorialTutorialEnd.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// The phase is updated from the reply when a reference is given.
	/// </summary>
	public void TutorialRookieEnd(Protocol.TutorialRookieEnd.Request req, AsyncCallback<Protocol.TutorialRookieEnd.Response> callback) {
		var request = new JsonSchema.Request.Empty();
		JsonRequest<JsonSchema.Request.Empty, JsonSchema.Response.TutorialRookieEnd>(request, "tutorial/rookie_end",
			(result, err) => {
			Protocol.TutorialRookieEnd.Response response = new Protocol.TutorialRookieEnd.Response();
			if(err == 0) {
				response.raw = result;
				if(req.reference != null) {
					req.reference.tutorialPhase = result.tutorial_phase;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	public void AvatarsSelectAvatar(Protocol.AvatarsSelectAvatar.Request req, AsyncCallback<Protocol.AvatarsSelectAvatar.Response> callback) {

		var request = new JsonSchema.Request.AvatarsSelectAvatar();
		request.avatar_id = req.avatarId;
		request.facebook_user_id = req.facebookUserId;
		// An empty facebookUserId is sent as null rather than as an empty string; a null one stays
		// null.
		if(req.facebookUserId != null && req.facebookUserId.Length == 0) {
			request.facebook_user_id = null;
		}
		JsonRequest<JsonSchema.Request.AvatarsSelectAvatar, JsonSchema.Response.Empty>(request, "avatars/select_avatar",
			(result, err) => {
			Protocol.AvatarsSelectAvatar.Response response = new Protocol.AvatarsSelectAvatar.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}


	/// <summary>
	/// First of two steps: the comment is registered and a temporary message id comes back for
	/// ProfileGreetingCommentVerify to send.
	/// </summary>
	public void ProfileGreetingCommentRegister(Protocol.ProfileGreetingCommentRegister.Request req, AsyncCallback<Protocol.ProfileGreetingCommentRegister.Response> callback) {
		var request = new JsonSchema.Request.ProfileGreetingCommentRegister();
		request.comment = req.comment;
		JsonRequest<JsonSchema.Request.ProfileGreetingCommentRegister, JsonSchema.Response.ProfileGreetingCommentRegister>(request, "profile/greeting_comment_register",
			(result, err) => {
			Protocol.ProfileGreetingCommentRegister.Response response = new Protocol.ProfileGreetingCommentRegister.Response();
			if(err == 0) {
				response.tempMessageId = result.temp_message_id;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	public void ProfileGreetingCommentVerify(Protocol.ProfileGreetingCommentVerify.Request req, AsyncCallback<Protocol.ProfileGreetingCommentVerify.Response> callback) {
		var request = new JsonSchema.Request.ProfileGreetingCommentVerify();
		request.temp_message_id = req.tempMessageId;
		JsonRequest<JsonSchema.Request.ProfileGreetingCommentVerify, JsonSchema.Response.ProfileGreetingCommentVerify>(request, "profile/greeting_comment_verify",
			(result, err) => {
			Protocol.ProfileGreetingCommentVerify.Response response = new Protocol.ProfileGreetingCommentVerify.Response();
			if(err == 0) {
				// The numeric status is cast onto the protocol enum, and the final comment text is
				// copied only for Success.
				response.status = (Protocol.ProfileGreetingCommentVerify.Response.Status)result.status;
				if(response.status == Protocol.ProfileGreetingCommentVerify.Response.Status.Success) {
					response.comment = result.comment;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Same two-step pattern as the greeting comment, with the target user echoed in the response.
	/// </summary>
	public void FriendChatRegister(Protocol.FriendChatRegister.Request req, AsyncCallback<Protocol.FriendChatRegister.Response> callback) {
		var request = new JsonSchema.Request.FriendChatRegister();
		request.target_user_id = req.targetUserId;
		request.comment = req.comment;
		JsonRequest<JsonSchema.Request.FriendChatRegister, JsonSchema.Response.FriendChatRegister>(request, "friend/chat_register",
			(result, err) => {
			Protocol.FriendChatRegister.Response response = new Protocol.FriendChatRegister.Response();
			if(err == 0) {
				response.targetUserId = req.targetUserId;
				response.tempMessageId = result.temp_message_id;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	public void FriendChatVerify(Protocol.FriendChatVerify.Request req, AsyncCallback<Protocol.FriendChatVerify.Response> callback) {
		var request = new JsonSchema.Request.FriendChatVerify();
		request.target_user_id = req.targetUserId;
		request.temp_message_id = req.tempMessageId;
		JsonRequest<JsonSchema.Request.FriendChatVerify, JsonSchema.Response.FriendChatVerify>(request, "friend/chat_verify",
			(result, err) => {
			Protocol.FriendChatVerify.Response response = new Protocol.FriendChatVerify.Response();
			if(err == 0) {
				// The comment text is returned only when the cast status is Success.
				response.status = (Protocol.FriendChatVerify.Response.Status)result.status;
				if(response.status == Protocol.FriendChatVerify.Response.Status.Success) {
					response.comment = result.comment;
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	/// <summary>
	/// Starts a transfer info request. request_id becomes null when it is absent or not a string,
	/// and no error is raised.
	/// </summary>
	public void TransferGetInfo(Protocol.TransferGetInfo.Request req, AsyncCallback<Protocol.TransferGetInfo.Response> callback) {
		var request = new JsonSchema.Request.TransferGetInfo();
		request.is_new = req.isNew;
		JsonRequest<JsonSchema.Request.TransferGetInfo, Dictionary<string, object>>(request, "transfer/get_info",
			(result, err) => {
			Protocol.TransferGetInfo.Response response = new Protocol.TransferGetInfo.Response();
			if(err == 0) {
				TryGetValue<string>(result, "request_id", out response.requestId, null);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}

	public void TransferWaitGetInfo(Protocol.TransferWaitGetInfo.Request req, AsyncCallback<Protocol.TransferWaitGetInfo.Response> callback) {
		var request = new JsonSchema.Request.TransferWaitGetInfo();
		request.request_id = req.requestId;
		JsonRequest<JsonSchema.Request.TransferWaitGetInfo, Dictionary<string, object>>(request, "transfer/wait_get_info",
			(result, err) => {
			Protocol.TransferWaitGetInfo.Response response = new Protocol.TransferWaitGetInfo.Response();
			if(err == 0) {
				int x;
				// Here a missing or non-int result is an error: err becomes BsPacketDecodeFaild,
				// but raw is still set and the callback still runs.
				if (TryGetValue(result, "result", out x, 0) == TryGetResult.Success){
					response.result = (Protocol.TransferWaitGetInfo.Response.Result)x;
				} else {
					err = AsyncRequestError.BsPacketDecodeFaild;
				}
				response.raw = result;
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	/// <summary>
	/// Sends player id and kantanNumber; the player id is echoed, and request_id is read as in
	/// TransferGetInfo.
	/// </summary>
	public void TransferVerify(Protocol.TransferVerify.Request req, AsyncCallback<Protocol.TransferVerify.Response> callback) {
		var request = new JsonSchema.Request.TransferVerify();
		request.player_id = req.playerId;
		request.kantan_number = req.kantanNumber;
		JsonRequest<JsonSchema.Request.TransferVerify, Dictionary<string, object>>(request, "transfer/verify",
			(result, err) => {
			Protocol.TransferVerify.Response response = new Protocol.TransferVerify.Response();
			if(err == 0) {
				response.playerId = req.playerId;
				TryGetValue<string>(result, "request_id", out response.requestId, null);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	public void TransferWaitVerify(Protocol.TransferWaitVerify.Request req, AsyncCallback<Protocol.TransferWaitVerify.Response> callback) {
		var request = new JsonSchema.Request.TransferWaitVerify();
		request.player_id = req.playerId;
		request.request_id = req.requestId;
		JsonRequest<JsonSchema.Request.TransferWaitVerify, Dictionary<string, object>>(request, "transfer/wait_verify",
			(result, err) => {
			Protocol.TransferWaitVerify.Response response = new Protocol.TransferWaitVerify.Response();
			if(err == 0) {
				int x;
				// The Success check below runs even when result could not be read, in which case
				// response.result keeps its default value.
				if (TryGetValue(result, "result", out x, 0) == TryGetResult.Success) {
					response.result = (Protocol.TransferWaitVerify.Response.Result)x;
				} else {
					err = AsyncRequestError.BsPacketDecodeFaild;
				}
				// On Success, user_id and passphrase must both be strings, or err becomes
				// BsPacketDecodeFaild; a field that can be read is still copied.
				if(response.result == Protocol.TransferWaitVerify.Response.Result.Success) {
					if(TryGetValue<string>(result, "user_id", out response.userId, null) != TryGetResult.Success) {
						err = AsyncRequestError.BsPacketDecodeFaild;
					}
					if(TryGetValue<string>(result, "passphrase", out response.passphrase, null) != TryGetResult.Success) {
						err = AsyncRequestError.BsPacketDecodeFaild;
					}
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Sends user id and passphrase and echoes the user id; request_id is read without raising an
	/// error.
	/// </summary>
	public void TransferTransfer(Protocol.TransferTransfer.Request req, AsyncCallback<Protocol.TransferTransfer.Response> callback) {
		var request = new JsonSchema.Request.TransferTransfer();
		request.user_id = req.userId;
		request.passphrase = req.passphrase;
		JsonRequest<JsonSchema.Request.TransferTransfer, Dictionary<string, object>>(request, "transfer/transfer",
			(result, err) => {
			Protocol.TransferTransfer.Response response = new Protocol.TransferTransfer.Response();
			if(err == 0) {			
				response.userId = req.userId;
				TryGetValue<string>(result, "request_id", out response.requestId, null);
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	public void TransferWaitTransfer(Protocol.TransferWaitTransfer.Request req, AsyncCallback<Protocol.TransferWaitTransfer.Response> callback) {
		var request = new JsonSchema.Request.TransferWaitTransfer();
		request.user_id = req.userId;
		request.request_id = req.requestId;
		JsonRequest<JsonSchema.Request.TransferWaitTransfer, Dictionary<string, object>>(request, "transfer/wait_transfer",
			(result, err) => {
			Protocol.TransferWaitTransfer.Response response = new Protocol.TransferWaitTransfer.Response();
			if(err == 0) {
				int x;
				// raw is set only when result was read; on Success a missing request_id is also
				// treated as a decode error.
				if (TryGetValue(result, "result", out x, 0) == TryGetResult.Success) {
					response.result = (Protocol.TransferWaitTransfer.Response.Result)x;
					response.raw = result;
				} else {
					err = AsyncRequestError.BsPacketDecodeFaild;
				}
				
				if(response.result == Protocol.TransferWaitTransfer.Response.Result.Success) {
					response.userId = req.userId;
					if(TryGetValue<string>(result, "request_id", out response.requestId, null) != TryGetResult.Success) {
						err = AsyncRequestError.BsPacketDecodeFaild;
					}
				}
			}
			if(callback != null) {
				callback(response, err);
			}
		});
	}
	
	/// <summary>
	/// Registers the device token; the reply is decoded but not read.
	/// </summary>
	public void PushNotificationRegister(Protocol.PushNotificationRegister.Request req, AsyncCallback<Protocol.PushNotificationRegister.Response> callback) {
		var request = new JsonSchema.Request.PushNotificationRegister();
		request.device_token = req.deviceToken;
		JsonRequest<JsonSchema.Request.PushNotificationRegister, Dictionary<string, object>>(request, "push_notification/register",
			(result, err) => {
			Protocol.PushNotificationRegister.Response response = new Protocol.PushNotificationRegister.Response();
			if(callback != null) {
				callback(response, err);
			}
		});
	}


	/// <summary>
	/// Builds the client's race setup from a ready reply and returns null for any status other than
	/// 0. Player and opponent blocks are copied field by field and their cars converted through the
	/// shared converter, and story or week mission data is added only when the reply carries it.
	/// </summary>
	GARRIREXRacing.NextRaceParameter ConvertReadyToNextRaceParameter(JalvoDex.JsonSchema.Response.RaceReady response) {
		GARRIREXRacing.NextRaceParameter result = null;
		if(response.status == 0) {
			result = new GARRIREXRacing.NextRaceParameter();
			result.raceId = response.race_id;
			result.stageId = response.course_id;
			result.playerSide = (GARRIREXRacing.NextRaceParameter.PlayerSide)(response.player_side);
			result.unlockNitro = response.unlock_nitro;
			
			// バトルスロット演出のデータ
			// Player
			var dummyPlayerRaceParameter = new RaceParameter();
			result.player.name = response.player.name;
			result.player.level = response.player.level;
			result.player.achievement_name_id = response.player.achievement_name_id;
			result.player.avatarIconPath = response.player.avatar_icon_path;
			result.player.socialIconUrl = response.player.social_icon_url;
			result.player.driftUltimateProbability = response.player.drift_ultimate_probability;
			result.player.useNitroNum = response.player.nitro_num;
			result.player.stageBestTime = response.player.stage_best_time;
			result.player.maxSpeed = response.player.max_speed;
			result.player.maxSpeedTime100 = response.player.max_speed_time_100;
			result.player.carIconPath = response.player.car.common.icon_path;
			result.player.car = JalvoDex.Converter.CarJsonSchemaToCarParameter(response.player.car, true);
			result.player.raceParameter = dummyPlayerRaceParameter;
			if(response.player.race != null) {
				result.player.raceParameter = ConvertRaceParaneter(response.player.race);
			}
			
			// Enemy
			result.enemy.nameId = response.opponent.name_id;
			result.enemy.name = response.opponent.name;
			result.enemy.level = response.opponent.level;
			result.enemy.achievement_name_id = response.opponent.achievement_name_id;
			result.enemy.avatarIconPath = response.opponent.avatar_icon_path;
			result.enemy.socialIconUrl = response.opponent.social_icon_url;
			result.enemy.driftUltimateProbability = response.opponent.drift_ultimate_probability;
			result.enemy.useNitroNum = response.opponent.nitro_num;
			result.enemy.carIconPath = response.opponent.car.common.icon_path;
			result.enemy.car = JalvoDex.Converter.CarJsonSchemaToCarParameter(response.opponent.car, true);
			result.enemy.ghostData = response.opponent.ghost_data;
			result.enemy.raceParameter = dummyPlayerRaceParameter;
			if(response.opponent.race != null) {
				result.enemy.raceParameter = ConvertRaceParaneter(response.opponent.race);
			}
			
			// 他のぱらめーたー
			result.scenarioId = response.scenario_id;
			result.bgmId = response.bgm_id;


			// The Story and WeekMission objects are created only when the reply includes the
			// matching block.
			if(response.story_mission != null) {
				result.story = new GARRIREXRacing.NextRaceParameter.Story();
				result.story.isTutorial = response.story_mission.is_tutorial;
				result.story.bossFlag = response.story_mission.boss_flag;
			}
			if(response.week_mission != null) {
				result.weekMission = new GARRIREXRacing.NextRaceParameter.WeekMission();
				result.weekMission.bossFlag = response.week_mission.boss_flag;
			}
		}

		return result;
	}

	/// <summary>
	/// Straight field copy from the reply's race block into a new RaceParameter; no value is scaled
	/// or checked, so values keep whatever units the server uses.
	/// </summary>
	RaceParameter ConvertRaceParaneter(JalvoDex.JsonSchema.Response.RaceReady.Race race) {
		RaceParameter race_para = new RaceParameter();
		race_para.corneringLevelMax       = race.drift_cornering_level_max;
		race_para.dashLevelMax            = race.dash_level_max;
		race_para.driftMiniNitroAddSpeed  = race.mini_nitro_add_speed;
		race_para.driftMiniNitroTime      = race.mini_nitro_time;
		race_para.driftRatingAtExcellent  = race.drift_rating_at_excellent;
		race_para.driftRatingAtGood       = race.drift_rating_at_good;
		race_para.driftRatingAtJust       = race.drift_rating_at_just;
		race_para.driftUltimateAddSpeed   = race.drift_ultimate_add_speed;
		race_para.nitroAccelerationMs     = race.nitro_acceleration_ms;
		race_para.nitroOverSpeed          = race.nitro_over_speed;
		race_para.nitroTime               = race.nitro_time;
		race_para.nitroLevelMax           = race.nitro_level_max;
		race_para.rocketStartNitroSpeedMax= race.rocket_start_nitro_speed_max;
		race_para.rocketStartNitroSpeedMin= race.rocket_start_nitro_speed_min;
		race_para.rocketStartNitroTime    = race.rocket_start_nitro_time;
		race_para.nitroOdds               = race.nitro_odds;
		race_para.startWheelSpinRate      = race.start_wheel_spin_rate;
		race_para.sideOffsetSpeedCoeff    = race.side_offset_speed_coeff;
		race_para.courseOutBrake          = race.course_out_brake;
		race_para.driftBrake              = race.drift_brake;
		race_para.rocketStartFailedNitroRate = race.rocket_start_failed_nitro_rate;
		return race_para;
	}

	// CarSlotTypeからPartsSlotTypeへ変換する
	private JalvoDex.Protocol.PartsSlotType CarSlotTypeToPartsSlotType(CarSlotType carSlotType) {
		// Free1 and Free2 both map to Free, and any slot not listed falls back to Engine rather
		// than failing.
		switch(carSlotType) {
			case CarSlotType.Engine: return PartsSlotType.Engine;
			case CarSlotType.Transmission: return PartsSlotType.Transmission;
			case CarSlotType.Tire: return PartsSlotType.Tire;
			case CarSlotType.Ecu: return PartsSlotType.Ecu;
			case CarSlotType.Nitro: return PartsSlotType.Nitro;
			case CarSlotType.Free1: return PartsSlotType.Free;
			case CarSlotType.Free2: return PartsSlotType.Free;
		}
		return PartsSlotType.Engine;
	}

	/// <summary>
	/// Refreshes a car the player already holds. A null car, a car without possession data, a null
	/// player and a have_id that is not held are all ignored. The stored car is a copy made by a
	/// JSON round trip, so it shares no objects with the reply that supplied it.
	/// </summary>
	void SwapCar(ref PlayerDataScript playerData, JalvoDex.JsonSchema.Response.Car car) {
		if(car == null)
			return;
		if(car.possession == null)
			return;
		if(playerData == null)
			return;
		
		if(playerData.GetHaveCar(car.possession.have_id) != null) {
			string json = JsonHelper.Serialize(car);
			playerData.AddUpdateHaveCar(JsonHelper.Deserialize<JalvoDex.JsonSchema.Response.Car>(json));
		}
	}

	
	//
	// local function
	//

	JalvoDex.JsonSchema.Request.iOSDeviceInfo MakeiOSDeviceInfo() {
		// No iOS device data is gathered, so the request field is always null.
		return null;
	}
	/// <summary>
	/// Collects device build properties through the native library, one call per field, each named
	/// by its property key. TIME is read as a long and sent as decimal text, and VERSION.SDK_INT is
	/// read as an int. TopGetApiUrl and Login both call this on every platform.
	/// </summary>
	JalvoDex.JsonSchema.Request.AndroidInfo MakeAndroidInfo() {
		return new JalvoDex.JsonSchema.Request.AndroidInfo {
			unknown = NativeLib.getDeviceParameter<string>("UNKNOWN"),
			board = NativeLib.getDeviceParameter<string>("BOARD"),
			bootloader = NativeLib.getDeviceParameter<string>("BOOTLOADER"),
			brand = NativeLib.getDeviceParameter<string>("BRAND"),
			cpu_abi = NativeLib.getDeviceParameter<string>("CPU_ABI"),
			cpu_abi2 = NativeLib.getDeviceParameter<string>("CPU_ABI2"),
			device = NativeLib.getDeviceParameter<string>("DEVICE"),
			display = NativeLib.getDeviceParameter<string>("DISPLAY"),
			fingerprint = NativeLib.getDeviceParameter<string>("FINGERPRINT"),
			hardware = NativeLib.getDeviceParameter<string>("HARDWARE"),
			host = NativeLib.getDeviceParameter<string>("HOST"),
			id = NativeLib.getDeviceParameter<string>("ID"),
			manufacturer = NativeLib.getDeviceParameter<string>("MANUFACTURER"),
			model = NativeLib.getDeviceParameter<string>("MODEL"),
			product = NativeLib.getDeviceParameter<string>("PRODUCT"),
			serial = NativeLib.getDeviceParameter<string>("SERIAL"),
			tags = NativeLib.getDeviceParameter<string>("TAGS"),
			time = NativeLib.getDeviceParameter<long>("TIME").ToString(),
			type = NativeLib.getDeviceParameter<string>("TYPE"),
			user = NativeLib.getDeviceParameter<string>("USER"),
			version = new JalvoDex.JsonSchema.Request.AndroidInfo.Version {
				codename = NativeLib.getDeviceParameter<string>("VERSION.CODENAME"),
				incremental = NativeLib.getDeviceParameter<string>("VERSION.INCREMENTAL"),
				release = NativeLib.getDeviceParameter<string>("VERSION.RELEASE"),
				sdk = NativeLib.getDeviceParameter<string>("VERSION.SDK"),
				sdk_int = NativeLib.getDeviceParameter<int>("VERSION.SDK_INT")
			},
		};
	}
	
	/// <summary>
	/// Applies the server's Android settings through static calls on a Java web view helper class.
	/// Hardware acceleration is disabled when hwAccelerator is false, the devicewidth flag is set
	/// when deviceWidth is true, and a nonzero viewType is forwarded. lowHwConfirm clears
	/// DeviceCheck.supportflag instead.
	/// </summary>
	void SetupAndroidInfo(JalvoDex.Protocol.TopGetApiUrl.Response response){
		AndroidJavaClass rootViewInfoClass = new AndroidJavaClass( "net.gree.unitywebview.RootViewInfo");
		if(response.androidSettings.hwAccelerator == false) {
			rootViewInfoClass.CallStatic( "setDisableHWAccelerated");
		}
		if(response.androidSettings.deviceWidth == true) {
			rootViewInfoClass.CallStatic("setData", "devicewidth", "true");
		}
		if(response.androidSettings.lowHwConfirm == true) {
			DeviceCheck.supportflag = false;
		}
		if(response.androidSettings.viewType != 0){
			rootViewInfoClass.CallStatic( "setViewType", response.androidSettings.viewType );
		}
	}

	/// <summary>
	/// When the component starts, turns on the request service's extra server certificate check and
	/// adds the bundled certificate to its trusted set, so requests issued after Start are checked
	/// against it.
	/// </summary>
	void Start() {
		HttpWebRequestService.checkExtServerCertificateValidation = true;
		HttpWebRequestService.AddTrustServerCertificate(GARRIREXRacingServerCertDump.raw);
	}
}
