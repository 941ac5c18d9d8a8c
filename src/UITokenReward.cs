/*
 * Shows a pending gold or gem reward from one of four sources (fortune prize, daily gift, plain
 * gem amount or mission) and pays it out. Each InitReward overload stores its source, clears the
 * other three, picks the icon and label, and shows botBar. Claim multiplies whichever source is
 * set by a factor, adds it to the profile, saves, and invokes callback. WatchAdsAndGetReward with
 * a factor above one shows a rewarded ad first, then only doubles the displayed amount and
 * switches to botBarBeforeReward, leaving the payout to a later Claim such as ClaimX2.
 */
using DG.Tweening;
using DoozyUI;
using frame8.ScrollRectItemsAdapter.Util;
using IRONSOURCE_PACKER;
using Simple_Utility_Template;
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITokenReward : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI lblTokenReward;
    [SerializeField]
    private GameObject gemImg;
    [SerializeField]
    private GameObject goldImg;

    private FortuneReward prizeFortune;
    private DailyGiftObj gift;
    private Mission mission;
    private int gem;
    /// <summary>
    /// Static reference assigned in Awake; a later instance overwrites it.
    /// </summary>
    public static UITokenReward instance;

    [SerializeField]
    private GameObject botBar;

    [SerializeField]
    private GameObject botBarBeforeReward;

    /// <summary>
    /// Optional hook run at the end of every Claim, after all payouts.
    /// </summary>
    public Action callback;



    public void Awake()
    {
        instance = this;
    }

    public void InitReward(FortuneReward prize)
    {
        StatusBotBar(true);

        prizeFortune = prize;
        // Clearing the other sources matters because Claim checks each one independently and would
        // otherwise pay a stale reward as well.
        gift = null;
        gem = 0;
        mission = null;
        // Reward types other than Gold and Gem leave both icons as they were.
        switch (prize.typeFortune)
        {
            case TypeFortuneReward.Gold:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case TypeFortuneReward.Gem:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
        }

        lblTokenReward.text = prize.reward.ToString("N0", new CultureInfo("en-US"));
    }
    public void InitReward(DailyGiftObj gift)
    {
        StatusBotBar(true);
        this.gift = gift;
        prizeFortune = null;
        gem = 0;
        mission = null;
        switch (gift.typeGift)
        {
            case TypeFortuneReward.Gold:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case TypeFortuneReward.Gem:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
        }

        lblTokenReward.text = gift.giftValue.ToString("N0", new CultureInfo("en-US"));


    }

    public void InitReward(int gem)
    {
        StatusBotBar(true);
        gift = null;
        prizeFortune = null;
        this.gem = gem;
        mission = null;

        gemImg.SetActive(true);
        goldImg.SetActive(false);
        lblTokenReward.text = gem.ToString("N0", new CultureInfo("en-US"));
    }

    public void InitReward(Mission mission)
    {
        StatusBotBar(true);
      
        this.mission = mission;
        gift = null;
        gem = 0;
        prizeFortune = null;
        // typeReward 0 maps to case 1 (gold) and typeReward 1 maps to case 2 (gem); other values
        // change no icon.
        switch (mission.typeReward + 1)
        {
            case 1:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case 2:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
        }

        lblTokenReward.text = mission.reward.ToString("N0", new CultureInfo("en-US"));
    }


    public void WatchAdsAndGetReward(int factor)
    {
        // A factor of 1 pays at once. Larger factors need a completed rewarded ad, whose callback
        // only updates the display.
        if (factor > 1){
            IronSourceEventHandler.Instance.ShowRewardAd(null, (IronSourcePlacement reward) => {
                StatusBotBar(false);
				ChangeReward();
                return;
            });
        }
        else
        {
            Claim(factor);
        }
    }

    /// <summary>
    /// Hides the Reward element first. Each set source then re-enables the back button and adds
    /// reward × factor before saving.
    /// </summary>
    public void Claim(int factor)
    {
        UIManager.HideUiElement("Reward", "MontersRun");
        if (prizeFortune != null)
        {

            BackBtnManager.instance.canBackBtn = true;
            if (prizeFortune.typeFortune == TypeFortuneReward.Gold)
            {
                LocalPlayerProfile.Instance.gameData.gold += prizeFortune.reward * factor;
            }
            
            if (prizeFortune.typeFortune == TypeFortuneReward.Gem)
            {
                LocalPlayerProfile.Instance.gameData.gem += prizeFortune.reward * factor;
            }
            LocalPlayerProfile.Instance.SaveCommonData();
        }

        if (gift != null)
        {
            BackBtnManager.instance.canBackBtn = true;
            if (gift.typeGift == TypeFortuneReward.Gold)
            {
                LocalPlayerProfile.Instance.gameData.gold += gift.giftValue * factor;
            }
            if (gift.typeGift == TypeFortuneReward.Gem)
            {
                LocalPlayerProfile.Instance.gameData.gem += gift.giftValue * factor;
            }
            LocalPlayerProfile.Instance.SaveCommonData();
            DailyGiftManager.instance.CloseDailyGift();
        }
        // The plain gem source is detected by gem > 0, so InitReward(0) pays nothing. This path
        // also sets IsRate.
        if (gem > 0)
        {
            BackBtnManager.instance.canBackBtn = true;
            // Example: gem 50 with factor 2 adds 100.
            LocalPlayerProfile.Instance.gameData.gem += gem * factor;
            LocalPlayerProfile.Instance.gameData.IsRate = true;
            LocalPlayerProfile.Instance.SaveCommonData();
        }

        if (mission != null)
        {
            BackBtnManager.instance.canBackBtn = true;
            if (mission.typeReward + 1 == 1)
            {
                LocalPlayerProfile.Instance.gameData.gold += mission.reward * factor;
                LocalPlayerProfile.Instance.SaveCommonData();
            }

            if (mission.typeReward + 1 == 2)
            {
                LocalPlayerProfile.Instance.gameData.gem += mission.reward * factor;
                LocalPlayerProfile.Instance.SaveCommonData();
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    private void StatusBotBar(bool isStatus)
    {
        botBar.SetActive(isStatus);
        // botBar and botBarBeforeReward are always set to opposite states.
        botBarBeforeReward.SetActive(!isStatus);
    }

    private void ChangeReward()
    {
		if (prizeFortune != null)
		{
            // The display is doubled whatever factor was passed in. For example, a 150 gold prize
            // reads "300".
            lblTokenReward.text = (prizeFortune.reward * 2).ToString("N0", new CultureInfo("en-US"));
		}
		else if (gift != null)
		{
            lblTokenReward.text = (gift.giftValue * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if(gem > 0)
		{
            lblTokenReward.text = (gem * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if(mission != null)
		{
            lblTokenReward.text = (mission.reward * 2).ToString("N0", new CultureInfo("en-US"));

        }
	}

    public void ClaimX2()
    {
        Claim(2);
    }
}
