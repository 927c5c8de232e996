using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;

/// <summary>
/// Keeps the aiming angle from the mouse or stick, applies saved input settings, and flags clashing
/// bindings.
/// </summary>
public class InputManager : MonoBehaviour
{
    #region Variables
    [HideInInspector] public List<InputCustomizeButton> inputButtons = new List<InputCustomizeButton>();
    [HideInInspector] public List<string> currentBindings = new List<string>();

    public Slider buttonHoldSlider;
    public TMP_InputField inputField;

    public CurrentDeviceUI deviceUI;
    public Toggle holdToRespondToggle;

    public List<FlexibleIconPrompt> flexPrompts;

    public Transform player;
    public Transform inputButtonsParent;

    DialogueController dialogueController;

    [HideInInspector]
    public PlayerInput playerInput;
    public InputActionReference menuAltNav;

    public bool startInTestMode; //Used for getting all button references but skips the loaded screen. 
    public float buttonHoldTime;

    bool stickIsOverwritingMouse;

    [HideInInspector]
    public Vector2 mousePOS;

    [HideInInspector]
    public float angle;

    public float radialDeadzone;
    float originalRadialDeadzone;

    [HideInInspector]
    public bool inRadialDeadzone;
    #endregion

    #region DeviceManagement
    /// <summary>
    /// Aims based on relative position to stick below radialDeadzone.
    /// </summary>
    /// <param name="context"></param>
    public void AnalogStickAiming(InputAction.CallbackContext context)
    {
        //Get Relative Direction

        Vector2 inputVector = context.ReadValue<Vector2>();
        // Magnitude is capped at 1, so an overshooting stick reading of (0.8, 0.8) (length 1.13)
        // becomes about (0.71, 0.71).
        float inputMagnitude = inputVector.magnitude;
        inputMagnitude = Mathf.Clamp01(inputMagnitude);

        Vector2 normalisedVector = inputVector;
        normalisedVector.Normalize();

        // A zero stick reading stays zero because Normalize leaves tiny vectors at zero.
        Vector2 scaleNormlisedMaxToN = normalisedVector * inputMagnitude;


        //With distance set from center, can check which direction they were facing relative to it.

        if(stickIsOverwritingMouse) mousePOS = scaleNormlisedMaxToN;
    }
    #endregion

    private void Awake()
    {
        playerInput = player.GetComponent<PlayerInput>();
        dialogueController = player.GetComponent<DialogueController>();

        if(inputButtonsParent == null) return;
        foreach(InputCustomizeButton b in inputButtonsParent.GetComponentsInChildren<InputCustomizeButton>())
        {
            inputButtons.Add(b);
            b.menuAltNav = this.menuAltNav;
        }
    }

    void Start()
    {
        // Test mode also skips saving originalRadialDeadzone, so it stays zero for later device
        // switches.
        if(startInTestMode) return;

        originalRadialDeadzone = radialDeadzone;
        // The inspector value is a fraction of screen height: 0.1 on a 1080-pixel screen gives 108
        // pixels.
        radialDeadzone *= Screen.height; //Get a pixel value to compare to later

        LoadCustomBindings();
        RefreshUI();
    }

