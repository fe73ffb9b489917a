/*
 * Checks the input layer and the services the scripts build on. It covers which object a tap or
 * drag reaches, sprite priority, long presses and idle time, moves and swipes, two-finger events,
 * string lookup with fallback, the start and exit dialogs, and the sound and music managers.
 * Listen subscribes to InputManager's events and turns each one into a short line in events. Take
 * returns the lines with a prefix and then clears the whole list, so each check sees only what
 * came after the previous Take.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InputAndResourcesTests : GameTest
{
    readonly List<string> events = new List<string>();

    /// <summary>Records InputManager's events as the game's scripts receive them.</summary>
    void Listen()
    {
        var im = InputManager.instance;
        // A null object is written as null. Navigation buttons and empty space show up that way.
        im.OnClickEvent += (o, e) => events.Add(e + " " + (o == null ? "null" : o.name));
        im.OnMultiClickEvent += (o, e) => events.Add("multi " + e);
        im.OnLongPressEvent += (o, s) => events.Add("long " + o.name + " " + s);
        im.OnMoveEvent += d => events.Add("move " + d.x + "," + d.y);
        im.OnMultiMoveEvent += d => events.Add("multimove " + d.x + "," + d.y);
        // A swipe records only whether its velocity is above the threshold.
        im.OnSwipeEvent += (a, b, v) => events.Add("swipe " + (v > InputManager.TOUCH_SWIPE_VELOCITY_THRESHOLD));
        im.OnBackPressedEvent += () => events.Add("back");
        im.OnInactivityEvent += s => events.Add("idle " + s);
    }

    string[] Take(string prefix = "")
    {
        // Clearing drops the lines that did not match the prefix as well.
        var r = events.Where(e => e.StartsWith(prefix)).ToArray();
        events.Clear();
        return r;
    }

    [Fact]
    public void TapsReachTheObjectUnderTheFingerNavigationAndEmptySpaceGiveNull()
    {
        Start();
        Listen();
        Do("tap Kid1_body");
        // A tap on a character gives down, up and a single click, in that order.
        Assert.Equal(new[] { "DOWN Kid1_body", "UP Kid1_body", "SINGLE Kid1_body" }, Take());
        // Empty space and btnSpeaker both give down and up with null and no single click.
        Do("tap 0,0", "tap btnSpeaker");
        Assert.Equal(new[] { "DOWN null", "UP null", "DOWN null", "UP null" }, Take());

        // A simulated drag releases where it ends: on the pressed object, or off it.
        Vector3 kid = HostCommands.Point("Kid1_body");
        // A 5,5 move still releases on the kid, while a drag to 0,0 releases over nothing.
        InputManager.instance.SimulateMouseDrag(kid, kid + new Vector3(5, 5), 0.2f);
        Player.Run(0.5f);
        Assert.Equal("UP Kid1_body", Take("UP").Single());
        InputManager.instance.SimulateMouseDrag(kid, Vector3.zero, 0.2f);
        Player.Run(0.5f);
        Assert.Equal("UP null", Take("UP").Single());
        Do("back");
        Assert.Equal(new[] { "back" }, Take());
        NoExceptions();
    }

    [Fact]
    public void TopMostSpriteWinsBySortingLayerThenOrder()
    {
        Start();
        Listen();
        Kit.Part("MainHigh", null, 0, 0, 100, 100, "Main", 99);
        Kit.Part("Gui0", null, 0, 0, 100, 100, "GUI", 0);
        var gui1 = Kit.Part("Gui1", null, 0, 0, 100, 100, "GUI", 1);
        // Gui1 wins over Gui0 and over MainHigh, so the GUI layer outranks Main even at order 99,
        // and within GUI the higher order wins.
        Do("tap 0,0");
        Assert.Equal("SINGLE Gui1", Take("SINGLE").Single());
        // With Gui1's collider off, Gui0 is the topmost hit.
        gui1.GetComponent<BoxCollider2D>().enabled = false;
        Do("tap 0,0");
        Assert.Equal("SINGLE Gui0", Take("SINGLE").Single());
    }

    [Fact]
    public void HoldRepeatsLongPressAndIdleTimeCountsUpUntilTheNextTouch()
    {
        Start();
        Listen();
        // A 1.2 s hold gives long presses at 0.5 and 1 s.
        Do("hold Kid1_body 1.2");
        Assert.Equal(new[] { "long Kid1_body 0.5", "long Kid1_body 1" }, Take("long"));
        // Then idle events follow at 1 and 2 s with no touch.
        Do("wait 2.5");
        Assert.Equal(new[] { "idle 1", "idle 2" }, Take());
        // A tap restarts the idle count, so 1.5 s later only idle 1 is reported.
        Do("tap 0,0", "wait 1.5");
        Assert.Equal(new[] { "idle 1" }, Take("idle"));
    }

    [Fact]
    public void DragsMoveInWorldUnitsFastOnesSwipeAndTwoFingersGiveMultiEvents()
    {
        // Half the native pixels: one pixel is two world units.
        Screen.width = 700; Screen.height = 525;
        try
        {
            Start();
            Listen();
            // A slow drag gives a last move of 200 along x and no fast swipe.
            Do("drag -300,0 -100,0");
            var moves = Take();
            Assert.Equal("move 200,0", moves.Where(e => e.StartsWith("move")).Last());
            Assert.DoesNotContain("swipe True", moves);
            // Crossing 600 in 0.2 s is fast enough to be a swipe.
            Do("drag -300,0 300,0 0.2");
            Assert.Equal(new[] { "swipe True" }, Take("swipe"));
            // The half-second gap keeps the swipe apart from the two-finger drag, which gives a
            // multi down, a multi up and its own moves.
            Do("wait 0.5", "drag2 -300,0 -100,0");
            var multi = Take();
            Assert.Equal(new[] { "multi DOWN", "multi UP" }, multi.Where(e => e.StartsWith("multi ")));
            Assert.Equal("multimove 200,0", multi.Where(e => e.StartsWith("multimove")).Last());
        }
        finally { Screen.width = 1400; Screen.height = 1050; }
        NoExceptions();
    }

    [Fact]
    public void StringsComeInTheLanguageFallBackToTheOtherTableAndUnknownKeysGiveNull()
    {
        Assert.Equal("Leave the airport?", ResourceHelper.GetString("dia_exit_title", Language.EN));
        Assert.NotEqual("Leave the airport?", ResourceHelper.GetString("dia_exit_title", Language.DE));
        Assert.Null(ResourceHelper.GetString("no_such_key", Language.DE));
        // The shipped tables hold the same keys: the fallback is seen with tables that differ.
        string root = Path.Combine(Path.GetTempPath(), "airport-res-" + System.Environment.ProcessId);
        Directory.CreateDirectory(Path.Combine(root, "Strings"));
        // The English entry is written with escaped newline and quotes, which the lookup must
        // unescape.
        File.WriteAllText(Path.Combine(root, "Strings", "Strings_EN.xml"), "<resources><string name=\"en\">One\\nsaid \\\"hi\\\"</string></resources>");
        File.WriteAllText(Path.Combine(root, "Strings", "Strings_DE.xml"), "<resources><string name=\"de\">Zwei</string></resources>");
        // Points resource loading at the temporary folder; finally restores null and deletes it.
        Resources.Root = root;
        try
        {
            // Each key exists in only one table, so each lookup falls back to the other language.
            Assert.Equal("One\nsaid \"hi\"", ResourceHelper.GetString("en", Language.DE));
            Assert.Equal("Zwei", ResourceHelper.GetString("de", Language.EN));
            Assert.Null(ResourceHelper.GetString("none", Language.EN));
        }
        finally { Resources.Root = null; Directory.Delete(root, true); }
    }

    static bool Shown(Component c) { return c.GetComponent<Renderer>().enabled; }

    [Fact]
    public void StartDialogFromItsPrefabShowsAndATapHidesItAndCallsThePlayListenerOnceAfterTheDelay()
    {
        Start();
        var dialog = Find<Dialog>();
        // The dialog sits under DialogManager and starts hidden, with no dialog marked as showing.
        Assert.Equal(DialogManager.instance.transform, dialog.transform.parent);
        Assert.False(Shown(dialog.txtTitle) || GameManager.instance.isShowingDialog);
        int play = 0, cancel = 0;
        DialogManager.instance.CreateStartDialog("Go?", "Play now", "Game_01_start", b => play++, b => cancel++);
        Do("wait 0.1");
        Assert.True(Shown(dialog.txtTitle) && GameManager.instance.isShowingDialog && Shown(dialog.spriteCancel));
        Assert.Equal("Go?", dialog.txtTitle.textMesh.text);
        Assert.Equal("Play now", dialog.txtMessage.textMesh.text);
        // The cover sprite is the given name with _0 appended.
        Assert.Equal("Game_01_start_0", dialog.spriteCover.sprite.name);
        Assert.Null(GameObject.Find("btnPositive"));
        // Two quick taps leave play uncalled at first. After 0.3 s it has run once, and cancel
        // never runs.
        Do("tap btnPlay", "tap btnPlay");
        Assert.Equal(0, play);
        Assert.Contains("[sound] Button", log.ToString());
        Do("wait 0.3");
        Assert.Equal((1, 0), (play, cancel));
        Assert.False(Shown(dialog.txtTitle) || GameManager.instance.isShowingDialog);
        // A tap after the dialog is hidden calls nothing more.
        Do("tap btnPlay", "wait 0.5");
        Assert.Equal(1, play);
        NoExceptions();
    }

    [Fact]
    public void BackOpensTheTwoButtonExitDialogItsButtonsCloseItOrQuit()
    {
        Start();
        // show prints the scene, so the log holds the dialog's title line.
        Do("back", "wait 0.5", "show");
        var lm = LanguageManager.instance;
        Assert.Contains("Title  \"" + lm.GetString("dia_exit_title") + "\"", log.ToString());
        var dialog = Find<Dialog>();
        Assert.Equal(lm.GetString("dia_exit_btn_exit"), dialog.txtNegative[0].textMesh.text);
        Assert.Equal("Exit_app_0", dialog.spriteCover.sprite.name);
        // The exit dialog has no cancel sprite and no play button.
        Assert.False(Shown(dialog.spriteCancel));
        Assert.Null(GameObject.Find("btnPlay"));
        Do("tap btnPositive", "wait 0.5");
        Assert.False(Shown(dialog.txtTitle) || Player.QuitRequested);
        // The negative button requests quit, logs exactly one quit line and leaves no objects.
        Do("back", "wait 0.5", "tap btnNegative", "wait 0.5");
        Assert.True(Player.QuitRequested);
        Assert.Single(log.ToString().Split('\n'), l => l.Trim() == "[quit]");
        Assert.Empty(Player.Objects());
        NoExceptions();
    }

    [Fact]
    public void SoundAndMusicManagersPlayStopAndMuteTheirItems()
    {
        Start();
        var music = MusicManager.instance;
        Assert.Equal("MusicManager", music.name);
        // Background volume is 0.4, compared to 3 decimals.
        Assert.Equal(0.4f, music.GetVolume(SoundType.BACKGROUND), 3);
        music.Play("Intro");
        Assert.True(music.IsPlaying("Intro"));
        // Intro stops by itself within 8.1 s.
        Do("wait 8.1");
        Assert.False(music.IsPlaying("Intro"));
        music.Play("Intro");
        music.Stop("Intro");
        Assert.False(music.IsPlaying("Intro"));
        var sounds = SoundManager.instance;
        sounds.Play("Button");
        Assert.True(sounds.IsPlaying("Button"));
        sounds.Stop("Button");
        Assert.False(sounds.IsPlaying("Button"));
        // Turning sound off mutes the first music source and every sound source. Plays are still
        // logged, marked muted.
        GameManager.instance.SetSoundEnabled(false);
        Assert.True(music.sounds[0].audioSource.mute && sounds.sounds.All(s => s.audioSource.mute));
        sounds.Play("Dialog");
        Assert.Contains("[sound] Dialog (muted)", log.ToString());
        // Intro was played twice, and each play logs one line.
        Assert.Equal(2, log.ToString().Split('\n').Count(l => l.Trim() == "[sound] Intro"));
        NoExceptions();
    }
}
