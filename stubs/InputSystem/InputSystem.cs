// Stand-in for Unity's Input System package (UnityEngine.InputSystem): not the engine.
// The host queues control changes (Press/Release/SetValue); FrameUpdate applies them at the start of
// each frame, feeds running interactive rebinds, switches PlayerInput control schemes to the device
// used and fires the enabled actions whose (overridden) bindings name the control.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static partial class InputSystem
    {
        struct Change { public string path, key; public Vector2 value; public bool vector; }
        static readonly List<Change> queue = new List<Change>();
        // Control values keyed by lower-case canonical path ("<gamepad>/leftstick"); buttons keep theirs in x.
        static readonly Dictionary<string, Vector2> state = new Dictionary<string, Vector2>();
        // Keys whose press a rebind took: their release is not delivered either.
        static readonly HashSet<string> swallowed = new HashSet<string>();
        static readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<PlayerInput> players = new List<PlayerInput>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        /// <summary>
        /// These values are fixed in this stub; in Unity the press point, hold time and tap time
        /// come from InputSettings and can be changed.
        /// </summary>
        internal const float pressPoint = 0.5f, defaultHoldTime = 0.4f, defaultTapTime = 0.2f;

        /// <summary>
        /// The list always holds all four devices in this stub, whereas Unity lists only the
        /// devices that are connected.
        /// </summary>
        public static IReadOnlyList<InputDevice> devices => new InputDevice[] { Keyboard.current, Mouse.current, Gamepad.current, Joystick.current };

        // ----- host API -----
        /// <summary>Presses a button control, e.g. "&lt;Keyboard&gt;/e", "&lt;Gamepad&gt;/buttonSouth" (applied at the next FrameUpdate).</summary>
        public static void Press(string controlPath) => SetValue(controlPath, 1f);
        public static void Release(string controlPath) => SetValue(controlPath, 0f);
        public static void SetValue(string controlPath, float value) => Enqueue(controlPath, new Vector2(value, 0), false);
        /// <summary>Sets a stick, d-pad or pointer control, e.g. "&lt;Gamepad&gt;/leftStick", "&lt;Mouse&gt;/position".</summary>
        public static void SetValue(string controlPath, Vector2 value) => Enqueue(controlPath, value, true);

        /// <summary>The control path the action is bound to now (overrides included) for a control scheme
        /// (default: the scheme of the PlayerInput using its asset); part names a composite part ("up", "positive").</summary>
        public static string PathForAction(InputAction action, string controlScheme = null, string part = null)
        {
            if (action == null) return null;
            var asset = action.actionMap?.asset;
            string group = controlScheme ?? players.FirstOrDefault(p => p.actions == asset && p.currentControlScheme != null)?.currentControlScheme;
            if (group != null && asset?.FindControlScheme(group) is InputControlScheme s) group = s.bindingGroup;
            var list = action.m_Bindings;
            for (int i = 0; i < list.Count; i++)
            {
                var b = list[i];
                if (b.isComposite || b.isPartOfComposite != (part != null) || string.IsNullOrEmpty(b.effectivePath)) continue;
                if (part != null && !string.Equals(b.name, part, StringComparison.OrdinalIgnoreCase)) continue;
                if (group == null || InputBinding.InGroup(b.groups, group)) return b.effectivePath;
            }
            return null;
        }

        /// <summary>Clears queued changes, control values, rebinds and the enabled-action list (for tests).</summary>
        public static void Reset()
        {
            foreach (var a in enabledActions.ToList()) a.Disable();
            queue.Clear(); state.Clear(); swallowed.Clear(); rebinds.Clear();
        }

        static readonly HashSet<string> downThisFrame = new HashSet<string>();
        /// <summary>For the old input manager's buttons: was the control pressed in this frame's input.</summary>
        internal static bool WasPressedThisFrame(string path) => downThisFrame.Contains(Canon(path).ToLowerInvariant());

        static void Enqueue(string path, Vector2 v, bool vector)
        {
            string c = Canon(path);
            queue.Add(new Change { path = c, key = c.ToLowerInvariant(), value = v, vector = vector });
        }

        // ----- the frame -----
        /// <summary>Called by the engine at the start of every frame, before Update.</summary>
        public static void FrameUpdate()
        {
            downThisFrame.Clear();
            foreach (var a in enabledActions.ToList())
                if (a.enabled && a.pendingInitialCheck) { a.pendingInitialCheck = false; a.Evaluate(); }
            var changes = queue.ToList(); queue.Clear();
            foreach (var c in changes) Process(c);
            float now = Time.unscaledTime;
            foreach (var op in rebinds.ToList()) op.Tick(now);
            foreach (var a in enabledActions.ToList()) if (a.enabled) a.Tick(now);
        }

        static void Process(Change c)
        {
            if (c.value == Vector2.zero && swallowed.Remove(c.key)) return;
            if (rebinds.Count > 0 && OfferToRebinds(c)) return;
            Apply(c);
            if (!c.vector && c.value.x >= pressPoint) downThisFrame.Add(c.key);
            string layout = LayoutOf(c.path);
            if (c.value != Vector2.zero || c.key.EndsWith("/position"))
                foreach (var p in players.ToList()) p.DeviceUsed(layout);
            foreach (var a in enabledActions.ToList()) if (a.enabled) a.Evaluate();
        }

        static bool OfferToRebinds(Change c)
        {
            // A rebind takes a press of a button, or a stick/d-pad pushed past half way (as the stick or its direction).
            string button = null, vector = null;
            if (!IsVector(c.key)) { if (c.value.x >= pressPoint) button = c.path; }
            else if (c.value.magnitude >= pressPoint && !c.key.EndsWith("/position") && !c.key.EndsWith("/delta") && !c.key.EndsWith("/scroll"))
            {
                vector = c.path;
                var v = c.value;
                button = c.path + (Mathf.Abs(v.x) > Mathf.Abs(v.y) ? (v.x > 0 ? "/right" : "/left") : (v.y > 0 ? "/up" : "/down"));
            }
            if (button == null) return false;
            bool taken = false;
            foreach (var op in rebinds.ToList()) taken |= op.Offer(button, vector, Time.unscaledTime);
            if (taken) swallowed.Add(c.key);
            return taken;
        }

        static void Apply(Change c)
        {
            string parent = Parent(c.key), last = LastSegment(c.key);
            if (c.vector && IsDerivedVector(last))
            {
                state[c.key + "/up"] = new Vector2(Mathf.Max(0, c.value.y), 0); state[c.key + "/down"] = new Vector2(Mathf.Max(0, -c.value.y), 0);
                state[c.key + "/left"] = new Vector2(Mathf.Max(0, -c.value.x), 0); state[c.key + "/right"] = new Vector2(Mathf.Max(0, c.value.x), 0);
            }
            else if (!c.vector && parent != null && IsVector(parent) && !IsDerivedVector(LastSegment(parent)))
            {
                // A press on a stick direction moves the stick that way.
                state.TryGetValue(parent, out var v); float f = c.value.x;
                switch (last) { case "up": v.y = f; break; case "down": v.y = -f; break; case "left": v.x = -f; break; case "right": v.x = f; break; case "x": v.x = f; break; case "y": v.y = f; break; }
                state[parent] = v;
            }
            else state[c.key] = c.vector ? c.value : new Vector2(c.value.x, 0);
            if (c.key == "<mouse>/position") Input.mousePosition = c.value;
        }

        // ----- reading controls -----
        internal static Vector2 ReadVector(string path)
        {
            string key = Canon(path).ToLowerInvariant();
            if (IsDerivedVector(LastSegment(key)))
                return new Vector2(ReadFloat(key + "/right") - ReadFloat(key + "/left"), ReadFloat(key + "/up") - ReadFloat(key + "/down"));
            if (IsVector(key)) return state.TryGetValue(key, out var v) ? v : Vector2.zero;
            return new Vector2(ReadFloat(key), 0);
        }

        internal static float ReadFloat(string path)
        {
            string key = Canon(path).ToLowerInvariant(), parent = Parent(key);
            if (IsVector(key)) return ReadVector(key).magnitude;
            if (parent != null && IsVector(parent) && !IsDerivedVector(LastSegment(parent)))
            {
                var p = ReadVector(parent);
                switch (LastSegment(key))
                {
                    case "up": return Mathf.Max(0, p.y);
                    case "down": return Mathf.Max(0, -p.y);
                    case "left": return Mathf.Max(0, -p.x);
                    case "right": return Mathf.Max(0, p.x);
                    case "x": return p.x;
                    case "y": return p.y;
                }
            }
            return state.TryGetValue(key, out var v) ? v.x : 0;
        }

        internal static bool IsVector(string key) => LastSegment(key) is "leftstick" or "rightstick" or "dpad" or "position" or "delta" or "scroll" or "stick" or "hat";
        static bool IsDerivedVector(string last) => last is "dpad" or "hat";

        // ----- paths -----
        static readonly Dictionary<string, string> canonical = ("Keyboard Mouse Gamepad Joystick leftShift rightShift leftCtrl rightCtrl leftAlt rightAlt " +
            "leftMeta rightMeta upArrow downArrow leftArrow rightArrow capsLock pageUp pageDown numpadEnter leftBracket rightBracket anyKey " +
            "leftButton rightButton middleButton forwardButton backButton buttonSouth buttonEast buttonWest buttonNorth leftShoulder " +
            "rightShoulder leftTrigger rightTrigger leftStick rightStick leftStickPress rightStickPress").Split(' ').ToDictionary(s => s.ToLowerInvariant());
        static readonly Dictionary<string, string> shortNames = new Dictionary<string, string>
        {
            ["leftButton"] = "LMB", ["rightButton"] = "RMB", ["middleButton"] = "MMB", ["buttonSouth"] = "A", ["buttonEast"] = "B",
            ["buttonWest"] = "X", ["buttonNorth"] = "Y", ["leftShoulder"] = "LB", ["rightShoulder"] = "RB", ["leftTrigger"] = "LT",
            ["rightTrigger"] = "RT", ["leftStick"] = "LS", ["rightStick"] = "RS", ["leftStickPress"] = "LSB", ["rightStickPress"] = "RSB",
        };

        /// <summary>Splits "&lt;Layout&gt;/a/b" (or "/Layout/a/b") into the device layout and control names, in canonical case.</summary>
        internal static (string layout, string[] names) Parse(string path)
        {
            path = (path ?? "").Trim();
            string layout = null, rest = path;
            if (path.StartsWith("<")) { int e = path.IndexOf('>'); layout = path.Substring(1, e - 1); rest = path.Substring(e + 1); }
            else if (path.StartsWith("/")) { int e = path.IndexOf('/', 1); layout = e < 0 ? path.Substring(1) : path.Substring(1, e - 1); rest = e < 0 ? "" : path.Substring(e); }
            // The <Pointer> layout stands only for the mouse in this stub; in Unity it also
            // matches pen and touchscreen devices.
            if (layout != null) layout = layout.ToLowerInvariant() == "pointer" ? "Mouse" : canonical.TryGetValue(layout.ToLowerInvariant(), out var l) ? l : layout;
            var names = rest.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(n => canonical.TryGetValue(n.ToLowerInvariant(), out var c) ? c : n.ToLowerInvariant()).ToArray();
            return (layout, names);
        }

        internal static string Canon(string path)
        {
            var (layout, names) = Parse(path);
            return (layout != null ? "<" + layout + ">" : "") + (names.Length > 0 ? "/" + string.Join("/", names) : "");
        }

        internal static string LayoutOf(string path) => Parse(path).layout;
        static string LastSegment(string key) { int i = key.LastIndexOf('/'); return i < 0 ? key : key.Substring(i + 1); }
        static string Parent(string key) { int i = key.LastIndexOf('/'); return i <= 0 || key.IndexOf('/') == i ? null : key.Substring(0, i); }

        internal static string DisplayName(string name, bool useShort)
        {
            if (useShort && shortNames.TryGetValue(name, out var s)) return s;
            if (name == "dpad") return "D-Pad";
            if (name.Length == 1) return name.ToUpperInvariant();
            // "leftShift" -> "Left Shift", "button2" -> "Button 2"
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char ch = name[i];
                if (i > 0 && (char.IsUpper(ch) || char.IsDigit(ch) && !char.IsDigit(name[i - 1]))) sb.Append(' ');
                sb.Append(i == 0 ? char.ToUpperInvariant(ch) : ch);
            }
            return sb.ToString();
        }

        internal static InputControl GetControl(string path)
        {
            string c = Canon(path);
            if (!controls.TryGetValue(c.ToLowerInvariant(), out var ctl)) controls[c.ToLowerInvariant()] = ctl = new InputControl(c);
            return ctl;
        }

        internal static void SafeInvoke<T>(Action<T> handlers, T arg)
        {
            if (handlers == null) return;
            foreach (Action<T> h in handlers.GetInvocationList())
            {
                try { h(arg); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static float ParseFloat(string s) =>
            s == "true" ? 1 : s == "false" ? 0 : float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;

        /// <summary>"hold(duration=0.5),press" -> [("hold", {duration: 0.5}), ("press", {})]</summary>
        internal static List<(string name, Dictionary<string, float> args)> ParseNamesAndParameters(string s)
        {
            var result = new List<(string, Dictionary<string, float>)>();
            if (string.IsNullOrWhiteSpace(s)) return result;
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(s, @"(\w+)\s*(?:\(([^)]*)\))?"))
            {
                var args = new Dictionary<string, float>();
                foreach (var kv in m.Groups[2].Value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var p = kv.Split('=');
                    if (p.Length == 2) args[p[0].Trim()] = ParseFloat(p[1].Trim());
                }
                result.Add((m.Groups[1].Value, args));
            }
            return result;
        }
    }

    /// <summary>A control on a device, named by its path ("&lt;Gamepad&gt;/leftStick/up").</summary>
    public class InputControl
    {
        internal readonly string bindingPath;
        internal InputControl(string bindingPath) { this.bindingPath = bindingPath; }
        string Last => bindingPath.Substring(bindingPath.LastIndexOf('/') + 1);
        public string name => this is InputDevice ? layout : Last;
        public string layout => InputSystem.LayoutOf(bindingPath);
        public string path => "/" + bindingPath.Replace("<", "").Replace(">", "");
        /// <summary>
        /// The name is built from the last path segment here; Unity takes display names from the
        /// control layout, and for keyboard keys from the current keyboard layout.
        /// </summary>
        public virtual string displayName => InputSystem.DisplayName(Last, false);
        public string shortDisplayName => InputSystem.DisplayName(Last, true);
        public InputDevice device => InputSystem.devices.FirstOrDefault(d => d.layout == layout);
        public float EvaluateMagnitude() => InputSystem.ReadFloat(bindingPath);
        public bool IsPressed(float buttonPressPoint = 0) => EvaluateMagnitude() >= (buttonPressPoint > 0 ? buttonPressPoint : InputSystem.pressPoint);
        public override string ToString() => path;
    }

    public class InputDevice : InputControl
    {
        internal InputDevice(string layout) : base("<" + layout + ">") { }
        public override string displayName => layout;
        /// <summary>
        /// This is always true here; in Unity a device reports false once it has been removed.
        /// </summary>
        public bool added => true;
    }

    public class Keyboard : InputDevice { Keyboard() : base("Keyboard") { } public static Keyboard current { get; } = new Keyboard(); }
    public class Mouse : InputDevice { Mouse() : base("Mouse") { } public static Mouse current { get; } = new Mouse(); }
    /// <summary>
    /// Each current device exists from the start and is never null in this stub; in Unity,
    /// Gamepad.current and Joystick.current are null while no such device is connected.
    /// </summary>
    public class Gamepad : InputDevice { Gamepad() : base("Gamepad") { } public static Gamepad current { get; } = new Gamepad(); }
    public class Joystick : InputDevice { Joystick() : base("Joystick") { } public static Joystick current { get; } = new Joystick(); }

    public static class InputControlPath
    {
        [Flags] public enum HumanReadableStringOptions { None = 0, OmitDevice = 2, UseShortNames = 4 }

        /// <summary>"&lt;Keyboard&gt;/space" -> "Space [Keyboard]"; OmitDevice drops the bracket.</summary>
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None, InputControl control = null)
        {
            if (string.IsNullOrEmpty(path)) return "";
            var (layout, names) = InputSystem.Parse(path);
            string text = string.Join("/", names.Select(n => InputSystem.DisplayName(n, (options & HumanReadableStringOptions.UseShortNames) != 0)));
            if (layout == null) return text;
            if (names.Length == 0) return layout;
            return (options & HumanReadableStringOptions.OmitDevice) != 0 ? text : $"{text} [{layout}]";
        }
    }
}
