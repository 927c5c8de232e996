using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour card in the customiser: its hue, saturation and value sliders set the colour of one
/// pony part, and cards locked to this one follow its colour.
/// </summary>
public class ColorManager : MonoBehaviour
{
    public string ponyPart;
    public CustomizeChar customizeChar;

    public Slider slider_Hue;
    public Slider slider_Saturation;
    public Slider slider_Value;

    [HideInInspector]
    public List<ColorManager> sharingToThese = new List<ColorManager>();

    private bool sharing;

    void Awake()
    {
        slider_Hue.onValueChanged.AddListener(UpdateColor);
        slider_Saturation.onValueChanged.AddListener(UpdateColor);
        slider_Value.onValueChanged.AddListener(UpdateColor);
    }

    // CustomizeChar.UpdatePony ignores edits until the panel has filled in its sliders.
    void UpdateColor(float value)
    {
        customizeChar.UpdatePony(GetColor(), ponyPart);
        ShareColorDown();
    }

    Color GetColor()
    {
        return Color.HSVToRGB(slider_Hue.value, slider_Saturation.value, slider_Value.value);
    }

    public void ShareColorDown()
    {
        ShareColorDown(GetColor());
    }

    void ShareColorDown(Color color)
    {
        // Cards locked in a ring would otherwise pass the colour round forever.
        if (sharing)
        {
            return;
        }
        sharing = true;

        foreach (ColorManager sharer in sharingToThese)
        {
            customizeChar.UpdatePony(color, sharer.ponyPart);
            sharer.ShareColorDown(color);
        }

        sharing = false;
    }
}
