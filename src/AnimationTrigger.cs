/*
 * A public flag that SceneLoader polls to time its credit sequence.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{
    public bool animBool;
}
