// Stand-in for the SmartBeat crash-reporting SDK (static class SmartBeat.SmartBeat): no-ops.
namespace SmartBeat
{
    public static class SmartBeat
    {
        public static void init(string apiKey, bool enabled) { }
        public static void enableScreenshot() { }
        public static void enableLog() { }
        public static void onPause(bool pauseStatus) { }
        public static void addExtraData(string key, string value) { }
    }
}
