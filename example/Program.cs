// The start: plays the part of the Unity player. It registers the scene setups, loads 00_Home (or the scene
// named on the command line), runs the start-up, then reads host commands from a file or stdin.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "00_Home";
        TextReader commands = Console.In;
        foreach (string arg in args)
        {
            if (File.Exists(arg)) commands = new StreamReader(arg);
            else scene = arg;
        }

        Scenes.RegisterAll();
        Player.Load(scene);
        Player.Run(1f);

        string line;
        while (!Player.QuitRequested && (line = commands.ReadLine()) != null)
        {
            HostCommands.Execute(line);
        }
        return 0;
    }
}
