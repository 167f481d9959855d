/*
 * Covers four areas: LogCollector's rotating log files written on pause, the look-testing scene
 * that dresses a character and drives its face animator layers, the HelpTest tools, and
 * EasyFeedback.AsyncWebRequest against a local TestServer. Each test either builds its own objects
 * with Host.Make or starts the game, then advances frames or seconds through Engine and checks
 * files, components and callback results. Static settings changed for a test, such as
 * GeneralSettings.interstitialShown and WebStandIn.waitMilliseconds, are set back before the test
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Anima2D;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 22 (logs), 24 (look tester), 25 (test tools) and 27 (web requests).</summary>
    public class RestTests : TestGame
    {
        [Fact]
        public void LogCollectorWritesANumberedLogOnEachPauseKeepingFive()
        {
            var collector = Host.Make("Logs").AddComponent<LogCollector>();
            Debug.LogWarning("first line");
            string folder = Path.Combine(Application.persistentDataPath, "Logs");
            // A pause while an interstitial is shown writes no log file.
            GeneralSettings.interstitialShown = true;
            Engine.ApplicationPause(true);
            GeneralSettings.interstitialShown = false;
            Assert.Empty(Directory.GetFiles(folder));

            // Six logged pauses make files 01 to 06; only the newest five are kept, so "Log
            // 01.txt" is gone.
            for (int n = 1; n <= 6; n++) { Debug.Log("pause " + n); Engine.ApplicationPause(true); }

            string[] names = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "Log 02.txt", "Log 03.txt", "Log 04.txt", "Log 05.txt", "Log 06.txt" }, names);
            string last = File.ReadAllText(Path.Combine(folder, "Log 06.txt"));
            // The warning logged before the first pause is still in the sixth file, so each file
            // holds the whole session so far.
            Assert.Contains("Warning: first line", last);
            Assert.Contains("pause 6", last);
            Assert.Contains("==========SESSION ENDED ON ", last);
            // CalculateBytes joins the kept files and the live session; read as ASCII here to
            // count the warning.
            string all = System.Text.Encoding.ASCII.GetString(collector.CalculateBytes());
            Assert.Equal(6, all.Split("Warning: first line").Length - 1); // five files and this session
            collector.DeleteLogFolder();
            // DeleteLogFolder empties the folder but the assertion still finds it.
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void LookTesterSetsStylesFromBundlesAndFadesEmotionsAndTalk()
        {
            StartGame();
            // Becoming a tester makes the TestON panel reachable, which leads to scene_test.
            BecomeTester();
            Click("Canvas/TestON/TestScene");
            Assert.Equal("scene_test", SceneManager.GetActiveScene().name);
            var tester = GameObject.Find("Tester").GetComponent<ScriptForTesting>();

            Click("Canvas/Character/1");
            ActorControl steven = tester.characters[1].GetComponentInChildren<ActorControl>();
            Transform body = steven.transform.GetChild(1);
            // Reads the sprite mesh shown in one named slot of the body.
            SpriteMesh Slot(string n) { return body.Find(n).GetComponent<SpriteMeshInstance>().spriteMesh; }
            Assert.False(tester.characters[0].activeSelf);
            // Choosing character 1 hides character 0 and disables the chosen one's root Animator.
            Assert.False(tester.characters[1].GetComponent<Animator>().enabled);

            Click("Canvas/Clothes/Casual");
            // The casual set fills Top, Bottom and Shoes in that order.
            Assert.Equal(steven.clothes.casual, new[] { Slot("Top"), Slot("Bottom"), Slot("Shoes") });
            Assert.All(steven.clothes.casual, part => Assert.Equal(part.name, part.sprite.name)); // the bundle's sprites, in order
            Click("Canvas/Clothes/Elegant");
            // Elegant has two parts and leaves the Bottom slot empty.
            Assert.Equal(new[] { steven.clothes.elegant[0], null, steven.clothes.elegant[1] }, new[] { Slot("Top"), Slot("Bottom"), Slot("Shoes") });
            Click("Canvas/Hair/Bun");
            Assert.Equal(steven.hair.bun, new[] { Slot("Hair"), Slot("HairBack") });

            // Costumes are only applied while isItHalloween is set.
            GlobalVariables.isItHalloween = true;
            Click("Canvas/Costume/Witch");
            // The witch costume keeps the bun hair and adds witch lips make-up.
            Assert.Equal(new[] { steven.clothes.witch[0], null, steven.hair.bun[0], steven.makeUp.witch[0] },
                new[] { Slot("Top"), Slot("Bottom"), Slot("Hair"), Slot("Lips") });
            Click("Canvas/Hair/Catwoman");
            Assert.Null(Slot("Hair"));

            Click("Canvas/PodCharacter");
            // PodCharacter hides both hat slots.
            Assert.False(body.Find("Hat").gameObject.activeSelf || body.Find("HatBack").gameObject.activeSelf);

            Animator face = steven.GetComponent<Animator>();
            float Weight(string layer) { return face.GetLayerWeight(face.GetLayerIndex(layer)); }
            Click("Canvas/Emotion/Joy");
            // Right after the click the Joy layer is still fading in, between 0.6 and 0.9.
            Assert.InRange(Weight("Joy"), 0.6f, 0.9f);
            Engine.Run(0.3f);
            Click("Canvas/Emotion/Sadness");
            Engine.Run(0.3f);
            // 0.3 s after Sadness, Joy has faded to 0 and Sadness reached 1.
            Assert.Equal((0f, 1f), (Weight("Joy"), Weight("Sadness")));

            Click("Canvas/Talk");
            Assert.Equal(0f, Weight("Talk")); // the first talk after enabling waits 0.7 s
            Engine.Run(0.8f);
            Assert.Equal(1f, Weight("Talk"));
            // While talking the StraightEyes layer is held near 1; after stopping it falls near 0.
            Assert.InRange(Weight("StraightEyes"), 0.96f, 1.01f);
            Click("Canvas/Talk");
            Engine.Run(0.1f);
            Assert.Equal(0f, Weight("Talk"));
            Assert.InRange(Weight("StraightEyes"), -0.01f, 0.04f);
            Click("Canvas/Emotion/Surprise");
            // Surprise is played through a trigger rather than a layer weight.
            Assert.True(face.IsTriggerSet("SurpriseTrigger"));
        }

        [Fact]
        public void TestPanelCyclesChaptersNamesTheirScenesAndSetsTheCursor()
        {
            StartGame();
            GameObject.Find("Canvas").transform.Find("TestON").gameObject.SetActive(true);
            // One frame lets the panel build its chapter and scene buttons after being activated.
            Engine.Frames(1);
            Transform coshka = GameObject.Find("Canvas/TestON/TestCoshka").transform;
            // Gives "chapter label:active scene button texts", e.g. "Chapter 1:01,02".
            string Shown() { return GameObject.Find("Canvas/TestON/TestChapter").GetComponentInChildren<Text>().text + ":" +
                string.Join(",", coshka.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<Text>().text)); }
            Assert.Equal("Chapter 1:01,02", Shown());
            Host.Click("Canvas/TestON/TestChapter");
            Assert.Equal("Chapter 2:03", Shown());
            for (int i = 0; i < 12; i++) Host.Click("Canvas/TestON/TestChapter");
            // One click plus 12 more, 13 in all, returns to chapter 1, so the button cycles
            // through 13 chapters.
            Assert.Equal("Chapter 1:01,02", Shown());
            Host.Click("Canvas/TestON/TestChapter");

            Host.Click("Canvas/TestON/TestCoshka/0");
            StoryBook book = GlobalVariables.storyBook;
            Assert.Equal((1, 0, 0, -1, 0), (book.GetCurrentNumOfChapter(), book.GetCurrentNumOfScene(), book.GetCurrentNumOfStoryItem(), book.GetCurrentAnswerIndex(), book.GetCurrentNumOfLine()));
            coshka.parent.GetComponent<HelpTest>().SetNextSceneIndex(1);
            Engine.Start(data);
            // After SetNextSceneIndex(1) a new start stores chapter 0, scene 1 and answer -1.
            Assert.Equal((0, 1, -1), (PlayerPrefs.GetInt("currentChapter"), PlayerPrefs.GetInt("currentScene"), PlayerPrefs.GetInt("currentAnswer")));
        }

        [Fact]
        public void ToolsClearPrefsSaveAScreenshotAndFindGuiAndBrokenMeshes()
        {
            PlayerPrefs.SetInt("currentScene", 3);
            PlayerPrefs.Save();
            // ResetPlayerPrefs clears saved keys; a fresh start confirms "currentScene" is gone.
            HelpTest.ResetPlayerPrefs();
            Engine.Start(data);
            Assert.False(PlayerPrefs.HasKey("currentScene"));

            HelpTest.SaveScreenShoot();
            string shot = Directory.GetFiles(Path.Combine(Application.dataPath, "DataSave"), "scr_*.png").Single();
            // SaveScreenShoot writes exactly one scr_*.png in DataSave, starting with the four
            // bytes listed.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot).Take(4));

            GameObject root = Host.Make("Root");
            Transform panel = Host.Make("Panel", root.transform).transform;
            GameObject[] gui = { Host.MakeButton("Button", panel).gameObject, Host.Make("Slider", panel), Host.Make("Scroll", root.transform), Host.Make("Bar", panel) };
            gui[1].AddComponent<Slider>(); gui[2].AddComponent<ScrollRect>(); gui[3].AddComponent<Scrollbar>();
            HelpTest.AddScriptToGuiElements(root);
            // The script is added to Button, Slider, ScrollRect and Scrollbar objects at any
            // depth, but not to the plain panel.
            Assert.All(gui, g => Assert.NotNull(g.GetComponent<ScrollBarDisableRotOfModel>()));
            Assert.Null(panel.GetComponent<ScrollBarDisableRotOfModel>());

            Host.Make("Sane", panel).AddComponent<SkinnedMeshRenderer>();
            var broken = Host.Make("Broken", gui[2].transform).AddComponent<SkinnedMeshRenderer>();
            broken.bounds = new Bounds(new Vector3(float.NaN, 0, 0), Vector3.one);
            // CheckInfinityError returns the object whose SkinnedMeshRenderer bounds contain NaN;
            // with finite bounds it returns null.
            Assert.Same(broken.gameObject, HelpTest.CheckInfinityError(root));
            broken.bounds = new Bounds(Vector3.zero, Vector3.one);
            Assert.Null(HelpTest.CheckInfinityError(root));
        }

        [Fact]
        public void WebRequestsFinishRetryOnTimeoutAndHandOnExceptions()
        {
            using var server = new TestServer();
            server.Answer("/feedback", "sent");
            // The /slow path answers only after 1500 ms.
            server.Answer("/slow", "late", 200, 1500);
            // Restored in finally so other tests keep the original wait.
            int waited = WebStandIn.waitMilliseconds;
            try
            {
                var runner = Host.Make("Feedback").AddComponent<MonoBehaviour>();
                var results = new List<(string text, Exception error)>();
                var form = new WWWForm();
                form.AddField("title", "Bug");
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest().Post("https://example.com/feedback", form, (r, e) => results.Add((r.downloadHandler.text, e))));
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest().Get("https://example.com/missing", (r, e) => results.Add((r.responseCode + "", e))));
                Engine.Run(0.2f);
                // A 404 reaches the callback as a response with no exception.
                Assert.Equal(new[] { ("sent", (Exception)null), ("404", null) }, results);

                results.Clear();
                // Shortens the wait so the 0.1 s timeouts below are reached within the run.
                WebStandIn.waitMilliseconds = 100;
                // One attempt times out unanswered; with more, sending the request again throws.
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest { Attempts = 1, Timeout = 0.1f }.Get("https://example.com/slow", (r, e) => results.Add((r.isDone + "", e))));
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest { Timeout = 0.1f }.Get("https://example.com/slow", (r, e) => results.Add((r.isDone + "", e))));
                Engine.Run(0.3f);
                // The single-attempt request reports not done and no exception; the
                // default-attempt one receives InvalidOperationException.
                Assert.Equal(("False", null), results[0]);
                Assert.IsType<InvalidOperationException>(results[1].error);
            }
            finally { WebStandIn.waitMilliseconds = waited; }
        }
    }
}
