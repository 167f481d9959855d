using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: starts a run of the player on a data folder, builds scene objects the
    /// way the scenes would hold them, and delivers clicks.
    /// </summary>
    public static class Host
    {
        /// <summary>A new start of the app, as a new process: the game's statics are set back to
        /// their first values, the engine restarts on the data folder and loads "Start".</summary>
        public static void NewRun(string dataFolder)
        {
            ResetGameStatics();
            AndroidJavaObject.calls.Clear();
            Application.openedUrls.Clear();
            Engine.Start(dataFolder);
            Scenes.RegisterAll();
            Engine.LoadScene("Start");
        }

        static Dictionary<FieldInfo, object> firstValues;

        /// <summary>Sets every static field of the game's own classes back to its first value. The
        /// first call takes those values, so it must come before the game runs (every test and run
        /// starts with it).</summary>
        public static void ResetGameStatics()
        {
            if (firstValues == null)
            {
                firstValues = new Dictionary<FieldInfo, object>();
                foreach (Type type in typeof(GlobalVariables).Assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition) continue;
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = Copy(f.GetValue(null));
                }
                return;
            }
            foreach (var pair in firstValues) pair.Key.SetValue(null, Copy(pair.Value));
        }

        static object Copy(object value)
        {
            if (value is System.Collections.IList || value is System.Collections.IDictionary)
                return value.GetType().IsArray ? ((Array)value).Clone() : Activator.CreateInstance(value.GetType(), value);
            return value;
        }

        // ---- building scene objects ----

        public static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "", bool active = true)
        {
            Text t = Make(name, parent, active).AddComponent<Text>();
            t.text = text;
            t.fontSize = 30;
            ((RectTransform)t.transform).sizeDelta = new Vector2(600, 200);
            return t;
        }

        /// <summary>A button whose click calls target.method (with the argument, if any), as wired in
        /// the Inspector. A null target makes a button with no listener.</summary>
        public static Button MakeButton(string name, Transform parent, UnityEngine.Object target = null, string method = null, object argument = null, bool active = true)
        {
            GameObject go = Make(name, parent, active);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (target != null) Wire(b, target, method, argument);
            return b;
        }

        public static void Wire(Button b, UnityEngine.Object target, string method, object argument = null)
        {
            if (argument == null) b.onClick.AddPersistentListener(target, method);
            else b.onClick.AddPersistentListener(target, method, argument);
        }

        /// <summary>An animator with the "IsOpen" open/close controller the menus use: entry state
        /// Closed, Open while IsOpen is on, Close when it goes off (its clip's events sent at the end).</summary>
        public static Animator OpenClose(GameObject go, float length = 0.3f, params string[] closeEvents)
        {
            Animator a = go.AddComponent<Animator>();
            a.AddState("Closed", 0f).AddState("Open", length).AddState("Close", length, closeEvents);
            a.AddTransition("Closed", "Open", "IsOpen", true).AddTransition("Close", "Open", "IsOpen", true);
            a.AddTransition("Open", "Close", "IsOpen", false);
            return a;
        }

        /// <summary>A menu panel: Menu, its Animator, CanvasGroup.</summary>
        public static GameObject Menu(string name, Transform parent, bool active = true)
        {
            GameObject go = Make(name, parent, active);
            OpenClose(go, 0.3f, "ResetObject");
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Menu>();
            return go;
        }

        // ---- the player's input ----

        /// <summary>Clicks the active, interactable Button at a path ("Canvas/MainMenu/ButtonPlay"; "PATH#n"
        /// is the n-th active object at that path, from 0, for items of the same name) and runs one
        /// frame. Returns false when there is no such button.</summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            Button b = go == null ? null : go.GetComponent<Button>();
            if (b == null || !b.interactable || !b.enabled) { Debug.LogWarning("No button to click at " + path); return false; }
            b.onClick.Invoke();
            Engine.Frames(1);
            return true;
        }

        /// <summary>Taps the InputField at a path, focusing it, and types text into it, as the player does.</summary>
        public static bool Type(string path, string text)
        {
            GameObject go = Find(path);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null) { Debug.LogWarning("No input field at " + path); return false; }
            field.ActivateInputField();
            field.text = text;
            Engine.Frames(1);
            return true;
        }

        static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash < 0) return GameObject.Find(path);
            string p = path.Substring(0, hash);
            return Engine.AllObjects().Where(g => g.activeInHierarchy && PathOf(g.transform) == p)
                .ElementAtOrDefault(int.TryParse(path.Substring(hash + 1), out int n) ? n : -1);
        }

        public static void Back() { Engine.PressKey(KeyCode.Escape); Engine.Frames(1); }

        /// <summary>Presses keys together for one frame, as "Tab" or "LeftShift+Tab".</summary>
        public static void Key(string keys)
        {
            foreach (string key in keys.Split('+'))
                if (Enum.TryParse(key, true, out KeyCode code)) Engine.PressKey(code); else Debug.LogWarning("No key " + key);
            Engine.Frames(1);
        }

        /// <summary>What the device's Android side sends the game (UnitySendMessage), each message to
        /// the object that receives it; nothing else can be sent this way.</summary>
        public static readonly Dictionary<string, string> nativeMessages = new Dictionary<string, string>
        {
            { "AdsFailedToLoad", "Starter" }, { "RewardPlayer", "GeneralSettings" }, { "QuitApplication", "GeneralSettings" }
        };

        /// <summary>Sends a device message as UnitySendMessage does and runs one frame. Returns false,
        /// sending nothing, for a message the device does not send.</summary>
        public static bool Native(string method, string argument = "")
        {
            if (!nativeMessages.TryGetValue(method, out string name)) return false;
            GameObject receiver = GameObject.Find(name);
            if (receiver == null) Debug.LogWarning("SendMessage: object " + name + " not found!");
            else receiver.SendMessage(method, argument);
            Engine.Frames(1);
            return true;
        }

        public static void Pause()
        {
            Engine.ApplicationPause(true);
            Engine.Frames(1);
            Engine.ApplicationPause(false);
        }

        /// <summary>The active Text components on screen, with the text meshes and GUI texts, as "path: text".</summary>
        public static List<string> ScreenTexts()
        {
            var shown = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
            return shown.SelectMany(g => g.GetComponents<Text>()).Where(t => t.enabled).Select(t => (t.transform, t.text))
                .Concat(shown.SelectMany(g => g.GetComponents<TextMesh>()).Select(t => (t.transform, t.text)))
                .Concat(shown.SelectMany(g => g.GetComponents<GUIText>()).Where(t => t.enabled).Select(t => (t.transform, t.text)))
                .Where(t => !string.IsNullOrEmpty(t.text)).Select(t => PathOf(t.transform) + ": " + t.text).ToList();
        }

        /// <summary>What else is seen and heard, as "path: ...": the sprite each visible Image,
        /// SpriteRenderer and SpriteMeshInstance shows, the AudioSources playing and the focused input field.</summary>
        public static List<string> ScreenLooks()
        {
            var shown = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
            return shown.SelectMany(g => g.GetComponents<Image>()).Where(i => i.enabled && i.sprite != null).Select(i => (i.transform, i.sprite.name))
                .Concat(shown.SelectMany(g => g.GetComponents<SpriteRenderer>()).Where(r => r.enabled && r.sprite != null).Select(r => (r.transform, r.sprite.name)))
                .Concat(shown.SelectMany(g => g.GetComponents<Anima2D.SpriteMeshInstance>()).Where(m => m.enabled && m.spriteMesh != null)
                    .Select(m => (m.transform, m.spriteMesh.sprite != null ? m.spriteMesh.sprite.name : m.spriteMesh.name)))
                .Select(p => PathOf(p.Item1) + ": sprite " + p.Item2)
                .Concat(shown.SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying).Select(a => PathOf(a.transform) + ": playing, start " + a.starts))
                .Concat(shown.SelectMany(g => g.GetComponents<InputField>()).Where(f => f.isFocused).Select(f => PathOf(f.transform) + ": focused")).ToList();
        }

        public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
    }
}
