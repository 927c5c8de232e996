/*
 * Plays a Sound preset through the attached AudioSource, first copying the preset's settings onto
 * the source.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
    AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void MountNewSound(Sound sound)
    {
        audioSource.clip = sound.clip;
        audioSource.volume = sound.volume;
        audioSource.loop = sound.loop;

        // Simplified presets change only clip, volume and loop; pitch, spatial blend and distances
        // keep whatever the source already had.
        if (!sound.simplified)
        {
            audioSource.pitch = sound.pitch;
            audioSource.spatialBlend = sound.spatialBlend;
            audioSource.minDistance = sound.minDistance;
            audioSource.maxDistance = sound.maxDistance;
        }
    }

    public void Play(Sound sound)
    {
        if (sound != null)
        {
            MountNewSound(sound);

            if (sound.allowOverlap)
            {
                // PlayOneShot layers the clip over whatever the source is playing instead of
                // restarting it.
                audioSource.PlayOneShot(audioSource.clip);
                return;
            }
        }

        // With a null sound the source replays its current clip with its current settings.
        audioSource.Play();
    }
}
