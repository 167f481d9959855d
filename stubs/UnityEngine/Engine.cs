// Stand-in for Unity's player loop. The host (or a test) drives it: Engine.Start sets the data
// folder, RegisterScene gives a builder per scene name, Run/Frames step simulated time in fixed
// frames. It calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy and
// OnApplicationPause by name, runs coroutines and Invoke, animators and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<(string scene, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
        static List<GameObject> building;

        /// <summary>Length of one simulated frame, in unscaled seconds.</summary>
        public static float step = 0.02f;
        public static int frameCount;
        public static float time, unscaledTime;
        internal static string activeScene = "";
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>A new run of the player on a data folder: the scene is emptied, time restarts and
        /// PlayerPrefs are read back from the folder.</summary>
        public static void Start(string dataFolder)
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); pendingLoads.Clear();
            frameCount = 0; time = unscaledTime = 0; Time.timeScale = 1f; activeScene = ""; Application.quitRequested = false;
            keysDown.Clear();
            AssetBundle.UnloadAllAssetBundles(true);
            Application.SetDataFolder(dataFolder);
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            builders[name] = builder;
        }
        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        internal static string SceneName(int index) { return sceneOrder[index]; }

        /// <summary>Loads a scene now, as the first scene of a run is loaded.</summary>
        public static void LoadScene(string name)
        {
            // Roots are destroyed before the name is checked. An unknown scene name therefore
            // still empties the scene, becomes the active scene and raises the loaded event after
            // the error. Unity logs that error and keeps the current scene.
            foreach (GameObject go in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToArray())
                DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            if (!builders.TryGetValue(name, out Action builder))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            else
            {
                building = new List<GameObject>();
                try { builder(); }
                finally
                {
                    List<GameObject> built = building;
                    building = null;
                    foreach (GameObject go in built.Where(g => g.transform.parent == null).ToArray())
                        WakeTree(go);
                }
            }
            SceneManagement.SceneManager.RaiseSceneLoaded(name);
        }

        /// <summary>Runs simulated frames for the given scaled-independent seconds.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-4));
            Frames(n);
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>What Unity sends when the app goes to the background or comes back.</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Sends a message to every script of every active object, as Unity does for its
        /// application events.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                MethodInfo m = FindMethod(mb.GetType(), message, value);
                if (m != null) Invoke(m, mb, value);
            }
        }

        static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += step;

            foreach (MonoBehaviour mb in Behaviours().Where(b => b.isActiveAndEnabled && !b.started).ToArray())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            // No FixedUpdate is called and no physics step runs in a frame, unlike Unity's loop.
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");

            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || time < inv.at) continue;
                invokes.Remove(inv);
                if (inv.mb.destroyed) continue;
                MethodInfo m = FindMethod(inv.mb.GetType(), inv.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.method + " couldn't be called.");
                else Invoke(m, inv.mb, null);
            }

            ResumeCoroutines(false);

            foreach (Animator a in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToArray())
                if (a.enabled && !a.destroyed && a.gameObject.activeInHierarchy) a.Tick(Time.deltaTime);

            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");

            ResumeCoroutines(true);

            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            objects.RemoveAll(g => g.destroyed);

            foreach (var load in pendingLoads.ToArray())
            {
                if (load.op != null && (!load.op.allowSceneActivation || load.op.requestedFrame >= frameCount)) continue;
                pendingLoads.Remove(load);
                LoadScene(load.scene);
                if (load.op != null) { load.op.progress = 1f; load.op.isDone = true; }
                break;
            }
            keysDown.Clear();
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed && b.awoken);
        }

        internal static void ComponentAdded(Component c)
        {
            if (building != null || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb) WakeOne(mb);
        }

        /// <summary>Awake order of a loaded scene: children before their parent, root objects in the
        /// order they were made.</summary>
        static void WakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
            Wake(go);
        }

        static void Wake(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                if (!mb.awoken) WakeOne(mb);
            }
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
            // Unity sends OnApplicationPause(false) to each script as it starts, just after Awake.
            MethodInfo pause = mb.destroyed ? null : FindMethod(mb.GetType(), "OnApplicationPause", false);
            if (pause != null) Invoke(pause, mb, false);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building != null && active) return;
            var all = new List<GameObject>();
            CollectActiveChange(go, all);
            foreach (GameObject g in all)
            {
                if (g.destroyed) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Animator an) { if (active) an.ResetToDefault(); continue; }
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active)
                    {
                        if (!g.activeInHierarchy) break;
                        if (!mb.awoken) WakeOne(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        if (!mb.awoken) continue;
                        StopCoroutines(mb, x => true);
                        if (mb.enabled) Call(mb, "OnDisable");
                    }
                }
            }
        }

        static void CollectActiveChange(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.selfActive) CollectActiveChange(child.gameObject, all);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            // Only awoken is checked here, not whether the object is active. Toggling enabled on a
            // woken script whose object is now inactive still calls OnEnable or OnDisable, where
            // Unity calls neither.
            if (b is MonoBehaviour mb && mb.awoken) Call(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (immediate) DestroyNow(obj); else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (active && mb.enabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy && building == null)
                foreach (GameObject g in copy.GetComponentsInChildren<Transform>(false).Select(t => t.gameObject).ToArray()) Wake(g);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.selfActive = source.selfActive;
            map[source] = copy;
            RectTransform st = (RectTransform)source.transform, ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition; ct.localScale = st.localScale; ct.localRotation = st.localRotation;
            ct.anchorMin = st.anchorMin; ct.anchorMax = st.anchorMax; ct.pivot = st.pivot; ct.sizeDelta = st.sizeDelta;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(ct, false);
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase ev) return ev.CloneFor(map);
            Type t = value.GetType();
            // Every field of a [Serializable] class is deep-copied here, including private ones
            // without [SerializeField]. Unity's clone copies only the public and [SerializeField]
            // fields of such a class.
            if (!t.IsValueType && t != typeof(string) && (t.Attributes & TypeAttributes.Serializable) != 0 && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            // Any other reference-type value, such as a Dictionary or an object of a class without
            // [Serializable], is shared with the original. Unity does not serialize these, so its
            // copy keeps what the field's initializer gives.
            return value;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && value == null) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) best = best ?? m;
                    if (ps.Length == 0) best = best ?? m;
                }
                if (best != null) return best;
            }
            return best;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!lifecycle.TryGetValue(key, out MethodInfo m))
                lifecycle[key] = m = FindMethod(mb.GetType(), message, null);
            if (m == null) return;
            Invoke(m, mb, null);
        }

        /// <summary>Calls a script method as the engine does: an exception is logged, not thrown.</summary>
        internal static void Invoke(MethodInfo m, object target, object value)
        {
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed) { coroutines.Remove(co); co.done = true; continue; }
                object w = co.waitingFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && co.resumeFrame <= frameCount;
                else if (endOfFrame) ready = false;
                else if (w == null) ready = co.resumeFrame <= frameCount;
                else if (w is WaitForSeconds) ready = time >= co.resumeAt;
                else if (w is WaitForSecondsRealtime) ready = unscaledTime >= co.resumeAt;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else if (w is Coroutine other) ready = other.done;
                else ready = co.resumeFrame <= frameCount;
                if (ready) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.resumeFrame = frameCount + 1;
                if (y is WaitForEndOfFrame) co.resumeFrame = frameCount;
                if (y is WaitForSeconds ws) co.resumeAt = time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) co.resumeAt = unscaledTime + wr.seconds;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, time + delay)); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.mb == (object)mb && i.method == method); }
    }
}
