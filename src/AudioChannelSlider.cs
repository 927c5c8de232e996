/*
 * Ties a UI slider to one exposed mixer parameter, restoring the saved slider value from
 * PlayerPrefs at start and saving it on each change.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioChannelSlider : MonoBehaviour
{
    private Slider thisSlider;
    public AudioMixer mixer;
    public string channelName;

    private void Awake()
    {
        thisSlider = GetComponent<Slider>();
    }

    private void Start()
    {
        thisSlider.value = PlayerPrefs.GetFloat(channelName, 1f);
    }

    public void SetLevel(float sliderValue)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives
        // -20 dB.
        mixer.SetFloat(channelName, Mathf.Log10(sliderValue) * 20f);
        PlayerPrefs.SetFloat(channelName, sliderValue);
    }
}
