/*
 * Result screen. InitScore writes the run's brain and gold counts to both layouts and checks for a
 * new best score. On a new best it stores the score, submits it to the leaderboard and decides
 * whether the rate prompt may appear, which ShowRateUI reads later. It also adds the run's gold to
 * the saved total and saves. The ad buttons play a rewarded ad and then open the reward UI with 25
 * gold.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIResult : MonoBehaviour
{
    #region PORTRAIL UI
    [Header("Portrail")]
    [SerializeField]
    private TextMeshProUGUI txtScore_Portrail;
    [SerializeField]
    private TextMeshProUGUI txtGoldCollect_Portrail;
    [SerializeField]
    private TextMeshProUGUI txtBestScore_Portrail;
    [SerializeField]
    private GameObject icon_b_score_Portrail;
    [SerializeField]
    private Button btnAds_Portrail;
    #endregion
    #region LANDSCAPE UI
    [Header("Landscape")]
    [SerializeField]
    private TextMeshProUGUI txtScore_Landscape;
    [SerializeField]
    private TextMeshProUGUI txtGoldCollect_Landscape;
    [SerializeField]
    private TextMeshProUGUI txtBestScore_Landscape;
    [SerializeField]
    private GameObject icon_b_score_Landscape;
    [SerializeField]
    private Button btnAds_Landscape;
    #endregion

    private bool canShowRate = false;
    /// <summary>
    /// Goes up by one per new best and allows the rate prompt only when even. Starting at 2, the
    /// first new best is eligible (2 becomes 3), the second is not (3), and the third is eligible
    /// again (4).
    /// </summary>
    private int countShow = 2;


    void Start()
    {
        btnAds_Landscape.onClick.AddListener(() => ShowAdsAndGetCoin(25));
        btnAds_Portrail.onClick.AddListener(() => ShowAdsAndGetCoin(25));
    }

    void Update()
    {

    }


    public void InitScore()
    {
        txtScore_Portrail.text = LocalPlayerProfile.Instance.gameResultData.BrainCollected.ToString();
        txtGoldCollect_Portrail.text = LocalPlayerProfile.Instance.gameResultData.GoldCollected.ToString("N0", new System.Globalization.CultureInfo("en-US"));

        txtScore_Landscape.text = LocalPlayerProfile.Instance.gameResultData.BrainCollected.ToString();
        txtGoldCollect_Landscape.text = LocalPlayerProfile.Instance.gameResultData.GoldCollected.ToString("N0", new System.Globalization.CultureInfo("en-US"));


        // Reset on every result so an earlier run's eligibility does not carry over.
        canShowRate = false;
        // Strictly greater, so matching the stored best does not count as a new best.
        if (LocalPlayerProfile.Instance.gameResultData.BrainCollected > LocalPlayerProfile.Instance.gameData.LastHighestBrain)
        {
            icon_b_score_Landscape.SetActive(true);
            icon_b_score_Portrail.SetActive(true);
            // The prompt needs a finished tutorial, a previous best that is not 0 (so the very
            // first score never triggers it), no earlier rating and an even counter.
            if (LocalPlayerProfile.Instance.gameData.HasDoneTutorial && LocalPlayerProfile.Instance.gameData.LastHighestBrain != 0 && !LocalPlayerProfile.Instance.gameData.IsRate && countShow % 2 == 0)
            {
                canShowRate = true;
            }
            countShow += 1;
            // The best is updated before the leaderboard submit and before the best-score labels
            // below, so both use the new value.
            LocalPlayerProfile.Instance.gameData.LastHighestBrain = LocalPlayerProfile.Instance.gameResultData.BrainCollected;
            GoogleLeaderboard.Instance.UpdateScore("YOUR_LEADERBOARD_ID", LocalPlayerProfile.Instance.gameData.LastHighestBrain);
        }
        else
        {
            icon_b_score_Landscape.SetActive(false);
            icon_b_score_Portrail.SetActive(false);
        }
        Debug.LogError("Score: " + LocalPlayerProfile.Instance.gameResultData.BrainCollected + " gold " + LocalPlayerProfile.Instance.gameResultData.GoldCollected + " High score: " + LocalPlayerProfile.Instance.gameData.LastHighestBrain);
        // Gold is added on every call whether or not a new best was set. Calling InitScore twice
        // for one result adds it twice.
        LocalPlayerProfile.Instance.gameData.gold = LocalPlayerProfile.Instance.gameData.gold + LocalPlayerProfile.Instance.gameResultData.GoldCollected;
        LocalPlayerProfile.Instance.SaveCommonData();
        txtBestScore_Portrail.text = LocalPlayerProfile.Instance.gameData.LastHighestBrain.ToString();
        txtBestScore_Landscape.text = LocalPlayerProfile.Instance.gameData.LastHighestBrain.ToString();

        
    }
    /// <summary>
    /// Depends on InitScore having run for this result, since canShowRate is set there.
    /// </summary>
    public void ShowRateUI()
    {
        if (canShowRate)
        {
            UIManager.ShowUiElement("Rating", "MontersRun");
            UIManager.HideUiElement("MainMenu_status", "MontersRun");
        }    
    }
    public void PlaySoundBG()
    {
        MusicManager.instance.RunSoundBG();
    }

    private void ShowAdsAndGetCoin(int coin)
    {
        // The reward UI is set up and shown inside the ad's reward callback. The first "Reward"
        // element's UITokenReward is initialized before it is shown.
        IRONSOURCE_PACKER.IronSourceEventHandler.Instance.ShowRewardAd(null, reward =>
        {
            FortuneReward fortuneReward = new FortuneReward();
            fortuneReward.reward = 25;
            fortuneReward.typeFortune = TypeFortuneReward.Gold;
            UIManager.GetUiElements("Reward", "MontersRun")[0].GetComponent<UITokenReward>().InitReward(fortuneReward);
            UIManager.ShowUiElement("Reward", "MontersRun");
        });
    }
}
