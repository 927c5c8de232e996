/*
 * Switches on the spook collider that frightens ponies, with an elated look and a sound, and
 * switches it off after 0.65 s.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class Spook : MonoBehaviour
{
    public NEWSoundAlbum spookAlbum;
    public EyeEmote eyeEmote;
    public Collider2D thisColl;

    public void SpookTime()
    {
        // An enabled collider means a spook is already running, so repeat calls wait until
        // ResetEyes.
        if (thisColl.enabled)
            return;


        thisColl.enabled = true;

        eyeEmote.ChangeEyeEmote("Elated");
        spookAlbum.PlaySound("Spook");
        Invoke("ResetEyes",0.65f);
    }

    void ResetEyes()
    {
        eyeEmote.ChangeEyeEmote("Reset");
        thisColl.enabled = false;
    }
}
