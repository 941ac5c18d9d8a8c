// One level: a height per column (one character each, '-' for a hole) and the objects placed on it.
// Newtonsoft writes it (map editor) and reads it (DataConfigMrg.LoadRawLevelConfig).
using System.Collections.Generic;
using System.Text;

public class LevelConfig
{
    public string HeightMap = "";
    public List<PlacementObjectInfo> PlacementObjects = new List<PlacementObjectInfo>();
    public int ZoneIdx;
    public int TunnelIdx;
    public char Version = 'a';

    /// <summary>Column heights: '0'-'9' give 0-9, any other character a hole (-1).</summary>
    public List<int> GetHeightMap()
    {
        List<int> heights = new List<int>(HeightMap.Length);
        foreach (char c in HeightMap)
            heights.Add(c >= '0' && c <= '9' ? c - '0' : -1);
        return heights;
    }

    public void SetHeightMap(List<int> heights)
    {
        StringBuilder sb = new StringBuilder(heights.Count);
        foreach (int h in heights)
            sb.Append(h < 0 ? '-' : (char)('0' + h));
        HeightMap = sb.ToString();
    }

    public void Clear()
    {
        HeightMap = "";
        PlacementObjects = new List<PlacementObjectInfo>();
    }

    /// <summary>Deep copy: the placements are copied, not shared.</summary>
    public void CopyFrom(LevelConfig other)
    {
        HeightMap = other.HeightMap;
        ZoneIdx = other.ZoneIdx;
        TunnelIdx = other.TunnelIdx;
        Version = other.Version;
        PlacementObjects = new List<PlacementObjectInfo>();
        foreach (PlacementObjectInfo p in other.PlacementObjects)
        {
            PlacementObjectInfo copy = p.Clone();
            copy.hasPlacedOnMap = p.hasPlacedOnMap;
            PlacementObjects.Add(copy);
        }
    }
}
