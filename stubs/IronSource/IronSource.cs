// Stand-in for the IronSource ads SDK (global namespace): no real ads; a rewarded video is always available and showing one raises opened, started, ended, rewarded and closed over the next frames (driven by UnityEngine.Host.OnFrame).
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    static readonly Queue<Action> pending = new Queue<Action>();
    bool interstitialLoaded;

    // A host reset is a new app start: no pending ads.
    static IronSource()
    {
        Host.OnReset += () => { pending.Clear(); Host.OnFrame -= Tick; Agent.interstitialLoaded = false; };
    }

    public void reportAppStarted() { }
    public void validateIntegration() { }
    /// <summary>
    /// Ignores the key and the ad units; the SDK starts and begins loading ads here.
    /// </summary>
    public void init(string appKey, params string[] adUnits) { }
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { }
    public void displayBanner() { }
    /// <summary>
    /// Always true here; the SDK reports true only while a rewarded video is loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() { return true; }

    /// <summary>
    /// Every call here ends rewarded, with an empty placement; with the SDK, a show can fail or
    /// close without a reward.
    /// </summary>
    public void showRewardedVideo()
    {
        var placement = new IronSourcePlacement();
        Later(() => { IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke(); IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke(); });
        Later(() => { IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke(); IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(placement); });
        Later(() => IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke());
    }

    public void loadInterstitial()
    {
        Later(() => { interstitialLoaded = true; IronSourceEvents.onInterstitialAdReadyEvent?.Invoke(); });
    }

    public void showInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Later(() => IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke());
        Later(() => IronSourceEvents.onInterstitialAdClosedEvent?.Invoke());
    }

    // One queued callback runs per frame.
    static void Later(Action a)
    {
        pending.Enqueue(a);
        Host.OnFrame -= Tick;
        Host.OnFrame += Tick;
    }

    static void Tick(float dt)
    {
        if (pending.Count > 0) try { pending.Dequeue()(); } catch (Exception e) { Debug.LogException(e); }
        if (pending.Count == 0) Host.OnFrame -= Tick;
    }
}

public class IronSourceConfig
{
    public static IronSourceConfig Instance { get; } = new IronSourceConfig();
    public void setClientSideCallbacks(bool status) { }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo", INTERSTITIAL = "interstitial", OFFERWALL = "offerwall", BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public enum IronSourceBannerPosition { BOTTOM = 2 }

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent, onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent, onInterstitialAdReadyEvent;

    static IronSourceEvents() { Host.OnReset += Clear; }

    static void Clear()
    {
        onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onRewardedVideoAdStartedEvent = onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = onInterstitialAdLoadFailedEvent = null;
        onInterstitialAdOpenedEvent = onInterstitialAdClosedEvent = onInterstitialAdReadyEvent = null;
    }
}

public class IronSourcePlacement { }

public class IronSourceError { }
