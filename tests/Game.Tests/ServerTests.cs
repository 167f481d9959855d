using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Loading a story scene and what comes from the game's servers (jobs 8, 21 and job 16's
    /// online time), with a server of the test's own on 127.0.0.1.</summary>
    public class ServerTests : TestGame
    {
        const string Versions = "/Stories/TeenageCrush/Android/Bundles/versions";
        const string Street = "/Stories/TeenageCrush/Android/Bundles/Backgrounds/Chapter_2_Street.unity3d";
        const string Clock = "/clock/i67atm2y/n3394/tt0/tm2/td1/th1/tb1";

        static string Cached(string name)
        {
            // Creates the Bundles cache folder if missing; files are named name + ".unity3d".
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Application.temporaryCachePath, "Bundles")).FullName, name + ".unity3d");
        }

        /// <summary>Opens a chapter as its item in the list does: cursor set, the cover closes, its clip
        /// end goes to "Loading".</summary>
        static void CloseCoverFor(int chapter)
        {
            GlobalVariables.SetChapterStory(chapter);
            GlobalVariables.isNextScene = 1;
            GameObject.Find("Canvas/Panel/TransitionCover").GetComponent<Animator>().SetBool("IsOpen", false);
        }

        /// <summary>Runs until the chapter's scene is active; gives the loading texts seen.</summary>
        static List<string> Open(int chapter, string scene)
        {
            CloseCoverFor(chapter);
            var seen = new List<string>();
            // At most 400 frames before the scene check fails.
            for (int i = 0; i < 400 && SceneManager.GetActiveScene().name != scene; i++)
            {
                Engine.Frames(1);
                string text = GameObject.Find("Canvas/Loading/LoadingText")?.GetComponent<Text>().text;
                // Each text is kept once in first-seen order, so texts[0] is the first shown and
                // Last() the final one.
                if (!string.IsNullOrEmpty(text) && !seen.Contains(text)) seen.Add(text);
            }
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            return seen;
        }

        /// <summary>
        /// Looked up anew on each call because the scene's objects change after loading.
        /// </summary>
        static BackgroundController Background() { return GameObject.Find("Canvas/BGPanel/Background").GetComponent<BackgroundController>(); }

        [Fact]
        public void HandMadeBackgroundComesFromTheAppAndTheNextChaptersIsFetchedWhilePlaying()
        {
            using var server = new TestServer();
            server.Answer(Street, "Street_Left\nStreet_Right\n");
            StartGame();

            List<string> texts = Open(0, "scene_01");
            BackgroundController both = Background();
            // A clone set to singleImage; two frames let both controllers set their sprites.
            var single = Object.Instantiate(both.gameObject, both.transform.parent).GetComponent<BackgroundController>();
            single.singleImage = true;
            Engine.Frames(2);

            Assert.Equal("Loading... 0%", texts[0]);
            Assert.Contains("Loading... 50%", texts);
            Assert.Equal("Loading... 100%", texts.Last());
            // Chapter 1's backgrounds come from the app, so nothing with Episode_1 is requested.
            Assert.DoesNotContain(server.requested, p => p.Contains("Episode_1"));
            Assert.Equal(("School_Left", "School_Right"), (both.imageLeft.sprite.name, both.imageRight.sprite.name));
            Assert.Equal("School_Left", single.imageLeft.sprite.name);
            Assert.Null(single.imageRight.sprite);
            // ScenaControler.DownloadWhilePlaying: the rest of chapter 1 is hand-made, chapter 2's is fetched.
            Assert.Equal("Street_Left\nStreet_Right\n", File.ReadAllText(Cached("Chapter_2_Street")));
        }

        [Fact]
        public void DownloadedBackgroundIsCachedAndFetchedAgainOnlyForANewScenesVersion()
        {
            using var server = new TestServer();
            // "ab" gives scenes version 'a' (saved as "a") and the other version 'b'.
            server.Answer(Versions, "ab");
            server.Answer(Street, "Street_Left\nStreet_Right\n");
            StartGame();

            // Chapter index 1 opens scene_03, whose background must be downloaded first.
            List<string> texts = Open(1, "scene_03");

            Assert.Equal("Downloading... 0%", texts[0]);
            Assert.Equal("Loading... 100%", texts.Last());
            Assert.Equal("Street_Left\nStreet_Right\n", File.ReadAllText(Cached("Chapter_2_Street")));
            Assert.Equal("a", PlayerPrefs.GetString("CurrentScenesVersion"));
            Engine.Frames(1);
            Assert.Equal(("Street_Left", "Street_Right"), (Background().imageLeft.sprite.name, Background().imageRight.sprite.name));

            // The next start, same version on the server: the cached file, no request.
            StartGame();
            Open(1, "scene_03");
            // Same version on the next start: still a single request for the bundle in total.
            Assert.Single(server.requested, p => p == Street);

            // A new scenes version: every cached bundle deleted, this one fetched again.
            server.Answer(Versions, "bb");
            // A planted bundle for another chapter shows that a new version clears the whole
            // cache.
            File.WriteAllText(Cached("Chapter_3_Street"), "Old");
            StartGame();
            Open(1, "scene_03");
            Assert.Equal(2, server.requested.Count(p => p == Street));
            Assert.False(File.Exists(Cached("Chapter_3_Street")));
            Assert.Equal("b", PlayerPrefs.GetString("CurrentScenesVersion"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FailedDownloadAsksForTheNetAndGoesBackToTheMenu(bool serverUp)
        {
            // With serverUp false nothing listens, so every request fails.
            using var server = serverUp ? new TestServer() : null;
            StartGame();

            CloseCoverFor(1);
            // Up to 200 frames waiting for the "turn on the net" message.
            for (int i = 0; i < 200 && GameObject.Find("Canvas/Loading/TurnOnNet") == null; i++) Engine.Frames(1);

            Assert.Contains("Canvas/Loading/TurnOnNet/Text1: Internet is needed to download new levels.", Host.ScreenTexts());
            Assert.False(File.Exists(Cached("Chapter_2_Street")));
            // The message stays about 2 s: still Loading at 1.9 s, back at MainMenu by 2.1 s.
            Engine.Run(1.9f);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Engine.Run(0.2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData('*', "a", false)]
        [InlineData('a', "a", false)]
        [InlineData('b', "a", true)]
        public void CheckAssetKeepsTheCacheUnlessTheScenesVersionIsNew(char fromNet, string saved, bool fetched)
        {
            using var server = new TestServer();
            server.Answer(Street, "New");
            StartGame();
            GeneralSettings.scenesVersionFromNet = fromNet;
            PlayerPrefs.SetString("CurrentScenesVersion", saved);
            File.WriteAllText(Cached("Chapter_2_Street"), "Old");
            File.WriteAllText(Cached("Chapter_3_Street"), "Old");

            AssetsController assets = AssetsController.Instance;
            assets.StartCoroutine(assets.CheckAsset(false, "Chapter_2_Street"));
            // Three frames are enough for checkingDone to be set in every row.
            Engine.Frames(3);

            Assert.True(assets.checkingDone);
            Assert.Equal(fetched ? "New" : "Old", File.ReadAllText(Cached("Chapter_2_Street")));
            Assert.Equal(!fetched, File.Exists(Cached("Chapter_3_Street")));
            Assert.Equal(fetched ? 1 : 0, server.requested.Count(p => p == Street));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void VersionsAndTheScenesXmlComeFromTheServer(bool serverUp)
        {
            using var server = serverUp ? new TestServer() : null;
            // ?. skips the setup when there is no server.
            server?.Answer(Versions, "ab");
            server?.Answer("/LoveStory/TeenageCrush/XML/xmlVersion", "7");
            server?.Answer("/LoveStory/TeenageCrush/XML/1/_us/scene_01_us.xml",
                "<scene><storyItem type=\"Narator\"><line actor=\"Narator\" emotion=\"Neutral\">From the server</line></storyItem></scene>");
            StartGame();

            // StoryManager.Start asks for the update (CheckUpdate) and reads the scene 0.5 s later.
            Open(0, "scene_01");
            Engine.Run(1f);

            // Without a server every version stays '*' or "*".
            Assert.Equal(serverUp ? ('a', 'b', "7") : ('*', '*', "*"), (GeneralSettings.scenesVersionFromNet, GeneralSettings.jsonVersionFromNet, GeneralSettings.downloadedXmlVersion));
            // A downloaded scene XML is cached under temporaryCachePath in "1/_us".
            Assert.Equal(serverUp, File.Exists(Path.Combine(Application.temporaryCachePath, "1/_us/scene_01_us.xml")));
            // No server: the shipped XML.
            Assert.Equal(serverUp, GlobalVariables.storyBook.GetCurrentLine().textLine == "From the server");
        }

        [Theory]
        [InlineData(true, 1, 1256709L)]
        [InlineData(false, 0, -1L)]
        public void ChapterWaitStartsFromTheClockPageOrTheTickClock(bool serverUp, int online, long start)
        {
            using var server = serverUp ? new TestServer() : null;
            server?.Answer(Clock, "<div><span id=t1>Mon, 1/15/2018, 13:05:09</span></div>");
            StartGame();

            Object.FindObjectOfType<NotificationLogic>().SetChapterTime("2");

            Assert.Equal(online, PlayerPrefs.GetInt("TimeCheckedOnline_2"));
            // The stored start is the row's value plus the whole seconds since startup.
            Assert.Equal(start + (long)Time.realtimeSinceStartup, long.Parse(PlayerPrefs.GetString("Notify_Time_Chapter_2")));
        }

        [Theory]
        [InlineData("Mon, 1/15/2018, 13:05:09")]
        [InlineData("Monday, 15 January 2018, 13:05:09")] // a page of another form
        public void EachChaptersWaitKeepsTheClockItStartedOn(string clock)
        {
            using var server = new TestServer();
            server.Answer(Clock, "<div><span id=t1>" + clock + "</span></div>");
            // Chapter 2's wait started offline 5000 s after the phone's start; it is now 10000 s.
            PlayerPrefs.SetString("Notify_Time_Chapter_2", "-1");
            PlayerPrefs.SetString("Tick_Notify_Time_Chapter_2", "5000");
            PlayerPrefs.Save();
            // Android makes the phone's elapsedRealtime be read; 10000000 ms is the 10000 s of the
            // comment above.
            Application.platform = RuntimePlatform.Android;
            AndroidJavaObject.results["elapsedRealtime"] = 10000000L;
            try
            {
                StartGame();
                var n = Object.FindObjectOfType<NotificationLogic>();
                n.SetChapterTime("3");
                // A wait lasts 10800 s (3:00 h); 10000 - 5000 = 5000 s have passed, leaving 5800,
                // minus the seconds since startup.
                Assert.Equal(5800 - (long)Time.realtimeSinceStartup, n.CheckChapterTime("2"));
                // Chapter 4's wait has not started, so the full 10800 s remains.
                Assert.Equal(10800, n.CheckChapterTime("4"));
            }
            finally { Application.platform = RuntimePlatform.LinuxPlayer; }
        }
    }
}
