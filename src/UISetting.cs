/*
 * Settings panel. InitUI hides the boost panel and shows the Remove Ads button only if no-ads has
 * not been bought. The boost panel is shown again when the panel's out animation starts.
 * RestorePurchase requests the "restore" product through the IAP manager.
 */
using DoozyUI;
using SIS;
using Simple_Utility_Template;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
    [SerializeField]
    private Button btnRemoveAds;

    [SerializeField]
    private Button btnRestorePurchased;

    // Use this for initialization
    void Start()
    {
        GetComponent<UIElement>().OnOutAnimationsStart.AddListener(() =>
        {
            BoostControl.instance.SetVisiblePanelStatus(true);
        });
    }

    public void InitUI()
    {
        BoostControl.instance.SetVisiblePanelStatus(false);
        btnRemoveAds.gameObject.SetActive(!Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.iapData.hasBoughtNoAds);
    }

    public void RestorePurchase()
    {
        SIS.IAPManager.PurchaseProduct("restore");
    }

}
