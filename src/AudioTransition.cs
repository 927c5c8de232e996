/*
 * Blends the attached AudioSource toward a named Sound preset over time: volume always, and pitch,
 * spatial blend and distances unless the preset is simplified. Both public entry points look the
 * preset up by name, stop any running blend and start a coroutine. The coroutine captures the
 * starting values once and lerps from them each frame. Only the preset's numbers are used; its
 * clip is never read.
 */
using System.Collections;
using UnityEngine;

public class AudioTransition : MonoBehaviour
{
    AudioSource audioSource;

    [Tooltip("Call these sounds by their name to transition into their settings. Actual audio clip will be ignored.")]
    public Sound[] adjustments;
    [Tooltip("Default time in seconds for a transition to take.")]
    public float defaultDuration;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void SimpleTransition(string adjustmentName)
    {
        Sound targetAdjustment = System.Array.Find(adjustments, sound => sound.name == adjustmentName);
        // Stopping first keeps two blends from fighting over one source; the new blend starts from
        // wherever the interrupted one left off.
        StopAllCoroutines();
        StartCoroutine(RunTransition(targetAdjustment, defaultDuration));
    }

    /// <summary>
    /// Same as SimpleTransition, but with a caller-chosen duration instead of defaultDuration.
    /// </summary>
    public void Transition(string adjustmentName, float duration)
    {
        Sound targetAdjustment = System.Array.Find(adjustments, sound => sound.name == adjustmentName);
        StopAllCoroutines();
        StartCoroutine(RunTransition(targetAdjustment, duration));
    }

    private IEnumerator RunTransition(Sound targetAdjustment, float duration)
    {
        // Start values are captured once, so each lerp is linear in time: volume 0.2 to 1 over 2 s
        // is 0.6 after 1 s.
        float currentTime = 0f;
        float startVolume = audioSource.volume;
        float startPitch = audioSource.pitch;
        float startSpacialBlend = audioSource.spatialBlend;
        float startMin = audioSource.minDistance;
        float startMax = audioSource.maxDistance;

        // currentTime can pass duration on the last frame, and Lerp clamps the factor to 1, so the
        // target is still reached. A duration of zero or less sets the preset at once.
        if (duration <= 0f) duration = Mathf.Epsilon;
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;

            audioSource.volume = Mathf.Lerp(startVolume, targetAdjustment.volume, currentTime / duration);

            if (!targetAdjustment.simplified)
            {
                audioSource.pitch = Mathf.Lerp(startPitch, targetAdjustment.pitch, currentTime / duration);
                audioSource.spatialBlend = Mathf.Lerp(startSpacialBlend, targetAdjustment.spatialBlend, currentTime / duration);

                audioSource.minDistance = Mathf.Lerp(startMin, targetAdjustment.minDistance, currentTime / duration);
                audioSource.maxDistance = Mathf.Lerp(startMax, targetAdjustment.maxDistance, currentTime / duration);
            }

            // Yielding once per frame makes each step use that frame's deltaTime.
            yield return null;
        }
    }
}
