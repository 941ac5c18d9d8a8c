using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The engine stand-in keeps one world per process, so tests that run frames share a collection.</summary>
    [CollectionDefinition("world", DisableParallelization = true)]
    public class WorldCollection { }

    public static class World
    {
        /// <summary>What the tests' own HTTP responder answers: 200 while online, else 503. Fresh sets it off.</summary>
        public static volatile bool Online;
        /// <summary>Requests the responder has answered online (200) since Fresh.</summary>
        public static int Answered;

        /// <summary>The default proxy is the tests' responder on 127.0.0.1, set before any request, so the game's connectivity checks contact nothing else.</summary>
        static World()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() => { while (true) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Answer(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        static void Answer(TcpClient client)
        {
            using (client)
            {
                NetworkStream s = client.GetStream();
                var head = new StreamReader(s, Encoding.ASCII);
                while (!string.IsNullOrEmpty(head.ReadLine())) { }
                bool on = Online;
                string body = on ? "online" : "offline";
                s.Write(Encoding.ASCII.GetBytes((on ? "HTTP/1.1 200 OK" : "HTTP/1.1 503 Service Unavailable") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
                if (on) Interlocked.Increment(ref Answered);
            }
        }

        /// <summary>Waits for an online connectivity check: until the responder has answered one, then frames for the game to take the answer.</summary>
        public static void Checked() { Until(() => Answered > 0); Thread.Sleep(50); Program.Frames(2); }

        /// <summary>Runs frames, with short sleeps for the requests' threads, until done or about five seconds have passed.</summary>
        public static bool Until(System.Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++) { Thread.Sleep(10); Program.Frames(1); }
            return done();
        }

        /// <summary>A fresh world with the example's scenes and prefabs, an empty save folder and a fixed random seed.</summary>
        public static void Fresh()
        {
            Host.Reset();
            Online = false;
            Answered = 0;
            UnityEngine.Random.InitState(1);
            Host.DataPath = Directory.CreateTempSubdirectory("game-test").FullName;
            Scenes.Setup();
        }

        /// <summary>A returning player (tutorial done, no first-play start), the profile set up and saved before the main scene loads.</summary>
        public static void ReturningPlayer(System.Action<UserData> setup = null, int seed = 1)
        {
            Fresh();
            UnityEngine.Random.InitState(seed);
            Data.HasDoneTutorial = true;
            setup?.Invoke(Data);
            LocalPlayerProfile.Instance.SaveCommonData();
            LocalStatisticsTracker.Instance.Load();
            LocalStatisticsTracker.Instance.Save();
        }

        public static UserData Data => LocalPlayerProfile.Instance.gameData;
        public static bool Visible(string name) => DoozyUI.UIManager.GetUiElements(name, "MontersRun")[0].isVisible;
    }

    [Collection("world")]
    public class StartTests
    {
        [Fact]
        public void TapOnInitScreenLoadsMainMenuAndRemovesTheLoadingLayer()
        {
            World.Fresh();
            SceneManager.LoadScene("InitScreen");
            Program.Frames(2);
            Program.Run(new[] { "tap" });
            Program.Frames(60);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<LoadingLayer>());
            Assert.Null(Object.FindObjectOfType<InitScreen>());
        }

        [Fact]
        public void NewPlacesThePrefabUnderTheParentAtItsOrigin()
        {
            World.Fresh();
            // The prefab saved away from the origin and scaled.
            var prefab = (GameObject)Resources.Load("prefabs/" + typeof(LoadingLayer).FullName, typeof(GameObject));
            prefab.transform.localPosition = new Vector3(30, 40, 0);
            prefab.transform.localScale = new Vector3(2, 2, 2);
            GameObject parent = new GameObject("parent");
            parent.transform.position = new Vector3(5, 5, 0);
            LoadingLayer layer = UIHelper.Instance.New<LoadingLayer>(parent.transform);
            Assert.Same(parent.transform, layer.transform.parent);
            Assert.True(layer.gameObject.activeInHierarchy);
            Assert.Equal(Vector3.zero, layer.transform.localPosition);
            Assert.Equal(Vector3.one, layer.transform.localScale);
        }

        [Fact]
        public void ResizeListEntriesShowsExactlySizeEntriesAndReusesHiddenOnes()
        {
            World.Fresh();
            GameObject holder = new GameObject("holder");
            LoadingLayer sample = new GameObject("sample").AddComponent<LoadingLayer>();
            var entries = new List<LoadingLayer>();
            UIHelper.Instance.ResizeListEntries(entries, sample, holder.transform, 3);
            Assert.Equal(3, entries.Count);
            UIHelper.Instance.ResizeListEntries(entries, sample, holder.transform, 1);
            Assert.Equal(3, entries.Count);
            Assert.True(entries[0].gameObject.activeSelf);
            Assert.False(entries[2].gameObject.activeSelf);
            LoadingLayer reused = entries[2];
            UIHelper.Instance.ResizeListEntries(entries, 3);
            Assert.Equal(3, entries.Count);
            Assert.Same(reused, entries[2]);
            Assert.True(reused.gameObject.activeSelf);
            Assert.Equal(holder.transform, entries[1].transform.parent);
        }
    }
}
