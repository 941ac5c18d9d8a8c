// The player's profile: loads the saved UserData on first use (or starts a new one sized from the
// config tables) and saves its two parts as JSON files under Application.persistentDataPath.
using System;
using System.IO;
using Newtonsoft.Json;
using SIS;
using UnityEngine;

public class LocalPlayerProfile : MonoBehaviour
{
    static LocalPlayerProfile s_instance;
    public UserData gameData = new UserData();
    public GameReultData gameResultData = new GameReultData();

    /// <summary>Created, kept across scene loads and loaded on first use, like the other managers.</summary>
    public static LocalPlayerProfile Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("LocalPlayerProfile");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<LocalPlayerProfile>();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    static string PathOf(string part) { return Path.Combine(Application.persistentDataPath, part + ".json"); }

    static T Read<T>(string part) where T : new()
    {
        string path = PathOf(part);
        return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
    }

    void Load()
    {
        gameData.commonData = Read<CommonData>("CommonData");
        gameData.ingameData = Read<IngameData>("IngameData");
        var cfg = DataConfigMrg.Instance;
        int consumes = 5;
        foreach (var o in cfg.marketObjectInfos) if (o.ObjectType == MarketObjectType.Consume) consumes = Math.Max(consumes, o.Slot + 1);
        foreach (var l in cfg.lotteInfos) if (l.PrizeType == LottePrizeType.Consume || l.PrizeType == LottePrizeType.ConsumeEX) consumes = Math.Max(consumes, l.Slot + 1);
        var groups = IAPManager.GetInstance().IAPs;
        int hats = groups.Find(g => g.name == "HATSHOP")?.items.Count ?? 0;
        var c = gameData.commonData;
        Fit(ref c.consumeObjects, consumes, 0);
        Fit(ref c.boughtSkillUpgrades, Math.Max(Math.Max(45, cfg.marketUpgradeInfos.Count), groups.Find(g => g.name == "UPGRADESHOP")?.items.Count ?? 0), false);
        Fit(ref c.ownedHats, hats, false);
        Fit(ref c.equippedHats, hats, false);
        Fit(ref c.watchAdsTimeOfHat, hats, 0);
        Fit(ref c.ownedThemes, Math.Max(6, groups.Find(g => g.name == "THEMESHOP")?.items.Count ?? 0), false);
        c.ownedThemes[0] = true;
        Fit(ref c.ownedEggs, cfg.birdInfos.Count, 0);
        Fit(ref c.currentMission, 3, -1);
        Fit(ref c.currentProcess, 3, -1);
        Fit(ref c.maxProcess, 3, -1);
        Fit(ref c.claimMission, 3, false);
        Fit(ref gameData.activeQuests, 3, null);
        if (!File.Exists(PathOf("IngameData"))) GenerateQuest();
    }

    /// <summary>Grows a missing or short array to n entries, new entries set to v.</summary>
    static void Fit<T>(ref T[] a, int n, T v)
    {
        int old = a == null ? 0 : a.Length;
        if (old >= n) return;
        Array.Resize(ref a, n);
        for (int i = old; i < n; i++) a[i] = v;
    }

    /// <summary>
    /// Writes the wallet/inventory/settings part. withIngame (the default) also writes the quests:
    /// QuestDetail.DoneQuest changes a quest and calls this with no argument, while the callers that
    /// change only settings, missions or currency pass false.
    /// </summary>
    public void SaveCommonData(bool withIngame = true)
    {
        Write("CommonData", gameData.commonData);
        if (withIngame) Write("IngameData", gameData.ingameData);
    }

    /// <summary>Writes the quests part; withCommon also writes the common part (QuestMgr passes false).</summary>
    public void SaveIngameData(bool withCommon)
    {
        Write("IngameData", gameData.ingameData);
        if (withCommon) Write("CommonData", gameData.commonData);
    }

    /// <summary>The menus' purchases that no caller saves are kept when the game is left.</summary>
    void OnApplicationPause(bool paused) { if (paused) SaveCommonData(); }
    void OnApplicationQuit() { SaveCommonData(); }

    static void Write(string part, object data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(part), JsonConvert.SerializeObject(data));
    }

    /// <summary>
    /// Fills each empty quest slot with a quest from the table that the player's potions unlock and
    /// that is not already active (daily mission rows, IdGroup -1, are not quests), at a random level below its MaxLevel, then saves the quests.
    /// </summary>
    public void GenerateQuest()
    {
        QuestDetail[] quests = gameData.activeQuests;
        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i] != null) continue;
            var pool = DataConfigMrg.Instance.questConfigs.FindAll(q => q.IdGroup >= 0 && q.PotionRequire <= gameData.potion && Array.FindIndex(quests, a => a != null && a.id == q.Id) < 0);
            if (pool.Count == 0) break;
            QuestInfo info = pool[UnityEngine.Random.Range(0, pool.Count)];
            quests[i] = QuestMgr.Instance.GenerateDetailQuest(info, UnityEngine.Random.Range(0, info.MaxLevel));
        }
        SaveIngameData(false);
    }
}
