/*
 * Drives the alpha of a list of images each frame: it either sets the alpha straight to
 * directAlphaControl, or, when fluxEnabled, moves it between minimumAlpha and maximumAlpha and
 * rests pauseLength seconds at each end. Only the first image's alpha decides when to turn, so the
 * list needs at least one image and all images should start at the same alpha.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FluctuateSpriteAlpha : MonoBehaviour
{
    public List<Image> imagesToFluctuate;
    public float minimumAlpha;
    public float maximumAlpha;
    public float speed;
    public float pauseLength;
    public float directAlphaControl;
    bool reverse = false;
    bool paused = false;
    float pauseTimer;
    public bool fluxEnabled;

    // Update is called once per frame
    void Update()
    {
        if (fluxEnabled == false) //Direct alpha control (equivalent to a loading gauge etc.)
        {
            foreach (Image image in imagesToFluctuate)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, directAlphaControl);
            }
        }
        else
        {
            // While paused, the flag stops these checks from re-arming the timer. On the frame the
            // timer runs out, the alpha already moves away from the bound.
            if (imagesToFluctuate[0].color.a >= maximumAlpha && paused == false)
            {
                reverse = true;
                paused = true;
                pauseTimer = pauseLength;
            }
            else if (imagesToFluctuate[0].color.a <= minimumAlpha && paused == false)
            {
                reverse = false;
                paused = true;
                pauseTimer = pauseLength;
            }

            if (pauseTimer > 0)
            {
                pauseTimer -= Time.deltaTime;
                return;
            }
            else
            {
                paused = false;
            }

            if (reverse == false)
            {
                foreach (Image image in imagesToFluctuate)
                {
                    // Example: with speed 0.5, alpha climbs from 0.2 to 0.8 in about 1.2 seconds.
                    image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + speed * Time.deltaTime);
                }
            }
            else
            {
                foreach (Image image in imagesToFluctuate)
                {
                    image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a - speed * Time.deltaTime);
                }
            }
        }
        
    }
}
