/*
 * While a pop-up is shown, ToggleFocus(true) disables every listed button and, if set, the menu
 * slider with its MenuSelect; ToggleFocus(false) turns them back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpLockout : MonoBehaviour
{
    public Button[] buttonsToDisable;
    public Slider menuSwapToDisable;
    MenuSelect menuSelect;


    private void Awake()
    {
        // MenuSelect is only looked up when a slider is assigned, matching the null checks below.
        if (menuSwapToDisable != null)
            menuSelect = menuSwapToDisable.GetComponent<MenuSelect>();
    }

    public void ToggleFocus(bool disabling)
    {
        if (disabling)
        {
            if (menuSwapToDisable != null)
            {
                menuSwapToDisable.enabled = false;
                menuSelect.enabled = false;
            }

            foreach (Button button in buttonsToDisable)
                button.enabled = false;
        }
        else
        {
            if (menuSwapToDisable != null)
            {
                menuSelect.enabled = true;
                menuSwapToDisable.enabled = true;
            }

            foreach (Button button in buttonsToDisable)
                button.enabled = true;
        }
    }
}
