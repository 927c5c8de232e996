using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

/// <summary>
/// Button prompt that shows the binding of its action for the control scheme in use.
/// Refreshed by InputManager on device or binding changes and by InteractTrigger before it shows.
/// </summary>
public class FlexibleIconPrompt : MonoBehaviour
{
    public InputActionReference actionReference;

    public void RefreshAppearance()
    {
        if (actionReference == null)
        {
            return;
        }

        // Looked up here rather than in Awake, since a prompt can be refreshed while still inactive.
        PlayerInput playerInput = GameObject.Find("Input Manager").GetComponent<InputManager>().playerInput;

        // Only the bindings in the current scheme's group are shown, e.g. "E" on keyboard and
        // "Button South" on a gamepad.
        GetComponentInChildren<TMP_Text>(true).text = actionReference.action.GetBindingDisplayString(group: playerInput.currentControlScheme);
    }
}
