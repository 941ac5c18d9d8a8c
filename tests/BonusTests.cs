/*
 * Plays each bonus character's upgrade abilities in a live run of the main scene and checks what
 * they do to objects placed ahead of the horde. Bonus sets up a returning player's profile with
 * the group's upgrade flags, loads the scene, enters a run, checks the bonus level and drops the
 * bonus onto the head zombie. The spawning helpers then place bombs, vehicles and people at a
 * distance in x from the head. HitAhead steps frames until an object reacts and returns how far
 * ahead of the head it still is, so a positive margin shows an ability reaching past contact. All
 * of this reads Gameplay.Instance, so Bonus must run before any spawning helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The bonus characters' upgrade abilities (their prefabs' trigger objects), played in a run of the example's main scene.</summary>
    [Collection("world")]
    public class BonusTests
    {
        /// <summary>A run with the bonus group's upgrades bought up to level (the shop's saved flags), then the bonus picked up.</summary>
        static Gameplay Bonus(BonusType type, int level)
        {
            // Each bonus type owns four consecutive flags starting at (int)type * 4, and the loop
            // sets flags 0 through level inclusive. For Ninja at level 1, the flags at (int)Ninja
            // * 4 and (int)Ninja * 4 + 1 are set, and the assert below expects GetBonusLevel to
            // report 1.
            World.ReturningPlayer(d => { for (int j = 0; j <= level; j++) d.boughtSkillUpgrades[(int)type * 4 + j] = true; }, 11);
            SceneManager.LoadScene("MainGame_AfterLoad");
            Program.Frames(2);
            // The run is entered through Program.Run's call command naming
            // Gameplay.CheckBuffAndEnterGame, and ten frames are stepped before the head zombie is
            // read.
            Program.Run(new[] { "call", "Gameplay.CheckBuffAndEnterGame" });
            Program.Frames(10);
            Gameplay gp = Gameplay.Instance;
            // Checked before the pickup, so a wrong flag layout fails here rather than in an
            // ability check.
            Assert.Equal(level, gp.GetBonusLevel(type));
            BonusObject bonus = gp.SpawnGameObject<BonusObject>();
            bonus.SetDropBonus(type);
            // Placed right on the head zombie so the horde picks it up within the two frames that
            // follow.
            bonus.SetMapPos(gp.GetHeadZombie().mapPos);
            Program.Frames(2);
            Assert.Equal(type, gp.currentBonusType);
            return gp;
        }

        /// <summary>
        /// The reference for every offset: it is re-read on each use, so it follows the head as it
        /// moves.
        /// </summary>
        static float Head => Gameplay.Instance.GetHeadZombie().mapPos.x;
        static string Anim(BaseObject o) => o.skeletonAnimation.AnimationName;
        /// <summary>
        /// Steps one frame at a time for at most frames frames, stopping as soon as done holds. It
        /// returns done evaluated once more after the loop, so a condition met on the last stepped
        /// frame still counts; with frames 0 it only checks once.
        /// </summary>
        static bool Until(Func<bool> done, int frames = 300) { for (int i = 0; i < frames && !done(); i++) Program.Frames(1); return done(); }

        /// <summary>Runs frames until o is hit (by default: its animation leaves the idle one); how far ahead of the head it then is.</summary>
        static float HitAhead(BaseObject o, Func<bool> hit = null)
        {
            // The animation at call time is taken as the idle one, so HitAhead must be called
            // before the object reacts; otherwise the default check waits for a second change.
            string idle = Anim(o);
            Assert.True(Until(hit ?? (() => Anim(o) != idle)), o.name);
            // Positive when the object is still ahead at the moment it reacts: a bomb placed 5
            // ahead and hit when the head has come within 2 of it gives 2.
            return o.mapPos.x - Head;
        }

        static DiamondObject[] Coins()
        {
            var all = new List<BaseObject>();
            GameObjectPreloader.QueryAllActivated(ref all);
            return all.OfType<DiamondObject>().ToArray();
        }

        static BombObject Bomb(float ahead)
        {
            BombObject b = Gameplay.Instance.SpawnGameObject<BombObject>();
            b.Setup();
            b.SetMapPos(new Vector2(Head + ahead, 0));
            return b;
        }

        static VehicleObject Car(float ahead)
        {
            // The vehicle this spawns is the one the dust bin test flips and finds counted in
            // m_totalDustbin.
            VehicleObject v = Gameplay.Instance.SpawnVehicleObject(1);
            v.SetMapPos(new Vector2(Head + ahead, 0));
            v.Setup(0);
            return v;
        }

        static HumanObject Human(float ahead)
        {
            HumanObject h = Gameplay.Instance.SpawnGameObject<HumanObject>();
            h.Setup(0, new Vector2(Head + ahead, 0));
            return h;
        }

        [Fact]
        public void FromLevelOneTheNinjasRadarThrowsAShurikenThatBlowsUpABombAhead()
        {
            Gameplay gp = Bonus(BonusType.Ninja, 1);
            BombObject bomb = Bomb(5);
            // More than 1.5 ahead means the bomb was reached before the head got to it.
            Assert.True(HitAhead(bomb) > 1.5f);
            Assert.Equal("Explosion", Anim(bomb));
            Assert.Equal(1, gp.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheDragonsGhostEatsPeopleAndFromLevelOneItsBlowFreezesBombsAndSweepsMovingCars()
        {
            Gameplay gp = Bonus(BonusType.Dragon, 1);
            BombObject bomb = Bomb(5);
            HumanObject man = Human(9);
            MovingCar moving = gp.SpawnGameObject<MovingCar>();
            // The area starts 14 ahead with a size of 3 by 1, beyond the bomb at 5 and the person
            // at 9, so the three are met in that order.
            moving.SetMoveArea(new Vector2(Head + 14, 0), new Vector2(3, 1));
            var dragon = new HashSet<string>();
            // Records the head zombie's animation every frame, so the checks after the loop can
            // see which dragon animations played.
            void Seen(float dt) => dragon.Add(Anim(gp.GetHeadZombie()));
            // Removed in finally so the handler does not keep running into later tests when an
            // assertion throws.
            Host.OnFrame += Seen;
            try
            {
                Assert.True(HitAhead(bomb) > 1.5f);
                Assert.Equal("Bomb_Ghost", Anim(bomb));
                Assert.True(HitAhead(man) > 0.5f);
                Assert.Equal("Die_Ghost_1", Anim(man));
                // For the moving car, the hit is taken as its game object going inactive rather
                // than an animation change.
                Assert.True(HitAhead(moving, () => !moving.gameObject.activeSelf) > 1);
            }
            finally { Host.OnFrame -= Seen; }
            Assert.Contains("Level_24", dragon);
            Assert.Contains("Colide", dragon);
            Assert.Equal(2, gp.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheDragonFlipsADustBinAndItIsCountedOnce()
        {
            Gameplay gp = Bonus(BonusType.Dragon, 0);
            // A dust bin takes two hits: a second dragon joins.
            gp.SignalGainZombie(gp.GetHeadZombie().mapPos);
            VehicleObject bin = Car(3);
            Assert.True(Until(() => bin.IsFlipping));
            // The statistics are held in a non-public instance field, so they are read through
            // reflection; a renamed field makes GetField return null and this line throw.
            var statistics = (GameStatisticData)typeof(Gameplay).GetField("m_gameStatisticData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gp);
            // One dust bin, though two dragons hit it.
            Assert.Equal(1, statistics.m_totalDustbin);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThePeopleTheWaveSweepsAwayFollowIt()
        {
            Gameplay gp = Bonus(BonusType.Tsunami, 0);
            HumanObject man = Human(4);
            Assert.True(Until(() => Anim(man) == "Die_Tornado_1"));
            Program.Frames(10);
            // Compared by anchored UI position: within 1 unit of the head zombie ten frames after
            // being swept means the person moves with the wave.
            Assert.True(Vector2.Distance(gp.GetHeadZombie().rectTransform.anchoredPosition, man.rectTransform.anchoredPosition) < 1);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FromLevelThreeTheDragonsBlowFlipsCarsAhead()
        {
            Gameplay gp = Bonus(BonusType.Dragon, 3);
            VehicleObject car = Car(5);
            Assert.True(HitAhead(car, () => car.IsFlipping) > 1.5f);
            Assert.Equal(1, gp.CountZombie());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FromLevelOneTheGoldZsRadarTurnsBombsAndCarsAheadIntoGold()
        {
            Gameplay gp = Bonus(BonusType.GoldZ, 1);
            BombObject bomb = Bomb(5);
            VehicleObject car = Car(9);
            // A bomb turned into gold is taken as hit when its object goes inactive, and that must
            // happen more than 2 ahead.
            Assert.True(HitAhead(bomb, () => !bomb.gameObject.activeSelf) > 2);
            int coins = Coins().Length;
            Assert.True(coins >= 16);
            Assert.True(HitAhead(car, () => !car.gameObject.activeSelf) > 2);
            // The car adds coins on top of the count read after the bomb.
            Assert.True(Coins().Length > coins);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FromLevelOneTheRidersMagnetAbsorbsCoinsOutOfReach()
        {
            Gameplay gp = Bonus(BonusType.RiderZ, 1);
            // Gold group 1 placed 6 ahead holds seven coins, as checked next; the array is taken
            // once, so the later checks follow these same coins.
            gp.CreateGoldGroup(1, new Vector2(Head + 6, 0));
            DiamondObject[] coins = Coins();
            Assert.Equal(7, coins.Length);
            Assert.True(Until(() => coins.All(c => c.HasGone)));
            // Each coin was gone while more than 1 ahead of the head, so it was drawn in rather
            // than touched.
            Assert.All(coins, c => Assert.True(c.mapPos.x - Head > 1));
            Assert.Contains("m_goldCollectedText: 7", Program.Show());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheGiantsFlameBurnsWhatIsAheadAndFromLevelTwoReachesFurther()
        {
            Gameplay gp = Bonus(BonusType.GiantZ, 0);
            // The cast throws if the bonus did not make the head zombie a GiantZObject.
            var giant = (GiantZObject)gp.GetHeadZombie();
            int life = giant.life;
            BombObject bomb = Bomb(5);
            HumanObject man = Human(8);
            VehicleObject car = Car(12);
            // The upper bound of 3.5 is level 0's reach; the level 2 run below must pass it with
            // more than 4.
            Assert.InRange(HitAhead(bomb), 1.5f, 3.5f);
            Assert.Equal("Explosion", Anim(bomb));
            Assert.True(HitAhead(man) > 1.5f);
            // The person's first change is to Idle_Giantz_1, not yet its death, and the burned
            // bomb has not taken any of the giant's life.
            Assert.Equal("Idle_Giantz_1", Anim(man));
            Assert.Equal(life, giant.life);
            Assert.True(HitAhead(car, () => car.IsFlipping) > 1.5f);
            Assert.True(Until(() => Anim(man) == "Die_Giantz_1"));
            Assert.Empty(Host.Exceptions);

            // A fresh level 2 run replaces the level 0 one; its bomb at 7 must be reached beyond
            // the level 0 bound.
            Bonus(BonusType.GiantZ, 2);
            bomb = Bomb(7);
            Assert.True(HitAhead(bomb) > 4);
            Assert.Empty(Host.Exceptions);
        }
    }
}
