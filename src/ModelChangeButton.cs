/*
 * A portrait button that applies a model item to the character and shows an in-use highlight.
 * PassItemInfo sends itemID and ponyPart to the customizer, then has readAppearance refresh which
 * item is in use. ToggleUseHighlight shows the mask graphic tinted with GM's highlight color at
 * 0.75 alpha, or hides it.
 */
using UnityEngine;
using UnityEngine.UI;

using UI = UnityEngine.UI;

public class ModelChangeButton : MonoBehaviour
{
    public CustomizeChar customizeChar;
    GeneralManager GM;

    UI.Image portraitBG, inUseHighlight;
    UI.Mask mask;

    public ReadAppearance readAppearance;

    public string ponyPart;
    public int itemID;

    void Awake()
    {
        // inUseHighlight and portraitBG both take this object's single Image component.
        inUseHighlight = GetComponent<UI.Image>();
        mask = GetComponent<UI.Mask>();
        portraitBG = GetComponent<UI.Image>();
        // GM is found by the object name "General Manager" at Awake, so that object must exist by
        // then.
        GM = GameObject.Find("General Manager").GetComponent<GeneralManager>();
    }

    public void PassItemInfo()
    {
        customizeChar.UpdatePonyModel(itemID, ponyPart);
        readAppearance.GetInUseItem();
    }

    public void ToggleUseHighlight(bool enable)
    {
        if (enable)
        {
            // Without a Mask component, neither the highlight visibility nor its color is changed.
            if (mask != null)
            {
                mask.showMaskGraphic = true;
                portraitBG.color = new Color(
                        GM.highlightColor.r,
                        GM.highlightColor.g,
                        GM.highlightColor.b,
                        0.75f);
            }
        }
        else
        {
            if (mask != null)
            {
                mask.showMaskGraphic = false;
            }
        }
    }
}
