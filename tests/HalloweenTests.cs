using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HalloweenTests : GameTest
{
    const string RecordKey = "PleaseDon'tModifyThisThanksYou";
    static HalloweenPonySpawner Spawner => Find<HalloweenPonySpawner>("Pony Spawner");
    static List<HalloweenFearBrain> Ponies => Find<ClearPonies>("Ponies").GetComponentsInChildren<HalloweenFearBrain>().ToList();
    static Transform Player => Host.Find("Player").transform;
    static string Candy => Find<TMPro.TMP_Text>("HUD/Candy").text;

    /// <summary>Walks the player up to the pony, as a player would, and spooks.</summary>
    string Scare(HalloweenFearBrain pony)
    {
        for (int i = 0; i < 80 && Vector2.Distance(Player.position, pony.transform.position) > 0.8f; i++)
        {
            Vector2 d = ((Vector2)(pony.transform.position - Player.position)).normalized;
            Do($"move {d.x:F2} {d.y:F2} 0.1");
        }
        return Do("press Jump", "wait 1");
    }

    [Fact]
    public void ARoundPaysCandyForScaresThenClearsThePoniesAndKeepsTheBest()
    {
        Start();
        string shown = Do("scene Halloween", "wait 4");
        Assert.Contains("== scene: Halloween ==", shown);
        Assert.Contains("\"UI/Disabled on Pause/Count In/Seconds\": 3", shown);
        Assert.Contains("hidden: UI/Disabled on Pause/Count In/Seconds", shown);
        Assert.Single(Ponies); // the count-in brings the first pony

        shown = Scare(Ponies[0]);
        Assert.Contains("shown: UI/HUD", shown);
        Assert.Contains("\"UI/HUD/Candy\": 5", shown);
        Do("wait 6");
        Assert.Equal(2, Ponies.Count); // two more came at 3 s and 5 s
        shown = Scare(Ponies[0]);
        Assert.Contains("\"UI/HUD/Candy\": 10", shown);

        // A spook with no pony in reach gives nothing.
        Player.position = Vector3.zero;
        Assert.True(Ponies.All(p => Vector2.Distance(p.transform.position, Player.position) > 3));
        Do("press Jump", "wait 1");
        Assert.Equal("10", Candy);

        shown = Do("wait 58");
        Assert.Contains("shown: UI/Disabled on Pause/Poster", shown);
        Assert.Contains("\"UI/Disabled on Pause/Poster/Best\": 10", shown);
        Assert.Empty(Ponies);
        Assert.Equal(0, Spawner.poniesInScene);
        Do("wait 8");
        Assert.False(Host.Find("HUD").activeSelf);
        Assert.Single(Ponies); // the pony that starts the next round

        // The best is on disk: a restart shows it on the poster.
        Application.persistentDataPath = SaveFolder;
        Engine.Reset();
        Start("Halloween");
        Assert.Equal("10", Find<TMPro.TMP_Text>("Poster/Best").text);
    }

    [Fact]
    public void ARoundPausedToItsEndStillEndsWithThePosterAndTheBest()
    {
        Start("Halloween");
        Do("wait 4");
        Scare(Ponies[0]);
        Do("press Pause", "wait 67", "press Pause"); // the timer starts 7 s after the first scare
        Assert.DoesNotContain("[exception]", Output.ToString());
        Assert.True(Host.Find("Poster").activeInHierarchy);
        Assert.Equal(5, PlayerPrefs.GetInt(RecordKey));
        Do("wait 8");
        Assert.Single(Ponies);
    }

    [Fact]
    public void TheSugarRushDoublesThePayWhenFullAndDrainsAwayInTheRound()
    {
        Start("Halloween");
        var s = Spawner;
        var rush = Find<UnityEngine.UI.Slider>("HUD/Sugar Rush");
        for (int i = 0; i < 9; i++) s.AdjustCandy(5);
        Assert.Equal(45, s.totalCandy);
        Assert.Equal(0.9f, rush.value, 3);
        s.AdjustCandy(5); // the bar fills on this scare: it pays double at once
        Assert.Equal(55, s.totalCandy);
        Assert.Equal(1f, rush.value);
        Assert.Equal("x2 Reveal", Find<Animator>("HUD").currentState);
        Assert.Equal(40, Find<Movement>("Player").speed);
        s.AdjustCandy(5);
        Assert.Equal(65, s.totalCandy);

        // Before the timer starts nothing drains; in the round 0.001 a step: x2 lasts 125 steps, then the bar drops to about half.
        Do("wait 6.9");
        Assert.Equal(1f, rush.value);
        Do("wait 2");
        Assert.Equal(1f, rush.value);
        Do("wait 1");
        Assert.Equal("x2 Hide", Find<Animator>("HUD").currentState);
        Assert.InRange(rush.value, 0.4f, 0.55f);
        s.AdjustCandy(5);
        Assert.Equal(70, s.totalCandy);
        Assert.Equal("70", Candy);
    }

    [Fact]
    public void ARoundEndsAfterSixtySecondsAndALowerRoundKeepsTheBest()
    {
        Start("Halloween");
        var s = Spawner;
        s.AdjustCandy(5);
        s.AdjustCandy(5);
        Do("wait 66.5");
        Assert.True(Host.Find("HUD").activeSelf);
        Assert.Equal("0", Find<TMPro.TMP_Text>("HUD/Timer").text);
        Do("wait 1");
        Assert.True(Host.Find("Poster").activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt(RecordKey));
        s.AdjustCandy(5); // after the end candy is not counted
        Assert.Equal(10, s.totalCandy);

        Do("wait 7");
        s.AdjustCandy(5); // the next round starts from nothing
        Assert.Equal("5", Candy);
        Do("wait 68");
        Assert.Equal(10, PlayerPrefs.GetInt(RecordKey));
        Assert.Equal("10", Find<TMPro.TMP_Text>("Poster/Best").text);
    }

    [Fact]
    public void PoniesWalkTheCornersFromTheirQuadrantAndLoop()
    {
        Start("Halloween");
        Do("wait 4");
        var corners = Host.Find("Nav Mesh").GetComponentsInChildren<Transform>().Skip(1).ToList();
        var pony = Ponies[0].transform.parent;
        var route = pony.GetComponent<StagePerformance>().stageDirections.Select(d => d.targetMovePos.name).ToList();
        // The route starts at the corner of the quadrant the pony wakes in.
        var nearest = corners.OrderBy(c => Vector2.Distance(c.position, pony.position)).First();
        Assert.Equal(nearest.name, route[0]);
        Assert.Equal(4, route.Distinct().Count());

        var visits = new List<string>();
        for (int i = 0; i < 60 * 60 && visits.Count < route.Count + 2; i++)
        {
            Engine.Frame();
            var at = corners.FirstOrDefault(c => Vector2.Distance(c.position, pony.position) < 0.35f);
            if (at != null && (visits.Count == 0 || visits[^1] != at.name)) visits.Add(at.name);
        }
        Assert.Equal(route.Concat(route.Take(2)), visits);
    }

    [Fact]
    public void AFrightenedPonyPaysOnceAndAClearedPonyVanishesWithoutPayAndDiesOnce()
    {
        Start("Halloween");
        Do("wait 4");
        Spawner.SpawnPony();
        Do("wait 0.1");
        var (scared, calm) = (Ponies[0], Ponies[1]);
        calm.transform.parent.position = -scared.transform.position; // out of reach
        Player.position = scared.transform.position;
        Do("press Jump");
        Assert.True(scared.eyeEmote.GetComponent<Animator>().GetBool("Terrified"));
        Assert.Equal(0, scared.movement.speed);
        Assert.NotNull(scared.transform.Find("Exclaim(Clone)"));
        Assert.False(calm.eyeEmote.GetComponent<Animator>().GetBool("Terrified"));

        // Cleared with its puff still due (as at the round's end): it vanishes unpaid, and each pony dies once.
        Do("wait 0.4");
        Find<ClearPonies>("Ponies").ClearAll();
        Do("wait 1");
        Assert.Empty(Ponies);
        Assert.False(calm);
        Assert.Equal(0, Spawner.poniesInScene);
        Assert.Equal(0, Spawner.totalCandy);

        // Cleared just after its puff paid: it dies once too.
        Spawner.SpawnPony();
        Do("wait 0.1");
        Player.position = Ponies[0].transform.position;
        Do("press Jump", "wait 0.7");
        Assert.Equal("5", Candy);
        Find<ClearPonies>("Ponies").ClearAll();
        Do("wait 1");
        Assert.Empty(Ponies);
        Assert.Equal(0, Spawner.poniesInScene);
        Assert.Equal("5", Candy);
    }
}
