using UnityEngine;

/// <summary>
/// A named group of sounds used for random or named lookup.
/// </summary>
[System.Serializable]
public class SoundBundle
{
    public string name;
    public Sound[] sounds;
}
