/*
 * Runs one character's side of spoken dialogue. A polling coroutine watches nearby characters,
 * pairs two handlers as chat partners, and breaks the pair up when they drift apart. Lines are
 * typed into a text bubble one character at a time. Bracketed commands inside a line switch bold
 * or italic, insert names, or swap in a random variant, and DialogueCommand entries run before or
 * after a line to change relations, scenes, quests, hints and sounds. Both partners point at each
 * other and share relation data, so engaging and breaking up must go through UpdateChatPartners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DialogueHandler : MonoBehaviour
{
    /// <summary>
    /// Found by the exact object name "General Manager" in Awake; Start hands this handler to it
    /// through SubmitNewHandler.
    /// </summary>
    private GeneralManager playerSettings;
    /// <summary>
    /// Parent transform for every bubble this handler instantiates; looked up by the object name
    /// "Dialogue UI".
    /// </summary>
    [HideInInspector]
    public Transform dialogueUI;
    private RelationshipManager relationshipManager;
    private ConversationManager conversationManager;
    private SmallTalk smallTalk;
    private SpeechSynthesizer speechSynth;

    [HideInInspector] public Identity identity;
    [HideInInspector] public QuestLog questLog;

    /// <summary>
    /// Plays the clip named by a playSound command's value.
    /// </summary>
    public NEWSoundAlbum dialogueAlbum;

    /// <summary>
    /// Its revealDistance bounds which characters the distance poll considers at all. The NPC
    /// side's prompt is muted while a player talks to it and unmuted when the pair breaks up.
    /// </summary>
    public PromptRevealer promptRevealer;
    /// <summary>
    /// Index 0 is this character's own object, added in Awake, which is why the distance poll
    /// starts at 1; other characters join or leave this list through their ProvideSelfReference
    /// calls.
    /// </summary>
    [HideInInspector]
    public List<GameObject> characters = new List<GameObject>();

    public EyeTrack eyeTrack;
    public GameObject textBubble;
    /// <summary>
    /// The live bubble instance, null whenever no bubble is open; RemoveTextBubble uses it to test
    /// whether there is anything to close.
    /// </summary>
    private GameObject newTextBubble;
    [HideInInspector]
    public DialogueBubble dialogueBubble;
    private TMP_Text bubbleText;
    private GameObject dialogueClickIndicator;
    private Transform[] hintState;

    /// <summary>
    /// The nearest character within talkRadius found by the poll; it is only a candidate and
    /// becomes chatPartner only through UpdateChatPartners.
    /// </summary>
    [HideInInspector]
    public DialogueHandler chatTarget;
    /// <summary>
    /// The character currently engaged with; UpdateChatPartners sets it on both sides at once and
    /// clears it on both sides when the pair breaks up.
    /// </summary>
    [HideInInspector]
    public DialogueHandler chatPartner;
    /// <summary>
    /// Unlike chatPartner, this is not cleared when the pair breaks up, so name insertion, quest
    /// commands and the interruption check still reach the previous partner afterwards.
    /// </summary>
    [HideInInspector]
    public DialogueHandler lastChatPartner;
    /// <summary>
    /// This character's relation toward the partner, which can differ from the partner's relation
    /// back. It is nulled when the pair breaks up, while lastRelation keeps it for small-talk
    /// gating.
    /// </summary>
    [HideInInspector]
    public Relation relation;
    private Relation lastRelation;
    /// <summary>
    /// Fetched only for non-player characters; changeScene and checkOnQuests search its acts, so
    /// those commands need an NPC speaker.
    /// </summary>
    [HideInInspector]
    public MasterScript mS;

    public bool player;
    /// <summary>
    /// True from PassDialogue until TypeLine reaches the end of the line.
    /// </summary>
    [HideInInspector]
    public bool isTalking;
    /// <summary>
    /// Set when this character opens a bubble and cleared when it closes. While a partner is set,
    /// opening a bubble closes the partner's bubble, which clears the partner's flag.
    /// </summary>
    [HideInInspector]
    public bool isSpeaker;
    /// <summary>
    /// Set when an NPC finishes a tracked line that offers responses; both partners' flags are
    /// cleared when the pair breaks up.
    /// </summary>
    [HideInInspector]
    public bool skipSafety;
    /// <summary>
    /// ShouldIRespond chooses the intent from the partner's last line, and it resets to None
    /// whenever the bubble closes. Greet is the only intent that lets the distance poll engage a
    /// new target automatically.
    /// </summary>
    public enum intentCatalogue
    {
        None,
        Greet,
        Goodbye,
        Reply,

        RespondBack,
        CarryOn,
        RepeatMyself,
        UpdateOnQuest

    }
    public intentCatalogue intent;
    /// <summary>
    /// Distance within which a character becomes chatTarget; leaving a conversation uses the larger
    /// expandedTalkRadius instead.
    /// </summary>
    public float talkRadius;
    /// <summary>
    /// Set in Start to talkRadius times 1.25. For a talkRadius of 4, an engaged pair only breaks up
    /// beyond 5, so partners standing between 4 and 5 stay together even though a new target there
    /// would not be picked up.
    /// </summary>
    private float expandedTalkRadius;
    /// <summary>
    /// Number of fixed-update waits per printed character; sentence ends wait ten times as long,
    /// and commas, semicolons and dashes five times. Zero means no waits at all once the bubble
    /// holds five characters.
    /// </summary>
    public float dialogueSpeed;
    /// <summary>
    /// The inspector speed, restored at the end of every typed line, so a DumpDialogue that zeroed
    /// dialogueSpeed lasts for one line only.
    /// </summary>
    [HideInInspector]
    public float reserveDialogueSpeed;
    /// <summary>
    /// Tag name such as "b" or "i" wrapped around every printed character that follows, until an
    /// [r] command clears it; PassDialogue resets it so formatting never spills into the next line.
    /// </summary>
    private string richText;
    [HideInInspector]
    public int nextLine;
    [HideInInspector]
    public Line activeLine;
    [HideInInspector]
    public Scene activeScene;
    [HideInInspector]
    public Act activeAct;
    [HideInInspector]
    public Conversation activeConvo;

    /// <summary>
    /// Kept as an IEnumerator so that PassDialogue, RemoveTextBubble and the [?1] variant command
    /// can each stop the same routine.
    /// </summary>
    private IEnumerator typeLineRoutine;
    /// <summary>
    /// Makes TypeLine clear the whole bubble once, right after it prints its next character, and
    /// then reset itself.
    /// </summary>
    bool emergencyTypeWipe;
    /// <summary>
    /// While true, TypeLine waits frame by frame before its next character so that an InsertLine
    /// can type a name in its place.
    /// </summary>
    bool pauseTypeLine;
    /// <summary>
    /// Lets RemoveTextBubble stop a name that is still being typed; it is not cleared when the
    /// insertion finishes.
    /// </summary>
    private Coroutine insertLineRoutine;

    /// <summary>
    /// Each manager must exist under the exact object name used here, or the lookup returns
    /// nothing. Adding its own gameObject first keeps index 0 of characters as this character.
    /// </summary>
    void Awake()
    {
        playerSettings = GameObject.Find("General Manager").GetComponent<GeneralManager>();
        dialogueUI = GameObject.Find("Dialogue UI").transform;
        relationshipManager = GameObject.Find("Relationship Manager").GetComponent<RelationshipManager>();
        conversationManager = GameObject.Find("Conversation Manager").GetComponent<ConversationManager>();
        smallTalk = GetComponent<SmallTalk>();
        speechSynth = GetComponent<SpeechSynthesizer>();
        identity = GetComponent<Identity>();
        questLog = GetComponent<QuestLog>();
        characters.Add(gameObject);
        if (!player)
        {
            mS = GetComponent<MasterScript>();
        }
    }

    /// <summary>
    /// Start runs after every Awake, so playerSettings is already found; the distance poll then
    /// runs for as long as this component does.
    /// </summary>
    private void Start()
    {
        playerSettings.SubmitNewHandler(this, true);
        reserveDialogueSpeed = dialogueSpeed;
        expandedTalkRadius = talkRadius * 1.25f;

        StartCoroutine(CheckCharacterDistance());
    }

    /// <summary>
    /// Only other objects tagged Character that carry a DialogueHandler are touched; when joining,
    /// a relation lookup runs once per such pair, from this character's identity toward the
    /// other's.
    /// </summary>
    public void ProvideSelfReference(bool revoke)
    {
        // On revoke the object leaves other handlers' lists; otherwise it joins them and relations
        // are looked up.
        if (revoke)
        {
            foreach (GameObject o in GameObject.FindGameObjectsWithTag("Character"))
            {
                if (o != this.gameObject && o.TryGetComponent<DialogueHandler>(out DialogueHandler d))
                {
                    o.GetComponent<DialogueHandler>().characters.Remove(this.gameObject);
                }
            }
        }
        else
        {
            foreach (GameObject o in GameObject.FindGameObjectsWithTag("Character"))
            {
                if (o != this.gameObject && o.TryGetComponent<DialogueHandler>(out DialogueHandler d))
                {
                    DialogueHandler target = o.GetComponent<DialogueHandler>();
                    target.characters.Add(this.gameObject);
                    relationshipManager.SearchForRelation(identity, target.identity);
                }
            }
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds in two passes. The first pass breaks up the current pair if the
    /// partner has moved beyond expandedTalkRadius. The second pass updates chatTarget from the
    /// characters list.
    /// </summary>
    IEnumerator CheckCharacterDistance()
    {
        while (true)
        {
            if (chatPartner != null)
            {
                if (Vector3.Distance(chatPartner.transform.position, transform.position) > expandedTalkRadius)
                {
                    bool interruption = false;

                    // Must run before RemoveTextBubble clears isSpeaker; afterwards neither side
                    // would be speaker, and every break-up would count as an interruption.
                    if (DetermineIfInterruption())
                    {
                        conversationManager.PinConversation(activeConvo, true);
                        interruption = true;
                    }

                    // The after-line commands of both sides' current lines run before teardown,
                    // while chatPartner and relation are still set for ModRelation to use.
                    RunCommands(false);

                    chatPartner.RunCommands(false);
                    RemoveTextBubble();
                    chatPartner.RemoveTextBubble();
                    // Clears chatPartner on both sides. The player's interruption line that
                    // follows still works, because SortLinesForGates reads lastRelation, which is
                    // left set.
                    UpdateChatPartners(false, null);

                    if (player)
                    {
                        if (interruption)
                        {
                            SmallTalk("Interruption");
                        }
                    }
                }
            }

            // A character outside revealDistance is skipped entirely, so chatTarget only changes
            // for characters inside it.
            for (int i = 1; i < characters.Count; i++)
            {
                if (Vector3.Distance(characters[i].transform.position, transform.position) < promptRevealer.revealDistance)
                {
                    // Within reveal range but beyond talk range, with no current target: nothing
                    // to do.
                    if (chatTarget == null && Vector3.Distance(characters[i].transform.position, transform.position) > talkRadius)
                    {
                    }
                    else if (chatTarget == null && Vector3.Distance(characters[i].transform.position, transform.position) <= talkRadius)
                    {
                        //If someone is witin talk distance, set them as a chat target.
                        chatTarget = characters[i].GetComponent<DialogueHandler>();
                        // An NPC with a Greet intent engages the new target at once; a player only
                        // does so here when it already has a partner.
                        if (!player || chatPartner != null)
                        {
                            if (intent == intentCatalogue.Greet)
                            {
                                UpdateChatPartners(true, chatTarget);
                            }
                        }
                    }
                    else if (chatTarget == characters[i].GetComponent<DialogueHandler>() && Vector3.Distance(characters[i].transform.position, transform.position) > talkRadius)
                    {
                        //If the target is within prompt distance but outside talk distance, it is no longer the target.
                        chatTarget = null;
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Returns false when either side's current speaker is on a greeting, an interruption line or a
    /// line that ends the conversation. It returns true otherwise, including when neither side is
    /// speaker. lastChatPartner must be set, and each speaker's activeLine must be filled in,
    /// because both are read without null checks.
    /// </summary>
    public bool DetermineIfInterruption()
    {
        if ((isSpeaker && activeLine.tag == "Greeting") || (lastChatPartner.isSpeaker && lastChatPartner.activeLine.tag == "Greeting")
                         || (lastChatPartner.isSpeaker && lastChatPartner.activeLine.endConversation)
                         || (isSpeaker && activeLine.endConversation) || (isSpeaker && activeLine.tag == "Interruption")
                         || (lastChatPartner.isSpeaker && lastChatPartner.activeLine.tag == "Interruption"))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Opening a bubble makes this character the speaker and closes the partner's bubble, so a pair
    /// shows one bubble at a time.
    /// </summary>
    private void CreateTextBubble()
    {
        newTextBubble = Instantiate(textBubble, dialogueUI);
        dialogueBubble = newTextBubble.GetComponent<DialogueBubble>();
        bubbleText = dialogueBubble.dialogueText;
        dialogueBubble.parent = transform;
        dialogueBubble.nameText.text = name;
        dialogueBubble.playerControls = false;
        dialogueBubble.ToggleIndicator(0);
        newTextBubble.gameObject.name = gameObject.name + "'s Dialogue Window";
        isSpeaker = true;

        // The bubble control warm-up applies only when the player is one side of the exchange.
        if (player || (chatTarget != null && chatTarget.player))
        {
            dialogueBubble.WarmupControl(0.5f);
        }

        // The name label stays hidden for an NPC the player still rates as a Stranger; the
        // player's own name is always shown.
        if (player || relationshipManager.GetRelationshipWithPlayer(identity.UID).relationshipTier != Relation.relationshipTiers.Stranger)
        {
            dialogueBubble.nameText.gameObject.SetActive(true);
        }

        if (chatPartner != null)
        {
            chatPartner.RemoveTextBubble();
        }
    }

    /// <summary>
    /// Does nothing without a live bubble. Otherwise it stops typing and any name insertion, plays
    /// the Close animation and destroys the bubble, then resets speaker state and intent.
    /// </summary>
    public void RemoveTextBubble()
    {
        if (newTextBubble != null)
        {
            StopCoroutine(typeLineRoutine);
            if (insertLineRoutine != null)
            {
                StopCoroutine(insertLineRoutine);
                // Cleared here because the InsertLine that would normally clear it has been
                // stopped; if it stayed true, the next TypeLine would wait forever at its first
                // character.
                pauseTypeLine = false;
            }

            newTextBubble.GetComponent<Animator>().SetTrigger("Close");

            // An opened bubble gets half a second for its Close animation; one that never finished
            // opening is destroyed at once.
            if (dialogueBubble.opened)
            {
                Destroy(newTextBubble, 0.5f);
            }
            else
            {
                Destroy(newTextBubble);
            }
            ToggleClickIndicator(false, 1);

            isSpeaker = false;

            intent = intentCatalogue.None;
            // Destroy is deferred to the end of the frame, so the component can still be reached
            // here before the references are dropped.
            newTextBubble.GetComponent<DialogueBubble>().playerControls = false;
            newTextBubble = null;
            dialogueBubble = null;
            bubbleText = null;
            
        }
    }

    /// <summary>
    /// Engaging wires both handlers to each other, fetching each side's relation from its own point
    /// of view, turns their gaze toward each other and starts a two-person conversation.
    /// Disengaging saves both relations, gives the player back control and clears both sides,
    /// leaving lastChatPartner and lastRelation in place. chatPartner must be set when disengaging.
    /// </summary>
    public void UpdateChatPartners(bool engage, DialogueHandler newChatPartner)
    {
        if (engage)
        {
            chatPartner = newChatPartner;
            lastChatPartner = chatPartner;
            relation = relationshipManager.GetRelationship(identity, chatPartner.identity);
            lastRelation = relation;
            chatPartner.chatPartner = this;
            chatPartner.lastChatPartner = this;
            chatPartner.relation = relationshipManager.GetRelationship(chatPartner.identity, identity);
            chatPartner.lastRelation = chatPartner.relation;
            // Whichever side is the NPC has its prompt muted while the player talks to it.
            if (player)
            {
                newChatPartner.promptRevealer.ToggleMute(true);
            }
            else if (newChatPartner.player)
            {
                promptRevealer.ToggleMute(true);
            }

            eyeTrack.TrackNewObject(chatPartner.transform);
            chatPartner.eyeTrack.TrackNewObject(this.transform);

            // Only NPCs turn to face their partner.
            if (identity.playerStatus == Identity.PlayerStatuses.NPC)
            {
                GetComponent<Movement>().FaceTarget(chatPartner.transform);
            }

            List<DialogueHandler> participants = new List<DialogueHandler>();
            participants.Add(this);
            participants.Add(newChatPartner);

            conversationManager.StartNewConversation(participants);
        }
        else
        {
            conversationManager.RemoveConversationalist(this, activeConvo);

            relationshipManager.UpdateRelationship(relation, identity);
            relationshipManager.UpdateRelationship(chatPartner.relation, chatPartner.identity);

            // If either side is a player, its movement is re-enabled and any show-and-tell image
            // is dropped before the pointers are cleared.
            if (identity.playerStatus != Identity.PlayerStatuses.NPC)
            {
                GetComponent<MoveController>().Toggle(true, chatPartner.name);
                conversationManager.AbortShowAndTell();
                chatPartner.promptRevealer.ToggleMute(false);
            }
            else if (chatPartner.identity.playerStatus != Identity.PlayerStatuses.NPC)
            {
                chatPartner.GetComponent<MoveController>().Toggle(true, name);
                conversationManager.AbortShowAndTell();
                promptRevealer.ToggleMute(false);
            }

            chatPartner.eyeTrack.TrackNewObject(null);

            chatPartner.chatPartner = null;
            chatPartner.chatTarget = null;
            
            chatPartner.relation = null;

            chatPartner.skipSafety = false;
            
            eyeTrack.TrackNewObject(null);

            chatTarget = null;
            chatPartner = null;
            relation = null;
            skipSafety = false;
        }
    }

    /// <summary>
    /// State 0 hides the indicator; ToggleSkipSafety uses 1 for a finished line and 2 for a line
    /// that offers responses.
    /// </summary>
    public void ToggleClickIndicator(bool toggleOn, int toggleState)
    {
        if (toggleOn)
        {
            dialogueBubble.ToggleIndicator(toggleState);
        }
        else
        {
            dialogueBubble.ToggleIndicator(0);
        }
    }

    /// <summary>
    /// The "Response" tag makes the partner's ShouldIRespond copy this line's nextLine and answer
    /// with RespondBack; endConversation carries over, so a final response gets no answer.
    /// </summary>
    public Line ConvertResponse(Response response)
    {
        Line newLine = new Line();
        newLine.tag = "Response";
        newLine.line = response.line;
        newLine.nextLine = response.nextLine;
        newLine.commands = response.commands;
        newLine.endConversation = response.endConversation;
        return newLine;
    }

    #region TALKING

    /// <summary>
    /// Starts typing a new line, creating a bubble first if none is open; Unity's object test on
    /// dialogueBubble also treats a destroyed bubble as missing. Any line still being typed is
    /// stopped, so two TypeLine routines never append to the same bubble.
    /// </summary>
    public void PassDialogue(string line)
    {
        if (!dialogueBubble)
        {
            CreateTextBubble();
        }

        richText = null;

        isTalking = true;
        ToggleClickIndicator(false, 0);

        if (typeLineRoutine != null)
        {
            StopCoroutine(typeLineRoutine);
        }

        typeLineRoutine = TypeLine(line);
        StartCoroutine(typeLineRoutine);
    }

    /// <summary>
    /// Prints one character at a time; text between [ and ] is collected and handed to TalkFancy
    /// instead of being printed. For example, "Hi [b]you" prints "Hi " and then each letter of
    /// "you" wrapped in its own &lt;b&gt; tags. At the end of the line the speed is restored and
    /// the click indicator is set.
    /// </summary>
    private IEnumerator TypeLine(string line)
    {
        bool fancyTalk = false;
        string command = "null";

        bubbleText.text = "";
        foreach(char c in line.ToCharArray())
        {
            // Holds here while an InsertLine types a name; the check runs before every character,
            // bracket characters included.
            while (pauseTypeLine)
            {
                yield return null;
            }

            // At zero speed, only the first few characters wait one fixed update each; the count
            // uses the bubble's text length, which includes any rich-text tags already written.
            if (dialogueSpeed == 0 && bubbleText.text.ToCharArray().Length < 5)
            {
                yield return new WaitForFixedUpdate();
            }

            if (c == '[')
            {
                fancyTalk = true;
                command = "";
            }
            else if (c == ']')
            {
                fancyTalk = false;
                TalkFancy(command);
            }
            else
            {
                if (fancyTalk)
                {
                    command += c.ToString();
                }
                else
                {
                    speechSynth.PronounceCharacter(c);

                    if (richText != null)
                    {
                        bubbleText.text += "<" + richText + ">";
                        bubbleText.text += c.ToString();
                        bubbleText.text += "</" + richText + ">";
                    }
                    else
                    {
                        bubbleText.text += c.ToString();
                    }
                    // Set by the [?1] command; the wipe happens after the character is appended,
                    // so that character is cleared too.
                    if (emergencyTypeWipe)
                    {
                        bubbleText.text = "";
                        emergencyTypeWipe = false;
                    }
                    // Pauses scale with dialogueSpeed and round up through the integer loop
                    // counter: at 1.5, a letter waits 2 fixed updates, a comma 8 and a sentence
                    // end 15.
                    if (c == '.' || c == '!' || c == '?')
                    {
                        for (int i = 0; i < dialogueSpeed * 10; i++)
                        {
                            yield return new WaitForFixedUpdate();
                        }
                    }
                    else if (c == ',' || c == ';' || c == '—' || c == '–')
                    {
                        for (int i = 0; i < dialogueSpeed * 5; i++)
                        {
                            yield return new WaitForFixedUpdate();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dialogueSpeed; i++)
                        {
                            yield return new WaitForFixedUpdate();
                        }
                    }
                }
            }
        }
        isTalking = false;
        dialogueSpeed = reserveDialogueSpeed;
        ToggleSkipSafety();
    }

    /// <summary>
    /// A tracked NPC line that offers responses sets skipSafety and shows state 2 instead of 1. An
    /// NPC whose bubble is not tracking gets no indicator, and the player always gets state 1.
    /// DumpDialogue calls this early, so it can run twice for one line.
    /// </summary>
    private void ToggleSkipSafety()
    {
        if (!player)
        {
            if (dialogueBubble.tracking)
            {
                if (activeLine.responses.Length > 0)
                {
                    skipSafety = true;
                    ToggleClickIndicator(true, 2);
                    return;
                }
                else
                {
                    ToggleClickIndicator(true, 1);
                }
            }
        }
        else
        {
            ToggleClickIndicator(true, 1);
            
        }
    }

    /// <summary>
    /// Types the inserted text at the plain per-character rate, with no punctuation pauses,
    /// rich-text wrapping or bracket parsing, and then releases TypeLine. At speed zero it never
    /// yields, so it finishes inside StartCoroutine and TypeLine is never held.
    /// </summary>
    private IEnumerator InsertLine(string line)
    {
        foreach (char c in line.ToCharArray())
        {
            speechSynth.PronounceCharacter(c);
            bubbleText.text += c.ToString();
            for (int i = 0; i < dialogueSpeed; i++)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        pauseTypeLine = false;
    }

    /// <summary>
    /// Shows the rest of the line almost at once by zeroing dialogueSpeed; TypeLine restores the
    /// inspector speed when it reaches the end.
    /// </summary>
    public void DumpDialogue()
    {
        dialogueSpeed = 0;
        ToggleSkipSafety();
    }

    /// <summary>
    /// Called by TypeLine with the text between one pair of brackets. Commands starting with "my"
    /// insert this character's own names. The others insert the previous partner's names, or a
    /// random universal name when this character rates that partner a Stranger. Any other command
    /// containing a slash is a male/female choice.
    /// </summary>
    private void TalkFancy(string command)
    {
        //Follow command and interpret contents as instructions for rich text.
        switch (command)
        {
            case "r":
                richText = null;
                break;
            case "b":
                richText = "b";
                break;
            case "i":
                richText = "i";
                break;
            // [?1] starts a list of variants marked [?1], [?2] and so on up to 9, read from
            // activeLine rather than from the text being typed, so activeLine must hold the line
            // on screen. For "[?1]Hello[?2]Hey[?3]Yo" the options are "Hello", "Hey" and "Yo",
            // numOfOptions is 4, and Random.Range(1, 4) picks index 1, 2 or 3.
            case "?1":
                string activeLine = this.activeLine.line;
                string[] possibilities = new string[10];
                int numOfOptions = 0;
                StopCoroutine(typeLineRoutine);
                for (int i = 1; i < 10; i++)
                {
                    if (activeLine.Contains("[?" + i + "]"))
                    {
                        // Adding 4 skips the marker itself, which assumes a single-digit marker.
                        int startIndex = activeLine.IndexOf("[?" + i + "]") + 4;
                        if (activeLine.Contains("[?" + (i + 1) + "]"))
                        {
                            int endIndex = activeLine.IndexOf("[?" + (i + 1) + "]") - startIndex;
                            possibilities[i] = activeLine.Substring(startIndex, endIndex);
                        }
                        else
                        {
                            possibilities[i] = activeLine.Substring(startIndex);
                            numOfOptions = i + 1;
                            break;
                        }
                    }
                }

                string chosenOption = possibilities[Random.Range(1, numOfOptions)];
                char firstChar = chosenOption.ToCharArray()[0];
                // The chosen option is typed afresh with its first letter doubled, for example
                // "HHello", and emergencyTypeWipe is set to clear the bubble once after the next
                // printed character.
                typeLineRoutine = TypeLine(firstChar + chosenOption);
                StartCoroutine(typeLineRoutine);
                emergencyTypeWipe = true;
                break;
            case "my name":
                pauseTypeLine = true;
                insertLineRoutine = StartCoroutine(InsertLine(identity.characterName));
                break;
            case "my last name":
                pauseTypeLine = true;
                if (!string.IsNullOrEmpty(identity.lastName))
                {
                    insertLineRoutine = StartCoroutine(InsertLine(identity.lastName));
                }
                else //A consequence of not setting a surname is that it is just the character name twice.
                {
                    insertLineRoutine = StartCoroutine(InsertLine(identity.characterName));
                }
                break;
            case "my full name":
                pauseTypeLine = true;
                if (!string.IsNullOrEmpty(identity.lastName))
                {
                    insertLineRoutine = StartCoroutine(InsertLine(identity.characterName + " " + identity.lastName));
                }
                else
                {
                    insertLineRoutine = StartCoroutine(InsertLine(identity.characterName));
                }
                break;
            // A Stranger partner gets a random name from the SmallTalk pool instead of their real
            // one; with no previous partner, only a warning is logged and typing is not paused.
            case "name":
                if (lastChatPartner != null)
                {
                    pauseTypeLine = true;
                    if (relationshipManager.GetRelationship(identity, lastChatPartner.identity).relationshipTier != Relation.relationshipTiers.Stranger)
                    {
                        insertLineRoutine = StartCoroutine(InsertLine(lastChatPartner.identity.characterName));
                    }
                    else
                    {
                        string strangerName = smallTalk.universalNames[Random.Range(0, smallTalk.universalNames.Length)];
                        insertLineRoutine = StartCoroutine(InsertLine(strangerName));
                    }
                }
                else
                {
                    Debug.LogWarning(newTextBubble.name + " is trying to print a name, but has no target to pull a name from.");
                }
                break;
            // Like "name", but falls back to the first name when no surname is set; with no
            // previous partner, nothing happens at all.
            case "last name":
                if (lastChatPartner != null)
                {
                    pauseTypeLine = true;
                    if (relationshipManager.GetRelationship(identity, lastChatPartner.identity).relationshipTier != Relation.relationshipTiers.Stranger)
                    {
                        if (!string.IsNullOrEmpty(lastChatPartner.identity.lastName))
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(lastChatPartner.identity.lastName));
                        }
                        else
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(lastChatPartner.identity.characterName));
                        }
                    }
                    else
                    {
                        string strangerName = smallTalk.universalNames[Random.Range(0, smallTalk.universalNames.Length)];
                        insertLineRoutine = StartCoroutine(InsertLine(strangerName));
                    }
                }
                break;
            // Joins the first and last name with a space, or falls back to the first name alone.
            case "full name":
                if (lastChatPartner != null)
                {
                    pauseTypeLine = true;
                    if (relationshipManager.GetRelationship(identity, lastChatPartner.identity).relationshipTier != Relation.relationshipTiers.Stranger)
                    {
                        if (!string.IsNullOrEmpty(lastChatPartner.identity.lastName))
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(lastChatPartner.identity.characterName + " " + lastChatPartner.identity.lastName));
                        }
                        else
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(lastChatPartner.identity.characterName));
                        }
                    }
                    else
                    {
                        string strangerName = smallTalk.universalNames[Random.Range(0, smallTalk.universalNames.Length)];
                        insertLineRoutine = StartCoroutine(InsertLine(strangerName));
                    }
                }
                break;
            default:
                // Text before the first slash forms mXName and everything after it forms fXName,
                // with later slashes dropped, so "he/she" gives "he" and "she". Without a previous
                // partner, nothing is inserted.
                if (command.Contains("/"))
                {
                    bool divideFlag = false;
                    string mXName = "";
                    string fXName = "";

                    foreach(char c in command.ToCharArray())
                    {
                        if (c == '/')
                        {
                            divideFlag = true;
                        }
                        else
                        {
                            if (divideFlag)
                            {
                                fXName += c.ToString();
                            }
                            else
                            {
                                mXName += c.ToString();
                            }
                        }
                    }

                    if (lastChatPartner != null)
                    {
                        pauseTypeLine = true;

                        // The command is written as "male/female". When the partner's isMale is
                        // true the text before the slash is inserted; otherwise the text after it
                        // is used.
                        if (lastChatPartner.identity.isMale)
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(mXName));
                        }
                        else
                        {
                            insertLineRoutine = StartCoroutine(InsertLine(fXName));
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("Command '" + command + "' not recognized in " + newTextBubble.name);
                }

                break;
        }
    }

    /// <summary>
    /// Runs, in the line's own order, those of the active line's commands whose runBeforeLine
    /// matches the argument. A return inside any case ends the whole call, so commands listed after
    /// it do not run.
    /// </summary>
    public void RunCommands(bool beforeLine)
    {
        List<DialogueCommand> comsToRun = new List<DialogueCommand>();

        if (beforeLine)
        {
            foreach (DialogueCommand c in activeLine.commands)
            {
                if (c.runBeforeLine)
                {
                    comsToRun.Add(c);
                }
            }
        }
        else
        {
            foreach (DialogueCommand c in activeLine.commands)
            {
                if (!c.runBeforeLine)
                {
                    comsToRun.Add(c);
                }
            }
        }

        foreach (DialogueCommand c in comsToRun)
        {
            // The first character of the value is taken as the operand; it defaults to '+' only
            // for an empty value.
            char operand = '+';
            if (c.value != "")
            {
                operand = c.value.ToCharArray()[0];
            }

            switch (c.method)
            {
                // A value must start with +, - or =, as in "-5"; a value like "5" yields the
                // operand '5', which ModRelation ignores.
                case DialogueCommand.methods.modifyRelationship:
                    // The sign is the operand, so only the number after it is parsed.
                    ModRelation(relation, operand, int.Parse(c.value.TrimStart('+', '-', '=')));
                    break;
                case DialogueCommand.methods.changeScene:
                    ChangeScene(c.value);
                    break;
                case DialogueCommand.methods.beginQuest:
                    // Hands the quest to the previous partner's quest log.
                    questLog.GiveQuest(c.value, lastChatPartner.questLog);
                    break;
                case DialogueCommand.methods.checkOnQuests:
                    //Check if the player has any completed, but undiscussed quests. If so, run the conversational script related to that quest.   
                    List<Quest> activeQuests = new List<Quest>();
                    QuestGoal activeGoal = null;
                    QuestGoal lastGoal = null;

                    // A finished quest that this character gave takes priority: the act named
                    // after it and that act's "Finale" scene become active, and RunCommands
                    // returns. If no such act or scene exists, intent is still set to
                    // UpdateOnQuest and the in-progress checks below run.
                    Quest doneQuest = lastChatPartner.questLog.completed.Find(x => x.questGiver == identity.UID && x.questStatus == Quest.questStatuses.completed);
                    if (doneQuest != null)
                    {
                        intent = intentCatalogue.UpdateOnQuest;
                        foreach (Act a in mS.acts)
                        {
                            if (a.name == doneQuest.questName)
                            {
                                activeAct = a;
                                foreach (Scene s in activeAct.scenes)
                                {
                                    if (s.name == "Finale")
                                    {
                                        activeScene = s;
                                        nextLine = 0;
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // Only the first in-progress quest is examined.
                    foreach (Quest q in lastChatPartner.questLog.inProgress)
                    {
                        activeQuests.Add(q);
                    }
                    if (activeQuests.Count > 0)
                    {
                        //If the next quest objective is different from the previous, execute quest [supplementary goal] dialogue;
                        //this indicates that the player has finished a task and should acknowledge this fact.
                        int goalIndex = 0;
                        // goalIndex counts the goals before the first active one. That goal's
                        // predecessor is only recorded when the active goal is not the first, so
                        // the opening goal never counts as just finished.
                        foreach (QuestGoal q in activeQuests[0].primaryGoals)
                        {
                            if (q.goalStatus == QuestGoal.GoalStatuses.Active)
                            {
                                activeGoal = q;
                                if (goalIndex == 0)
                                {
                                    break; //This stops the Quests Exclamation from occurring at the first goal of a quest.
                                }
                                else
                                {
                                    lastGoal = activeQuests[0].primaryGoals[goalIndex - 1];
                                    break;
                                }
                            }
                            else
                            {
                                goalIndex++;
                            }
                        }

                        // For goals [Complete, Complete, Active], goalIndex reaches 2 and lastGoal
                        // is goal 1; if that goal is complete, the scene "<goal name> DONE" in the
                        // quest's act plays from its first line. Otherwise, an important active
                        // goal looks for a scene named "<goal name> HELP".
                        if (lastGoal != null && lastGoal.goalStatus == QuestGoal.GoalStatuses.Complete)
                        {
                            Act a = System.Array.Find<Act>(mS.acts, x => x.name == activeQuests[0].questName);
                            if (a != null)
                            {
                                Scene s = System.Array.Find<Scene>(a.scenes, x => x.name == lastGoal.goalName + " DONE");
                                if (s != null)
                                {
                                    activeAct = a;
                                    activeScene = s;
                                    nextLine = 0;
                                }
                            }
                            //Have the quest giver respond to a player affirming that a quest goal is complete.
                            return;
                        }
                        else if (activeGoal.important)
                        {
                            //Else, check for 'doesn't know' scripts in the current quest.
                            //This is if the player asks someone about a quest and the person needs help or instructions of some sorts.
                            Act a = System.Array.Find<Act>(mS.acts, x => x.name == activeQuests[0].questName);
                            if (a == null)
                            {
                                return;
                            }
                            Scene s = System.Array.Find<Scene>(a.scenes, x => x.name == activeGoal.goalName + " HELP");
                            if (s != null)
                            {
                                activeAct = a;
                                activeScene = s;
                                nextLine = 0;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                case DialogueCommand.methods.updateQuest:
                    // The value reads "quest name/status". Only the status "Discussed" changes
                    // anything, though DetermineActiveGoal still runs for any status once the
                    // quest is found.
                    bool updateFlag = false;
                    bool isCompleted = false;
                    Quest topic;
                    string questName = ""; //Contains the quest name.
                    string enumoUpdate = ""; //Contains the enum.
                    foreach (char u in c.value)
                    {
                        if (u == '/')
                        {
                            updateFlag = true;
                        }
                        else
                        {
                            if (updateFlag)
                            {
                                enumoUpdate += u.ToString();
                            }
                            else
                            {
                                questName += u.ToString();
                            }
                        }
                    }

                    //Now, search for the quest in the ACTIVE quest list; if there isn't one, look for it in the COMPLETED quest list.
                    topic = lastChatPartner.questLog.inProgress.Find(x => x.questName == questName);
                    // A quest found in the completed list takes the "mark as discussed" path below.
                    if (topic == null)
                    {
                        // isCompleted is set even if this search also fails; that case returns
                        // with a warning just below.
                        topic = lastChatPartner.questLog.completed.Find(x => x.questName == questName);
                        isCompleted = true;
                    }

                    if (topic == null)
                    {
                        Debug.LogWarning("No quest by the name of '" + questName + "' was found in " + lastChatPartner.name + "'s log.");
                        return;
                    }
                    else //Now, with the quest identified, update it to the appropriate status.
                    {
                        QuestGoal activeGoalExclamation = lastChatPartner.questLog.DetermineActiveGoal(topic, true);

                        if (enumoUpdate == "Discussed")
                        {
                            if (isCompleted) //If a completed quest has been brought up, mark it as discussed and show the post-quest divider.
                            {
                                topic.questStatus = Quest.questStatuses.discussed;
                                lastChatPartner.questLog.UpdateQuestGoal(topic, activeGoalExclamation, "");
                            }
                            else //Else, if an actively goaled quest has been revisited once more, mark it as discussed.
                            {
                                lastChatPartner.questLog.UpdateQuestGoal(topic, activeGoalExclamation, "Discussed");
                            }
                        }
                    }
                    break;
                case DialogueCommand.methods.debug:
                    print(c.value);
                    break;
                case DialogueCommand.methods.lockControls:
                    if (lastChatPartner.identity.playerStatus != Identity.PlayerStatuses.NPC)
                    {
                        // An empty value locks the partner's movement, as does "True"; "False"
                        // unlocks it, and any other value is ignored. NPC partners are never
                        // affected.
                        if (c.value == "True" || c.value == "")
                        {
                            lastChatPartner.GetComponent<MoveController>().Toggle(false, name);
                        }
                        else if (c.value == "False")
                        {
                            lastChatPartner.GetComponent<MoveController>().Toggle(true, name);
                        }
                    }
                    break;
                case DialogueCommand.methods.showAndTell:

                    if (lastChatPartner.identity.playerStatus != Identity.PlayerStatuses.NPC)
                    {
                        // The image is found by its full hierarchy path each time. trackingLock is
                        // set even when the value is empty; a non-empty value loads a sprite from
                        // a Sprites folder under Resources.
                        Image show = GameObject.Find("/UI/Disabled on Pause/Show and Tell/Show and Tell Item").GetComponent<Image>();

                        dialogueBubble.trackingLock = true;

                        if (c.value != "")
                        {
                            show.preserveAspect = true;
                            show.sprite = Resources.Load<Sprite>("Sprites/" + c.value);
                            show.enabled = true;
                        }
                    }
                    break;
                case DialogueCommand.methods.playSound:
                    dialogueAlbum.PlaySound(c.value);
                    break;
                case DialogueCommand.methods.showHint:
                    HintManager h = GameObject.Find("Hint Display").GetComponent<HintManager>();
                    // The value reads "delay/text" or "delay/text/extra"; for example, "1.5/Press
                    // E" gives a 1.5 second delay and no third part. Parts beyond the third are
                    // ignored, and a delay that is not a number ends the whole call.
                    string[] contents = c.value.Split('/', System.StringSplitOptions.None);
                    if (!float.TryParse(contents[0], out float delay))
                    {
                        Debug.LogWarning("Attempting to call a hint display, but I can't because the first part doesn't have a number. Be sure to announce how long you want the delay to be with a number like '1.5' followed by a '/'.");
                        return;
                    }
                    if (contents.Length < 3)
                    {
                        h.SetNewHint(delay, contents[1], null);
                    }
                    else
                    {
                        h.SetNewHint(delay, contents[1], contents[2]);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Applies the same change to this character's relation and to the partner's relation back, so
    /// chatPartner must still be set. With meters of 10 and 8, '+' with 3 gives 13 and 11, while
    /// '=' with 3 sets both to 3. Any other operand changes nothing.
    /// </summary>
    private void ModRelation(Relation relation, char type, int value)
    {
        switch (type)
        {
            case '+':
                relation.relationshipMeter += value;
                chatPartner.relation.relationshipMeter += value;
                break;
            case '-':
                relation.relationshipMeter -= value;
                chatPartner.relation.relationshipMeter -= value;
                break;
            case '=':
                relation.relationshipMeter = value;
                chatPartner.relation.relationshipMeter = value;
                break;
        }
    }

    private void ChangeScene(string goTo) //Splits with a '/' and processes as [act name]/[scene name];
        //Two scenes can have the same name, such as Day and Night scenes. They are most differentiable with an Act.
    {
        // For "Night/Market", act "Night" and scene "Market" are used. Without a slash, all the
        // text lands in actName and sceneName stays empty, so the whole value is treated as a
        // scene in the current act. "Night/" is handled the same way and looked up as a scene
        // named "Night/".
        bool division = true;
        string actName = "";
        string sceneName = "";
        foreach (char c in goTo.ToCharArray())
        {
            if (c == '/')
            {
                division = false;
            }
            else
            {
                if (division)
                {
                    actName += c.ToString();
                }
                else
                {
                    sceneName += c.ToString();
                }
            }
        }

        if (sceneName == "")
        {
            sceneName = goTo;
            actName = "";
        }

        // If several acts share the name, the last one wins; if none matches, activeAct stays as
        // it was and the scene is searched there. Scenes, by contrast, take the first match.
        if (actName != "")
        {
            foreach (Act act in mS.acts)
            {
                if (act.name == actName)
                {
                    activeAct = act;
                }
            }
        }

        foreach (Scene scene in activeAct.scenes)
        {
            if (scene.name == sceneName)
            {
                activeScene = scene;
                return;
            }
        }

        Debug.LogWarning("Scene name " + goTo + " does not exist in " + name + "'s script.");
    }
    #endregion
    #region SMALL TALK

    /// <summary>
    /// Picks a random line from the requested pool, filtered by relation gate, makes it activeLine
    /// and types it. An unknown type or an empty pool leaves activeLine unchanged, so the previous
    /// line is spoken again.
    /// </summary>
    public void SmallTalk(string type)
    {
        List<Line> linesToSortFrom = new List<Line>();
        switch (type)
        {
            case "Introduction":
                linesToSortFrom = SortLinesForGates(smallTalk.introductions);
                break;
            case "Greeting":
                linesToSortFrom = SortLinesForGates(smallTalk.greetings);
                break;
            case "Goodbye":
                linesToSortFrom = SortLinesForGates(smallTalk.goodbyes);
                break;
            case "Interruption":
                foreach (Line line in smallTalk.interruptions)
                {
                    if (line.tag == "Interruption")
                    {
                        linesToSortFrom.Add(line);
                    }
                }
                //Separates resume lines from interruption lines.
                linesToSortFrom = SortLinesForGates(linesToSortFrom.ToArray());
                break;
            case "Resume":
                foreach (Line line in smallTalk.interruptions)
                {
                    if (line.tag == "Resume")
                    {
                        linesToSortFrom.Add(line);
                    }
                }
                //Separates resume lines from interruption lines.
                linesToSortFrom = SortLinesForGates(linesToSortFrom.ToArray());
                break;
            default:
                Debug.LogError(type + " is an unidentified type of SmallTalk(). Check your spelling.");
                break;
        }

        if (linesToSortFrom.Count > 0)
        {
            activeLine = linesToSortFrom[Random.Range(0, linesToSortFrom.Count)];
        }
        PassDialogue(activeLine.line);
    }

    /// <summary>
    /// Walks the gates down from lastRelation's tier and returns only the lines at the highest gate
    /// that has any. With tier 2 and lines gated 0 and 1, only the gate-1 lines come back; if no
    /// line is gated at or below the tier, the list is empty. Tiers are compared as integers, so
    /// enum order matters.
    /// </summary>
    private List<Line> SortLinesForGates(Line[] lines)
    {
        List<Line> sorted = new List<Line>();

        // lastRelation is read rather than relation, because interruption small talk runs after
        // teardown has already nulled relation.
        for (int g = (int)lastRelation.relationshipTier; g >= 0; g--)
        {
            foreach (Line l in lines)
            {
                if ((int)l.relationGate == g)
                {
                    sorted.Add(l);
                }
            }
            if (sorted.Count > 0)
            {
                break; //Ensures that sorting does not go to a lower relationGate than the relation between two characters in a conversation.
            }
        }
        return sorted;
    }

    /// <summary>
    /// Sets this NPC's intent from what the partner just said; players never respond automatically.
    /// Once an intent is set, it is reset here only when this character's own line ends the
    /// conversation. chatPartner must be set.
    /// </summary>
    public void ShouldIRespond()
    {
        if (player)
        {
            return;
        }

        if (intent == intentCatalogue.None)
        {
            if (chatPartner.isSpeaker)
            {
                switch (chatPartner.activeLine.tag)
                {
                    case "Greeting":
                        //If you've started interacting with this conversationalist,
                        //they should greet you back.

                        intent = intentCatalogue.Greet;
                        break;
                    case "Response":
                        if (!chatPartner.activeLine.endConversation)
                        {
                            // Copies the partner's nextLine so that the reply continues from where
                            // that Response points.
                            nextLine = chatPartner.activeLine.nextLine;
                            intent = intentCatalogue.RespondBack;
                        }
                        break;
                    case "Resume":
                        intent = intentCatalogue.RepeatMyself;
                        break;
                    case "Goodbye":
                        // A character whose own last line was a goodbye does not answer a goodbye
                        // with another one.
                        if (!(activeLine.tag == "Goodbye"))
                        {
                            intent = intentCatalogue.Goodbye;
                        }
                        break;
                }
            }
        }
        else
        {
            if (activeLine.endConversation)
            {
                intent = intentCatalogue.None;
            }
        }
    }

    #endregion
}
