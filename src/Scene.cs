/*
 * Serializable data types for scripted dialogue, nested as acts holding scenes, scenes holding
 * lines, and lines holding responses and commands. A relation stores the tier and progress meter
 * between two characters named by strings. Apart from the relation constructor, these types only
 * hold data and contain no logic.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Act
{
    public string name;

    public Scene[] scenes;
}

[System.Serializable]
public class Conversation
{
    /// <summary>
    /// Initialised to an empty list so a new conversation can have participants added without a
    /// null check.
    /// </summary>
    public List<DialogueHandler> participants = new List<DialogueHandler>();
}

[System.Serializable]
public class DialogueCommand
{
    /// <summary>
    /// Each command pairs one of these methods with a free-form value string, so how that string is
    /// read depends on the selected method.
    /// </summary>
    public enum methods
    {
        modifyRelationship,
        changeScene,
        beginQuest,
        checkOnQuests,
        updateQuest,
        debug,
        lockControls,
        showAndTell,
        playSound,
        showHint,
    };

    [Tooltip("Select to have the command run before the line, or leave unchecked to have it run after.")]
    public bool runBeforeLine;

    public methods method;

    [Tooltip("The value to be passed to this method. Can be text and / or numbers.")]
    public string value;
}

[System.Serializable]
public class Line
{
    /// <summary>
    /// Has the same six-member order as the relationship tiers, with None in the Stranger position,
    /// so a gate and a tier share the same underlying number.
    /// </summary>
    public enum relationGates
    {
        None,
        Introduced,
        Acquaintance,
        Friend,
        CloseFriend,
        BestFriend
    };

    [Tooltip("The tag used to sort specific lines. E.g., Christmas dialogue.")]
    public string tag;

    [Tooltip("How close the two characters speaking need to be for this line to play.")]
    public relationGates relationGate;

    [Tooltip("The exact line of dialogue that will be spoken.")]
    [TextArea(4, 10)]
    public string line;

    [Tooltip("The responses the other character speaking to this one can choose from, if they wish to.")]
    public Response[] responses;

    [Tooltip("Which line in the current scene to direct to next. If left at 0, will play the next sequential line. Use -1 for the actual line 0.")]
    public int nextLine;

    [Tooltip("The command(s) to be executed with this dialogue.")]
    public DialogueCommand[] commands;

    [Tooltip("Check to have the conversation end after this line—unless the other character responds.")]
    public bool endConversation;
}

[System.Serializable]
public class Relation
{
    /// <summary>
    /// Tiers run from least to most close, and enums serialize by number, so inserting or
    /// reordering members would shift every stored tier.
    /// </summary>
    public enum relationshipTiers
    {
        Stranger,
        Introduced,
        Acquaintance,
        Friend,
        CloseFriend,
        BestFriend
    };

    public string thisCharacter;

    [Tooltip("The name of the character who's relationship we're checking against.")]
    public string character;

    [Tooltip("What kind of relationship character A and B have.")]
    public relationshipTiers relationshipTier;

    [Tooltip("How much 'XP' these two have in their progress to the next relationship tier.")]
    public int relationshipMeter;

    [Tooltip("How much 'XP' these two need to reach the next tier of their relationship.")]
    public int meterTarget;

    /// <summary>
    /// A new pair starts as strangers with an empty meter and a target of 1, so a single point of
    /// progress is enough to reach the meter target.
    /// </summary>
    public Relation(string thisChar, string otherChar)
    {
        thisCharacter = thisChar;
        character = otherChar;
        relationshipTier = relationshipTiers.Stranger;
        relationshipMeter = 0;
        meterTarget = 1;
    }
}

[System.Serializable]
public class Response
{
    public enum emoteCatalogue
    {
        None,
        Laugh,
        Cry,
        Rage
    }

    [Tooltip("The exact line of dialogue that will be spoken.")]
    [TextArea(4, 10)]
    public string line;

    [Tooltip("What emotion the entity will display when speaking this line.")]
    public emoteCatalogue emote;

    [Tooltip("Which line in the current scene to direct to next. If left at 0, will play the next sequential line. Use -1 for the actual line 0.")]
    public int nextLine;

    [Tooltip("The command(s) to be executed with this dialogue.")]
    public DialogueCommand[] commands;

    [Tooltip("Check to have the conversation end after this line.")]
    public bool endConversation;
}

[System.Serializable]
public class Scene
{
    public string name;

    public Line[] lines;
}
