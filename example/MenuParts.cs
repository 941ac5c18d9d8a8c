// The example host's wiring of the main scene's other menus (results, second chance, pause, settings, leaderboard, daily gift,
// lucky spin, missions, rating) in the main game scene: their elements, the scene's data (gifts, wheel prizes, costs), the
// buttons that the scene wires to the game's methods, and a device bar (back key, home/return, what the system shows).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Kit;
using static MainScene;

/// <summary>
/// Adds its elements and its two parts to MainScene's lists. Element wires each menu as it is
/// built, and Scene wires the pieces that need the finished scene: daily gifts, missions, the pause
/// button and the device bar.
/// </summary>
public static class MenuParts
{
    /// <summary>
    /// Must equal MainScene's category, since elements are looked up by name and category.
    /// </summary>
    const string Cat = "MontersRun";
    const int SpinCost = 100, RateGems = 10;
    // The week's daily gifts and the wheel's prizes (slot 0 opens the chest), as the scene sets them.
    static readonly (int value, TypeFortuneReward kind)[] Gifts =
        { (100, TypeFortuneReward.Gold), (150, TypeFortuneReward.Gold), (5, TypeFortuneReward.Gem), (200, TypeFortuneReward.Gold), (250, TypeFortuneReward.Gold), (10, TypeFortuneReward.Gem), (500, TypeFortuneReward.Gold) };
    /// <summary>
    /// Eight wheel slots; Prizes.Length also sets how many wheel items are made.
    /// </summary>
    static readonly (int value, TypeFortuneReward kind)[] Prizes =
        { (1, TypeFortuneReward.FortuneChest), (10, TypeFortuneReward.Gem), (500, TypeFortuneReward.Gold), (5, TypeFortuneReward.Gem), (200, TypeFortuneReward.Gold), (2, TypeFortuneReward.Gem), (100, TypeFortuneReward.Gold), (50, TypeFortuneReward.Gold) };

    /// <summary>
    /// Must run after MainScene.Register, which clears the lists it adds to.
    /// </summary>
    public static void Register()
    {
        ExtraElements.AddRange(new (string, Type)[] { ("Setting", typeof(UISetting)), ("Daily_gift", null), ("Fortune", typeof(LuckySpin)), ("Mission", null) });
        // Added only when not already listed, so a builder that listed it first keeps its own
        // entry and type.
        if (!ExtraElements.Any(e => e.name == "Trigger_IAP")) ExtraElements.Add(("Trigger_IAP", null));
        ElementParts.Add(Element);
        SceneParts.Add(Scene);
    }

    // The reward screen, kept when its element is built (elements register only once the scene is built).
    static UITokenReward TheReward;
    /// <summary>
    /// Takes the first element registered under that name. It can only be called once the scene is
    /// built, as in the click handlers below.
    /// </summary>
    static T Of<T>(string element) where T : Component => UIManager.GetUiElements(element, Cat)[0].GetComponent<T>();

    static void Open(string view)
    {
        // Pushed onto the back stack before the element is shown, so the back key can close it.
        BackBtnManager.instance.AddView(view);
        UIManager.ShowUiElement(view, Cat);
    }

