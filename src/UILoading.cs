/*
 * Loading screen that starts the ads, leaderboard, Facebook and analytics SDKs and begins object
 * preloading. It then polls five readiness conditions once per frame, adding 20% progress the
 * first time each one is true and mirroring that into the portrait and landscape bars. SDK
 * callbacks and a network-check coroutine set fields that LoadingCoroutine reads. When all five
 * conditions hold in the same pass, the main game scene is loaded asynchronously. Update animates
 * the "Now Loading" dots on its own, separately from the real progress.
 */
using GameAnalyticsSDK;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using Facebook.Unity;
using static UnityEngine.GUILayout;
using static UnityEngine.GUILayoutUtility;

public class UILoading : MonoBehaviour
{


    /// <summary>
    /// Set only by InitCallback after a successful Facebook init. The loading loop keeps waiting
    /// until it is true.
    /// </summary>
    private bool fbTrackingInitDone = false;
    private bool leaderBoardInitDone = false;
    #region PORTRAIL UI
    [Header("Portrail")]
    [SerializeField] private TextMeshProUGUI portrail_ProgressText;
    [SerializeField] private TextMeshProUGUI portrail_LoadingText;
    [SerializeField] private Image portrail_LoadingProgressBar;
    #endregion
    #region LANDSCAPE UI
    [Header("Landscape")]
    [SerializeField] private TextMeshProUGUI landscape_ProgressText;
    [SerializeField] private TextMeshProUGUI landscape_LoadingText;
    [SerializeField] private Image landscape_LoadingProgressBar;
    #endregion

    /// <summary>
    /// Starts true, so the IAP step counts on the very first poll. IAPManager_initDoneCallback can
    /// only ever set it to true.
    /// </summary>
    private bool iapInitDone = true;
    bool m_HasInternet = false;
    /// <summary>
    /// m_HasInternet only means something once this is true. Until then the ads step cannot use the
    /// offline shortcut.
    /// </summary>
    bool m_HasCheckNetworkDone = false;
    /// <summary>
    /// Percentage shown on both bars, raised by 20 per completed step and clamped to 100.
    /// </summary>
    private int loadingProgress = 0;
    private int countDot = 0;
    /// <summary>
    /// Update counts frames here and advances countDot through 0 to 3.
    /// </summary>
    private int frameCount = 0;

