// Stand-in for Unity's Input System package (binding overrides and interactive rebinding): not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path) => action.SetOverride(bindingIndex, path);
        /// <summary>Overrides every binding of the action in the group (all when null) whose path is path (any when null).</summary>
        public static void ApplyBindingOverride(this InputAction action, string newPath, string group = null, string path = null)
        {
            for (int i = 0; i < action.m_Bindings.Count; i++)
            {
                var b = action.m_Bindings[i];
                if (b.isComposite || group != null && !InputBinding.InGroup(b.groups, group)) continue;
                if (path != null && !string.Equals(InputSystem.Canon(b.path), InputSystem.Canon(path), StringComparison.OrdinalIgnoreCase)) continue;
                action.SetOverride(i, newPath);
            }
        }
        public static void RemoveBindingOverride(this InputAction action, int bindingIndex) => action.SetOverride(bindingIndex, null);
        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int i = 0; i < action.m_Bindings.Count; i++) if (action.m_Bindings[i].overridePath != null) action.SetOverride(i, null);
        }
        public static void RemoveAllBindingOverrides(this IInputActionCollection2 actions)
        {
            foreach (var a in actions.ToList()) a.RemoveAllBindingOverrides();
        }

        /// <summary>Sets a processor parameter of one binding, e.g. ("scaleVector2:x", 0, 15).</summary>
        public static void ApplyParameterOverride(this InputAction action, string name, float value, int bindingIndex) => action.SetParameter(bindingIndex, name, value);

        sealed record JOverride(string action, string id, string path, string interactions, string processors);
        sealed record JOverrides(List<JOverride> bindings);

        public static string SaveBindingOverridesAsJson(this IInputActionCollection2 actions) => Save(actions);
        public static string SaveBindingOverridesAsJson(this InputAction action) => Save(new[] { action });
        static string Save(IEnumerable<InputAction> actions)
        {
            var list = new List<JOverride>();
            foreach (var a in actions)
                foreach (var b in a.m_Bindings.Where(b => b.overridePath != null))
                    list.Add(new JOverride(a.ToString(), b.id.ToString(), b.overridePath, "", ""));
            return JsonSerializer.Serialize(new JOverrides(list), new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static void LoadBindingOverridesFromJson(this IInputActionCollection2 actions, string json, bool removeExisting = true)
        {
            if (removeExisting) actions.RemoveAllBindingOverrides();
            Load(json, name => actions.FindAction(name));
        }
        public static void LoadBindingOverridesFromJson(this InputAction action, string json, bool removeExisting = true)
        {
            if (removeExisting) action.RemoveAllBindingOverrides();
            Load(json, name => name == action.ToString() || name == action.name ? action : null);
        }
        static void Load(string json, Func<string, InputAction> find)
        {
            if (string.IsNullOrEmpty(json)) return;
            var data = JsonSerializer.Deserialize<JOverrides>(json);
            foreach (var o in data?.bindings ?? new List<JOverride>())
            {
                var a = o.action != null ? find(o.action) : null;
                int i = a == null ? -1 : a.m_Bindings.FindIndex(b => b.id.ToString() == o.id);
                // Only the path override is applied, and the JSON's interactions and processors
                // fields are ignored, whereas Unity also restores those overrides.
                if (i >= 0) a.SetOverride(i, o.path);
            }
        }

        /// <summary>"E", or for a composite its parts joined ("W/S/A/D").</summary>
        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = default)
        {
            var b = action.m_Bindings[bindingIndex];
            if (!b.isComposite) return b.ToDisplayString(options);
            var parts = new List<string>();
            for (int j = bindingIndex + 1; j < action.m_Bindings.Count && action.m_Bindings[j].isPartOfComposite; j++)
                parts.Add(action.m_Bindings[j].ToDisplayString(options));
            return string.Join("/", parts.Where(p => p.Length > 0));
        }
        /// <summary>The bindings in the group (all when null), joined with " | ".</summary>
        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default, string group = null)
        {
            var texts = new List<string>();
            for (int i = 0; i < action.m_Bindings.Count; i++)
            {
                var b = action.m_Bindings[i];
                if (b.isPartOfComposite) continue;
                bool inGroup = group == null || (b.isComposite
                    ? action.m_Bindings.Skip(i + 1).TakeWhile(p => p.isPartOfComposite).Any(p => InputBinding.InGroup(p.groups, group))
                    : InputBinding.InGroup(b.groups, group));
                string s = inGroup ? action.GetBindingDisplayString(i, options) : "";
                if (s.Length > 0) texts.Add(s);
            }
            return string.Join(" | ", texts);
        }

        public static int GetBindingIndexForControl(this InputAction action, InputControl control)
        {
            for (int i = 0; i < action.m_Bindings.Count; i++)
            {
                var b = action.m_Bindings[i];
                if (!b.isComposite && action.Active(i) && !string.IsNullOrEmpty(b.effectivePath) && InputSystem.GetControl(b.effectivePath) == control) return i;
            }
            return -1;
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            var op = new RebindingOperation().WithAction(action);
            return bindingIndex >= 0 ? op.WithTargetBinding(bindingIndex) : op;
        }

        /// <summary>Waits for the host to press a control, then overrides the target binding with it. The press
        /// that matches (or cancels) is taken by the operation and not given to actions.</summary>
        public sealed class RebindingOperation : IDisposable
        {
            // Held through an Object so a cloned component holding the operation does not copy the action graph.
            InputActionReference m_Action;
            int m_BindingIndex = -1;
            string m_ExpectedType, m_Candidate;
            float m_Wait, m_MatchTime;
            readonly List<string> m_Excluded = new List<string>(), m_Cancel = new List<string>();
            Action<RebindingOperation> m_OnComplete, m_OnCancel;

            public InputAction action => m_Action?.action;
            public int bindingIndex => m_BindingIndex;
            public InputControl selectedControl { get; private set; }
            public bool started { get; private set; }
            public bool completed { get; private set; }
            public bool canceled { get; private set; }
            public string expectedControlType => m_ExpectedType;

            public RebindingOperation WithAction(InputAction action) { m_Action = InputActionReference.Create(action); return this; }
            public RebindingOperation WithTargetBinding(int bindingIndex) { m_BindingIndex = bindingIndex; return this; }
            public RebindingOperation WithExpectedControlType(string layoutName) { m_ExpectedType = layoutName; return this; }
            public RebindingOperation WithControlsExcluding(string path) { m_Excluded.Add(Key(path)); return this; }
            public RebindingOperation WithCancelingThrough(string binding) { m_Cancel.Add(Key(binding)); return this; }
            public RebindingOperation OnMatchWaitForAnother(float seconds) { m_Wait = seconds; return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }

            public RebindingOperation Start()
            {
                if (action == null) throw new InvalidOperationException("Must set action to rebind with WithAction()");
                if (action.enabled) throw new InvalidOperationException($"Cannot rebind action '{action}' while it is enabled");
                started = true; completed = canceled = false; m_Candidate = null; selectedControl = null;
                if (!InputSystem.rebinds.Contains(this)) InputSystem.rebinds.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (!started || completed || canceled) return;
                canceled = true; InputSystem.rebinds.Remove(this);
                InputSystem.SafeInvoke(m_OnCancel, this);
            }

            public void Dispose() { InputSystem.rebinds.Remove(this); started = false; }

            static string Key(string path) => InputSystem.Canon(path).ToLowerInvariant();

            // Offered a pressed button (and, for a stick push, the stick itself); returns whether it took it.
            internal bool Offer(string button, string vector, float now)
            {
                if (!started || completed || canceled) return false;
                if (m_Cancel.Contains(Key(button))) { Cancel(); return true; }
                bool wantsVector = m_ExpectedType is "Vector2" or "Stick" or "Dpad";
                string path = wantsVector ? vector : button;
                if (path == null || m_Excluded.Contains(Key(path)) || m_Excluded.Contains(Key(button))) return false;
                if (m_Candidate == null) { m_Candidate = path; m_MatchTime = now; if (m_Wait <= 0) Complete(); }
                return true;
            }

            internal void Tick(float now)
            {
                if (m_Candidate != null && !completed && !canceled && now - m_MatchTime >= m_Wait) Complete();
            }

            void Complete()
            {
                var a = action;
                int index = m_BindingIndex;
                if (index < 0)
                {
                    // No target given: the first plain binding for the same device, else the first plain binding.
                    string layout = InputSystem.LayoutOf(m_Candidate);
                    var plain = Enumerable.Range(0, a.m_Bindings.Count).Where(i => !a.m_Bindings[i].isComposite && !a.m_Bindings[i].isPartOfComposite).ToList();
                    index = plain.Where(i => InputSystem.LayoutOf(a.m_Bindings[i].path) == layout).DefaultIfEmpty(plain.DefaultIfEmpty(-1).First()).First();
                }
                selectedControl = InputSystem.GetControl(m_Candidate);
                if (index >= 0) a.SetOverride(index, m_Candidate);
                completed = true; InputSystem.rebinds.Remove(this);
                InputSystem.SafeInvoke(m_OnComplete, this);
            }
        }
    }
}
