// The example host's builder for the loading scene and the main game scene (issue: start the game and play a run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DoozyUI;
using Spine.Unity;
using UnityEngine;
using static Kit;

/// <summary>
/// Registers the loading scene, the two main-game scene names and the prefab builders. Build then
/// makes the managers, the horde controllers, the UI elements and Gameplay, each through Root, and
/// hands the result to the parts that MenuParts and the shop builder add.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The category every UI element built here gets; MenuParts shows, hides and finds elements by
    /// name with this same string, so the two must match.
    /// </summary>
    const string Cat = "MontersRun";
    /// <summary>
    /// Pixels per map cell. Ground, hole and vehicle sizes and the world strip's offsets are
    /// multiples of it: a vehicle zone of (2, 1) gives a 240 by 120 prefab.
    /// </summary>
    const int Unit = 120;

    // The DoozyUI elements that the game shows and hides, and the game's component each carries.
    static readonly (string name, Type type)[] Elements =
    {
        ("MainMenu", null), ("MainMenu_status", null), ("InGame", null), ("Buff", typeof(UIBuff)), ("Second_Chance", typeof(UISecondChance)),
        ("Result", typeof(UIResult)), ("Transform", null), ("IGM", null), ("Shop", typeof(UIShop)), ("Shop_panel_info", null),
        ("Reward", typeof(UITokenReward)), ("Leaderboard", typeof(UILeaderBoardScrollViewAdapter)), ("PopUp", typeof(UIPopup)), ("Chest", null), ("Trigger_ADS", null),
        ("Trigger_Token", null), ("Rating", null),
    };

    // The horde forms, found by name in Gameplay.Start.
    static readonly Type[] Controllers =
    {
        typeof(ZombieController), typeof(GiantZController), typeof(NinjaController), typeof(QuarterbackController), typeof(RiderZController),
        typeof(TsunamiController), typeof(BalloonController), typeof(DragonController), typeof(GoldZController),
    };

    // Scene managers that the game's code reaches through their static instance.
    static readonly Type[] Managers =
    {
        typeof(MusicManager), typeof(SFXManager), typeof(BackBtnManager), typeof(BoostControl), typeof(MissionManager),
        typeof(DamageHintMgr), typeof(AnimationFxManager),
    };

    // Pool prefabs ("prefabs/<key>"): component, tag, layer, size and pivot in px, collider (box, circle, edge, none), trigger, body.
    enum Col { None, Box, Circle, Edge }
    /// <summary>
    /// A pivot of (0.5, 0) puts the origin at the feet, and the ground pivot (0, 1) puts it at the
    /// top-left corner. PoolPrefab moves each collider back onto the rect's middle. A null body
    /// means no Rigidbody2D.
    /// </summary>
    static readonly (string key, Type type, string tag, string layer, float w, float h, float px, float py, Col col, bool trigger, RigidbodyType2D? body)[] Pools =
    {
        ("ZombieObject", typeof(ZombieObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("NinjaObject", typeof(NinjaObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("DragonObject", typeof(DragonObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("QuarterbackObject", typeof(QuarterbackObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("RiderZObject", typeof(RiderZObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("BalloonObject", typeof(BalloonObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("GoldZObject", typeof(GoldZObject), "Player", "Player", 60, 100, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("TsunamiObject", typeof(TsunamiObject), "Tsunami", "Player", 240, 240, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("GiantZObject", typeof(GiantZObject), "Player", "Player", 240, 240, 0.5f, 0, Col.Box, false, RigidbodyType2D.Dynamic),
        ("HumanObject", typeof(HumanObject), "Human", "Default", 80, 100, 0.5f, 0, Col.Circle, false, null),
        ("MovingCar", typeof(MovingCar), "Moving", "Moving", 240, 120, 0.5f, 0.5f, Col.Box, false, RigidbodyType2D.Kinematic),
        ("BombObject", typeof(BombObject), "Bomb", "Obstacle", 80, 80, 0.5f, 0, Col.Circle, false, null),
        ("DiamondObject", typeof(DiamondObject), "Diamond", "Default", 60, 60, 0.5f, 0.5f, Col.Circle, true, null),
        ("BonusObject", typeof(BonusObject), "Bonus", "Default", 100, 100, 0.5f, 0.5f, Col.Box, true, null),
        ("GroundObject", typeof(GroundObject), "Ground", "Ground", Unit, Unit, 0, 1, Col.Edge, false, null),
        ("GroundBufferObject", typeof(GroundBufferObject), "Ground", "Ground", Unit, Unit, 0, 1, Col.Edge, false, null),
        ("HoleObject", typeof(HoleObject), "Hole", "Default", Unit, Unit, 0, 1, Col.None, false, null),
    };

    // The bonus characters' ability objects (the game's trigger scripts on trigger boxes): owner, the field that names the
    // object (null: none does; a field's rows fill its array in order), script, box size and centre in px from the feet.
    static readonly (Type owner, string field, Type script, float w, float h, float x, float y)[] Abilities =
    {
        (typeof(NinjaObject), "radarObject", typeof(Ninja_Lv1_Trigger), 360, 240, 240, 120),
        (typeof(GoldZObject), "lvl1Radar", typeof(Goldz_Lv0_Trigger), 360, 240, 180, 120),
        (typeof(RiderZObject), "lvl1Radar", typeof(Absorb_Diamond_Trigger), 480, 480, 0, 50),
        (typeof(BalloonObject), "lvl2Radar", typeof(Absorb_Diamond_Trigger), 480, 480, 0, 50),
        (typeof(QuarterbackObject), "lvl2Radar", typeof(Absorb_Diamond_Trigger), 480, 480, 0, 50),
        (typeof(DragonObject), null, typeof(Ghost_Normal_Trigger), 100, 120, 20, 60),
        (typeof(DragonObject), null, typeof(Ghost_Radar_Trigger), 480, 360, 240, 120),
        (typeof(DragonObject), "ghostFlame_Trigger", typeof(Ghost_LV24_Blow), 240, 240, 150, 120),
        (typeof(GiantZObject), "m_flameBoundingBox", typeof(GiantZ_Lv1_Flame), 240, 120, 240, 60),
        (typeof(GiantZObject), "m_flameBoundingBox", typeof(GiantZ_Lv1_Flame), 240, 120, 240, 180),
        (typeof(GiantZObject), "m_flameBoundingBox", typeof(GiantZ_Lv1_Flame), 240, 120, 480, 60),
        (typeof(GiantZObject), "m_flameBoundingBox", typeof(GiantZ_Lv1_Flame), 240, 120, 480, 180),
        (typeof(GiantZObject), "m_flameBoundingBox", typeof(GiantZ_Lv1_Flame), 480, 120, 360, 300),
    };

    /// <summary>Further wiring by the shop's and the other menus' builders (ShopParts.cs, MenuParts.cs): for each UI
    /// element before it is activated (its name, its game component or null), and for the built scene.</summary>
    public static readonly List<Action<string, UIElement, Component>> ElementParts = new List<Action<string, UIElement, Component>>();
    /// <summary>
    /// Run once at the end of Build, with the scene's Gameplay and the map from element name to its
    /// GameObject.
    /// </summary>
    public static readonly List<Action<Gameplay, Dictionary<string, GameObject>>> SceneParts = new List<Action<Gameplay, Dictionary<string, GameObject>>>();
    /// <summary>UI elements that those builders add to the scene, as in Elements.</summary>
    public static readonly List<(string name, Type type)> ExtraElements = new List<(string name, Type type)>();

    /// <summary>
    /// The three lists are cleared first, so a second Register does not run parts twice.
    /// MenuParts.Register must therefore run after this one, or its entries are wiped.
    /// </summary>
    public static void Register()
    {
        ElementParts.Clear();
        SceneParts.Clear();
        ExtraElements.Clear();
        Host.RegisterScene("Loading", () => Kit.Root<UILoading>("Loading"));
        // Both scene names build the same main game scene.
        Host.RegisterScene("MainGame_AfterLoad", Build);
        Host.RegisterScene("Gameplay", Build);
        // Each row gets its own builder under "prefabs/<key>". The foreach variable is fresh on
        // each pass, so every closure keeps its own row.
        foreach (var p in Pools) Scenes.PrefabBuilders["prefabs/" + p.key] = () => PoolPrefab(p.key, p.type, p.tag, p.layer, new Vector2(p.w, p.h), new Vector2(p.px, p.py), p.col, p.trigger, p.body);
        // Vehicle prefabs 1 to 8 read VEHICLE_ZONES[0] to [7], so that array needs at least eight
        // entries.
        for (int i = 1; i <= 8; i++)
        {
            // Worked out once, at registration: a zone of (3, 1) gives 360 by 120 pixels.
            Vector2 size = GameDefines.VEHICLE_ZONES[i - 1] * Unit;
            // All eight share the name, tag "Car", layer "Obstacle", a feet pivot and a solid box
            // with no body; only the size differs.
            Scenes.PrefabBuilders["prefabs/VehicleObject_" + i] = () => PoolPrefab("VehicleObject", typeof(VehicleObject), "Car", "Obstacle", size, new Vector2(0.5f, 0), Col.Box, false, null);
        }
        for (int i = 0; i < 6; i++)
        {
            // Declared inside the loop, so each builder closes over its own path and name.
            string path = "Theme/Theme" + i, name = "Theme" + i;
            Scenes.PrefabBuilders[path] = () => { var go = new GameObject(name, typeof(RectTransform)) { tag = "Theme" }; return go; };
            // Guarded so that registering twice does not list a theme path twice.
            if (!Host.PrefabPaths.Contains(path)) Host.PrefabPaths.Add(path);
        }
    }

    /// <summary>A pool object: the game's component on a RectTransform, with its tag, layer, collider, body and avatar.</summary>
    static GameObject PoolPrefab(string name, Type type, string tag, string layer, Vector2 size, Vector2 pivot, Col col, bool trigger, RigidbodyType2D? body)
    {
        var go = new GameObject(name, typeof(RectTransform)) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = size; rt.pivot = pivot;
        // The offset from the pivot to the rect's middle. A 60 by 100 body with pivot (0.5, 0)
        // gives (0, 50). A ground cell with pivot (0, 1) gives (60, -60).
        Vector2 centre = (new Vector2(0.5f, 0.5f) - pivot) * size;
        if (col == Col.Box) { var b = go.AddComponent<BoxCollider2D>(); b.size = size; b.offset = centre; b.isTrigger = trigger; }
        // The circle fits the smaller side: the 80 by 100 human gets radius 40.
        if (col == Col.Circle) { var c = go.AddComponent<CircleCollider2D>(); c.radius = Mathf.Min(size.x, size.y) / 2; c.offset = centre; c.isTrigger = trigger; }
        // The edge collider keeps its default points.
        if (col == Col.Edge) go.AddComponent<EdgeCollider2D>();
        // Rotation is frozen so that the physics bodies stay upright.
        if (body != null) { var rb = go.AddComponent<Rigidbody2D>(); rb.bodyType = body.Value; rb.constraints = RigidbodyConstraints2D.FreezeRotation; }
        GameObject avatar = Kit.Child("avatar", go.transform);
        avatar.AddComponent<SkeletonAnimation>();
        Kit.Child("sprite", go.transform).AddComponent<SpriteRenderer>();
        var bo = (BaseObject)go.AddComponent(type);
        bo.spineAvatar = avatar;
        // The car gets nine avatar children, each with a top and an under skeleton.
        if (bo is MovingCar) Many(bo, "carAvatarList", 9, a => { Kit.Child("carTop", a.transform).AddComponent<SkeletonAnimation>(); Kit.Child("carUnder", a.transform).AddComponent<SkeletonAnimation>(); });
        if (bo is GiantZObject) Many(bo, "m_lazes", 3);
        // Rows are grouped by their field, or by script name when they name none. The five GiantZ
        // flame rows become one group whose children are m_flameBoundingBox_0 to _4, in row order.
        foreach (var g in Abilities.Where(a => a.owner == type).GroupBy(a => a.field ?? a.script.Name))
        {
            // Each row becomes a child trigger named key_index, at its own size and centre.
            GameObject[] kids = g.Select((a, i) => Trigger(g.Key + "_" + i, go.transform, a.script, new Vector2(a.w, a.h), new Vector2(a.x, a.y))).ToArray();
            // Groups keyed by a script name set no field; their triggers exist only as children.
            FieldInfo f = g.First().field == null ? null : Field(type, g.Key);
            // An array field takes every child. A GameObject field takes the first child. Any
            // other field takes the first child's component of the field's type.
            f?.SetValue(bo, f.FieldType.IsArray ? kids : f.FieldType == typeof(GameObject) ? kids[0] : kids[0].GetComponent(f.FieldType));
        }
        // Runs after the fields above are set, then Empty turns any still-null serialized array or
        // list into an empty one.
        Kit.Fill(bo);
        Empty(go);
        // Runs last so that it reaches the avatar, sprite and trigger children added above,
        // inactive ones included.
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>An object with a trigger box and the game's script (the ninja's shuriken prototype too); a root when parent is null.</summary>
    static GameObject Trigger(string name, Transform parent, Type script, Vector2 size, Vector2 centre)
    {
        // A null parent makes a free-standing root; the shuriken prototype is built that way.
        GameObject k = parent == null ? new GameObject(name, typeof(RectTransform)) : Kit.Child(name, parent);
        var box = k.AddComponent<BoxCollider2D>();
        box.isTrigger = true; box.size = size; box.offset = centre;
        // Only the ninja's trigger gets a 40 by 40 shuriken prototype centred on its origin. The
        // nested call builds a Shuriken_Trigger, so the recursion stops after one level.
        if (k.AddComponent(script) is Ninja_Lv1_Trigger n) n.shurikenPrototype = Trigger("Shuriken", null, typeof(Shuriken_Trigger), new Vector2(40, 40), Vector2.zero);
        return k;
    }

    /// <summary>The main game scene: Gameplay with its fields, the controllers, managers and UI elements.</summary>
    static void Build()
    {
        // An empty marker object; MenuParts.Scene finds it by name with GameObject.Find and labels
        // it.
        new GameObject("icon_notify");
        // The project's layer collision matrix: the horde's members pass through each other.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"));
        // The tag lets Camera.main find it.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        // A manager is only made when none is already active in the scene.
        foreach (Type t in Managers)
            if (UnityEngine.Object.FindObjectOfType(t) == null) Root(t, t.Name, c =>
            {
                if (c is SFXManager s)
                {
                    s.maxMultiSoundJump = 10;
                    // The editor's sound list, a blank clip each: every TypeSound, and the ids played by name (the human
                    // prefab's id 1; the horde's ids 0 to 11, from 6 up one number lower).
                    SoundSingle Sound() { s.AddSoundSingle(); SoundSingle e = s.sounds[s.sounds.Count - 1]; e.audioClip = new AudioClip(); return e; }
                    foreach (TypeSound type in Enum.GetValues(typeof(TypeSound))) Sound().typeSound = type;
                    // This yields HH_1, EH_1, then IZ_0, DZ_0 up to IZ_10, DZ_10: 24 ids in all,
                    // since Range(0, 11) stops at 10.
                    foreach (string id in new[] { "HH_1", "EH_1" }.Concat(Enumerable.Range(0, 11).SelectMany(i => new[] { "IZ_" + i, "DZ_" + i }))) Sound().id = id;
                }
                if (c is AnimationFxManager fx) { fx.skeletonFxPrototype.AddComponent<SkeletonAnimation>(); fx.animationFxPrototype.AddComponent<Animator>(); }
                // Every manager but BoostControl is done here.
                if (!(c is BoostControl)) return;
                var items = Many(c, "boostItems", 2);
                // The two boost items get the values 2 and 3.
                for (int i = 0; i < 2; i++) ((BoostItem)items[i]).boost = i + 2;
                Many(c, "boostBtn", 2); Many(c, "boostItemObject", 2);
                // Each boostUI child gets its time text from build, before Many adds the element
                // component.
                Many(c, "boostUI", 2, g => Kit.Child("time", g.transform).AddComponent<TMPro.TextMeshProUGUI>());
            });
        foreach (Type t in Controllers) Root(t, t.Name);
        // Maps each element's name to its GameObject, for parenting below and for SceneParts.
        var shown = new Dictionary<string, GameObject>();
        // ExtraElements are built after the base list. A name in both lists is built twice, and
        // the later entry is the one kept in shown.
        foreach (var (name, type) in Elements.Concat(ExtraElements))
        {
            var e = (UIElement)Root(typeof(UIElement), name, x =>
            {
                var el = (UIElement)x;
                // Only the names starting with "MainMenu" (MainMenu and MainMenu_status) start
                // visible.
                el.elementName = name; el.elementCategory = Cat; el.startHidden = !name.StartsWith("MainMenu");
                // Elements without a game type carry no component, and the parts get null for c.
                Component c = type == null ? null : Kit.Fill(el.gameObject.AddComponent(type));
                if (c is UIResult r) el.OnInAnimationsStart.AddListener(r.InitScore);
                if (c is UISecondChance s) { Set(s, "waitingTime", 5f); el.OnInAnimationsStart.AddListener(s.BeginCountDown); }
                if (c is UIBuff) Many(c, "layoutList", 5);
                if (c is UILeaderBoardScrollViewAdapter lb) foreach (GameObject d in new[] { lb.displayTop1, lb.displayTop2, lb.displayTop3, lb.displayTopOther }) Kit.Child("rank", d.transform).AddComponent<TMPro.TextMeshProUGUI>();
                if (name == "Transform") foreach (string n in new[] { "landscape", "portrait" }) Kit.Child(n, el.transform).AddComponent<Animator>();
                // Runs inside build, so each part sees the element before Empty and before
                // activation.
                foreach (var part in ElementParts) part(name, el, c);
            });
            shown[name] = e.gameObject;
        }
        // The pre step sets uiShop and scvLeaderBoard to the built Shop and Leaderboard elements
        // before the fields are filled.
        Root(typeof(Gameplay), "Gameplay", g =>
        {
            var gp = (Gameplay)g;
            Many(gp, "m_starterItems", 5);
            Many(gp, "m_birds", 2);
            // Creates the list empty (n = 0) so that it can be read back and filled with one entry
            // per zone.
            Many(gp, "zoneDataConfig", 0);
            var zones = (System.Collections.Generic.List<UIZoneData>)Get(gp, "zoneDataConfig");
            foreach (ZoneParam z in DataConfigMrg.Instance.zoneParams)
            {
                var zd = ScriptableObject.CreateInstance<UIZoneData>();
                // The id is the zone's index in the list: the first zone gets 0.
                zd.name = z.Name; zd.id = zones.Count; zd.tunnelConfig = new UIZoneData.Tunnel_Config();
                // Tunnel keys "0" to "5", each with a one-item list.
                for (int t = 0; t < 6; t++) zd.tunnelConfig[t.ToString()] = new[] { "a" };
                zones.Add(zd);
            }
            // Coin groups by index, group k of k coins: the turn-into-gold drops pick theirs by amount (up to 19).
            int k = 0;
            // k counts up across calls, so group 0 is empty and group 19 has 19 coins. Coins sit
            // in rows of five, 60 px apart: coin 7 is at (120, 60).
            Many(gp, "Diamond_Group", 20, g => { for (int i = 0; i < k; i++) Kit.Child("coin" + i, g.transform).transform.localPosition = new Vector3(i % 5 * 60, i / 5 * 60); k++; });
            foreach (string f in new[] { "m_tutorialLandscape", "m_tutorialPortrait" })
                for (int i = 0; i < 8; i++) Kit.Child("tut_" + i, ((GameObject)Get(gp, f)).transform).AddComponent<Animator>();
            // The world: objects scroll in the holder, the first ground tiles under the horde, the transition strip and the UFO.
            var holder = (RectTransform)Get(gp, "m_objectHolder");
            // The starting strip is 12 cells wide, beginning 6 cells left of the holder's origin:
            // from -720 to 720.
            var fgt = Many(gp, "firstGroundTiles", 1)[0];
            fgt.transform.SetParent(holder, false);
            var frt = fgt.gameObject.AddComponent<RectTransform>();
            frt.anchoredPosition = new Vector2(-6 * Unit, 0); frt.sizeDelta = new Vector2(12 * Unit, Unit); frt.pivot = new Vector2(0, 1);
            // Four tiles, 3 cells wide and 11 tall, at x = 0, 360, 720 and 1080, which cover the
            // strip's 12 cells.
            for (int i = 0; i < 4; i++)
            {
                var tile = Kit.Child("tile" + i, frt).AddComponent<RectTransform>();
                tile.sizeDelta = new Vector2(3 * Unit, 11 * Unit); tile.pivot = new Vector2(0, 1); tile.anchoredPosition = new Vector2(i * 3 * Unit, 0);
            }
            foreach (string f in new[] { "m_groundTransition", "m_ufoObject", "m_transtionTheme" })
            {
                var c = (Component)Get(gp, f);
                // All three are moved into the scrolling holder, with a top-left pivot like the
                // ground prefabs.
                c.transform.SetParent(holder, false);
                c.gameObject.AddComponent<RectTransform>().pivot = new Vector2(0, 1);
            }
            var gt = (GroundTransition)Get(gp, "m_groundTransition");
            // Given the same tag and layer as the ground pool prefabs.
            gt.tag = "Ground"; gt.gameObject.layer = LayerMask.NameToLayer("Ground");
            Kit.Child("sprite", gt.transform).AddComponent<SpriteRenderer>();
            var ufo = (UFOObject)Get(gp, "m_ufoObject");
            ufo.tag = "UFO";
            Kit.Child("avatar", ufo.transform).AddComponent<SkeletonGraphic>();
            var tt = (Component)Get(gp, "m_transtionTheme");
            foreach (Type t in new[] { typeof(TriggerChangeTheme), typeof(TriggerChangeSpeed) })
            {
                var trig = Kit.Child(t.Name, tt.transform);
                var box = trig.AddComponent<BoxCollider2D>();
                // A thin box, 60 px wide and 2400 tall.
                box.isTrigger = true; box.size = new Vector2(Unit / 2, 20 * Unit);
                // The theme change sits 720 px along the strip and the speed change 1200 px.
                trig.transform.localPosition = new Vector3(t == typeof(TriggerChangeTheme) ? 6 * Unit : 10 * Unit, 0);
                trig.AddComponent(t);
            }
            foreach (string f in new[] { "m_bubblePlus", "m_bubbleMinus", "btnPause" }) ((GameObject)Get(gp, f)).AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            ((GameObject)Get(gp, "btnPause")).transform.localPosition = new Vector3(-900, 500);
            // The texts and buttons sit on the screens that show them.
            foreach (string f in new[] { "m_txtHighScore", "m_playButton", "btnLeaderBoard" }) ((Component)Get(gp, f)).transform.SetParent(shown["MainMenu"].transform, false);
            foreach (string f in new[] { "m_zombieCountText", "m_zoneNameText", "m_brainCollectedText", "m_goldCollectedText", "m_timeText", "btnPause" })
                (Get(gp, f) is GameObject o ? o.transform : ((Component)Get(gp, f)).transform).SetParent(shown["InGame"].transform, false);
        }, gp => { Set(gp, "uiShop", shown["Shop"].GetComponent<UIShop>()); Set(gp, "scvLeaderBoard", shown["Leaderboard"].GetComponent<UILeaderBoardScrollViewAdapter>()); });
        // Runs after everything above, so each part sees the finished Gameplay and every element.
        // FindObjectOfType reaches the Gameplay just activated by Root.
        foreach (var part in SceneParts) part(UnityEngine.Object.FindObjectOfType<Gameplay>(), shown);
    }

    /// <summary>As Kit.Root, with pre run before the references are filled; serialized collections left null are made empty, as Unity's are.</summary>
    internal static Component Root(Type t, string name, Action<Component> build = null, Action<Component> pre = null)
    {
        // Kept inactive so that the component's Awake and OnEnable wait until its fields are set.
        var go = new GameObject(name);
        go.SetActive(false);
        Component c = go.AddComponent(t);
        // The order is pre, fill, build, Empty, then activation, so the game's own start-up code
        // sees a fully wired object.
        pre?.Invoke(c);
        Kit.Fill(c);
        build?.Invoke(c);
        Empty(go);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Walks each behaviour's type chain only while the types belong to the game's assembly, so
    /// Unity's base classes are skipped. It touches only public or [SerializeField] fields that are
    /// null and are arrays or List&lt;&gt;.
    /// </summary>
    internal static void Empty(GameObject root)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (Type t = mb.GetType(); t != null && t.Assembly == typeof(Gameplay).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(mb) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
                        f.SetValue(mb, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
    }

    /// <summary>Gives the array or list field of c n blank children of its element type, each passed to build.</summary>
    internal static Component[] Many(Component c, string field, int n, Action<GameObject> build = null)
    {
        FieldInfo f = Field(c.GetType(), field);
        // The element type is taken from the array, or from the list's single type argument.
        Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
        Array items = Array.CreateInstance(et, n);
        var comps = new Component[n];
        for (int i = 0; i < n; i++)
        {
            GameObject go = Kit.Child(field + "_" + i, c.transform);
            build?.Invoke(go);
            // A component that build already added is reused, not added twice.
            if (et != typeof(GameObject)) { comps[i] = go.GetComponent(et) ?? go.AddComponent(et); if (comps[i] is MonoBehaviour) Kit.Fill(comps[i], 1); }
            items.SetValue(et == typeof(GameObject) ? go : (object)comps[i], i);
        }
        if (f.FieldType.IsArray) f.SetValue(c, items);
        else { var list = (IList)Activator.CreateInstance(f.FieldType); foreach (object o in items) list.Add(o); f.SetValue(c, list); }
        // For GameObject elements every slot in the returned array stays null.
        return comps;
    }
}
