using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ColorLock : MonoBehaviour //Script on Lock button. This object exists on all parts because it's needed for compositing (allows access to lock icon etc.). On Body-type part, it is never shown.
{
    //Assignment
    public IconSwap lockIcon;
    public TMP_Text lockLablel;
    public Transform colorPreviewTint;
    public ButtonExtras fancyStuff;
    public ColorManager thisColorCard;
    public TransformCollection allColorCards;

    private ColorManager parentColorCard;

    void Start()
    {
        if (fancyStuff != null)
        {
            fancyStuff.fancyHighlight.originalColor = Color.white;
        }
    }

    /// <summary>
    /// Locking links this card to the named parent card; unlocking restores the dim unlocked look
    /// and detaches from the parent.
    /// </summary>
    public void ToggleLock(bool enableLock, string color) //Is also sometimes directly triggered from menu button clicks.
    {
        if (enableLock) //Engage Lock state
        {
            // Cards are found by GameObject name "<color> Color Card"; Find returns null when no
            // card has that name, and then there is no card to check.
            ColorManager colorCard = allColorCards.objects.Find(x => x.name == color + " Color Card")?.GetComponent<ColorManager>();

            if (colorCard != null)
            {
                // If the chosen parent already takes its colour from this card, the lock is
                // refused so two cards never share colour with each other in a loop.
                foreach (ColorManager sharer in thisColorCard.sharingToThese)
                {
                    if (sharer.ponyPart == colorCard.ponyPart)
                    {
                        return;
                    }
                }
            }

            fancyStuff.enabled = true;
            lockIcon.SwapIconImage(1);
            // The lock icon rests at y -160 when locked and -221 when unlocked.
            lockIcon.transform.localPosition = new Vector2(lockIcon.transform.localPosition.x, -160);
            lockIcon.GetComponent<Image>().color = Color.white;
            lockIcon.GetComponentInChildren<Button>().enabled = true;
            colorPreviewTint.gameObject.SetActive(false);
            lockLablel.text = color;

            AddColorParent(color);
        }
        else //Engage Unlock state
        {
            fancyStuff.enabled = false;
            lockIcon.SwapIconImage(0);
            lockIcon.transform.localPosition = new Vector2(lockIcon.transform.localPosition.x, -221);
            lockIcon.GetComponent<Image>().color = new Color(0.0754717f, 0.0754717f, 0.0754717f); //#131313
            lockIcon.GetComponentInChildren<Button>().enabled = false;
            colorPreviewTint.gameObject.SetActive(true);
            lockLablel.text = "";

            //Remove lock parent, if the lock found one
            if (parentColorCard != null)
                parentColorCard.sharingToThese.Remove(thisColorCard);
            parentColorCard = null;
            // An empty parent name tells the character to drop the colour link for this part.
            thisColorCard.customizeChar.UpdateAppearanceColorLocks("", thisColorCard.ponyPart);
        }
    }

    public void SimpleUnlock() //Gets triggered from buttonUIEvents
    {
        ToggleLock(false, null);
    }

    private void AddColorParent(string parentName)
    {
        ColorManager colorCard = allColorCards.objects.Find(x => x.name == parentName + " Color Card")?.GetComponent<ColorManager>();
        if (colorCard == null) //Catch for color cards where the parent card isn't available yet - only when the assignment is read - because otherwise it would compile the entire UI (including compositing).
        {
            return;
        }
        // Registers this card as a follower first, so ShareColorDown below also pushes the parent
        // colour onto it.
        if (!colorCard.sharingToThese.Contains(thisColorCard))
            colorCard.sharingToThese.Add(thisColorCard);
        parentColorCard = colorCard;

        colorCard.customizeChar.UpdateColorSliders(colorCard, colorCard.ponyPart); //Makes the character visually match and also sets the parent tint color (if one is used)
        colorCard.customizeChar.UpdateAppearanceColorLocks(colorCard.ponyPart, thisColorCard.ponyPart);
        colorCard.ShareColorDown();
    }
}
