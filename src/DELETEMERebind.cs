/*
 * Lets a UI control rebind one input action interactively. StartRebind disables the action and
 * waits for the player's next input, and the completion callback runs FinishRebind. FinishRebind
 * disposes the operation, clears the UI selection and labels the button with the new binding. It
 * then copies the source PlayerInput's action asset onto each jump controller's PlayerInput and
 * re-enables the action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
using TMPro;

public class DELETEMERebind : MonoBehaviour
{
    public PlayerInput sourceInput;
    public InputActionReference actionRef;
    public DELETEMEJump[] jumpControllers;
    private TMP_Text text;

    InputActionRebindingExtensions.RebindingOperation rebindingOperation;

    private void Awake() 
    {
        text = GetComponentInChildren<TMP_Text>(); 
    }

    public void StartRebind() 
    {
        // The Input System requires the action to be disabled while it is being interactively
        // rebound.
        actionRef.action.Disable();
        text.text = $"Waiting...";

        rebindingOperation = actionRef.action.PerformInteractiveRebinding()
            .OnComplete(operation => 
            {
                FinishRebind();
            })
            .Start();
    }
    private void FinishRebind() 
    {
        // Finds which binding drives the action's first resolved control, so the label reflects
        // the binding that actually changed.
        int bindingIndex = actionRef.action.GetBindingIndexForControl(actionRef.action.controls[0]);

        rebindingOperation.Dispose();
        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
        text.text = InputControlPath.ToHumanReadableString(actionRef.action.bindings[bindingIndex].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);


        foreach (DELETEMEJump target in jumpControllers) 
        {
            target.transform.GetComponent<PlayerInput>().actions = sourceInput.actions;
        }
        actionRef.action.Enable();
    }
}
