/*
 * Talks to Clover and the other ponies through the command helpers. It checks the text that shows,
 * the reply wheel, and the relationship values each side holds. ToQuestion puts the player next to
 * Clover and taps Talk until her question comes; tests that change tiers or settings first pass
 * started: true to keep those changes. Tiers and meters are read through RelationshipManager in
 * each direction, and saved records are loaded back by starting the scene again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogueTests : GameTest
{
    static DialogueHandler H(string name) => Find<DialogueHandler>(name);
    static RelationshipManager Relations => Find<RelationshipManager>("Relationship Manager");
    static Relation Rel(string a, string b) => Relations.GetRelationship(H(a).identity, H(b).identity);
    /// <summary>
    /// Both prefixes open with a quote, matching how the output quotes an object's path before its
    /// text.
    /// </summary>
    const string CloverWindow = "\"UI/Disabled on Pause/Dialogue UI/Clover's Dialogue Window/";
    const string PlayerText = "\"UI/Disabled on Pause/Dialogue UI/Player's Dialogue Window/Body/Text\": ";

    /// <summary>Stands the player next to Clover and talks until Clover asks her question.</summary>
    string ToQuestion(bool started = false)
    {
        // Starting again would undo any tiers or settings a test has just set, hence the started
        // flag.
        if (!started) Start("Main");
        Find<Transform>("Player").position = new Vector3(5, 0);
        return Do("wait 0.3", "press Talk", "wait 2", "press Talk", "wait 2", "press Talk", "wait 3");
    }

    /// <summary>
    /// Sets the tier in both directions, since each character holds its own Relation to the other.
    /// </summary>
    static void SetTier(string a, string b, Relation.relationshipTiers tier)
    {
        Rel(a, b).relationshipTier = tier;
        Rel(b, a).relationshipTier = tier;
    }

    [Fact]
    public void TalkingToCloverFollowsTheReplyAndBefriendsHer()
    {
        Start("Main");
        Assert.DoesNotContain("Dialogue Window", Do("press Talk", "wait 1"));   // nobody in range: nothing happens

        string greet = Do("move 1 0 1.5", "press Talk", "wait 2");
        Assert.Contains(PlayerText + "Hi there, friend!", greet);  // a stranger is "friend"
        string hello = Do("press Talk");
        Assert.NotNull(Host.Find("Player's Dialogue Window"));  // the closing bubble plays its close animation
        hello += Do("wait 2");
        Assert.Null(Host.Find("Player's Dialogue Window"));
        Assert.Contains(CloverWindow + "Body/Text\": Oh! Hello there.", hello);
        Assert.DoesNotContain(CloverWindow + "Name Tag/Name", hello);  // her name is hidden
        // While they talk, Clover is listed in the player's MoveController.disabled, which is
        // empty again once the talk ends.
        Assert.Contains("Clover", Find<MoveController>("Player").disabled);
        Assert.Contains("Do you like the meadow?", Do("press Talk", "wait 3"));

        // Aiming down and holding Talk opens the reply wheel, which lists both the goodbye entry
        // and the other reply.
        string wheel = Do("aim 0 -1", "hold Talk 0.5");
        Assert.Contains("Radial Response/Reply(Clone)/Thought\": [Say Goodbye]", wheel);
        Assert.Contains("Radial Response/Reply(Clone)/Thought\": Not really.", wheel);
        Assert.Contains(PlayerText + "I love it here!", Do("press Talk", "wait 2"));
        Assert.Contains("Me too! We'll get along fine.", Do("press Talk", "wait 2"));
        Assert.Contains("See you, friend!", Do("press Talk", "wait 3"));
        // The last tap ends the talk and saves the relationship list.
        Assert.Contains("saved: Default Realm/Relationship List.pon", Do("press Talk", "wait 1"));

        Assert.Null(H("Player").chatPartner);
        Assert.Empty(Find<MoveController>("Player").disabled);
        Assert.Equal(Relation.relationshipTiers.Introduced, Rel("Clover", "Player").relationshipTier);
        Assert.Equal(4, Rel("Player", "Clover").relationshipMeter);  // +5, one point spent on the tier

        // A second talk names Clover in the greeting and in her name tag, because the tier is now
        // past Stranger.
        string again = Do("press Talk", "wait 2", "press Talk", "wait 2");
        Assert.Contains(PlayerText + "Hi there, Clover!", again);
        Assert.Contains(CloverWindow + "Name Tag/Name\": Clover", again);
        Assert.DoesNotContain("[exception]", Output.ToString());
    }

    [Theory]
    [InlineData("+5", 7)]
    [InlineData("-5", -3)]
    [InlineData("=5", 5)]
    public void RelationshipCommandAppliesItsSign(string value, int meter)
    {
        Start("Main");
        Find<Transform>("Player").position = new Vector3(5, 0);
        Do("wait 0.3", "press Talk");
        var clover = H("Clover");
        // Both meters start at 2: +5 adds to give 7, -5 subtracts to give -3, and =5 sets 5. Both
        // directions must match.
        clover.relation.relationshipMeter = H("Player").relation.relationshipMeter = 2;
        // A line whose only command is the given relationship change becomes Clover's active line,
        // and RunCommands applies it at once.
        clover.activeLine = Scenes.Say("Well!", null, 0, false, Scenes.Cmd(DialogueCommand.methods.modifyRelationship, value));
        clover.RunCommands(false);
        Assert.Equal(meter, Rel("Clover", "Player").relationshipMeter);
        Assert.Equal(meter, Rel("Player", "Clover").relationshipMeter);
    }

    [Fact]
    public void AGenderedTagGivesThePartnersForm()
    {
        Start("Main");
        // The first form in [sir/madam] is for a male partner, the second for a female one.
        Find<SmallTalk>("Player").greetings[0].line = "Good day, [sir/madam].";
        Find<Transform>("Player").position = new Vector3(5, 0);
        Assert.Contains(PlayerText + "Good day, madam.", Do("wait 0.3", "press Talk", "wait 2"));  // Clover is a mare
    }

    [Fact]
    public void APonyOnlyInPromptRangeLeavesTheOneInTalkRangeTheTarget()
    {
        Start("Main");
        Find<Transform>("Player").position = new Vector3(5, 0);
        // Both are placed where only their prompt reaches, so Clover must stay each side's chat
        // target.
        foreach (var other in new[] { "Juniper", "Bramble" }) Find<Transform>(other).position = new Vector3(5, 3);
        Do("wait 0.5");
        Assert.Same(H("Clover"), H("Player").chatTarget);
        Assert.Same(H("Player"), H("Clover").chatTarget);
    }

    /// <summary>
    /// Each aim selects a different wheel entry, and the answer checked is the line Clover gives
    /// after that entry.
    /// </summary>
    [Theory]
    [InlineData(0, -1, "Me too! We'll get along fine.")]
    [InlineData(1, 0.3, "Oh. Suit yourself.")]
    [InlineData(0, 1, "Sorry, got to run!")]
    public void TheAimPicksTheReplyInThatDirection(float x, float y, string answer)
    {
        ToQuestion();
        Do($"aim {x} {y}", "hold Talk 0.5");
        Assert.Contains(answer, Do("press Talk", "wait 2", "press Talk", "wait 2"));
    }

    [Fact]
    public void TheWheelLeavesOutGoodbyeAfterThePlayersGoodbyeButKeepsRepliesInTheirSlots()
    {
        ToQuestion();
        // The player's goodbye is made the active line, as an interruption, before the wheel
        // opens; this is what makes the wheel leave the goodbye out.
        H("Player").activeLine = Scenes.Say("Sorry, got to run!", "Interruption");
        string wheel = Do("aim 0 -1", "hold Talk 0.5");
        Assert.DoesNotContain("[Say Goodbye]", wheel);
        Assert.Contains("Thought\": I love it here!", wheel);
        var entries = Host.Find("Radial Response").transform.Cast<Transform>().ToList();
        // Three slots remain with the first one inactive, so leaving out the goodbye does not
        // shift the replies into other slots.
        Assert.Equal(3, entries.Count);
        Assert.False(entries[0].gameObject.activeSelf);
        Assert.True(entries[1].GetComponent<Animator>().GetBool("Highlighted"));  // bottom: the first reply
        Assert.Equal("I love it here!", entries[1].GetComponent<RadialMenuEntry>().thoughtText.text);
        Assert.Contains("Me too!", Do("press Talk", "wait 2", "press Talk", "wait 2"));
        Assert.DoesNotContain("[exception]", Output.ToString());
    }

    [Theory]
    [InlineData(Relation.relationshipTiers.Stranger, Relation.relationshipTiers.Friend, false)]
    [InlineData(Relation.relationshipTiers.Introduced, Relation.relationshipTiers.Stranger, true)]
    public void CloversNameShowsOnlyOncePastStrangerWithThePlayer(Relation.relationshipTiers withPlayer, Relation.relationshipTiers withJuniper, bool shown)
    {
        Start("Main");
        Do("wait 0.2");
        // Only the Clover–Player tier decides whether her name shows; the Clover–Juniper tier is
        // set to show that it does not count.
        SetTier("Clover", "Player", withPlayer);
        SetTier("Clover", "Juniper", withJuniper);
        string talk = ToQuestion(started: true);
        Assert.Equal(shown, talk.Contains(CloverWindow + "Name Tag/Name\": Clover"));
        Assert.Contains(PlayerText + (shown ? "Hi there, Clover!" : "Hi there, friend!"), talk);
    }

    [Fact]
    public void SkipPlayerResponsesSkipsOnlyThePlayersLines()
    {
        Start("Main");
        Do("press Pause", "click Main Panel/Settings", "click Skip Player Responses", "press Pause");
        // The settings toggle is stored in PlayerPrefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Skip Player Responses"));
        ToQuestion(started: true);
        string answer = Do("aim 0 -1", "hold Talk 0.5", "press Talk", "wait 2");
        // The chosen reply is not shown as the player's line, and Clover answers right away.
        Assert.DoesNotContain(PlayerText + "I love it here!", answer);
        Assert.Contains("Me too! We'll get along fine.", answer);
        Assert.DoesNotContain("See you", Do("wait 3"));  // Clover's own lines still wait for a tap
        Assert.Contains("See you", Do("press Talk", "wait 3"));
    }

    [Fact]
    public void SavedRelationshipsLoadBackForBothCharacters()
    {
        Start("Main");
        Do("wait 0.2");
        // The UIDs are taken before saving, so the records can be matched after the scene starts
        // again.
        string clover = H("Clover").identity.UID, juniper = H("Juniper").identity.UID, player = H("Player").identity.UID;
        var list = Find<RelationshipList>("Relationship Manager");
        // Each pair has one record, filed from the character's side.
        list.relationList = new List<RelationData>
        {
            new RelationData { thisChar = clover, otherChar = player, relationshipTier = RelationData.relationshipTiers.Friend, relationshipMeter = 3, meterTarget = 50 },
            new RelationData { thisChar = juniper, otherChar = player, relationshipTier = RelationData.relationshipTiers.Introduced, relationshipMeter = 1, meterTarget = 10 },
        };
        list.SaveList();

        Start("Main");
        Do("wait 0.2");
        Assert.Equal(player, H("Player").identity.UID);
        foreach (var (npc, tier) in new[] { ("Clover", Relation.relationshipTiers.Friend), ("Juniper", Relation.relationshipTiers.Introduced) })
        {
            Assert.Equal(tier, Rel(npc, "Player").relationshipTier);
            Assert.Equal(tier, Rel("Player", npc).relationshipTier);
            // Each record filed from the NPC's side must also fill the player's side, with
            // character set to that NPC's UID.
            Assert.Equal(npc == "Clover" ? clover : juniper, Rel("Player", npc).character);
        }
    }

    [Fact]
    public void AnIdleReaderStopsReadingWhileSheTalksAndReadsOnAfter()
    {
        Start("Main");
        Find<QuestLog>("Bramble").GiveQuest(Scenes.LanternQuest, Find<QuestLog>("Player"));
        Start("Main");  // with a quest saved, idle Juniper goes to her bench and reads
        var juniper = Find<Animator>("Juniper/Animator Container");
        Assert.True(juniper.GetBool("Is Sitting") && juniper.GetBool("Is Reading"));
        Find<Transform>("Player").position = new Vector3(-3, -2);
        Do("wait 0.3", "press Talk", "wait 2", "press Talk", "wait 2");
        // Talking to her stops the reading but keeps her seated.
        Assert.False(juniper.GetBool("Is Reading"));
        Assert.True(juniper.GetBool("Is Sitting"));
        // Aiming up picks the goodbye, which ends the talk after one more tap.
        Assert.Contains("Sorry, got to run!", Do("press Talk", "wait 3", "aim 0 1", "hold Talk 0.5", "press Talk", "wait 2"));
        Do("press Talk", "wait 2");
        Assert.Null(H("Juniper").chatPartner);
        // Once her chat partner is null, she reads again.
        Assert.True(juniper.GetBool("Is Reading"));

        // A pony with nothing in her mouth reads all the same.
        Find<ActivityHandler>("Clover").ToggleActivity(new Activity { activity = Activity.activities.reading }, true);
        Assert.True(Find<Animator>("Clover/Animator Container").GetBool("Is Reading"));
    }
}