    /// <summary>
    /// Called for every element before it is activated; only the names handled below get extra
    /// wiring.
    /// </summary>
    static void Element(string name, UIElement el, Component c)
    {
        Transform t = el.transform;
        switch (name)
        {
            case "MainMenu":
                Btn(t, "btnPlay", () => Gameplay.Instance.CheckBuffAndEnterGame(), "Play");
                Btn(t, "btnSetting", () => { Of<UISetting>("Setting").InitUI(); Open("Setting"); }, "Settings");
                Btn(t, "btnMission", () => { MissionManager.instance.ShowMission(); Open("Mission"); }, "Missions");
                Btn(t, "btnFortune", () => { MusicManager.instance.RunSoundFortune(); Open("Fortune"); }, "Lucky spin");
                break;
            case "Second_Chance":
                el.gameObject.AddComponent<OneMoreChange>();
                Label(((Component)Get(c, "btnContinue")).gameObject, "Continue (watch an ad)");
                Label(((Component)Get(c, "btnSkip")).gameObject, "No thanks");
                break;
            case "IGM":
                Label(Kit.Child("txtPaused", t), "Paused");
                Btn(t, "btnResume", () => Gameplay.Instance.ResumeFromIGM(), "Resume");
                Btn(t, "btnQuitRun", () => Gameplay.Instance.BackFromIGM(), "Quit the run");
                break;
            case "PopUp":
                // Substring(3) drops "btn": "btnOK" becomes the label "OK".
                foreach (string b in new[] { "btnOK", "btnClose" }) Btn(((Component)Get(c, b)).gameObject, () => UIManager.HideUiElement("PopUp", Cat), b.Substring(3));
                foreach (string b in new[] { "btnYes", "btnNo" }) Label(((Component)Get(c, b)).gameObject, b.Substring(3));
                break;
            case "Reward":
                // Kept for later. Reward comes before Rating in the element list, so Rating below
                // and Scene both find it set.
                var r = TheReward = (UITokenReward)c;
                Btn(((GameObject)Get(r, "botBar")).transform, "btnGet", () => r.Claim(1), "Claim");
                Btn(((GameObject)Get(r, "botBar")).transform, "btnGetX2", () => r.WatchAdsAndGetReward(2), "Watch an ad: x2");
                Btn(((GameObject)Get(r, "botBarBeforeReward")).transform, "btnGetDouble", r.ClaimX2, "Claim x2");
                break;
            case "Result":
                var res = (UIResult)c;
                Label((GameObject)Get(res, "icon_b_score_Portrail"), "New best!");
                Label(((Component)Get(res, "btnAds_Portrail")).gameObject, "+25 gold (ad)");
                // Offers the rating, restores the music, drops Result from the back stack, resets
                // the run, then returns to the main menu.
                Btn(t, "btnResultOk", () =>
                {
                    res.ShowRateUI();
                    res.PlaySoundBG();
                    BackBtnManager.instance.RemoveView("Result");
                    Gameplay.Instance.ResetGame();
                    UIManager.HideUiElement("Result", Cat);
                    UIManager.ShowUiElement("MainMenu", Cat);
                }, "OK");
                // The Gameplay scene that MainMenu's Play opens goes back to MainMenu, which plays the after-run sequence.
                if (SceneManager.GetActiveScene().name == "Gameplay") Btn(t, "btnMainMenu", () => Main.Instance.LoadScene("MainMenu"), "Main menu");
                // Runs after the buttons are added, so it also sees every landscape child made
                // above.
                Landscape(t);
                break;
            case "Rating":
                var rate = el.gameObject.AddComponent<RateUIManager>();
                // The rating screen pays through the same reward screen as the rest.
                Set(rate, "tokenReward", TheReward);
                Set(rate, "gem", RateGems);
                Label(Kit.Child("txtRate", t), "Enjoying the game? Rate it: +" + RateGems + " gems");
                Btn(t, "btnRate", rate.ClaimRewardRate, "Rate");
                Btn(t, "btnLater", rate.LostRewardRate, "Later");
                break;
            case "Chest":
                var chest = el.gameObject.AddComponent<UIChest>();
                // The five-sprite array is set before the fill step, which leaves fields that are
                // already set alone.
                chest.buffSprites = new Sprite[5];
                Kit.Fill(chest);
                foreach (string f in new[] { "buffSprite", "buffRewardSprite1", "buffRewardSprite2" }) ((Component)Get(chest, f)).gameObject.AddComponent<RectTransform>();
                // The claim buttons get UIElements so that the open handler can reveal them with
                // Show(true).
                var claims = new[] { "btnClaim", "btnClaimX2" }.Select(f => ((Component)Get(chest, f)).gameObject.AddComponent<UIElement>()).ToArray();
                var open = (Button)Get(chest, "btnOpen");
                Btn(open.gameObject, () => { chest.OpenState(); open.gameObject.SetActive(false); foreach (var e in claims) e.Show(true); }, "Open the chest");
                Btn(claims[0].gameObject, () => chest.ClaimBoost(false), "Claim");
                Btn(claims[1].gameObject, () => chest.ClaimBoost(true), "Watch an ad: x2");
                // The pack is drawn once the chest's Start has run (the element starts hidden here).
                el.OnInAnimationsStart.AddListener(() => chest.StartCoroutine(NextFrame(chest.InitGiftPack)));
                break;
            case "Setting":
                var s = (UISetting)c;
                ((Button)Get(s, "btnRestorePurchased")).onClick.AddListener(s.RestorePurchase);
                foreach (var (n, bgm) in new[] { ("btnMusic", true), ("btnSound", false) })
                {
                    GameObject go = Kit.Child(n, t);
                    go.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 80);
                    go.AddComponent<Image>();
                    go.AddComponent<Button>();
                    var tg = go.AddComponent<UIToogleController>();
                    Set(tg, "isBGM", bgm);
                    // The labels are made before the toggle's fields are filled, so that the fill
                    // step finds them.
                    Label(Kit.Child("onSoundLbl", go.transform), (bgm ? "Music" : "Sound") + ": on");
                    Label(Kit.Child("offSoundLbl", go.transform), (bgm ? "Music" : "Sound") + ": off");
                    Kit.Fill(tg);
                }
                break;
            case "Fortune":
                var spin = (LuckySpin)c;
                // The wheel's reward popup becomes the shared reward screen.
                UseReward(spin, "tokenPopupReward");
                var fc = Kit.Fill(el.gameObject.AddComponent<FortuneContent>());
                fc.cost = SpinCost;
                fc.fortuneRewards = Prizes.Select((p, i) => new FortuneReward { name = "prize" + i, reward = p.value, typeFortune = p.kind }).ToList();
                // The first portrait item reads "Chest", matching prize slot 0, which opens the
                // chest.
                Many(fc, "itemsFortune_Portrail", Prizes.Length)[0].GetComponent<TextMeshProUGUI>().text = "Chest";
                Many(fc, "itemsFortune_Landscape", Prizes.Length);
                Button bs = Btn(t, "btnSpin", null, "Spin");
                bs.gameObject.AddComponent<Image>();
                var ub = bs.gameObject.AddComponent<UIButton>();
                // The spin handler is given the button's UIButton.
                bs.onClick.AddListener(() => spin.Spin(ub));
                Landscape(t);
                break;
            case "Leaderboard":
                Btn(t, "btnCloseLeaderboard", () => UIManager.HideUiElement("Leaderboard", Cat), "Close");
                var p = (LeaderBoardParams)Get(c, "_Params");
                p.content = Kit.Child("content", t).AddComponent<RectTransform>();
                // The row prefab comes from Host.Prefab, with one text under each named child.
                p.itemPrefab = (RectTransform)Host.Prefab(() =>
                {
                    var row = new GameObject("row", typeof(RectTransform));
                    foreach (string n in new[] { "lblName", "panel_brain", "top_1", "top_2", "top_3", "top_others" }) Kit.Child(n, row.transform).AddComponent<TextMeshProUGUI>();
                    return row;
                }).transform;
                break;
            case "Buff":
                // The consumables picker: a layout of n slots for n owned kinds, each slot's image, count, selection mark and button.
                var buff = (UIBuff)c;
                Set(buff, "buffSprites", Enumerable.Range(0, 5).Select(i => Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray());
                var layouts = (UIBuffLayout[])Get(buff, "layoutList");
                // Layout n gets n + 1 slots: layout 0 has one and layout 4 has five, 15 in all.
                for (int n = 0; n < layouts.Length; n++)
                    for (int i = 0; i <= n; i++)
                    {
                        Transform slot = Kit.Child("slot" + i, layouts[n].transform).transform;
                        Kit.Child("Image", slot).AddComponent<Image>();
                        Label(Kit.Child("lblNum", slot), "");
                        Label(Kit.Child("select", slot), "selected");
                        // A bare button, with no handler and no label.
                        Btn(slot, "btnBuff" + i, null, null);
                    }
                el.OnInAnimationsStart.AddListener(buff.InitBUff);
                // The view leaves the back stack and is hidden before the run starts with the
                // chosen items.
                Btn(t, "btnPlayBuff", () => { BackBtnManager.instance.RemoveView("Buff"); UIManager.HideUiElement("Buff", Cat); buff.EnterGameWithBuff(); }, "Play");
                break;
            case "Trigger_IAP":
                // The label is added only when no component came with the element.
                if (c == null) Label(Kit.Child("txtTrigger", t), "Not enough gold");
                break;
        }
    }

