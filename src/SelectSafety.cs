using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

/// <summary>
/// When the action fires and nothing usable is selected, selects a fallback so keyboard and gamepad
/// navigation can't get lost.
/// </summary>
public class SelectSafety : MonoBehaviour
{
    public InputActionReference thisActionsWillTrigger;
    public Selectable thisButtonWillBeSelected;


    private void Start()
    {
        thisActionsWillTrigger.action.performed += TriggerSafety;
    }

    private void TriggerSafety(InputAction.CallbackContext context)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        if (!context.performed)
        {
            return;
        }

        // The selection counts as live only when it is active in the hierarchy with its Selectable
        // enabled; one without a Selectable is not.
        if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.activeInHierarchy && EventSystem.current.currentSelectedGameObject.TryGetComponent(out Selectable selected) && selected.enabled)
        {
            return;
        }

        thisButtonWillBeSelected.Select();
    }

    private void OnDestroy()
    {
        thisActionsWillTrigger.action.performed -= TriggerSafety;
    }
}
