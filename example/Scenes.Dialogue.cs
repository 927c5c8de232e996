// The main scene's part for talking: the speech-bubble and reply-wheel prefabs, the "Skip Player
// Responses" option, and the small talk and acts of Clover and Juniper (and the player's small talk).
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using M = DialogueCommand.methods;

public static partial class Scenes
{
    /// <summary>The speech bubble every DialogueHandler instantiates (set before the scene's Awake).</summary>
    public static GameObject BubblePrefab;

    static partial void MainDialogue(GameObject player, GameObject npc)
    {
        // Prefabs are kept under a hidden root so they never run in the scene; their copies do.
        var prefabs = Obj("Dialogue Prefabs");
        prefabs.SetActive(false);
        // BubblePrefab has to be set here, before any Talker call below, because Talker copies it
        // into each pony's DialogueHandler.textBubble; set later, those handlers would keep the
        // old value.
        BubblePrefab = Bubble(prefabs.transform);
        var wheel = GameObject.Find("Radial Response").GetComponent<RadialMenu>();
        // The wheel's entry prefab and radius are non-public fields, so they are written through
        // SetPrivate.
        SetPrivate(wheel, "EntryPrefab", WheelEntry(prefabs.transform));
        SetPrivate(wheel, "Radius", 400f);

        var conversations = GameObject.Find("Conversation Manager").GetComponent<ConversationManager>();
        // Each change of the skip toggle's value goes straight to the conversation manager's
        // TogglePlayerSkip.
        GameObject.Find("General Manager").GetComponent<GeneralManager>().skipPlayerToggle.onValueChanged.AddListener(conversations.TogglePlayerSkip);

        // The player gets small talk only: with no acts passed, the params array is empty and
        // Talker appends nothing.
        Talker(player,
            greetings: new[] { Say("Hi there, [name]!", "Greeting") },
            goodbyes: new[] { Say("I'd better be going. Bye!", "Goodbye", end: true) },
            interruptions: new[] { Say("Sorry, got to run!", "Interruption", end: true), Say("Where were we?", "Resume") });

        Talker(npc,
            greetings: new[] { Say("Oh! Hello there.", "Greeting", 0, false, Cmd(M.changeScene, "Clover/Meeting", true), Cmd(M.lockControls, "", true), Cmd(M.showHint, "0.5/Press * to talk/Talk", true)) },
            goodbyes: new[] { Say("Bye, [name]! Come back soon.", "Goodbye", end: true) },
            interruptions: new[] { Say("Oh, leaving already?", "Interruption"), Say("As I was saying...", "Resume") },
            acts: MakeAct("Clover", MakeScene("Meeting",
                Ask("I'm Clover. Do you like the meadow?",
                    Reply("I love it here!", 1), Reply("Not really.", 2)),
                Say("Me too! We'll get along fine.", null, 3, false, Cmd(M.modifyRelationship, "+5")),
                Say("Oh. Suit yourself.", null, 3, false, Cmd(M.modifyRelationship, "-5")),
                Say("Well, back to my flowers. See you, [name]!", null, 0, true, Cmd(M.showHint, "1/Juniper lives to the west. Go and say hello!", true)))));

        // Juniper is made as an NPC at (-6, 0).
        var juniper = Pony("Juniper", Identity.PlayerStatuses.NPC, -6, 0);
        Talker(juniper,
            greetings: new[] { Say("Hey, you! Yes, you.", "Greeting", 0, false, Cmd(M.changeScene, "Juniper/Market", true), Cmd(M.lockControls, "", true)) },
            goodbyes: new[] { Say("Later, [name].", "Goodbye", end: true) },
            interruptions: new[] { Say("Hmph.", "Interruption"), Say("Anyway...", "Resume") },
            acts: MakeAct("Juniper", MakeScene("Market",
                Ask("Are you the new neighbour?",
                    Reply("That's me!", 1), Reply("Who's asking?", 2)),
                Say("Then any friend of Clover's is a friend of mine.", null, 2, false, Cmd(M.modifyRelationship, "=5")),
                Say("Off you trot, then.", end: true))));
        // She is added to the scene initializer's list of characters already in the scene.
        GameObject.Find("Scene Initializer").GetComponent<SceneInitializer>().charactersAlreadyInScene.Add(juniper.transform);
        // When idle she sits on the bench with her book and reads (QuestList runs her InvisibleBehaviour once a quest is saved).
        juniper.GetComponent<InvisibleBehaviour>().favoriteSpots[0] = new InvisBehavFavoriteSpot { spotLocation = Obj("Juniper's Bench", null, -4, -2).transform, stance = InvisBehavFavoriteSpot.stances.sitting };
        // The book is placed in her held-object container and given its own Animator.
        Add<Animator>(Obj("Book", juniper.GetComponent<ActivityHandler>().heldObjectContainer));
    }

