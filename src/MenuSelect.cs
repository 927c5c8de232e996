/*
 * Switches between menu panels using a slider whose value is the panel index, and an input action
 * can also step that slider. ISSwapMenus moves the slider by one unless textEditSafety is set,
 * then selects a first control in the new panel. ChangeMenus shows only the panel at the slider
 * value and updates the optional reset button, character customizer and dropdown handler for it.
 * AutoHighlightButton prefers a matching FirstButtonOverride, otherwise the first button, toggle,
 * slider or dropdown in the panel. It can be deferred once by half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem.UI;
using System.Linq;
using System.Collections.Generic;

using static UnityEngine.InputSystem.InputAction;

using static UnityEngine.InputSystem.InputActionRebindingExtensions;
using static UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation;

using UnityEngine.InputSystem;

public class MenuSelect : MonoBehaviour
{
    Slider slider;

    public CustomizeChar customizeChar;
    /// <summary>
    /// Panels are indexed by (int)slider.value, so the slider's range must stay within this array.
    /// </summary>
    public Transform[] menus;

    [Tooltip("Only needed if this selecter will be used in a pause menu.")]
    public ResetToDefaults resetButton;

    [Tooltip("Only needed if this selecter will be used at the deep mirror.")]
    public DropdownLinkHandler dropdownHandler;

    /// <summary>
    /// One array per panel index, 0 to 5, as used by UpdateColorPickers.
    /// </summary>
    public ColorManager[] bodyMans, headMans, faceMans, maneMans, tailMans, traitsMans;
    public List<FirstButtonOverride> firstButtonOverrides = new List<FirstButtonOverride>();

    public InputActionReference swapMenuAction;

    /// <summary>
    /// While this is true, swap-action input is ignored. ToggleSafety sets it.
    /// </summary>
    public bool textEditSafety;
    /// <summary>
    /// A one-shot flag: it is cleared the first time AutoHighlightButton uses it.
    /// </summary>
    public bool delayAutoHighlight;

    void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so it stays attached while this
        // component is disabled. The isActiveAndEnabled check in the handler covers that case.
        swapMenuAction.action.performed += ISSwapMenus;
        swapMenuAction.action.Enable();
        slider = GetComponent<Slider>();
    }

    void OnDestroy()
    {
        swapMenuAction.action.performed -= ISSwapMenus;
    }

    void ISSwapMenus(InputAction.CallbackContext context)
    {
        if (!isActiveAndEnabled) return;

        if (!textEditSafety)
        {
            // A positive reading steps forward and anything else steps back. The Slider clamps the
            // value to its own range.
            if (context.action.ReadValue<float>() > 0)
            {
                slider.value += 1;
                AutoHighlightButton();
            }
            else
            {
                slider.value -= 1;
                AutoHighlightButton();
            }
        }
    }

    public void ToggleSafety(bool enable)
    {
        if (enable) textEditSafety = true;
        else textEditSafety = false;
    }

    public void ChangeMenus()
    {
        foreach (var g in menus)
        {
            g.gameObject.SetActive(false);
        }
        // All panels are deactivated first, so only the panel at the slider value ends up active.
        menus[(int)slider.value].gameObject.SetActive(true);

        if (resetButton != null) resetButton.UpdateButton(menus[(int)slider.value].name);

        if (customizeChar != null)
        {
            customizeChar.UpdateAppearanceScript();

            int menuIndex = (int)slider.value;

            UpdateColorPickers();

            customizeChar.UpdateDetailSliders((int)slider.value);
        }

        if (dropdownHandler != null) dropdownHandler.RepopulateDropdownList((int)slider.value);
    }

    public void AutoHighlightButton()
    {
        if (delayAutoHighlight)
        {
            delayAutoHighlight = false;
            // After 0.5 s, the method is invoked again by name with the flag already cleared, so
            // the second run does the selecting.
            Invoke("AutoHighlightButton", 0.5f);
        }
        else
        {
            foreach (var b in firstButtonOverrides)
            {
                // The first override whose menuIndex equals the slider value wins, and the return
                // skips the fallback search.
                if (b.menuIndex == slider.value)
                {

                    switch (b.buttonType)
                    {
                        case FirstButtonOverride.buttonTypes.button:
                            b.button.GetComponent<Button>().Select();
                            break;
                        case FirstButtonOverride.buttonTypes.toggle:
                            b.button.GetComponent<Toggle>().Select();
                            break;
                        case FirstButtonOverride.buttonTypes.slider:
                            b.button.GetComponent<Slider>().Select();
                            break;
                        case FirstButtonOverride.buttonTypes.dropdown:
                            b.button.GetComponent<TMP_Dropdown>().Select();
                            break;
                    }
                    return;
                }
            }

            // The fallback searches in the order button, toggle, slider, dropdown. A panel with
            // none of these selects nothing.
            if (menus[(int)slider.value].GetComponentInChildren<Button>() != null)
            {
                menus[(int)slider.value].GetComponentInChildren<Button>().Select();
            }
            else if (menus[(int)slider.value].GetComponentInChildren<Toggle>() != null)
            {
                menus[(int)slider.value].GetComponentInChildren<Toggle>().Select();
            }
            else if (menus[(int)slider.value].GetComponentInChildren<Slider>() != null)
            {
                menus[(int)slider.value].GetComponentInChildren<Slider>().Select();
            }
            else if (menus[(int)slider.value].GetComponentInChildren<TMP_Dropdown>() != null)
            {
                menus[(int)slider.value].GetComponentInChildren<TMP_Dropdown>().Select();
            }
        }
    }

    public void UpdateColorPickers()
    {
        int menuIndex = (int)slider.value;

        // An index above 5 matches no case, and no pickers are updated.
        switch (menuIndex)
        {
            case 0: // body
                foreach (ColorManager man in bodyMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
            case 1: // head
                foreach (ColorManager man in headMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
            case 2: // face
                foreach (ColorManager man in faceMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
            case 3: // mane
                foreach (ColorManager man in maneMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
            case 4: // tail
                foreach (ColorManager man in tailMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
            case 5: // Traits
                foreach (ColorManager man in traitsMans)
                {
                    customizeChar.UpdateColorSliders(man, man.ponyPart);
                }
                break;
        }
    }
}
