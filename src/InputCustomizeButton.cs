/*
 * Shows an input action's current binding on a button and lets the player rebind it. GetInputText
 * works out a binding index from the active control scheme, the control type and the direction. It
 * shows that binding's display string, and flags a duplicate check that runs once in the next
 * FixedUpdate. SetNewBinding opens a popup and starts one interactive rebind per referenced
 * action, all at the same index. A completed or cancelled rebind disposes finished operations,
 * re-enables its action, saves all overrides to PlayerPrefs as JSON, refreshes the text and closes
 * the popup after a short scheme-dependent delay.
 */
using UnityEngine;
using UI = UnityEngine.UI;

using System.Collections.Generic;

using static UnityEngine.InputSystem.InputActionRebindingExtensions;
using static UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation;

using UnityEngine.InputSystem;

public class InputCustomizeButton : MonoBehaviour
{

    [Tooltip("Reference to action(s) that will be rebound from the UI.")]
    public InputActionReference[] refActions;
    InputActionReference thisAction;

    public PMSettings pMSettings;
    PauseMenu pauseMenu;

    [HideInInspector]
    public AutoScroll autoScroll;
    PlayerInput playerInput;

    TMPro.TMP_Text buttonText;

    [HideInInspector]
    public InputActionReference menuAltNav;

    /// <summary>
    /// Holds one slot per refActions entry, in the same order. GetReferences fills it with
    /// placeholders, and each SetNewBinding replaces them with running operations.
    /// </summary>
    public List<RebindingOperation> rebindingOperations = new List<RebindingOperation>();

    /// <summary>
    /// When the Gamepad or Joystick scheme is active, its offset is added to the computed index to
    /// shift it past extra bindings in the action.
    /// </summary>
    public int bindingIndex, gamepadOffset, joystickOffset;
    /// <summary>
    /// Seconds to wait before closing the popup after a rebind ends. SetNewBinding sets it per
    /// scheme.
    /// </summary>
    float inputReturnDelay;

    public vectorDirections vectorDirection;
    public controlTypes controlType;
    public enum controlTypes
    {
        button, axis, vector2
    }
    public enum vectorDirections
    {
        Up, Down, Left, Right
    }

    /// <summary>
    /// Set whenever a binding is displayed, then cleared and acted on in the next FixedUpdate, so
    /// the duplicate check runs outside GetInputText.
    /// </summary>
    bool waitingToCheckForDupes;

    private void Awake()
    {
        GetInputText();
    }

    void FixedUpdate()
    {
        if (waitingToCheckForDupes)
        {
            waitingToCheckForDupes = false;
            pMSettings.inputManager.CheckForDuplicateBinding(this);
        }
    }

    void GetReferences()
    {
        // Setting thisAction marks the references as fetched for GetInputText. refActions needs at
        // least one entry.
        thisAction = refActions[0];

        foreach (var RA in refActions)
        {
            rebindingOperations.Add(new RebindingOperation());
        }

        buttonText = GetComponentInChildren<TMPro.TMP_Text>();
        pauseMenu = pMSettings.pauseMenu;
        // PlayerInput is reached through pMSettings.pauseMenu, so pMSettings must be assigned
        // before Awake runs.
        playerInput = pauseMenu.playerInput;
    }

