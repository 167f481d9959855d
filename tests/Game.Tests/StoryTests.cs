/*
 * Plays chapter 1 of the shipped story in the scene the host builds, and checks what the player
 * sees: which speaker's box types each line, choices and the clothes menu, actions attached to
 * lines, scene and chapter ends, auto mode and the outfit slots. Open sets the StoryBook cursor
 * (scene, story item, answer) and enters the story as a resumed game. The helpers Typing, Read and
 * Next then move one line at a time, each waiting through Until frame by frame. Some tests edit
 * the parsed scene's lines or write a cached scene file before play, since StoryManager plays what
 * StoryBook and Parser hold. Action strings such as SoundOn_Money pair a handler name with an
 * argument.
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
    /// <summary>Jobs 9 to 13: the story scene the host builds, reached from the main menu through
    /// Loading, on chapter 1's shipped scenes.</summary>
    public class StoryTests : TestGame
    {
        /// <summary>
        /// Looked up on each use, so it finds the StoryManager on the current Aplikacija object
        /// after a scene load.
        /// </summary>
        static StoryManager Story { get { return GameObject.Find("Aplikacija").GetComponent<StoryManager>(); } }
        /// <summary>
        /// Visible text of the box StoryManager is now typing into.
        /// </summary>
        static Text Box { get { return Story._textBox.transform.GetChild(0).GetComponent<Text>(); } }
        /// <summary>
        /// Hierarchy path of that box; its Actor_ part tells which speaker has the line.
        /// </summary>
        static string BoxPath { get { return Host.PathOf(Story._textBox.transform); } }
        static string Active { get { return SceneManager.GetActiveScene().name; } }
        /// <summary>
        /// GameObject.Find skips inactive objects, so this is true only for an object that exists
        /// and is active.
        /// </summary>
        static bool Shown(string path) { return GameObject.Find("Canvas/Panel/" + path) != null; }
        /// <summary>
        /// Transform.Find also reaches inactive children, so this works for hidden panels too.
        /// </summary>
        static Transform Talk(string path) { return GameObject.Find("Canvas/Panel/Talk").transform.Find(path); }
        static Text Label(GameObject button) { return button.transform.Find("Text").GetComponent<Text>(); }
        /// <summary>
        /// Hands one action string to ActionManager, the same way a line's actions are run.
        /// </summary>
        static void Run(string action) { GameObject.Find("Aplikacija").GetComponent<ActionManager>().DoAction(new ActionStory(action)); }
        static void Next() { Assert.True(Host.Click("Canvas/Panel/ButtonNext")); }

        /// <summary>
        /// Advances one frame at a time until done holds, counting simulated time in Engine.step
        /// units; with a step of 0.02 the default 20 seconds allows about 1000 frames before the
        /// test fails.
        /// </summary>
        static void Until(Func<bool> done, float seconds = 20f)
        {
            for (float t = 0; !done(); t += Engine.step)
            {
                Assert.True(t < seconds, "timed out");
                Engine.Frames(1);
            }
        }

        /// <summary>Chapter 1 opened from the main menu at a cursor, as a saved game resumes it.</summary>
        void Open(int scene = 0, int item = 0, int answer = -1, string player = null)
        {
            StartGame();
            if (player != null) GlobalVariables.SetMyName(player);
            StoryBook book = GlobalVariables.storyBook;
            book.SetCurrentScene(scene);
            book.SetCurrentStoryItem(item);
            // An answer of -1 means none is chosen yet; a non-negative answer resumes inside that
            // answer's response.
            book.SetCurrentAnswerIndex(answer);
            // Entering from the main menu and waiting for the typing button leaves each test on
            // the cursor's line, mid-typing.
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
            Typing();
        }

        /// <summary>
        /// The end-of-line button is shown while a line is being typed.
        /// </summary>
        static void Typing() { Until(() => Shown("ButtonEOL")); }
        /// <summary>
        /// A line counts as read once Next is shown and the box reports no typing in progress.
        /// </summary>
        static void Read() { Until(() => Shown("ButtonNext") && !Story._textBox.isShowTextProgress); }

        [Fact]
        public void ChapterOneTypesEachLineInItsSpeakersBox()
        {
            Open(player: "Jane");
            // At 0.8 s the narrator's box holds part of the line with its last two characters in
            // fade colours, and the shadow text matches it.
            Engine.Run(0.8f);
            Assert.Equal("Canvas/Panel/Talk/Actor_Narator/HolderTexBox/PositionTexBox/TexBox", BoxPath);
            Assert.Matches("^The first day.*<color=#323232A9>.</color><color=#32323254>.</color>$", Box.text);
            Assert.Equal(Box.text, Talk("Actor_Narator/HolderTexBox/Image/Shadow/Frame/Offset/TextShadow").GetComponent<Text>().text);
            Assert.False(GameObject.Find("Canvas/Panel").transform.Find("FadeTransitionHolder").gameObject.activeSelf); // its fade is over
            // The pen shows only while typing; Next appears only afterwards.
            Assert.True(Story._textBox.pero.activeSelf);
            Assert.False(Shown("ButtonNext"));

            // The end-of-line tap finishes the line at once, and a further second shows that
            // typing does not resume.
            Host.Click("Canvas/Panel/ButtonEOL");
            Engine.Run(1f); // the typing stops: the whole line stays
            Assert.Equal("The first day at a new school. The halls smell of fresh paint.", Box.text.Replace("\n", ""));
            Assert.True(Shown("ButtonNext"));
            Assert.False(Shown("ButtonEOL") || Story._textBox.pero.activeSelf);
            // Next, Read, Next moves two lines on, to the first line of another speaker.
            Next();
            Read();
            Next();
            Typing();
            Assert.Contains("Actor_Steven", BoxPath);
            Animator steven = Talk("Actor_Steven/AnimaHolder/Steven").GetComponent<Animator>();
            Func<string, float> weight = layer => steven.GetLayerWeight(steven.GetLayerIndex(layer));
            // That speaker's Talk layer rises to full weight while the line types, next to the Joy
            // emotion layer, and falls back to 0 once the line is read.
            Until(() => weight("Talk") == 1f);
            Assert.Equal(1f, weight("Joy"));
            Read();
            Until(() => weight("Talk") == 0f);

            Next();
            Read();
            Assert.Contains("Actor_Me", BoxPath);
            // The player name passed to Open is put into the text.
            Assert.StartsWith("I'm Jane. Nice to meet you, Steven.", Box.text);

            // With skipTextEnabled, two frames after the end-of-line tap are enough to show the
            // whole question line.
            GlobalVariables.skipTextEnabled = true;
            Next();
            Typing();
            Host.Click("Canvas/Panel/ButtonEOL");
            Engine.Frames(2);
            Assert.Equal("He wants to walk me home. What do I say?", Box.text.Replace("\n", ""));
            Assert.True(Shown("ButtonNext"));
        }

        [Fact]
        public void AnsweringAChoicePlaysItsResponseThenRunsItsActions()
        {
            // Story item 2 is the choice: its question is first typed as a line, and Next opens
            // the answers.
            Open(item: 2);
            Read();
            Assert.StartsWith("He wants to walk me home.", Box.text);
            Next();

            List<GameObject> answers = Story.listBtnAnswers;
            // Four answer buttons exist; the fourth is not used by this choice and stays hidden
            // with its placeholder label.
            Assert.Equal(new[] { true, true, true, false }, answers.Select(a => a.activeSelf));
            Assert.Equal(new[] { "Sure, let's go!", "No, thanks.", "Ask the girl behind him.", "Answer3" }, answers.Select(a => Label(a).text));
            Assert.Equal(new Color(199f / 255f, 41f / 255f, 41f / 255f), Label(answers[1]).color);
            Engine.Run(0.5f);
            Assert.Equal("He wants to walk me home. What do I say?", GameObject.Find("Canvas/Panel/Choiceser/Question").GetComponent<Text>().text);

            // Answer1 is the second button. Its response is spoken by another actor, and its
            // actions store PreChoise 1 and the next scene "02" under the key for scene_01.
            Assert.True(Host.Click("Canvas/Panel/Choiceser/Answer1"));
            Read();
            Assert.Contains("Actor_Steven", BoxPath);
            Assert.StartsWith("Oh... okay.", Box.text);
            Assert.Equal(1, PlayerPrefs.GetInt("PreChoise"));
            Assert.Equal("02", PlayerPrefs.GetString("NextScene_scene_01"));
        }

        [Fact]
        public void PickingClothesPreviewsThemOnThePlayerAndConfirmGoesOn()
        {
            Open(scene: 1, item: 2);
            // Setting the third answer's tex before the menu opens shows that the thumbnail sprite
            // is named Thumb_ plus tex.
            GlobalVariables.storyBook.GetCurrentScene().listStoryItems.OfType<Choices>().Single().listAnswers[2].tex = "MakeUpStyle1";
            Read();
            Next();
            Transform menu = GameObject.Find("Canvas/Panel/ChoiceserCustomization").transform;
            Assert.Equal("Thumb_MakeUpStyle1", menu.Find("Answer2/Thumb").GetComponent<Image>().sprite.name);
            Scrollbar bar = menu.Find("Scrollbar").GetComponent<Scrollbar>();
            Func<(bool, bool)> arrows = () => (menu.Find("ArrowUp").gameObject.activeSelf, menu.Find("ArrowDown").gameObject.activeSelf);
            // ArrowUp scrolls to the top and hides itself; a middle scrollbar value shows both
            // arrows; ArrowDown reaches the bottom and hides itself.
            Assert.True(Host.Click("Canvas/Panel/ChoiceserCustomization/ArrowUp"));
            Assert.Equal((false, true), arrows());
            bar.value = 0.5f;
            Assert.Equal((true, true), arrows());
            Assert.True(Host.Click("Canvas/Panel/ChoiceserCustomization/ArrowDown"));
            Assert.Equal((true, false), arrows());
            // Only the clothes header image is lit, and the fourth answer slot is hidden.
            Assert.Equal(new[] { true, false, false, false },
                new[] { "ImageClothes", "ImageHair", "ImageMakeUp", "ImageCostume" }.Select(i => menu.Find("HeaderImageHolder/" + i).GetComponent<Image>().enabled));
            Assert.Equal("Thumb_ClothesElegant", menu.Find("Answer1/Thumb").GetComponent<Image>().sprite.name);
            Assert.False(menu.Find("Answer3").gameObject.activeSelf);

            // Tapping an answer dresses the player at once: the Elegant outfit has a top and no
            // bottom mesh.
            Assert.True(Host.Click("Canvas/Panel/ChoiceserCustomization/Answer1"));
            Transform sprites = Talk("Actor_Me/AnimaHolder/Me/Sprites");
            Assert.Equal("Top_Elegant", sprites.Find("Top").GetComponent<SpriteMeshInstance>().spriteMesh.sprite.name);
            Assert.Null(sprites.Find("Bottom").GetComponent<SpriteMeshInstance>().spriteMesh);
            Assert.True(menu.Find("Answer1/Selection").GetComponent<Image>().enabled);

            // Confirm closes the menu and goes on to the next line; by then the clothes are saved
            // in myclothes.
            Assert.True(Host.Click("Canvas/Panel/ChoiceserCustomization/ButtonConfirm"));
            Read();
            Assert.StartsWith("Perfect.", Box.text);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal("Elegant", PlayerPrefs.GetString("myclothes"));
        }

        [Fact]
        public void ALinesActionsRunWhenItShows()
        {
            Open();
            Animator background = GameObject.Find("Canvas/BGPanel").GetComponent<Animator>();
            // The first line's actions fade in background layer 1. The next line opens the clock
            // with its hands at 255 and 180 degrees and starts the clock sound.
            Until(() => background.GetLayerWeight(1) == 1f);
            Read();
            Next();
            Transform clock = Talk("Actor_Narator_Clock/HolderTexBox/Image/Shadow/Clock");
            Assert.Equal(255.0, clock.Find("mala").localEulerAngles.z, 2);
            Assert.Equal(180.0, clock.Find("velika").localEulerAngles.z, 2);
            Assert.True(clock.GetComponent<Animator>().GetBool("IsOpen"));
            Assert.True(GameObject.Find("SoundManager/Clock").GetComponent<AudioSource>().isPlaying);

            // ClockAnima_On turns the minute hand, and ClockAnima_Off stops it where it is.
            Run("ClockAnima_On");
            Engine.Run(0.2f);
            float minute = clock.Find("velika").localEulerAngles.z;
            Assert.NotEqual(180f, minute);
            Run("ClockAnima_Off");
            Engine.Run(0.2f);
            Assert.Equal(minute, clock.Find("velika").localEulerAngles.z);

            Read();
            Next();
            // Reading on to the following line fades background layer 1 out again.
            Until(() => background.GetLayerWeight(1) == 0f);
        }

        [Fact]
        public void SceneEndLoadsTheNextSceneAndChapterEndTheEndMenu()
        {
            // Resuming at the choice with answer 1 already taken puts the cursor inside its
            // response, whose last line ends the scene.
            Open(item: 2, answer: 1);
            Read();
            Next();
            // At the scene's end Next is gone and the story leaves through Loading; currentScene
            // is stored as 1 before scene_02 loads.
            Assert.False(Shown("ButtonNext"));
            Assert.False(GameObject.Find("Canvas/Panel/TransitionCover").GetComponent<Animator>().GetBool("IsOpen"));
            Until(() => Active == "Loading");
            Assert.Equal(1, PlayerPrefs.GetInt("currentScene"));
            Until(() => Active == "scene_02");
            // Moving the cursor to story item 3 of scene_02 reaches the chapter end, which opens
            // EndMenu and stores chapter 1 with scene 0.
            GlobalVariables.storyBook.SetCurrentStoryItem(3);
            Typing();
            Read();
            Next();
            Until(() => Active == "EndMenu");
            Assert.Equal(1, PlayerPrefs.GetInt("currentChapter"));
            Assert.Equal(0, PlayerPrefs.GetInt("currentScene"));
        }

        [Fact]
        public void ActionsDoTheirWorkAndAnUnknownOneIsOnlyLogged()
        {
            // Log text is gathered only while the unknown action runs, so earlier messages are not
            // counted.
            var log = new List<string>();
            Application.LogCallback keep = (text, stack, type) => log.Add(text);
            Open();
            Read();
            Transform night = GameObject.Find("Canvas/BGPanel/Background").transform.Find("Night");
            // The part after the underscore is the argument here: Night, Money, DoorBell, Blue, 2
            // and 01.
            Run("TurnBackgroundOn_Night");
            Assert.True(night.gameObject.activeSelf);
            Run("TurnBackgroundOff_Night");
            Assert.False(night.gameObject.activeSelf);

            Func<string, AudioSource> sound = name => GameObject.Find("SoundManager/" + name).GetComponent<AudioSource>();
            Run("SoundOn_Money");
            Run("SoundOn_DoorBell");
            Assert.True(sound("Money").isPlaying && sound("DoorBell").isPlaying);
            Run("SoundOff_DoorBell");
            Assert.False(sound("DoorBell").isPlaying);

            Run("ChosenDress_Blue");
            Run("SetPreChoise_2");
            Run("NextScene_01");
            Assert.Equal(("Blue", 2, "01"), (PlayerPrefs.GetString("DressCollor"), PlayerPrefs.GetInt("PreChoise"), PlayerPrefs.GetString("NextScene_scene_01")));

            Transform holder = Talk("Actor_Narator/HolderTexBox");
            // The self-cloud animation opens the cloud and hides the box image; its Stop action
            // undoes both.
            Run("AnimationActor_SelfCloud");
            Assert.True(holder.Find("Cloud").GetComponent<Animator>().GetBool("IsOpen"));
            Assert.False(holder.Find("Image").GetComponent<Image>().enabled);
            Run("AnimationActorStop_SelfCloudStop");
            Assert.False(holder.Find("Cloud").GetComponent<Animator>().GetBool("IsOpen"));
            Assert.True(holder.Find("Image").GetComponent<Image>().enabled);

            // MomentWithTextAnim copies the current line into the moment frame.
            Run("MomentWithTextAnim");
            Assert.Equal("The first day at a new school. The halls smell of fresh paint.", Talk("MomentWithText/Frame/Text").GetComponent<Text>().text);
            // In auto mode each moment panel opens and then closes by itself within 1.05 seconds;
            // the loop's first entry is the unnumbered Moment panel.
            GlobalVariables.autoStory = true;
            foreach (string moment in new[] { "", "2", "3", "4", "5", "6", "7" })
            {
                Run("Moment" + moment + "Anim");
                Assert.True(Talk("Moment" + moment).gameObject.activeSelf);
                Engine.Run(1.05f);
                Assert.False(Talk("Moment" + moment).gameObject.activeSelf);
            }
            Run("MomentAnimShare");
            Engine.Run(1.05f);
            Assert.False(Talk("MomentShare").gameObject.activeSelf);
            GlobalVariables.autoStory = false;

            Run("Typing");
            Story.StartStory();
            // After Typing and StartStory the narrator line reads complete, followed by three
            // spaces; Skip then moves the line cursor to 1.
            Assert.Equal("The first day at a new school. The halls smell of fresh paint.   ", Box.text.Replace("\n", ""));
            Run("Skip");
            Assert.Equal(1, GlobalVariables.storyBook.GetCurrentNumOfLine());

            Application.logMessageReceived += keep;
            // An unknown handler changes nothing and logs a single message that names only the
            // part before the underscore.
            Run("Dance_Now");
            Application.logMessageReceived -= keep;
            Assert.Equal(new[] { "Ne postoji HANDLER za funkciju : Dance" }, log);
        }

        [Fact]
        public void SkipOnALineOfTheSameSpeakerTypesOnlyTheLineAfterIt()
        {
            Open(item: 1);
            Read();
            // The lines of story item 1 are edited in place in the parsed scene, so edits made
            // after Open take effect when the cursor reaches them.
            List<Line> lines = ((StoryLine)GlobalVariables.storyBook.GetCurrentScene().listStoryItems[1]).listLines;
            lines[1].actor = "Steven";
            lines[1].actions.Add(new ActionStory("Skip_1"));
            lines.Add(new Line { actor = "Steven", textLine = "After the skip." });
            Next();
            Read();
            Engine.Run(3f);
            Assert.StartsWith("After the skip.", Box.text);
        }

        [Fact]
        public void ASpeakerShownAgainSoonKeepsHerEmotionAndStaysOn()
        {
            Open(item: 1);
            List<Line> lines = ((StoryLine)GlobalVariables.storyBook.GetCurrentScene().listStoryItems[1]).listLines;
            foreach (string text in new[] { "Still.", "Again." })
                lines.Insert(1, new Line { actor = "Steven", emotion = GlobalEnum.ActorEmotion.Sadness, textLine = text });
            lines.Add(new Line { actor = "Steven", textLine = "Bye." });
            Animator steven = Talk("Actor_Steven/AnimaHolder/Steven").GetComponent<Animator>();
            Func<string, float> weight = layer => steven.GetLayerWeight(steven.GetLayerIndex(layer));
            foreach (string said in new[] { "Hey", "Again.", "Still.", "I'm" })
            {
                Typing();
                Host.Click("Canvas/Panel/ButtonEOL"); // the whole line at once
                Assert.StartsWith(said, Box.text);
                if (said == "Still.")
                {
                    Engine.Run(1f);
                    // While the repeated line shows, Sadness is at full weight and Joy at 0.
                    Assert.Equal((1f, 0f), (weight("Sadness"), weight("Joy")));
                }
                Next();
            }
            Engine.Run(1.5f);
            Assert.StartsWith("Bye.", Box.text);
            // The appended last line has no emotion set, and the speaker is still active when it
            // shows.
            Assert.True(steven.gameObject.activeInHierarchy);
        }

        [Fact]
        public void NextPressedInAutoModeTakesThePlaceOfTheAutomaticOne()
        {
            Open(item: 1);
            GlobalVariables.autoStory = true;
            Read();
            Next();
            // With autoStory on, a manual Next after reading moves one line, and 1.1 s later the
            // following line is in the box.
            Engine.Run(1.1f);
            Assert.StartsWith("I'm", Box.text);
            GlobalVariables.autoStory = false;
        }

        [Fact]
        public void LooksAreSavedOrOnlyShownAndHalloweenSwapsStyles()
        {
            Open();
            Transform me = Talk("Actor_Me/AnimaHolder/Me");
            // Null when a slot has no sprite mesh.
            Func<string, string> slot = name => me.Find("Sprites/" + name).GetComponent<SpriteMeshInstance>().spriteMesh?.name;
            Assert.Equal(new[] { "Top_Casual", "Bottom_Casual", "Hair_Straight", "Lips_NoMakeUp" }, new[] { "Top", "Bottom", "Hair", "Lips" }.Select(slot));

            // ChangeX actions show a look and save it, while ChangeXCurrently actions only show
            // it: after the Currently calls the saved values are still Elegant and Bun.
            Run("ChangeClothes_Elegant");
            Assert.Equal(("Top_Elegant", (string)null), (slot("Top"), slot("Bottom")));
            Run("ChangeClothesCurrently_Sport");
            Run("ChangeHairstyle_Bun");
            Run("ChangeMakeUp_Style1");
            Assert.Equal(new[] { "Top_Sport", "Bottom_Sport", "Hair_Bun", "Lips_Style1" }, new[] { "Top", "Bottom", "Hair", "Lips" }.Select(slot));
            Assert.Equal(new[] { "Elegant", "Bun", "Style1" }, new[] { "myclothes", "myhair", "mymakeup" }.Select(k => PlayerPrefs.GetString(k)));
            Run("ChangeHairstyleCurrently_Curls");
            Run("ChangeMakeUpCurrently_NoMakeUp");
            Assert.Equal(("Hair_Curls", "Lips_NoMakeUp", "Bun"), (slot("Hair"), slot("Lips"), PlayerPrefs.GetString("myhair")));
            // A costume replaces the top, hair and lips, clears the bottom and saves mycostume.
            Run("ChangeCostume_Witch");
            Assert.Equal(new[] { "Top_Witch", null, "Hair_Witch", "Lips_Witch" }, new[] { "Top", "Bottom", "Hair", "Lips" }.Select(slot));
            Assert.Equal("Witch", PlayerPrefs.GetString("mycostume"));

            // Extras fill the Face, Hat and Glasses slots; HatAndGlasses_On moves the face extra
            // to Extra2, and Off clears all three.
            Run("Blindfold_On");
            Assert.Equal("Extra0", slot("Face"));
            Run("HatAndGlasses_On");
            Assert.Equal(new[] { "Extra2", "Extra0", "Extra1" }, new[] { "Face", "Hat", "Glasses" }.Select(slot));
            Run("HatAndGlasses_Off");
            Assert.Equal(new string[] { null, null, null }, new[] { "Face", "Hat", "Glasses" }.Select(slot));

            ActorControl look = me.GetComponent<ActorControl>();
            // With isItHalloween set, costume styles show as regular ones: Witch hair as Bun,
            // Princess as Curls, Catwoman hair as nothing and Catwoman make-up as Style1.
            GlobalVariables.isItHalloween = true;
            look.SetLook("Hair", "Witch");
            Assert.Equal("Hair_Bun", slot("Hair"));
            look.SetLook("Hair", "Princess");
            Assert.Equal("Hair_Curls", slot("Hair"));
            look.SetLook("Hair", "Catwoman");
            Assert.Null(slot("Hair"));
            look.SetLook("MakeUp", "Catwoman");
            Assert.Equal("Lips_Style1", slot("Lips"));
        }

        [Fact]
        public void CursorMovesThroughLinesItemsAndScenes()
        {
            StartGame();
            StoryBook book = GlobalVariables.storyBook;
            book.SetCurrentStoryItem(2);
            // Item 2 is the choice: its current line is the question, and there is no next line
            // until an answer is set.
            book.ReadCurrentScene();
            Assert.Equal(GlobalEnum.StoryItemType.Choices, book.GetCurrentType());
            Assert.Same(book.GetCurrentQuestion(), book.GetCurrentLine());
            Assert.Null(book.GetNextLine());
            // Answer 2 enters its response; after its single line the scene has no further item
            // and the type becomes TheEnd.
            book.SetAnswer(2);
            Assert.Equal(GlobalEnum.StoryItemType.Response, book.GetCurrentType());
            Assert.Equal("Anna", book.GetCurrentLine().actor);
            Assert.Null(book.GetNextLine());
            Assert.Null(book.GetNextStoryItem());
            Assert.Equal(GlobalEnum.StoryItemType.TheEnd, book.GetCurrentType());

            // Stored next-scene values are two-digit scene names read as indexes, so "01" gives 0;
            // with nothing stored the index is 1, and "99" reads back 2.
            Assert.Equal(1, GlobalVariables.GetNextScene());
            GlobalVariables.SetNextScene("01");
            Assert.Equal(0, GlobalVariables.GetNextScene());
            GlobalVariables.SetNextScene("99");
            Assert.Equal(2, GlobalVariables.GetNextScene());
            // Moving to scene_02 resets the item, line and answer cursor; there is no scene after
            // it, and the next chapter is named "2".
            GlobalVariables.SetNextScene("02");
            Assert.Equal("scene_02", book.GetNextScene().nameScene);
            Assert.Equal((0, 0, -1), (book.currentStoryItem, book.currentLine, book.currentAnswerIndex));
            Assert.Null(book.GetNextScene());
            Assert.Equal("2", book.GetNextChapter().name);
        }

        [Theory]
        [InlineData(0, "Walking home with Steven")]
        [InlineData(1, "Maybe I was too cold")]
        [InlineData(2, "Anna is funny.")]
        public void ParserKeepsOnlyTheStoredPreChoiseBranch(int branch, string kept)
        {
            // A fresh StoryBook and the stored PreChoise decide which branch of scene index 1 the
            // parser keeps; each branch leaves four items.
            GlobalVariables.storyBook = new StoryBook();
            Parser.ReadXMLBook();
            GlobalVariables.playerLanguage = "_us";
            PlayerPrefs.SetInt("PreChoise", branch);
            StoryScene scene = GlobalVariables.storyBook.listChapter[0].listStoryScene[1];

            Parser.ReadXMLScene(scene);

            Assert.Equal(4, scene.listStoryItems.Count);
            Assert.StartsWith(kept, ((StoryLine)scene.listStoryItems[1]).listLines[0].textLine);
        }

        [Fact]
        public void ParserReadsTheCachedCopyFirstAndKeepsTheLineTextWhole()
        {
            GlobalVariables.storyBook = new StoryBook();
            Parser.ReadXMLBook();
            GlobalVariables.playerLanguage = "_us";
            string text = "So **** and the ## best - friend ... of Anna's  a day";
            // A scene file in the temporary cache is read in place of the shipped scene, and its
            // line text, with stars, hashes, dashes and double spaces, is kept as written.
            WriteCachedScene("<storyItem type=\"StoryLine\"><line actor=\"Me\" emotion=\"Joy\">" + text + "</line></storyItem>");
            StoryScene scene = GlobalVariables.storyBook.listChapter[0].listStoryScene[0];

            Parser.ReadXMLScene(scene);

            Assert.Equal(text, ((StoryLine)scene.listStoryItems.Single()).listLines.Single().textLine);
        }

        static void WriteCachedScene(string items)
        {
            // The cache layout is chapter name, then language, then a file named after the scene
            // plus the language code, ending in .xml.
            string folder = Path.Combine(Application.temporaryCachePath, "1", "_us");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "scene_01_us.xml"), "<scene>" + items + "</scene>");
        }

        [Fact]
        public void AChoiceShowsAtMostFourAnswersInTheirTexColours()
        {
            StartGame();
            // Five answers with colour tex values are written, but only four buttons exist, so
            // Yellow is not shown.
            WriteCachedScene("<storyItem type=\"Choices\"><question actor=\"Me\" emotion=\"Neutral\">Which one?</question>"
                + "<storyItem index=\"0\"><line actor=\"Me\" emotion=\"Joy\">This one.</line></storyItem>"
                + string.Concat("Red Blue Black Pink Yellow".Split(' ').Select(c => "<answer tex=\"Color_" + c + "\" idResponse=\"0\">" + c + "</answer>")) + "</storyItem>");
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
            Typing();
            Read();
            Next();

            Text[] texts = Story.listBtnAnswers.Select(Label).ToArray();
            Assert.Equal(new[] { "Red", "Blue", "Black", "Pink" }, texts.Select(t => t.text));
            Color[] colours = { new Color(199f / 255f, 41f / 255f, 41f / 255f), new Color(56f / 255f, 146f / 255f, 190f / 255f), Color.black, new Color(233f / 255f, 154f / 255f, 214f / 255f) };
            Assert.Equal(colours, texts.Select(t => t.color));
            // Showing the choice again keeps each label's colour as set from its tex.
            Story.ShowChoiceser(); // shown again, the answers keep their colours
            Assert.Equal(colours, texts.Select(t => t.color));
        }

        [Theory]
        [InlineData("Hello", "Hel<color=#323232A9>l</color><color=#32323254>o</color>")]
        [InlineData("H", "<color=#32323254>H</color>")]
        public void TypedTextFadesInItsLastTwoCharacters(string text, string faded)
        {
            TextBox box = Host.Make("TexBox").AddComponent<TextBox>();

            // The last character gets the lighter fade colour and the one before it the other; a
            // one-character text gets only the last colour.
            Assert.Equal(faded, box.FadeInText(text, 0));
        }

        [Fact]
        public void AutoModePlaysTheChapterByItself()
        {
            Open(player: "LanredorTester7 2 2");
            // With this player name and no other input, the chapter plays through to EndMenu
            // within 60 simulated seconds and stores PreChoise 1.
            Until(() => Active == "EndMenu", 60f);
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("PreChoise"), PlayerPrefs.GetInt("currentChapter")));
        }

        [Fact]
        public void TheBooksEndGoesToTheEndMenuOrInTheMainMenuRestartsTheStory()
        {
            Open();
            // Chapter index 14 is the last of the 15, so its end opens EndMenu.
            GlobalVariables.storyBook.SetCurrentChapter(14);
            Story.EndOfChapter();
            Until(() => Active == "EndMenu");

            StartGame();
            GlobalVariables.storyBook.SetCurrentChapter(12);
            // In the main menu, a StoryManager added by hand ends the story: the chapter cursor
            // goes back to 0 and Loading starts.
            GameObject.Find("Aplikacija").AddComponent<StoryManager>().EndOfStory();
            Assert.Equal(0, GlobalVariables.storyBook.currentChapter);
            Until(() => Active == "Loading");
        }
    }
}
