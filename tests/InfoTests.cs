/*
 * Exercises the info screen that btnInfo opens: its lock, the topic menu, the scrolling text and
 * the ways to close it. LockShown and MenuShown read whether the lock's and the menu's content
 * objects are active. Unlock opens the lock with a two-finger drag down from 0,300 to 0,-300.
 * Topic buttons are tapped by coordinate; they sit 45 units apart from y = 250 down.
 */
using UnityEngine;
using Xunit;

/// <summary>The info screen behind the parental gate: the two-finger unlock, the topics, scrolling, closing.</summary>
public class InfoTests : GameTest
{
    static HomeInfo Info { get { return Find<HomeInfo>(); } }
    static bool LockShown { get { return Info.infoLock.content.activeSelf; } }
    static bool MenuShown { get { return Info.content.activeSelf; } }

    /// <summary>
    /// The 600-unit two-finger drag is above the 460 the lock needs.
    /// </summary>
    void Unlock() { Do("tap btnInfo", "wait 1", "drag2 0,300 0,-300", "wait 1"); }

    [Fact]
    public void OnlyATwoFingerDragDownOfMoreThan460UnlocksAndStopsTheIntro()
    {
        Start();
        Do("tap btnIntro", "wait 1");
        Assert.True(Find<NavigationIntro>().isPlaying);
        Do("tap btnInfo", "wait 1");
        Assert.True(LockShown);
        Assert.Contains("[sound] Dialog", log.ToString());

        // A one-finger drag, a 400-unit two-finger drag and an upward two-finger drag each leave
        // the lock up and the home kids in place.
        Do("drag 0,300 0,-300", "drag2 0,200 0,-200", "drag2 0,-300 0,300", "wait 1");
        Assert.True(LockShown);
        Assert.False(MenuShown);
        Assert.True(GameObject.Find("HomeKids") != null);

        int unlocks = 0;
        // Counting unlock events shows exactly one fires.
        Info.infoLock.OnUnlockEvent += () => unlocks++;
        Do("drag2 0,300 0,-300", "wait 1");
        Assert.Equal(1, unlocks);
        Assert.False(LockShown);
        Assert.True(MenuShown);
        // Unlocking removes the home kids and clouds and stops the intro.
        Assert.Null(GameObject.Find("HomeKids"));
        Assert.Null(GameObject.Find("HomeClouds"));
        Assert.False(Find<NavigationIntro>().isPlaying);
        NoExceptions();
    }

    [Fact]
    public void TopicsSwitchOpenTheirLinkOrMailAndTheTextScrolls()
    {
        Start();
        // English fixes the titles, such as Rate on the sixth button.
        LanguageManager.instance.SetLanguage(Language.EN);
        Unlock();
        var setup = Info.setup;
        for (int i = 0; i < setup.Length; i++)
            Assert.Equal(250 - 45 * i, setup[i].infoBtn.transform.position.y);
        Assert.Equal("Rate", setup[5].infoBtn.titleNormal.textMesh.text);
        Assert.True(setup[0].infoBtn.titleSelected.gameObject.activeSelf);
        Assert.True(setup[0].contentBox.activeSelf);

        // A tap at y = 160 selects topic 2, moves the arrow there and opens no link.
        Do("tap -450,160", "wait 1");
        Assert.True(setup[2].contentBox.activeSelf && setup[2].infoBtn.titleSelected.gameObject.activeSelf);
        Assert.False(setup[0].contentBox.activeSelf || setup[0].infoBtn.titleSelected.gameObject.activeSelf);
        Assert.Equal(160, Info.arrow.position.y);
        Assert.DoesNotContain("[url]", log.ToString());

        // Topic 3 at y = 115 opens a mail link and hides topic 2's content. Topic 5 at y = 25
        // opens the rating link, and the arrow follows it.
        Do("tap -450,115", "wait 1");
        Assert.Contains("[url] mailto:feedback@example.org?subject=Feedback%20on%20the%20airport%20game&body=Hello%2C%20here%20is%20my%20feedback%20on%20the%20app.\n", log.ToString());
        Assert.False(setup[2].contentBox.activeSelf);
        Do("tap -450,25", "wait 1");
        Assert.Contains("[url] https://example.org/rating\n", log.ToString());
        Assert.Equal(25, Info.arrow.position.y);

        // Back on topic 0, an upward drag of 300 moves the text to y = 300.
        Do("tap -450,250", "wait 1", "drag 150,-300 150,0");
        var text = Find<HomeInfoScroll>().transform;
        Assert.Equal(300, text.position.y, 1);
        // Counting url entries before and after shows that Url_EN opens exactly one.
        int urls = log.ToString().Split("[url]").Length;
        Do("tap Url_EN");
        Assert.Equal(urls + 1, log.ToString().Split("[url]").Length);
        // A further 1600 upward drag leaves the text between 1400 and 1500, short of the full
        // distance.
        Do("drag 150,-300 150,1300");
        Assert.InRange(text.position.y, 1400, 1500);
        NoExceptions();
    }

    [Fact]
    public void CancelBackAndCloseShutTheLockAndTheMenu()
    {
        Start();
        Do("tap btnInfo", "wait 1", "tap btnCancel", "wait 1");
        Assert.False(LockShown || MenuShown);
        // Back followed by btnPositive also leaves both closed.
        Do("tap btnInfo", "wait 1", "back", "wait 1", "tap btnPositive", "wait 1");
        Assert.False(LockShown || MenuShown);

        Unlock();
        // Close shuts the menu and brings the home kids back.
        Do("tap btnClose", "wait 1");
        Assert.False(MenuShown);
        Assert.True(GameObject.Find("HomeKids") != null);

        Unlock();
        Assert.True(MenuShown);
        // Back does the same from the open menu.
        Do("back", "wait 1");
        Assert.False(MenuShown);
        Assert.True(GameObject.Find("HomeKids") != null);
        NoExceptions();
    }
}
