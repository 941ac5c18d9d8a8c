// The example host's builder for the MainMenu scene and the prefabs of its screens ("prefabs/<type>", UIHelper.New's
// key): each holds what its code looks up (panels, sample rows, sized arrays), its buttons wired as the editor would (MenuWire).
using System;
using System.Linq;
using System.Reflection;
using DoozyUI;
using UnityEngine;
using static Kit;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MenuScene
{
    public static void Register()
    {
        Host.RegisterScene("MainMenu", Build);
        Prefab<MarketScreen>(Market);
        Prefab<MissionScreen>(s =>
        {
            QuestEntry quest = Add<QuestEntry>(((GameObject)Get(s, "m_questEntryHolder")).transform, "Quest");
            On(((Button)Get(quest, "SkipBtn")).gameObject, quest, "SkipMission", numbered: true);
            On(((Button)Get(s, "m_quitButton")).gameObject, s, "Hide");
            On(((Button)Get(s, "m_collectButton")).gameObject, s, "Claim");
        });
        Prefab<ScratchCard>(c =>
        {
            foreach (string side in new[] { "Left", "Right" })
            {
                var mask = (Image)Get(c, "m_mask" + side);
                mask.rectTransform.sizeDelta = new Vector2(300, 90);
                ((Component)Get(c, "m_prize" + side + "Balloon")).transform.SetParent(Kit.Child("Balloon" + side, c.transform).transform, false);
                On(Kit.Child("Scratch" + side, mask.transform), c, "Scratch" + side);
            }
            On((GameObject)Get(c, "m_buyButton"), c, "OnBuyButtonClicked");
            On((GameObject)Get(c, "m_okButton"), c, "Hide");
        });
        Prefab<BrainCollection>(b => { ((RectTransform)Get(b, "m_gridRect")).sizeDelta = new Vector2(500, 500); Close(b); });
        Prefab<BuyEggPopup>(p => { On(Kit.Child("Buy", p.transform), p, "OnBuy"); Close(p); });
        Prefab<BreakEggPopup>(Close);
        Prefab<FusionEggPopup>(p =>
        {
            var confirming = (GameObject)Get(p, "m_confirmingLayer");
            ((Transform)Get(p, "m_contentHolder")).SetParent(((GameObject)Get(p, "m_selectorLayer")).transform, false);
            Set(p, "m_fusionEntries", new System.Collections.Generic.List<FusionEntry> { Add<FusionEntry>((Transform)Get(p, "m_contentHolder"), "Bird") });
            GameObject[] layers = Many<Transform>(p.transform, "Selected", 2).Select(t => t.gameObject).ToArray();
            Set(p, "m_selectedLayers", layers);
            Set(p, "m_selectedNames", layers.Select(l => Add<TMPro.TextMeshProUGUI>(l.transform, "Name")).ToArray());
            On((GameObject)Get(p, "m_closeButton"), p, "Hide");
            On(Kit.Child("Confirm", confirming.transform), p, "OnConfirm");
            On(Kit.Child("Cancel", confirming.transform), p, "OnCancel");
        });
    }

    /// <summary>The menu under a canvas (its popups go to the menu's parent), its buttons, the camera, and the quest-complete popup.</summary>
    static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
        Kit.Root<MainMenu>("MainMenu", m =>
        {
            m.transform.SetParent(canvas, false);
            foreach (string b in new[] { "Play", "Market", "Mission", "Trophy" }) On(Kit.Child(b, m.transform), m, "On" + b + "ButtonClicked");
        });
        Kit.Root<UIElement>("QuestComplete_popup", e =>
        {
            e.transform.SetParent(canvas, false);
            e.elementName = "QuestComplete_popup";
            e.elementCategory = "MontersRun";
            e.startHidden = true;
            On(Kit.Child("NewQuests", e.transform), null, "NewQuests").type = nameof(MissionScreen);
        });
    }

    static void Market(MarketScreen m)
    {
        Button[] tabs = Many<Button>(m.transform, "Tab", 5);
        Set(m, "m_tabButtons", tabs);
        for (int i = 0; i < tabs.Length; i++) On(tabs[i].gameObject, m, "OnShowTab", i);
        Close(m);

        MarketObjectEntry item = Row<MarketObjectPanel, MarketObjectEntry>(m, "Objects", "Item");
        On(item.buyButton.gameObject, item, "OnBuyItem", numbered: true);
        item.buyButton.name = "Buy";
        MarketAccessoryEntry zone = Row<MarketAccessoryPanel, MarketAccessoryEntry>(m, "Zones", "Zone");

        var upgrades = Add<MarketUpgradePanel>(m.transform, "Upgrades");
        Add<MarketUpgradeEntry>(Add<MarketUpgradeGroup>((Transform)Get(upgrades, "m_contentHolder"), "Group").transform, "Tile");
        Transform detail = ((GameObject)Get(upgrades, "m_fullDetailLayer")).transform;
        Transform small = Into(detail, Get(upgrades, "m_fullDetailSmallLayer")), big = Into(detail, Get(upgrades, "m_fullDetailBigLayer"));
        Into(small, Get(upgrades, "m_smallDescText"));
        Into(big, Get(upgrades, "m_bigDescText"));
        Into(big, Get(upgrades, "m_priceText"));
        On(Kit.Child("BuySkill", big), upgrades, "OnBuySkill");
        On(Kit.Child("Back", detail), upgrades, "HideFocusSkillLayer");

        var birds = Add<MarketBirdPanel>(m.transform, "Birds");
        Into((Transform)Get(birds, "m_contentHolder"), Get(birds, "m_sampleKindHeader"));
        var bird = (MarketBirdEntry)Get(birds, "m_sampleBirdEntry");
        Into((Transform)Get(birds, "m_contentHolder"), bird);
        MarketBirdLevelGroup[] levels = Many<MarketBirdLevelGroup>(bird.transform, "Level", 3);
        foreach (var l in levels) Set(l, "m_levels", Many<Transform>(l.transform, "Pip", 3).Select(t => t.gameObject).ToArray());
        Set(bird, "m_levelGroups", levels);
        On(Kit.Child("BuyEgg", birds.transform), birds, "OnBuyButtonClicked");
        On(Kit.Child("Fusion", birds.transform), birds, "OnFusionButtonClicked");

        MarketCoinEntry pack = Row<MarketCoinPanel, MarketCoinEntry>(m, "Coins", "Pack");
        On(Kit.Child("Buy", pack.transform), pack, "OnBuyItem", numbered: true);
        foreach (Component row in new Component[] { item, zone, pack })
            foreach (string size in new[] { "Small", "Big" }) Into(((GameObject)Get(row, "m_" + size.ToLower() + "Layer")).transform, Get(row, "m_price" + size + "Text"));
    }

    /// <summary>A market panel under the screen with its sample row as the first child of its content holder.</summary>
    static E Row<P, E>(MarketScreen m, string panel, string row) where P : BaseMarketPanel where E : Component =>
        Add<E>((Transform)Get(Add<P>(m.transform, panel), "m_contentHolder"), row);

    /// <summary>A finger drawn across the middle of one half of the card, passed on as the card's EventTrigger would.</summary>
    public static void ScratchLeft(Component card) => Stroke(card, "Left");
    public static void ScratchRight(Component card) => Stroke(card, "Right");

    static void Stroke(Component card, string side)
    {
        var mask = (Image)Get(card, "m_mask" + side);
        float w = mask.rectTransform.sizeDelta.x;
        for (float x = -w / 2; x <= w / 2; x += 10)
        {
            var e = new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(mask.transform.TransformPoint(new Vector3(x, 0, 0))) };
            card.GetType().GetMethod("OnScratch" + side + (x == -w / 2 ? "Begin" : "Drag")).Invoke(card, new object[] { e });
        }
    }

    static void Prefab<T>(Action<T> build) where T : Component => Scenes.PrefabBuilders["prefabs/" + typeof(T).Name] = () =>
    {
        T c = Kit.Fill(new GameObject(typeof(T).Name).AddComponent<T>());
        build(c);
        return c.gameObject;
    };

    /// <summary>A "Close<type>" button that hides the screen.</summary>
    static void Close(Component c) => On(Kit.Child("Close" + c.GetType().Name, c.transform), c, "Hide");

    static T Add<T>(Transform parent, string name) where T : Component => Kit.Fill(Kit.Child(name, parent).AddComponent<T>());

    static T[] Many<T>(Transform parent, string name, int n) where T : Component =>
        Enumerable.Range(0, n).Select(i => typeof(T) == typeof(Transform) ? (T)(Component)Kit.Child(name + i, parent).transform : Add<T>(parent, name + i)).ToArray();

    /// <summary>Moves a filled placeholder (a GameObject or component) under parent; returns its transform.</summary>
    static Transform Into(Transform parent, object o)
    {
        Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
        t.SetParent(parent, false);
        return t;
    }

    static MenuWire On(GameObject go, Component target, string method, int arg = -1, bool numbered = false)
    {
        MenuWire w = go.AddComponent<MenuWire>();
        (w.target, w.method, w.arg, w.numbered) = (target, method, arg, numbered);
        return w;
    }
}

/// <summary>
/// A button wired as in the editor: a click calls the target's public method (target, or the scene's object of the
/// named type), with arg when set; MenuScene's static method of that name gets the target instead. Numbered, the
/// target's index among its siblings is the arg and ends the button's name (the rows a panel clones: Buy0, Buy1...).
/// </summary>
public class MenuWire : MonoBehaviour
{
    public Component target;
    public string type, method;
    public int arg = -1;
    public bool numbered;

    void Awake()
    {
        if (numbered) name = name.TrimEnd("0123456789".ToCharArray()) + (arg = target.transform.GetSiblingIndex());
        (GetComponent<Button>() ?? gameObject.AddComponent<Button>()).onClick.AddListener(Fire);
    }

    void Fire()
    {
        Component t = target != null ? target : (Component)FindObjectOfType(typeof(MainMenu).Assembly.GetType(type));
        MethodInfo m = t.GetType().GetMethod(method);
        if (m == null) typeof(MenuScene).GetMethod(method).Invoke(null, new object[] { t });
        else m.Invoke(t, m.GetParameters().Length == 0 ? null : new object[] { arg });
    }
}
