/*
 * Drives the settings side of the pause menu by opening and closing warning pop-ups from a command
 * string, resetting saved preferences, refreshing each settings manager and swapping settings
 * tabs. While a pop-up is open it locks the controls behind it through PopUpLockout and flags
 * PauseMenu to close the pop-up rather than unpause. lastSelectedButton carries focus across a
 * pop-up: it is set before opening, then restored and cleared on close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;

public class PMSettings : MonoBehaviour
{
    public GeneralManager generalManager;
    public InputManager inputManager;
    public VisualsManager visualsManager;
    public MixerManager mixerManager;


    public PauseMenu pauseMenu;
    public Transform popUpWarning;
    PopUpLockout popUpLockout;
    public Button[] popUpButtons;

    public Slider menuSelectSlider;

    /// <summary>
    /// Given focus back when a pop-up closes; ResetToDefaults also compares against it to avoid
    /// reopening its own pop-up.
    /// </summary>
    public Button lastSelectedButton;

    [HideInInspector] public ResetToDefaults resetScript;
    public Transform[] subMenus;
    public Transform[] popUpWarnings;


    private void Awake()
    {
        popUpLockout = popUpWarning.GetComponent<PopUpLockout>();
    }

    /// <summary>
    /// Takes "index" or "index/text": "0" closes, while "4/Reset all..." shows popUpWarnings[3]
    /// with that text; only the piece between the first and second slash is used.
    /// </summary>
    public void TogglePopUp(string which)
    {
        string[] words = which.Split("/");
        // A failed parse leaves popUpIndex at 0, so an unreadable command closes the pop-up.
        int.TryParse(words[0], out int popUpIndex);

        if (popUpIndex == 0)
        {
            if (popUpWarning != null)
                popUpWarning.gameObject.SetActive(false);

            // Slider value 0 selects the first settings dropdown and 1 the last selected button;
            // the saved button below then takes focus if set.
            pauseMenu.FirstSelectedButton((int)menuSelectSlider.value + 1);
            pauseMenu.popUpBox = null;
            pauseMenu.preventUnPause = false;

            popUpLockout.ToggleFocus(false);

            if (lastSelectedButton != null)
                EventSystem.current.SetSelectedGameObject(lastSelectedButton.gameObject);

            // Cleared so the button that opened this pop-up can open it again.
            lastSelectedButton = null;
        }
        else
        {
            EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
            // A warning with two or more buttons gets its first one selected; popUpButtons below
            // may then override it.
            if (popUpWarnings[popUpIndex-1].GetComponentsInChildren<Button>().Length > 1)
                EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(popUpWarnings[popUpIndex - 1].GetComponentsInChildren<Button>()[0].gameObject);

            foreach (Transform warning in popUpWarnings)
                warning.gameObject.SetActive(false);
            
            popUpWarnings[popUpIndex - 1].gameObject.SetActive(true);
            popUpWarning.gameObject.SetActive(true);

            pauseMenu.popUpBox = popUpWarning;

            popUpLockout.ToggleFocus(true);
            pauseMenu.preventUnPause = true;

            if (words.Length > 1)
                popUpWarnings[popUpIndex - 1].GetComponentInChildren<TMP_Text>().text = words[1];

            // Checks the array holds index popUpIndex-1; a shorter array skips the select.
            if (popUpButtons.Length >= popUpIndex)
                popUpButtons[popUpIndex - 1].Select();
        }        
    }

    /// <summary>
    /// Targeted resets act on the tab named by resetScript.currentMenuName, and an unmatched name
    /// deletes nothing. Every path then refreshes all managers so the UI shows the values now in
    /// effect.
    /// </summary>
    public void ResetAllSettings(bool targetedSettings = false)
    {
        if (targetedSettings)
        {
            switch (resetScript.currentMenuName)
            {
                case "General":
                    PlayerPrefs.DeleteKey("Highlight Color");
                    PlayerPrefs.DeleteKey("Dialogue Text Speed");
                    PlayerPrefs.DeleteKey("Display Dialogue Instantly");
                    PlayerPrefs.DeleteKey("Skip Player Responses");
                    break;

                case "Controls":
                    PlayerPrefs.DeleteKey("Button Hold Time");
                    PlayerPrefs.DeleteKey("Radial Menus Stay Open");

                    PlayerPrefs.DeleteKey("Rebinds");
                    // Deleting the saved key leaves the loaded overrides in place, so they are
                    // also removed from the live actions.
                    inputManager.player.GetComponent<PlayerInput>().actions.RemoveAllBindingOverrides();
                    break;

                case "Visual":
                    PlayerPrefs.DeleteKey("Fullscreen");
                    PlayerPrefs.DeleteKey("Resolution");
                    PlayerPrefs.DeleteKey("VSync");
                    break;

                case "Audio":
                    mixerManager.ResetVolumeLevels();
                    break;
            }
        }
        else
        {
            PlayerPrefs.DeleteAll();
            inputManager.player.GetComponent<PlayerInput>().actions.RemoveAllBindingOverrides();
        }

        generalManager.RefreshUI();
        inputManager.RefreshUI();
        mixerManager.InitializeVolumeLevels();
        visualsManager.LoadSavedVisualSettings();
        visualsManager.RefreshUI();
    }
    

    /// <summary>
    /// Hides every submenu, shows the chosen one and moves the tab slider to match; an index
    /// outside subMenus throws after all are hidden.
    /// </summary>
    public void ChangeMenus(int newMenu)
    {
        foreach (Transform subMenu in subMenus)
        {
            subMenu.gameObject.SetActive(false);
        }
        subMenus[newMenu].gameObject.SetActive(true);
        menuSelectSlider.value = newMenu;

        if (newMenu == 1)
        {
            inputManager.UpdateInputDevice();
        }
    }

}
