// Stand-in for Steamworks.NET (namespace Steamworks). The real library isn't available here and no Steam client runs:
// initialisation fails, stats calls are dropped (and logged), queries give empty values.
using System.Text;
using UnityEngine;

namespace Steamworks
{
    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t();
    }

    public struct GameOverlayActivated_t { }

    /// <summary>Callback registration; no callback ever arrives here.</summary>
    public class Callback<T> { }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        /// <summary>No app id to relaunch through Steam: false.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;
        public static bool Init() => false;
        public static void Shutdown() { }
        public static void RunCallbacks() { }
    }

    public static class Packsize { public static bool Test() => true; }

    public static class DllCheck { public static bool Test() => true; }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
    }

    public static class SteamUserStats
    {
        static bool Dropped(string call)
        {
            Debug.Log("[Steam stand-in] " + call + " dropped: Steam is not running");
            return false;
        }
        public static bool RequestCurrentStats() => Dropped("RequestCurrentStats()");
        public static bool SetAchievement(string pchName) => Dropped("SetAchievement(" + pchName + ")");
        public static bool StoreStats() => Dropped("StoreStats()");
    }

    public static class SteamApps
    {
        public static int GetAppBuildId() => 0;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => "";
    }
}
