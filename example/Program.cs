/*
 * The start: does the Unity player's part. It builds the game's scenes and assets, loads the Main
 * scene and runs the game for some seconds of game time, then prints what the screen shows.
 * PlayerPrefs are kept in the working folder, so a second start goes on with the saved game.
 */
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.PrefsPath = "playerprefs.json";
        GameScenes.Register();
        Host.LoadScene("Main");
        Host.Run(12f);
        foreach (var line in GameScenes.Screen())
        {
            Console.WriteLine(line);
        }
        return Host.Exceptions.Count == 0 ? 0 : 1;
    }
}
