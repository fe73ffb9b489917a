/*
 * Plays the memory game scene, in which four coloured buttons blink a sequence that must be tapped
 * back, one step longer each round. Blinks are read from each button's Animator state frame by
 * frame, and taps go through GameTest's commands with half a second after each. The tests check
 * the win and fail dialogs, the sounds, the saved level and achievement count, and entering and
 * leaving through the cockpit scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameCBPTests : GameTest
{
    static readonly string[] Buttons = { "Red", "Yellow", "Green", "Blue" };

    /// <summary>
    /// Null while no button is in its blink state; if several are, the first in Buttons order.
    /// </summary>
    static string Blinking() { return Buttons.FirstOrDefault(b => GameObject.Find(b).GetComponent<Animator>().currentStateName == "blink"); }

    static string Title() { return GameObject.Find("Title").GetComponent<TextMesh>().text; }

    static string Text(string key) { return LanguageManager.instance.GetString(key); }

    /// <summary>Watches the buttons as a player would until none has blinked for a while: the blinks shown.</summary>
    static List<string> Watch()
    {
        var seen = new List<string>();
        string last = null;
        // The quiet time grows only on frames with no blink and is set back to 0 on any frame with
        // one, so 1.5 s without a blink ends the watch.
        for (float quiet = 0; quiet < 1.5f; quiet = last == null ? quiet + Time.deltaTime : 0)
        {
            Player.Step();
            string now = Blinking();
            // A blink is recorded when its button differs from the previous frame's, so the same
            // button blinking twice is seen twice only if a frame without a blink comes between.
            if (now != null && now != last) seen.Add(now);
            last = now;
        }
        return seen;
    }

    /// <summary>Taps each button back after its blink has ended.</summary>
    void Repeat(IEnumerable<string> steps)
    {
        foreach (string b in steps) Do("tap " + b, "wait 0.5");
    }

    /// <summary>Plays a level through: each round replays the sequence one step longer; gives the full sequence.</summary>
    List<string> Win()
    {
        List<string> shown = null;
        // Round n must show n blinks, and the loop runs until a dialog opens, so the last sequence
        // watched is the full one.
        for (int round = 1; !GameManager.instance.isShowingDialog; round++)
        {
            shown = Watch();
            Assert.Equal(round, shown.Count);
            Repeat(shown);
        }
        return shown;
    }

    [Fact]
    public void LevelWonByTappingTheShownSequenceIsSavedAndTheNextStartPlaysItLonger()
    {
        Start("05_Game_CBP");
        // Level 0 is won after three rounds; after the restart the saved level 1 takes four.
        Assert.Equal(3, Win().Count);
        Assert.Equal(Text("dia_game_success_title"), Title());
        Assert.Contains("[sound] GameWin", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("cbp.current.level"));
        Assert.Equal(1, AchievementHelper.GetAchievementValue(Achievement.CBP_25_TIMES_FULL_COMBI));

        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll(); Start("05_Game_CBP");
        Assert.Equal(4, Win().Count);
        Assert.Equal(2, PlayerPrefs.GetInt("cbp.current.level"));
        Assert.Equal(2, AchievementHelper.GetAchievementValue(Achievement.CBP_25_TIMES_FULL_COMBI));
        NoExceptions();
    }

    [Fact]
    public void AWrongTapBlinksThatButtonAndFailsTheLevelWhosePlayStartsANewSequence()
    {
        Start("05_Game_CBP", 0.5f);
        // A tap before the first sequence has been shown makes no button blink.
        Do("tap Red");
        Assert.Null(Blinking());
        string first = Watch().Single();
        // Any button other than the one blinked is a wrong tap.
        string wrong = Buttons.First(b => b != first);
        Do("tap " + wrong);
        Assert.Equal(wrong, Blinking());
        Do("wait 0.5");
        Assert.True(GameManager.instance.isShowingDialog);
        Assert.Equal(Text("dia_game_fail_title"), Title());
        Assert.Contains("[sound] GameLose", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("cbp.current.level"));

        // Playing again starts a new sequence of one blink, which is failed the same way before
        // btnNegative leaves for the cockpit.
        Do("tap btnPositive");
        first = Watch().Single();
        Do("tap " + Buttons.First(b => b != first), "wait 0.5", "tap btnNegative", "wait 1.5");
        Assert.Equal("05_Scene_Cockpit", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void StartedFromTheCockpitTriggerAndLeftByTheBackArrow()
    {
        Start("05_Scene_Cockpit");
        Do("tap GameTriggerSprite", "wait 0.5", "tap btnPlay", "wait 1.5");
        Assert.Equal("05_Game_CBP", Application.loadedLevelName);
        Do("tap btnPrevious", "wait 1.5");
        Assert.Equal("05_Scene_Cockpit", Application.loadedLevelName);
        NoExceptions();
    }
}
