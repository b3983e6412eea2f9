// Stand-in for the Appodeal ads SDK: no ads are shown; initialize and show only log what they were asked.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;

        public static void initialize(string aAppKey, int aAdTypes)
        {
            Debug.Log("Appodeal.initialize(" + aAppKey + ", " + aAdTypes + ")");
        }

        public static void show(int aAdTypes)
        {
            Debug.Log("Appodeal.show(" + (aAdTypes == INTERSTITIAL ? "INTERSTITIAL" : aAdTypes.ToString()) + "): no ad shown");
        }
    }
}
