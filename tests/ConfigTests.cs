// The configuration tables: the shipped ones give what the game indexes, and the rules their parsing rests on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the shared "world" collection do not run in parallel with each other, which matters
    /// here because Host, its resources path and the DataConfigMrg singleton are shared.
    /// </summary>
    [Collection("world")]
    public class ConfigTests
    {
        /// <summary>A fresh DataConfigMrg read from a folder holding only these tables (name, text).</summary>
        static DataConfigMrg LoadTables(params string[] nameAndText)
        {
            // Reset comes first so the Instance read below is built anew from the temp folder and
            // not reused from an earlier test.
            Host.Reset();
            string dir = Directory.CreateTempSubdirectory("config-test").FullName, old = Host.ResourcesPath;
            // The arguments come in pairs, a table name and its CSV text, each written as
            // name.csv; an odd count runs past the end of the array.
            for (int i = 0; i < nameAndText.Length; i += 2)
                File.WriteAllText(Path.Combine(dir, nameAndText[i] + ".csv"), nameAndText[i + 1]);
            Host.ResourcesPath = dir;
            // The tables must be read while the Instance is first fetched, because the finally
            // puts the old path back as soon as it returns, even if loading throws.
            try { return DataConfigMrg.Instance; }
            finally { Host.ResourcesPath = old; }
        }

        [Fact]
        public void GameLoadsItsConfiguration()
        {
            Host.Reset();
            var cfg = DataConfigMrg.Instance;
            Assert.Equal(6, cfg.zoneParams.Count);
            Assert.All(Enum.GetValues<idQuest>(), id => Assert.NotNull(cfg.FindQuestById((int)id)));
            Assert.True(cfg.questConfigs.Count(q => q.PotionRequire <= 0 && q.IdGroup == 0) >= 3);
            // At least four upgrade entries for each bonus type, matching the four flags per type
            // that the bonus tests set.
            Assert.True(cfg.marketUpgradeInfos.Count > 44 && cfg.marketUpgradeInfos.Count >= (int)BonusType.MAX * 4);
            Assert.Equal(22, cfg.birdInfos.Count);
            Assert.All(cfg.birdInfos, b => Assert.Equal(3, b.MaxLevel));
            // The birds come already ordered by Kind.
            Assert.Equal(cfg.birdInfos.Select(b => b.Kind).OrderBy(k => k), cfg.birdInfos.Select(b => b.Kind));
            Assert.True((int)TypeBird.HealStar_bird < cfg.birdInfos.Count);
            Assert.Equal(MarketObjectType.Ticket, cfg.marketObjectInfos[0].ObjectType);
            for (int slot = 0; slot < 5; slot++)
                Assert.NotNull(cfg.GetMarketConsumeObject(slot));
            Assert.NotEmpty(cfg.marketCoinInfos);
            Assert.Contains(cfg.lotteInfos, l => l.PrizeType == LottePrizeType.Coin && l.Ratio > 0);
            // A tunnel number past the table gets the last row itself, the same object.
            Assert.Same(cfg.tunnelParams.Last(), cfg.GetTunnelParam(99));
            Assert.All(cfg.tunnelParams, t => Assert.InRange(t.MaxVehicleSize, t.MinVehicleSize, (int)VehicleType.TANK));
        }

        [Fact]
        public void BlankTunnelCellInheritsTheRowBefore()
        {
            // Row 1's blank CoinGroup copies row 0's 3, and row 2's blank NumVehicles copies row
            // 1's 2, giving 3,3,5 and 1,2,2.
            var t = LoadTables("config_tunnels", "Tunnel,CoinGroup,NumVehicles\n0,3,1\n1,,2\n2,5,\n").tunnelParams;
            Assert.Equal(new[] { 3, 3, 5 }, t.Select(p => p.CoinGroup));
            Assert.Equal(new[] { 1, 2, 2 }, t.Select(p => p.NumVehicles));
        }

        [Fact]
        public void QuestWithStatusZeroOrBlankIsDropped()
        {
            // Only MISSION_1 remains, with Id 1: status 0 and blank are dropped, and OTHER_4 is
            // dropped too despite status 1.
            var q = LoadTables("config_quests", "Id,Status\nMISSION_1,1\nMISSION_2,0\nMISSION_3,\nOTHER_4,1\n").questConfigs;
            Assert.Equal(new[] { 1 }, q.Select(i => i.Id));
        }

        [Fact]
        public void ConsecutiveBirdRowsBecomeLevels()
        {
            // A, A, B, A gives three birds: the first two A rows merge into one bird of two
            // levels, while the last A, after B, starts a new bird. The first bird's third
            // description slot is null. A blank Kind reads as Classic, and the merged row keeps
            // the first row's Super.
            var b = LoadTables("config_birds", "Name,Id,Kind,LevelDesc\nA,0,Super,a1\nA,0,,a2\nB,1,,b1\nA,0,,a3\n").birdInfos;
            Assert.Equal(new[] { 2, 1, 1 }, b.Select(i => i.MaxLevel));
            Assert.Equal(new[] { "a1", "a2", null }, b[0].LevelDesc);
            Assert.Equal(BirdKind.Super, b[0].Kind);
            Assert.Equal(BirdKind.Classic, b[1].Kind);
        }

        [Fact]
        public void UnknownMarketObjectTypeBecomesSkipMission()
        {
            // Ticket and Consume parse as named; Other falls back to SkipMission.
            var o = LoadTables("config_market_objects", "Id,ObjectType\n0,Ticket\n1,Consume\n2,Other\n").marketObjectInfos;
            Assert.Equal(new[] { MarketObjectType.Ticket, MarketObjectType.Consume, MarketObjectType.SkipMission }, o.Select(i => i.ObjectType));
        }

        [Fact]
        public void JsonDecimalsReadTheSameUnderACommaLocale()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so a culture-bound parse of "12.5"
            // would not give 12.5; the finally restores the culture for later tests.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var node = Newtonsoft.Json.Linq.JObject.Parse("{\"text\": \"12.5\", \"number\": 12.5}");
                Assert.Equal(12.5f, JsonHelper.GetFloat(node, "text"));
                Assert.Equal(12.5f, JsonHelper.GetFloat(node, "number"));
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }
    }
}
