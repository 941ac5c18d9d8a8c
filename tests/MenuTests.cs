/*
 * Drives the MainMenu scene through the shared test world. Each test starts a fresh profile with
 * Menu, optionally opens a market tab, then sends text commands through Program.Run. It checks the
 * profile in World.Data, the visible texts and any popup. Run fails a test whenever a command
 * answers "no active", so the few checks that a button is hidden call Program.Click directly and
 * compare its reply. Every test ends with Done, which requires that the host logged no exceptions.
 * The "world" collection keeps these tests from running in parallel with the other tests that
 * share the same world.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The MainMenu scene: market tabs, eggs, quests, scratch card, the after-run sequence, Play.</summary>
    [Collection("world")]
    public class MenuTests
    {
        /// <summary>
        /// Each read goes through World.Data, so after a fresh world or a reload it gives the
        /// current profile rather than an earlier one.
        /// </summary>
        static UserData Data => World.Data;

        /// <summary>A fresh world in the MainMenu scene, the profile set by setup, the market open on tab (or not, -1).</summary>
        static void Menu(int tab = -1, System.Action<UserData> setup = null)
        {
            // The world is reset before setup runs, so setup's changes are in place before the
            // scene loads.
            World.Fresh();
            setup?.Invoke(Data);
            SceneManager.LoadScene("MainMenu");
            // Two frames let the loaded scene start before any command is sent.
            Program.Frames(2);
            // A negative tab, the default, leaves the market closed.
            if (tab < 0) return;
            // The market is opened through MainMenu's handler, then the tab button named Tab plus
            // the index is clicked; for example, tab 3 clicks Tab3.
            Run("call MainMenu.OnMarketButtonClicked");
            Run("click Tab" + tab);
        }

        /// <summary>
        /// Splits the command on spaces into Program.Run's arguments and returns its reply. A reply
        /// containing "no active" fails the test, so callers that expect a hidden button use
        /// Program.Click instead.
        /// </summary>
        static string Run(string command)
        {
            string said = Program.Run(command.Split(' '));
            Assert.DoesNotContain("no active", said);
            return said;
        }

        /// <summary>
        /// Returns one loaded object of the type, or null when none is loaded.
        /// </summary>
        static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
        /// <summary>
        /// Gives the open CommonPopup's message, or null when no popup is found, which is how a
        /// closed popup is checked.
        /// </summary>
        static string Popup => Find<CommonPopup>()?.message.text;
        /// <summary>
        /// Collects every TMP text on an object with exactly this name, in FindObjectsOfType's
        /// order.
        /// </summary>
        static string[] Texts(string name) => Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
        /// <summary>
        /// Takes the first match only, and throws when no object has the name.
        /// </summary>
        static string Text(string name) => Texts(name)[0];
        /// <summary>
        /// Process and level default to 0, so Quest(2, 50) is an untouched quest while Quest(2, 5,
        /// 5, 2) is already complete.
        /// </summary>
        static QuestDetail Quest(int id, int max, int process = 0, int level = 0) => new QuestDetail { id = id, maxProcess = max, process = process, level = level };

        /// <summary>
        /// Any exception the host logged during the test fails it.
        /// </summary>
        static void Done() => Assert.Empty(Host.Exceptions);

        [Fact]
        public void ConsumableAndMultipackAreBoughtWithGold()
        {
            // From 2000 gold, Buy1 and Buy7 cost 200 and 1000, leaving 800. Both add to consumable
            // slot 0, which ends at 6, and the item text reports the 6 left.
            Menu(0, d => d.gold = 2000);
            Run("click Buy1");
            Run("click Buy7");
            Assert.Equal(2000 - 200 - 1000, Data.gold);
            Assert.Equal(6, Data.consumeObjects[0]);
            Assert.Contains("More people on the road (6 left)", Texts("m_descText"));
            Assert.Contains("1500", Texts("m_priceSmallText"));
            Done();
        }

        [Fact]
        public void GoldShortfallShowsNotEnoughGoldAndChangesNothing()
        {
            // 100 gold is below Buy1's 200, so the purchase is refused with a popup and neither
            // gold nor slot 0 changes.
            Menu(0, d => d.gold = 100);
            Run("click Buy1");
            Assert.Equal("Not enough gold", Popup);
            Assert.Equal(100, Data.gold);
            Assert.Equal(0, Data.consumeObjects[0]);
            // OK closes the popup, so Popup reads null afterwards.
            Run("click okButton");
            Assert.Null(Popup);
            Done();
        }

        [Fact]
        public void LotteryTicketCosts1000AndOpensTheScratchCard()
        {
            // Buy0 is the lottery ticket: 1500 less 1000 leaves 500, and the scratch card opens.
            Menu(0, d => d.gold = 1500);
            Run("click Buy0");
            Assert.Equal(500, Data.gold);
            Assert.True(Find<ScratchCard>().gameObject.activeSelf);
            Done();
        }

        [Fact]
        public void ScratchingBothHalvesPaysThePrizesSavesAndSellsAnotherTicket()
        {
            Menu(setup: d => d.gold = 1000);
            // Leaving only the "500 coins" prize row makes every revealed half pay exactly 500, so
            // each gold total below is predictable.
            DataConfigMrg.Instance.lotteInfos.RemoveAll(l => l.Name != "500 coins");
            Run("call MainMenu.OnShowScratchCard");
            var card = Find<ScratchCard>();
            // A pointer press and drag across the left half only scratches it; gold stays at 1000
            // until the half is clicked.
            card.OnScratchLeftBegin(new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(Vector3.zero) });
            card.OnScratchLeftDrag(new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(new Vector3(10, 0)) });
            Assert.Equal(1000, Data.gold);
            // Clicking the half reveals it and pays: 1000 + 500 = 1500.
            Run("click ScratchLeft");
            Assert.Equal(1500, Data.gold);
            // With one half still covered the OK button is hidden; Program.Click is used because
            // Run would fail on this reply.
            Assert.Equal("no active button m_okButton", Program.Click("m_okButton"));
            // The second half pays another 500, and the profile is written to CommonData.json with
            // gold 2000.
            Run("click ScratchRight");
            Assert.Equal(2000, Data.gold);
            Assert.Contains("\"gold\":2000", File.ReadAllText(Path.Combine(Application.persistentDataPath, "CommonData.json")));
            // Another ticket bought from the card costs 1000 (2000 to 1000), and its left half
            // pays 500 again.
            Run("click m_buyButton");
            Assert.Equal(1000, Data.gold);
            Run("click ScratchLeft");
            Assert.Equal(1500, Data.gold);
            Done();
        }

        [Fact]
        public void SkipMissionItemFinishesThatQuest()
        {
            // The quest slots hold ids 2, 4 and 1. Buy10 costs the whole 1000 gold and completes
            // the quest in slot 1, while slot 0's quest stays open.
            Menu(0, d => { d.gold = 1000; d.activeQuests = new[] { Quest(2, 50), Quest(4, 3), Quest(1, 3) }; });
            Run("click Buy10");
            Assert.True(Data.activeQuests[1].IsDone());
            Assert.False(Data.activeQuests[0].IsDone());
            Assert.Equal(0, Data.gold);
            Done();
        }

        [Fact]
        public void ZoneBackgroundsOpenWithPotions()
        {
            // Tab 1 lists zone backgrounds. The first has an empty price label and the rest ask
            // for 10, 20, 35 and 50 potions, none of which 5 potions reach.
            Menu(1, d => d.potion = 5);
            Assert.Equal(new[] { "", "Require Potion 10", "Require Potion 20", "Require Potion 35", "Require Potion 50" }, Texts("m_priceSmallText"));
            Done();
        }

        [Fact]
        public void UpgradeNeedsThePotionsOfItsGroupAndGold()
        {
            Menu(2, d => d.gold = 600);
            // With no potions, focusing skill 5 leaves BuySkill hidden.
            Run("call MarketUpgradePanel.OnFocusSkill 5");
            Assert.Equal("no active button BuySkill", Program.Click("BuySkill"));
            // Two potions are enough for skill 5; focusing again refreshes the panel so the button
            // appears.
            Data.potion = 2;
            Run("call MarketUpgradePanel.OnFocusSkill 5");
            // The upgrade also costs gold: 600 drops to 100.
            Run("click BuySkill");
            Assert.True(Data.boughtSkillUpgrades[5]);
            Assert.Equal(100, Data.gold);
            // Skill 6 is not affordable with 100 gold left, so the gold popup appears and nothing
            // is bought.
            Run("call MarketUpgradePanel.OnFocusSkill 6");
            Run("click BuySkill");
            Assert.Equal("Not enough gold", Popup);
            Assert.False(Data.boughtSkillUpgrades[6]);
            Done();
        }

        [Fact]
        public void OwnedBirdsEquipIntoTheTwoSlots()
        {
            // Birds 0, 1 and 2 are owned. After these calls, the asserts expect birds 0 and 1 in
            // the two slots, with the slot 1 label naming bird 0.
            Menu(3, d => { d.ownedEggs[0] = d.ownedEggs[1] = d.ownedEggs[2] = 1; });
            Run("click m_equipButton");
            Run("call MarketBirdPanel.OnEquipBird 1");
            Run("call MarketBirdPanel.OnEquipBird 2");
            Assert.Equal((0, 1), (Data.equipedBird0, Data.equipedBird1));
            Assert.Equal("Bird 0", Text("m_slot1Text"));
            // Unequipping slot 0 leaves -1 there, which the test reads as an empty slot.
            Run("call MarketBirdPanel.OnUnequipBird 0");
            Assert.Equal(-1, Data.equipedBird0);
            Done();
        }

        [Fact]
        public void AnEggCosts30GemsRollsAClassicFirstAndBreaks()
        {
            // 40 gems cover one 30-gem egg, leaving 10.
            Menu(3, d => d.gem = 40);
            Run("click BuyEgg");
            Run("click Buy");
            Assert.Equal(10, Data.gem);
            // The rolled egg is the only owned one, so its index is found by its count of 1. A
            // fresh profile's roll must be Classic, and its name is shown.
            int egg = System.Array.FindIndex(Data.ownedEggs, n => n == 1);
            Assert.Equal(BirdKind.Classic, DataConfigMrg.Instance.birdInfos[egg].Kind);
            Assert.Equal("Bird " + egg, Text("m_eggNameText"));
            // A second egg needs 30 gems but only 10 remain, so the diamond popup appears and the
            // egg count stays at 1.
            Run("click BuyEgg");
            Run("click Buy");
            Assert.Equal("Not enough diamond", Popup);
            Assert.Equal(10, Data.gem);
            Assert.Equal(1, Data.ownedEggs.Sum());
            Done();
        }

        [Fact]
        public void TheRollStaysAtOrBelowTheBestOwnedKind()
        {
            // 9000 gems pay for 300 eggs at 30 each; egg 10 is owned beforehand.
            Menu(setup: d => { d.gem = 30 * 300; d.ownedEggs[10] = 1; });
            // OnBuyEgg is called directly, so no buy popup is opened for each of the 300 rolls.
            for (int i = 0; i < 300; i++) Find<MainMenu>().OnBuyEgg();
            // Collects the kinds of eggs gained in the loop over birds 0 to 21. Slot 10 counts
            // only when it is above its starting 1. The set must be exactly Classic and Super.
            var kinds = Enumerable.Range(0, 22).Where(i => Data.ownedEggs[i] > (i == 10 ? 1 : 0)).Select(i => DataConfigMrg.Instance.birdInfos[i].Kind).Distinct();
            Assert.Equal(new[] { BirdKind.Classic, BirdKind.Super }, kinds.OrderBy(k => k));
            Done();
        }

        [Fact]
        public void FusionTakesThreeEggsOfTwoBirdsOfAKindForOneOfTheNext()
        {
            // 3 eggs of bird 0 and 2 of bird 1 are not enough, so the popup shows its empty layer.
            // The layer is read through reflection because m_emptyLayer is private.
            Menu(setup: d => { d.ownedEggs[0] = 3; d.ownedEggs[1] = 2; });
            Run("call MainMenu.OnShowFusionEggPopup");
            Assert.True(((GameObject)typeof(FusionEggPopup).GetField("m_emptyLayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<FusionEggPopup>())).activeSelf);
            Run("click m_closeButton");
            // With 4 eggs of bird 1 the pair can fuse. Three of each are taken (3 to 0, 4 to 1)
            // and one egg of bird 11 is made and shown.
            Data.ownedEggs[1] = 4;
            Run("call MainMenu.OnShowFusionEggPopup");
            Run("click m_button");
            Run("call FusionEggPopup.OnSelectBird 1");
            Run("click Confirm");
            Assert.Equal((0, 1, 1), (Data.ownedEggs[0], Data.ownedEggs[1], Data.ownedEggs[11]));
            Assert.Equal("Bird 11", Text("m_eggNameText"));
            Done();
        }

        [Fact]
        public void DiamondPackTurnsGemsIntoGoldAndShortfallShowsNotEnoughDiamond()
        {
            // One gem pack costs 10 gems: 15 leaves 5 and gold ends at 1500. A second try with 5
            // gems is refused and changes neither value.
            Menu(4, d => d.gem = 15);
            Run("click Buy1");
            Assert.Equal((5, 1500), (Data.gem, Data.gold));
            Run("click Buy1");
            Assert.Equal("Not enough diamond", Popup);
            Assert.Equal((5, 1500), (Data.gem, Data.gold));
            Done();
        }

        [Fact]
        public void QuestsShowTheThreeActiveOnesAndAdvanceFromRunEvents()
        {
            Menu(setup: d => d.activeQuests = new[] { Quest(2, 50), Quest(4, 3), Quest(1, 3) });
            // Two civilian eats and one bonus pick-up are signalled before the list is opened.
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "balloon", 1);
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "balloon", 1);
            QuestMgr.Instance.SignalAction("collect_bonus");
            Run("click Mission");
            // The rows show each slot's progress in order: the eat quest at 2 of 50, the bonus
            // quest at 1 of 3, and the third untouched.
            Assert.Equal(new[] { "2/50", "1/3", "0/3" }, Texts("m_processTxt"));
            Assert.Equal("Eat 50 people", Text("m_descText"));
            Done();
        }

        [Fact]
        public void NewQuestsComeFromTheQuestRowsOnly()
        {
            Menu();
            // Most rows of the table are daily missions: three draws from them all would hardly miss one.
            Data.activeQuests = new QuestDetail[3];
            // An all-null array leaves every slot for GenerateQuest to fill, and each new id must
            // map to a row with a non-negative IdGroup.
            LocalPlayerProfile.Instance.GenerateQuest();
            Assert.All(Data.activeQuests, q => Assert.True(DataConfigMrg.Instance.FindQuestById(q.id).IdGroup >= 0));
            Done();
        }

        [Fact]
        public void ClaimingDoneQuestsFillsTheNextPotionAndReplacesThem()
        {
            // Two quests are done (5 of 5 and 3 of 3) and one is not; the potion bar starts at 90
            // percent.
            Menu(setup: d => { d.nextPotionPercent = 90; d.activeQuests = new[] { Quest(2, 5, 5, 2), Quest(4, 3, 3, 0), Quest(1, 3) }; });
            Run("click Mission");
            Run("click m_collectButton");
            // 40 frames let the claim sequence finish before the profile is read.
            Program.Frames(40);
            // The claim carries the bar past a full potion: one potion is added and the bar rests
            // at 10.
            Assert.Equal((1, 10), (Data.potion, Data.nextPotionPercent));
            // Both done quests are replaced with open ones, and the unfinished quest id 1 keeps
            // slot 2.
            Assert.All(Data.activeQuests, q => Assert.False(q.IsDone()));
            Assert.Equal(1, Data.activeQuests[2].id);
            Done();
        }

        [Fact]
        public void AfterARunTheQuestsThenTheBrainsShowAndTheResultIsCleared()
        {
            Menu(setup: d => d.brain = 50);
            // The run result is set after the scene has loaded, and the next frames show the quest
            // screen first.
            LocalPlayerProfile.Instance.gameResultData.HaveData = true;
            LocalPlayerProfile.Instance.gameResultData.BrainCollected = 10;
            Program.Frames(2);
            Assert.True(Find<MissionScreen>().gameObject.activeSelf);
            // The menu's CanvasGroup stops taking raycasts while the sequence plays, and takes
            // them again once the sequence ends.
            Assert.False(Find<MainMenu>().GetComponentInChildren<CanvasGroup>().blocksRaycasts);
            // Quitting the quest screen opens the brain collection. Within 90 frames it adds the
            // run's 10 brains to the stored 50 and clears the result.
            Run("click m_quitButton");
            Program.Frames(2);
            Assert.NotNull(Find<BrainCollection>());
            Program.Frames(90);
            Assert.Equal(60, Data.brain);
            Assert.False(LocalPlayerProfile.Instance.gameResultData.HaveData);
            Assert.True(Find<MainMenu>().GetComponentInChildren<CanvasGroup>().blocksRaycasts);
            Done();
        }

        [Fact]
        public void AfterARunWithNoNewBrainsTheGridShowsTheStoredOnes()
        {
            Menu(setup: d => d.brain = 50);
            LocalPlayerProfile.Instance.gameResultData.HaveData = true;
            Program.Frames(2);
            Run("click m_quitButton");
            Program.Frames(2);
            // With no brains collected, the grid shows one enabled cell per stored brain: 50.
            Assert.Equal(50, Find<BrainCollection>().GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.name == "cell" && i.enabled));
            Assert.False(LocalPlayerProfile.Instance.gameResultData.HaveData);
            Done();
        }

        [Fact]
        public void APooledAvatarLetGoWithItsPanelIsHiddenThenReusedAndOneDestroyedWithItLeavesThePool()
        {
            Menu();
            SpineAvatarPool pool = SpineAvatarPool.Instance;
            // A Hero avatar template is placed under the pool before Init.
            new GameObject("Hero").AddComponent<Spine.Unity.SkeletonAnimation>().transform.SetParent(pool.transform, false);
            pool.Init();
            var panel = new GameObject("Panel");
            Spine.Unity.SkeletonAnimation hero = pool.New("Hero", panel.transform);
            // Hiding the panel hides the avatar that New placed under it, one frame later.
            panel.SetActive(false);
            Program.Frames(1);
            Assert.False(hero.gameObject.activeSelf);
            panel.SetActive(true);
            // Asking again returns the same instance, active under the panel.
            Assert.Same(hero, pool.New("Hero", panel.transform));
            Assert.True(hero.gameObject.activeInHierarchy && hero.transform.parent == panel.transform);
            // Destroying the panel destroys the avatar with it, and the pool must still hand out a
            // Hero afterwards.
            Object.Destroy(panel);
            Program.Frames(2);
            Assert.NotNull(pool.New("Hero"));
            Done();
        }

        [Fact]
        public void AHundredBrainsOpenTheScratchCardThenTheRestCount()
        {
            // 95 stored plus 8 collected passes 100, so the scratch card opens and the count drops
            // to 0. After the card, the remaining 3 (103 - 100) are counted.
            Menu(setup: d => d.brain = 95);
            LocalPlayerProfile.Instance.gameResultData.HaveData = true;
            LocalPlayerProfile.Instance.gameResultData.BrainCollected = 8;
            Program.Frames(2);
            Run("click m_quitButton");
            Program.Frames(120);
            Assert.Equal(0, Data.brain);
            Run("click ScratchLeft");
            Run("click ScratchRight");
            Run("click m_okButton");
            Program.Frames(90);
            Assert.Equal(3, Data.brain);
            Assert.False(LocalPlayerProfile.Instance.gameResultData.HaveData);
            Done();
        }

        [Fact]
        public void APackBoughtBeforeTheQuitCommandIsKeptAfterARestart()
        {
            World.Fresh();
            string data = Host.DataPath;
            // Runs the program's own entry point with commands read from standard input, and the
            // data directory kept in GAME_DATA.
            System.Environment.SetEnvironmentVariable("GAME_DATA", data);
            System.Console.SetIn(new StringReader("click Market\nclick Tab0\nclick Buy1\nquit\n"));
            Program.Main(new[] { "MainMenu" });
            Done();
            // A reset host pointed at the same directory reads the saved profile. It holds 300
            // gold and one consumable: the 500 gold the fresh market shows, less Buy1's 200.
            Host.Reset();
            Host.DataPath = data;
            Assert.Equal((300, 1), (Data.gold, Data.consumeObjects[0]));
        }

        [Fact]
        public void PlayLoadsTheGameplaySceneWhereAFreshProfilesMissionDayStarts()
        {
            Menu();
            // Play leads to the Gameplay scene within 30 frames, and a fresh profile's mission day
            // is set to today's day of the month.
            Run("click Play");
            Program.Frames(30);
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            Assert.Equal(System.DateTime.Now.Day, Data.CurDayMission);
            Done();
        }

        [Fact]
        public void ARunFromTheMenuComesBackToTheMenuWhichCountsItsBrains()
        {
            // A returning player plays a full run that starts from the menu.
            World.ReturningPlayer();
            SceneManager.LoadScene("MainMenu");
            Program.Frames(2);
            Run("click Play");
            Program.Frames(30);
            Run("click btnPlay");
            // Advances up to 3000 frames until the second chance offer shows, then skips it.
            for (int i = 0; i < 3000 && !World.Visible("Second_Chance"); i++) Program.Frames(1);
            Program.Frames(2);
            Run("click btnSkip");
            // The run's brains are read before returning to the menu, where the after-run sequence
            // must add exactly that number to the profile.
            int brains = LocalPlayerProfile.Instance.gameResultData.BrainCollected;
            Assert.True(brains > 0);
            Run("click btnMainMenu");
            Program.Frames(30);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Run("click m_quitButton");
            Program.Frames(120);
            Assert.Equal(brains, Data.brain);
            Assert.False(LocalPlayerProfile.Instance.gameResultData.HaveData);
            Done();
        }

        [Fact]
        public void TestingControllerOpensTheMarketItHolds()
        {
            World.Fresh();
            // The market is an inactive child of the holder when TestingController is added. One
            // frame later it is active with the gold label filled in.
            GameObject holder = new GameObject("Testing");
            UIHelper.Instance.New<MarketScreen>(holder.transform).gameObject.SetActive(false);
            holder.AddComponent<TestingController>();
            Program.Frames(1);
            Assert.True(Find<MarketScreen>().gameObject.activeSelf);
            Assert.Equal("Gold: 500", Text("m_coinText"));
            Done();
        }
    }
}
