// Stand-in for the Google Play Games plugin, a service that is not rebuilt: the device's player
// signs in when asked, and stays signed in until SignOut, for this run of the program. The answer
// comes on the next frame, as the plugin's does. The achievements and leaderboards UIs and each
// report write a line (`Google Play Games: ...`) and succeed.
using System;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
        /// <summary>
        /// The id and userName are always empty here, where the plugin gives the signed-in
        /// player's.
        /// </summary>
        public string id { get { return ""; } }
        public string userName { get { return ""; } }
    }

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;
        private readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new PlayGamesPlatform();
                return s_instance;
            }
        }

        /// <summary>
        /// The configuration is ignored.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

        public static PlayGamesPlatform Activate()
        {
            // Unlike the plugin's Activate, this does not set Unity's Social.Active; it only
            // returns the instance.
            return Instance;
        }

        public PlayGamesLocalUser localUser
        {
            get { return m_localUser; }
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            // The silent flag is ignored.
            UnityEngine.Engine.NextFrame(() =>
            {
                m_localUser.authenticated = true;
                Console.WriteLine("Google Play Games: signed in");
                callback(true);
            });
        }

        public void SignOut()
        {
            m_localUser.authenticated = false;
            Console.WriteLine("Google Play Games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Google Play Games: score " + score + " reported to " + board);
            if (callback != null)
                callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Google Play Games: achievements shown");
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Google Play Games: leaderboards shown");
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled { get; set; }
        public static bool WarningLogEnabled { get; set; } = true;
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            private bool m_savedGames;

            public Builder EnableSavedGames()
            {
                m_savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = m_savedGames };
            }
        }
    }

    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4,
        NetworkError = 7,
        InternalError = 8,
    }

    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5,
    }

    public class PlayerStats
    {
    }

    public class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
        string Id { get; }
        ulong CurrentCount { get; }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public static class NativeStandIn
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<T>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
