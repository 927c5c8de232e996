/*
 * Moves the object along its local up axis every frame, at a speed randomized once at start by up
 * to ±10%.
 */
using UnityEngine;

public class BirdFlyAway : MonoBehaviour
{
    public float speed;
    private float randomSpeedDiff;

    private void Start()
    {
        // A speed of 5 gives a tolerance of 0.5, so the final speed lands between 4.5 and 5.5.
        float tolerance = speed / 10;
        randomSpeedDiff = Random.Range(-tolerance, tolerance);
        speed += randomSpeedDiff;
    }

    private void Update()
    {
        transform.Translate(0f, speed * Time.deltaTime, 0f);
    }
}
