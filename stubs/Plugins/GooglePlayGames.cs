// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform): a social platform that signs in a local stand-in player and takes achievement progress, each answered on the next frame; what the user sees is recorded for the Player to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        bool signedIn;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        /// <summary>What the user saw, one line each: "signed in as Stand-in Player", "achievement ID progress 50", "achievements shown", "signed out".</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        /// <summary>Signs in: callback(true) on the next frame.</summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Shown.Add("signed in as Stand-in Player");
            if (callback != null) EngineHost.Post(() => callback(true));
        }

        public void SignOut()
        {
            signedIn = false;
            Shown.Add("signed out");
        }

        /// <summary>Takes the progress while signed in: callback(signed in) on the next frame.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool taken = signedIn;
            if (taken) Shown.Add("achievement " + achievementID + " progress " + progress.ToString(CultureInfo.InvariantCulture));
            if (callback != null) EngineHost.Post(() => callback(taken));
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) EngineHost.Post(() => callback(new IAchievementDescription[0])); }
        public void ShowAchievementsUI() { Shown.Add("achievements shown"); }
    }
}
