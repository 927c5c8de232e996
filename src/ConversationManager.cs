/*
 * Keeps the lists of active and pinned conversations and drives turn-taking within them.
 * StartNewConversation either resumes a pinned conversation with the same participants or
 * registers a new one and runs the greeting. Each later ContinueConversation call finds the
 * current speaker and lets the others decide whether to respond. It then plays the next line
 * according to the chosen speaker's intent and stores the intent the following call will act on.
 * Pinning copies participants into a separate list so a paused chat can be resumed, and
 * RemoveConversationalist drops a person and ends a conversation once fewer than two remain. The
 * player-skip setting is kept in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Tracks conversations happening between characters

public class ConversationManager : MonoBehaviour
{

    /// <summary>
    /// Conversations currently in progress; a resumed pinned conversation is added here as the same
    /// object, which also stays in the pinned list.
    /// </summary>
    public List<Conversation> conversations = new List<Conversation>();
    /// <summary>
    /// Paused conversations kept for later; each entry is its own Conversation whose participant
    /// list was copied when it was pinned.
    /// </summary>
    public List<Conversation> pinnedConversations = new List<Conversation>();

    private RelationshipManager relManager;

    /// <summary>
    /// Mirrors the PlayerPrefs key "Skip Player Responses"; while true, ContinueConversation
    /// advances past non-NPC speakers by itself.
    /// </summary>
    private bool skipPlayerLines;


    private void Awake()
    {
        relManager = GameObject.Find("Relationship Manager").GetComponent<RelationshipManager>();

        // Any nonzero stored value counts as enabled; a missing key reads as 0, so skipping starts
        // off.
        if (PlayerPrefs.GetInt("Skip Player Responses", 0) != 0)
        {
            skipPlayerLines = true;
        }
    }

    // Toggle logic for the player choice-skipping option
    public void TogglePlayerSkip(bool skipThem)
    {
        // The cached flag and the stored preference are updated together, so the value Awake reads
        // matches the current choice.
        if (skipThem)
        {
            skipPlayerLines = true;
            PlayerPrefs.SetInt("Skip Player Responses", 1);
        }
        else
        {
            skipPlayerLines = false;
            PlayerPrefs.SetInt("Skip Player Responses", 0);
        }
    }

    // Initiates a conversation
    public void StartNewConversation(List<DialogueHandler> participants)
    {
        // Participants are copied into a fresh Conversation so it can be compared with the pinned
        // ones by membership before anything is registered.
        Conversation newDeal = new Conversation();

        foreach (DialogueHandler participant in participants)
        {
            newDeal.participants.Add(participant);
        }

        // If a pinned conversation has exactly the same set of participants, that object is
        // resumed instead: it becomes the active conversation for everyone and the first
        // participant says a "Resume" line, with no greeting.
        if (CheckAgainstPinnedConvos(newDeal) != null)
        {
            Conversation existingDeal = CheckAgainstPinnedConvos(newDeal);
            conversations.Add(existingDeal);
            UpdateConvoReference(participants, existingDeal);
            participants[0].SmallTalk("Resume");
            return;
        }
        // A new conversation is registered and linked to every participant; the greeting below
        // only happens with exactly two participants, so larger groups start without anyone
        // speaking.
        conversations.Add(newDeal);
        UpdateConvoReference(participants, newDeal);

        // Begin greetings
        if (participants.Count == 2)
        {
            participants[0].SmallTalk("Greeting");
            // Determines who should continue conversation
            if (participants[0].player == true)
            {
                // The player's intent is cleared to None, while an NPC gets CarryOn, which
                // ContinueConversation's switch later uses to step to the NPC's next scene line.
                participants[0].intent = DialogueHandler.intentCatalogue.None;
            }
            else
            {
                participants[0].intent = DialogueHandler.intentCatalogue.CarryOn;
            }
            // Runs the first speaker's commands with true after the greeting, the same call
            // ContinueConversation makes once a new line is chosen.
            participants[0].RunCommands(true);
        }
    }
    
    // Keep all participants aware of the conversation
    private void UpdateConvoReference(List<DialogueHandler> participants, Conversation conversation)
    {
        foreach (DialogueHandler participant in participants)
        {
            // Overwrites any earlier reference, so a participant only points at the most recent
            // conversation it joined.
            participant.activeConvo = conversation;
        }
    }

    // pin or unpin a conversation. A pinned conversation is either not finished and will remain paused until the participants are ready to resume chatting vs a conversation that is finished but should be continued later.
    public void PinConversation(Conversation conversation, bool pinning)
    {
        if (pinning)
        {
            // Only the participant references are copied into a new object, so the pinned entry is
            // separate from the conversation passed in.
            Conversation newPinnedConvo = new Conversation();
            RemovePinnedConversation(conversation); // Remove any duplicates
            foreach (DialogueHandler speaker in conversation.participants)
            {
                newPinnedConvo.participants.Add(speaker);
            }
            pinnedConversations.Add(newPinnedConvo);
        }
        else
        {
            pinnedConversations.Remove(conversation);
        }
    }

    // Find out if the current conversation is already pinned
    private Conversation CheckAgainstPinnedConvos(Conversation conversation)
    {
        // Matching is by membership, not order: a pinned {A, B} matches a new {B, A}, while a
        // pinned {A, B, C} fails the count check for a new {A, B}. The first match is returned;
        // null means none.
        int peopleInConvo = conversation.participants.Count;
        foreach (Conversation pinDeal in pinnedConversations)
        {
            if (pinDeal.participants.Count == peopleInConvo)
            {
                bool everyoneFound = true;
                for (int i = 0; i < peopleInConvo; i++)
                {
                    if (!pinDeal.participants.Contains(conversation.participants[i]))
                    {
                        everyoneFound = false; // Someone's not in this conversation, move on
                        break;
                    }
                }
                if (everyoneFound)
                {
                    return pinDeal; // Succeeded in verifying every participant is in the deal, return it
                }
            }
        }
        return null;
    }

    private void RemovePinnedConversation(Conversation conversation)
    {
        Conversation existingDeal = null;
        foreach (Conversation pinDeal in pinnedConversations)
        {
            if (pinDeal.participants == conversation.participants)
            {
                existingDeal = pinDeal;
            }
        }
        if (existingDeal != null)
        {
            pinnedConversations.Remove(existingDeal);
        }
    }

    // Determines what's next in conversation
    public void ContinueConversation(Conversation conversation)
    {
        // The current speaker is the first participant flagged isSpeaker; if none is flagged, the
        // call only logs a warning and returns.
        DialogueHandler speaker = null;
        foreach (DialogueHandler participant in conversation.participants)
        {
            if (participant.isSpeaker)
            {
                speaker = participant;
                break;
            }
        }
        if (speaker == null)
        {
            Debug.LogWarning("No speaker found in conversation. Aborting function.");
            return;
        }
        // A locked bubble is unlocked and the show-and-tell image is hidden before the turn moves
        // on.
        if (speaker.dialogueBubble.trackingLock)
        {
            speaker.dialogueBubble.trackingLock = false;
            AbortShowAndTell();
        }
        // The outgoing speaker's commands run with false before anyone else is asked to respond.
        speaker.RunCommands(false);

        // Next speaker
        DialogueHandler respondant = null;

        // Participants are asked ShouldIRespond in order until the first non-speaker whose intent
        // is not None; that one becomes the respondent, and participants after it are not asked
        // this turn.
        foreach (DialogueHandler participant in conversation.participants)
        {
            // The reason why we're not checking the valuse of the responses is because we need to create a new response from the speaker's original line
            participant.ShouldIRespond();
            if (speaker != participant && participant.intent != DialogueHandler.intentCatalogue.None)
            {
                respondant = participant;
                break;
            }
        }

        // Toggle bubble to be a new one.
        foreach (DialogueHandler participant in conversation.participants)
        {
            // Every participant is made interruptible here; RemoveConversationalist turns this
            // back off.
            participant.GetComponent<ActivityHandler>().ToggleInterruption(true);
        }

        // End convo
        if (speaker.activeLine.endConversation)
        {
            // A line marked endConversation closes the speaker's bubble. With nobody to respond,
            // the speaker's chat partners are cleared and RemovePinnedConversation is called
            // before returning; otherwise the respondent still takes the next turn.
            speaker.RemoveTextBubble();
            if (respondant == null)
            {
                speaker.UpdateChatPartners(false, null); // Removes chat reference at last possible moment
                RemovePinnedConversation(conversation);
                return;
            }
        }
        // From here on "speaker" means whoever talks next: the respondent if one was found,
        // otherwise the same speaker continuing.
        if (respondant != null)
        {
            speaker.RemoveTextBubble();
            speaker = respondant;
        }

        // Determine intent
        if (speaker.dialogueBubble != null)
        {
            speaker.dialogueBubble.WarmupSafetyCheck(0.5f);
        }
        // Plays the next line for the chosen speaker's intent and sets the intent the next call
        // will use. For example, Reply speaks the line DialogueController built from a radial
        // choice and then drops to None, while RespondBack and UpdateOnQuest jump to index
        // nextLine of the scene and then switch to CarryOn.
        switch (speaker.intent)
        {
            case DialogueHandler.intentCatalogue.Reply:
                speaker.PassDialogue(speaker.activeLine.line);
                speaker.intent = DialogueHandler.intentCatalogue.None;
                break;
            case DialogueHandler.intentCatalogue.RespondBack:
                speaker.activeLine = speaker.activeScene.lines[speaker.nextLine];
                speaker.PassDialogue(speaker.activeLine.line);
                speaker.intent = DialogueHandler.intentCatalogue.CarryOn;
                break;
            case DialogueHandler.intentCatalogue.Greet:
                speaker.SmallTalk("Greeting");
                if (speaker.player == true)
                {
                    speaker.intent = DialogueHandler.intentCatalogue.None;
                }
                else
                {
                    speaker.intent = DialogueHandler.intentCatalogue.CarryOn;
                }
                break;
            case DialogueHandler.intentCatalogue.Goodbye:
                speaker.SmallTalk("Goodbye");
                speaker.intent = DialogueHandler.intentCatalogue.None;
                break;
            case DialogueHandler.intentCatalogue.RepeatMyself:
                // RepeatMyself replays the current active line unchanged and then continues as
                // CarryOn.
                speaker.PassDialogue(speaker.activeLine.line);
                speaker.intent = DialogueHandler.intentCatalogue.CarryOn;
                break;
            case DialogueHandler.intentCatalogue.CarryOn:
                // We're gonna carry on in two directions here
                if (speaker.activeLine.nextLine != 0)
                {
                    if (speaker.activeLine.nextLine == -1)
                    {
                        speaker.activeLine = speaker.activeScene.lines[0];
                        speaker.PassDialogue(speaker.activeLine.line);
                    }
                    else
                    {
                        speaker.activeLine = speaker.activeScene.lines[speaker.activeLine.nextLine];
                        speaker.PassDialogue(speaker.activeLine.line);
                    }
                }
                else
                {
                    // A nextLine of 0 means the next line in order, and i ends at the active
                    // line's position plus one. With three lines and lines[1] active, i is 2 at
                    // the match and lines[2] plays. With lines[2] active, i is 3, nothing plays
                    // and exitNow blocks the fallback. A line not found in the scene restarts at
                    // lines[0].
                    int i = 0;
                    bool exitNow = false;
                    foreach (Line line in speaker.activeScene.lines)
                    {
                        i++;
                        if (line == speaker.activeLine)
                        {
                            exitNow = true;
                            if (i < speaker.activeScene.lines.Length)
                            {
                                speaker.activeLine = speaker.activeScene.lines[i];
                                speaker.PassDialogue(speaker.activeLine.line);
                                break;
                            }
                        }
                    }
                    if (!exitNow)
                    { 
                        speaker.activeLine = speaker.activeScene.lines[0];
                        speaker.PassDialogue(speaker.activeLine.line);
                    }
                }
                break;
            case DialogueHandler.intentCatalogue.UpdateOnQuest:
                speaker.activeLine = speaker.activeScene.lines[speaker.nextLine];
                speaker.PassDialogue(speaker.activeLine.line);
                speaker.intent = DialogueHandler.intentCatalogue.CarryOn;
                break;
            // None plays nothing and leaves activeLine as it is.
            case DialogueHandler.intentCatalogue.None:
                break;
        }

        // Complete commands
        if (speaker.activeLine != null)
        {
            speaker.RunCommands(true);
        }

        // Does the player have choice-skipping enabled?
        if (speaker.identity.playerStatus != Identity.PlayerStatuses.NPC && skipPlayerLines)
        {
            ContinueConversation(conversation);
        }
    }

    // A single participant stale / exhausted with the conversation (going to other things to do)
    public void RemoveConversationalist(DialogueHandler targetParticipant, Conversation targetConversation)
    {
        Conversation conversationToRemove = null;
        // Interruption is switched off for every participant, including the one leaving, before
        // the removal.
        foreach (DialogueHandler participant in targetConversation.participants)
        {
            participant.GetComponent<ActivityHandler>().ToggleInterruption(false);
        }

        // Participants are matched by GameObject name, so only the first one with that name is
        // removed; breaking right after Remove stops the foreach from continuing over the changed
        // list.
        foreach (DialogueHandler participant in targetConversation.participants)
        {
            if (participant.name == targetParticipant.name)
            {
                targetConversation.participants.Remove(participant);
                break;
            }
        }

        // Below two members nobody is left to talk to, so the conversation leaves the active list;
        // pinned copies are not touched here.
        if (targetConversation.participants.Count < 2)
        {
            conversationToRemove = targetConversation;
        }

        if (conversationToRemove != null)
        {
            conversations.Remove(targetConversation);
        }
    }

    public void AbortShowAndTell()
    {
        // The image is looked up by absolute hierarchy path on each call; GameObject.Find skips
        // inactive objects, so this only works while that path is active.
        GameObject.Find("/UI/Disabled on Pause/Show and Tell/Show and Tell Item").GetComponent<Image>().enabled = false;
    }
}
