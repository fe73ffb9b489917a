// Scene setup for GameSRU (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void GameSRU()
    {
        Common("GameNegative", "walking", "jump", "crouch", "bump", "stumble", "win", "lose", "Wish");

        // The stewardess: SRU_Game places her parent; her trigger box meets the barriers' (they carry the Rigidbody).
        var stewardess = Kit.Obj("Stewardess", Kit.Obj("StewardessParent").transform);
        var character = stewardess.AddComponent<SRU_Character>();
        stewardess.AddComponent<AF2DCharacter>();
        stewardess.GetComponent<Animator>().runtimeAnimatorController = StewardessController();
        var body = stewardess.AddComponent<BoxCollider>();
        body.size = new Vector3(100, 400, 1);
        body.isTrigger = true;

        var game = Kit.Obj("SRU_Game").AddComponent<SRU_Game>();
        game.stewardess = character;
        // The range zone the barriers look for, named like the game object: ahead of the stewardess.
        var zone = game.gameObject.AddComponent<BoxCollider>();
        zone.center = new Vector3(-225, 0, 0);
        zone.size = new Vector3(350, 1050, 1);
        zone.isTrigger = true;
        game.passengers = new List<AF2DCharacter>();
        for (int i = 0; i < 7; i++)
            game.passengers.Add(Player.BuildAsset(() => new GameObject("Passenger" + i).AddComponent<AF2DCharacter>()));
        game.spriteAirplane = new[] { Sprite.Blank("Floor", 400, 1050), Sprite.Blank("Flap", 150, 300), Sprite.Blank("Bubble", 150, 150), Sprite.Blank("Bag", 150, 150) };
        game.spriteItems = new Sprite[11];
        for (int i = 0; i < 11; i++) game.spriteItems[i] = Sprite.Blank("Item" + (i + 1), 100, 100);
        game.textMeshServicesCounter = Kit.Text("ServicesCounter", null, 500, 400);
    }

    /// <summary>Runs once "play" is set; each action plays once back to the run; jump and crouch move her box.</summary>
    static AnimatorController StewardessController()
    {
        var c = new AnimatorController("Stewardess");
        c.State("Stewardess_idle").On("play", "Stewardess_run_idle");
        var run = c.State("Stewardess_run_idle").On("stop", "Stewardess_idle").On("win", "Stewardess_win");
        foreach (var (trigger, state, seconds) in new[] { ("bump", "bump", 0.5f), ("stumble", "stumble", 0.5f), ("jump", "jump", 1.2f), ("crouch", "crouch", 1.2f), ("serve", "serve", 0.5f) })
        {
            run.On(trigger, "Stewardess_" + state);
            c.State("Stewardess_" + state, seconds, false).Then("Stewardess_run_idle");
        }
        c.layers[0].Find("Stewardess_jump").Position(new Vector3(0, 250, 0));
        c.layers[0].Find("Stewardess_crouch").Position(new Vector3(0, -200, 0));
        c.State("Stewardess_win", 1.5f, false).Then("Stewardess_idle");
        c.State("Stewardess_loose", 1.5f, false).Then("Stewardess_idle");
        c.AnyState().On("loose", "Stewardess_loose");
        return c;
    }
}
