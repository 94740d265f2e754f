// Stand-in for the Unity 4 engine API (UnityEngine.SocialPlatforms, UnityEngine.Social): a local platform that never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievementDescription { }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    // Forwards to Active, which a plugin stand-in may replace; the default answers on the next frame.
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active { get => active ??= new LocalSocialPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            Active.LoadAchievementDescriptions(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        internal static void ResetPlatform() => active = null;
    }

    sealed class LocalSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) { if (callback != null) EngineHost.Post(() => callback(false)); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) EngineHost.Post(() => callback(false));
        }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            if (callback != null) EngineHost.Post(() => callback(new IAchievementDescription[0]));
        }
        public void ShowAchievementsUI() { }
    }
}