    void GetBindingIndex()
    {
        // we have three options:
        // index 0 is the keyboard/mouse bindings,
        // index 1 is gamepad,
        // index 2 is joystick

        int controlScheme = 0;
        int offset = 0;

        // KeyboardMouse, or any other name, keeps scheme 0 and adds no offset.
        switch (playerInput.currentControlScheme)
        {
            case "Gamepad":
                controlScheme = 1;
                offset += gamepadOffset;
                break;
            case "Joystick":
                controlScheme = 2;
                offset += joystickOffset;
                break;
        }

        // Each call starts from the scheme's own index (joystick 2, which no case below names), so
        // the offset is not added again on every scheme change.
        bindingIndex = controlScheme;

        switch (controlType)
        {
            case (controlTypes.button):

                // These cases reassign the values bindingIndex already holds, and joystick keeps
                // 2.
                switch (controlScheme)
                {
                    case 0:
                        bindingIndex = 0;
                        break;
                    case 1:
                        bindingIndex = 1;
                        break;
                }

                break;
            case (controlTypes.axis):

                // Axis indices skip the composite entries. Keyboard negative/positive are 1 and 2,
                // and the gamepad pair follows at 4 and 5. Up and Down keep the scheme's index.
                switch (controlScheme)
                {
                    case 0:
                        switch (vectorDirection)
                        {
                            case vectorDirections.Left:
                                bindingIndex = 1;
                                break;
                            case vectorDirections.Right:
                                bindingIndex = 2;
                                break;
                        }
                        break;
                    case 1:
                        switch (vectorDirection)
                        {
                            case vectorDirections.Left:
                                bindingIndex = 4;
                                break;
                            case vectorDirections.Right:
                                bindingIndex = 5;
                                break;
                        }
                        break;
                }
                break;
            case (controlTypes.vector2):

                // Keyboard directions use indices 1 to 4 and gamepad directions 6 to 9, which
                // leaves 0 and 5 for the entries before each group. Joystick keeps index 2.
                switch (controlScheme)
                {
                    case 0:
                        switch (vectorDirection)
                        {
                            case vectorDirections.Up:
                                bindingIndex = 1;
                                break;
                            case vectorDirections.Down:
                                bindingIndex = 2;
                                break;
                            case vectorDirections.Left:
                                bindingIndex = 3;
                                break;
                            case vectorDirections.Right:
                                bindingIndex = 4;
                                break;
                        }
                        break;
                    case 1:
                        switch (vectorDirection)
                        {
                            case vectorDirections.Up:
                                bindingIndex = 6;
                                break;
                            case vectorDirections.Down:
                                bindingIndex = 7;
                                break;
                            case vectorDirections.Left:
                                bindingIndex = 8;
                                break;
                            case vectorDirections.Right:
                                bindingIndex = 9;
                                break;
                        }
                        break;
                }
                break;
        }

        // Example: Gamepad, vector2, Left and a gamepadOffset of 2 give scheme 1, index 8, then 8
        // + 2 = 10.
        bindingIndex += offset;
    }

    [ContextMenu("Get Input Text")]
    public void GetInputText()
    {
        if (thisAction == null) GetReferences();

        // On keyboard and mouse the RadialMenu action shows a fixed label and the button is
        // disabled, instead of a binding being shown.
        if (thisAction.action.name == "RadialMenu" && playerInput.currentControlScheme == "KeyboardMouse")
        {
            buttonText.text = "[Mouse Position]";
            ToggleInteractivity(false);
            return;
        }

        // Re-enables a button that an earlier keyboard-and-mouse pass disabled, for example after
        // a switch to gamepad.
        if (!GetComponent<UI.Button>().interactable) ToggleInteractivity(true);

        GetBindingIndex();
        // bindingIndex must be within the action's bindings count, or this indexing throws.
        var input = thisAction.action.bindings[bindingIndex].ToDisplayString();

        if (!string.IsNullOrEmpty(input))
        {
            buttonText.text = input;
            // The duplicate check is only queued when there is a binding to compare. An empty
            // binding shows [Disabled].
            waitingToCheckForDupes = true;
        }
        else
        {
            buttonText.text = "[Disabled]";
        }
    }

    void ToggleInteractivity(bool enable)
    {
        if (enable)
        {
            GetComponent<UI.Button>().interactable = true;
            // Enabling sets both texts to white and shows the background image. Disabling sets
            // them to grey (0.651) and hides the image. The parent search also covers this button,
            // so it may find this button's own text if that comes first.
            GetComponentInChildren<TMPro.TMP_Text>(true).color = new Color(1, 1, 1);
            transform.parent.GetComponentInChildren<TMPro.TMP_Text>(true).color = new Color(1, 1, 1);
            GetComponent<UI.Image>().enabled = true;
        }
        else
        {
            GetComponent<UI.Button>().interactable = false;
            GetComponentInChildren<TMPro.TMP_Text>(true).color = new Color(0.651f, 0.651f, 0.651f);
            transform.parent.GetComponentInChildren<TMPro.TMP_Text>(true).color = new Color(0.651f, 0.651f, 0.651f);
            GetComponent<UI.Image>().enabled = false;
        }
    }

