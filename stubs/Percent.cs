// Stand-in for the Percent SDK (analytics tracker, cross-promotion, UUID loader). Not the service:
// each call prints one line.
using UnityEngine;

namespace Percent
{
    public static class CrossPromotion
    {
        public static void showAds() => Runtime.Print("[promo] cross-promotion shown");
        public static bool isInterstitialShowable() => true;
    }

    public static class UUIDLoader
    {
        public static bool hasUUID() => false;
        public static string tryGetUUID() => null;
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerSeeAdsInterstitial() => Runtime.Print("[analytics] see ads interstitial");
        public void triggerSeeAdsReward() => Runtime.Print("[analytics] see ads reward");
        public void triggerInAppPurchase(string product) => Runtime.Print("[analytics] in-app purchase " + product);
    }
}
