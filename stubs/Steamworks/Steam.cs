// Stand-in for Steamworks.NET (SteamManager, SteamUserStats): written from the game's calls, not the library.
using System.Collections.Generic;

// The stand-in plays the store's client, so it is always initialised.
public class SteamManager
{
    public static bool Initialized { get { return true; } }
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static HashSet<string> achieved = new HashSet<string>();
        public static bool SetAchievement(string pchName) { achieved.Add(pchName); return true; }
        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = achieved.Contains(pchName); return true; }
        internal static void StandInReset() { achieved.Clear(); }
    }
}
