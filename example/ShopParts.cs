// The example host's wiring of the main scene's shop (hats, themes, upgrades, coin packs, the boost) in the main game scene.
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using SIS;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ShopParts
{
    /// <summary>
    /// UIManager category used with every show and hide call in this class.
    /// </summary>
    const string Cat = "MontersRun";
    /// <summary>
    /// Each type gets its own node named after the type, holding a ScrollRect and that adapter; all
    /// four share the one hat cell prefab built in Shop.
    /// </summary>
    static readonly Type[] HatGrids = { typeof(UIHatCoinsShopScrollViewAdapter), typeof(UIHatTokenShopScrollViewAdapter), typeof(UIHatVideoShopScrollViewAdapter), typeof(UIHatMissionShopScrollViewAdapter) };
    // Views of a hat cell under "Views": buttons (each with a price label), marks, and counters (each with a label).
    static readonly string[] HatButtons = { "btn_unlock_coins", "btn_unlock_token", "btn_unlock_ads", "btn_equip", "btn_unequip" };
    /// <summary>
    /// Created as bare nodes with only a RectTransform, so they work as plain on/off marks.
    /// </summary>
    static readonly string[] HatMarks = { "lock", "lockAds", "lockMission", "select" };
    // Seconds of each boost tier (BoostItem.boost: x2, x3).
    static readonly Dictionary<int, int> BoostSeconds = new Dictionary<int, int> { [2] = 300, [3] = 600 };

    /// <summary>
    /// Hooks the class into MainScene: the IAP trigger is added as an extra element, Element is
    /// queued to run per UI element by name, and Scene is queued to run with the shown objects by
    /// name.
    /// </summary>
    public static void Register()
    {
        MainScene.ExtraElements.Add(("Trigger_IAP", typeof(UITrigger_IAP)));
        MainScene.ElementParts.Add(Element);
        MainScene.SceneParts.Add(Scene);
    }

    /// <summary>A child with a RectTransform and the given components (found again by name).</summary>
    static GameObject Node(Transform parent, string name, params Type[] types)
    {
        GameObject go = Kit.Child(name, parent);
        // Adding a RectTransform replaces the plain Transform, which UI layout and anchoring need.
        go.AddComponent<RectTransform>();
        // A type already on the object is skipped, so listing a type that is present does not add
        // a second copy.
        foreach (Type t in types) if (go.GetComponent(t) == null) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Typed form of Node for one component: returns that component rather than the object.
    /// </summary>
    static T Node<T>(Transform parent, string name) where T : Component => (T)Node(parent, name, typeof(T)).GetComponent(typeof(T));

    /// <summary>A button with an image and a label, doing what its scene wiring does.</summary>
    static Button Btn(Transform parent, string name, UnityAction click = null, string label = "label")
    {
        var b = (Button)Node(parent, name, typeof(Image), typeof(Button)).GetComponent(typeof(Button));
        // The label is a child found by name: "label" by default, "price" for the buy and unlock
        // buttons.
        Node<TextMeshProUGUI>(b.transform, label);
        // With no click the button is built without a listener.
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    /// <summary>
    /// Builds the root in a factory handed to Host.Prefab and returns the root's transform as a
    /// RectTransform; build fills in the children.
    /// </summary>
    static RectTransform Prefab(string name, Action<Transform> build) =>
        (RectTransform)Host.Prefab(() => { var go = new GameObject(name, typeof(RectTransform)); build(go.transform); return go; }).transform;

    static void Element(string name, UIElement el, Component c)
    {
        Transform t = el.transform;
        // Only the names below get wiring; any other element passes through unchanged.
        switch (name)
        {
            case "MainMenu":
                // Hides the main menu before showing the shop.
                Btn(t, "btnShop", () => { UIManager.HideUiElement("MainMenu", Cat); UIManager.ShowUiElement("Shop", Cat); });
                break;
            case "Shop":
                Shop((UIShop)c);
                break;
            case "Shop_panel_info":
                var info = Kit.Fill(el.gameObject.AddComponent<InfoInShop>());
                // Each of the four portrait and landscape condition fields goes through
                // MainScene.Many with a count of 2.
                foreach (string f in new[] { "listConditionImg_Portrail", "listConditionImg_Landscape", "nameCondition_Portrail", "nameCondition_Landscape" }) MainScene.Many(info, f, 2);
                var config = Node<UpgradeConfig>(t, "UpgradeConfig");
                // The UPGRADESHOP group must exist: Find returns null otherwise and reading its
                // items throws.
                var items = IAPManager.GetInstance().IAPs.Find(g => g.name == "UPGRADESHOP").items;
                // One null sprite per upgrade item, keeping the list as long as conditionUpgrades.
                config.conditionSprite = items.Select(i => (Sprite)null).ToList();
                // Within a bonus type's four tiers each upgrade needs the one before it.
                config.conditionUpgrades = items.Select((item, i) =>
                {
                    var row = Node<ConditionUpgrade>(config.transform, item.id);
                    row.nameUpgrade = item.id; row.currentType = (TypeConditionIndex)(i + 1);
                    // currentType is index + 1, so the previous item's currentType is i; the first
                    // of each four (i % 4 == 0) has no condition. Example: i = 5 gives type 6
                    // needing type 5 (item 4), while i = 4 gives type 5 with none.
                    row.conditions = i % 4 == 0 ? new List<TypeConditionIndex>() : new List<TypeConditionIndex> { (TypeConditionIndex)i };
                    return row;
                }).ToList();
                break;
            case "PopUp":
                // Both answers hide the popup; any listeners added elsewhere still run.
                foreach (string f in new[] { "btnYes", "btnNo" }) ((Button)Kit.Get(c, f)).onClick.AddListener(() => UIManager.HideUiElement("PopUp", Cat));
                break;
            case "Trigger_ADS":
                Kit.Fill(el.gameObject.AddComponent<UITrigger_Ads>());
                break;
            case "Trigger_Token":
                el.gameObject.AddComponent<UITrigger_Token>();
                // The token trigger gets its own close button, which only hides it.
                Btn(t, "btnCloseToken", () => UIManager.HideUiElement("Trigger_Token", Cat));
                break;
        }
    }

    /// <summary>The shop: the hat preview, the hat, theme and upgrade grids, the coin packs, the balances and its buttons.</summary>
    static void Shop(UIShop shop)
    {
        Transform t = shop.transform;
        // These two fields hold GameObjects, which get a RectTransform here; btnBack then also
        // gets a Button that returns through Gameplay.
        foreach (string f in new[] { "btnBack", "panelUpgrade_landscape" }) ((GameObject)Kit.Get(shop, f)).AddComponent<RectTransform>();
        ((GameObject)Kit.Get(shop, "btnBack")).AddComponent<Button>().onClick.AddListener(() => Gameplay.Instance.BackFromShop());
        Btn(t, "btnWatchAds25", shop.ShowAdsAndGet25Coins);
        Node(t, "ZombieGraphic", typeof(SkeletonGraphic), typeof(UIZombieHatAvatar));
        // One balance watcher per currency, named money_GOLD and money_TOKEN, each writing to a
        // label named lblGold or lblToken.
        foreach (var cur in new[] { UIUserMoneyWatcher.Currency.GOLD, UIUserMoneyWatcher.Currency.TOKEN })
        {
            var w = Node<UIUserMoneyWatcher>(t, "money_" + cur);
            w.watchForCurrency = cur;
            Kit.Set(w, "lblMoney", Node<TextMeshProUGUI>(w.transform, cur == UIUserMoneyWatcher.Currency.GOLD ? "lblGold" : "lblToken"));
        }
        // One cell prefab for all four hat grids; its layout under Views is what HatButtons and
        // HatMarks name.
        RectTransform hatCell = Prefab("HatSlot", root =>
        {
            // The Views node carries the Image and Button that make the whole cell clickable.
            Transform v = Node(root, "Views", typeof(Image), typeof(Button)).transform;
            Node<Image>(v, "icon");
            foreach (string n in HatMarks) Node(v, n);
            // The ad and mission counters each hold a label named count.
            foreach (string n in new[] { "countAds", "countMission" }) Node<TextMeshProUGUI>(Node(v, n).transform, "count");
            // Unlock, equip and unequip buttons get a price label and no listener here.
            foreach (string n in HatButtons) Btn(v, n, null, "price");
        });
        // Per grid type: the node gets a ScrollRect before the adapter, then the adapter's private
        // _Params receives the shared cell prefab.
        foreach (Type g in HatGrids) ((GridParams)Kit.Get(Node(t, g.Name, typeof(ScrollRect), g).GetComponent(g), "_Params")).cellPrefab = hatCell;
        ((GridParams)Kit.Get(Node<UIUpgradeShopScrollViewAdapter>(t, "UpgradeShop"), "_Params")).cellPrefab = Prefab("UpgradeSlot", root =>
        {
            root.gameObject.AddComponent<Button>();
            Transform v = Node(root, "Views").transform;
            // Marks without components, toggled as plain objects.
            foreach (string n in new[] { "select", "lock", "arrowAnim" }) Node(v, n);
            Node<Image>(v, "icon");
            Node<TextMeshProUGUI>(v, "lblName");
        });
        ((ThemeParams)Kit.Get(Node<UIThemeShopSrollViewAdapter>(t, "ThemeShop"), "_Params")).itemPrefab = Prefab("ThemeSlot", root =>
        {
            Node<Image>(root, "icon");
            Btn(root, "SelectBtn");
            Node(root, "lock"); Node(root, "select");
            // The buy button's label is named price; the select button keeps the default label.
            Btn(root, "btn_buy", null, "price");
            Node<TextMeshProUGUI>(root, "lblName");
        });
        // The coin packs in UIIAP's order: a real-money pack's button buys it through SIS (IAPItem's purchase); the last is the watch-an-ad item.
        var iap = Node<UIIAP>(t, "IAP");
        iap.gridLayoutGroup = Node<GridLayoutGroup>(iap.transform, "grid");
        ((RectTransform)iap.gridLayoutGroup.transform).sizeDelta = new Vector2(600, 400);
        // One pack item per IAP_PACK name, in enum order; the sprite array is sized to match and
        // left null, and every text color is white.
        string[] packs = Enum.GetNames(typeof(UIIAP.IAP_PACK));
        iap.btnSprite = new Sprite[packs.Length];
        iap.textColor = packs.Select(p => Color.white).ToArray();
        foreach (string id in packs)
        {
            var item = Node<IAPItem>(iap.gridLayoutGroup.transform, "iap_" + id);
            item.productId = id;
            // Only a non-virtual product gets a purchase listener; a virtual pack's button is
            // built without one.
            bool real = !IAPManager.GetIAPObject(id).IsVirtual();
            item.buyButton = Btn(item.transform, "btnBuy_" + id, real ? () => IAPManager.PurchaseProduct(id) : null).gameObject;
            item.title = Node<Text>(item.transform, "title");
            // A single legacy Text makes up the price list.
            item.price = new[] { Node<Text>(item.transform, "price") };
        }
    }

    /// <summary>After the build: the upgrade info panel's views, UIIAP's items, and the boost's buttons, times and main-menu labels.</summary>
    static void Scene(Gameplay gp, Dictionary<string, GameObject> shown)
    {
        // The shown map must contain Shop_panel_info, Shop and MainMenu_status; the indexer throws
        // KeyNotFoundException for a missing one.
        Transform panel = shown["Shop_panel_info"].transform;
        var ups = shown["Shop"].GetComponentInChildren<UIUpgradeShopScrollViewAdapter>();
        ups.panelUpgradeInfo = panel.GetComponent<UIElement>();
        Transform price = Node(panel, "price").transform;
        // The info panel's views: the price label with coin and token icons under price, plus
        // description, upgrade button and the require nodes directly under the panel.
        ups.upgradeElement = new UIUpgradeShopScrollViewAdapter.Upgrade_Element
        {
            txtPrice = Node<TextMeshProUGUI>(price, "txtPrice"), iconCoin = Node<Image>(price, "iconCoin").gameObject, iconToken = Node<Image>(price, "iconToken").gameObject,
            txtDescription = Node<TextMeshProUGUI>(panel, "txtDescription"), upgradeButton = Btn(panel, "btnUpgrade"),
            conditionRequire = Node(panel, "conditionRequire"), titleRequire = Node(panel, "titleRequire"),
        };
        // InitIAP runs here, after Shop has added every pack item.
        shown["Shop"].GetComponentInChildren<UIIAP>().InitIAP();
        // The first active BoostControl found; its private arrays are read through Kit.Get.
        var boost = UnityEngine.Object.FindObjectOfType<BoostControl>();
        var items = (BoostItem[])Kit.Get(boost, "boostItems");
        var buttons = (Button[])Kit.Get(boost, "boostBtn");
        // Items and buttons pair by index, so boostBtn needs at least as many entries as
        // boostItems.
        for (int i = 0; i < items.Length; i++)
        {
            BoostItem item = items[i];
            // Tier 2 gets 300 seconds and tier 3 gets 600; any other boost value throws
            // KeyNotFoundException.
            item.timeMax = BoostSeconds[item.boost];
            // item is declared inside the loop, so each listener keeps its own tier rather than
            // the last one.
            buttons[i].onClick.AddListener(() => boost.ClickBoostCoin(item.boost));
            ((Component)Kit.Get(item, "timeMainMenu")).transform.SetParent(Node(shown["MainMenu_status"].transform, "boost_" + item.boost).transform, false);
        }
    }
}
