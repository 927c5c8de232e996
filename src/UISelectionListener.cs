/*
 * Fires onOffSelection on every frame that none of uIElements holds the EventSystem selection, or,
 * with reverse set, on every frame that one of them does. satisfied is reset to its default at the
 * end of each Update, so the check covers a single frame and repeats rather than firing once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class UISelectionListener : MonoBehaviour
{
    public List<Selectable> uIElements;

    [TooltipAttribute("Will trigger when none of the attached UI Elements are selected anymore.")]
    [Space(16)]
    public UnityEvent onOffSelection;
    bool satisfied;
    public bool reverse;

    private void Awake()
    {
        // Starts as each frame leaves it, so a reversed listener does not fire before anything is
        // selected.
        satisfied = reverse;
    }

    private void Update()
    {
        foreach (var element in uIElements)
        {
            if (element.gameObject == EventSystem.current.currentSelectedGameObject)
            {
                if (!reverse)
                {
                    satisfied = true;
                }
                else
                {
                    satisfied = false;
                }
            }
        }

        // Example: with reverse off and nothing listed selected, satisfied stays false and the
        // event runs.
        if (!satisfied)
        {
            RunEvent();
        }
        if (!reverse)
        {
            satisfied = false;
        }
        else
        {
            satisfied = true;
        }
    }

    public void RunEvent()
    {
        onOffSelection.Invoke();
    }
}
