// The scene setups the host registers, one per scene name the game loads. Engine scenes are not part of the
// project: each setup builds only the objects its scripts look up, bind or need (see Kit).
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        Player.RegisterScene("00_Home", Home);
        Player.RegisterScene("00_Loading", LoadingScene);
        Player.RegisterScene("01_Scene_Departure", Departure);
        Player.RegisterScene("02_Scene_Security", Security);
        Player.RegisterScene("03_Scene_Gate", Gate);
        Player.RegisterScene("04_Scene_OnBoard", OnBoard);
        Player.RegisterScene("05_Scene_Cockpit", Cockpit);
        Player.RegisterScene("06_Scene_Destination", Destination);
        Player.RegisterScene("07_Journal", JournalScene);
        Player.RegisterScene("01_Game_PYB", GamePYB);
        Player.RegisterScene("02_Game_SEC", GameSEC);
        Player.RegisterScene("03_Game_MAC", GameMAC);
        Player.RegisterScene("04_Game_SRU", GameSRU);
        Player.RegisterScene("05_Game_CBP", GameCBP);
        Player.RegisterScene("06_Game_BLK", GameBLK);
    }

    /// <summary>The empty scene passed through between two scenes.</summary>
    static void LoadingScene()
    {
        Kit.MainCamera();
    }

    /// <summary>The navigation bar every scene has: seven buttons on the "Navigation" layer (placed so that the
    /// 170 units NavigationBar shifts the group right on Home keep Journal and Speaker on screen).</summary>
    public static NavigationBar NavigationBar()
    {
        var bar = Kit.Obj("NavigationBar").AddComponent<NavigationBar>();
        var group = Kit.Obj("groupButtons", bar.transform, 0, 0, -50).transform;
        bar.groupButtons = group;
        bar.btnIntro = Button<NavigationIntro>("btnIntro", group, -600, 440, "_play", "_stop");
        bar.btnInfo = Button<NavigationButton>("btnInfo", group, -480, 440, "_icon");
        bar.btnHome = Button<NavigationButton>("btnHome", group, -600, 440, "_icon");
        var journal = Button<NavigationJournal>("btnJournal", group, 360, 440, "_icon");
        journal.objCounter = Kit.Obj("objCounter", journal.transform, 40, 40);
        Kit.Sprite(journal.objCounter, 40, 40, "GUI", 5);
        journal.txtCounter = Kit.Text("txtCounter", journal.objCounter.transform).gameObject.AddComponent<MultiLanguageText>();
        bar.btnJournal = journal;
        bar.btnSpeaker = Button<NavigationSpeaker>("btnSpeaker", group, 480, 440, "_on", "_off");
        var previous = Button<NavigationArrow>("btnPrevious", group, -640, 0, "_on", "_off");
        previous.direction = NavigationArrow.Direction.LEFT;
        var next = Button<NavigationArrow>("btnNext", group, 640, 0, "_on", "_off");
        next.direction = NavigationArrow.Direction.RIGHT;
        bar.btnPrevious = previous;
        bar.btnNext = next;
        return bar;
    }

    static T Button<T>(string name, Transform group, float x, float y, params string[] sprites) where T : NavigationButton
    {
        var go = Kit.Obj(name, group, x, y);
        go.layer = LayerMask.NameToLayer("Navigation");
        go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        var controller = new AnimatorController(name);
        controller.State(name + "_hidden").On("slide_in", name + "_slide_in");
        controller.State(name + "_slide_in", 0.3f, false).Then(name + "_idle");
        controller.State(name + "_idle").On("click", name + "_click");
        controller.State(name + "_click", 0.3f, false).Then(name + "_idle");
        var button = go.AddComponent<T>();
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        foreach (var s in sprites) Kit.Sprite(Kit.Obj(name + s, go.transform), 100, 100, "GUI", 1).gameObject.layer = go.layer;
        return button;
    }

    /// <summary>What every scene starts with: camera, its sounds and the navigation bar.</summary>
    static void Common(params string[] sounds)
    {
        Kit.MainCamera();
        Kit.Sounds(sounds);
        NavigationBar();
    }
}
