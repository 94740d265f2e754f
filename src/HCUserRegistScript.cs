/*
 * Registers a new user from a base64 nickname sent by the web view. A valid nickname is sent to
 * register, then verify is polled until a user ID and passphrase come back. These are saved
 * locally and used to log in. Each network step goes through openSendPacket with a send delegate,
 * and its response callback either starts the next step or shows an error. acceptNext gates the
 * final page change so the registration wait dialog stays up at least waitMinSec.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HCUserRegistScript : htmlControllerBase
{
	private const string eventIDUserRegist = "OnUserRegist";
	private const string eventIDWaitUserRegist = "OnWaitUserRegist";

    /// <summary>
    /// Compared with string.Length after decoding: a 10-character name passes, 11 shows LengthOver.
    /// </summary>
    private const int MaxNicknameLength = 10;

	/// <summary>
	/// Seconds between a successful register response and the first verify request.
	/// </summary>
	private const float timeVerifyStart = 2.0f;
	/// <summary>
	/// Seconds between verify polls while the status is not Success.
	/// </summary>
	private const float timeVerifyInterval = 2.5f;

	/// <summary>
	/// Cleared when a valid nickname is submitted; set by the wait timer or by a saved-user login.
	/// waitAcceptNext blocks until it is true.
	/// </summary>
	private bool acceptNext;


	[SerializeField]
	private float waitMinSec = 2.0f;


	public override void AddEventHandler ()
	{
		UIManagerScript manager = UIManagerScript.Instance;

		manager.AddEventHandler (eventIDUserRegist, OnUserRegist);
		manager.AddEventHandler (eventIDWaitUserRegist, OnWaitUserRegist);
	}

	public override void RemoveEventHandler ()
	{
		UIManagerScript manager = UIManagerScript.Instance;

		manager.RemoveEventHandler (eventIDUserRegist, OnUserRegist);
		manager.RemoveEventHandler (eventIDWaitUserRegist, OnWaitUserRegist);
	}


	#region イベント通知受取
	private void OnUserRegist (IDictionary<string, object> args)
	{
		OnUIEventHandlerBase (args, true);

		string nickname;
		// If parsing throws, the handler returns here and no request is sent.
		try {
            ParseStringErrCodes errCodes = new ParseStringErrCodes();
            errCodes.KeyNotFound = WebViewErrorCode.UserRegistNicknameNotFound;
            errCodes.InvalidCast = WebViewErrorCode.UserRegistNicknameInvalidCast;

            nickname = ParseString(args, "nickname", errCodes, true);
		} catch (Exception) {
			return;
		}

		// Decoding comes first, so every check below applies to the decoded text.
		nickname = CheckString.DecodeBase64 (nickname);

        if (CheckString.IsNullOrWhiteSpace(nickname))
        {
            showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameLengthZero);

            return;
        }

        if (CheckString.IsInvalidString(nickname))
        {
            showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameInvalidText);

            return;
        }

        int length = nickname.Length;

        // Zero length shows LengthZero, 1 to MaxNicknameLength sends the request, and anything
        // longer shows LengthOver.
        if (length > 0)
        {
            if (length <= MaxNicknameLength)
            {
                // Cleared before moving to the wait page, so a fast login still waits for the
                // timer in OnWaitUserRegist.
                acceptNext = false;
                webController.NextPage(null);

                requestUsersRegister(nickname);
            }
            else
            {
                showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameLengthOver);
            }
        }
        else
        {
            showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameLengthZero);
        }
	}

	/// <summary>
	/// Until this timer fires, a finished login stays parked in waitAcceptNext.
	/// </summary>
	private void OnWaitUserRegist (IDictionary<string, object> args)
	{
		OnUIEventHandlerBase (args, false);

		// ユーザ登録ダイアログを表示するため一定時間の待機を行う
		startDelayExec (waitMinSec, () => {
			// ここから決定可能とする
			acceptNext = true;
		});
	}
	#endregion

	#region 送信
	private void requestUsersRegister (string nickname)
	{
		JalvoDex.Protocol.UsersRegister.Request request = new JalvoDex.Protocol.UsersRegister.Request ();
		request.name = nickname;

		// openSendPacket takes the request and the delegate that actually sends it; the response
		// callback must call closeSendPacket.
		base.openSendPacket (request, sendUsersRegisterPacket);
	}

	private void sendUsersRegisterPacket (JalvoDex.Protocol.UsersRegister.Request request)
	{
		GARRIREXRacing.service.bsConnection.UsersRegister (request, callbackUsersRegistPacket);
	}

	private void callbackUsersRegistPacket (JalvoDex.Protocol.UsersRegister.Response response, AsyncRequestError err)
	{
		closeSendPacket ();

		if (err == AsyncRequestError.OK)
		{
			// The verify ID from the register response is used after a timeVerifyStart delay.
			startDelayExec(timeVerifyStart, delegate
			{
				requestUsersVerify(response.verifyId);
			});
		}
		else if( err == AsyncRequestError.InvalidNicknameLength )
		{
			// ニックネームが不正
			showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameLengthOver);
		}
		else
		{
            errorUserRegistRequest(err);
		}
	}

	private void requestUsersVerify (string verifyid)
	{
		JalvoDex.Protocol.UsersVerify.Request request = new JalvoDex.Protocol.UsersVerify.Request ();
		request.verifyId = verifyid;

		request.country = NativeLib.getCountryCode();
		request.bank_id = NativeLib.getBankID();

		base.openSendPacket (request, sendUsersVerifyPacket);
	}

	private void sendUsersVerifyPacket (JalvoDex.Protocol.UsersVerify.Request request)
	{
		// The time is recorded before every verify send, including retries started through
		// startRecordDelayExec.
		recordCurrentTime ();

		GARRIREXRacing.service.bsConnection.UsersVerify (request, callbackUsersVerifyPacket);
	}

	private void callbackUsersVerifyPacket (JalvoDex.Protocol.UsersVerify.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.OK)
		{
			// Only Success closes the send state; any other status keeps it open and retries after
			// timeVerifyInterval.
			if (response.status == JalvoDex.Protocol.UsersVerify.Response.Status.Success)
			{
				closeSendPacket ();

				// レスポンスが成功した場合はユーザーIDを保存して次へ
				requestSaveData (response.userId, response.passphrase);
			}
			else
			{
				// パスフレーズ未作成はverifyが可能になるまでポーリング
				startRecordDelayExec (timeVerifyInterval, retrySendPacket);
			}
		}
		else
		{
            closeSendPacket ();

            // レスポンスが失敗した場合は強制的に画面を戻す
            if ( err == AsyncRequestError.UsedNicknameInvalidWord )
            {
                // 使用禁止ワードが含まれてた時
                showNicknameErrorDialog(WebViewErrorCode.UserRegistNicknameNGWord);
            }
            else
            {
                errorUserRegistRequest(err);
            }
		}
	}


	private void requestSaveData (string userid, string pass)
	{
		// 生成したユーザーIDをセーブデータに保存
		LocalSaveDataService saveService = GARRIREXRacing.service.localSaveData;

		saveService.data.userID = userid;
        saveService.data.passPhrase = pass;

		saveService.Request (
			new LocalSaveDataService.RequestContext (LocalSaveDataService.RequestType.Save),
			delegate(LocalSaveDataService.ResultContext result, AsyncRequestError err) {
				// Login uses the same ID and passphrase that were just saved.
				if(err == AsyncRequestError.OK)
				{
					// ユーザ登録後にログイン
					requestLogin (userid, pass);
				}
				else 
				{
					// 保存に失敗した場合は元に戻しておく
					saveService.data.userID = null;

                    errorUserRegistRequest(err);
				}
			}
		);
	}


	// HCTitleScript's login of the saved user: no registration wait page to wait for.
	public void requestSavedUserLogin (string userid, string passPhrase)
	{
		// Set first so waitAcceptNext passes at once after login succeeds.
		acceptNext = true;
		requestLogin (userid, passPhrase);
	}

	private void requestLogin (string userid, string passPhrase)
	{
		JalvoDex.Protocol.Login.Request req = new JalvoDex.Protocol.Login.Request ();
		req.user_id = userid;
		req.passphrase = passPhrase;

		req.reference = GARRIREXRacing.instance.playerData;
		HCTitleScript.setupCrackStatus(ref req);
		req.crashReports = GARRIREXRacing.instance.GetAndRemoveCrashReports();

		req.country = NativeLib.getCountryCode();
		req.bank_id = NativeLib.getBankID();

		base.openSendPacket (req, sendLoginPacket);
	}

	private void sendLoginPacket (JalvoDex.Protocol.Login.Request request)
	{
		GARRIREXRacing.service.bsConnection.Login (request, callbackLoginPacket);
	}

	private void callbackLoginPacket (JalvoDex.Protocol.Login.Response response, AsyncRequestError err)
	{
		// On success the advertise call runs immediately, while the page change waits in the
		// coroutine for acceptNext.
		if (err == AsyncRequestError.OK)
		{
			closeSendPacket ();

			// 追い抜き待ち
			StartCoroutine (waitAcceptNext (delegate {

				webController.Login = true;
				webController.NextPage (null);

			}));

			// 広告送信
			GARRIREXRacing.service.advertiseService.SendLogin();
		}
		else
		{
			handleRequestError (err); // 現在の画面にとどまる
		}
	}
	#endregion

	#region エラー処理
	/// <summary>
	/// ニックネーム入力エラー表示.
	/// </summary>
	/// <param name="err">Err.</param>
	private void showNicknameErrorDialog (WebViewErrorCode err)
	{
		// Whatever button is pressed, the web view goes to the error page.
		webController.ShowWebViewErrorDialog (err, delegate(ErrorDialogService.ButtonResult btn) {

			webController.ErrorPage (null);

		});
	}

	/// <summary>
	/// リクエストエラー表示.
	/// </summary>
	/// <param name="err">Err.</param>
	private void errorUserRegistRequest (AsyncRequestError err)
	{
		// After the dialog, maintenance handling takes priority; otherwise the user returns to the
		// title page.
		webController.ShowAsyncRequestErrorDialog (err, delegate(ErrorDialogService.ButtonResult btn) {

            if (!CheckMaintenancePage( err ))
            {
                // ゲームタイトルに戻る
                webController.TitlePage();
            }

		});
	}
	#endregion

	#region 処理
	/// <summary>
	/// 追い抜き待ち.
	/// </summary>
	/// <returns>The accept next.</returns>
	/// <param name="action">Action.</param>
	private IEnumerator waitAcceptNext (Action action)
	{
		// Checked once per frame; if acceptNext is never set, the action never runs.
		while (acceptNext == false) {
			yield return null;
		}

		action ();

		// ログイン済み
		// これ以降の画面はすべてログイン済みでアクセスできる
	}
	#endregion
}
