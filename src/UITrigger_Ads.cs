/*
 * Popup that offers gold for watching a rewarded ad, with one button per orientation, each
 * granting 150 coins. When the ad's reward callback fires, it fills the shared Reward popup with a
 * gold fortune prize, shows that popup and hides this one. When this popup starts hiding, it
 * unblocks touch on the shop if the shop is visible.
 */
using UnityEngine;
using DoozyUI;
using TMPro;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Simple_Utility_Template;
using IRONSOURCE_PACKER;

public class UITrigger_Ads : MonoBehaviour
{

    [SerializeField]
    [Header("Landscape")]
    [Space]
    private Button btnWatchAds_lanscape;

	[SerializeField]
	[Header("Portrail")]
	[Space]
	private Button btnWatchAds_portrail;

    private void Start()
    {
        btnWatchAds_lanscape.onClick.AddListener(() => {
            WatchAdsAndGetCoin(150);
        });
        btnWatchAds_portrail.onClick.AddListener(() => {
            WatchAdsAndGetCoin(150);
        });

        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() => {
            // Takes the first element registered under "Shop" and expects it to carry a UIShop
            // component.
            UIElement shop = UIManager.GetUiElements("Shop", "MontersRun")[0];
            if (shop.isVisible)
            {
                shop.GetComponent<UIShop>().blockTouch = false;
            }
        });
    }

    private void WatchAdsAndGetCoin(int coin)
    {
        IronSourceEventHandler.Instance.ShowRewardAd(null, (IronSourcePlacement reward) => {
            var prize = new FortuneReward();
            prize.reward = coin;
            prize.typeFortune = TypeFortuneReward.Gold;
            UITokenReward reward_token = UIManager.GetUiElements("Reward", "MontersRun")[0].GetComponent<UITokenReward>();
            reward_token.InitReward(prize);
        
            UIManager.ShowUiElement("Reward", "MontersRun");
            UIManager.HideUiElement("Trigger_ADS", "MontersRun");
        });
    }    
}
