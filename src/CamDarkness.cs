/*
 * Sets the animator bool "Enable Darkness" to the flag passed to ToggleDarkness; the animator
 * controller decides what that does.
 */
using UnityEngine;

public class CamDarkness : MonoBehaviour
{
    private Animator thisAnimator;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
    }

    public void ToggleDarkness(bool toggleOn)
    {
        if (toggleOn)
            thisAnimator.SetBool("Enable Darkness", true);
        else
            thisAnimator.SetBool("Enable Darkness", false);
    }
}
