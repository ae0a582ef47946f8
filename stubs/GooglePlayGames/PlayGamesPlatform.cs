// Stand-in for Google Play Games (GooglePlayGames): the platform the game configures and activates; sign-in itself is UnityEngine.Social's stand-in. Not the real plug-in.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        // Social.localUser already is the Play Games user here.
        public static void Activate()
        {
        }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            Console.WriteLine("Leaderboard screen shown: " + leaderboardId + " " + span);

            if (callback != null)
                callback(UIStatus.Valid);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid
    }
}