    void Update()
    {
        if(!stickIsOverwritingMouse)
        {
            // Mouse position in pixels measured from the screen centre, matching the units of the
            // pixel deadzone.
            mousePOS.x = Input.mousePosition.x - (Screen.width/2);
            mousePOS.y = Input.mousePosition.y - (Screen.height/2);
        }

        // The deadzone is a square, checked per axis, and angle keeps its last value while inside
        // it.
        if(Mathf.Abs(mousePOS.x) > radialDeadzone || Mathf.Abs(mousePOS.y) > radialDeadzone)
        {
            if(inRadialDeadzone) inRadialDeadzone = false;

            // 0 is down, 90 left, 180 up and 270 right. Before the wrap the range is -90 to 270,
            // and after it 0 to 360.
            angle = Mathf.Atan2(mousePOS.y, -mousePOS.x) / Mathf.PI;
            angle *= 180;
            angle += 90;

            //Full 360 in the other direction if in negative
            if(angle < 0)
            {
                angle += 360;
            }
        }
        else
        {
            if(!inRadialDeadzone) inRadialDeadzone = true;
        }
        
    }
    /// <summary>
    /// Reloads various related components' data, to be run after adjustments from settings menu.
    /// </summary>
    public void RefreshUI()
    {
        //Load in current data
        buttonHoldTime = PlayerPrefs.GetFloat("Button Hold Time", 0.3f);
        // With nothing saved, the hold time is 0.3 seconds.
        buttonHoldSlider.value = buttonHoldTime;
        inputField.text = buttonHoldTime.ToString("F2");

        if(PlayerPrefs.GetInt("Radial Menus Stay Open", 1) == 1)
        {
            holdToRespondToggle.isOn = true;
        }
        else
        {
            holdToRespondToggle.isOn = false;
        }
        // This also writes the preference back and, when stay-open is off, clears the pinned and
        // fragile flags.
        ToggleMustHoldToRespond(holdToRespondToggle.isOn);

        //Check for duplicate input bindings
        for(int x = 0; x < inputButtons.Count; x++)
        {
            inputButtons[x].GetInputText();

            //Add new spot in list if not enough exist
            if(currentBindings.Count < (x + 1))
            {
                // currentBindings grows to match inputButtons but is never shortened.
                currentBindings.Add("");
            }

            //Define new bindings for the appropriate spot in the list
            currentBindings[x] = inputButtons[x].refActions[0].action.bindings[inputButtons[x].bindingIndex].ToDisplayString();
            
            // Each entry is the action map name, a colon, then the display string, which
            // CheckForBindingConflicts splits apart.
            string newString = currentBindings[x].Insert(0, inputButtons[x].refActions[0].action.actionMap.name + ":");
            
            currentBindings[x] = newString;
        }
        CheckForBindingConflicts();
        RefreshALLPrompts();
    }
    /// <summary>
    /// Checks for issues between all input bindings. 
    /// </summary>
    void CheckForBindingConflicts()
    {
        // Only the "Player" and "UI" maps are collected; bindings from other maps are ignored.
        List<string> actionMapCondensed = new List<string>();
        List<string> UIMapCondensed = new List<string>();
        bool thereIsConflict = false;
        foreach(string bind in currentBindings)
        {
            string[] broken = bind.Split(':');
            if(broken[0] == "Player")
            {
                actionMapCondensed.Add(broken[1]);
            }
            else if(broken[0] == "UI")
            {
                UIMapCondensed.Add(broken[1]);
            }
        }
        //Check whether conflicts exist
        //Individual checks
        foreach(string bind in UIMapCondensed)
        {
            string[] split = bind.Split('/');
            // Any UI binding whose display text before the first '/' is "D-Pad" counts as a
            // conflict.
            if(split[0] == "D-Pad")
            {
                thereIsConflict = true;
            }
        }

        //Apply appropriate bindings for altNav
        //Overall Conflict Check
        if(thereIsConflict)
        {
            // Relies on binding 15 of menuAltNav. A scale of 0 removes that binding's input, and 1
            // restores it. Reordering that action's bindings changes which one is scaled.
            menuAltNav.action.ApplyParameterOverride("scaleVector2:x", 0, 15);
            menuAltNav.action.ApplyParameterOverride("scaleVector2:y", 0, 15);
        }
        else
        {
            menuAltNav.action.ApplyParameterOverride("scaleVector2:x", 1, 15);
            menuAltNav.action.ApplyParameterOverride("scaleVector2:y", 1, 15);
        }
    }

