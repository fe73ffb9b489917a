// Scene setup for GameBLK (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void GameBLK()
    {
        Common();
    }
}
