using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// One builder per scene the scripts load. Each creates only the objects, components, tags,
    /// serialized fields, button listeners and animation events that the scripts look up or the
    /// scene would hold, with no art.
    /// Awake order (the engine stand-in's): children before their parent, root objects in the order
    /// a builder makes them; a scene's "Aplikacija" object is made before its "Canvas", so the book
    /// is loaded before the menus ask for it, and the menus wake before the Canvas shows one.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Build settings: "Start" is index 0, as Unity loads it first.</summary>
        public static void RegisterAll()
        {
            Engine.RegisterScene("Start", BuildStart);
            Engine.RegisterScene("MainMenu", BuildMainMenu);
            Engine.RegisterScene("Loading", BuildLoading);
            Engine.RegisterScene("EndMenu", BuildEndMenu);
            Engine.RegisterScene("scene_test", BuildTest);
            foreach (string scene in Book().Descendants("scene").Select(s => (string)s.Attribute("name")))
                Engine.RegisterScene(scene, BuildStory);
        }

        static XElement book;

        /// <summary>The shipped story book (XML/StoryBook), read once.</summary>
        static XElement Book()
        {
            return book ?? (book = XElement.Parse(Resources.Load<TextAsset>("XML/StoryBook").text));
        }

        /// <summary>"Canvas" of a scene that ScenaControler runs: Canvas, MenuManager, ScenaControler
        /// with the Backgrounds asset, and the scene's AudioSource and EventSystem.</summary>
        static GameObject SceneCanvas(out MenuManager menus, out ScenaControler scena)
        {
            GameObject canvas = Host.Make("Canvas");
            canvas.AddComponent<Canvas>();
            menus = canvas.AddComponent<MenuManager>();
            scena = canvas.AddComponent<ScenaControler>();
            scena.backgrounds = StoryBackgrounds();
            canvas.AddComponent<AudioSource>();
            EventSystem();
            return canvas;
        }

        /// <summary>"EventSystem" of a scene that takes input, its drag threshold set by EventTest.</summary>
        static void EventSystem()
        {
            Host.Make("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>().gameObject.AddComponent<EventTest>();
        }
    }
}