    /// <summary>
    /// Runs once after Build, when every element, manager and the reward screen exist.
    /// </summary>
    static void Scene(Gameplay gp, System.Collections.Generic.Dictionary<string, GameObject> shown)
    {
        UITokenReward reward = TheReward;
        // Shows the pause menu and pauses the game.
        Btn((GameObject)Get(gp, "btnPause"), () => { UIManager.ShowUiElement("IGM", Cat); gp.OnPauseGame(true); }, "Pause");
        // The daily gifts: the manager on the scene, its gift rows on the gift screen, its button on the main menu.
        Transform giftScreen = shown["Daily_gift"].transform;
        Root(typeof(DailyGiftManager), "DailyGiftManager", x =>
        {
            var d = (DailyGiftManager)x;
            UseReward(d, "tokenReward");
            // The portrait rows go on the gift screen itself and the landscape rows go in an
            // inactive holder, so only one set shows.
            d.lstDailyGift_Protrail = GiftRows(d, giftScreen);
            d.lstDailyGift_Landscape = GiftRows(d, Hidden(giftScreen, "landscape"));
            var b = (GameObject)Get(d, "btnDailyGift");
            b.transform.SetParent(shown["MainMenu"].transform, false);
            Btn(b, () => { BackBtnManager.instance.AddView("Daily_gift"); d.ShowUI(false); }, "Daily gift");
            Btn(giftScreen, "btnCloseGift", () => { BackBtnManager.instance.RemoveView("Daily_gift"); UIManager.HideUiElement("Daily_gift", Cat); }, "Close");
        });
        // The daily missions: the config, the slots and the big reward on the missions screen, the chest.
        Root(typeof(MissionConfig), "MissionConfig");
        // The MissionManager made in Build's managers loop.
        var mm = UnityEngine.Object.FindObjectOfType<MissionManager>();
        Transform screen = shown["Mission"].transform;
        // Three slots in each orientation, each wired by Slot.
        foreach (string list in new[] { "slot_Mission_Portrail", "slot_Mission_Landscape" }) Many(mm, list, 3, g => Slot(g, reward));
        foreach (var (child, parent) in new[] { ("progress_Portrail", "bigReward_Progress_Portrail"), ("pro_Por_lbl", "bigReward_Progress_Portrail"), ("progress_Landscape", "bigReward_Progress_Landscape"), ("pro_Land_lbl", "bigReward_Progress_Landscape") })
            mm.transform.Find(child).SetParent(mm.transform.Find(parent), false);
        // Children returns a copy first, so moving children out does not upset the walk.
        foreach (Transform ch in Children(mm.transform)) if (ch.name.StartsWith("slot_") || ch.name.StartsWith("bigReward")) ch.SetParent(screen, false);
        Btn(screen.Find("bigReward_Claim_Portrail").gameObject, () => { mm.ClaimBigReward(); UIManager.ShowUiElement("Chest", Cat); }, "Big reward: open the chest");
        Landscape(screen);
        var blank = (UIChest)Get(mm, "uiChest");
        // The manager is pointed at the Chest element before its blank chest is destroyed.
        Set(mm, "uiChest", shown["Chest"].GetComponent<UIChest>());
        UnityEngine.Object.DestroyImmediate(blank.gameObject);
        // The marker object made at the start of Build.
        Label(GameObject.Find("icon_notify"), "(!) mission reward");
        // The device around the game: its back key, leaving to the home screen and coming back, what the system shows.
        var device = new GameObject("Device");
        // Presses Escape and advances one frame, so the back key is handled at once.
        Btn(device.transform, "btnDeviceBack", () => { Host.Key(KeyCode.Escape); Host.Step(Program.FrameTime); }, null);
        Btn(device.transform, "btnDeviceHome", () => Host.Pause(true), null);
        Btn(device.transform, "btnDeviceReturn", () => Host.Pause(false), null);
        device.AddComponent<DeviceBar>().text = Label(Kit.Child("system", device.transform), "");
    }

