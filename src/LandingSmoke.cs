/*
 * Destroys its own GameObject half a second after it starts.
 */
using UnityEngine;

public class LandingSmoke : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.5f);
    }
}
