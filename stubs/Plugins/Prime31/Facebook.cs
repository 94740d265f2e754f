// Stand-in for the Prime31 Facebook plugin (FacebookAndroid, Prime31.FacebookManager, Prime31.Facebook): never signed in, every login/share/graph call fails on the next frame; app events are recorded.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Prime31
{
    public enum FacebookSessionDefaultAudience { Everyone }

    /// <summary>Events the Facebook plugin raises on the main thread.</summary>
    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<string> dialogCompletedWithUrlEvent;
        public static event Action<P31Error> dialogFailedEvent;
        public static event Action reauthorizationSucceededEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
        public static event Action<P31Error> shareDialogFailedEvent;

        internal static void RaiseLoginFailed(string message) { var e = new P31Error(message); EngineHost.Post(() => loginFailedEvent?.Invoke(e)); }
        internal static void RaiseReauthorizationFailed(string message) { var e = new P31Error(message); EngineHost.Post(() => reauthorizationFailedEvent?.Invoke(e)); }
        internal static void RaiseShareDialogFailed(string message) { var e = new P31Error(message); EngineHost.Post(() => shareDialogFailedEvent?.Invoke(e)); }
    }

    /// <summary>Graph API access; without a session every request fails.</summary>
    public class Facebook
    {
        static readonly Facebook shared = new Facebook();
        public static Facebook instance => shared;

        /// <summary>Calls completionHandler(error, null) on the next frame.</summary>
        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            if (completionHandler != null) EngineHost.Post(() => completionHandler("Facebook session is not open (stand-in)", null));
        }
    }
}

public static class FacebookAndroid
{
    public static void init(bool printKeyHash = true) { }
    public static bool isSessionValid() { return false; }
    public static void login() { FacebookManager.RaiseLoginFailed("Facebook login is not available (stand-in)"); }
    public static void loginWithReadPermissions(string[] permissions) { login(); }
    public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
    {
        FacebookManager.RaiseReauthorizationFailed("Facebook session is not open (stand-in)");
    }
    public static List<object> getSessionPermissions() { return new List<object>(); }
    public static void showFacebookShareDialog(Dictionary<string, object> parameters)
    {
        FacebookManager.RaiseShareDialogFailed("Facebook share dialog is not available (stand-in)");
    }
    public static void logout() { }

    /// <summary>App events the game logged, one line each: "NAME", "NAME 1.01", then "{key=value, ...}" when given.</summary>
    public static readonly List<string> LoggedEvents = new List<string>();

    public static void logEvent(string eventName, Dictionary<string, object> parameters = null) { Log(eventName, parameters); }
    public static void logEvent(string eventName, double valueToSum, Dictionary<string, object> parameters = null)
    {
        Log(eventName + " " + valueToSum.ToString("r", System.Globalization.CultureInfo.InvariantCulture), parameters);
    }

    static void Log(string line, Dictionary<string, object> parameters)
    {
        if (parameters != null) line += " {" + string.Join(", ", System.Linq.Enumerable.Select(parameters, p => p.Key + "=" + p.Value)) + "}";
        LoggedEvents.Add(line);
    }
}
