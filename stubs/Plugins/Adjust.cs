// Stand-in for the Adjust SDK 3.x for Unity (Adjust MonoBehaviour, com.adjust.sdk.AdjustUtil): records launches and tracked events for inspection, sends nothing.
using System.Collections.Generic;
using System.Globalization;
using com.adjust.sdk;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustUtil
    {
        public enum AdjustEnvironment { Sandbox, Production }
        public enum LogLevel { Info }
    }
}

public class Adjust : MonoBehaviour
{
    public string appToken = "{Your App Token}";
    public AdjustUtil.AdjustEnvironment environment = AdjustUtil.AdjustEnvironment.Sandbox;
    public AdjustUtil.LogLevel logLevel = AdjustUtil.LogLevel.Info;
    public bool eventBuffering = false;

    /// <summary>What the game reported, one line each: "launch TOKEN Production", "event TOKEN", "revenue 12000 TOKEN".</summary>
    public static readonly List<string> Tracked = new List<string>();

    public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering)
    {
        Tracked.Add("launch " + appToken + " " + environment);
    }

    public static void trackEvent(string eventToken, Dictionary<string, string> parameters = null)
    {
        Tracked.Add("event " + eventToken);
    }

    public static void trackRevenue(double cents, string eventToken = null, Dictionary<string, string> parameters = null)
    {
        Tracked.Add("revenue " + cents.ToString("r", CultureInfo.InvariantCulture) + " " + eventToken);
    }
}
