/*
 * Forwards 2D trigger and collision events to UnityEvents set in the inspector, but only for
 * objects tagged targetTag. The trigger callbacks ignore colliders that are themselves triggers.
 * The collision callbacks also record the touching object's transform in colliderObject and clear
 * it on exit, so listeners can read it while the event runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnyEventTrigger : MonoBehaviour
{
    [HideInInspector]
    public Transform colliderObject;

    public UnityEvent onTriggerEnter;
    public UnityEvent onTriggerExit;

    public UnityEvent onCollisionEnter;
    public UnityEvent onCollisionExit;

    public string targetTag;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != targetTag)
        {
            return;
        }

        if (other.isTrigger == true)
        {
            return;
        }

        onTriggerEnter.Invoke();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != targetTag)
        {
            return;
        }

        if (other.isTrigger == true)
        {
            return;
        }

        onTriggerExit.Invoke();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag != targetTag)
        {
            return;
        }

        // Set before the event is invoked, so onCollisionEnter listeners already see the new
        // object.
        colliderObject = other.transform;
        onCollisionEnter.Invoke();
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag != targetTag)
        {
            return;
        }

        colliderObject = null;
        onCollisionExit.Invoke();
    }
}
