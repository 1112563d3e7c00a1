// Stand-in for Steamworks.NET's SteamAPI, SteamUser, SteamUserStats, SteamFriends, SteamUtils, SteamClient, Packsize and DllCheck:
// Steam is not running. RestartAppIfNecessary is the game's ownership (DRM) check and always answers true: the game must be
// restarted through Steam; nothing passes it. Stats and achievements that are set are kept in memory (SteamHost).
using System.Collections.Generic;
using System.Text;
using StandIn;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }

        public static bool Init()
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID();
        }

        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            return new HAuthTicket();
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return SteamHost.Stats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamHost.Stats[pchName] = nData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamHost.Achievements.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamHost.Stats.Clear();
            if (bAchievementsToo)
            {
                SteamHost.Achievements.Clear();
            }
            return true;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return string.Empty;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t();
        }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    // The Steamworks stand-in's own host API (not Steamworks.NET): the stats and achievements set, cleared on StandIn.Host.WorldReset.
    public static class SteamHost
    {
        public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        public static readonly HashSet<string> Achievements = new HashSet<string>();

        static SteamHost()
        {
            Host.WorldReset += () =>
            {
                Stats.Clear();
                Achievements.Clear();
            };
        }
    }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);
}
