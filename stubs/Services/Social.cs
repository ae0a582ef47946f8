// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) as Google Play Games serves it: signs in as the player PLAY_GAMES_PLAYER names. Not the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get; private set; } = "";
        public string userName { get; private set; } = "";
        public Texture2D image
        {
            get { return null; }
        }

        // Signs in as the player the environment variable names, read on every call; refuses when it is unset or empty.
        public void Authenticate(Action<bool> callback)
        {
            string player = Environment.GetEnvironmentVariable("PLAY_GAMES_PLAYER");
            authenticated = !string.IsNullOrEmpty(player);
            id = userName = authenticated ? player : "";

            callback(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static LocalUser user = new LocalUser();

        // What was reported while signed in, as printed: "<id> <progress>" and "<board> <score>".
        public static readonly List<string> ReportedAchievements = new List<string>();
        public static readonly List<string> ReportedScores = new List<string>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                string report = achievementID + " " + progress.ToString(CultureInfo.InvariantCulture);
                ReportedAchievements.Add(report);
                Console.WriteLine("Achievement reported: " + report);
            }

            callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                string report = board + " " + score;
                ReportedScores.Add(report);
                Console.WriteLine("Score reported: " + report);
            }

            callback(user.authenticated);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements screen shown");
        }
    }
}
