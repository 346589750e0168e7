// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): an analytics service; it only logs.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics: initialized (stand-in, sends nothing)");
        }
    }
}
