/*
 * Flits the object between random points in a square of half-width maxRange around its start,
 * flipping the sprite to face the way it travels. Each leg lerps with a factor that grows with
 * time spent on it, and a new point is picked once within 0.1 units.
 */
using UnityEngine;

public class InsectFlutter : MonoBehaviour
{
    private SpriteRenderer thisSprite;
    private Vector2 originalPos, newPos;

    public float maxRange, speed, travelDuration;
    private float timer;

    private void Awake()
    {
        // Captured in Awake, so every random point stays around where the object started.
        originalPos = transform.position;
        thisSprite = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        SetNewPosition();
    }

    private void Update()
    {
        if (Vector2.Distance(transform.position, newPos) < .1f)
        {
            SetNewPosition();
            timer = 0f;
        }
        else
        {
            // timer restarts at 0 each leg, so the first frame of a leg doesn't move; speed 1 and
            // travelDuration 2 give a factor of 0.5 after one second.
            transform.position = Vector2.Lerp(transform.position, newPos, speed * (timer / travelDuration));
            timer += Time.deltaTime;
        }
    }

    private void SetNewPosition()
    {
        newPos = new Vector2(Random.Range(originalPos.x - maxRange, originalPos.x + maxRange), Random.Range(originalPos.y - maxRange, originalPos.y + maxRange));
        if (thisSprite == null) return;

        // flipX is cleared when the target is to the left and set otherwise.
        if (newPos.x < transform.position.x) thisSprite.flipX = false;
        else thisSprite.flipX = true;
    }
}
