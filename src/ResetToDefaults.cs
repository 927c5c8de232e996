/*
 * Reset button for the current settings tab. Awake registers it as PMSettings.resetScript,
 * UpdateButton records the showing tab, and TogglePopUp opens warning pop-up 4 with a tab-specific
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResetToDefaults : MonoBehaviour
{
    public PMSettings PMScript;
    public TMP_Text thisText;
    public string currentMenuName = "General";
    public int currentMenu;

    private void Awake()
    {
        PMScript.resetScript = this;
    }

    public void UpdateButton(string newText)
    {
        // Only the first word is used: "Audio Settings" sets currentMenuName to "Audio",
        // currentMenu to 4 and the label to "Default Audio"; an unknown word keeps the old
        // currentMenu.
        string[] words = newText.Split(' ');
        currentMenuName = words[0];

        switch (currentMenuName)
        {
            case "General":
                currentMenu = 1;
                break;

            case "Controls":
                currentMenu = 2;
                break;

            case "Visual":
                currentMenu = 3;
                break;

            case "Audio":
                currentMenu = 4;
                break;
        }

        thisText.text = "Default " + words[0];
    }

    public void TogglePopUp()
    {
        // Set while its pop-up is open; PMSettings clears it on close.
        if (PMScript.lastSelectedButton == GetComponent<Button>())
        {
            return;
        }

        string message = "/You are about to reset all " + currentMenuName + " settings back to their original values.";
        PMScript.lastSelectedButton = GetComponent<Button>();
        PMScript.TogglePopUp(4 + message);
    }
}
