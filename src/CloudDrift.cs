/*
 * Moves the object downward every frame at one hundredth of its Inspector speed.
 */
using UnityEngine;

public class CloudDrift : MonoBehaviour
{
    public float driftSpeed;

    private void Awake()
    {
        driftSpeed = driftSpeed / 100;
    }

    void Update()
    {
        transform.Translate(Vector2.down * (Time.deltaTime * driftSpeed));
    }
}
