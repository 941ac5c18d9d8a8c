/*
 * Drives the main scene's menus by clicking named buttons in a loaded world, then checks what is
 * shown, what is visible, the saved profile and what reached the leaderboard, the ad handler and
 * the scheduled reminders. Menu sets up a returning player's profile and the network state, then
 * Load opens the scene and closes the daily gift so each test starts on the menu. Restart quits,
 * keeps the data folder and loads again, so tests can check what survives on disk. Several tests
 * start a run with the call command naming Gameplay.CheckBuffAndEnterGame and end it through pause
 * and quit to reach the result screen.
 */
using System;
using System.IO;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The main scene's other menus (results, pause, settings, leaderboard, daily gift, lucky spin, missions, rating, reminders).</summary>
    [Collection("world")]
    public class MenuPartsTests
    {
        static UserData Data => World.Data;
        static bool Visible(string name) => World.Visible(name);
        static string Click(string name) => Program.Click(name);

        /// <summary>A returning player (no first-play auto start) in the main scene's menu, with the profile set up first; online: the network checks find a connection.</summary>
        static Gameplay Menu(Action<UserData> setup = null, bool online = false)
        {
            // The profile is changed by setup before the scene loads, so the menu opens on it.
            World.ReturningPlayer(setup);
            // Set before loading, so the network state is in place when the scene starts.
            World.Online = online;
            Gameplay gp = Load();
            // Only online runs wait for the network checks to complete.
            if (online) World.Checked();
            return gp;
        }

        /// <summary>Loads the main scene (again) and runs its first two seconds; the daily gift screen is closed.</summary>
        static Gameplay Load()
        {
            SceneManager.LoadScene("MainGame_AfterLoad");
            Program.Frames(70);
            // Closed when it appears, so that tests start from the main menu.
            if (Visible("Daily_gift")) Click("btnCloseGift");
            return Gameplay.Instance;
        }

        /// <summary>A restart: the app quit, then a new world on the same saved data.</summary>
        static Gameplay Restart()
        {
            // Quit is requested before the world is reset, so quit-time behaviour such as
            // scheduling reminders happens on the old world.
            Application.Quit();
            string data = Host.DataPath;
            Host.Reset();
            // The data folder is kept across the reset, so the new world reads the files the old
            // one saved.
            Host.DataPath = data;
            Scenes.Setup();
            return Load();
        }

        static void BackKey() => Click("btnDeviceBack");

        [Fact]
        public void ATimedOutSecondChanceShowsTheResultBanksTheGoldAndSendsTheNewBest()
        {
            // Gold starts at 0, so every coin counted later comes from this run and the ad.
            Gameplay gp = Menu(d => d.gold = 0, online: true);
            GoogleLeaderboard.Instance.Init();
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            // Waits up to 3000 frames for the run to end on the second chance screen.
            for (int i = 0; i < 3000 && !Visible("Second_Chance"); i++) Program.Frames(1);
            // Seven coins gained while the second chance is shown still count toward the result.
            gp.GainDiamon(7);
            // 30 * 5 + 5 frames let the second chance time out without an answer.
            Program.Frames(30 * 5 + 5);
            Assert.False(Visible("Second_Chance"));
            Assert.True(Visible("Result"));
            int score = LocalPlayerProfile.Instance.gameResultData.BrainCollected, gold = LocalPlayerProfile.Instance.gameResultData.GoldCollected;
            Assert.True(gold >= 7);
            string shown = Program.Show();
            Assert.Contains("txtScore_Portrail: " + score, shown);
            Assert.Contains("txtGoldCollect_Portrail: " + gold, shown);
            // The best equals this score because the profile had none better.
            Assert.Contains("txtBestScore_Portrail: " + score, shown);
            Assert.Contains("New best!", shown);
            Assert.Equal(gold, Data.gold);
            // The banked gold is written to CommonData.json, not only kept in memory.
            Assert.Contains("\"gold\":" + gold + ",", File.ReadAllText(Path.Combine(Host.DataPath, "CommonData.json")));
            long best = 0;
            // Reads the player's score from the same leaderboard id the game uses, and one frame
            // lets the callback run.
            GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_ID", 0, 1, 0, 0, s => best = s.PlayerScore.value);
            Program.Frames(1);
            Assert.Equal(score, best);
            // The +25 gold ad, paid through the reward screen.
            Click("btnAds_Portrail");
            Program.Frames(4);
            Assert.True(Visible("Reward"));
            Click("btnGet");
            // The ad adds 25 only once btnGet is pressed on the reward screen.
            Assert.Equal(gold + 25, Data.gold);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ANewBestAfterAnEarlierOneAsksForARatingWhichOpensTheStorePageAndPaysGems()
        {
            // A horde of two (first upgrade bought) beats the earlier best of one.
            Gameplay gp = Menu(d => { d.LastHighestBrain = 1; d.boughtSkillUpgrades[0] = true; });
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            Program.Frames(30);
            Click("btnPause");
            Click("btnQuitRun");
            Assert.True(Visible("Result") && Visible("MainMenu"));
            // Closing the result opens the rating prompt because this run beat the earlier best.
            Click("btnResultOk");
            Assert.True(Visible("Rating"));
            Assert.False(Visible("Result"));
            Click("btnRate");
            // The store page is opened for this app's identifier, and Show lists it.
            Assert.Equal("market://details?id=" + Application.identifier, Application.lastOpenedUrl);
            Assert.Contains("store page: market://", Program.Show());
            Assert.False(Visible("Rating"));
            Click("btnGet");
            // Rating pays 10 gems, through btnGet, and marks the player as having rated.
            Assert.Equal(10, Data.gem);
            Assert.True(Data.IsRate);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void PauseResumesQuitsTheRunAndTheBackKeyWalksTheViewStackToTheQuitConfirm()
        {
            Gameplay gp = Menu();
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            Program.Frames(10);
            Click("btnPause");
            Assert.True(Visible("IGM"));
            Assert.False(gp.IsPlaying);
            // Pausing stops game time.
            Assert.Equal(0, Time.timeScale);
            Click("btnResume");
            Assert.True(gp.IsPlaying && !Visible("IGM"));
            // The back key pauses a running game, and pressed again it resumes.
            BackKey();
            Assert.True(Visible("IGM") && !gp.IsPlaying);
            BackKey();
            Assert.True(gp.IsPlaying && !Visible("IGM"));
            Click("btnPause");
            Click("btnQuitRun");
            Assert.False(gp.IsPlaying);
            Assert.True(Visible("MainMenu") && Visible("Result") && !Visible("InGame"));
            // The run's objects are cleared from the board; only the menu's horde is left.
            var board = new System.Collections.Generic.List<BaseObject>();
            GameObjectPreloader.QueryAllActivated(ref board);
            Assert.All(board, o => Assert.IsType<ZombieObject>(o));
            Click("btnResultOk");
            Click("btnSetting");
            Assert.True(Visible("Setting"));
            // The back key closes the settings view first, back to the main menu.
            BackKey();
            Assert.False(Visible("Setting"));
            Assert.True(Visible("MainMenu"));
            BackKey();
            // On the main menu the back key opens the quit confirmation, which shows after one
            // more frame.
            Program.Frames(1);
            Assert.True(Visible("PopUp"));
            Assert.Contains("QUIT THE GAME", Program.Show());
            Click("btnYes");
            Assert.True(Application.quitRequested);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void MusicAndSoundSwitchedOffAreSavedAndShownOffAtTheNextStart()
        {
            Menu();
            Click("btnSetting");
            Assert.Contains("onSoundLbl: Music: on", Program.Show());
            Click("btnMusic");
            Click("btnSound");
            // 35 frames pass before the saved switches are checked.
            Program.Frames(35);
            Assert.False(Data.BGMStatus);
            Assert.False(Data.SoundStatus);
            Assert.True(MusicManager.instance.bgMusic.mute && SFXManager.instance.sfxAudio.mute);
            // After a restart the labels and mute states come from the saved profile.
            Restart();
            Click("btnSetting");
            string shown = Program.Show();
            Assert.Contains("offSoundLbl: Music: off", shown);
            Assert.Contains("offSoundLbl: Sound: off", shown);
            // Neither switch shows on.
            Assert.DoesNotContain(": on", shown);
            Assert.True(MusicManager.instance.bgMusic.mute && SFXManager.instance.sfxAudio.mute);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheLeaderboardSaysSoOfflineAndListsTheTopScoresWithThePlayersRank()
        {
            Menu();
            Click("btnLeaderBoard");
            World.Until(() => Visible("PopUp"));
            // Offline, the leaderboard button shows the no-connection popup instead of the board.
            Assert.Contains("txtContent: There is no internet connection!", Program.Show());
            Assert.False(Visible("Leaderboard"));
            Click("btnOK");
            Assert.False(Visible("PopUp"));
            // Signed in with a score kept; online, the game's check finds the connection and the board loads and lists the scores.
            GoogleLeaderboard.Instance.Init();
            Program.Frames(1);
            // A score is kept for the player before the board is opened online.
            GoogleLeaderboard.Instance.UpdateScore("YOUR_LEADERBOARD_ID", 1234);
            World.Online = true;
            Click("btnLeaderBoard");
            Assert.True(World.Until(() => Visible("Leaderboard")));
            Program.Frames(2);
            string shown = Program.Show();
            Assert.Contains("lblName: Player", shown);
            // The board's entry shows the score with a thousands separator, while playerScoreText
            // shows it plain.
            Assert.Contains("panel_brain: 1,234", shown);
            Assert.Contains("top_1: 1", shown);
            Assert.Contains("playerScoreText: 1234", shown);
            Assert.Contains("rank: 1", shown);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThePlayersOwnScoreIsReadFromTheBoardAskedForAndAfterANewScore()
        {
            Menu();
            var board = GoogleLeaderboard.Instance;
            board.Init();
            Program.Frames(1);
            board.UpdateScore("A", 10);
            board.UpdateScore("B", 20);
            // Displaying board A first must not leave A's score as the player's own when B is
            // asked for next.
            board.LoadUserAndDisplay("A", 10, null);
            Program.Frames(2);
            string score = null;
            board.LoadLocalUserDataAndDisplay("B", d => score = d.PlayerScore);
            Program.Frames(2);
            // B's own 20 is read, not A's 10.
            Assert.Equal("20", score);
            board.UpdateScore("B", 30);
            board.LoadLocalUserDataAndDisplay("B", d => score = d.PlayerScore);
            Program.Frames(2);
            // After a new score on B, the next read gives 30.
            Assert.Equal("30", score);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheDailyGiftIsClaimedWithAnAdPaidAndTheNextGiftIsSaved()
        {
            Menu(d => d.gold = 0, online: true);
            Click("btnDailyGift");
            Assert.Contains("btnClaimGift: Gift 1: 100 gold", Program.Show());
            Click("btnClaimGift");
            Program.Frames(4);
            Assert.True(Visible("Reward"));
            Click("btnGet");
            // Gift 1 pays 100 once the ad's reward is taken, and the gift index moves to 1.
            Assert.Equal(100, Data.gold);
            Assert.Equal(1, Data.IndexDailyGift);
            string shown = Program.Show();
            Assert.Contains("received: Gift 1: 100 gold received", shown);
            Assert.Contains("btnClaimGift: Gift 2: 150 gold", shown);
            // The next gift's index is saved in CommonData.json.
            Assert.Contains("\"indexDailyGift\":1", File.ReadAllText(Path.Combine(Host.DataPath, "CommonData.json")));
            // A later reward through the same popup (a spin's prize) does not move the gifts on again.
            if (Visible("Daily_gift")) Click("btnCloseGift");
            // A fixed seed makes the spin's prize repeatable.
            UnityEngine.Random.InitState(3);
            Click("btnFortune");
            Program.Frames(2);
            Click("btnSpin");
            Program.Frames(30 * 5);
            Assert.True(Visible("Reward"));
            Click("btnGet");
            // The spin's reward through the same popup leaves the gift index at 1.
            Assert.Equal(1, Data.IndexDailyGift);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheLastDailyGiftIsStillOfferedAndOnceClaimedTheButtonHides()
        {
            // Index 6 is the seventh and last gift, and CurDay is today, so no new-day reset moves
            // it back.
            Menu(d => { d.gold = 0; d.IndexDailyGift = 6; d.CurDay = DateTime.Now.Day; }, online: true);
            // Click reports which button it pressed, or that no active button had the name.
            Assert.Equal("clicked btnDailyGift", Click("btnDailyGift"));
            Assert.Contains("btnClaimGift: Gift 7: 500 gold", Program.Show());
            Click("btnClaimGift");
            Program.Frames(4);
            Click("btnGet");
            // The last gift pays 500 and moves the index to 7, past the last gift.
            Assert.Equal((500, 7), (Data.gold, Data.IndexDailyGift));
            Assert.False(Visible("Daily_gift"));
            // With every gift claimed, the gift button is no longer active.
            Assert.Equal("no active button btnDailyGift", Click("btnDailyGift"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void OnANewDayTheGiftButtonOpensTheGiftsFromTheFirst()
        {
            Menu();
            // The day turns while the game is open.
            Data.IndexDailyGift = 3;
            // Yesterday's day of the month differs from today's even on the first of a month, when
            // it gives 30 or 31.
            Data.CurDay = DateTime.Now.AddDays(-1).Day;
            Click("btnDailyGift");
            Assert.True(Visible("Daily_gift"));
            Assert.Contains("btnClaimGift: Gift 1: 100 gold", Program.Show());
            // The click resets the index to 0 and records today.
            Assert.Equal((0, DateTime.Now.Day), (Data.IndexDailyGift, Data.CurDay));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnAdRefusedOfflineIsShownOnceBackOnlineAndAnInterstitialGivesTimeAndSoundBack()
        {
            Menu();
            var ads = IRONSOURCE_PACKER.IronSourceEventHandler.Instance;
            // Waits until the ad handler's non-public network check flag is set, read through
            // reflection, so the offline refusal comes from the completed check.
            World.Until(() => (bool)ads.GetType().GetField("m_HasCheckNetworkDone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ads));
            int errors = 0;
            // Counts error callbacks, so the online ad below can be shown to have raised none.
            ads.showRewardAdsErrorCodeCallback = code => errors++;
            Click("btnDailyGift");
            Click("btnClaimGift");
            // Offline, claiming a gift shows a popup instead of the ad.
            Assert.True(World.Until(() => Visible("PopUp")));
            Click("btnOK");
            // Back online: the next try is refused while the connection is checked again, the one after shows the ad.
            World.Online = true;
            Click("btnClaimGift");
            World.Checked();
            Click("btnOK");
            Click("btnClaimGift");
            Program.Frames(4);
            Assert.True(Visible("Reward"));
            // No error callbacks were raised.
            Assert.Equal(0, errors);
            Click("btnGet");
            // An interstitial in a run stops time and sound while it shows, and gives them back when it closes.
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            // A run is going at full speed before the interstitial.
            Assert.Equal(1, Time.timeScale);
            ads.ShowInterialAd(null, null);
            Program.Frames(1);
            // While the interstitial shows, time is stopped and audio paused.
            Assert.True(Time.timeScale == 0 && AudioListener.pause);
            Program.Frames(2);
            // Two frames later the interstitial has closed and both are back.
            Assert.True(Time.timeScale == 1 && !AudioListener.pause);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ALuckySpinTakesItsGoldTurnsTheWheelAndPaysThePrize()
        {
            Menu(d => { d.gold = 100; d.gem = 0; });
            UnityEngine.Random.InitState(3);
            Click("btnFortune");
            Program.Frames(2);
            Click("btnSpin");
            // The spin's cost of 100 is taken when the button is pressed, before the wheel turns:
            // 100 gold leaves 0.
            Assert.Equal(0, Data.gold);
            Program.Frames(30 * 5);
            // Seed 3 draws the 200 gold slot.
            Assert.True(Visible("Reward") && !Visible("Chest"));
            Assert.Contains("lblTokenReward: 200", Program.Show());
            Click("btnGet");
            // The 200 gold prize is paid only at btnGet, and no gems come with it.
            Assert.Equal((200, 0), (Data.gold, Data.gem));
            // The spin is counted in the statistics tracker.
            Assert.Equal(1, LocalStatisticsTracker.Instance.trackingData.luckySpinData.numberOfSpinTime);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ASpinWithoutEnoughGoldOpensThePurchasePromptAndTakesNothing()
        {
            Menu(d => d.gold = 99);
            Click("btnFortune");
            Program.Frames(2);
            Click("btnSpin");
            Assert.True(Visible("Trigger_IAP"));
            // 99 is one short of the spin's cost, so nothing is taken and the purchase prompt
            // opens.
            Assert.Equal(99, Data.gold);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>Today's three missions fixed in the profile: eat 2 people, flip 1 dust bin, collect 1 coin.</summary>
        static void ThreeMissions(UserData d)
        {
            // Today's day keeps the new-day reset from replacing these missions when the scene
            // loads.
            d.CurDayMission = DateTime.Now.Day;
            d.CurrentMission = new[] { 291, 292, 296 };
            d.CurrentProcess = new[] { 0, 0, 0 };
            d.MaxProcess = new[] { 2, 1, 1 };
            // Gold is zeroed so the claims below can be totalled.
            d.gold = 0;
        }

        [Fact]
        public void ARunsStatisticsCompleteMissionsWhichAreClaimedThenTheChestAndAllIsKeptAcrossARestart()
        {
            Gameplay gp = Menu(ThreeMissions);
            Click("btnMission");
            Assert.Contains("descriptionLbl: Eat 2 people", Program.Show());
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            var stats = LocalStatisticsTracker.Instance;
            // What the run's objects record: two people eaten, a dust bin flipped, a coin collected.
            foreach (var a in new[] { LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN,
                LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, LocalStatisticsTracker.COLLECT_ACTION.INGAME_COLLECT_COIN }) stats.TriggerAction(a);
            // The run is ended by pause and quit to reach the result screen and then the menu.
            Click("btnPause");
            Click("btnQuitRun");
            Click("btnResultOk");
            // The notification icon shows once missions can be claimed.
            Assert.True(GameObject.Find("icon_notify").activeSelf);
            Click("btnMission");
            // Each of the three missions shows exactly one Claim line.
            Assert.Equal(3, Program.Show().Split('\n').Count(l => l == "btnClaimMission: Claim"));
            for (int i = 0; i < 3; i++) { Assert.Equal("clicked btnClaimMission", Click("btnClaimMission")); Click("btnGet"); }
            // Three claims pay 100 each.
            Assert.Equal(300, Data.gold);
            Assert.Equal(new[] { true, true, true }, Data.ClaimMission);
            Click("bigReward_Claim_Portrail");
            Assert.True(Data.ClaimBigReward && Visible("Chest"));
            Program.Frames(2);
            // Item slot 2's count is noted before the chest is opened, to check that the chest
            // adds one.
            int before = Data.consumeObjects[2];
            Click("btnOpen");
            Click("btnClaim");
            Program.Frames(20);
            Assert.False(Visible("Chest"));
            Assert.Equal(before + 1, Data.consumeObjects[2]);
            Assert.Empty(Host.Exceptions);
            Restart();
            // The missions, their claims and the big reward survive the restart.
            Assert.Equal(new[] { 291, 292, 296 }, Data.CurrentMission);
            Assert.Equal(new[] { true, true, true }, Data.ClaimMission);
            Assert.True(Data.ClaimBigReward);
            Click("btnMission");
            Assert.DoesNotContain("descriptionLbl", Program.Show());
            // With all of today's missions claimed, no mission descriptions are listed and the
            // progress label reads 0 / 3.
            Assert.Contains("pro_Por_lbl: 0 / 3", Program.Show());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ANewDayResetsTheMissions()
        {
            // Missions dated yesterday, with one claim and the big reward taken, are loaded.
            Menu(d => { ThreeMissions(d); d.ClaimMission = new[] { true, false, false }; d.ClaimBigReward = true; d.CurDayMission = DateTime.Now.AddDays(-1).Day; });
            // Loading the scene reset them to today.
            Assert.Equal(DateTime.Now.Day, Data.CurDayMission);
            Assert.Equal(new[] { false, false, false }, Data.ClaimMission);
            Assert.False(Data.ClaimBigReward);
            Assert.All(Data.CurrentProcess, p => Assert.Equal(0, p));
            Click("btnMission");
            // Each of the three missions is back at zero progress.
            Assert.Equal(3, Program.Show().Split('\n').Count(l => l.StartsWith("curProgressLbl: 0 / ")));
            // A day that turns while the game runs resets them too.
            Data.ClaimMission[0] = true;
            Data.CurDayMission = DateTime.Now.AddDays(-1).Day;
            // 45 frames are enough for the running game to notice the day change.
            Program.Frames(45);
            Assert.Equal(DateTime.Now.Day, Data.CurDayMission);
            Assert.False(Data.ClaimMission[0]);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void HatMissionsAreOfferedOnlyForTheKindsOfHatStillToOwn()
        {
            // The token and the video hats owned, no coin hat.
            Menu(d => { for (int i = 4; i < 10; i++) d.ownedHats[i] = true; });
            Click("btnMission");
            // Slot 2 holds the hat missions offered after the list opens.
            var offered = MissionManager.instance.slot_Mission_Portrail[2].missions.Select(m => m.Id).ToList();
            Assert.Contains(369, offered);
            Assert.Contains(370, offered);
            // No mission is offered for a hat kind already owned.
            Assert.DoesNotContain(371, offered);
            Assert.DoesNotContain(372, offered);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RemindersAreScheduledWhenTheGamePausesOrQuitsAndClearedOnReturn()
        {
            Menu();
            Click("btnDeviceHome");
            // Sending the app to the background schedules reminders 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, LocalNotification.Scheduled.Select(n => n.Id).OrderBy(i => i));
            // The earliest is due in 86,400,000 ms, which is 24 hours.
            Assert.Equal(86400000L, LocalNotification.Scheduled.Min(n => n.DelayMs));
            Assert.Contains("reminders: 3", Program.Show());
            Click("btnDeviceReturn");
            // Returning to the app clears them.
            Assert.Empty(LocalNotification.Scheduled);
            Host.Quit();
            // Quitting schedules the three again.
            Assert.Equal(3, LocalNotification.Scheduled.Count);
            Assert.Empty(Host.Exceptions);
        }
    }
}
