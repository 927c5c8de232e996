/*
 * Changes the sprite's alpha every frame by fadeSpeed per second, raising it for fadeIn and
 * lowering it for fadeOut.
 */
using UnityEngine;

public class SpriteFade : MonoBehaviour
{
    SpriteRenderer thisSprite;
    public fadeDirections fadeDirection;
    public float fadeSpeed;

    void Awake()
    {
        // The renderer is cached once here, so Update needs a SpriteRenderer on this same object.
        thisSprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if(fadeDirection == fadeDirections.fadeIn)
        {
            // With fadeSpeed 0.5, alpha goes from 0 to 1 in two seconds.
            thisSprite.color = new Color(thisSprite.color.r, thisSprite.color.g, thisSprite.color.b, thisSprite.color.a + (fadeSpeed * Time.deltaTime));
        }
        else if(fadeDirection == fadeDirections.fadeOut)
        {
            thisSprite.color = new Color(thisSprite.color.r, thisSprite.color.g, thisSprite.color.b, thisSprite.color.a - (fadeSpeed * Time.deltaTime));
        }
    }

    public enum fadeDirections{
        fadeIn,
        fadeOut
    }

}
