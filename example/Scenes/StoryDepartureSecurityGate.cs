// Scene setups for Departure, Security, Gate (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Every character goes under the Scene object's transform; the counted ones use Guy's default
    /// controller, whose click state is name + "_click", the state Counts watches.
    /// </summary>
    static void Departure()
    {
        Common("CargoSign", "Clock", "ScaleGreen", "ScaleOrange", "ScaleRed", "SignLetters", "SignLettersArrow", "Pumping");
        var scene = StoryScene(GameType.PYB, Achievement.PYB_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, Guy("Cosmo", root, -400, -300), Achievement.PYB_COSMO_25_TIMES, 25);

        var woman = Kit.Clicky("PumpingWoman");
        // states[1] is Clicky's second state, PumpingWoman_click, 1 s long; Puff fires at its
        // midpoint, 0.5 s, on any of the object's scripts with a Puff method, and the Animator
        // logs an error if none has one.
        woman.layers[0].states[1].Event("Puff", 0.5f);
        var pumping = Guy("PumpingWoman", root, -250, -300, woman);
        // The cloud comes from Kit.Character, so it carries no "Achievement" tag; its one
        // transition is idle to Cloud_cloud on "cloud", back after 0.5 s.
        pumping.gameObject.AddComponent<DEP_PumpingWoman>().characterCloud = Kit.Character("Cloud", root, -250, -150, Kit.Triggers("Cloud", "cloud"));
        // The state name must equal the click state Clicky generated, and the sound name one given
        // to Common, for this pairing to match.
        pumping.gameObject.AddComponent<CharacterSound>().sounds.Add(new CharacterSound.StateSound { soundName = "Pumping", stateName = "PumpingWoman_click" });
        Counts(scene, pumping, Achievement.PYB_PUMPING_10_TIMES, 10);

        // Triggers gives Family_click and Family_hat, each 0.5 s back to idle, and its second loop
        // lets each trigger cut into the other's state: "hat" set during Family_click jumps
        // straight to Family_hat.
        var family = Guy("Family", root, -100, -300, Kit.Triggers("Family", "click", "hat"));
        var hat = Kit.Part("Family_hat", family.transform, 0, 70, 60, 40, "Main", 1);
        var custom = family.gameObject.AddComponent<CustomCharacterClick>();
        custom.otherCharacters = new List<AF2DCharacter> { Guy("Child", root, 50, -300, null, false) };
        var hatTrigger = new CustomCharacterClick.SpriteTrigger { triggerName = "hat" };
        hatTrigger.sprites.Add(hat.GetComponent<SpriteRenderer>());
        custom.spriteTriggerList.Add(hatTrigger);
        family.gameObject.AddComponent<CustomCharacterClickTimeout>().timeout = 3f;

        // Kit.Character with a null controller leaves the Animator without one, so the sign has no
        // states and its update is skipped; it is also untagged, unlike Guy characters.
        var sign = Kit.Character("CargoSign", root, 300, -100, null, "board").gameObject.AddComponent<DEP_CargoSign>();
        sign.soundName = "CargoSign";
        // The drive state has no trigger transition, so a "click" set during its 4 s stays pending
        // and restarts the drive once idle is reached.
        var car = new AnimatorController("Cargotowcar");
        car.State("Cargotowcar_idle").On("click", "Cargotowcar_drive");
        car.State("Cargotowcar_drive", 4f, false).Then("Cargotowcar_idle");
        sign.characterCar = Kit.Character("Cargotowcar", root, 450, -300, car);
        sign.characterDriver = Guy("Driver", root, 350, -300, null, false);
        sign.characterUmbrellla = Guy("Umbrella", root, 200, -300, null, false);
        // Each on/off pair is two sprites without colliders at order 2 over the board; the on
        // sprites start disabled, the off ones enabled.
        sign.spriteArrowOn = Look("CargoSign_arrow_on", sign.transform, false);
        sign.spriteArrowOff = Look("CargoSign_arrow_off", sign.transform);
        sign.spriteDrawingOn = Look("CargoSign_drawing_on", sign.transform, false);
        sign.spriteDrawingOff = Look("CargoSign_drawing_off", sign.transform);

        var clock = Kit.Character("Clock", root, -400, 250, null, "face").gameObject.AddComponent<DEP_Clock>();
        clock.soundName = "Clock";
        Kit.Obj("Clock_minute", clock.transform);
        Kit.Obj("Clock_hour", clock.transform);

        var scale = Kit.Character("Scale", root, 250, 150, null, "body").gameObject.AddComponent<DEP_Scale>();
        // Sound names run green, orange, red, the same order as the colour sprites made next, all
        // of which start hidden.
        scale.soundNames = new[] { "ScaleGreen", "ScaleOrange", "ScaleRed" };
        foreach (var color in new[] { "_green", "_orange", "_red" }) Look("Scale" + color, scale.transform, false);
        // The needle hangs under an empty handle object, so moving or turning the handle carries
        // the needle with it.
        Look("Scale_needle", Kit.Obj("Scale_handle", scale.transform).transform);

        var letters = Kit.Character("SignLetters", root, -100, 250, null, "board").gameObject.AddComponent<DEP_SignLetters>();
        letters.soundName = "SignLetters";
        letters.letterSprites = Looks(letters.transform, "SignLetters_A", "SignLetters_B");
        var arrow = Kit.Character("SignLettersArrow", root, 50, 250, null, "board").gameObject.AddComponent<DEP_SignLettersArrow>();
        arrow.soundName = "SignLettersArrow";
        arrow.letterSprites = Looks(arrow.transform, "SignLettersArrow_A", "SignLettersArrow_B");
        arrow.arrowSprites = Looks(arrow.transform, "SignLettersArrow_left", "SignLettersArrow_right");

        // At PE_FikusLeaves' own position, where the script spawns it.
        var fikus = Kit.Clicky("Fikus");
        // Both events sit on Fikus_click, 1 s long: SpawnLeaves at 0.2 s, CleanUp at the end,
        // which Tick fires before checking exit time, so in the same frame the state returns to
        // idle.
        fikus.layers[0].states[1].Event("SpawnLeaves", 0.2f).Event("CleanUp", 1f);
        Guy("Fikus", root, -520, 80, fikus).gameObject.AddComponent<DEP_Fikus>().cleanerMan = Guy("CleanerMan", root, -400, -100, null, false);

        GameTrigger(GameType.PYB);
    }

    static void Security()
    {
        Common("PatschulkeOnlyGas", "SignLettersColors");
        var scene = StoryScene(GameType.SEC, Achievement.SEC_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, Guy("Cosmo", root, -400, 100), Achievement.SEC_COSMO_3_TIMES, 3);

        var lu = Guy("Lu", root, -400, -300).gameObject.AddComponent<SEC_Lu>();
        // Lukas's click state is Lukas_tap, not Lukas_click, so it does not fit the name Counts
        // derives; he is tagged but counted nowhere.
        lu.characterLukas = Guy("Lukas", root, -250, -300, Kit.Clicky("Lukas", "click", "Lukas_tap"));
        // Both lights start off; LightsTop turns on with "on", LightsSide with "red", and "off"
        // returns either from any state.
        lu.characterLightsTop = Kit.Character("LightsTop", root, -400, -100, Lights("LightsTop", "on"));
        lu.characterLightsSide = Kit.Character("LightsSide", root, -250, -100, Lights("LightsSide", "red"));

        var patschulke = Guy("Patschulke", root, -100, -300);
        // The passenger, from Kit.Character, is untagged; Triggers wires patch and patch02 so each
        // can interrupt the other.
        patschulke.gameObject.AddComponent<SEC_Patchulke>().otherCharacters = new List<AF2DCharacter> { Kit.Character("Passenger", root, 50, -300, Kit.Triggers("Passenger", "patch", "patch02")) };
        Counts(scene, patschulke, Achievement.SEC_PATSCHULKE_5_TIMES, 5);

        var band = Kit.Character("RollingBand", root, 250, -300, null).gameObject.AddComponent<SEC_RollingBand>();
        band.otherCharacters = new List<AF2DCharacter> { Guy("Suitcase", root, 250, -150, null, false) };
        band.delayedCharacter = new List<AF2DCharacter> { Kit.Character("Scanner", root, 400, -300, Kit.Triggers("Scanner", "delay")) };

        var colors = Kit.Character("SignLettersColors", root, 0, 250, null, "board").gameObject.AddComponent<SEC_SignLettersColors>();
        colors.soundName = "SignLettersColors";
        colors.letterSprites = Looks(colors.transform, "SignLettersColors_A", "SignLettersColors_B");
        colors.colorSprites = Looks(colors.transform, "SignLettersColors_red");

        // The car is a plain Kit.Obj with an Animator added by hand: no AF2DCharacter, sprite or
        // collider, so it is not tappable and only "drive" moves it to Car_drive, 5 s then back to
        // idle.
        var car = new AnimatorController("Car");
        car.State("Car_idle").On("drive", "Car_drive");
        car.State("Car_drive", 5f, false).Then("Car_idle");
        var carObject = Kit.Obj("Car", root, 400, 0);
        carObject.AddComponent<Animator>().runtimeAnimatorController = car;
        carObject.AddComponent<SEC_Car>();

        var officer = Guy("Officer", root, -100, 100);
        var multi = officer.gameObject.AddComponent<MultiCharacterClick>();
        multi.otherCharacters = new List<AF2DCharacter> { Guy("Dog", root, 50, 100, null, false) };
        var timeout = officer.gameObject.AddComponent<MultiCharacterClickTimeout>();
        timeout.characters = new[] { officer, multi.otherCharacters[0] };
        timeout.multiCharacterClicks = new[] { multi };

        // Clicks cycle idle, 1, 2, 1, 2; the numbered states loop with no exit time, so only
        // "reset", an any-state transition checked before the state's own, brings back idle.
        var steps = new AnimatorController("Traveller");
        steps.State("Traveller_idle").On("click", "Traveller_1");
        steps.State("Traveller_1").On("click", "Traveller_2");
        steps.State("Traveller_2").On("click", "Traveller_1");
        steps.AnyState().On("reset", "Traveller_idle");
        Guy("Traveller", root, 200, 100, steps).gameObject.AddComponent<MultiAnimationClick>().resetAfterTime = true;

        GameTrigger(GameType.SEC);
    }

    static void Gate()
    {
        Common("BigPlaneFront", "FlyingPlane");
        var scene = StoryScene(GameType.MAC, Achievement.MAC_ALL_ANIMATIONS);
        var root = scene.transform;
        Counts(scene, Guy("Cosmo", root, 350, 0), Achievement.MAC_FIND_COSMO, 1);
        Counts(scene, Guy("Cake", root, 50, -300), Achievement.MAC_CAKE_10_TIMES, 10);

        var plane = new AnimatorController("BigPlane");
        plane.State("BigPlane_idle").On("nose", "BigPlane_nose");
        plane.State("BigPlane_nose", 1f, false).Then("BigPlane_idle");
        // Its only trigger is "nose"; the window part sits at order 0 and the nose part added next
        // lies 150 units right at order 1 with its own collider.
        var bigPlane = Guy("BigPlane", root, 0, 200, plane, true, "window");
        Kit.Part("BigPlane_nose", bigPlane.transform, 150, 0, 100, 100, "Main", 1);
        bigPlane.gameObject.AddComponent<GAT_BigPlane>();

        // The question is asked on each touch phase; the stewardess answers once its blend back to idle ends.
        var question = new AnimatorController("TouristMan");
        question.State("TouristMan_idle").On("question", "tab_TouristMan1");
        // Duration applies to the last transition added, the exit to idle: 1.5 s of play plus a
        // 0.25 s blend makes idle current 1.75 s after entry; "question" within the first 1.5 s
        // restarts it.
        question.State("tab_TouristMan1", 1.5f, false).On("question", "tab_TouristMan1").Then("TouristMan_idle").Duration(0.25f);
        var conversation = Kit.Obj("Conversation", root).AddComponent<GAT_Conversation>();
        conversation.tourist = Guy("TouristMan", root, -400, -300, question);
        conversation.stewardess = Guy("Stewardess", root, -250, -300, Kit.Clicky("Stewardess", "Answer", "Stewardess_answer", 1.5f));

        Guy("FlyingPlane", root, 300, 350, Kit.Clicky("FlyingPlane", "click", "FlyingPlane_fly", 3f), false, "a", "b").gameObject.AddComponent<GAT_FlyingPlane>();

        // At PE_FikusLeavesBig' own position, where the script spawns it.
        var fikus = Kit.Clicky("Fikus");
        fikus.layers[0].states[1].Event("SpawnLeaves", 0.2f).Event("CleanUp", 1f);
        Guy("Fikus", root, -450, 150, fikus).gameObject.AddComponent<GAT_Fikus>();

        Guy("Pilot", root, 200, -300, null, false).gameObject.AddComponent<CharacterClickTimer>();

        GameTrigger(GameType.MAC);
    }

    /// <summary>The Scene component; the characters are created under it.</summary>
    static Scene StoryScene(GameType type, Achievement all)
    {
        // Made without a parent at the origin; every character given this transform as root ends
        // up under it.
        var scene = Kit.Obj("Scene").AddComponent<Scene>();
        scene.gameType = type;
        scene.achievementAllAnim = all;
        return scene;
    }

    /// <summary>A character achievement counted on leaving its click state.</summary>
    static void Counts(Scene scene, AF2DCharacter character, Achievement achievement, int count)
    {
        // The watched state comes from the object's name: Guy("Cake") with no controller has
        // Cake_click, which matches.
        scene.characterAchievements.Add(new Scene.CharacterAchievement { character = character, achievement = achievement, state = character.name + "_click", count = count });
    }

    /// <summary>A character with a click state (its own when none is given), tagged "Achievement" unless told.</summary>
    static AF2DCharacter Guy(string name, Transform parent, float x, float y, AnimatorController controller = null, bool achievement = true, params string[] parts)
    {
        // Unlike Kit.Character, Guy never leaves the Animator without a controller: null becomes
        // Clicky(name), with name_idle and name_click.
        var character = Kit.Character(name, parent, x, y, controller ?? Kit.Clicky(name), parts);
        if (achievement) character.gameObject.tag = "Achievement";
        return character;
    }

    /// <summary>A light that switches on by a trigger and off by "off", from any state.</summary>
    static AnimatorController Lights(string name, string on)
    {
        var c = new AnimatorController(name);
        c.State(name + "_off");
        c.State(name + "_" + on);
        // The off state, added first, is the default; both transitions hang on the any state,
        // which Pick checks before a state's own, and each needs its trigger, so "on" while on
        // restarts it.
        c.AnyState().On(on, name + "_" + on).On("off", name + "_off");
        return c;
    }

    /// <summary>A sprite without a collider.</summary>
    static SpriteRenderer Look(string name, Transform parent, bool enabled = true)
    {
        // Order 2 draws it above a character's parts at orders 0 and 1; with the collider flag
        // false it never catches taps.
        var sprite = Kit.Part(name, parent, 0, 0, 100, 100, "Main", 2, false).GetComponent<SpriteRenderer>();
        sprite.enabled = enabled;
        return sprite;
    }

    static List<SpriteRenderer> Looks(Transform parent, params string[] names)
    {
        var list = new List<SpriteRenderer>();
        foreach (var n in names) list.Add(Look(n, parent));
        return list;
    }

    /// <summary>The GameTrigger with its GameTriggerSprite, away from the dialog's buttons.</summary>
    static void GameTrigger(GameType type)
    {
        var trigger = Kit.Obj("GameTrigger", null, 500, -100).AddComponent<GameTrigger>();
        trigger.gameType = type;
        // Clicky with trigger "indicate": GameTrigger_idle to GameTrigger_indicate for 1 s and
        // back.
        trigger.GetComponent<Animator>().runtimeAnimatorController = Kit.Clicky("GameTrigger", "indicate");
        // The sprite child is 150 by 150 with a matching collider, larger than the 100 unit
        // character parts.
        Kit.Part("GameTriggerSprite", trigger.transform, 0, 0, 150, 150);
    }
}
