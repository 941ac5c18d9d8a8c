// Tests for the game's own classes of issue 8 (popup, ground strip, spinner, noise, helpers).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("world")]
    public class ClassesTests
    {
        [Fact]
        public void CommonPopupShowsMessageAndClosesOnOk()
        {
            Host.Reset();
            GameObject prefab = Host.Prefab(() =>
            {
                var p = new GameObject("CommonPopup").AddComponent<CommonPopup>();
                p.title = new GameObject("title").AddComponent<TextMeshProUGUI>();
                p.message = new GameObject("message").AddComponent<TextMeshProUGUI>();
                p.okButton = new GameObject("ok").AddComponent<Button>();
                foreach (Component c in new Component[] { p.title, p.message, p.okButton }) c.transform.SetParent(p.transform, false);
                return p.gameObject;
            });
            Host.PrefabProvider = p => p == "prefabs/CommonPopup" ? prefab : null;
            CommonPopup popup = UIHelper.Instance.New<CommonPopup>(new GameObject("canvas").transform);
            popup.ShowOkPopup(string.Empty, "Not enough gold");
            Assert.Equal("Not enough gold", popup.message.text);
            Assert.True(popup.gameObject.activeInHierarchy);
            popup.okButton.onClick.Invoke();
            Host.Step(1 / 30f);
            Assert.True(popup == null);
        }

        [Fact]
        public void FirstGroundTilesStopScrollPutsTheStripBackAtItsStart()
        {
            Host.Reset();
            var go = new GameObject("ground");
            var rt = go.AddComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(50, 10);
            var fgt = go.AddComponent<FirstGroundTiles>();
            fgt.ResetScroll();
            rt.anchoredPosition = new Vector2(-30, 10);
            fgt.StopScroll();
            Assert.Equal(new Vector2(50, 10), rt.anchoredPosition);
        }

        [Fact]
        public void RotateSpinsOnlyWhileSet()
        {
            Host.Reset();
            var r = new GameObject("spinner").AddComponent<Rotate>();
            r.doRotate = true;
            Host.Step(0.1f);
            Host.Step(0.1f);
            float z = r.transform.localEulerAngles.z;
            Assert.NotEqual(0f, z);
            r.doRotate = false;
            Host.Step(0.1f);
            Assert.Equal(z, r.transform.localEulerAngles.z);
        }

        [Fact]
        public void NoiseIsSmoothAndWithinZeroToOne()
        {
            float prev = Util.Noise.GetNoise(0, 0.5, 0.25), min = 1, max = 0;
            for (double a = 0.01; a < 20; a += 0.01)
            {
                float v = Util.Noise.GetNoise(a, 0.5, 0.25);
                Assert.InRange(v, 0f, 1f);
                Assert.True(System.Math.Abs(v - prev) < 0.05f);
                prev = v; min = System.Math.Min(min, v); max = System.Math.Max(max, v);
            }
            Assert.True(max - min > 0.3f);
        }

        [Fact]
        public void UtilsFindTheClosestSegmentPointAndShiftAPathSideways()
        {
            Assert.Equal(new Vector2(5, 0), ZombieTsunami.Utils.GetClosestPoint(new Vector2(0, 0), new Vector2(10, 0), new Vector2(5, 3)));
            Assert.Equal(new Vector2(10, 0), ZombieTsunami.Utils.GetClosestPoint(new Vector2(0, 0), new Vector2(10, 0), new Vector2(14, -2)));
            var line = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(5, 0, 0), new Vector3(10, 0, 0) };
            List<Vector3> left = ZombieTsunami.Utils.GenerateParallePathWithFar(line, 2), right = ZombieTsunami.Utils.GenerateParallePathWithFar(line, -2);
            Assert.Equal(3, left.Count);
            Assert.Equal(new Vector3(5, 2, 0), left[1]);
            Assert.Equal(new Vector3(10, -2, 0), right[2]);
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "classes-" + System.Guid.NewGuid().ToString("N"), "levels/");
            ZombieTsunami.Utils.CheckPath(dir);
            Assert.True(System.IO.Directory.Exists(dir));
        }
    }
}
