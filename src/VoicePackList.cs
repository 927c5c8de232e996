using System.Collections.Generic;
using UnityEngine;

public class VoicePackList : MonoBehaviour
{
    // A list of every available NPC speaking voice and its corresponding pitch. Each entry is a list of character sounds associated with each letter. These characters are unmoved by the controller's voice, so if a player sets the controller to a higher pitch, the dialogue might sound more chipmunk and disharmonious compared to the character's natural speaking voice.
    public List<VoicePack> voicePacks;
}
