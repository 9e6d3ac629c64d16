// Stand-in for Unity's animation: an Animator that plays a controller the host supplies (layers,
// states with lengths, transitions on triggers, bools and exit time, animation events), and the
// legacy Animation component with named clips. Nothing is posed except a bone a state turns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1;
        public float time;
    }

    public class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> states;
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] public string playing;

        Dictionary<string, AnimationState> States =>
            states ??= clips.ToDictionary(c => c.name, c => new AnimationState { name = c.name, length = c.length });
        public AnimationState this[string name] => States.TryGetValue(name, out var s) ? s : null;
        public bool Play(string name)
        {
            if (this[name] == null) return false;
            // Play only records the clip name; no time passes on the state and nothing is sampled,
            // unlike Unity, where Play starts the clip and animates the object.
            playing = name;
            return true;
        }
    }

    /// <summary>A state of a controller layer: how long it lasts, its events, and a bone it turns.</summary>
    public class AnimatorState
    {
        public string name;
        public float length = 1;
        public bool loop;
        public string speedParameter;
        public List<(float time, string function)> events = new List<(float, string)>();
        public string bone;
        public float boneFrom, boneTo;
    }

    /// <summary>A move between states; from null means from any state.</summary>
    public class AnimatorTransition
    {
        public string from, to;
        public string trigger;
        public string boolName;
        public bool boolValue = true;
        public bool atEnd;
    }

    public class AnimatorLayer
    {
        public string name;
        public float weight;
        public string defaultState;
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorLayer> layers = new List<AnimatorLayer>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
    }

    public struct AnimatorStateInfo
    {
        internal string stateName, layerName;
        public float normalizedTime;
        public float length;
        public bool IsName(string name) => name == stateName || name == layerName + "." + stateName;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] AnimatorState[] current;
        [NonSerialized] float[] time;
        [NonSerialized] float[] weights;
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<Transform, Quaternion> rest = new Dictionary<Transform, Quaternion>();

        List<AnimatorLayer> Layers => runtimeAnimatorController?.layers ?? new List<AnimatorLayer>();

        void Init()
        {
            if (current != null) return;
            var layers = Layers;
            current = layers.Select(l => l.states.FirstOrDefault(s => s.name == l.defaultState) ?? l.states.FirstOrDefault()).ToArray();
            time = new float[layers.Count];
            weights = layers.Select(l => l.weight).ToArray();
            if (runtimeAnimatorController != null)
                foreach (var kv in runtimeAnimatorController.floats) floats[kv.Key] = kv.Value;
        }

        public int layerCount => Layers.Count;
        public void SetLayerWeight(int layer, float weight) { Init(); weights[layer] = weight; }
        public float GetLayerWeight(int layer) { Init(); return weights[layer]; }
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// An unknown name gives false silently; Unity also logs a warning that the parameter does
        /// not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetFloat(string name, float value) { Init(); floats[name] = value; }
        public float GetFloat(string name) { Init(); return floats.TryGetValue(name, out var f) ? f : 0; }
        // A trigger stays set until a transition uses it.
        public void SetTrigger(string name) => triggers.Add(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Init();
            var s = layer < current.Length ? current[layer] : null;
            // A looping state's time is wrapped back into its length in Tick, so normalizedTime
            // stays below 1 here; in Unity it keeps rising, its whole part counting the loops
            // played.
            return s == null ? default : new AnimatorStateInfo
            {
                stateName = s.name, layerName = Layers[layer].name, length = s.length,
                normalizedTime = time[layer] / Math.Max(1e-6f, s.length)
            };
        }

        [NonSerialized] readonly HashSet<string> used = new HashSet<string>();

        // One frame: each layer moves on in time, fires the events it passed, and takes the first
        // transition whose condition holds. Every layer sees a trigger set before the frame; the
        // ones used are cleared after. The base layer's events always fire.
        internal void Tick()
        {
            Init();
            var layers = Layers;
            if (layers.Count == 0) return;
            used.Clear();
            for (int i = 0; i < layers.Count; i++)
            {
                var s = current[i];
                if (s == null) continue;
                float speed = s.speedParameter != null ? GetFloat(s.speedParameter) : 1;
                float before = time[i];
                time[i] += Time.deltaTime * speed;
                bool active = i == 0 || weights[i] > 0;
                if (active)
                    foreach (var e in s.events)
                        if (Passed(before, time[i], e.time, s))
                        {
                            gameObject.SendMessage(e.function);
                            if (destroyed || current == null) return;
                        }
                if (s.loop && time[i] >= s.length && s.length > 0) time[i] %= s.length;
                if (current[i] == s) Transition(i, layers[i]);
            }
            triggers.ExceptWith(used);
            // The top weighted layer overrides the pose of those under it.
            int top = 0;
            for (int i = 1; i < layers.Count; i++) if (weights[i] > 0) top = i;
            for (int i = 0; i < layers.Count; i++) if (i != top) Unpose(current[i]);
            Pose(current[top], time[top]);
        }

        static bool Passed(float before, float after, float at, AnimatorState s)
        {
            if (before <= at && at < after) return true;
            if (before == 0 && at == 0 && after > 0) return true;
            return s.loop && s.length > 0 && after >= s.length && at < after - s.length;
        }

        void Transition(int i, AnimatorLayer layer)
        {
            var s = current[i];
            foreach (var t in layer.transitions)
            {
                if (t.from != null && t.from != s.name) continue;
                if (t.from == null && t.to == s.name) continue;
                bool ok;
                if (t.trigger != null) ok = triggers.Contains(t.trigger);
                else if (t.boolName != null) ok = GetBool(t.boolName) == t.boolValue;
                else ok = t.atEnd;
                if (ok && t.atEnd && time[i] < s.length) ok = false;
                if (!ok) continue;
                if (t.trigger != null) used.Add(t.trigger);
                Unpose(s);
                // The switch is instant, with time reset to 0 and no blend; in Unity a transition
                // can cross-fade over its duration.
                current[i] = layer.states.First(x => x.name == t.to);
                time[i] = 0;
                return;
            }
        }

        Transform Bone(string name)
        {
            foreach (var t in GetComponentsInChildren<Transform>(true)) if (t.name == name) return t;
            return null;
        }

        void Pose(AnimatorState s, float t)
        {
            if (s?.bone == null) return;
            var b = Bone(s.bone);
            if (b == null) return;
            if (!rest.ContainsKey(b)) rest[b] = b.localRotation;
            float k = Mathf.Clamp01(t / Math.Max(1e-6f, s.length));
            b.localRotation = rest[b] * Quaternion.Euler(0, Mathf.Lerp(s.boneFrom, s.boneTo, k), 0);
        }

        void Unpose(AnimatorState s)
        {
            if (s?.bone == null) return;
            var b = Bone(s.bone);
            if (b != null && rest.TryGetValue(b, out var q)) b.localRotation = q;
        }
    }
}
