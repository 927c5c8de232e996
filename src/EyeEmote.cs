/*
 * Drives eye expressions on the sibling Animator by setting bool parameters true by name; "Reset"
 * or an empty string instead sets every Animator parameter to false through SetBool.
 */
using UnityEngine;

public class EyeEmote : MonoBehaviour
{
    private Animator thisAnimator;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
    }

    public void ChangeEyeEmote(string newEmote)
    {
        if(newEmote == "Reset" || newEmote == "")
        {
            foreach(AnimatorControllerParameter parameter in thisAnimator.parameters)
            {
                thisAnimator.SetBool(parameter.name, false);
            }

            return;
        }

        // Turning one emote on does not clear the others, so several can stay true together until
        // a reset.
        thisAnimator.SetBool(newEmote, true);
    }
}
