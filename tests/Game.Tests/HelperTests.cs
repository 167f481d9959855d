/*
 * Drives small screen helpers through the test host and the engine clock, and checks what they
 * visibly do. The helpers covered are a menu's canvas group and its deactivation, chapter-title
 * font scaling, the tester's frame-rate readout, a fading transition sound, a scrollbar that
 * blocks the GUI, a DPI-based drag threshold, and tab order in the feedback form. The static
 * string, array, enum, toggle and button helpers are covered too. Tests that change shared engine
 * settings restore them in finally blocks, so later tests see the defaults.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 26: menus and small screen helpers.</summary>
    public class HelperTests : TestGame
    {
        [Fact]
        public void MenuIsInteractableOnlyWhileOpenAndHidesWhenClosed()
        {
            // Two frames after creation the menu is closed, with its group neither interactable
            // nor blocking raycasts.
            GameObject panel = Host.Menu("Options", Host.Make("Canvas").transform);
            Menu menu = panel.GetComponent<Menu>();
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            Engine.Frames(2);
            Assert.False(group.interactable || group.blocksRaycasts);
            menu.IsOpen = true;
            Engine.Run(0.1f);
            Assert.True(menu.IsOpen && group.interactable && group.blocksRaycasts);
            // Closing drops interactivity within 0.1 s, but the panel is deactivated only after a
            // further 0.3 s.
            menu.IsOpen = false;
            Engine.Run(0.1f);
            Assert.False(group.interactable);
            Engine.Run(0.3f);
            Assert.False(panel.activeSelf);
        }

        [Theory]
        [InlineData(1000f, 30)]
        [InlineData(3240f, 15)] // twice the 1620 the screen gives
        public void TextScalerShrinksAChapterTitleWiderThanTheScreen(float width, int size)
        {
            StartGame();
            var title = (RectTransform)GameObject.Find("Canvas").transform.Find("Chapters/ChapterScroll/Scroll/ButtonEmpty/Chapter/Text");
            // The width is set on the template button before Play clones it, so the clone's title
            // inherits it. At 3240 the size of 30 is scaled by 1620/3240 to 15, while 1000 fits
            // and keeps 30.
            title.sizeDelta = new Vector2(width, 100);
            Click("Canvas/MainMenu/ButtonPlay");
            Assert.Equal(size, GameObject.Find("Canvas/Chapters/ChapterScroll/Scroll/ButtonEmpty(Clone)/Chapter/Text").GetComponent<Text>().fontSize);
        }

        [Theory]
        [InlineData(0.1f, "10.00 FPS", 0)]
        [InlineData(0.05f, "20.00 FPS", 1)]
        [InlineData(0.02f, "50.00 FPS", 2)]
        public void HudShowsFramesPerSecondInColourForATester(float frame, string shown, int colour)
        {
            StartGame();
            BecomeTester();
            // The engine step is shared by all tests, so it is restored in finally even when an
            // assertion fails.
            float step = Engine.step;
            try
            {
                // A fixed step of 0.1 s gives 10 frames a second, shown red; 0.05 s gives 20,
                // shown yellow; 0.02 s gives 50, shown green.
                Engine.step = frame;
                Text fps = GameObject.Find("GeneralSettings/TestLabel/FPS").GetComponent<Text>();
                Engine.Run(1.5f);
                Assert.Equal(shown, fps.text);
                Assert.Equal(new[] { Color.red, Color.yellow, Color.green }[colour], fps.color);
            }
            finally { Engine.step = step; }
        }

        [Fact]
        public void TransitionCoverFadesItsSoundInAsItOpensAndOutOverASecond()
        {
            StartGame();
            GameObject cover = GameObject.Find("Canvas/Panel/TransitionCover");
            AudioSource source = cover.GetComponent<AudioSource>();
            // The cover's sound starts near 0.2 and reaches full volume within one second.
            // FadeOutVolume then brings it to about zero in a little over a second.
            Assert.InRange(source.volume, 0.15f, 0.25f);
            Engine.Run(1f);
            Assert.Equal(1f, source.volume, 2);
            cover.GetComponent<AudioFade>().FadeOutVolume();
            Engine.Run(1.1f);
            Assert.InRange(source.volume, 0f, 0.02f);
        }

        [Fact]
        public void ScrollBarDisablesTheGuiWhilePressedOrDragged()
        {
            var guard = Host.Make("Scrollbar").AddComponent<ScrollBarDisableRotOfModel>();
            var pointer = new PointerEventData(null);
            guard.OnPointerDown(pointer);
            Assert.True(GlobalVariables.disableGUI);
            // While the pointer is dragging, releasing it keeps the GUI disabled, and only
            // OnEndDrag enables it again. Without a drag, the release alone enables it again.
            pointer.dragging = true;
            guard.OnBeginDrag(pointer);
            guard.OnPointerUp(pointer);
            Assert.True(GlobalVariables.disableGUI);
            guard.OnEndDrag(pointer);
            Assert.False(GlobalVariables.disableGUI);
            pointer.dragging = false;
            guard.OnPointerDown(pointer);
            guard.OnPointerUp(pointer);
            Assert.False(GlobalVariables.disableGUI);
        }

        [Fact]
        public void EventTestSetsTheDragThresholdFromTheDpi()
        {
            float dpi = Screen.dpi;
            try
            {
                // Screen.dpi is global, so the old value is put back in finally.
                Screen.dpi = 254f;
                StartGame();
                Assert.Equal(50, EventSystem.current.pixelDragThreshold); // 0.5 cm at 100 dots a cm
            }
            finally { Screen.dpi = dpi; }
        }

        [Fact]
        public void FeedbackShowsTheVersionAndTabAndShiftTabMoveBetweenItsFields()
        {
            StartGame();
            Click("Canvas/MainMenu/ButtonSettings");
            Click("Canvas/GameSettings/SettingPanel/ButtonSupport");
            Assert.Equal(GeneralSettings.gameVersion, GameObject.Find("Canvas/Feedback/Version").GetComponent<Text>().text);
            Host.Type("Canvas/Feedback/SubjectField", "Bug");
            // Exactly one field must report focus, since Single throws when none or several do.
            string Focused() { return Host.ScreenLooks().Single(l => l.EndsWith(": focused")); }
            Assert.Equal("Canvas/Feedback/SubjectField: focused", Focused());
            // Tab from the subject field reaches the email field, and two Shift+Tab presses from
            // there reach the description field.
            Host.Key("Tab");
            Assert.Equal("Canvas/Feedback/EmailField: focused", Focused());
            Host.Key("LeftShift+Tab");
            Host.Key("LeftShift+Tab");
            Assert.Equal("Canvas/Feedback/DescribeField: focused", Focused());
        }

        [Theory]
        [InlineData("MainMenu", "Main", true, false, true)]
        [InlineData("MainMenu", "Menu", false, true, true)]
        [InlineData("MainMenu", "nMe", false, false, true)]
        [InlineData("Menu", "MainMenu", false, false, false)]
        [InlineData("Menu", "", false, false, true)]
        [InlineData(null, "a", false, false, false)]
        public void StringHelpersCompareByCharacter(string s, string part, bool starts, bool ends, bool contains)
        {
            // A null receiver gives false for all three. An empty part counts as contained but as
            // neither a prefix nor a suffix.
            Assert.Equal((starts, ends, contains), (s.StartsWithExtension(part), s.EndsWithExtension(part), s.ContainsExtension(part)));
        }

        [Fact]
        public void ArrayEnumToggleAndButtonHelpers()
        {
            // The result is true although the first two characters differ, so the index skips that
            // many characters of both strings before comparing.
            Assert.True("xxMenu".StartsWithExtension("yyMe", 2));
            // RemoveAt returns an array without the element at the index, checked at the first,
            // middle and last positions.
            Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3 }.RemoveAt(0));
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3 }.RemoveAt(1));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.RemoveAt(2));
            // A difference of 0.00001 in one coordinate counts as equal, and 0.001 does not.
            Assert.True(HelperClass.Vector3Equals(new Vector3(1, 2, 3), new Vector3(1, 2, 3.00001f)));
            Assert.False(HelperClass.Vector3Equals(new Vector3(1, 2, 3), new Vector3(1, 2, 3.001f)));
            var emotions = new HelperClass.EnumIntEqComp<GlobalEnum.ActorEmotion>();
            Assert.True(emotions.Equals(GlobalEnum.ActorEmotion.Joy, GlobalEnum.ActorEmotion.Joy));
            Assert.False(emotions.Equals(GlobalEnum.ActorEmotion.Joy, GlobalEnum.ActorEmotion.Anger));
            Assert.Equal(1, emotions.GetHashCode(GlobalEnum.ActorEmotion.Joy));

            Toggle toggle = Host.Make("Toggle").AddComponent<Toggle>();
            // A new toggle is off, so one flip turns it on.
            HelperClass.ChangeToggleValue(toggle);
            Assert.True(toggle.isOn);

            GameObject menu = Host.Make("Menu"), bar = Host.Make("TaskBar");
            Button a = Host.MakeButton("A", menu.transform), b = Host.MakeButton("B", menu.transform), c = Host.MakeButton("C", bar.transform);
            b.interactable = false;
            // Each button under both the menu and the task bar has its interactable flag inverted:
            // A and C go off, and B, disabled beforehand, comes back on.
            HelperClass.EnableOrDisableButtonsInteractivityInMenu(menu, bar);
            Assert.Equal((false, true, false), (a.interactable, b.interactable, c.interactable));
            Host.Make("EventSystem").AddComponent<EventSystem>().SetSelectedGameObject(b.gameObject);
            // The button selected in the current EventSystem is the one that gets disabled.
            HelperClass.DisableCurrentButton();
            Assert.False(b.interactable);
        }
    }
}
