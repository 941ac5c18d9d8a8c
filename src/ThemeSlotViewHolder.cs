/*
 * Binds one theme shop row to a ThemeSlot model and the player's saved profile. CollectViews finds
 * the child widgets by name and wires the buy and select buttons. UpdateViews then fills the text,
 * sprite and lock state each time the adapter binds or recycles the row. Buying deducts gems,
 * marks the theme owned and saves. Selecting stores the theme index, asks the adapter to move the
 * highlight border, saves, and tells Gameplay to apply the theme.
 */
using DoozyUI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Simple_Utility_Template;
using System.Globalization;


public class ThemeSlotViewHolder : BaseItemViewsHolder
{
    public bool HasBoughtItem;

    Image themeBG;
    TextMeshProUGUI price;

    GameObject iconCoin;

    GameObject iconToken;

    Button btnSelectTheme;
    GameObject lockIcon;
    GameObject selectBorder;
    Button btnBuy;
    TextMeshProUGUI lbName;

    ThemeSlot Data;


    /// <summary>
    /// Index into the profile's ownThemes array, copied from ThemeSlot.index by UpdateViews. Equip
    /// and BuyTheme read it, so UpdateViews must run before either button is clicked.
    /// </summary>
    public int themeIndex;

    UIThemeShopSrollViewAdapter themeShopAdapter;
    public override void CollectViews()
    {
        base.CollectViews();

        themeBG = root.Find("icon").GetComponent<Image>();
        btnSelectTheme = root.Find("SelectBtn").GetComponent<Button>();
        lockIcon = root.Find("lock").gameObject;
        selectBorder = root.Find("select").gameObject;
        btnBuy = root.Find("btn_buy").GetComponent<Button>();
        price = btnBuy.GetComponentInChildren<TextMeshProUGUI>();
        lbName = root.Find("lblName").GetComponent<TextMeshProUGUI>();

        // Listeners are cleared before adding, so a second CollectViews call leaves each button
        // with a single handler.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(BuyTheme);

        btnSelectTheme.onClick.RemoveAllListeners();
        btnSelectTheme.onClick.AddListener(Equip);

    }


    private void Equip()
    {
        ShowSelectBorder(true);
        LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect = themeIndex;
        // The adapter hides the border of the previously recorded row and records this one as the
        // new selection.
        themeShopAdapter.ShowVisibleBorder(this);
        LocalPlayerProfile.Instance.SaveCommonData();
        Gameplay.Instance.GetTheme(true);
    }

    /// <summary>
    /// Returns early when the theme is already owned, so a second click never charges twice.
    /// </summary>
    private void BuyTheme()
    {
        //buy theme here
        if (LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex]) return;
        //check coin first
        if (LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount)
        {
            // With too few gems, the token popup is shown and pushed onto the back-button stack,
            // and nothing is deducted.
            UIManager.ShowUiElement("Trigger_Token", "MontersRun");
            BackBtnManager.instance.AddView("Trigger_Token");

            return;
        }
        else
        {
            // Example: gem 500 and price 300 leave 200. The lock and buy button are hidden here
            // directly because the row is not rebound after a purchase.
            LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;
            LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex] = true;
            lockIcon.gameObject.SetActive(false);
            btnBuy.gameObject.SetActive(false);

            QuestMgr.Instance.SignalAction("market_buy");

            LocalPlayerProfile.Instance.SaveCommonData();

            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_THEME, Data.currency.amount);
        }



    }


    public void UpdateViews(ThemeSlot p, UIThemeShopSrollViewAdapter theme)
    {
        themeIndex = p.index;
        lbName.text = p.name;
        // Uses en-US grouping whatever the device locale, so 12000 becomes "12,000".
        price.text = p.price.ToString("N0", new CultureInfo("en-US"));
        themeBG.sprite = p.icon;
        // Runs before Data and themeShopAdapter are assigned and reads only themeIndex, which is
        // set just above.
        CheckUnlockTheme(p);
        Data = p;
        themeShopAdapter = theme;
    }

    public void ShowSelectBorder(bool visible) {
       
        selectBorder.gameObject.SetActive(visible);
    }
   
    private void CheckUnlockTheme(ThemeSlot slot)
    {

        // The lock is shown when the theme is not owned. The branch below reads the lock's active
        // state to pick between the buyable, selected and owned layouts.
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex]);
        if (lockIcon.activeSelf)
        {
            ShowSelectBorder(false);
            btnBuy.gameObject.SetActive(true);
            lockIcon.SetActive(true);


        } else
        {
            // Owned and currently selected: the border is on and the buy button is hidden.
            if (themeIndex == LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect)
            {
                lockIcon.SetActive(false);
                ShowSelectBorder(true);
                btnBuy.gameObject.SetActive(false);

            }
            else
            {
                if (LocalPlayerProfile.Instance.gameData.ownThemes[themeIndex])
                {
                    lockIcon.SetActive(false);
                    ShowSelectBorder(false);
                    btnBuy.gameObject.SetActive(false);


                }
                else
                {
                    lockIcon.SetActive(true);
                    ShowSelectBorder(false);
                    btnBuy.gameObject.SetActive(true);

                }
            }
        }
        
    }
}
