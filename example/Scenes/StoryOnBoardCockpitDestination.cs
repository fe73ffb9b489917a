// Scene setups for OnBoard, Cockpit, Destination (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void OnBoard()
    {
        Common();
    }

    static void Cockpit()
    {
        Common();
    }

    static void Destination()
    {
        Common();
    }
}
