/*
 * Loads, applies and displays the fullscreen, resolution and VSync settings stored in PlayerPrefs.
 * Start captures the monitor's resolutions and current refresh rate. LoadSavedVisualSettings
 * applies each saved value and keeps only the resolutions at that refresh rate, and RefreshUI
 * fills the toggles and dropdown from the result. The UI callbacks apply each change and save it
 * at once. Saved resolution indices point into the filtered list, so they rely on that list
 * keeping the same order.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisualsManager : MonoBehaviour
{
    public Toggle fullscreenToggle;
    [SerializeField]
    private TMP_Dropdown resolutionDropdown;
    public Toggle vSyncToggle;

    private bool fullscreen;
    private bool vSync;
    private Resolution[] resolutions;
    private List<Resolution> filteredResolutions;
    private float currentRefreshRate;
    private int currentResolutionIndex;

    private int savedResIndex;

    public bool startInTestMode;

    private void Start()
    {
        if (startInTestMode)
        {
            return;
        }

        resolutions = Screen.resolutions;
        filteredResolutions = new List<Resolution>();

        currentRefreshRate = Screen.currentResolution.refreshRate;

        LoadSavedVisualSettings();
        RefreshUI();
    }

    public void LoadSavedVisualSettings()
    {
        // Fullscreen
        if (PlayerPrefs.GetInt("Fullscreen", 1) == 1)
        {
            fullscreen = true;            
        }
        else
        {
            fullscreen = false;
        }

        // ToggleFullscreen also writes the value back to PlayerPrefs, so a missing key becomes a
        // stored 1.
        ToggleFullscreen(fullscreen);

        // Resolution
        savedResIndex = PlayerPrefs.GetInt("Resolution", -1); // Stats at -1, not 0, in case the user picks the first option in the list (which would otherwise be the default resolution)

        // I need to filter out anything other than the default refresh rate (ex. 60hz) from my options list, or it will disrupt the order of the resolution options, thus
        // messing upn my save system
        filteredResolutions.Clear();
        for (int i = 0; i < resolutions.Length; i++)
        {
            // Example: a monitor that lists 1920x1080 at both 60 and 144 while running at 60 keeps
            // only the 60 entry, so each size appears once in the dropdown.
            if (resolutions[i].refreshRate == currentRefreshRate)
            {
                filteredResolutions.Add(resolutions[i]);
            }
        }

        // With no saved choice, the resolution is left as it is, and RefreshUI points the dropdown
        // at the last entry.
        if (savedResIndex != -1)
        {
            currentResolutionIndex = savedResIndex;
            // SetResolution ignores an index outside the filtered list and then stores nothing.
            SetResolution(savedResIndex);
        }

        // VSync
        if (PlayerPrefs.GetInt("VSync", 1) == 1)
        {
            vSync = true;
        }
        else
        {
            vSync = false;
        }

        ToggleVSync(vSync);
    }

    public void RefreshUI()
    {
        fullscreenToggle.isOn = fullscreen;       

        List<string> options = new List<string>();
        for (int i = 0; i < filteredResolutions.Count; i++)
        {
            string option = filteredResolutions[i].width + " x " + filteredResolutions[i].height;
            options.Add(option);
        }

        // Set the dropdown to the most advanced resolution if the saved res option returned a -1
        if (savedResIndex == -1)
        {
            // Example: four filtered sizes give index 3.
            currentResolutionIndex = options.Count - 1;
        }

        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(options);

        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();

        vSyncToggle.isOn = vSync;
    }

    public void SetResolution(int resolutionIndex)
    {
        // Also called by the dropdown. A valid index is applied with the current fullscreen flag
        // and then saved.
        if (resolutionIndex > -1 && resolutionIndex < filteredResolutions.Count)
        {                 
            Resolution resolution = filteredResolutions[resolutionIndex];
            Screen.SetResolution(resolution.width, resolution.height, fullscreen);
            PlayerPrefs.SetInt("Resolution", resolutionIndex);
        }
    }

    public void ToggleFullscreen(bool on)
    {
        if (on)
        {
            Screen.fullScreen = true;
            fullscreen = true;
            PlayerPrefs.SetInt("Fullscreen", 1);
        }
        else
        {
            Screen.fullScreen = false;
            fullscreen = false;
            PlayerPrefs.SetInt("Fullscreen", 0);
        }
    }

    public void ToggleVSync(bool on)
    {
        if (on)
        {
            // A vSyncCount of 1 waits for every vertical blank, and 0 turns VSync off.
            QualitySettings.vSyncCount = 1;
            vSync = true;
            PlayerPrefs.SetInt("VSync", 1);
        }
        else
        {
            QualitySettings.vSyncCount = 0;
            vSync = false;
            PlayerPrefs.SetInt("VSync", 0);
        }
    }
}
