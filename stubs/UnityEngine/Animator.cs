// A stand-in for the Unity engine's Animator: parameters, a small controller model (layers, states, transitions,
// Animation Events) that scene setups and prefabs fill, and its per-frame update.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    /// <summary>A controller built in code: layers of states with transitions and events.</summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        public List<AnimatorLayer> layers = new List<AnimatorLayer>();

        public AnimatorController(string name) { this.name = name; }

        /// <summary>Adds a state to a layer (layers are created as needed); the first state of a layer is its default.</summary>
        public AnimatorStateDef State(string name, float length = 1f, bool loop = true, int layer = 0)
        {
            var s = new AnimatorStateDef(name, length, loop);
            Layer(layer).states.Add(s);
            return s;
        }

        /// <summary>The layer's "any state": its transitions are checked from every state.</summary>
        public AnimatorStateDef AnyState(int layer = 0) { return Layer(layer).anyState; }

        AnimatorLayer Layer(int index)
        {
            while (layers.Count <= index) layers.Add(new AnimatorLayer(layers.Count == 0 ? "Base Layer" : "Layer " + layers.Count));
            return layers[index];
        }
    }

    public class AnimatorLayer
    {
        public string name;
        public List<AnimatorStateDef> states = new List<AnimatorStateDef>();
        public readonly AnimatorStateDef anyState = new AnimatorStateDef("Any State", 0f, false);
        public AnimatorLayer(string name) { this.name = name; }
        public AnimatorStateDef Find(string stateName) { return states.FirstOrDefault(s => s.name == stateName); }
    }

    public class AnimatorTransitionDef
    {
        public string target, trigger, intParam;
        public int intValue;
        public bool exitTime;
        public float duration;
    }

    public class AnimatorEventDef
    {
        public string function;
        public float normalizedTime;
        public object argument;
    }

    public class AnimatorStateDef
    {
        public string name;
        public float length;
        public bool loop;
        public List<AnimatorTransitionDef> transitions = new List<AnimatorTransitionDef>();
        public List<AnimatorEventDef> events = new List<AnimatorEventDef>();
        public Vector3? localPosition;

        public AnimatorStateDef(string name, float length, bool loop) { this.name = name; this.length = length; this.loop = loop; }

        /// <summary>Transition taken when the trigger is set (the trigger is consumed).</summary>
        public AnimatorStateDef On(string trigger, string target) { return Add(new AnimatorTransitionDef { trigger = trigger, target = target }); }
        /// <summary>Transition taken when the int parameter equals value (and the trigger, if given, is set).</summary>
        public AnimatorStateDef OnInt(string param, int value, string target, string trigger = null) { return Add(new AnimatorTransitionDef { intParam = param, intValue = value, trigger = trigger, target = target }); }
        /// <summary>Transition taken when the state's length has elapsed (exit time).</summary>
        public AnimatorStateDef Then(string target) { return Add(new AnimatorTransitionDef { exitTime = true, target = target }); }
        /// <summary>Animation Event: calls the method on the object's scripts when normalized time passes the point.</summary>
        public AnimatorStateDef Event(string function, float normalizedTime = 1f, object argument = null)
        {
            events.Add(new AnimatorEventDef { function = function, normalizedTime = normalizedTime, argument = argument });
            return this;
        }
        /// <summary>Gives the last transition added a blend duration in seconds.</summary>
        public AnimatorStateDef Duration(float seconds)
        {
            if (transitions.Count == 0) throw new InvalidOperationException("Duration: state '" + name + "' has no transition yet.");
            transitions[transitions.Count - 1].duration = seconds;
            return this;
        }
        /// <summary>The clip's position curve in plain form: the object's local position while the state plays.</summary>
        public AnimatorStateDef Position(Vector3 localPosition) { this.localPosition = localPosition; return this; }
        AnimatorStateDef Add(AnimatorTransitionDef t) { transitions.Add(t); return this; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName, layerName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int nameHash { get { return stateName == null ? 0 : Animator.StringToHash(stateName); } }
        public bool IsName(string name) { return stateName != null && (name == stateName || name == layerName + "." + stateName); }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();

        RuntimeAnimatorController controller;
        Runtime rt;

        public Animator() { all.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { if (!ReferenceEquals(controller, value)) { controller = value; if (rt != null && rt.owner == this) rt.layers = null; } }
        }

        List<AnimatorLayer> Layers { get { return (controller as AnimatorController)?.layers; } }
        public int layerCount { get { return Math.Max(1, Layers?.Count ?? 0); } }

        public void SetTrigger(string name) { R.triggers.Add(name); }
        public void ResetTrigger(string name) { R.triggers.Remove(name); }
        public void SetInteger(string name, int value) { R.ints[name] = value; }
        public int GetInteger(string name) { return R.ints.TryGetValue(name, out int v) ? v : 0; }

        public bool IsInTransition(int layer) { LayerRun l = Layer(layer); return l != null && l.next != null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            LayerRun l = Layer(layer);
            if (l == null || l.state == null) return default(AnimatorStateInfo);
            return new AnimatorStateInfo { stateName = l.state.name, layerName = Layers[layer].name, length = l.state.length, normalizedTime = Normalized(l.state, l.time) };
        }

        /// <summary>Layer 0's current state name (null without a controller).</summary>
        public string currentStateName { get { return CurrentStateName(0); } }
        /// <summary>The layer's current state name (null without a controller or state).</summary>
        public string CurrentStateName(int layer) { return Layer(layer)?.state?.name; }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        #region [ Runtime ]
        // Runtime state lives in an object that names its owner: Instantiate copies the reference, and the copy,
        // seeing another owner, starts fresh (default states, no parameters), as a new Animator does in Unity.
        class Runtime
        {
            public Animator owner;
            public HashSet<string> triggers = new HashSet<string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public LayerRun[] layers;
            public bool asleep;
            public Vector3? rest;
        }

        class LayerRun
        {
            public AnimatorStateDef state, next;
            public float time, nextTime, transitionLeft;
            public bool fresh = true, nextFresh;
        }

        bool Active { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }

        // Unity resets an Animator (state and parameters) when it is disabled or its object deactivated.
        Runtime R
        {
            get
            {
                if (rt == null || rt.owner != this || (rt.asleep && Active)) rt = new Runtime { owner = this };
                return rt;
            }
        }

        LayerRun Layer(int layer)
        {
            List<AnimatorLayer> defs = Layers;
            if (defs == null || layer < 0 || layer >= defs.Count) return null;
            Runtime r = R;
            if (r.layers == null || r.layers.Length != defs.Count)
                r.layers = defs.Select(d => new LayerRun { state = d.states.FirstOrDefault() }).ToArray();
            return r.layers[layer];
        }

        const float Eps = 0.0001f; // simulated time adds up in float steps: a point reached within this counts as passed

        static float Normalized(AnimatorStateDef s, float time) { return s.length > 0f ? time / s.length : (time > 0f ? 1f : 0f); }

        internal static void UpdateAll(float dt)
        {
            foreach (var a in all.ToList())
            {
                if (a.destroyed) { all.Remove(a); continue; }
                if (!a.Active) { if (a.rt != null && a.rt.owner == a) a.rt.asleep = true; continue; }
                if (a.Layers != null) a.Tick(dt);
            }
        }

        void Tick(float dt)
        {
            var consumed = new HashSet<string>();
            for (int i = 0; i < Layers.Count; i++)
            {
                LayerRun l = Layer(i);
                if (l.state == null) continue;
                if (l.next != null)
                {
                    Advance(l.state, ref l.time, ref l.fresh, dt);
                    Advance(l.next, ref l.nextTime, ref l.nextFresh, dt);
                    if (rt == null || rt.owner != this || !Active) return;
                    l.transitionLeft -= dt;
                    if (l.transitionLeft <= 0.00001f) { l.state = l.next; l.time = l.nextTime; l.fresh = l.nextFresh; l.next = null; }
                    continue;
                }
                Advance(l.state, ref l.time, ref l.fresh, dt);
                if (rt == null || rt.owner != this || !Active) return;
                AnimatorTransitionDef t = Pick(Layers[i].anyState, l, true) ?? Pick(l.state, l, false);
                if (t == null) continue;
                AnimatorStateDef target = Layers[i].Find(t.target);
                if (target == null) { Debug.LogError("Animator: state '" + t.target + "' not found in layer '" + Layers[i].name + "' of " + controller.name); continue; }
                if (t.trigger != null) consumed.Add(t.trigger);
                if (t.duration > 0f) { l.next = target; l.nextTime = 0f; l.nextFresh = true; l.transitionLeft = t.duration; Advance(target, ref l.nextTime, ref l.nextFresh, 0f); }
                else { l.state = target; l.time = 0f; l.fresh = true; Advance(target, ref l.time, ref l.fresh, 0f); }
            }
            if (rt == null || rt.owner != this || rt.layers == null) return;
            rt.triggers.ExceptWith(consumed);
            // Write Defaults: a state with a position moves the object there, a state without puts back where it was.
            AnimatorStateDef posed = rt.layers.Select(l => l.next ?? l.state).LastOrDefault(s => s != null && s.localPosition != null);
            if (posed != null) { if (rt.rest == null) rt.rest = transform.localPosition; transform.localPosition = posed.localPosition.Value; }
            else if (rt.rest != null) { transform.localPosition = rt.rest.Value; rt.rest = null; }
        }

        // Any-state transitions first, then the state's own conditional ones, then exit time once its length has passed.
        AnimatorTransitionDef Pick(AnimatorStateDef from, LayerRun l, bool any)
        {
            Runtime r = R;
            foreach (var t in from.transitions)
            {
                if (t.exitTime) continue;
                if (t.trigger != null && !r.triggers.Contains(t.trigger)) continue;
                if (t.intParam != null && GetInteger(t.intParam) != t.intValue) continue;
                // An any-state transition without a trigger does not keep restarting the state it leads to.
                if (any && t.trigger == null && t.target == l.state.name) continue;
                return t;
            }
            if (any || Normalized(from, l.time) < 1f - Eps) return null;
            return from.transitions.FirstOrDefault(t => t.exitTime);
        }

        // Advances a state's time and fires the Animation Events whose point was passed (each loop for a looping state).
        void Advance(AnimatorStateDef s, ref float time, ref bool fresh, float dt)
        {
            float from = Normalized(s, time);
            time += dt;
            float to = Normalized(s, time);
            bool first = fresh;
            fresh = false;
            if (s.events.Count == 0) return;
            int lastCycle = s.loop && s.length > 0f ? (int)Math.Floor(to + Eps) : 0;
            for (int cycle = s.loop && s.length > 0f ? (int)Math.Floor(from) : 0; cycle <= lastCycle; cycle++)
                foreach (var e in s.events.ToList())
                {
                    float at = cycle + e.normalizedTime;
                    if ((at > from + Eps || (first && cycle == 0 && at >= from)) && at <= to + Eps) Fire(e);
                }
        }

        void Fire(AnimatorEventDef e)
        {
            bool received = false;
            foreach (var c in gameObject.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m1 = Player.FindMethod(mb.GetType(), e.function, 1);
                if (m1 != null)
                {
                    Type pt = m1.GetParameters()[0].ParameterType;
                    object arg = e.argument ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null);
                    if (arg != null && !pt.IsInstanceOfType(arg))
                        arg = pt.IsEnum ? Enum.Parse(pt, arg.ToString(), true) : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
                    received = true;
                    Player.Send(mb, e.function, new object[] { arg });
                }
                else if (Player.FindMethod(mb.GetType(), e.function, 0) != null) { received = true; Player.Send(mb, e.function); }
            }
            if (!received) Debug.LogError("'" + name + "' AnimationEvent '" + e.function + "' has no receiver!");
        }
        #endregion
    }
}
