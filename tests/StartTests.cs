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

    /// <summary>Loads a scene through GameManager and waits for the loading scene to pass.</summary>
    static void Go(System.Action navigate)
    {
        navigate();
        Player.Run(1.5f);
    }

    [Fact]
    public void SceneNameRulesWalkTheStoryAndTheGames()
    {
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
        Go(() => gm.LoadScene(6));
        Assert.False(gm.hasNextScene);
        Go(gm.Home);
        Assert.True(gm.isHome);
    }
}
