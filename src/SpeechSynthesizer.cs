/*
 * Plays a short voice sound for each character it is given, using the voice pack chosen by the
 * character's appearance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;

// Literally just read off each character in the string

public class SpeechSynthesizer : MonoBehaviour
{
    private VoicePackList voicePackList;
    private Appearance appearance;
    public AudioHandler audioHandler;
    public AudioSource voice;
    private AudioTransition audioTrans;

    private AudioClip queuedClip;

    public Sound defaultBlip;

    [Range(0.5f, 5.0f)]
    public float voicePitch;

    private void Awake()
    {
        voicePackList = GameObject.Find("Audio Manager").GetComponent<VoicePackList>();
        appearance = GetComponent<Appearance>();
        audioTrans = audioHandler.gameObject.GetComponent<AudioTransition>();
    }

    public void PronounceCharacter(char character)
    {
        character = character.ToString().ToLower().ToCharArray()[0];
        // The lookup ignores case because the character is lowercased first. Characters with no
        // sound are silent, except in voice pack 0, which falls back to defaultBlip.
        charPronounciation thisPronouncation = voicePackList.voicePacks[appearance.voiceID].pronounciations.Find(x => x.character == character);
        Sound thisSound;
        if (thisPronouncation == null)
        {
            if (appearance.voiceID == 0)
            {
                thisSound = defaultBlip;
            }
            else
            {
                return;
            }
        }
        else
        {
            thisSound = thisPronouncation.pronounciation;
        }

        // Pitch and 3D falloff settings are written onto the Sound before each play.
        thisSound.pitch = voicePitch;
        thisSound.simplified = false;
        thisSound.spatialBlend = 1.0f;
        thisSound.minDistance = 10.0f;
        thisSound.maxDistance = 11.0f;

        // The output is muted, the sound starts, and then the volume rises to full over 0.03 s.
        audioTrans.Transition("Muted", 0.0f);
        audioHandler.Play(thisSound);
        audioTrans.Transition("Max Volume", 0.03f);
    }
}
