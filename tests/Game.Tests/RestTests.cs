using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Anima2D;
using Example;
using UnityEngine;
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
            GeneralSettings.interstitialShown = true;
            Engine.ApplicationPause(true);
            GeneralSettings.interstitialShown = false;
            Assert.Empty(Directory.GetFiles(folder));

            for (int n = 1; n <= 6; n++) { Debug.Log("pause " + n); Engine.ApplicationPause(true); }

            string[] names = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "Log 02.txt", "Log 03.txt", "Log 04.txt", "Log 05.txt", "Log 06.txt" }, names);
            string last = File.ReadAllText(Path.Combine(folder, "Log 06.txt"));
            Assert.Contains("Warning: first line", last);
            Assert.Contains("pause 6", last);
            Assert.Contains("==========SESSION ENDED ON ", last);
            string all = System.Text.Encoding.ASCII.GetString(collector.CalculateBytes());
            Assert.Equal(6, all.Split("Warning: first line").Length - 1); // five files and this session
            collector.DeleteLogFolder();
            Assert.Empty(Directory.GetFiles(folder));
        }

        static SpriteMesh[] Meshes(params string[] names) { return names.Select(n => new SpriteMesh { name = n }).ToArray(); }

        static SpriteMeshInstance[] Slots(Transform body, params string[] names) { return names.Select(n => Host.Make(n, body).AddComponent<SpriteMeshInstance>()).ToArray(); }

        // child 0 / child 0 is the actor: animator layers, part slots under its child 1, style arrays
        static ActorControl Character(Transform parent, string name)
        {
            GameObject root = Host.Make(name, parent);
            root.AddComponent<Animator>();
            GameObject actor = Host.Make("Actor", Host.Make("Rig", root.transform).transform);
            actor.AddComponent<Animator>().AddState("Idle", 1f).AddLayer("Joy").AddLayer("Sadness").AddLayer("Talk").AddLayer("StraightEyes");
            Host.Make("Bones", actor.transform);
            Transform body = Host.Make("Body", actor.transform).transform;
            var control = actor.AddComponent<ActorControl>();
            control.parts = new ActorControl.Parts
            {
                clothesParts = Slots(body, "Top", "Shoes", "Dress", "C3", "C4", "Mustache", "C6", "C7", "Hat", "C9", "C10", "C11", "Glasses"),
                hairParts = Slots(body, "HairFront", "HairBack"),
                makeUpParts = Slots(body, "Lips"),
            };
            Host.Make("HatBack", body);
            control.clothes = new ActorControl.Clothes
            {
                casual = Meshes("Top_Casual", "Shoes_Casual"), elegant = Meshes("Top_Elegant", "Dress_Elegant"),
                princess = Meshes("Dress_Princess"), extra = Meshes("Blindfold", "Glasses_Extra", "Mustache_Extra"),
            };
            control.hair = new ActorControl.Hair { curls = Meshes("HairFront_Curls", "HairBack_Curls"), princess = Meshes("HairFront_Princess", "HairBack_Princess") };
            control.makeUp = new ActorControl.MakeUp { style1 = Meshes("Lips_Style1") };
            return control;
        }

        [Fact]
        public void LookTesterSetsStylesFromBundlesAndFadesEmotionsAndTalk()
        {
            string bundles = Path.Combine(Application.dataPath, "assets/Android/Characters");
            Directory.CreateDirectory(bundles);
            foreach (string b in new[] { "ClothesCasual", "ClothesElegant", "ClothesPrincess", "HairCurls", "MakeUpStyle1" })
                File.WriteAllLines(Path.Combine(bundles, b + ".unity3d"), new[] { b + "_0", b + "_1" });
            GameObject scene = Host.Make("Tester", null, false);
            var tester = scene.AddComponent<ScriptForTesting>();
            Character(scene.transform, "Girl");
            ActorControl boy = Character(scene.transform, "Boy");
            tester.characters = new[] { scene.transform.GetChild(0).gameObject, scene.transform.GetChild(1).gameObject };
            scene.SetActive(true);
            Engine.Frames(1);

            tester.ChangeCharacter(1);
            Transform body = boy.transform.GetChild(1);
            SpriteMesh Slot(string n) { return body.Find(n).GetComponent<SpriteMeshInstance>().spriteMesh; }
            Assert.False(tester.characters[0].activeSelf);
            Assert.False(tester.characters[1].GetComponent<Animator>().enabled);

            tester.ChangeClothes("Casual");
            Assert.Equal(boy.clothes.casual, new[] { Slot("Top"), Slot("Shoes") });
            Assert.Equal("ClothesCasual_1", boy.clothes.casual[1].sprite.name);
            tester.ChangeClothes("Elegant");
            Assert.Equal(new[] { boy.clothes.elegant[0], null, boy.clothes.elegant[1] }, new[] { Slot("Top"), Slot("Shoes"), Slot("Dress") });

            GlobalVariables.isItHalloween = true;
            tester.ChangeCostume("Princess");
            Assert.Equal(new[] { null, boy.clothes.princess[0], boy.hair.curls[0], boy.hair.curls[1], boy.makeUp.style1[0] },
                new[] { Slot("Top"), Slot("Dress"), Slot("HairFront"), Slot("HairBack"), Slot("Lips") });
            tester.ChangeHair("Catwoman");
            Assert.Null(Slot("HairFront"));

            tester.PodCharacter("any");
            Assert.False(body.Find("Hat").gameObject.activeSelf || body.Find("HatBack").gameObject.activeSelf);
            boy.HatAndGlasses(true);
            Assert.Equal(boy.clothes.extra, new[] { Slot("Hat"), Slot("Glasses"), Slot("Mustache") });
            boy.BlindFold(false);
            Assert.Null(Slot("Mustache"));

            Animator face = boy.GetComponent<Animator>();
            float Weight(string layer) { return face.GetLayerWeight(face.GetLayerIndex(layer)); }
            tester.ChangeEmotion("Joy");
            Engine.Run(0.3f);
            Assert.InRange(Weight("Joy"), 0.3f, 0.6f);
            Engine.Run(0.5f);
            tester.ChangeEmotion("Sadness");
            Engine.Run(0.8f);
            Assert.Equal((0f, 1f), (Weight("Joy"), Weight("Sadness")));

            tester.Talk();
            Engine.Run(0.6f);
            Assert.Equal(0f, Weight("Talk")); // the first talk after enabling waits 0.7 s
            Engine.Run(0.8f);
            Assert.Equal(1f, Weight("Talk"));
            Assert.InRange(Weight("StraightEyes"), 0.96f, 1.01f);
            tester.Talk();
            Engine.Run(0.6f);
            Assert.Equal(0f, Weight("Talk"));
            Assert.InRange(Weight("StraightEyes"), -0.01f, 0.04f);
            tester.ChangeEmotion("Surprise");
            Assert.True(face.IsTriggerSet("SurpriseTrigger"));
        }

        [Fact]
        public void TestPanelCyclesChaptersNamesTheirScenesAndSetsTheCursor()
        {
            StartGame();
            GameObject.Find("Canvas").transform.Find("TestON").gameObject.SetActive(true);
            Engine.Frames(1);
            Transform coshka = GameObject.Find("Canvas/TestON/TestCoshka").transform;
            string Shown() { return GameObject.Find("Canvas/TestON/TestChapter").GetComponentInChildren<Text>().text + ":" +
                string.Join(",", coshka.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<Text>().text)); }
            Assert.Equal("Chapter 1:01,02", Shown());
            Host.Click("Canvas/TestON/TestChapter");
            Assert.Equal("Chapter 2:03", Shown());
            for (int i = 0; i < 12; i++) Host.Click("Canvas/TestON/TestChapter");
            Assert.Equal("Chapter 1:01,02", Shown());
            Host.Click("Canvas/TestON/TestChapter");

            Host.Click("Canvas/TestON/TestCoshka/0");
            StoryBook book = GlobalVariables.storyBook;
            Assert.Equal((1, 0, 0, -1, 0), (book.GetCurrentNumOfChapter(), book.GetCurrentNumOfScene(), book.GetCurrentNumOfStoryItem(), book.GetCurrentAnswerIndex(), book.GetCurrentNumOfLine()));
            coshka.parent.GetComponent<HelpTest>().SetNextSceneIndex(1);
            Engine.Start(data);
            Assert.Equal((0, 1, -1), (PlayerPrefs.GetInt("currentChapter"), PlayerPrefs.GetInt("currentScene"), PlayerPrefs.GetInt("currentAnswer")));
        }

        [Fact]
        public void ToolsClearPrefsSaveAScreenshotAndFindGuiAndBrokenMeshes()
        {
            PlayerPrefs.SetInt("currentScene", 3);
            PlayerPrefs.Save();
            HelpTest.ResetPlayerPrefs();
            Engine.Start(data);
            Assert.False(PlayerPrefs.HasKey("currentScene"));

            HelpTest.SaveScreenShoot();
            string shot = Directory.GetFiles(Path.Combine(Application.dataPath, "DataSave"), "scr_*.png").Single();
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot).Take(4));

            GameObject root = Host.Make("Root");
            Transform panel = Host.Make("Panel", root.transform).transform;
            GameObject[] gui = { Host.MakeButton("Button", panel).gameObject, Host.Make("Slider", panel), Host.Make("Scroll", root.transform), Host.Make("Bar", panel) };
            gui[1].AddComponent<Slider>(); gui[2].AddComponent<ScrollRect>(); gui[3].AddComponent<Scrollbar>();
            HelpTest.AddScirptToGuiELements(root);
            Assert.All(gui, g => Assert.NotNull(g.GetComponent<ScrollBarDisableRotOfModel>()));
            Assert.Null(panel.GetComponent<ScrollBarDisableRotOfModel>());

            Host.Make("Sane", panel).AddComponent<SkinnedMeshRenderer>();
            var broken = Host.Make("Broken", gui[2].transform).AddComponent<SkinnedMeshRenderer>();
            broken.bounds = new Bounds(new Vector3(float.NaN, 0, 0), Vector3.one);
            Assert.Same(broken.gameObject, HelpTest.CheckInfinityError(root));
            broken.bounds = new Bounds(Vector3.zero, Vector3.one);
            Assert.Null(HelpTest.CheckInfinityError(root));
        }

        [Fact]
        public void WebRequestsFinishRetryOnTimeoutAndHandOnExceptions()
        {
            using var server = new TestServer();
            server.Answer("/feedback", "sent");
            server.Answer("/slow", "late", 200, 1500);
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
                Assert.Equal(new[] { ("sent", (Exception)null), ("404", null) }, results);

                results.Clear();
                WebStandIn.waitMilliseconds = 100;
                // One attempt times out unanswered; with more, sending the request again throws.
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest { Attempts = 1, Timeout = 0.1f }.Get("https://example.com/slow", (r, e) => results.Add((r.isDone + "", e))));
                runner.StartCoroutine(new EasyFeedback.AsyncWebRequest { Timeout = 0.1f }.Get("https://example.com/slow", (r, e) => results.Add((r.isDone + "", e))));
                Engine.Run(0.3f);
                Assert.Equal(("False", null), results[0]);
                Assert.IsType<InvalidOperationException>(results[1].error);
            }
            finally { WebStandIn.waitMilliseconds = waited; }
        }
    }
}
