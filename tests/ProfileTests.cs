// The player's profile: saved and read back, and the rules its callers rest on.
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class ProfileTests
    {
        /// <summary>
        /// Resets the host and points it at dir, or at a new temp directory. Passing the returned
        /// path back simulates a restart on the same saved data.
        /// </summary>
        static string Fresh(string dir = null)
        {
            Host.Reset();
            Host.DataPath = dir ?? Directory.CreateTempSubdirectory("profile-test").FullName;
            return Host.DataPath;
        }

        [Fact]
        public void QuestProgressIsSavedAndReadBack()
        {
            string dir = Fresh();
            var first = LocalPlayerProfile.Instance;
            first.gameData.activeQuests[1].process = 2;
            first.SaveCommonData();
            Fresh(dir);
            // After the restart the profile is a new instance, so the progress read back came from
            // disk.
            Assert.NotSame(first, LocalPlayerProfile.Instance);
            Assert.Equal(2, LocalPlayerProfile.Instance.gameData.activeQuests[1].process);
        }

        [Fact]
        public void EquippedBirdLevelFollowsItsEggsUpToItsMaxLevel()
        {
            Fresh();
            var d = LocalPlayerProfile.Instance.gameData;
            // For a bird with MaxLevel 3, the level is 0 while unequipped even with 2 eggs. Once
            // equipped it equals the egg count (2), and with 5 eggs it is capped at 3.
            int bird = DataConfigMrg.Instance.birdInfos.FindIndex(b => b.MaxLevel == 3);
            d.ownedEggs[bird] = 2;
            Assert.Equal(0, d.FilterEquipedBirdLevel(bird));
            d.equipedBird1 = bird;
            Assert.Equal(2, d.FilterEquipedBirdLevel(bird));
            d.ownedEggs[bird] = 5;
            Assert.Equal(3, d.FilterEquipedBirdLevel(bird));
        }
    }
}
