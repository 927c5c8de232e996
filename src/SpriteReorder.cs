/*
 * Sets the sorting order of a sprite renderer: the assigned one, or with useChild the first one
 * found on this object or its children.
 */
using UnityEngine;

public class SpriteReorder : MonoBehaviour
{
    public SpriteRenderer targetSprite;

    [Tooltip("Select to use the first child SpriteRenderer instead of targeting a specific one.")]
    public bool useChild;

    public void Reorder(int newLayer)
    {
        // The lookup repeats on each call and replaces targetSprite.
        if (useChild) targetSprite = GetComponentInChildren<SpriteRenderer>();
        targetSprite.sortingOrder = newLayer;
    }
}
