/*
 * Runs the game's start-up through the shared test host. Each test either starts a run with
 * Host.NewRun and moves simulated time on with Engine.Run, or calls StartGame, and then checks
 * GlobalVariables, the story book and PlayerPrefs. Launch count, language, version and chapter
 * cursor are kept in PlayerPrefs and static GlobalVariables, so the order of set, save and restart
 * calls inside a test decides what the next launch sees.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 1 (start the game) and job 2 (load the book and the saved player).</summary>
    public class StartTests : TestGame
    {
        /// <summary>
        /// First argument of each recorded CallCheckShowAdsOnStart native call, in call order; an
        /// empty array means the start-up ad check has not been sent yet.
        /// </summary>
        static string[] AdsOnStart()
        {
            return AndroidJavaObject.calls.Where(c => c.method == "CallCheckShowAdsOnStart").Select(c => (string)c.args[0]).ToArray();
        }

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive menu and this then throws, so a
        /// caller that may meet a missing menu checks for null first.
        /// </summary>
        static bool IsOpen(string menu) { return GameObject.Find("Canvas/" + menu).GetComponent<Menu>().IsOpen; }

        [Fact]
        public void FirstLaunchGoesFromTheLogoToTheLanguageMenuWithTheDefaultPlayer()
        {
            Host.NewRun(data);
            // Half a second before the logo ends the game is still in Start and no ad check has
            // gone out; the next second crosses the end of the logo.
            Engine.Run(Scenes.logoLength - 0.5f);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Assert.Empty(AdsOnStart());

            Engine.Run(1f);

            Assert.Equal(new[] { "false" }, AdsOnStart());
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(IsOpen("StartLanguage"));
            Assert.False(IsOpen("MainMenu"));
            Assert.Equal(15, GlobalVariables.storyBook.listChapter.Count);
            Assert.Equal(("Player", "Casual", "Straight", "NoMakeUp", "_us"),
                (GlobalVariables.playerName, GlobalVariables.playerClothes, GlobalVariables.playerHair, GlobalVariables.playerMakeUp, GlobalVariables.playerLanguage));
        }

        [Fact]
        public void SecondLaunchRestoresTheSavedPlayerAndOpensTheMainMenu()
        {
            // The chapter unlock comes after SaveCurrentProgress, yet it is still there on the
            // next launch, so chapter states are stored apart from the saved progress.
            StartGame();
            GlobalVariables.SetMyName("Mia");
            GlobalVariables.SetMyClothes("Elegant");
            GlobalVariables.SetMyLanguage("_sr");
            GlobalVariables.storyBook.SetCurrentScene(1);
            GlobalVariables.storyBook.SetCurrentLine(4);
            GlobalVariables.SaveCurrentProgress();
            GlobalVariables.storyBook.SetChaoterUnlockAtIndex(2);

            Host.NewRun(data);
            Engine.Run(Scenes.logoLength + 0.5f);

            // The start-up ad may show: the menu waits up to six seconds.
            Assert.Equal(new[] { "true" }, AdsOnStart());
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Engine.Run(6f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(IsOpen("MainMenu"));
            // StartLanguage may be absent on a later launch, hence the null check before IsOpen.
            Assert.False(GameObject.Find("Canvas/StartLanguage") != null && IsOpen("StartLanguage"));
            Assert.Equal(("Mia", "Elegant", "_sr"), (GlobalVariables.playerName, GlobalVariables.playerClothes, GlobalVariables.playerLanguage));
            Assert.Equal((1, 4), (GlobalVariables.storyBook.GetCurrentNumOfScene(), GlobalVariables.storyBook.GetCurrentNumOfLine()));
            Assert.Equal(GlobalEnum.ChapterStatus.Unlock, GlobalVariables.storyBook.listChapter[2].state);
            Assert.Equal(GlobalEnum.ChapterStatus.Lock, GlobalVariables.storyBook.listChapter[3].state);
        }

        [Fact]
        public void NewGameVersionUnlocksChaptersUpToTheHighestCompleted()
        {
            StartGame();
            PlayerPrefs.SetString("gameVersion", "0.9");
            PlayerPrefs.SetInt("Chapter3Completed", 1);
            PlayerPrefs.Save();

            StartGame();

            var states = GlobalVariables.storyBook.listChapter.Select(c => c.state).ToArray();
            // With Chapter3Completed set, entries 0 to 3 come out unlocked and entry 4 stays
            // locked.
            Assert.All(states.Take(4), s => Assert.Equal(GlobalEnum.ChapterStatus.Unlock, s));
            Assert.Equal(GlobalEnum.ChapterStatus.Lock, states[4]);
            Assert.Equal(GeneralSettings.gameVersion, PlayerPrefs.GetString("gameVersion"));
        }

        [Fact]
        public void AdFailingDuringTheLogoMakesALaterLaunchSkipTheStartAd()
        {
            StartGame();
            Host.NewRun(data);
            // Host.Native returning true means the failure message was handled while the logo was
            // still showing.
            Engine.Run(0.5f);
            Assert.True(Host.Native("AdsFailedToLoad"));
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Engine.Run(Scenes.logoLength);

            // This is the same total time as in the second-launch test, logoLength plus half a
            // second, but MainMenu is reached without the six-second wait, and the check is sent
            // with "false" on a later launch.
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "false" }, AdsOnStart());
        }

        [Fact]
        public void StartLanguageIsShownOnlyTheFirstTime()
        {
            Assert.True(GlobalVariables.ShowStartLanguage());
            Assert.False(GlobalVariables.ShowStartLanguage());
            Assert.Equal(2, PlayerPrefs.GetInt("noOfAppStarted"));
        }

        [Fact]
        public void LanguageCodesOutsideTheListAreRefusedAndOldOnesBecomeUs()
        {
            GlobalVariables.SetMyLanguage("_sr");
            // A code outside the allowed list is ignored, so the last accepted code stays.
            GlobalVariables.SetMyLanguage("_xx");
            Assert.Equal("_sr", GlobalVariables.playerLanguage);

            // A stored code such as "_el" is replaced at start-up by "_us", both in memory and in
            // PlayerPrefs.
            PlayerPrefs.SetString("choosenLanguage", "_el");
            PlayerPrefs.Save();
            StartGame();
            Assert.Equal("_us", GlobalVariables.playerLanguage);
            Assert.Equal("_us", PlayerPrefs.GetString("choosenLanguage"));
        }

        [Fact]
        public void ChoosingAChapterKeepsTheCursorOnlyForTheSameChapter()
        {
            StartGame();
            GlobalVariables.storyBook.SetCurrentScene(1);
            // Choosing chapter 0 keeps the scene cursor at 1. Choosing chapter 2 resets the scene
            // to 0 and stores the chapter in currentChapter.
            GlobalVariables.SetChapterStory(0);
            Assert.Equal(1, GlobalVariables.storyBook.GetCurrentNumOfScene());

            GlobalVariables.SetChapterStory(2);
            Assert.Equal((2, 0), (GlobalVariables.storyBook.GetCurrentNumOfChapter(), GlobalVariables.storyBook.GetCurrentNumOfScene()));
            Assert.Equal(2, PlayerPrefs.GetInt("currentChapter"));
        }

        [Fact]
        public void ChapterCursorPastTheBookResetsTheStory()
        {
            StartGame();
            // The book has 15 chapters, indexes 0 to 14, so 16 is past its end; both the chapter
            // and the scene set afterwards read back 0.
            GlobalVariables.storyBook.SetCurrentChapter(16);
            GlobalVariables.storyBook.SetCurrentScene(1);

            Assert.Equal(0, GlobalVariables.storyBook.GetCurrentNumOfChapter());
            Assert.Equal(0, GlobalVariables.storyBook.GetCurrentNumOfScene());
        }
    }
}
