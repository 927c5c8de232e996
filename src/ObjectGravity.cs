/*
 * Simulates falling off ledges in a layered 2D tilemap using trigger contacts. Leaving any trigger
 * starts a short delayed check, and if the last known floor is no longer touched the object enters
 * freefall, during which FixedUpdate pushes it down. Entering ground ends the fall either at once
 * or after a delay with landing smoke, depending on the layer last touched; ramps end it at once.
 * Landing also activates the collider for the new height layer, and the same enter and exit events
 * drive event, interaction and prompt triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class ObjectGravity : MonoBehaviour {
    public GameObject bottomCollider;
    public GameObject middleCollider;
    public GameObject topCollider;
    public Rigidbody2D thisRB;
    Collider2D thisCollider;
    public Transform landingSmoke;
    Transform thisCharacter;

    bool inFreefall = false;
    bool checkingForFall = true;
    bool fallingSouth = false;
    /// <summary>
    /// Layer of the last ground or ramp touched; a ramp resets it to 0, so the next ground contact
    /// counts as level and stops any fall at once.
    /// </summary>
    int lastLayerTouched;

    /// <summary>
    /// Last ground collider touched; Freefall uses it to tell a real ledge exit from leaving an
    /// unrelated trigger.
    /// </summary>
    Collider2D lastKnownFloor;

    public bool allowColliders;

    private void Awake()
    {
        thisCollider = GetComponent<Collider2D>();
        // The character transform is the grandparent, so this object must sit two levels below it.
        thisCharacter = transform.parent.transform.parent.GetComponent<Transform>();
    }

    private void Start()
    {
        inFreefall = false;
        checkingForFall = true;
        fallingSouth = false;
    }

    private void FixedUpdate()
    {
        if (inFreefall)
        {
            // A fixed force of 50 is applied downward on each physics step while falling.
            thisRB.AddForce(new Vector2(0, -50f));
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        checkingForFall = true;
        // Every trigger exit, including event or interaction triggers, schedules a fall check, and
        // each exit starts its own coroutine.
        StartCoroutine(Freefall(0.1f));

        // Check for triggers
        if (collision.gameObject.tag == "Event Trigger")
        {
            collision.gameObject.GetComponent<EventTrigger>();
        }

        // Check for interaction triggers
        if (collision.gameObject.tag == "Interact Trigger")
        {
            collision.gameObject.GetComponent<InteractTrigger>().AllowEngagement(false, thisCharacter);
        }

        if (collision.gameObject.tag == "Button Prompt Trigger")
        {
            collision.gameObject.GetComponentInParent<InteractTrigger>().TogglePrompt(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Check for triggers
        if (collision.gameObject.tag == "Event Trigger")
        {
            collision.gameObject.GetComponent<EventTrigger>().SetTrigger();
        }

        // Check for interaction triggers
        if (collision.gameObject.tag == "Interact Trigger")
        {
            collision.gameObject.GetComponent<InteractTrigger>().AllowEngagement(true, thisCharacter);
        }

        if (collision.gameObject.tag == "Button Prompt Trigger")
        {
            collision.gameObject.GetComponentInParent<InteractTrigger>().TogglePrompt(true);
        }

        // Landing on a ramp
        if (collision.gameObject.tag == "Tilemap Ramps")
        {
            checkingForFall = false;
            inFreefall = false;
            lastLayerTouched = 0;
            EnableLayerCollider(collision);
            return;
        }

        // Set a flag to see if we're falling straight down
        if (checkingForFall && collision.gameObject.tag == "Tilemap Walls")
        {
            fallingSouth = true;
            return;
        }

        //Cases where we hit the ground and should stop falling
        if (checkingForFall && collision.gameObject.tag == "Tilemap Ground")
        {
            // Layers 6, 7 and 8 rise in height, so a larger previous layer means a drop. For
            // example, last 8 and then ground 6 stops the fall after 0.1 s if walls were touched
            // on the way down, or 0.4 s otherwise, with landing smoke. An equal or lower previous
            // layer stops the fall at once, without smoke.
            if (lastLayerTouched > collision.gameObject.layer)
            {
                // Landed from cliff or was directly over the ground
                if (fallingSouth)
                {
                    StartCoroutine(StopFreefall(0.1f));
                    fallingSouth = false;
                }
                else
                {
                    StartCoroutine(StopFreefall(0.4f));
                }
            }
            else
            {
                checkingForFall = false;
                inFreefall = false;
            }

            lastLayerTouched = collision.gameObject.layer;
            lastKnownFloor = collision;
            EnableLayerCollider(collision);
        }
    }

    public void ToggleLayerColliders(bool on)
    {
        if (on)
        {
            // Turning on only sets allowColliders and cycles this collider; no layer collider is
            // activated until the next EnableLayerCollider call.
            allowColliders = true;
            thisCollider.enabled = false;
            thisCollider.enabled = true;
        }
        else
        {
            bottomCollider.SetActive(false);
            middleCollider.SetActive(false);
            topCollider.SetActive(false);
        }
    }

    void EnableLayerCollider(Collider2D collision)
    {
        // All three layer colliders are turned off first, then only the one for layer 6, 7 or 8 is
        // activated; any other layer leaves all three off.
        if (allowColliders)
        {
            ToggleLayerColliders(false);
            switch (collision.gameObject.layer)
            {
                case 6:
                    bottomCollider.SetActive(true);
                    break;
                case 7:
                    middleCollider.SetActive(true);
                    break;
                case 8:
                    topCollider.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }


    IEnumerator Freefall(float delay)
    {
        yield return new WaitForSeconds(delay);
        // A floor still touched after the delay means the exit was from some other trigger, so no
        // fall starts. With no floor touched yet, the fall starts.
        if (lastKnownFloor != null && thisCollider.IsTouching(lastKnownFloor))
        {
            checkingForFall = false;
        }
        if (checkingForFall)
        {
            inFreefall = true;
        }
    }

    IEnumerator StopFreefall(float delay)
    {
        yield return new WaitForSeconds(delay);
        checkingForFall = false;
        inFreefall = false;
        // Only vertical velocity is cleared, so horizontal movement carries on, and a smoke puff
        // is placed at this object's position.
        thisRB.velocity = new Vector2(thisRB.velocity.x, 0);
        Transform smoke = Instantiate(landingSmoke);
        smoke.position = transform.position;
    }
}
