// Stand-in for the Prime31 Facebook plugin (FacebookAndroid, Prime31.FacebookManager, Prime31.Facebook): login opens a session for a local stand-in user, the share dialog shares and the graph gives the user's id, each answered on the next frame (reauthorization fails); app events and what the user sees are recorded for the Player to print.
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

        internal static void RaiseSessionOpened() { EngineHost.Post(() => sessionOpenedEvent?.Invoke()); }
        internal static void RaiseReauthorizationFailed(string message) { var e = new P31Error(message); EngineHost.Post(() => reauthorizationFailedEvent?.Invoke(e)); }
        internal static void RaiseShareDialogSucceeded(Dictionary<string, object> result) { EngineHost.Post(() => shareDialogSucceededEvent?.Invoke(result)); }
    }

    /// <summary>Graph API access: "me" is the stand-in user while the session is open; without a session every request fails.</summary>
    public class Facebook
    {
        static readonly Facebook shared = new Facebook();
        public static Facebook instance => shared;

        /// <summary>Calls completionHandler(null, {"id": ID}) or completionHandler(error, null) on the next frame.</summary>
        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            string error = FacebookAndroid.isSessionValid() ? null : "Facebook session is not open (stand-in)";
            object me = error == null ? new Dictionary<string, object> { { "id", FacebookAndroid.StandInUserId } } : null;
            if (completionHandler != null) EngineHost.Post(() => completionHandler(error, me));
        }
    }
}

public static class FacebookAndroid
{
    internal const string StandInUserId = "100000000000001", StandInUserName = "Stand-in User";
    static bool session;

    public static void init(bool printKeyHash = true) { }
    public static bool isSessionValid() { return session; }
    public static void login()
    {
        session = true;
        LoggedEvents.Add("signed in as " + StandInUserName + " (id " + StandInUserId + ")");
        FacebookManager.RaiseSessionOpened();
    }
    public static void loginWithReadPermissions(string[] permissions) { login(); }
    public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
    {
        FacebookManager.RaiseReauthorizationFailed("Facebook session is not open (stand-in)");
    }
    public static List<object> getSessionPermissions() { return new List<object>(); }
    public static void showFacebookShareDialog(Dictionary<string, object> parameters)
    {
        Log("shared", parameters);
        FacebookManager.RaiseShareDialogSucceeded(new Dictionary<string, object> { { "postId", StandInUserId + "_1" } });
    }
    public static void logout()
    {
        if (session) LoggedEvents.Add("signed out");
        session = false;
    }

    /// <summary>
    /// What the game did, one line each: app events it logged ("NAME", "NAME 1.01", then "{key=value, ...}" when given),
    /// and what the user saw: "signed in as NAME (id ID)", "shared {link=URL}", "signed out".
    /// </summary>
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
