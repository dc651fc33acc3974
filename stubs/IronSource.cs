// Stand-in for the ironSource ad SDK. Not the ad service: init and loads succeed, loadBanner raises
// the banner-loaded event, loadInterstitial makes one ready, showInterstitial raises opened then
// closed, showRewardedVideo raises opened, rewarded and closed (the player watched it), or opened
// and closed when a test has set closesVideoEarly. Each call prints one line.
using System;
using UnityEngine;

public class IronSourceError { public override string ToString() => "IronSourceError"; }
public class IronSourcePlacement { }
public static class IronSourceAdUnits { public const string REWARDED_VIDEO = "rewardedvideo", INTERSTITIAL = "interstitial", BANNER = "banner"; }
public class IronSourceBannerSize { public static readonly IronSourceBannerSize LARGE_BANNER = new IronSourceBannerSize(); }
public enum IronSourceBannerPosition { TOP, BOTTOM }

public static class IronSourceEvents
{
    public static event Action onBannerAdLoadedEvent, onBannerAdClickedEvent, onBannerAdScreenPresentedEvent, onBannerAdScreenDismissedEvent, onBannerAdLeftApplicationEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent, onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent, onRewardedVideoAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    internal static void BannerLoaded() => onBannerAdLoadedEvent?.Invoke();
    internal static void InterstitialReady() => onInterstitialAdReadyEvent?.Invoke();
    internal static void InterstitialShown() { onInterstitialAdOpenedEvent?.Invoke(); onInterstitialAdShowSucceededEvent?.Invoke(); onInterstitialAdClosedEvent?.Invoke(); }
    internal static void RewardedShown(bool watched)
    {
        onRewardedVideoAdOpenedEvent?.Invoke(); onRewardedVideoAdStartedEvent?.Invoke();
        if (watched) { onRewardedVideoAdEndedEvent?.Invoke(); onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement()); }
        onRewardedVideoAdClosedEvent?.Invoke();
    }
    internal static void Reset()
    {
        foreach (var f in typeof(IronSourceEvents).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)) f.SetValue(null, null);
    }
}

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    public bool initialized, bannerShown, interstitialReady, closesVideoEarly;

    static void Print(string s) => Runtime.Print("[ad] " + s);
    /// <summary>
    /// setUserId, shouldTrackNetworkState, validateIntegration, setAdaptersDebug and
    /// onApplicationPause do nothing here. In the SDK each passes its setting or state on to the ad
    /// service.
    /// </summary>
    public void setUserId(string id) { }
    public void init(string appKey, string[] adUnits) { initialized = true; Print("init " + string.Join(",", adUnits)); }
    public void shouldTrackNetworkState(bool track) { }
    public void validateIntegration() { }
    public void setAdaptersDebug(bool debug) { }
    public void onApplicationPause(bool paused) { }
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { bannerShown = true; Print("banner shown"); IronSourceEvents.BannerLoaded(); }
    public void destroyBanner() { if (bannerShown) Print("banner hidden"); bannerShown = false; }
    public void loadInterstitial() { interstitialReady = true; IronSourceEvents.InterstitialReady(); }
    public bool isInterstitialReady() => interstitialReady;
    /// <summary>
    /// Shows even when no interstitial has been loaded. The SDK raises the show-failed event in
    /// that case.
    /// </summary>
    public void showInterstitial() { interstitialReady = false; Print("interstitial shown"); IronSourceEvents.InterstitialShown(); }
    /// <summary>
    /// Availability here follows init alone, while the SDK reports a rewarded video available only
    /// once one has loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() => initialized;
    public void showRewardedVideo() { Print(closesVideoEarly ? "rewarded video closed early" : "rewarded video watched"); IronSourceEvents.RewardedShown(!closesVideoEarly); }

    internal static void Reset() { Agent.initialized = Agent.bannerShown = Agent.interstitialReady = Agent.closesVideoEarly = false; IronSourceEvents.Reset(); }
}
