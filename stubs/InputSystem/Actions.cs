// Stand-in for Unity's Input System package (actions, maps, assets, bindings): not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public interface IInputActionCollection : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        void Enable();
        void Disable();
    }
    public interface IInputActionCollection2 : IInputActionCollection
    {
        InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false);
    }

    public struct InputBinding
    {
        [Flags] public enum DisplayStringOptions { DontUseShortDisplayNames = 1, DontOmitDevice = 2, DontIncludeInteractions = 4, IgnoreBindingOverrides = 8 }

        public string name, path, overridePath, interactions, processors, groups, action;
        public bool isComposite, isPartOfComposite;
        public Guid id;
        /// <summary>The override when there is one ("" unbinds), else the path.</summary>
        public string effectivePath => overridePath ?? path;

        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this = default;
            this.path = path; this.action = action; this.groups = groups; this.processors = processors; this.interactions = interactions; this.name = name;
        }

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };
        internal static bool InGroup(string groups, string group) =>
            (groups ?? "").Split(';').Any(g => string.Equals(g.Trim(), group, StringComparison.OrdinalIgnoreCase));

        /// <summary>Short names, no device: "E", "LMB", "A", "D-Pad/Up". A composite shows its name.</summary>
        public string ToDisplayString(DisplayStringOptions options = default, InputControl control = null)
        {
            if (isComposite) return name ?? "";
            string p = (options & DisplayStringOptions.IgnoreBindingOverrides) != 0 ? path : effectivePath;
            var o = InputControlPath.HumanReadableStringOptions.None;
            if ((options & DisplayStringOptions.DontOmitDevice) == 0) o |= InputControlPath.HumanReadableStringOptions.OmitDevice;
            if ((options & DisplayStringOptions.DontUseShortDisplayNames) == 0) o |= InputControlPath.HumanReadableStringOptions.UseShortNames;
            return InputControlPath.ToHumanReadableString(p, o);
        }
        public override string ToString() => $"{action}:{effectivePath}" + (string.IsNullOrEmpty(groups) ? "" : $" [{groups}]");
    }

    public struct InputControlScheme
    {
        public string name { get; }
        public string bindingGroup { get; }
        /// <summary>Device layouts the scheme uses ("Keyboard", "Mouse").</summary>
        public IReadOnlyList<string> deviceLayouts { get; }
        public InputControlScheme(string name, string bindingGroup, IEnumerable<string> devicePaths)
        {
            this.name = name; this.bindingGroup = bindingGroup ?? name;
            deviceLayouts = (devicePaths ?? Enumerable.Empty<string>()).Select(p => InputSystem.LayoutOf(p)).ToList();
        }
        internal bool Uses(string layout) => deviceLayouts.Any(l => string.Equals(l, layout, StringComparison.OrdinalIgnoreCase));
    }

    public partial class InputAction
    {
        public struct CallbackContext
        {
            readonly Vector2 m_Value;
            readonly double m_StartTime;
            internal CallbackContext(InputAction action, InputActionPhase phase, Vector2 value, InputControl control, double startTime)
            {
                this.action = action; this.phase = phase; m_Value = value; this.control = control; m_StartTime = startTime; time = Time.unscaledTime;
            }
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public double time { get; }
            public double startTime => m_StartTime;
            public double duration => time - m_StartTime;
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value);
            public bool ReadValueAsButton() => m_Value.magnitude >= InputSystem.pressPoint;
            public object ReadValueAsObject() => action?.expectedControlType == "Vector2" ? m_Value : (object)m_Value.x;
            public override string ToString() => $"{{ action={action} phase={phase} value={m_Value} }}";
        }

        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        internal InputActionMap m_Map;
        // Parameter overrides per binding index, e.g. "scaleVector2:x" -> 0.
        readonly Dictionary<int, Dictionary<string, float>> paramOverrides = new Dictionary<int, Dictionary<string, float>>();
        internal bool pendingInitialCheck;
        Vector2 value; float actuation; InputControl lastControl;
        string activeInteraction; float interactionStart;
        int pressedFrame = -1, releasedFrame = -1, performedFrame = -1;

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name; this.type = type; this.interactions = interactions; this.processors = processors;
            this.expectedControlType = expectedControlType ?? (type == InputActionType.Button ? "Button" : null);
            if (binding != null) m_Bindings.Add(new InputBinding(binding, name));
            // The id comes from hashing the name, so two actions with the same name get the same
            // id; Unity gives each new action a random Guid instead.
            id = InputActionAsset.MakeId(name);
        }

        public string name { get; }
        public InputActionType type { get; }
        public string expectedControlType { get; set; }
        public string interactions { get; }
        public string processors { get; }
        public Guid id { get; internal set; }
        public InputActionMap actionMap => m_Map;
        public IReadOnlyList<InputBinding> bindings => m_Bindings;
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; }
        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
        public InputControl activeControl => inProgress ? lastControl : null;
        /// <summary>The controls the active bindings (current binding mask, overrides) resolve to.</summary>
        public IReadOnlyList<InputControl> controls =>
            Enumerable.Range(0, m_Bindings.Count).Where(i => !m_Bindings[i].isComposite && Active(i) && !string.IsNullOrEmpty(m_Bindings[i].effectivePath))
                .Select(i => InputSystem.GetControl(m_Bindings[i].effectivePath)).Distinct().ToList();
        public bool triggered => performedFrame == Time.frameCount;

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable()
        {
            if (enabled) return;
            enabled = true; phase = InputActionPhase.Waiting; value = Vector2.zero;
            InputSystem.enabledActions.Add(this);
            // A button already held when enabled does not count as pressed until it is pressed again;
            // value actions pick up the current state at the next update.
            if (type == InputActionType.Button) actuation = Current(out _, out _, out _).magnitude;
            else { actuation = 0; pendingInitialCheck = true; }
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false; pendingInitialCheck = false;
            InputSystem.enabledActions.Remove(this);
            value = Vector2.zero; actuation = 0;
            if (inProgress) Fire(InputActionPhase.Canceled);
            phase = InputActionPhase.Disabled;
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(value);
        public object ReadValueAsObject() => expectedControlType == "Vector2" ? value : (object)value.x;
        public bool IsPressed() => enabled && actuation >= InputSystem.pressPoint;
        public bool IsInProgress() => inProgress;
        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => releasedFrame == Time.frameCount;
        public bool WasPerformedThisFrame() => performedFrame == Time.frameCount;
        public override string ToString() => m_Map != null ? $"{m_Map.name}/{name}" : name;

        /// <summary>
        /// A type other than Vector2, float, Vector3, bool, double and int reads as its default
        /// value in this stub, while Unity throws InvalidOperationException when the requested type
        /// does not match the control's value type.
        /// </summary>
        internal static T Convert<T>(Vector2 v) where T : struct
        {
            object o = typeof(T) == typeof(Vector2) ? v : typeof(T) == typeof(float) ? v.x : typeof(T) == typeof(Vector3) ? (Vector3)v
                : typeof(T) == typeof(bool) ? v.magnitude >= InputSystem.pressPoint : typeof(T) == typeof(double) ? (double)v.x
                : typeof(T) == typeof(int) ? (int)v.x : (object)default(T);
            return (T)o;
        }

        internal void SetOverride(int index, string path)
        {
            var b = m_Bindings[index]; b.overridePath = path; m_Bindings[index] = b;
            if (enabled) Evaluate();
            m_Map?.m_Asset?.overridesChanged?.Invoke();
        }

        internal void SetParameter(int index, string name, float v)
        {
            if (!paramOverrides.TryGetValue(index, out var d)) paramOverrides[index] = d = new Dictionary<string, float>();
            d[name] = v;
            if (enabled) Evaluate();
        }

        internal bool Active(int i)
        {
            var mask = m_Map?.asset?.bindingMask;
            var b = m_Bindings[i];
            if (mask == null || string.IsNullOrEmpty(mask.Value.groups)) return true;
            if (b.isComposite)
            {
                for (int j = i + 1; j < m_Bindings.Count && m_Bindings[j].isPartOfComposite; j++) if (Active(j)) return true;
                return false;
            }
            return InputBinding.InGroup(b.groups, mask.Value.groups);
        }

        // The value of the active binding actuated most (composites combine their parts), after processors.
        Vector2 Current(out float magnitude, out InputControl control, out int bindingIndex)
        {
            Vector2 best = Vector2.zero; magnitude = 0; control = null; bindingIndex = -1;
            for (int i = 0; i < m_Bindings.Count; i++)
            {
                var b = m_Bindings[i];
                if (b.isPartOfComposite || !Active(i)) continue;
                InputControl c = null;
                Vector2 v = b.isComposite ? Composite(i, out c)
                    : string.IsNullOrEmpty(b.effectivePath) ? Vector2.zero : InputSystem.ReadVector(b.effectivePath);
                if (!b.isComposite && !string.IsNullOrEmpty(b.effectivePath)) c = InputSystem.GetControl(b.effectivePath);
                v = Process(i, v);
                if (v.magnitude > magnitude) { magnitude = v.magnitude; best = v; control = c; bindingIndex = i; }
            }
            return best;
        }

        Vector2 Composite(int index, out InputControl control)
        {
            float up = 0, down = 0, left = 0, right = 0, neg = 0, pos = 0, most = 0; control = null;
            for (int j = index + 1; j < m_Bindings.Count && m_Bindings[j].isPartOfComposite; j++)
            {
                var p = m_Bindings[j];
                if (!Active(j) || string.IsNullOrEmpty(p.effectivePath)) continue;
                float f = InputSystem.ReadFloat(p.effectivePath);
                if (f > most) { most = f; control = InputSystem.GetControl(p.effectivePath); }
                switch ((p.name ?? "").ToLowerInvariant())
                {
                    case "up": up = Mathf.Max(up, f); break;
                    case "down": down = Mathf.Max(down, f); break;
                    case "left": left = Mathf.Max(left, f); break;
                    case "right": right = Mathf.Max(right, f); break;
                    case "negative": neg = Mathf.Max(neg, f); break;
                    case "positive": pos = Mathf.Max(pos, f); break;
                }
            }
            string kind = InputSystem.ParseNamesAndParameters(m_Bindings[index].path).Select(x => x.name.ToLowerInvariant()).FirstOrDefault();
            // The axis composite's minValue, maxValue and whichSideWins parameters are ignored
            // here, so the result is always the positive part's value minus the negative part's.
            if (kind == "1daxis" || kind == "axis") return new Vector2(pos - neg, 0);
            // 2D vector, digital-normalized: each part counts as fully on once pressed.
            float D(float f) => f >= InputSystem.pressPoint ? 1 : 0;
            // Any mode parameter on the composite is ignored; Unity's 2D vector composite also
            // offers Analog and Digital modes, while this stub always behaves as digital
            // normalized.
            return new Vector2(D(right) - D(left), D(up) - D(down)).normalized;
        }

        Vector2 Process(int index, Vector2 v)
        {
            foreach (var (pname, args) in InputSystem.ParseNamesAndParameters(m_Bindings[index].processors))
            {
                paramOverrides.TryGetValue(index, out var o);
                float Arg(string a, float d) => o != null && o.TryGetValue(pname + ":" + a, out var f) ? f : args.TryGetValue(a, out var g) ? g : d;
                // Processors other than these five are skipped without error in this stub; Unity
                // has others as well, such as clamp, normalize and the stick and axis deadzones.
                switch (pname)
                {
                    case "scaleVector2": v = new Vector2(v.x * Arg("x", 1), v.y * Arg("y", 1)); break;
                    case "scale": v *= Arg("factor", 1); break;
                    case "invert": v = new Vector2(-v.x, v.y); break;
                    case "invertVector2": v = new Vector2(Arg("invertX", 1) != 0 ? -v.x : v.x, Arg("invertY", 1) != 0 ? -v.y : v.y); break;
                    case "normalizeVector2": v = v.normalized; break;
                }
            }
            return v;
        }

        /// <summary>Re-reads the bindings and fires started/performed/canceled for what changed.</summary>
        internal void Evaluate()
        {
            var v = Current(out float mag, out var control, out int bindingIndex);
            bool was = actuation >= InputSystem.pressPoint, now = mag >= InputSystem.pressPoint;
            bool changed = v != value;
            if (!was && now) pressedFrame = Time.frameCount;
            if (was && !now) releasedFrame = Time.frameCount;
            value = v; actuation = mag;
            if (control != null) lastControl = control;
            float t = Time.unscaledTime;
            switch (type)
            {
                case InputActionType.PassThrough:
                    if (changed) Fire(InputActionPhase.Performed);
                    break;
                case InputActionType.Value:
                    if (phase == InputActionPhase.Waiting && mag > 0) { Fire(InputActionPhase.Started); Fire(InputActionPhase.Performed); }
                    else if (inProgress && mag == 0) Fire(InputActionPhase.Canceled);
                    else if (inProgress && changed) Fire(InputActionPhase.Performed);
                    break;
                default:
                    if (!was && now)
                    {
                        // Unity applies the interactions of the action and of the binding
                        // together; this stub takes the action's string when it is set, and
                        // otherwise the string of the binding that won in Current.
                        activeInteraction = !string.IsNullOrEmpty(interactions) ? interactions : bindingIndex >= 0 ? m_Bindings[bindingIndex].interactions : null;
                        interactionStart = t;
                        Fire(InputActionPhase.Started);
                        // Interactions other than hold, tap and press, such as slowTap and
                        // multiTap, fall through here and perform at once on press; Unity
                        // implements them as interactions of their own.
                        if (Interaction(out _) is not ("hold" or "tap") && !(Interaction(out var a) == "press" && Arg(a, "behavior", 0) == 1))
                            Fire(InputActionPhase.Performed);
                    }
                    else if (was && !now && inProgress)
                    {
                        string kind = Interaction(out var args);
                        bool performOnRelease = kind == "tap" && t - interactionStart <= Arg(args, "duration", InputSystem.defaultTapTime)
                            || kind == "press" && Arg(args, "behavior", 0) >= 1;
                        if (performOnRelease) { Fire(InputActionPhase.Performed); phase = InputActionPhase.Waiting; }
                        else Fire(InputActionPhase.Canceled);
                    }
                    break;
            }
        }

        /// <summary>Hold performs once held for its duration; a tap held too long cancels.</summary>
        internal void Tick(float now)
        {
            if (phase != InputActionPhase.Started || type != InputActionType.Button) return;
            string kind = Interaction(out var args);
            if (kind == "hold" && now - interactionStart >= Arg(args, "duration", InputSystem.defaultHoldTime)) Fire(InputActionPhase.Performed);
            else if (kind == "tap" && now - interactionStart > Arg(args, "duration", InputSystem.defaultTapTime)) Fire(InputActionPhase.Canceled);
        }

        string Interaction(out Dictionary<string, float> args)
        {
            // Only the first interaction in the string is used in this stub, while Unity runs
            // every listed interaction.
            var first = InputSystem.ParseNamesAndParameters(activeInteraction).FirstOrDefault();
            args = first.args;
            return first.name?.ToLowerInvariant();
        }
        static float Arg(Dictionary<string, float> args, string name, float d) => args != null && args.TryGetValue(name, out var f) && f > 0 ? f : d;

        void Fire(InputActionPhase p)
        {
            phase = p;
            if (p == InputActionPhase.Performed) performedFrame = Time.frameCount;
            var ctx = new CallbackContext(this, p, p == InputActionPhase.Canceled ? Vector2.zero : value, lastControl, interactionStart);
            InputSystem.SafeInvoke(p == InputActionPhase.Started ? started : p == InputActionPhase.Performed ? performed : canceled, ctx);
            if (m_Map != null) InputSystem.SafeInvoke(m_Map.actionTriggeredHandlers, ctx);
            if (p == InputActionPhase.Canceled && phase == InputActionPhase.Canceled) phase = enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
        }
    }

    public sealed class InputActionMap : IInputActionCollection2
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();
        internal InputActionAsset m_Asset;
        internal Action<InputAction.CallbackContext> actionTriggeredHandlers;

        /// <summary>
        /// As with actions, a map's id is a hash of its name here rather than Unity's random Guid.
        /// </summary>
        public InputActionMap(string name = null) { this.name = name; id = InputActionAsset.MakeId(name); }
        public string name { get; }
        public Guid id { get; internal set; }
        public InputActionAsset asset => m_Asset;
        public IReadOnlyList<InputAction> actions => m_Actions;
        public IReadOnlyList<InputBinding> bindings => m_Actions.SelectMany(a => a.m_Bindings).ToList();
        public bool enabled => m_Actions.Any(a => a.enabled);
        /// <summary>
        /// Unity keeps a separate binding mask on each map and combines it with the asset's; here
        /// the map only forwards to its asset, and setting it on a map that has no asset does
        /// nothing.
        /// </summary>
        public InputBinding? bindingMask { get => m_Asset?.bindingMask; set { if (m_Asset != null) m_Asset.bindingMask = value; } }
        public event Action<InputAction.CallbackContext> actionTriggered { add => actionTriggeredHandlers += value; remove => actionTriggeredHandlers -= value; }

        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            string n = actionNameOrId ?? throw new ArgumentNullException(nameof(actionNameOrId));
            int slash = n.IndexOf('/');
            if (slash >= 0 && string.Equals(n.Substring(0, slash), name, StringComparison.OrdinalIgnoreCase)) n = n.Substring(slash + 1);
            var a = m_Actions.FirstOrDefault(x => string.Equals(x.name, n, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == n.Trim('{', '}'));
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return a;
        }
        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{this}'");

        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => m_Asset != null ? $"{m_Asset.name}:{name}" : name;
    }

    /// <summary>The actions of an .inputactions file; built from its JSON with FromJson.</summary>
    public class InputActionAsset : Object, IInputActionCollection2
    {
        internal readonly List<InputActionMap> m_Maps = new List<InputActionMap>();
        readonly List<InputControlScheme> m_Schemes = new List<InputControlScheme>();
        InputBinding? m_Mask;
        // A binding override of one of its actions was applied or removed (PlayerInput listens).
        internal Action overridesChanged;

        public IReadOnlyList<InputActionMap> actionMaps => m_Maps;
        public IReadOnlyList<InputControlScheme> controlSchemes => m_Schemes;
        public bool enabled => m_Maps.Any(m => m.enabled);
        /// <summary>Only bindings in the mask's group are used (PlayerInput sets it to its control scheme).</summary>
        public InputBinding? bindingMask
        {
            get => m_Mask;
            set { m_Mask = value; Reevaluate(); }
        }
        internal void SetMaskQuietly(InputBinding? mask) => m_Mask = mask;
        internal void Reevaluate() { foreach (var a in this.Where(a => a.enabled).ToList()) a.Evaluate(); }

        public void Enable() { foreach (var m in m_Maps) m.Enable(); }
        public void Disable() { foreach (var m in m_Maps) m.Disable(); }
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = m_Maps.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == nameOrId?.Trim('{', '}'));
            if (m == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'");
            return m;
        }
        /// <summary>"Map/Action", or an action name searched in every map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId?.IndexOf('/') ?? -1;
            var a = slash >= 0 ? FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId)
                : m_Maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(x => x != null);
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'");
            return a;
        }
        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{name}'");
        public InputControlScheme? FindControlScheme(string name) =>
            m_Schemes.Where(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)).Select(s => (InputControlScheme?)s).FirstOrDefault();

        public IEnumerator<InputAction> GetEnumerator() => m_Maps.SelectMany(m => m.m_Actions).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal static Guid MakeId(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));

        sealed record JDevice(string devicePath);
        sealed record JScheme(string name, string bindingGroup, List<JDevice> devices);
        sealed record JAction(string name, string type, string id, string expectedControlType, string processors, string interactions);
        sealed record JBinding(string name, string id, string path, string interactions, string processors, string groups, string action, bool isComposite, bool isPartOfComposite);
        sealed record JMap(string name, string id, List<JAction> actions, List<JBinding> bindings);
        sealed record JAsset(string name, List<JMap> maps, List<JScheme> controlSchemes);
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        static Guid IdOr(string id, string fallback) => Guid.TryParse(id, out var g) ? g : MakeId(fallback);

        /// <summary>Reads the .inputactions JSON layout (maps with actions and bindings, control schemes); missing ids are derived from names.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var j = JsonSerializer.Deserialize<JAsset>(json, jsonOptions);
            var asset = new InputActionAsset { name = j.name ?? "" };
            foreach (var jm in j.maps ?? new List<JMap>())
            {
                var map = new InputActionMap(jm.name) { m_Asset = asset, id = IdOr(jm.id, jm.name) };
                foreach (var ja in jm.actions ?? new List<JAction>())
                {
                    var type = Enum.TryParse<InputActionType>(ja.type, true, out var t) ? t : InputActionType.Value;
                    map.m_Actions.Add(new InputAction(ja.name, type, null, ja.interactions, ja.processors, ja.expectedControlType)
                        { m_Map = map, id = IdOr(ja.id, jm.name + "/" + ja.name) });
                }
                int n = 0;
                foreach (var jb in jm.bindings ?? new List<JBinding>())
                {
                    var a = map.FindAction(jb.action);
                    // A binding whose action is not in its map is dropped in this stub; Unity
                    // keeps such bindings in the map's binding list.
                    if (a == null) continue;
                    a.m_Bindings.Add(new InputBinding(jb.path, jb.action, jb.groups, jb.processors, jb.interactions, jb.name)
                        { isComposite = jb.isComposite, isPartOfComposite = jb.isPartOfComposite, id = IdOr(jb.id, $"{jm.name}/{jb.action}/{n++}") });
                }
                asset.m_Maps.Add(map);
            }
            foreach (var s in j.controlSchemes ?? new List<JScheme>())
                asset.m_Schemes.Add(new InputControlScheme(s.name, s.bindingGroup, s.devices?.Select(d => d.devicePath)));
            return asset;
        }
    }

    /// <summary>An inspector reference to one action of an asset.</summary>
    public class InputActionReference : Object
    {
        InputAction m_Action;
        public InputAction action => m_Action;
        public InputActionAsset asset => m_Action?.actionMap?.asset;
        public void Set(InputAction action) { m_Action = action; name = action?.ToString() ?? ""; }
        public static InputActionReference Create(InputAction action)
        {
            var r = new InputActionReference(); r.Set(action); return r;
        }
        public InputAction ToInputAction() => action;
        public static implicit operator InputAction(InputActionReference r) => r?.action;
    }
}
