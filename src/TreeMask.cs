/*
 * Switches the sprite between ignoring sprite masks and being hidden wherever a mask covers it, so
 * foliage can be cut away.
 */
using UnityEngine;

public class TreeMask : MonoBehaviour
{
    private SpriteRenderer thisSprite;

    void Awake()
    {
        thisSprite = GetComponent<SpriteRenderer>();
    }

    public void MaskFoliage(bool isHidden)
    {
        if (isHidden)
        {
            thisSprite.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }
        else
        {
            thisSprite.maskInteraction = SpriteMaskInteraction.None;
        }
    }
}
