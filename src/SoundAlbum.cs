/*
 * Plays named Sounds, and random picks from SoundBundles, through a pool of AudioSource components
 * on this object, with fades and pitch changes on top. Awake stores the component in the static
 * instance field, gathers the sources and points every Sound at the first one.
 * InitializeAudioSource hands clips to the pool in round-robin order, so consecutive plays can
 * overlap on different sources. Each Sound keeps the source it was last given in its source field,
 * which Pause and the fade and slide methods read.
 */
using System.Collections;
using UnityEngine;

public class SoundAlbum : MonoBehaviour
{
    public AudioSource[] aSources;
    public SoundBundle[] soundLibrary;
    public Sound[] sounds;

    /// <summary>
    /// Set in Awake; with more than one SoundAlbum, the last one to wake is stored.
    /// </summary>
    public static SoundAlbum instance;

    /// <summary>
    /// lastPlayed is shared by all bundles and holds the index from the last PlayRandom call;
    /// targetASource is the next pool slot to receive a clip.
    /// </summary>
    private int lastPlayed, targetASource;

    private void Awake()
    {
        instance = this;

        lastPlayed = -1;
        targetASource = 0;
        // Replaces whatever array was set in the Inspector.
        aSources = GetComponents<AudioSource>();

        if (aSources.Length == 0) Debug.LogWarning("wtf, there are no audio sources here on " + gameObject.name);
        else foreach (Sound s in sounds) s.source = aSources[0];

        PlayOnAwake();
    }

    private AudioSource InitializeAudioSource(AudioClip clip)
    {
        // Clips are assigned to sources in turn, wrapping from the last back to 0. The source that
        // gets the clip is returned.
        AudioSource given = aSources[targetASource];
        // Three sources take clips in slots 0, 1, 2, 0 and so on; with one source targetASource
        // stays 0.
        if (aSources.Length > 1)
        {
            aSources[targetASource].clip = clip;

            if (targetASource == aSources.Length - 1)
                targetASource = 0; //cycle back to zero
            else
                targetASource++;
        }
        else
        {
            aSources[0].clip = clip;
        }
        return given;
    }

    private void PlayOnAwake()
    {
        foreach (SoundBundle bundle in soundLibrary)
        {

        }
    }

    public void Play(string name)
    {
        // Play, RandomPitchPlay and Pause act on the source that got the sound's clip; the fade and
        // other pitch methods below act on aSources[0].
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }

        // Assigning the clip and calling Play restarts that source, cutting off whatever it was
        // playing.
        s.source = InitializeAudioSource(s.clip);
        s.source.loop = s.loop;
        s.source.Play();
    }

    public void PlayRandom(string bundleName)
    {
        SoundBundle soundBundle = System.Array.Find(soundLibrary, soundBundle => soundBundle.name == bundleName);
        if (soundBundle == null)
        {
            Debug.LogWarning("Sound Bundle: " + bundleName + " not found!");
            return;
        }

        // Int Random.Range excludes the maximum, giving 0 to Length - 1.
        int randomIndex = UnityEngine.Random.Range(0, soundBundle.sounds.Length);

        // Make sure we don't play the same sound twice.
        if (soundBundle.sounds.Length > 1 && randomIndex == lastPlayed)
        {
            // A repeat of index 0 moves to 1 and any other repeat moves down one, so a two-sound
            // bundle alternates 0, 1, 0.
            if (randomIndex == 0)
                randomIndex++;

            else if (randomIndex == soundBundle.sounds.Length)
                randomIndex--;

            else
                randomIndex--;
        }

        lastPlayed = randomIndex;

        // Looping sounds use Play on the source that got the clip, so the loop flag applies;
        // one-shots can overlap.
        if (soundBundle.sounds[randomIndex].loop)
        {
            AudioSource source = InitializeAudioSource(soundBundle.sounds[randomIndex].clip);
            source.loop = true;
            source.Play();
        }
        else
        {
            // The clip still goes through the pool, advancing the round-robin slot, but the
            // one-shot plays on aSources[0].
            InitializeAudioSource(soundBundle.sounds[randomIndex].clip);
            aSources[0].PlayOneShot(soundBundle.sounds[randomIndex].clip);
        }
    }

    public void Pause(string name)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }

        // Pauses whichever source the sound's clip was last handed to.
        s.source.Pause();
    }

    //volume fade
    public void SoftPlay(string name, float targetVolume, float duration)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        // For fade out.
        if (targetVolume == 0)
        {
            // A fade to 0 keeps the current clips and pauses the sound's source once the fade
            // ends.
            StartCoroutine(StartFade(s.source, duration, targetVolume));
            return;
        }

        // Fading in hands the clip to the next pool slot; playback is not started here.
        InitializeAudioSource(s.clip);
        StartCoroutine(StartFade(s.source, duration, targetVolume));
    }

    public void RandomPitchPlay(string name, float pitchFloor, float pitchCeiling)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        s.source = InitializeAudioSource(s.clip);
        // Float Random.Range can return either bound, so the pitch lies in [pitchFloor,
        // pitchCeiling].
        s.source.pitch = UnityEngine.Random.Range(pitchFloor, pitchCeiling);
        s.source.Play();
    }

    public void PitchShift(string name, float targetPitch)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        // Sets the pitch at once; the clip handoff advances the pool slot as a side effect.
        InitializeAudioSource(s.clip);
        aSources[0].pitch = targetPitch;
    }

    public void PitchSlide(string name, float duration, float targetPitch)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);

        StartCoroutine(StartPitchSlide(s.source, duration, targetPitch));
    }

    public void VolumeSlide(string bundleName, float duration, float targetVolume)
    {
        SoundBundle soundBundle = System.Array.Find(soundLibrary, soundBundle => soundBundle.name == bundleName);
        StartCoroutine(StartVolumeSlide(soundBundle.sounds[0].source, duration, targetVolume));
    }

    IEnumerator StartFade(AudioSource targetSound, float duration, float targetVolume)
    {
        float currentTime = 0f;
        // The start volume is read once, so the fade is linear: 1 to 0 over 2 s gives 0.5 after 1
        // s.
        float start = aSources[0].volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            aSources[0].volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }

        // Only a fade to exactly 0 pauses, and it pauses the source passed in.
        if (targetVolume == 0)
        {
            targetSound.Pause();
        }

        yield break;
    }
    IEnumerator StartPitchSlide(AudioSource targetSound, float duration, float targetPitch)
    {
        float currentTime = 0f;
        // Same linear timing as StartFade, applied to pitch, with no pause at the end.
        float start = aSources[0].pitch;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            aSources[0].pitch = Mathf.Lerp(start, targetPitch, currentTime / duration);
            yield return null;
        }
        yield break;
    }

    IEnumerator StartVolumeSlide(AudioSource targetSound, float duration, float targetVolume)
    {
        // This eases by a fixed fraction of the remaining gap each frame and stops within 0.01 of
        // the target, so duration acts as a rate: 2 at 60 fps closes about 3% of the gap per
        // frame.
        while (Mathf.Abs(aSources[0].volume - targetVolume) > 0.01f)
        {
            aSources[0].volume = Mathf.Lerp(aSources[0].volume, targetVolume, duration * Time.deltaTime);
            yield return null;
        }

        yield break;
    }
}