    // ----- dialogue builders (shared with the quest lines) -----
    public static DialogueCommand Cmd(M method, string value, bool beforeLine = false) => new DialogueCommand { method = method, value = value, runBeforeLine = beforeLine };

    /// <summary>
    /// responses starts as an empty array, not null, so a line made here has zero replies until Ask
    /// replaces them. nextLine defaults to 0.
    /// </summary>
    public static Line Say(string text, string tag = null, int next = 0, bool end = false, params DialogueCommand[] commands) =>
        new Line { line = text, tag = tag, nextLine = next, endConversation = end, commands = commands, responses = new Response[0] };

    /// <summary>A line the player answers on the reply wheel.</summary>
    public static Line Ask(string text, params Response[] replies) { var l = Say(text); l.responses = replies; return l; }

    /// <summary>
    /// A reply carries its own jump target and end flag. Its commands belong to the reply itself,
    /// not to the line it answers.
    /// </summary>
    public static Response Reply(string text, int next, bool end = false, params DialogueCommand[] commands) =>
        new Response { line = text, nextLine = next, endConversation = end, commands = commands };

    public static Scene MakeScene(string name, params Line[] lines) => new Scene { name = name, lines = lines };
    public static Act MakeAct(string name, params Scene[] scenes) => new Act { name = name, scenes = scenes };

    /// <summary>Gives a pony the speech bubble, its small talk and (for a character) its acts.</summary>
    public static void Talker(GameObject pony, Line[] greetings, Line[] goodbyes, Line[] interruptions, params Act[] acts)
    {
        pony.GetComponent<DialogueHandler>().textBubble = BubblePrefab;
        var s = pony.GetComponent<SmallTalk>();
        s.greetings = greetings; s.goodbyes = goodbyes; s.interruptions = interruptions;
        // The new acts are appended to the character's existing ones, so calling Talker again
        // keeps the earlier acts. A pony without a MasterScript keeps no acts at all.
        if (pony.GetComponent<MasterScript>() is MasterScript m) m.acts = m.acts.Concat(acts).ToArray();
    }

    /// <summary>
    /// GetField looks only at instance, non-public fields of the object's own type. If the name
    /// does not match, it returns null and the SetValue call throws.
    /// </summary>
    static void SetPrivate(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

    /// <summary>The speech bubble: body (child 1) with its text and chat chip (3), name tag, icons.</summary>
    static GameObject Bubble(Transform parent)
    {
        var go = UIObj("Speech Bubble", parent);
        Add<Animator>(go);
        var body = UIObj("Body", go.transform);
        ((RectTransform)body.transform).sizeDelta = new Vector2(1400, 300);
        var text = Label("Text", body.transform);
        var chip = Add<Image>(UIObj("Chip", body.transform));
        ((RectTransform)chip.transform).sizeDelta = new Vector2(80, 60);
        var nameBorder = Add<Image>(UIObj("Name Tag", go.transform));
        var nameText = Label("Name", nameBorder.transform);
        // The name text starts hidden.
        nameText.gameObject.SetActive(false);
        var icons = UIObj("Icons", go.transform);
        // Every icon is created inactive under "Icons", which gets its own Animator below.
        Image Icon(string name) { var i = Add<Image>(UIObj(name, icons.transform)); i.gameObject.SetActive(false); return i; }
        var mark = Icon("Chat Mark");
        Add<DialogueBubble>(go, b =>
        {
            b.chipRect = (RectTransform)chip.transform; b.dialogueText = text; b.nameText = nameText;
            // The body's Image, used as the chat border, is added here, after the text and chip
            // were placed under it.
            b.chatBorder = body.AddComponent<Image>(); b.nameBorder = nameBorder;
            b.continueIcon = Icon("Continue"); b.respondIcon = Icon("Respond"); b.chatMark = mark;
            // The hold hint is a label under Icons with fixed text, not an Image like the other
            // icons.
            b.iconsAnimator = Add<Animator>(icons); b.holdHint = Label("Hold Hint", icons.transform, "Hold to respond");
            b.tracking = true;
        });
        return go;
    }

    /// <summary>One reply on the wheel: its border (Animator, Image 0), fill (Image 1) and text.</summary>
    static GameObject WheelEntry(Transform parent)
    {
        var go = UIObj("Reply", parent);
        Add<Animator>(go);
        // The root's own Image is the border. The Fill child's Image is created after it.
        Add<Image>(go);
        var fill = Add<Image>(UIObj("Fill", go.transform));
        // The fill gets a ThoughtFrame running at speed 1.
        Add<ThoughtFrame>(fill.gameObject, t => t.speed = 1);
        // The reply text is a "Thought" label created under the root and handed to
        // RadialMenuEntry.
        Add<RadialMenuEntry>(go, e => e.thoughtText = Label("Thought", go.transform));
        return go;
    }
}
