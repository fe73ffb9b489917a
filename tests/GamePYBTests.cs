/*
 * Plays the sling bag game by dragging the loaded item, and checks lives, the saved level, the
 * dialog titles and the achievements. Pull drags the current item left by a distance, lets go and
 * waits for the next load. Hit chooses a distance that maps to the current target bag. Game, Lives
 * and Title read the live scene on each call, so they reflect the state after the last command.
 * One more test replays an animation sequence twice to check that its delay and sizing apply to
 * each play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePYBTests : GameTest
{
    /// <summary>
    /// Preference key holding the level to play next.
    /// </summary>
    const string LevelKey = "pyb.current.level";

    /// <summary>
    /// Looked up anew on each access, so it follows the game across scene reloads.
    /// </summary>
    static PYB_Game Game { get { return Find<PYB_Game>(); } }

    /// <summary>
    /// Lives are counted as enabled Life_full sprites under the game object.
    /// </summary>
    static int Lives() { return Game.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name == "Life_full" && r.enabled); }

    static string Title() { return GameObject.Find("Title").GetComponent<TextMesh>().text; }

    static string Text(string key) { return LanguageManager.instance.GetString(key); }

    /// <summary>Drags the loaded item left by the distance, lets go and waits for the throw and the next load.</summary>
    void Pull(int distance)
    {
        Vector3 p = Game.currentItem.transform.position;
        // Positions are truncated to int for the command. The 0.02 drag is short, and wait 4
        // covers the throw and the loading of the next item.
        Do("drag " + Game.currentItem.name + " " + ((int)p.x - distance) + "," + (int)p.y + " 0.02", "wait 4");
    }

    /// <summary>A pull the rule Round((bags - 1) * stretch) maps to bag k.</summary>
    void Hit() { int k = Game.currentBagIndex; Pull(k == 0 ? 6 : 100 * k / (Game.numberOfBags - 1)); }

    [Fact]
    public void LevelWonByDragsSavesTheNextLevelKeptAfterRestart()
    {
        // The second argument runs 3 s of start-up.
        Start("01_Game_PYB", 3);
        // Level 0 has 2 items, 2 bags and 3 lives.
        Assert.Equal(new[] { 2, 2, 3 }, new[] { Game.numberOfItems, Game.numberOfBags, Lives() });
        Assert.NotNull(GameObject.Find("bag_open"));
        // With 2 bags, Hit pulls 100*1/1 = 100 for bag 1, or 6 for bag 0, since Round(1 * 0.06) =
        // 0.
        Hit();
        Assert.Contains("[sound] PYB_Sling", log.ToString());
        Assert.DoesNotContain("GameWin", log.ToString());
        Hit();
        Assert.Contains("[sound] GameWin", log.ToString());
        Assert.Equal(Text("dia_game_success_title"), Title());
        // The win saves level 1 and adds both items to the item counter.
        Assert.Equal(1, PlayerPrefs.GetInt(LevelKey, 0));
        Assert.Equal(2, AchievementHelper.GetAchievementValue(Achievement.PYB_100_ITEMS));

        // The next level has 5 items and 3 bags.
        Do("tap btnPositive", "wait 3");
        Assert.Equal(new[] { 5, 3, 3 }, new[] { Game.numberOfItems, Game.numberOfBags, Lives() });

        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start("01_Game_PYB", 3);
        // The saved level 1 is loaded in the new session, hence 3 bags.
        Assert.Equal(3, Game.numberOfBags);
        Do("tap btnPrevious", "wait 2");
        Assert.Contains("[scene] 01_Scene_Departure", log.ToString());
        NoExceptions();
    }

    [Fact]
    public void MissesCostLivesRequeueTheItemAndThreeLoseTheLevel()
    {
        Start("01_Game_PYB", 3);
        int type = Game.currentItem.type;
        // A sure miss at level 0: for bag 0 a full pull of 100 picks bag 1. Otherwise 20 gives
        // Round(1 * 0.2) = 0.
        Pull(Game.currentBagIndex == 0 ? 100 : 20);
        Assert.Equal(2, Lives());
        // The missed item is requeued. The queue plus the item now loaded makes 2, and the last
        // queued item has the missed type.
        Assert.Equal(2, Game.items.Count + 1);
        Assert.Equal(type, Game.items.Last().type);
        Assert.Contains("[sound] GamePositive", log.ToString());

        Pull(Game.currentBagIndex == 0 ? 100 : 20);
        Pull(Game.currentBagIndex == 0 ? 100 : 20);
        Assert.Equal(0, Lives());
        Assert.Contains("[sound] GameLose", log.ToString());
        Assert.Equal(Text("dia_game_fail_title"), Title());
        // The miss-three achievement is checked after 2 s more, and the saved level stays 0.
        Do("wait 2");
        Assert.True(AchievementHelper.GetAchievement(Achievement.PYB_MISS_3_TIMES));
        Assert.Equal(0, PlayerPrefs.GetInt(LevelKey, 0));

        Do("tap btnNegative", "wait 2");
        Assert.Contains("[scene] 01_Scene_Departure", log.ToString());
        NoExceptions();
    }

    [Fact]
    public void PullPicksTheBagByRoundedStretch()
    {
        // Level 3 has 5 bags.
        PlayerPrefs.SetInt(LevelKey, 3);
        Start("01_Game_PYB", 3);
        Assert.Equal(5, Game.numberOfBags);

        // A push to the right is no pull: nothing is thrown.
        PYB_Item item = Game.currentItem;
        Do("drag " + item.name + " -350,-150 0.1", "wait 3");
        Assert.Same(item, Game.currentItem);
        Assert.DoesNotContain("PYB_Sling", log.ToString());

        // 100 px over 4 gaps: 25 px a bag, rounded.
        int k = Game.currentBagIndex;
        // 25k + 12 stays under halfway to the next bag and rounds down to k, a hit. For example, k
        // = 2 gives 62 and 2.48, which rounds to 2.
        Pull(25 * k + 12);
        Assert.Equal(3, Lives());
        k = Game.currentBagIndex;
        // 25k + 13 passes halfway and rounds up to k+1, a miss. At k = 4 there is no next bag, so
        // 87 gives 3.48, which rounds to 3, another miss.
        Pull(k < 4 ? 25 * k + 13 : 87);
        Assert.Equal(2, Lives());
        // Past the maximum pull is the farthest bag.
        k = Game.currentBagIndex;
        Pull(300);
        // The pull hits only when the target was bag 4, leaving 2 lives; otherwise the third miss
        // leaves 1.
        Assert.Equal(k == 4 ? 2 : 1, Lives());
        NoExceptions();
    }

    [Fact]
    public void LastLevelWrapsToTheFirstAndGrantsAllLevels()
    {
        // Level 4 is the last. All 15 of its items are hit, so lives stay 3.
        PlayerPrefs.SetInt(LevelKey, 4);
        Start("01_Game_PYB", 5);
        Assert.Equal(15, Game.numberOfItems);
        for (int i = 0; i < 15; i++) Hit();
        Assert.Equal(3, Lives());
        Assert.Equal(Text("dia_game_01_final_title"), Title());
        // The default of 1 makes the 0 come from a stored value, showing the level wrapped to the
        // first.
        Assert.Equal(0, PlayerPrefs.GetInt(LevelKey, 1));
        Do("wait 2");
        Assert.True(AchievementHelper.GetAchievement(Achievement.PYB_ALL_LEVEL));

        Do("tap btnPositive", "wait 3");
        // The next game is level 0 again, with 2 bags.
        Assert.Equal(2, Game.numberOfBags);
        NoExceptions();
    }

    [Fact]
    public void ASequencePlayedAgainRunsAllItsPartsAndKeepsItsSizeAndDelayOnlyForThatPlay()
    {
        Start("01_Game_PYB");
        var manager = Find<AnimationManager>();
        // First throws if the manager's list has no PYB_bobble sequence.
        AnimationSequence bobble = manager.animations.list.First(s => s.name == "PYB_bobble");
        Transform target = new GameObject("Target").transform;
        int completed = 0;
        for (int i = 1; i <= 2; i++)
        {
            // Two parts of 0.1875 s each after a 0.5 s delay.
            manager.Play(target, bobble, false, (name, t) => completed++, 0.5f);
            // At 0.2 s the 0.5 s delay has not passed, so the scale is still one. The same holds
            // on the second pass, so neither the delay nor the size carries over from the first
            // play.
            Player.Run(0.2f);
            Assert.Equal(Vector3.one, target.localScale);
            // After 1.0 s, 0.5 + 2 × 0.1875 = 0.875 s have elapsed. The callback has run once per
            // play, so completed equals the pass number.
            Player.Run(0.8f);
            Assert.Equal(i, completed);
        }
        NoExceptions();
    }
}
