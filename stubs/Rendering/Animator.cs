// Stand-in for Unity's Animator and animation events (UnityEngine): not the engine.
// There is no controller asset and no clips: the Animator keeps its parameters and the state last played,
// so scripts and the host read back what was set. A trigger stays set until the animator update one frame later.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public float weight { get; set; }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
        public AnimatorClipInfo animatorClipInfo { get; set; } = new AnimatorClipInfo { weight = 1f };
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();
        // Runtime values start fresh on a copy (readonly: Instantiate does not copy them), as in Unity.
        readonly List<AnimatorControllerParameter> known = new List<AnimatorControllerParameter>();
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, int> triggerFrames = new Dictionary<string, int>();

        public Animator() { live.Add(this); }

        /// <summary>As Unity's default: a disabled or deactivated animator goes back to its parameters' defaults.</summary>
        internal void ResetState() { values.Clear(); triggerFrames.Clear(); currentState = ""; currentStateTime = 0; }

        /// <summary>Raised when a parameter's value changes (and on every SetTrigger): animator, name, value (bool/float/int).</summary>
        public static event Action<Animator, string, object> ParameterChanged;
        /// <summary>Raised by Play/CrossFade: animator, state name.</summary>
        public static event Action<Animator, string> StatePlayed;

        public float speed { get; set; } = 1f;
        /// <summary>The state last given to Play/CrossFade ("" until then).</summary>
        public string currentState { get; private set; } = "";
        /// <summary>Time in the current state, advancing by dt*speed each frame (clips are taken as one second long).</summary>
        public float currentStateTime { get; private set; }
        /// <summary>The parameters set so far (there is no controller to list them up front).</summary>
        public AnimatorControllerParameter[] parameters => known.ToArray();

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            var p = known.Find(x => x.name == name);
            if (p == null) known.Add(p = new AnimatorControllerParameter { name = name, type = type });
            else if (p.type != type && !(IsBoolish(p.type) && IsBoolish(type))) return; // wrong type: ignored
            bool changed = !values.TryGetValue(name, out float old) || old != value;
            values[name] = value;
            if (!changed && !(type == AnimatorControllerParameterType.Trigger && value != 0)) return;
            object boxed = type == AnimatorControllerParameterType.Float ? value : type == AnimatorControllerParameterType.Int ? (int)value : (object)(value != 0);
            ParameterChanged?.Invoke(this, name, boxed);
        }
        static bool IsBoolish(AnimatorControllerParameterType t) => t == AnimatorControllerParameterType.Bool || t == AnimatorControllerParameterType.Trigger;
        float Get(string name) => values.TryGetValue(name, out float v) ? v : 0f;

        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => Get(name);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => (int)Get(name);
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1 : 0);
        /// <summary>Also tells whether a trigger is still set.</summary>
        public bool GetBool(string name) => Get(name) != 0;
        public void SetTrigger(string name)
        {
            triggerFrames[name] = Time.frameCount;
            Set(name, AnimatorControllerParameterType.Trigger, 1);
        }
        public void ResetTrigger(string name)
        {
            triggerFrames.Remove(name);
            if (values.ContainsKey(name)) Set(name, AnimatorControllerParameterType.Trigger, 0);
        }

        /// <summary>Without a normalized time, playing the state already playing keeps its time, as in Unity.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime)) { if (stateName != currentState) currentStateTime = 0; }
            else currentStateTime = normalizedTime;
            currentState = stateName;
            StatePlayed?.Invoke(this, stateName);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTimeOffset);

        /// <summary>Host: fires an animation event as a clip would: calls functionName on every script of this object,
        /// passing the AnimationEvent or its string/float/int/object parameter, whichever the method takes.</summary>
        public void FireEvent(AnimationEvent e)
        {
            bool found = false;
            foreach (var c in gameObject.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = null;
                for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == e.functionName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = pt == null ? null : pt == typeof(AnimationEvent) ? e : pt == typeof(string) ? e.stringParameter
                    : pt == typeof(float) ? e.floatParameter : pt == typeof(int) ? e.intParameter : (object)e.objectReferenceParameter;
                Engine.Call(mb, e.functionName, arg);
            }
            if (!found) Debug.LogError($"'{name}' AnimationEvent '{e.functionName}' has no receiver!");
        }

        /// <summary>After Update each frame: ends triggers set before this frame and advances the state time.</summary>
        internal static void UpdateAll(float dt)
        {
            live.RemoveAll(a => a.destroyed);
            foreach (var a in live.ToList())
            {
                if (a.gameObject == null || !a.isActiveAndEnabled) continue;
                foreach (var t in a.triggerFrames.Where(kv => kv.Value < Time.frameCount).Select(kv => kv.Key).ToList())
                {
                    a.triggerFrames.Remove(t);
                    a.Set(t, AnimatorControllerParameterType.Trigger, 0);
                }
                a.currentStateTime += dt * a.speed;
            }
        }
    }
}
