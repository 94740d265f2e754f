// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform): a social platform that never signs in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => false;

        /// <summary>Sign-in fails: callback(false) on the next frame.</summary>
        public void Authenticate(Action<bool> callback) { if (callback != null) EngineHost.Post(() => callback(false)); }
        public void SignOut() { }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) EngineHost.Post(() => callback(false)); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) EngineHost.Post(() => callback(new IAchievementDescription[0])); }
        public void ShowAchievementsUI() { }
    }
}
