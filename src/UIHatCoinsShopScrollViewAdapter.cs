/*
 * Fills a grid scroll view with the HATSHOP items whose first virtual price is above zero.
 * InitShop filters the group into coinHat and tells the lazy list how many entries exist;
 * CreateNewModel builds each HatSlot only when the list asks for that index, and
 * UpdateCellViewsHolder hands it to the cell.
 */
using System;
using System.Collections.Generic;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;
using SIS;
using UnityEngine;
using System.Linq;

public class UIHatCoinsShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>,
    ILazyListSimpleDataManager<HatSlot>
{
    SIS.IAPGroup hatGroup;
    List<IAPObject> coinHat = new List<IAPObject>();
    #region ILazyListSimpleDataManager implementation
    public LazyList<HatSlot> Data { get; private set; }
    #endregion

    #region GridAdapter overrides
    protected override void Awake()
    {
        // Created before base.Awake; its factory reads coinHat, which InitShop fills later in
        // Start.
        Data = new LazyList<HatSlot>(index => (CreateNewModel(index)));

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        InitShop();
    }

    public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
    {
        // Keeps the grid's cell count equal to the lazy list size before redrawing.
        _CellsCount = Data.Count;
        base.Refresh(contentPanelEndEdgeStationary, keepVelocity);
    }

    protected override void UpdateCellViewsHolder(HatSlotViewHolder viewsHolder)
    {
        var item = Data[viewsHolder.ItemIndex];

        viewsHolder.UpdateHat(item);
    }
    #endregion

    // Helper function that creates a new models for the given index
    private HatSlot CreateNewModel(int index)
    {
        IAPCurrency price = coinHat[index].virtualPrice[0];
        // Position in the full group, not the filtered list: a free hat followed by a 50-coin hat
        // gives filtered index 0 a hatIndex of 1.
        int hatIndex = hatGroup.items.IndexOf(coinHat[index]);

        var hatModel = new HatSlot
        {
            currency = price,
            hatSprite = coinHat[index].icon,
            hatID = coinHat[index].id,
            hatIndex = hatIndex
        };

        return hatModel;
    }

    private void InitShop()
    {
        List<IAPGroup> groups = IAPManager.GetInstance().IAPs;

        hatGroup = groups.Find(group => group.name == "HATSHOP");

        // Get collection of coin hat IAPObject
        coinHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[0].amount > 0));

        if (coinHat.Count > 0)
        {
            this.LazyAddItems(coinHat.Count);
        }
    }

}
