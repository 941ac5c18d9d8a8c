/*
 * Describes one kind of object to be placed on a map: its type, size, map coordinates and count,
 * read from JSON through the named properties. hasPlacedOnMap tracks placement at runtime.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class PlacementObjectInfo
{
    [JsonProperty("ObjectType")]
    public ObjectType ObjectType;

    [JsonProperty("SizeX")]
    public float SizeX;
    [JsonProperty("SizeY")]
    public float SizeY;
    [JsonProperty("MapX")]
    public int MapX;
    [JsonProperty("MapY")]
    public int MapY;

    [JsonProperty("Count")]
    public int Count;

    public bool hasPlacedOnMap = false;

    public PlacementObjectInfo()
    {
    }

    /// <summary>
    /// Copies the JSON-backed fields, but always resets hasPlacedOnMap, so the copy starts unplaced
    /// whatever the source's state.
    /// </summary>
    public PlacementObjectInfo Clone()
    {
        return new PlacementObjectInfo()
        {
            ObjectType = this.ObjectType,
            SizeX = this.SizeX,
            SizeY = this.SizeY,
            MapX = this.MapX,
            MapY = this.MapY,
            Count = this.Count,
            hasPlacedOnMap = false
        };
    }
}
