/*
 * Tests the chapter-unlock flow around the chapter list: the timed wait for a free chapter and its
 * notification, rewarded ads, in-app purchases through the OpenIAB test hooks, and sharing a
 * moment picture. Results are read from three places: native calls recorded in
 * AndroidJavaObject.calls, Unity log lines that the constructor's handler gathers into log, and
 * state in GlobalVariables, GeneralSettings and PlayerPrefs. A refused purchase shows only as a
 * log line, and Asked turns those lines into the list of requested store items.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Status = GlobalEnum.ChapterStatus;

namespace Game.Tests
{
    /// <summary>The chapter wait and notifications, ads, buying a chapter and sharing.</summary>
    public class StoreTests : TestGame
    {
        const string Scroll = "Canvas/Chapters/ChapterScroll/Scroll";
        /// <summary>
        /// Text of every Unity log message raised while this test runs, filled by Keep.
        /// </summary>
        readonly List<string> log = new List<string>();

        public StoreTests() { Application.logMessageReceived += Keep; }
        void Keep(string text, string stack, LogType type) { log.Add(text); }
        /// <summary>
        /// Unhooks before the base clean-up, so messages from later tests don't land in this
        /// instance's list.
        /// </summary>
        public override void Dispose() { Application.logMessageReceived -= Keep; base.Dispose(); }

        /// <summary>
        /// The i-th chapter item, in GetComponentsInChildren order under the scroll.
        /// </summary>
        static Transform Item(int i) { return GameObject.Find(Scroll).GetComponentsInChildren<ScrolItemChapter>()[i].transform; }
        /// <summary>
        /// Argument arrays of each recorded native call with that method name, oldest first.
        /// </summary>
        static object[][] Args(string method) { return AndroidJavaObject.calls.Where(c => c.method == method).Select(c => c.args).ToArray(); }
        /// <summary>
        /// Splitting on spaces and colons puts the item at index 4: "Unable to buy item abc:
        /// reason" gives Unable, to, buy, item, abc, ..., so abc comes back without its colon.
        /// </summary>
        List<string> Asked() { return log.Where(l => l.StartsWith("Unable to buy item ")).Select(l => l.Split(' ', ':')[4]).ToList(); }

        [Fact]
        public void Job16_FreeToUnlockItemCountsDownAndUnlocksWhenTheWaitIsOver()
        {
            // The status is set before StartGame, so the list is built with chapter index 1
            // already waiting.
            GlobalVariables.SetChapterStatus(1, Status.FreeToUnlock);
            StartGame();
            Click("Canvas/MainMenu/ButtonPlay");
            Transform item = Item(1);
            string Left() { return item.Find("Slider/TextTime").GetComponent<Text>().text; }
            float Bar() { return item.Find("Slider").GetComponent<Slider>().value; }

            // Opening the list schedules one notification for the whole 10800-second wait, three
            // hours, and stores a tick under a key that numbers the chapter from 1.
            Assert.Equal(new object[] { "Chapter unlocked.", 10800f, 1112332 }, Args("sendNotification").Single());
            Assert.True(PlayerPrefs.HasKey("Tick_Notify_Time_Chapter_2"));
            Assert.Equal(("3:00 h", 0.05f), (Left(), Bar()));
            Engine.Run(60f);
            Assert.Equal("2:59 h", Left());

            // Engine.step is shared by all tests, so finally puts back the usual step even when an
            // assertion throws.
            Engine.step = 2f;
            try
            {
                // After 60 + 10140 = 10200 seconds, 600 remain: the label is in minutes and the
                // bar is near 10200 / 10800 = 0.944.
                Engine.Run(10800 - 60 - 600);
                string before = Left();
                Assert.Matches(@"^(09|10):\d\d min$", before);
                Assert.InRange(Bar(), 0.94f, 0.95f);
                // The label must change within two seconds; the further 700 seconds run past the
                // end of the wait.
                Engine.Run(2f);
                Assert.NotEqual(before, Left());
                Engine.Run(700f);
            }
            finally { Engine.step = 0.02f; }
            Assert.Equal(Status.Unlock, GlobalVariables.storyBook.listChapter[1].state);
            Assert.False(item.Find("ImgLock").GetComponent<Image>().enabled);
            Assert.False(item.Find("Slider").gameObject.activeSelf);
        }

        [Fact]
        public void Job17_RewardFromTheNativeSideUnlocksTheChapterAndAdCallsReachTheDevice()
        {
            GlobalVariables.SetChapterStatus(1, Status.FreeToUnlock);
            StartGame();
            Click("Canvas/MainMenu/ButtonPlay");
            Click(Scroll + "/ButtonEmpty(Clone)#1");
            // Tapping the waiting chapter asks the device for a REWARD ad.
            Assert.Equal("REWARD", Args("StartShowAds").Last()[0]);

            Assert.False(Host.Native("ChapterBought")); // only the billing stand-in sends a purchase
            // The reward takes effect over the next half second of frames: the chapter is kept
            // unlocked in memory and as the enum's int in PlayerPrefs, and the wait's notification
            // id is cancelled.
            Assert.True(Host.Native("RewardPlayer"));
            Engine.Run(0.5f);
            Assert.Equal((Status.Unlock, (int)Status.Unlock), (GlobalVariables.storyBook.listChapter[1].state, PlayerPrefs.GetInt("ChapterStatus_1")));
            Assert.False(Item(1).Find("ImgLock").GetComponent<Image>().enabled);
            Assert.Equal(1112332, Args("cancelNotification").Single()[0]);

            // With the record cleared, each of the three entry points must send exactly one native
            // call, in order, carrying its argument.
            AndroidJavaObject.calls.Clear();
            GameObject.Find("Aplikacija").GetComponent<Aplikacija>().PlayVideo();
            RewardAndInterstitialAds.Instance.LoadAds("CHAPTER");
            GameObject.Find("GeneralSettings").SendMessage("SendNotificationToUser", 3);
            Assert.Equal(new[] { "StartShowAds CHAPTER", "LoadAds CHAPTER", "SendNotificationToUser 3" }, AndroidJavaObject.calls.Select(c => c.method + " " + c.args[0]));
            // Once the chapter is unlocked, tapping it starts it through the Loading scene.
            Click(Scroll + "/ButtonEmpty(Clone)#1");
            Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Host.Native("QuitApplication");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void Job18_InAppButtonShowsThePriceAndOnlyATestsPurchaseUnlocksTheChapter()
        {
            GlobalVariables.SetChapterStatus(5, Status.inApp);
            StartGame();
            Click("Canvas/StartLanguage/_sr");
            // Choosing Serbian on the first-launch menu sets the in-app texts checked below; a
            // second later the store price has been copied into GeneralSettings.
            Engine.Run(1f);
            Assert.Equal(OnePF.OpenIAB.price, GeneralSettings.chapterPrice);

            Click("Canvas/MainMenu/ButtonPlay");
            Click(Scroll + "/ButtonEmpty(Clone)#5");
            InAppButton button = GameObject.Find("Canvas/InAppMenu/InAppButton").GetComponent<InAppButton>();
            Assert.Null(GameObject.Find("Canvas/InAppMenu/AddCoinsPlusButton") ?? GameObject.Find("Canvas/InAppMenu/SettingsSubMenuBackButton"));
            Assert.Equal(new[] { "0,99 €", "Vreme čekanja", "ILI", "Otključaj odmah za samo", "Kupi odmah" },
                new[] { button.price, button.timeToWait, button.or, button.unlockNowForOnly, button.buyNow }.Select(t => t.text));
            Assert.EndsWith(" h", button.time.text);

            // A purchase the store refuses hides the button, brings in the coins and back buttons,
            // and only logs an unable-to-buy line for the item, so the chapter stays inApp.
            Click("Canvas/InAppMenu/InAppButton");
            Assert.False(button.gameObject.activeSelf);
            Assert.True(GameObject.Find("Canvas/InAppMenu/AddCoinsPlusButton") != null && GameObject.Find("Canvas/InAppMenu/SettingsSubMenuBackButton") != null);
            Assert.Equal(new[] { "teenagecrushchapter6" }, Asked());
            Assert.Equal(Status.inApp, GlobalVariables.storyBook.listChapter[5].state);

            // Only after the next purchase is allowed and the buy is retried from the list does
            // the chapter unlock.
            OnePF.OpenIAB.LetNextPurchaseSucceedForTest();
            Click(Scroll + "/ButtonEmpty(Clone)#5");
            Click("Canvas/InAppMenu/InAppButton");
            Assert.True(GeneralSettings.isInAppBought);
            Assert.Equal(Status.Unlock, GlobalVariables.storyBook.listChapter[5].state);
        }

        [Fact]
        public void Share_TheMomentsPicIsCroppedWrittenAndHandedToTheNativeShare()
        {
            StartGame();
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
            Engine.Run(5f);
            const string Moment = "Canvas/Panel/Talk/MomentShare/";
            Texture2D texture = Picture(4, 4);
            // The sprite covers only the 2 by 3 area from pixel (1, 1), so the shared texture must
            // be exactly that crop.
            GameObject.Find(Moment + "Pic").GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(1, 1, 2, 3), Vector2.zero);
            Click(Moment + "ButtonShare");
            Texture2D shot = SharedTexture(GameObject.Find(Moment.TrimEnd('/')).GetComponent<ShareManager>());

            Assert.Equal((2, 3), (shot.width, shot.height));
            Assert.Equal(texture.GetPixels(1, 1, 2, 3), shot.GetPixels(0, 0, 2, 3));
            string file = Application.persistentDataPath + "/ShareScreenShoot.png";
            // The crop is also written as PNG to the persistent data folder, and that path goes to
            // the native share together with the store link built from the package name.
            Assert.Equal(shot.EncodeToPNG(), File.ReadAllBytes(file));
            Assert.Equal(new object[] { file, "https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.packageName }, Args("ShareToAll").Single());

            // Text sharing appends the store link to ShareMessage and sends it through an Android
            // intent with a "Share" chooser and one activity start.
            GameObject.Find(Moment.TrimEnd('/')).GetComponent<Lanredor.NativeShare>().ShareMessage = "Read my story!";
            Click(Moment + "ButtonShareText");
            Engine.Run(1f);
            Assert.Equal(new object[] { "android.content.Intent.EXTRA_TEXT", "Read my story! https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.packageName }, Args("putExtra").Last());
            Assert.Equal("Share", Args("createChooser").Single()[1]);
            Assert.Single(Args("startActivity"));
        }

        static Texture2D Picture(int width, int height)
        {
            var texture = new Texture2D(width, height);
            // Each pixel gets its own colour: red is column / 4 and green is row / 4, so in a 4 by
            // 4 picture pixel 6, at column 2 and row 1, is (0.5, 0.25, 1, 1).
            texture.SetPixels(Enumerable.Range(0, width * height).Select(i => new Color(i % width / 4f, i / width / 4f, 1, 1)).ToArray());
            return texture;
        }

        Texture2D Shared(string imageName, Sprite sprite)
        {
            // With no sprite no Image is made and SetShareDesign gets null; the five frames let
            // ShareManager build its texture before it is read.
            Image image = sprite == null ? null : Host.Make(imageName).AddComponent<Image>();
            if (image != null) image.sprite = sprite;
            ShareManager share = Host.Make("ShareManager").AddComponent<ShareManager>();
            share.SetShareDesign(image);
            Engine.Frames(5);
            return SharedTexture(share);
        }

        static Texture2D SharedTexture(ShareManager share)
        {
            // Reads the private textureShare field by reflection; if that field is renamed,
            // GetField returns null and this line throws.
            return (Texture2D)typeof(ShareManager).GetField("textureShare", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(share);
        }

        [Fact]
        public void ShareTurnsAnyOtherPictureAQuarterTurnAndRefusesNoImage()
        {
            StartGame();
            Texture2D texture = Picture(2, 3);
            Texture2D shot = Shared("Moment", Sprite.Create(texture, new Rect(0, 0, 2, 3), Vector2.zero));

            // A picture not taken from the moment panel is turned, so a 2 by 3 source becomes 3 by
            // 2.
            Assert.Equal((3, 2), (shot.width, shot.height));
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 2; y++) Assert.Equal(texture.GetPixels(y, 2 - x, 1, 1), shot.GetPixels(x, y, 1, 1));

            Assert.Null(Shared(null, null));
            Assert.Contains("SetShareDesign get null for Image UI", log);
        }

        [Theory]
        [InlineData(5, "05 s")]
        [InlineData(125, "02:05 min")]
        [InlineData(3725, "1:02 h")]
        [InlineData(86400, "24:00 h")]
        public void WaitIsShownInSecondsMinutesOrHours(int seconds, string shown)
        {
            // 5 shows as seconds and 125 (2 min 5 s) as minutes and seconds. 3725 (1 h 2 min 5 s)
            // shows as hours and minutes with the seconds dropped, and 86400 is not folded into
            // days.
            Assert.Equal(shown, new GameObject().AddComponent<NotificationLogic>().GetFormatedTime(seconds));
        }

        [Fact]
        public void NotificationIdsAndTextsByKeyDurationsAndATickFromTheFuture()
        {
            StartGame();
            AndroidJavaObject.calls.Clear();
            var n = Object.FindObjectOfType<NotificationLogic>();
            // Text and id follow the key: backGame and chapter9 share one text and id, while
            // chapter6 gets the chapter text and another id, the one that closing chapter5
            // cancels.
            foreach (string key in new[] { "backGame", "chapter6", "chapter9" }) n.SendNotification(key, 60);
            n.CloseNotification("chapter5");
            Assert.Equal(new[] { ("Back to story!", 1112334), ("Chapter unlocked.", 1112335), ("Back to story!", 1112334) },
                Args("sendNotification").Select(a => ((string)a[0], (int)a[2])));
            Assert.Equal(1112335, Args("cancelNotification").Single()[0]);

            // A stored tick of 99999 is not used: reading it returns the current tick and stores
            // that instead.
            PlayerPrefs.SetString("Tick_Notify_Time_Chapter_3", "99999");
            Assert.Equal(n.GetTickTimeNow(), n.GetChapterTime("3"));
            Assert.Equal(n.GetTickTimeNow().ToString(), PlayerPrefs.GetString("Tick_Notify_Time_Chapter_3"));

            Assert.Equal(3f, n.GetChapterDuration("7"));
            // With InAppTimer set, chapter 7 waits 86400 seconds although its duration reads 3,
            // and SetChapterTime schedules that wait under the backGame text and id.
            PlayerPrefs.SetInt("InAppTimer", 1);
            Assert.Equal(86400, n.CheckChapterTime("7"));
            n.SetChapterTime("7");
            Assert.Equal(new object[] { "Back to story!", 86400f, 1112334 }, Args("sendNotification").Last());
            Assert.Equal(4, Args("sendNotification").Length);
        }

        [Fact]
        public void InAppManagerMapsChaptersToSkusAndRecordsOwnedOnesOnFirstLaunch()
        {
            OnePF.OpenIAB.AddOwnedPurchaseForTest("teenagecrushchapter6");
            StartGame();
            Engine.Run(1f);
            InAppManager store = InAppManager.Instance;
            Assert.Equal(1, PlayerPrefs.GetInt("teenagecrushchapter6"));
            PlayerPrefs.SetInt("teenagecrushchapter13", 1);
            // Owned items found at start-up are written to PlayerPrefs under their item name;
            // chapter indexes 5 and 12 match items numbered 6 and 13.
            Assert.Equal(new[] { true, false, true }, new[] { 5, 6, 12 }.Select(store.CheckIfChapterIsAllreadyPurchased));

            foreach (int chapter in new[] { 7, 13, 3 }) store.PurchaseProduct(chapter);
            // Purchase requests for 7, 13 and 3 ask for the items numbered 7, 13 and 6, in that
            // order.
            Assert.Equal(new[] { "teenagecrushchapter7", "teenagecrushchapter13", "teenagecrushchapter6" }, Asked());
        }

        [Fact]
        public void AHackAppOnTheDeviceDisablesBuying()
        {
            AndroidJavaObject.results["getPackageManager"] = new AndroidJavaObject("android.content.pm.PackageManager");
            AndroidJavaObject.results["getLaunchIntentForPackage"] = new AndroidJavaObject("android.content.Intent");
            StartGame();
            OnePF.OpenIAB.LetNextPurchaseSucceedForTest();
            InAppManager.Instance.PurchaseProduct(6);
            // Once a launch intent is found through the package manager, the bought chapter is
            // noted but the purchase is not recorded, even though the store would allow it.
            Assert.Equal((6, false), (GeneralSettings.lastBoughtChapter, GeneralSettings.isInAppBought));
        }
    }
}
