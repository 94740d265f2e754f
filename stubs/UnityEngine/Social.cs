// Stand-in for the Unity 4 engine API (UnityEngine.SocialPlatforms, UnityEngine.Social): the calls go to the active platform.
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
    // Forwards to Active, the platform a plugin stand-in activates.
    public static class Social
    {
        /// <summary>
        /// This is null until something sets it, so every call below throws until then; Unity's
        /// Social.Active falls back to a default platform when none was set.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            Active.LoadAchievementDescriptions(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
