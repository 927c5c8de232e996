using UnityEngine;

/// <summary>
/// Sits on a character's talk prompt. The prompt is revealed while a player character is within
/// revealDistance of its character, and stays hidden while muted (the player is chatting with it).
/// </summary>
public class PromptRevealer : MonoBehaviour
{
    public float revealDistance;

    private DialogueHandler dialogueHandler;
    private Animator promptAnimator;

    private bool promptRevealed;
    private bool muted;

    void Awake()
    {
        dialogueHandler = GetComponentInParent<DialogueHandler>();
        promptAnimator = GetComponent<Animator>();
    }

    void Update()
    {
        bool playerNearby = false;

        // Index 0 is the character's own object, as in DialogueHandler.CheckCharacterDistance.
        for (int i = 1; i < dialogueHandler.characters.Count; i++)
        {
            if (dialogueHandler.characters[i].GetComponent<DialogueHandler>().player && Vector3.Distance(dialogueHandler.characters[i].transform.position, dialogueHandler.transform.position) < revealDistance)
            {
                playerNearby = true;
            }
        }

        TogglePrompt(playerNearby && !muted);
    }

    public void ToggleMute(bool mute)
    {
        muted = mute;

        if (mute)
        {
            TogglePrompt(false);
        }
    }

    void TogglePrompt(bool enable)
    {
        if (enable == promptRevealed)
        {
            return;
        }

        promptRevealed = enable;

        if (enable)
        {
            promptAnimator.SetTrigger("Reveal");
        }
        else
        {
            promptAnimator.SetTrigger("Hide");
        }
    }
}
