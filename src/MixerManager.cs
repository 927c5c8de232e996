/*
 * Applies the saved per-channel volume levels to the mixer at start and, a moment later, unmutes
 * the UI sounds and starts or unmutes the listed sources. Channel names come from the
 * AudioChannelSlider on each listed slider. Levels are stored in PlayerPrefs under those names,
 * with 1 as the default. Test mode skips all of this.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MixerManager : MonoBehaviour
{
    // This script eventually functioned as a saving tool for the user
    // to record and initialize their preferred audio levels.

    public AudioMixer mixer;
    public AudioSource UISounds;
    public AudioSource[] soundsToPlayOnStart;
    public AudioSource[] soundsToUnMute;
    public Slider[] volumeSliders;
    public bool startInTestMode;

    private void Start()
    {
        if (startInTestMode) return;

        // The coroutine waits 0.01 s before unmuting, so the levels set just below are already in
        // place when the sounds start.
        StartCoroutine(DelayVolumeInitialize(.01f));

        InitializeVolumeLevels(); //eye roll at this stupid work around, but okay.
    }

    private System.Collections.IEnumerator DelayVolumeInitialize(float frameDelay)
    {
        yield return new WaitForSeconds(frameDelay);
        UnMuteUISounds();
    }

    public void InitializeVolumeLevels()
    {
        foreach (Slider slider in volumeSliders)
        {
            string channelName = slider.GetComponent<AudioChannelSlider>().channelName;
            // Same decibel conversion as AudioChannelSlider.SetLevel: a saved 1 gives 0 dB.
            mixer.SetFloat(channelName, Mathf.Log10(PlayerPrefs.GetFloat(channelName, 1)) * 20);
            slider.value = PlayerPrefs.GetFloat(channelName, 1);
        }
    }

    /// <summary>
    /// Deleting the keys makes later reads fall back to 1; the mixer and sliders keep their current
    /// values until InitializeVolumeLevels runs again.
    /// </summary>
    public void ResetVolumeLevels()
    {
        foreach (Slider slider in volumeSliders)
        {
            PlayerPrefs.DeleteKey(slider.GetComponent<AudioChannelSlider>().channelName);
        }
    }

    private void UnMuteUISounds()
    {
        UISounds.mute = false;
        foreach (AudioSource source in soundsToPlayOnStart)
        {
            source.Play();
        }
        foreach (AudioSource source in soundsToUnMute)
        {
            source.mute = false;
        }
    }
}
