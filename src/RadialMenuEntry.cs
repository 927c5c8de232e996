/*
 * Holds an entry's text; SetLabel replaces what it displays.
 */
using UnityEngine;
using TMPro;

public class RadialMenuEntry : MonoBehaviour
{
    public TMP_Text thoughtText;

    public void SetLabel(string newLabel)
    {
        thoughtText.text = newLabel;
    }
}
