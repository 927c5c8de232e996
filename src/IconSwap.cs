using UnityEngine;
using UnityEngine.UI;

public class IconSwap : MonoBehaviour
{
    //Assignment
    public Sprite[] iconImages;
    private Image thisImage;
    private int currentIndex;

    void Awake()
    {
        thisImage = GetComponent<Image>();
    }

    public void SwapIconImage(int specificImage) //Triggered by button on click from staggered UI event
    {
        if (thisImage == null)
        {
            thisImage = GetComponent<Image>();
        }

        // -1 steps to the next sprite and wraps back to 0 after the last one.
        if (specificImage == -1) //Easy on-click swapping
        {
            if (currentIndex + 1 < iconImages.Length)
            {
                currentIndex++;
                thisImage.sprite = iconImages[currentIndex];
            }
            else
            {
                currentIndex = 0;
                thisImage.sprite = iconImages[0];
            }
        }
        else //Directed swapping on start or call from "Ontoggle" event of Lock Button
        {
            currentIndex = specificImage;
            // Any other value must be a valid sprite index.
            thisImage.sprite = iconImages[specificImage];
        }
    }
}
