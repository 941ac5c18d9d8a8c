/*
 * Runs an endless side-scrolling horde game on a UI canvas, where one map unit is 120 canvas
 * pixels. Start wires the bonus controllers and calls Reset and EnterGame to build the menu state.
 * PlayGame then starts a run, and Update calls OnGameStep every frame while IsPlaying and no bonus
 * animation is running. Each step simulates 2D physics by hand and lets the current controller
 * move the horde. It then shifts ("chops") every map object left by the leader's x so the leader
 * stays near x 0, and calls GenerateZoneMap to spawn the next chunk of the working LevelConfig, or
 * load the next tunnel, when the generated map runs short. Bonuses swap m_currentController
 * between slots of m_allControllers indexed by BonusType, and a death goes through EndGame, one
 * second-chance offer, then Exit and Reset.
 */
using System.Globalization;
using DG.Tweening;
using DoozyUI;
using Facebook.Unity;
using GameAnalyticsSDK;
using Gamelogic.Extensions;
using IRONSOURCE_PACKER;
using Simple_Utility_Template;
using SIS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Gameplay : MonoBehaviour
{
    public const bool MANUAL_PHYSIC = true;

    /// <summary>
    /// Cached by Instance on first access. Several methods call Instance instead of this, so the
    /// scene is expected to hold a single Gameplay.
    /// </summary>
    private static Gameplay s_instance;

    private const float BASE_SPEED = 3f;
    /// <summary>
    /// The horde speed is 3 plus DELTA_SPEED scaled by theme and tunnel progress, and
    /// MAX_DELTA_SPEED caps that added part. Before the motor offset, GetCurrenMoveXSpeed therefore
    /// stays at or below 3 + 6.5 = 9.5.
    /// </summary>
    private const float MAX_DELTA_SPEED = 6.5f;
    private const float DELTA_SPEED = 4.3f;
    /// <summary>
    /// Sets how fast the stuck offset unwinds in OnGameStep: each recovering step removes MaxChop *
    /// 1.8 / 3 of it.
    /// </summary>
    private const float DEPA_SPEED = 1.8f;
    public const float MAX_ZOMBIE_SPEED = 9.5f;

    [SerializeField] private List<ZombieObject> m_initZombieList = new List<ZombieObject>();
    [SerializeField] private Canvas m_mainCanvas;
    [SerializeField] private TextMeshProUGUI m_zombieCountText;

    [SerializeField] private Button m_playButton;
    [SerializeField] private RectTransform m_objectHolder;
    [SerializeField] private TextMeshProUGUI m_zoneNameText;
    [SerializeField] private TextMeshProUGUI m_brainCollectedText;
    [SerializeField] private TextMeshProUGUI m_goldCollectedText;
    [SerializeField] private TextMeshProUGUI m_timeText;

    /// <summary>
    /// Eleven slots indexed by (int)BonusType. Start fills slots 0, 1, 2, 3, 4, 5, 6, 8 and 10, so
    /// slots 7 and 9 stay null. OnGainBonus and RandomNextBonusType treat a null slot as a bonus
    /// with no controller.
    /// </summary>
    private BaseController[] m_allControllers;

    [SerializeField] private UFOObject m_ufoObject;
    [SerializeField] private GameObject m_starterItemsLayer;
    [SerializeField] private StarterItemEntry[] m_starterItems;
    /// <summary>
    /// One flag per starter item for the current run, set by OnUseComsumeObject. Index 1 doubles
    /// the first horde, 2 lengthens bonuses, 3 lowers the bomb hazard and 4 is read by
    /// RandomCoinCar.
    /// </summary>
    private bool[] m_markStarterItems;

    [SerializeField] private Text m_bonusAlertText;

    [SerializeField] private BirdObject[] m_birds;

    [SerializeField] private UIBonusEffectPanelController uiBonusEffect_landscape;
    [SerializeField] private UIBonusEffectPanelController uiBonusEffect_portrait;

    [SerializeField] private List<GameObject> Diamond_Group;
    [SerializeField] private List<FirstGroundTiles> firstGroundTiles;
    [SerializeField] private List<UIZoneData> zoneDataConfig;

    [SerializeField] private GameObject m_bubblePlus;
    [SerializeField] private GameObject m_bubbleMinus;

    [SerializeField] private TransitionObject m_transtionTheme;
    [SerializeField] private GameObject m_tutorialLandscape, m_tutorialPortrait ;

    [SerializeField] private GameObject m_warningIcon;
    [SerializeField] private UIShop uiShop;

    [SerializeField] private TextMeshProUGUI m_txtHighScore;
    [SerializeField] private GameObject btnPause;
    [SerializeField] private RectTransform panelOverlay;
    [SerializeField] private GameObject parentTheme;

    [SerializeField] private Button btnLeaderBoard;
    [SerializeField] private UILeaderBoardScrollViewAdapter scvLeaderBoard;
    private DebugLayer m_debugLayer;

    private LevelConfig m_workingLevelConfig = new LevelConfig(); // dont alloc memory every time need get level config. Reuse this instead
    /// <summary>
    /// Indices into DataConfigMrg zoneParams for the owned themes, or every index below
    /// TOTAL_THEMES when the debug layer asks for the full map. Entry 0 is the first zone, and
    /// later tunnels cycle through entries 1 to Count-1.
    /// </summary>
    private List<int> m_activeMaps = new List<int>();

    /// <summary>
    /// m_realPlayTime counts plain seconds for the timer text. m_relativePlayTime accumulates dt
    /// times the current speed, and its hundredths form the step counter whose per-frame change is
    /// passed to ProcessJump.
    /// </summary>
    private float m_realPlayTime;
    private float m_relativePlayTime;
    private int m_relativePlayTimeStep;
    private int m_lastPlayTimeStep;

    /// <summary>
    /// Highest consecutive bought upgrade per bonus type, from -1 (none bought) to 3. Reset and
    /// UpdateBonusLevel fill it from four upgrade slots per type, starting at type * 4.
    /// </summary>
    int[] m_bonusLevels = new int[11];

    private List<string> m_wearingHatId = new List<string>();
    private List<string> m_equippedHatId = new List<string>();


    /// <summary>
    /// m_mapWeight is the total distance chopped off so far, in map units. m_mapMaxView is how far
    /// map columns have been generated in the same units. firstOffsetX is the width of the starting
    /// ground tiles, so the view edge sits at m_mapMaxView - m_mapWeight + firstOffsetX.
    /// </summary>
    private float m_mapWeight;
    private float m_mapMaxView;
    private float firstOffsetX;

    private float m_lastZoneSize;
    /// <summary>
    /// Stuck tracking: m_totalStuckStep counts frames with no forward movement, and m_stuckWeight
    /// is how far the holder has slid left while the horde was blocked. m_centerX is the holder's
    /// resting x in pixels, and m_shakeY and m_shakeDuration drive the vertical screen shake.
    /// </summary>
    private int m_totalStuckStep;
    private float m_stuckWeight;
    private int m_centerX;
    private float m_shakeY;
    private float m_shakeDuration;
    private float m_beginStuckMapWeight;

    private List<SegmentObject> m_groundObject = new List<SegmentObject>();

    /// <summary>
    /// m_tunnelIdx counts tunnels whose map has been loaded and starts at -1. m_realTunnelIdx
    /// counts tunnels the player has reached, and it trails m_tunnelIdx while the next tunnel is
    /// already built ahead.
    /// </summary>
    private int m_tunnelIdx;
    private int m_realTunnelIdx;
    /// <summary>
    /// m_zoneIdx picks the entry of m_activeMaps for the loaded tunnel. m_levelSubStep is the
    /// number of heightmap columns already spawned from m_workingLevelConfig.
    /// </summary>
    private int m_zoneIdx;
    private int m_levelSubStep;

    /// <summary>
    /// -1 before the tutorial map exists, then steps 0 to 7 in order. Each step is advanced by the
    /// event that ends it: a gain, passing a car or hole, a car hit, a bonus, or the end of a
    /// bonus.
    /// </summary>
    private int m_tutorialStep;
    private bool m_flagTutorialDieInHole;
    private GameObject m_tutorialDieHole;
    private LTDescr m_warningDelayCall;

    private GameStatisticData m_gameStatisticData = new GameStatisticData();
    private bool m_bHasBuffCard;

    private int m_zoneStepIdx;

    private BaseController m_currentController;

    // stats
    private int m_brainCollected;
    private int m_goldCollected;

    private GameObject[] themes;

    public int TOTAL_THEMES = 6;

    private int currentThemeBackgroundIndex, currentThemeGroundTileIndex;

    private int increaseSpeedOffset;

    /// <summary>
    /// Counts completed gold-bonus ads in OnGainGoldBonus.
    /// </summary>
    private int prevPressGoldButtonIndx = -1;

    [SerializeField] private GroundTransition m_groundTransition;
    /// <summary>
    /// True while the next tunnel's objects are still preloading. GenerateZoneMap then keeps
    /// stretching the transition ground instead of spawning columns.
    /// </summary>
    private bool m_bIsZoneLoading = false;

    private Button[] goldBoostButton;



    private bool m_bTutorialMode = true;
    private bool m_hasJoinTutorialMode;


    /// <summary>
    /// Collect and spawn groups share one id space. m_processGroups[id] counts signals received,
    /// m_memberGroups[id] holds the group size, and m_objectsGroupId is the next id to hand out.
    /// </summary>
    private List<int> m_processGroups = new List<int>();
    private List<int> m_memberGroups = new List<int>();
    private int m_objectsGroupId;

    #region GAME_DATA_VAR

    /// <summary>
    /// Seconds of post-revive protection; OnGameStep counts it down only while the UFO is hidden.
    /// </summary>
    private float m_rebornBuffDuration;
    private bool m_bEnded;

    private bool m_bPausing;

    /// <summary>
    /// Set by GainBonusPauseObject during the bonus transform animation; Update skips OnGameStep
    /// while it is true.
    /// </summary>
    private bool m_bBusing;

    /// <summary>
    /// The clamped dt of the latest step, read by MaxChop, QuerryAndChop and FixObjectInGround.
    /// </summary>
    private float m_dtGameTime;

    /// <summary>
    /// Refilled from the preloader by QuerryAndChop and GainBonusPauseObject. OnGameStep and the
    /// ground checks iterate whatever the last refill found.
    /// </summary>
    private List<BaseObject> m_activeObjects = new List<BaseObject>();

    private BonusType m_currentBonusType;
    /// <summary>
    /// Seconds left on the active bonus; EnterGame sets it to -1 when no bonus is active.
    /// </summary>
    private float m_bonusDuration;

    /// <summary>
    /// The first death of a run shows the second-chance panel and sets this flag, and the next
    /// death goes straight to the result.
    /// </summary>
    private bool hasShowSecondChance;


    #endregion
    public static Gameplay Instance
    {
        get
        {
            // Searched for once, then reused; a destroyed instance compares equal to null in
            // Unity, so a new search is made after it.
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<Gameplay>();
            }
            return s_instance;
        }
    }

    public float CanvasScale
    {
        get { return m_mainCanvas.transform.localScale.x; }
    }

    public float GameUnitScaled
    {
        // One map unit in screen terms; with a canvas scale of 0.5 a unit is 60 pixels.
        get { return 120 * CanvasScale; }
    }

    public int relativePlayTimeStep
    {
        get { return m_relativePlayTimeStep; }
    }

    public float mapWeight
    {
        get { return m_mapWeight; }
    }

    public float stuckWeight
    {
        get { return m_stuckWeight; }
    }

    public int realTunnelIdx
    {
        get { return m_realTunnelIdx; }
    }

    public int zoneIdx
    {
        get { return m_zoneIdx; }
    }

    public bool HasBuffCard
    {
        get { return m_bHasBuffCard; }
    }

    // Use this for initialization
    void Awake()
    {
        // The overlay starts opaque and fades to transparent over half a second.
        panelOverlay.gameObject.SetActive(true);
        LeanTween.alpha(panelOverlay,0,0.5f);

        btnLeaderBoard.onClick.AddListener(ShowLeaderBoard);

        // When the SDK is not yet ready, InitCallback activates the app once initialization
        // finishes; otherwise activation happens here.
        if (!FB.IsInitialized)
            FB.Init(InitCallback);
        else FB.ActivateApp();
       
        GameAnalytics.Initialize();
    }
    private void InitCallback()
    {
        // Runs after FB.Init completes; the launch event is logged only when initialization
        // succeeded.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FB.LogAppEvent("Star Game");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    public bool isInRebornBuff
    {
        get
        {
            // Set to 2 seconds by OnReborn; FixObjectInGround uses it to push a sunk player back
            // up to y 0.
            return m_rebornBuffDuration > 0;
        }
    }

    private bool IsGodMode
    {
        get
        {
            // God mode exists only when a debug layer is attached.
            if (m_debugLayer != null)
            {
                return m_debugLayer.isGodMode;
            }
            return false;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Physics is stepped by hand in OnGameStep, so pausing, ending a run or a bonus animation
        // freezes bodies without touching Time.timeScale.
        Physics2D.autoSimulation = false;

        GameObjectPreloader.Fetch();
        IronSourceEventHandler.Instance.InitAds();
        IronSource.Agent.displayBanner();
        LocalStatisticsTracker.Instance.Load();
        LoadAllTheme();
        // Must run after LoadAllTheme, because the tagged theme objects are the clones it has just
        // created.
        themes = GameObject.FindGameObjectsWithTag("Theme");
        // Filled by BonusType index. Reset right below reads slot 0, so this has to come first.
        m_allControllers = new BaseController[11];
        m_allControllers[0] = GameObject.Find("ZombieController").GetComponent<ZombieController>();
        m_allControllers[3] = GameObject.Find("GiantZController").GetComponent<GiantZController>();
        m_allControllers[2] = GameObject.Find("NinjaController").GetComponent<NinjaController>();
        m_allControllers[5] = GameObject.Find("QuarterbackController").GetComponent<QuarterbackController>();
        m_allControllers[10] = GameObject.Find("RiderZController").GetComponent<RiderZController>();
        m_allControllers[1] = GameObject.Find("TsunamiController").GetComponent<TsunamiController>();
        m_allControllers[6] = GameObject.Find("BalloonController").GetComponent<BalloonController>();
        m_allControllers[4] = GameObject.Find("DragonController").GetComponent<DragonController>();
        m_allControllers[8] = GameObject.Find("GoldZController").GetComponent<GoldZController>();

        // Reset fills m_activeMaps and zeroes m_realTunnelIdx, which EnterGame needs to pick the
        // zone name.
        Reset();
        // With vSync off, the frame rate is capped at 30 by targetFrameRate alone.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;

        // The ground tiles and the background both start on the theme saved as selected.
        currentThemeBackgroundIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
        currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
        GetTheme();

        EnterGame();
    }
    public void LoadAllTheme()
    {
        // Every prefab under Resources/Theme is cloned into parentTheme at the origin; Unity
        // appends "(Clone)" to each name, which GetTheme relies on.
        UnityEngine.Object[] ob = Resources.LoadAll("Theme", typeof(GameObject)).ToArray();

        foreach (UnityEngine.Object o in ob)
        {
            GameObject go = Instantiate(o, parentTheme.transform)as GameObject;
            go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
    }
    public void GetTheme(bool resetTheme = false)
    {
        // A reset puts both theme indices back to the saved choice and rewinds the scrolling first
        // ground tiles.
        if (resetTheme)
        {
            currentThemeBackgroundIndex = currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
            foreach (FirstGroundTiles fgt in firstGroundTiles)
            {
                fgt.ResetScroll();
            }
        }
        // Activates just the clone named after the background index, e.g. index 2 matches
        // "Theme2(Clone)", and deactivates the rest.
        for (int i = 0; i < themes.Length; i++)
        {
            if (themes[i].name == "Theme" + currentThemeBackgroundIndex + "(Clone)")
            {
                themes[i].SetActive(true);
            }
            else
            {
                themes[i].SetActive(false);
            }
        }
    }
    void Reset()
    {
        // Restores menu state between runs. The tutorial is on until HasDoneTutorial is saved, and
        // step -1 makes GenerateZoneMap build tutorial step 0.
        m_hasJoinTutorialMode = m_bTutorialMode = !LocalPlayerProfile.Instance.gameData.HasDoneTutorial;
        m_tutorialStep = -1;

        m_bonusAlertText.gameObject.SetActive(false);
        m_birds[0].gameObject.SetActive(false);
        m_birds[1].gameObject.SetActive(false);
        m_brainCollected = 0;
        m_goldCollected = 0;


        // Each bonus level is the index of the last bought slot in an unbroken run from the first.
        // For example, bought flags true, true, false, true give level 1, because the first false
        // ends the scan.
        for (int i = 0; i < m_bonusLevels.Length; ++i)
        {
            int beginIdx = i * 4;
            int level = -1;
            for (int j = 0; j < 4; j++)
            {
                bool bought = false;
                MarketUpgradeInfo skillInfo = DataConfigMrg.Instance.marketUpgradeInfos[beginIdx + j];
                bought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[beginIdx + j];
                if(bought)
                {
                    level = j;
                }
                else
                {
                    break;
                }
            }
            m_bonusLevels[i] = level;
        }

        var zoneParams = DataConfigMrg.Instance.zoneParams;
        // Rebuilt from the saved theme ownership on every reset, so themes bought since the last
        // run join the rotation.
        m_activeMaps.Clear();
        var activeThemes = LocalPlayerProfile.Instance.gameData.ownThemes;
        Debug.Log(activeThemes.Length);
        for (int i = 0; i < activeThemes.Length; i++)
        {
            if (activeThemes[i])
            {
                m_activeMaps.Add(i);
            }
            else if (m_debugLayer != null && m_debugLayer.isFullMapActive)
            {
                if (i < this.TOTAL_THEMES)
                {
                    m_activeMaps.Add(i);
                }
            }
        }
       
        // m_tunnelIdx starts at -1 so the first tunnel load in GenerateZoneMap raises it to 0,
        // which selects the short first transition.
        m_zoneIdx = 0;
        m_tunnelIdx = -1;
        m_realTunnelIdx = 0;

        // Marking the run as ended makes IsPlaying false, which CreateInitZombie and QuerryAndChop
        // check.
        m_bEnded = true;
        m_bHasBuffCard = false;
        m_playButton.gameObject.SetActive(true);
        m_ufoObject.gameObject.SetActive(false);
        m_currentController = m_allControllers[0];

        // A fresh array clears all starter-item marks from the last run.
        m_markStarterItems = new bool[m_starterItems.Length];

        GetTheme(true);
    }

    public int GetBonusLevel(BonusType bonusType)
    {
        // The tutorial plays every bonus at level 2 regardless of purchases.
        if (m_bTutorialMode)
        {
            return 2;
        }
        return m_bonusLevels[(int)bonusType];
    }

    public void OnUseComsumeObject(int slot)
    {
        // Takes one item from the saved inventory and saves at once. The slot is then marked for
        // this run and its button disabled so it cannot be used twice; with a count of zero or
        // less, nothing changes.
        int consumeCount = LocalPlayerProfile.Instance.gameData.consumeObjects[slot];
        if (consumeCount <= 0)
        {
            return;
        }
        LocalPlayerProfile.Instance.gameData.consumeObjects[slot]--;
        LocalPlayerProfile.Instance.SaveCommonData();

        m_markStarterItems[slot] = true;
        m_starterItems[slot].button.interactable = false;
        m_starterItems[slot].Setup(slot);
    }

    void OnGUI()
    {
        // Debug-only overlay that shows the leader details collected in OnGameStep.
        if (m_debugLayer != null)
        {
            GUILayout.TextArea(m_lastLeaderInfo);
        }
    }
    #region Game_Control
    public bool IsPlaying
    {
        // A run is playing when it has neither ended nor been paused; the bonus animation flag is
        // checked separately in Update.
        get { return !m_bPausing && !m_bEnded; }
    }

    public void PlayGame()
    {
        // Starts a run from the state EnterGame prepared.
        MusicManager.instance.RunSoundIG();
        UIManager.ShowUiElement("InGame", "MontersRun");
        UIManager.HideUiElement("MainMenu", "MontersRun");

        BackBtnManager.instance.isEndGame = false;

        m_warningIcon.SetActive(false);
        // Zombies placed by AddToInitZombieList wait frozen; here they can move again, rotation
        // aside. With starter item 1 each one is also counted as a gain.
        foreach (ZombieObject z in m_initZombieList)
        {
            z.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            if (m_markStarterItems[1])
            {
                this.SignalGainZombie(z.mapPos);
            }
        }

        // firstOffsetX is the right edge of the farthest starting ground tile, converted from
        // pixels to map units. For example, a tile at x 600 with width 1320 gives 1920 / 120 = 16.
        float maxX = Single.MinValue;
        foreach (FirstGroundTiles fgt in firstGroundTiles)
        {
            fgt.StopScroll();
            RectTransform fgrt = fgt.GetComponent<RectTransform>();
            Vector2 fgrtPos = fgrt.anchoredPosition + fgrt.sizeDelta;
            if (fgrtPos.x > maxX)
            {
                maxX = fgrtPos.x;
            }
        }
        firstOffsetX = maxX / 120f;

        m_groundTransition.gameObject.SetActive(false);
        m_bIsZoneLoading = false;

        // Substep 0 and tunnel -1 make GenerateZoneMap treat this as the start of the first
        // tunnel; the reborn buff from an earlier run is cleared.
        m_levelSubStep = 0;
        m_tunnelIdx = -1;
        m_rebornBuffDuration = 0;

        m_workingLevelConfig.Clear();
        HideTransitionTheme();
        GenerateZoneMap(firstOffsetX);

        hasShowSecondChance = false;
        m_bEnded = false;
        m_bPausing = false;
        m_bBusing = false;
        // The run is now playing, so the time scale is forced back to 1.
        UpdateTimeScale();

        // init signal quest daily
        QuestMgr.Instance.SignalAction("use_consume", m_markStarterItems);
        // The daily-quest trackers get the used starter items and the civilian pack count at the
        // start of each run.
        QuestMgr.Instance.SignalAction("own_pack_civilians", LocalPlayerProfile.Instance.gameData.consumeObjects[0]);

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Round");
        FB.LogAppEvent("Start Round!");

        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.PLAYER_PLAY_GAME,System.DateTime.UtcNow,BonusType.None);

        LocalStatisticsTracker.Instance.sessionData.ResetSession();

        Debug.LogError(LocalStatisticsTracker.Instance.sessionData.InfoString());
        Debug.LogError(LocalStatisticsTracker.Instance.trackingData.dialyMissionData.InfoString());
    }

    private void EnterGame()
    {
        // Prepares the menu state for a new run. The object pools, spawn ids, groups, distance and
        // stuck counters are all cleared, the holder is placed, and the first horde is built. The
        // game is then left paused so Update runs no steps until PlayGame.
        m_hasJoinTutorialMode = m_bTutorialMode = !LocalPlayerProfile.Instance.gameData.HasDoneTutorial;
        m_tutorialStep = -1;
        HideAllTut();
       
        foreach (FirstGroundTiles fgt in firstGroundTiles)
        {
            fgt.ResetScroll();
        }
        var zoneParams = DataConfigMrg.Instance.zoneParams;
        // Needs m_activeMaps to hold at least m_realTunnelIdx + 1 entries, which Reset guarantees
        // when one theme is owned.
        ZoneParam zoneParam = zoneParams[m_activeMaps[m_realTunnelIdx]];
        m_zoneNameText.text = zoneParam.Name;

        m_gameStatisticData.Reset();
        m_playButton.gameObject.SetActive(false);
        m_ufoObject.gameObject.SetActive(false);

        // Clearing the preloader removes every map object of the last run before ids and groups
        // are reset.
        GameObjectPreloader.ClearAll();
        m_activeObjects.Clear();
        m_initZombieList.Clear();
        // Spawn ids restart per run, so the hole id reported to quests counts from the first hole
        // of this run.
        HumanObject.s_lastSpawnId = 0;
        VehicleObject.s_lastSpawnId = 0;
        HoleObject.s_lastSpawnId = 0;
       
        m_objectsGroupId = 0;
        m_processGroups.Clear();
        m_memberGroups.Clear();

        m_currentBonusType = BonusType.None;
        m_bonusDuration = -1f;

        // Distance, generated length and zone step go back to zero, so the first GenerateZoneMap
        // call starts at column 0.
        m_mapWeight = 0;
        m_mapMaxView = 0;
        m_zoneStepIdx = 0;

        m_groundTransition.gameObject.SetActive(false);
        m_bIsZoneLoading = false;


        m_relativePlayTime = 0;
        m_realPlayTime = 0;
        m_relativePlayTimeStep = 0;
        m_lastPlayTimeStep = 0;
        m_totalStuckStep = 0;
        m_stuckWeight = 0;
        // The holder rests at x -240 pixels, and OnGameStep moves it left of that by m_stuckWeight
        // * 120 while the horde is stuck.
        m_centerX = -240;
        m_beginStuckMapWeight = 0;

        m_shakeY = 0;
        m_shakeDuration = 0;

        // The pivot sits at the left edge, a quarter of the way up, so map x 0 lies at the
        // holder's left side.
        m_objectHolder.pivot = new Vector2(0f, 0.25f);
        m_objectHolder.anchoredPosition = new Vector2(m_centerX, m_shakeY);

        // Rebuilds the equipped hat ids before the horde is created.
        UpdateEquippedHats();

        if (LocalPlayerProfile.Instance.gameData.equipedBird0 == -1)
        {
            m_birds[0].gameObject.SetActive(false);
        }
        else
        {
            m_birds[0].Setup(LocalPlayerProfile.Instance.gameData.equipedBird0);
        }

        if (LocalPlayerProfile.Instance.gameData.equipedBird1 == -1)
        {
            m_birds[1].gameObject.SetActive(false);
        }
        else
        {
            m_birds[1].Setup(LocalPlayerProfile.Instance.gameData.equipedBird1);
        }

        // Each of the three callers runs Reset first, so m_bEnded is true here and
        // CreateInitZombie does not return early.
        CreateInitZombie();




        m_goldCollected = 0;
        m_goldCollectedText.text = string.Format("{0}", m_goldCollected);

        m_txtHighScore.text = LocalPlayerProfile.Instance.gameData.LastHighestBrain.ToString("N0", new CultureInfo("en-US"));


        // Paused with m_bEnded still true, so IsPlaying is false yet UpdateTimeScale keeps the
        // time scale at 1 and the menu keeps animating.
        m_bPausing = true;
        m_bBusing = false;
        UpdateTimeScale();
        /////FIRST TIME JOIN GAME CHECK
        int currentPlayYear = LocalStatisticsTracker.Instance.trackingData.playerData.lastPlayTime.Year;
        // When the play count is exactly 1 and the stored last play time falls in a different UTC
        // year from now, the run starts at once without the menu.
        if(LocalStatisticsTracker.Instance.trackingData.playerData.numberOfPlayTime == 1)
        {
            if(currentPlayYear != System.DateTime.UtcNow.Year)
            {
                PlayGame();
            }
        }
        /////FIRST TIME JOIN GAME CHECK
    }

    public bool OnReborn(int birdReborn = -1, bool bVisible = true)
    {

        // By default the UFO carries 2 plus the base horde level, e.g. level 1 gives 4.
        if (birdReborn == -1)
        {
            birdReborn = 1 + (m_bonusLevels[(int)(BonusType.None)] + 1);
        }
        // An active bonus is ended first, so the revive happens with the base controller.
        if (this.m_currentBonusType != BonusType.None)
        {
            OnEndBonus();
        }

        m_totalStuckStep = 0;

        // The accumulated stuck offset is applied to the map objects and to m_mapWeight, and the
        // holder goes back to its resting x below.
        QuerryAndChop(m_stuckWeight);
        if (m_tutorialStep == 2)
        {
            m_flagTutorialDieInHole = false;
        }

        // Two seconds of revive protection, counted down by OnGameStep once the UFO is gone.
        m_rebornBuffDuration = 2;
        m_mapWeight += m_stuckWeight;
        m_stuckWeight = 0;

        m_shakeDuration = 0;
        m_shakeY = 0;
        // Stops any shake and snaps the holder back to its resting position.
        m_objectHolder.anchoredPosition = new Vector2(m_centerX, m_shakeY);

        m_bEnded = false;
        // The UFO appears at map (-3, 2.5), behind the leader's x 0. While it is active,
        // OnGameStep does not end the run, and new chunks skip hazards if there is no head zombie.
        m_ufoObject.Setup(birdReborn, 1, bVisible);
        m_ufoObject.SetMapPos(new Vector2(-3, 2.5f));

        MakeSafeNextArea();
        return true;
    }

    /// <summary>
    /// Clears hazards from just behind the horde up to t = substep + 2 + 2 * speed; for example,
    /// substep 20 at speed 3 gives t = 28. Active bombs are exploded and active holes are covered
    /// with ground, and the placement list of the current level is edited so the columns still to
    /// spawn before t carry no hazards.
    /// </summary>
    public void MakeSafeNextArea()
    {
        // remove or replace holes and vehicle in next 4 x

        float t = m_levelSubStep + 2 + 2 * GetCurrenMoveXSpeed();

        // Every active bomb is detonated, whatever its position.
        List<BombObject> bombs = new List<BombObject>();
        GameObjectPreloader.QueryActivated(ref bombs);
        foreach (var i in bombs)
        {
            i.Explosion();
        }

        List<HoleObject> holes = new List<HoleObject>();
        GameObjectPreloader.QueryActivated(ref holes);
        foreach (var i in holes)
        {
            // Holes already spawned between x -5 and t get a ground buffer at y -4.8 with the same
            // size placed over them.
            if (i.mapPos.x < -5 || i.mapPos.x >= t)
            {
                continue;
            }

            GroundBufferObject ground = this.SpawnGameObject<GroundBufferObject>();
            ground.SetMapPos(new Vector2(i.mapPos.x, -4.8f));
            ground.SetSize(i.mapSize);
            ground.Setup();
            ground.GetTile();
        }

        // Entries with MapX at or past t are left unchanged. Edits before t take effect only for
        // entries not yet spawned, since spawned ones carry hasPlacedOnMap.
        foreach (var po in m_workingLevelConfig.PlacementObjects)
        {
            if (po.MapX >= t)
            {
                continue;
            }
            // Low floating platforms are removed. Holes become ground at height 0, and bombs,
            // races and vehicles become None so GenerateZoneMap spawns nothing for them.
            if (po.ObjectType == ObjectType.Ground && po.MapY < -1)
            {
                po.ObjectType = ObjectType.None;
            }
            else if (po.ObjectType == ObjectType.Bomb || po.ObjectType == ObjectType.CarRace || po.ObjectType == ObjectType.PlaneRace
                || po.ObjectType == ObjectType.Vehicle || po.ObjectType == ObjectType.Hole)
            {
                if (po.ObjectType == ObjectType.Hole)
                {
                    po.ObjectType = ObjectType.Ground;
                    po.MapY = 0;
                }
                else
                {
                    po.ObjectType = ObjectType.None;
                }
            }
        }
    }

    /// <summary>
    /// Picks the active hole whose center is closest to x 0, the leader's reference position after
    /// chopping. It returns null when no hole is active.
    /// </summary>
    private HoleObject FindKillerHole(Vector2 deathPos)
    {
        List<HoleObject> holes = new List<HoleObject>();
        GameObjectPreloader.QueryActivated(ref holes);

        // find nearest end on x
        float minCenterX = 0;
        int minSurfaceHoleId = -1;
        for (int i = 0; i < holes.Count; ++i)
        {
            // The center is mapPos plus half of mapSize. For example, a hole at x -1.5 with width
            // 2 has center x -0.5.
            Vector2 c = holes[i].mapPos + holes[i].mapSize / 2;
            if (minSurfaceHoleId == -1 || minCenterX > Mathf.Abs(c.x))
            {
                minSurfaceHoleId = i;
                minCenterX = Mathf.Abs(c.x);
            }
        }
        if (minSurfaceHoleId != -1)
        {
            return holes[minSurfaceHoleId];
        }
        return null;
    }

    private MilestoneObject FindHoldingTunnel()
    {
        List<MilestoneObject> milestones = new List<MilestoneObject>();
        for (int i = 0; i < milestones.Count; ++i)
        {
            if (milestones[i].mapPos.x < 0)
            {
                if (milestones[i].mapPos.x + milestones[i].mapSize.x > 0)
                {
                    return milestones[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Resets the starter-item marks for a new run and hides items the player has none of. If any
    /// item is in stock the Buff panel opens so the player can pick before PlayGame; otherwise the
    /// run starts right away.
    /// </summary>
    public void CheckBuffAndEnterGame()
    {
        m_bHasBuffCard = false;
        for (int i = 0; i < m_starterItems.Length; ++i)
        {
            m_markStarterItems[i] = false;
            int comCount = LocalPlayerProfile.Instance.gameData.consumeObjects[i];
            if (comCount <= 0)
            {
                m_starterItems[i].gameObject.SetActive(false);
            }
            else
            {
                m_bHasBuffCard = true;
            }
        }
        UIManager.HideUiElement("MainMenu", "MontersRun");

        // Registers the Buff panel with the back-button manager so the back button can close it.
        if (m_bHasBuffCard)
        {
            BackBtnManager.instance.AddView("Buff");
            UIManager.ShowUiElement("Buff", "MontersRun");
        }
        else
        {
            UIManager.ShowUiElement("InGame", "MontersRun");
            this.PlayGame();

        }
    }

    /// <summary>
    /// m_bEnded is set first so a repeated quit does nothing. Reset then clears the run's tunnel,
    /// zone and counters, as Exit does, and EnterGame rebuilds the menu state.
    /// </summary>
    public void OnQuit()
    {
        // The run is marked as ended first, so a repeated quit does nothing.
        if (m_bEnded)
        {
            return;
        }
        m_bEnded = true;

        Reset();
        EnterGame();
    }

    public void EndGame(bool bWin)
    {
        
        // In the tutorial a death revives at once, with a UFO argument of 1 before step 1, 2
        // during steps 1 and 2, and 4 from step 3 on.
        if (m_bTutorialMode)
        {
            if (m_tutorialStep < 1)
            {
                OnReborn(1);
            }
            else if (m_tutorialStep < 3)
            {
                OnReborn(2);
            }
            else
            {
                OnReborn(4);
            }
        }
        else
        {
            // God mode revives at once with a UFO argument of 1.
            if (IsGodMode)
            {
                OnReborn(1);
            }
            else
            {

                // The run is marked ended before any UI shows, so a second call in the same frame
                // returns here.
                if (m_bEnded)
                {
                    return;
                }
                m_bEnded = true;

                // A milestone with x between -16 and 0 counts as one the horde died just after
                // passing.
                List<MilestoneObject> milestones = new List<MilestoneObject>();
                GameObjectPreloader.QueryActivated(ref milestones);

                bool hitMilestone = false;
                foreach (MilestoneObject m in milestones)
                {
                    if (m.mapPos.x > -16)
                    {
                        if (m.mapPos.x < 0)
                        {
                            hitMilestone = true;
                        }
                    }
                }

                // Hole deaths report the nearest hole's spawn id plus one, so the first hole of a
                // run is reported as 1.
                if (m_gameStatisticData.m_lastDeathReason == DeathReason.Hole)
                {
                    HoleObject hole = FindKillerHole(Vector2.zero);
                    if (hole != null)
                    {
                        QuestMgr.Instance.SignalAction("all_in_hole", (hole.spawnId + 1), m_realTunnelIdx, hitMilestone);
                    }
                }
                else
                {
                    QuestMgr.Instance.SignalAction("all_death", m_gameStatisticData.m_lastDeathReason, m_realTunnelIdx, hitMilestone);
                }

              
                // The first death saves boosts, opens the second-chance panel and switches to the
                // timer music. The run stays ended until OnReborn clears m_bEnded.
                if (!hasShowSecondChance)
                {
                    hasShowSecondChance = true;
                    BoostControl.instance.SaveBoost();
                    UIManager.ShowUiElement("Second_Chance", "MontersRun");

                    //reset Sound
                    MusicManager.instance.StopSoundBonus();
                    MusicManager.instance.PlaySound(MusicManager.instance.timerMusic);
                }
                else
                {
                    // A second death in the run goes straight to the result screen through Exit.
                    MusicManager.instance.StopSoundBonus();
                    MusicManager.instance.RunSoundResult();
                    BackBtnManager.instance.AddView("Result");
                    Exit();
                }
                // m_bEnded is now true, so the time scale is set to 1 for the panels.
                UpdateTimeScale();

            }
        }
    }

    /// <summary>
    /// Finishes a run: adds the bird end bonus to the brain score, reports quest counters, and
    /// writes the result data. It then resets to menu state, saves boosts and statistics, and
    /// switches the panels to Result.
    /// </summary>
    public void Exit()
    {
        // The bonus from GetExtraEndGameBrain is added once, before the score is shown and stored.
        m_brainCollected += GetExtraEndGameBrain();
        m_brainCollectedText.text = string.Format("{0}", m_brainCollected);

        if (m_bonusLevels[3] >= 0) // 3: giant z
        {
            QuestMgr.Instance.SignalAction("upgrade_giantz_n_play");
        }
        if (m_bonusLevels[8] >= 0) // 8: gold z
        {
            QuestMgr.Instance.SignalAction("upgrade_goldz_n_play");
        }

        QuestMgr.Instance.SignalAction("tunnel_short_jump", m_gameStatisticData.m_tunnelShortJump);
        QuestMgr.Instance.SignalAction("game_jump", m_gameStatisticData.m_totalJump);
        QuestMgr.Instance.SignalAction("game_bonus", m_gameStatisticData.m_totalBonus);
        QuestMgr.Instance.SignalAction("game_coin", m_goldCollected);
        QuestMgr.Instance.SignalAction("tunnel_dustbin", m_gameStatisticData.m_tunnelDustbin);
        QuestMgr.Instance.SignalAction("game_dustbin", m_gameStatisticData.m_totalDustbin);
        // Once a run: the Exit that ResetGame makes comes after the statistics are cleared.
        if (m_gameStatisticData.m_lastDeathReason != DeathReason.Unknown)
        {
            QuestMgr.Instance.SignalAction("end_game", (int)m_mapWeight, m_brainCollected, Array.IndexOf(m_markStarterItems, true) >= 0);
            QuestMgr.Instance.SignalAction("game_brain", m_brainCollected);
        }
        // The result screen reads these values from the profile after Reset has cleared the run
        // counters.
        LocalPlayerProfile.Instance.gameResultData.HaveData = true;
        LocalPlayerProfile.Instance.gameResultData.BrainCollected = m_brainCollected;
        LocalPlayerProfile.Instance.gameResultData.GoldCollected = m_goldCollected;

        // Reset runs after the result data is stored, because it zeroes the brain and gold
        // counters.
        Reset();

        MissionManager.instance.CheckFinishAllMission();
        MissionManager.instance.CheckNotify();

        BoostControl.instance.SaveBoost();
        UIManager.ShowUiElement("Result", "MontersRun");
        UIManager.HideUiElement("Second_Chance", "MontersRun");
        UIManager.HideUiElement("InGame", "MontersRun");

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Round", LocalPlayerProfile.Instance.gameResultData.BrainCollected);
        FB.LogAppEvent("Complete Round", LocalPlayerProfile.Instance.gameResultData.BrainCollected);

        LocalStatisticsTracker.Instance.Save();


        Debug.LogError(LocalStatisticsTracker.Instance.sessionData.InfoString());
        Debug.LogError(LocalStatisticsTracker.Instance.trackingData.dialyMissionData.InfoString());

    }

    /// <summary>
    /// Abandons a run, as BackFromIGM does. Statistics and pools are cleared before Exit so Exit
    /// reports from emptied state, then EnterGame rebuilds the menu horde.
    /// </summary>
    public void ResetGame()
    {
        m_gameStatisticData.Reset();
        m_playButton.gameObject.SetActive(false);
        m_ufoObject.gameObject.SetActive(false);

        GameObjectPreloader.ClearAll();
        m_activeObjects.Clear();

        Exit();

        //Reset background tileColor for the newGame()
        currentThemeBackgroundIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;
        currentThemeGroundTileIndex = LocalPlayerProfile.Instance.gameData.indexCurrentThemeSelect;

        EnterGame();
    }
    #endregion

    /// <summary>
    /// The pool name is "VehicleObject_" plus skinIdx. GenerateZoneMap passes the vehicle id plus
    /// one, so id 4 spawns "VehicleObject_5"; null comes back when the pool has nothing under that
    /// name.
    /// </summary>
    public VehicleObject SpawnVehicleObject(int skinIdx)
    {
        var vo = GameObjectPreloader.SpawnGameObject("VehicleObject_" + skinIdx);
        if (vo != null)
        {
            vo.transform.SetParent(m_objectHolder.transform, false);
            return vo as VehicleObject;
        }
        return null;
        
    }

    #region Spawn_object
    /// <summary>
    /// Uses the type's full name as the pool key; types declared outside any namespace have a full
    /// name equal to the class name. Zombies and humans take a random skin, listed types take their
    /// single prefab, and any other type logs an error and returns null.
    /// </summary>
    public T SpawnGameObject<T>() where T : BaseObject
    {
        var typeName = typeof(T).FullName;

        BaseObject bo = null;
        switch (typeName)
        {
            case "ZombieObject":
            case "HumanObject":
                bo = GameObjectPreloader.SpawnGameObjectWithAnySkin(typeName);
                break;

            case "MovingCar":
            case "BombObject":
            case "DiamondObject":
            case "NinjaObject":
            case "DragonObject":
            case "QuarterbackObject":
            case "RiderZObject":
            case "TsunamiObject":
            case "BalloonObject":
            case "GoldZObject":
            case "BonusObject":
            case "GroundBufferObject":
            case "HoleObject":
            case "GroundObject":
            case "GiantZObject":
                bo = GameObjectPreloader.SpawnGameObject(typeName);
                break;

            default:
                Debug.LogErrorFormat("no have [{0}] in preloads resource", typeName);
                break;
        }

        if (bo != null)
        {
            bo.transform.SetParent(m_objectHolder.transform, false);

            // Objects that are not player objects start with their skeleton animation disabled and
            // animation culling on.
            bool isPlayerObject = typeof(BasePlayerObject).IsInstanceOfType(bo);
            if (!isPlayerObject )
            {
                if (bo.skeletonAnimation != null)
                {
                    bo.skeletonAnimation.enabled = false;
                    bo.ActiveAnimationCulling = true;
                }
            }
            return bo as T;
        }
        return null;
    }

    // create group posision object for collect object function
    #region Managed Money Spawn
    public void CreateGoldGroup(int groupType, Vector2 mapPos, int diamondGroupIndx = -1)
    {
        // Builds offsets relative to mapPos, spawns one diamond per offset, and registers the
        // diamonds as one collect group.
        List<Vector2> posInGroup = new List<Vector2>();
        // Type 0 is an L shape on a half-unit grid: a column at x 0 from y 1 to 2.5, then a row at
        // y 3 from x 0 to 2, nine diamonds in all.
        if (groupType == 0)
        {
            float gs = 1 / 2.0f;
            posInGroup.Add(new Vector2(0, 2 * gs));
            posInGroup.Add(new Vector2(0, 3 * gs));
            posInGroup.Add(new Vector2(0, 4 * gs));
            posInGroup.Add(new Vector2(0, 5 * gs));
            posInGroup.Add(new Vector2(0 * gs, 6 * gs));
            posInGroup.Add(new Vector2(1 * gs, 6 * gs));
            posInGroup.Add(new Vector2(2 * gs, 6 * gs));
            posInGroup.Add(new Vector2(3 * gs, 6 * gs));
            posInGroup.Add(new Vector2(4 * gs, 6 * gs));
        }
        else if (groupType == 1)
        {
            // Type 1 is a seven-diamond arc. At i = 0, xx is 0 and yy is 0.75, giving (0.5,
            // 1.125); at i = 3, xx is 0.5 and yy is 1, giving the top point (1.5, 1.5).
            for (int i = 0; i < 7; ++i)
            {
                float xx = i / 6.0f;
                float yy = 0.75f + 1 * (0.25f - (xx - 0.5f) * (xx - 0.5f));
                posInGroup.Add(new Vector2(0.5f + xx * 2, yy * 1.5f));
            }
        }
        else
        {
            // Other types copy a layout prefab, picked at random unless an index is given; a child
            // at local (240, 120) becomes offset (2, 1.5).
            if (diamondGroupIndx == -1)
            {
                diamondGroupIndx = GLRandom.Range(0, Diamond_Group.Count);
            }
            // The prefab instance serves only as a position template and is deactivated once its
            // children are read.
            GameObject go = CFX_SpawnSystem.GetNextObject(Diamond_Group[diamondGroupIndx]);
            int numOfChild = go.transform.childCount;
            float gs = 1 / 2.0f;
            for (int i = 0; i < numOfChild; ++i)
            {
                Vector3 gp = go.transform.GetChild(i).localPosition / 120;
                gp.y += gs;
                posInGroup.Add(gp);
            }
            go.SetActive(false);
        }
        // Every diamond of the group shares the id assigned below, so SignalGroup can tell when
        // all of them have been signalled.
        for (int i = 0; i < posInGroup.Count; ++i)
        {
            DiamondObject diamond = this.SpawnGameObject<DiamondObject>();
            diamond.InitAnim();
            diamond.groupId = m_objectsGroupId;
            diamond.HasGone = false;
            diamond.SetMapPos(mapPos + posInGroup[i]);
        }
        // A new group starts with zero signals and posInGroup.Count members.
        m_objectsGroupId++;
        m_processGroups.Add(0);
        m_memberGroups.Add(posInGroup.Count);
    }
    #endregion
    #endregion

    #region Map_Loading_Func
    /// <summary>
    /// Heightmaps for the tutorial, where -1 is a gap and 0 is flat ground. Step 2 gives 12 columns
    /// with the first two as a gap, step 6 gives 30 flat columns, and every other step gives 12
    /// flat columns.
    /// </summary>
    private List<int> GenerateTutorialMap()
    {
        List<int> heightMap = new List<int>();
        if (m_tutorialStep == 2)
        {
            ShowTut(2);
            for (int i = 0; i < 12; ++i)
            {
                heightMap.Add(i <= 1 ? -1 : 0);
            }
        }
        else if (m_tutorialStep == 6)
        {
            for (int i = 0; i < 30; ++i)
            {
                heightMap.Add(0);
            }
        }
        else
        {
            for (int i = 0; i < 12; ++i)
            {
                heightMap.Add(0);
            }
        }

        return heightMap;
    }

    /// <summary>
    /// Object layouts for each tutorial step: one human at step 0, a vehicle at steps 1 and 4, two
    /// humans at step 3 and a bonus at step 5. Step 6 has a tank, a plane, four bombs and two car
    /// races. Vehicle Count values are already ids here, since the tutorial skips the type-to-id
    /// step in LoadLevelMap.
    /// </summary>
    private List<PlacementObjectInfo> GenerateTutorialObjects()
    {
        List<PlacementObjectInfo> objectInfoList = new List<PlacementObjectInfo>();

        if (m_tutorialStep == 0)
        {
            PlacementObjectInfo info = new PlacementObjectInfo();
            info.ObjectType = ObjectType.Human;
            info.Count = 1;
            info.SizeX = 1;
            info.SizeY = 1;
            info.MapX = 0;
            info.MapY = 0;
            objectInfoList.Add(info);
        }
        else if (m_tutorialStep == 1 || m_tutorialStep == 4)
        {
            // Step 1 uses vehicle id 7 and step 4 id 3, and the zone size for each comes from
            // GameDefines.VEHICLE_ZONES at that id.
            PlacementObjectInfo info = new PlacementObjectInfo();
            info.ObjectType = ObjectType.Vehicle;
            info.Count = 3;
            if (m_tutorialStep == 1)
            {
                info.Count = 7;
            }
            info.SizeX = GameDefines.VEHICLE_ZONES[info.Count].x;
            info.SizeY = GameDefines.VEHICLE_ZONES[info.Count].y;
            info.MapX = 0;
            info.MapY = 0;
            objectInfoList.Add(info);
        }
        else if (m_tutorialStep == 3)
        {
            PlacementObjectInfo info = new PlacementObjectInfo();
            info.ObjectType = ObjectType.Human;
            info.Count = 2;
            info.SizeX = 2;
            info.SizeY = 1;
            info.MapX = 0;
            info.MapY = 0;
            objectInfoList.Add(info);
        }
        else if (m_tutorialStep == 5)
        {
            // bonus
            PlacementObjectInfo bonusInfo = new PlacementObjectInfo();
            bonusInfo.ObjectType = ObjectType.Bonus;
            bonusInfo.Count = (int)BonusType.GiantZ;
            bonusInfo.SizeX = 1;
            bonusInfo.SizeY = 1;
            bonusInfo.MapX = 0;
            bonusInfo.MapY = 1;
            objectInfoList.Add(bonusInfo);
        }
        else if (m_tutorialStep == 6)
        {
            // show vehicle
            PlacementObjectInfo info = new PlacementObjectInfo();
            info.ObjectType = ObjectType.Vehicle;
            info.Count = VehicleTypeToId(VehicleType.TANK);
            info.SizeX = GameDefines.VEHICLE_ZONES[info.Count].x;
            info.SizeY = GameDefines.VEHICLE_ZONES[info.Count].y;
            info.MapX = 2;
            info.MapY = 0;
            objectInfoList.Add(info);

            // show vehicle
            PlacementObjectInfo info2 = new PlacementObjectInfo();
            info2.ObjectType = ObjectType.Vehicle;
            info2.Count = VehicleTypeToId(VehicleType.AIR_PLANE);
            info2.SizeX = 10;
            info2.SizeY = 1;
            info2.MapX = 7;
            info2.MapY = 0;
            objectInfoList.Add(info2);

            // bomb
            PlacementObjectInfo bombInfo = new PlacementObjectInfo();
            bombInfo.ObjectType = ObjectType.Bomb;
            bombInfo.Count = 4;
            bombInfo.SizeX = 2;
            bombInfo.SizeY = 1;
            bombInfo.MapX = 10;
            bombInfo.MapY = 0;
            objectInfoList.Add(bombInfo);


            PlacementObjectInfo raceInfo = new PlacementObjectInfo();
            raceInfo.ObjectType = ObjectType.CarRace;
            raceInfo.Count = 1;
            raceInfo.SizeX = 10;
            raceInfo.SizeY = 1;
            // The first race starts at x (int)(10 + 7) = 17, and the second at 22.
            raceInfo.MapX = ((int)(10 + 10 * 0.7f));
            raceInfo.MapY = 0;
            objectInfoList.Add(raceInfo);

            PlacementObjectInfo raceInfo2 = new PlacementObjectInfo();
            raceInfo2.ObjectType = ObjectType.CarRace;
            raceInfo2.Count = 1;
            raceInfo2.SizeX = 10;
            raceInfo2.SizeY = 1;
            raceInfo2.MapX = 22;
            raceInfo2.MapY = 0;
            objectInfoList.Add(raceInfo2);
        }

        return objectInfoList;
    }

    /// <summary>
    /// Fills m_workingLevelConfig for tunnel m_tunnelIdx from a stored level, or from random
    /// generation when no file is found. Bonus and vehicle entries are then converted to concrete
    /// types, and ground and hole entries are added from the heightmap.
    /// </summary>
    private void LoadLevelMap()
    {
        // A debug map, when one is supplied, replaces the whole selection.
        if (m_debugLayer != null && m_debugLayer.LoadDebugMap(m_workingLevelConfig))
        {
            LoadGroundInfoFromHeightMap();
            return;
        }

        List<int> heightMap = null;

        // The gap width that generated platforms are spaced for, truncated to whole columns.
        int nextMoveX = (int)(GetNextMoveXSpeed());
        LevelConfig rawLevelConfig = null;

        ZoneParam zoneParam = DataConfigMrg.Instance.zoneParams[m_activeMaps[m_zoneIdx]];

        int tmpTunnel = m_tunnelIdx;

        // The tunnel index is scaled to the number of themes so that fewer active maps still reach
        // the harder level files. For example, tunnel 2 with 6 themes and 4 active maps gives 2 *
        // 6 / 3 = 4 in integer math.
        if (m_activeMaps.Count > 1)
        {
            tmpTunnel = m_tunnelIdx * TOTAL_THEMES / (m_activeMaps.Count - 1);
        }

        string key = tmpTunnel.ToString();
        var postFix = "a";

        // On any exception the error is logged and the editor paused; postFix stays "a" and key
        // keeps its current value.
        try
        {
            if (m_zoneIdx < zoneDataConfig.Count)
            {
                UIZoneData targetZoneData = zoneDataConfig[m_zoneIdx];

                UIZoneData.Tunnel_Config tunnelConfig = targetZoneData.tunnelConfig;

                // A tunnel beyond the configured keys falls back to the largest numeric key. Keys
                // that do not parse count as 0.
                if (!tunnelConfig.ContainsKey(key))
                {
                    var keyCount = tunnelConfig.Count;
                    var maxKey = int.MinValue;
                    var parsedResult = 0;

                    for (int i = 0; i < keyCount; i++)
                    {
                        Int32.TryParse(tunnelConfig.ElementAt(i).Key, out parsedResult);
                        if (parsedResult > maxKey)
                        {
                            maxKey = parsedResult;
                        }
                    }
                    key = maxKey.ToString();
                }

                // Each key lists level variants, and one postfix is drawn at random.
                var listPostfix = tunnelConfig[key].ToList();
                var postfixIdx = GLRandom.Range(0, listPostfix.Count);
                postFix = listPostfix[postfixIdx];
            }
        }
        catch
        {
            Debug.LogError("Loading Error");
            Debug.Break();
        }

        // The level key joins LEVEL_WORKING_DIR, the zone's id name, the tunnel key and the
        // postfix with underscores.
        string rawLevelKey = string.Format("{0}{1}_{2}_" + postFix, GameDefines.LEVEL_WORKING_DIR, zoneParam.GetIdName(), key);
        rawLevelConfig = DataConfigMrg.Instance.LoadRawLevelConfig(rawLevelKey);

        // A missing level falls back to a random heightmap and random objects for the scaled
        // tunnel.
        if (rawLevelConfig == null)
        {
            Debug.LogError("FILE NOT FOUND: " + rawLevelKey + " Do RANDOM");
            Debug.Break();
            heightMap = ZoneSpawnHelper.RandomZoneMap(zoneParam, 0, nextMoveX);
        }
        else
        {
            Debug.LogFormat("LoadRawLevelConfig {0}", rawLevelKey);
            heightMap = rawLevelConfig.GetHeightMap();
        }
        m_workingLevelConfig.SetHeightMap(heightMap);
        List<PlacementObjectInfo> placementObjectLayer = null;
        if (rawLevelConfig == null)
        {
            placementObjectLayer = ZoneSpawnHelper.RandomObjects(heightMap, tmpTunnel);
        }
        else
        {
            placementObjectLayer = rawLevelConfig.PlacementObjects;
        }
        // convert bonus level into bonus type
        for (int i = placementObjectLayer.Count - 1; i >= 0; --i)
        {
            if (placementObjectLayer[i].ObjectType == ObjectType.Bonus)
            {
                // For bonus entries, Count holds a percent chance. The entry stays when a roll
                // from 0 to 100 is at or below it; for example, Count 30 keeps 31 of the 101
                // possible rolls. Kept entries then get a random bonus type in Count.
                int randVal = GLRandom.Range(0, 101);
                if (randVal > (int)placementObjectLayer[i].Count)
                {
                    placementObjectLayer.RemoveAt(i);
                }
                else
                {
                    placementObjectLayer[i].Count = (int)RandomNextBonusType();
                }
            }
        }

        // convert vehicle type into idx
        for (int i = 0; i < placementObjectLayer.Count; ++i)
        {
            // For vehicle entries, Count holds a VehicleType, which is replaced by a pool id.
            if (placementObjectLayer[i].ObjectType == ObjectType.Vehicle)
            {
                VehicleType vType = (VehicleType)placementObjectLayer[i].Count;
                placementObjectLayer[i].Count = VehicleTypeToId(vType);
            }
        }

        m_workingLevelConfig.PlacementObjects = placementObjectLayer;
        LoadGroundInfoFromHeightMap();
    }

    /// <summary>
    /// Maps a vehicle type to a pool id: dust bins draw from Range(0, 2), cars from Range(2, 4),
    /// buses get 4, and tanks and planes draw from Range(5, 8). Any other type gives 0.
    /// </summary>
    private int VehicleTypeToId(VehicleType vehicleType)
    {
        int ret = 0;
        switch (vehicleType)
        {
            case VehicleType.DUST_BIN:
                ret = GLRandom.Range(0, 2);
                break;
            case VehicleType.CAR:
                ret = GLRandom.Range(2, 4);
                break;
            case VehicleType.BUS:
                ret = 4;
                break;
            case VehicleType.TANK:
            case VehicleType.AIR_PLANE:
                ret = GLRandom.Range(5, 8);
                break;
        }
        return ret;
    }

    /// <summary>
    /// Rebuilds the placement list with ground and hole entries taken from runs of equal height,
    /// then appends the existing objects after them.
    /// </summary>
    private void LoadGroundInfoFromHeightMap()
    {
        List<int> heightMap = m_workingLevelConfig.GetHeightMap();
        float nextMoveX = (int)(GetNextMoveXSpeed());
        List<PlacementObjectInfo> placementObjectLayer = m_workingLevelConfig.PlacementObjects;
        m_workingLevelConfig.PlacementObjects = new List<PlacementObjectInfo>();
        int len = heightMap.Count;
        // With heights [0,0,-1,-1,-1,1] and a gap width of 3, the loop makes ground at x 0 with
        // width 2, a hole at x 2 with width 3, and ground at x 5 with width 1 and height 1. The
        // gap run is not wider than 3, so it gets no platform.
        for (int i = 0; i < len; )
        {
            int h = heightMap[i];
            int j = i + 1;
            for (; j < heightMap.Count && heightMap[i] == heightMap[j]; ++j)
            {
            }
            int sizeX = j - i;
            if (h >= 0)
            {
                PlacementObjectInfo info = new PlacementObjectInfo();
                info.ObjectType = ObjectType.Ground;
                info.SizeX = sizeX;
                // The ground height in units is h * 1.2 + 1, so level 2 is 3.4 tall.
                info.SizeY = h * 1.2f - -1;
                info.Count = 1;
                info.MapX = i;
                info.MapY = h;
                m_workingLevelConfig.PlacementObjects.Add(info);
            }
            else
            {
                // A gap wider than one jump gets a landing platform one jump in, set 4 below the
                // height before the gap. j then skips past the platform: a 6-wide gap at x 4 with
                // gap width 3 puts the platform at x 7 and resumes at x 8.
                if (sizeX > nextMoveX)
                {
                    int platformWidth = 1;
                    if (nextMoveX > sizeX + 1)
                    {
                        platformWidth = GLRandom.Range(1, 3);
                    }
                    var last = 0;
                    if (i > 0)
                    {
                        last = heightMap[i - 1];
                    }
                    PlacementObjectInfo info = new PlacementObjectInfo();
                    info.ObjectType = ObjectType.Ground;
                    info.SizeX = platformWidth;
                    info.SizeY = 2.2f;
                    info.Count = 1;
                    info.MapX = (int)(i + nextMoveX);
                    info.MapY = -4 + last;
                    m_workingLevelConfig.PlacementObjects.Add(info);

                    j = (int)(i + nextMoveX + platformWidth);
                }
            }
            // A hole entry covers the whole gap run, added only at the run's first column; a run
            // resumed after a platform has -1 just before it, so it adds no second hole.
            if (h == -1)
            {
                if (i == 0 || heightMap[i - 1] != -1)
                {
                    PlacementObjectInfo info = new PlacementObjectInfo();
                    info.ObjectType = ObjectType.Hole;
                    info.SizeX = sizeX;
                    info.SizeY = 1;
                    info.Count = 1;
                    info.MapX = i;
                    info.MapY = -3;
                    m_workingLevelConfig.PlacementObjects.Add(info);
                }
            }
            i = j;
        }
        // Existing objects follow the terrain entries, so within one chunk ground is spawned
        // before what stands on it.
        for (int i = 0; i < placementObjectLayer.Count; ++i)
        {
            m_workingLevelConfig.PlacementObjects.Add(placementObjectLayer[i]);
        }
    }

    /// <summary>
    /// A config with sixteen flat columns at height 3.
    /// </summary>
    private LevelConfig GenerateTransitionGround()
    {
        LevelConfig lc = new LevelConfig();
        lc.Clear();
        lc.HeightMap = "3333333333333333";
        return lc;
    }

    private void PreloadZone()
    {
    }

    /// <summary>
    /// Polls every 0.01 seconds until the preloader reports all objects loaded, then runs the
    /// callback if one was given.
    /// </summary>
    private IEnumerator WaitPreloadFinish(Action cb)
    {
        while (!GameObjectPreloader.AllObjectsLoaded)
        {
            yield return new WaitForSeconds(0.01f);
        }
        if (cb != null)
        {
            cb.Invoke();
        }
    }

    // Must call early if use delay function
    private void GenerateZoneMap(float initDist)
    {
        // While the next tunnel is still loading, each call widens the transition ground by twice
        // the speed; for example, speed 5 adds 10 units. It then returns, so the horde keeps
        // running on ground until loading completes.
        if (m_bIsZoneLoading)
        {
            if (!GameObjectPreloader.AllObjectsLoaded)
            {
                // Stretching the transition also extends m_mapMaxView, which delays the next call
                // from OnGameStep.
                Debug.Log("expanding groundTransition");
                Vector2 gtMapSize = m_groundTransition.mapSize;
                int deltaX = (int)(GetCurrenMoveXSpeed() * 2);
                gtMapSize.x += deltaX;
                m_mapMaxView += deltaX;
                m_groundTransition.SetSize(gtMapSize);
                return;
            }
            m_bIsZoneLoading = false;
        }

        // Once the current level's columns are used up, a new tunnel is loaded and nothing is
        // spawned in this call.
        if (m_levelSubStep >= m_workingLevelConfig.HeightMap.Length)
        {
            if (!m_bTutorialMode)
            {
                m_tunnelIdx++;

                m_bIsZoneLoading = true;
                m_groundTransition.gameObject.SetActive(true);

                // The first tunnel gets a 1-unit transition and each later one a 16-unit
                // transition; it starts at the view edge initDist.
                float gtSize = m_tunnelIdx == 0 ? 1 : 16;
                m_mapMaxView += gtSize;
                m_groundTransition.SetMapPos(new Vector2(initDist, 0));
                m_groundTransition.SetSize(new Vector2(gtSize, 1));

                if (m_tunnelIdx > 0)
                {
                    // switching to next different map
                    if (m_activeMaps.Count > 1)
                    {
                        // Later tunnels cycle through active maps 1 to Count-1. With 4 maps,
                        // tunnel 1 uses map 1, tunnel 3 uses map 3 and tunnel 4 uses map 1 again.
                        m_zoneIdx = 1 + (m_tunnelIdx - 1) % (m_activeMaps.Count - 1);
                    }

                    m_transtionTheme.transform.SetParent(m_groundTransition.transform);
                    m_transtionTheme.rectTransform.anchoredPosition = Vector2.zero;
                    m_transtionTheme.gameObject.SetActive(true);

                    // lazy any thing until player start running
                    m_groundTransition.Setup();
                }
                else
                {
                    // first tunnel, sperate spawnning
                    m_groundTransition.GetTile();
                }

                m_workingLevelConfig.Clear();
                m_levelSubStep = 0;
                // The level loads after m_zoneIdx is set, because LoadLevelMap picks its zone from
                // it.
                LoadLevelMap();

                // Preloading starts for the new level, sized by the current horde;
                // m_bIsZoneLoading stays set until it finishes.
                GameObjectPreloader.PreloadLevel(m_workingLevelConfig, this.CountZombie());

            }
            else
            {
                // The tutorial rebuilds its short map each time it runs out, with contents taken
                // from the current tutorial step.
                m_bIsZoneLoading = false;
                m_workingLevelConfig.Clear();
                m_levelSubStep = 0;
                m_workingLevelConfig.SetHeightMap(GenerateTutorialMap());
                m_workingLevelConfig.PlacementObjects = GenerateTutorialObjects();
                LoadGroundInfoFromHeightMap();

                // Step -1 becomes 0 on the first build. Step 6 shows its hint for five seconds and
                // moves to step 7, which OnEndBonus finishes.
                if (m_tutorialStep == -1)
                {
                    m_tutorialStep = 0;
                }
                else if (m_tutorialStep == 6)
                {
                    ShowTut(6);
                    LeanTween.delayedCall(5, () =>
                    {
                        HideTut(6);
                    });
                    m_tutorialStep++;
                }
            }
            return;
        }

        // Shifts initDist so that column m_levelSubStep lands on the view edge. Column MapX then
        // spawns at initDist + MapX.
        initDist -= m_levelSubStep;
        List<int> heightMap = m_workingLevelConfig.GetHeightMap();

        int remainLen = heightMap.Count - m_levelSubStep;
        // Columns are spawned in chunks of up to 10, and the last chunk takes whatever remains.
        int subStepLen = Mathf.Min(10, remainLen);
        float unitSize = 1;
        
        List<PlacementObjectInfo> placementObjectLayer = m_workingLevelConfig.PlacementObjects;
        // While the UFO is out with no horde, bombs and moving cars or planes are left unspawned.
        bool ufoWithoutHorde = m_ufoObject.gameObject.activeSelf && GetHeadZombie() == null;
        for (int i = 0; i < placementObjectLayer.Count; ++i)
        {
            // The window includes both ends, so an entry on a chunk boundary falls in two windows;
            // hasPlacedOnMap keeps it from being spawned twice.
            if (placementObjectLayer[i].MapX < m_levelSubStep || placementObjectLayer[i].MapX > (m_levelSubStep + subStepLen))
            {
                // skip not load
                continue;
            }
            if (placementObjectLayer[i].hasPlacedOnMap)
            {
                continue;
            }
            var objectType = placementObjectLayer[i].ObjectType;
            var objectSize = new Vector2(placementObjectLayer[i].SizeX, placementObjectLayer[i].SizeY);
            var count = placementObjectLayer[i].Count;
            // Each height level is 1.2 map units tall.
            var objectMapPos = new Vector2(initDist + placementObjectLayer[i].MapX, placementObjectLayer[i].MapY * 1.2f);
            if (objectType == ObjectType.Ground)
            {
                // Ground at or above 0 is a normal ground object. Lower entries, the gap platforms
                // at -4 plus the height before the gap, become ground buffers.
                if (objectMapPos.y >= 0)
                {
                    GroundObject go = null;
                    go = this.SpawnGameObject<GroundObject>();

                    go.SetMapPos(objectMapPos);
                    go.SetSize(objectSize);
                    go.Setup();
                    go.GetTile();
                }
                else
                {
                    GroundBufferObject gb = this.SpawnGameObject<GroundBufferObject>();
                    gb.SetMapPos(objectMapPos);
                    gb.SetSize(objectSize);
                    gb.Setup();
                    gb.GetTile();
                }
            }
            else if (objectType == ObjectType.Hole)
            {
                HoleObject hole = this.SpawnGameObject<HoleObject>();
                hole.SetMapPos(objectMapPos);
                hole.SetSize(objectSize);
                hole.Setup();
            }
            else if (objectType == ObjectType.Human)
            {
                for (int j = 0; j < count; ++j)
                {
                    HumanObject hob = this.SpawnGameObject<HumanObject>();

                    float bobX = 0.5f;
                    // Humans are spread evenly across the entry. Three humans in a 4-wide entry
                    // stand at x 0.5, 2.0 and 3.5; a single human stands at 0.5.
                    if (count > 1)
                    {
                        bobX = 0.5f + (objectSize.x - 1) * j / (count - 1);
                    }
                    hob.Setup(m_objectsGroupId, objectMapPos + new Vector2(bobX, 0), false);
                }
                // Every human in the entry joins one new group.
                m_processGroups.Add(0);
                m_memberGroups.Add(count);
                m_objectsGroupId++;

               
                if (m_tutorialStep == 0)
                {
                    ShowTut(0);
                }
                else if (m_tutorialStep == 3)
                {
                    ShowTut(3);
                }
            }
            else if (objectType == ObjectType.Vehicle)
            {
                int skinId = count;
                // The pool name uses the id plus one.
                var vo = SpawnVehicleObject(skinId + 1);
           
                vo.SetMapPos(objectMapPos);
                vo.Setup(skinId);
            
                if (m_tutorialStep == 1)
                {
                    ShowTut(1);
                }
                else if (m_tutorialStep == 4)
                {
                    ShowTut(4);
                }
            }
            else if (objectType == ObjectType.Bomb)
            {
                if (ufoWithoutHorde)
                {
                    continue;
                }

                for (int j = 0; j < count; ++j)
                {
                    BombObject bo = this.SpawnGameObject<BombObject>();

                    float offsetPosX = 0.5f;
                    if (count > 1)
                    {
                        offsetPosX = 0.5f + (objectSize.x - 1) * j / (count - 1);
                    }

                    bo.Setup();
                    // Each bomb is placed at random at height 0 or 1 above its row.
                    bo.SetMapPos(objectMapPos + new Vector2(offsetPosX, GLRandom.Range(0, 2) == 0 ? 1 : 0));
                }
            }
            else if (objectType == ObjectType.CarRace)
            {
                if (ufoWithoutHorde)
                {
                    continue;
                }
                MovingCar carA = this.SpawnGameObject<MovingCar>();
                // The car starts at the right end of its area.
                objectMapPos.x += objectSize.x - 1;
                carA.SetMoveArea(objectMapPos, objectSize);
            }
            else if (objectType == ObjectType.PlaneRace)
            {
                if (ufoWithoutHorde)
                {
                    continue;
                }
                MovingCar plane = this.SpawnGameObject<MovingCar>();
                objectMapPos.x += objectSize.x - 1;
                // Planes travel one unit higher than cars and use the same movement setup with its
                // extra flag set.
                objectMapPos.y += 1;
                plane.SetMoveArea(objectMapPos, objectSize, true);
            }
            else if (objectType == ObjectType.Diamond)
            {
                // A diamond entry becomes a prefab-layout gold group, half a unit in from its
                // column.
                objectMapPos.x += 0.5f;
                CreateGoldGroup(3, objectMapPos);
            }
            else if (objectType == ObjectType.Bonus)
            {
                objectMapPos.x += 0.5f;
                objectMapPos.y += 0.75f;
                // The bonus floats half a unit right and 0.75 up from its column, and Count holds
                // the BonusType chosen in LoadLevelMap.
                BonusObject bo = this.SpawnGameObject<BonusObject>();
                bo.SetDropBonus((BonusType)count);
                bo.SetMapPos(objectMapPos);

                if (m_tutorialStep == 5)
                {
                    ShowTut(5);
                }
            }
            placementObjectLayer[i].hasPlacedOnMap = true;
        }
        // m_mapMaxView grows by the chunk width, so the next call from OnGameStep comes ten units
        // later.
        m_levelSubStep += subStepLen;
        m_lastZoneSize = unitSize * subStepLen;
        m_mapMaxView += unitSize * subStepLen;
    }
    #endregion

    #region Input_Detector
    /// <summary>
    /// Returns true on the signal that completes the group; for example, the ninth of nine
    /// diamonds. Signals past that count return false.
    /// </summary>
    public bool SignalGroup(int groupId)
    {
        m_processGroups[groupId]++;
        return m_processGroups[groupId] == m_memberGroups[groupId];
    }
    public int GroupMember(int groupId)
    {
        return m_memberGroups[groupId];
    }
    /// <summary>
    /// Starts a jump on the current controller.
    /// </summary>
    public void OnTapDown(int touchId, Vector2 toughPos)
    {

        // Taps over the pause button are ignored; the check reads Input.mousePosition rather than
        // toughPos.
        Boolean onPauseButton = RectTransformUtility.RectangleContainsScreenPoint(btnPause.GetComponent<RectTransform>(), Input.mousePosition);
        if (onPauseButton)
        {
            return;
        }
        m_currentController.SignalJump();
    }

    public void OnTapUp(int touchId)
    {
        m_currentController.ReleaseJump();
    }

    public void OnTapMove(int touchId, Vector2 toughPos)
    {
    }
    #endregion

    // theme / 12
    private float themeFactor { get { return TOTAL_THEMES / 12.0f; } }

    /// <summary>
    /// Horde speed for the reached tunnel: 3 + min(6.5, 4.3 * 0.5 * realTunnel / (Count - 1)), plus
    /// the motor offset. For example, tunnel 3 with 4 maps gives 3 + 2.15 = 5.15, or 7.15 with the
    /// motor. With one map the division is dropped, and the tutorial stays at 3.
    /// </summary>
    public float GetCurrenMoveXSpeed()
    {
        if (m_bTutorialMode)
        {
            return 3;
        }
        float speed = 3;
        if (m_realTunnelIdx > 0)
        {
            if (m_activeMaps.Count > 1)
            {
                speed = 3 + Mathf.Min(MAX_DELTA_SPEED
                    , DELTA_SPEED * themeFactor * m_realTunnelIdx / (m_activeMaps.Count - 1));
            }
            else
            {
                speed = 3 + Mathf.Min(MAX_DELTA_SPEED
                    , DELTA_SPEED * themeFactor * m_realTunnelIdx);
            }

            // The motor offset applies only after the first tunnel, since it sits inside this
            // branch.
            speed += increaseSpeedOffset;
        }
        return speed;
    }

    /// <summary>
    /// The same formula as GetCurrenMoveXSpeed, taken from the loaded tunnel and without the motor
    /// offset. LoadLevelMap and the ground builder use it to size gaps and platforms for the speed
    /// the horde will have.
    /// </summary>
    public float GetNextMoveXSpeed()
    {
        if (m_bTutorialMode)
        {
            return 3;
        }

        float speed = 3f;
        if (m_tunnelIdx > 0)
        {
            if (m_activeMaps.Count > 1)
            {
                speed = 3 + Mathf.Min(MAX_DELTA_SPEED
                , DELTA_SPEED * themeFactor * m_tunnelIdx / (m_activeMaps.Count - 1));
            }
            else
            {
                speed = 3 + Mathf.Min(MAX_DELTA_SPEED
                    , DELTA_SPEED * themeFactor * m_tunnelIdx);
            }
        }
        return speed;
    }

    /// <summary>
    /// Twice the distance covered in the last step. At dt 1/30 and speed 3, that is 0.2 units.
    /// </summary>
    public float MaxChop
    {
        get
        {
            return m_dtGameTime * GetCurrenMoveXSpeed() * 2.0f;
        }
    }

    public BasePlayerObject GetHeadZombie()
    {
        return m_currentController.GetHeadZombie();
    }

    public int CountZombie()
    {
        return m_currentController.CountZombie();
    }

    public int GetZomForce(BasePlayerObject zom)
    {
        return m_currentController.GetZomForce(zom);
    }

    /// <summary>
    /// Adds a zombie to the current horde, shows a plus bubble at the pixel position and counts one
    /// brain.
    /// </summary>
    public void SignalGainZombie(Vector2 mapPos)
    {
        m_currentController.SignalGainZombie(mapPos);
        ShowPlusZombieBuble(mapPos * 120);
        m_brainCollected += 1;
        m_brainCollectedText.text = string.Format("{0}", m_brainCollected);
        // The first gain ends tutorial step 0. At step 3 the hint closes once the horde reaches
        // four zombies.
        if (m_bTutorialMode)
        {
            if (m_tutorialStep == 0)
            {
                HideTut(0);
                m_tutorialStep = 1;
            }
            else if (m_tutorialStep == 3)
            {
                if (this.CountZombie() >= 4)
                {
                    HideTut(3);
                    m_tutorialStep = 4;
                }
            }
        }
    }

    /// <summary>
    /// Records a death for quests and statistics, then removes the zombie from the current
    /// controller.
    /// </summary>
    public void SignalKillZombie(BasePlayerObject zomObject, DeathReason reason)
    {

        if (reason == DeathReason.Bomb)
        {
            QuestMgr.Instance.SignalAction("explore_bomb", m_zoneIdx);
        }

        else if (reason == DeathReason.Hole)
        {
            // The death position is passed, but the hole is chosen by distance from x 0.
            HoleObject killerHole = FindKillerHole(zomObject.mapPos);
            if (killerHole != null)
            {
                if (m_bTutorialMode)
                {
                    if (m_tutorialStep == 2)
                    {
                        m_flagTutorialDieInHole = true;
                        m_tutorialDieHole = killerHole.gameObject;
                    }
                }
                // The hole's spawn id is passed through the statistics object before the
                // jump_in_hole quest signal.
                int holeId = m_gameStatisticData.SignalZomInHole(killerHole.spawnId);
                QuestMgr.Instance.SignalAction("jump_in_hole", holeId, m_zoneIdx);
            }
        }

        // Any death clears the no-death streak that IncreaseSpeed reports at the end of a tunnel.
        // The last reason is kept for EndGame.
        m_gameStatisticData.m_noneZombieDie = true;
        m_gameStatisticData.m_lastDeathReason = reason;
        ShowMinusZombieBubble(zomObject.mapPos * 120);
        m_currentController.SignalKillZombie(zomObject);
        if (zomObject.GetComponent<ZombieObject>() != null)
        {
            // The hat id of a lost zombie is removed from the worn list.
            Instance.WearingHatId.Remove(zomObject.GetComponent<ZombieObject>().WearingHatId);
        }
    }
    #region ScrollingLayer
    void OnGameStep()
    {
        // A frame shorter than 10 ms is skipped entirely, and nothing advances.
        float dt = Time.deltaTime;
        if (dt < 0.01f)
        {
            return;
        }

        // Long frames are cut to half a second, so one hitch cannot throw objects through the
        // ground.
        if (dt > 0.5f)
        {
            dt = 0.5f; // protect spike
        }
        m_dtGameTime = dt;

        // Physics runs first, then each active object, the UFO, the transition ground and the
        // controller, all with the same dt.
        Physics2D.Simulate(dt);
        foreach (BaseObject o in m_activeObjects)
        {
            o.OnGameStep(dt);
        }
        if (m_ufoObject.gameObject.activeSelf)
        {
            m_ufoObject.OnGameStep(dt);
        }
        if (m_groundTransition.gameObject.activeSelf)
        {
            m_groundTransition.OnGameStep(dt);
        }
        // move zombie to right place
        if (m_currentController != null)
        {
            m_currentController.OnGameStep(dt);
        }

        float maxChop = Instance.MaxChop;
        m_currentController.ChopX(dt);

        float toMoveWeight = 0;
        // The world scrolls by the leader's x so the leader returns to x 0. Without a leader, a
        // visible UFO past x 0 sets the scroll; otherwise nothing scrolls.
        BasePlayerObject leader = m_currentController.GetHeadZombie();

        if (leader != null)
        {
            toMoveWeight = leader.mapPos.x;

            m_lastLeaderInfo = leader.gameObject.name;
            m_lastLeaderInfo += string.Format("\nmapPos: {0}", leader.mapPos);
            m_lastLeaderInfo += string.Format("\nisJumping: {0}", leader.isJumping);
            m_lastLeaderInfo += string.Format("\nvelocity: {0}", leader.rigidbody2D.velocity);
        }
        else if (m_ufoObject.gameObject.activeSelf)
        {
            if (m_ufoObject.mapPos.x > 0)
            {
                toMoveWeight = m_ufoObject.mapPos.x;
            }
        }
        // The world does not scroll backwards.
        if (toMoveWeight < 0)
        {
            toMoveWeight = 0;
        }

        // The horde counts as held back when no UFO is out and the leader barely moved this step.
        bool shortLeftBehind = !m_ufoObject.gameObject.activeSelf && toMoveWeight < 0.001f * dt;
        // After five held frames, the holder slides left by a quarter of MaxChop per step so the
        // view keeps moving. For example, MaxChop 0.2 adds 0.05 units, 6 pixels.
        if (m_totalStuckStep >= 5)
        {
            float incStuck = maxChop * 0.25f;
            m_stuckWeight += incStuck;

            m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
        }
        else if (m_stuckWeight > 0)
        {
            // Once free, the offset unwinds by MaxChop * 1.8 / 3 per step, e.g. 0.12 at MaxChop
            // 0.2, and stops at zero.
            float maxDecStuck = maxChop * DEPA_SPEED / 3;

            if (maxDecStuck >= m_stuckWeight)
            {
                maxDecStuck = m_stuckWeight;
            }


            m_stuckWeight -= maxDecStuck;

            m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
        }

        // Total distance grows by the scroll amount, and QuerryAndChop moves the objects by the
        // same amount.
        m_mapWeight += toMoveWeight;

        QuerryAndChop(toMoveWeight);

        // Revive protection lasts only after the UFO has left.
        if (m_rebornBuffDuration > 0 && !m_ufoObject.gameObject.activeSelf)
        {
            m_rebornBuffDuration -= dt;
        }

        if (m_shakeDuration > 0)
        {
            m_shakeDuration -= dt;

            if (m_shakeDuration <= 0)
            {
                m_shakeY = 0;
                m_objectHolder.anchoredPosition = new Vector2(m_objectHolder.anchoredPosition.x, m_shakeY);
            }
            else
            {
                float mag = 60f;
                // The shake offset is random and scaled by 60 pixels times the remaining time,
                // capped at 1 second.
                m_shakeY = UnityEngine.Random.insideUnitSphere.y * mag * Mathf.Min(m_shakeDuration, 1);
                m_objectHolder.anchoredPosition = new Vector2(m_objectHolder.anchoredPosition.x, m_shakeY);
            }
        }

        // The largest horde of the run is tracked for the reach_tunnel quest.
        int cntZom = m_currentController.CountZombie();
        if (m_gameStatisticData.m_maxZombies < cntZom)
        {
            m_gameStatisticData.m_maxZombies = cntZom;
        }
        m_zombieCountText.text = cntZom.ToString();

        // The resting x eases back to -240 pixels at 240 pixels per second.
        int destCenterX = -240;
        if (m_centerX != destCenterX)
        {
            m_centerX = (int)Mathf.MoveTowards(m_centerX, destCenterX, dt * 2 * 120f);
            m_objectHolder.anchoredPosition = new Vector2(m_centerX - m_stuckWeight * 120f, m_shakeY);
        }

        // Zeroed each step, so the stuck checks below compare against this frame's distance.
        m_beginStuckMapWeight = 0;
        m_realPlayTime += dt;
        m_relativePlayTime += dt * GetCurrenMoveXSpeed();
        // The step counter is relative time in hundredths; for example, 1.234 gives 123, and the
        // change since the last frame drives ProcessJump.
        m_relativePlayTimeStep = (int)(m_relativePlayTime * 100);
        int deltaStep = m_relativePlayTimeStep - m_lastPlayTimeStep;
        m_lastPlayTimeStep = m_relativePlayTimeStep;
        m_currentController.ProcessJump(deltaStep);

        // Minutes and seconds are not zero-padded, so 125 seconds shows as "2:5".
        m_timeText.text = string.Format("{0}:{1}", (((int)m_realPlayTime) / 60), ((int)m_realPlayTime) % 60);

        // Each held frame adds one to the stuck count.
        if (shortLeftBehind)
        {
            if (m_beginStuckMapWeight < m_mapWeight)
            {
                m_beginStuckMapWeight = m_mapWeight;
            }

            m_totalStuckStep++;
        }
        else if (m_totalStuckStep > 0)
        {
            // Forward progress lowers the count by 2 per frame down to 0; without progress it
            // drops to no lower than 5.
            if (m_mapWeight > m_beginStuckMapWeight)
            {
                m_totalStuckStep = Mathf.Max(0, m_totalStuckStep - 2);
            }
            else
            {
                m_totalStuckStep = Mathf.Max(5, m_totalStuckStep - 2);
            }
        }

        // The controller is told how long the horde has been stuck.
        if (m_totalStuckStep > 0)
        {
            m_currentController.SignalStuck(m_totalStuckStep);
        }

        // More map is generated when fewer than 10 units remain between the view edge and the
        // leader, less the stuck offset.
        if (m_mapMaxView - m_mapWeight - m_stuckWeight + firstOffsetX < 10f)
        {
            GenerateZoneMap(m_mapMaxView - m_mapWeight + firstOffsetX);
        }

        // The bonus ends when its countdown reaches zero.
        if (m_currentBonusType != BonusType.None)
        {
            m_bonusDuration -= dt;
            if (m_bonusDuration <= 0)
            {
                OnEndBonus();
            }
        }

        // The run ends once no zombies remain and no UFO is out.
        if (cntZom == 0 && !m_ufoObject.gameObject.activeSelf)
        {
            EndGame(false);
            BackBtnManager.instance.isEndGame = true;
        }
    }
    #endregion

    /// <summary>
    /// The game step runs only while playing and outside a bonus animation. Touch input is read
    /// regardless, from the first touch alone.
    /// </summary>
    void Update()
    {
        if (IsPlaying && !m_bBusing)
        {
            OnGameStep();
        }

        // Only touch input is read here; a move phase does nothing.
        int cntTouch = Input.touchCount;

        if (cntTouch > 0)
        {
            Touch input_touch = Input.GetTouch(0);
            switch (input_touch.phase)
            {
                case TouchPhase.Began:
                    OnTapDown(input_touch.fingerId, input_touch.position);
                    break;

                case TouchPhase.Moved:
                    OnTapMove(input_touch.fingerId, input_touch.position);
                    break;

                case TouchPhase.Ended:
                    OnTapUp(input_touch.fingerId);
                    break;
            }
        }
    }

    /// <summary>
    /// Moves every map object under the holder left by chopX and advances the tutorial steps that
    /// end when the horde passes something.
    /// </summary>
    void QuerryAndChop(float chopX)
    {


        // Does nothing while paused or ended.
        if (!Instance.IsPlaying)
        {
            return;
        }
        
        float dt = m_dtGameTime;


        if (m_debugLayer != null)
        {
            m_debugLayer.SetChopX(chopX * 0.1f / dt);
        }

        // Refreshes m_activeObjects, which OnGameStep and the ground checks then use until the
        // next refresh.
        GameObjectPreloader.QueryAllActivated(ref m_activeObjects);
        foreach (BaseObject o in m_activeObjects)
        {
            // Objects parented elsewhere, such as bubbles, are not moved.
            if (o.transform.parent != m_objectHolder.transform)
            {
                continue;
            }

            // automatic chop any object no need move
            if (o.tag == "Player")
            {
                // Player objects and the listed map tags are all shifted left by the same chopX.
                Vector2 otm = o.mapPos;
                otm.x -= chopX;
                o.SetMapPos(otm);
            }
            else if (o.tag == "Car" || o.tag == "Human" || o.tag == "Bomb" || o.tag == "Diamond"
                || o.tag == "Tsunami" || o.tag == "Ground" || o.tag == "Hole" || o.tag == "Moving"
                || o.tag == "Bonus" || o.tag == "UFO")
            {
                Vector2 otm = o.mapPos;
                otm.x -= chopX;
                o.SetMapPos(otm);
            }

            // Step 1 ends when a car passes x -1. Step 2 ends when a hole passes x -1 without a
            // zombie having fallen into it.
            if (m_bTutorialMode)
            {
                if (m_tutorialStep == 1)
                {
                    if (o.tag == "Car")
                    {
                        if (o.mapPos.x < -1)
                        {
                            this.HideTut(1);
                            m_tutorialStep = 2;
                            m_flagTutorialDieInHole = false;
                        }
                    }
                }
                else if (m_tutorialStep == 2)
                {
                    if (o.tag == "Hole")
                    {
                        if (o.mapPos.x < -1)
                        {
                            if (!m_flagTutorialDieInHole)
                            {
                                this.HideTut(2);
                                m_tutorialStep = 3;
                            }
                        }
                    }
                }
            }
        }

        // The transition ground is not under the holder check above, so it is moved on its own.
        if (m_groundTransition.gameObject.activeSelf)
        {
            Vector2 mapPos = m_groundTransition.mapPos;
            mapPos.x -= chopX;
            m_groundTransition.SetMapPos(mapPos);
        }
    }

    /// <summary>
    /// Tests whether a point, in pixels, is sunk into a ground rect. Inside the rect's width, the
    /// point must lie between the rect's center and its top. Within padX past either side, it must
    /// lie no more than 96 pixels below the top.
    /// </summary>
    private bool IsObjectBelowGround(Vector2 pos, float padX, RectTransform collRect)
    {
        Vector2 collRectPos = collRect.anchoredPosition + collRect.rect.center;

        float roofY = collRectPos.y + collRect.sizeDelta.y * 0.5f;

        if (pos.x > collRectPos.x - collRect.sizeDelta.x * 0.5f && pos.x < collRectPos.x + collRect.sizeDelta.x * 0.5f)
        {
            return pos.y < roofY && pos.y > collRectPos.y;
        }

        if (pos.x > collRectPos.x - collRect.sizeDelta.x * 0.5f - padX && pos.x < collRectPos.x + collRect.sizeDelta.x * 0.5f + padX
            && pos.y < roofY && pos.y > roofY - 96)
        {
            // make diemond small bounce
            return true;
        }
        return false;
    }

    /// <summary>
    /// The same test as IsObjectBelowGround, for tiles nested inside a scrolling parent. The tile
    /// position is first converted into the parent's space.
    /// </summary>
    private bool IsObjectBelowFirstGround(Vector2 pos, float padX, RectTransform collRect)
    {
        Vector2 toRectComparing = SwitchToRectTransform(collRect, collRect.transform.parent.GetComponent<RectTransform>()); 
        Vector2 collRectPos = toRectComparing + collRect.rect.center;

        float roofY = collRectPos.y + collRect.sizeDelta.y * 0.5f;

        if (pos.x > collRectPos.x - collRect.sizeDelta.x * 0.5f && pos.x < collRectPos.x + collRect.sizeDelta.x * 0.5f)
        {
            return pos.y < roofY && pos.y > collRectPos.y;
        }

        if (pos.x > collRectPos.x - collRect.sizeDelta.x * 0.5f - padX && pos.x < collRectPos.x + collRect.sizeDelta.x * 0.5f + padX
            && pos.y < roofY && pos.y > roofY - 96)
        {
            // make diemond small bounce
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lifts a sunk player toward the top of the ground it is in.
    /// </summary>
    public void FixObjectInGround(BasePlayerObject player)
    {
        bool fixPos = false;
        // The lift is 8 units per second in pixels; at dt 1/30 that is 32 pixels per step.
        float mag = m_dtGameTime * 8 * 120f;
        Vector2 pos = player.rectTransform.anchoredPosition;
        // Side padding is 85% of half the player's width, clamped to 12 to 54 pixels. For example,
        // width 80 gives 34.
        float pad = 0.85f * player.rectTransform.rect.width / 2;
        pad = Mathf.Min(Mathf.Max(12f, pad), 54f);
        // Among regular ground pieces the first hit decides, and the loop breaks there.
        foreach (BaseObject o in m_activeObjects)
        {
            if (o.tag == "Ground")
            {
                RectTransform collRect = o.rectTransform;
                Vector2 collRectPos = collRect.anchoredPosition + collRect.rect.center;

                float roofY = collRectPos.y + collRect.sizeDelta.y * 0.5f;

                if (IsObjectBelowGround(pos, pad, collRect))
                {
                    pos.y = Mathf.MoveTowards(pos.y, roofY, mag);
                    player.SetMapPos(pos / 120f);
                    fixPos = true;
                    break;
                }
            }
        }

        // Starting ground tiles and the transition are checked even after a regular hit, and each
        // hit can lift the player again.
        foreach (FirstGroundTiles fgt in firstGroundTiles)
        {
            if (!fgt.gameObject.activeSelf)
                continue;
            for (int i = 0; i < fgt.transform.childCount; i++)
            {
                Transform child = fgt.transform.GetChild(i);
                RectTransform collRect = child.GetComponent<RectTransform>();
                Vector2 toRectComparing = SwitchToRectTransform(collRect, fgt.GetComponent<RectTransform>());    
                Vector2 collRectPos = toRectComparing + collRect.rect.center;
                float roofY = collRectPos.y + collRect.sizeDelta.y * 0.5f;
                if (IsObjectBelowFirstGround(pos, pad, collRect))
                {
                    pos.y = Mathf.MoveTowards(pos.y, roofY, mag);
                    player.SetMapPos(pos / 120f);
                    fixPos = true;
                }
            }
        }

        if (m_groundTransition.gameObject.activeSelf)
        {
            RectTransform collRect = m_groundTransition.rectTransform;
            Vector2 collRectPos = collRect.anchoredPosition + collRect.rect.center;

            float roofY = collRectPos.y + collRect.sizeDelta.y * 0.5f;
            if (IsObjectBelowGround(pos, pad, collRect))
            {
                pos.y = Mathf.MoveTowards(pos.y, roofY, mag);
                player.SetMapPos(pos / 120f);
                fixPos = true;
            }
        }

        // If no ground caught the player, a player sunk below y 0 is still lifted toward 0 during
        // revive protection or before it finishes spawning.
        if (fixPos)
        {
            player.SolveInGround();
        }
        else if (this.isInRebornBuff || !player.isSpawnDone)
        {
            if (pos.y < 0)
            {
                pos.y = Mathf.MoveTowards(pos.y, 0, mag);
                player.SetMapPos(pos / 120f);
            }
        }

    }

    /// <summary>
    /// Standing test for grounded checks. Inside the width, the point must be between the center
    /// and the top plus padY. In the side padding, it must be within 96 pixels below that raised
    /// top.
    /// </summary>
    private bool IsAboveGround(Vector2 pos, Vector2 centerColl, Vector2 sizeColl, float padX, float padY)
    {
        if (pos.x > centerColl.x - sizeColl.x * 0.5f && pos.x < centerColl.x + sizeColl.x * 0.5f)
        {
            if (pos.y < centerColl.y + sizeColl.y * 0.5f + padY && pos.y > centerColl.y)
            {
                return true;
            }
        }
        else if (pos.x > centerColl.x - sizeColl.x * 0.5f - padX && pos.x < centerColl.x + sizeColl.x * 0.5f + padX
            && pos.y < centerColl.y + sizeColl.y * 0.5f + padY && pos.y > centerColl.y + sizeColl.y * 0.5f + padY - 96)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The car test is one box: from the car's bottom edge to its top plus padY, widened by padX on
    /// each side.
    /// </summary>
    private bool IsAboveCar(Vector2 pos, Vector2 centerColl, Vector2 sizeColl, float padX, float padY)
    {
        if (pos.y > centerColl.y - sizeColl.y * 0.5f && pos.y < centerColl.y + sizeColl.y * 0.5f + padY
            && pos.x > centerColl.x - sizeColl.x * 0.5f - padX && pos.x < centerColl.x + sizeColl.x * 0.5f + padX
            )
        {
            return true;
        }
        return false;
    }

    // Note: rectTransform cannot get position from WorldSpace, so using SwitchToRectTransform to get position
    /*RectTransformUtility.WorldToScreenPoint(null, worldPoint), worldPoint is position of gameObject which is created by CreateGameObject  
                                                                 _____
                                                                 |     |
                                                                 |  o  |
                                                                 |_____|
                                                                  CREATED
     ___________________________________________
    |                _____                      | 
    |                |     |                    |
    |                |     |                    |
    |                |     |                    |
    |         o      |_____|                    |  
    |  ^  the o canvas,                         |
    | / \     the '|' is rectTransform          |
    | |                                         |
    *point is from the WorldToScreenPoint, the point start calculate from the left-bottom of the screen
    */
    private Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
    {
        // The pivot offset turns the pivot-based world position into the rect's local origin. The
        // screen point is then converted into the local space of to, and to's own pivot offset is
        // removed, giving an anchored-style position comparable to anchoredPosition values.
        Vector2 convertedLocalPoint;
        Vector2 set = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin,
                                    from.rect.height * from.pivot.y + from.rect.yMin);//fix 0;0 is bottom-left of GameObject as default(Unity decision), but not 0;0 of worldPosition

        Vector2 worldPoint = RectTransformUtility.WorldToScreenPoint(null, from.transform.position);
        worldPoint += set;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to, worldPoint, null, out convertedLocalPoint);

        Vector2 corner = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin,
                                     to.rect.height * to.pivot.y + to.rect.yMin);//fix 0;0 is like set value above
        return to.anchoredPosition + convertedLocalPoint - corner;
    }

    /// <summary>
    /// Reports whether a point, in pixels, is standing on ground, a car, a moving object, a
    /// starting tile or the transition ground.
    /// </summary>
    public bool IsInGround(Vector2 pos, float padX)
    {
        // Padding follows the same rule as FixObjectInGround: 85% of the given width, clamped to
        // 12 to 54 pixels.
        padX *= 0.85f;
        padX = Mathf.Min(Mathf.Max(12f, padX), 54f);

        float padY = 12f;
        foreach (BaseObject o in m_activeObjects)
        {
            if (o.tag == "Ground")
            {
                RectTransform collRect = o.rectTransform;
                Vector2 collRectPos = collRect.anchoredPosition + collRect.rect.center;

              
                if (IsAboveGround(pos, collRectPos, collRect.sizeDelta, padX, padY))
                {
                    return true;
                }
            }
            else if (o.tag == "Car" || o.tag == "Moving")
            {
                RectTransform collRect = o.rectTransform;
                Vector2 collRectPos = collRect.anchoredPosition + collRect.rect.center;

                if (IsAboveCar(pos, collRectPos, collRect.sizeDelta, padX, padY))
                {
                    return true;
                }
            }
        }

        foreach (FirstGroundTiles fgt in firstGroundTiles)
        {
            for (int i = 0; i < fgt.transform.childCount; i++)
            {
                Transform child = fgt.transform.GetChild(i);
                RectTransform collRect = child.GetComponent<RectTransform>();
                Vector2 toRectComparing = SwitchToRectTransform(collRect, fgt.GetComponent<RectTransform>());
                Vector2 collRectPos = toRectComparing + collRect.rect.center;

                if (IsAboveGround(pos, collRectPos, collRect.sizeDelta, padX, padY))
                {
                    return true;
                }
            }
        }
        // The transition ground is tested whether or not it is active.
        RectTransform groundTransform = m_groundTransition.rectTransform;

        Vector2 groundTransformPos = groundTransform.anchoredPosition + groundTransform.rect.center;
        if (IsAboveGround(pos, groundTransformPos, groundTransform.sizeDelta, padX, padY))
        {
            return true;
        }
        return false;
    }


    #region GAME_STATS

    public BonusType currentBonusType
    {
        get { return this.m_currentBonusType; }
    }

    public List<string> WearingHatId
    {
        set { m_wearingHatId = value; }
        get { return m_wearingHatId; }
    }

    public List<string> EquippedHatIdx
    {
        set { m_equippedHatId = value; }
        get { return m_equippedHatId; }
    }
    public int CurrentThemeGroundTileIndex => currentThemeGroundTileIndex;
    /// <summary>
    /// Picks a random bonus from types 1 to 10 that have at least level 0. No owned bonus gives
    /// Ninja, and so does a draw of Random or of a type without a controller.
    /// </summary>
    private BonusType RandomNextBonusType()
    {
        var bonusTypeList = new List<int>();
        // enum with none & random
        for (int i = 1; i < m_bonusLevels.Length; i++)
        {
            if (m_bonusLevels[i] < 0)
            {
                continue;
            }
            bonusTypeList.Add(i);
        }
        if (bonusTypeList.Count == 0)
        {
            return BonusType.Ninja;
        }
        int idx = GLRandom.Range(0, bonusTypeList.Count);
        BonusType btype = (BonusType)bonusTypeList[idx];
        if (btype == BonusType.Random || m_allControllers[(int)btype] == null)
        {
            btype = BonusType.Ninja;
        }
        return btype;
    }

    /// <summary>
    /// Starts a bonus, or returns to the base horde when given None.
    /// </summary>
    public void OnGainBonus(BonusType bonusType)
    {
        // Random resolves to Balloons.
        if (bonusType == BonusType.Random)
        {
            bonusType = BonusType.Balloons;
        }
        if (m_allControllers[(int)bonusType] == null)
        {
            Debug.LogWarningFormat("Not handle bonus {0} yes!", bonusType);
            return;
        }

        // Bonuses last 15 seconds, plus 5 for each upgrade threshold reached. For example, Tsunami
        // at level 2 lasts 25 seconds.
        m_bonusDuration = 15f;

        switch (bonusType)
        {
            case BonusType.Tsunami:
                if (GetBonusLevel(bonusType) >= 1)
                {
                    m_bonusDuration += 5;
                }
                if (GetBonusLevel(bonusType) >= 2)
                {
                    m_bonusDuration += 5;
                }
                break;
            case BonusType.Ninja:
                if (GetBonusLevel(bonusType) >= 3)
                {
                    m_bonusDuration += 5;
                }
                break;
            case BonusType.GiantZ:
                if (GetBonusLevel(bonusType) >= 3)
                {
                    m_bonusDuration += 5;
                }
                break;
            case BonusType.Dragon:
                if (GetBonusLevel(bonusType) >= 2)
                {
                    m_bonusDuration += 5;
                }
                break;
            case BonusType.Quarterback:
                if (GetBonusLevel(bonusType) >= 1)
                {
                    m_bonusDuration += 5;
                }
                break;
            case BonusType.GoldZ:
                if (GetBonusLevel(bonusType) >= 3)
                {
                    m_bonusDuration += 5;
                }
                break;
        }
        // Tutorial step 5 ends here with a fixed 20-second bonus, before the bird bonuses below
        // are added.
        if (m_bTutorialMode)
        {
            if (m_tutorialStep == 5)
            {
                HideTut(5);
                m_bonusDuration = 20;
                m_tutorialStep = 6;
            }
        }
        // Bird id 7 adds 3 plus its level, and id 13 adds 7 plus its level; level 2 on both adds 5
        // + 9 = 14 seconds.
        int slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(7);
        if (slotBirdLevel >= 1)
        {
            m_bonusDuration += 3 + slotBirdLevel;
        }

        int slotBirdLevel2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(13);
        if (slotBirdLevel2 >= 1)
        {
            m_bonusDuration += 7 + slotBirdLevel2;
        }


        if (bonusType != BonusType.None)
        {
            LeanTween.cancel(m_bonusAlertText.gameObject);
            m_bonusAlertText.text = bonusType.ToString();
            m_bonusAlertText.gameObject.SetActive(true);
            m_bonusAlertText.transform.localScale = Vector3.zero;
            // The alert grows from 0 to full size, holds, then shrinks as v runs from 0 to 3 over
            // 0.9 seconds, and is hidden at the end.
            LeanTween.value(m_bonusAlertText.gameObject, 0, 3, 0.9f).setOnUpdate((float v) =>
            {
                if (v < 1)
                {
                    m_bonusAlertText.transform.localScale = Vector3.one * v;
                }
                else if (v < 2)
                {
                    m_bonusAlertText.transform.localScale = Vector3.one;
                }
                else
                {
                    m_bonusAlertText.transform.localScale = Vector3.one * (3 - v);
                }
            }).setOnComplete(() =>
            {
                m_bonusAlertText.gameObject.SetActive(false);
            });
        }
        // Starter item 2 adds 10 seconds, and 5 more when upgrade 44 is bought.
        if (m_markStarterItems[2])
        { // boost time stick
            m_bonusDuration += 10;

            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[44])
            {
                m_bonusDuration += 5;
            }
        }

        // Collecting the bonus already active only resets its duration, and the controller stays.
        if (m_currentBonusType == bonusType)
        {
            return;
        }

        // Only the target controller's object stays active.
        for (int i = 0; i < m_allControllers.Length; ++i)
        {
            if (m_allControllers[i] == null)
            {
                continue;
            }
            m_allControllers[i].gameObject.SetActive(i == (int)bonusType);
        }

        // The old controller hands its horde size and head position to the new one and is cleared.
        // Without a head, the position defaults to (m_mapWeight, 0).
        BaseController orgController = m_allControllers[(int)m_currentBonusType];
        BasePlayerObject head = orgController.GetHeadZombie();
        Vector2 headPos = new Vector2(m_mapWeight, 0);
        if (head != null)
        {
            headPos = head.mapPos;
        }
        int zomCount = orgController.CountZombie();
        orgController.Clear();

        BaseController destController = m_allControllers[(int)bonusType];
        m_currentBonusType = bonusType;
        destController.Setup(zomCount, headPos);
        m_currentController = destController;
        if (bonusType != BonusType.None)
        {

            uiBonusEffect_landscape.SetGainBonus(bonusType);
            uiBonusEffect_portrait.SetGainBonus(bonusType);
            // The transform panel plays its intro in both orientations while objects are frozen.
            // WaitForEndBonusEffect plays the outro after 2 seconds and unfreezes them.
            UIManager.ShowUiElement("Transform", "MontersRun", false);

            UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(0).GetComponent<Animator>().Play("animTransform_landscape");
            UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(1).GetComponent<Animator>().Play("animTransform_portrait");

            this.GainBonusPauseObject(true);
            StartCoroutine(WaitForEndBonusEffect(2));
        }
    }

    /// <summary>
    /// Ends the active bonus. At tutorial step 7 the tutorial is also marked done and saved, and
    /// the closing hint shows for five seconds.
    /// </summary>
    public void OnEndBonus()
    {
        if (m_tutorialStep == 7)
        {
            ShowTut(7);
            m_bTutorialMode = false;
            LocalPlayerProfile.Instance.gameData.HasDoneTutorial = true;
            LocalPlayerProfile.Instance.SaveCommonData(true);
            LeanTween.delayedCall(5, () =>
            {
                HideTut(7);
            });
        }
        // Hazards just ahead are cleared before the base horde returns.
        this.MakeSafeNextArea();
        OnGainBonus(BonusType.None);
    }

    /// <summary>
    /// Adds gold to the run total and signals the collect_coin quest.
    /// </summary>
    public void GainDiamon(int amount, int groupId = -1)
    {
        m_goldCollected += amount;
        m_goldCollectedText.text = string.Format("{0}", m_goldCollected);
        QuestMgr.Instance.SignalAction("collect_coin");
    }

    /// <summary>
    /// Every jump counts toward the run total, and short jumps also count toward the tunnel total.
    /// </summary>
    public void StatisticJump(bool bLongJump)
    {
        m_gameStatisticData.m_totalJump++;
        if (!bLongJump)
        {
            m_gameStatisticData.m_tunnelShortJump++;
        }
    }

    public void StatisticDustbins()
    {
        m_gameStatisticData.m_totalDustbin++;
        m_gameStatisticData.m_tunnelDustbin++;
    }

    public void StatisticCar()
    {
        if (m_bTutorialMode)
        {
            if (m_tutorialStep == 4)
            {
                this.HideTut(4);
                m_tutorialStep = 5;
            }
        }
    }

    public void StatisticBonus()
    {
        m_gameStatisticData.m_totalBonus++;
    }

    /// <summary>
    /// Records only the first strike of the run, while the field is -1, and reports it once.
    /// </summary>
    public void StatisticSkipCar(int no)
    {
        if (m_gameStatisticData.m_flipFirstCarStrike == -1)
        {
            m_gameStatisticData.m_flipFirstCarStrike = no;
            QuestMgr.Instance.SignalAction("flip_first_car", no);
        }
    }
    #endregion
    #region MANAGED_LUCKY_VALUE

    /// <summary>
    /// Returns true when a car drops a coin. Modifiers shrink hazardChance by percentages in
    /// integer math, and the coin chance is 100 - hazardChance. For example, bird id 3 at level 3
    /// gives 90, and id 21 then gives 90 * 80 / 100 = 72, a coin chance of 28.
    /// </summary>
    public bool RandomCoinCar()
    {
        int hazardChance = 100;
        if (m_markStarterItems[4])
        {
            hazardChance = hazardChance * 00 / 100;
        }
        var levelVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(3);
        if (levelVal == 1)
        {
            hazardChance = hazardChance * 95 / 100;
        }
        else if (levelVal == 2)
        {
            hazardChance = hazardChance * 92 / 100;
        }
        else if (levelVal == 3)
        {
            hazardChance = hazardChance * 90 / 100;
        }


        var levelValT2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(17);
        if (levelValT2 == 1)
        {
            hazardChance = hazardChance * 88 / 100;
        }
        else if (levelValT2 == 2)
        {
            hazardChance = hazardChance * 84 / 100;
        }
        else if (levelValT2 == 3)
        {
            hazardChance = hazardChance * 80 / 100;
        }

        var slotBirdLevel5 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
        if (slotBirdLevel5 >= 1)
        {
            hazardChance = hazardChance * 80 / 100;
        }

        int coinChance = 100 - hazardChance;

        if (coinChance <= 0)
        {
            return false;
        }
        // A roll from 0 to 100 succeeds at or below the chance, so a chance of 28 wins on 29 of
        // the 101 possible rolls.
        int roll = GLRandom.Range(0, 101);
        return roll <= coinChance;
    }

    /// <summary>
    /// Each modifier shrinks hazardChance by a percentage, using integer math at each step. The
    /// chance is then 100 - hazardChance. Bird 2 at level 2 (92) followed by bird 16 at level 3 gives
    /// 92*80/100 = 73, so the threshold is 27.
    /// </summary>
    public bool RandomCoinBomb()
    {
        int hazardChance = 100;
        if (m_markStarterItems[3])
        {
            hazardChance = hazardChance * 80 / 100;
        }
        var levelVal = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(2);
        if (levelVal == 1)
        {
            hazardChance = hazardChance * 95 / 100;
        }
        else if (levelVal == 2)
        {
            hazardChance = hazardChance * 92 / 100;
        }
        else if (levelVal == 3)
        {
            hazardChance = hazardChance * 90 / 100;
        }

        var levelValT2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(16);
        if (levelValT2 == 1)
        {
            hazardChance = hazardChance * 88 / 100;
        }
        else if (levelValT2 == 2)
        {
            hazardChance = hazardChance * 84 / 100;
        }
        else if (levelValT2 == 3)
        {
            hazardChance = hazardChance * 80 / 100;
        }

        var slotBirdLevel5 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
        if (slotBirdLevel5 >= 1)
        {
            hazardChance = hazardChance * 80 / 100;
        }

        int coinChance = 100 - hazardChance;

        if (coinChance <= 0)
        {
            return false;
        }
        int roll = GLRandom.Range(0, 101);
        return roll <= coinChance;
        
    }

    /// <summary>
    /// Extra coins for a perfect action: bird id 6 gives 2, 3 or 4 by level, id 15 gives 6, 8 or
    /// 10, and id 21 at any level gives 10. For example, id 6 at level 2 with id 15 at level 3
    /// gives 13.
    /// </summary>
    public int GetExtraPerfectCoin()
    {
        int plusPerfectVal = 0;
        var slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(6);
        if (slotBirdLevel == 1)
        {
            plusPerfectVal += 2;
        }
        else if (slotBirdLevel == 2)
        {
            plusPerfectVal += 3;
        }
        else if (slotBirdLevel == 3)
        {
            plusPerfectVal += 4;
        }

        var slotBirdLevelT2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(15);
        if (slotBirdLevelT2 == 1)
        {
            plusPerfectVal += 6;
        }
        else if (slotBirdLevelT2 == 2)
        {
            plusPerfectVal += 8;
        }
        else if (slotBirdLevelT2 == 3)
        {
            plusPerfectVal += 10;
        }

        var slotBirdLevelT3 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(21);
        if (slotBirdLevelT3 >= 1)
        {
            plusPerfectVal += 10;
        }

        return plusPerfectVal;
    }

    /// <summary>
    /// Bird id 1 adds its level, id 11 adds 3 plus its level, and id 20 adds 6. For example, levels
    /// 2, 1 and any give 2 + 4 + 6 = 12.
    /// </summary>
    public int GetExtraEndGameBrain()
    {
        int plusBrainVal = 0;
        var slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(1);
        if (slotBirdLevel >= 1)
        {
            plusBrainVal += slotBirdLevel;
        }

        var slotBirdLevelT2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(11);
        if (slotBirdLevelT2 >= 1)
        {
            plusBrainVal += 3 + slotBirdLevelT2;
        }
        var slotBirdLevelT3 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(20);
        if (slotBirdLevelT3 >= 1)
        {
            plusBrainVal += 6;
        }
        return plusBrainVal;

    }

    /// <summary>
    /// Sums two independent rolls. Bird id 5 adds 1 at 50, 75 or 100 percent by level. Bird id 9
    /// adds 2 at 50 or 100 percent, and 3 at 100 percent on level 3.
    /// </summary>
    private int BirdReborn()
    {
        int ret = 0;

        {
            int birdBornPercent = 0;
            int levelBorn = 1;
            var slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(5);
            if (slotBirdLevel == 1)
            {
                birdBornPercent = 50;
            }
            else if (slotBirdLevel == 2)
            {
                birdBornPercent = 75;
            }
            else if (slotBirdLevel == 3)
            {
                birdBornPercent = 100;
            }
            {
                int roll = GLRandom.Range(0, 101);
                if (roll <= birdBornPercent)
                {
                    ret += levelBorn;
                }
            }
        }
        // t2
        {
            int birdBornPercent = 0;
            int levelBorn = 2;
            var slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(9);
            if (slotBirdLevel == 1)
            {
                birdBornPercent = 50;
            }
            else if (slotBirdLevel == 2)
            {
                birdBornPercent = 100;
            }
            else if (slotBirdLevel == 3)
            {
                birdBornPercent = 100;
                levelBorn = 3;
            }
            {
                int roll = GLRandom.Range(0, 101);
                if (roll <= birdBornPercent)
                {
                    ret += levelBorn;
                }
            }
        }

        return ret;
    }


    /// <summary>
    /// Freezes or resumes the map during the bonus animation. The game step stops while m_bBusing
    /// is set, and every active body is made static or dynamic again.
    /// </summary>
    void GainBonusPauseObject(bool isPause)
    {
        m_bBusing = isPause;
        UpdateTimeScale();


        GameObjectPreloader.QueryAllActivated(ref m_activeObjects);
        foreach (BaseObject o in m_activeObjects)
        {
            Rigidbody2D body = o.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                if (isPause)
                {
                    body.bodyType = RigidbodyType2D.Static;
                }
                else
                {
                    body.bodyType = RigidbodyType2D.Dynamic;
                }
            }
        }
    }

    /// <summary>
    /// After the given delay, the outro animations play, the panel hides half a second later, and
    /// the map resumes at once.
    /// </summary>
    IEnumerator WaitForEndBonusEffect(float secs)
    {
        yield return new WaitForSeconds(secs);
        UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(0).GetComponent<Animator>().Play("animTransform_out_landscape");
        UIManager.GetUiElements("Transform", "MontersRun")[0].transform.GetChild(1).GetComponent<Animator>().Play("animTransform_out_portrait");

        LeanTween.delayedCall(0.5f, () =>
      {
          UIManager.HideUiElement("Transform", "MontersRun", false);
      });

        this.GainBonusPauseObject(false);
    }
    #endregion
    /// <summary>
    /// Clears both hat lists and refills the equipped list with the id of each equipped hat. The id
    /// is taken from the item at the same index in the store's "HATSHOP" group.
    /// </summary>
    public void UpdateEquippedHats()
    {

        this.WearingHatId.Clear();
        EquippedHatIdx.Clear();
        for (int i = 0, max = LocalPlayerProfile.Instance.gameData.equippedHats.Length; i < max; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.equippedHats[i])
            {
                // The store group is searched once per equipped hat, not once per call.
                List<IAPGroup> IAPs = IAPManager.GetInstance().IAPs;
                IAPGroup hatGroup = IAPs.Find((IAPGroup group) => group.name == "HATSHOP");
                string hatId = hatGroup.items[i].id;
                EquippedHatIdx.Add(hatId);
            }
        }

    }

    /// <summary>
    /// A pooled plus bubble, reparented under the damage hint layer. It flies 240 pixels left and
    /// 20 up while scaling to 1.5 over half a second, then moves 120 left and 50 down while
    /// shrinking to 0.1, and is deactivated.
    /// </summary>
    private void ShowPlusZombieBuble(Vector2 spawnPos)
    {
        GameObject buble = CFX_SpawnSystem.GetNextObject(m_bubblePlus);
        RectTransform bubbleTransform = buble.GetComponent<RectTransform>();
        Vector2 toBubbleSpawnPosition = spawnPos;
        buble.transform.parent = DamageHintMgr.Instance.transform;
        
        bubbleTransform.anchoredPosition = toBubbleSpawnPosition;
        buble.transform.localScale = new Vector3(1, 1, 1);
        Vector2 flyPos = toBubbleSpawnPosition;
        flyPos.x -= 240f;
        flyPos.y += 20;
        // The second leg starts only after the first move completes.
        bubbleTransform.DOAnchorPos(flyPos, 0.5f).onComplete = delegate
        {
            Vector2 flyPos2 = flyPos;
            flyPos2.x -= 120f;
            flyPos2.y -= 50;
            bubbleTransform.DOAnchorPos(flyPos2, 0.5f).onComplete = delegate
            {
                buble.gameObject.SetActive(false);
            };
            bubbleTransform.DOScale(0.1f, 0.3f);
        };
        bubbleTransform.DOScale(1.5f, 0.5f);
    }

    private void ShowMinusZombieBubble(Vector2 spawnPos)
    {
        GameObject buble = CFX_SpawnSystem.GetNextObject(m_bubbleMinus);
        RectTransform bubbleTransform = buble.GetComponent<RectTransform>();
        Vector2 toBubbleSpawnPosition = spawnPos;
        buble.transform.SetParent(DamageHintMgr.Instance.transform, false);
        bubbleTransform.anchoredPosition = toBubbleSpawnPosition;
        buble.transform.localScale = new Vector3(1, 1, 1);
        Vector2 flyPos = toBubbleSpawnPosition;

        flyPos.x -= 240f;
        flyPos.y += 20;
        bubbleTransform.DOAnchorPos(flyPos, 0.5f).onComplete = delegate
        {
            Vector2 flyPos2 = flyPos;
            flyPos2.x -= 120f;
            flyPos2.y -= 50;
            bubbleTransform.DOAnchorPos(flyPos2, 0.5f).onComplete = delegate
            {
                buble.gameObject.SetActive(false);
            };
            bubbleTransform.DOScale(0.1f, 0.3f);


        };
        bubbleTransform.DOScale(1.5f, 0.5f);
    }

    /// <summary>
    /// Moves the background to the next owned theme after the current one, wrapping to theme 0.
    /// With ownership [yes, no, yes, yes], index 2 goes to 3 and index 3 goes to 0.
    /// </summary>
    public void ChangeTheme()
    {
        Debug.Log("Change Theme");
        bool[] ownThemes = LocalPlayerProfile.Instance.gameData.ownThemes;

        int themeIdx = currentThemeBackgroundIndex + 1;
        bool found = false;
        if (themeIdx < ownThemes.Length)
        {
            for (int i = themeIdx; i < ownThemes.Length; i++)
            {
                if (ownThemes[i])
                {
                    themeIdx = i;
                    found = true;
                    break;
                }
            }
        }
        // Index 0 is used when no later theme is owned, whether or not it is owned itself.
        if (!found)
        {
            themeIdx = 0;
        }
        currentThemeBackgroundIndex = themeIdx;
        GetTheme();
    }

    /// <summary>
    /// Detaches the transition scenery from the transition ground, re-arms its theme and speed
    /// triggers, and hides it for the next tunnel.
    /// </summary>
    public void HideTransitionTheme()
    {
        m_transtionTheme.transform.SetParent(null);

        m_transtionTheme.transform.GetComponentInChildren<TriggerChangeTheme>(true).ResetTrigger();
        m_transtionTheme.transform.GetComponentInChildren<TriggerChangeSpeed>(true).ResetTrigger();
        m_transtionTheme.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles the horde entering a loaded tunnel. Work happens only while the loaded tunnel is
    /// ahead of the reached one, so a repeat call within one tunnel does nothing.
    /// </summary>
    public void IncreaseSpeed()
    {
        int cntZom = m_currentController.CountZombie();
        if (m_gameStatisticData.m_maxZombies < cntZom)
        {
            m_gameStatisticData.m_maxZombies = cntZom;
        }

        if ((m_tunnelIdx != m_realTunnelIdx))
        {
            // C# remainders keep the dividend's sign, so with 4 maps reached tunnel 0 gives 1 +
            // (-1 % 3) = 0, and tunnel 4 gives 1 + 0 = 1.
            int zoneIdx = m_activeMaps.Count > 1 ? 1 + (m_realTunnelIdx - 1) % (m_activeMaps.Count - 1) : 0;

            ZoneParam zoneParam = DataConfigMrg.Instance.zoneParams[m_activeMaps[zoneIdx]];

            QuestMgr.Instance.SignalAction("reach_tunnel", m_realTunnelIdx, m_gameStatisticData.m_maxZombies, cntZom);

            if (!m_gameStatisticData.m_noneZombieDie)
            {
                QuestMgr.Instance.SignalAction("none_zombie_die", m_realTunnelIdx);
            }

            var slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(4);

            // Bird id 4 grants a free zombie on entering zone 2 at level 1, or zone 1 at level 2.
            // The bubble appears at whichever bird slot holds that id.
            if ((slotBirdLevel == 1 && zoneIdx == 2) || (slotBirdLevel == 2 && zoneIdx == 1))
            {
                this.SignalGainZombie((LocalPlayerProfile.Instance.gameData.equipedBird0 == 4) ? m_birds[0].mapPos : m_birds[1].mapPos);
            }

            // Raising the reached tunnel raises GetCurrenMoveXSpeed from this step on; the tunnel
            // counters then reset.
            m_realTunnelIdx++;
            QuestMgr.Instance.SignalAction("tunnel_short_jump", m_gameStatisticData.m_tunnelShortJump);
            Debug.LogError("Increase Speed: " + GetCurrenMoveXSpeed() + " Tunnel:" + m_realTunnelIdx + "/" + m_activeMaps.Count);

            m_zoneNameText.text = zoneParam.Name;
            m_gameStatisticData.m_tunnelShortJump = 0;
            m_gameStatisticData.m_tunnelDustbin = 0;

            bool[] ownThemes = LocalPlayerProfile.Instance.gameData.ownThemes;

            // The ground tiles move to the next owned theme and wrap to 0, as ChangeTheme does for
            // the background.
            int themeIdx = currentThemeGroundTileIndex + 1;
            bool found = false;
            if (themeIdx < ownThemes.Length)
            {
                for (int i = themeIdx; i < ownThemes.Length; i++)
                {
                    if (ownThemes[i])
                    {
                        themeIdx = i;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                themeIdx = 0;
            }
            currentThemeGroundTileIndex = themeIdx;

        }
    }

    /// <summary>
    /// The zombie is frozen in place until PlayGame releases it.
    /// </summary>
    public void AddToInitZombieList(ZombieObject zom)
    {
        m_initZombieList.Add(zom);
        zom.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
    }

    /// <summary>
    /// A shake already running is never shortened by a shorter request.
    /// </summary>
    public void DoShake(float duration = 0.5f)
    {
        m_shakeDuration = Mathf.Max(m_shakeDuration, duration);
    }

    /// <summary>
    /// Shakes this object's transform with smooth noise for half a second, then restores it.
    /// </summary>
    private IEnumerator Shake()
    {
        float elapsed = 0.0f;
        float duration = 0.5f;
        float speed = 1.0f;
        
        float magnitudeY = 20.0f;
        float magnitudeX = 10.0f;
        
        Vector3 originalPos = transform.position;
        var randomStart = GLRandom.Range(-1000.0f, 1000.0f);

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime * 1;

            float percentComplete = elapsed / duration;
            // The damper stays at 1 for the first half and falls linearly to 0, so at 75% it is
            // 0.5.
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + speed * percentComplete;
            // Noise sampled along separate axes gives independent x and y, mapped to the range -1
            // to 1.
            float x = Util.Noise.GetNoise(alpha, 0f, 0f) * 2.0f - 1.0f;
            float y = Util.Noise.GetNoise(0f, alpha, 0f) * 2.0f - 1.0f;
            x *= magnitudeX * damper;
            y *= magnitudeY * damper;

            transform.position = new Vector3(x, y, originalPos.z);

            yield return null;
        }

        transform.position = originalPos;
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Adds 2 to the horde speed, which GetCurrenMoveXSpeed applies once the first tunnel has been
    /// passed.
    /// </summary>
    public void GainMotorSpeedUp(bool gain)
    {
        increaseSpeedOffset = gain ? 2 : 0;
    }
    #region ADS_GOLD_BOOST
    public void WatchAdsAndGainGoldBonus(GoldBonusStatus status, Button btnStatus)
    {
        OnGainGoldBonus(1, status, btnStatus);
    }

    /// <summary>
    /// Only a completed ad grants the bonus: 10 seconds for the chosen status, and the button
    /// hides.
    /// </summary>
    public void OnGainGoldBonus(int adShowResult, GoldBonusStatus status, Button btnStatus)
    {
        if (adShowResult == (int)eAdsResultState.Completed)
        {
            prevPressGoldButtonIndx++;
            LocalPlayerProfile.Instance.gameData.GoldBonusTimeLeft = 10f;
            LocalPlayerProfile.Instance.gameData.CurrentGoldBonusStatus = status;
            btnStatus.gameObject.SetActive(false);
        }
    }

    private void CheckAdsReadyForShowGoldBoost()
    {
    }

    IEnumerator CheckAdsCoroutine()
    {
        yield return new WaitForSeconds(5);
    }
    #endregion

    /// <summary>
    /// Recomputes one bonus level after a purchase. Slot 13 belongs to type 3, whose slots are 12
    /// to 15.
    /// </summary>
    public void UpdateBonusLevel(int bonusIdx)
    {
        int orgValue = -1;
        int bonusType = bonusIdx / 4;
        if (bonusType == 0)
        {
            orgValue = m_bonusLevels[bonusType];
        }
        int beginIdx = bonusType * 4;
        int level = -1;
        for (int i = 0; i < 4; i++)
        {
            bool bought = false;
            bought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[beginIdx + i];
            if (bought)
            {
                level = i;
            }
            else
            {
                break;
            }
        }
        m_bonusLevels[bonusType] = level;

        // A change to the base horde level rebuilds the menu horde so the new size shows at once.
        if (bonusType == 0)
        {
            if (orgValue != level)
            {
                CreateInitZombie();
            }
        }
    }

    /// <summary>
    /// Builds the waiting horde in the menu state and does nothing during a run.
    /// </summary>
    private void CreateInitZombie()
    {
        if (IsPlaying)
        {
            return;
        }

        // The start is 1 plus the base level plus 1. Bird id 4 at level 2 adds 1, id 14 adds 2
        // plus its level, and id 20 at level 2 adds 5. For example, base level 1 with id 14 at
        // level 1 gives 3 + 3 = 6.
        int zombieCount = 1;
        zombieCount += m_bonusLevels[(int)(BonusType.None)] + 1;


        // bonus zombie
        int slotBirdLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(4);
        if (slotBirdLevel == 2)
        {
            zombieCount++;
        }

        int slotBirdLevel2 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(14);
        if (slotBirdLevel2 >= 1)
        {
            zombieCount += 2 + slotBirdLevel2;
        }

        int slotBirdLevel5 = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(20);
        if (slotBirdLevel5 == 2)
        {
            zombieCount += 5;
        }

        // Starter item 1 doubles the total, so 6 becomes 12.
        if (m_markStarterItems[1])
        { // bonus zombie
            zombieCount *= 2;
        }
        // The tutorial starts with one zombie, and the debug layer can override any count.
        if (m_bTutorialMode)
        {
            zombieCount = 1;
        }

        // debug layer
        if (m_debugLayer != null && m_debugLayer.GetInitZom() != -1)
        {
            zombieCount = m_debugLayer.GetInitZom();
        }

        // Brains start equal to the starting horde.
        m_currentController.Clear();
        m_initZombieList.Clear();
        m_currentController.Setup(zombieCount, Vector2.zero);
        m_brainCollected = zombieCount;
        m_brainCollectedText.text = string.Format("{0}", m_brainCollected);
    }

    /// <summary>
    /// Plays the hide animation on the "tut_N" child of both layouts; the object stays active.
    /// </summary>
    private void HideTut(int tutStep)
    {
        string key = "tut_" + tutStep;
        m_tutorialLandscape.transform.Find(key).GetComponent<Animator>().Play("animHideTut");
        m_tutorialPortrait.transform.Find(key).GetComponent<Animator>().Play("animHideTut");
    }

    /// <summary>
    /// Activates hint N in both layouts and deactivates hint N-1.
    /// </summary>
    private void ShowTut(int tutStep)
    {
        string key = "tut_" + tutStep;
        m_tutorialLandscape.transform.Find(key).gameObject.SetActive(true);
        m_tutorialPortrait.transform.Find(key).gameObject.SetActive(true);

        if (tutStep > 0)
        {
            key = "tut_" + (tutStep - 1);
            m_tutorialLandscape.transform.Find(key).gameObject.SetActive(false);
            m_tutorialPortrait.transform.Find(key).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pausing mid-run sets the time scale to 0; resuming sets it back to 1.
    /// </summary>
    public void OnPauseGame(bool b)
    {
        this.m_bPausing = b;
        UpdateTimeScale();
    }

    /// <summary>
    /// The time scale is 1 when the run has ended or is playing, and 0 only when a live run is
    /// paused.
    /// </summary>
    private void UpdateTimeScale()
    {
        if (m_bEnded || IsPlaying)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Each call restarts the 3-second timer, so the icon hides 3 seconds after the latest warning.
    /// </summary>
    public void ShowWarningMovingCar()
    {
        m_warningIcon.SetActive(true);
        if (m_warningDelayCall != null)
        {
            LeanTween.cancel(m_warningDelayCall.id);
        }
        m_warningDelayCall = LeanTween.delayedCall(3.0f, () =>
        {
            m_warningIcon.SetActive(false);
        });
    }

    public void RemoveHatFromShop(string hatId)
    {
        Instance.WearingHatId.Remove(hatId);
        uiShop.UpdateNumberHat();
    }
    public void AddHatFromShop(string hatId)
    {
        Instance.WearingHatId.Add(hatId);
        uiShop.UpdateNumberHat();
    }

    /// <summary>
    /// Rebuilds the horde for any changed equipment and returns to the main menu, unless the result
    /// screen is still showing.
    /// </summary>
    public void BackFromShop()
    {
        this.CreateInitZombie();
        UIManager.HideUiElement("Shop_panel_info", "MontersRun", true);
        UIManager.HideUiElement("Shop", "MontersRun");

        BoostControl.instance.SetVisiblePanelStatus(true);

        bool resultShowed = UIManager.GetUiElements("Result", "MontersRun")[0].isVisible;


        MissionManager.instance.CheckFinishAllMission();
        MissionManager.instance.CheckNotify();

        if (!resultShowed)
        {
            UIManager.ShowUiElement("MainMenu", "MontersRun");
        }

    }

    /// <summary>
    /// Leaves the pause menu to the main menu, then abandons the run through ResetGame.
    /// </summary>
    public void BackFromIGM()
    {
        OnPauseGame(false);
        MusicManager.instance.RunSoundResult();
        UIManager.HideUiElement("IGM", "MontersRun");
        UIManager.HideUiElement("InGame", "MontersRun");
        UIManager.ShowUiElement("MainMenu", "MontersRun");
        this.ResetGame();
    }

    /// <summary>
    /// Resumes the run and restores the in-game panel.
    /// </summary>
    public void ResumeFromIGM()
    {
        OnPauseGame(false);
        UIManager.PlaySound("buttonClick");
        UIManager.HideUiElement("IGM", "MontersRun");
        UIManager.ShowUiElement("InGame", "MontersRun");
    }
    /// <summary>
    /// Both layouts are assumed to have the same children; the portrait count is used for both.
    /// </summary>
    private void HideAllTut()
    {
        for (int i = 0, max = m_tutorialPortrait.transform.childCount; i < max; i++)
        {
            m_tutorialPortrait.transform.GetChild(i).gameObject.SetActive(false);
            m_tutorialLandscape.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private string m_lastLeaderInfo = string.Empty;
    /// <summary>
    /// Opens the leaderboard after checking the connection and signing the user in if needed. Each
    /// failure shows a toast.
    /// </summary>
    private void ShowLeaderBoard()
    {
        InternetConntectionWatcher.Instance.CheckInternetImmediately((bool hasInternet) =>
        {
            if (hasInternet)
            {
                if (Social.localUser.authenticated)
                {
                    scvLeaderBoard.GetLeaderBoardFromServer(10);
                    UIManager.ShowUiElement("Leaderboard", "MontersRun");
                }
                else
                {
                    Social.localUser.Authenticate((bool success) =>
                    {
                        if (success)
                        {
                            scvLeaderBoard.GetLeaderBoardFromServer(10);
                            UIManager.ShowUiElement("Leaderboard", "MontersRun");
                        }
                        else
                        {
                            UIPopupToast.Instance.ShowPopup("Cannot log in Google Service!");
                            return;
                        }
                    });
                }
            }
            else
            {
                UIPopupToast.Instance.ShowPopup("There is no internet connection! Please check the connection and try again!");
                return;
            }
        });
    }
    /// <summary>
    /// Audio stays paused while this component is disabled.
    /// </summary>
    private void OnDisable()
    {
        AudioListener.pause = true;
    }
    /// <summary>
    /// Audio follows the app's pause state.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        AudioListener.pause = pauseStatus;
    }
}
