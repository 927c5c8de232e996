/*
 * Tests the lantern quest both through play (walking, talking with Bramble, using the lantern and
 * lamp post pages) and through direct calls to QuestLog and QFlagManager. It then checks goal
 * statuses, which list of a log holds the quest, each flag's quester and where the NPCs stand. A
 * second Start within a test reloads the scene, so the checks after it cover what was saved and
 * read back. Taken searches a log's in-progress and completed lists together, and Single makes it
 * fail if the quest is missing or held twice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    const string Quest = Scenes.LanternQuest;
    static QuestLog Log(string who) => Find<QuestLog>(who);
    static GameObject Lantern => Host.Find("Old Shed/Lantern");
    static GameObject Post => Host.Find("Path/Lamp Post");
    static Quest Taken(string who) => Log(who).inProgress.Concat(Log(who).completed).Single(q => q.questName == Quest);
    static QuestGoal.GoalStatuses[] Goals(Quest q) => q.primaryGoals.Select(g => g.goalStatus).ToArray();
    /// <summary>
    /// Fires a spot's flag as though the named character used it, without walking there.
    /// </summary>
    static void Interact(GameObject spot, string who) => QFlagManager.TriggerFlag(spot, Host.Find(who).transform);
    static string UID(string who) => Find<Identity>(who).UID;

    // A whole conversation with Bramble: the player's greeting, her greeting and lines, and the closing tap.
    string Conversation(int lines)
    {
        // lines counts Bramble's lines after the greetings. The waits let each line finish, and
        // the combined output of every step is returned.
        string said = Do("wait 0.5", "press Talk", "wait 2");
        for (int i = 0; i < lines; i++) said += Do("press Talk", "wait 12");
        return said + Do("press Talk", "wait 1");
    }

    /// <summary>
    /// Opens the spot's page with Interact and then clicks its Done button.
    /// </summary>
    string Use(string spot) => Do("press Interact", "wait 0.5", $"click UI/Disabled on Pause/{spot}/Page/Done");

    [Fact]
    public void TakeTheQuestWorkThroughItHandItInAndFindItKept()
    {
        Start();
        Do("move 0 1 1.2");
        // Accepting the quest saves the quest list and activates only the first goal.
        string offer = Conversation(3);
        Assert.Contains("Could you find it and hang it on the lamp post?", offer);
        Assert.Contains("saved: Default Realm/Quest List.pon", offer);
        Assert.True(Lantern.activeSelf);
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Active, QuestGoal.GoalStatuses.Inactive }, Goals(Taken("Player")));

        // Using the lantern completes the first goal and activates the second.
        Do("move -1 0 1.35", "move 0 1 0.4");
        Assert.Contains("shown: UI/Disabled on Pause/Lantern/Page", Use("Lantern"));
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Complete, QuestGoal.GoalStatuses.Active }, Goals(Taken("Player")));
        Do("move 1 0 1");
        Assert.Contains("You found it! Now hang it on the lamp post to the east.", Conversation(2));

        Do("move 0 -1 0.4", "move 1 0 1.6", "move 0 1 0.4");
        Use("Lamp Post");
        Assert.Contains(Taken("Player"), Log("Player").completed);
        Do("move -1 0 0.9");
        string finale = Conversation(3);
        Assert.Contains("The path is lit again! Thank you, friend.", finale);
        // The finale's output carries the same warning that GiveQuest gives for an unknown quest
        // name.
        Assert.Contains("[warning] Quest 'The Bell Tower' not found in Bramble's log.", finale);
        Assert.Equal(global::Quest.questStatuses.discussed, Taken("Player").questStatus);

        // After the reload, the quest must be back as completed and discussed for both the player
        // and Bramble.
        Start();
        var kept = Taken("Player");
        Assert.Contains(kept, Log("Player").completed);
        Assert.Equal(global::Quest.questStatuses.discussed, kept.questStatus);
        Assert.Contains(Taken("Bramble"), Log("Bramble").completed);
        // Her quest done, Bramble is idle again: she lies in her meadow.
        Assert.Equal(new Vector3(-1, 7.5f), Host.Find("Bramble").transform.position);
        Assert.DoesNotContain("[exception]", Output.ToString());
    }

    [Fact]
    public void GoalsCompleteInOrderForTheirQuesterAndTheQuestWhenAllAreDone()
    {
        Start();
        Log("Bramble").GiveQuest(Quest, Log("Player"));
        var quest = Taken("Player");
        // The post has no flag until the first goal is done; afterwards it carries a flag bound to
        // the player's UID.
        Assert.Null(Post.GetComponent<QuestFlag>());
        // Using the post too early changes nothing: goals complete only in order.
        Interact(Post, "Player");
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Active, QuestGoal.GoalStatuses.Inactive }, Goals(quest));

        // Clover using the lantern does not count, because only the quester's own interaction
        // completes the goal.
        Interact(Lantern, "Clover");
        Assert.Equal(QuestGoal.GoalStatuses.Active, quest.primaryGoals[0].goalStatus);
        Interact(Lantern, "Player");
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Complete, QuestGoal.GoalStatuses.Active }, Goals(quest));
        // The quest is not complete while a primary goal is still active.
        Assert.False(quest.CheckQuestCompletion());
        Assert.Contains(quest, Log("Player").inProgress);
        Assert.Equal(UID("Player"), Post.GetComponent<QuestFlag>().quester);

        Interact(Post, "Player");
        Assert.True(quest.CheckQuestCompletion());
        Assert.Equal(global::Quest.questStatuses.completed, quest.questStatus);
        Assert.Contains(quest, Log("Player").completed);
        Assert.DoesNotContain(quest, Log("Player").inProgress);
    }

    [Fact]
    public void AQuestIsGivenOnceAndAnUnknownNameOnlyWarns()
    {
        Start();
        Log("Bramble").GiveQuest(Quest, Log("Player"));
        // Giving the same quest twice leaves a single copy.
        Log("Bramble").GiveQuest(Quest, Log("Player"));
        Assert.Single(Log("Player").inProgress);

        Do("wait 0.1");
        // Output is read from this offset, so only text written after the call is checked; the
        // wait then gathers any output that follows.
        int from = Output.ToString().Length;
        Log("Bramble").GiveQuest("The Bell Tower", Log("Player"));
        string said = Output.ToString().Substring(from) + Do("wait 0.1");
        Assert.Contains("[warning] Quest 'The Bell Tower' not found in Bramble's log. Check your spelling.", said);
        Assert.DoesNotContain("saved:", said);
        Assert.Single(Log("Player").inProgress);
        Assert.Empty(Log("Player").completed);
        // A failed give adds nothing to the shared quest list.
        Assert.Single(Find<QuestList>("Quest List").questList);
    }

    [Fact]
    public void ThePlayersQuestComesBackWhereItWasLeft()
    {
        Start();
        Log("Bramble").GiveQuest(Quest, Log("Player"));
        Interact(Lantern, "Player");

        Start();
        Do("wait 1.5");
        var quest = Taken("Player");
        Assert.Contains(quest, Log("Player").inProgress);
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Complete, QuestGoal.GoalStatuses.Active }, Goals(quest));
        Assert.True(Lantern.activeSelf);
        Assert.Equal(UID("Player"), Post.GetComponent<QuestFlag>().quester);
        // Her quest in progress blocks Bramble's idle behaviour: she stays where she stands.
        Assert.Equal(new Vector3(0, 6), Host.Find("Bramble").transform.position);

        // A quest saved with no active goal (its last goal failed) still comes back, and the scene still starts.
        Log("Player").UpdateQuestGoal(quest, quest.primaryGoals[1], "Failed");
        Output.GetStringBuilder().Clear();
        Start();
        Assert.DoesNotContain("[exception]", Output.ToString());
        Assert.Contains(Taken("Player"), Log("Player").inProgress);
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Complete, QuestGoal.GoalStatuses.Failed }, Goals(Taken("Player")));
    }

    [Fact]
    public void AnNPCsQuestsComeBackAndItsIdleBehaviourWaitsForAllOfThem()
    {
        Start();
        // Clover has a quest of her own that does not block; it is filed before Bramble's.
        var flowers = new Quest { questName = "Flowers", primaryGoals = new List<QuestGoal> { new QuestGoal { goalName = "Pick", props = new Transform[0], objective = Post.transform } }, optionalGoals = new List<QuestGoal>() };
        Log("Clover").readyToGive.Add(flowers);
        Log("Clover").GiveQuest("Flowers", Log("Player"));
        // Bramble gives the lantern quest to Juniper, a non-player character.
        Log("Bramble").GiveQuest(Quest, Log("Juniper"));

        Start();
        var quest = Taken("Juniper");
        Assert.Contains(quest, Log("Juniper").inProgress);
        Assert.Equal(new[] { QuestGoal.GoalStatuses.Active, QuestGoal.GoalStatuses.Inactive }, Goals(quest));
        // The lantern's first QuestFlag is restored bound to Juniper's UID.
        Assert.Equal(UID("Juniper"), Lantern.GetComponents<QuestFlag>().First().quester);
        Assert.Contains(Taken("Bramble"), Log("Bramble").inProgress);
        // Bramble's quest in progress blocks her idle behaviour, though Clover's was checked first.
        Assert.Equal(new Vector3(0, 6), Host.Find("Bramble").transform.position);
        // After the restore, Juniper's own interaction still completes the first goal.
        Interact(Lantern, "Juniper");
        Assert.Equal(QuestGoal.GoalStatuses.Complete, quest.primaryGoals[0].goalStatus);
    }
}
