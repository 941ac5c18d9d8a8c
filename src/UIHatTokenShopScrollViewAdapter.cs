using System.Collections.Generic;
using SIS;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;

/// <summary>
/// A grid of the HATSHOP items whose second virtual price is above zero. Each cell uses that price
/// as its currency.
/// </summary>
public class UIHatTokenShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot> {
    IAPGroup hatGroup;
    List<IAPObject> tokenHat = new List<IAPObject>();

    public LazyList<HatSlot> Data { get; private set; }

    protected override void Awake() {
        Data = new LazyList<HatSlot>(CreateNewModel);
        // base.Awake() causes the params' callbacks to be assigned, so call it after all stuff. 
        base.Awake();
    }
   
    protected override void Start() {
        base.Start();
        InitShop();
    }

    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        _CellsCount = Data.Count;
        // This will call scrollRect.StopMovement()
        // Also, if contentPanelEndEdgeStationary is false (which is the default behaviour), all item views will be
        // recycled, their positions will be reset to their initial positions, and they will be rebinded with the new data
        // (visible items will be provided their data via UpdateViewsHolder).
        // If it's true, items that are before the content panel's edge plane will be kept, and the others recycled.
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    /// <summary>
    /// This is called for each of the visible cells. By properly updating the views holder's views (cached
    /// in the collect-views call), you're actually setting the current visual state for the cell.
    /// viewsHolder.ItemIndex is very important here; you must read the model at that index and set the visuals in 
    /// accordance to it
    /// </summary>
    protected override void UpdateCellViewsHolder(HatSlotViewHolder viewsHolder) {
        var data = Data[viewsHolder.ItemIndex];
        viewsHolder.UpdateHat(data);
    }
    HatSlot CreateNewModel(int index) {
        // virtualPrice[1] is the same index used to filter items in InitShop, so every model
        // created here has a positive amount.
        IAPCurrency price = tokenHat[index].virtualPrice[1];
        // hatIndex is the position in the full HATSHOP list, not in this filtered list. It indexes
        // ownedHats and equippedHats, so both shop grids use the same flags.
        int hatIndex = hatGroup.items.IndexOf(tokenHat[index]);
        HatSlot hatModel = new HatSlot()
        {
            currency = price,
            hatSprite = tokenHat[index].icon,
            hatID = tokenHat[index].id,
            hatIndex = hatIndex
        };
        return hatModel;
    }

    void InitShop() {
        List<IAPGroup> iaps = IAPManager.GetInstance().IAPs;
        hatGroup = iaps.Find(group => group.name == "HATSHOP");

        // The filter reads virtualPrice[1], so every HATSHOP item must have at least two virtual
        // prices.
        tokenHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[1].amount > 0));

        // Models are created lazily from tokenHat when a cell first needs one. An empty list adds
        // no cells.
        if (tokenHat.Count > 0) this.LazyAddItems(tokenHat.Count);
    }
}
