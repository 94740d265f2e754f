/*
 * Base component for race result requests. Subclasses implement the result and restart requests.
 * Before sending, they call requestResultCommon, which clears ResponseResult; their callbacks pass
 * the raw response string to callbackResultCommon, which stores it on success. ResponseResult
 * stays null until a successful response arrives. Errors are held back by a coroutine until
 * isStartPage becomes true and are handled after that. The restart callback either starts the next
 * race or shows the status on the error page.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using JalvoDex.Protocol;
using RaceManager;

/// <summary>
/// レース結果リクエスト基底クラス
/// </summary>
public abstract class ResultReqBase : htmlControllerBase
{
	/// <summary>
	/// Null means no successful result yet, or a result cleared by requestResultCommon.
	/// </summary>
	public string ResponseResult{ get; private set; }
    /// <summary>
    /// Only other code sets this. Deferred error handling waits for it to become true.
    /// </summary>
    public bool isStartPage{ private get; set; }

	/// <summary>
	/// レース結果リクエスト
	/// </summary>
	public abstract void RequestResult(GARRIREXRacing.RaceResultParameter raceResult);

	/// <summary>
	/// リスタートリクエスト
	/// </summary>
	public abstract void RequestRestart(System.Object request);

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		ResponseResult = null;
        isStartPage = false;
	}

    /// <summary>
    /// Closes the send state whenever the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        closeSendPacket();
    }

	/// <summary>
	/// レース結果通信要求
	/// </summary>
	protected void requestResultCommon()
	{
		ResponseResult = null;
	}

	/// <summary>
	/// レース結果通信コールバック
	/// </summary>
	protected void callbackResultCommon(string response, AsyncRequestError err)
    {
        // ChallengeBattle対応　送信中のみレスポンスチェック
        if (isOpenSendPacket())
        {
            // This runs only while a send is open. A response that arrives after the send was
            // closed, for example by OnDisable, is ignored entirely.
            if (err == AsyncRequestError.Success)
            {
                closeSendPacket();
                ResponseResult = response;
            }
            else
            {
                // Error handling waits until the result page has started. The coroutine checks
                // once per frame and runs on this component.
                StartCoroutine(waitResultPageStart(() =>
                    {
                        handleRequestError(err);
                    }
                ));
            }
        }
    }

    private IEnumerator waitResultPageStart(Action action)
    {
        while (!isStartPage)
        {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// リスタートレースサーバー通信コールバック
    /// </summary>
    protected void callbackRestartCommon(int status, GARRIREXRacing.NextRaceParameter nextRaceParameter, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			closeSendPacket();

			// Status 0 stores the next race parameter, calls NextPage with null, then starts the
			// race scene. Any other status goes to the error page as text.
			if (status == 0)
			{
				GARRIREXRacing.instance.nextRaceParameter = nextRaceParameter;

				webController.NextPage(null);

				webController.StartRaceScene();
			}
			else
			{
				webController.ErrorPage(status.ToString());
			}
		}
		else
		{
			handleRequestError(err);
		}
	}
}
