/*
 * Makes 2D point lights flicker by easing each outer radius toward a random target within
 * maxFluctuation of its starting radius, with new targets every frameDelay frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class LightFlicker : MonoBehaviour
{
    public List<Light2D> lights;

    public float maxFluctuation;
    public int frameDelay;

    List<float> origRadius = new List<float>();
    List<float> targetRadius = new List<float>();
    private int frameCount = 0;

    private void Awake()
    {
        foreach (Light2D light in lights)
        {
            float radius = light.pointLightOuterRadius;
            origRadius.Add(radius);
            targetRadius.Add(radius + Random.Range(-maxFluctuation, maxFluctuation));
        }
    }

    void Update()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            // The lerp factor grows with frameCount, so easing restarts at 0 after each retarget
            // and then speeds up; at 60 fps with frameDelay 10 it reaches about 0.15.
            lights[i].pointLightOuterRadius = Mathf.Lerp(lights[i].pointLightOuterRadius, targetRadius[i], frameCount * Time.deltaTime);
        }
        frameCount++;

        if (frameCount >= frameDelay)
        {
            frameCount = 0;
            TargetNewBrightness();
        }
    }

    private void TargetNewBrightness()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            targetRadius[i] = origRadius[i] + Random.Range(-maxFluctuation, maxFluctuation);
        }
    }
}
