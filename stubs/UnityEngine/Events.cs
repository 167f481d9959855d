// Stand-in for Unity's UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.SceneManagement.
// A UnityEvent holds persistent listeners (what a scene wires in the Inspector: a target object, a
// method name, an optional argument; copied and pointed at the clone by Instantiate) and runtime
// listeners (AddListener).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    public abstract class UnityEventBase
    {
        internal class Persistent { public Object target; public string method; public object argument; public bool hasArgument; public UnityEventCallState state = UnityEventCallState.RuntimeOnly; }
        internal List<Persistent> persistent = new List<Persistent>();
        protected readonly List<Delegate> runtime = new List<Delegate>();

        /// <summary>What a scene sets up in the Inspector: call target.method, with the argument if one
        /// is given (else the event's own argument, if any).</summary>
        public void AddPersistentListener(Object target, string method) { persistent.Add(new Persistent { target = target, method = method }); }
        public void AddPersistentListener(Object target, string method, object argument) { persistent.Add(new Persistent { target = target, method = method, argument = argument, hasArgument = true }); }

        public void SetPersistentListenerState(int index, UnityEventCallState state) { persistent[index].state = state; }
        public void RemoveAllListeners() { runtime.Clear(); }

        protected void InvokeAll(object[] args)
        {
            foreach (Persistent p in persistent.ToArray())
            {
                if (p.state == UnityEventCallState.Off || !p.target) continue;
                object value = p.hasArgument ? p.argument : args.FirstOrDefault();
                MethodInfo m = FindMethod(p.target.GetType(), p.method, value, p.hasArgument || args.Length > 0);
                if (m == null) { Debug.LogError("Persistent listener " + p.target.GetType().Name + "." + p.method + " not found"); continue; }
                Engine.Invoke(m, p.target, value);
            }
            foreach (Delegate d in runtime.ToArray()) d.DynamicInvoke(args);
        }

        static MethodInfo FindMethod(Type type, string name, object value, bool withArgument)
        {
            var all = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == name).ToArray();
            if (withArgument)
            {
                var one = all.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                if (one != null) return one;
            }
            return all.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => new Persistent
            {
                target = map.TryGetValue(p.target, out object t) ? (Object)t : p.target,
                method = p.method,
                argument = p.argument is Object o && map.TryGetValue(o, out object a) ? a : p.argument,
                hasArgument = p.hasArgument,
                state = p.state
            }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void RemoveListener(UnityAction call) { runtime.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// The event system passed in is dropped here; Unity keeps it on the event data.
    /// </summary>
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public bool dragging;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem last;
        /// <summary>
        /// With nothing set, this searches the scene for an EventSystem on first read and keeps it;
        /// in Unity, current is set when an EventSystem is enabled, and there is no search.
        /// </summary>
        public static EventSystem current { get { return last ? last : (last = Object.FindObjectOfType<EventSystem>()); } set { last = value; } }
        public int pixelDragThreshold = 10;
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// This only stores the object; Unity also sends deselect and select events to the old and
        /// new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return Engine.SceneIndex(name); } }
    }

    /// <summary>A load happens at the end of the frame it was asked in: everything but the objects kept
    /// with DontDestroyOnLoad is destroyed and the host's builder for the scene makes the new one.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.pendingLoads.Add((sceneName, null)); }
        /// <summary>
        /// The mode is ignored, so an additive load replaces the scene just as a single load does,
        /// and sceneLoaded always reports Single.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Progress is a fixed 0.9 from the start, where Unity's rises while the scene loads.
            var op = new AsyncOperation { progress = 0.9f, requestedFrame = Engine.frameCount };
            Engine.pendingLoads.Add((sceneName, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.SceneName(sceneBuildIndex)); }
        internal static void RaiseSceneLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
    }
}
