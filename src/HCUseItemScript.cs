/*
 * Handles the item screen's three web view events: opening the window, using a gasoline item, and
 * posting to a social network. Each server call runs the same chain. A request method builds the
 * protocol request, and openSendPacket passes it to a send method that makes the connection call.
 * The callback then either closes the send state and pushes converted JSON to the page with
 * NextPage, or hands the error to handleRequestError. A social post first opens the device
 * composer through the contribution service, and the server is told of the contribution only after
 * the composer reports a post. AddEventHandler and RemoveEventHandler bind and unbind the three
 * handlers on the UI manager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using UnityEngine;

using RaceManager;
using PlayerData;
using ViewJson.Schema;

public class HCUseItemScript : htmlControllerBase
{
    /// <summary>
    /// These event names are the ones the web page raises. AddEventHandler and RemoveEventHandler
    /// read the same constants, so unbinding targets exactly the entries that binding created.
    /// </summary>
    private const string eventIDShowWindow = "OnUseItemWindow";
    private const string eventIDUseItem = "OnUseItem";
    private const string eventIDPostSNS = "OnPostSocialNetwork";

    /// <summary>
    /// Social posting error codes. They reach the error page as text, so SNSErrorCancel arrives
    /// there as "1".
    /// </summary>
    private const int SNSErrorMisc = -1;
    private const int SNSErrorCannotPost = 0;
    private const int SNSErrorCancel = 1;

    /// <summary>
    /// OnPostSNS converts the "post" argument from the web page to this type, and the switch there
    /// picks the composer from it.
    /// </summary>
    private enum SNSType
    {
        twitter,
        facebook
    }

    //--------------------------------------------------------------------------------------------
    private void OnShowWindow(IDictionary<string, object> args)
    {
        // Every handler in this class passes the raw arguments to OnUIEventHandlerBase first,
        // before doing its own work.
        OnUIEventHandlerBase(args, true);

        requestGetItemGasolineInfo();
    }

    private void requestGetItemGasolineInfo()
    {
        // The request carries the player data as its reference, as do the other item and
        // contribution requests in this class.
        var request = new JalvoDex.Protocol.UserItemsGetGasolinesInfo.Request();
        request.reference = GARRIREXRacing.instance.playerData;
        // openSendPacket takes the request and the method that performs the call. The matching
        // callback calls closeSendPacket only on success.
        openSendPacket(request, sendGetItemGasolineInfoPacket);
    }

    private void sendGetItemGasolineInfoPacket(JalvoDex.Protocol.UserItemsGetGasolinesInfo.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserItemsGetGasolinesInfo(request, callbackGetItemGasolineInfoPacket);
    }

    private void callbackGetItemGasolineInfoPacket(JalvoDex.Protocol.UserItemsGetGasolinesInfo.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            // Along with the gasoline info, the converter receives whether the device supports
            // tweeting and Facebook posting, so the page gets both flags in one payload.
            webController.NextPage(ViewJson.Converter.ToUserItemsGetGasolinesInfo(response, isUseTwitter(), isUseFacebook()));
            // ガソリンの値をWebViewに通知し、表示も更新する
            webController.SyncGasoline();
        }
        else
        {
            // On failure the send state is left open here, and handleRequestError receives the
            // error.
            handleRequestError(err);
        }
    }

    //--------------------------------------------------------------------------------------------

    private void OnUseItem(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);

        string item;

        try
        {
            // These codes tell ParseString which WebViewErrorCode belongs to a missing "item" key
            // and which to a value of the wrong type.
            var codes = new ParseStringErrCodes
            {
                KeyNotFound = WebViewErrorCode.UseItemItemNotFound,
                InvalidCast = WebViewErrorCode.UseItemItemInvalidCast
            };

            item = ParseString(args, "item", codes);
        }
        catch (Exception)
        {
            // Any parse exception ends the handler quietly, and no request is sent.
            return;
        }

        // Only the two item names below start a request. Any other name raises a fatal web view
        // error and sends nothing. The gasoline sound plays before the request goes out, so it is
        // heard even when the request later fails.
        switch (item)
        {
            case "GasTankL":	// ドラムガソリン 満タン 
                webController.PlaySE(WebController.SE.UseGasoline);
                requestUseGasolineTank();
                break;
            case "GasTankS":	// ドラムガソリン 40％
                webController.PlaySE(WebController.SE.UseGasoline);
                requestUseGasolineTankHalf();
                break;
            default:
                webController.WebViewFatalError(WebViewErrorCode.UseItemInvalidItemName);
                return;
        }
    }

    private void requestUseGasolineTank()
    {
        var request = new JalvoDex.Protocol.UserItemsUseGasoline.Request();
        request.reference = GARRIREXRacing.instance.playerData;
        openSendPacket(request, sendUseGasolineTankPacket);
    }

    private void sendUseGasolineTankPacket(JalvoDex.Protocol.UserItemsUseGasoline.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserItemsUseGasoline(request, callbackUseGasolineTank);
    }

    private void callbackUseGasolineTank(JalvoDex.Protocol.UserItemsUseGasoline.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            // This response is converted from its source JSON, while the info response above is
            // converted from the response object itself.
            webController.NextPage(ViewJson.Converter.ToUserItemsUseGasoline(response.convertSrcJson));
            // ガソリンの値をWebViewに通知し、表示も更新する
            webController.SyncGasoline();
        }
        else
        {
            handleRequestError(err);
        }
    }

    /// <summary>
    /// This follows the same chain as the full tank, with the half-tank protocol request, call and
    /// converter.
    /// </summary>
    private void requestUseGasolineTankHalf()
    {
        var request = new JalvoDex.Protocol.UserItemsUseGasolineHalf.Request();
        request.reference = GARRIREXRacing.instance.playerData;
        openSendPacket(request, sendUseGasolineTankHalfPacket);
    }

    private void sendUseGasolineTankHalfPacket(JalvoDex.Protocol.UserItemsUseGasolineHalf.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserItemsUseGasolineHalf(request, callbackUseGasolineTankHalfPacket);
    }

    private void callbackUseGasolineTankHalfPacket(JalvoDex.Protocol.UserItemsUseGasolineHalf.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            webController.NextPage(ViewJson.Converter.ToUserItemsUseGasolineHalf(response.convertSrcJson));
            // ガソリンの値をWebViewに通知し、表示も更新する
            webController.SyncGasoline();
        }
        else
        {
            handleRequestError(err);
        }
    }

    //--------------------------------------------------------------------------------------------
    // SNS

    private void OnPostSNS(IDictionary<string, object> args)
    {
        // "post" and "message" are required and abort the handler when they fail to parse; "url"
        // is optional.
        OnUIEventHandlerBase(args, true);

        SNSType sns;
        string message;
        string url;

        try
        {
            var enumCodes = new ParseEnumErrorCodes
            {
                KeyNotFound = WebViewErrorCode.PostSNSPostNotFound,
                InvalidCast = WebViewErrorCode.PostSNSPostInvalidCast,
                Argument = WebViewErrorCode.PostSNSPostArgument,
            };

            sns = ParseEnum<SNSType>(args, "post", enumCodes);

            var strCodes = new ParseStringErrCodes
            {
                KeyNotFound = WebViewErrorCode.PostSNSMessageNotFound,
                InvalidCast = WebViewErrorCode.PostSNSMessageInvalidCast,
            };

            message = ParseString(args, "message", strCodes);

            // When the "url" key is absent, the default null is used, so the post still goes ahead
            // without a link.
            TryParseString(args, "url", null, out url);
        }
        catch (Exception)
        {
            return;
        }

        // Twitter messages get the current day appended in the device language's month-day format.
        // For example, with English the culture is "en-US", and the message gains a space followed
        // by the month name and day number. Facebook messages are sent unchanged.
        switch (sns)
        {
            case SNSType.twitter:
                var culture = new CultureInfo(nationalLanguageString);
                message = message + " " + DateTime.Now.ToString("M", culture);
                requestPostTwitter(message, url);
                break;
            case SNSType.facebook:
                requestPostFacebook(message, url);
                break;
        }
    }

    private void requestPostTwitter(string message, string url)
    {
        // The composer request holds the message and the possibly null url.
        var request            = new ContributionService.Protocol.ShowTweetComposer.Request();
        request.message        = message;
        request.url            = url;

        // Only a Success result goes on to responsePostMessage. The composer's result flag then
        // decides what happens next.
        GARRIREXRacing.service.contributionService.ShowTweetComposer(request, (ContributionService.Protocol.ShowTweetComposer.Response response, AsyncRequestError err) =>
            {
                if (err == AsyncRequestError.Success)
                    responsePostMessage(response.result, SNSType.twitter);
            }
        );
    }

    private void requestPostFacebook(string message, string url)
    {
        var request         = new ContributionService.Protocol.ShowFacebookComposer.Request();
        request.message     = message;
        request.url         = url;

        GARRIREXRacing.service.contributionService.ShowFacebookComposer(request, (ContributionService.Protocol.ShowFacebookComposer.Response response, AsyncRequestError err) =>
            {
                if (err == AsyncRequestError.Success)
                    responsePostMessage(response.result, SNSType.facebook);
            }
        );
    }

    /// <summary>
    /// True from the composer leads to reporting the contribution to the server. False sends
    /// SNSErrorCancel to the error page as "1".
    /// </summary>
    private void responsePostMessage(bool result, SNSType type)
    {
        if (result)
        {
            requestSNSContribution(type);
        }
        else
        {
            webController.ErrorPage(SNSErrorCancel.ToString());
        }
    }

    private void requestSNSContribution(SNSType type)
    {
        var request = new JalvoDex.Protocol.UserItemsSnsContribution.Request();
        request.reference = GARRIREXRacing.instance.playerData;

        // Maps the local enum to the protocol's type. The default branch returns before
        // openSendPacket, so nothing is sent.
        switch (type)
        {
            
            case SNSType.twitter:
                request.type = JalvoDex.Protocol.UserItemsSnsContribution.Request.Type.Twitter;
                break;

            case SNSType.facebook:
                request.type = JalvoDex.Protocol.UserItemsSnsContribution.Request.Type.Facebook;
                break;

            default:    // ありえないけどね＾＾
                return;
        }

        openSendPacket(request, sendSNSContribution);
    }

    private void sendSNSContribution(JalvoDex.Protocol.UserItemsSnsContribution.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserItemsSnsContribution(request, callbackSNSContribution);
    }

    private void callbackSNSContribution(JalvoDex.Protocol.UserItemsSnsContribution.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            // The response is converted first, then the share event goes to the advertise service,
            // and only after that does the page move on.
            var output = ViewJson.Converter.ToUserItemsSnsContribution(response);

            GARRIREXRacing.service.advertiseService.SendShareSocialNetwork();
            
            webController.NextPage(output);
        }
        else
        {
            handleRequestError(err);
        }
    }

    /// <summary>
    /// Maps the device system language to a culture name, used only to format the date in Twitter
    /// posts. Unknown and unlisted languages fall back to "en-US". Every value must be a name
    /// CultureInfo's constructor accepts, because OnPostSNS builds a culture from it directly.
    /// </summary>
    private string nationalLanguageString
    {
        get 
        {
            // -----------------------------------------------------------------------------
            // 参考: ロケール文字列一覧
            // http://www.lingoes.net/en/translator/langcode.htm
            // http://developer.android.com/intl/ja/reference/java/util/Locale.html
            // http://docs.moodle.org/dev/Table_of_locales
            // http://statmarket.com/products/languages_available.htm
            // -----------------------------------------------------------------------------
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Afrikaans:
                    return "af-ZA";
                case SystemLanguage.Arabic:
                    return "ar-DZ";
                case SystemLanguage.Basque:
                    return "eu-ES";
                case SystemLanguage.Belarusian:
                    return "be-BY";
                case SystemLanguage.Bulgarian:
                    return "bg-BG";
                case SystemLanguage.Catalan:
                    return "ca-ES";
                case SystemLanguage.Chinese:
                    return "zh-CN";
                case SystemLanguage.Czech:
                    return "cs-CZ";
                case SystemLanguage.Danish:
                    return "da-DK";
                case SystemLanguage.Dutch:
                    return "nl-BE";
                case SystemLanguage.English:
                    return "en-US";
                case SystemLanguage.Estonian:
                    return "et-EE";
                case SystemLanguage.Faroese:
                    return "fo-FO";
                case SystemLanguage.Finnish:
                    return "fi-FI";
                case SystemLanguage.French:
                    return "fr-FR";
                case SystemLanguage.German:
                    return "de-DE";
                case SystemLanguage.Greek:
                    return "el-GR";
                case SystemLanguage.Hebrew:
                    return "he-IL";
                case SystemLanguage.Hungarian:
                    return "hu-HU";
                case SystemLanguage.Icelandic:
                    return "is-IS";
                case SystemLanguage.Indonesian:
                    return "id-ID";
                case SystemLanguage.Italian:
                    return "it-IT";
                case SystemLanguage.Japanese:
                    return "ja-JP";
                case SystemLanguage.Korean:
                    return "ko-KR";
                case SystemLanguage.Latvian:
                    return "lv-LV";
                case SystemLanguage.Lithuanian:
                    return "lt-LT";
                case SystemLanguage.Norwegian:
                    return "nb-NO";
                case SystemLanguage.Polish:
                    return "pl-PL";
                case SystemLanguage.Portuguese:
                    return "pt-PT";
                case SystemLanguage.Romanian:
                    return "ro-RO";
                case SystemLanguage.Russian:
                    return "ru-RU";
                case SystemLanguage.SerboCroatian:
                    return "sr-Cyrl-BA";
                case SystemLanguage.Slovak:
                    return "sk-SK";
                case SystemLanguage.Slovenian:
                    return "sl-SI";
                case SystemLanguage.Spanish:
                    return "es-ES";
                case SystemLanguage.Swedish:
                    return "sv-SE";
                case SystemLanguage.Thai:
                    return "th-TH";
                case SystemLanguage.Turkish:
                    return "tr-TR";
                case SystemLanguage.Ukrainian:
                    return "uk-UA";
                case SystemLanguage.Vietnamese:
                    return "vi-VN";

                // 対象外
                case SystemLanguage.Unknown:
                default:
                    return "en-US";
            }
        }
    }

    //--------------------------------------------------------------------------------------------

    static bool isUseTwitter()
    {
        // Both support checks go straight to the contribution service. They are called each time
        // the gasoline info page is built.
        return GARRIREXRacing.service.contributionService.IsSupportTweet();
    }

    static bool isUseFacebook()
    {
        return GARRIREXRacing.service.contributionService.IsSupportFacebook();
    }

	//--------------------------------------------------------------------------------------------
	public override void AddEventHandler()
	{
		// RemoveEventHandler must pass the same event ids and method groups used here so that each
		// registration is matched and removed.
		UIManagerScript uiManager = UIManagerScript.Instance;

        uiManager.AddEventHandler(eventIDShowWindow, OnShowWindow);
		uiManager.AddEventHandler(eventIDUseItem, OnUseItem);
        uiManager.AddEventHandler(eventIDPostSNS, OnPostSNS);
	}
	
	public override void RemoveEventHandler()
	{
		UIManagerScript uiManager = UIManagerScript.Instance;
		
		uiManager.RemoveEventHandler(eventIDShowWindow, OnShowWindow);
		uiManager.RemoveEventHandler(eventIDUseItem, OnUseItem);
        uiManager.RemoveEventHandler(eventIDPostSNS, OnPostSNS);
	}
}
