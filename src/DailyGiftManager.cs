/*
 * Runs a daily gift track in which gifts are claimed one at a time, in order, each after a
 * rewarded ad. The stored day and the gift index live in LocalPlayerProfile, and a day change
 * resets the index to 0. CheckGiftAvailable sets each gift to claimable, received or locked from
 * that index, on both the portrait and landscape lists, which must line up by position. Claiming
 * passes the gift to UITokenReward. HandleGetGift then advances the index when that reward's
 * callback fires.
 */
using DoozyUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyGiftManager : MonoBehaviour
{
    /// <summary>
    /// Both lists hold the same gifts in the same order. Counts are taken from the portrait list,
    /// so the landscape list must be at least as long.
    /// </summary>
    public List<DailyGiftObj> lstDailyGift_Protrail;
    public List<DailyGiftObj> lstDailyGift_Landscape;

    [SerializeField]
    private UITokenReward tokenReward;

    [SerializeField]
    GameObject btnDailyGift;

    [SerializeField]
    GameObject giftObj;

    public static DailyGiftManager instance;
    private void Awake()
    {
        instance = this;
    }

    public bool IsChangeDay
    {
        get
        {
            // Only the day of the month is compared, so the same day number in a later month
            // counts as no change.
            if (LocalPlayerProfile.Instance.gameData.CurDay != CurDay)
            {
                return true;
            }
            return false;
        }
    }

    public int CurDay
    {
        get
        {
            return System.DateTime.Now.Day;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitShowGift());
    }

    IEnumerator WaitShowGift()
    {
        yield return new WaitForSeconds(0.5f);
        // Pushes the panel onto the back-button stack; BackBtnManager ignores this while
        // canBackBtn is false.
        BackBtnManager.instance.AddView("Daily_gift");
        // The button hides once every gift has been claimed.
        if (LocalPlayerProfile.Instance.gameData.IndexDailyGift >= lstDailyGift_Protrail.Count)
        {
            btnDailyGift.SetActive(false);
        }
        // The panel opens by itself only when the recorded play count is above 1.
        if (Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.numberOfPlayTime > 1)
        {
            ShowUI(true);
        }
    }

    void Update()
    {
        // Checked every frame, so the button comes back when the date changes while the game is
        // running.
        if (IsChangeDay)
        {
            btnDailyGift.SetActive(true);
        }
    }

    public void ShowUI(bool isStart)
    {
        if (IsChangeDay)
        {
            UIManager.ShowUiElement("Daily_gift", "MontersRun");
            // A new day restarts the track at the first gift. Saving the day means this branch
            // runs only once per day.
            LocalPlayerProfile.Instance.gameData.IndexDailyGift = 0;
            SetDay(CurDay);
        }
        else
        {
            int currentGiftIndex = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
            // Opened at startup with every gift claimed, the panel is hidden. Opened from the
            // button, it is shown anyway.
            if (isStart && currentGiftIndex >= lstDailyGift_Protrail.Count)
            {
                UIManager.HideUiElement("Daily_gift", "MontersRun");
            }
            else
            {
                UIManager.ShowUiElement("Daily_gift", "MontersRun");
            }
        }

        CheckGiftAvailable();
    }

    public void SetDay(int day)
    {
        LocalPlayerProfile.Instance.gameData.CurDay = day;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    void CheckGiftAvailable()
    {
        int currentGiftIndex = LocalPlayerProfile.Instance.gameData.IndexDailyGift;

        for (int i = 0; i < lstDailyGift_Protrail.Count; i++)
        {
            // With index 2, slots 0 and 1 show as received, slot 2 as claimable, and slots 3 and
            // up as locked.
            if (i == currentGiftIndex)
            {
                lstDailyGift_Protrail[i].ClaimActive();
                lstDailyGift_Landscape[i].ClaimActive();
            }
            if (i > currentGiftIndex)
            {
                lstDailyGift_Protrail[i].NonClaimActive();
                lstDailyGift_Landscape[i].NonClaimActive();
            }
            if (i < currentGiftIndex)
            {
                lstDailyGift_Protrail[i].ReceivedActive();
                lstDailyGift_Landscape[i].ReceivedActive();
            }
        }
    }

    public void ClaimGift()
    {
        IRONSOURCE_PACKER.Singleton_Template<IRONSOURCE_PACKER.IronSourceEventHandler>.Instance.ShowRewardAd(null, (IronSourcePlacement reward) =>
        {
            int currentGiftIndex = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
            DailyGiftObj gift = lstDailyGift_Landscape[currentGiftIndex];
            // Removing before adding keeps exactly one subscription, even after repeated claims.
            tokenReward.callback -= HandleGetGift;
            tokenReward.callback += HandleGetGift;
            tokenReward.InitReward(gift);
            UIManager.ShowUiElement("Reward", "MontersRun");
        });
    }

    void HandleGetGift()
    {
        // Unsubscribes itself, so the next reward shown through tokenReward does not advance the
        // gift index.
        tokenReward.callback -= HandleGetGift;
        LocalPlayerProfile.Instance.gameData.IndexDailyGift += 1;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        CheckGiftAvailable();
    }

    public void CloseDailyGift()
    {
        // With seven gifts, this closes once the index is 6 or higher.
        if (LocalPlayerProfile.Instance.gameData.IndexDailyGift >= lstDailyGift_Protrail.Count - 1)
        {
            btnDailyGift.SetActive(false);
            UIManager.HideUiElement("Daily_gift", "MontersRun");
        }
    }
}

/// <summary>
/// Serializable so its state objects and gift values are set in the Inspector. After any of the
/// methods below, exactly one of the three state objects is active.
/// </summary>
[Serializable]
public class DailyGiftObj
{
    [SerializeField]
    string name;
    [SerializeField]
    GameObject claimBtn;
    [SerializeField]
    GameObject receivedBtn;
    [SerializeField]
    GameObject nonClaimBtn;

    public int giftValue;
    public TypeFortuneReward typeGift;

    public void ClaimActive()
    {
        claimBtn.SetActive(true);
        receivedBtn.SetActive(false);
        nonClaimBtn.SetActive(false);
    }

    public void ReceivedActive()
    {
        claimBtn.SetActive(false);
        receivedBtn.SetActive(true);
        nonClaimBtn.SetActive(false);
    }

    public void NonClaimActive()
    {
        claimBtn.SetActive(false);
        receivedBtn.SetActive(false);
        nonClaimBtn.SetActive(true);
    }
}
