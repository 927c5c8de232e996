/*
 * Mutes the music on an input action and fades its volume in FixedUpdate. Fading down takes
 * priority when both flags are set. ToggleSlide fades down at 1 per second and up at 0.25 per
 * second, and fading up stops at the volume found in Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;


public class MusicToogle : MonoBehaviour
{
    public AudioSource theMusic;
    /// <summary>
    /// Read in Awake, before any fade, as the level a fade up ends at.
    /// </summary>
    float originalVolume;
    float slideRate;

    public bool slideVolumeDown;
    public bool slideVolumeUp;


    private void Awake()
    {
        originalVolume = theMusic.volume;
    }

    private void Start()
    {
        // A fade started by setting slideVolumeDown directly uses this 0.25 per second, until
        // ToggleSlide changes the rate.
        slideRate = 0.25f;
    }

    public void Toggle(InputAction.CallbackContext context)
    {
		// An input action calls back at started, performed and canceled. Only performed flips
		// mute, so one press toggles once.
		if (!context.performed)
		{
            return;
		}

        theMusic.mute = !theMusic.mute;
    }

	private void FixedUpdate()
	{
		if (slideVolumeDown)
		{
            theMusic.volume -= slideRate * Time.deltaTime;

            // A fade down ends once volume drops under 0.01, not at exactly 0.
            if (theMusic.volume < 0.01f)
            {
                slideVolumeDown = false;
			}
        }
		else if (slideVolumeUp)
		{
            theMusic.volume += slideRate * Time.deltaTime;

            if (theMusic.volume >= originalVolume)
            {
                theMusic.volume = originalVolume;
                slideVolumeUp = false;
            }
        }
	}

    public void ToggleSlide(bool slideDown)
    {
        if (slideDown)
        {
            slideRate = 1f;
            slideVolumeDown = true;
            slideVolumeUp = false;
        }
        else
        {
            slideRate = 0.25f;
            slideVolumeUp = true;
            slideVolumeDown = false;
        }

    }
}
