using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts the player afresh with no saved state, as a first start of the game, and goes through
/// the host's scene setups and commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Player.Out = log;
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "airport-prefs-" + Environment.ProcessId + ".txt");
        PlayerPrefs.DeleteAll();
        Player.Reset();
        Scenes.RegisterAll();
    }

    public void Dispose() { Player.Out = Console.Out; }

    /// <summary>Loads a scene as the player's first one and runs its start-up.</summary>
    protected void Start(string scene = "00_Home", float seconds = 1f)
    {
        Player.Load(scene);
        Player.Run(seconds);
    }

    /// <summary>Runs host commands (tap, drag, back, wait, ...).</summary>
    protected void Do(params string[] commands)
    {
        foreach (var c in commands) HostCommands.Execute(c);
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected void NoExceptions() { Assert.True(Player.Exceptions.Count == 0, log.ToString()); }
}
