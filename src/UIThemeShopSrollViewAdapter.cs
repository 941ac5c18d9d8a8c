/*
 * Drives the theme shop scroll list. On Start it installs a model factory, then InitShop sizes the
 * lazy data list to the items of the IAP group named "THEMESHOP" and resets the view. Each bound
 * or recycled row gets its model through UpdateViewsHolder. The adapter also tracks which row
 * currently shows the selection border.
 */
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using SIS;
using System;
using UnityEngine;

public class UIThemeShopSrollViewAdapter : SRIA<ThemeParams, ThemeSlotViewHolder>
{
    private IAPGroup themeGroup;

    public ThemeSlotViewHolder prevSelectedSlot;
  

    #region Example implementation of base classes abstract methods

    protected override void Start()
    {
        // Installed before base.Start and InitShop, so models requested for rows are built by
        // CreateNewModel from themeGroup.
        _Params.NewModelCreator = (index) =>
        {
            return CreateNewModel(index);
        };
        base.Start();

        InitShop();
    }

    protected override ThemeSlotViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ThemeSlotViewHolder();

        instance.Init(_Params.itemPrefab, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(ThemeSlotViewHolder newOrRecycled)
    {
        var model = _Params.Data[newOrRecycled.ItemIndex];

        newOrRecycled.UpdateViews(model, this);
      

        // Remembers the row bound to the saved theme so that ShowVisibleBorder can clear its
        // border on the next selection.
        if (newOrRecycled.themeIndex == LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect)
        {
            prevSelectedSlot = newOrRecycled;
        }
    }


    private ThemeSlot CreateNewModel(int index)
    {
        var price = themeGroup.items[index].virtualPrice[1];
        // IndexOf returns the first matching element, which equals index when the group's items
        // are distinct.
        var vectorIndex = themeGroup.items.IndexOf(themeGroup.items[index]);
        ThemeSlot model = new ThemeSlot
        {
            index = vectorIndex,
            currency = price,
            icon = themeGroup.items[index].icon,
            themeIndex = themeGroup.items[index].id,
            price = price.amount,
            name = themeGroup.items[index].title
        };
        return model;
    }
    #endregion

    public void InitShop()
    {
        var groups = IAPManager.GetInstance().IAPs;
        themeGroup = groups.Find(group => group.name == "THEMESHOP");
        // Clears any stale reference before the list is rebuilt, so no row from the previous data
        // is un-highlighted later.
        prevSelectedSlot = null;
        // If no group has that name, the existing list and view are left untouched.
        if (themeGroup != null)
        {
            _Params.Data.Clear();
            _Params.Data.InitWithNewCount(themeGroup.items.Count);
            ResetItems(_Params.Data.Count);
        }
    }

   
    public void ShowVisibleBorder(ThemeSlotViewHolder selectSlot)
    {
        if (prevSelectedSlot != null)
        {
            prevSelectedSlot.ShowSelectBorder(false);
        }

        selectSlot.ShowSelectBorder(true);
      

        prevSelectedSlot = selectSlot;
    }

    
}
