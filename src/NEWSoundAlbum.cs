/*
 * Resolves a "bundle/sound" address to a Sound in soundLibrary and hands it to the AudioHandler on
 * the same object. An address with no sound part, such as "Steps" or "Steps/", picks a random
 * sound from that bundle.
 */
using UnityEngine;

public class NEWSoundAlbum : MonoBehaviour
{
    private AudioHandler audioHandler;
    public SoundBundle[] soundLibrary;

    private void Awake()
    {
        audioHandler = GetComponent<AudioHandler>();
    }

    private Sound LookupSound(string soundAddress)
    {
        bool targetBundle = true;
        string bundleName = "";
        string soundName = "";

        // Characters before the first '/' form the bundle name and the rest the sound name; later
        // slashes are dropped, so "a/b/c" looks for sound "bc" in bundle "a".
        foreach (char letter in soundAddress.ToCharArray())
        {
            if (letter == '/')
            {
                targetBundle = false;
                continue;
            }
            
            if (targetBundle) bundleName += letter.ToString();
            else soundName += letter.ToString();
        }

        SoundBundle bundleLookup = System.Array.Find(soundLibrary, soundBundle => soundBundle.name == bundleName);
        
        if (soundName == "")
        {
            if (bundleLookup == null)
            {
                Debug.LogWarning("Sound bundle " + bundleName + " not found on " + gameObject.name);
                return null;
            }

            // Int Random.Range excludes the maximum, so the index stays in range for a nonempty
            // bundle.
            int randomIndex = UnityEngine.Random.Range(0, bundleLookup.sounds.Length);
            return bundleLookup.sounds[randomIndex];
        }

        // A missing bundle falls through to the same warning as a missing sound.
        Sound soundLookup = bundleLookup == null ? null : System.Array.Find(bundleLookup.sounds, sound => sound.name == soundName);

        if (soundLookup == null)
        {
            Debug.LogWarning("Sound " + soundName + " not found in " + bundleName + " on " + gameObject.name);
            return null;
        }

        return soundLookup;
    }

    public void PlaySound(string soundName)
    {
        // An empty name replays the handler's current clip with its current settings.
        if (soundName == "")
        {
            audioHandler.Play(null);
            return;
        }

        // A failed lookup also passes null, with the same replay effect.
        audioHandler.Play(LookupSound(soundName));
    }
}
