/*
 * Toggles sitting through ActivityHandler, using the Animator's "Is Sitting" bool to decide
 * whether to sit or stand. Standing also ends reading, which InvisibleBehaviour starts together
 * with sitting.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class StanceChange : MonoBehaviour
{
    private ActivityHandler activityHandler;
    public Animator ponyAnimator;

    private void Awake()
    {
        activityHandler = GetComponent<ActivityHandler>();
    }

    public void ToggleSit()
    {
        Activity sitActivity = new Activity();
        sitActivity.activity = Activity.activities.sitting;

        if (ponyAnimator.GetBool("Is Sitting") == false)
        {
            activityHandler.ToggleActivity(sitActivity, true);
        }
        else
        {
            activityHandler.ToggleActivity(sitActivity, false);

            Activity readActivity = new Activity();
            readActivity.activity = Activity.activities.reading;
            activityHandler.ToggleActivity(readActivity, false);
        }
    }
}
