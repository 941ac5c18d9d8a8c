/*
 * BaseData carries a version number and a changed flag that callers set and read through
 * SetChanged and IsChanged. CommonData extends it with the player's currencies, equipped birds,
 * theme choices, sound settings, daily gift and mission progress. Its constructor calls Reset,
 * which puts most scalar fields back to their starting values and stamps version 2. Reset leaves
 * every array field alone, so arrays stay null after construction until other code assigns them.
 * It also leaves brain, indexPreThemeSelect, goldBonusTimeLeft and currentGoldBonusStatus alone.
 */
using UnityEngine;
using Simple_Utility_Template;

public class BaseData
{
    public int version;
    /// <summary>
    /// Only SetChanged writes this flag, so it stays false until a caller marks the data.
    /// </summary>
    protected bool m_bHasChanged;
    public BaseData ()
    {

    }

    public bool IsChanged()
    {
        return m_bHasChanged;
    }

    public void SetChanged(bool b)
    {
        m_bHasChanged = b;
    }
}

public class CommonData : BaseData 
{
    #region Inventory usually need to store on server
    // Normal Currency
    public int potion = 0;
    public int nextPotionPercent = 0;
    public int lotterUnlockedBackground = 0;
    public int gold = 500;
    public int gem = 0;
    public int brain = 0;
    public int lastHighestBrain = 0;
    public int[] consumeObjects = null;
    public bool[] boughtSkillUpgrades = null;
    public bool[] ownedHats = null;
    public bool[] equippedHats = null;
    public int[] ownedEggs = null;        
    /// <summary>
    /// Both bird slots start at -1, and Reset puts them back to -1.
    /// </summary>
    public int equipedBird0 = -1;
    public int equipedBird1 = -1;
    public int indexCurrentThemeSelect = 0;
    public int indexPreThemeSelect = 0;
    public int currentBoost = 0;
    public int timeBoost = 0;
    public bool bgmStatus = true;
    public bool soundStatus = true;
    public bool[] ownedThemes = null;
    public bool[] selectThemes = null;
    public bool hasDoneTutorial;
    public float goldBonusTimeLeft;
    public int curDay;
    public int curDayMission;
    public int indexDailyGift = 0;
    public bool isRate;
    public int[] currentMission;
    public int[] currentProcess;
    public int[] maxProcess;
    public bool[] claimMission;    
    public bool claimBigReward = false;
    public int[] watchAdsTimeOfHat;
//global value
    public GoldBonusStatus currentGoldBonusStatus;



    #endregion
    public CommonData()
    {
        // Reset repeats the field initializers, so a new object and a reset object get the same
        // starting values.
        Reset();
    }

    public void Reset()
    {
        // Every reset stamps version 2, whatever version the object held before.
        this.version = 2;
        potion = 0;
        lotterUnlockedBackground = 0;
        nextPotionPercent = 0;
        gold = 500;
        gem = 0;
        equipedBird0 = -1;
        equipedBird1 = -1;
        indexCurrentThemeSelect = 0;
        currentBoost = 0;
        timeBoost = 0;
        hasDoneTutorial = false;
        lastHighestBrain = 0;
        bgmStatus = true;
        soundStatus = true;
        curDay = 0;
        curDayMission = 0;
        indexDailyGift = 0;
        claimBigReward = false;
        isRate = false;

    }
}
