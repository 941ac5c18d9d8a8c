/*
 * Plays the loading screen, the main scene's menu and whole runs through the shared world, then
 * checks the profile, the visible panels and the Gameplay state. Menu sets up a returning player
 * with seeded levels and loads the main scene, and Play also clicks btnPlay. Until advances frames
 * while acting as a player, jumping when an obstacle or bonus is just ahead, so longer runs get
 * far enough to reach a second chance, a tunnel or the tutorial's end. The last tests build single
 * components in an empty world to check camera shakes and the first ground strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The loading screen, the main scene and a run, played through the example's scene; and the first ground strip's reset that a run's level starts from.</summary>
    [Collection("world")]
    public class RunTests
    {
        static bool Visible(string name) => World.Visible(name);

        /// <summary>A returning player (no first-play auto start) in the main scene's menu; seeded levels.</summary>
        static Gameplay Menu(bool tutorialDone = true, int seed = 8, bool online = false)
        {
            // The seed fixes level generation, and the tutorial flag defaults to done.
            World.ReturningPlayer(d => d.HasDoneTutorial = tutorialDone, seed);
            // Online is set before the scene loads, and an online world is then passed through
            // World.Checked.
            World.Online = online;
            SceneManager.LoadScene("MainGame_AfterLoad");
            Program.Frames(2);
            if (online) World.Checked();
            return Gameplay.Instance;
        }

        static Gameplay Play(bool tutorialDone = true, int seed = 8, bool online = false)
        {
            Gameplay gp = Menu(tutorialDone, seed, online);
            // The click must report success, so a hidden Play button fails the test here.
            Assert.Equal("clicked btnPlay", Program.Click("btnPlay"));
            return gp;
        }

        /// <summary>Runs frames until done, jumping as a player would when a car, hole, bomb or bonus is just ahead (and, with walls, when the horde is held up).</summary>
        static bool Until(Func<bool> done, int frames = 3000, bool jump = true, bool walls = false)
        {
            // Each pass plays either one frame or, when a jump is due, a press held for 13 frames,
            // so frames counts loop passes rather than exact frames.
            for (int i = 0; i < frames && !done(); i++)
            {
                var ahead = new List<BaseObject>();
                // All currently activated pooled objects are gathered on each pass.
                GameObjectPreloader.QueryAllActivated(ref ahead);
                // A jump is due only when the head is a player object that is not already jumping.
                // In addition, either walls are on and the horde is stuck, or a vehicle, hole,
                // bomb or bonus lies ahead with its x (a vehicle's reduced by its width over 240)
                // strictly between 0.5 and 1.1.
                if (jump && Gameplay.Instance.GetHeadZombie() is BasePlayerObject head && !head.isJumping
                    && (walls && Gameplay.Instance.stuckWeight > 0 || ahead.Any(o => (o is VehicleObject || o is HoleObject || o is BombObject || o is BonusObject)
                        && o.mapPos.x - (o is VehicleObject ? o.rectTransform.sizeDelta.x / 240 : 0) is > 0.5f and < 1.1f)))
                {
                    Program.Run(new[] { "press" });
                    Program.Frames(13);
                    Program.Run(new[] { "release" });
                }
                else Program.Frames(1);
            }
            // Checks done() again, so running out of passes reports false.
            return done();
        }

        [Fact]
        public void LoadingShowsItsProgressAndOpensTheMainSceneInItsMenu()
        {
            World.Fresh();
            LocalStatisticsTracker.Instance.Load();
            LocalStatisticsTracker.Instance.Save();
            SceneManager.LoadScene("Loading");
            // After one frame the loading text reads 80%. Thirty more frames reach the main scene,
            // idle in its menu, with a zero high score and a single zombie.
            Program.Frames(1);
            Assert.Contains("portrail_ProgressText: 80%", Program.Show());
            Program.Frames(30);
            Assert.Equal("MainGame_AfterLoad", SceneManager.GetActiveScene().name);
            Assert.False(Gameplay.Instance.IsPlaying);
            Assert.True(Visible("MainMenu"));
            Assert.Contains("m_txtHighScore: 0", Program.Show());
            Assert.Equal(1, Gameplay.Instance.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ARunEatsLosesItsHordeOffersTheSecondChanceKeepsTheResultAndCountsOneGame()
        {
            Gameplay gp = Menu();
            // Quest id 1 with a target of 3 counts games; the other slots are null.
            World.Data.activeQuests = new[] { new QuestDetail { id = 1, maxProcess = 3 }, null, null };
            Program.Click("btnPlay");
            Assert.True(gp.IsPlaying);
            int most = 0;
            // The largest horde seen is tracked until the second chance shows, by which time the
            // horde is gone.
            Assert.True(Until(() => { most = Math.Max(most, gp.CountZombie()); return Visible("Second_Chance"); }));
            Assert.True(most > 1);
            Assert.Equal(0, gp.CountZombie());
            Program.Frames(2);
            // Skipping ends the run. The result holds at least as many brains as the largest
            // horde, the same number is stored as the last highest, Result replaces InGame, and
            // the game quest counts one.
            Assert.Equal("clicked btnSkip", Program.Click("btnSkip"));
            var result = LocalPlayerProfile.Instance.gameResultData;
            Assert.True(result.HaveData);
            Assert.True(result.BrainCollected >= most);
            Assert.Equal(result.BrainCollected, LocalPlayerProfile.Instance.gameData.LastHighestBrain);
            Assert.True(Visible("Result"));
            Assert.False(Visible("InGame"));
            Assert.False(gp.IsPlaying);
            Assert.Equal(1, World.Data.activeQuests[0].process);
            // The result's OK runs Exit again on the cleared run, which plays no second game.
            Program.Click("btnResultOk");
            Assert.Equal(1, World.Data.activeQuests[0].process);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AConsumablePickedOnTheBuffScreenIsSpentOnTheRun()
        {
            Gameplay gp = Menu();
            // One consumable in slot 1 makes Play open the buff screen showing x1.
            World.Data.consumeObjects[1] = 1;
            Program.Click("btnPlay");
            Assert.True(Visible("Buff"));
            Assert.Contains("lblNum: x1", Program.Show());
            Assert.Equal("clicked btnBuff0", Program.Click("btnBuff0"));
            // Starting with the buff spends it (1 to 0), and the run begins with 2 zombies.
            Program.Click("btnPlayBuff");
            Assert.False(Visible("Buff"));
            Assert.True(gp.IsPlaying);
            Assert.Equal(0, World.Data.consumeObjects[1]);
            Assert.Equal(2, gp.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AnOrdinaryRunMeetsBonusesAtItsTunnelsBonusRate()
        {
            // With seed 7, an active bonus must appear within the default 3000 passes.
            Play(seed: 7);
            Assert.True(Until(() => { var all = new List<BaseObject>(); GameObjectPreloader.QueryAllActivated(ref all); return all.Any(o => o is BonusObject); }));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ABonusPickUpChangesTheControllerAndEndsOnTime()
        {
            Gameplay gp = Play(seed: 8);
            Program.Frames(10);
            // A Ninja bonus spawned on the head zombie's position is picked up within 2 frames.
            // Pickup swaps ZombieController for NinjaController and makes the head a NinjaObject.
            BonusObject bonus = gp.SpawnGameObject<BonusObject>();
            bonus.SetDropBonus(BonusType.Ninja);
            bonus.SetMapPos(gp.GetHeadZombie().mapPos);
            Program.Frames(2);
            Assert.Equal(BonusType.Ninja, gp.currentBonusType);
            Assert.True(GameObject.Find("NinjaController") != null && GameObject.Find("ZombieController") == null);
            Assert.IsType<NinjaObject>(gp.GetHeadZombie());
            // The bonus must end between 16.5 and 17.5 seconds of game time after pickup, within
            // 600 passes, and the head is a zombie again afterwards.
            float start = Time.time;
            Assert.True(Until(() => gp.currentBonusType == BonusType.None, 30 * 20));
            Assert.InRange(Time.time - start, 16.5f, 17.5f);
            Assert.IsType<ZombieObject>(gp.GetHeadZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ABombInFrontKillsAZombie()
        {
            Gameplay gp = Play();
            Program.Frames(10);
            int before = gp.CountZombie();
            // A bomb set 0.5 ahead of the head must cost exactly one zombie within 45 frames.
            BombObject bomb = gp.SpawnGameObject<BombObject>();
            bomb.Setup();
            bomb.SetMapPos(gp.GetHeadZombie().mapPos + new Vector2(0.5f, 0));
            Program.Frames(45);
            Assert.Equal(before - 1, gp.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AHelicopterOnTheHordeKillsAZombie()
        {
            Gameplay gp = Play();
            Program.Frames(10);
            int before = gp.CountZombie();
            MovingCar helicopter = gp.SpawnGameObject<MovingCar>();
            // A move area starting 1 ahead of the head, with the third argument true, must kill a
            // zombie within 150 frames while jumping is off.
            helicopter.SetMoveArea(gp.GetHeadZombie().mapPos + new Vector2(1, 0), new Vector2(2, 1), true);
            Assert.True(Until(() => gp.CountZombie() < before, 150, false));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AMovingCarDrivesAtSixTenthsOfTheRunSpeed()
        {
            Gameplay gp = Play();
            Program.Frames(10);
            MovingCar car = gp.SpawnGameObject<MovingCar>();
            // The car's area starts 1 ahead of and 3 above the head; 2 frames let it start before
            // its x is sampled.
            car.SetMoveArea(gp.GetHeadZombie().mapPos + new Vector2(1, 3), new Vector2(2, 1));
            Program.Frames(2);
            float x = car.mapPos.x, scrolled = gp.mapWeight;
            Program.Frames(10);
            // Over 10 frames, the car's map x must fall by the map's scroll plus 0.6 of the run
            // speed times 10/30, checked to two decimals. At speed 3 that second term is 0.6.
            Assert.Equal(x - (gp.mapWeight - scrolled) - 0.6f * gp.GetCurrenMoveXSpeed() * 10 / 30, car.mapPos.x, 2);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ATunnelTakesTheNextOwnedThemeAndAQuitAfterItStartsAgainAtTheFirstTunnel()
        {
            // Seed 2, theme 2 owned and the first four skill upgrades bought. Until also jumps at
            // walls so the horde reaches the first tunnel.
            World.ReturningPlayer(d => { d.ownThemes[2] = true; for (int j = 0; j < 4; j++) d.boughtSkillUpgrades[j] = true; }, 2);
            SceneManager.LoadScene("MainGame_AfterLoad");
            Program.Frames(2);
            Gameplay gp = Gameplay.Instance;
            Program.Click("btnPlay");
            Assert.True(Until(() => gp.realTunnelIdx == 1, walls: true));
            // Theme 1 is not owned: both the background and the ground tiles go on to theme 2.
            Assert.NotNull(GameObject.Find("Theme2(Clone)"));
            Assert.Equal(2, gp.CurrentThemeGroundTileIndex);
            // Quitting resets both the tunnel index and the zone to 0.
            Program.Run(new[] { "call", "Gameplay.OnQuit" });
            Assert.Equal(0, gp.realTunnelIdx);
            Assert.Equal(0, gp.zoneIdx);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheFirstRunPlaysTheTutorialToItsEndAndSavesIt()
        {
            // A first play runs for up to 5400 passes until the tutorial flag is set. The saved
            // file holding hasDoneTutorial must then store it as true.
            Gameplay gp = Play(false);
            Assert.True(Until(() => LocalPlayerProfile.Instance.gameData.HasDoneTutorial, 30 * 180));
            Assert.Contains("\"hasDoneTutorial\":true", System.IO.File.ReadAllText(System.IO.Directory.GetFiles(Host.DataPath, "*", System.IO.SearchOption.AllDirectories).First(f => System.IO.File.ReadAllText(f).Contains("hasDoneTutorial"))));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheSecondChanceRevivesOnceThenTheRunEnds()
        {
            // The rewarded ad needs the network check to have found a connection.
            Gameplay gp = Play(online: true);
            // Without jumping, the horde is lost. Continuing brings it back within 300 frames, and
            // the next loss goes straight to Result with no second offer.
            Assert.True(Until(() => Visible("Second_Chance"), 3000, false));
            Program.Frames(2);
            Program.Click("btnContinue");
            Assert.True(Until(() => gp.CountZombie() > 0, 300, false));
            Assert.False(Visible("Second_Chance"));
            Assert.True(Until(() => Visible("Result"), 3000, false));
            Assert.False(Visible("Second_Chance"));
            Assert.True(LocalPlayerProfile.Instance.gameResultData.HaveData);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ACameraShakeJittersAroundTheCameraAndOneRestartedEndsWhereItBegan()
        {
            // Starts an empty world with one main camera at (5, 3, -10); each of the three shake
            // kinds is played from the same shaker object.
            Host.Reset();
            var cam = new GameObject("camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            var at = new Vector3(5, 3, -10);
            cam.transform.position = at;
            var shaker = new GameObject("shaker");
            foreach (Action play in new Action[] { shaker.AddComponent<PeriodicShake>().PlayShake, shaker.AddComponent<PerlinShake>().PlayShake, shaker.AddComponent<RandomShake>().PlayShake })
            {
                // Three frames into a shake, the camera stays within 0.2 of its start. Playing
                // again restarts the shake, and 30 frames later the camera is back exactly at the
                // start.
                play();
                Program.Frames(3);
                Assert.True((cam.transform.position - at).magnitude < 0.2f);
                play();
                Program.Frames(30);
                Assert.Equal(at, cam.transform.position);
            }
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FirstGroundTilesStopScrollPutsTheStripBackAtItsStart()
        {
            // ResetScroll records the start (50, 10); after the strip is moved to (-30, 10),
            // StopScroll must put it back there.
            Host.Reset();
            var go = new GameObject("ground");
            var rt = go.AddComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(50, 10);
            var fgt = go.AddComponent<FirstGroundTiles>();
            fgt.ResetScroll();
            rt.anchoredPosition = new Vector2(-30, 10);
            fgt.StopScroll();
            Assert.Equal(new Vector2(50, 10), rt.anchoredPosition);
        }
    }
}
