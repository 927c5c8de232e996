/*
 * Invokes a UnityEvent picked by name from the events list, so an animation event passing a string
 * can trigger actions wired in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityAnimEvents : MonoBehaviour
{
    public List<NamedEvent> events;

    public void CallEvent(string eventName)
    {
        // List.Find returns the first match, so with duplicate names only the first event runs; no
        // match logs a warning.
        NamedEvent namedEvent = events.Find(x => x.eventName == eventName);
        UnityEngine.Events.UnityEvent unityEvent = namedEvent != null ? namedEvent.uEvent : null;
        if (unityEvent != null) unityEvent.Invoke();
        else Debug.LogWarning("Event " + eventName + " not discovered on object " + name);
    }
}
