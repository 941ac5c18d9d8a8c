/*
 * Handles the rating popup: claiming opens the rating flow, and its callback grants the configured
 * gem amount, closes the popup and shows the reward panel.
 */
using DoozyUI;

using Simple_Utility_Template;

using UnityEngine;

using Debug = UnityEngine.Debug;

public class RateUIManager : MonoBehaviour {

    [SerializeField] UITokenReward tokenReward;
    [SerializeField] int gem;

    public void ClaimRewardRate() {
        Singleton_Template<RatingManager>.Instance.showRating("999999", () => {
            tokenReward.InitReward(gem);
            LostRewardRate();
            DoozyUI.UIManager.ShowUiElement("Reward", "MontersRun");
        });
    }

    public void LostRewardRate() {
        UIManager.HideUiElement("Rating", "MontersRun");
        // The status bar returns to the main menu only while a boost is active.
        if (BoostControl.instance.currentBoost != null) {
            UIManager.ShowUiElement("MainMenu_status", "MontersRun");
        }
    }
}
