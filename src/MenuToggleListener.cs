using UnityEngine;
using UnityEngine.InputSystem;

public class MenuToggleListener : MonoBehaviour //Disables this on first read (when that read action is confirmed)
{
    //Persistent Assignment
    public CustomizeChar customizeChar;
    [Tooltip("Optional attachment to play a sound when triggered. Use the 'Confirmation Sound' string to set it.")] public NEWSoundAlbum soundAlbum;
    [Tooltip("Optional attachment to enable / disable objects when triggered.")] public ToggleGameObjects toggleObjects;
    PlayerInput playerInput;
    public InputActionReference confirmAction;
    public string confirmationSound;

    public void OnEnable()
    {
        playerInput = customizeChar.pony.GetComponent<PlayerInput>();

        // Listens for one confirm press; the handler unsubscribes itself, so it reacts once per
        // enable.
        confirmAction.action.performed += ConfirmListener;
    }

    void ConfirmListener(InputAction.CallbackContext context)
    {
        confirmAction.action.performed -= ConfirmListener;

        if (toggleObjects != null)
        {
            toggleObjects.Toggle(false);
        }

        if (soundAlbum != null)
        {
            soundAlbum.PlaySound(confirmationSound);
        }

        // Re-enabling the component subscribes again for the next confirmation.
        this.enabled = false;
    }

    void OnDisable()
    {
        // Disabled before a confirm, it stops listening too, so enabling again does not listen twice.
        confirmAction.action.performed -= ConfirmListener;
    }
}
