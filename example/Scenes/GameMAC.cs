// Scene setup for GameMAC (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void GameMAC()
    {
        Common();
    }
}
