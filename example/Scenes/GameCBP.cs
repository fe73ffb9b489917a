// Scene setup for GameCBP (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void GameCBP()
    {
        Common();
        var game = Kit.Obj("CBP_Game").AddComponent<CBP_Game>();
        game.buttons = new List<string> { "Red", "Yellow", "Green", "Blue" };
        for (int i = 0; i < game.buttons.Count; i++)
        {
            // The "blink" state leaves by itself after its length; leaving it tells the game the blink is over.
            var blink = new AnimatorController(game.buttons[i]);
            blink.State("idle").On("blink", "blink");
            blink.State("blink", 0.5f, false).Then("idle");
            Kit.Character(game.buttons[i], null, -450 + 300 * i, 0, blink).gameObject.AddComponent<CBP_Play>();
        }
    }
}
