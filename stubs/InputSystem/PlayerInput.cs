// Stand-in for Unity's Input System package (PlayerInput, UI input module, layouts): not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Owns an action asset for one player: enables one action map at a time, masks the bindings to the
    /// current control scheme and switches scheme to the device the host last used. Handlers are reached
    /// through onActionTriggered (every started/performed/canceled of its asset) and onControlsChanged
    /// (a scheme switch, or a binding override of its actions applied or removed).
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        // Only Objects and strings are kept, so cloning the component shares the asset.
        [SerializeField] InputActionAsset m_Actions;
        [SerializeField] string m_DefaultActionMap, m_DefaultControlScheme;
        [SerializeField] bool m_NeverAutoSwitch;
        string m_CurrentMap, m_Scheme;
        bool m_Hooked => InputSystem.players.Contains(this);

        public event Action<InputAction.CallbackContext> onActionTriggered;
        public event Action<PlayerInput> onControlsChanged;

        public static IReadOnlyList<PlayerInput> all => InputSystem.players;
        public string defaultActionMap { get => m_DefaultActionMap; set => m_DefaultActionMap = value; }
        public string defaultControlScheme { get => m_DefaultControlScheme; set => m_DefaultControlScheme = value; }
        public bool neverAutoSwitchControlSchemes { get => m_NeverAutoSwitch; set => m_NeverAutoSwitch = value; }
        public bool inputIsActive => currentActionMap?.enabled ?? false;
        public string currentControlScheme => m_Scheme;
        public IReadOnlyList<InputDevice> devices =>
            InputSystem.devices.Where(d => m_Actions?.FindControlScheme(m_Scheme ?? "")?.Uses(d.layout) ?? false).ToList();

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value) return;
                bool hooked = m_Hooked;
                if (hooked) Unhook();
                m_Actions = value;
                if (hooked) Hook();
            }
        }

        /// <summary>Setting it disables the previous map and enables this one.</summary>
        public InputActionMap currentActionMap
        {
            get => m_Actions?.FindActionMap(m_CurrentMap ?? "");
            set
            {
                if (m_Hooked) currentActionMap?.Disable();
                m_CurrentMap = value?.name;
                if (m_Hooked) value?.Enable();
            }
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = m_Actions?.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'"); return; }
            currentActionMap = map;
        }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            if (m_Actions?.FindControlScheme(controlScheme) == null) return false;
            SetScheme(m_Actions.FindControlScheme(controlScheme).Value.name);
            return true;
        }

        public void ActivateInput() => currentActionMap?.Enable();
        public void DeactivateInput() => currentActionMap?.Disable();

        void OnEnable() => Hook();
        void OnDisable() => Unhook();

        void Hook()
        {
            if (!InputSystem.players.Contains(this)) InputSystem.players.Add(this);
            if (m_Actions == null) return;
            foreach (var m in m_Actions.actionMaps) m.actionTriggered += Relay;
            m_Actions.overridesChanged += ControlsChanged;
            if (m_Scheme == null || m_Actions.FindControlScheme(m_Scheme) == null)
                m_Scheme = m_Actions.FindControlScheme(m_DefaultControlScheme ?? "")?.name ?? m_Actions.controlSchemes.Select(s => s.name).FirstOrDefault();
            ApplyMask();
            m_Actions.Reevaluate();
            var map = m_Actions.FindActionMap(m_CurrentMap ?? m_DefaultActionMap ?? "") ?? m_Actions.actionMaps.FirstOrDefault();
            m_CurrentMap = map?.name;
            map?.Enable();
        }

        void Unhook()
        {
            if (m_Actions != null)
            {
                currentActionMap?.Disable();
                foreach (var m in m_Actions.actionMaps) m.actionTriggered -= Relay;
                m_Actions.overridesChanged -= ControlsChanged;
            }
            InputSystem.players.Remove(this);
        }

        void Relay(InputAction.CallbackContext context) => InputSystem.SafeInvoke(onActionTriggered, context);

        // A scheme switch, or an override of its actions applied, loaded or removed, changes the controls they are bound to.
        void ControlsChanged() => InputSystem.SafeInvoke(onControlsChanged, this);

        void ApplyMask()
        {
            var scheme = m_Actions?.FindControlScheme(m_Scheme ?? "");
            m_Actions?.SetMaskQuietly(scheme.HasValue ? InputBinding.MaskByGroup(scheme.Value.bindingGroup) : (InputBinding?)null);
        }

        // Listeners hear of the new scheme before the actions react to the controls it brings in.
        void SetScheme(string scheme)
        {
            if (m_Scheme == scheme) return;
            m_Scheme = scheme;
            ApplyMask();
            ControlsChanged();
            m_Actions?.Reevaluate();
        }

        // The host used a device: move to a scheme that has it, unless the current one does or switching is off.
        internal void DeviceUsed(string layout)
        {
            if (m_NeverAutoSwitch || m_Actions == null || !isActiveAndEnabled) return;
            if (m_Actions.FindControlScheme(m_Scheme ?? "")?.Uses(layout) ?? false) return;
            var s = m_Actions.controlSchemes.FirstOrDefault(x => x.Uses(layout));
            if (s.name != null) SetScheme(s.name);
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>Drives UI from an action asset's UI map; nothing in the game reads it, so it only holds its references.</summary>
    public class InputSystemUIInputModule : MonoBehaviour
    {
        public InputActionAsset actionsAsset { get; set; }
        public InputActionReference point { get; set; }
        public InputActionReference leftClick { get; set; }
        public InputActionReference move { get; set; }
        public InputActionReference submit { get; set; }
        public InputActionReference cancel { get; set; }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    /// <summary>Only here because a script imports the namespace; device layouts are fixed in this stand-in.</summary>
    public class InputControlLayout
    {
        public string name { get; }
        internal InputControlLayout(string name) { this.name = name; }
    }
}