    /// <summary>
    /// Accounts for multiple actions trying to use the same button input.
    /// </summary>
    public void CheckForDuplicateBinding(InputCustomizeButton iButton)
    {
        // Bindings match only within the same action map and when their display strings are equal.
        // This clears only iButton's warning; warnings already set on other buttons stay on.
        bool foundAtLeastOne = false; //Fail check
        
        //Check comparison between input buttons
        foreach(InputCustomizeButton button in inputButtons)
        {
            //Skip itself, only check other indexes
            if(inputButtons.IndexOf(button) != inputButtons.IndexOf(iButton))
            {
                //Check if in same actionMap; binds themselves will be different
                if(button.refActions[0].action.actionMap.name == iButton.refActions[0].action.actionMap.name)
                {
                    //Check if they're using the same binding, through string comp
                    if(button.refActions[0].action.bindings[button.bindingIndex].ToDisplayString() == iButton.refActions[0].action.bindings[iButton.bindingIndex].ToDisplayString())
                    {
                        // The warning is the third Image under each button, so child order
                        // matters.
                        button.GetComponentsInChildren<Image>()[2].enabled = true;
                        iButton.GetComponentsInChildren<Image>()[2].enabled = true;
                        foundAtLeastOne = true;
                        continue;
                    }
                }
            }
        }
        //Turns off bad image if nothing found
        if(!foundAtLeastOne) iButton.GetComponentsInChildren<Image>()[2].enabled = false;
        
    }

    /// <summary>
    /// Runs UpdateAppearance on all assigned flexible prompts, and cleans up any null references.
    /// </summary>
    void RefreshALLPrompts()
    {
        List<FlexibleIconPrompt> markedForRemoval = new List<FlexibleIconPrompt>();

        foreach(FlexibleIconPrompt flex in flexPrompts)
        {
            // Unity's overloaded null check also catches prompts that have been destroyed.
            if(flex != null)
            {
                flex.RefreshAppearance();
            }
            else
            {
                markedForRemoval.Add(flex);
            }
        }

        //Post-iteration cleanup, for avoiding issue iterating and removing from the list at the same time
        foreach(FlexibleIconPrompt fDead in markedForRemoval)
        {
            flexPrompts.Remove(fDead);
        }
    }

    /// <summary>
    /// Overload for Settings slider functionality
    /// </summary>
    /// <param name="newTime"></param>
    public void AdjustButtonHoldTime(float newTime) //Settings slider option functionality
    {
        // Passing exactly 12345 reads the value from inputField instead; text that is not a number
        // keeps the current hold time.
        if(newTime == 12345) newTime = float.TryParse(inputField.text, out float typedTime) ? typedTime : buttonHoldTime;

        // Kept within 0.01 to 1 second: 1.5 becomes 1 and 0 becomes 0.01.
        if(newTime > 1f)
        {
            newTime = 1f;
        }
        else if(newTime < 0.01f)
        {
            newTime = 0.01f;
        }

        buttonHoldTime = newTime;
        PlayerPrefs.SetFloat("Button Hold Time", newTime);
        inputField.text = buttonHoldTime.ToString("F2");
    }

    /// <summary>
    /// Turns pinned feature on or off.
    /// </summary>
    /// <param name="enable"></param>
    public void ToggleMustHoldToRespond(bool enable)
    {
        // mustHold is always the opposite of the stay-open setting.
        dialogueController.mustHold = !enable;

        if(enable)
        {
            PlayerPrefs.SetInt("Radial Menus Stay Open", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Radial Menus Stay Open", 0);
            dialogueController.menuIsPinned = false;
            dialogueController.menuIsFragile = false;
        }
    }

    /// <summary>
    /// Loads in and applies saved binding overrides.
    /// </summary>
    void LoadCustomBindings()
    {
        var rebinds = PlayerPrefs.GetString("Rebinds", string.Empty);
        // If nothing is saved, the default bindings stay in place.
        if(!string.IsNullOrEmpty(rebinds)) 
            playerInput.actions.LoadBindingOverridesFromJson(rebinds);
    }

    /// <summary>
    /// Meant to be called via the PlayerInput's Unity event component
    /// </summary>
    public void UpdateInputDevice() //Unity event function, cannot be static
    {
        // This event can fire before Awake has set playerInput.
        if(playerInput == null) return;

        deviceUI.UpdateUI(playerInput.currentControlScheme);
        RefreshALLPrompts();

        // A mouse needs the deadzone in pixels at the current screen height, while sticks read 0
        // to 1 and use the raw fraction.
        if(playerInput.currentControlScheme == "KeyboardMouse")
        {
            stickIsOverwritingMouse = false;
            radialDeadzone = originalRadialDeadzone * Screen.height;
        }
        else
        {
            stickIsOverwritingMouse = true;
            radialDeadzone = originalRadialDeadzone;
        }
    }
}
