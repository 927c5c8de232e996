/*
 * Holds a serializable list of colors, so a palette can be edited as one Inspector field.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ColorPalette
{
    public List<Color> colors;
}
