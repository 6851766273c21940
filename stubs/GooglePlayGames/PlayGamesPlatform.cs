// Stand-in for the Google Play Games Unity plug-in (GooglePlayGames) and the Java wrapper types it
// ships. There is no Play Games service or Java VM here, so this plain replacement answers sign-in
// at once: false, unless a test puts a signed-in account on it (signedInAccount).
using System;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool requestServerAuthCode { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration();

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                _config.requestServerAuthCode = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return _config;
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesClientConfiguration configuration { get; private set; }
        public static bool activated { get; private set; }

        // Stand-in only: the account signed in on this device, set by a test; null here.
        public string signedInAccount { get; set; }

        bool _authenticated;

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        public static void Activate()
        {
            activated = true;
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = signedInAccount != null;
            callback(_authenticated);
        }

        public void SignOut()
        {
            _authenticated = false;
        }
    }
}

namespace Google.Developers
{
    public class JavaObjWrapper
    {
        public IntPtr rawObject { get; private set; }
        public string className { get; private set; }
        public object[] arguments { get; private set; }

        public JavaObjWrapper()
        {
        }

        public JavaObjWrapper(IntPtr rawObject)
        {
            this.rawObject = rawObject;
        }

        // No Java VM here: keeps the class and arguments asked for.
        public void CreateInstance(string className, object[] args)
        {
            this.className = className;
            arguments = args;
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
    }

    public class GoogleApiClient : global::Google.Developers.JavaObjWrapper
    {
    }
}
