/*
 * Checks the start-up state and scene navigation in process, and runs the separate Host program as
 * a child process to check that it takes its screen size and prefs path from environment variables
 * and prints object positions. Go pairs each GameManager navigation call with a 1.5 s run, so the
 * assertions see the target scene after the loading scene has passed.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsIntoHomeWithSoundOn()
    {
        Start();
        Assert.Equal("00_Home", Application.loadedLevelName);
        Assert.True(GameManager.instance.isHome);
        Assert.True(GameManager.instance.soundEnabled);
        Assert.False(GameManager.instance.hasPreviousScene);
        Assert.True(GameManager.instance.hasNextScene);
        NoExceptions();
    }

    [Fact]
    public void TheHostTakesTheScreenSizeFromItsSettingAndShowsPositions()
    {
        // The commands go into a temporary file passed to the host as its only argument; the file
        // is deleted after the host exits.
        string commands = Path.GetTempFileName();
        File.WriteAllLines(commands, new[] { "drag 0,-100 600,-100", "show", "quit" });
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.ArgumentList.Add(commands);
        start.Environment["UNITY_SCREEN"] = "1280x1024";
        // The host is pointed at the test's own prefs file, so it starts from the same stored
        // settings.
        start.Environment["UNITY_PREFS"] = PlayerPrefs.FilePath;
        using var host = Process.Start(start);
        // Output is read to the end before waiting for exit, so a full output pipe cannot stall
        // the child while the parent waits.
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        File.Delete(commands);
        // Narrower than 4:3, the home camera pans, clamped to its limit of 43.75.
        Assert.Contains("Main Camera  @-44,0", output);
        Assert.Contains("Airport_body  [Airport_body]  @-450,-100", output);
    }

    /// <summary>Loads a scene through GameManager and waits for the loading scene to pass.</summary>
    static void Go(System.Action navigate)
    {
        navigate();
        Player.Run(1.5f);
    }

    [Fact]
    public void SceneNameRulesWalkTheStoryAndTheGames()
    {
        // Starting at security: departure has no previous story scene, the game launched from
        // departure has a previous scene but no next one, and going back from a game or from the
        // journal returns to departure.
        Start("02_Scene_Security");
        var gm = GameManager.instance;
        Assert.True(gm.hasPreviousScene);
        Go(gm.PreviousScene);
        Assert.Equal("01_Scene_Departure", Application.loadedLevelName);
        Assert.False(gm.hasPreviousScene);
        Go(gm.StarGameScene);
        Assert.Equal("01_Game_PYB", Application.loadedLevelName);
        Assert.True(gm.isGameScene && gm.hasPreviousScene && !gm.hasNextScene);
        Go(gm.PreviousScene);
        Assert.Equal("01_Scene_Departure", Application.loadedLevelName);
        Go(gm.Journal);
        Assert.Equal("07_Journal", Application.loadedLevelName);
        Assert.False(gm.hasNextScene);
        Go(gm.PreviousScene);
        Assert.Equal("01_Scene_Departure", Application.loadedLevelName);
        // Scene 6 reports no next scene, just like the journal.
        Go(() => gm.LoadScene(6));
        Assert.False(gm.hasNextScene);
        Go(gm.Home);
        Assert.True(gm.isHome);
    }
}
