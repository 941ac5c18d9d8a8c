/*
 * Fills a grid scroll view with HATSHOP items priced in the mission currency slot. InitShop keeps
 * every group item whose mission price is zero or more and registers that count with the lazy
 * list; CreateNewModel builds each HatSlot on demand with the mission price, and
 * UpdateCellViewsHolder passes it to the cell.
 */
using System;
using System.Collections.Generic;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using frame8.ScrollRectItemsAdapter.Util;
using SIS;
using UnityEngine;
using System.Linq;

public class UIHatMissionShopScrollViewAdapter : GridAdapter<GridParams, HatSlotViewHolder>
    ,ILazyListSimpleDataManager<HatSlot>
{
    SIS.IAPGroup hatGroup;
    List<IAPObject> missionsHat = new List<IAPObject>();
    #region ILazyListSimpleDataManager implementation
    public LazyList<HatSlot> Data { get; private set; }
    #endregion

    #region GridAdapter overrides
    protected override void Awake()
    {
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
        // The enum value indexes each item's virtualPrice array, so that array needs an entry at
        // this position.
        int mission = (int)SIS.AbstractPlayerGameData.IAP_TYPE.MISSION;

        IAPCurrency price = missionsHat[index].virtualPrice[mission];
        // hatIndex counts the whole group, so it can differ from index here when earlier items
        // were filtered out.
        int hatIndex = hatGroup.items.IndexOf(missionsHat[index]);

        var hatModel = new HatSlot
        {
            currency = price,
            hatSprite = missionsHat[index].icon,
            hatID = missionsHat[index].id,
            hatIndex = hatIndex
        };

        return hatModel;
    }

    private void InitShop()
    {
        List<IAPGroup> groups = IAPManager.GetInstance().IAPs;
        int mission = (int)SIS.AbstractPlayerGameData.IAP_TYPE.MISSION;
        hatGroup = groups.Find(group => group.name == "HATSHOP");

        // Get collection of mission hat IAPObject
        missionsHat.AddRange(hatGroup.items.FindAll(item => item.virtualPrice[mission].amount >= 0));

        if (missionsHat.Count > 0)
        {
            this.LazyAddItems(missionsHat.Count);

        }
    }

}
