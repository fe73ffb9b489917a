// Scene setup for GamePYB (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void GamePYB()
    {
        Common("PYB_Sling", "PYB_OpenBag", "GamePositive", "GameNegative");
        // PYB_Camera goes on the first Camera component found.
        Object.FindObjectOfType<Camera>().gameObject.AddComponent<PYB_Camera>();

        // Item slot 0 sits at (-580, -470); PYB_load_sling moves it into the sling at (-450, -150).
        var am = Kit.Obj("AnimationManager").AddComponent<AnimationManager>();
        // The move is the sling's position minus slot 0's: (-450 - -580, -150 - -470) = (130,
        // 320).
        am.animations.list.Add(Sequence("PYB_load_sling", Move(new Vector3(130, 320, 0))));
        // Each effect is a pair of parts: the first goes to the offset, and the second passes
        // revert set to true.
        am.animations.list.Add(Sequence("PYB_bobble", Scale(new Vector3(0.1f, 0.1f, 0)), Scale(Vector3.zero, true)));
        am.animations.list.Add(Sequence("PYB_shake", Turn(new Vector3(0, 0, 10)), Turn(Vector3.zero, true)));
        am.animations.list.Add(Sequence("PYB_twist", Turn(new Vector3(0, 0, -30)), Turn(Vector3.zero, true)));

        var sling = Kit.Obj("Slingshot", null, -450, -150).AddComponent<PYB_Slingshot>();
        // The light sits 80 units above the sling's origin; the two band groups start at the
        // origin.
        sling.spriteLight = Kit.Sprite(Kit.Obj("Slingshot_light", sling.transform, 0, 80));
        sling.spriteGroupBandBack = Kit.Obj("Slingshot_bandBack", sling.transform);
        sling.spriteGroupBandFront = Kit.Obj("Slingshot_bandFront", sling.transform);

        // Beyond its triggers, the first state of the controller's first layer gets two branches
        // each for success and fail. The int "random" picks branch 0 or 1, and each branch plays a
        // 1 s clip and returns to GroundStaffWoman1_idle.
        var c = Kit.Triggers("GroundStaffWoman1", "blink", "click", "inactivity");
        foreach (var t in new[] { "success", "fail" })
            for (int r = 0; r < 2; r++)
            {
                c.layers[0].states[0].OnInt("random", r, "GroundStaffWoman1_" + t + r, t);
                c.State("GroundStaffWoman1_" + t + r, 1f, false).Then("GroundStaffWoman1_idle");
            }
        var woman = Kit.Character("Stewardess", null, 500, -250, c, "body", "hand");
        // The hand is looked up by the child name "Stewardess_hand", so it depends on how
        // Kit.Character names its parts.
        woman.gameObject.AddComponent<PYB_Stewardess>().spriteHand = woman.transform.Find("Stewardess_hand").GetComponent<SpriteRenderer>();

        var game = Kit.Obj("Game").AddComponent<PYB_Game>();
        game.bagPrefabs = new List<GameObject>();
        // Five bag templates come from Player.BuildAsset, each made by Bag.
        for (int i = 0; i < 5; i++) game.bagPrefabs.Add(Player.BuildAsset(() => Bag("Bag" + i)));
        // Three blank 80 x 80 item sprites.
        game.spriteItems = new[] { Sprite.Blank("item0", 80, 80), Sprite.Blank("item1", 80, 80), Sprite.Blank("item2", 80, 80) };
        // These sound names match those registered through Common above.
        game.soundNameSling = "PYB_Sling";
        game.soundNameOpenBag = "PYB_OpenBag";
    }

    /// <summary>A bag template: its "bag" sprite group holds the open and closed sprites.</summary>
    static GameObject Bag(string name)
    {
        var bag = Kit.Obj(name);
        bag.AddComponent<PYB_Bag>();
        var group = Kit.Obj("bag", bag.transform);
        // The "bag" child carries AF2DSpriteGroup and holds bag_open and bag_closed as its
        // children.
        group.AddComponent<AF2DSpriteGroup>();
        Kit.Sprite(Kit.Obj("bag_open", group.transform), 150, 150);
        Kit.Sprite(Kit.Obj("bag_closed", group.transform), 150, 150);
        return bag;
    }

    /// <summary>
    /// The parts are copied into a new list in the order given.
    /// </summary>
    static AnimationSequence Sequence(string name, params AnimationPart[] parts) { return new AnimationSequence(name, new List<AnimationPart>(parts)); }
    /// <summary>
    /// Move enables the first Transformation, Turn the second and Scale the third; the other two
    /// stay default. Scale and Turn pass 0.5f, while Move passes no fourth argument.
    /// </summary>
    static AnimationPart Move(Vector3 to) { return new AnimationPart(new Transformation { enabled = true, to = to }, new Transformation(), new Transformation()); }
    static AnimationPart Scale(Vector3 to, bool revert = false) { return new AnimationPart(new Transformation(), new Transformation(), new Transformation { enabled = true, to = to, revert = revert }, 0.5f); }
    static AnimationPart Turn(Vector3 to, bool revert = false) { return new AnimationPart(new Transformation(), new Transformation { enabled = true, to = to, revert = revert }, new Transformation(), 0.5f); }
}
