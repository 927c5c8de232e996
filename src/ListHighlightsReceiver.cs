/*
 * On Start, collects one background Image per Toggle under this object, in child order, into the
 * parent ListHighlights list. It then has the parent tint them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHighlightsReceiver : MonoBehaviour
{
    public ListHighlights parentScript;

    private void Start()
    {
        CollectBackgrounds();
    }

    void CollectBackgrounds()
    {
        bool first = true;
        parentScript.itemBackgrounds.Clear();

        foreach (Toggle t in GetComponentsInChildren<Toggle>())
        {
            if (first)
            {
                first = false;
                // Only on the first toggle, the third Image found (index 2) is enabled. That
                // toggle needs at least three Images beneath it.
                t.GetComponentsInChildren<Image>()[2].enabled = true;
            }

            // The first Image on the toggle or its children is taken as its background, so the
            // list order matches the dropdown option order.
            parentScript.itemBackgrounds.Add(t.GetComponentInChildren<Image>());
        }
        parentScript.ColorItems();
    }
}
