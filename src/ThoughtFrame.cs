/*
 * Bobs the object back and forth along its local y or x axis around its start position. It
 * accelerates from rest toward a target 5 units away, keeps moving past it while slowing at twice
 * the rate, and once stopped mirrors the target across the start and heads the other way. reverse
 * picks the first direction and flips at each turn.
 */
using UnityEngine;

public class ThoughtFrame : MonoBehaviour
{
    private float offset;
    private float initialPoint;
    /// <summary>
    /// Turning coordinate on whichever axis animateOnY picks, compared with localPosition.
    /// </summary>
    private float targetHeight;
    public bool reverse;

    public bool animateOnY;

    /// <summary>
    /// Peak speed in units per second; also the acceleration per second, with braking at twice
    /// that.
    /// </summary>
    public float speed;
    float actualSpeed;


    /// <summary>
    /// Reads the start on the chosen axis; with a start of 2 and reverse off, the first target is
    /// 7.
    /// </summary>
    void Start()
    {
        if (animateOnY) 
        {
            initialPoint = transform.localPosition.y;
        }
        else
        {
            initialPoint = transform.localPosition.x;
        }

        if (reverse)
            targetHeight = initialPoint - 5f;
        else
            targetHeight = initialPoint + 5f;
    }

    void Update()
    {
        if (animateOnY)
        {
            if (!reverse)
            {
                // Speeds up only while short of the target, so actualSpeed can pass speed by at
                // most one frame's step.
                if (actualSpeed < speed)
                {
                    if (transform.localPosition.y < targetHeight)
                    {
                        actualSpeed += speed * Time.deltaTime;
                    }
                }
                if (transform.localPosition.y < targetHeight)
                {
                    transform.Translate(new Vector2(0, actualSpeed * Time.deltaTime), Space.Self);
                }
                else
                {
                    // Past the target the object keeps moving while braking, so it overshoots.
                    // Example: speed 2 brakes at 4 per second and stops in about 0.5 s, some 0.5
                    // units beyond the target.
                    transform.Translate(new Vector2(0, actualSpeed * Time.deltaTime), Space.Self);
                    if (actualSpeed > 0)
                    {
                        actualSpeed -= speed * 2 * Time.deltaTime;
                    }
                    else
                    {
                        // Mirror across the start: a start of 0 and a target of 5 give -5.
                        targetHeight = initialPoint - (targetHeight - initialPoint);
                        // actualSpeed ends at or just below 0, so the new direction starts from
                        // rest.
                        reverse = true;
                    }
                }
            }
            else
            {
                // Mirror of the branch above, moving toward a lower target.
                if (actualSpeed < speed)
                {
                    if (transform.localPosition.y > targetHeight)
                    {
                        actualSpeed += speed * Time.deltaTime;
                    }
                }
                if (transform.localPosition.y > targetHeight)
                {
                    transform.Translate(new Vector2(0, -actualSpeed * Time.deltaTime), Space.Self);
                }
                else
                {
                    transform.Translate(new Vector2(0, -actualSpeed * Time.deltaTime), Space.Self);
                    if (actualSpeed > 0)
                    {
                        actualSpeed -= speed * 2 * Time.deltaTime;
                    }
                    else
                    {
                        // A start of 0 and a target of -5 give 5 again.
                        targetHeight = initialPoint + (initialPoint - targetHeight);
                        reverse = false;
                    }
                }
            }
        }
        else
        {
            // Same cycle along local x.
            if (!reverse)
            {
                if (actualSpeed < speed)
                {
                    if (transform.localPosition.x < targetHeight)
                    {
                        actualSpeed += speed * Time.deltaTime;
                    }
                }
                if (transform.localPosition.x < targetHeight)
                {
                    transform.Translate(new Vector2(actualSpeed * Time.deltaTime, 0), Space.Self);
                }
                else
                {
                    transform.Translate(new Vector2(actualSpeed * Time.deltaTime, 0), Space.Self);
                    if (actualSpeed > 0)
                    {
                        actualSpeed -= speed * 2 * Time.deltaTime;
                    }
                    else
                    {
                        targetHeight = initialPoint - (targetHeight - initialPoint);
                        reverse = true;
                    }
                }
            }
            else
            {
                if (actualSpeed < speed)
                {
                    if (transform.localPosition.x > targetHeight)
                    {
                        actualSpeed += speed * Time.deltaTime;
                    }
                }
                if (transform.localPosition.x > targetHeight)
                {
                    transform.Translate(new Vector2(-actualSpeed * Time.deltaTime, 0), Space.Self);
                }
                else
                {
                    transform.Translate(new Vector2(-actualSpeed * Time.deltaTime, 0), Space.Self);
                    if (actualSpeed > 0)
                    {
                        actualSpeed -= speed * 2 * Time.deltaTime;
                    }
                    else
                    {
                        targetHeight = initialPoint + (initialPoint - targetHeight);
                        reverse = false;
                    }
                }
            }
        }
    }
}
