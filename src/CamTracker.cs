/*
 * Moves this rig toward the player, or toward a point of interest when one is set, and separately
 * eases the child camera's orthographic size toward a zoom target. Both run in FixedUpdate with
 * lerps whose factor is a fraction of the remaining gap, so motion slows near the goal. Other code
 * steers it through TargetNewPOI, AdjustTrackingSpeed and Zoom.
 */
using UnityEngine;

public class CamTracker : MonoBehaviour
{
    private Camera cam;

    public Transform player, pointOfInterest;
    private bool isZooming;
    private float zoomTarget;
    public float zoomSpeed, zoomDuration;
    public bool isTracking;
    public float trackingSpeed;
    private Vector2 playerOffset;

    private void Awake()
    {
        cam = GetComponentInChildren<Camera>();
        isZooming = false;
        // Starting the target at the current size leaves the zoom at rest until Zoom supplies a
        // new target.
        zoomTarget = cam.orthographicSize;
    }

    void FixedUpdate()
    {
        playerOffset = new Vector2(player.position.x, player.position.y);

        // Track and Zoom are separate!
        if (isTracking)
        {
            // Passing null to TargetNewPOI returns tracking to the player.
            if (pointOfInterest == null)
            {
                // The Vector2 result sets z to 0, so the rig stays at depth 0 while tracking.
                transform.position = Vector2.Lerp(transform.position, playerOffset, trackingSpeed * Time.fixedDeltaTime);
            }
            else
            {
                transform.position = Vector2.Lerp(transform.position, pointOfInterest.position, trackingSpeed * Time.fixedDeltaTime);
            }
        }

        // The ±1% band ends a zoom: with a target of 5, a size between 4.95 and 5.05 clears
        // isZooming.
        if (isZooming && cam.orthographicSize < 0.99f * zoomTarget || cam.orthographicSize > 1.01f * zoomTarget)
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomTarget, zoomSpeed * (Time.deltaTime / zoomDuration));
        else
            isZooming = false;
    }

    public void TargetNewPOI(Transform newPOI)
    {
        pointOfInterest = newPOI;
    }

    public void AdjustTrackingSpeed(float newSpeed)
    {
        trackingSpeed = newSpeed;
    }

    public void Zoom(float newZoom)
    {
        isZooming = true;
        zoomTarget = newZoom;
    }
}
