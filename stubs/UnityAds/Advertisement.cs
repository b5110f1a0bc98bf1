// Stand-in for the Unity Ads service (namespace UnityEngine.Advertisements): an ad is shown and
// ends at once, and its result goes to the ShowOptions.resultCallback. A host sets whether an ad
// is ready and how shown ads end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>An ad ends as soon as it is shown, so none is ever still showing.</summary>
        public static bool isShowing { get { return false; } }

        public static bool IsReady() { return Ready; }

        public static bool IsReady(string placementId) { return Ready; }

        public static void Show() { Show(null, null); }

        /// <summary>
        /// Shows an ad: ends at once with NextResult, or Failed if none is ready, and gives the
        /// result to showOptions.resultCallback.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = Ready ? NextResult : ShowResult.Failed;
            ShowCount++;
            LastPlacementId = placementId;
            Debug.Log("Advertisement.Show(" + (placementId ?? "default") + ") -> " + result);
            showOptions?.resultCallback?.Invoke(result);
        }

        // ---- for a host or test ----

        /// <summary>Whether an ad is ready, for every placement. Default true.</summary>
        public static bool Ready { get; set; } = true;

        /// <summary>How every shown ad ends while Ready. Default Finished.</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        /// <summary>How many times Show has been called.</summary>
        public static int ShowCount { get; private set; }

        /// <summary>The placement of the last Show call (null for the default placement).</summary>
        public static string LastPlacementId { get; private set; }

        /// <summary>Puts back the defaults: ready, Finished, no shows counted.</summary>
        public static void ResetStandIn()
        {
            Ready = true;
            NextResult = ShowResult.Finished;
            ShowCount = 0;
            LastPlacementId = null;
        }
    }
}
