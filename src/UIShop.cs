/*
 * Shop screen that hides the boost panel when its in animation starts and shows bought and
 * equipped hat counts in both layouts. It offers a rewarded ad for 25 gold. Unless blockTouch is
 * set, it closes the "Shop_panel_info" element each frame the pointer is held outside the
 * landscape upgrade panel and outside the Back button.
 */
using System.Runtime.CompilerServices;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{
    #region LANDSCAPE UI

    [Header("Landscape")]
    [SerializeField]
    private TextMeshProUGUI txtBoughtHat_landscape;
    [SerializeField]
    private TextMeshProUGUI txtEquipHat_landscape;
    [SerializeField]
    private GameObject panelUpgrade_landscape;

    #endregion
    #region PORTRAIL UI

    [Header("Portrail")]
    [SerializeField]
    private TextMeshProUGUI txtBoughtHat_portrail;
    [SerializeField]
    private TextMeshProUGUI txtEquipHat_portrail;
    [SerializeField]
    private GameObject panelUpgrade_portrail;

    #endregion

    #region GENERAL
    [Header("General")]
    [SerializeField]
    private GameObject btnBack;
    /// <summary>
    /// While true, Update skips the outside-click check, so the info panel stays open.
    /// </summary>
    public bool blockTouch;
    #endregion

    // Use this for initialization
    void Start()
    {
        GetComponent<UIElement>().OnInAnimationsStart.AddListener(() =>
        {
            BoostControl.instance.SetVisiblePanelStatus(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Only the landscape upgrade panel is tested here. The portrait one is never checked.
        if (!blockTouch)
            HideIfClickedOutside(panelUpgrade_landscape.gameObject);
    }

    /// <summary>
    /// Reads the counts fresh from tracking data, so call it after they change.
    /// </summary>
    public void UpdateNumberHat()
    {
        txtBoughtHat_portrail.text = "Your Hat: " + Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.numberOfBoughtHat.ToString();
        txtBoughtHat_landscape.text = "Your Hat: " + Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.numberOfBoughtHat.ToString();
        txtEquipHat_landscape.text = "Equipped Hat: " + Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.numberOfEquippedHat.ToString();
        txtEquipHat_portrail.text = "Equipped Hat: " + Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.shopData.numberOfEquippedHat.ToString();
    }

    public void ShowAdsAndGet25Coins()
    {
        IRONSOURCE_PACKER.IronSourceEventHandler.Instance.ShowRewardAd(null, reward =>
        {
            FortuneReward fortuneReward = new FortuneReward();
            fortuneReward.reward = 25;
            fortuneReward.typeFortune = TypeFortuneReward.Gold;
            // The first "Reward" element's UITokenReward is initialized before the element is
            // shown, inside the ad's reward callback.
            UIManager.GetUiElements("Reward", "MontersRun")[0].GetComponent<UITokenReward>().InitReward(fortuneReward);
            UIManager.ShowUiElement("Reward", "MontersRun");
        });
    }
    private void HideIfClickedOutside(GameObject panel)
    {
        // GetMouseButton is true on every frame the button is held, not just when it is pressed,
        // so the hide request repeats while the pointer stays down outside.
        if (Input.GetMouseButton(0))
        {
            // Presses on the Back button are excluded, so using it does not also count as an
            // outside click.
            bool checkClickOnBtnBack = RectTransformUtility.RectangleContainsScreenPoint(btnBack.GetComponent<RectTransform>(), Input.mousePosition);
            // activeSelf checks only the panel's own flag, not its parents.
            if (panel.activeSelf && !RectTransformUtility.RectangleContainsScreenPoint(panel.GetComponent<RectTransform>(), Input.mousePosition) && !checkClickOnBtnBack)
            {
                UIManager.HideUiElement("Shop_panel_info", "MontersRun");
            }
            else
            {

            }
        }
    }

    public void RunSoundFortune()
    {
        MusicManager.instance.RunSoundFortune();
    }
}
