using UnityEngine;

// Data file containing possible responses when interacting with another Character

public class SmallTalk : MonoBehaviour
{
    /// <summary>
    /// Each array lists the lines a character may pick from for that kind of small talk.
    /// </summary>
    public Line[] introductions;
    public Line[] greetings;
    public Line[] goodbyes;
    public Line[] interruptions;
    public Line[] hesitations;
    [Tooltip("A list of names / titles that this character could refer to ANY character as, including strangers.")]
    public string[] universalNames;
}
