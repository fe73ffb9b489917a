/*
 * Plays the stewardess running game frame by frame, checking serving, dodging barriers, losing,
 * and all-perfect progress across sessions. Play steps one frame at a time until its condition
 * holds or the time runs out. Taps go only while the character is idle: an arrow if asked,
 * otherwise an on-screen bubble. Each test seeds Unity's random generator before Start, so the
 * bubbles and barriers it meets repeat. The properties read the animator state, lives, cover
 * sprite and counter from the scene, and Count counts literal occurrences in the log.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameSRUTests : GameTest
{
    static SRU_Character Stewardess { get { return Find<SRU_Character>(); } }
    static string State { get { return Stewardess.GetComponent<Animator>().currentStateName; } }
    static int Lives { get { return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Life_full" && r.enabled); } }
    /// <summary>
    /// The null-conditional gives null while the cover has no sprite instead of throwing.
    /// </summary>
    static string Cover { get { return GameObject.Find("Cover").GetComponent<SpriteRenderer>().sprite?.name; } }
    static string Counter { get { return GameObject.Find("ServicesCounter").GetComponent<TextMesh>().text; } }
    /// <summary>
    /// Escaping makes the brackets in texts such as [sound] match literally, not as a character
    /// class.
    /// </summary>
    int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

    /// <summary>Plays frame by frame: taps the bubbles in view while she runs (and the arrows, if asked) until done.</summary>
    void Play(Func<bool> done, bool arrows, float seconds = 60f)
    {
        // The deadline is fixed in game time at entry. The loop returns without asserting, so each
        // caller's checks decide the outcome.
        for (float end = Time.time + seconds; !done() && Time.time < end;)
        {
            // Any ActionIndicator in the scene is treated as the arrow.
            var arrow = UnityEngine.Object.FindObjectsOfType<ActionIndicator>().FirstOrDefault();
            // Only clickable items with a bubble sprite whose x lies between -600 and 600 are
            // taken. When there is none, FirstOrDefault gives Vector3.zero, which is why zero
            // means no bubble.
            var bubble = UnityEngine.Object.FindObjectsOfType<SRU_Item>().Where(i => i.clickable && i.spriteBubble != null)
                .Select(i => i.spriteBubble.transform.position).FirstOrDefault(p => p.x > -600 && p.x < 600);
            // An arrow goes first when asked. Both kinds of tap wait for IsIdle, and otherwise one
            // frame is stepped.
            if (arrows && arrow != null && Stewardess.IsIdle()) Do("tap " + arrow.name);
            else if (bubble != Vector3.zero && Stewardess.IsIdle()) Do(string.Format(CultureInfo.InvariantCulture, "tap {0},{1}", bubble.x, bubble.y));
            else Player.Step();
        }
    }

    [Fact]
    public void TappingBubblesServesUpToTheGoalThenTheWinAndTheSuccessDialog()
    {
        UnityEngine.Random.InitState(12);
        Start("04_Game_SRU");
        bool won = false;
        // The |= keeps won true once the win state was seen, so it still counts when the success
        // cover appears later.
        Play(() => (won |= State == "Stewardess_win") && Cover == "Game_04_success_0", false);
        Assert.True(won);
        Assert.Equal("3/3", Counter);
        Assert.Equal(3, Count("[sound] GameNegative"));
        Assert.Equal(3, AchievementHelper.GetAchievementValue(Achievement.SRU_SERVE_100_TIMES));
        Assert.Equal(1, PlayerPrefs.GetInt("sru.current.level", 0));
        Assert.Contains("[sound] GameWin", log.ToString());
        // The next level's counter restarts at 0 with a goal of 6.
        Do("tap btnPositive", "wait 0.5");
        Assert.Equal("0/6", Counter);
        NoExceptions();
    }

    [Fact]
    public void ASwipeDodgesTheBarrierInRangeAndACrashCostsALifeThenTheBackArrowLeaves()
    {
        UnityEngine.Random.InitState(3);
        Start("04_Game_SRU");
        Play(() => Find<ActionIndicator>() != null, false);
        // The nearest barrier by x among those with an enabled collider.
        var barrier = UnityEngine.Object.FindObjectsOfType<SRU_Barrier>().Where(b => b.boxCollider.enabled).OrderBy(b => b.transform.position.x).First();
        bool flap = barrier.type == SRU_Barrier.Type.FLAP;
        // A flap takes a downward swipe from y -100 to -400 and a crouch. Any other type takes an
        // upward swipe and a jump.
        Do(flap ? "drag 600,-100 600,-400 0.1" : "drag 600,-400 600,-100 0.1");
        Assert.Equal(flap ? "Stewardess_crouch" : "Stewardess_jump", State);
        // After the barrier passes, lives are still 3 and neither crash sound has played.
        Do("wait 1.5");
        Assert.Equal(3, Lives);
        Assert.DoesNotContain("[sound] bump", log.ToString());
        Assert.DoesNotContain("[sound] stumble", log.ToString());

        // Without dodging, the next crash costs one life and logs exactly one bump or stumble.
        Play(() => Lives < 3, false);
        Assert.Equal(2, Lives);
        Assert.Equal(1, Count("[sound] bump") + Count("[sound] stumble"));
        Do("tap btnPrevious", "wait 2");
        Assert.Equal("04_Scene_OnBoard", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void NoLivesLeftGivesTheLoseThenTheFailDialogWhoseCancelReturnsToTheStage()
    {
        UnityEngine.Random.InitState(1);
        Start("04_Game_SRU");
        bool lost = false;
        // Steps up to 2000 frames with no input until the fail cover shows, noting whether the
        // lose state was ever seen.
        for (int i = 0; i < 2000 && Cover != "Game_04_fail_0"; i++) { Player.Step(); lost |= State == "Stewardess_loose"; }
        Assert.True(lost);
        Assert.Equal(0, Lives);
        Assert.Contains("[sound] GameLose", log.ToString());
        // The knockout counter equals the number of bump sounds in the log.
        Assert.Equal(Count("[sound] bump"), AchievementHelper.GetAchievementValue(Achievement.SRU_KNOCKOUT_10_TIMES));
        Assert.Equal(0, PlayerPrefs.GetInt("sru.current.level", 0));
        Do("tap btnNegative", "wait 2");
        Assert.Equal("04_Scene_OnBoard", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void APerfectLevelIsSavedAndCountsInALaterSessionTowardsAllPerfect()
    {
        UnityEngine.Random.InitState(2);
        Start("04_Game_SRU");
        // Tapping arrows as well, level 0 is played perfectly, which stores its perfect flag.
        Play(() => Cover == "Game_04_success_0", true);
        Assert.Equal(1, PlayerPrefs.GetInt("pref.achievement.sru.all.perfect.0", 0));

        // Levels 1 to 3 played perfectly as well; a new session starts at the last level.
        for (int i = 1; i < 4; i++) PlayerPrefs.SetInt("pref.achievement.sru.all.perfect." + i, 1);
        PlayerPrefs.SetInt("sru.current.level", 4);
        // Starts a new session that reads the flags and level 4 from the saved file.
        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start("04_Game_SRU");
        // 300 s leaves room for the last level's 20 services.
        Play(() => Cover == "Game_04_success_0", true, 300);
        Assert.Equal("20/20", Counter);
        // Stickers for both achievements show once the last perfect level is done.
        Assert.NotNull(GameObject.Find("Sticker_SRU_ALL_LEVEL"));
        Assert.NotNull(GameObject.Find("Sticker_SRU_ALL_PERFECT"));
        Assert.Equal(0, PlayerPrefs.GetInt("sru.current.level", 0));
        NoExceptions();
    }
}
