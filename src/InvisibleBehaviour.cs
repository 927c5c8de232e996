/*
 * Places a character at a randomly chosen favorite spot and starts the activities that match the
 * spot's stance through ActivityHandler. Sitting spots start sitting plus interruptible reading.
 * Lying spots start lying down and turn on Movement's automatic eye reset. Standing spots only
 * move the character. InvisBehavFavoriteSpot is serializable so spots can be listed in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

[System.Serializable]
public class InvisBehavFavoriteSpot
{
    public Transform spotLocation;
    public stances stance;

    public enum stances
    {
        standing,
        sitting,
        lyingDown
    }
}

public class InvisibleBehaviour : MonoBehaviour //For characters who stay in the same place to read
{
    private ActivityHandler activityHandler;

    public List<InvisBehavFavoriteSpot> favoriteSpots;

    private void Awake()
    {
        activityHandler = GetComponent<ActivityHandler>();
    }

    public void RunInvisibleBehaviour()
    {
        // RNG for which spot to sit down on
        int spotIndex = Random.Range(0, favoriteSpots.Count);
        // favoriteSpots must not be empty: with zero entries Random.Range(0, 0) returns 0 and this
        // index is out of range.
        InvisBehavFavoriteSpot favSpot = favoriteSpots[spotIndex];

        // Only the position is teleported; facing and rotation stay as they were.
        transform.position = favSpot.spotLocation.position;

        //Play relevant animations for whatever state they're running
        switch (favSpot.stance)
        {
            case InvisBehavFavoriteSpot.stances.sitting:
                Activity sitActivity = new Activity();
                sitActivity.activity = Activity.activities.sitting;
                Activity readActivity = new Activity();
                readActivity.activity = Activity.activities.reading;
                readActivity.canInterrupt = true;

                activityHandler.ToggleActivity(sitActivity, true);
                activityHandler.ToggleActivity(readActivity, true);

                break;
            case InvisBehavFavoriteSpot.stances.lyingDown:
                Activity lyingActivity = new Activity();
                lyingActivity.activity = Activity.activities.lyingDown;

                activityHandler.ToggleActivity(lyingActivity, true);

                Movement movement = GetComponent<Movement>();
                // With this flag set, Movement.LeadEyes recentres the eyes whenever the character
                // is idle and has no tracked object.
                movement.resetEyesAutomatically = true;

                break;
            default:
                break;
        }
    }
}
