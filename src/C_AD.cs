/*
 * Wraps the IronSource ad SDK for banner, interstitial and rewarded video ads and reports views
 * through a PercentTracker created in Awake. InitAD sets the user id, starts the SDK for three ad
 * units, then subscribes the handlers and preloads an interstitial. Rewarded coins depend on two
 * callbacks in order: the rewarded event sets eventSuccess, and the later close event grants coins
 * through C_Game and clears the flag.
 */
using UnityEngine;
using Percent.Event;

public class C_AD : MonoBehaviour
{

    public static C_AD instance;

    void Awake()
    {
        instance = this;
        // The tracker is assigned here, before InitAD can subscribe the open and close handlers
        // that call it.
        tracker = gameObject.AddComponent<PercentTracker>();
    }

    public void InitAD()
    {
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        IronSource.Agent.init(Value.IRON_SOURCE_ANDROID_ID, new string[] { IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.BANNER, IronSourceAdUnits.INTERSTITIAL });
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        IronSource.Agent.setAdaptersDebug(false);

        // InitAD should run once: each Init method subscribes with +=, so a second call adds
        // duplicate subscriptions and every handler then fires once per call.
        InitBanner();
        InitInterstitial();
        InitRewardedVideo();
    }

    void InitBanner()
    {
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
    }

    void InitInterstitial()
    {
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent; //준비 이벤트
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent; // 실패 이벤트
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent; // 보여줌 성공 이벤트
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent; // 보여줌 실패 이벤트
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent; // 터치뜸? 이벤트
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent; // 열림? 이벤트
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;// 닫힘 이베으트
        // Requests the first interstitial right away, so one may already be loaded when
        // ShowInterstitialAd is called.
        IronSource.Agent.loadInterstitial();
    }

    void InitRewardedVideo()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    public void ShowInterstitialAd()
    {
        // Shows only when the SDK has an interstitial loaded and the cross-promotion check allows
        // it; otherwise it only requests a load, so that call shows nothing.
        if (IronSource.Agent.isInterstitialReady() && Percent.CrossPromotion.isInterstitialShowable())
            IronSource.Agent.showInterstitial();
        else
            IronSource.Agent.loadInterstitial();
    }

    public void ShowBanner()
    {
        // Loads a large banner at the top; HideBanner destroys it, so each show loads a fresh
        // banner.
        IronSource.Agent.loadBanner(IronSourceBannerSize.LARGE_BANNER, IronSourceBannerPosition.TOP);
    }

    public void HideBanner()
    {
        IronSource.Agent.destroyBanner();
    }

    //앞으로 이 함수로 리워드 불러옵니다.
    public void ShowRewardedVideo()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
            IronSource.Agent.showRewardedVideo();
        else
        {
            // When no video is available, the SDK is initialised again with only the rewarded
            // unit, and show is called straight after.
            IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
            IronSource.Agent.init(Value.IRON_SOURCE_ANDROID_ID, new string[] { IronSourceAdUnits.REWARDED_VIDEO });
            IronSource.Agent.showRewardedVideo();
        }
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }
    void InterstitialAdShowSucceededEvent()
    {
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
    }

    void InterstitialAdClickedEvent()
    {
    }
    void InterstitialAdClosedEvent()
    {
        // Each close requests the next interstitial, so one can be ready for the following show.
        IronSource.Agent.loadInterstitial();
    }
    void InterstitialAdReadyEvent()
    {
    }

    void InterstitialAdOpenedEvent()
    {
        //분석 코드 작성
        tracker.triggerSeeAdsInterstitial();
    }



    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Only records that the reward was earned; coins are handed out in the close handler.
        eventSuccess = true;
    }

    void BannerAdLoadedEvent()
    {
        Debug.Log("Banner Loaded");
    }
    void BannerAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
    }
    void BannerAdClickedEvent()
    {
    }
    void BannerAdScreenPresentedEvent()
    {
    }
    void BannerAdScreenDismissedEvent()
    {

    }
    void BannerAdLeftApplicationEvent()
    {

    }


    /************* RewardedVideo AdInfo Delegates *************/
    void RewardedVideoAdOpenedEvent()
    {
    }
    /// <summary>
    /// Coins are granted when the video closes, and only if the rewarded event below came first.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
        //분석 코드 작성

        tracker.triggerSeeAdsReward();

        if (eventSuccess)
            StartCoroutine(C_Game.instance.MakeCoin());
        // Cleared after every close, so a video closed without a preceding rewarded event grants
        // nothing.
        eventSuccess = false;
    }
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }
    void RewardedVideoAdStartedEvent()
    {
    }
    void RewardedVideoAdEndedEvent()
    {
    }
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
    }
    void OnApplicationPause(bool isPaused)
    {
        // Forwards pause and resume to the SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    PercentTracker tracker;
    /// <summary>
    /// Shared by the rewarded and closed callbacks; true only between a reward and the next close.
    /// </summary>
    bool eventSuccess;
}
