/*
 * Serves the options screens of a web view. Each handler is bound to an event ID string, reads its
 * arguments, updates OutGamePlayerPrefs or a service, and answers through webController.NextPage
 * with a JSON string or null. Setter handlers parse all their arguments inside one try block
 * before changing anything, and return without answering if parsing throws. After a successful
 * set, the page JSON is rebuilt from the stored preference values, so the reply shows what was
 * actually saved, including any clamping. AddEventHandler and RemoveEventHandler use the same ID
 * and method pairs, so every registration can be undone.
 */
using UnityEngine;

public class HCOptionScript : htmlControllerBase
{
		/// <summary>
		/// Event ID strings that the web page sends; AddEventHandler binds each one to one handler
		/// below.
		/// </summary>
		private const string eventIDShow = "OnShowOption";
		private const string eventIDShowSound = "OnShowSoundOption";
		private const string eventIDSetVolume = "OnSetSoundVolume";
		private const string eventIDShowNotification = "OnShowNotificationOption";
		private const string eventIDSetNotification = "OnSetNotificationConfig";
        private const string eventIDResetSnsSetting = "OnResetSnsSetting";
        private const string eventIDShowDistanceUnit = "OnShowDistanceUnit";
        private const string eventIDSetDistanceUnit = "OnSetDistanceUnit";

        /// <summary>
        /// Parsed from the "type" argument of OnSetSoundVolume; each member selects one of the two
        /// volume preferences in setSoundVolume.
        /// </summary>
        private enum SoundType
        {
            SE,
            BGM,
        }
        /// <summary>
        /// Selects which preference setNotificationConfig writes; ANNOUNCE goes to the push flag,
        /// the other three to local notification flags.
        /// </summary>
        private enum NotificationType
        {
            GASOLINE,
            LOGIN,
            ANNOUNCE,
            BOSS,
        }
        /// <summary>
        /// Selects which logout call OnRestSnsSetting makes.
        /// </summary>
        private enum SnsType
        {
            twitter,
            facebook
        }

        #region WebEventFunction

		//---------------------
		private void OnShowPage(System.Collections.Generic.IDictionary<string, object> args)
		{
			OnUIEventHandlerBase(args, true);

			// The top options page needs no data, so null is sent as the page payload.
			htmlControllerBase.webController.NextPage(null);
		}
        //---------------------
        private void OnShowSoundPage(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, true);
            
