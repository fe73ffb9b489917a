/*
 * Exercises the sound toggle, the intro music button, the back-key exit dialog, the language
 * choice and font switching through the GameTest harness. Each test starts the game, drives it
 * with scripted Do commands or direct calls, then checks sprite visibility, the mute flags of
 * audio sources, stored PlayerPrefs and the sound lines in the log. Restart reloads prefs from
 * their file and starts again, so tests use it to prove a setting outlives a run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundLanguageTests : GameTest
{
    /// <summary>A restart of the program: prefs come back from the file.</summary>
    void Restart()
    {
        // Prefs are reloaded before Start so start-up code reads the values saved during the
        // earlier run, not ones still held in memory.
        Player.Reset(); PlayerPrefs.Reload(); Scenes.RegisterAll();
        Start();
    }

    /// <summary>
    /// Visibility is read from the SpriteRenderer's enabled flag, so the named object must exist;
    /// on and off states are checked as two separate sprites.
    /// </summary>
    static bool Shown(string sprite) { return GameObject.Find(sprite).GetComponent<SpriteRenderer>().enabled; }
    static AudioSource[] Sources()
    {
        // Joins the sound effect sources and the music sources, so the mute checks cover every
        // audio source under both managers.
        return Find<SoundManager>().GetComponentsInChildren<AudioSource>().Concat(MusicManager.instance.GetComponentsInChildren<AudioSource>()).ToArray();
    }
    /// <summary>
    /// Counts occurrences by splitting: a log holding the line twice splits into three pieces,
    /// giving 2, and a log without it gives 0.
    /// </summary>
    int Count(string line) { return log.ToString().Split(line).Length - 1; }

    [Fact]
    public void SpeakerMutesEverySourceAndTheChoiceSurvivesARestart()
    {
        Start();
        // Baseline: nothing is muted at a fresh start, so the later checks show that the tap made
        // the change.
        Assert.All(Sources(), s => Assert.False(s.mute));
        Do("tap btnSpeaker");
        Assert.All(Sources(), s => Assert.True(s.mute));
        Assert.True(Shown("btnSpeaker_off") && !Shown("btnSpeaker_on"));
        // The defaults passed are the opposite of the expected values, so a missing key fails the
        // assertion instead of passing by chance.
        Assert.Equal(0, PlayerPrefs.GetInt("pref.sound.enabled", 1));
        Assert.Equal(0f, PlayerPrefs.GetFloat("pref.volume.default", 1));

        Restart();
        Assert.False(GameManager.instance.soundEnabled);
        Assert.True(Shown("btnSpeaker_off") && !Shown("btnSpeaker_on"));
        Assert.All(Sources(), s => Assert.True(s.mute));
        // While sound is off, tapping the intro must not start the music.
        Do("wait 0.5", "tap btnIntro", "wait 0.6");
        Assert.False(MusicManager.instance.IsPlaying("Intro"));
        Do("tap btnSpeaker");
        Assert.All(Sources(), s => Assert.False(s.mute));
        Assert.True(Shown("btnSpeaker_on"));
        // The default is again the opposite value, so only a stored 1 passes.
        Assert.Equal(1, PlayerPrefs.GetInt("pref.sound.enabled", 0));
        // Switched back on, the intro plays at once.
        Do("wait 0.5", "tap btnIntro");
        Assert.True(MusicManager.instance.IsPlaying("Intro"));
        NoExceptions();
    }

    [Fact]
    public void IntroPlaysToItsEndAndStopsOnASecondTapOrALeave()
    {
        Start();
        Do("tap btnIntro");
        Assert.Contains("[sound] Intro", log.ToString());
        Assert.True(MusicManager.instance.IsPlaying("Intro"));
        Assert.True(Shown("btnIntro_stop") && !Shown("btnIntro_play"));
        // By 8.5 s the intro has run out on its own, and the button falls back to its play sprite.
        Do("wait 8.5");
        Assert.False(MusicManager.instance.IsPlaying("Intro"));
        Assert.True(Shown("btnIntro_play") && !Shown("btnIntro_stop"));

        // A second tap half a second after the first stops the intro early.
        Do("tap btnIntro", "wait 0.5", "tap btnIntro");
        Assert.False(MusicManager.instance.IsPlaying("Intro"));
        Assert.True(Shown("btnIntro_play"));

        // Leaving for the journal stops the intro; 1.5 s covers the scene load.
        Do("wait 0.5", "tap btnIntro", "wait 0.5", "tap btnJournal", "wait 1.5");
        Assert.Equal("07_Journal", Application.loadedLevelName);
        Assert.False(MusicManager.instance.IsPlaying("Intro"));
        NoExceptions();
    }

    [Fact]
    public void BackKeyAsksBeforeQuittingUnlessTurnedOff()
    {
        Start();
        Do("back");
        var dialog = Find<Dialog>();
        Assert.True(GameManager.instance.isShowingDialog);
        Assert.Equal("Leave the airport?", dialog.txtTitle.textMesh.text);
        Assert.Equal("Do you really want to stop playing?", dialog.txtMessage.textMesh.text);
        Assert.Equal("Keep playing", dialog.txtPositive[0].textMesh.text);
        Assert.Equal("Exit", dialog.txtNegative[0].textMesh.text);
        Assert.Equal("Exit_app_0", dialog.spriteCover.sprite.name);
        // While the dialog is open, a second back press and a journal tap change nothing: the
        // scene stays home and the dialog sound is logged only once.
        Do("back", "tap btnJournal", "wait 1.5");
        Assert.Equal(1, Count("[sound] Dialog"));
        Assert.Equal("00_Home", Application.loadedLevelName);

        Do("tap btnPositive", "wait 0.5");
        Assert.False(GameManager.instance.isShowingDialog);
        Assert.False(Player.QuitRequested);
        Do("back", "tap btnNegative", "wait 0.5");
        // The count includes the earlier dialog, so 2 means this back press opened the dialog
        // again with its sound.
        Assert.Equal(2, Count("[sound] Dialog"));
        Assert.True(Player.QuitRequested);

        Restart();
        // With asking turned off, back quits at once; the count staying at 2 shows that no dialog
        // sound played this time.
        Find<Exit>().askBeforeExit = false;
        Do("back");
        Assert.True(Player.QuitRequested);
        Assert.Equal(2, Count("[sound] Dialog"));
        NoExceptions();
    }

    [Fact]
    public void DeviceLanguageUnlessAStoredChoiceAndSetLanguageSwitchesLive()
    {
        var culture = CultureInfo.CurrentCulture;
        // The culture is switched before Start so the device language the game reads is German;
        // the finally block restores it even when an assertion throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Start();
            // The same text component is kept across the switch, so its new text shows that
            // SetLanguage updates texts already on screen.
            var play = Find<Dialog>().btnPlay.GetComponentInChildren<MultiLanguageText>();
            Assert.True(Shown("Title_DE") && !Shown("Title_EN"));
            Assert.Equal("Spielen", play.textMesh.text);

            LanguageManager.instance.SetLanguage(Language.EN);
            Assert.True(Shown("Title_EN") && !Shown("Title_DE"));
            Assert.Equal("Play", play.textMesh.text);

            // After a restart under the same German culture English still shows, so the stored
            // choice outranks the device language.
            Restart();
            Assert.True(Shown("Title_EN") && !Shown("Title_DE"));
            Do("back");
            Assert.Equal("Leave the airport?", Find<Dialog>().txtTitle.textMesh.text);
        }
        finally { CultureInfo.CurrentCulture = culture; }
        NoExceptions();
    }

    [Fact]
    public void FontSwitcherSetupSwitchesEveryTextBelowIt()
    {
        Start();
        var setup = Kit.Obj("Texts").AddComponent<FontSwitcherSetup>();
        var plain = Kit.Text("Plain", setup.transform);
        // The URL text sits one level lower, under Group, showing that the setup reaches
        // descendants and not only direct children.
        var url = Kit.Text("Url", Kit.Obj("Group", setup.transform).transform);
        url.GetComponent<Renderer>().material = new Material("Arial_Masked_URL");
        setup.AddFontSwitchers(true);
        // Called twice on purpose: the single FontSwitcherMasked asserted next shows that a repeat
        // call adds no duplicate.
        setup.AddFontSwitchers(true);
        Assert.Single(plain.GetComponentsInChildren<FontSwitcherMasked>());
        Assert.Equal("Roboto_Masked", plain.GetComponent<Renderer>().material.name);
        // A material whose name marks it as URL maps to the URL variant of the Roboto material,
        // and line spacing is reduced by 0.014, compared to four decimal places.
        Assert.Equal("Roboto_Masked_Url", url.GetComponent<Renderer>().material.name);
        Assert.Equal("Roboto-Medium", url.font.name);
        Assert.Equal(1f - 0.014f, url.lineSpacing, 4);

        var other = Kit.Text("Other", Kit.Obj("Unmasked").AddComponent<FontSwitcherSetup>().transform);
        // With false the setup adds the plain FontSwitcher instead of the masked one, and the font
        // still becomes Roboto-Medium.
        other.transform.parent.GetComponent<FontSwitcherSetup>().AddFontSwitchers(false);
        Assert.NotNull(other.GetComponent<FontSwitcher>());
        Assert.Equal("Roboto-Medium", other.font.name);
        NoExceptions();
    }
}
