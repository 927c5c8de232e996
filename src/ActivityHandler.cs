/*
 * Keeps the character's running activities, one entry per activity kind, and mirrors each on
 * Animator bool parameters. Start switches on the entries set in the inspector. ToggleActivity
 * adds an entry when enabling an absent kind and removes one when disabling it. ToggleInterruption
 * pauses or resumes only entries marked canInterrupt and leaves them listed so they can resume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class ActivityHandler : MonoBehaviour
{
    Animator thisAnimator;

    public Transform heldObjectContainer;
    public EyeTrack eyeTrack;

    public List<Activity> activities;

    private void Awake()
    {
        thisAnimator = GetComponentInChildren<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Listed entries are found by kind, so this only sets their Animator bools and adds
        // nothing to the list being iterated.
        foreach (Activity activity in activities)
        {
            ToggleActivity(activity, true);
        }
    }

    public void ToggleActivity(Activity activity, bool enable, bool interrupt = false)
    {
        // Matches by activity kind, not by instance: passing a new Activity of a listed kind acts
        // on the listed entry, and that entry's canInterrupt is the one kept.
        Activity target = activities.Find(x => x.activity == activity.activity);

        // Disabling a kind that is not listed does nothing; enabling one appends the passed
        // instance.
        if (target == null)
        {
            if (enable)
            {
                target = activity;
                activities.Add(target);
            }
            else
                return;
        }

        switch (target.activity)
        {
            case Activity.activities.sitting:
                thisAnimator.SetBool("Is Sitting", enable);
                break;
            case Activity.activities.lyingDown:
                thisAnimator.SetBool("Is Lying Down", enable);
                break;
            case Activity.activities.reading:
                thisAnimator.SetBool("Is Reading", enable);
                // Only an item with an Animator in the container is set reading too.
                if (heldObjectContainer.GetComponentInChildren<Animator>())
                    heldObjectContainer.GetComponentInChildren<Animator>().SetBool("Is Reading", enable);
                if (enable)
                    eyeTrack.trackedObject = eyeTrack.heldObjectFocus;
                break;
            case Activity.activities.startingFire:
                thisAnimator.SetBool("Is Starting Fire", enable);
                if (heldObjectContainer.GetComponentInChildren<Transform>().childCount > 1)
                    heldObjectContainer.GetComponentInChildren<Animator>().SetBool("Is Starting Fire", enable);
                if (enable)
                    eyeTrack.trackedObject = eyeTrack.heldObjectFocus;
                break;
            case Activity.activities.fishing:
                thisAnimator.SetBool("Is Fishing", enable);
                break;
        }

        // An interruption turns the animation off but keeps the entry, so
        // ToggleInterruption(false) can find it and enable it again.
        if (!enable && !interrupt)
            activities.Remove(target);
    }

    /// <summary>
    /// True pauses every interruptible activity and false resumes them; entries without
    /// canInterrupt are left alone.
    /// </summary>
    public void ToggleInterruption(bool enable)
    {
        foreach (Activity activity in activities)
        {
            if (activity.canInterrupt)
            {
                ToggleActivity(activity, !enable, true);
            }
        }
    }
}
