// The game's constants: vehicle sizes and seats by vehicle id, flip counts by VehicleType, the level folder.
using System.Collections.Generic;
using UnityEngine;

public static class GameDefines
{
    /// <summary>Size in map units by vehicle id: 0-1 dust bin, 2-3 car, 4 bus, 5-7 tank, 8 helicopter.</summary>
    public static readonly Vector2[] VEHICLE_ZONES =
    {
        new Vector2(1, 1), new Vector2(1, 1), new Vector2(2, 1), new Vector2(2, 1), new Vector2(3, 1),
        new Vector2(3, 1), new Vector2(3, 1), new Vector2(3, 1), new Vector2(2, 1)
    };

    /// <summary>Collider offset in pixels by vehicle id.</summary>
    public static readonly Vector2[] VEHICLE_BOX_COLLIDER_OFFSET = new Vector2[9];

    /// <summary>Zombie hits that flip a vehicle, by VehicleType (as the Flip_Car_2 ... Flip_Tank_16 sounds).</summary>
    public static readonly int[] VEHICLE_MAXS = { 2, 4, 8, 16 };

    /// <summary>Seats (local pixel positions on the roof) by vehicle skin id 0-7.</summary>
    public static readonly List<Vector2>[] VEHICLE_PEOPLE_SIT_MAP =
    {
        new List<Vector2>(), new List<Vector2>(),
        new List<Vector2> { new Vector2(0, 60) }, new List<Vector2> { new Vector2(-40, 60), new Vector2(40, 60) },
        new List<Vector2> { new Vector2(-100, 60), new Vector2(0, 60), new Vector2(100, 60) },
        new List<Vector2> { new Vector2(-60, 60), new Vector2(60, 60) }, new List<Vector2> { new Vector2(-60, 60), new Vector2(60, 60) },
        new List<Vector2> { new Vector2(-100, 60), new Vector2(0, 60), new Vector2(100, 60) }
    };

    /// <summary>Level files: a Resources key prefix for the game and a folder for the map editor.</summary>
    public const string LEVEL_WORKING_DIR = "levels/";
}
