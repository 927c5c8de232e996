/*
 * Serializable record naming the control to select first when the menu at menuIndex is shown, and
 * the component type to select it through.
 */
using UnityEngine;

[System.Serializable]
public class FirstButtonOverride
{
    public Transform button;
    public int menuIndex;
    public buttonTypes buttonType;

    public enum buttonTypes
    {
        button,
        toggle,
        slider,
        dropdown,
    }
}
