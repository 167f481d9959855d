using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"MainMenu": the menus and the scripts that run them.</summary>
        static void BuildMainMenu()
        {
            GameObject app = Host.Make("Aplikacija");
            app.AddComponent<Aplikacija>();
            app.AddComponent<EscapeButton>();
            LanguageManager language = app.AddComponent<LanguageManager>();
            language.regularFont = new Font("Regular");
            language.fallBackFont = new Font("FallBack");
            language.koreanFont = new Font("Korean");

            GameObject canvas = Host.Make("Canvas");
            canvas.AddComponent<Canvas>();
            MenuManager menus = canvas.AddComponent<MenuManager>();
            ScenaControler scena = canvas.AddComponent<ScenaControler>();
            canvas.AddComponent<AudioSource>();
            TransitionCover(canvas.transform);

            GameObject startLanguage = Host.Menu("StartLanguage", canvas.transform);
            var startTexts = startLanguage.AddComponent<Language_StartLanguage>();
            startTexts.chooseLanguage = Host.Label("ChooseLanguage", startLanguage.transform, "Choose story language:");

            GameObject mainMenu = Host.Menu("MainMenu", canvas.transform);
            var mainTexts = mainMenu.AddComponent<Language_MainMenu>();
            mainTexts.mainTitle = Host.Label("MainTitle", mainMenu.transform);
            mainTexts.subTitle = Host.Label("SubTitle", mainMenu.transform);
            scena.btnRemoveAds = Host.MakeButton("ButtonRemoveAds", mainMenu.transform);
            mainTexts.removeAds = Host.Label("Text", scena.btnRemoveAds.transform, "Remove Ads");
            scena.btnRestore = Host.MakeButton("ButtonRestore", mainMenu.transform);
            mainTexts.restore = Host.Label("Text", scena.btnRestore.transform, "Restore");
            Host.MakeButton("ButtonClose", mainMenu.transform, app.GetComponent<EscapeButton>(), "ExitApplication");

            GameObject test = Host.Make("TestON", canvas.transform, false);
            Host.Label("Text", Host.MakeButton("TestChapter", test.transform).transform, "Chapter 1");

            menus.CurrentMenu = mainMenu.GetComponent<Menu>();
            menus.disabledObjects = new[] { startLanguage };
            language.arrAllMeniWithLanguage = new List<GameObject> { startLanguage, mainMenu }.ToArray();
            scena.backgrounds = StoryBackgrounds();
        }

        /// <summary>"Canvas/Panel/TransitionCover": the black cover that opens on a new scene and
        /// closes before the next; its close clip ends with GoToNextScene.</summary>
        static GameObject TransitionCover(Transform canvas)
        {
            GameObject panel = Host.Make("Panel", canvas);
            GameObject cover = Host.Make("TransitionCover", panel.transform);
            cover.AddComponent<AudioSource>();
            Host.Make("Panel", cover.transform).AddComponent<AudioSource>();
            Host.OpenClose(cover, 0.3f, "GoToNextScene");
            cover.AddComponent<AnimationEventController>();
            return cover;
        }

        /// <summary>The Backgrounds asset: per chapter, the background bundle of each scene.
        /// Chapter 1's are hand-made episodes shipped with the app; later ones are downloaded.</summary>
        public static Backgrounds StoryBackgrounds()
        {
            var backgrounds = new Backgrounds { episodes = new List<Backgrounds.Episode>() };
            backgrounds.episodes.Add(new Backgrounds.Episode { backgrounds = new List<string> { "Episode_1_School", "Episode_1_Home" } });
            for (int chapter = 2; chapter <= 13; chapter++)
                backgrounds.episodes.Add(new Backgrounds.Episode { backgrounds = new List<string> { "Chapter_" + chapter + "_Street" } });
            return backgrounds;
        }
    }
}
