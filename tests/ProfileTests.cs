// The player's profile: saved and read back, and the rules its callers rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class ProfileTests
    {
        static string Fresh(string dir = null)
        {
            Host.Reset();
            Host.DataPath = dir ?? Directory.CreateTempSubdirectory("profile-test").FullName;
            return Host.DataPath;
        }

        [Fact]
        public void ProfileIsSavedAndReadBack()
        {
            string dir = Fresh();
            var first = LocalPlayerProfile.Instance;
            first.gameData.gold = 1234;
            first.gameData.ownedHats[0] = true;
            first.gameData.activeQuests[1].process = 2;
            first.SaveCommonData();
            Fresh(dir);
            var data = LocalPlayerProfile.Instance.gameData;
            Assert.NotSame(first, LocalPlayerProfile.Instance);
            Assert.Equal(1234, data.gold);
            Assert.True(data.ownedHats[0]);
            Assert.Equal(2, data.activeQuests[1].process);
        }

        [Fact]
        public void NewProfileHasEveryArrayInRangeOfTheConfigTables()
        {
            Fresh();
            var d = LocalPlayerProfile.Instance.gameData;
            var cfg = DataConfigMrg.Instance;
            int hats = SIS.IAPManager.GetInstance().IAPs.Find(g => g.name == "HATSHOP").items.Count;
            Assert.Equal(500, d.gold);
            Assert.True(d.consumeObjects.Length >= 5 && cfg.marketObjectInfos.All(o => o.Slot < d.consumeObjects.Length));
            Assert.True(d.boughtSkillUpgrades.Length >= 45 && d.boughtSkillUpgrades.Length >= cfg.marketUpgradeInfos.Count);
            Assert.Equal(hats, d.ownedHats.Length);
            Assert.Equal(hats, d.equippedHats.Length);
            Assert.Equal(hats, d.commonData.watchAdsTimeOfHat.Length);
            Assert.True(d.ownThemes.Length >= 6 && d.ownThemes[0]);
            Assert.Equal(cfg.birdInfos.Count, d.ownedEggs.Length);
            Assert.Equal(new[] { -1, -1, -1 }, d.CurrentMission);
            Assert.Equal(3, d.ClaimMission.Length);
            Assert.Equal(3, d.activeQuests.Length);
            Assert.All(d.activeQuests, Assert.NotNull);
        }

        [Fact]
        public void EquippedBirdLevelFollowsItsEggsAndBestEggIsTheHighestKind()
        {
            Fresh();
            var d = LocalPlayerProfile.Instance.gameData;
            var birds = DataConfigMrg.Instance.birdInfos;
            int bird = birds.FindIndex(b => b.MaxLevel == 3);
            int top = birds.FindIndex(b => b.Kind == birds.Max(x => x.Kind));
            Assert.Equal(-1, d.GetBestOwnedEgg());
            d.ownedEggs[bird] = 2;
            Assert.Equal(0, d.FilterEquipedBirdLevel(bird));
            d.equipedBird1 = bird;
            Assert.Equal(2, d.FilterEquipedBirdLevel(bird));
            d.ownedEggs[bird] = 5;
            Assert.Equal(3, d.FilterEquipedBirdLevel(bird));
            Assert.Equal(bird, d.GetBestOwnedEgg());
            d.ownedEggs[top] = 1;
            Assert.Equal(birds[top].Kind, birds[d.GetBestOwnedEgg()].Kind);
        }

        [Fact]
        public void GenerateQuestFillsOnlyEmptySlots()
        {
            Fresh();
            var profile = LocalPlayerProfile.Instance;
            var kept = profile.gameData.activeQuests.ToArray();
            profile.gameData.activeQuests[1] = null;
            profile.GenerateQuest();
            Assert.Same(kept[0], profile.gameData.activeQuests[0]);
            Assert.Same(kept[2], profile.gameData.activeQuests[2]);
            Assert.NotNull(profile.gameData.activeQuests[1]);
        }
    }
}
