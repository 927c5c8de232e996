using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Sits on a ScrollRect: when the selection moves to an item of its list, scrolls so that item is
/// in view. Items are spaced evenly, so an item's place in the list gives its scroll position.
/// </summary>
public class AutoScroll : MonoBehaviour
{
    private ScrollRect scrollRect;
    private GameObject lastSelected;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Update()
    {
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;

        // Only a new selection scrolls, so the list can still be scrolled by hand.
        if (selected == lastSelected)
        {
            return;
        }
        lastSelected = selected;

        Transform content = scrollRect.content;
        if (selected == null || selected.transform == content || !selected.transform.IsChildOf(content))
        {
            return;
        }

        // The list item is the child of the content that holds the selection.
        Transform item = selected.transform;
        while (item.parent != content)
        {
            item = item.parent;
        }

        int index = 0;
        int count = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).gameObject.activeSelf)
            {
                if (content.GetChild(i) == item)
                {
                    index = count;
                }
                count++;
            }
        }

        // 1 is the top of the list and 0 the bottom.
        if (count > 1)
        {
            scrollRect.verticalNormalizedPosition = 1f - (float)index / (count - 1);
        }
    }
}
