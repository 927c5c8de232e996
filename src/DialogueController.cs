/*
 * Turns one talk button into tap and hold actions for a player character's dialogue. Talk receives
 * the input callbacks: a press starts timing the hold and plays hint animations. On release, a
 * short tap starts chatting with the current chat target or advances the dialogue on screen. A
 * long hold, or a release while the menu is pinned, closes the radial response menu and acts on
 * the highlighted slot. Update counts the hold, opens the radial menu once the threshold is
 * passed, and maps InputManager's angle to a slot in radialSelect, which Talk reads on release.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DialogueController : MonoBehaviour
{
    DialogueHandler dh;
    Transform dialogueUI;
    InputManager inputManager;
    ConversationManager conManager;
    RadialMenu radialMenu;

    /// <summary>
    /// When true, the radial menu only stays up while the button is held; when false, it pins open
    /// after one long hold and closes on a later release.
    /// </summary>
    public bool mustHold;
    /// <summary>
    /// Highlighted radial slot: -1 for none, 0 for leaving the conversation, 1 to 5 for the
    /// partner's responses at index radialSelect - 1.
    /// </summary>
    public int radialSelect;


    [HideInInspector]
    public bool menuIsPinned;
    /// <summary>
    /// Set by the first release after the menu pinned, so only a second release closes it.
    /// </summary>
    [HideInInspector]
    public bool menuIsFragile;

    private bool holdingButton;
    /// <summary>
    /// Seconds the button has been held; compared with inputManager.buttonHoldTime to tell a tap
    /// from a hold, and reset to 0 at the end of each fully handled release.
    /// </summary>
    private float holdTimer;


    private void Awake()
    {
        dh = GetComponent<DialogueHandler>();
        dialogueUI = GameObject.Find("Dialogue UI").transform;
        inputManager = GameObject.Find("Input Manager").GetComponent<InputManager>();
        conManager = GameObject.Find("Conversation Manager").GetComponent<ConversationManager>();
        radialMenu = GameObject.Find("Radial Response").GetComponent<RadialMenu>();
    }

    private void Start()
    {
        radialSelect = -1;
    }

    public void Talk(InputAction.CallbackContext context)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        if (context.performed)
        {
            holdingButton = true;

            // Begin animation for available prompt
            foreach (Transform speaker in dialogueUI)
            {
                // Only player-controlled bubbles with a visible respond icon animate; the first
                // press just arms readyToRevealHoldHint, and each later press fires the hold hint.
                DialogueBubble dialoguePrefab = speaker.GetComponent<DialogueBubble>();
                if (dialoguePrefab.playerControls == true)
                {
                    if (dialoguePrefab.respondIcon.gameObject.activeInHierarchy == true)
                    {
                        dialoguePrefab.iconsAnimator.SetBool("Holding", true);
                        if (dialoguePrefab.readyToRevealHoldHint == false)
                        {
                            dialoguePrefab.readyToRevealHoldHint = true;
                        }
                        else
                        {
                            dialoguePrefab.iconsAnimator.SetTrigger("Hold Hint Reveal");
                        }
                    }
                }
            }
        }
        else if (context.canceled)
        {
            holdingButton = false;

            // Return animation for available prompt
            foreach (Transform speaker in dialogueUI)
            {
                DialogueBubble dialoguePrefab = speaker.GetComponent<DialogueBubble>();
                if (dialoguePrefab.playerControls == true)
                {
                    if (dialoguePrefab.respondIcon.gameObject.activeInHierarchy == true)
                    {
                        dialoguePrefab.iconsAnimator.SetBool("Holding", false);
                    }
                }
            }

            // Released before the hold threshold, so it counts as a tap.
            if (holdTimer < inputManager.buttonHoldTime)
            {
                // Only start a new conversation if one isn't already going AND there's a target character to engage with
                if (dh.chatTarget != null && dh.chatPartner == null)
                {
                    dh.UpdateChatPartners(true, dh.chatTarget);
                }
                else if ((dh.chatPartner != null && !dh.chatPartner.skipSafety) || (dh.lastChatPartner != null && dh.chatPartner == null || dh.lastChatPartner == null && dh.chatPartner == null))
                {
                    // Only the first player-controlled bubble is acted on: a line still being
                    // typed is dumped in full; otherwise the conversation advances when there is a
                    // partner, or the bubble is removed when there is none.
                    foreach (Transform speaker in dialogueUI)
                    {
                        DialogueBubble dialoguePrefab = speaker.GetComponent<DialogueBubble>();
                        DialogueHandler diaHan = dialoguePrefab.parent.GetComponent<DialogueHandler>();
                        if (dialoguePrefab.playerControls == true)
                        {
                            if (diaHan.isTalking)
                            {
                                diaHan.DumpDialogue();
                                break;
                            }
                            else
                            {
                                if (dh.chatPartner != null)
                                {
                                    conManager.ContinueConversation(diaHan.activeConvo);
                                    break;
                                }
                                else
                                {
                                    diaHan.RemoveTextBubble();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Because && binds before ||, this runs for a long hold with mustHold set, or for any
            // release while the menu is pinned in toggle mode.
            if (holdTimer > inputManager.buttonHoldTime && mustHold == true || mustHold == false && menuIsPinned == true)
            {
                // Returning here also skips the holdTimer reset below, so the timer stays above
                // the threshold; the next release therefore bypasses the tap branch and reaches
                // the close path.
                if (menuIsPinned && !menuIsFragile) // Buffer that makes sure handler doesnt remove menu right after making it
                {
                    menuIsFragile = true;
                    return;
                }
                radialMenu.CloseMenu();
                menuIsPinned = false;
                menuIsFragile = false;

                // Selections only apply while in a conversation, and the partner's skipSafety flag
                // is cleared in every such case.
                if (dh.chatPartner != null)
                {
                    dh.chatPartner.skipSafety = false;

                    if (radialSelect != -1)
                    {
                        if (radialSelect == 0)
                        {
                            // Slot 0 leaves the chat unless the player's current line is already a
                            // goodbye or an interruption. If DetermineIfInterruption returns true,
                            // the conversation is pinned and an interruption line is said;
                            // otherwise the partner's commands run with false and a goodbye is
                            // said.
                            if ((dh.activeLine == null || dh.activeLine.tag != "Goodbye") && (dh.activeLine == null || dh.activeLine.tag != "Interruption"))
                            {
                                if (dh.DetermineIfInterruption())
                                {
                                    conManager.PinConversation(dh.activeConvo, true);
                                    dh.SmallTalk("Interruption");
                                }
                                else
                                {
                                    dh.chatPartner.RunCommands(false);
                                    dh.SmallTalk("Goodbye");
                                }
                            }
                        }
                        else if (radialSelect - 1 < dh.chatPartner.activeLine.responses.Length && dh.chatPartner.isSpeaker)
                        {
                            // Slots 1 to 5 pick responses[radialSelect - 1] from the partner's
                            // current line; for example, slot 2 picks responses[1]. The pick only
                            // counts if that index exists and the partner is the current speaker.
                            // The converted line becomes the player's activeLine with intent
                            // Reply, which ContinueConversation then speaks.
                            dh.activeLine = dh.ConvertResponse(dh.chatPartner.activeLine.responses[radialSelect - 1]);
                            dh.intent = DialogueHandler.intentCatalogue.Reply;

                            conManager.ContinueConversation(dh.activeConvo);
                        }
                    }

                    // Reverses what Update did when the menu opened: the click indicator is shown
                    // and tracking resumes on the player's bubble if there is one, otherwise on
                    // the partner's.
                    if (dh.dialogueBubble != null)
                    {
                        dh.ToggleClickIndicator(true, 1);
                        dh.dialogueBubble.tracking = true;
                    }
                    else
                    {
                        if (dh.chatPartner != null && dh.chatPartner.dialogueBubble != null)
                        {
                            // Bypass safeties... Make sure it only says "Click" and not "Click to Engage" with a lead-in animation
                            dh.chatPartner.ToggleClickIndicator(true, 7);
                            dh.chatPartner.dialogueBubble.tracking = true;
                        }
                    }
                }
                // Cleared so that a later close with nothing highlighted selects nothing.
                radialSelect = -1;
            }
            holdTimer = 0;
        }
    }

    private void Update()
    {
        if (holdingButton)
        {
            // The timer only advances while the button is down; it is reset in Talk, not here.
            holdTimer += Time.deltaTime;
        }

        // PC or Keyboard
        if (holdTimer > inputManager.buttonHoldTime || menuIsPinned)
        {
            if (dh.chatPartner != null)
            {
                radialMenu.OpenMenu(dh.chatPartner);
                if (!mustHold)
                {
                    menuIsPinned = true;
                }
                if (dh.dialogueBubble != null)
                {
                    dh.ToggleClickIndicator(false, 0);
                    dh.dialogueBubble.tracking = false;
                }
                else
                {
                    if (dh.chatPartner.dialogueBubble != null)
                    {
                        // Bypass safeties... Make sure it only says "Click" and not "Click to Engage" with a lead-in animation
                        dh.chatPartner.ToggleClickIndicator(false, 0);
                        dh.chatPartner.dialogueBubble.tracking = false;
                    }
                }
            }
            // Outside the deadzone the angle picks one of six sectors of about 60 degrees;
            // neighbouring ranges overlap by a degree at their edges and the earlier check wins,
            // so 210.5 highlights slot 0 rather than 2. Left and right are slots 0 and 1, and the
            // diagonals fill 2 to 5.
            if (!inputManager.inRadialDeadzone)
            {
                if (inputManager.angle > 150 && inputManager.angle < 211) // LEFT
                {
                    radialMenu.HighlightEntry(0);
                    radialSelect = 0;
                    return;
                }
                if (inputManager.angle > 210 && inputManager.angle < 271) // BOTTOM LEFT
                {
                    radialMenu.HighlightEntry(2);
                    radialSelect = 2;
                    return;
                }
                if (inputManager.angle > 270 && inputManager.angle < 331) // BOTTOM RIGHT
                {
                    radialMenu.HighlightEntry(4);
                    radialSelect = 4;
                    return;
                }
                // The right sector wraps past 0 degrees, so it is the only test joined with ||.
                if (inputManager.angle > 330 || inputManager.angle < 31) // RIGHT
                {
                    radialMenu.HighlightEntry(1);
                    radialSelect = 1;
                    return;
                }
                if (inputManager.angle > 30 && inputManager.angle < 91) // TOP RIGHT
                {
                    radialMenu.HighlightEntry(5);
                    radialSelect = 5;
                    return;
                }
                if (inputManager.angle > 90 && inputManager.angle < 151) // TOP LEFT
                {
                    radialMenu.HighlightEntry(3);
                    radialSelect = 3;
                    return;
                }
            }
            else // Return angle to origin state
            {
                // Inside the deadzone nothing is highlighted, so releasing there selects nothing.
                radialMenu.HighlightEntry(-1);
                radialSelect = -1;
            }
        }
    }
}
