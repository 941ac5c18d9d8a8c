/*
 * Drives a Unity editor screen for building level layouts. The user opens a zone, loads or starts
 * a level for a tunnel and version, generates or hand-edits its height map and placed objects, and
 * saves it as indented JSON in the working level directory. Every panel reads and writes
 * m_workingLevel, while m_zoneLevels caches the open zone's saved levels and m_selectingObject
 * indexes the working level's PlacementObjects. Redrawing runs OnFillWorkingLevel for ground
 * blocks, then OnFillLevelObjects for object samples, the object list and the stats text. Samples
 * and list entries are created in PlacementObjects order, so one index addresses an object, its
 * sample and its list entry.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MapEditor : MonoBehaviour
{

    /// <summary>
    /// One entry per zone, including the transition zone appended in Start; clicking entry t opens
    /// zone t.
    /// </summary>
    [SerializeField] List<MapEditorEntry> m_zonesEntries;
    [SerializeField] List<MapEditorEntry> m_levelsEntries;
    /// <summary>
    /// One entry per placed object, in PlacementObjects order; the highlighted entry is the one at
    /// m_selectingObject.
    /// </summary>
    [SerializeField] List<MapEditorEntry> m_objectInfoEntries;
    /// <summary>
    /// Seven zone-parameter rows; their order must match the labels set in Start, the fill order in
    /// OnChangedZone and the cases in OnChangedFieldValue.
    /// </summary>
    [SerializeField] List<EditFieldEntry> m_fieldEntries;
    /// <summary>
    /// Thirteen tunnel rows; their order must match the labels in Start, the fill order in
    /// OnChangedTunnel and the cases in OnChangedTunnelParamValue.
    /// </summary>
    [SerializeField] List<EditFieldEntry> m_tunnelParamEntries;
    [SerializeField] EditFieldEntry m_potionsField;
    [SerializeField] EditFieldEntry m_tunnelsField;
    /// <summary>
    /// Options are single letters, and option index n stands for Version 'a' + n.
    /// </summary>
    [SerializeField] TMP_Dropdown m_levelVersionDropDown;
    [SerializeField] TextMeshProUGUI m_unlockedZoneText;

    /// <summary>
    /// Supplies every ground and object sample; ClearAll in the fill and generate methods recycles
    /// them all at once.
    /// </summary>
    [SerializeField] GameObjectPool m_gameObjectPool;
    /// <summary>
    /// Scroll content that holds the samples; its width is set to 120 units per map cell.
    /// </summary>
    [SerializeField] RectTransform m_objectsRect;
    [SerializeField] TextMeshProUGUI m_infoText;

    /// <summary>
    /// Parallel to m_tabsButton: tab i's layer and button share index i.
    /// </summary>
    [SerializeField] GameObject[] m_tabLayers;
    [SerializeField] Button[] m_tabsButton;

    [SerializeField] TMP_Dropdown m_skinGroundDropDown;
    /// <summary>
    /// Ground blocks from OnFillWorkingLevel, kept so RefreshSkin can swap their sprite without
    /// rebuilding.
    /// </summary>
    List<EditorSampleObject> m_activeGrounds = new List<EditorSampleObject>();
    /// <summary>
    /// Object samples in PlacementObjects order, so m_activeObjects[i] shows PlacementObjects[i].
    /// </summary>
    List<EditorSampleObject> m_activeObjects = new List<EditorSampleObject>();

    [SerializeField] GameObject m_zoneListLayer, m_levelListLayer;
    [SerializeField] TextMeshProUGUI m_zoneNameText;
    /// <summary>
    /// Five fields for the selected object, by index: MapX, MapY, SizeX, SizeY, Count.
    /// </summary>
    [SerializeField] List<EditFieldEntry> m_objectInfos;
    [SerializeField] TextMeshProUGUI m_customCountText, m_workingLevelObjectNameText;
    [SerializeField] ScrollRect m_objectLayerScrollRect;
    [SerializeField] GameObject m_objectListLayer;

    /// <summary>
    /// Index into m_workingLevel.PlacementObjects; any out-of-range value, -1 by convention, means
    /// nothing is selected.
    /// </summary>
    int m_selectingObject;
    /// <summary>
    /// Levels read from disk for the open zone plus those saved this session, matched by TunnelIdx
    /// and Version.
    /// </summary>
    List<LevelConfig> m_zoneLevels = new List<LevelConfig>();
    /// <summary>
    /// The level under edit; ZoneIdx -1 means no zone is open.
    /// </summary>
    LevelConfig m_workingLevel = new LevelConfig();

    Sprite[] m_skinGrounds;
    int m_currentSkin;

    /// <summary>
    /// speedWall = ceil(BASE_SPEED + min(MAX_DELTA_SPEED, DELTA_SPEED * tunnel / 11)). Tunnel 0
    /// gives 3, tunnel 11 gives ceil(7.3) = 8, and from tunnel 17 the cap holds at ceil(9.5) = 10.
    /// DELTA_SPEED also sets how far a buffer block sits below the next ground.
    /// </summary>
    const float BASE_SPEED = 3f;
    const float MAX_DELTA_SPEED = 6.5f;
    const float DELTA_SPEED = 4.3f;
    const float DEPA_SPEED = 1.8f;

    List<ZoneParam> m_zoneParams;
    /// <summary>
    /// Potion total typed by the user; only GetNumberActiveMaps reads it.
    /// </summary>
    int m_potions;

    /// <summary>
    /// Shows only the layer at index tab and disables that tab's button so the open tab can't be
    /// clicked again; m_tabLayers must be at least as long as m_tabsButton.
    /// </summary>
    public void OnChangeTab(int tab)
    {
        for (int i = 0; i < m_tabsButton.Length; i++)
        {
            m_tabsButton[i].interactable = (i != tab);
            m_tabLayers[i].gameObject.SetActive(tab == i);
        }
    }
    /// <summary>
    /// Builds the static UI once and adds every field listener, so edits only commit after this
    /// runs. It ends by showing the zone list and loading the tunnel panel.
    /// </summary>
    void Start()
    {
        // Pooled samples are parented to the scroll content so they move with the map.
        m_gameObjectPool.SerDefaultHolder(m_objectsRect.transform);
        // Ground sprites for the skin dropdown; m_currentSkin indexes this array.
        m_skinGrounds = SpriteResourceManager.GetSprites("ground_tiles/");
        m_skinGroundDropDown.ClearOptions();
        m_skinGroundDropDown.AddOptions(new List<Sprite>(m_skinGrounds));
        m_currentSkin = 0;

        List<string> names = new List<string>();
        // The loop stops before 'z', so the dropdown holds 25 versions, 'a' through 'y'.
        for (char ch='a'; ch<'z'; ch++)
        {
            names.Add(ch.ToString());
        }
        m_levelVersionDropDown.ClearOptions();
        m_levelVersionDropDown.AddOptions(names);
        // Setting the dropdown value from code also fires this listener when the value changes,
        // which keeps m_workingLevel.Version in step.
        m_levelVersionDropDown.onValueChanged.AddListener((v) => { OnChangedVersion(); });

        m_zoneParams = DataConfigMrg.Instance.zoneParams;
        // PotionRequire -1 keeps this zone counted by GetNumberActiveMaps at any potion total, and
        // OnGenerateMap matches its Id to fix the map at 16 cells.
        ZoneParam extraZone = new ZoneParam();
        extraZone.Id = "TRANSITION_GROUND";
        extraZone.Name = "Transition Ground";
        extraZone.PotionRequire = -1;
        extraZone.ShortJump = 5;
        extraZone.MediumJump = 3;
        extraZone.LongJump = 1;
        extraZone.ImposibleJump = 0;
        extraZone.SwitchLane = 0;
        extraZone.MoveGround = 0;
        m_zoneParams.Add(extraZone);

        UIHelper.Instance.ResizeListEntries(m_zonesEntries, m_zoneParams.Count);
        for (int t = 0; t < m_zoneParams.Count; t++)
        {
            m_zonesEntries[t].nameText.text = m_zoneParams[t].Name;
            m_zonesEntries[t].button.onClick.RemoveAllListeners();
            // Copy of the loop variable for the lambda: a for-loop variable is shared across
            // iterations, so capturing t would give every button the final value.
            int idx = t;
            m_zonesEntries[t].button.onClick.AddListener(() => { OnChangedZone(idx); });
        }

        //7 editfield
        UIHelper.Instance.ResizeListEntries(m_fieldEntries, 7);
        // The label order here defines the column numbers that OnChangedFieldValue switches on.
        int fieldIdx = 0;
        m_fieldEntries[fieldIdx++].nameText.text = "PotionRequire";
        m_fieldEntries[fieldIdx++].nameText.text = "ShortJump";
        m_fieldEntries[fieldIdx++].nameText.text = "MediumJump";
        m_fieldEntries[fieldIdx++].nameText.text = "LongJump";
        m_fieldEntries[fieldIdx++].nameText.text = "ImposibleJump";
        m_fieldEntries[fieldIdx++].nameText.text = "SwitchLane";
        m_fieldEntries[fieldIdx++].nameText.text = "MoveGround";

        for (int f = 0; f < fieldIdx; f++)
        {
            int col = f;
            // Commits on end of edit rather than on every keystroke.
            m_fieldEntries[f].valueText.onEndEdit.AddListener((v) => { OnChangedFieldValue(col); });
        }

        //13 tunnel config
        UIHelper.Instance.ResizeListEntries(m_tunnelParamEntries, 13);
        int tIdx = 0;
        m_tunnelParamEntries[tIdx++].nameText.text = "CoinGroup";
        m_tunnelParamEntries[tIdx++].nameText.text = "NumHumanGroup";
        m_tunnelParamEntries[tIdx++].nameText.text = "MinSizeHuman";
        m_tunnelParamEntries[tIdx++].nameText.text = "MaxSizeHuman";
        m_tunnelParamEntries[tIdx++].nameText.text = "NumVehicles";
        m_tunnelParamEntries[tIdx++].nameText.text = "MinVehicleSize";
        m_tunnelParamEntries[tIdx++].nameText.text = "MaxVehicleSize";
        m_tunnelParamEntries[tIdx++].nameText.text = "NumBombGroup";
        m_tunnelParamEntries[tIdx++].nameText.text = "MinBombSize";
        m_tunnelParamEntries[tIdx++].nameText.text = "MaxBombSize";
        m_tunnelParamEntries[tIdx++].nameText.text = "MaxCarRace";
        m_tunnelParamEntries[tIdx++].nameText.text = "MaxPlaneRace";
        m_tunnelParamEntries[tIdx++].nameText.text = "BonusRate";

        for (int f = 0; f < tIdx; f++)
        {
            int col = f;
            m_tunnelParamEntries[f].valueText.onEndEdit.AddListener((v) => { OnChangedTunnelParamValue(col); });
        }

        //5 levelobject
        for (int f = 0; f < 5; f++)
        {
            int col = f;
            m_objectInfos[f].valueText.onEndEdit.AddListener((v) => { OnChangedLevelObjectInfo(col); });
        }

        m_potions = 100;
        m_potionsField.valueText.text = "100";
        m_unlockedZoneText.text = string.Format("/{0}", GetNumberActiveMaps());


        // Opens no zone and shows the zone list.
        OnChangedZone(-1);
        OnChangeTab(0);

        // With no zone open, m_zoneLevels is empty, so this ends with no level selected and
        // Version 'a'.
        OnChangedTunnel();
    }
    
    #region LEVEL DESIGN
    /// <summary>
    /// Opens zone idx, or the zone list for -1. It fills the zone's parameter rows, reloads its
    /// saved levels from disk, selects the first one and syncs the tunnel panel to that level's
    /// tunnel.
    /// </summary>
    public void OnChangedZone(int idx)
    {
        m_workingLevel.ZoneIdx = idx;

        for (int i = 0; i < m_zonesEntries.Count; i++)
        {
            // The open zone's button is disabled; for -1 every button stays clickable.
            m_zonesEntries[i].button.interactable = (i != idx);
        }

        if (idx == -1)
        {
            m_zoneListLayer.SetActive(true);
            m_levelListLayer.SetActive(false);
            m_objectListLayer.SetActive(false);
            return;
        }

        m_zoneListLayer.SetActive(false);
        m_levelListLayer.SetActive(true);
        m_objectListLayer.SetActive(true);

        // Changing zone resets to tunnel 0 until the zone's first level is loaded below.
        m_workingLevel.TunnelIdx = 0;
        m_tunnelsField.valueText.text = m_workingLevel.TunnelIdx.ToString();

        ZoneParam z = m_zoneParams[idx];
        int fieldIdx = 0;
        m_fieldEntries[fieldIdx++].valueText.text = z.PotionRequire.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.ShortJump.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.MediumJump.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.LongJump.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.ImposibleJump.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.SwitchLane.ToString();
        m_fieldEntries[fieldIdx++].valueText.text = z.MoveGround.ToString();

        m_zoneNameText.text = z.Name;

        m_currentSkin = 0;
        m_skinGroundDropDown.value = m_currentSkin;

        m_zoneLevels.Clear();
        // Only files whose path starts with "<working dir><zone id name>_" belong to the zone. A
        // level saved for tunnel 2, version b is named <id name>_2_b.json.
        string filePrefix = GameDefines.LEVEL_WORKING_DIR + z.GetIdName() + "_";
        string[] levelFileNames = Directory.GetFiles(GameDefines.LEVEL_WORKING_DIR, "*.json", SearchOption.TopDirectoryOnly);
        foreach (var f in levelFileNames)
        {
            if (!f.StartsWith(filePrefix))
                continue;

            // The .json extension is stripped because the loader takes the path without it; a null
            // result skips that file.
            LevelConfig config = DataConfigMrg.Instance.LoadRawLevelConfig(Path.ChangeExtension(f, null));
            if (config != null)
                m_zoneLevels.Add(config);
        }

        OnRefreshLevelList();
        // With no saved levels, index 0 is out of range, so this only clears the highlight and
        // sets Version 'a'. The working level's map and objects are left as they were.
        OnSelectZoneLevel(0);
        // The first level may be on another tunnel: show it and that tunnel's values.
        m_tunnelsField.valueText.text = m_workingLevel.TunnelIdx.ToString();
        // Parses the field just set and reselects the cached level that has that tunnel and
        // version.
        OnChangedTunnel();
    }
    #endregion

    #region LEVEL LIST
    /// <summary>
    /// Rebuilds the level buttons, each labeled "zone name - tunnel - version", from m_zoneLevels;
    /// does nothing while no zone is open.
    /// </summary>
    public void OnRefreshLevelList()
    {
        if (m_workingLevel.ZoneIdx == -1)
            return;

        int displayEntries = m_zoneLevels.Count;
        UIHelper.Instance.ResizeListEntries(m_levelsEntries, displayEntries);

        for (int t = 0; t < m_zoneLevels.Count; t++)
        {
            m_levelsEntries[t].nameText.text = string.Format("{0} - {1} - {2}", m_zoneParams[m_zoneLevels[t].ZoneIdx].Name, m_zoneLevels[t].TunnelIdx, m_zoneLevels[t].Version);
            m_levelsEntries[t].button.onClick.RemoveAllListeners();
            int idx = t;
            m_levelsEntries[t].button.onClick.AddListener(() => { OnSelectZoneLevel(idx); });
        }
    }

    /// <summary>
    /// Writes the working level to &lt;id name&gt;_&lt;tunnel&gt;_&lt;version&gt;.json, replacing
    /// any file with that name. It then updates the cached level with the same tunnel and version,
    /// or appends a new one and highlights it.
    /// </summary>
    public void OnSaveLevel()
    {
        if (m_workingLevel.ZoneIdx == -1)
            return;

        ZoneParam param = m_zoneParams[m_workingLevel.ZoneIdx];
        string rawJson = Newtonsoft.Json.JsonConvert.SerializeObject(m_workingLevel, Newtonsoft.Json.Formatting.Indented);

        string fileName = string.Format("{0}_{1}_{2}.json", param.GetIdName(), m_workingLevel.TunnelIdx, m_workingLevel.Version);
        ZombieTsunami.Utils.CheckPath(GameDefines.LEVEL_WORKING_DIR);
        File.WriteAllText(GameDefines.LEVEL_WORKING_DIR + fileName, rawJson);

        bool isAdd = true;
        for (int t = 0; t < m_zoneLevels.Count; t++)
        {
            if (m_zoneLevels[t].TunnelIdx == m_workingLevel.TunnelIdx && m_zoneLevels[t].Version == m_workingLevel.Version)
            {
                // The matched entry keeps its place and label, so the list needs no refresh.
                m_zoneLevels[t].CopyFrom(m_workingLevel);
                isAdd = false;
                break;
            }
        }
        if (isAdd)
        {
            LevelConfig level = new LevelConfig();
            // A separate LevelConfig instance, not m_workingLevel itself, goes into the cache.
            level.CopyFrom(m_workingLevel);
            m_zoneLevels.Add(level);
            OnRefreshLevelList();

            for (int t = 0; t < m_levelsEntries.Count; t++)
            {
                // The appended level is last in the list, so the last entry is highlighted.
                m_levelsEntries[t].SetHighlight(t == m_levelsEntries.Count - 1);
            }
        }
    }

    public void OnChangedVersion()
    {
        // Dropdown index n maps to the letter 'a' + n; index 2 gives 'c'.
        m_workingLevel.Version = (char)('a' + m_levelVersionDropDown.value);
    }

    /// <summary>
    /// Copies cached level idx into the working level and redraws it with nothing selected. An
    /// out-of-range idx only clears the highlight and sets Version 'a'.
    /// </summary>
    public void OnSelectZoneLevel(int idx)
    {
        for (int i = 0; i < m_levelsEntries.Count; i++)
        {
            m_levelsEntries[i].SetHighlight(i == idx);
        }

        // Reset first; for a valid idx the dropdown is set again below to the loaded version,
        // which fires OnChangedVersion with that same letter.
        m_levelVersionDropDown.value = 0;

        if (idx < 0 || idx >= m_zoneLevels.Count)
        {
            // Set directly because the dropdown listener only fires when the value changes, and it
            // may already have been 0.
            m_workingLevel.Version = 'a';
            return;
        }

        m_workingLevel.CopyFrom(m_zoneLevels[idx]);
        m_levelVersionDropDown.value = m_workingLevel.Version - 'a';

        // Sorting before drawing makes the samples and list entries come out in MapX order.
        SortLevelObjects();
        OnFillWorkingLevel();
        // The old selection index refers to the previous level's objects, so it is cleared.
        OnSelectLevelObject(-1);
    }
    #endregion

    #region LEVEL OBJECT LIST
    public void OnDeleteLevelObject(int idx)
    {
        if (idx < 0 || idx >= m_workingLevel.PlacementObjects.Count)
            return;

        m_workingLevel.PlacementObjects.RemoveAt(idx);
        OnFillLevelObjects();
        // The selection follows the same object after removal. With selection 4, deleting 2
        // selects 3; deleting the selected object selects none; a selection before idx is
        // unchanged.
        OnSelectLevelObject(m_selectingObject == idx ? -1 : m_selectingObject - (m_selectingObject > idx ? 1 : 0));
    }

    /// <summary>
    /// Adds an object for button type 0–6 (Vehicle, Human, Bomb, Diamond, CarRace, PlaneRace,
    /// Bonus) at the cell on the view's left edge, then sorts, redraws and selects it; other values
    /// are ignored.
    /// </summary>
    public void NewLevelObject(int objectType)
    {
        if (objectType < 0 || objectType >= 7)
            return;

        PlacementObjectInfo newObject = new PlacementObjectInfo();
        // Content moves left as the view scrolls right, and each cell is 120 units wide, so
        // anchoredPosition.x -600 places the object at MapX 5.
        newObject.MapX = -(int)(m_objectLayerScrollRect.content.anchoredPosition.x / 120f);
        newObject.MapY = 0;
        newObject.SizeX = 1;
        newObject.SizeY = 1;
        if (objectType == 0)
        {
            newObject.ObjectType = ObjectType.Vehicle;
            // For vehicles, Count picks the VEHICLE_ZONES row that sets the size; row 0 here.
            newObject.Count = 0;
            newObject.SizeX = GameDefines.VEHICLE_ZONES[newObject.Count].x;
            newObject.SizeY = GameDefines.VEHICLE_ZONES[newObject.Count].y;

        }
        else if (objectType == 1)
        {
            newObject.ObjectType = ObjectType.Human;
            newObject.Count = 1;
        }
        else if (objectType == 2)
        {
            newObject.ObjectType = ObjectType.Bomb;
            newObject.Count = 1;
        }
        else if (objectType == 3)
        {
            newObject.ObjectType = ObjectType.Diamond;
            newObject.Count = 1;
            newObject.SizeX = 3;
            newObject.SizeY = 2;
        }
        else if (objectType == 4)
        {
            newObject.ObjectType = ObjectType.CarRace;
            newObject.Count = 10;
            newObject.SizeX = 10;
            newObject.SizeY = 1;
        }
        else if (objectType == 5)
        {
            newObject.ObjectType = ObjectType.PlaneRace;
            newObject.Count = 10;
            newObject.SizeX = 10;
            newObject.SizeY = 1;
        }
        else
        {
            newObject.ObjectType = ObjectType.Bonus;
            newObject.Count = 50;
            newObject.SizeX = 1;
            newObject.SizeY = 1;
        }

        m_workingLevel.PlacementObjects.Add(newObject);

        SortLevelObjects();
        OnFillLevelObjects();
        // Found by reference because the sort may have moved it.
        OnSelectLevelObject(m_workingLevel.PlacementObjects.IndexOf(newObject));
    }

    /// <summary>
    /// Selects object idx or none and highlights its list entry and sample. It fills the five info
    /// fields and relabels the Count field by type; with no selection the fields become read-only
    /// and the method returns early.
    /// </summary>
    public void OnSelectLevelObject(int idx)
    {
        m_selectingObject = idx;
        for (int i = 0; i < m_workingLevel.PlacementObjects.Count; i++)
        {
            // The loop runs to the object count, so m_objectInfoEntries must already be sized by
            // OnFillLevelObjects.
            m_objectInfoEntries[i].SetHighlight(i == idx);
        }

        if (m_selectingObject < 0 || m_selectingObject >= m_workingLevel.PlacementObjects.Count)
        {
            m_workingLevelObjectNameText.text = "None";
            for (int i = 0; i < m_objectInfos.Count; i++)
            {
                m_objectInfos[i].valueText.readOnly = true;
            }
            return;
        }
        else
        {
            for (int i = 0; i < m_objectInfos.Count; i++)
            {
                m_objectInfos[i].valueText.readOnly = false;
            }

            PlacementObjectInfo info = m_workingLevel.PlacementObjects[m_selectingObject];
            m_workingLevelObjectNameText.text = info.ObjectType.ToString();

            m_objectInfos[0].valueText.text = info.MapX.ToString();
            m_objectInfos[1].valueText.text = info.MapY.ToString();
            m_objectInfos[2].valueText.text = info.SizeX.ToString();
            m_objectInfos[3].valueText.text = info.SizeY.ToString();
            m_objectInfos[4].valueText.text = info.Count.ToString();

            // The fifth field means different things per type, so only its label changes; the
            // value is still written to Count.
            if (info.ObjectType == ObjectType.Bonus)
            {
                m_customCountText.text = "Rate";
            }
            else if (info.ObjectType == ObjectType.CarRace || info.ObjectType == ObjectType.PlaneRace)
            {
                m_customCountText.text = "Unused";
            }
            else if (info.ObjectType == ObjectType.Diamond)
            {
                m_customCountText.text = "Kind";
            }
            else if (info.ObjectType == ObjectType.Vehicle)
            {
                m_customCountText.text = "Kind";
            }
            else
            {
                m_customCountText.text = "Count";
            }
        }

        for (int t = 0; t < m_activeObjects.Count; t++)
        {
            m_activeObjects[t].SetHighlight(t == m_selectingObject);
        }
    }

    /// <summary>
    /// Commits info field idx into the selected object, then resorts if needed, redraws and
    /// reselects. TryParse writes 0 when the text doesn't parse, so bad input sets that value to 0.
    /// </summary>
    public void OnChangedLevelObjectInfo(int idx)
    {
        if (m_selectingObject < 0 || m_selectingObject >= m_workingLevel.PlacementObjects.Count)
            return;

        PlacementObjectInfo info = m_workingLevel.PlacementObjects[m_selectingObject];
        switch (idx)
        {
            case 0:      
                int.TryParse(m_objectInfos[idx].valueText.text, out info.MapX);
			break;
			case 1:	
				int.TryParse(m_objectInfos[idx].valueText.text, out info.MapY);
			break;
			case 2:			
				float.TryParse(m_objectInfos[idx].valueText.text, out info.SizeX);
			break;
			case 3:		
				float.TryParse(m_objectInfos[idx].valueText.text, out info.SizeY);
			break;
			case 4:		
				int.TryParse(m_objectInfos[idx].valueText.text, out info.Count);
                if (info.ObjectType == ObjectType.Vehicle)
                {
                    // For vehicles, Count picks the row in VEHICLE_ZONES that sets the size, so it
                    // is kept to a valid index into that table.
                    info.Count = Mathf.Clamp(info.Count, 0, GameDefines.VEHICLE_ZONES.Length - 1);
                    info.SizeX = GameDefines.VEHICLE_ZONES[info.Count].x;
                    info.SizeY = GameDefines.VEHICLE_ZONES[info.Count].y;
                }
                else if (info.ObjectType == ObjectType.Human)
                {
                    // Integer division: Count 1 gives SizeX 1, Count 2 gives 2, Count 5 gives 3.
                    // Bombs below use the same formula.
                    info.SizeX = 1 + (info.Count + 1) / 3;
                }
                else if (info.ObjectType == ObjectType.Bomb)
                {
                    info.SizeX = 1 + (info.Count + 1) / 3;
                }
                break;
        }

        // Only MapX changes the sort order, so only that field needs a resort before redrawing.
        if (idx == 0)
        {
            SortLevelObjects();
        }
        OnFillLevelObjects();
        // Reselected by reference because the sort may have changed its index.
        OnSelectLevelObject(m_workingLevel.PlacementObjects.IndexOf(info));
    }

    public void OnChangeSkin()
    {
        m_currentSkin = m_skinGroundDropDown.value;
        RefreshSkin();
    }

    /// <summary>
    /// Reskins the existing ground blocks in place; m_currentSkin must be a valid index into
    /// m_skinGrounds.
    /// </summary>
    public void RefreshSkin()
    {
        for (int i = 0; i < m_activeGrounds.Count; i++)
        {
            m_activeGrounds[i].SetGround(m_skinGrounds[m_currentSkin]);
        }
    }
    #endregion

    #region RAW SETTINGS
    public void OnChangedPotion()
    {
        // Unparsable text leaves m_potions at 0.
        int.TryParse(m_potionsField.valueText.text, out m_potions);
        m_unlockedZoneText.text = string.Format("/{0}", GetNumberActiveMaps());
    }

    /// <summary>
    /// Reads the tunnel field into the working level, shows that tunnel's 13 parameters, then
    /// selects the cached level with the same tunnel and version. If none matches, the working
    /// level keeps its map and objects and its Version is set to 'a'.
    /// </summary>
    public void OnChangedTunnel()
    {
        int.TryParse(m_tunnelsField.valueText.text, out m_workingLevel.TunnelIdx);
        TunnelParam tunnel = DataConfigMrg.Instance.GetTunnelParam(m_workingLevel.TunnelIdx);

        int tIdx = 0;
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.CoinGroup.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.NumHumanGroup.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MinSizeHuman.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MaxSizeHuman.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.NumVehicles.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MinVehicleSize.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MaxVehicleSize.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.NumBombGroup.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MinBombSize.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MaxBombSize.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MaxCarRace.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.MaxPlaneRace.ToString();
        m_tunnelParamEntries[tIdx++].valueText.text = tunnel.BonusRate.ToString();

        int updateLevel = -1;
        for (int t = 0; t < m_zoneLevels.Count; t++)
        {
            if (m_zoneLevels[t].TunnelIdx == m_workingLevel.TunnelIdx && m_zoneLevels[t].Version == m_workingLevel.Version)
            {
                updateLevel = t;
                break;
            }
        }
        OnSelectZoneLevel(updateLevel);
    }
    #endregion

    /// <summary>
    /// Counts zones whose PotionRequire is at most m_potions and never reports fewer than 3. Two
    /// unlocked zones still give 3, and the transition zone's -1 always counts.
    /// </summary>
    int GetNumberActiveMaps()
    {
        int num = 0;
        for (int t = 0; t < m_zoneParams.Count; t++)
        {
            if (m_zoneParams[t].PotionRequire > m_potions)
                continue;

            num++;
        }
        if (num<3)
            return 3;

        return num;
    }

    #region USED TILES
    /// <summary>
    /// Rebuilds the ground from the height map, where -1 marks a gap: one block per run of equal
    /// heights, plus a buffer block in gaps longer than speedWall. The pool is cleared first, which
    /// recycles object samples too, so the objects are redrawn at the end.
    /// </summary>
    public void OnFillWorkingLevel()
    {
        m_activeGrounds.Clear();
        m_activeObjects.Clear();

        m_gameObjectPool.ClearAll();
        List<int> heightMap = m_workingLevel.GetHeightMap();

        // The longest gap allowed before a buffer block is added; see the speed constants for
        // worked values.
        int speedWall = Mathf.CeilToInt(BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * m_workingLevel.TunnelIdx / 11));
        int lenght = heightMap.Count;
        float sizeScaleX = 1f;
        float posScaleX = 0f;

        int idx = 0;
        while (idx < lenght)
        {
            int h = heightMap[idx];
            if (h != -1)
            {
                int j = idx + 1;
                for (; j < lenght && heightMap[idx] == heightMap[j]; j++) { }

                EditorSampleObject go = null;
			    float newHeight = h * 1.2f;
                go = m_gameObjectPool.New<EditorSampleObject>();
                m_activeGrounds.Add(go);
                go.SetGround(m_skinGrounds[m_currentSkin]);
			    go.SetMapPos(new Vector2(posScaleX + (idx * sizeScaleX), newHeight));
			    go.SetSize(new Vector2(j - idx - 0.05f, newHeight - -1f));
                go.name = string.Format("Ground_{0}x{1}", idx, j - idx);

                idx = j;
            }
            else
            {
                // Gap run: the scan stops at the next cell that isn't -1, and that cell's height
                // sets the buffer level; a gap reaching the map's end uses height 0.
                int imin = idx;
                int imax = idx + 1;
                for (; imax < lenght && heightMap[imin] == heightMap[imax]; imax++) { }
                idx = imax;
                int afterMaxHeight = 0;
                if (imax < lenght)
                {
                    afterMaxHeight = heightMap[imax];
                }

                int gapLength = imax - imin;
                // The buffer sits speedWall cells after the gap starts and DELTA_SPEED below the
                // next ground. With speedWall 3, gap cells 5–9 and next height 1, the block is at
                // x 8, y 1.2 - 4.3 = -3.1.
                if (gapLength > speedWall)
                {
                    int bufferWidth = 1;
                    if (speedWall > gapLength + 1)
                    {
                        bufferWidth = UnityEngine.Random.Range(1, 3);
                    }

                    // Create buffer block
                    EditorSampleObject go = m_gameObjectPool.New<EditorSampleObject>();
                    m_activeGrounds.Add(go);
                    go.SetGround(m_skinGrounds[m_currentSkin]);
                    float otherHeight = afterMaxHeight * 1.2f;
                    go.SetMapPos(new Vector2(posScaleX + ((imin + speedWall) * sizeScaleX), otherHeight - DELTA_SPEED));
                    go.SetSize(new Vector2(sizeScaleX * bufferWidth, otherHeight - -1f));
                    gapLength = 0;
                    go.name = string.Format("GroundBuffer_{0}x{1}", idx, bufferWidth);

                    imax -= bufferWidth;
                }
            }
        }

        // The content width follows the map length at 120 units per cell, the same scale the
        // scroll and placement math use.
        m_objectsRect.sizeDelta = new Vector2(lenght * 120f, m_objectsRect.sizeDelta.y);
        OnFillLevelObjects();
    }

    /// <summary>
    /// Stable insertion sort by MapX into a new list that replaces PlacementObjects. Each object
    /// goes before the first one with a larger MapX, so objects with equal MapX keep their order;
    /// lists of 0 or 1 objects are left untouched.
    /// </summary>
    public void SortLevelObjects()
    {
        PlacementObjectInfo selecting = null;
        if (m_selectingObject != -1 && m_selectingObject < m_workingLevel.PlacementObjects.Count)
        {
            selecting = m_workingLevel.PlacementObjects[m_selectingObject];

        }
        if (m_workingLevel.PlacementObjects.Count > 1)
        {
            List<PlacementObjectInfo> newInfos = new List<PlacementObjectInfo>();
            newInfos.Add(m_workingLevel.PlacementObjects[0]);
            for (int t = 1; t < m_workingLevel.PlacementObjects.Count; t++)
            {
                bool isAdd = false;
                for (int k = 0; k < newInfos.Count; k++)
                {
                    if (m_workingLevel.PlacementObjects[t].MapX < newInfos[k].MapX)
                    {
                        newInfos.Insert(k, m_workingLevel.PlacementObjects[t]);
                        isAdd = true;
                        break;
                    }
                }
                if (!isAdd)
                {
                    newInfos.Add(m_workingLevel.PlacementObjects[t]);
                }
            }
            m_workingLevel.PlacementObjects = newInfos;
        }
    }

    /// <summary>
    /// Recreates one sample per object in PlacementObjects order and wires its select and delete
    /// buttons to that index. It also counts objects by type for the info text and rebuilds the
    /// object list. The buttons capture indices, so this must run again after any change to the
    /// list order.
    /// </summary>
    public void OnFillLevelObjects()
    {
        for (int i = 0; i < m_activeObjects.Count; i++)
        {
            m_activeObjects[i].gameObject.SetActive(false);
        }
        m_activeObjects.Clear();

        int speedWall = Mathf.CeilToInt(BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * m_workingLevel.TunnelIdx / 11));
        int lenght = m_workingLevel.HeightMap.Length;
        float sizeScaleX = 1f;

        List<PlacementObjectInfo> placements = m_workingLevel.PlacementObjects;
        int numHumans = 0;
        int numVehicles = 0;
        int numBombs = 0;
        int numDiamonds = 0;
        int numMoving = 0;
        int numBonus = 0;
        for (int t = 0; t < placements.Count; t++)
        {
            EditorSampleObject sample = m_gameObjectPool.New<EditorSampleObject>();
            sample.name = string.Format("{0}.{1}", placements[t].ObjectType, placements[t].MapX);
            
            int idx = t;
            sample.selectObjectButton.onClick.RemoveAllListeners();
            sample.selectObjectButton.onClick.AddListener(() => { OnSelectLevelObject(idx); });
            sample.deleteObjectButton.onClick.RemoveAllListeners();
            sample.deleteObjectButton.onClick.AddListener(() => { OnDeleteLevelObject(idx); });

            m_activeObjects.Add(sample);
            sample.SetObject(placements[t]);

            if (placements[t].ObjectType == ObjectType.Human)
            {
                numHumans++;
            }
            else if (placements[t].ObjectType == ObjectType.Vehicle)
            {
                numVehicles++;
            }
            else if (placements[t].ObjectType == ObjectType.Bomb)
            {
                numBombs++;
            }
            else if (placements[t].ObjectType == ObjectType.CarRace)
            {
                numMoving++;
            }
            else if (placements[t].ObjectType == ObjectType.PlaneRace)
            {
                numMoving++;
            }
            else if (placements[t].ObjectType == ObjectType.Diamond)
            {
                numDiamonds++;
            }
            else if (placements[t].ObjectType == ObjectType.Bonus)
            {
                numBonus++;
            }
        }

        //dififcuty data
        int minJumpFar = (speedWall + 1) / 2;
        int medJumpFar = (speedWall + minJumpFar) / 2;
        int maxJumpFar = speedWall;
        int impJumpFar = speedWall + 2;
        string descText = string.Empty;
        descText += string.Format("Map Size: {0} cells\n", lenght);
        descText += string.Format("minJump/medJump/maxJump/impJump far: {0}/{1}/{2}/{3}\n", minJumpFar, medJumpFar, maxJumpFar, impJumpFar);
        descText += string.Format("numHumanGroup: {0}\n", numHumans);
        descText += string.Format("numStaticVehicle: {0}\n", numVehicles);
        descText += string.Format("numMovingVehicle: {0}\n", numMoving);
        descText += string.Format("numBombGroup: {0}\n", numBombs);
        descText += string.Format("numDiamondGroup: {0}\n", numDiamonds);
        descText += string.Format("numbonus: {0}\n", numBonus);

        m_infoText.text = descText;

        UIHelper.Instance.ResizeListEntries(m_objectInfoEntries, placements.Count);
        for (int t = 0; t < placements.Count; t++)
        {
            m_objectInfoEntries[t].nameText.text = string.Format("{0} - {1}", t, placements[t].ObjectType);
            m_objectInfoEntries[t].button.onClick.RemoveAllListeners();
            int idx = t;
            // Selects the object and, when its cell lies outside the visible span, scrolls to
            // centre it.
            m_objectInfoEntries[t].button.onClick.AddListener(() => 
            { 
                OnSelectLevelObject(idx);

                float vpWidth = m_objectLayerScrollRect.viewport.rect.width;
                float itemPos = m_workingLevel.PlacementObjects[idx].MapX * 120f;
                // The visible content spans -x to -x + viewport width. With x -1200 and width 960,
                // MapX 20 (2400) lies past 2160, so x becomes -2400 + 480 = -1920, centring it.
                if (itemPos < -m_objectLayerScrollRect.content.anchoredPosition.x)
                {
                    m_objectLayerScrollRect.content.anchoredPosition = new Vector2(-itemPos + vpWidth/2, m_objectLayerScrollRect.content.anchoredPosition.y);
                }
                else if (itemPos > -m_objectLayerScrollRect.content.anchoredPosition.x + vpWidth)
                {
                    m_objectLayerScrollRect.content.anchoredPosition = new Vector2(-itemPos + vpWidth / 2, m_objectLayerScrollRect.content.anchoredPosition.y);
                }
            });
        }
    }
    #endregion

    #region GENERATOR LAYER
    /// <summary>
    /// Replaces the working level's map and objects with random ones for the open zone and current
    /// tunnel, then redraws with nothing selected. A zone must be open, since ZoneIdx indexes
    /// m_zoneParams.
    /// </summary>
    public void OnGenerateMap()
    {
        m_activeGrounds.Clear();
        m_gameObjectPool.ClearAll();

        ZoneParam zone = m_zoneParams[m_workingLevel.ZoneIdx];
        int speedWall = Mathf.CeilToInt(BASE_SPEED + Mathf.Min(MAX_DELTA_SPEED, DELTA_SPEED * m_workingLevel.TunnelIdx / 11));
        List<int> heightMap = ZoneSpawnHelper.RandomZoneMap(zone, 0, speedWall);
        // The transition ground is kept at exactly 16 cells, padded with height 0 or trimmed.
        if (zone.Id == "TRANSITION_GROUND")
        {
            //make transition last 4x4
            if (heightMap.Count < 16)
            {
                for (int t = heightMap.Count; t < 16; t++)
                {
                    heightMap.Add(0);
                }
            }
            else if (heightMap.Count > 16)
            {
                heightMap.RemoveRange(16, heightMap.Count - 16);
            }
        }
        // Objects are generated after any trimming so they fit the final map.
        List<PlacementObjectInfo> placements = ZoneSpawnHelper.RandomObjects(heightMap, m_workingLevel.TunnelIdx);
        m_workingLevel.PlacementObjects = placements;
        m_workingLevel.SetHeightMap(heightMap);
        //fill
        OnFillWorkingLevel();
        OnSelectLevelObject(-1);
    }
    #endregion

    #region EDIT FIELD
    /// <summary>
    /// Writes zone field col into the open zone's ZoneParam, with unparsable text becoming 0.
    /// Column numbers follow the label order set in Start, and a zone must be open.
    /// </summary>
    public void OnChangedFieldValue(int col)
    {
        ZoneParam zoneParam = m_zoneParams[m_workingLevel.ZoneIdx];
        switch (col)
        {
            case 0:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.PotionRequire);
                break;
            case 1:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.ShortJump);
                break;
            case 2:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.MediumJump);
                break;
            case 3:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.LongJump);
                break;
            case 4:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.ImposibleJump);
                break;
            case 5:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.SwitchLane);
                break;
            case 6:
                int.TryParse(m_fieldEntries[col].valueText.text, out zoneParam.MoveGround);
                break;
        }
    }

    public void OnChangedTunnelParamValue(int col)
    {
        // Edits the TunnelParam returned for the working level's current tunnel; unparsable text
        // becomes 0.
        TunnelParam tp = DataConfigMrg.Instance.GetTunnelParam(m_workingLevel.TunnelIdx);
        switch (col)
        {
            case 0:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.CoinGroup);
                break;
            case 1:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.NumHumanGroup);
                break;
            case 2:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MinSizeHuman);
                break;
            case 3:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MaxSizeHuman);
                break;
            case 4:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.NumVehicles);
                break;
            case 5:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MinVehicleSize);
                break;
            case 6:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MaxVehicleSize);
                break;
            case 7:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.NumBombGroup);
                break;
            case 8:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MinBombSize);
                break;
            case 9:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MaxBombSize);
                break;
            case 10:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MaxCarRace);
                break;
            case 11:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.MaxPlaneRace);
                break;
            case 12:
                int.TryParse(m_tunnelParamEntries[col].valueText.text, out tp.BonusRate);
                break;
        }
    }

    #endregion

    #region EDIT FIELD
    /// <summary>
    /// While the object list is shown, arrow keys move the selected object one cell at a time. MapY
    /// stays within 0–1 and MapX within 0 to map length - 2. Horizontal moves resort and rebuild
    /// the samples; vertical moves only reposition the selected sample.
    /// </summary>
    private void Update()
    {
        if (m_objectListLayer.gameObject.activeSelf)
        {
            if (m_selectingObject >= 0 && m_selectingObject < m_workingLevel.PlacementObjects.Count)
            {
                PlacementObjectInfo info = m_workingLevel.PlacementObjects[m_selectingObject];
                bool changed = false;
                bool needsSort = false;
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    if (info.MapY < 1)
                    {
                        info.MapY++;
                        changed = true;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    if (info.MapY > 0)
                    {
                        info.MapY--;
                        changed = true;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (info.MapX > 0)
                    {
                        info.MapX--;
                        needsSort = true;
                        changed = true;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    // With a 50-cell map, MapX stops at 48.
                    if (info.MapX < m_workingLevel.HeightMap.Length - 2)
                    {
                        info.MapX++;
                        needsSort = true;
                        changed = true;
                    }
                }

                if (changed)
                {
                    if (needsSort)
                    {
                        SortLevelObjects();
                        OnFillLevelObjects();
                        OnSelectLevelObject(m_workingLevel.PlacementObjects.IndexOf(info));
                    }
                    else
                    {
                        OnSelectLevelObject(m_selectingObject);
                        // m_activeObjects shares the PlacementObjects order, so the selected index
                        // picks its sample, which is moved to x - 0.1 and y * 1.2.
                        m_activeObjects[m_selectingObject].SetMapPos(new Vector2(info.MapX - 0.1f, info.MapY * 1.2f));
                    }

                    // The same scroll-into-view rule as the object list entries: a cell outside
                    // the visible span is centred in the viewport.
                    float itemPos = info.MapX * 120f;
                    float vpWidth = m_objectLayerScrollRect.viewport.rect.width;
                    if (itemPos < -m_objectLayerScrollRect.content.anchoredPosition.x)
                    {
                        m_objectLayerScrollRect.content.anchoredPosition = new Vector2(-itemPos + vpWidth / 2, m_objectLayerScrollRect.content.anchoredPosition.y);
                    }
                    else if (itemPos > -m_objectLayerScrollRect.content.anchoredPosition.x + vpWidth)
                    {
                        m_objectLayerScrollRect.content.anchoredPosition = new Vector2(-itemPos + vpWidth / 2, m_objectLayerScrollRect.content.anchoredPosition.y);
                    }
                }
            }
        }
    }
    #endregion
}
