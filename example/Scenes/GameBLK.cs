// Scene setup for GameBLK (the host's part of the Unity player).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void GameBLK()
    {
        Common(BLK_VehicleAnimation.SOUND_NAME_MOTOR, BLK_VehicleAnimation.SOUND_NAME_LIGHTS);

        // The exit row under the 7 x 5 field (122 units a tile, lower left at -428,-330): one sign per column,
        // the hint arrow moved to the level's exit column.
        var exit = Kit.Obj("Exit", null, -367, -390).transform;
        var exits = new List<SpriteRenderer>();
        for (int i = 0; i < 5; i++) exits.Add(Kit.Sprite(Kit.Obj("Exit" + i, exit, i * 122), 122, 60, "Background"));
        var arrow = Kit.Obj("BLK_HintArrow", exit);
        arrow.AddComponent<AF2DCharacter>();
        arrow.AddComponent<BLK_HintArrow>();
        Kit.Sprite(Kit.Obj("BLK_HintArrow_sprite", arrow.transform), 100, 100, "GUI").enabled = false;

        var lights = Kit.Obj("BLK_Lights", null, 0, 330);
        lights.AddComponent<AF2DCharacter>();
        lights.AddComponent<BLK_Lights>();
        for (int i = 0; i < 3; i++) Kit.Sprite(Kit.Obj("BLK_Lights_" + i, lights.transform, i * 60 - 60), 40, 40);

        var game = Kit.Obj("BLK_Game").AddComponent<BLK_Game>();
        game.spritesExit = exits.ToArray();
        game.blockPlayer = Vehicle("Player", 2, 0);
        game.blocksSmall = Vehicles("Small", 2, 7);
        game.blocksMedium = Vehicles("Medium", 3, 6);
        game.blocksLarge = Vehicles("Large", 4, 3);
    }

    static GameObject[] Vehicles(string name, int length, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++) list[i] = Vehicle(name + i, length, i);
        return list;
    }

    /// <summary>A vehicle prefab, drawn upright facing down: its body collider one tile wide and `length` tiles
    /// long, two sprites in one of the four light and rotation lists.</summary>
    static GameObject Vehicle(string name, int length, int kind)
    {
        return Player.BuildAsset(() =>
        {
            var go = Kit.Obj(name);
            go.AddComponent<AF2DCharacter>();
            var animation = go.AddComponent<BLK_VehicleAnimation>();
            Kit.Part(name + "_body", go.transform, 0, 0, 122, length * 122);
            var lists = new[] { animation.spritesLightRandom, animation.spritesLightSimultaneous, animation.spritesLightAlternating, animation.spritesRotation };
            for (int i = 0; i < 2; i++)
                lists[kind % 4].Add(Kit.Sprite(Kit.Obj(name + "_light" + i, go.transform, i * 60 - 30, -length * 50), 30, 30, "Main", 1));
            return go;
        });
    }
}
