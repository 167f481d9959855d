using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game: `dotnet run --project example [DATA_FOLDER]`. Unity's part is played by the
    /// engine stand-in; typed commands are the player's input:
    ///   click PATH   clicks the Button at PATH (for example Canvas/MainMenu/ButtonPlay; PATH#n is
    ///                the n-th of several objects at that path, from 0)
    ///   type PATH TEXT types TEXT into the input field at PATH
    ///   wait SECONDS runs the game for that long
    ///   back         presses the back key (Escape)
    ///   key KEYS     presses keys together, e.g. Tab or LeftShift+Tab
    ///   native METHOD [ARG] sends what the device's Android side sends the game: AdsFailedToLoad
    ///                (to Starter, while the logo plays), RewardPlayer or QuitApplication (to GeneralSettings)
    ///   pause        sends the app to the background and back
    ///   quit         ends
    /// The first report comes as the logo starts ("Start"), so the device's AdsFailedToLoad can be
    /// sent before it ends; `wait 3` goes on to the menu (`wait 9` on a later launch,
    /// where the start-up ad may hold it six seconds). After each command it
    /// prints what changed on screen (texts, sprites, sounds playing, the focused field) and the log.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "game-data");
            var log = new List<string>();
            Debug.toConsole = false;
            Application.logMessageReceived += (text, stack, type) => log.Add("[" + type + "] " + text + (type == LogType.Exception ? " " + stack : ""));

            Host.NewRun(data);
            Engine.Frames(1);
            var shown = new List<string>();
            Report(shown, log);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                string argument = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "": continue;
                    case "click": Host.Click(argument); Engine.Run(0.5f); break;
                    case "type": string[] typed = argument.Split(new[] { ' ' }, 2); Host.Type(typed[0], typed.Length > 1 ? typed[1] : ""); break;
                    case "wait": Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                    case "back": Host.Back(); Engine.Run(0.5f); break;
                    case "key": Host.Key(argument); break;
                    case "pause": Host.Pause(); break;
                    case "native":
                        string[] message = argument.Split(new[] { ' ' }, 2);
                        if (!Host.Native(message[0], message.Length > 1 ? message[1] : "")) { Console.WriteLine("the device sends: " + string.Join(", ", Host.nativeMessages.Keys)); continue; }
                        Engine.Run(0.5f); break;
                    case "quit": return;
                    default: Console.WriteLine("commands: click PATH, type PATH TEXT, wait SECONDS, back, key KEYS, pause, native METHOD [ARG], quit"); continue;
                }
                Report(shown, log);
                if (Application.quitRequested) return;
            }
        }

        static void Report(List<string> shown, List<string> log)
        {
            List<string> now = Host.ScreenTexts().Concat(Host.ScreenLooks()).ToList();
            Console.WriteLine("-- scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (string gone in shown.Except(now)) Console.WriteLine("  - " + gone.Replace("\n", " | "));
            foreach (string added in now.Except(shown)) Console.WriteLine("  + " + added.Replace("\n", " | "));
            foreach (string entry in log) Console.WriteLine("  log " + entry);
            log.Clear();
            shown.Clear();
            shown.AddRange(now);
        }
    }
}
