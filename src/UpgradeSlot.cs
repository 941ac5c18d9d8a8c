/*
 * Plain data model for one upgrade shop entry; itemIndex is its group position, and a null
 * currency marks a free item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Gamelogic.Extensions;
using DG.Tweening;
using frame8.ScrollRectItemsAdapter.Util.GridView;


public class UpgradeSlot {

    public int itemIndex;
    public string hatID;
    public SIS.IAPCurrency currency;
    public Sprite icon;
    public string name;
    public string description;

}
