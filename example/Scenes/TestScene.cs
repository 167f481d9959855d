using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"scene_test", the look tester opened from the test panel: ScriptForTesting on "Tester"
        /// with two characters, the player and Steven (the first shown), each a root with an Animator
        /// holding the story actor's Rig, dressed as the player, whose child 1 holds the part slots
        /// with "Hat" and "HatBack"; under "Canvas" one button per value of each of its calls, named
        /// by the value ("Canvas/Clothes/Elegant", "Canvas/Character/1"), and Talk and PodCharacter.</summary>
        static void BuildTest()
        {
            ScriptForTesting tester = Host.Make("Tester").AddComponent<ScriptForTesting>();
            tester.characters = new[] { "Me", "Steven" }.Select((name, i) =>
            {
                GameObject root = Host.Make("Actor_" + name, null, i == 0);
                root.AddComponent<Animator>();
                ActorControl control = Rig(root.transform, name);
                Host.Make("Bones", control.transform);
                Dress(control, control.transform);
                Host.Make("HatBack", control.transform.Find("Sprites"));
                return root;
            }).ToArray();

            Transform canvas = Host.Make("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            EventSystem();
            Host.MakeButton("Talk", canvas, tester, "Talk");
            Host.MakeButton("PodCharacter", canvas, tester, "PodCharacter", "");
            Transform characters = Host.Make("Character", canvas).transform;
            for (int i = 0; i < tester.characters.Length; i++) Host.MakeButton(i.ToString(), characters, tester, "ChangeCharacter", i);
            foreach (var (group, method, values) in new[]
            {
                ("Clothes", "ChangeClothes", "Casual Elegant Sport Hipster Romantic Witch Princess Catwoman Rock Preppy Fifties Chic GirlNextDoor Waitress Tomboy Sophisticated Bikini Graduation1 Graduation2 Graduation3"),
                ("Hair", "ChangeHair", "Straight Ponytail Curls Bun DoubleBun Witch Princess Catwoman Braid SideBob WavyBob Dream"),
                ("MakeUp", "ChangeMakeUp", "NoMakeUp Style1 Style2 Style3 Style4 Style5 Style6 Style7 Witch Princess Catwoman"),
                ("Costume", "ChangeCostume", "Witch Princess Catwoman"),
                ("Emotion", "ChangeEmotion", "Neutral Joy ExtremeJoy Anger ExtremeAnger Sadness ExtremeSadness Startled Surprise Sarcastic")
            })
            {
                Transform row = Host.Make(group, canvas).transform;
                foreach (string value in values.Split(' ')) Host.MakeButton(value, row, tester, method, value);
            }
        }
    }
}
