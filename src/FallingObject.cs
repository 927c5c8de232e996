/*
 * Slides the object down from its spawn height until it has fallen fallDistance, then stops for
 * good, tilts it at random and sets its sorting order to 0.
 */
using UnityEngine;

public class FallingObject : MonoBehaviour
{
    public float fallSpeed = 0;
    public float fallDistance;

    bool landed;
    float spawnYPos;

    void Awake()
    {
        spawnYPos = transform.position.y;
    }

    void Update()
    {
        if(landed)
        {
            return;
        }
        else
        {
            if(transform.position.y > spawnYPos - fallDistance)
            {
                transform.Translate(new Vector2(0, -fallSpeed * Time.deltaTime));
            }
            else
            {
                landed = true;
                // Integer Range excludes 15, so the tilt is a whole number of degrees from -15 to
                // 14.
                transform.Rotate(new Vector3(transform.rotation.x, transform.rotation.y, Random.Range(-15, 15)));
                GetComponent<SpriteRenderer>().sortingOrder = 0;
            }
        }
    }
}
