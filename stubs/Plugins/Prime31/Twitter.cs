// Stand-in for the Prime31 Twitter plugin (TwitterAndroid, Prime31.TwitterManager): the login dialog signs in a local stand-in user and a post succeeds, each answered on the next frame; what the user sees is recorded for the Player to print.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Prime31
{
    /// <summary>Events the Twitter plugin raises on the main thread.</summary>
    public static class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<string> loginFailedEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<string> requestDidFailEvent;

        internal static void RaiseLoginSucceeded(string user) { EngineHost.Post(() => loginSucceededEvent?.Invoke(user)); }
        internal static void RaiseRequestFinished(object result) { EngineHost.Post(() => requestDidFinishEvent?.Invoke(result)); }
        internal static void RaiseRequestFailed(string error) { EngineHost.Post(() => requestDidFailEvent?.Invoke(error)); }
    }
}

public static class TwitterAndroid
{
    const string StandInUser = "standin";
    static bool loggedIn;

    /// <summary>What the user saw, one line each: "signed in as @standin", "posted: TEXT", "signed out".</summary>
    public static readonly List<string> Shown = new List<string>();

    public static void init(string consumerKey, string consumerSecret, string callbackUrlPath) { }
    public static bool isLoggedIn() { return loggedIn; }

    public static void showLoginDialog(bool useExternalBrowserForAuthentication)
    {
        loggedIn = true;
        Shown.Add("signed in as @" + StandInUser);
        TwitterManager.RaiseLoginSucceeded(StandInUser);
    }

    public static void postStatusUpdate(string status)
    {
        if (!loggedIn) { TwitterManager.RaiseRequestFailed("Twitter is not logged in (stand-in)"); return; }
        Shown.Add("posted: " + status);
        TwitterManager.RaiseRequestFinished(new Dictionary<string, object> { { "text", status } });
    }

    public static void logout()
    {
        if (loggedIn) Shown.Add("signed out");
        loggedIn = false;
    }
}
