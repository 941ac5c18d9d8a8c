/*
 * Connects the ad SDK's rewarded-video and interstitial events to game callbacks, and skips ads
 * for players who bought no-ads. Start subscribes the event handlers and starts a connectivity
 * check. InitAds must then be called to start the SDK and preload a banner and an interstitial.
 * ShowRewardAd and ShowInterialAd store the caller's callbacks and placements in fields, then
 * either pay out at once or show an ad. SDK events later go through GetReward or
 * GetIntersialReward, which call the stored callbacks and then clear them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Simple_Utility_Template;

namespace IRONSOURCE_PACKER
{
    public class IronSourceEventHandler : Singleton_Template<IronSourceEventHandler>
    {
        /// <summary>
        /// Cast to int and passed to showRewardAdsErrorCodeCallback, so THERE_ARE_NOT_REWARD
        /// arrives as 0 and UNKNOW as 1.
        /// </summary>
        enum Reward_Error
        {
            THERE_ARE_NOT_REWARD,
            UNKNOW
        }

        /// <summary>
        /// Called by GetReward with an error code when the chosen action has no stored callback.
        /// </summary>
        public System.Action<int> showRewardAdsErrorCodeCallback;

        /// <summary>
        /// Set by ShowRewardAd and cleared together at the end of GetReward, so each show pays out
        /// through at most one of them.
        /// </summary>
        private System.Action<IronSourcePlacement> m_skipRewardCallBack;
        private System.Action<IronSourcePlacement> m_closeRewardCallBack;
        private System.Action<IronSourcePlacement> m_rewardCallBack;

        private System.Action<IronSourcePlacement> m_intersialCallBack;


        /// <summary>
        /// Placements passed back to the matching callbacks, instead of the placement the SDK event
        /// carries.
        /// </summary>
        private IronSourcePlacement m_reward;
        private IronSourcePlacement m_closeReward;
        private IronSourcePlacement m_skipReward;

        private IronSourcePlacement m_intersialReward;

        /// <summary>
        /// m_HasInternet blocks the show methods only once m_HasCheckNetworkDone is true, so calls
        /// made before the first check finishes go ahead.
        /// </summary>
        private bool m_HasInternet;
        private bool m_HasCheckNetworkDone;
        /// <summary>
        /// Starts at 1 so that a close without a prior open restores normal speed.
        /// </summary>
        private float m_timeScaleBeforeIntersial = 1;


        private void Start()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += IronSourceEvents_onRewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += IronSourceEvents_onRewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += IronSourceEvents_onRewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += IronSourceEvents_onRewardedVideoAdShowFailedEvent;

            IronSourceEvents.onInterstitialAdOpenedEvent += OnIntersialAdOpen;
            IronSourceEvents.onInterstitialAdClosedEvent += OnIntersialAdClose;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += OnIntersialAdLoadFailed;
            IronSourceEvents.onInterstitialAdReadyEvent += OnIntersialAdReady;

            // First connectivity check; a later one starts only when a show method finds no
            // internet.
            StartCoroutine(f_Private_CheckWifi());
        }


        /// <summary>
        /// Must run before any show call, because Start only subscribes to events and does not
        /// start the SDK.
        /// </summary>
        public void InitAds()
        {
            IronSource.Agent.reportAppStarted();

            IronSourceConfig.Instance.setClientSideCallbacks(true);
            IronSource.Agent.validateIntegration();


            IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY",
                                    IronSourceAdUnits.REWARDED_VIDEO,
                                    IronSourceAdUnits.INTERSTITIAL,
                                    IronSourceAdUnits.OFFERWALL,
                                    IronSourceAdUnits.BANNER);

            // Preloading here means the first ShowInterialAd has an ad ready, and
            // OnIntersialAdClose keeps one loaded after that.
            IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
            IronSource.Agent.loadInterstitial();

            Debug.Log("ADS INIT");
        }

        void IronSourceEvents_onRewardedVideoAdShowFailedEvent(IronSourceError error)
        {
        }

        void IronSourceEvents_onRewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            // Passes m_reward from ShowRewardAd, not the placement argument.
            GetReward(Reward_Action.GET_REWARD, m_reward);    
        }

        void IronSourceEvents_onRewardedVideoAdEndedEvent()
        {
        }

        void IronSourceEvents_onRewardedVideoAdStartedEvent()
        {
        }

        void RewardedVideoAvailabilityChangedEvent(bool available)
        {
        }

        void RewardedVideoAdOpenedEvent()
        {
            
        }

        void RewardedVideoAdClosedEvent()
        {
            // If the rewarded event already ran GetReward, the callbacks are null and the close
            // does nothing, so a completed view does not also fire the close callback.
            if (m_rewardCallBack != null || m_closeRewardCallBack != null)
                GetReward(Reward_Action.CLOSE, m_closeReward);
        }

        void OnIntersialAdReady()
        {
        }

        void OnIntersialAdLoadFailed(IronSourceError error)
        {
            // Retries at once after a failure, so loading keeps going until one succeeds.
            IronSource.Agent.loadInterstitial();

        }

        void OnIntersialAdClose()
        {
            // Undoes OnIntersialAdOpen: time scale goes back to the saved value and audio resumes,
            // then the callback runs and the next ad is loaded.
            Time.timeScale = m_timeScaleBeforeIntersial;
            AudioListener.pause = false;
            GetIntersialReward();
            IronSource.Agent.loadInterstitial();
        }

        void OnIntersialAdOpen()
        {
            // Saves the current scale before pausing, so a game running at 0.5 returns to 0.5 on
            // close, not 1.
            m_timeScaleBeforeIntersial = Time.timeScale;
            Time.timeScale = 0;
            AudioListener.pause = true;
        }


        public void ShowRewardAd(IronSourcePlacement reward, System.Action<IronSourcePlacement> rewardCallback,
                                     IronSourcePlacement closeReward = null, System.Action<IronSourcePlacement> closeRewardCallBack = null,
                                     IronSourcePlacement skipReward = null, System.Action<IronSourcePlacement> skipRewardCallBack = null)
        {

            var hasBoughtNoAd = LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds;

            // Offline only blocks after a check has finished. A new check starts here, so a later
            // call can succeed once the connection is back.
            if (m_HasCheckNetworkDone && !m_HasInternet)
            {
                UIPopupToast.Instance.ShowPopup("There is no internet connection! Please check the connection and try again!");
                StartCoroutine(f_Private_CheckWifi());
                return;
            }


            // Stored before the no-ads branch, so both paths finish through GetReward and clear
            // the callbacks the same way.
            m_rewardCallBack = rewardCallback;
            m_skipRewardCallBack = skipRewardCallBack;
            m_closeRewardCallBack = closeRewardCallBack;

            m_reward = reward;
            m_skipReward = skipReward;
            m_closeReward = closeReward;

            if (hasBoughtNoAd)
            {
                GetReward(Reward_Action.GET_REWARD, m_reward);
                return;
            }
            else
            {
                IronSource.Agent.showRewardedVideo();
                // Counted when the ad is requested; AD_FINISH_REWARD is counted separately in
                // GetReward.
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.AD_WATCH_REWARD);
                return;
            }
        }

        /// <summary>
        /// Same flow as ShowRewardAd but with one callback. The callback comes first in the
        /// parameter list and the placement second.
        /// </summary>
        public void ShowInterialAd(System.Action<IronSourcePlacement> cb, IronSourcePlacement intersialReward)
        {
            var hasBoughtNoAd = LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds;

            if (m_HasCheckNetworkDone && !m_HasInternet)
            {
                UIPopupToast.Instance.ShowPopup("There is no internet connection! Please check the connection and try again!");
                StartCoroutine(f_Private_CheckWifi());
                return;
            }

            m_intersialCallBack = cb;
            m_intersialReward = intersialReward;
     
            if(hasBoughtNoAd)
            {
                GetIntersialReward();
                return;
            }
            else
            {
                IronSource.Agent.showInterstitial();
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.AD_WATCH_INTERSIAL);
                return;
            }

        }
        #region CALLBACK

        enum Reward_Action
        {
            SKIP,
            CLOSE,
            GET_REWARD
        }

        /// <summary>
        /// Picks the callback for the action. If that callback is null,
        /// showRewardAdsErrorCodeCallback is called instead. Either way all three reward callbacks
        /// are cleared.
        /// </summary>
        void GetReward(Reward_Action action, IronSourcePlacement reward)
        {
            bool hasCallBack = false;
            switch(action)
            {
                case Reward_Action.CLOSE:
                    if (m_closeRewardCallBack != null)
                    {
                        m_closeRewardCallBack(reward);
                        hasCallBack = true;
                    }
                    break;
                case Reward_Action.SKIP:
                    if(m_skipRewardCallBack != null)
                    {
                        m_skipRewardCallBack(reward);
                        hasCallBack = true;
                    }
                    break;
                case Reward_Action.GET_REWARD:
                    // Counted even when no reward callback is stored.
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.AD_FINISH_REWARD);
                    if (m_rewardCallBack != null)
                    {
                        m_rewardCallBack(reward);
                        hasCallBack = true;
                    }
                    break;
            }

            // For example, CLOSE with no close callback reports code 0 to the listener, if one is
            // set.
            if(!hasCallBack && showRewardAdsErrorCodeCallback != null)
            {
                showRewardAdsErrorCodeCallback((int)Reward_Error.THERE_ARE_NOT_REWARD);
            }

            // Clearing stops a later SDK event, such as the close after a reward, from paying out
            // again.
            m_rewardCallBack = null;
            m_closeRewardCallBack = null;
            m_skipRewardCallBack = null;
        }

        void GetIntersialReward()
        {
            if(m_intersialCallBack != null)
            {
                m_intersialCallBack(m_intersialReward);
            }

            // Only the callback is cleared; m_intersialReward stays until the next ShowInterialAd.
            m_intersialCallBack = null;
        }
        #endregion
        IEnumerator f_Private_CheckWifi()
        {
            // Set to false while the request is pending. After one check has finished, show calls
            // made during a recheck are therefore blocked until it completes.
            m_HasInternet = false;
            // Reachability only reports that a network interface exists, so a real request is made
            // to confirm the connection.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                WWW www = new WWW("http://www.google.com");
                yield return www;
                // Any request error counts as offline.
                if (!string.IsNullOrEmpty(www.error))
                {
                    m_HasInternet = false;
                }
                else
                {
                    m_HasInternet = true;
                }
                www.Dispose();
                m_HasCheckNetworkDone = true;
            }
            else
            {
                m_HasCheckNetworkDone = true;
                m_HasInternet = false;
            }

        }

    }
}
