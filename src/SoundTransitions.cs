/*
 * Single-source counterpart of SoundAlbum's fade and pitch methods. Awake points every Sound at
 * the AudioSource on this object, and each method changes that one source's clip, volume or pitch.
 * The timed methods start coroutines that run each frame until their goal is reached. Sounds are
 * looked up by name in the sounds array.
 */
using System.Collections;
using UnityEngine;

public class SoundTransitions : MonoBehaviour
{
    AudioSource audioSource;
    public SoundBundle[] soundLibrary;
    public Sound[] sounds;

    public bool useLocalAudioSourceOnly;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Only a warning is logged; the loop below still assigns the source, null or not, to every
        // Sound.
        if (audioSource == null)
            Debug.LogWarning("wtf, there are no audio sources here on " + gameObject.name);
        foreach (Sound s in sounds) s.source = audioSource;
    }

    private void InitializeAudioSource(AudioClip clip)
    {
        // Assigning a clip does not start playback; RandomPitchPlay calls Play itself.
        audioSource.clip = clip;
    }

    //volume fade
    public void SoftPlay(string name, float targetVolume, float duration)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        // For fade out.
        if (targetVolume == 0)
        {
            // A fade to 0 keeps the current clip and ends by pausing the source.
            StartCoroutine(StartFade(s.source, duration, targetVolume));
            return;
        }

        // Fading to a nonzero volume swaps in the sound's clip first.
        InitializeAudioSource(s.clip);
        StartCoroutine(StartFade(s.source, duration, targetVolume));
    }

    public void RandomPitchPlay(string name, float pitchFloor, float pitchCeiling)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        InitializeAudioSource(s.clip);
        // The random pitch stays on the source for later plays until something sets it again.
        audioSource.pitch = UnityEngine.Random.Range(pitchFloor, pitchCeiling);
        audioSource.Play();
    }

    public void PitchShift(string name, float targetPitch)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        InitializeAudioSource(s.clip);
        // Sets pitch at once; PitchSlide is the timed version.
        audioSource.pitch = targetPitch;
    }

    public void PitchSlide(string name, float duration, float targetPitch)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        StartCoroutine(StartPitchSlide(s.source, duration, targetPitch));
    }

    public void VolumeSlide(AudioClip clip, float duration, float targetVolume)
    {
        if (clip == null)
        {
            //clip which should have this volume slide regardless of parameter.
            clip = audioSource.clip;
        }
        StartCoroutine(StartVolumeSlide(audioSource, duration, targetVolume));
    }

    IEnumerator StartFade(AudioSource targetSound, float duration, float targetVolume)
    {
        float currentTime = 0f;
        // The start volume is captured once, so the fade is linear; currentTime / duration can
        // pass 1 on the last frame, and Lerp clamps it.
        float start = audioSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }

        // A fade to exactly 0 ends by pausing the source; any other target leaves it playing.
        if (targetVolume == 0)
        {
            targetSound.Pause();
        }

        yield break;
    }
    IEnumerator StartPitchSlide(AudioSource targetSound, float duration, float targetPitch)
    {
        float currentTime = 0f;
        // Same linear timing as StartFade, applied to pitch.
        float start = audioSource.pitch;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.pitch = Mathf.Lerp(start, targetPitch, currentTime / duration);
            yield return null;
        }
        yield break;
    }

    IEnumerator StartVolumeSlide(AudioSource targetSound, float duration, float targetVolume)
    {
        // Eases by duration × deltaTime of the remaining gap each frame until within 0.01, so a
        // larger duration is faster: 5 at 50 fps closes 10% of the gap per frame.
        while (Mathf.Abs(audioSource.volume - targetVolume) > 0.01f)
        {
            audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, duration * Time.deltaTime);
            yield return null;
        }

        yield break;
    }
}
