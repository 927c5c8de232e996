/*
 * Lets an animation event play a sound from a NEWSoundAlbum by address, unless muted.
 */
using UnityEngine;

public class ObjectAudio : MonoBehaviour
{
    public Collider2D gravCollider;
    public NEWSoundAlbum album;
    public bool mute;

    public void PlaySound(AnimationEvent animEvent)
    {
        if (mute) return;
        // Only events from a clip weighted above 0.5 play, so a clip being blended out triggers no
        // sound.
        if (animEvent.animatorClipInfo.weight > .5) album.PlaySound(animEvent.stringParameter);
    }
}
