/*
 * Drives a grid scroll view of upgrade shop items and its info panel. Start reads the
 * "UPGRADESHOP" group from the IAP manager, keeps the items whose first virtual price is
 * non-negative, and tells the lazy list how many there are. The list then builds an UpgradeSlot
 * for an index only when a cell needs it. Clicking a cell makes its view holder call back here to
 * show the info panel for that slot. The panel's buy button runs the selected holder's purchase
 * and, on success, records the bonus level, statistics and a sound.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIUpgradeShopScrollViewAdapter : GridAdapter<GridParams, UpgradeSlotViewHolder>, frame8.ScrollRectItemsAdapter.Util.ILazyListSimpleDataManager<UpgradeSlot>
{
    // Helper that actually creates items when they are needed
    public frame8.ScrollRectItemsAdapter.Util.LazyList<UpgradeSlot> Data { get; private set; }

    public UIElement panelUpgradeInfo;
    public Upgrade_Element upgradeElement;

    [Serializable]
    public class Upgrade_Element
    {
        public TextMeshProUGUI txtPrice;
        public GameObject iconCoin;
        public GameObject iconToken;
        public TextMeshProUGUI txtDescription;
        public Button upgradeButton;
        public GameObject conditionRequire;
        public GameObject titleRequire;
        public Sprite disableButtonSprite;
        public Sprite activeButtonSprite;
    }

    private List<SIS.IAPObject> filterIAPItem = new List<SIS.IAPObject>();
    private SIS.IAPGroup upgradeGroup;
    private float lastScreenHeight;
    public UpgradeSlotViewHolder prevSelectedSlot;
    public UpgradeSlotViewHolder currentSelectedSlot;
    public int currentSelectIndx = -1;
    protected override void Awake() 
    {
        // In order to not add items to LazyList one-by-one (which is allowed but would call the Refresh() on each addition) (
        // but to avoid complicating things this very first time),
        // create the underlying list via the constructor directly.
        this.Data = new frame8.ScrollRectItemsAdapter.Util.LazyList<UpgradeSlot>(CreateNewModel, 0);
        
        base.Awake ();
		Debug.Log("AAAA:"+GetComponent<RectTransform>().sizeDelta);
		Debug.Log(GetComponent<RectTransform>().sizeDelta);
    }

    // If we have Awake(), it is good to also have Start() to mirror it.
    protected override void Start () 
    {
        base.Start();
        InitShop();
        // The buy listener is added once here; it acts on whichever slot ShowUpgradeInfo last
        // selected.
        upgradeElement.upgradeButton.onClick.AddListener(BuyUpgrade);
    }

    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        // The grid's cell count is synced to the lazy list's count before every refresh, so the
        // grid shows as many cells as there are filtered items.
        this._CellsCount = Data.Count;
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }
    // This is called from GridAdapter when a CellViewsHolder instance needs to be updated.
    // viewsHolder.ItemIndex says which data item it is showing: will always be within range [0, [GetItemsCount()-1]]
    // viewsHolder.root is the root of your prefab.
    protected override void UpdateCellViewsHolder(UpgradeSlotViewHolder viewsHolder)
    {
        // With an empty list there is no model to bind, so the holder is left as it is.
        if (Data.Count == 0)
        {
            return;
        }
        // Get its corresponding data model
        UpgradeSlot model = Data[viewsHolder.ItemIndex];
        // Bind the view's elements to the model's properties
        viewsHolder.UpdateUpgradeItem(model, this);
    }

    private UpgradeSlot CreateNewModel(int index)
    {
        // The shown currency is the first price with a positive amount; an item whose prices are
        // all zero gets null, which the view holder treats as free and already bought.
        SIS.IAPCurrency priceItem = filterIAPItem[index].virtualPrice.Find((price) => price.amount > 0);
        // itemIndex is the position in the full group, not in the filtered list, and it indexes
        // the bought-upgrade flags and the market upgrade info.
        int itemIndex = upgradeGroup.items.IndexOf(filterIAPItem[index]);
        UpgradeSlot model = new UpgradeSlot
        {
            itemIndex = itemIndex,
            currency = priceItem,
            icon = filterIAPItem[index].icon,
            hatID = filterIAPItem[index].id,
            name = filterIAPItem[index].title,
            description = filterIAPItem[index].description
        };

        return model;
    }

    private void InitShop()
    {
        this.LazyAddItems(0);
        var iapGroups = SIS.IAPManager.GetInstance().IAPs;
        upgradeGroup = iapGroups.Find((group) => group.name == "UPGRADESHOP");
        filterIAPItem.Clear();
        if (upgradeGroup != null)
        {
            // Only the first virtual price is checked here; an item with a negative amount in that
            // slot is left out of the shop.
            filterIAPItem.AddRange(upgradeGroup.items.FindAll(item => item.virtualPrice[0].amount >= 0));
            this.LazyAddItems(filterIAPItem.Count);
        }

    }
    /// <summary>
    /// Returns the holder for the cell before index, or null for the first cell and for indices at
    /// or past the data count.
    /// </summary>
    public UpgradeSlotViewHolder GetPrevSiblingViewHolder(int index)
    {
        if (index == 0 || index >= this.Data.Count)
        {
            return null;
        }
        return GetCellViewsHolder(index - 1);
    }

    public void ShowUpgradeInfo(UpgradeSlotViewHolder selectSlot)
    {
        bool hasVisibleTextFX = true;
        // Each opening registers the info panel with the back-button manager; a successful
        // purchase removes it again.
        BackBtnManager.instance.AddView("Shop_panel_info");
        // The previous selection loses its border, and the panel is hidden before it is shown for
        // the new slot.
        if(prevSelectedSlot != null)
        {
            prevSelectedSlot.ShowSelectBorder(false);
            panelUpgradeInfo.Hide(hasVisibleTextFX);
        }
        
        selectSlot.ShowSelectBorder(true);
        currentSelectedSlot = selectSlot;
        prevSelectedSlot = selectSlot;
        // currentSelectIndx stores the group item index; holders compare against it when
        // rebinding, so the border follows the item as cells are recycled.
        currentSelectIndx = selectSlot.Data.itemIndex;
        panelUpgradeInfo.Show(false);
  

        upgradeElement.txtDescription.text = selectSlot.Data.description;
        if(selectSlot.HasBoughtItem)
        {
            upgradeElement.upgradeButton.gameObject.SetActive(false);
            upgradeElement.iconCoin.transform.parent.gameObject.SetActive(false);
            upgradeElement.conditionRequire.SetActive(false);
            upgradeElement.titleRequire.SetActive(false);
        } else {
            upgradeElement.upgradeButton.gameObject.SetActive(true);
            // hasVisibleTextFX is true here, so the button is enabled only for an unblocked slot
            // whose prerequisite upgrades are all bought.
            bool canUpgrade = (!selectSlot.HasBlock && selectSlot.CanUpgrade == hasVisibleTextFX);
            upgradeElement.upgradeButton.interactable = canUpgrade;
            if(canUpgrade)
            {
                upgradeElement.upgradeButton.GetComponent<Image>().sprite = upgradeElement.activeButtonSprite;
            } else{
                upgradeElement.upgradeButton.GetComponent<Image>().sprite = upgradeElement.disableButtonSprite;
            }
            upgradeElement.iconCoin.transform.parent.gameObject.SetActive(true);
	

            // A free item has no currency, so the method returns before the coin or token icon and
            // the price text are set.
            if(selectSlot.Data.currency == null)
            {
                return;
            }
      
            if(selectSlot.Data.currency.name == "coins")
            {
                upgradeElement.iconCoin.SetActive(true);
                upgradeElement.iconToken.SetActive(false);
            } else {
                upgradeElement.iconCoin.SetActive(false);
                upgradeElement.iconToken.SetActive(true);
            }
            // "N0" with en-US gives grouped whole numbers, e.g. 12500 shows as "12,500".
            upgradeElement.txtPrice.text = selectSlot.Data.currency.amount.ToString("N0",new System.Globalization.CultureInfo("en-US"));
        }
    }

    private void BuyUpgrade()
    {
        // The slot's own BuyUpgrade checks prerequisites, ownership and funds and deducts the
        // price; the steps below run only when it returns true.
        if(currentSelectedSlot.BuyUpgrade() == true)
        {
            Gameplay.Instance.UpdateBonusLevel(currentSelectedSlot.Data.itemIndex);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_UPGRADE_MONSTER);
            // The spent amount is added to the gold or the token tally according to the currency
            // name.
            if(currentSelectedSlot.Data.currency.name == "coins")
            {
                LocalStatisticsTracker.Instance.trackingData.shopData.amountConsumeGold += currentSelectedSlot.Data.currency.amount;
            } else if(currentSelectedSlot.Data.currency.name == "token") {
                LocalStatisticsTracker.Instance.trackingData.shopData.amountConsumeToken += currentSelectedSlot.Data.currency.amount;
            }
            SFXManager.instance.PlaySound(TypeSound.Purchase_Button);
        }
    }
}
