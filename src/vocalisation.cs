/*
 * Maps characters to sounds, grouped into voice packs identified by a number.
 */
using System.Collections.Generic;

[System.Serializable]
public class VoicePack
{
    public int voiceID;

    public List<charPronounciation> pronounciations;
}

[System.Serializable]
public class charPronounciation
{
    public char character;

    public Sound pronounciation;
}
