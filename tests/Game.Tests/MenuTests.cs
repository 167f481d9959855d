/*
 * Drives the game's menu screens end to end through the TestGame harness, then checks scene names,
 * on-screen texts, PlayerPrefs keys and GlobalVariables state. Each UI test calls StartGame, acts
 * by clicking object paths or typing into fields, and advances game time with Engine.Run. Small
 * helpers cover the common steps: opening the chapter list, addressing the n-th cloned list item,
 * waiting for a scene, and setting the player name through the settings panel. Some tests seed
 * chapter states before StartGame so the chapter list is built from them. The last few tests skip
 * the game start, build a bare StoryBook and call Scroll and StoryBook methods on it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Status = GlobalEnum.ChapterStatus;

namespace Game.Tests
{
    /// <summary>The menus: language, name, sound, chapter list, end menu, resume, back key, store links.</summary>
    public class MenuTests : TestGame
    {
        /// <summary>
        /// Content object of the chapter list; Item builds the paths of its cloned chapter buttons
        /// from it.
        /// </summary>
        const string Scroll = "Canvas/Chapters/ChapterScroll/Scroll";
        /// <summary>
        /// Ends with a slash so a button name can be appended directly.
        /// </summary>
        const string Settings = "Canvas/GameSettings/SettingPanel/";

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so a bad path fails with
        /// an exception rather than an assertion.
        /// </summary>
        static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
        /// <summary>
        /// Item(0) gives ".../ButtonEmpty(Clone)#0"; the index picks among the identically named
        /// clones, and the tests pair Item(i) with items[i] from OpenChapterList.
        /// </summary>
        static string Item(int i) { return Scroll + "/ButtonEmpty(Clone)#" + i; }

        static ScrolItemChapter[] OpenChapterList()
        {
            // The items are collected right after the click, so the list must already be built
            // when Play's click returns.
            Click("Canvas/MainMenu/ButtonPlay");
            return GameObject.Find(Scroll).GetComponentsInChildren<ScrolItemChapter>();
        }

        static void RunUntil(string scene)
        {
            // At most 100 steps of 0.1 s, 10 s of game time; a scene that never becomes active
            // then fails the assertion instead of looping.
            for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != scene; i++) Engine.Run(0.1f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        static void SetName(string name)
        {
            // Needs the settings panel to be open already, since the name dialog is reached from
            // there.
            Click(Settings + "ButtonSetName");
            Host.Type("Canvas/InsertName/InputField", name);
            Click("Canvas/InsertName/ButtonOK");
        }

        [Fact]
        public void Job3_LanguageRewritesScreensAndItemsIsKeptAndPicksTheScenes()
        {
            StartGame();
            GlobalVariables.storyBook.ReadCurrentScene();
            // Picks "_sr" on the first-start language screen; everything below is checked in that
            // language.
            Click("Canvas/StartLanguage/_sr");

            var screens = GameObject.Find("Aplikacija").GetComponent<LanguageManager>().arrAllMeniWithLanguage;
            var sr = XElement.Parse(Resources.Load<TextAsset>("XML/Language/Language_sr").text).Elements().Select(e => e.Value).ToList();
            // Every screen registered with LanguageManager must have at least one Text, inactive
            // ones included, whose text is a value from the _sr language XML and whose font is
            // named FallBack.
            Assert.All(screens, s => Assert.Contains(s.GetComponentsInChildren<Text>(true), t => sr.Contains(t.text) && t.font.name == "FallBack"));
            Assert.Equal("Poglavlje 1", OpenChapterList()[0].transform.Find("Chapter/Text").GetComponent<Text>().text);

            var errors = new List<string>();
            // Collects only error-level log messages while SetLanguage is given an unknown code.
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += log;
            GameObject.Find("Canvas").transform.Find("GameSettings").GetComponent<AplicationOptionController>().SetLanguage(new GameObject("_xx"));
            // Detached before the assertions so later code's errors are not collected.
            Application.logMessageReceived -= log;
            Assert.Contains(errors, e => e.Contains("_xx"));
            // The unknown code "_xx" only logs an error; the chosen language stays "_sr".
            Assert.Equal("_sr", GlobalVariables.playerLanguage);

            Click(Item(0));
            RunUntil("scene_01");
            Engine.Run(0.5f);
            var first = (StoryLine)GlobalVariables.storyBook.listChapter[0].listStoryScene[0].listStoryItems[0];
            // The first line of chapter 1 scene 1 comes from the _sr story text once the scene has
            // run for 0.5 s.
            Assert.Equal("Prvi dan u novoj školi za ****.", first.listLines[0].textLine);

            // A fresh start reads the language back from "choosenLanguage" and goes straight to a
            // main menu in that language.
            StartGame();
            Assert.Equal("_sr", PlayerPrefs.GetString("choosenLanguage"));
            Assert.Equal("Simpatija", TextAt("Canvas/MainMenu/MainTitle"));
        }

        [Fact]
        public void Job4_TypedNameIsSavedShownAndTestNamesUnlockChapters()
        {
            StartGame();
            Click("Canvas/StartLanguage/_sr");
            Click("Canvas/MainMenu/ButtonSettings");

            // A name of the form UNLOCK_CHAPTER_3 unlocks chapters 1 to 3 and leaves chapter 4
            // locked.
            SetName("UNLOCK_CHAPTER_3");
            Assert.Equal(new[] { Status.Unlock, Status.Unlock, Status.Unlock, Status.Lock }, GlobalVariables.storyBook.listChapter.Take(4).Select(c => c.state));
            SetName("Mila");
            // An empty name does not overwrite the saved one, so "myname" still holds the previous
            // name.
            SetName("");
            Assert.Equal("Mila", PlayerPrefs.GetString("myname"));

            Click(Settings + "ButtonClose");
            OpenChapterList();
            Click(Item(0));
            RunUntil("scene_01");
            Engine.Run(3f);
            // After 3 s of scene_01 the saved name appears inside the story text on screen.
            Assert.Contains(Host.ScreenTexts(), t => t.Contains("za Mila."));
        }

        [Fact]
        public void Job5_SoundSwitchIsSavedAndSilencesEffectsAndTheCover()
        {
            StartGame();
            Click("Canvas/MainMenu/ButtonSettings");
            // Sound starts on, so the first click turns it off and saves 0 under "SoundOn".
            Click(Settings + "ButtonSound");

            Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
            Assert.Equal("Sound OFF", TextAt(Settings + "ButtonSound/Text"));
            // Turning sound off plays no interface click; turning it on (below) does.
            Assert.False(GameObject.Find("SoundManager/Click_Interface").GetComponent<AudioSource>().isPlaying);

            // A restart reads the saved off state into SoundManager.soundOn and disables every
            // AudioSource under the transition cover.
            StartGame();
            Assert.False(SoundManager.soundOn);
            Assert.All(GameObject.Find("Canvas/Panel/TransitionCover").GetComponentsInChildren<AudioSource>(), a => Assert.False(a.enabled));
            Click("Canvas/MainMenu/ButtonSettings");
            Click(Settings + "ButtonSound");

            Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
            Assert.Equal("Sound ON", TextAt(Settings + "ButtonSound/Text"));
            Assert.True(GameObject.Find("SoundManager/Click_Interface").GetComponent<AudioSource>().isPlaying);
            Assert.All(GameObject.Find("Canvas/Panel/TransitionCover").GetComponentsInChildren<AudioSource>(), a => Assert.True(a.enabled));
        }

        [Fact]
        public void Job6_ChapterListShowsEachChapterInItsState()
        {
            // Indexes are zero-based: this seeds chapter 2 as FreeToUnlock and chapter 6 as inApp
            // before the list is built.
            GlobalVariables.SetChapterStatus(1, Status.FreeToUnlock);
            GlobalVariables.SetChapterStatus(5, Status.inApp);
            StartGame();

            var items = OpenChapterList();
            // Returns null when the child is inactive, so null in an expected tuple means that
            // text is hidden.
            string Shown(int i, string child) { Transform t = items[i].transform.Find(child); return t.gameObject.activeInHierarchy ? t.GetComponent<Text>().text : null; }
            bool Locked(int i) { return items[i].transform.Find("ImgLock").GetComponent<Image>().enabled; }

            // 15 chapter items; the CrossPromo entry is a separate child placed at sibling index
            // 2.
            Assert.Equal(15, items.Length);
            Assert.Equal(2, GameObject.Find(Scroll + "/CrossPromo").transform.GetSiblingIndex());
            // Unlocked chapter 1: no lock image and no wait timer.
            Assert.Equal(("Chapter 1", false, (string)null), (Shown(0, "Chapter/Text"), Locked(0), Shown(0, "Slider/TextTime")));
            // FreeToUnlock shows its label, the lock and a 3:00 h wait.
            Assert.Equal(("Chapter 2", true, "3:00 h"), (Shown(1, "Chapter/Text"), Locked(1), Shown(1, "Slider/TextTime")));
            // Plain Lock shows the lock but no timer.
            Assert.Equal(("Chapter 3", true, (string)null), (Shown(2, "Chapter/Text"), Locked(2), Shown(2, "Slider/TextTime")));
            // inApp replaces the chapter label with "Unlock chapter" and also shows 3:00 h.
            Assert.Equal(("Unlock chapter", true, "3:00 h"), (Shown(5, "Chapter/Text"), Locked(5), Shown(5, "Slider/TextTime")));
            Assert.Equal("Detectives", Shown(13, "Chapter/Text"));
            // The last item hides the chapter label, shows "To be continue..." and its Button is
            // not interactable.
            Assert.Equal(((string)null, "To be continue...", false), (Shown(14, "Chapter/Text"), Shown(14, "ToBeContinued/Text"), items[14].GetComponent<Button>().interactable));
        }

        [Fact]
        public void Job7_EachStateOpensWhatItsClickSays()
        {
            GlobalVariables.SetChapterStatus(1, Status.FreeToUnlock);
            GlobalVariables.SetChapterStatus(5, Status.inApp);
            StartGame();
            var items = OpenChapterList();

            // Host.Click reports false on a non-interactable button; calling OnClick directly
            // still plays the forbidden sound.
            Assert.False(Host.Click(Item(14)));
            items[14].OnClick();
            Assert.True(GameObject.Find("SoundManager/Click_Forbiden").GetComponent<AudioSource>().isPlaying);

            // A locked chapter opens the "complete earlier chapters" panel.
            Click(Item(2));
            Assert.True(GameObject.Find("Canvas/YouNeedToComplete").GetComponent<Animator>().GetBool("IsOpen"));

            Click(Item(5));
            Assert.True(GameObject.Find("Canvas/InAppMenu").GetComponent<Animator>().GetBool("IsOpen"));
            // The in-app button is one-based (6) while "ChapterInApp" stores the zero-based index
            // 5.
            Assert.Equal(6, GameObject.Find("Canvas/InAppMenu/InAppButton").GetComponent<InAppButton>().chapterNumber);
            Assert.Equal(5, PlayerPrefs.GetInt("ChapterInApp"));

            Click(Item(1));
            // A FreeToUnlock chapter asks the Android plugin to show a REWARD ad and stores its
            // index under "ChapterReward".
            Assert.Contains(AndroidJavaObject.calls, c => c.method == "StartShowAds" && (string)c.args[0] == "REWARD");
            Assert.Equal(1, PlayerPrefs.GetInt("ChapterReward"));

            Click(Item(13));
            // Item 13 opens exactly one store page, for another game.
            Assert.StartsWith("market://details?id=com.storystudio.games.free.loveStoryDetective&", Application.openedUrls.Single());

            Click(Item(0));
            // Chapter 1 goes through the Loading scene before scene_01.
            RunUntil("Loading");
            RunUntil("scene_01");
        }

        [Theory]
        [InlineData(1, false, Status.FreeToUnlock, "Chapter 2", "3:00 h")]
        [InlineData(5, false, Status.inApp, "Unlock chapter", "24:00 h")]
        [InlineData(5, true, Status.Unlock, "Chapter 6", null)]
        public void Job14_EndMenuSavesTheChapterAndOffersTheNext(int finished, bool owned, Status next, string label, string wait)
        {
            // Clears test purchases before and after so an owned chapter does not carry into other
            // rows or tests.
            OnePF.OpenIAB.ResetForTest();
            if (owned) OnePF.OpenIAB.AddOwnedPurchaseForTest("teenagecrushchapter6");
            StartGame();
            // SetCurrentChapter takes a zero-based index, so finished - 1 is the chapter just
            // completed.
            GlobalVariables.storyBook.SetCurrentChapter(finished - 1);
            GlobalVariables.storyBook.GetNextChapter();
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToEndMenu();
            RunUntil("EndMenu");
            Engine.Run(0.5f);

            Assert.Equal(1, PlayerPrefs.GetInt("Chapter" + finished + "Completed"));
            // "InAppTimer" is written only when the finished chapter is past 4.
            Assert.Equal(finished > 4, PlayerPrefs.HasKey("InAppTimer"));
            Assert.Equal(next, GlobalVariables.storyBook.listChapter[finished].state);
            Assert.Equal(label, TextAt("Canvas/MainMenu/ButtonEmpty/Chapter/Text"));
            // With no wait the timer object is inactive, Find returns null and ?. yields the
            // expected null.
            Assert.Equal(wait, GameObject.Find("Canvas/MainMenu/ButtonEmpty/Slider/TextTime")?.GetComponent<Text>().text);
            Assert.Equal("THE END", TextAt("Canvas/MainMenu/End"));

            Click("Canvas/MainMenu/Finish");
            RunUntil("MainMenu");
            // "currentChapter" ends as finished, which is the zero-based index of the next
            // chapter.
            Assert.Equal(finished, PlayerPrefs.GetInt("currentChapter"));
            OnePF.OpenIAB.ResetForTest();
        }

        [Fact]
        public void Job15_PauseSavesTheCursorAndANewStartGoesOnThere()
        {
            StartGame();
            GlobalVariables.storyBook.SetCurrentScene(1);
            GlobalVariables.storyBook.SetCurrentStoryItem(1);
            // Pausing writes the story cursor (scene 1, item 1) to PlayerPrefs.
            Host.Pause();
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("currentScene"), PlayerPrefs.GetInt("currentStoryItem")));

            StartGame();
            OpenChapterList();
            Click(Item(0));
            // Scene index 1 of chapter 1 is scene_02, so the new start resumes at the saved scene.
            RunUntil("scene_02");
            Engine.Run(3f);
            string line = ((StoryLine)GlobalVariables.storyBook.GetCurrentScene().listStoryItems[1]).listLines[0].textLine;
            // Only a 15-character prefix of the saved item's first line is looked for among the
            // screen texts.
            Assert.Contains(Host.ScreenTexts(), t => t.Contains(line.Substring(0, 15)));

            // Overwritten so the assertion below proves Back saves the cursor again.
            PlayerPrefs.SetInt("currentStoryItem", 0);
            Host.Back();
            RunUntil("MainMenu");
            Assert.Equal(1, PlayerPrefs.GetInt("currentStoryItem"));
        }

        [Fact]
        public void Job19_BackKeyClosesWhatIsOpenAndIgnoresAPressWithin02s()
        {
            StartGame();
            // 0.3 s first so the first Back counts; the second Back right after it is ignored,
            // hence a single EXIT LoadAds call.
            Engine.Run(0.3f);
            Host.Back();
            Host.Back();
            Assert.Single(AndroidJavaObject.calls, c => c.method == "LoadAds" && (string)c.args[0] == "EXIT");
            Assert.NotNull(GameObject.Find("Canvas/AreYouSure"));
            // Waits past the 0.2 s window before the next press.
            Engine.Run(0.5f);
            Click("Canvas/AreYouSure/Yes");
            Assert.Single(AndroidJavaObject.calls, c => c.method == "StartShowAds" && (string)c.args[0] == "EXIT");

            var escape = GameObject.Find("Aplikacija").GetComponent<EscapeButton>();
            // Order matters: AreYouSure is still open from above; the name and support dialogs are
            // reached from the settings panel, which stays open until the last step closes it.
            var steps = new (Action open, string state, string closes)[]
            {
                (() => { }, "exit", "Canvas/AreYouSure"),
                (() => Click("Canvas/MainMenu/ButtonPlay"), "chapters", "Canvas/Chapters"),
                (() => { Click("Canvas/MainMenu/ButtonSettings"); Click(Settings + "ButtonSetName"); }, "name", "Canvas/InsertName"),
                (() => Click(Settings + "ButtonSupport"), "support", "Canvas/Feedback"),
                (() => { }, "options", "Canvas/GameSettings"),
            };
            foreach (var step in steps)
            {
                step.open();
                Assert.Equal(step.state, escape.StateToEscape);
                Assert.NotNull(GameObject.Find(step.closes));
                Host.Back();
                // 0.5 s between presses keeps each Back outside the 0.2 s window.
                Engine.Run(0.5f);
                Assert.Null(GameObject.Find(step.closes));
            }
            // With everything closed the next Back targets the exit question again.
            Assert.Equal("areyousure", escape.StateToEscape);
        }

        [Fact]
        public void RateMoreGamesAndCrossPromoOpenTheirStorePages()
        {
            StartGame();
            Click("Canvas/MainMenu/ButtonMoreGames");
            OpenChapterList();
            var promo = GameObject.Find(Scroll + "/CrossPromo").GetComponent<CrossPromoController>();
            // The displayed promo is identified by the index of its title in
            // LanguageManager.crossPromos; its image must use the sprite at that same index.
            int shown = LanguageManager.crossPromos.IndexOf(promo.title.text);
            Assert.Same(promo.crossPromos[shown].sprite, promo.crossPromo.sprite);
            Click(Scroll + "/CrossPromo/ButtonInstall");
            Click("Canvas/Chapters/ButtonCloseChapters");
            Click("Canvas/MainMenu/ButtonSettings");
            Click(Settings + "ButtonRate");

            // URLs are recorded in click order: more games, the promo's install page with a
            // referrer, then the rating page.
            Assert.Equal(new[]
            {
                "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID",
                "market://details?id=" + promo.crossPromos[shown].packageName + "&referrer=utm_source%3DTeenageCrush%26utm_campaign%3DNativeCP",
                "https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.packageName
            }, Application.openedUrls);
        }

        [Fact]
        public void MenuManagerShowsMenusAndTogglesPanels()
        {
            StartGame();
            Transform canvas = GameObject.Find("Canvas").transform;
            var menus = canvas.GetComponent<MenuManager>();
            Menu start = canvas.Find("StartLanguage").GetComponent<Menu>(), main = canvas.Find("MainMenu").GetComponent<Menu>(), options = canvas.Find("GameSettings").GetComponent<Menu>();

            menus.ShowMenu(options);
            menus.ShowMenu(options);
            // A second ShowMenu(options) leaves LastMenu at the start menu and closes it.
            Assert.Equal((options, start, true, false), (menus.CurrentMenu, menus.LastMenu, options.IsOpen, start.IsOpen));
            menus.ShowLastMenu();
            // ShowLastMenu swaps current and last and closes the options menu.
            Assert.Equal((start, options, false), (menus.CurrentMenu, menus.LastMenu, options.IsOpen));
            menus.ShowMenu(main);
            menus.ShowMenu(main);
            // A repeated ShowMenu(main) after ShowLastMenu records main as both current and last
            // menu.
            Assert.Equal((main, main, true), (menus.CurrentMenu, menus.LastMenu, main.IsOpen));

            Animator name = canvas.Find("InsertName").GetComponent<Animator>(), need = canvas.Find("YouNeedToComplete").GetComponent<Animator>();
            menus.PlayOpenAnimation(name);
            // PlayOpenAnimation activates the object and sets IsOpen.
            Assert.True(name.gameObject.activeSelf && name.GetBool("IsOpen"));
            menus.PlayOpenAnimation(need);
            // Opening another animator closes the previous one and records the new one as
            // openObject.
            Assert.Equal((false, true, need), (name.GetBool("IsOpen"), need.GetBool("IsOpen"), menus.openObject));
            menus.PlayOpenAnimation(need);
            // Calling it on the open animator closes it, clears openObject and keeps it as
            // lastOpenObject.
            Assert.Equal((false, (Animator)null, need), (need.GetBool("IsOpen"), menus.openObject, menus.lastOpenObject));

            menus.PlayReOpenAnimation(need);
            Assert.True(need.GetBool("IsOpen"));
            // A re-open on an open panel closes it and reopens it after timeForScrollRefresh.
            menus.PlayReOpenAnimation(need);
            Assert.False(need.GetBool("IsOpen"));
            Engine.Run(GlobalVariables.timeForScrollRefresh + 0.1f);
            Assert.True(need.GetBool("IsOpen"));
        }

        [Theory]
        [InlineData("Unlock Lock Lock", "1")]
        [InlineData("Unlock Unlock FreeToUnlock Unlock", "3")]
        [InlineData("Unlock inApp Promotion End", "3")]
        [InlineData("Lock Unlock", "")]
        public void ScrollToLastPicksTheLastOpenChapterBeforeALockOrEnd(string states, string expected)
        {
            GlobalVariables.storyBook = new StoryBook();
            // Chapters are named by their one-based position, and the expected value is that name.
            GlobalVariables.storyBook.listChapter.AddRange(states.Split(' ').Select((s, i) => new StoryChapter { name = (i + 1).ToString(), state = Enum.Parse<Status>(s) }));
            var go = new GameObject("Scroll");
            // Inactive so Unity does not run the component's Awake when it is added.
            go.SetActive(false);
            var scroll = go.AddComponent<Scroll>();

            scroll.ScrollToLast();

            // The chosen target is held only in a private field, read here by reflection.
            Assert.Equal(expected, typeof(Scroll).GetField("tempNameScrollTo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scroll));
        }

        [Theory]
        [InlineData(Status.Lock, false, Status.FreeToUnlock)]
        [InlineData(Status.Lock, true, Status.inApp)]
        [InlineData(Status.Unlock, false, Status.Unlock)]
        [InlineData(Status.FreeToUnlock, true, Status.FreeToUnlock)]
        public void FreeToUnlockAndFreeToBuyOnlyTouchALockedChapter(Status before, bool buy, Status after)
        {
            var book = GlobalVariables.storyBook = new StoryBook();
            book.listChapter.Add(new StoryChapter { name = "1" });
            book.listChapter.Add(new StoryChapter { name = "2", state = before });

            // Index 1 is the second chapter; the first is left at its default state.
            if (buy) book.SetChapterFreeToBuy(1); else book.SetChapterFreeToUnlock(1);

            Assert.Equal(after, book.listChapter[1].state);
            // GetChapterStatus gives -1 when nothing was stored, i.e. when the state did not
            // change; otherwise the new state as an int.
            Assert.Equal(before == after ? -1 : (int)after, GlobalVariables.GetChapterStatus(1));
        }

        [Fact]
        public void SetChaoterUnlockSkipsTheFirstChapterAndOnesNotInTheBook()
        {
            var book = GlobalVariables.storyBook = new StoryBook();
            book.listChapter.AddRange(new[] { new StoryChapter { name = "1" }, new StoryChapter { name = "2" } });

            // The first chapter and a chapter not in the list are both skipped; only the second is
            // unlocked.
            book.SetChaoterUnlock(book.listChapter[0]);
            book.SetChaoterUnlock(new StoryChapter());
            book.SetChaoterUnlock(book.listChapter[1]);

            Assert.Equal(new[] { Status.Lock, Status.Unlock }, book.listChapter.Select(c => c.state));
            // Nothing is stored for the first chapter.
            Assert.Equal(-1, GlobalVariables.GetChapterStatus(0));
        }
    }
}
