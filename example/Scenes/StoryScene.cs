using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Anima2D;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>A story scene ("scene_..."), the same for each: the story's scripts on "Aplikacija";
        /// under "Canvas" the background, one "Actor_&lt;name&gt;" per actor of the book, the text box
        /// with its End-of-line and Next buttons, and the two choice menus.</summary>
        static void BuildStory()
        {
            GameObject app = Host.Make("Aplikacija");
            StoryManager story = app.AddComponent<StoryManager>();
            ActorManager actors = app.AddComponent<ActorManager>();
            ActionManager actions = app.AddComponent<ActionManager>();
            app.AddComponent<EscapeButton>();
            app.AddComponent<Aplikacija>().rateUrlGooglePlay = "https://play.google.com/store/apps/details?id=com.storystudio.game";

            GameObject canvas = SceneCanvas(out MenuManager menus, out ScenaControler scena);

            // The background pans to the speaker's side (its tag), moves aside for the look menu;
            // layer 1 is the prologue.
            GameObject bgPanel = Host.Make("BGPanel", canvas.transform);
            Animator pan = bgPanel.AddComponent<Animator>();
            pan.AddState("Center", 0.5f).AddState("Left", 0.5f).AddState("Right", 0.5f).AddState("MoveForMenu", 0.5f).AddLayer("Prologue");
            pan.AddTransition(null, "Center", "goCenter", null).AddTransition(null, "Left", "goLeftCenter", null).AddTransition(null, "Right", "goRightCenter", null)
                .AddTransition(null, "MoveForMenu", "moveForMenu", true).AddTransition("MoveForMenu", "Left", "moveForMenu", false);
            GameObject bg = Host.Make("Background", bgPanel.transform);
            BackgroundController background = bg.AddComponent<BackgroundController>();
            background.imageLeft = Host.Make("ImageLeft", bg.transform).AddComponent<SpriteRenderer>();
            background.imageRight = Host.Make("ImageRight", bg.transform).AddComponent<SpriteRenderer>();
            Host.Make("Night", bg.transform, false);

            Transform panel = TransitionCover(canvas.transform).transform.parent;
            Host.MakeButton("ButtonMainMenu", panel, scena, "GoToHome");
            Transform talk = Host.Make("Talk", panel).transform;
            Host.OpenClose(Host.Make("Darker", talk));
            story._blackCoverChoiceser = Host.Make("BlackCoverChoiceser", talk, false);
            // Moments are found by path, so they stay active until shown.
            foreach (string moment in new[] { "Moment", "Moment2", "Moment3", "Moment4", "Moment5", "Moment6", "Moment7", "MomentShare", "FoundPhoto", "FoundItem", "Unconscious" })
                Host.Make(moment, talk);
            Host.Label("Text", Host.Make("Frame", Host.Make("MomentWithText", talk).transform).transform);
            // The share moment: its picture cropped and handed to the device's share, or a text share.
            Transform share = talk.Find("MomentShare");
            Image pic = Host.Make("Pic", share).AddComponent<Image>();
            pic.sprite = Sprite.Blank("SharePicture");
            Button shareButton = Host.MakeButton("ButtonShare", share, share.gameObject.AddComponent<ShareManager>(), "SetShareDesign", pic);
            share.gameObject.AddComponent<Language_PopUpShare>().btnShare = Host.Label("Text", shareButton.transform, "Share");
            Host.Label("Text", Host.MakeButton("ButtonShareText", share, share.gameObject.AddComponent<Lanredor.NativeShare>(), "Share").transform, "Share text");
            // A fade over the scene as it opens; its clip hides its holder at the end.
            GameObject fade = Host.Make("FadeTransition", Host.Make("FadeTransitionHolder", panel).transform);
            fade.AddComponent<Animator>().AddState("FadeIn", 1f, "DisableFadeTransitionHolder");
            fade.AddComponent<FadeAnimEvent>();
            foreach (XElement actor in Book().Elements("actor"))
                Actor(talk, (string)actor.Attribute("name"), (string)actor.Attribute("isAnima2D") == "1");

            // The text box types into child 0; its open clip ends with AnimScaleFinish.
            GameObject box = Host.Make("TexBox", panel);
            Host.Label("Text", box.transform);
            TextBox textBox = box.AddComponent<TextBox>();
            textBox.pero = Host.Make("Pero", box.transform, false);
            Open(box, 0.2f, "AnimScaleFinish");
            // End of line shows the whole line and asks the typing to stop (taken only with skipTextEnabled).
            Host.Wire(Host.MakeButton("ButtonEOL", panel, textBox, "ShowWholeText"), textBox, "EndOfLine");
            Host.MakeButton("ButtonNext", panel, textBox, "Next");

            // Choices: the four answer buttons from child 3, each handing itself to ChoseAnswer.
            // Its open clip has the text box parked in TextHolder; the question's clip then copies it and ends the parking.
            story.choiceser = Host.Make("Choiceser", panel, false);
            Open(story.choiceser, 0.3f, "ChoiserAnima:1").gameObject.AddComponent<AnimationEventController>();
            Host.Make("Background", story.choiceser.transform);
            Host.Make("Frame", story.choiceser.transform);
            story.choiceserTextHolder = Host.Make("TextHolder", story.choiceser.transform);
            story.listBtnAnswers = Answers(story.choiceser.transform, story, "ChoseAnswer");
            Text question = Host.Label("Question", story.choiceser.transform);
            question.gameObject.AddComponent<Animator>().AddState("Show", 0.5f, "SetText", "ChoiserAnima:0");
            question.gameObject.AddComponent<AnimationEventController>();
            question.gameObject.AddComponent<ChoiceserFixer>().textHolder = story.choiceserTextHolder;

            // Look menu: header images at child 0, answers (Text, Thumb, Selection) from child 1, confirm;
            // its close clip hides it.
            story.choiceserHairClothes = Host.Menu("ChoiceserCustomization", panel, false);
            Transform header = Host.Make("HeaderImageHolder", story.choiceserHairClothes.transform).transform;
            foreach (string image in new[] { "ImageClothes", "ImageHair", "ImageMakeUp", "ImageCostume" }) Host.Make(image, header).AddComponent<Image>();
            story.listBtnAnswersHairClothes = Answers(story.choiceserHairClothes.transform, story, "SelectAnswerHairClothes");
            foreach (GameObject answer in story.listBtnAnswersHairClothes)
                foreach (string part in new[] { "Thumb", "Selection" }) Host.Make(part, answer.transform).AddComponent<Image>();
            Host.MakeButton("ButtonConfirm", story.choiceserHairClothes.transform, story, "ConfirmChoseAnswer");
            // Its scroll bar shows the arrows that can scroll on; an arrow scrolls to its end.
            var arrows = story.choiceserHairClothes.AddComponent<ChoiceserCustomizationController>();
            arrows.scrollbar = Host.Make("Scrollbar", story.choiceserHairClothes.transform).AddComponent<Scrollbar>();
            arrows.scrollbar.onValueChanged.AddPersistentListener(arrows, "ShowHideArrows");
            arrows.arrowUp = Host.MakeButton("ArrowUp", story.choiceserHairClothes.transform, arrows.scrollbar, "set_value", 1f).gameObject;
            arrows.arrowDown = Host.MakeButton("ArrowDown", story.choiceserHairClothes.transform, arrows.scrollbar, "set_value", 0f).gameObject;
            arrows.arrowUp.GetComponent<Image>().sprite = Sprite.Blank("ArrowUp");
            arrows.arrowDown.GetComponent<Image>().sprite = Sprite.Blank("ArrowDown");
            // One thumbnail for each style of the player's, named "Thumb_" + the answers' tex.
            story.listAnswerThumbs = new[] { "ClothesCasual", "ClothesElegant", "ClothesSport", "ClothesWitch", "HairStraight", "HairBun", "HairCurls",
                "HairWitch", "HairPrincess", "HairCatwoman", "MakeUpNoMakeUp", "MakeUpStyle1", "MakeUpWitch", "MakeUpPrincess", "MakeUpCatwoman",
                "CostumeWitch", "CostumePrincess", "CostumeCatwoman" }.Select(s => Sprite.Blank("Thumb_" + s)).ToArray();

            story._menuManager = menus;
            story._actorManager = actors;
            story._actionManager = actions;
            actions._actorManager = actors;
            actions._storyManager = story;
            actions._backgroundController = background;
        }

        static List<GameObject> Answers(Transform menu, StoryManager story, string method)
        {
            var answers = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                Button b = Host.MakeButton("Answer" + i, menu);
                Host.Wire(b, story, method, b.gameObject);
                Host.Label("Text", b.transform);
                answers.Add(b.gameObject);
            }
            return answers;
        }

        /// <summary>"Actor_&lt;name&gt;": tagged with its side; its open clip hands it the text box
        /// (narrators by ActorFinishRightToLeft, which does not skip them; 0.5 s, so that at story speed
        /// 10 the box's close and reopen do not fall in one frame); an Anima2D actor holds
        /// its Rig, the player's dressed.</summary>
        static void Actor(Transform talk, string name, bool anima)
        {
            GameObject actor = Host.Make("Actor_" + name, talk);
            actor.tag = name.StartsWith("Narator") ? "Center" : name == "Me" ? "Left" : "Right";
            Open(actor, 0.5f, name.StartsWith("Narator") ? "ActorFinishRightToLeft" : "ActorFinishLeftToRigh");
            actor.AddComponent<AnimationEventController>();
            if (anima)
            {
                ActorControl control = Rig(actor.transform, name);
                if (name == "Me") Dress(control, control.transform);
            }
            GameObject holder = Host.Make("HolderTexBox", actor.transform);
            Host.OpenClose(holder);
            Host.Make("PositionTexBox", holder.transform);
            GameObject image = Host.Make("Image", holder.transform);
            image.AddComponent<Image>();
            if (name == "Narator")
            {
                // The box's shadow text, six levels under the actor.
                Transform level = image.transform;
                foreach (string part in new[] { "Shadow", "Frame", "Offset" }) level = Host.Make(part, level).transform;
                Host.Label("TextShadow", level).gameObject.AddComponent<TextBoxShadow>();
            }
            Host.OpenClose(Host.Make("Cloud", holder.transform));
            if (name == "Narator_Clock")
            {
                GameObject clock = Host.Make("Clock", Host.Make("Shadow", image.transform).transform);
                Host.OpenClose(clock);
                Host.Make("mala", clock.transform);
                Host.Make("velika", clock.transform);
            }
        }

        /// <summary>"AnimaHolder/&lt;name&gt;" under the parent: the Anima2D rig, with ActorControl and
        /// its emotion, Talk and StraightEyes layers.</summary>
        static ActorControl Rig(Transform parent, string name)
        {
            GameObject rig = Host.Make(name, Host.Make("AnimaHolder", parent).transform);
            Animator a = rig.AddComponent<Animator>().AddLoopState("Neutral", 2f);
            foreach (string layer in Enum.GetNames(typeof(GlobalEnum.ActorEmotion)).Skip(1).Concat(new[] { "Talk", "StraightEyes" })) a.AddLayer(layer);
            return rig.AddComponent<ActorControl>();
        }

        /// <summary>The player's slots and styles: SpriteMeshes named "&lt;slot&gt;_&lt;style&gt;", and
        /// each style's bundle naming its sprites in the same order.</summary>
        static void Dress(ActorControl me, Transform rig)
        {
            Transform sprites = Host.Make("Sprites", rig).transform;
            Func<string[], SpriteMeshInstance[]> slots = names => names.Select(n => Host.Make(n, sprites).AddComponent<SpriteMeshInstance>()).ToArray();
            me.parts = new ActorControl.Parts
            {
                clothesParts = slots(new[] { "Top", "Bottom", "Shoes", "Jacket", "Bag", "Face", "Necklace", "Earrings", "Hat", "Belt", "Bracelet", "Scarf", "Glasses" }),
                hairParts = slots(new[] { "Hair", "HairBack" }),
                makeUpParts = slots(new[] { "Lips", "Eyes" })
            };
            string[] outfit = { "Top", "Bottom", "Shoes" }, dress = { "Top", "Shoes" }, hair = { "Hair", "HairBack" }, face = { "Lips", "Eyes" };
            me.clothes = new ActorControl.Clothes
            {
                casual = Style("Clothes", "Casual", outfit), elegant = Style("Clothes", "Elegant", dress),
                sports = Style("Clothes", "Sport", outfit), witch = Style("Clothes", "Witch", dress),
                extra = new[] { "Extra0", "Extra1", "Extra2" }.Select(n => new SpriteMesh { name = n }).ToArray()
            };
            me.hair = new ActorControl.Hair
            {
                straight = Style("Hair", "Straight", hair), bun = Style("Hair", "Bun", hair), curls = Style("Hair", "Curls", hair),
                witch = Style("Hair", "Witch", hair), princess = Style("Hair", "Princess", hair), catwoman = Style("Hair", "Catwoman", hair)
            };
            me.makeUp = new ActorControl.MakeUp
            {
                noMakeUp = Style("MakeUp", "NoMakeUp", face), style1 = Style("MakeUp", "Style1", face),
                witch = Style("MakeUp", "Witch", face), princess = Style("MakeUp", "Princess", face), catwoman = Style("MakeUp", "Catwoman", face)
            };
        }

        static SpriteMesh[] Style(string type, string style, string[] slots)
        {
            string[] names = slots.Select(s => s + "_" + style).ToArray();
            WriteBundle("Characters/" + type + style, names);
            return names.Select(n => new SpriteMesh { name = n }).ToArray();
        }

        /// <summary>Chapter 1's hand-made backgrounds, shipped in the app.</summary>
        static void ShipBackgrounds()
        {
            WriteBundle("Backgrounds/Episode_1_School", "School_Left", "School_Right");
            WriteBundle("Backgrounds/Episode_1_Home", "Home_Left", "Home_Right");
        }

        /// <summary>A blank placeholder bundle where the game reads the app's own (dataPath/assets/Android/):
        /// a text file naming its sprites.</summary>
        static void WriteBundle(string name, params string[] sprites)
        {
            string path = Path.Combine(Application.dataPath, "assets", "Android", name + ".unity3d");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, sprites);
        }

        /// <summary>An animator opened and closed by "IsOpen" whose open clip ends with an event (and its
        /// close clip with the close events).</summary>
        static Animator Open(GameObject go, float length, string openEvent, params string[] closeEvents)
        {
            Animator a = go.AddComponent<Animator>();
            a.AddState("Closed", 0f).AddState("Open", length, openEvent).AddState("Close", length, closeEvents);
            return a.AddTransition("Closed", "Open", "IsOpen", true).AddTransition("Close", "Open", "IsOpen", true).AddTransition("Open", "Close", "IsOpen", false);
        }
    }
}
