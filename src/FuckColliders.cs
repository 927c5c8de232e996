/*
 * Logs when this object's 2D collider enters or leaves triggers tagged as interact or
 * button-prompt triggers.
 */
using UnityEngine;

public class FuckColliders : MonoBehaviour
{
    Collider2D thisCollider;

    private void Awake()
    {
        thisCollider = GetComponent<Collider2D>();   
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Interact Trigger" )
        {
            print("Entered an interact trigger");
        }
        if( collision.gameObject.tag == "Button Prompt Trigger" )
        {
            print("Entered a prompt trigger");
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Turning the collider off and on after every exit clears its contacts, so any trigger it
        // still overlaps reports a fresh enter on a later physics step.
        thisCollider.enabled = false;
        thisCollider.enabled = true;

        if (collision.gameObject.tag == "Interact Trigger" )
        {
            print("Left an interact trigger");
        }
        if( collision.gameObject.tag == "Button Prompt Trigger" )
        {
            print("Left a prompt trigger");
        }
    }
}
