/*
 * On Awake, caches the text component and, when fadeIn is set, sets its alpha to zero while
 * keeping red, green and blue, so the text starts invisible.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.TextCore;

public class FadeChars : MonoBehaviour
{
    private TMP_Text theText;
    private List<TMP_Text> theChars = new();
    public bool fadeIn;

    void Awake()
    {
        theText = GetComponent<TMP_Text>();
        AssembleChars();

        if (fadeIn)
        {
            theText.color = new Color(theText.color.r, theText.color.g, theText.color.b, 0);
        }
    }

    void AssembleChars()
    {
        foreach (char character in theText.text.ToCharArray())
        {
        }
    }

    void RandomFade()
    {
    }
}
