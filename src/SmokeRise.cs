/*
 * Animates a smoke puff that grows, drifts up and to the left, spins slowly, and fades out before
 * destroying itself.
 */
using UnityEngine;

public class SmokeRise : MonoBehaviour
{
    SpriteRenderer thisSprite;
    float spriteAlpha;
    float randomRot;


    private void Awake()
    {
        thisSprite = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        randomRot = Random.Range(-0.01f, 0.01f);
        spriteAlpha = thisSprite.color.a;
        // Only a fully opaque puff waits: after 5 seconds its alpha drops to 0.999, which switches
        // on the fade in Update. A puff that starts below 1 fades from the start.
        if (thisSprite.color.a == 1)
        {
            Invoke("BeginSmokeDecay", 5);
        }
    }

    void Update()
    {
        if (spriteAlpha < 1)
        {
            // At 0.1 per second, fading from 0.999 takes about ten seconds before the puff is
            // destroyed.
            spriteAlpha -= 0.1f * Time.deltaTime;
        }
        if (spriteAlpha < 0)
        {
            Destroy(gameObject);
        }
        if (transform.localScale.x < 0.25f)
        {
            transform.localScale += new Vector3(0.5f, 0.5f) * Time.deltaTime;
        }
        else
        {
            transform.localScale += new Vector3(0.05f, 0.05f) * Time.deltaTime;
        }
        thisSprite.color = new Color(1, 1, 1, spriteAlpha);
        transform.position += new Vector3(-0.1f, 0.05f) * Time.deltaTime;
        transform.Rotate(0, 0, randomRot);
    }

    private void BeginSmokeDecay()
    {
        spriteAlpha = 0.999f;
    }

    public void BumpSpriteOrder()
    {
        thisSprite.sortingOrder += 1;
    }
}
