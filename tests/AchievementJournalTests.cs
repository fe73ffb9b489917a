/*
 * Drives the game through GameTest's scene start, scripted tap, drag and wait commands and single
 * frame steps, then checks achievement state, PlayerPrefs and the objects in the scene.
 * Achievement pop-ups are followed as stickers that fly to the journal button and are saved there,
 * even across a scene change or a restart. The journal tests cover the counter, dragging
 * thumbnails onto pages, page turning within its ends, the saved bookmark and a full reset. A
 * restart resets the player, reloads PlayerPrefs and registers the scenes again before the next
 * start, so only saved values carry over.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using A = Achievement;

public class AchievementJournalTests : GameTest
{
    /// <summary>The page shown: Page_0 is the cover, Page_(2p-1) and Page_(2p) are page p.</summary>
    static int Page() { return (Enumerable.Range(0, 13).First(i => GameObject.Find("Page_" + i) != null) + 1) / 2; }
    /// <summary>
    /// Empty when objCounter is absent, as after a reset; otherwise the text of txtCounter.
    /// </summary>
    static string Counter() { return GameObject.Find("objCounter") == null ? "" : GameObject.Find("txtCounter").GetComponent<TextMesh>().text; }
    /// <summary>
    /// The named object must exist, since GameObject.Find gives null for a missing one and
    /// GetComponent on that throws.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name).GetComponent<SpriteRenderer>().enabled; }
    /// <summary>
    /// Thumbnails are Sticker objects told apart only by the Thumb_ name prefix.
    /// </summary>
    static int Thumbs() { return Object.FindObjectsOfType<Sticker>().Count(s => s.name.StartsWith("Thumb_")); }

    [Fact]
    public void SceneAchievementsFlyToTheJournalCounterAndProgressSurvivesARestart()
    {
        AchievementHelper.SetAchievementValue(A.PYB_COSMO_25_TIMES, 23);
        Start("01_Scene_Departure", 1.5f);
        Do("tap Cosmo", "wait 1.5");
        Assert.Equal(24, AchievementHelper.GetAchievementValue(A.PYB_COSMO_25_TIMES));

        // Only what was saved to PlayerPrefs survives this restart, so the count of 24 must carry
        // over for the next Cosmo tap to make it 25.
        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start("01_Scene_Departure", 1.5f);
        // The fourth tagged character tapped grants all animations; Cosmo leaving its click state the 25th time
        // grants his. The pop-ups queue; each is saved, open, when it reaches the journal button.
        Do("tap PumpingWoman", "wait 1.5", "tap Family", "wait 1.5", "tap Fikus", "wait 1.5", "tap Cosmo");
        Vector3 button = GameObject.Find("btnJournal").transform.position, last = Vector3.zero;
        var sticker = GameObject.Find("Sticker_PYB_ALL_ANIMATIONS").transform;
        // The sticker variable is never reassigned; the loop ends when it compares equal to null,
        // as a destroyed Unity object does, and on every frame before that the achievement must
        // still be unsaved.
        while (sticker != null)
        {
            Assert.False(AchievementHelper.GetAchievement(A.PYB_ALL_ANIMATIONS));
            last = sticker.position;
            Player.Step();
        }
        // Its last position before it vanished must lie within 80 units of the button in x and y.
        Assert.True(Vector2.Distance(last, button) < 80, "ended at " + last);
        Assert.True(AchievementHelper.GetAchievement(A.PYB_ALL_ANIMATIONS) && AchievementHelper.IsOpen(A.PYB_ALL_ANIMATIONS));
        // Counter "1" once the first sticker has landed; the Cosmo sticker is still queued, lands
        // within the next 3 s and makes it "2".
        Assert.Equal("1", Counter());
        Assert.NotNull(GameObject.Find("Sticker_PYB_COSMO_25_TIMES"));
        Do("wait 3");
        Assert.True(AchievementHelper.GetAchievement(A.PYB_COSMO_25_TIMES));
        Assert.Equal("2", Counter());
        NoExceptions();
    }

    [Fact]
    public void APopUpLeftWithItsSceneIsKeptAndLetsTheNextShow()
    {
        Start("01_Scene_Departure", 1.5f);
        // Four taps with no waits between them; 0.3 s later the all-animations pop-up is up but
        // not yet saved.
        Do("tap Cosmo", "tap Family_body", "tap Fikus", "tap PumpingWoman", "wait 0.3");
        Assert.NotNull(GameObject.Find("Sticker_PYB_ALL_ANIMATIONS"));
        // The scene is left while that pop-up is still up; in the security scene three Cosmo taps
        // grant SEC_COSMO_3_TIMES, whose sticker has landed and gone by the end of the 6 s wait.
        Do("tap btnNext", "wait 2", "tap Cosmo", "wait 1.5", "tap Cosmo", "wait 1.5", "tap Cosmo", "wait 6");
        Assert.Equal("02_Scene_Security", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Sticker_SEC_COSMO_3_TIMES"));
        // The pop-up left behind is still saved and open, and both achievements count toward the
        // counter.
        Assert.True(AchievementHelper.GetAchievement(A.PYB_ALL_ANIMATIONS) && AchievementHelper.IsOpen(A.PYB_ALL_ANIMATIONS));
        Assert.True(AchievementHelper.GetAchievement(A.SEC_COSMO_3_TIMES));
        Assert.Equal("2", Counter());
        NoExceptions();
    }

    [Fact]
    public void SecurityAllAnimationsCountsACharacterAnimatedByAnother()
    {
        Start("02_Scene_Security", 1.5f);
        Do("tap Cosmo", "tap Patschulke", "tap Officer", "tap Traveller", "tap Lu", "wait 2");
        Assert.NotNull(GameObject.Find("Sticker_SEC_ALL_ANIMATIONS"));
        NoExceptions();
    }

    [Fact]
    public void ThumbnailsOpenTheirPageAndStickNearTheirSpotOrSnapBack()
    {
        // Seven achievements are saved before the journal opens; the tray holds five thumbnails,
        // and JournalMore shows that there are more.
        foreach (var a in new[] { A.PYB_ALL_ANIMATIONS, A.PYB_100_ITEMS, A.SEC_ALL_LEVEL, A.MAC_FIND_COSMO, A.SRU_ALL_LEVEL, A.CBP_ALL_LEVEL, A.BLK_ALL_LEVEL })
            AchievementHelper.SetAchievement(a);
        Start("07_Journal");
        Assert.Equal(0, Page());
        Assert.Equal("7", Counter());
        Assert.Equal(5, Thumbs());
        Assert.True(Shown("JournalMore"));

        // Dropped at 300,-300 after a 2 s drag, the thumbnail turns the book to its page 1 but
        // snaps back to its tray spot at -350,335 without placing its sticker.
        Do("drag Thumb_PYB_100_ITEMS 300,-300 2");
        Assert.Equal(1, Page());
        Assert.Equal(new Vector3(-350, 335), GameObject.Find("Thumb_PYB_100_ITEMS").transform.position);
        Assert.True(AchievementHelper.IsOpen(A.PYB_100_ITEMS));
        Assert.False(Shown("Sticker_PYB_100_ITEMS"));

        // Dropped at -330,80, near its spot on page 1, the thumbnail is removed, its sticker
        // shows, the achievement is no longer open and the counter drops from 7 to 6.
        Do("drag Thumb_PYB_ALL_ANIMATIONS -330,80 1");
        Assert.Null(GameObject.Find("Thumb_PYB_ALL_ANIMATIONS"));
        Assert.True(Shown("Sticker_PYB_ALL_ANIMATIONS"));
        Assert.False(AchievementHelper.IsOpen(A.PYB_ALL_ANIMATIONS));
        Assert.Equal("6", Counter());
        // Six remain, so six thumbnails now fit, JournalMore hides, and PYB_100_ITEMS has moved
        // 100 units left to -450,335.
        Assert.Equal(6, Thumbs());
        Assert.False(Shown("JournalMore"));
        Assert.Equal(new Vector3(-450, 335), GameObject.Find("Thumb_PYB_100_ITEMS").transform.position);
        NoExceptions();
    }

    [Fact]
    public void PagesTurnByTapAndSwipeWithinTheirEndsHintAndKeepABookmark()
    {
        Start("07_Journal");
        // On the cover a tap on the left side does nothing, as page 0 is the lower end.
        Do("tap Book_emptyLeft");
        Assert.Equal(0, Page());
        // A tap turns to page 1, then a quick 0.1 s leftward drag on the right side swipes on to
        // page 2; the opposite swipe goes back to 1.
        Do("tap Book_emptyRight", "drag Book_emptyRight -300,-70 0.1", "wait 0.3");
        Assert.Equal(2, Page());
        Do("drag Book_emptyLeft 300,-70 0.1", "wait 0.3");
        Assert.Equal(1, Page());
        // Six taps from page 1 would reach 7, but page 6 is the last, so the sixth tap does
        // nothing.
        for (int i = 0; i < 6; i++) Do("tap Book_emptyRight");
        Assert.Equal(6, Page());

        // After 6.5 s without input on the last page only the left indicator shows, as nothing
        // lies to the right; a second later it is hidden again.
        Do("wait 6.5");
        Assert.True(Shown("PageIndicator_left") && !Shown("PageIndicator_right"));
        Do("wait 1");
        Assert.False(Shown("PageIndicator_left"));

        // Going home and back, the last scene loaded is the journal, and it reopens on page 6
        // rather than on the cover.
        Do("tap btnHome", "wait 2", "tap btnJournal", "wait 2");
        Assert.Equal("[scene] 07_Journal", log.ToString().Split('\n').Last(l => l.StartsWith("[scene]")).Trim());
        Assert.Equal(6, Page());

        // Quitting saves the bookmark too.
        Do("tap Book_emptyLeft", "quit");
        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start("07_Journal");
        // Page 5 is the bookmark written when the game quit.
        Assert.Equal(5, Page());
        NoExceptions();
    }

    [Fact]
    public void ResetClearsEveryAchievementAndRebuildsTheJournal()
    {
        // Two saved achievements, PYB_100_ITEMS not open, a count of 5 and bookmark 3 give the
        // reset something to clear.
        AchievementHelper.SetAchievement(A.PYB_ALL_ANIMATIONS);
        AchievementHelper.SetAchievement(A.PYB_100_ITEMS);
        AchievementHelper.SetIsOpen(A.PYB_100_ITEMS, false);
        AchievementHelper.SetAchievementValue(A.PYB_COSMO_25_TIMES, 5);
        PlayerPrefs.SetInt("player.prefs.bookmark", 3);
        Start("07_Journal");
        // With a bookmark and an open sticker it opens on that sticker's page.
        Assert.Equal(1, Page());
        Assert.True(Shown("Sticker_PYB_100_ITEMS"));

        Find<Journal>().ResetArchievments();
        Do("wait 0.5");
        Assert.Equal(0, Page());
        // This also passes for an empty map, so it does not check that the entries are still
        // there.
        Assert.DoesNotContain(true, AchievementHelper.GetMap().Values);
        Assert.Equal(0, AchievementHelper.GetAchievementValue(A.PYB_COSMO_25_TIMES));
        // -1 is the default passed in, so it shows the bookmark key has been deleted or set to -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("player.prefs.bookmark", -1));
        Assert.Equal(0, Thumbs());
        Assert.False(Shown("JournalBubble"));
        Assert.Equal("", Counter());
        // Page 1 now holds exactly one PYB_100_ITEMS sticker, hidden, so the rebuild left no
        // duplicate from before the reset.
        Do("tap Book_emptyRight");
        Assert.Single(Object.FindObjectsOfType<Sticker>(), s => s.name == "Sticker_PYB_100_ITEMS");
        Assert.False(Shown("Sticker_PYB_100_ITEMS"));
        NoExceptions();
    }
}
