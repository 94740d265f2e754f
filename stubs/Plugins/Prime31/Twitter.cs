// Stand-in for the Prime31 Twitter plugin (TwitterAndroid, Prime31.TwitterManager): never logged in, login and posts fail on the next frame.
using System;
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

        internal static void RaiseLoginFailed(string error) { EngineHost.Post(() => loginFailedEvent?.Invoke(error)); }
        internal static void RaiseRequestFailed(string error) { EngineHost.Post(() => requestDidFailEvent?.Invoke(error)); }
    }
}

public static class TwitterAndroid
{
    public static void init(string consumerKey, string consumerSecret, string callbackUrlPath) { }
    public static bool isLoggedIn() { return false; }
    public static void showLoginDialog(bool useExternalBrowserForAuthentication) { TwitterManager.RaiseLoginFailed("Twitter login is not available (stand-in)"); }
    public static void postStatusUpdate(string status) { TwitterManager.RaiseRequestFailed("Twitter is not logged in (stand-in)"); }
    public static void logout() { }
}
