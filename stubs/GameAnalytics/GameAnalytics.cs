// Stand-in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK). The real SDK isn't available here:
// events are printed to the log and kept in GameAnalytics.Events; nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Sink = 2 }

    public static class GameAnalytics
    {
        /// <summary>Every event so far, as logged without the prefix (e.g. "design StartUP:steam").</summary>
        public static readonly List<string> Events = new List<string>();

        static void Record(string e)
        {
            Events.Add(e);
            Debug.Log("[GameAnalytics stand-in] " + e);
        }

        public static void NewDesignEvent(string eventName) => Record("design " + eventName);

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Record("resource " + flowType + " " + currency + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + itemType + " " + itemId);
    }
}
