/*
 * Checks the home screen and the scene bar. It covers idle buttons, drifting clouds, waving kids,
 * camera panning on a narrower screen, stepping through the story scenes, the delayed scene
 * trigger, and the on/off behaviour of the monkey tapper. State, Shown and X read a named object's
 * animator state, sprite visibility and x position from the live scene. Go taps a button, waits
 * 1.5 s and asserts which scene is loaded.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    static string State(string name) { return GameObject.Find(name).GetComponent<Animator>().currentStateName; }
    static bool Shown(string sprite) { return GameObject.Find(sprite).GetComponent<SpriteRenderer>().enabled; }
    static float X(string name) { return GameObject.Find(name).transform.position.x; }

    [Fact]
    public void HomeStartsWithItsBarSlidInAndItsPropsMoving()
    {
        // The screen size is saved here and restored in finally, so the change cannot reach later
        // tests.
        int width = Screen.width, height = Screen.height;
        Screen.width = 1280; Screen.height = 1024; // narrower than native: the camera may pan 43.75 either way
        try
        {
            Start();
            foreach (var b in new[] { "btnIntro", "btnInfo", "btnJournal", "btnSpeaker" }) Assert.Equal(b + "_idle", State(b));
            // The home screen has no home or arrow buttons.
            foreach (var b in new[] { "btnHome", "btnPrevious", "btnNext" }) Assert.Null(GameObject.Find(b));
            Assert.Equal(9, Find<HomeClouds>().GetComponentsInChildren<SpriteRenderer>().Length);

            float cloud = X("Cloud2");
            Player.Run(9.2f);
            // Cloud2 drifts 15 units a second: after 9.2 s it has moved 138, compared to 0
            // decimals.
            Assert.Equal(cloud + 15f * 9.2f, X("Cloud2"), 0);
            Assert.Equal("Kid1_wave", State("Kid1"));
            Assert.Equal("Kid2_wave", State("Kid2"));
            Player.Run(35f);
            Assert.InRange(X("Cloud2"), -2250f, -2100f);

            // Dragging right pans the camera to -43.75, and dragging left to +43.75, both checked
            // to 2 decimals.
            Do("drag 0,-100 600,-100", "wait 0.3");
            Assert.Equal(-43.75f, Camera.main.transform.position.x, 2);
            Do("drag 0,-100 -600,-100");
            Assert.Equal(43.75f, Camera.main.transform.position.x, 2);
        }
        finally { Screen.width = width; Screen.height = height; }
        NoExceptions();
    }

    void Go(string button, string scene)
    {
        Do("tap " + button, "wait 1.5");
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Fact]
    public void BarWalksTheStoryAndReturnsFromTheJournal()
    {
        Start("01_Scene_Departure");
        // On the first story scene the previous arrow is disabled and drawn off, so tapping it
        // keeps Departure loaded.
        Assert.False(GameObject.Find("btnPrevious").GetComponent<NavigationArrow>().navigationEnabled);
        Assert.True(Shown("btnPrevious_off") && !Shown("btnPrevious_on") && Shown("btnNext_on"));
        Go("btnPrevious", "01_Scene_Departure");
        Go("btnNext", "02_Scene_Security");
        Go("btnNext", "03_Scene_Gate");
        Go("btnNext", "04_Scene_OnBoard");
        Go("btnNext", "05_Scene_Cockpit");
        Go("btnNext", "06_Scene_Destination");
        // On the last scene next is drawn off, and tapping it keeps Destination loaded.
        Assert.True(Shown("btnNext_off") && !Shown("btnNext_on") && Shown("btnPrevious_on"));
        Go("btnNext", "06_Scene_Destination");
        // Five loading passes for the five real scene changes; the two taps that stayed put add
        // none.
        Assert.Equal(5, log.ToString().Split("[scene] 00_Loading").Length - 1);
        // Afterwards every loading sprite is inactive, and the loading screen reports itself
        // hidden.
        Assert.All(Find<Loading>().GetComponentsInChildren<SpriteRenderer>(true), s => Assert.False(s.gameObject.activeSelf));
        Assert.False(Find<Loading>().IsVisible());

        // Previous in the journal returns to the scene that opened it: Destination the first time,
        // Home the second.
        Go("btnJournal", "07_Journal");
        Go("btnPrevious", "06_Scene_Destination");
        Go("btnHome", "00_Home");
        Go("btnJournal", "07_Journal");
        Go("btnPrevious", "00_Home");
        NoExceptions();
    }

    [Fact]
    public void SceneTriggerLoadsItsSceneAfterItsDelay()
    {
        Start();
        // The tap plays the click state at once. At 0.2 s no loading screen exists yet, and by 1.2
        // s Departure is loaded.
        Do("tap Airport");
        Assert.Equal("Airport_click", GameObject.Find("Airport").GetComponent<Animator>().currentStateName);
        Player.Run(0.2f);
        Assert.Null(Find<Loading>());
        Player.Run(1f);
        Assert.Equal("01_Scene_Departure", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void MonkeyTapsClickableCharactersOnlyWhileOn()
    {
        Start();
        // With Airport unclickable, every counted tap has to reach some other character.
        GameObject.Find("Airport").GetComponent<AF2DCharacter>().SetClickability(false);
        int clicks = 0;
        // Only UP clicks count, and each one must land on an object whose parent character is
        // clickable.
        InputManager.instance.OnClickEvent += (o, e) =>
        {
            if (e != TouchEvent.UP) return;
            clicks++;
            Assert.True(o.transform.parent.GetComponent<AF2DCharacter>().isClickable);
        };
        Player.Run(4f);
        Assert.Equal(0, clicks);
        // A press on a label that isn't drawn is refused, not kept for later.
        Do("gui Monkey: On");
        Assert.Contains("error: no GUI button 'Monkey: On' is drawn", log.ToString());
        // The drawn label names the current state. Pressing Monkey: Off turns the monkey on, after
        // which it lands 2 to 5 taps in 5 s.
        Do("gui Monkey: Off", "wait 5");
        Assert.Contains("Monkey: On", GUI.Labels);
        Assert.InRange(clicks, 2, 5);
        // Pressing Monkey: On turns it off. After the 4 s wait the count stays fixed for 4 more
        // seconds.
        Do("gui Monkey: On", "wait 4");
        int after = clicks;
        Player.Run(4f);
        Assert.Equal(after, clicks);

        // With no character clickable, the monkey skips its turn instead of searching for good.
        foreach (var c in UnityEngine.Object.FindObjectsOfType<AF2DCharacter>()) c.SetClickability(false);
        Do("gui Monkey: Off");
        // Running on a task with a 20 s limit turns a hang into a failed assert instead of a
        // blocked test run.
        Assert.True(Task.Run(() => Player.Run(4f)).Wait(TimeSpan.FromSeconds(20)), "the monkey hangs");
        Assert.Equal(after, clicks);
        NoExceptions();
    }
}
