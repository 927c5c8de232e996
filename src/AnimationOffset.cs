/*
 * Starts the named animator state on layer 0 at a random normalized time, so copies of one object
 * don't animate in step.
 */
using UnityEngine;

public class AnimationOffset : MonoBehaviour
{
    private Animator thisAnimator;
    public string animationName;
    private float randomOffset;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Random.value lies in [0, 1], the same range Play expects for its normalized time
        // argument.
        randomOffset = Random.value;
        thisAnimator.Play(animationName, 0, randomOffset);
    }
}