    /// <summary>One gift row per gift (claim, received and locked states), under the screen.</summary>
    static System.Collections.Generic.List<DailyGiftObj> GiftRows(DailyGiftManager d, Transform screen) => Gifts.Select((g, i) =>
    {
        // Each gift row takes its value and kind from the Gifts table.
        var o = new DailyGiftObj { giftValue = g.value, typeGift = g.kind };
        Transform row = Kit.Child("gift_" + i, screen).transform;
        // For i = 2 this reads "Gift 3: 5 gem".
        string what = "Gift " + (i + 1) + ": " + g.value + " " + g.kind.ToString().ToLower();
        Set(o, "claimBtn", Btn(row, "btnClaimGift", d.ClaimGift, what + " (watch an ad)").gameObject);
        Set(o, "receivedBtn", Label(Kit.Child("received", row), what + " received").gameObject);
        Set(o, "nonClaimBtn", Label(Kit.Child("locked", row), what).gameObject);
        return o;
    }).ToList();

    /// <summary>A mission slot: its active part (texts, claim or progress panel) and its done part (the countdown).</summary>
    static void Slot(GameObject g, UITokenReward reward)
    {
        var s = g.AddComponent<SlotMission>();
        Set(s, "uITokenReward", reward);
        // Each path makes a nested chain of children. "enableMission/progressPanel/curProgressLbl"
        // makes three levels and sets whichever of those names the slot declares as fields.
        foreach (string path in new[] { "enableMission/descriptionLbl", "enableMission/rewardLbl", "enableMission/progressPanel/curProgressLbl", "enableMission/claimPanel", "disableMission/timeCountDownLbl" }) Put(s, path);
        // The claim button goes on the claim panel that Put has just set.
        Btn(((GameObject)Get(s, "claimPanel")).transform, "btnClaimMission", s.ClaimRewardMission, "Claim");
    }

