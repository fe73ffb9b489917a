/*
 * Plays the security belt game: items ride past, and dropping one on the front traveller either
 * matches it or costs a life. The constructor seeds Unity's random generator with 12 before Start,
 * so the items that come and their order repeat from run to run. OnBelt polls the scene until a
 * suitable item is on screen. Win keeps serving owned items that way until the game stops running.
 * Game, Title, Lives and Pos all read the scene on each call.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSECTests : GameTest
{
    public GameSECTests() { UnityEngine.Random.InitState(12); }

    static SEC_Game Game => Find<SEC_Game>();
    /// <summary>
    /// Title text of the dialog that is currently in the scene.
    /// </summary>
    static string Title => Find<Dialog>().txtTitle.GetComponent<TextMesh>().text;

    /// <summary>An item riding on screen that the front traveller owns (or not); waits out the pause after a
    /// swipe, then for one to come.</summary>
    SEC_Item OnBelt(bool own)
    {
        Do("wait 0.3");
        // Up to 400 polls of 0.2 s, about 80 s of play, before it gives up.
        for (int i = 0; i < 400; i++)
        {
            SEC_Game game = Game;
            SEC_Person front = game.activePerson;
            // Searches the other items, then the fun items, for one still on the belt whose
            // ownership by the front traveller equals own and whose x lies strictly between -550
            // and 550.
            SEC_Item item = game.otherItems.Concat(game.funItems).FirstOrDefault(it => it.isOnTheBelt
                && front.items.Contains(it) == own && Pos(it).x > -550 && Pos(it).x < 550);
            if (item != null) return item;
            Do("wait 0.2");
        }
        // The log is attached so a failure shows everything the player printed.
        throw new Exception("no item came\n" + log);
    }

    /// <summary>
    /// An item with a parent is positioned through that parent, so the parent's position is used.
    /// Otherwise its own position is used.
    /// </summary>
    static Vector3 Pos(SEC_Item item) => (item.parent ?? item.transform).position;

    /// <summary>Serves travellers with their own items until the level's success dialog shows.</summary>
    void Win()
    {
        while (Game.isRunning) Do("drag " + OnBelt(true).name + " 50,0");
        // The last serve ends the run, and the second lets the result dialog appear.
        Do("wait 1");
    }

    /// <summary>
    /// Counts life indicators whose Life_full child sprite is enabled.
    /// </summary>
    static int Lives => GameObject.FindObjectsOfType<LifeIndicator>().Count(l => l.transform.Find("Life_full").GetComponent<SpriteRenderer>().enabled);

    [Fact]
    public void LevelZeroIsWonByServingFiveTravellers()
    {
        Start("02_Game_SEC");
        Assert.Contains("[sound] RollingBand", log.ToString());
        SEC_Person first = Game.activePerson;
        SEC_Item item = OnBelt(true);
        // Dropping at 50,0 lands on the front traveller. An owned item leaves the belt, and the
        // monitor turns to its right state.
        Do("drag " + item.name + " 50,0");
        Assert.False(item.isOnTheBelt);
        Assert.Equal("Monitor_right", Game.Monitor.GetComponent<Animator>().currentStateName);
        // The next one is still walking up when served: both walk out and are free again.
        SEC_Person second = Game.activePerson;
        Assert.Equal("Traveller_walk", second.GetComponent<Animator>().currentStateName);
        // OnTargetDrop is called directly with the second traveller's own item while it is still
        // walking in.
        Game.OnTargetDrop(second.items[0]);
        // Twenty seconds later both travellers are out of the line, and the second one stands at x
        // = -1000.
        Do("wait 20");
        Assert.False(first.isInLine || second.isInLine);
        Assert.Equal(-1000, second.transform.position.x);
        // Finishing level 0 by serving saves level 1, brings the matched counter to 5 and marks
        // level 0 perfect.
        Win();
        Assert.Equal(1, PlayerPrefs.GetInt("sec.current.level"));
        Assert.Equal(Singleton<LanguageManager>.instance.GetString("dia_game_success_title"), Title);
        Assert.Equal(5, AchievementHelper.GetAchievementValue(Achievement.SEC_100_ITEMS_MATCHED));
        Assert.Equal(1, PlayerPrefs.GetInt("pref.achievement.SEC.all.perfect.0"));
        NoExceptions();
    }

    [Fact]
    public void WrongItemSnapsBackAndCostsALifeElsewhereOrAtTheEndNothing()
    {
        Start("02_Game_SEC");
        SEC_Item item = OnBelt(false);
        // A drop at 0,350 reaches no traveller. The item snaps back to the belt at y = -300, and
        // no life is lost.
        Do("drag " + item.name + " 0,350");
        Assert.True(item.isOnTheBelt);
        Assert.Equal(-300, Pos(item).y, 1);
        Assert.Equal(3, Lives);
        item = OnBelt(false);
        // An item the traveller doesn't own, dropped on them, snaps back, shows the wrong monitor
        // state and costs one life.
        Do("drag " + item.name + " 50,0");
        Assert.True(item.isOnTheBelt);
        Assert.Equal(-300, Pos(item).y, 1);
        Assert.Equal("Monitor_wrong", Game.Monitor.GetComponent<Animator>().currentStateName);
        Assert.Equal(2, Lives);
        Assert.Contains("[sound] GamePositive", log.ToString());
        // After 13 s the item has left the belt. Riding off costs nothing, so lives stay 2.
        Do("wait 13");
        Assert.False(item.isOnTheBelt);
        Assert.Equal(2, Lives);
        NoExceptions();
    }

    [Fact]
    public void ItemHeldUntilItsTripEndsIsLetGo()
    {
        Start("02_Game_SEC");
        SEC_Item item = OnBelt(false);
        var body = item.GetComponentInChildren<SpriteRenderer>();
        // The body's sorting order before the hold must be back in place once the item is let go.
        int order = body.sortingOrder;
        // A 14 s hold outlasts the item's trip, so it is released off the belt.
        Do("hold " + item.name + " 14");
        Assert.False(item.isOnTheBelt);
        Assert.Equal(order, body.sortingOrder);
        NoExceptions();
    }

    [Fact]
    public void ThreeWrongDropsFailTheLevelAndCancelReturnsToSecurity()
    {
        Start("02_Game_SEC");
        // Three wrong drops use up all three lives.
        for (int i = 0; i < 3; i++) Do("drag " + OnBelt(false).name + " 50,0");
        Do("wait 1");
        Assert.False(Game.isRunning);
        Assert.Equal(Singleton<LanguageManager>.instance.GetString("dia_game_fail_title"), Title);
        Assert.Contains("[sound] GameLose", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("sec.current.level"));
        // btnPositive on the fail dialog replays the level with full lives.
        Do("tap btnPositive", "wait 1");
        Assert.True(Game.isRunning);
        Assert.Equal(3, Lives);
        Do("tap btnPrevious", "wait 2");
        Assert.Equal("02_Scene_Security", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void PerfectLevelsOfEarlierSessionsCountForAllPerfect()
    {
        // Levels 0 to 3 are marked perfect as if from earlier sessions, and play starts at the
        // last level, 4.
        for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("pref.achievement.SEC.all.perfect." + i, 1);
        PlayerPrefs.SetInt("sec.current.level", 4);
        Start("02_Game_SEC");
        // A perfect last level completes all-perfect and wraps the saved level to 0. All-levels
        // and ten-in-one-go are granted as well.
        Win();
        Do("wait 10");
        Assert.Equal(0, PlayerPrefs.GetInt("sec.current.level"));
        Assert.True(AchievementHelper.GetAchievement(Achievement.SEC_ALL_PERFECT));
        Assert.True(AchievementHelper.GetAchievement(Achievement.SEC_ALL_LEVEL));
        Assert.True(AchievementHelper.GetAchievement(Achievement.SEC_10_IN_ONE_GO));
        Do("tap btnNegative", "wait 2");
        Assert.Equal("02_Scene_Security", Application.loadedLevelName);
        NoExceptions();
    }
}
