/*
 * Builds the "MainMenu" scene and holds helpers that the end-menu scene also uses (languages,
 * chapter item, purchase pop-up, transition cover), plus the cross-promotion tile and the
 * per-chapter background list. The scene is made in two passes. First each menu gets its texts and
 * the buttons whose listeners need nothing built later. Then the navigation is wired through Show,
 * which pairs MenuManager.ShowMenu with the back key's StateToEscape once every target menu
 * exists. Labels go to Language_* components, and the menus in arrAllMeniWithLanguage are the ones
 * handed to the LanguageManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The language buttons, named by the code each stands for (a Language_xx file ships for each).</summary>
        public static readonly string[] languageCodes = { "_us", "_sr", "_ar" };

        /// <summary>"MainMenu": the menus and the scripts that run them. Menus other than the open one
        /// are saved inactive (they wake when first shown); InAppMenu stays active but closed, since
        /// the chapter items find it by path.</summary>
        static void BuildMainMenu()
        {
            // The Aplikacija object carries the app-wide scripts: buttons below call its
            // MoreGames, SoundClick and Rate, and the EscapeButton on it receives every back-key
            // state set in this scene.
            GameObject app = Host.Make("Aplikacija");
            Aplikacija aplikacija = app.AddComponent<Aplikacija>();
            EscapeButton escape = app.AddComponent<EscapeButton>();
            LanguageManager language = Languages(app);

            // SceneCanvas hands back the canvas's MenuManager and ScenaControler through out
            // parameters; both are listener targets further down, so this call must come before
            // any button is wired to them.
            GameObject canvas = SceneCanvas(out MenuManager menus, out ScenaControler scena);
            TransitionCover(canvas.transform);

            // StartLanguage is built active like MainMenu; it is later put in
            // menus.disabledObjects, and its language buttons are added in the loop near the end.
            GameObject startLanguage = Host.Menu("StartLanguage", canvas.transform);
            var startTexts = startLanguage.AddComponent<Language_StartLanguage>();
            startTexts.chooseLanguage = Host.Label("ChooseLanguage", startLanguage.transform, "Choose story language:");

            GameObject mainMenu = Host.Menu("MainMenu", canvas.transform);
            var mainTexts = mainMenu.AddComponent<Language_MainMenu>();
            mainTexts.mainTitle = Host.Label("MainTitle", mainMenu.transform);
            mainTexts.subTitle = Host.Label("SubTitle", mainMenu.transform);
            // The two purchase buttons are stored on ScenaControler and get no listener here; only
            // their labels go to Language_MainMenu.
            scena.btnRemoveAds = Host.MakeButton("ButtonRemoveAds", mainMenu.transform);
            mainTexts.removeAds = Host.Label("Text", scena.btnRemoveAds.transform, "Remove Ads");
            scena.btnRestore = Host.MakeButton("ButtonRestore", mainMenu.transform);
            mainTexts.restore = Host.Label("Text", scena.btnRestore.transform, "Restore");
            // Close, Play and Settings are made without listeners because the menus they open are
            // built later; Show wires them near the end.
            Button close = Host.MakeButton("ButtonClose", mainMenu.transform);
            Button play = Host.MakeButton("ButtonPlay", mainMenu.transform);
            Button options = Host.MakeButton("ButtonSettings", mainMenu.transform);
            Host.MakeButton("ButtonMoreGames", mainMenu.transform, aplikacija, "MoreGames");

            // Chapters: the chapter list, a scroll of items cloned from the hidden ButtonEmpty.
            GameObject chapters = Host.Menu("Chapters", canvas.transform, false);
            // Wired near the end, back to MainMenu.
            Button closeChapters = Host.MakeButton("ButtonCloseChapters", chapters.transform);
            GameObject chapterScroll = Host.Make("ChapterScroll", chapters.transform);
            ScrollRect scrollRect = chapterScroll.AddComponent<ScrollRect>();
            scrollRect.horizontalScrollbar = Host.Make("Scrollbar", chapterScroll.transform).AddComponent<Scrollbar>();
            GameObject scroll = Host.Make("Scroll", chapterScroll.transform);
            scrollRect.content = (RectTransform)scroll.transform;
            // The template item sits inside Scroll, the ScrollRect's content, before Scroll and
            // ScrollManager are added; the cross-promotion tile is created as Scroll's child in
            // the same statement that hands it to ScrollManager.
            ChapterItem("ButtonEmpty", scroll.transform);
            scroll.AddComponent<Scroll>();
            scroll.AddComponent<ScrollManager>().crossPromo = CrossPromo(scroll.transform);

            // GameSettings: sound, rate, name, support and the language buttons.
            GameObject settings = Host.Menu("GameSettings", canvas.transform, false);
            // AplicationOptionController and Language_Options share the settings root: the
            // controller takes the sound image, the current-language image and the language
            // holder, while the language component takes the labels.
            AplicationOptionController optionController = settings.AddComponent<AplicationOptionController>();
            var optionTexts = settings.AddComponent<Language_Options>();
            GameObject panel = Host.Make("SettingPanel", settings.transform);
            optionTexts.settings = Host.Label("Settings", panel.transform);
            // Its first listener, SetSound, is added before the label refresh below, so in the
            // button's list the refresh follows the change.
            Button sound = Host.MakeButton("ButtonSound", panel.transform, optionController, "SetSound");
            // The sound label follows the setting only when the screen is refreshed (Language_Options).
            Host.Wire(sound, optionTexts, "OnLanguageChange");
            // Third listener on the same button, after SetSound and the label refresh.
            Host.Wire(sound, aplikacija, "SoundClick");
            // The controller's soundButton is the Image that MakeButton put on the sound button
            // itself.
            optionController.soundButton = sound.GetComponent<Image>();
            optionTexts.sound = Host.Label("Text", sound.transform);
            optionTexts.rate = Host.Label("Text", Host.MakeButton("ButtonRate", panel.transform, aplikacija, "Rate").transform);
            // Opens the name pop-up through ScenaControler; set_StateToEscape is the setter of
            // EscapeButton's StateToEscape property, so the second listener assigns the back-key
            // state "name".
            Button setName = Host.MakeButton("ButtonSetName", panel.transform, scena, "ShowInsertName");
            Host.Wire(setName, escape, "set_StateToEscape", "name");
            optionTexts.setName = Host.Label("Text", setName.transform);
            Button support = Host.MakeButton("ButtonSupport", panel.transform);
            optionTexts.support = Host.Label("Text", support.transform);
            optionTexts.chooseLang = Host.Label("ChooseLanguage", panel.transform);
            // curentlanguageImage and btnLanguageHolder are left empty here; the language loop
            // fills the holder with one button per code.
            optionController.curentlanguageImage = Host.Make("CurrentLanguage", panel.transform).AddComponent<Image>();
            optionController.btnLanguageHolder = Host.Make("Languages", panel.transform).transform;
            // Named ButtonClose like MainMenu's close button, but it sits under SettingPanel, so
            // its path differs.
            Button closeSettings = Host.MakeButton("ButtonClose", panel.transform);

            // InsertName: the name pop-up opened from the settings.
            GameObject insertName = Host.Menu("InsertName", canvas.transform, false);
            // This is the Animator that Host.Menu gave the pop-up; both of its buttons pass it to
            // PlayOpenAnimation.
            Animator insertAnimator = insertName.GetComponent<Animator>();
            var nameTexts = insertName.AddComponent<Language_InsertName>();
            nameTexts.insertName = Host.Label("InsertName", insertName.transform);
            // The placeholder and the typed text are two separate labels; Language_InsertName owns
            // the placeholder as player.
            InputField input = Host.Make("InputField", insertName.transform).AddComponent<InputField>();
            nameTexts.player = Host.Label("Placeholder", input.transform);
            input.placeholder = nameTexts.player;
            input.textComponent = Host.Label("Text", input.transform);
            foreach (string button in new[] { "ButtonOK", "ButtonClose" })
            {
                // Both buttons close the pop-up and set the back-key state to "options". Only OK
                // first calls SetName, passing the field's text label rather than the InputField,
                // and that listener is added before the animation one.
                Button b = Host.MakeButton(button, insertName.transform);
                if (button == "ButtonOK") Host.Wire(b, optionController, "SetName", input.textComponent);
                Host.Wire(b, menus, "PlayOpenAnimation", insertAnimator);
                Host.Wire(b, escape, "set_StateToEscape", "options");
            }

            // Not reached through Show: its close button plays the pop-up's own animator via
            // PlayStopSingleAnimaton, and nothing in this scene opens it.
            GameObject needToComplete = Host.Menu("YouNeedToComplete", canvas.transform, false);
            Animator needAnimator = needToComplete.GetComponent<Animator>();
            needToComplete.AddComponent<Language_YouNeedToComplete>().youNeedToComplete = Host.Label("Text", needToComplete.transform);
            Host.MakeButton("ButtonClose", needToComplete.transform, menus, "PlayStopSingleAnimaton", needAnimator);

            // Built between the name pop-up and AreYouSure and left active, with only its buy
            // button inactive.
            InAppMenu(canvas.transform, menus);

            GameObject areYouSure = Host.Menu("AreYouSure", canvas.transform, false);
            var sureTexts = areYouSure.AddComponent<Language_AreYouSure>();
            sureTexts.areYouSure = Host.Label("Text", areYouSure.transform);
            // Yes quits through EscapeButton.ExitApplication; No gets its listeners from Show
            // below.
            sureTexts.yes = Host.Label("Text", Host.MakeButton("Yes", areYouSure.transform, escape, "ExitApplication").transform);
            Button no = Host.MakeButton("No", areYouSure.transform);
            sureTexts.no = Host.Label("Text", no.transform);

            GameObject feedback = Host.Menu("Feedback", canvas.transform, false);
            var feedbackTexts = feedback.AddComponent<Language_Feedback>();
            feedbackTexts.supportText = Host.Label("Support", feedback.transform);
            feedbackTexts.subjectText = Host.Label("Subject", feedback.transform);
            feedbackTexts.emailText = Host.Label("Email", feedback.transform);
            feedbackTexts.describeText = Host.Label("Describe", feedback.transform);
            // Its fields, Tab and Shift+Tab moving between them, and the game's version.
            InputField[] fields = new[] { "SubjectField", "EmailField", "DescribeField" }.Select(f => Host.Make(f, feedback.transform).AddComponent<InputField>()).ToArray();
            // The three fields form a Tab ring. With 3 fields, field 0 gets Next = fields[1] and
            // Previous = fields[(0+3-1)%3] = fields[2], and field 2 wraps to Next = fields[0].
            // Adding fields.Length before the subtraction keeps the index from going negative.
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].textComponent = Host.Label("Text", fields[i].transform);
                var tab = fields[i].gameObject.AddComponent<EasyFeedback.TabNext>();
                tab.Next = fields[(i + 1) % fields.Length];
                tab.Previous = fields[(i + fields.Length - 1) % fields.Length];
            }
            // SetVersionText takes GeneralSettings.gameVersion at build time, on a label that is
            // not handed to Language_Feedback.
            Host.Label("Version", feedback.transform).gameObject.AddComponent<EasyFeedback.SetVersionText>().VersionNumber = GeneralSettings.gameVersion;
            feedbackTexts.IAcceptTheTermsAndCondText = Host.Label("Accept", feedback.transform);
            feedbackTexts.termsAndCondText = Host.Label("Terms", feedback.transform);
            feedbackTexts.submitText = Host.Label("Text", Host.MakeButton("ButtonSubmit", feedback.transform).transform);
            Button closeFeedback = Host.MakeButton("ButtonClose", feedback.transform);

            // TestON is saved inactive; TestChapter gets its listener further down, once HelpTest
            // exists.
            GameObject test = Host.Make("TestON", canvas.transform, false);
            Host.Label("Text", Host.MakeButton("TestChapter", test.transform).transform, "Chapter 1");
            Host.Label("Text", Host.MakeButton("TestScene", test.transform, scena, "LoadTestScene").transform, "Look tester");

            // Each menu button shows its menu and tells the back key what is open.
            Show(play, menus, chapters, escape, "chapters");
            // Added after Show's two listeners, so SetScrollChapters follows ShowMenu in the
            // button's list.
            Host.Wire(play, scena, "SetScrollChapters");
            // Every way back to MainMenu (closing chapters or settings, No, a first language pick)
            // sets the same "areyousure" state.
            Show(closeChapters, menus, mainMenu, escape, "areyousure");
            Show(options, menus, settings, escape, "options");
            Show(closeSettings, menus, mainMenu, escape, "areyousure");
            Show(support, menus, feedback, escape, "support");
            Show(closeFeedback, menus, settings, escape, "options");
            Show(no, menus, mainMenu, escape, "areyousure");
            // The main close button opens AreYouSure and sets the state to "exit".
            Show(close, menus, areYouSure, escape, "exit");
            // Each code gets two buttons of the same name. One is on StartLanguage and also moves
            // to MainMenu; the other sits under the settings holder and only calls SetLanguage.
            // Each passes its own GameObject, so SetLanguage gets the pressed button.
            foreach (string code in languageCodes)
            {
                Button first = Host.MakeButton(code, startLanguage.transform);
                Host.Wire(first, optionController, "SetLanguage", first.gameObject);
                Show(first, menus, mainMenu, escape, "areyousure");
                Button other = Host.MakeButton(code, optionController.btnLanguageHolder);
                Host.Wire(other, optionController, "SetLanguage", other.gameObject);
                // Only "_ar" goes on; the other codes get no label child.
                if (code != "_ar") continue;
                // The Arabic buttons name their language in Arabic, shaped by the plug-in's fixers.
                GameObject gui = Host.Make("Text", first.transform), mesh = Host.Make("Text", other.transform);
                gui.AddComponent<GUIText>();
                gui.AddComponent<FixGUITextCS>().text = "العربية";
                mesh.AddComponent<TextMesh>();
                mesh.AddComponent<Fix3dTextCS>().text = "العربية";
            }

            // MainMenu is the menu open at start; StartLanguage, though also active, is listed in
            // disabledObjects instead.
            menus.CurrentMenu = mainMenu.GetComponent<Menu>();
            menus.disabledObjects = new[] { startLanguage };
            // Chapters, InAppMenu and TestON are not in this list.
            language.arrAllMeniWithLanguage = new[] { startLanguage, mainMenu, settings, insertName, needToComplete, areYouSure, feedback };

            // The test panel's tools: the chapter button and "TestCoshka", one button a scene named
            // by its index.
            HelpTest help = test.AddComponent<HelpTest>();
            // Found by name under TestON, since the button was made before HelpTest was added.
            Host.Wire(test.transform.Find("TestChapter").GetComponent<Button>(), help, "SetChapNum");
            Transform coshka = Host.Make("TestCoshka", test.transform).transform;
            // Sixteen buttons named "0" to "15", each passing its own GameObject; their labels are
            // left empty.
            for (int i = 0; i < 16; i++)
            {
                Button sceneButton = Host.MakeButton(i.ToString(), coshka);
                Host.Wire(sceneButton, help, "SetNextSceneParam", sceneButton.gameObject);
                Host.Label("Text", sceneButton.transform);
            }
        }

        /// <summary>
        /// Adds two listeners in this order: ShowMenu with the target's Menu component, then the
        /// back-key state. Every menu passed here comes from Host.Menu and has a Menu; a null
        /// component would make Wire add the listener with no argument.
        /// </summary>
        static void Show(Button b, MenuManager menus, GameObject menu, EscapeButton escape, string state)
        {
            Host.Wire(b, menus, "ShowMenu", menu.GetComponent<Menu>());
            Host.Wire(b, escape, "set_StateToEscape", state);
        }

        /// <summary>The LanguageManager of a menu scene, with its fonts.</summary>
        static LanguageManager Languages(GameObject app)
        {
            // Three fonts, each a Font built from a name.
            LanguageManager language = app.AddComponent<LanguageManager>();
            language.regularFont = new Font("Regular");
            language.fallBackFont = new Font("FallBack");
            language.koreanFont = new Font("Korean");
            return language;
        }

        /// <summary>A chapter item (ScrolItemChapter) with the children it sets and one thumb per
        /// chapter of the book.</summary>
        public static GameObject ChapterItem(string name, Transform parent)
        {
            // The item's own Image and Button get no listener here.
            GameObject item = Host.Make(name, parent);
            item.AddComponent<Image>();
            item.AddComponent<Button>();
            // One thumb per "chapter" element of Book(), named from Chapter_1 upward: 13 elements
            // give Chapter_1 to Chapter_13, and none give an empty array.
            int count = Book().Elements("chapter").Count();
            item.AddComponent<ScrolItemChapter>().spriteChapterThumb = Enumerable.Range(1, count).Select(i => Sprite.Blank("Chapter_" + i)).ToArray();
            Host.Make("Chapter_Img", item.transform).AddComponent<Image>();
            Host.Make("Image", item.transform).AddComponent<Image>();
            // There are two children named "Image", one on the item and one under Chapter, so only
            // their paths tell them apart.
            GameObject chapter = Host.Make("Chapter", item.transform);
            Host.Make("Image", chapter.transform).AddComponent<Image>();
            // Label already sets fontSize 30, and the TextScaler gets the same 30.
            Host.Label("Text", chapter.transform).gameObject.AddComponent<TextScaler>().fontSize = 30;
            Host.Make("ImgLock", item.transform).AddComponent<Image>();
            GameObject slider = Host.Make("Slider", item.transform);
            slider.AddComponent<Slider>();
            Host.Label("TextTime", slider.transform);
            Host.Label("Text", Host.Make("ToBeContinued", item.transform).transform);
            return item;
        }

        /// <summary>"Canvas/InAppMenu": the chapter purchase pop-up with the wait and the price; its
        /// InAppButton (saved inactive, shown by the chapter item) buys the chapter and hides itself.</summary>
        static void InAppMenu(Transform canvas, MenuManager menus)
        {
            // Not built with Host.Menu: it gets the open/close Animator with the default 0.3 s and
            // no close events, but no CanvasGroup or Menu, so Show cannot target it.
            GameObject menu = Host.Make("InAppMenu", canvas);
            Animator animator = Host.OpenClose(menu);
            // A null target leaves the button without listeners, so InAppButtonClicked is wired
            // only once the InAppButton exists.
            Button buy = Host.MakeButton("InAppButton", menu.transform, null, null, null, false);
            InAppButton inApp = buy.gameObject.AddComponent<InAppButton>();
            Host.Wire(buy, inApp, "InAppButtonClicked");
            inApp.bgImage = Host.Make("Background", menu.transform).AddComponent<Image>();
            inApp.chapterImage = Host.Make("ChapterImage", menu.transform).AddComponent<Image>();
            inApp.timeToWait = Host.Label("TimeToWait", menu.transform);
            inApp.time = Host.Label("Time", menu.transform);
            inApp.slider = Host.Make("Slider", menu.transform).AddComponent<Slider>();
            inApp.or = Host.Label("Or", menu.transform);
            inApp.unlockNowForOnly = Host.Label("UnlockNowForOnly", menu.transform);
            inApp.price = Host.Label("Price", buy.transform);
            inApp.buyNow = Host.Label("Text", buy.transform);
            // The price label is shared: InAppButton holds it as price and SetInAppPricesToButtons
            // as inAppButton1Text.
            SetInAppPricesToButtons prices = buy.gameObject.AddComponent<SetInAppPricesToButtons>();
            prices.inAppButton1Text = inApp.price;
            // These two objects are made for SetInAppPricesToButtons only and have no children.
            prices.addCoinsPlusButton = Host.Make("AddCoinsPlusButton", menu.transform);
            prices.settingsSubMenuBackButton = Host.Make("SettingsSubMenuBackButton", menu.transform);
            // Closes by playing the pop-up's own animator.
            Host.MakeButton("ButtonClose", menu.transform, menus, "PlayStopSingleAnimaton", animator);
        }

        /// <summary>The cross-promotion tile that ScrollManager puts among the chapter items; its
        /// titles come from the language file in the same order.</summary>
        static GameObject CrossPromo(Transform parent)
        {
            GameObject tile = Host.Make("CrossPromo", parent);
            CrossPromoController promo = tile.AddComponent<CrossPromoController>();
            // Four entries, Promo1 to Promo4, each with a sprite of the same name; their order
            // must match the language file's titles.
            promo.crossPromos = Enumerable.Range(1, 4).Select(i => new CrossPromoController.CrossPromo
                { name = "Promo" + i, sprite = Sprite.Blank("Promo" + i), packageName = "com.storystudio.games.promo" + i }).ToList();
            promo.crossPromo = tile.AddComponent<Image>();
            promo.title = Host.Label("Title", tile.transform);
            // The install button calls OpenLink on the controller, and its label is the
            // controller's buttonText.
            Button install = Host.MakeButton("ButtonInstall", tile.transform, promo, "OpenLink");
            promo.buttonText = Host.Label("Text", install.transform);
            return tile;
        }

        /// <summary>"Canvas/Panel/TransitionCover": the black cover that opens on a new scene and
        /// closes before the next; its sound fades in as it opens, and its close clip ends with
        /// FadeOutVolume and GoToNextScene.</summary>
        static GameObject TransitionCover(Transform canvas)
        {
            GameObject panel = Host.Make("Panel", canvas);
            GameObject cover = Host.Make("TransitionCover", panel.transform);
            // The AudioFade drives the cover's own AudioSource, up to volume 1; the child Panel's
            // AudioSource is not given to it.
            AudioFade fade = cover.AddComponent<AudioFade>();
            fade.audioSource = cover.AddComponent<AudioSource>();
            fade.audioVolumeMax = 1f;
            Host.Make("Panel", cover.transform).AddComponent<AudioSource>();
            // Open gets the length 0.3 and three event names, and runs before
            // AnimationEventController is added.
            Open(cover, 0.3f, "FadeInVolume", "FadeOutVolume", "GoToNextScene");
            cover.AddComponent<AnimationEventController>();
            return cover;
        }

        /// <summary>The Backgrounds asset: per chapter, the background bundle of each scene.
        /// Chapter 1's are hand-made episodes shipped with the app; later ones are downloaded.</summary>
        public static Backgrounds StoryBackgrounds()
        {
            // Episodes are listed by chapter, so episodes[k] is chapter k+1: chapter 1 has two
            // bundles and chapters 2 to 13 have one each. For example, chapter 5 is episodes[4]
            // with "Chapter_5_Street", and there are 13 episodes in all.
            var backgrounds = new Backgrounds { episodes = new List<Backgrounds.Episode>() };
            backgrounds.episodes.Add(new Backgrounds.Episode { backgrounds = new List<string> { "Episode_1_School", "Episode_1_Home" } });
            for (int chapter = 2; chapter <= 13; chapter++)
                backgrounds.episodes.Add(new Backgrounds.Episode { backgrounds = new List<string> { "Chapter_" + chapter + "_Street" } });
            return backgrounds;
        }
    }
}
