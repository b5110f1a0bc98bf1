// Stand-in for the Steam client's user-stats API (namespace Steamworks): achievements are kept in
// memory for the process and every call is logged with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly object gate = new object();
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static int storeStatsCount;

        /// <summary>Marks the achievement as achieved. Returns false for a null or empty name.</summary>
        public static bool SetAchievement(string pchName)
        {
            Debug.Log("SteamUserStats.SetAchievement(" + pchName + ")");
            if (string.IsNullOrEmpty(pchName)) return false;
            lock (gate) achieved.Add(pchName);
            return true;
        }

        /// <summary>Tells whether the achievement has been set. Returns false for a null or empty name.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            lock (gate) pbAchieved = pchName != null && achieved.Contains(pchName);
            Debug.Log("SteamUserStats.GetAchievement(" + pchName + ") = " + pbAchieved);
            return !string.IsNullOrEmpty(pchName);
        }

        /// <summary>Counts the upload; the achievements are already kept.</summary>
        public static bool StoreStats()
        {
            lock (gate) storeStatsCount++;
            Debug.Log("SteamUserStats.StoreStats()");
            return true;
        }

        // ---- for a host or test ----

        /// <summary>The names of the achievements set so far, sorted.</summary>
        public static string[] Achieved
        {
            get
            {
                lock (gate)
                {
                    List<string> names = new List<string>(achieved);
                    names.Sort(System.StringComparer.Ordinal);
                    return names.ToArray();
                }
            }
        }

        /// <summary>How many times StoreStats has been called.</summary>
        public static int StoreStatsCount { get { lock (gate) return storeStatsCount; } }

        /// <summary>Forgets every achievement and the StoreStats count.</summary>
        public static void ClearStandIn()
        {
            lock (gate)
            {
                achieved.Clear();
                storeStatsCount = 0;
            }
        }
    }
}
