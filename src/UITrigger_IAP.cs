/*
 * Popup promoting the "coins" in-app product, with buy and cancel buttons for each orientation.
 * Buying starts the store purchase, hides this popup and unblocks the shop's touch if the shop is
 * visible. Cancelling swaps back to the ad popup and updates the back-button stack to match.
 */
using UnityEngine;
using DoozyUI;
using Simple_Utility_Template;
using SIS;
using TMPro;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class UITrigger_IAP : MonoBehaviour
{

    [SerializeField]
    [Header("Landscape")]
    private Button btnBuyIAP_landscape;
    [SerializeField]
    private Button btnCancelIAP_landscape;
    [SerializeField]
    private TextMeshProUGUI txtPromotion_landscape;


    [SerializeField]
    [Header("Portrail")]
    private Button btnBuyIAP_portrail;
    [SerializeField]
    private Button btnCancelIAP_portrail;
    [SerializeField]
    private TextMeshProUGUI txtPromotion_portrail;

    private void Start()
    {
        btnBuyIAP_landscape.onClick.AddListener(() => {
            BuyIAP("coins");
        });
        btnBuyIAP_portrail.onClick.AddListener(() => {
            BuyIAP("coins");
        });

        btnCancelIAP_landscape.onClick.AddListener(CancelIAP);
        btnCancelIAP_portrail.onClick.AddListener(CancelIAP);

        // The label uses the text of the item's first price entry. The coin amount in the text is
        // fixed and is not read from the product.
        txtPromotion_landscape.text = "Spend " + ShopManager.GetIAPItem("coins").price[0].text + " for 2000 COINS";
		txtPromotion_portrail.text = "Spend " + ShopManager.GetIAPItem("coins").price[0].text + " for 2000 COINS";
    }

    private void BuyIAP(string id)
    {
        // The popup hides right after the purchase is requested, without waiting for its result.
        IAPManager.PurchaseProduct(id);
        UIManager.HideUiElement("Trigger_IAP", "MontersRun");
        UIElement shop = UIManager.GetUiElements("Shop", "MontersRun")[0];
        if (shop.isVisible)
        {
            shop.GetComponent<UIShop>().blockTouch = false;
        }
    }

    private void CancelIAP()
    {
        //go back ADS popup
        BackBtnManager.instance.AddView("Trigger_ADS");
        BackBtnManager.instance.RemoveView("Trigger_IAP");
        UIManager.ShowUiElement("Trigger_ADS", "MontersRun");
    }
}
