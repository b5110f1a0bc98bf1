// Stand-in for the Steam client's user-stats API (namespace Steamworks): achievements are kept in
// memory for the process and every call is logged with Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            Debug.Log("SteamUserStats.SetAchievement(" + pchName + ")");
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            Debug.Log("SteamUserStats.GetAchievement(" + pchName + ") = " + pbAchieved);
            return true;
        }

        /// <summary>The achievements are already kept; this only logs the upload.</summary>
        public static bool StoreStats()
        {
            Debug.Log("SteamUserStats.StoreStats()");
            return true;
        }

        // ---- for a host or test ----

        /// <summary>The names of the achievements set so far, sorted.</summary>
        public static string[] Achieved { get { return achieved.OrderBy(n => n, System.StringComparer.Ordinal).ToArray(); } }

        public static void ClearStandIn() { achieved.Clear(); }
    }
}