            // Built from the saved preferences, for example {"volume_bgm":80,"volume_se":50}.
            string json = makeSoundPageJson();
            htmlControllerBase.webController.NextPage(json);
        }

        //------
        private void OnSetSoundVolume(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, false);
            
            SoundType type;
            int volume;

            // Both arguments are parsed before anything is written, so a bad "volume" leaves every
            // setting untouched even when "type" was valid.
            try
            {
                ParseEnumErrorCodes enumErrorCodes;
                // Each failure kind gets its own error code, so a reported error names both the
                // argument and the problem.
                enumErrorCodes.KeyNotFound = WebViewErrorCode.OptionSetVolumeTypeNotFound;
                enumErrorCodes.InvalidCast = WebViewErrorCode.OptionSetVolumeTypeInvalidCast;
                enumErrorCodes.Argument = WebViewErrorCode.OptionSetVolumeTypeArgument;
                type = ParseEnum<SoundType>(args, "type", enumErrorCodes);

                ParseIntErrorCodes intErrorCodes;
                intErrorCodes.KeyNotFound = WebViewErrorCode.OptionSetVolumeVolumeNotFound;
                intErrorCodes.InvalidCast = WebViewErrorCode.OptionSetVolumeVolumeInvalidCast;
                intErrorCodes.Overflow = WebViewErrorCode.OptionSetVolumeVolumeOverflow;
                volume = ParseInt(args, "volume", intErrorCodes);
            }
            catch (System.Exception)
            {
                // On a parse failure the handler returns without calling NextPage, so this call
                // sends the page no new JSON.
                return;
            }

            // setSoundVolume clamps the value, so a request of 150 is stored as 100 and the
            // rebuilt JSON shows 100.
            setSoundVolume(type, volume);
            //データが変わったので再度同じページのjsonを表示
            string json = makeSoundPageJson();
            htmlControllerBase.webController.NextPage(json);
        }

        //-------
        private void OnShowNotificationPage(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, true);
            
            string json = makeNotificationPageJson();
            htmlControllerBase.webController.NextPage(json);
        }
        //------
        private void OnSetNotificationConfig(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, false);

            NotificationType type;
            bool config;
            try
            {
                ParseEnumErrorCodes enumErrorCodes;
                enumErrorCodes.KeyNotFound = WebViewErrorCode.OptionSetNotificationTypeNotFound;
                enumErrorCodes.InvalidCast = WebViewErrorCode.OptionSetNotificationTypeInvalidCast;
                enumErrorCodes.Argument = WebViewErrorCode.OptionSetNotificationTypeArgument;
                type = ParseEnum<NotificationType>(args, "type", enumErrorCodes);

                ParseBoolErrorCodes boolErrorCodes;
                boolErrorCodes.KeyNotFound = WebViewErrorCode.OptionSetNotificationNotificationNotFound;
                boolErrorCodes.InvalidCast = WebViewErrorCode.OptionSetNotificationNotificationInvalidCast;
                config = ParseBool(args, "notification", boolErrorCodes);
            }
            catch (System.Exception)
            {
                return;
            }

            // Stores the flag and refreshes the notifications that belong to that type.
            setNotificationConfig(type, config);

            //データが変わったので再度同じページのjsonを表示
            string json = makeNotificationPageJson();
            htmlControllerBase.webController.NextPage(json);
        }

        /// <summary>
        /// Logs out of the service chosen by "type"; no preference is written here, so the page
        /// gets null back.
        /// </summary>
        private void OnRestSnsSetting(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, false);

            SnsType type;
            try
            {
                ParseEnumErrorCodes enumErrorCodes;
                enumErrorCodes.KeyNotFound = WebViewErrorCode.OptionSnsRestTypeNotFound;
                enumErrorCodes.InvalidCast = WebViewErrorCode.OptionSnsRestTypeInvalidCast;
                enumErrorCodes.Argument = WebViewErrorCode.OptionSnsRestTypeArgument;
                type = ParseEnum<SnsType>(args, "type", enumErrorCodes);
            }
            catch (System.Exception)
            {
                return;
            }

            switch (type)
            {
                case SnsType.twitter:
                    GARRIREXRacing.service.contributionService.LogoutTwitter();
                    break;
                case SnsType.facebook:
                    GARRIREXRacing.service.contributionService.LogoutFacebook();
                    break;
            }
            
            //変わったとかはないのでそのまま
            htmlControllerBase.webController.NextPage(null);
        }

        private void OnShowDistanceUnit(System.Collections.Generic.IDictionary<string, object> args)
        {
            // Passes false like the setter handlers, whereas the other page-show handlers pass
            // true.
            OnUIEventHandlerBase(args, false);

            // Reads the current unit from OutGamePlayerPrefs, for example {"unit":"X"} for a
            // member named X.
            string json = makeDistancePageJson();
            htmlControllerBase.webController.NextPage(json);
        }

        private void OnSetDistanceUnit(System.Collections.Generic.IDictionary<string, object> args)
        {
            OnUIEventHandlerBase(args, false);

            RaceUIScript.DistanceUnit unit;
            try
            {
                ParseEnumErrorCodes enumErrorCodes;
                enumErrorCodes.KeyNotFound = WebViewErrorCode.OptionSetDistanceUnitUnitNotFount;
                enumErrorCodes.InvalidCast = WebViewErrorCode.OptionSetDistanceUnitUnitInvalidCast;
                enumErrorCodes.Argument = WebViewErrorCode.OptionSetDistanceUnitUnitArgument;
                unit = ParseEnum<RaceUIScript.DistanceUnit>(args, "unit", enumErrorCodes);
            }
            catch (System.Exception)
            {
                return;
            }

            // Written before the page JSON is rebuilt, so the reply carries the new unit.
            OutGamePlayerPrefs.distanceUnit = unit;

            //データが変わったので再度同じページのjsonを表示
            string json = makeDistancePageJson();
            htmlControllerBase.webController.NextPage(json);
        }
        #endregion
        /// <summary>
        /// Clamps first, then both stores the volume in OutGamePlayerPrefs and applies it through
        /// the web controller's SE or BGM setup.
        /// </summary>
        private void setSoundVolume(SoundType type, int volume)
        {
            // Example: -5 becomes 0, 250 becomes 100, and 60 passes unchanged.
            volume = Mathf.Clamp(volume, 0, 100);
            switch (type)
            {
                case SoundType.SE:
                    OutGamePlayerPrefs.soundVolumeSE = volume;
                    htmlControllerBase.webController.SetupVolumeSE(volume);
                    break;
                case SoundType.BGM:
                    OutGamePlayerPrefs.soundVolumeBGM = volume;
                    htmlControllerBase.webController.SetupVolumeBGM(volume);
                    break;
            }
        }
        /// <summary>
        /// The JSON is assembled by hand; both values are ints, so no quoting or escaping is
        /// needed.
        /// </summary>
        private string makeSoundPageJson()
        {
            var sb = new System.Text.StringBuilder(256);
            #region 本体
            sb.Append("{");
            //------
            sb.Append("\"volume_bgm\":").Append(OutGamePlayerPrefs.soundVolumeBGM);
            sb.Append(",");
            sb.Append("\"volume_se\":").Append(OutGamePlayerPrefs.soundVolumeSE);

            sb.Append("}");
            #endregion

            return sb.ToString();
        }

        //---------
        private void setNotificationConfig(NotificationType type, bool config)
        {
            switch (type)
            {
                case NotificationType.GASOLINE:
                    OutGamePlayerPrefs.notificationGasoline = config;
                    GARRIREXRacing.service.notificationService.RefleshLocalNotification();
                    break;
                case NotificationType.LOGIN:
                    OutGamePlayerPrefs.notificationLogin = config;
                    GARRIREXRacing.service.notificationService.RefleshLocalNotification();
                    break;
                case NotificationType.ANNOUNCE:
                    OutGamePlayerPrefs.notificationPush = config;
                    GARRIREXRacing.service.notificationService.RefleshPusuNotification();
                    break;
                case NotificationType.BOSS:
                    OutGamePlayerPrefs.notificationBossBattle = config;
                    GARRIREXRacing.service.notificationService.RefleshLocalNotification();
                    break;
            }
        }
        /// <summary>
        /// Four flags rendered with ToJsonString; the announce key carries notificationPush,
        /// matching the ANNOUNCE case in setNotificationConfig.
        /// </summary>
        private string makeNotificationPageJson()
        {
            var sb = new System.Text.StringBuilder(512);
            #region 本体
            sb.Append("{");
            //------
            sb.Append("\"notification_gasoline\":").Append(OutGamePlayerPrefs.notificationGasoline.ToJsonString());
            sb.Append(",");
            
            sb.Append("\"notification_login\":").Append(OutGamePlayerPrefs.notificationLogin.ToJsonString());
            sb.Append(",");

            sb.Append("\"notification_announce\":").Append(OutGamePlayerPrefs.notificationPush.ToJsonString());
            sb.Append(",");
            //------
            sb.Append("\"notification_boss\":").Append(OutGamePlayerPrefs.notificationBossBattle.ToJsonString());

            sb.Append("}");
            #endregion

            return sb.ToString();
        }

        private string makeDistancePageJson()
        {
            var sb = new System.Text.StringBuilder(128);
            sb.Append("{");

            // The enum member name is written inside quotes; member names are plain identifiers,
            // so they need no escaping.
            sb.Append("\"unit\":\"").Append(OutGamePlayerPrefs.distanceUnit.ToString()).Append("\"");

            sb.Append("}");

            return sb.ToString();
        }
        

        /// <summary>
        /// Runs each time the component is enabled: hides the car garage view and switches to the
        /// main menu BGM.
        /// </summary>
        private void OnEnable()
		{
			htmlControllerBase.webController.displayCarGarage(false);
            
            htmlControllerBase.webController.PlayBGM(WebController.BGM.MenuMain);
        }
    /// <summary>
    /// Binds every event ID constant to its handler on the UIManagerScript singleton; each pair is
    /// repeated in RemoveEventHandler.
    /// </summary>
    public override void AddEventHandler()
    {
        UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.AddEventHandler(eventIDShow, this.OnShowPage);
        uiManager.AddEventHandler(eventIDShowSound, this.OnShowSoundPage);
        uiManager.AddEventHandler(eventIDSetVolume, this.OnSetSoundVolume);
        uiManager.AddEventHandler(eventIDShowNotification, this.OnShowNotificationPage);
        uiManager.AddEventHandler(eventIDSetNotification, this.OnSetNotificationConfig);
        uiManager.AddEventHandler(eventIDResetSnsSetting, this.OnRestSnsSetting);
        uiManager.AddEventHandler(eventIDShowDistanceUnit, this.OnShowDistanceUnit);
        uiManager.AddEventHandler(eventIDSetDistanceUnit, this.OnSetDistanceUnit);
    }

    /// <summary>
    /// Must remove exactly the pairs added above; a pair left out here would keep that handler
    /// registered.
    /// </summary>
    public override void RemoveEventHandler()
    {
        UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.RemoveEventHandler(eventIDShow, this.OnShowPage);
        uiManager.RemoveEventHandler(eventIDShowSound, this.OnShowSoundPage);
        uiManager.RemoveEventHandler(eventIDSetVolume, this.OnSetSoundVolume);
        uiManager.RemoveEventHandler(eventIDShowNotification, this.OnShowNotificationPage);
        uiManager.RemoveEventHandler(eventIDSetNotification, this.OnSetNotificationConfig);
        uiManager.RemoveEventHandler(eventIDResetSnsSetting, this.OnRestSnsSetting);
        uiManager.RemoveEventHandler(eventIDShowDistanceUnit, this.OnShowDistanceUnit);
        uiManager.RemoveEventHandler(eventIDSetDistanceUnit, this.OnSetDistanceUnit);
    }
}
