/*
 * Taps through the on-board, cockpit and destination story scenes and checks animator states,
 * which sprites are enabled, whether characters can be clicked, and how often each sound is
 * logged. Timed waits bracket the moments when openings close and lights fade. The night and day
 * test shows one control locking itself and two characters until the sky animation settles.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StoryOnBoardCockpitDestinationTests : GameTest
{
    static GameObject Go(string name) { return GameObject.Find(name); }
    static string State(string name) { return Go(name).GetComponent<Animator>().currentStateName; }
    static bool Lit(string name) { return Go(name).GetComponent<SpriteRenderer>().enabled; }
    /// <summary>
    /// GetComponentsInChildren includes the object itself, so the count covers its own renderer as
    /// well as those of its children.
    /// </summary>
    static int LitCount(string name) { return Go(name).GetComponentsInChildren<SpriteRenderer>().Count(s => s.enabled); }
    /// <summary>
    /// Regex.Escape is needed because log lines start with square brackets, which a raw pattern
    /// would read as a character class.
    /// </summary>
    int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

    [Fact]
    public void OnBoardCosmoAnimatesAndTheLockerOpensForItsTime()
    {
        Start("04_Scene_OnBoard");
        Do("tap Cosmo");
        Assert.Equal("Cosmo_click", State("Cosmo"));
        Assert.Contains("[sound] Cosmo", log.ToString());

        // Two quick taps open the locker once and log a single sound; within 3 s it closes again.
        Do("tap OBO_Locker", "tap OBO_Locker");
        Assert.True(Lit("OBO_Locker_open") && !Lit("OBO_Locker_close"));
        Assert.Equal(1, Count("[sound] Locker"));
        Do("wait 3");
        Assert.True(!Lit("OBO_Locker_open") && Lit("OBO_Locker_close"));
        NoExceptions();
    }

    [Fact]
    public void CockpitCharacterAnimatesAndTheSandwichGoesPieceByPieceThenTheDesk()
    {
        Start("05_Scene_Cockpit");
        Do("tap Bubbles");
        Assert.Equal("Bubbles_click", State("Bubbles"));

        // Each of the three taps hides one more sandwich piece and logs its sound, leaving only
        // piece 4; the fourth tap switches to the desk with a different sound.
        Do("tap DeskWithSandwich", "tap DeskWithSandwich", "tap DeskWithSandwich");
        Assert.Equal(new[] { false, false, false, true }, new[] { 1, 2, 3, 4 }.Select(i => Lit("DeskWithSandwich_sandwich" + i)));
        Assert.Equal(3, Count("[sound] DeskWithSandwich_01"));
        Do("tap DeskWithSandwich");
        Assert.Equal("DeskWithSandwich_desk", State("DeskWithSandwich"));
        Assert.Contains("[sound] DeskWithSandwich_02", log.ToString());
        NoExceptions();
    }

    [Fact]
    public void NightAndDaySwapBalloonAndUfoAndLockTheButtonUntilTheSkiesSettle()
    {
        Start("05_Scene_Cockpit");
        var button = Go("DaylightButtons").GetComponent<AF2DCharacter>();
        // The second tap lands while the button cannot be clicked, so only one switch happens; on
        // the way to night the balloon hides and only the UFO takes taps.
        Do("tap DaylightButtons", "tap DaylightButtons");
        Assert.Equal("DaylightButtons_DayOff_tap", State("DaylightButtons"));
        Assert.Equal("Skies_daytonight", State("Skies"));
        Assert.False(button.isClickable);
        Assert.Equal("Ballon_hidden", State("Ballon"));
        Assert.True(Go("UFO").GetComponent<AF2DCharacter>().isClickable && !Go("Ballon").GetComponent<AF2DCharacter>().isClickable);

        // After 1.5 s the night sky is idle and the button can be clicked again; the next tap
        // returns to day and swaps which of the two can be tapped.
        Do("wait 1.5");
        Assert.Equal("Skies_idlenight", State("Skies"));
        Assert.True(button.isClickable);
        Do("tap DaylightButtons", "wait 1.5");
        Assert.Equal("DaylightButtons_DayOn_idle", State("DaylightButtons"));
        Assert.Equal("Skies_idleday", State("Skies"));
        Assert.Equal("UFO_hidden", State("UFO"));
        Assert.True(Go("Ballon").GetComponent<AF2DCharacter>().isClickable && !Go("UFO").GetComponent<AF2DCharacter>().isClickable);
        NoExceptions();
    }

    [Fact]
    public void CockpitLightsChangeOnTap()
    {
        Start("05_Scene_Cockpit");
        // Each tap swaps blue for orange and logs a sound.
        Do("tap COC_CabineLights");
        Assert.True(Lit("COC_CabineLights_blue") && !Lit("COC_CabineLights_orange"));
        Do("tap COC_CabineLights");
        Assert.True(!Lit("COC_CabineLights_blue") && Lit("COC_CabineLights_orange"));
        Assert.Equal(2, Count("[sound] CabineLights"));

        // Panel lights are all off at rest, one lights up on a tap, and all are off again within 3
        // s.
        Assert.Equal(0, LitCount("COC_PanelLights"));
        Do("tap COC_PanelLights");
        Assert.Equal(1, LitCount("COC_PanelLights"));
        Assert.Contains("[sound] PanelLights", log.ToString());
        Do("wait 3");
        Assert.Equal(0, LitCount("COC_PanelLights"));

        // A tap on the row2 child lights nothing at once; row1 comes on by 0.3 s, and three
        // renderers are lit by 1 s.
        Do("tap COC_MiddleLight_row2");
        Assert.Equal(0, LitCount("COC_MiddleLight"));
        Do("wait 0.3");
        Assert.True(Lit("COC_MiddleLight_row1") && !Lit("COC_MiddleLight_row2"));
        Do("wait 0.7");
        Assert.Equal(3, LitCount("COC_MiddleLight"));
        NoExceptions();
    }

    [Fact]
    public void DestinationCharacterAndPropsDoWhatTheirScriptsSay()
    {
        Start("06_Scene_Destination");
        Do("tap Photographer");
        Assert.Equal("Photographer_click", State("Photographer"));

        Assert.True(Lit("Location0") && !Lit("Location1"));
        Do("tap DES_SlidingDoors");
        Assert.Equal("DES_SlidingDoors_slide", State("DES_SlidingDoors"));
        Do("wait 2");
        // After the doors slide the location sprite changes, and exactly one of the three candy
        // sprites shows.
        Assert.True(!Lit("Location0") && Lit("Location1"));
        Assert.Equal(1, new[] { 0, 1, 2 }.Count(i => Lit("Candy" + i)));

        Do("tap SuitcaseFront");
        Assert.True(Lit("SuitcaseFront_sticker1") && !Lit("SuitcaseFront_sticker2") && !Lit("SuitcaseFront_sticker3"));
        Do("tap SuitcaseFront", "tap SuitcaseFront", "tap SuitcaseFront");
        // Four taps leave four enabled renderers in the suitcase hierarchy, the object included,
        // and three logged sounds.
        Assert.Equal(4, LitCount("SuitcaseFront"));
        Assert.Equal(3, Count("[sound] suitcasesFront"));

        Do("tap DES_IndianGrandfather", "wait 0.5");
        Assert.True(Go("FlowerLeaves").GetComponent<ParticleSystem>().isPlaying);
        Do("tap DES_Fikus", "wait 0.5");
        // In this scene the big leaves clone appears at (-450, 150, 0).
        Assert.Equal(new Vector3(-450, 150, 0), Go("PE_FikusLeavesBig(Clone)").transform.position);
        Do("tap DES_FlyingPlane1");
        Assert.Equal("DES_FlyingPlane1_fly", State("DES_FlyingPlane1"));
        NoExceptions();
    }

    [Fact]
    public void GameTriggerStartDialogPlayLoadsTheSceneGame()
    {
        Start("06_Scene_Destination");
        Do("tap GameTriggerSprite", "wait 0.5");
        // The cover sprite shows that the trigger opened this scene's start dialog before Play
        // loads the game scene.
        Assert.Equal("Game_06_start_0", Go("Cover").GetComponent<SpriteRenderer>().sprite.name);
        Do("tap btnPlay", "wait 2");
        Assert.Equal("06_Game_BLK", Application.loadedLevelName);
        NoExceptions();
    }
}
