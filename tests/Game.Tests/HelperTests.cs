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
            GameObject panel = Host.Menu("Options", Host.Make("Canvas").transform);
            Menu menu = panel.GetComponent<Menu>();
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            Engine.Frames(2);
            Assert.False(group.interactable || group.blocksRaycasts);
            menu.IsOpen = true;
            Engine.Run(0.1f);
            Assert.True(menu.IsOpen && group.interactable && group.blocksRaycasts);
            menu.IsOpen = false;
            Engine.Run(0.1f);
            Assert.False(group.interactable);
            Engine.Run(0.3f);
            Assert.False(panel.activeSelf);
        }

        [Theory]
        [InlineData(1000f, 40)]
        [InlineData(3240f, 20)] // twice the 1620 the screen gives
        public void TextScalerShrinksTextWiderThanTheScreen(float width, int size)
        {
            GameObject title = Host.Make("Title", null, false);
            Text text = title.AddComponent<Text>();
            ((RectTransform)title.transform).sizeDelta = new Vector2(width, 100);
            title.AddComponent<TextScaler>().fontSize = 40;
            title.SetActive(true);
            Engine.Frames(3);
            Assert.Equal(size, text.fontSize);
        }

        [Fact]
        public void TextBoxShadowCopiesTheActorsTextBox()
        {
            GameObject actor = Host.Make("Actor");
            Transform position = Host.Make("PositionTexBox", Host.Make("HolderTexBox", actor.transform).transform).transform;
            Text box = Host.Label("Text", Host.Make("TexBox", position).transform, "Hello");
            box.alignment = TextAnchor.UpperRight;
            Transform t = actor.transform;
            for (int i = 0; i < 5; i++) t = Host.Make("Level" + i, t).transform;
            Text shadow = Host.Label("Shadow", t);
            shadow.gameObject.AddComponent<TextBoxShadow>();
            Engine.Frames(1);
            Assert.Equal(("Hello", TextAnchor.UpperRight), (shadow.text, shadow.alignment));
        }

        [Theory]
        [InlineData(0.1f, "10.00 FPS", 0)]
        [InlineData(0.05f, "20.00 FPS", 1)]
        [InlineData(0.02f, "50.00 FPS", 2)]
        public void HudShowsFramesPerSecondInColour(float frame, string shown, int colour)
        {
            float step = Engine.step;
            try
            {
                Engine.step = frame;
                Text fps = Host.Label("FPS", null).gameObject.AddComponent<HUDFPS>().GetComponent<Text>();
                Engine.Run(1f);
                Assert.Equal(shown, fps.text);
                Assert.Equal(new[] { Color.red, Color.yellow, Color.green }[colour], fps.color);
            }
            finally { Engine.step = step; }
        }

        [Fact]
        public void AudioFadeRaisesAndLowersTheVolumeOverASecond()
        {
            AudioSource source = Host.Make("Music").AddComponent<AudioSource>();
            AudioFade fade = source.gameObject.AddComponent<AudioFade>();
            fade.audioSource = source;
            fade.audioVolumeMax = 0.8f;
            fade.FadeInVolume();
            Engine.Run(0.5f);
            Assert.InRange(source.volume, 0.35f, 0.45f);
            Engine.Run(0.6f);
            Assert.InRange(source.volume, 0.77f, 0.8f);
            fade.FadeOutVolume();
            Engine.Run(1.1f);
            Assert.InRange(source.volume, 0f, 0.02f);
        }

        [Fact]
        public void ChoiceserFixerShowsTheFirstAnswersText()
        {
            GameObject holder = Host.Make("Answers");
            Host.Label("Text", Host.Make("Answer", holder.transform).transform, "Yes");
            ChoiceserFixer fixer = Host.Label("Shown", null).gameObject.AddComponent<ChoiceserFixer>();
            fixer.textHolder = holder;
            fixer.SetText();
            Assert.Equal("Yes", fixer.GetComponent<Text>().text);
        }

        [Theory]
        [InlineData(0.01f, true, false)]
        [InlineData(0.5f, true, true)]
        [InlineData(0.99f, false, true)]
        public void CustomizationArrowsFollowTheScrollBar(float value, bool up, bool down)
        {
            var arrows = Host.Make("Choiceser").AddComponent<ChoiceserCustomizationController>();
            arrows.scrollbar = Host.Make("Scrollbar", arrows.transform).AddComponent<Scrollbar>();
            arrows.scrollbar.onValueChanged.AddPersistentListener(arrows, "ShowHideArrows");
            arrows.arrowUp = Host.Make("Up", arrows.transform);
            arrows.arrowDown = Host.Make("Down", arrows.transform);
            arrows.scrollbar.value = value;
            Assert.Equal((up, down), (arrows.arrowUp.activeSelf, arrows.arrowDown.activeSelf));
        }

        [Fact]
        public void FadeAnimEventHidesTheHolderWhenTheClipEnds()
        {
            GameObject holder = Host.Make("FadeHolder");
            GameObject fade = Host.Make("Fade", holder.transform);
            fade.AddComponent<Animator>().AddState("FadeOut", 0.5f, "DisableFadeTransitionHolder");
            fade.AddComponent<FadeAnimEvent>();
            Engine.Run(0.4f);
            Assert.True(holder.activeSelf);
            Engine.Run(0.2f);
            Assert.False(holder.activeSelf);
        }

        [Fact]
        public void ScrollBarDisablesTheGuiWhilePressedOrDragged()
        {
            var guard = Host.Make("Scrollbar").AddComponent<ScrollBarDisableRotOfModel>();
            var pointer = new PointerEventData(null);
            guard.OnPointerDown(pointer);
            Assert.True(GlobalVariables.disableGUI);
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
                Screen.dpi = 254f;
                EventSystem events = Host.Make("EventSystem").AddComponent<EventSystem>();
                events.gameObject.AddComponent<EventTest>();
                Engine.Frames(1);
                Assert.Equal(50, events.pixelDragThreshold); // 0.5 cm at 100 dots a cm
            }
            finally { Screen.dpi = dpi; }
        }

        [Fact]
        public void SetVersionTextWritesPrefixVersionAndSuffix()
        {
            Text text = Host.Label("Version", null);
            var version = text.gameObject.AddComponent<EasyFeedback.SetVersionText>();
            version.Prefix = "v";
            version.VersionNumber = "1.2";
            version.Suffix = " beta";
            Engine.Frames(1);
            Assert.Equal("v1.2 beta", text.text);
        }

        [Fact]
        public void TabAndShiftTabMoveBetweenFields()
        {
            Host.Make("EventSystem").AddComponent<EventSystem>();
            InputField name = Host.Make("Name").AddComponent<InputField>(), mail = Host.Make("Mail").AddComponent<InputField>();
            name.gameObject.AddComponent<EasyFeedback.TabNext>().Next = mail;
            mail.gameObject.AddComponent<EasyFeedback.TabNext>().Previous = name;
            name.Select();
            Engine.PressKey(KeyCode.Tab);
            Engine.Frames(1);
            Assert.True(mail.isFocused);
            Engine.PressKey(KeyCode.LeftShift);
            Engine.PressKey(KeyCode.Tab);
            Engine.Frames(1);
            Assert.True(name.isFocused);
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
            Assert.Equal((starts, ends, contains), (s.StartsWithExtension(part), s.EndsWithExtension(part), s.ContainsExtension(part)));
        }

        [Fact]
        public void ArrayEnumToggleAndButtonHelpers()
        {
            Assert.True("xxMenu".StartsWithExtension("yyMe", 2));
            Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3 }.RemoveAt(0));
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3 }.RemoveAt(1));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.RemoveAt(2));
            Assert.True(HelperClass.Vector3Equals(new Vector3(1, 2, 3), new Vector3(1, 2, 3.00001f)));
            Assert.False(HelperClass.Vector3Equals(new Vector3(1, 2, 3), new Vector3(1, 2, 3.001f)));
            var emotions = new HelperClass.EnumIntEqComp<GlobalEnum.ActorEmotion>();
            Assert.True(emotions.Equals(GlobalEnum.ActorEmotion.Joy, GlobalEnum.ActorEmotion.Joy));
            Assert.False(emotions.Equals(GlobalEnum.ActorEmotion.Joy, GlobalEnum.ActorEmotion.Anger));
            Assert.Equal(1, emotions.GetHashCode(GlobalEnum.ActorEmotion.Joy));

            Toggle toggle = Host.Make("Toggle").AddComponent<Toggle>();
            HelperClass.ChangeToggleValue(toggle);
            Assert.True(toggle.isOn);

            GameObject menu = Host.Make("Menu"), bar = Host.Make("TaskBar");
            Button a = Host.MakeButton("A", menu.transform), b = Host.MakeButton("B", menu.transform), c = Host.MakeButton("C", bar.transform);
            b.interactable = false;
            HelperClass.EnableOrDisableButtonsInteractivityInMenu(menu, bar);
            Assert.Equal((false, true, false), (a.interactable, b.interactable, c.interactable));
            Host.Make("EventSystem").AddComponent<EventSystem>().SetSelectedGameObject(b.gameObject);
            HelperClass.DisableCurrentButton();
            Assert.False(b.interactable);
        }
    }
}