    private void Awake()
    {
       
        IRONSOURCE_PACKER.IronSourceEventHandler.Instance.InitAds();
        IronSource.Agent.displayBanner();
        
        // The callback is subscribed before Init, so a completion raised during Init is not
        // missed.
        GoogleLeaderboard.Instance.initDoneCallback += LeaderBoard_initDoneCallback;
        GoogleLeaderboard.Instance.Init();
        

        if (!FB.IsInitialized)
        {
            // FB.Init reports back through InitCallback. If Facebook is already initialized, the
            // app is only activated here.
            FB.Init(InitCallback);
        }
        else
        {
            FB.ActivateApp();
        }
        GameAnalytics.Initialize();
        LocalStatisticsTracker.Instance.Load();
        GameObjectPreloader.Fetch();
       
        LocalPlayerProfile currProfile = LocalPlayerProfile.Instance;
        portrail_LoadingProgressBar.GetComponent<Image>().fillAmount = 0f;
        landscape_LoadingProgressBar.GetComponent<Image>().fillAmount = 0f;

        // The network check runs alongside the loading loop and lets the ads step pass when the
        // device is offline.
        StartCoroutine(f_Private_CheckWifi());
       

        StartCoroutine(LoadingCoroutine());
    }
    private void LeaderBoard_initDoneCallback()
    {
        leaderBoardInitDone = true;
    }
    private void IAPManager_initDoneCallback(int resCode)
    {
        // Only result code 0 counts as success. Any other code leaves the flag unchanged.
        if (resCode == 0)
        {
            iapInitDone = true;
        }
    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            fbTrackingInitDone = true;
            FB.LogAppEvent("Star Game");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }

    }
    /// <summary>
    /// Each hasCheck flag makes sure its step adds its 20 only once, and five steps make 100. For
    /// example, if preloading and IAP are done on the first frame, the bars read 40%, and later
    /// steps add 20 each as they finish.
    /// </summary>
    private IEnumerator LoadingCoroutine()
    {
        bool isLoadingObjectDone = GameObjectPreloader.AllObjectsLoaded;
        bool isAdInitDone = true;
        isAdInitDone = IronSource.Agent.isRewardedVideoAvailable();
        bool hasCheckPreloadObject = false;
        bool hasCheckTracking = false;
        bool hasCheckIAP = false;
        bool hasCheckLeaderBoard = false;
        bool hasCheckAds = false;
        bool isTrackingInitDone = fbTrackingInitDone;
        do
        {
            isLoadingObjectDone = GameObjectPreloader.AllObjectsLoaded;
            if (isLoadingObjectDone &&!hasCheckPreloadObject)
            {
                Debug.Log("************ Loading Object Done ************");
                hasCheckPreloadObject = true;
                loadingProgress += 20;
            }
            isTrackingInitDone = fbTrackingInitDone;
            if (isTrackingInitDone && !hasCheckTracking)
            {
                Debug.Log("************ Tracking Init Done ************");
                hasCheckTracking = true;
                loadingProgress += 20;
            }

            if (iapInitDone&&!hasCheckIAP)
            {
                Debug.Log("************ IAP INIT Done ************");
                hasCheckIAP = true;
                loadingProgress += 20;
            }

            if(leaderBoardInitDone && !hasCheckLeaderBoard)
            {
                Debug.Log("************ LeaderBoard INIT Done ************");
                hasCheckLeaderBoard = true;
                loadingProgress += 20;
            }

            // Ads count as ready when a rewarded video is available. If the network check has
            // finished and found no internet, the step is forced done so an offline start does not
            // wait on ads.
            isAdInitDone = IronSource.Agent.isRewardedVideoAvailable();
            if (m_HasCheckNetworkDone && !m_HasInternet)
            {
                isAdInitDone = true;
            }
            if (isAdInitDone && !hasCheckAds)
            {
                Debug.Log("************ ADS INIT Done ************");
                hasCheckAds = true;
                loadingProgress += 20;
            }
            if (loadingProgress > 100)
            {
                loadingProgress = 100;
            }
            portrail_ProgressText.text = loadingProgress.ToString() + "%";
            landscape_ProgressText.text = loadingProgress.ToString() + "%";

            portrail_LoadingProgressBar.fillAmount = loadingProgress / 100f;
            landscape_LoadingProgressBar.fillAmount = loadingProgress / 100f;
            // Waits one frame between polls, so the flags set by callbacks are picked up on the
            // next pass.
            yield return new WaitForEndOfFrame();
        }
        while (!isLoadingObjectDone || !iapInitDone || !leaderBoardInitDone || !isTrackingInitDone || !isAdInitDone) ;
        StartCoroutine(LoadMainGame());
    }

    private IEnumerator LoadMainGame()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("MainGame_AfterLoad");

        // Polls once per frame until the scene load reports done.
        while (!asyncLoad.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    private void Update()
    {

        frameCount = frameCount + 1;
        // The counter resets to 0 and must pass 30, so the dots change every 31 frames. The speed
        // therefore depends on frame rate.
        if (frameCount > 30)
        {
            countDot = countDot + 1;
            if (countDot > 3)
            {
                countDot = 0;
            }

            // The text is rebuilt from the base string each time, giving 0 to 3 trailing dots, for
            // example "Now Loading..".
            portrail_LoadingText.text = "Now Loading";
            landscape_LoadingText.text = "Now Loading";
            for (int i = 0; i < countDot; i++)
            {
                portrail_LoadingText.text = portrail_LoadingText.text + ".";
                landscape_LoadingText.text = landscape_LoadingText.text + ".";
            }
            frameCount = 0;
        }

    }
    IEnumerator f_Private_CheckWifi()
    {
        m_HasInternet = false;
        // A real request is made only when reachability reports LAN or carrier data. Otherwise the
        // device is marked offline at once.
        if ((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) || (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork))
        {
            WWW urlcheck = new WWW("http://www.google.com");
            // Waits until the request finishes. Any error text means no internet.
            yield return urlcheck;
            if (!string.IsNullOrEmpty(urlcheck.error))
            {
                m_HasInternet = false;
            }
            else
            {
                m_HasInternet = true;
            }
            // The done flag is set in both branches, so LoadingCoroutine can always apply the
            // offline rule once the check ends.
            m_HasCheckNetworkDone = true;
        }
        else
        {
            m_HasCheckNetworkDone = true;
            m_HasInternet = false;
        }
    }
}
