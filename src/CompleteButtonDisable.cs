/*
 * Greys out a group of UI controls and restores them as one unit. Awake sorts each listed object
 * into button, toggle, slider or input-field lists and records each image's starting color.
 * ToggleInteractivity then sets interactable on every sorted control. It sets text alpha to 1 or
 * 0.5, and sets images to their recorded color or to that color at half alpha. The reverse flag
 * inverts whatever is requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;

public class CompleteButtonDisable : MonoBehaviour
{
    /// <summary>
    /// Each object is checked in the order button, toggle, slider, input field, and only the first
    /// component type found is collected. An object with none of them is ignored.
    /// </summary>
    public List<GameObject> UIElements = new List<GameObject>();
    public List<TMPro.TMP_Text> text = new List<TMPro.TMP_Text>();
    public List<UI.Image> images = new List<UI.Image>();

    List<UI.Button> buttons = new List<UI.Button>();
    List<UI.Toggle> toggles = new List<UI.Toggle>();
    List<UI.Slider> sliders = new List<UI.Slider>();
    List<TMPro.TMP_InputField> inputFields = new List<TMPro.TMP_InputField>();
    /// <summary>
    /// Runs parallel to images by index. The colors are captured once in Awake, so disabling always
    /// halves the original alpha rather than the current one: an alpha of 0.8 disabled twice still
    /// gives 0.4.
    /// </summary>
    List<Color> imageColors = new List<Color>();

    [Tooltip("If true, 'enabling' this will actually disable it.")]
    public bool reverse;
    /// <summary>
    /// Holds the caller's requested state before reverse is applied. OnEnable replays it, and
    /// reverse is then applied again on the same terms.
    /// </summary>
    bool patientToggle;

    private void Awake()
    {
        AssignElements();
    }

    private void OnEnable()
    {
        // Applies the last state requested, also while the object was inactive; patientToggle is
        // false by default, so the group starts disabled.
        ToggleInteractivity(patientToggle);
    }

    void AssignElements()
    {
        foreach (GameObject UIElement in UIElements)
        {
            UI.Button button;
            UI.Toggle toggle;
            UI.Slider slider;
            TMPro.TMP_InputField inputField;

            if (UIElement.TryGetComponent(out button)) buttons.Add(button);
            else if (UIElement.TryGetComponent(out toggle)) toggles.Add(toggle);
            else if (UIElement.TryGetComponent(out slider)) sliders.Add(slider);
            else if (UIElement.TryGetComponent(out inputField)) inputFields.Add(inputField);
        }

        // The colors are read in Awake, before any ToggleInteractivity call can change them, so
        // they are the images' starting colors.
        for (int i = 0; i < images.Count; i++)
        {
            imageColors.Add(images[i].color);
        }
    }

    public void ToggleInteractivity(bool enable)
    {
        // Each call is stored and replayed in OnEnable, so calls made while inactive apply when the
        // object shows again. Later calls replace earlier ones.
        patientToggle = enable;
        if (!isActiveAndEnabled)
        {
            return;
        }

        // Inverting happens after the request is stored. The stored value therefore stays
        // un-reversed, and a replay in OnEnable inverts it exactly once.
        if (reverse) enable = !enable;

        foreach (var button in buttons)
        {
            button.interactable = enable;
        }
        foreach (var toggle in toggles)
        {
            toggle.interactable = enable;
        }
        foreach (var slider in sliders)
        {
            slider.interactable = enable;
        }
        foreach (var inputField in inputFields)
        {
            inputField.interactable = enable;
        }

        // Text keeps its RGB values, but its alpha is forced to a fixed 1 or 0.5 whatever it was
        // before.
        foreach (var t in text)
        {
            if (enable)
            {
                t.color = new Color(t.color.r, t.color.g, t.color.b, 1f);
            }
            else
            {
                t.color = new Color(t.color.r, t.color.g, t.color.b, 0.5f);
            }
        }

        // c walks images and imageColors in step, so each image gets back its own recorded color.
        int c = 0;
        foreach (var image in images)
        {
            if (enable)
            {
                image.color = new Color(imageColors[c].r, imageColors[c].g, imageColors[c].b, imageColors[c].a);
            }
            else
            {
                // Example: a recorded alpha of 0.8 becomes 0.4 while disabled and returns to 0.8
                // when enabled.
                image.color = new Color(imageColors[c].r, imageColors[c].g, imageColors[c].b, imageColors[c].a / 2f);
            }

            c++;
        }
    }
}
