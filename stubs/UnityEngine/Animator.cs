// Stand-in for Unity's Animator. The host gives each animator what its controller asset would:
// layers, states with a clip length and the animation events sent when the clip ends, and
// transitions on bool, int and trigger parameters. The player loop advances it every frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time, clipLength;
        public bool IsName(string name) { return stateName == name; }
        public float normalizedTime { get { return clipLength <= 0 ? 1f : time / clipLength; } }
        public float length { get { return clipLength; } }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        class State { public string name; public float length; public bool loop; public (string method, object arg)[] events; }
        class Transition { public string from, to, param; public object value; }

        readonly List<State> states = new List<State>();
        readonly List<Transition> transitions = new List<Transition>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<string> layers = new List<string> { "Base Layer" };
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        State current;
        float stateTime;
        bool eventsSent;

        public float speed = 1f;

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char c in name) h = unchecked(h * 31 + c);
            hashNames[h] = name;
            return h;
        }
        static string Name(int hash) { return hashNames.TryGetValue(hash, out string n) ? n : hash.ToString(); }

        // ---- what the controller asset holds (set by the host) ----

        /// <summary>Adds a state; the first one added is the entry state. An event is "Method" or
        /// "Method:argument" (an int, a float or a string), sent when the clip ends.</summary>
        public Animator AddState(string name, float length, params string[] events)
        {
            var s = new State { name = name, length = length, events = events.Select(ParseEvent).ToArray() };
            states.Add(s);
            if (current == null) { current = s; stateTime = 0; eventsSent = false; }
            return this;
        }
        public Animator AddLoopState(string name, float length) { AddState(name, length); states.Last().loop = true; return this; }
        static (string, object) ParseEvent(string e)
        {
            int colon = e.IndexOf(':');
            if (colon < 0) return (e, null);
            string arg = e.Substring(colon + 1);
            object value = int.TryParse(arg, out int i) ? i : float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? (object)f : arg;
            return (e.Substring(0, colon), value);
        }

        /// <summary>A transition taken when the parameter holds the value (a bool or an int), or when
        /// the trigger is set (value null). from null means any state.</summary>
        public Animator AddTransition(string from, string to, string parameter, object value)
        {
            transitions.Add(new Transition { from = from, to = to, param = parameter, value = value });
            return this;
        }
        public Animator AddLayer(string name) { layers.Add(name); return this; }

        // ---- what the scripts call ----

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetBool(int id, bool value) { SetBool(Name(id), value); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public bool GetBool(int id) { return GetBool(Name(id)); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetInteger(int id, int value) { SetInteger(Name(id), value); }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public int GetInteger(int id) { return GetInteger(Name(id)); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Name(id), value); }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetTrigger(string name) { parameters[name] = Trigger.Set; }
        public void SetTrigger(int id) { SetTrigger(Name(id)); }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger(Name(id)); }
        public bool IsTriggerSet(string name) { return parameters.TryGetValue(name, out object v) && v is Trigger; }
        enum Trigger { Set }

        public int GetLayerIndex(string layerName) { return layers.IndexOf(layerName); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : layerWeights.TryGetValue(layerIndex, out float w) ? w : 0f; }

        public void Play(string stateName) { Play(stateName, 0, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// The layer argument is ignored. This stub has one state machine that plays the same
        /// states for every layer, while Unity plays the state on the layer given.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            State s = states.FirstOrDefault(x => x.name == stateName);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            Enter(s);
            stateTime = normalizedTime * s.length;
        }

        /// <summary>
        /// layerIndex is ignored, and the one current state is returned for any layer. Unity
        /// returns the state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = current?.name, time = stateTime, clipLength = current?.length ?? 0 };
        }

        // ---- the player loop ----

        internal void ResetToDefault()
        {
            parameters.Clear();
            layerWeights.Clear();
            if (states.Count > 0) Enter(states[0]);
        }

        void Enter(State s) { current = s; stateTime = 0; eventsSent = false; }

        internal void Tick(float dt)
        {
            if (current == null) return;
            // A transition whose condition holds switches state at once, with no blend time and no
            // exit time, and at most one is taken per Tick, in the order they were added. Unity's
            // transitions can blend over a duration and wait for an exit time.
            foreach (Transition t in transitions)
            {
                if (t.from != null && t.from != current.name) continue;
                if (t.from == null && t.to == current.name) continue;
                if (!Holds(t)) continue;
                if (t.value == null) parameters.Remove(t.param);
                Enter(states.First(s => s.name == t.to));
                break;
            }
            stateTime += dt * speed;
            if (!eventsSent && stateTime >= current.length)
            {
                eventsSent = true;
                State sending = current;
                foreach (var e in sending.events)
                    gameObject.SendMessage(e.method, e.arg, SendMessageOptions.DontRequireReceiver);
                if (sending.loop && current == sending) { stateTime = 0; eventsSent = false; }
            }
        }

        bool Holds(Transition t)
        {
            parameters.TryGetValue(t.param, out object v);
            if (t.value == null) return v is Trigger;
            if (t.value is bool b) return (v is bool vb && vb) == b;
            if (t.value is int i) return (v is int vi ? vi : 0) == i;
            // A float value never holds here, so a transition set on a float parameter is never
            // taken. Unity's controllers can compare float parameters.
            return false;
        }
    }
}
