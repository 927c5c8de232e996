/*
 * Holds the wind speed that TreeShake reads as its base sway speed.
 */
using UnityEngine;

public class Wind : MonoBehaviour
{
    public float windSpeed;
}
