/*
 * Builds the "EndMenu" scene from the shared pieces: the Aplikacija object with back-key handling
 * and languages, the canvas with its MenuManager and ScenaControler, the transition cover, the end
 * panel and the purchase pop-up. Finish calls ScenaControler.GoToHome, and the other two buttons
 * call Aplikacija's MoreGames and PlayVideo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"EndMenu": shown after the last scene of a chapter, with the next chapter's item
        /// (set by ScenaControler.Start), home, more games and the purchase pop-up.</summary>
        static void BuildEndMenu()
        {
            GameObject app = Host.Make("Aplikacija");
            Aplikacija aplikacija = app.AddComponent<Aplikacija>();
            app.AddComponent<EscapeButton>();
            LanguageManager language = Languages(app);

            GameObject canvas = SceneCanvas(out MenuManager menus, out ScenaControler scena);
            TransitionCover(canvas.transform);

            GameObject endMenu = Host.Make("MainMenu", canvas.transform);
            var texts = endMenu.AddComponent<Language_EndMenu>();
            texts.end = Host.Label("End", endMenu.transform);
            ChapterItem("ButtonEmpty", endMenu.transform);
            Host.MakeButton("Finish", endMenu.transform, scena, "GoToHome");
            texts.moreGames = Host.Label("Text", Host.MakeButton("ButtonMoreGames", endMenu.transform, aplikacija, "MoreGames").transform);
            texts.watchVideo = Host.Label("Text", Host.MakeButton("ButtonWatchVideo", endMenu.transform, aplikacija, "PlayVideo").transform);

            InAppMenu(canvas.transform, menus);
            // Only the end panel is given to the LanguageManager; the purchase pop-up's labels are
            // not in this array.
            language.arrAllMeniWithLanguage = new[] { endMenu };
        }
    }
}
