/*
 * Drives the departure, security and gate story scenes with taps, holds and timed waits, then
 * checks animator state names, sprite visibility, clock hand angles, spawned particle clones and
 * logged sounds. Do waits move scene time forward by a relative amount, while RunTo moves it to an
 * absolute time for events that fire on their own schedule. Many checks bracket a timeout by
 * looking just before it and just after it.
 */
using System;
using UnityEngine;
using Xunit;

public class StoryDepartureSecurityGateTests : GameTest
{
    static string State(string name) { return GameObject.Find(name).GetComponent<Animator>().currentStateName; }
    static bool Shown(string name) { return GameObject.Find(name).GetComponent<SpriteRenderer>().enabled; }
    static float Angle(string name) { return GameObject.Find(name).transform.localEulerAngles.z; }
    /// <summary>
    /// Angles are compared on the circle: (a-b)%360 can be negative in C#, so adding 540 keeps the
    /// value positive before the second modulo, and subtracting 180 centres it; for a=350 and b=10
    /// the steps give 340, 880, 160 and -20, so the distance is 20.
    /// </summary>
    static bool Near(float a, float b, float within) { float d = Math.Abs(((a - b) % 360 + 540) % 360 - 180); return d <= within; }
    /// <summary>
    /// Runs for the gap up to an absolute scene time; at time 12, RunTo(30.1f) runs 18.1 s.
    /// </summary>
    static void RunTo(float time) { Player.Run(time - Time.time); }

    [Fact]
    public void DepartureCharactersAndProps()
    {
        Start("01_Scene_Departure");
        var now = DateTime.Now;
        float minute = Angle("Clock_minute");
        // The minute hand sits at -6 degrees per minute; a tolerance of 6.1 degrees allows for one
        // minute of difference.
        Assert.True(Near(minute, -6f * now.Minute, 6.1f), "minute hand " + minute);
        // The hour hand turns half a degree per minute over a 720-minute cycle; at 15:30 that is
        // 930 % 720 = 210 minutes, or -105 degrees.
        Assert.True(Near(Angle("Clock_hour"), -((60 * now.Hour + now.Minute) % 720) / 2f, 0.6f));
        Do("tap Clock", "wait 1");
        // Tapping the clock spins the minute hand away for a while; 5 s after the tap it is back
        // on the real time within 0.01 degree.
        Assert.False(Near(Angle("Clock_minute"), minute, 10f));
        Do("wait 4");
        Assert.True(Near(Angle("Clock_minute"), minute, 0.01f));

        Do("tap Cosmo");
        Assert.Equal("Cosmo_click", State("Cosmo"));
        Do("tap PumpingWoman", "wait 0.5");
        Assert.Equal("Cloud_cloud", State("Cloud"));
        Assert.Contains("[sound] Pumping", log.ToString());

        Do("tap CargoSign");
        float started = Time.time;
        // One tap on the sign starts the car, the driver and the umbrella together.
        Assert.Equal(new[] { "Cargotowcar_drive", "Driver_click", "Umbrella_click" }, new[] { State("Cargotowcar"), State("Driver"), State("Umbrella") });
        Assert.True(Shown("CargoSign_arrow_on") && !Shown("CargoSign_arrow_off"));
        Do("wait 4");
        Assert.True(!Shown("CargoSign_drawing_on") && Shown("CargoSign_drawing_off"));
        // started is taken right after the tap, so these times count from it: the car is idle at
        // 59 s and driving again by 63.2 s.
        RunTo(started + 59);
        Assert.Equal("Cargotowcar_idle", State("Cargotowcar"));
        RunTo(started + 63.2f);
        Assert.Equal("Cargotowcar_drive", State("Cargotowcar"));

        Do("hold Scale 4.2");
        string l = log.ToString();
        // Holding the scale plays green, orange and red in that order, and after the hold neither
        // the red nor the green sprite remains.
        Assert.True(l.IndexOf("[sound] ScaleGreen") < l.IndexOf("[sound] ScaleOrange") && l.IndexOf("[sound] ScaleOrange") < l.IndexOf("[sound] ScaleRed"));
        Assert.False(Shown("Scale_red") || Shown("Scale_green"));

        // The sprites are read before the tap, so the check holds whichever letter or arrow was
        // showing at first.
        bool a = Shown("SignLetters_A");
        Do("tap SignLetters");
        Assert.True(Shown("SignLetters_A") == !a && Shown("SignLetters_B") == a);
        bool arrowA = Shown("SignLettersArrow_A"), left = Shown("SignLettersArrow_left");
        Do("tap SignLettersArrow");
        Assert.True(Shown("SignLettersArrow_A") != arrowA && Shown("SignLettersArrow_left") != left);

        Do("tap Fikus", "wait 1");
        // The leaves effect is spawned as a clone at the plant's position, and the same tap also
        // makes the cleaner react.
        Assert.Equal(GameObject.Find("Fikus").transform.position, GameObject.Find("PE_FikusLeaves(Clone)").transform.position);
        Assert.Equal("CleanerMan_click", State("CleanerMan"));
        NoExceptions();
    }

