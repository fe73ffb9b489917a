/*
 * Drives the machine-building game with host commands and checks what the run leaves behind: the
 * log, the saved preferences and the achievement counters. Part looks a component up by object
 * name, and Place drags that part to its own posTarget plus an offset. Each test starts the scene
 * afresh. The drops are checked first, then the switch that starts the chain. The removal test
 * reloads preferences mid-test, so its counter has to come from the saved file.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class GameMACTests : GameTest
{
    /// <summary>
    /// The object is looked up by name on each call, so a part read after a drag gives its current
    /// transform and scale.
    /// </summary>
    static MAC_Component Part(string name) { return GameObject.Find(name).GetComponent<MAC_Component>(); }

    /// <summary>Drags a part slowly (no swipe) to its target plus an offset.</summary>
    void Place(string name, float dx = 0, float dy = 0)
    {
        // With no offsets the drop lands exactly on the target. With dx=100, dy=50 and a target at
        // (x, y), it lands at (x+100, y+50).
        Vector3 p = Part(name).posTarget + new Vector3(dx, dy);
        // The invariant culture keeps a decimal comma out of the comma-separated x,y argument. The
        // trailing 2 is the drag time.
        Do("drag " + name + " " + p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture) + " 2");
    }

    [Fact]
    public void MachineBuiltByDragsRunsToSuccess()
    {
        Start("03_Game_MAC");
        var game = Find<MAC_Game>();
        // Start positions are pinned before any drag. LuggageStrap_00 is never moved and is the
        // end of the chain checked later.
        Assert.Equal(new Vector3(175, 350), Part("LuggageStrap_00").transform.position);
        Assert.Equal(new Vector3(-330, 175), Part("Candle_01").transform.position);
        // A part waiting in the panel is drawn at SCALE_SMALL.
        Assert.Equal(MAC_Component.SCALE_SMALL, Part("Candle_01").transform.localScale.x);
        // The candle and the steam engine are dropped off target by an offset. The loop below
        // still expects all three at their exact targets, so drops this close are snapped on.
        Place("Candle_01", 100, 50);
        Place("SteamEngine_02", -80, 0);
        Place("ElasticBand_03");
        foreach (var n in new[] { "Candle_01", "SteamEngine_02", "ElasticBand_03" })
            Assert.Equal(Part(n).posTarget, Part(n).transform.position);
        // Each of the three placements logs one GameNegative sound. Splitting the log and
        // subtracting one counts the occurrences.
        Assert.Equal(3, log.ToString().Split("[sound] GameNegative").Length - 1);

        // After 3 s the chain has reached the strap, but the machine is not yet complete, and
        // input stays off while it runs.
        Do("tap Switch", "wait 3");
        Assert.True(game.isActive);
        Assert.False(InputManager.instance.isInputEnabled);
        Assert.Contains("OnActivationSuccessful: ElasticBand_03 --> LuggageStrap_00", log.ToString());
        Assert.DoesNotContain("OnMachineComplete", log.ToString());
        // Five more seconds let the run finish: the win sound, the game inactive, input back,
        // level 1 saved and the machine counter at 1.
        Do("wait 5");
        Assert.Contains("OnMachineComplete", log.ToString());
        Assert.Contains("[sound] GameWin", log.ToString());
        Assert.False(game.isActive);
        Assert.True(InputManager.instance.isInputEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("mac.current.level", 0));
        Assert.Equal(1, AchievementHelper.GetAchievementValue(Achievement.MAC_25_MACHINES));

        Do("tap btnNegative", "wait 2");
        Assert.Equal("03_Scene_Gate", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void BrokenChainLosesAndSwitchesOff()
    {
        Start("03_Game_MAC");
        // The elastic band is left out, so activation stops at the engine's link to it.
        Place("Candle_01");
        Place("SteamEngine_02");
        // At 2.5 s the failure is logged but the game is still active. The lose sound and the
        // return of input come in the next 3 s, and the saved level stays 0.
        Do("tap Switch", "wait 2.5");
        Assert.Contains("OnActivationFailed: SteamEngine_02 --> ElasticBand_03", log.ToString());
        Assert.True(Find<MAC_Game>().isActive);
        Do("wait 3");
        Assert.Contains("[sound] GameLose", log.ToString());
        Assert.False(Find<MAC_Game>().isActive);
        Assert.True(InputManager.instance.isInputEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("mac.current.level", 0));

        Do("tap btnPrevious", "wait 2");
        Assert.Equal("03_Scene_Gate", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void PartDroppedOffTargetReturnsToPanelAtItsPanelRotation()
    {
        // Level 4 is preset so the scene holds the weight part, whose rotation on the board is 100
        // degrees about z.
        PlayerPrefs.SetInt("mac.current.level", 4);
        Start("03_Game_MAC");
        var weight = Part("Weight_06");
        Assert.Equal(Quaternion.Euler(0, 0, 100), weight.rotation);
        // A drop 160 above the target is too far to snap. The part goes back to the panel at
        // (-400, -180), small, with identity local rotation instead of its board rotation.
        Place("Weight_06", 0, 160);
        Assert.Equal(new Vector3(-400, -180), weight.transform.position);
        Assert.Equal(MAC_Component.SCALE_SMALL, weight.transform.localScale.x);
        Assert.Equal(Quaternion.identity, weight.transform.localRotation);
        Assert.Contains("[sound] GamePositive", log.ToString());
        // A part that never sat on the board adds nothing to the removal counter.
        Assert.Equal(0, AchievementHelper.GetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS));
        NoExceptions();
    }

    [Fact]
    public void OverlappingPlacedPartsCanBothBeTakenBack()
    {
        // Level 1 holds the balloon and the cheese, whose placed positions overlap.
        PlayerPrefs.SetInt("mac.current.level", 1);
        Start("03_Game_MAC");
        Place("Balloon_00");
        Place("Cheese_01");
        // The placed balloon and cheese overlap: a drag at the cheese takes one back to the panel, the next the other.
        Do("drag Cheese_01 0,0 2", "drag Cheese_01 0,0 2");
        // Both parts at SCALE_SMALL means both are back in the panel.
        foreach (var n in new[] { "Balloon_00", "Cheese_01" })
            Assert.Equal(MAC_Component.SCALE_SMALL, Part(n).transform.localScale.x);
        NoExceptions();
    }

    [Fact]
    public void RemovalCountContinuesAfterReload()
    {
        // The counter starts at 48, so two removals reach 50.
        AchievementHelper.SetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS, 48);
        Start("03_Game_MAC");
        Place("Candle_01");
        // Dragging a placed part away to 0,0 takes it back and counts one removal, so 48 becomes
        // 49.
        Do("drag Candle_01 0,0 2");
        Assert.Equal(49, AchievementHelper.GetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS));

        // Resetting the player, rereading preferences from the file and re-registering scenes acts
        // as a new session, so 49 must come from disk.
        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start("03_Game_MAC");
        Place("Candle_01");
        // The second removal makes 50 and unlocks the achievement.
        Do("drag Candle_01 0,0 2", "wait 3");
        Assert.Equal(50, AchievementHelper.GetAchievementValue(Achievement.MAC_REMOVE_50_COMPONENTS));
        Assert.True(AchievementHelper.GetAchievement(Achievement.MAC_REMOVE_50_COMPONENTS));
        NoExceptions();
    }
}