    /// <summary>Makes the chain of children named by path, setting each of c's serialized fields that a name matches.</summary>
    static void Put(Component c, string path)
    {
        Transform t = c.transform;
        foreach (string n in path.Split('/'))
        {
            t = Kit.Child(n, t).transform;
            FieldInfo f = c.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A GameObject field gets the object itself. Any other field gets the matching
            // component, which is added when missing.
            if (f != null) f.SetValue(c, f.FieldType == typeof(GameObject) ? t.gameObject : (object)(t.GetComponent(f.FieldType) ?? t.gameObject.AddComponent(f.FieldType)));
        }
    }

    /// <summary>Points c's reward popup field at the scene's reward screen, dropping the blank one.</summary>
    static void UseReward(Component c, string field)
    {
        // The `is` test only checks the type; the second check uses Unity's null test, so an
        // already destroyed popup is not destroyed again.
        if (Get(c, field) is UITokenReward old && old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
        Set(c, field, TheReward);
    }

    /// <summary>Landscape copies of texts go to an inactive holder, so that the screen shows the portrait layout once.</summary>
    static void Landscape(Transform t)
    {
        Transform holder = Hidden(t, "landscape");
        // Only children whose name contains "Land" and that hold some text, inactive ones
        // included, are moved.
        foreach (Transform ch in Children(t)) if (ch.name.Contains("Land") && ch.GetComponentsInChildren<TMP_Text>(true).Length > 0) ch.SetParent(holder, false);
    }

    static Transform Hidden(Transform t, string name)
    {
        GameObject h = Kit.Child(name, t);
        // Inactive, so nothing placed under it is shown.
        h.SetActive(false);
        return h.transform;
    }

    /// <summary>
    /// A snapshot of the children, taken before any of them are reparented.
    /// </summary>
    static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    static IEnumerator NextFrame(Action a)
    {
        // Waits one frame, so the action runs after the chest's Start.
        yield return null;
        a();
    }

    static TextMeshProUGUI Label(GameObject go, string text)
    {
        // Reuses a text that is already on the object, so a label can be set twice.
        var l = go.GetComponent<TextMeshProUGUI>() ?? go.AddComponent<TextMeshProUGUI>();
        l.text = text;
        return l;
    }

    static Button Btn(Transform parent, string name, Action click, string label) => Btn(Kit.Child(name, parent), click, label);

    static Button Btn(GameObject go, Action click, string label)
    {
        var b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        // A null click adds no listener, and a null label leaves the object without text.
        if (click != null) b.onClick.AddListener(() => click());
        if (label != null) Label(go, label);
        return b;
    }
}

/// <summary>The host's system line: the store page last opened and the reminders scheduled.</summary>
public class DeviceBar : MonoBehaviour
{
    public TextMeshProUGUI text;

    /// <summary>
    /// Rebuilt every frame; "-" shows when no store page has been opened.
    /// </summary>
    void Update() => text.text = "store page: " + (Application.lastOpenedUrl ?? "-") + ", reminders: " + LocalNotification.Scheduled.Count + (Application.quitRequested ? ", quit" : "");
}
