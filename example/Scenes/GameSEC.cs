// Scene setup for GameSEC (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void GameSEC()
    {
        Common("RollingBand", "Walking", "GamePositive", "GameNegative");
        // The belt sound loops from the scene's start (SEC_Game only stops it, or restarts it when sound is turned on).
        var band = Object.FindObjectOfType<SoundManager>().sounds.Find(s => s.name == "RollingBand");
        band.loop = band.playOnAwake = true;

        Kit.Obj("Animatedspawn", null, 0, -1200);
        Kit.Obj("Personspawn", null, -1000, 0);
        Kit.Obj("vanishpoint", null, 650, -300);
        // The spawner starts before SEC_Game and must not spawn before the game has built its belt.
        Kit.Obj("spawn", null, -650, -300).AddComponent<SEC_Spawn>().spawnTime = 2.5f;

        var roller = new AnimatorController("RollerBand");
        roller.State("RollerBand_idle").On("start", "RollerBand_run");
        roller.State("RollerBand_run").On("stop", "RollerBand_idle");
        var rollerBand = SecCharacter("RollerBand", roller);
        var monitor = SecCharacter("Monitor", Kit.Triggers("Monitor", "right", "wrong", "kill"));
        var gateLight = SecCharacter("GateLight", Kit.Triggers("GateLight", "right", "wrong", "kill"));

        // Ten travellers with two own items each (enough to leave free ones while served ones walk
        // out, as the queue picks free travellers at random); all their items are the "other" items.
        var walker = new AnimatorController("Traveller");
        walker.State("Traveller_idle").On("walk", "Traveller_walk").On("right", "Traveller_right").On("wrong", "Traveller_wrong");
        walker.State("Traveller_walk").On("return", "Traveller_idle");
        walker.State("Traveller_right", 0.5f, false).Then("Traveller_idle");
        walker.State("Traveller_wrong", 0.5f, false).Then("Traveller_idle");
        walker.AnyState().On("kill", "Traveller_idle");
        var person = new List<SEC_Person>();
        var otherItems = new List<SEC_Item>();
        for (int p = 1; p <= 10; p++)
        {
            var traveller = Kit.Obj("Traveller" + p);
            traveller.AddComponent<Animator>().runtimeAnimatorController = walker;
            var sec = traveller.AddComponent<SEC_Person>();
            sec.parent = traveller.transform;
            for (int i = 1; i <= 2; i++) sec.items.Add(SecItem("Item" + (p * 10 + i), null));
            otherItems.AddRange(sec.items);
            person.Add(sec);
        }
        var funItems = new List<SEC_Item>();
        for (int f = 1; f <= 3; f++) funItems.Add(SecItem("Fun" + f, Kit.Obj("FunBox" + f).transform));

        var game = Kit.Obj("SEC_Game").AddComponent<SEC_Game>();
        game.Monitor = monitor;
        game.GateLight = gateLight;
        game.RollerBand = rollerBand;
        game.person = person;
        game.otherItems = otherItems;
        game.funItems = funItems;
    }

    static AF2DCharacter SecCharacter(string name, AnimatorController controller)
    {
        var character = Kit.Obj(name).AddComponent<AF2DCharacter>();
        character.GetComponent<Animator>().runtimeAnimatorController = controller;
        return character;
    }

    /// <summary>A belt item parked off screen: its own sprite part takes the drags; with a parent it moves that and wiggles.</summary>
    static SEC_Item SecItem(string name, Transform parent)
    {
        var go = Kit.Obj(name, parent, 0, parent == null ? -1200 : 0);
        go.AddComponent<AF2DCharacter>();
        if (parent != null) go.GetComponent<Animator>().runtimeAnimatorController = Kit.Clicky(name);
        Kit.Part(name + "_body", go.transform, 0, 0, 100, 100);
        var item = go.AddComponent<SEC_Item>();
        item.parent = parent;
        return item;
    }
}
