// Stand-in for the C# class Unity's Input System generates from the game's input actions asset
// ("PonyActions"), written by hand: the asset's maps, actions, bindings and control schemes.
// Button actions list their bindings keyboard/mouse first, then gamepad, then joystick (HintManager and
// InputCustomizeButton index them that way); composites list the keyboard parts at 1-4 (1D axis: 1-2) and
// the gamepad parts at 6-9 (1D axis: 4-5). Navigate's binding 15 is the gamepad d-pad that InputManager scales.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public partial class @PonyActions : IInputActionCollection2, IDisposable
{
    /// <summary>
    /// Sole owner of both action maps and the three control schemes. Every wrapper member below
    /// forwards to it, so enabling, masking or destroying the asset affects every action reached
    /// through this class.
    /// </summary>
    public InputActionAsset asset { get; }
    /// <summary>
    /// Each instance parses its own asset, so two instances never share enable state, binding masks
    /// or overrides. Code that expects one set of bindings must keep to one instance.
    /// </summary>
    public @PonyActions()
    {
        // Bindings are indexed in the order listed, and a composite's header entry takes an index
        // of its own. In Move, WASD is 0, the D-Pad header is 5, the left stick is 10 and the
        // joystick is 11. In UI Submit, enter is 0 and space comes last at 3. In Navigate, the
        // three composites fill 0-14, which leaves the d-pad at 15 and the joystick at 16.
        // Reordering or inserting entries shifts every later index.
        asset = InputActionAsset.FromJson("""
        {
          "name": "PonyActions",
          "maps": [
            {
              "name": "Player",
              "actions": [
                { "name": "Move", "type": "Value", "expectedControlType": "Vector2" },
                { "name": "RadialMenu", "type": "Value", "expectedControlType": "Vector2" },
                { "name": "Talk", "type": "Button" },
                { "name": "Interact", "type": "Button" },
                { "name": "Jump", "type": "Button" },
                { "name": "Crouch", "type": "Button" },
                { "name": "Gallop", "type": "Button" },
                { "name": "Walk", "type": "Button" },
                { "name": "Pickup", "type": "Button" },
                { "name": "Use", "type": "Button" },
                { "name": "Sit", "type": "Button" },
                { "name": "ToggleMusic", "type": "Button" }
              ],
              "bindings": [
                { "name": "WASD", "path": "2DVector", "action": "Move", "isComposite": true },
                { "name": "up", "path": "<Keyboard>/w", "groups": "KeyboardMouse", "action": "Move", "isPartOfComposite": true },
                { "name": "down", "path": "<Keyboard>/s", "groups": "KeyboardMouse", "action": "Move", "isPartOfComposite": true },
                { "name": "left", "path": "<Keyboard>/a", "groups": "KeyboardMouse", "action": "Move", "isPartOfComposite": true },
                { "name": "right", "path": "<Keyboard>/d", "groups": "KeyboardMouse", "action": "Move", "isPartOfComposite": true },
                { "name": "D-Pad", "path": "2DVector", "action": "Move", "isComposite": true },
                { "name": "up", "path": "<Gamepad>/dpad/up", "groups": "Gamepad", "action": "Move", "isPartOfComposite": true },
                { "name": "down", "path": "<Gamepad>/dpad/down", "groups": "Gamepad", "action": "Move", "isPartOfComposite": true },
                { "name": "left", "path": "<Gamepad>/dpad/left", "groups": "Gamepad", "action": "Move", "isPartOfComposite": true },
                { "name": "right", "path": "<Gamepad>/dpad/right", "groups": "Gamepad", "action": "Move", "isPartOfComposite": true },
                { "path": "<Gamepad>/leftStick", "groups": "Gamepad", "action": "Move" },
                { "path": "<Joystick>/stick", "groups": "Joystick", "action": "Move" },
                { "path": "<Mouse>/position", "groups": "KeyboardMouse", "action": "RadialMenu" },
                { "path": "<Gamepad>/rightStick", "groups": "Gamepad", "action": "RadialMenu" },
                { "path": "<Joystick>/hat", "groups": "Joystick", "action": "RadialMenu" },
                { "path": "<Mouse>/leftButton", "groups": "KeyboardMouse", "action": "Talk" },
                { "path": "<Gamepad>/buttonSouth", "groups": "Gamepad", "action": "Talk" },
                { "path": "<Joystick>/trigger", "groups": "Joystick", "action": "Talk" },
                { "path": "<Keyboard>/e", "groups": "KeyboardMouse", "action": "Interact" },
                { "path": "<Gamepad>/buttonWest", "groups": "Gamepad", "action": "Interact" },
                { "path": "<Joystick>/button2", "groups": "Joystick", "action": "Interact" },
                { "path": "<Keyboard>/space", "groups": "KeyboardMouse", "action": "Jump" },
                { "path": "<Gamepad>/buttonNorth", "groups": "Gamepad", "action": "Jump" },
                { "path": "<Joystick>/button3", "groups": "Joystick", "action": "Jump" },
                { "path": "<Keyboard>/leftCtrl", "groups": "KeyboardMouse", "action": "Crouch" },
                { "path": "<Gamepad>/buttonEast", "groups": "Gamepad", "action": "Crouch" },
                { "path": "<Joystick>/button4", "groups": "Joystick", "action": "Crouch" },
                { "path": "<Keyboard>/leftShift", "groups": "KeyboardMouse", "action": "Gallop" },
                { "path": "<Gamepad>/rightTrigger", "groups": "Gamepad", "action": "Gallop" },
                { "path": "<Joystick>/button5", "groups": "Joystick", "action": "Gallop" },
                { "path": "<Keyboard>/leftAlt", "groups": "KeyboardMouse", "action": "Walk" },
                { "path": "<Gamepad>/leftStickPress", "groups": "Gamepad", "action": "Walk" },
                { "path": "<Joystick>/button6", "groups": "Joystick", "action": "Walk" },
                { "path": "<Keyboard>/f", "groups": "KeyboardMouse", "action": "Pickup" },
                { "path": "<Gamepad>/rightShoulder", "groups": "Gamepad", "action": "Pickup" },
                { "path": "<Joystick>/button7", "groups": "Joystick", "action": "Pickup" },
                { "path": "<Mouse>/rightButton", "groups": "KeyboardMouse", "action": "Use" },
                { "path": "<Gamepad>/leftTrigger", "groups": "Gamepad", "action": "Use" },
                { "path": "<Joystick>/button8", "groups": "Joystick", "action": "Use" },
                { "path": "<Keyboard>/x", "groups": "KeyboardMouse", "action": "Sit" },
                { "path": "<Gamepad>/rightStickPress", "groups": "Gamepad", "action": "Sit" },
                { "path": "<Joystick>/button9", "groups": "Joystick", "action": "Sit" },
                { "path": "<Keyboard>/m", "groups": "KeyboardMouse", "action": "ToggleMusic" },
                { "path": "<Gamepad>/select", "groups": "Gamepad", "action": "ToggleMusic" },
                { "path": "<Joystick>/button10", "groups": "Joystick", "action": "ToggleMusic" }
              ]
            },
            {
              "name": "UI",
              "actions": [
                { "name": "Navigate", "type": "PassThrough", "expectedControlType": "Vector2" },
                { "name": "Submit", "type": "Button" },
                { "name": "Cancel", "type": "Button" },
                { "name": "Pause", "type": "Button" },
                { "name": "SwapMenu", "type": "Button", "expectedControlType": "Axis" },
                { "name": "Point", "type": "PassThrough", "expectedControlType": "Vector2" },
                { "name": "Click", "type": "PassThrough" },
                { "name": "Interact", "type": "Button" }
              ],
              "bindings": [
                { "name": "WASD", "path": "2DVector", "action": "Navigate", "isComposite": true },
                { "name": "up", "path": "<Keyboard>/w", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "down", "path": "<Keyboard>/s", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "left", "path": "<Keyboard>/a", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "right", "path": "<Keyboard>/d", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "Arrows", "path": "2DVector", "action": "Navigate", "isComposite": true },
                { "name": "up", "path": "<Keyboard>/upArrow", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "down", "path": "<Keyboard>/downArrow", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "left", "path": "<Keyboard>/leftArrow", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "right", "path": "<Keyboard>/rightArrow", "groups": "KeyboardMouse", "action": "Navigate", "isPartOfComposite": true },
                { "name": "Left Stick", "path": "2DVector", "action": "Navigate", "isComposite": true },
                { "name": "up", "path": "<Gamepad>/leftStick/up", "groups": "Gamepad", "action": "Navigate", "isPartOfComposite": true },
                { "name": "down", "path": "<Gamepad>/leftStick/down", "groups": "Gamepad", "action": "Navigate", "isPartOfComposite": true },
                { "name": "left", "path": "<Gamepad>/leftStick/left", "groups": "Gamepad", "action": "Navigate", "isPartOfComposite": true },
                { "name": "right", "path": "<Gamepad>/leftStick/right", "groups": "Gamepad", "action": "Navigate", "isPartOfComposite": true },
                { "path": "<Gamepad>/dpad", "processors": "scaleVector2(x=1,y=1)", "groups": "Gamepad", "action": "Navigate" },
                { "path": "<Joystick>/stick", "groups": "Joystick", "action": "Navigate" },
                { "path": "<Keyboard>/enter", "groups": "KeyboardMouse", "action": "Submit" },
                { "path": "<Gamepad>/buttonSouth", "groups": "Gamepad", "action": "Submit" },
                { "path": "<Joystick>/trigger", "groups": "Joystick", "action": "Submit" },
                { "path": "<Keyboard>/space", "groups": "KeyboardMouse", "action": "Submit" },
                { "path": "<Keyboard>/backspace", "groups": "KeyboardMouse", "action": "Cancel" },
                { "path": "<Gamepad>/buttonEast", "groups": "Gamepad", "action": "Cancel" },
                { "path": "<Joystick>/button2", "groups": "Joystick", "action": "Cancel" },
                { "path": "<Keyboard>/escape", "groups": "KeyboardMouse", "action": "Pause" },
                { "path": "<Gamepad>/start", "groups": "Gamepad", "action": "Pause" },
                { "path": "<Joystick>/button11", "groups": "Joystick", "action": "Pause" },
                { "name": "Q/E", "path": "1DAxis", "action": "SwapMenu", "isComposite": true },
                { "name": "negative", "path": "<Keyboard>/q", "groups": "KeyboardMouse", "action": "SwapMenu", "isPartOfComposite": true },
                { "name": "positive", "path": "<Keyboard>/e", "groups": "KeyboardMouse", "action": "SwapMenu", "isPartOfComposite": true },
                { "name": "Bumpers", "path": "1DAxis", "action": "SwapMenu", "isComposite": true },
                { "name": "negative", "path": "<Gamepad>/leftShoulder", "groups": "Gamepad", "action": "SwapMenu", "isPartOfComposite": true },
                { "name": "positive", "path": "<Gamepad>/rightShoulder", "groups": "Gamepad", "action": "SwapMenu", "isPartOfComposite": true },
                { "name": "Buttons 4/5", "path": "1DAxis", "action": "SwapMenu", "isComposite": true },
                { "name": "negative", "path": "<Joystick>/button4", "groups": "Joystick", "action": "SwapMenu", "isPartOfComposite": true },
                { "name": "positive", "path": "<Joystick>/button5", "groups": "Joystick", "action": "SwapMenu", "isPartOfComposite": true },
                { "path": "<Mouse>/position", "groups": "KeyboardMouse", "action": "Point" },
                { "path": "<Mouse>/leftButton", "groups": "KeyboardMouse", "action": "Click" },
                { "path": "<Keyboard>/e", "groups": "KeyboardMouse", "action": "Interact" },
                { "path": "<Gamepad>/buttonWest", "groups": "Gamepad", "action": "Interact" },
                { "path": "<Joystick>/button2", "groups": "Joystick", "action": "Interact" }
              ]
            }
          ],
          "controlSchemes": [
            { "name": "KeyboardMouse", "bindingGroup": "KeyboardMouse", "devices": [ { "devicePath": "<Keyboard>" }, { "devicePath": "<Mouse>" } ] },
            { "name": "Gamepad", "bindingGroup": "Gamepad", "devices": [ { "devicePath": "<Gamepad>" } ] },
            { "name": "Joystick", "bindingGroup": "Joystick", "devices": [ { "devicePath": "<Joystick>" } ] }
          ]
        }
        """);
        // With throwIfNotFound set, a map or action name that does not match the JSON throws here
        // at construction. Otherwise a null would surface later, at first use.
        m_Player = asset.FindActionMap("Player", throwIfNotFound: true);
        // Move is a Value action, so when WASD, the d-pad and the left stick are all bound, the
        // Input System follows whichever control is most actuated. It does not sum them.
        m_Player_Move = m_Player.FindAction("Move", throwIfNotFound: true);
        // RadialMenu mixes sources. <Mouse>/position reports screen-space pixels, while the
        // gamepad right stick and joystick hat report a direction with components in -1..1. A
        // reader must treat the KeyboardMouse case separately.
        m_Player_RadialMenu = m_Player.FindAction("RadialMenu", throwIfNotFound: true);
        // Talk shares <Mouse>/leftButton with UI Click and <Gamepad>/buttonSouth with UI Submit.
        // With both maps enabled, one press reaches both actions.
        m_Player_Talk = m_Player.FindAction("Talk", throwIfNotFound: true);
        // Player Interact and UI Interact both bind <Keyboard>/e, which is also SwapMenu's
        // positive part. Pressing E with both maps enabled fires all three.
        m_Player_Interact = m_Player.FindAction("Interact", throwIfNotFound: true);
        m_Player_Jump = m_Player.FindAction("Jump", throwIfNotFound: true);
        m_Player_Crouch = m_Player.FindAction("Crouch", throwIfNotFound: true);
        m_Player_Gallop = m_Player.FindAction("Gallop", throwIfNotFound: true);
        m_Player_Walk = m_Player.FindAction("Walk", throwIfNotFound: true);
        m_Player_Pickup = m_Player.FindAction("Pickup", throwIfNotFound: true);
        m_Player_Use = m_Player.FindAction("Use", throwIfNotFound: true);
        m_Player_Sit = m_Player.FindAction("Sit", throwIfNotFound: true);
        m_Player_ToggleMusic = m_Player.FindAction("ToggleMusic", throwIfNotFound: true);
        // The UI map is fetched after the Player map, but only lookup order differs here. Neither
        // map is enabled until Enable is called on the asset or on a map.
        m_UI = asset.FindActionMap("UI", throwIfNotFound: true);
        // Navigate is PassThrough, so every value change from any bound control is reported as it
        // happens. There is no disambiguation, unlike Move's Value type.
        m_UI_Navigate = m_UI.FindAction("Navigate", throwIfNotFound: true);
        m_UI_Submit = m_UI.FindAction("Submit", throwIfNotFound: true);
        m_UI_Cancel = m_UI.FindAction("Cancel", throwIfNotFound: true);
        m_UI_Pause = m_UI.FindAction("Pause", throwIfNotFound: true);
        // SwapMenu reads as a float from its 1D axis composites. The negative part alone gives -1
        // (Q, left shoulder, joystick button 4) and the positive part alone gives +1. With the
        // default composite settings, pressing both sides gives 0. The Button type makes the
        // action perform on press, so a handler reads the sign with ReadValue<float>.
        m_UI_SwapMenu = m_UI.FindAction("SwapMenu", throwIfNotFound: true);
        m_UI_Point = m_UI.FindAction("Point", throwIfNotFound: true);
        m_UI_Click = m_UI.FindAction("Click", throwIfNotFound: true);
    }

    /// <summary>
    /// Object.Destroy removes the asset at the end of the current frame, not immediately. Once
    /// disposed, none of the cached action fields or wrapper structs should be used.
    /// </summary>
    public void Dispose() => UnityEngine.Object.Destroy(asset);
    /// <summary>
    /// The mask applies across both maps at once. For example, new InputBinding { groups =
    /// "Gamepad" } leaves only gamepad-group bindings active, and null restores all of them.
    /// </summary>
    public InputBinding? bindingMask { get => asset.bindingMask; set => asset.bindingMask = value; }
    /// <summary>
    /// Yields the actions of every map in the asset, Player's first and then UI's, including UI
    /// actions that have no cached field here.
    /// </summary>
    public IEnumerator<InputAction> GetEnumerator() => asset.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    /// <summary>
    /// Enables both maps together. Because several physical inputs are bound in both maps, callers
    /// that want only gameplay or only menu input should use Player.Enable or UI.Enable instead.
    /// </summary>
    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();
    /// <summary>
    /// An unqualified name such as "Interact" exists in both maps and is ambiguous. Pass
    /// "UI/Interact" or "Player/Interact" to choose one. A missing name returns null unless
    /// throwIfNotFound is true.
    /// </summary>
    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) => asset.FindAction(actionNameOrId, throwIfNotFound);

    // Player
    private readonly InputActionMap m_Player;
    /// <summary>
    /// The Player action fields are set once in the constructor and never reassigned. Their names
    /// must match the JSON, or construction throws.
    /// </summary>
    private readonly InputAction m_Player_Move;
    private readonly InputAction m_Player_RadialMenu;
    private readonly InputAction m_Player_Talk;
    private readonly InputAction m_Player_Interact;
    private readonly InputAction m_Player_Jump;
    private readonly InputAction m_Player_Crouch;
    private readonly InputAction m_Player_Gallop;
    private readonly InputAction m_Player_Walk;
    private readonly InputAction m_Player_Pickup;
    private readonly InputAction m_Player_Use;
    private readonly InputAction m_Player_Sit;
    private readonly InputAction m_Player_ToggleMusic;
    /// <summary>
    /// PlayerActions holds only a reference back to the owning instance. Every copy returned by
    /// Player reads the same map and actions, so enabling through one copy is seen by all.
    /// </summary>
    public struct PlayerActions
    {
        private @PonyActions m_Wrapper;
        /// <summary>
        /// No null check is made. A default-constructed PlayerActions has a null wrapper, and every
        /// member then throws on access.
        /// </summary>
        public PlayerActions(@PonyActions wrapper) { m_Wrapper = wrapper; }
        public InputAction @Move => m_Wrapper.m_Player_Move;
        public InputAction @RadialMenu => m_Wrapper.m_Player_RadialMenu;
        public InputAction @Talk => m_Wrapper.m_Player_Talk;
        public InputAction @Interact => m_Wrapper.m_Player_Interact;
        public InputAction @Jump => m_Wrapper.m_Player_Jump;
        public InputAction @Crouch => m_Wrapper.m_Player_Crouch;
        public InputAction @Gallop => m_Wrapper.m_Player_Gallop;
        public InputAction @Walk => m_Wrapper.m_Player_Walk;
        public InputAction @Pickup => m_Wrapper.m_Player_Pickup;
        public InputAction @Use => m_Wrapper.m_Player_Use;
        public InputAction @Sit => m_Wrapper.m_Player_Sit;
        public InputAction @ToggleMusic => m_Wrapper.m_Player_ToggleMusic;
        /// <summary>
        /// Returns the same map object each time, so calls made on it act on the live Player map
        /// inside the asset.
        /// </summary>
        public InputActionMap Get() { return m_Wrapper.m_Player; }
        /// <summary>
        /// Enables only the Player map and leaves the UI map's state untouched, so gameplay and
        /// menu input can be switched independently.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        /// <summary>
        /// Reports the map's own state. It is true after either Player.Enable or the asset-wide
        /// Enable.
        /// </summary>
        public bool enabled => Get().enabled;
        /// <summary>
        /// Lets a PlayerActions value be passed wherever an InputActionMap is expected, for example
        /// to a rebinding or enable call, without calling Get first.
        /// </summary>
        public static implicit operator InputActionMap(PlayerActions set) { return set.Get(); }
    }
    /// <summary>
    /// Builds a new struct on every access. This is cheap, because only the wrapper reference is
    /// copied.
    /// </summary>
    public PlayerActions @Player => new PlayerActions(this);

    // UI
    private readonly InputActionMap m_UI;
    /// <summary>
    /// Like the Player fields, the UI action fields are filled once by the constructor, so each
    /// wrapper property returns the same InputAction object every time.
    /// </summary>
    private readonly InputAction m_UI_Navigate;
    private readonly InputAction m_UI_Submit;
    private readonly InputAction m_UI_Cancel;
    private readonly InputAction m_UI_Pause;
    private readonly InputAction m_UI_SwapMenu;
    private readonly InputAction m_UI_Point;
    private readonly InputAction m_UI_Click;
    /// <summary>
    /// UIActions follows the same pattern as PlayerActions: it holds a back-reference to the owning
    /// instance and hands out the cached UI actions. Enable and Disable act on the UI map alone.
    /// </summary>
    public struct UIActions
    {
        private @PonyActions m_Wrapper;
        public UIActions(@PonyActions wrapper) { m_Wrapper = wrapper; }
        public InputAction @Navigate => m_Wrapper.m_UI_Navigate;
        public InputAction @Submit => m_Wrapper.m_UI_Submit;
        public InputAction @Cancel => m_Wrapper.m_UI_Cancel;
        public InputAction @Pause => m_Wrapper.m_UI_Pause;
        public InputAction @SwapMenu => m_Wrapper.m_UI_SwapMenu;
        /// <summary>
        /// Point is PassThrough on &lt;Mouse&gt;/position, so it reports every cursor move in
        /// screen pixels. It has no gamepad or joystick binding.
        /// </summary>
        public InputAction @Point => m_Wrapper.m_UI_Point;
        /// <summary>
        /// Click is bound only to &lt;Mouse&gt;/leftButton, so with a Gamepad or Joystick mask it
        /// has no active binding.
        /// </summary>
        public InputAction @Click => m_Wrapper.m_UI_Click;
        public InputActionMap Get() { return m_Wrapper.m_UI; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(UIActions set) { return set.Get(); }
    }
    /// <summary>
    /// Returns a new lightweight struct on each access. All copies share the one UI map.
    /// </summary>
    public UIActions @UI => new UIActions(this);

    /// <summary>
    /// FindControlScheme returns a nullable value, and .Value throws InvalidOperationException if
    /// no scheme has this name. The name must stay equal to the JSON entry, whose bindingGroup is
    /// the string used in each binding's groups field.
    /// </summary>
    public InputControlScheme KeyboardMouseScheme => asset.FindControlScheme("KeyboardMouse").Value;
    /// <summary>
    /// The Gamepad scheme requires only &lt;Gamepad&gt;, so bindings grouped "Gamepad" pair with
    /// gamepad devices alone.
    /// </summary>
    public InputControlScheme GamepadScheme => asset.FindControlScheme("Gamepad").Value;
    /// <summary>
    /// Each access repeats the lookup and returns a copy of the scheme. Changing the returned value
    /// does not alter the asset.
    /// </summary>
    public InputControlScheme JoystickScheme => asset.FindControlScheme("Joystick").Value;
}
