// Scene setups for Departure, Security, Gate (the host's part of the Unity player).
using UnityEngine;

public static partial class Scenes
{
    static void Departure()
    {
        Common();
    }

    static void Security()
    {
        Common();
    }

    static void Gate()
    {
        Common();
    }
}
