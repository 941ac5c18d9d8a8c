/*
 * Builds a two-lane level zone and fills it with objects. RandomZoneMap turns jump counts into a
 * per-column list that holds the lane height for ground columns and -1 for gaps. RandomObjects
 * then places objects on that list through a two-row grid indexed [lane, column], where -1 means
 * free, 999 means blocked and an object index marks an anchor. PlaceObject scores every cell with
 * a per-type rule and picks one by weighted random draw. Objects are placed in shuffled order, so
 * earlier ones block later ones, and an object with no scoring cell is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZoneSpawnHelper
{
	/// <summary>
	/// True when every column in [x, x+sizeW) has height y. Columns outside the list are skipped,
	/// so a span lying wholly off the map counts as ground, while a gap column (-1) fails for lane
	/// 0 or 1.
	/// </summary>
	public static bool IsInGround(int x, int y, int sizeW, List<int> heightMaps)
	{
		for (int i = x; i < x + sizeW; i++)
		{
			if (i < 0 || i >= heightMaps.Count)
				continue;

			int height = heightMaps[i];
			if (height != y)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Looks for anything other than -1 in rows y to y+sizeY-1 and columns x to x+sizeW-1. Rows 2
	/// and above are skipped because the grid has two rows, but columns are not range-checked, so
	/// callers must keep x+sizeW within the grid.
	/// </summary>
	public static bool IsOverlapOther(int x, int y, int sizeW, int sizeY, int[,] objMatt)
	{
		for (int i=0; i<sizeY; i++)
        {
			if (y + i >= 2)
				continue;

			for (int j=x; j<x+sizeW; j++)
            {
				if (objMatt[y + i, j] != -1)
					return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Returns 0 when the spot is within 2 columns of the left edge, reaches the last column, is
    /// not on level ground at lane y, or overlaps another object. Otherwise it returns 100, halved
    /// to 50 when the surroundings hold any object, or doubled to 200 when the surroundings are
    /// uneven but free.
    /// </summary>
    public static int GetHumanScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
    {
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		if (!IsInGround(x, y, sizeW, heightMaps))
			return 0;

		if (IsOverlapOther(x, y, sizeW, sizeH, objMatt))
			return 0;

		int nx = Mathf.Max(2, x - 2);
		// The surroundings run from x-2 (at least column 2) up to, but not including, x+sizeW+2
		// capped at Count-1. With x 5, sizeW 2 and Count 40, nx is 3 and nw is 9-3=6, so columns 3
		// to 8 are checked.
		int nw = Mathf.Min(heightMaps.Count - 1, x + sizeW + 2) - nx;

		bool unevenAround = !IsInGround(nx, y, nw, heightMaps);
		bool crowdedAround = IsOverlapOther(nx, y, nw, sizeH, objMatt);

		int sc = 100;
		if (crowdedAround)
			sc /= 2;
		else if (unevenAround)
			sc *= 2;

		return sc;
	}

	public static int GetVehicleScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		if (!IsInGround(x, y, sizeW, heightMaps))
			return 0;

		if (IsOverlapOther(x, y, sizeW, sizeH, objMatt))
			return 0;

		// The left edge of the surroundings floors at 4 instead of 2, and uneven surroundings
		// reject the spot outright instead of raising its score.
		int nx = Mathf.Max(4, x - 2);
		int nw = Mathf.Min(heightMaps.Count - 1, x + sizeW + 2) - nx;

		bool unevenAround = !IsInGround(nx, y, nw, heightMaps);
		if (unevenAround)
			return 0;

		bool crowdedAround = IsOverlapOther(nx, y, nw, sizeH, objMatt);

		int sc = 100;
		if (crowdedAround)
			sc /= 2;

		return sc;
	}

	public static int GetBombScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		if (!IsInGround(x, y, sizeW, heightMaps))
			return 0;

		if (IsOverlapOther(x, y, sizeW, sizeH, objMatt))
			return 0;

		int nx = Mathf.Max(2, x - 2);
		int nw = Mathf.Min(heightMaps.Count - 1, x + sizeW + 2) - nx;

		// For bombs only crowding matters; the level of the surrounding ground is ignored.
		bool crowdedAround = IsOverlapOther(nx, y, nw, sizeH, objMatt);

		int sc = 100;
		if (crowdedAround)
			sc /= 2;

		return sc;
	}
	public static int GetGoldScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		// Only the first column and the column just past the object must sit at height y, so the
		// span between may dip; a dip doubles the score to 200.
		if (!IsInGround(x, y, 1, heightMaps) || !IsInGround(x + sizeW, y, 1, heightMaps))
			return 0;

		if (IsOverlapOther(x, y, sizeW, sizeH, objMatt))
			return 0;

		int sc = 100;
		if (!IsInGround(x, y, sizeW, heightMaps))
			sc *= 2;

		return sc;
	}

	public static int GetCarRaceScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		if (!IsInGround(x, y, sizeW, heightMaps))
			return 0;

		if (IsOverlapOther(x, y, sizeW, sizeH, objMatt))
			return 0;

		// Any spot on free, level ground scores the same.
		int sc = 100;

		return sc;
	}

	public static int GetPlaneRaceScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		// On lane 0, any column at height 1 under the span rules the spot out; on lane 1 the
		// height map is not checked.
		if (y == 0)
        {
			for (int i=x; i<x+sizeW; i++)
            {
				if (heightMaps[i] == 1)
					return 0;
			}
		}

		// Both rows must be free across the span, whatever y is.
		if (IsOverlapOther(x, 1, sizeW, sizeH, objMatt))
			return 0;

		if (IsOverlapOther(x, 0, sizeW, sizeH, objMatt))
			return 0;

		int sc = 100;

		return sc;
	}

	public static int GetBonusScore(int x, int y, int sizeW, int sizeH, List<int> heightMaps, int[,] objMatt)
	{
		if (x < 2 || x + sizeW >= heightMaps.Count)
			return 0;

		// Uses the same rule as GetPlaneRaceScore: on lane 0 no column may sit at height 1, and
		// both rows must be free.
		if (y == 0)
		{
			for (int i = x; i < x + sizeW; i++)
			{
				if (heightMaps[i] == 1)
					return 0;
			}
		}

		if (IsOverlapOther(x, 1, sizeW, sizeH, objMatt))
			return 0;

		if (IsOverlapOther(x, 0, sizeW, sizeH, objMatt))
			return 0;

		int sc = 100;

		return sc;
	}

	/// <summary>
	/// Scores every (lane, column) cell for the type, then picks one with probability proportional
	/// to its score. Unknown types score 0, and when every cell scores 0 objMatt is left unchanged.
	/// </summary>
	public static void PlaceObject(int no, ObjectType objType, List<int> heightMaps, int sizeW, int sizeH, int[,] objMatt)
    {
		// x, y
		int[,] scoreMatt = new int[2, heightMaps.Count];
		int totalScore = 0;
		for (int y = 0; y < 2; y++)
		{
			for (int x = 0; x < heightMaps.Count; x++)
			{
				if (objType == ObjectType.Human)
				{
					scoreMatt[y, x] = GetHumanScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else if (objType == ObjectType.Vehicle)
                {
					scoreMatt[y, x] = GetVehicleScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				} 
				else if (objType == ObjectType.Bomb)
				{
					scoreMatt[y, x] = GetBombScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else if (objType == ObjectType.Diamond)
				{
					scoreMatt[y, x] = GetGoldScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else if (objType == ObjectType.CarRace)
				{
					scoreMatt[y, x] = GetCarRaceScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else if (objType == ObjectType.PlaneRace)
				{
					scoreMatt[y, x] = GetPlaneRaceScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else if (objType == ObjectType.Bonus)
				{
					scoreMatt[y, x] = GetBonusScore(x, y, sizeW, sizeH, heightMaps, objMatt);
				}
				else
                {
					scoreMatt[y, x] = 0;
				}
				totalScore += scoreMatt[y, x];
			}
		}

		if (totalScore == 0)
			return;

		// The int Range excludes its upper bound, so ranVal is 0 to totalScore-1. The first scored
		// cell that brings it below zero wins. With weights 100 and 200, 0 to 99 picks the first
		// and 100 to 299 the second.
		int ranVal = UnityEngine.Random.Range(0, totalScore);
		for (int y = 0; y < 2; y++)
        {
			for (int x = 0; x < heightMaps.Count; x++)
            {
				if (scoreMatt[y, x] == 0)
					continue;

				ranVal -= scoreMatt[y, x];
				if (ranVal < 0)
                {
					// Blocks both rows across the object's width with 999 so later objects cannot
					// overlap. Because y and yy are each 0 or 1, yy+y never exceeds 2, so both
					// rows are always filled whatever sizeH is.
					for (int yy=0; yy<2; yy++)
                    {
						if (yy + y > 2)
							continue;

						for (int xx=x; xx<x+sizeW; xx++)
                        {
							objMatt[yy, xx] = 999;
						}
					}

					// The anchor overwrites the 999 just written; RandomObjects reads objects back
					// only from these anchor cells.
					objMatt[y, x] = no;
					return;
				}
			}
		}
	}

	public static List<int> RandomZoneMap(ZoneParam zoneParam, int lastLine, int maxJump)
    {
		int idx;
		// minNorJump is half of maxJump rounded up. With maxJump 7 it is 4, so short gaps are 4
		// columns, medium gaps (7+4)/2=5, long gaps 7 and impossible gaps 9.
		int minNorJump = (maxJump + 1) / 2;

		int jumpCount = zoneParam.ShortJump + zoneParam.MediumJump + zoneParam.LongJump + zoneParam.ImposibleJump;
		int avgJumpInTrunk = jumpCount / 2;
		// The trunk count is half the jumps plus the square root of a random value below that half
		// squared, which keeps it below the total jump count. With 8 jumps, avg is 4 and the trunk
		// count is 4 to 7.
		int numJumpTrunk = avgJumpInTrunk + (int)Mathf.Sqrt(UnityEngine.Random.Range(0, avgJumpInTrunk * avgJumpInTrunk));
		List<JumpType> jumpTypes = RandomZoneJump(zoneParam);

		// split into trunk
		List<List<JumpType>> jumpMatrix = new List<List<JumpType>>();
		// Each trunk first gets one jump in order, and the remaining jumps go to random trunks, so
		// every trunk holds at least one.
		for (idx = 0; idx < numJumpTrunk; idx++)
        {
			jumpMatrix.Add(new List<JumpType>());
			jumpMatrix[idx].Add(jumpTypes[idx]);
		}
		for (idx = numJumpTrunk; idx < jumpTypes.Count; idx++)
        {
			int nRanTrunk = UnityEngine.Random.Range(0, numJumpTrunk);
			jumpMatrix[nRanTrunk].Add(jumpTypes[idx]);
		}

		// heightmap
		List<int> heightMaps = new List<int>();
		List<bool> switchLane = new List<bool>();
		for (idx = 0; idx < numJumpTrunk; idx ++)
        {
			// Trunks 1 to SwitchLane are flagged to switch lane. The swaps below draw only from
			// index 1 up, so trunk 0 never switches and starts on lastLine.
			switchLane.Add(idx > 0 && idx <= zoneParam.SwitchLane);
		}
		for (idx=0; numJumpTrunk > 1 && idx < numJumpTrunk * 2; idx ++)
        {
			int n = UnityEngine.Random.Range(1, numJumpTrunk);
			int m = UnityEngine.Random.Range(1, numJumpTrunk);
			var tmp = switchLane[n];
			switchLane[n] = switchLane[m];
			switchLane[m] = tmp;
		}
		int curLine = lastLine;
		for (idx=0; idx<numJumpTrunk; idx++)
        {
			// Each flagged trunk flips between lanes 0 and 1; unflagged trunks keep the current
			// lane.
			if (switchLane[idx])
				curLine = 1 - curLine;

			heightMaps.Add(curLine);
		}

		
		string debugStr = string.Empty;
		List<int> mapHeights = new List<int>();

		for (idx = 0; idx < numJumpTrunk; idx++)
        {
			// Each trunk opens with an even run of 6 to 20 ground columns at its lane height.
			int numEmptyBlock = UnityEngine.Random.Range(3, 11) * 2;
			int i;

			for (i=0; i<numEmptyBlock; i++)
            {
				debugStr += '_';
				mapHeights.Add(heightMaps[idx]);
			}

			for (int k = 0; k < jumpMatrix[idx].Count; k++)
            {
				JumpType jumpType = jumpMatrix[idx][k];

				int numEmptyStab = 0;
				if (jumpType == JumpType.SHORT_JUMP)
                {
					numEmptyStab += minNorJump;
				} 
				else if (jumpType == JumpType.MEDIUM_JUMP)
                {
					numEmptyStab += (maxJump + minNorJump) / 2;
				} else if (jumpType == JumpType.LONG_JUMP)
				{
					numEmptyStab += maxJump;
				}
				else if (jumpType == JumpType.IMPOSIBLE_JUMP)
				{
					numEmptyStab += maxJump + 2;
				}

				// The trunk's last jump, before a climb to a higher lane: gaps of maxJump-2 or more
				// become maxJump-3. With maxJump 7, anything from 5 up becomes 4.
				if (k == jumpMatrix[idx].Count - 1 && idx < numJumpTrunk-1 && heightMaps[idx] < heightMaps[idx + 1] &&
					numEmptyStab >= maxJump - 2)
                {
					numEmptyStab = maxJump - 3;
				}
				for (i=0; i<numEmptyStab; i++)
                {
					debugStr += '.';
					mapHeights.Add(-1);
				}

				// Ground between jumps is minNorJump to minNorJump+2 columns. The trunk's last
				// jump gets none, so the next trunk's opening run follows its gap directly.
				int numFloor = UnityEngine.Random.Range(minNorJump, 3 + minNorJump);
				if (k == jumpMatrix[idx].Count - 1)
					numFloor = 0;

				for (i=0; i < numFloor; i ++)
                {
					debugStr += '_';
					mapHeights.Add(heightMaps[idx]);
				}
			}
		}

		// The map always ends with two ground columns at height 0.
		debugStr += "__";
		mapHeights.Add(0);
		mapHeights.Add(0);
		// The logged string shows '_' for ground and '.' for gap columns in map order.
		Debug.Log(debugStr);

		return mapHeights;
	}

	/// <summary>
	/// Lists each jump type as many times as its count, then swaps each entry with a random entry
	/// within a third of the list length on either side. The order therefore stays roughly
	/// short-to-impossible but is mixed locally. With 9 jumps, entry 4 swaps with one of entries 1
	/// to 6, and with fewer than 3 jumps the window is empty and nothing moves.
	/// </summary>
	public static List<JumpType> RandomZoneJump(ZoneParam zoneParam)
	{
		List<JumpType> jumpTypes = new List<JumpType>();
		int i;
		for (i=0; i<zoneParam.ShortJump; i++)
        {
			jumpTypes.Add(JumpType.SHORT_JUMP);
		}
		for (i=0; i<zoneParam.MediumJump; i++)
        {
			jumpTypes.Add(JumpType.MEDIUM_JUMP);
		}
		for (i=0; i<zoneParam.LongJump; i++)
        {
			jumpTypes.Add(JumpType.LONG_JUMP);
		}
		for (i=0; i<zoneParam.ImposibleJump; i++)
        {
			jumpTypes.Add(JumpType.IMPOSIBLE_JUMP);
		}
		for (i=0; i<jumpTypes.Count; i++)
        {
			int minIdx = Mathf.Max(0, i - jumpTypes.Count / 3);
			int maxIdx = Mathf.Min(jumpTypes.Count, i + jumpTypes.Count / 3);
			int nRanIdx = UnityEngine.Random.Range(minIdx, maxIdx);

			var tmp = jumpTypes[i];
			jumpTypes[i] = jumpTypes[nRanIdx];
			jumpTypes[nRanIdx] = tmp;
		}
		return jumpTypes;
	}

	public static List<PlacementObjectInfo> RandomObjects(List<int> heightMaps, int tunnelIdx)
    {
		TunnelParam tunnelParam = DataConfigMrg.Instance.GetTunnelParam(tunnelIdx);
		int mapLenWidth = heightMaps.Count;
		// x, y
		int[,] objMatrix = new int[2, mapLenWidth];
		// Every cell starts as -1, the free marker that IsOverlapOther looks for.
		for (int i = 0; i < mapLenWidth; i++)
        {
			objMatrix[0, i] = -1;
			objMatrix[1, i] = -1;
		}
		// Fixed capacity: all coin groups, the single bonus, humans, vehicles, bombs and races
		// together must fit in 32 slots.
		const int MAX_NUM_ZONE_OBJ = 32;
		ObjectType[] objType = new ObjectType[MAX_NUM_ZONE_OBJ];
		int[] objCount = new int[MAX_NUM_ZONE_OBJ];
		Vector2[] objSize = new Vector2[MAX_NUM_ZONE_OBJ];
		int numObjects = 0;

		int i0;
		// coin
		for (i0=0; i0 < tunnelParam.CoinGroup; i0++)
        {
			objType[numObjects] = ObjectType.Diamond;
			objCount[numObjects] = 1;
			objSize[numObjects] = new Vector2(3, 2);
			numObjects++;
		}

		// bonus
		objType[numObjects] = ObjectType.Bonus;
		// A single bonus entry is always added, with the bonus rate stored as its count.
		objCount[numObjects] = tunnelParam.BonusRate;
		objSize[numObjects] = new Vector2(1, 2);
		numObjects++;

		// specific obstacles
		int numHumans = tunnelParam.NumHumanGroup;
		int numVehicles = tunnelParam.NumVehicles;
		int numBombs = tunnelParam.NumBombGroup;
		int maxCarRace = tunnelParam.MaxCarRace;
		int maxPlaneRace = tunnelParam.MaxPlaneRace;

		// human
		for (i0=0; i0<numHumans; i0++)
        {
			objType[numObjects] = ObjectType.Human;
			int humanSize = UnityEngine.Random.Range(tunnelParam.MinSizeHuman, tunnelParam.MaxSizeHuman + 1);
			objCount[numObjects] = humanSize;
			// Width grows by one column for every three members: size 1 gives width 1, size 2
			// gives 2, and size 5 gives 3.
			objSize[numObjects] = new Vector2(1 + (humanSize + 1) / 3, 1);
			numObjects++;
		}
		
		// vehicle
		for (i0=0; i0<numVehicles; i0++)
        {
			objType[numObjects] = ObjectType.Vehicle;
			int vehicleSize = UnityEngine.Random.Range(tunnelParam.MinVehicleSize, tunnelParam.MaxVehicleSize + 1);
			objCount[numObjects] = vehicleSize;
			// The vehicle footprint comes from VEHICLE_ZONES, indexed by the drawn size.
			objSize[numObjects] = GameDefines.VEHICLE_ZONES[vehicleSize];
			numObjects++;
		}

		// bomb
		for (i0=0; i0 < numBombs; i0++)
        {
			objType[numObjects] = ObjectType.Bomb;
			int bombSize = UnityEngine.Random.Range(tunnelParam.MinBombSize, tunnelParam.MaxBombSize + 1);
			objCount[numObjects] = bombSize;
			objSize[numObjects] = new Vector2(1 + (bombSize + 1) / 3, 1);
			numObjects++;
		}

		// car race
		for (i0=0; i0<maxCarRace; i0++)
        {
			objType[numObjects] = ObjectType.CarRace;
			// Races are always 10 columns wide and one row tall.
			int raceSize = 10;
			objCount[numObjects] = raceSize;
			objSize[numObjects] = new Vector2(raceSize, 1);
			numObjects++;
		}

		// plane race
		for (i0=0; i0<maxPlaneRace; i0++)
        {
			objType[numObjects] = ObjectType.PlaneRace;
			int raceSize = 10;
			objCount[numObjects] = raceSize;
			objSize[numObjects] = new Vector2(raceSize, 1);
			numObjects++;
		}


		// random indices
		int[] ranIndices = new int[numObjects];
		for (i0=0; i0<numObjects; i0++)
        {
			ranIndices[i0] = i0;
		}
		if (numObjects > 1)
        {
			// shuffle
			for (i0=0; i0<numObjects*2; i0++)
            {
				// The swaps draw indices from 1 up only, so entry 0 (the first coin group, or the
				// bonus when CoinGroup is 0) is always placed first.
				int m = UnityEngine.Random.Range(1, numObjects);
				int n = UnityEngine.Random.Range(1, numObjects);
				var tmp = ranIndices[m];
				ranIndices[m] = ranIndices[n];
				ranIndices[n] = tmp;
			}
		}

		for (i0=0; i0<numObjects; i0++)
        {
			int r = ranIndices[i0];
			// Sizes are rounded up to whole columns before scoring.
			PlaceObject(r, objType[r], heightMaps, 
				Mathf.CeilToInt(objSize[r].x), Mathf.CeilToInt(objSize[r].y), objMatrix);
		}

		List<PlacementObjectInfo> placedObjList = new List<PlacementObjectInfo>();
		for (int y=0; y<2; y++)
        {
			for (int x=0; x <mapLenWidth; x++)
            {
				int objIdx = objMatrix[y, x];
				// Free (-1) and blocked (999) cells are skipped; 999 exceeds any index because at
				// most 32 objects exist, so only anchor cells produce entries.
				if (objIdx < 0 || objIdx > numObjects)
					continue;

				PlacementObjectInfo objInfo = new PlacementObjectInfo();
				objInfo.ObjectType = objType[objIdx];
				objInfo.SizeX = objSize[objIdx].x;
				objInfo.SizeY = objSize[objIdx].y;
				objInfo.Count = objCount[objIdx];
				objInfo.MapX = x;
				objInfo.MapY = y;

				placedObjList.Add(objInfo);
			}
		}

		return placedObjList;
	}
}
