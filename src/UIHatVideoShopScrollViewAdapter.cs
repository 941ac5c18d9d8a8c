/*
 * Lists the hats in the "HATSHOP" IAP group whose ad price, virtualPrice[2], is positive, and
 * shows each one in a grid cell bound by HatSlotViewHolder. Awake creates the lazy Data list
 * before base.Awake. Start calls InitShop after base.Start, and InitShop adds one lazy item per
 * matching hat. Models are built only when a cell needs one.
 */
using System.Collections.Generic;
using SIS;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;

public class UIHatVideoShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>, ILazyListSimpleDataManager<HatSlot> {
    IAPGroup hatGroup;
    List<IAPObject> videosHat = new List<IAPObject>();

    public LazyList<HatSlot> Data { get; private set; }

    protected override void Awake() {
        Data = new LazyList<HatSlot>(CreateNewModel);
        base.Awake();
    }

    protected override void Start() {
        base.Start();
        InitShop();
    }

    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        // The cell count is synced from Data before the base refresh lays out cells.
        _CellsCount = Data.Count;
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    protected override void UpdateCellViewsHolder(HatSlotViewHolder viewsHolder) {
        var data = Data[viewsHolder.ItemIndex];
        viewsHolder.UpdateHat(data);
    }
    HatSlot CreateNewModel(int index) {
        IAPCurrency price = videosHat[index].virtualPrice[2];
        // index is a position in the filtered list, while hatIndex is the position in the whole
        // group that the profile arrays use; e.g. with group items A, B, C where only B and C have
        // an ad price, index 0 maps to hatIndex 1.
        int hatIndex = hatGroup.items.IndexOf(videosHat[index]);
        HatSlot hatModel = new HatSlot()
        {
            currency = price,
            hatSprite = videosHat[index].icon,
            hatID = videosHat[index].id,
            hatIndex = hatIndex
        };
        return hatModel;
    }

    void InitShop() {
        List<IAPGroup> iaps = IAPManager.GetInstance().IAPs;
        hatGroup = iaps.Find(group => group.name == "HATSHOP");

        videosHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[2].amount > 0));

        if (videosHat.Count > 0) this.LazyAddItems(videosHat.Count);
    }
}
