/*
 * Pauses and resumes play. Pausing switches PlayerInput to the UI map, turns off movement,
 * interaction and dialogue, hides extra UI, enables the depth-of-field blur, blends audio to the
 * low-pass snapshot and opens the main panel; resuming undoes each step. The pause button comes
 * from a separate PonyActions instance made in Awake, while cancel arrives through ISCancel.
 * PMSettings sets popUpBox and preventUnPause while a warning is open, so pause presses and screen
 * changes close it first.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.Rendering;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    public PlayerInput playerInput;


    /// <summary>
    /// Assigned from outside and must be set before the first TogglePause.
    /// </summary>
    [HideInInspector] public MoveController keyboardMove;
    [HideInInspector] public InteractController interactController;
    [HideInInspector] public DialogueController dialogueController;


    public Transform nonEssentialUI;

    public PMSettings settingsScript;

    public GameObject[] mainMenuButtons;
    public GameObject[] settingsButtons;

    public GameObject pauseMenu;
    public Transform[] menuPanels;

    public Animator bgDark;
    public Volume post;

    /// <summary>
    /// Only found when the post profile holds a DepthOfField override, which TogglePause then
    /// needs.
    /// </summary>
    private DepthOfField menuBlur;

    public AudioMixer audioMixer;
    public AudioMixerSnapshot defaultMix;
    public AudioMixerSnapshot lowPassMix;


    [HideInInspector] public PonyActions ponyActions;
    public Transform popUpBox;


    private void Awake()
    {
        ponyActions = new PonyActions();
        ponyActions.UI.Pause.performed += ISTogglePause;
        // Enabled on its own instance so pause works whichever map PlayerInput has active.
        ponyActions.UI.Pause.Enable();

        if (post.profile.TryGet<DepthOfField>(out DepthOfField depthOfField))
        {
            menuBlur = depthOfField;    
        }
    }

    /// <summary>
    /// Dropdown that cancel collapses before anything else; reset to null after every performed
    /// cancel.
    /// </summary>
    public TMP_Dropdown listeningForDropdownClose;
    [HideInInspector] public bool isPaused;
    [HideInInspector] public bool preventUnPause;

    /// <summary>
    /// Cancel steps back one level: close an open dropdown, else return to the main panel, else
    /// unpause.
    /// </summary>
    public void ISCancel(InputAction.CallbackContext context)
    {
        if (!isPaused)
        {
            return;
        }

        if (context.performed)
        {
            if (listeningForDropdownClose != null && listeningForDropdownClose.isActiveAndEnabled && listeningForDropdownClose.IsExpanded)
            {
                listeningForDropdownClose.Hide();
            }
            else if (!menuPanels[0].gameObject.activeInHierarchy)
            {
                ChangeScreens(0);
            }
            else if (isPaused)
            {
                TogglePause();
            }
            listeningForDropdownClose = null;        
        }
    }

    /// <summary>
    /// True when the UI map was already current at pause time, so resuming keeps it.
    /// </summary>
    bool alreadyInUI;
    public void ISTogglePause(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            if (introPreventingPause)
            {
                return;
            }

            // Closing a pop-up uses up this press, and the game stays paused.
            if (preventUnPause)
            {
                settingsScript.TogglePopUp("0");
                preventUnPause = false;
                return;
            }

            TogglePause();
        }
    }

    public bool introPreventingPause;
    public void TogglePause()
    {
        if (!isPaused)
        {
            // Reset to the main panel first so pausing never reopens on a sub-screen.
            ChangeScreens(0);

            TogglePlayerActionMap(true);
            keyboardMove.Toggle(false, name);
            interactController.Toggle(false, name);
            dialogueController.enabled = false;
            nonEssentialUI.gameObject.SetActive(false);

            menuBlur.active = true;

            // Quick 0.1 s blend into the low-pass mix; resuming blends back over 0.5 s.
            TransitionAudioMix(defaultMix, lowPassMix, 0.1f);

            EventSystem.current.SetSelectedGameObject(mainMenuButtons[0]);
            pauseMenu.SetActive(true);
            isPaused = true;
        }
        else
        {
            TogglePlayerActionMap(false);

            keyboardMove.Toggle(true, name);
            interactController.Toggle(true, name);
            dialogueController.enabled = true;
            nonEssentialUI.gameObject.SetActive(true);

            menuBlur.active = false;

            TransitionAudioMix(lowPassMix, defaultMix, 0.5f);

            EventSystem.current.SetSelectedGameObject(null);
            pauseMenu.SetActive(false);
            isPaused = false;
        }
    }


    /// <summary>
    /// Switches to UI on entering; on leaving, goes back to Player unless UI was already current
    /// when the menu opened.
    /// </summary>
    private void TogglePlayerActionMap(bool enteringMenu)
    {
        if (enteringMenu)
        {
            if (playerInput.currentActionMap.name == "UI")
            {
                alreadyInUI = true;
                return;
            }

            playerInput.SwitchCurrentActionMap("UI");
            alreadyInUI = false;
        }
        else if (!alreadyInUI)
        {
            playerInput.SwitchCurrentActionMap("Player");
        }
    }


    private void TransitionAudioMix(AudioMixerSnapshot transFrom, AudioMixerSnapshot transTo, float timeToReach)
    {
        // Weights 0 and 1 make the mix reach transTo fully after timeToReach seconds.
        audioMixer.TransitionToSnapshots(new[] { transFrom, transTo }, new[] { 0f, 1f }, timeToReach);
    }

    /// <summary>
    /// Closes any open pop-up, shows only panel newScreen and fades the dark backdrop out for
    /// screen 0 or in for the others. Non-main screens also reset the settings panel
    /// (menuPanels[1]) to its first tab before focus is set.
    /// </summary>
    public void ChangeScreens(int newScreen)
    {
        if (popUpBox != null)
            settingsScript.TogglePopUp("0");

        foreach (Transform screen in menuPanels)
        {
            screen.gameObject.SetActive(false);
        }
        menuPanels[newScreen].gameObject.SetActive(true);

        if (newScreen == 0)
        {
            if (bgDark.gameObject.activeInHierarchy)
            {
                bgDark.SetBool("Fade In", false);
            }            
        }
        else
        {
            bgDark.SetBool("Fade In", true);
            menuPanels[1].GetComponent<PMSettings>().ChangeMenus(0);
        }

        FirstSelectedButton(newScreen);
    }

    /// <summary>
    /// 0 focuses the first main button, 1 the first settings dropdown and 2 the button saved by
    /// PMSettings; other values change nothing.
    /// </summary>
    public void FirstSelectedButton(int menuScreen)
    {
        switch (menuScreen)
        {
            case 0: // Pause Menu
                mainMenuButtons[0].GetComponent<Button>().Select();
                break;

            case 1: // Settings
                settingsButtons[0].GetComponent<TMP_Dropdown>().Select();
                break;

            case 2: // Last Selected Button
                if (settingsScript.lastSelectedButton != null)
                {
                    settingsScript.lastSelectedButton.Select();
                }
                break;
        }
    }

    private void OnDestroy()
    {
        ponyActions.UI.Pause.performed -= ISTogglePause;
        // The instance made in Awake is disabled and released with the menu.
        ponyActions.Disable();
        ponyActions.Dispose();
    }

    /// <summary>
    /// Application.Quit is ignored in the editor.
    /// </summary>
    public void ExitGame()
    {
        Application.Quit();
    }
}
