/*
 * Plain data model for one theme shop entry: icon, name, price and currency.
 */
using SIS;
using UnityEngine;

public class ThemeSlot  {
    public int index;
    public Sprite icon;
    public string themeIndex;
    public string name;
    public int price;
    public IAPCurrency currency;
}
