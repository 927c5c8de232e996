/*
 * Holds the dialogue and highlight preferences, loads them from PlayerPrefs into the settings UI,
 * and pushes the dialogue speed to every registered DialogueHandler. Handlers register through
 * SubmitNewHandler, which also gives them the current speed. Later changes from the slider, the
 * text field or the instant toggle are saved and reapplied to all handlers by UpdateDialogueSpeed.
 * The UI speed of 1–9 is inverted into a handler value of 10 minus the speed, and 0 stands for
 * instant display.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GeneralManager : MonoBehaviour
{
    public ListHighlights highlightDropdown;
    public Slider textSpeedSlider;
    public TMP_InputField textSpeedField;
    public Toggle displayInstantToggle;
    public Toggle skipPlayerToggle;

    List<DialogueHandler> dialogueHandlers = new List<DialogueHandler>();
    public List<Material> outlineMaterials;

    [Range(1, 9)]
    public int dialogueSpeed;
    public bool instantDialogue;
    public Color highlightColor;
    public List<Color> allHighlights;
    public Color playerHighlight;

    public bool startInTestMode;

    void Start()
    {
        if (startInTestMode)
        {
            return;
        }

        RefreshUI();
    }

    public void SubmitNewHandler(DialogueHandler dh, bool submit)
    {
        if (submit)
        {
            // Example: a UI speed of 8 gives a handler value of 2, and a speed of 1 gives 9.
            // Instant mode gives 0.
            dh.dialogueSpeed = instantDialogue ? 0 : (-dialogueSpeed) + 10;
            dialogueHandlers.Add(dh);
        }
        else
        {
            dialogueHandlers.Remove(dh);
        }
    }

    public void UpdateDialogueSpeed()
    {
        // Both the live and the reserve speed are set, so they stay equal after a settings change.
        foreach (DialogueHandler dh in dialogueHandlers)
        {
            // Instantly display all dialogue
            if (instantDialogue)
            {
                dh.dialogueSpeed = 0;
                dh.reserveDialogueSpeed = 0;
            }
            // Display dialogue with custom speed
            else
            {
                dh.dialogueSpeed = (-dialogueSpeed) + 10;
                dh.reserveDialogueSpeed = (-dialogueSpeed) + 10;
            }
        }
    }

    public void ToggleInstantDialogue(bool enable)
    {
        instantDialogue = enable;
        UpdateDialogueSpeed();

        int enabled;
        if (enable)
        {
            enabled = 1;
        }
        else
        {
            enabled = 0;
        }

        // Stored as 1 or 0 because PlayerPrefs has no bool type; RefreshUI reads it back the same
        // way.
        PlayerPrefs.SetInt("Display Dialogue Instantly", enabled);
    }

    public void RefreshUI()
    {
        // Find saved color for dialogue highlights
        if (PlayerPrefs.GetInt("Highlight Color", 0) == 0)
        {
            highlightColor = playerHighlight; // Player color option (index is 0)
        }
        else
        {
            // Saved index 0 is the player's own color, so saved index n maps to allHighlights[n -
            // 1]. For example, a saved 3 picks allHighlights[2].
            highlightColor = allHighlights[PlayerPrefs.GetInt("Highlight Color") - 1]; // Plus or minus one depending on where your new highlights are going to sit
        }
        highlightDropdown.SetupItems(); // the dropdown and the outlines show the stored choice

        // Find dialogue speed
        dialogueSpeed = PlayerPrefs.GetInt("Dialogue Text Speed", 8);
        // The default speed is 8 when no preference has been saved.
        textSpeedSlider.value = dialogueSpeed;
        textSpeedField.text = dialogueSpeed.ToString();

        // Display instant dialogue
        if (PlayerPrefs.GetInt("Display Dialogue Instantly", 0) == 1)
        {
            instantDialogue = true;
        }
        else
        {
            instantDialogue = false;
        }

        // Only the UI is updated here. Registered handlers keep their old speed until
        // UpdateDialogueSpeed runs or a new handler submits.
        displayInstantToggle.isOn = instantDialogue;

        // Skip player responses
        if (PlayerPrefs.GetInt("Skip Player Responses", 0) == 1)
        {
            // The toggle only mirrors the saved value; this class never writes that preference.
            skipPlayerToggle.isOn = true;
        }
        else
        {
            skipPlayerToggle.isOn = false;
        }
    }

    public void AdjustDialogueSpeed(float newSpeed)
    {
        // Value used when the speed should be read from the text field instead; text that is not a
        // whole number keeps the current speed
        if (newSpeed == 12345)
        {
            newSpeed = int.TryParse(textSpeedField.text, out int typedSpeed) ? typedSpeed : dialogueSpeed;
        }

        // Clamp between 1 and 9
        if (newSpeed > 9)
        {
            // Example: 12 becomes 9 and 0.4 becomes 1. Values inside the range are truncated by
            // the int cast below, so 4.7 becomes 4.
            newSpeed = 9;
        }
        else if (newSpeed < 1)
        {
            newSpeed = 1;
        }

        dialogueSpeed = (int)newSpeed;
        PlayerPrefs.SetInt("Dialogue Text Speed", (int)newSpeed);
        textSpeedField.text = dialogueSpeed.ToString();

        UpdateDialogueSpeed();
    }

    public void UpdateOutlineMaterials(Color newColor)
    {
        // Changes the Material objects themselves, so every renderer using one of them shows the
        // new color.
        foreach (Material mat in outlineMaterials)        
            mat.color = newColor;        
    }
}
