/*
 * Drives the map editor and map view scenes and the path type, checking that edited levels are
 * saved where the game loads them and that the path view draws its path. Editor builds a fresh
 * world and, unless restarting, a temp copy of the game's resources without its level files, so
 * saves land in the copy and a later Editor(restart: true) in the same test reopens them. The
 * fixture keeps the resources path and working directory it started with, and Dispose puts them
 * back after each test. Field, Working and View read the editor's private state through
 * reflection, and Json compares levels by their serialized text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// Captured when the test's instance is created, before any test changes them.
        /// </summary>
        readonly string resources = Host.ResourcesPath, cwd = Directory.GetCurrentDirectory();
        public void Dispose() { Host.ResourcesPath = resources; Directory.SetCurrentDirectory(cwd); }

        /// <summary>The map editor scene in a fresh world; fresh Resources (a temp copy of the game's) unless restarting.</summary>
        MapEditor Editor(bool restart = false)
        {
            World.Fresh();
            // A restart keeps whatever temp folder is current, so it must follow an Editor() call
            // in the same test; otherwise the editor would open the game's own resources.
            if (!restart)
            {
                Host.ResourcesPath = Directory.CreateTempSubdirectory("game-res").FullName;
                // Files whose path contains "/levels/" are left out, so the editor starts with no
                // saved levels; the check uses forward slashes only.
                foreach (string f in Directory.GetFiles(resources, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/levels/")))
                {
                    string to = Path.Combine(Host.ResourcesPath, Path.GetRelativePath(resources, f));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
            }
            SceneManager.LoadScene("MapEditor");
            Program.Frames(1);
            return UnityEngine.Object.FindObjectOfType<MapEditor>();
        }

        /// <summary>
        /// Reads a public or non-public instance field; a wrong name makes GetField return null and
        /// the call throw.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        static LevelConfig Working(MapEditor e) => Field<LevelConfig>(e, "m_workingLevel");
        /// <summary>What the editor's map shows: the names of the active samples under its objects rect.</summary>
        static string[] View(MapEditor e) => Field<RectTransform>(e, "m_objectsRect").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n).ToArray();
        /// <summary>
        /// Levels are compared by their JSON text because reloaded objects are new instances.
        /// </summary>
        static string Json(object o) => Newtonsoft.Json.JsonConvert.SerializeObject(o);
        /// <summary>The game's key for a zone's level (Gameplay.LoadLevelMap).</summary>
        static string Key(int zone, int tunnel, char version) => string.Format("{0}{1}_{2}_" + version, GameDefines.LEVEL_WORKING_DIR, DataConfigMrg.Instance.zoneParams[zone].GetIdName(), tunnel);

        [Fact]
        public void ALevelMadeInTheEditorIsSavedAndPlayed()
        {
            MapEditor e = Editor();
            e.OnChangedZone(0);
            e.OnGenerateMap();
            e.NewLevelObject(2);
            e.OnSaveLevel();
            LevelConfig made = Working(e);
            // Read back through the game's own loading key, so the check covers where the editor
            // saves as well as what it saves.
            LevelConfig played = DataConfigMrg.Instance.LoadRawLevelConfig(Key(0, 0, 'a'));
            Assert.Equal(made.HeightMap, played.HeightMap);
            Assert.Equal(Json(made.PlacementObjects), Json(played.PlacementObjects));
            Assert.Contains(played.PlacementObjects, p => p.ObjectType == ObjectType.Bomb);
            // An edit left unsaved is dropped when the level is picked again from the list, and the map shows the saved level.
            e.NewLevelObject(2);
            e.OnSelectZoneLevel(0);
            Assert.Equal(Json(played), Json(Working(e)));
            string[] view = View(e);
            Assert.Contains(view, n => n.StartsWith("Bomb."));

            // A new world over the same temp folder, standing for the editor being reopened.
            e = Editor(restart: true);
            e.OnChangedZone(0);
            // The level list's first entry names the zone, tunnel 0 and version a.
            Assert.Equal("City - 0 - a", Field<System.Collections.Generic.List<MapEditorEntry>>(e, "m_levelsEntries")[0].nameText.text);
            Assert.Equal(Json(made), Json(Working(e)));
            Assert.Equal(view, View(e));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThePathViewDrawsItsPathThroughItsPoints()
        {
            World.Fresh();
            SceneManager.LoadScene("MapView");
            Program.Frames(1);
            Vector3[] v = UnityEngine.Object.FindObjectOfType<MapMesh>().GetComponent<MeshFilter>().mesh.vertices;
            // One quad a segment of the smoothed path, 20 wide, its ends centred on the path's points.
            Vector3[] path = Enumerable.Range(0, v.Length / 4).Select(q => (v[4 * q] + v[4 * q + 1]) / 2).Append((v[^2] + v[^1]) / 2).ToArray();
            // The two start vertices of each quad are 20 apart, to three decimal places.
            Assert.All(Enumerable.Range(0, v.Length / 4), q => Assert.Equal(20f, (v[4 * q] - v[4 * q + 1]).magnitude, 3));
            // Each editor path point must land within 0.01 of some drawn centre.
            foreach (Vector3 p in EditorScene.PathPoints) Assert.Contains(path, c => (c - p).magnitude < 0.01f);
            // 100 markers along it, from the first point to the last.
            RectTransform holder = Field<RectTransform>(UnityEngine.Object.FindObjectOfType<MapPopup>(), "m_locationHolder");
            Assert.Equal(100, holder.childCount);
            Assert.True((holder.GetChild(0).localPosition - EditorScene.PathPoints[0]).magnitude < 0.01f);
            Assert.True((holder.GetChild(99).localPosition - EditorScene.PathPoints[^1]).magnitude < 0.01f);
            foreach (Transform lv in holder)
                Assert.Contains(Enumerable.Range(0, path.Length - 1), i => (ZombieTsunami.Utils.GetClosestPoint(path[i], path[i + 1], lv.localPosition) - (Vector2)lv.localPosition).magnitude < 0.01f);
            // The holder is 100 taller than the highest path point.
            Assert.Equal(EditorScene.PathPoints.Max(p => p.y) + 100, holder.sizeDelta.y);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ThePathsNotHiddenLookupGoesPadPastTheEndOfTheSegmentThatHoldsTheWeight()
        {
            // Segments of 5 and 6: (0,0) to (3,4), then up to (3,10).
            PathWay p = new PathWay(3, new[] { new Vector3(0, 0), new Vector3(3, 4), new Vector3(3, 10) }, false);
            // Weight 2 falls in the first segment (0 to 5), so the lookup goes to that segment's
            // end (3,4) and then 1 further along the next, giving (3,5).
            Assert.Equal(new Vector2(3, 5), p.GetPosFromWeightNotHidden(2, 1));
            // Weight 7 falls in the second segment (5 to 11), whose end is (3,10); a pad of -1
            // goes back 1 along it, giving (3,9).
            Assert.Equal(new Vector2(3, 9), p.GetPosFromWeightNotHidden(7, -1));
        }

        [Fact]
        public void AZoneOfTwoJumpsTypedInTheEditorIsGeneratedAsOneTrunkWithBothGaps()
        {
            MapEditor e = Editor();
            e.OnChangedZone(0);
            e.OnChangeTab(1);
            // Values are typed into the generation tab's fields by name, as a user would: two
            // short jumps and none of the others.
            Program.Type("ShortJump", "2");
            Program.Type("MediumJump", "0");
            Program.Type("LongJump", "0");
            e.OnGenerateMap();
            // Tunnel 0's short jump is 2 cells wide.
            Assert.Equal(4, Working(e).GetHeightMap().Count(h => h == -1));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DeletingTheSelectedObjectLeavesNothingSelectedAndTheKeysMoveNothing()
        {
            MapEditor e = Editor();
            e.OnChangedZone(0);
            e.OnGenerateMap();
            // Held by reference, so it can be followed after deletions shift the indexes.
            PlacementObjectInfo selected = Working(e).PlacementObjects[2];
            e.OnSelectLevelObject(2);
            // Deleting an earlier object moves the selected one from index 2 to 1; the arrow key
            // then still moves it one cell right.
            e.OnDeleteLevelObject(0);
            int x = selected.MapX;
            Host.Key(KeyCode.RightArrow);
            Program.Frames(1);
            Assert.Equal(x + 1, selected.MapX);

            e.OnDeleteLevelObject(Working(e).PlacementObjects.IndexOf(selected));
            Assert.DoesNotContain(selected, Working(e).PlacementObjects);
            // With the selected object deleted, the name label falls back to None.
            Assert.Equal("None", Field<TextMeshProUGUI>(e, "m_workingLevelObjectNameText").text);
            string before = Json(Working(e));
            Host.Key(KeyCode.RightArrow);
            Program.Frames(1);
            // The arrow key changes nothing once no object is selected.
            Assert.Equal(before, Json(Working(e)));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AVersionOtherThanAIsSavedAndLoadedUnderItsLetter()
        {
            MapEditor e = Editor();
            e.OnChangedZone(1);
            e.OnGenerateMap();
            // Dropdown value 2 picks version c, with 0 being a.
            Field<TMP_Dropdown>(e, "m_levelVersionDropDown").value = 2;
            e.OnSaveLevel();
            Assert.Equal('c', DataConfigMrg.Instance.LoadRawLevelConfig(Key(1, 0, 'c')).Version);
            // Saving as c writes no a file for the same zone and tunnel.
            Assert.Null(DataConfigMrg.Instance.LoadRawLevelConfig(Key(1, 0, 'a')));

            e = Editor(restart: true);
            e.OnChangedZone(1);
            Assert.Equal('c', Working(e).Version);
            // The reopened editor shows version c's level and sets the dropdown back to it.
            Assert.Equal(2, Field<TMP_Dropdown>(e, "m_levelVersionDropDown").value);
            Assert.Empty(Host.Exceptions);
        }
    }
}
