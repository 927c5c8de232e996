/*
 * Fills a TMP dropdown with highlight color choices and applies the chosen one. Option 0 stands
 * for GM.playerHighlight and option i for GM.allHighlights[i - 1]. The choice is written to GM,
 * pushed to the outline materials and stored in PlayerPrefs. ListHighlightsReceiver fills
 * itemBackgrounds so that ColorItems can tint each option's swatch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ListHighlights : MonoBehaviour
{
    public GeneralManager GM;
    Image currentHighlight;
    TMPro.TMP_Dropdown dropdown;

    [HideInInspector]
    public List<Image> itemBackgrounds;

    private void Awake()
    {
        currentHighlight = GetComponent<Image>();
        dropdown = GetComponent<TMPro.TMP_Dropdown>();
    }

    private void Start() // this function isn't being done in Awake because OnEnable() for ListHighlightsReceiver doesn't seem to wrap up soon enough regarding DetailItems
    {
        SetupItems();
    } 

    public void SetupItems()
    {
        // Without a dropdown on this object, nothing is listed or applied.
        if (dropdown == null) return;

        itemBackgrounds.Clear();
        dropdown.ClearOptions();

        var items = new List<string>();
        // This is the label for option 0. Its swatch is tinted with GM.playerHighlight in
        // ColorItems, not white.
        items.Add("FFFFFF");
        foreach (var c in GM.allHighlights)
        {
            items.Add(ColorUtility.ToHtmlStringRGB(c));
        }

        dropdown.AddOptions(items);
        dropdown.RefreshShownValue();

        // The saved index is restored, and UpdateCurrentHighlight then applies it and saves it
        // again.
        dropdown.value = PlayerPrefs.GetInt("Highlight Color", 0);
        UpdateCurrentHighlight();

    }

    public void ColorItems()
    {
        for (int i = 0; i < itemBackgrounds.Count; i++)
        {
            if (i == 0)
            {
                itemBackgrounds[0].color = GM.playerHighlight;
            }
            else
            {
                // The list is offset by one because of the player's own entry: background 3 gets
                // allHighlights[2].
                itemBackgrounds[i].color = GM.allHighlights[i - 1];
            }
        }
    }

    public void UpdateCurrentHighlight()
    {
        // Example: dropdown value 2 selects allHighlights[1]. Either branch ends with the same
        // material update and save.
        if (dropdown.value == 0)
        {
            currentHighlight.color = GM.playerHighlight;
            GM.highlightColor = GM.playerHighlight;
            GM.UpdateOutlineMaterials(GM.highlightColor);
        }
        else
        {
            GM.highlightColor = GM.allHighlights[dropdown.value - 1];
            currentHighlight.color = GM.highlightColor;
            GM.UpdateOutlineMaterials(GM.highlightColor);
        }

        PlayerPrefs.SetInt("Highlight Color", dropdown.value);
    }
}
