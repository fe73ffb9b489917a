// Scene setup for GameMAC (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void GameMAC()
    {
        Common("Switch", "GamePositive", "GameNegative", "ball", "balloon", "candle", "cheese", "luggage_strap",
            "magnet", "magnet_wagon", "mouse", "seesaw", "steam_engine", "weight", "wheel_bar");
        var game = Kit.Obj("MAC_Game").AddComponent<MAC_Game>();
        game.characterSwitch = Kit.Character("Switch", null, -560, -400, null, "on", "off");

        // One template per part type, off screen; the game clones them into the level.
        foreach (var type in new[] { "Ball", "Balloon", "Candle", "Cheese", "Magnet", "MagnetWagon", "SteamEngine", "Weight", "WheelBar" })
            MacPart<MAC_Component>(type, MacController(type));
        MacPart<MAC_Component>("LuggageStrap", MacController("LuggageStrap"), "_Suitcase");
        MacPart<MAC_Board>("Board", null, "_1", "_2");
        var band = MacPart<MAC_ElasticBand>("ElasticBand", null, "_thumb");
        float width = 100;
        foreach (var s in new[] { "_short", "_normal", "_long" })
            Kit.Sprite(Kit.Obj("ElasticBand" + s, band.transform), width *= 2, 20, "Main", 1).enabled = false;

        var mouse = MacController("Mouse");
        for (int id = 0; id < 3; id++)
        {
            mouse.layers[0].Find("Mouse_idle").OnInt("action_id", id, "Mouse_action_" + id, "action");
            mouse.State("Mouse_action_" + id, 1f, false).Then("Mouse_idle");
        }
        MacPart<MAC_Mouse>("Mouse", mouse, "_gearwheelband");

        // The seesaw rests by orientation (taken on reset) and plays its slow clip at SPEED_SLOW.
        var seesaw = new AnimatorController("Seesaw");
        foreach (var idle in new[] { "Seesaw_down_left", "Seesaw_down_right" })
            seesaw.State(idle).OnInt("speed", MAC_Seesaw.SPEED_SLOW, "Seesaw_start_slow", "start").On("start", "Seesaw_start");
        seesaw.State("Seesaw_start", 1f, false).Event("ActivateCounterPart");
        seesaw.State("Seesaw_start_slow", 2f, false).Event("ActivateCounterPart");
        seesaw.AnyState().OnInt("orientation", 0, "Seesaw_down_left", "reset").OnInt("orientation", 1, "Seesaw_down_right", "reset");
        MacPart<MAC_Seesaw>("Seesaw", seesaw);
    }

    /// <summary>A part template: root sprite and collider (overlapping parts are picked by the root's sorting order), its
    /// type, Animator and the child sprites the code finds by name.</summary>
    static T MacPart<T>(string name, AnimatorController controller, params string[] sprites) where T : MAC_Component
    {
        var go = Kit.Part(name, null, 0, 2000, 100, 100, "Main", 1);
        var part = go.AddComponent<T>();
        part.type = (MAC_Component.Type)System.Enum.Parse(typeof(MAC_Component.Type), System.Text.RegularExpressions.Regex.Replace(name, "(.)([A-Z])", "$1_$2"), true);
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        foreach (var s in sprites) Kit.Sprite(Kit.Obj(name + s, go.transform), 100, 50, "Main", 1);
        return part;
    }

    /// <summary>A part's clips: idle; "start" plays its action, whose end hands on to the counterpart; "reset" returns.</summary>
    static AnimatorController MacController(string name)
    {
        var c = new AnimatorController(name);
        c.State(name + "_idle").On("start", name + "_start");
        c.State(name + "_start", 1f, false).Event("ActivateCounterPart");
        c.AnyState().On("reset", name + "_idle");
        return c;
    }
}
