using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh data folder and a new run of the game for each test.</summary>
    public abstract class TestGame : IDisposable
    {
        protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected TestGame()
        {
            Debug.toConsole = false;
            Host.ResetGameStatics();
            // What a test set on the device or the store stays with that test.
            AndroidJavaObject.results.Clear();
            OnePF.OpenIAB.ResetForTest();
            Engine.Start(data);
        }

        /// <summary>Starts the game as Unity does ("Start" loaded) and runs past the logo (and a later
        /// launch's six seconds for the start-up ad) to MainMenu.</summary>
        protected void StartGame()
        {
            Host.NewRun(data);
            Engine.Run(Scenes.logoLength + 0.5f);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Start") Engine.Run(6f);
        }

        /// <summary>Takes a test player's name in the settings, which shows the test tools.</summary>
        protected static void BecomeTester()
        {
            Click("Canvas/MainMenu/ButtonSettings");
            Click("Canvas/GameSettings/SettingPanel/ButtonSetName");
            Host.Type("Canvas/InsertName/InputField", "LanredorTester6");
            Click("Canvas/InsertName/ButtonOK");
        }

        /// <summary>Clicks the button at the path (it must be there) and lets the game run half a second.</summary>
        protected static void Click(string path)
        {
            Assert.True(Host.Click(path), path);
            Engine.Run(0.5f);
        }

        public virtual void Dispose()
        {
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }
}
