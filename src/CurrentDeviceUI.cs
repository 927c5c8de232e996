/*
 * Shows the current input device as a label and an icon. Awake takes the first Image and the first
 * TMP text found on this object or its children. UpdateUI maps a control-scheme name to a label
 * and an icon, then asks the input manager to refresh its UI.
 */
using UnityEngine;
using UI = UnityEngine.UI;

using static UnityEngine.InputSystem.InputActionRebindingExtensions;
using static UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation;

using UnityEngine.InputSystem;

public class CurrentDeviceUI : MonoBehaviour
{
    UI.Image deviceIcon;
    TMPro.TMP_Text deviceText;

    public InputManager inputManager;
    /// <summary>
    /// Index 0 is used for keyboard and mouse, and index 1 for both gamepad and joystick, so at
    /// least two sprites are needed.
    /// </summary>
    public Sprite[] allDeviceIcons;

    private void Awake()
    {
        deviceIcon = this.GetComponentInChildren<UI.Image>();
        deviceText = this.GetComponentInChildren<TMPro.TMP_Text>();
    }

    public void UpdateUI(string newDevice)
    {
        // While inactive in the hierarchy, the label, the icon and the RefreshUI call are all
        // skipped.
        if (!this.gameObject.activeInHierarchy) return;

        // Any other scheme name shows this label and leaves the icon as it was.
        string text = "Unrecognized Device";

        switch (newDevice)
        {
            case "KeyboardMouse":
                text = "Keyboard & Mouse";
                deviceIcon.sprite = allDeviceIcons[0];
                break;
            case "Gamepad":
                text = "Controller";
                deviceIcon.sprite = allDeviceIcons[1];
                break;
            case "Joystick":
                text = "Unrecognized Controller";
                deviceIcon.sprite = allDeviceIcons[1];
                break;
        }

        deviceText.text = text;
        inputManager.RefreshUI();
    }
}
