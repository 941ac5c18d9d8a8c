// The player's saved data as the screens see it: CommonData (wallet, inventory, settings) and
// IngameData (quests) joined. Each name callers use returns a reference to the one stored field.

public class UserData
{
    public CommonData commonData = new CommonData();
    public IngameData ingameData = new IngameData();

    public ref int gold => ref commonData.gold;
    public ref int gem => ref commonData.gem;
    public ref int potion => ref commonData.potion;
    public ref int brain => ref commonData.brain;
    public ref int nextPotionPercent => ref commonData.nextPotionPercent;
    public ref int lotterUnlockedBackground => ref commonData.lotterUnlockedBackground;
    public ref int[] consumeObjects => ref commonData.consumeObjects;
    public ref bool[] boughtSkillUpgrades => ref commonData.boughtSkillUpgrades;
    public ref bool[] ownedHats => ref commonData.ownedHats;
    public ref bool[] equippedHats => ref commonData.equippedHats;
    public ref int[] ownedEggs => ref commonData.ownedEggs;
    public ref int equipedBird0 => ref commonData.equipedBird0;
    public ref int equipedBird1 => ref commonData.equipedBird1;
    public ref int indexCurrentThemeSelect => ref commonData.indexCurrentThemeSelect;
    public ref bool[] ownThemes => ref commonData.ownedThemes;
    public ref bool HasDoneTutorial => ref commonData.hasDoneTutorial;
    public ref int LastHighestBrain => ref commonData.lastHighestBrain;
    public ref bool SoundStatus => ref commonData.soundStatus;
    public ref bool BGMStatus => ref commonData.bgmStatus;
    public ref int CurDay => ref commonData.curDay;
    public ref int IndexDailyGift => ref commonData.indexDailyGift;
    public ref int CurDayMission => ref commonData.curDayMission;
    public ref bool ClaimBigReward => ref commonData.claimBigReward;
    public ref int[] CurrentMission => ref commonData.currentMission;
    public ref int[] CurrentProcess => ref commonData.currentProcess;
    public ref int[] MaxProcess => ref commonData.maxProcess;
    public ref bool[] ClaimMission => ref commonData.claimMission;
    public ref bool IsRate => ref commonData.isRate;
    public ref int CurrentBoost => ref commonData.currentBoost;
    public ref int TimeBoost => ref commonData.timeBoost;
    public ref float GoldBonusTimeLeft => ref commonData.goldBonusTimeLeft;
    public ref GoldBonusStatus CurrentGoldBonusStatus => ref commonData.currentGoldBonusStatus;
    public ref QuestDetail[] activeQuests => ref ingameData.activeQuests;

    /// <summary>The level of an equipped bird: its egg count, up to its config's MaxLevel; 0 when not equipped.</summary>
    public int FilterEquipedBirdLevel(int birdId)
    {
        if (birdId < 0 || (birdId != equipedBird0 && birdId != equipedBird1)) return 0;
        return System.Math.Min(ownedEggs[birdId], DataConfigMrg.Instance.birdInfos[birdId].MaxLevel);
    }

    /// <summary>Index in DataConfigMrg.birdInfos of the owned egg of the highest kind (first of ties), -1 if none.</summary>
    public int GetBestOwnedEgg()
    {
        var birds = DataConfigMrg.Instance.birdInfos;
        int best = -1;
        for (int i = 0; i < birds.Count && i < ownedEggs.Length; i++)
            if (ownedEggs[i] > 0 && (best == -1 || birds[i].Kind > birds[best].Kind)) best = i;
        return best;
    }
}