    [Fact]
    public void CargoSignRemovedLeavesTheCarAlone()
    {
        Start("01_Scene_Departure");
        // The arrow renderer is fetched before the sign is destroyed; the car's click is then
        // fired directly, and the arrow must stay off with no exception.
        var arrowOn = GameObject.Find("CargoSign_arrow_on").GetComponent<SpriteRenderer>();
        UnityEngine.Object.Destroy(GameObject.Find("CargoSign"));
        Do("wait 0.1");
        GameObject.Find("Cargotowcar").GetComponent<Animator>().SetTrigger("click");
        Do("wait 0.5");
        Assert.False(arrowOn.enabled);
        NoExceptions();
    }

    [Fact]
    public void SecurityCharactersAndProps()
    {
        Start("02_Scene_Security");
        Do("tap Lu", "wait 1");
        Assert.Equal(new[] { "Lukas_tap", "LightsTop_on", "LightsSide_red" }, new[] { State("Lukas"), State("LightsTop"), State("LightsSide") });
        // By 2.2 s after the tap, Lukas and both lights are back at rest.
        Do("wait 1.2");
        Assert.Equal(new[] { "Lukas_idle", "LightsTop_off", "LightsSide_off" }, new[] { State("Lukas"), State("LightsTop"), State("LightsSide") });

        Do("tap Patschulke");
        Assert.Equal("Passenger_patch", State("Passenger"));
        // A second tap one second later moves the passenger on; the gas sound is logged only 0.3 s
        // after that.
        Do("wait 1", "tap Patschulke");
        Assert.Equal("Passenger_patch02", State("Passenger"));
        Assert.DoesNotContain("PatschulkeOnlyGas", log.ToString());
        Do("wait 0.3");
        Assert.Contains("[sound] PatschulkeOnlyGas", log.ToString());

        Do("tap RollingBand", "wait 3.3");
        Assert.Equal(new[] { "Suitcase_idle", "Scanner_idle" }, new[] { State("Suitcase"), State("Scanner") });
        // The scanner leaves idle for its delay state between 3.3 s and 3.5 s after the band tap.
        Do("wait 0.2");
        Assert.Equal("Scanner_delay", State("Scanner"));

        bool a = Shown("SignLettersColors_A"), red = Shown("SignLettersColors_red");
        Do("tap SignLettersColors");
        Assert.True(Shown("SignLettersColors_A") != a && Shown("SignLettersColors_red") != red);

        Assert.Equal("Car_idle", State("Car"));
        // The car starts driving by itself by scene time 30.1 s.
        RunTo(30.1f);
        Assert.Equal("Car_drive", State("Car"));
        NoExceptions();
    }

