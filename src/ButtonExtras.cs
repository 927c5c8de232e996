using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Extra looks for a button: while enabled, its FancyHighlight follows whether the button is
/// selected.
/// </summary>
public class ButtonExtras : MonoBehaviour
{
    public FancyHighlight fancyHighlight;

    private bool highlighted;

    void Update()
    {
        bool selected = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;

        if (selected != highlighted)
        {
            highlighted = selected;
            fancyHighlight.Highlight(selected);
        }
    }

    void OnDisable()
    {
        if (highlighted)
        {
            highlighted = false;
            fancyHighlight.Highlight(false);
        }
    }
}
