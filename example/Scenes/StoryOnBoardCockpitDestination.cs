// Scene setups for OnBoard, Cockpit, Destination (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void OnBoard()
    {
        // "Cosmo" is listed because CosmoWithSound pairs that sound with Cosmo_click; the other
        // two scenes here list it for the same reason.
        Common("Cosmo", "Locker");
        var scene = StoryScene(GameType.SRU, Achievement.SRU_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, CosmoWithSound(root, -500, -350), Achievement.SRU_FIND_COSMO, 1);
        Counts(scene, Guy("Waldi", root, -250, -350), Achievement.SRU_WALDI_25_TIMES, 25);
        // TappableIn passes a null controller through, unlike Guy, so the locker has no states;
        // its parts open and close sit at orders 0 and 1.
        TappableIn("OBO_Locker", root, -300, 200, null, "open", "close").gameObject.AddComponent<OBO_Locker>();
        GameTrigger(GameType.SRU);
    }

    static void Cockpit()
    {
        Common("Cosmo", "CabineLights", "PanelLights", "DeskWithSandwich_01", "DeskWithSandwich_02");
        var scene = StoryScene(GameType.CBP, Achievement.CBP_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, CosmoWithSound(root, -500, -350), Achievement.CBP_FIND_COSMO, 1);
        Counts(scene, Guy("Bubbles", root, -250, -350), Achievement.CBP_BUBBLES_50_TIMES, 50);

        // Skies starts in Skies_idleday, the first state SwapController adds; it is made
        // unclickable and listed as the other character of the button's MultiCharacterClick.
        var skies = Kit.Character("Skies", root, 0, 300, SwapController("Skies", "Skies_idleday", "Skies_daytonight", "Skies_idlenight", "Skies_nighttoday", 1f));
        skies.isClickable = false;
        // The button swaps DayOn and DayOff in 0.5 s while the skies take 1 s, so the button
        // reaches an idle state half a second before the sky does.
        var button = TappableIn("DaylightButtons", root, 0, 100, SwapController("DaylightButtons", "DaylightButtons_DayOn_idle", "DaylightButtons_DayOff_tap",
            "DaylightButtons_DayOff_idle", "DaylightButtons_DayOn_tap", 0.5f));
        button.gameObject.AddComponent<MultiCharacterClick>().otherCharacters = new List<AF2DCharacter> { skies };
        var nightAndDay = button.gameObject.AddComponent<COC_NightAndDay>();
        nightAndDay.characterSkies = skies;
        // The balloon's controller starts shown, Ballon_idle being its default, and the UFO's
        // starts in UFO_hidden, matching the UFO being made unclickable next.
        nightAndDay.characterBallon = TappableIn("Ballon", root, -250, 300, FadeController("Ballon", true));
        nightAndDay.characterUFO = TappableIn("UFO", root, 250, 300, FadeController("UFO", false));
        nightAndDay.characterUFO.SetClickability(false);

        var cabin = TappableIn("COC_CabineLights", root, -450, 100, null, "blue", "orange");
        // With no controller the cabin's look comes only from its sprites; the first
        // SpriteRenderer found under it starts hidden.
        cabin.GetComponentsInChildren<SpriteRenderer>()[0].enabled = false;
        cabin.gameObject.AddComponent<COC_CabineLights>().soundName = "CabineLights";
        TappableIn("COC_MiddleLight", root, -250, 100, null, "row1", "row2", "row3").gameObject.AddComponent<COC_MiddleLight>();
        TappableIn("COC_PanelLights", root, 250, 100, null, "1", "2", "3").gameObject.AddComponent<COC_PanelLights>().soundName = "PanelLights";
        // Five parts at orders 0 to 4 and one trigger, "desk", which plays DeskWithSandwich_desk
        // for 0.5 s.
        TappableIn("DeskWithSandwich", root, 450, 100, Kit.Triggers("DeskWithSandwich", "desk"), "desk", "sandwich1", "sandwich2", "sandwich3", "sandwich4")
            .gameObject.AddComponent<COC_Sandwich>();
        GameTrigger(GameType.CBP);
    }

    static void Destination()
    {
        Common("Cosmo", "suitcasesFront");
        var scene = StoryScene(GameType.BLK, Achievement.BLK_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, CosmoWithSound(root, -500, -350), Achievement.BLK_COSMO_10_TIMES, 10);
        Counts(scene, Guy("Photographer", root, -250, -350), Achievement.BLK_TAKE_PHOTO_100_TIMES, 100);

        // The slide's Animation Event brings the next location and candy behind the doors.
        var slide = Kit.Clicky("DES_SlidingDoors", "click", "DES_SlidingDoors_slide", 2f);
        // Find looks the state up by the name given to Clicky; Event's default point 1 puts
        // SwitchLocation at the end of the 2 s slide, in the frame the doors return to idle.
        slide.layers[0].Find("DES_SlidingDoors_slide").Event("SwitchLocation");
        var doors = TappableIn("DES_SlidingDoors", root, 0, 100, slide, "doors").gameObject.AddComponent<DES_SlidingDoors>();
        // Both lists are replaced by new empty ones before the loop fills them, so index i of
        // locations and of candy refer to the same slot.
        doors.locations = new List<DES_SlidingDoors.Location>();
        doors.spritesCandy = new List<SpriteRenderer>();
        for (int i = 0; i < 3; i++)
        {
            doors.locations.Add(new DES_SlidingDoors.Location());
            // Location sprites draw at order -2 and candy at -1: both behind the doors part at
            // order 0, candy in front of its location.
            doors.locations[i].sprites.Add(Kit.Sprite(Kit.Obj("Location" + i, doors.transform), 100, 100, "Main", -2));
            doors.spritesCandy.Add(Kit.Sprite(Kit.Obj("Candy" + i, doors.transform), 50, 50, "Main", -1));
        }

        TappableIn("DES_FlyingPlane1", root, -300, 300, Kit.Clicky("DES_FlyingPlane1", "click", "DES_FlyingPlane1_fly", 3f)).gameObject.AddComponent<DES_FlyingPlane>();
        TappableIn("DES_FlyingPlane2", root, 300, 300, Kit.Clicky("DES_FlyingPlane2", "click", "DES_FlyingPlane2_fly", 3f)).gameObject.AddComponent<DES_FlyingPlane>().delayOnStart = true;
        TappableIn("SuitcaseFront", root, 450, 100, null, "body", "sticker1", "sticker2", "sticker3").gameObject.AddComponent<DES_SuitcaseFront>();

        var shake = Kit.Clicky("DES_IndianGrandfather");
        shake.layers[0].Find("DES_IndianGrandfather_click").Event("ShakeFlowers", 0.5f);
        var grandfather = TappableIn("DES_IndianGrandfather", root, 250, -350, shake).gameObject.AddComponent<DES_IndianGrandfather>();
        grandfather.ParticleFlowerLeaves = Kit.Obj("FlowerLeaves", grandfather.transform).AddComponent<ParticleSystem>();

        var leaves = Kit.Clicky("DES_Fikus");
        leaves.layers[0].Find("DES_Fikus_click").Event("SpawnLeaves", 0.5f);
        TappableIn("DES_Fikus", root, -450, 100, leaves).gameObject.AddComponent<DES_Fikus>();
        GameTrigger(GameType.BLK);
    }

    /// <summary>
    /// Like Guy but always tagged, and the controller is used as given, null included, in which
    /// case the Animator has no states.
    /// </summary>
    static AF2DCharacter TappableIn(string name, Transform scene, float x, float y, AnimatorController controller, params string[] parts)
    {
        var character = Kit.Character(name, scene, x, y, controller, parts);
        character.tag = "Achievement";
        return character;
    }

    static AF2DCharacter CosmoWithSound(Transform scene, float x, float y)
    {
        // Cosmo's click state is Cosmo_click, the name both the CharacterSound entry and Counts
        // look for.
        var cosmo = TappableIn("Cosmo", scene, x, y, Kit.Clicky("Cosmo"));
        cosmo.gameObject.AddComponent<CharacterSound>().sounds.Add(new CharacterSound.StateSound { soundName = "Cosmo", stateName = "Cosmo_click" });
        return cosmo;
    }

    /// <summary>Two idle states swapped on "click", each way through a state of the given length.</summary>
    static AnimatorController SwapController(string name, string idleA, string toB, string idleB, string toA, float seconds)
    {
        // idleA, added first, is the default; for the skies: idleday, click, daytonight 1 s,
        // idlenight, click, nighttoday 1 s; a click set during a transit state stays pending until
        // the next idle.
        var c = new AnimatorController(name);
        c.State(idleA).On("click", toB);
        c.State(toB, seconds, false).Then(idleB);
        c.State(idleB).On("click", toA);
        c.State(toA, seconds, false).Then(idleA);
        return c;
    }

    /// <summary>A character that fades out and in, and plays its click while shown.</summary>
    static AnimatorController FadeController(string name, bool shown)
    {
        // When not shown, hidden is added first and becomes the default state; when shown, it is
        // added last, so idle is the default.
        var c = new AnimatorController(name);
        if (!shown) c.State(name + "_hidden").On("fade_in", name + "_idle");
        c.State(name + "_idle").On("fade_out", name + "_hidden").On("click", name + "_click");
        // Pick checks trigger transitions before exit time, so "fade_out" cuts the 1 s click
        // short; hidden answers only "fade_in".
        c.State(name + "_click", 1f, false).Then(name + "_idle").On("fade_out", name + "_hidden");
        if (shown) c.State(name + "_hidden").On("fade_in", name + "_idle");
        return c;
    }
}
