/*
 * Data for one hat shop cell: ID, group position, price, icon.
 */
using UnityEngine;

public class HatSlot
{
    public string hatID;
    public int hatIndex;
    public SIS.IAPCurrency currency;
    public Sprite hatSprite;
}