    public void SetNewBinding()
    {
        pMSettings.lastSelectedButton = GetComponent<UI.Button>();
        // Automatic scheme switching is off while listening for the new input and is turned back
        // on in RebindComplete.
        playerInput.neverAutoSwitchControlSchemes = true;

        if (controlType != controlTypes.button)
        {
            // Axis and vector2 controls add their direction to the popup text, so each direction's
            // prompt is distinct.
            pMSettings.TogglePopUp("3/" + thisAction.action.name + " " + vectorDirection.ToString());
        }
        else
        {
            pMSettings.TogglePopUp("3/" + thisAction.action.name);
        }

        // The scheme sets both the cancel control and the close delay: Gamepad cancels with Start
        // and waits 0.1 s, the others cancel with Escape and close at once.
        string path = "";
        switch (playerInput.currentControlScheme) // cancel paths
        {
            case "KeyboardMouse":
                path = "<keyboard>/escape";
                inputReturnDelay = 0f;
                break;
            case "Gamepad":
                path = "<gamepad>/start";
                inputReturnDelay = 0.1f;
                break;
            case "Joystick":
                path = "<keyboard>/escape";
                inputReturnDelay = 0f;
                break;
        }

        // By default the right Meta key is excluded. For actions in the UI map, the left mouse
        // button is excluded instead.
        string excludedControl = "<Keyboard>/rightMeta";

        if (thisAction.action.actionMap.name == "UI") // i.e., includes "Navigate" action
        {
            excludedControl = "<Mouse>/leftButton"; // we're not allowed to use LMB bindings in this menu
        }

        for (int i = 0; i < rebindingOperations.Count; i++)
        {
            int index = i; // each callback receives the index of its own refAction
            // Each action is disabled while it is rebound, and is re-enabled by its own
            // operation's callback.
            refActions[i].action.Disable();
            // Only Button-type controls are accepted. After a match, the operation waits 0.25 s
            // for another candidate before completing, and cancel and complete share one handler.
            rebindingOperations[i] = refActions[i].action.PerformInteractiveRebinding(bindingIndex)
                .WithCancelingThrough(path)
                .WithControlsExcluding(excludedControl)
                .WithControlsExcluding("<Mouse>/press")
                .WithExpectedControlType("Button") // this "verifies" the input (as far as I can tell)
                .OnMatchWaitForAnother(0.25f)
                .OnCancel(operation => RebindComplete(index))
                .OnComplete(operation => RebindComplete(index))
                .Start();
        }
    }

    void DisposeAllRebindOperations()
    {
        foreach (RebindingOperation op in rebindingOperations)
        {
            // Only finished operations are disposed; any still listening are left running.
            if (op.canceled || op.completed)
            {
                op.Dispose();
            }

        }

    }

    void RebindComplete(int which = 0)
    {
        DisposeAllRebindOperations();

        refActions[which].action.Enable();

        SaveBindings();
        GetInputText();
        playerInput.neverAutoSwitchControlSchemes = false;

        // ToggleControls is invoked by name after inputReturnDelay, so the method name must stay
        // in step with this string.
        Invoke("ToggleControls", inputReturnDelay);
    }

    void ToggleControls()
    {
        pMSettings.TogglePopUp("0");
    }

    void SaveBindings()
    {
        // Saves the overrides for every action in the PlayerInput's asset, not only this button's,
        // under the "Rebinds" key.
        var rebinds = playerInput.actions.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString("Rebinds", rebinds);
    }
}
