/*
 * Plays the block-sliding game scene by dragging blocks with GameTest commands, then checks where
 * the blocks end up, the sounds logged, the saved level and the step-count achievements. Offsets
 * are given in tiles and turned into absolute drag targets. A level is chosen before the scene
 * starts by saving it in PlayerPrefs, along with a running step total kept as an achievement
 * value.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameBLKTests : GameTest
{
    /// <summary>
    /// Width of one grid cell in world units; Move multiplies its tile offsets by it.
    /// </summary>
    const float Tile = 122f;

    /// <summary>Drags a vehicle by whole tiles (slowly, so it is no swipe).</summary>
    void Move(int block, float dx, float dy)
    {
        var p = HostCommands.Point("Block_0" + block);
        // The target is the block's current point plus the offset; the invariant culture writes
        // 0.4 tiles as 48.8 rather than 48,8, so the only comma left separates x from y.
        Do(string.Format(CultureInfo.InvariantCulture, "drag Block_0{0} {1},{2} 1", block, p.x + dx * Tile, p.y + dy * Tile));
    }

    Vector3 Pos(int block) { return GameObject.Find("Block_0" + block).transform.position; }
    static int Value(Achievement a) { return AchievementHelper.GetAchievementValue(a); }

    void StartAtLevel(int level, int totalSteps = 0)
    {
        PlayerPrefs.SetInt("blk.current.level", level);
        // A running total carried from level to level, not the steps of one level.
        AchievementHelper.SetAchievementValue(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS, totalSteps);
        Start("06_Game_BLK");
    }

    [Fact]
    public void LevelZeroIsSolvedByDraggingThePlayerOutAndCancelReturnsToTheStage()
    {
        Start("06_Game_BLK");
        var game = Find<BLK_Game>();
        // On level 0 only the fourth exit marker, at index 3, is shown.
        Assert.Equal(new[] { false, false, false, true, false }, game.spritesExit.Select(s => s.enabled));
        Assert.Equal(3, game.transform.Cast<Transform>().Count());

        // A single drag moves the player out, and that one move is the first step in the total.
        Do("drag Block_00 -72,-700 1");
        Assert.Contains("[sound] CarMotor", log.ToString());
        Assert.Contains("[sound] GameWin", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("blk.current.level", 0));
        Assert.Equal(1, Value(Achievement.BLK_25_TIMES_LEVEL_COMPLETE));
        Assert.Equal(1, Value(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS));

        Do("tap btnNegative", "wait 2");
        Assert.EndsWith("[scene] 06_Scene_Destination", log.ToString().Trim());
        NoExceptions();
    }

    [Fact]
    public void OnLevelOneVehiclesMoveOnlyAlongTheirAxisUntilBlockedAndOnlyTileChangesCount()
    {
        StartAtLevel(1);
        var player = Pos(0);
        // The player's way is blocked, so it stays put and no step is counted.
        Move(0, 0, -3);
        Assert.Equal(player, Pos(0));
        var block = Pos(3);
        // A diagonal drag of 1 and 2 tiles moves the block one tile along x only.
        Move(3, 1, 2);
        Assert.Equal(block + new Vector3(Tile, 0), Pos(3));
        // A drag of 0.4 tile leaves the block on the same tile.
        Move(3, 0.4f, 0);
        Assert.Equal(block + new Vector3(Tile, 0), Pos(3));

        Move(3, -3, 0);
        Move(4, 2, 0);
        Move(0, 0, -5);
        Assert.Contains("[sound] GameWin", log.ToString());
        // Four steps: the one-tile move and the three moves after it; the blocked drag and the
        // 0.4-tile drag count none.
        Assert.Equal(4, Value(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS));
        Assert.Equal(2, PlayerPrefs.GetInt("blk.current.level", 0));

        Do("tap btnPositive", "wait 0.5");
        Assert.Equal(7, Find<BLK_Game>().transform.Cast<Transform>().Count(t => t.name.StartsWith("Block_")));
        Do("tap btnPrevious", "wait 2");
        Assert.EndsWith("[scene] 06_Scene_Destination", log.ToString().Trim());
        NoExceptions();
    }

    [Theory]
    [InlineData(39, true)]
    [InlineData(40, false)]
    public void AllLevelsUnderFiftyStepsCountsTheSavedRunningTotal(int before, bool achieved)
    {
        // Level 4 is solved in ten steps, so 39 ends at 49 and earns the achievement while 40 ends
        // at 50 and does not: the total must stay below 50.
        StartAtLevel(4, before);
        // Ten moves solve the last level.
        Move(1, 0, -2); Move(3, 2, 0); Move(0, 0, -1); Move(6, -3, 0); Move(0, 0, 1);
        Move(3, -2, 0); Move(1, 0, 3); Move(3, 2, 0); Move(4, 2, 0); Move(0, 0, -5);
        // The stickers save their achievements on reaching the journal button.
        Do("wait 10");

        Assert.Equal(before + 10, Value(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS));
        Assert.True(AchievementHelper.GetAchievement(Achievement.BLK_ALL_LEVEL));
        Assert.Equal(achieved, AchievementHelper.GetAchievement(Achievement.BLK_ALL_LEVEL_UNDER_50_STEPS));
        // Once the last level is won, the saved level is 0 again.
        Assert.Equal(0, PlayerPrefs.GetInt("blk.current.level", -1));
        NoExceptions();
    }

    [Fact]
    public void TenSecondsWithoutInputShowTheArrowAndTheBlinkingHintAtTheExit()
    {
        Start("06_Game_BLK");
        var arrow = Find<BLK_HintArrow>().GetComponentInChildren<SpriteRenderer>();
        // The hint arrow lines up with the one exit marker shown.
        Assert.Equal(Find<BLK_Game>().spritesExit[3].transform.position.x, arrow.transform.position.x);
        while (GameObject.Find("ActionIndicator_00") == null && Time.time < 12) Player.Step();
        Assert.InRange(Time.time, 10f, 11.5f);
        Assert.True(arrow.enabled);

        // Four seconds later the arrow and the indicator are both gone.
        Do("wait 4");
        Assert.False(arrow.enabled);
        Assert.Null(GameObject.Find("ActionIndicator_00"));
        NoExceptions();
    }
}
