/*
 * Drives the main menu: opens screens and popups on demand, applies market purchases to
 * LocalPlayerProfile's game data, and plays back a finished run's results. Screens and popups are
 * created through UIHelper when first needed and cached. Purchases check the balance first and
 * show a not-enough popup when short. Update steps through the results: block the buttons, show
 * missions, then brain collection, and unblock once the gain is done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    static MainMenu s_instance = null;
    public static MainMenu Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Found in the loaded scene on first access; nothing creates one, so it is null
                // when no MainMenu exists.
                s_instance = GameObject.FindObjectOfType<MainMenu>();
            }
            return s_instance;
        }
    }

    [SerializeField]
    Transform m_contentLayer;
    [SerializeField]
    CanvasGroup m_buttonCanvasGroup;


    MissionScreen m_cachedMissionScreen;
    MarketScreen m_cachedMarketScreen;
    ScratchCard m_cachedScratchCard;
    BrainCollection m_cachedBrainCollection;
    BuyEggPopup m_cachedBuyEggPopup;
    BreakEggPopup m_cachedBreakEggPopup;
    FusionEggPopup m_cachedFusionEggPopup;

    /// <summary>
    /// Result playback step: -1 not started, 0 mission screen open, 1 brain collection running.
    /// Start is the only place that sets it back to -1.
    /// </summary>
    int m_showResultStep = -1;

    

    // Start is called before the first frame update
    void Start()
    {
        m_showResultStep = -1;
        m_buttonCanvasGroup.blocksRaycasts = true;
    }

    public void OnTrophyButtonClicked()
    {

    }

    public void OnMissionButtonClicked()
    {
        if (m_cachedMissionScreen == null)
        {
            m_cachedMissionScreen = UIHelper.Instance.New<MissionScreen>(this.transform.parent);
        }
        m_cachedMissionScreen.Show();
    }

    public void OnMarketButtonClicked()
    {
        if (m_cachedMarketScreen == null)
        {
            m_cachedMarketScreen = UIHelper.Instance.New<MarketScreen>(this.transform.parent);
        }
        m_cachedMarketScreen.Show();
    }

    public void OnPlayButtonClicked()
    {
        Main.Instance.LoadScene("Gameplay");
    }

    // Update is called once per frame
    void Update()
    {
        if (LocalPlayerProfile.Instance.gameResultData.HaveData)
        {
            if (m_showResultStep == -1)
            {
                // Stops clicks on the menu buttons until the result screens have played out.
                m_buttonCanvasGroup.blocksRaycasts = false;

                m_showResultStep++;
                OnMissionButtonClicked();
            }
            else if (m_showResultStep == 0)
            {
                if (m_cachedMissionScreen != null
                    && !m_cachedMissionScreen.gameObject.activeSelf)
                {
                    m_showResultStep++;
                    OnShowBrainCollection();
                }
            }
            else if (m_showResultStep == 1)
            {
                // Step 1 keeps polling until BrainCollection reports its gain finished, including
                // any scratch card reruns.
                if (m_cachedBrainCollection != null
                    && m_cachedBrainCollection.wasDoneGain)
                {
                    LocalPlayerProfile.Instance.gameResultData.Reset();

                    m_buttonCanvasGroup.blocksRaycasts = true;
                }
            }
        }
    }

    public void ShowNotEnoughGoldPopup()
    {
        // A fresh popup is created on each call; it is not cached like the screens.
        CommonPopup commonPopup = UIHelper.Instance.New<CommonPopup>(this.transform.parent);
        commonPopup.ShowOkPopup(string.Empty, "Not enough gold");
    }

    public void ShowNotEnoughGemPopup()
    {
        CommonPopup commonPopup = UIHelper.Instance.New<CommonPopup>(this.transform.parent);
        commonPopup.ShowOkPopup(string.Empty, "Not enough diamond");
    }

    public void OnBuyCoinIAPItem(MarketCoinInfo marketCoinInfo)
    {
        // Adds the gain to gem without any balance check or payment.
        LocalPlayerProfile.Instance.gameData.gem += marketCoinInfo.GainValue;
        QuestMgr.Instance.SignalAction("market_buy");
    }

    public void OnBuyCoinDiamondItem(MarketCoinInfo marketCoinInfo)
    {
        if (LocalPlayerProfile.Instance.gameData.gem < marketCoinInfo.PayValue)
        {
            ShowNotEnoughGemPopup();
            return;
        }

        // Quest progress is signalled before the balances change; the gem cost is PayValue and the
        // gold gain is GainValue.
        QuestMgr.Instance.SignalAction("market_buy");
        LocalPlayerProfile.Instance.gameData.gem -= marketCoinInfo.PayValue;
        LocalPlayerProfile.Instance.gameData.gold += marketCoinInfo.GainValue;
    }

    public void OnBuyCoinCustomItem(MarketCoinInfo marketCoinInfo)
    {
        Debug.LogWarning("Not implement yet");
    }

    public void OnBuyConsumeObject(MarketObjectInfo marketObjectInfo, int multipack)
    {
        // Total cost is the unit price times the pack size. For example, price
        // 150 with multipack 3 costs 450.
        int priceTotal = marketObjectInfo.Price * multipack;
        if (LocalPlayerProfile.Instance.gameData.gold < priceTotal)
        {
            ShowNotEnoughGoldPopup();
            return;
        }

        LocalPlayerProfile.Instance.gameData.gold -= priceTotal;
        // Adds multipack items to the slot given by Slot; the second quest signal carries that
        // slot and count.
        LocalPlayerProfile.Instance.gameData.consumeObjects[marketObjectInfo.Slot] += multipack;
        QuestMgr.Instance.SignalAction("market_buy");
        QuestMgr.Instance.SignalAction("market_buy_comsume", marketObjectInfo.Slot, multipack);

        // Only a visible market screen is refreshed so its counts match the new balances.
        if (m_cachedMarketScreen != null && m_cachedMarketScreen.gameObject.activeSelf)
        {
            m_cachedMarketScreen.RefreshInfo();
        }
    }

    public void OnBuyLotteryTicket(MarketObjectInfo marketObjectInfo, Action hideCB = null)
    {
        // The ticket price is fixed at 1000 gold here; on success the scratch card opens with
        // hideCB as its close callback.
        int priceTotal = 1000;
        if (LocalPlayerProfile.Instance.gameData.gold < priceTotal)
        {
            ShowNotEnoughGoldPopup();
            return;
        }

        LocalPlayerProfile.Instance.gameData.gold -= priceTotal;
        OnShowScratchCard(hideCB);
    }

    public void OnShowScratchCard(Action hideCB = null)
    {
        if (m_cachedScratchCard == null)
        {
            m_cachedScratchCard = UIHelper.Instance.New<ScratchCard>(this.transform.parent);
        }
        // Init is called on every show, so the cached card gets the new callback each time.
        m_cachedScratchCard.Init(hideCB);
    }

    public void OnShowBrainCollection()
    {
        if (m_cachedBrainCollection == null)
        {
            // Unlike the other screens, the brain collection is parented to m_contentLayer.
            m_cachedBrainCollection = UIHelper.Instance.New<BrainCollection>(m_contentLayer);
        }
        m_cachedBrainCollection.Show();
    }

    /// <summary>
    /// Returns false only when gold is short; otherwise gold is spent and true is returned whether
    /// or not the slot held a quest.
    /// </summary>
    public bool OnBuySkipMission(MarketObjectInfo marketObjectInfo)
    {
        int priceTotal = marketObjectInfo.Price;
        if (LocalPlayerProfile.Instance.gameData.gold < priceTotal)
        {
            ShowNotEnoughGoldPopup();
            return false;
        }

        LocalPlayerProfile.Instance.gameData.gold -= priceTotal;
        var quest = LocalPlayerProfile.Instance.gameData.activeQuests[marketObjectInfo.Slot];
        QuestMgr.Instance.SignalAction("market_buy");
        if (quest != null)
        {
            quest.process = quest.maxProcess;
            QuestMgr.Instance.SignalAction("skip_mission");
        }
        return true;
    }

    public void OnShowBuyEggPopup()
    {
        if (m_cachedBuyEggPopup == null)
        {
            m_cachedBuyEggPopup = UIHelper.Instance.New<BuyEggPopup>(this.transform.parent);
        }
        m_cachedBuyEggPopup.Show();
    }

    public bool OnBuyEgg()
    {
        // An egg costs 30 gems, taken only after an egg index is found.
        int priceTotal = 30;
        if (LocalPlayerProfile.Instance.gameData.gem < priceTotal)
        {
            ShowNotEnoughGemPopup();
            return false;
        }

        var allBirdInfos = DataConfigMrg.Instance.birdInfos;

        // Relative weights indexed by Kind value 0 to 3.
        int probability_Normal = 100;
        int probability_Rare = 5;
        int probability_Epic = 2;
        int probability_Legendary = 1;
        int[] arrProb = new int[]
        {
            probability_Normal
            , probability_Rare
            , probability_Epic
            , probability_Legendary
        };

        int bestEggIdx = LocalPlayerProfile.Instance.gameData.GetBestOwnedEgg();
        int maxKindToRoll = 0;
        // With no owned egg the limit stays at kind 0, so only the first kind can be rolled.
        if (bestEggIdx != -1)
        {
            maxKindToRoll = (int)allBirdInfos[bestEggIdx].Kind;
        }

        // Kinds above the best owned one get weight 0, so a buy never rolls past the best egg
        // already owned.
        for (int kind = maxKindToRoll + 1; kind < arrProb.Length; kind++)
        {
            arrProb[kind] = 0;
        }

        int sum = 0;
        for (int i = 0; i < arrProb.Length; i++)
        {
            sum += arrProb[i];
        }

        // Random.Range with ints excludes the upper bound, so sum + 1 allows every value from 0 to
        // sum.
        int roll = UnityEngine.Random.Range(0, sum + 1); // [0, sum]
        int kindToRoll = 0;
        // Walks from the rarest allowed kind down, subtracting weights until roll drops to 0 or
        // below. With Epic as best, weights 100, 5, 2, 0 sum to 107: roll 0 to 2 picks Epic, 3 to
        // 7 Rare, 8 to 107 Normal.
        for (int kind = maxKindToRoll; kind >= 0; kind--) // Reverse
        {
            if (arrProb[kind] == 0) // Zero probability
                continue;

            roll -= arrProb[kind];
            if (roll <= 0)
            {
                kindToRoll = kind;
                break;
            }
        }

        int numEggToRoll = 0;
        int firstEggIndexToRoll = -1;
        // Counts the first contiguous run of birdInfos with the chosen kind and stops at its end,
        // so each kind must be listed together for all its eggs to be reachable.
        for (int i = 0; i < allBirdInfos.Count; i++)
        {
            if ((int)allBirdInfos[i].Kind == kindToRoll)
            {
                if (firstEggIndexToRoll == -1)
                {
                    firstEggIndexToRoll = i;
                }
                numEggToRoll++;
            }
            else if (firstEggIndexToRoll != -1)
            {
                break;
            }
        }

        // Reached when no bird of the rolled kind exists; no gems are taken.
        if (firstEggIndexToRoll == -1)
        {
            Debug.LogError("Buy egg error!");
            return false;
        }

        int finalEggIndexToGain = firstEggIndexToRoll + UnityEngine.Random.Range(0, numEggToRoll); // [firstEggIndexToRoll, firstEggIndexToRoll + numEggToRoll - 1]

        LocalPlayerProfile.Instance.gameData.ownedEggs[finalEggIndexToGain] += 1;
        LocalPlayerProfile.Instance.gameData.gem -= priceTotal;

        QuestMgr.Instance.SignalAction("market_buy");

        OnShowBreakEggPopup(finalEggIndexToGain);

        return true;
    }

    public void OnShowBreakEggPopup(int eggIdx)
    {
        if (m_cachedBreakEggPopup == null)
        {
            m_cachedBreakEggPopup = UIHelper.Instance.New<BreakEggPopup>(this.transform.parent);
        }
        m_cachedBreakEggPopup.Show(eggIdx);

        if (m_cachedMarketScreen != null && m_cachedMarketScreen.gameObject.activeSelf)
        {
            m_cachedMarketScreen.RefreshInfo();
        }
    }

    public void OnShowFusionEggPopup()
    {
        if (m_cachedFusionEggPopup == null)
        {
            m_cachedFusionEggPopup = UIHelper.Instance.New<FusionEggPopup>(this.transform.parent);
        }
        m_cachedFusionEggPopup.Show();
    }
}
