using ArabicSupport;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 23: Arabic text.</summary>
    public class ArabicTests : TestGame
    {
        [Fact]
        public void Job23_ArabicChosenOnItsButtonShapesTheMenusAndTurnsTheStory()
        {
            StartGame();
            Assert.Equal("\uFE94\uFEF4\uFE91\uFEAE\uFECC\uFEDF\uFE8D", GameObject.Find("Canvas/StartLanguage/_ar/Text").GetComponent<GUIText>().text);
            Text choose = GameObject.Find("Canvas/StartLanguage/ChooseLanguage").GetComponent<Text>();
            Click("Canvas/StartLanguage/_ar");
            Assert.Equal(":\uFE94\uFEBC\uFED8\uFEDF\uFE8D \uFE94\uFED0\uFEDF \uFEF1\uFEAD\uFE8E\uFE98\uFEA7\uFE8D", choose.text); // the start screen's label too
            Text subTitle = GameObject.Find("Canvas/MainMenu/SubTitle").GetComponent<Text>();
            Assert.Equal(("\uFEF2\uFE92\uFEA3 \uFE94\uFEBC\uFED7", "FallBack"), (subTitle.text, subTitle.font.name));

            // Chapter 1 at the player's line "أنا ****. سعيدة بلقائك يا ستيفن."
            GlobalVariables.SetMyName("Mila");
            GlobalVariables.storyBook.SetCurrentStoryItem(1);
            GlobalVariables.storyBook.SetCurrentLine(1);
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
            for (int i = 0; i < 100 && GameObject.Find("Canvas/Panel/ButtonNext") == null; i++) Engine.Run(0.1f);

            Text box = GameObject.Find("Aplikacija").GetComponent<StoryManager>()._textBox.transform.GetChild(0).GetComponent<Text>();
            Assert.Equal(TextAnchor.UpperRight, box.alignment);
            // the closing "." at the left end, the name in reading order, the first word at the right end
            Assert.StartsWith(".\uFEE6\uFED4\uFEF4\uFE98\uFEB3 \uFE8E\uFEF3 \uFEDA\uFE8B\uFE8E\uFED8\uFEE0\uFE91 \uFE93\uFEAA\uFEF4\uFECC\uFEB3 .Mila \uFE8E\uFEE7\uFE83  ", box.text);

            // A tester's skip of the question ends with it: the answer's response is typed again.
            GlobalVariables.skipTextEnabled = true;
            Click("Canvas/Panel/ButtonNext");
            Host.Click("Canvas/Panel/ButtonEOL");
            Click("Canvas/Panel/ButtonNext");
            Engine.Run(1f);
            Click("Canvas/Panel/Choiceser/Answer1");
            Engine.Run(0.4f);
            Assert.NotNull(GameObject.Find("Canvas/Panel/ButtonEOL"));
        }

        [Fact]
        public void FixTextComponentsShapeTheirTextOnStart()
        {
            var mesh = Host.Make("Mesh").AddComponent<TextMesh>();
            mesh.gameObject.AddComponent<Fix3dTextCS>().text = "سلام 2";
            GameObject gui = Host.Make("Gui");
            gui.AddComponent<GUIText>();
            var fixGui = gui.AddComponent<FixGUITextCS>();
            fixGui.text = "سلام 2";
            fixGui.hinduNumbers = false;

            Engine.Frames(1);

            // seen initial, lam-alef final, meem alone; turned for a left-to-right renderer
            Assert.Equal("\u0662 \uFEE1\uFEFC\uFEB3", mesh.text);
            Assert.Equal("2 \uFEE1\uFEFC\uFEB3", gui.GetComponent<GUIText>().text);
        }

        [Theory]
        [InlineData("!!بب", "\uFE90\uFE91!!")]      // leading marks go to the end
        [InlineData("بب.", ".\uFE90\uFE91")]       // a trailing one to the front
        [InlineData("بب!!!!", "!!!\uFE90\uFE91!")]  // at most three
        public void FixArabicMovesPunctuationBeforeFixing(string text, string expected)
        {
            Assert.Equal(expected, GlobalVariables.FixArabic(text));
        }

        [Theory]
        [InlineData("\u0628", false, false, "\uFE8F")]                            // alone
        [InlineData("\u0628\u0628\u0628", false, false, "\uFE90\uFE92\uFE91")]    // initial, medial, final
        [InlineData("\u0628\u062F\u0628", false, false, "\uFE8F\uFEAA\uFE91")]    // dal joins only the letter before
        [InlineData("\u0628\u0621\u0628", false, false, "\uFE8F\uFE80\uFE8F")]    // hamza joins nothing
        [InlineData("\u0628\u0644\u0627", false, false, "\uFEFC\uFE91")]          // lam-alef, final
        [InlineData("\u0644\u0623", false, false, "\uFEF7")]                      // lam-alef with hamza, alone
        [InlineData("\u0628 abc 12", false, false, "abc 12 \uFE8F")]              // Latin and digits keep their order
        [InlineData("\u0628\u064E\u0628", false, false, "\uFE90\uFE91")]          // diacritics dropped
        [InlineData("\u0628\u064E\u0628", true, false, "\uFE90\uFE91\u064E")]     // or kept after their letter
        [InlineData("12", false, true, "\u0661\u0662")]
        [InlineData("\u0628\u0628\n\u0628", false, false, "\uFE90\uFE91\n\uFE8F")] // line by line
        [InlineData("!\u0628 \u0628.", false, false, "!\uFE8F \uFE8F.")]         // punctuation at the ends stays
        public void ArabicFixerShapesAndTurns(string text, bool tashkeel, bool hindu, string expected)
        {
            Assert.Equal(expected, ArabicFixer.Fix(text, tashkeel, hindu));
        }
    }
}
