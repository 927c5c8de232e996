// The engine stand-in is one global world, so tests run one at a time, each on a fresh world and save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected Host Host;

    protected GameTest()
    {
        Application.persistentDataPath = SaveFolder;
        UnityEngine.Random.InitState(1);
    }

    /// <summary>Starts the game in the main scene (or the one named; null: the first, as the player does).</summary>
    protected Host Start(string scene = "Main")
    {
        Host = new Host(Output);
        Host.Start(scene);
        return Host;
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        var sb = Output.GetStringBuilder();
        int from = sb.Length;
        foreach (var c in commands) Host.Execute(c);
        return sb.ToString(from, sb.Length - from);
    }

    protected static T Find<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

    /// <summary>The player's character, whatever name its saved record gave it.</summary>
    protected static Identity Player() => Array.Find(UnityEngine.Object.FindObjectsOfType<Identity>(), i => i.playerStatus == Identity.PlayerStatuses.ActivePlayer);

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
