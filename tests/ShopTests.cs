/*
 * Drives the main scene's shop end to end through the test host. Each test uses Shop to build a
 * saved returning player with a chosen wallet and open the shop, clicks or taps its views, and
 * asserts on the saved UserData, the grid cells and the Gameplay instance. Restart then reloads
 * the main scene on the same save folder, so later asserts check what was persisted rather than
 * what is only in memory. The class belongs to the "world" collection, whose tests don't run in
 * parallel, and all tests but one end by asserting the host recorded no exceptions.
 */
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main scene's shop, opened from the menu of the example's scene: hats, themes, upgrades, coin packs, the boost.</summary>
    [Collection("world")]
    public class ShopTests
    {
        static UserData Data => World.Data;
        static bool Visible(string name) => World.Visible(name);

        /// <summary>A returning player with this wallet, the shop opened from the main scene's menu; online: the ad wrapper's network check finds a connection.</summary>
        static Gameplay Shop(int gold = 5000, int gem = 50, bool online = false)
        {
            // ReturningPlayer starts from World.Fresh, which sets Online back to false, so Online
            // has to be assigned after this call. The wallet is written into Data and saved before
            // the scene loads.
            World.ReturningPlayer(d => { d.gold = gold; d.gem = gem; });
            World.Online = online;
            Load();
            // With online set, the shop opens only after the responder has answered an online
            // request and a few more frames have run.
            if (online) World.Checked();
            Assert.Equal("clicked btnShop", Program.Click("btnShop"));
            Program.Frames(2);
            return Gameplay.Instance;
        }

        /// <summary>
        /// Shared by Shop and Restart: two frames run after LoadScene before the caller touches the
        /// scene.
        /// </summary>
        static void Load()
        {
            SceneManager.LoadScene("MainGame_AfterLoad");
            Program.Frames(2);
        }

        /// <summary>The app quit and started again on the same saved data.</summary>
        static void Restart()
        {
            Application.Quit();
            // DataPath is read before Host.Reset and written back after it, so the reloaded scene
            // reads the save files the previous run wrote. Online and Answered keep their values,
            // since Fresh is not called.
            string data = Host.DataPath;
            Host.Reset();
            Host.DataPath = data;
            Scenes.Setup();
            Load();
        }

        /// <summary>The view at that path in the i-th cell of the grid T.</summary>
        static Transform Cell<T>(int i, string path = "") where T : Component => Object.FindObjectOfType<T>().transform.GetChild(i).Find(path);

        /// <summary>The reward screen's claim button (its scene wiring: UITokenReward.Claim(1)).</summary>
        static void Claim() => Program.Run(new[] { "call", "UITokenReward.Claim", "1" });

        /// <summary>
        /// Invokes the button's onClick listeners directly, and UnityEvent.Invoke does not check
        /// the Button's interactable flag. Passing more frames lets an ad flow run on after the
        /// tap.
        /// </summary>
        static void Tap(Transform button, int frames = 1)
        {
            button.GetComponent<Button>().onClick.Invoke();
            Program.Frames(frames);
        }

        [Fact]
        public void AHatBoughtWithCoinsAfterTheConfirmIsOwnedPaidEquippedAndSaved()
        {
            // Default wallet: 5000 coins, 50 tokens, offline.
            Gameplay gp = Shop();
            Assert.Equal("clicked btn_unlock_coins", Program.Click("btn_unlock_coins"));
            Assert.Contains("Do you want to buy this hat with 500 coins?", Program.Show());
            Assert.Equal(5000, Data.gold);
            Program.Click("btnYes");
            // 5000 − 500 after the confirm = 4500. Index 0 of ownedHats and equippedHats is
            // hat_01.
            Assert.Equal(4500, Data.gold);
            Assert.True(Data.ownedHats[0] && Data.equippedHats[0]);
            Assert.False(Cell<UIHatCoinsShopScrollViewAdapter>(0, "Views/lock").gameObject.activeSelf);
            Assert.Contains("hat_01", gp.WearingHatId);
            Assert.Contains("txtBoughtHat_landscape: Your Hat: 1", Program.Show());
            // After the restart the same values must come back from the save.
            Restart();
            Assert.Equal(4500, Data.gold);
            Assert.True(Data.ownedHats[0] && Data.equippedHats[0]);
            Assert.Contains("hat_01", Gameplay.Instance.EquippedHatIdx);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThePreviewsRandomCharacterIsAlwaysOneOfTheTwelve()
        {
            Shop();
            var avatar = GameObject.Find("ZombieGraphic").GetComponent<UIZombieHatAvatar>();
            // ReturningPlayer fixes the random seed to 1, so these 100 draws are the same sequence
            // on each run.
            for (int i = 0; i < 100; i++)
            {
                Program.Run(new[] { "call", "UIZombieHatAvatar.ChangeAnimation" });
                Assert.InRange(avatar.ZombieId, 1, 12);
            }
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AHatBoughtWithTokensIsTriedOnUnequippedAndEquippedOnTheHorde()
        {
            Gameplay gp = Shop();
            Tap(Cell<UIHatTokenShopScrollViewAdapter>(0, "Views/btn_unlock_token"));
            Program.Click("btnYes");
            // 50 − 45: this token hat costs 5 tokens. Cell 0 of the token grid is hat_05, index 4
            // in the hat arrays, and cell 1 is hat_06.
            Assert.Equal(45, Data.gem);
            Assert.False(Cell<UIHatTokenShopScrollViewAdapter>(0, "Views/lock").gameObject.activeSelf);
            // Tapping cell 1's view only tries hat_06 on the preview avatar; the next taps act on
            // cell 0 again.
            Tap(Cell<UIHatTokenShopScrollViewAdapter>(1, "Views"));
            Assert.Equal("hat_06", GameObject.Find("ZombieGraphic").GetComponent<UIZombieHatAvatar>().WearingHatId);
            Tap(Cell<UIHatTokenShopScrollViewAdapter>(0, "Views/btn_unequip"));
            Assert.DoesNotContain("hat_05", gp.WearingHatId);
            // Leaving the shop with hat_05 unequipped empties EquippedHatIdx. Reopening and
            // equipping makes it the only entry, worn by the head zombie.
            Program.Click("btnBack");
            Assert.Empty(gp.EquippedHatIdx);
            Assert.True(Visible("MainMenu") && !Visible("Shop"));
            Program.Click("btnShop");
            Tap(Cell<UIHatTokenShopScrollViewAdapter>(0, "Views/btn_equip"));
            Program.Click("btnBack");
            Assert.Equal(new[] { "hat_05" }, gp.EquippedHatIdx);
            Assert.Equal("hat_05", gp.GetHeadZombie().GetComponent<ZombieObject>().WearingHatId);
            Restart();
            Assert.True(Data.equippedHats[4]);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnAdsHatUnlocksAfterItsThirdRewardedAd()
        {
            Shop(online: true);
            Transform watch = Cell<UIHatVideoShopScrollViewAdapter>(0, "Views/btn_unlock_ads");
            // Each tap runs five frames for the rewarded ad. After two ads the hat at index 7 is
            // still locked, and the third unlocks it.
            Tap(watch, 5); Tap(watch, 5);
            Assert.False(Data.ownedHats[7]);
            Tap(watch, 5);
            Assert.True(Data.ownedHats[7]);
            Assert.True(Cell<UIHatVideoShopScrollViewAdapter>(0, "Views/btn_equip").gameObject.activeSelf);
            Assert.False(Cell<UIHatVideoShopScrollViewAdapter>(0, "Views/lockAds").gameObject.activeSelf);
            Restart();
            // The watch count of 3 for hat 7 is read back from the save.
            Assert.Equal(3, Data.commonData.watchAdsTimeOfHat[7]);
            Assert.True(Data.ownedHats[7]);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void MissionHatsStayLockedWhileTheirQuestGroupsAreNotDone()
        {
            Shop();
            for (int i = 0; i < 2; i++)
            {
                // Cells 0 and 1 of the mission grid are the hats at indexes 10 and 11.
                Assert.True(Cell<UIHatMissionShopScrollViewAdapter>(i, "Views/lockMission").gameObject.activeSelf);
                Assert.False(Cell<UIHatMissionShopScrollViewAdapter>(i, "Views/btn_equip").gameObject.activeSelf);
                Assert.False(Data.ownedHats[10 + i]);
            }
            // Hat 11 waits on quest group 1 (three quests), hat 12 on group 0 (nine).
            Assert.Equal("3", Cell<UIHatMissionShopScrollViewAdapter>(0, "Views/countMission/count").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("9", Cell<UIHatMissionShopScrollViewAdapter>(1, "Views/countMission/count").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ShortOfCoinsOrTokensTheHatShopOffersTheTopUpWhichBillsNothing()
        {
            Shop(gold: 100, gem: 1);
            Program.Click("btn_unlock_coins");
            // 100 coins is below the 500-coin price, so the coin button opens the Trigger_IAP
            // top-up instead of the confirm.
            Assert.True(Visible("Trigger_IAP"));
            Assert.Contains("txtPromotion_landscape: Spend $0.99 for 2000 COINS", Program.Show());
            Program.Click("btnBuyIAP_landscape");
            Assert.False(Visible("Trigger_IAP"));
            Program.Click("btn_unlock_token");
            Assert.True(Visible("Trigger_Token"));
            // The wallet stays at 100 coins and 1 token after the top-up click, and neither the
            // hat at index 0 nor the one at index 4 is owned.
            Assert.Equal((100, 1), (Data.gold, Data.gem));
            Assert.False(Data.ownedHats[0] || Data.ownedHats[4]);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AThemeBoughtWithTokensIsSelectedAndKept()
        {
            Gameplay gp = Shop();
            Assert.Equal("clicked btn_buy", Program.Click("btn_buy"));
            // 50 − 40: the theme at index 1 costs 10 tokens.
            Assert.Equal(40, Data.gem);
            Assert.True(Data.ownThemes[1]);
            Tap(Cell<UIThemeShopSrollViewAdapter>(1, "SelectBtn"));
            Assert.Equal(1, Data.indexCurrentThemeSelect);
            // Single throws unless exactly one object tagged Theme is active, so this also checks
            // that the previous theme was hidden.
            Assert.Equal("Theme1(Clone)", GameObject.FindGameObjectsWithTag("Theme").Single(t => t.activeSelf).name);
            Restart();
            Assert.Equal((40, 1), (Data.gem, Data.indexCurrentThemeSelect));
            Assert.True(Data.ownThemes[1]);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnUpgradeBoughtRaisesTheBonusLevel()
        {
            Gameplay gp = Shop();
            // The level for BonusType.None is -1 with no upgrade bought and becomes 0 after the
            // first one.
            Assert.Equal(-1, gp.GetBonusLevel(BonusType.None));
            int horde = gp.CountZombie();
            Program.Click("UpgradeSlot(Clone)");
            Assert.True(Visible("Shop_panel_info"));
            Assert.Contains("txtPrice: 1,000", Program.Show());
            Program.Click("btnUpgrade");
            // 5000 − 1,000 = 4000, and the upgrade also adds one zombie to the horde.
            Assert.Equal(4000, Data.gold);
            Assert.True(Data.boughtSkillUpgrades[0]);
            Assert.Equal(0, gp.GetBonusLevel(BonusType.None));
            Assert.Equal(horde + 1, gp.CountZombie());
            Restart();
            Assert.Equal(4000, Data.gold);
            Assert.Equal(0, Gameplay.Instance.GetBonusLevel(BonusType.None));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnUpgradeWaitsForItsConditionAndForItsPrice()
        {
            Shop(gold: 1500);
            // Cell 1 is the second upgrade, whose condition is the first upgrade. While that one
            // is not bought, btnUpgrade is not interactable and the click buys nothing.
            Tap(Cell<UIUpgradeShopScrollViewAdapter>(1));
            Assert.Contains("nameCondition_Landscape_0: Upgrade 1-1", Program.Show());
            Assert.False(GameObject.Find("btnUpgrade").GetComponent<Button>().interactable);
            Program.Click("btnUpgrade");
            Assert.False(Data.boughtSkillUpgrades[1]);
            Program.Click("UpgradeSlot(Clone)");
            Program.Click("btnUpgrade");
            Assert.True(Data.boughtSkillUpgrades[0]);
            Tap(Cell<UIUpgradeShopScrollViewAdapter>(1));
            Assert.True(GameObject.Find("btnUpgrade").GetComponent<Button>().interactable);
            // After the first upgrade, 1500 − 1000 leaves 500, below the second upgrade's 2500
            // price worked out in the next test. So the click buys nothing, opens Trigger_IAP and
            // sets UIShop.blockTouch.
            Program.Click("btnUpgrade");
            Assert.False(Data.boughtSkillUpgrades[1]);
            Assert.Equal(500, Data.gold);
            Assert.True(Visible("Trigger_IAP"));
            Assert.True(Object.FindObjectOfType<UIShop>().blockTouch);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AZeroConditionEndsAnUpgradesConditionList()
        {
            Shop();
            // The upgrade for condition index 2 gets the list [1, None]. It becomes buyable right
            // after the first upgrade only if None ends the list instead of counting as a
            // condition.
            UpgradeConfig.instance.FindUpgrade((TypeConditionIndex)2).conditions = new System.Collections.Generic.List<TypeConditionIndex> { (TypeConditionIndex)1, TypeConditionIndex.None };
            Program.Click("UpgradeSlot(Clone)");
            Program.Click("btnUpgrade");
            Tap(Cell<UIUpgradeShopScrollViewAdapter>(1));
            Assert.True(GameObject.Find("btnUpgrade").GetComponent<Button>().interactable);
            Program.Click("btnUpgrade");
            Assert.True(Data.boughtSkillUpgrades[1]);
            // 5000 − 1000 − 2500 = 1500.
            Assert.Equal(1500, Data.gold);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheConditionInfoShowsTheConditionPanels()
        {
            Shop();
            // Condition info must show both the landscape and portrait condition panels and
            // neither upgrade panel.
            InfoInShop.instance.ShowInfo(TypeShop.ConditionUpgrade, 0);
            Assert.True(InfoInShop.instance.panel_ConditionUpgrade_Landscape.activeSelf && InfoInShop.instance.panel_ConditionUpgrade_Portrail.activeSelf);
            Assert.False(InfoInShop.instance.panel_Upgrade_Landscape.activeSelf || InfoInShop.instance.panel_Upgrade_Portrail.activeSelf);
        }

        [Fact]
        public void TheAdRewardsArePaidAndSaved()
        {
            Shop(online: true);
            Program.Click("btnBuy_coin_ads");
            // Five frames let the ad finish and the Reward screen show 50.
            Program.Frames(5);
            Assert.True(Visible("Reward"));
            Assert.Contains("lblTokenReward: 50", Program.Show());
            Claim();
            // Claims add up: 5000 + 50, then + 25, then + 150 from the Trigger_ADS watch button,
            // which UIManager shows directly.
            Assert.Equal(5050, Data.gold);
            Program.Run(new[] { "call", "UIShop.ShowAdsAndGet25Coins" });
            Program.Frames(5);
            Claim();
            Assert.Equal(5075, Data.gold);
            UIManager.ShowUiElement("Trigger_ADS", "MontersRun");
            Program.Frames(1);
            Program.Click("btnWatchAds_lanscape");
            Program.Frames(5);
            Claim();
            Assert.Equal(5225, Data.gold);
            Restart();
            Assert.Equal(5225, Data.gold);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheCoinBoostRunsAfterItsAdAndIsRestoredAfterARestart()
        {
            Shop(online: true);
            Program.Click("btnBack");
            // Twenty frames run after leaving the shop before boostBtn_0 is clicked.
            Program.Frames(20);
            Assert.Equal("clicked boostBtn_0", Program.Click("boostBtn_0"));
            Program.Frames(5);
            BoostItem boost = BoostControl.instance.currentBoost;
            // The boost multiplies by 2 for 300 and is written to Data at once.
            Assert.Equal((2, 300), (Data.CurrentBoost, Data.TimeBoost));
            Assert.Equal(2, boost.boost);
            // Ninety frames bring the timer from 300 to between 295 and 297.
            Program.Frames(3 * 30);
            Assert.InRange(boost.time, 295, 297);
            // The pause comes before left is read. After the restart and 30 frames, the restored
            // timer must be one or two below left, so it goes on from the saved value.
            Host.Pause(true);
            int left = boost.time;
            Restart();
            Program.Frames(30);
            Assert.Equal(2, BoostControl.instance.currentBoost.boost);
            Assert.InRange(BoostControl.instance.currentBoost.time, left - 2, left - 1);
            Assert.Empty(Host.Exceptions);
        }
    }
}
