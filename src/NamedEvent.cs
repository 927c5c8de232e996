/*
 * Pairs a name with a UnityEvent so UnityAnimEvents can find and invoke the event by that name.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class NamedEvent
{
    public string eventName;
    public UnityEvent uEvent;
}