    [Fact]
    public void GateCharactersAndProps()
    {
        Start("03_Scene_Gate");
        Do("tap TouristMan", "wait 1.5");
        Assert.Equal(new[] { "tab_TouristMan1", "Stewardess_idle" }, new[] { State("TouristMan"), State("Stewardess") });
        // The stewardess answers the tourist only between 1.5 s and 2 s after the tap.
        Do("wait 0.5");
        Assert.Equal("Stewardess_answer", State("Stewardess"));

        Do("tap BigPlane_nose");
        Assert.Equal("BigPlane_nose", State("BigPlane"));
        Do("tap BigPlane_window");
        // The window tap hides the window sprite and plays the front sound.
        Assert.False(Shown("BigPlane_window"));
        Assert.Contains("[sound] BigPlaneFront", log.ToString());

        Do("tap Fikus", "wait 0.5");
        Assert.Equal(GameObject.Find("Fikus").transform.position, GameObject.Find("PE_FikusLeavesBig(Clone)").transform.position);

        // Plane and pilot start by themselves every 30 s; the plane changes its look each time.
        RunTo(30.1f);
        Assert.Equal(new[] { "FlyingPlane_fly", "Pilot_click" }, new[] { State("FlyingPlane"), State("Pilot") });
        Assert.Contains("[sound] FlyingPlane", log.ToString());
        // Exactly one of the a and b looks shows on the first flight, and the flight 30 s later
        // shows the other.
        bool first = Shown("FlyingPlane_a");
        Assert.True(first != Shown("FlyingPlane_b"));
        RunTo(60.1f);
        Assert.Equal(new[] { "FlyingPlane_fly", "Pilot_click" }, new[] { State("FlyingPlane"), State("Pilot") });
        Assert.True(Shown("FlyingPlane_a") != first);
        NoExceptions();
    }

    [Fact]
    public void GameTriggerOpensTheStartDialogPlayLoadsTheGameCancelCloses()
    {
        Start("02_Scene_Security");
        Do("tap GameTriggerSprite");
        var dialog = Find<Dialog>();
        // Title and message are compared with the language strings, so the check holds in any
        // language.
        Assert.Equal(LanguageManager.instance.GetString("dia_game_02_start_title"), dialog.txtTitle.textMesh.text);
        Assert.Equal(LanguageManager.instance.GetString("dia_game_02_start_message"), dialog.txtMessage.textMesh.text);
        Assert.Equal("Game_02_start_0", dialog.spriteCover.sprite.name);
        Assert.True(dialog.spriteCover.enabled && GameManager.instance.isShowingDialog);

        Do("tap btnCancel", "wait 0.5");
        // Cancel hides the cover, clears the dialog flag and leaves the scene loaded.
        Assert.False(dialog.spriteCover.enabled || GameManager.instance.isShowingDialog);
        Assert.Equal("02_Scene_Security", Application.loadedLevelName);

        Do("tap GameTriggerSprite", "tap btnPlay", "wait 2");
        Assert.Equal("02_Game_SEC", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void ClickTimeoutsBlockTheirCharactersAndChooseWhoElseFires()
    {
        Start("01_Scene_Departure");
        // A sprite trigger of its own, not passed on; the body's default trigger is passed on.
        Do("tap Family_hat");
        Assert.Equal(new[] { "Family_hat", "Child_idle" }, new[] { State("Family"), State("Child") });
        // One second after the hat tap the body is still blocked, so its tap does nothing; at 3 s
        // it fires and passes its trigger to the child.
        Do("wait 1", "tap Family");
        Assert.Equal("Family_idle", State("Family"));
        Do("wait 2", "tap Family");
        Assert.Equal(new[] { "Family_click", "Child_click" }, new[] { State("Family"), State("Child") });

        // Start is called again in the same test to load the security scene.
        Start("02_Scene_Security");
        Do("tap Officer");
        Assert.Equal(new[] { "Officer_click", "Dog_click" }, new[] { State("Officer"), State("Dog") });
        // 1.5 s after the officer tap, taps on the dog and the officer both do nothing; by 5 s a
        // tap on the dog fires the dog alone, without the officer.
        Do("wait 1.5", "tap Dog", "tap Officer");
        Assert.Equal(new[] { "Officer_idle", "Dog_idle" }, new[] { State("Officer"), State("Dog") });
        Do("wait 3.5", "tap Dog");
        Assert.Equal(new[] { "Officer_idle", "Dog_click" }, new[] { State("Officer"), State("Dog") });

        // Each tap steps on; the reset comes 6 s after the last tap.
        Do("tap Traveller", "tap Traveller");
        Assert.Equal("Traveller_2", State("Traveller"));
        // The third tap restarts the 6 s reset, so 5 s later the traveller is not yet idle, and
        // one more second makes it so.
        Do("wait 5", "tap Traveller", "wait 5");
        Assert.Equal("Traveller_1", State("Traveller"));
        Do("wait 1");
        Assert.Equal("Traveller_idle", State("Traveller"));
        NoExceptions();
    }
}
