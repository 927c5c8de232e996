/*
 * Swaps in an outline material and the General Manager's highlight color on request, and puts back
 * no material and the remembered original color when turned off. The original color is captured in
 * Awake, before other scripts' Start can overwrite it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FancyHighlight : MonoBehaviour
{
    GeneralManager GM;

    //Assignment
    [HideInInspector] public Color originalColor;
    public Material outlineMaterial;
    public Image outlineThis;
    public Image colorThis;

    void Awake()
    {
        if (colorThis != null)
        {
            originalColor = colorThis.color;
        }
        GM = GameObject.Find("General Manager").GetComponent<GeneralManager>();
    }

    public void Highlight(bool enable)
    {
        //called from various button events

        if (enable)
        {
            if (outlineThis != null)
            {
                outlineThis.material = outlineMaterial;
            }

            if (colorThis != null)
            {
                colorThis.color = GM.highlightColor;
            }
        }
        else
        {
            if (outlineThis != null)
            {
                outlineThis.material = null;
            }
            
            if (colorThis != null)
            {
                colorThis.color = originalColor;
            }
        }
    }

    void OnDisable()
    {
        // A white originalColor, which ColorLock sets in Start, skips the reset on disable and
        // leaves the highlight as it was.
        if (originalColor == Color.white)
        {
            return;
        }

        Highlight(false);
    }
}
