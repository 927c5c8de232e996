/*
 * Randomly swaps the sprite at start, sometimes keeping the original.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteVariety : MonoBehaviour
{
    public List<Sprite> altSprites;
    void Start()
    {
        RandomSpriteSwap();
    }

    void RandomSpriteSwap()
    {
        // Range excludes Count, so -1 keeps the current sprite; three alternates give four equally
        // likely outcomes.
        int alternativeID = Random.Range(-1, altSprites.Count);
        if(alternativeID > -1)
        {
            GetComponent<SpriteRenderer>().sprite = altSprites[alternativeID];
        }
    }
}
