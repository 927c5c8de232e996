/*
 * Wires every ModelChangeButton under this panel back to this script and CustomizeChar, then
 * highlights the button for the item the character currently holds in the panel's part.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ReadAppearance : MonoBehaviour //Script on active Model Change Button list
{
    //Assignment
    public CustomizeChar customizeChar;
    private List<ModelChangeButton> itemButtons = new();

    void Awake()
    {
        //Add buttons to a list for this panel
        foreach (ModelChangeButton button in GetComponentsInChildren<ModelChangeButton>())
        {
            itemButtons.Add(button);
            button.customizeChar = customizeChar;
            button.readAppearance = this;
        }
    }

    void Start()
    {
        GetInUseItem();
    }

    public void GetInUseItem() //Called from left menu button events
    {
        Appearance app = customizeChar.pAppearance;
        string panelName;

        // The panel's part is read from its first button. An empty panel gets null, matches no
        // case and ends with all highlights cleared.
        if (itemButtons.Count > 0)
        {
            panelName = itemButtons[0].ponyPart;
        }
        else
        {
            panelName = null;
        }

        // Clearing first keeps at most one button highlighted after each call.
        ClearHighlights();

        // Each held ID is used directly as an index into itemButtons, so child button order must
        // match item IDs; for example, holdManeID 2 highlights the third Mane button. A part not
        // listed here leaves no button highlighted.
        switch(panelName)
        {
            case "Chest":
                itemButtons[app.holdChestID].ToggleUseHighlight(true);
                break;

            case "Head":
                itemButtons[app.holdHeadID].ToggleUseHighlight(true);
                break;

            case "Mane":
                itemButtons[app.holdManeID].ToggleUseHighlight(true);
                break;

            case "Side Mane":
                itemButtons[app.holdSideManeID].ToggleUseHighlight(true);
                break;

            case "Beard":
                itemButtons[app.holdBeardID].ToggleUseHighlight(true);
                break;

            case "Mustache":
                itemButtons[app.holdMustacheID].ToggleUseHighlight(true);
                break;

            case "Tail":
                itemButtons[app.holdTailID].ToggleUseHighlight(true);
                break;

            case "Lashes":
                itemButtons[app.holdLashesID].ToggleUseHighlight(true);
                break;

            case "Voice":
                itemButtons[app.holdVoiceID].ToggleUseHighlight(true);
                break;
        }
    }

    private void ClearHighlights()
    {
        foreach (ModelChangeButton button in itemButtons)
        {
            button.ToggleUseHighlight(false);
        }
    }
}
