/*
 * Serializable preset of a clip plus AudioSource settings, read by the sound players.
 */
using UnityEngine;

[System.Serializable]
public class Sound : ISerializationCallbackReceiver
{
    public string name;
    public AudioClip clip;

    public bool loop;

    [Tooltip("If on, other sounds can play on top of this one.")]
    public bool allowOverlap;

    [Tooltip("If on, only the volume level will be considered when mounting or transitioning.")]
    public bool simplified;

    [Range(0f, 1f)] public float volume;
    [Range(0.1f, 5f)] public float pitch;
    [Range(0f, 1f)] public float spatialBlend;
    [Range(0f, 100f)] public float minDistance, maxDistance;

    [HideInInspector] public AudioSource source;

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // A volume of 0 after loading is read as an unset preset and gets volume and pitch of 1;
        // this also turns a volume of exactly 0 into 1.
        if (volume == 0)
        {
            volume = 1f;
            pitch = 1f;
        }
    }
}
